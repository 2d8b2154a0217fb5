using System;
using System.Collections.Generic;
using galrarix.Types.Writeback;

namespace galrarix.Types.Scheduler
{
    /// <summary>
    /// The column mapping of a scheduler writeback action: one item per write-back display column,
    /// saved in the action parameter _WritebackMapping. PrepareRuntime and PrepareHeaderMapping
    /// turn it into the runtime list that ProcessRowValues applies to each source row.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskWritebackMapList")]
    public class TaskWritebackMapList
    {
        public List<TaskWritebackMapItem> items = new List<TaskWritebackMapItem>();
        [System.Xml.Serialization.XmlIgnore]
        public TaskWritebackRuntime runtime = new TaskWritebackRuntime();

        public TaskWritebackMapList()
        {
        }

        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Blank text gives an empty mapping.
        /// </summary>
        public TaskWritebackMapList SerializeStringRead(string buffer)
        {
            if (buffer == null || buffer.Trim().Length == 0)
                return new TaskWritebackMapList();
            return (TaskWritebackMapList)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        /// <summary>
        /// Makes the items follow the display columns: one item per column (matched by code), in
        /// column order, with the column's index, type and identity flag. Returns true when nothing
        /// had to change.
        /// </summary>
        public bool Sync(DisplayList displayList)
        {
            bool unchanged = true;
            List<TaskWritebackMapItem> synced = new List<TaskWritebackMapItem>();
            for (int i = 0; i < displayList.items.Count; i++)
            {
                DisplayItem wbItem = displayList.items[i];
                TaskWritebackMapItem mapItem = items.Find(x => x.code.Equals(wbItem.codePath, StringComparison.OrdinalIgnoreCase));
                if (mapItem == null)
                {
                    mapItem = new TaskWritebackMapItem();
                    mapItem.code = wbItem.codePath;
                    mapItem.MapTypeEnum = TaskWritebackMapItem.MapType.Auto;
                    unchanged = false;
                }
                if (mapItem.columnDestIndex != i || items.IndexOf(mapItem) != i)
                    unchanged = false;
                mapItem.description = wbItem.description;
                mapItem.dataType = wbItem.dataType;
                mapItem.columnDestIndex = i;
                mapItem.columnDestIsIdentity = wbItem.isIdentity;
                synced.Add(mapItem);
            }
            if (synced.Count != items.Count)
                unchanged = false;
            items = synced;
            return unchanged;
        }

        /// <summary>
        /// Builds the runtime items from the mapping; ExcludeFromUpdate columns get none. With
        /// autoMap on, Auto columns may be matched to a source column by name later.
        /// </summary>
        public void PrepareRuntime(bool autoMap)
        {
            runtime = new TaskWritebackRuntime();
            foreach (TaskWritebackMapItem mapItem in items)
            {
                TaskWritebackMapItem.MapType mapType = mapItem.MapTypeGet();
                if (mapType == TaskWritebackMapItem.MapType.ExcludeFromUpdate)
                    continue;
                TaskWritebackMapRuntimeItem item = new TaskWritebackMapRuntimeItem();
                item.mapItem = mapItem;
                item.mapType = mapType;
                item.mapToWbIndex = mapItem.columnDestIndex;
                item.fixedStartPos = mapItem.fixedPos;
                item.fixedWidth = mapItem.fixedWidth;
                item.sourceColumnName = mapItem.mapToColumnName;
                // Column indexes are entered from 1.
                if (mapType == TaskWritebackMapItem.MapType.MapToColumnIndex)
                    item.sourceColumnIndex = mapItem.mapToColumnIndex - 1;
                item.allowAutoMap = autoMap && mapType == TaskWritebackMapItem.MapType.Auto;
                if (mapType == TaskWritebackMapItem.MapType.Expression)
                {
                    runtime.expressionPresent = true;
                    if (mapItem.expression.Contains("CurrentRow.cell("))
                    {
                        runtime.expressionWidthSourceRef = true;
                        runtime.expressionWidthDestRef = true;
                    }
                }
                runtime.items.Add(item);
            }
        }

        /// <summary>
        /// True when the mapping does anything: auto mapping is on or a column has a mapping type.
        /// </summary>
        public bool Active(bool autoMap)
        {
            if (autoMap) return true;
            foreach (TaskWritebackMapRuntimeItem item in runtime.items)
            {
                if (item.mapType != TaskWritebackMapItem.MapType.Auto)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when a column is mapped by source column name (which needs a header row).
        /// </summary>
        public bool ActiveColumnNames()
        {
            foreach (TaskWritebackMapRuntimeItem item in runtime.items)
            {
                if (item.mapType == TaskWritebackMapItem.MapType.MapToColumnName || item.allowAutoMap)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when the mapping gives fixed-width positions.
        /// </summary>
        public bool ActiveFixedWidth()
        {
            foreach (TaskWritebackMapRuntimeItem item in runtime.items)
            {
                if (item.fixedWidth > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when a column that reads from the source (not a constant, expression, list or
        /// default) has no width; in fixed-width mode every such width must be set.
        /// </summary>
        public bool ActiveFixedWidthError(bool isFixedWidth)
        {
            foreach (TaskWritebackMapRuntimeItem item in runtime.items)
            {
                if (!item.mapItem.FixedWidthAllowed()) continue;
                if (item.mapType == TaskWritebackMapItem.MapType.Constant || item.mapType == TaskWritebackMapItem.MapType.Expression) continue;
                if (item.mapType == TaskWritebackMapItem.MapType.Auto && !isFixedWidth) continue;
                if (item.fixedWidth <= 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the source columns against the source's header row (null when the source has
        /// none): name mappings and auto mappings find their column by name, auto mappings by the
        /// column code or description. mapMode NameDesc reports an auto column without a match,
        /// IgnoreErrors and Default leave it unmapped. A name mapping without a match is an error
        /// unless the mode is IgnoreErrors.
        /// </summary>
        public bool PrepareHeaderMapping(HeaderRuntimeList headers, string rowFilter, bool isFixedWidth, bool autoMap, string mapMode, int deleteWidthTarget, ref string errorMessage)
        {
            runtime.headerlist = headers ?? new HeaderRuntimeList();
            runtime.expressionRowFilter = rowFilter == null ? "" : rowFilter.Trim();
            runtime.expressionRowFilterPresent = runtime.expressionRowFilter.Length > 0;
            bool ignoreErrors = mapMode.Equals("IgnoreErrors", StringComparison.OrdinalIgnoreCase);
            foreach (TaskWritebackMapRuntimeItem item in runtime.items)
            {
                if (item.mapType == TaskWritebackMapItem.MapType.MapToColumnName)
                {
                    int ix = HeaderFind(item.sourceColumnName);
                    if (ix < 0 && headers != null && !ignoreErrors)
                    {
                        errorMessage = "Writeback mapping column " + item.mapItem.code + ": source column '" + item.sourceColumnName + "' not found";
                        return false;
                    }
                    item.sourceColumnIndex = ix;
                }
                else if (item.allowAutoMap && headers != null)
                {
                    // The column's code path ("/Customer") is matched by its last part.
                    int ix = HeaderFind(item.mapItem.code.Substring(item.mapItem.code.LastIndexOf('/') + 1));
                    if (ix < 0) ix = HeaderFind(item.mapItem.description);
                    if (ix < 0 && mapMode.Equals("NameDesc", StringComparison.OrdinalIgnoreCase) && !item.mapItem.columnDestIsIdentity)
                    {
                        errorMessage = "Writeback auto mapping: no source column for " + item.mapItem.code + " (" + item.mapItem.description + ")";
                        return false;
                    }
                    item.sourceColumnIndex = ix;
                }
                if (isFixedWidth && item.sourceColumnIndex >= 0 && item.sourceColumnIndex < runtime.headerlist.items.Count && item.fixedWidth <= 0)
                {
                    item.fixedStartPos = runtime.headerlist.items[item.sourceColumnIndex].fixedPosStart;
                    item.fixedWidth = runtime.headerlist.items[item.sourceColumnIndex].fixedWidth;
                }
            }
            return true;
        }

        int HeaderFind(string name)
        {
            if (name == null || name.Trim().Length == 0 || runtime.headerlist == null) return -1;
            for (int i = 0; i < runtime.headerlist.items.Count; i++)
            {
                if (runtime.headerlist.items[i].columnName.Trim().Equals(name.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    runtime.headerlist.items[i].code.Equals(name.Trim(), StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Puts the mapped source values of one row into the destination fields: a source column,
        /// a constant, or a value translated by the mapping list ("from=to" lines; no match keeps
        /// the value). Expressions are applied by the caller; default-value columns keep the
        /// default already in the row.
        /// </summary>
        public void ProcessRowValues(DataRecordItem row, object[] sourceValues)
        {
            foreach (TaskWritebackMapRuntimeItem item in runtime.items)
            {
                if (item.mapToWbIndex < 0 || item.mapToWbIndex >= row.fields.Count) continue;
                switch (item.mapType)
                {
                    case TaskWritebackMapItem.MapType.Constant:
                        row.fields[item.mapToWbIndex].value = item.mapItem.defaultValue;
                        break;
                    case TaskWritebackMapItem.MapType.MapList:
                        object source = SourceValue(item, sourceValues);
                        string text = galrarix.Library.Strings.FormatObject(source);
                        foreach (string line in item.mapItem.mapList.Replace("\r\n", "\n").Split('\n'))
                        {
                            int eq = line.IndexOf("=");
                            if (eq > 0 && line.Substring(0, eq).Trim().Equals(text.Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                source = line.Substring(eq + 1).Trim();
                                break;
                            }
                        }
                        row.fields[item.mapToWbIndex].value = source;
                        break;
                    case TaskWritebackMapItem.MapType.MapToColumnIndex:
                    case TaskWritebackMapItem.MapType.MapToColumnName:
                    case TaskWritebackMapItem.MapType.Auto:
                        if (item.sourceColumnIndex >= 0 && item.sourceColumnIndex < sourceValues.Length)
                            row.fields[item.mapToWbIndex].value = sourceValues[item.sourceColumnIndex];
                        break;
                }
            }
        }

        object SourceValue(TaskWritebackMapRuntimeItem item, object[] sourceValues)
        {
            int ix = item.sourceColumnIndex;
            if (ix < 0) ix = item.mapItem.mapToColumnIndex - 1;
            if (ix < 0 && item.mapItem.mapToColumnName.Length > 0) ix = HeaderFind(item.mapItem.mapToColumnName);
            if (ix >= 0 && ix < sourceValues.Length) return sourceValues[ix];
            return null;
        }
    }
}
