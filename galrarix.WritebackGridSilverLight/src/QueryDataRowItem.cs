/*
 * Holds one grid row as an object array aligned with the parent QueryDataList's columns and
 * exposes it to data binding through a string indexer whose key is a one-letter prefix plus a
 * column index. A write through the indexer compares old and new values, and on a real change
 * marks the row Changed and sets the parent's saveRequired flag. Validation messages are stored
 * per binding path of the form "Item[v<n>]" and surfaced through INotifyDataErrorInfo; ErrorAdd
 * maps a writeback field code to that path. The category text marks subtotal and grand-total rows,
 * and ResetValues refills every cell with type-specific defaults for a new row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;

namespace galrarix.WritebackGridSilverLight
{
    /// <summary>
    /// Row model for the writeback grid; bound controls read values through the indexer and read
    /// validation state through GetErrors and HasErrors.
    /// </summary>
    public class QueryDataRowItem : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyDataErrorInfo
    {
        //For Validation
        public Dictionary<string, List<string>> _errors
            = new Dictionary<string, List<string>>();

        /// <summary>
        /// Backing delegate for ErrorsChanged; the custom accessors below update it.
        /// </summary>
        event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>
            _errorsChanged;

        /// <summary>
        /// Drops every message without raising ErrorsChanged; HasErrors becomes false at once.
        /// </summary>
        public void ErrorClearAll()
        {
            _errors.Clear();
        }
        /// <summary>
        /// Finds the first column whose writebackFieldCode matches and replaces that column's
        /// messages with this single one. An unknown code changes nothing, and no ErrorsChanged
        /// event is raised here; NotifyErrorsChanged does that.
        /// </summary>
        public void ErrorAdd(String writebackFieldCode, String errorMessage)
        {
            int p;
            string propertyName;

            for (p = 0; p < this.parent.columns.Count; p++)
            {
                if (parent.columns[p].writebackFieldCode.Equals(writebackFieldCode))
                {
                    propertyName = "Item[v" + parent.columns[p].index.ToString() + "]";

                    if (_errors.ContainsKey(propertyName) == false)
                    {
                        _errors.Add(propertyName, new List<string>());
                    }

                    _errors[propertyName].Clear();
                    _errors[propertyName].Add(errorMessage);
                    break;
                }
            }
        }
        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged
        {
            // Adds the handler without a lock: it combines against the delegate last read and
            // stores the result only if the field still holds that delegate, retrying when another
            // thread changed it in between.
            add
            {
                EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> handler =
                    _errorsChanged;
                EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> newHandler =
                        (EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>)Delegate.Combine(previousHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange
                        (ref _errorsChanged, newHandler, previousHandler);
                } while (handler != previousHandler);
            }
            remove
            {
                // Same compare-and-retry loop as add, removing the handler instead.
                EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> handler =
                    _errorsChanged;
                EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> newHandler =
                        (EventHandler<System.ComponentModel.DataErrorsChangedEventArgs>)Delegate.Remove(previousHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange
                        (ref _errorsChanged, newHandler, previousHandler);
                } while (handler != previousHandler);
            }
        }

        /// <summary>
        /// Raises ErrorsChanged for one binding path when any handler is attached.
        /// </summary>
        public void NotifyErrorsChanged(string propertyName)
        {
            if (_errorsChanged != null)
                _errorsChanged(this,
                    new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, or null for a null or unknown name.
        /// </summary>
        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == null)
                return (null);

            if (_errors.ContainsKey(propertyName))
            {
                List<string> errorsForName = _errors[propertyName];
                return (errorsForName);
            }
            return (null);
        }

        public bool HasErrors
        {
            // True while any path has an entry; a key stays until the indexer setter or
            // ErrorClearAll removes it.
            get { return _errors.Count > 0; }
        }

        /// <summary>
        /// One slot per column, indexed by QueryDataColumnItem.index.
        /// </summary>
        public object[] value { get; set; } // valuec held in columns

        public bool isNewRow = false;
        public bool hasBeenCommited = false;
        public bool deleteThis = false;

        public enum RowStatus : int
        {
            Unchanged = 0,
            Changed = 1,
        }
        /// <summary>
        /// Set to Changed by the indexer setter on a real change.
        /// </summary>
        public RowStatus status = RowStatus.Unchanged;
        public QueryDataList parent = null;

        public QueryDataRowItem()
        {
        }

        /// <summary>
        /// Sizes the value array to the parent's column count at construction time; all slots start
        /// null.
        /// </summary>
        public QueryDataRowItem(QueryDataList parent)
        {
            this.parent = parent;
            value = new object[this.parent.columns.Count];
        }

        #region "Databinding overhead"
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region "value accessors (array and named)"
        /// <summary>
        /// Category text from the data source; "{T:" or "{S:" prefixes mark total rows, and empty
        /// means no total information.
        /// </summary>
        public string category = "";

        /// <summary>
        /// The key's first character picks the view and the rest is the column index, so "s3",
        /// "i3", "o3" and "v3" all address slot 3.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // If parent never populated, then return nothing
                try
                {
                    // A row made with the parameterless constructor has no parent, and every key
                    // then reads as null.
                    if (this.parent == null)
                    {
                        return null;
                    }

                    // A non-numeric suffix or an index outside the array throws here and is
                    // rethrown below with the key added to the message.
                    Int32 indexN = Convert.ToInt32(
                        index.Substring(1, index.Length - 1));
                    // Text
                    if (index.StartsWith("s"))
                    {
                        // Text view: a Uri is turned into its string form; other values are
                        // returned as stored.
                        object obj1 = value[indexN];
                        if (obj1 is Uri)
                            return value[indexN].ToString();
                        return value[indexN];
                    }
                    // Images
                    else if (index.StartsWith("i"))
                    {
                        // Image view: extracts the section tagged "_Image=" from a string cell;
                        // any other cell type gives "".
                        object obj1 = value[indexN];
                        if (obj1 is string)
                            return Library.SectionValueGet(value[indexN].ToString(),
                                "_Image=");
                        else
                            return "";
                    }
                    // Data
                    else if (index.StartsWith("o"))
                    {
                        QueryDataValueItem valueItem;
                        // Data view: wraps the row and column position in a new QueryDataValueItem
                        // on every read.
                        valueItem = new QueryDataValueItem(this, indexN);
                        return valueItem;
                    }
                    else
                    {
                        return value[indexN];
                    }
                }
                catch(Exception ex)
                {
                    // The new exception carries the original message plus the key, e.g.
                    // "...\r\nv12", but not the original exception type.
                    throw new Exception(ex.Message + "\r\n" + index);
                }
            }
            set
            {
                // Text and image keys are read-only projections, so writes to them are dropped
                // before any parsing.
                if (index.StartsWith("s")) // nothing to do
                    return;
                else if (index.StartsWith("i")) // nothing to do
                    return;
                Int32 indexN = Convert.ToInt32(index.Substring(1, index.Length - 1));
                // clear error
                if (_errors.Count > 0)
                {
                    // Any write clears that path's validation message and announces it, even if
                    // the value turns out unchanged below.
                    if (_errors.ContainsKey("Item[" + index + "]") == true)
                    {
                        _errors.Remove("Item[" + index + "]");
                        NotifyErrorsChanged("Item[" + index + "]");
                    }
                }
                if (this.value[indexN] != null && value != null)
                {
                    // Compares by string form, so replacing 5L with "5" counts as no change and
                    // keeps the old object.
                    if (this.value[indexN].ToString() == value.ToString())
                    {
                        return; // no change so nothing to do
                    }
                }
                else if (value == null && this.value[indexN] == null)
                {
                    return;
                }
                // Reached when the text differs or exactly one side is null; only then is the row
                // marked as needing a save.
                this.value[indexN] = value;
                parent.saveRequired = true;
                status = QueryDataRowItem.RowStatus.Changed;
            }
        }
        #endregion

        #region "Total Row"
        /// <summary>
        /// True for category "{T:..." (grand total) or "{S:..." (subtotal); empty or any other text
        /// is a data row.
        /// </summary>
        public bool IsTotalRow()
        {
            if (category.Length == 0) // old webservice compatibility
                return false;

            if (category.StartsWith("{T:") == true ||
                category.StartsWith("{S:") == true)
                return true;
            return false;
        }

        /// <summary>
        /// Returns 0 for a grand total, the subtotal level for "{S:" rows, and -1 for data rows.
        /// </summary>
        public int TotalLevel()
        {
            if (category.Length == 0) // old webservice compatibility
                return -1;
            if (category.StartsWith("{T:") == true)
                return 0; // grand total
            else if (category.StartsWith("{S:") == true)
                return Library.ValInt(Library.MidZ(category, "{S:".Length, 1));
            return -1;
        }
        #endregion

        #region "add default values"
        /// <summary>
        /// Turns this row into a new blank row: a fresh value array sized to the current column
        /// count, isNewRow set, and each cell filled by the column's data type. Neither status nor
        /// the parent's saveRequired flag is touched.
        /// </summary>
        public void ResetValues()
        {
            Int64 nbr64;
            Decimal nbrDec;
            string tmp;
            DateTime nbrDate;
            DateTime nbrDateTime;
            Guid nbrGuid;

            QueryDataRowItem row = this;
            row.value = new object[parent.columns.Count];
            row.isNewRow = true;

            QueryDataColumnItem col;
            string defaultValue;
            foreach (QueryDataColumnItem c in parent.columns)
            {
                // Each column is looked up by its index, so this relies on column positions
                // matching their index values.
                col = parent.columns[c.index];
                // Starting value for every cell; types the switch does not handle, such as URL,
                // keep "" or, for nullable columns, null.
                row.value[c.index] = "";
                if (col.isNullable == true)
                    row.value[c.index] = null;
                defaultValue = col.defaultValue;
                switch (c.dataType)
                {
                    case QueryDataColumnItem.CalDataType.None:
                    case QueryDataColumnItem.CalDataType.String:
                        if (defaultValue.Length > 0)
                            row.value[c.index] = defaultValue;
                        else
                            row.value[c.index] = "";
                        break;
                    case QueryDataColumnItem.CalDataType.Integer:
                        // Integer cells hold Int64; identity and nullable columns start null so
                        // the server can supply a value.
                        row.value[c.index] = 0L;
                        if (col.isIdentity == true)
                            row.value[c.index] = null;
                        else if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            try
                            {
                                // A default that does not parse still replaces the cell, because
                                // TryParse writes 0 on failure.
                                Int64.TryParse(defaultValue, out nbr64);
                                row.value[c.index] = nbr64;
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.Decimal:
                    case QueryDataColumnItem.CalDataType.Currency:
                    case QueryDataColumnItem.CalDataType.Percentage:
                        // Decimal, Currency and Percentage share decimal storage; a bad default
                        // yields 0 just as for integers.
                        row.value[c.index] = new decimal(0);
                        if (col.isIdentity == true)
                            row.value[c.index] = null;
                        else if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            try
                            {
                                Decimal.TryParse(defaultValue, out nbrDec);
                                row.value[c.index] = nbrDec;
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.Boolean:
                        // Boolean cells ignore isNullable and always start false.
                        row.value[c.index] = false;
                        if (defaultValue.Length > 0)
                        {
                            // Only the first character of the trimmed default counts: "yes",
                            // "True", "1" and "-1" give true; "no" or "0" give false.
                            tmp = Library.MidZ(defaultValue.Trim(), 0, 1).ToUpper();
                            if (tmp.Equals("Y") || tmp.Equals("T") || tmp.Equals("1") || tmp.Equals("-"))
                                row.value[c.index] = true;
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.Date:
                        // Date cells default to today's date with no time part, unless nullable.
                        row.value[c.index] = DateTime.Now.Date;
                        if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            try
                            {
                                // Parsed with the current culture; text that fails to parse gives
                                // DateTime.MinValue.
                                DateTime.TryParse(defaultValue, out nbrDate);
                                row.value[c.index] = nbrDate.Date;
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.DateTime:
                        row.value[c.index] = DateTime.Now;
                        if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            try
                            {
                                DateTime.TryParse(defaultValue, out nbrDateTime);
                                row.value[c.index] = nbrDateTime;
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.Time:
                        // Time cells hold strings, e.g. "14:05"; a default is copied verbatim
                        // without parsing. TimeSec and Period below work the same way with
                        // "14:05:09" and "2024/03" shapes.
                        row.value[c.index] = String.Format("{0:HH:mm}", DateTime.Now);
                        if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            row.value[c.index] = defaultValue;
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.TimeSec:
                        row.value[c.index] = String.Format("{0:HH:mm:ss}", DateTime.Now);
                        if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            row.value[c.index] = defaultValue;
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.Period:
                        row.value[c.index] = String.Format("{0:yyyy/MM}", DateTime.Now);
                        if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            row.value[c.index] = defaultValue;
                        }
                        break;
                    case QueryDataColumnItem.CalDataType.Binary:
                    case QueryDataColumnItem.CalDataType.BinaryPicture:
                    case QueryDataColumnItem.CalDataType.BinaryDocument:
                    case QueryDataColumnItem.CalDataType.BinarySound:
                    case QueryDataColumnItem.CalDataType.BinaryVideo:
                        // Binary cells always start null; any defaultValue is ignored.
                        row.value[c.index] = null;
                        // default value = nothing
                        break;

                    case QueryDataColumnItem.CalDataType.GUID:
                        // Each new row gets a fresh Guid unless the column is nullable; a default
                        // text, when set, replaces it.
                        row.value[c.index] = System.Guid.NewGuid();
                        if (col.isNullable == true)
                            row.value[c.index] = null;
                        if (defaultValue.Length > 0)
                        {
                            try
                            {
                                Guid.TryParse(defaultValue, out nbrGuid);
                                row.value[c.index] = nbrGuid;
                            }
                            catch
                            {
                            }
                        }
                        break;

                    case QueryDataColumnItem.CalDataType.HTML:
                        // HTML takes the default text as is; without one it keeps "" or null from
                        // before the switch.
                        if (defaultValue.Length > 0)
                        {
                            row.value[c.index] = defaultValue;
                        }
                        break;

                    // Icon cells keep the pre-switch value.
                    case QueryDataColumnItem.CalDataType.Icon:
                        // default value = nothing
                        break;
                }
            }

        }
        #endregion
    }
}
