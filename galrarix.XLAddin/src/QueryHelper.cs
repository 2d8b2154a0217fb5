/*
 * Searches a workbook for cells whose formulas call the add-in's worksheet functions, and for
 * tables tied to stored button bindings. The function list comes from reflection over the public
 * methods of Functions, keyed by "name(" text. Each scan walks the formula cells of every
 * worksheet, passes each formula through ExcelFormulaDeParse.StripWhiteSpacesFromFormula, and then
 * does a case-sensitive substring match. Every method swallows exceptions and returns whatever it
 * had gathered by then, so a failure shows up as a short or empty list rather than an error.
 */
using galrarix.Library;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using ExcelDna.Integration;
using galrarix.Query;

namespace galrarix.XLAddin
{
    class QueryHelper
    {
        /// <summary>
        /// One entry is added per matching function, so a cell such as =Foo(Bar(1)) that calls two
        /// listed functions yields two mdAuditorRange items for the same cell.
        /// </summary>
        public static List<mdAuditorRange> GetAllWorkbookFormula(Workbook wbk)
        {
            List<mdAuditorRange> cells = new List<mdAuditorRange>();
            try
            {
                Dictionary<string, MethodInfo> methodInfos = GetSLFormulas();

                foreach (Worksheet ws in wbk.Worksheets)
                {
                    Range range = null;
                    // A failure here is treated as the sheet having no formula cells, so that
                    // sheet is skipped and the scan goes on.
                    try
                    {
                        range = ws.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                    }
                    catch (Exception)
                    { range = null; }
                    if (range != null)
                    {

                        System.Collections.IEnumerator enumerator = null;
                        enumerator = range.GetEnumerator();
                            while (enumerator.MoveNext())
                            {

                                Range ecm = new Range(enumerator.Current);
                                String formulaString = ExcelFormulaDeParse.StripWhiteSpacesFromFormula((string)ecm.Formula);

                                foreach (KeyValuePair<string, MethodInfo> kvp in methodInfos)
                                {
                                    if (formulaString.IndexOf(kvp.Key) != -1)
                                    {
                                        cells.Add(new mdAuditorRange()
                                        {
                                            Range = ecm,
                                            Method = kvp.Value,
                                            formulaString = formulaString,
                                            WorksheetName = ws.Name,
                                            WorksheetHidden = ws.Visible != ExcelWrapper.XlSheetVisibility.xlSheetVisible
                                        }
                                        );
                                    }
                                }
                            }
                        
                    }
                }
            }
            catch (Exception ) { }
            return cells;
        }
        /// <summary>
        /// Collects methods tagged with either ExtendedExcelCommandControlAttributes or
        /// ExcelFunctionAttribute, keyed by name plus "(", e.g. "Foo(". Dictionary.Add throws on a
        /// repeated key, so two tagged overloads sharing a name throw here; GetAllWorkbookFormula
        /// then returns an empty list.
        /// </summary>
        public static Dictionary<string, MethodInfo> GetSLFormulas()
        {
            Dictionary<string, MethodInfo> methodInfos = new Dictionary<string, MethodInfo>();

            MethodInfo[] methods = typeof(Functions).GetMethods();
            foreach (MethodInfo mi in methods)
            {
                Object[] attrs1 = mi.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false);
                Object[] attrs2 = mi.GetCustomAttributes(typeof(ExcelFunctionAttribute), false);
                if (attrs1.Length > 0 || attrs2.Length > 0)
                {
                    // Method is tagged as the start of a sheetlink formula

                    methodInfos.Add(mi.Name + "(", mi);
                }
            }
            return methodInfos;
        }
        /// <summary>
        /// Only methods with ExtendedExcelCommandControlAttributes count here. A cell matches only
        /// when StorageName is the first argument, in double quotes, right after the parenthesis,
        /// either bare or wrapped in mdVolatile. For method Foo and StorageName Sales, the patterns
        /// are Foo("Sales" and mdVolatile(Foo("Sales".
        /// </summary>
        internal static List<Range> GetAllRelatedFormula(Workbook wbk, string StorageName)
        {
            List<Range> cells = new List<Range>();
            try
            {
                MethodInfo[] methods = typeof(Functions).GetMethods();
                List<string> methodInfos = new List<string>();
                foreach (MethodInfo mi in methods)
                {
                    Object[] attrs1 = mi.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false);

                    if (attrs1.Length > 0)
                    {
                        // Method is tagged as the start of a sheetlink formula
                        methodInfos.Add(mi.Name + "(\"" + StorageName + "\"");
                        methodInfos.Add("mdVolatile(" + mi.Name + "(\"" + StorageName + "\"");
                    }
                }
                System.Collections.IEnumerator enumerator = null;
                foreach (Worksheet ws in wbk.Worksheets)
                {
                    Range range = null;
                    try
                    {
                        range = ws.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                    }
                    catch (Exception)
                    { range = null; }
                    if (range != null)
                    {
                        enumerator = range.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            var rn = new Range(enumerator.Current);
                            String formulaString = ExcelFormulaDeParse.StripWhiteSpacesFromFormula((string)rn.Formula);
                            foreach (var kvp in methodInfos)
                            {
                                if (formulaString.IndexOf(kvp) != -1)
                                {
                                    cells.Add(rn);
                                    // The break keeps a cell from being added more than once when
                                    // several patterns match it.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            return cells;
        }

        /// <summary>
        /// Maps every table name in the workbook to its range, then reads each stored button-click
        /// binding as a List&lt;string&gt;. For each binding with non-empty data, the range of the
        /// table named StorageName, if there is one, is added, so that range appears once per such
        /// binding. A repeated table name, a binding list with fewer than two items, or a failed
        /// read ends the scan through the catch.
        /// </summary>
        internal static List<Range> GetAllRelatedButtons(Workbook wbk, string StorageName)
        {
            Storage st = wbk.Storage;
            List<Range> cells = new List<Range>();
            try
            {
                Dictionary<string, Range> da = new Dictionary<string, Range>();
                foreach (Worksheet wks in wbk.Worksheets)
                {
                    foreach (ListObject lo in wks.ListObjectsCollection)
                    {
                        da.Add(lo.Name, lo.Range);
                    }
                }
                foreach (string Name in st.GetStorageNames(StorageType.ButtonClickBindings))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The binder limits what Deserialize may construct to List<string> and
                        // string; any other type named in the stream raises
                        // SerializationException, which the outer catch turns into an early
                        // return.
                        BinaryFormatter bf = new BinaryFormatter { Binder = new StringListBinder() };

                        if (st.TryGetBinaryData(Name, StorageType.ButtonClickBindings, ms))
                        {
                            if (ms.Length > 0)
                            {
                                // Deserialize reads from the current position, so the stream is
                                // rewound to the start first.
                                ms.Position = 0;
                                List<string> a = (List<string>)bf.Deserialize(ms);
                                string tag = a[1];
                                Range Base = null;
                                if (da.TryGetValue(StorageName, out Base))
                                {
                                    cells.Add(Base);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return cells;
        }

        /// <summary>
        /// Resolves each type name in the stream with Type.GetType and accepts only
        /// List&lt;string&gt; and string; a name that fails to resolve gives null and is rejected
        /// as well.
        /// </summary>
        private sealed class StringListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(List<string>) || type == typeof(string))
                    return type;
                throw new SerializationException("Unexpected type in button binding data: " + typeName);
            }
        }

    }
}
