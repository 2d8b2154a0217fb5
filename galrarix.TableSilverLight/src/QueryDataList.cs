/*
 * Turns a tab-separated text buffer into typed table data. LoadData reads the first line as the
 * header and makes one QueryDataColumnItem for each field after the first. It reads each later
 * line as a QueryDataRowItem whose first field is the category. The row's other fields are
 * converted by the matching column's base data type into numbers, booleans, dates, Uris or
 * tab-separated link sections, and columns whose cells hold images or links get their isIcon and
 * isLink flags set along the way. Columns are complete before any row is built, because each row
 * sizes its cell array from the column count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Printing;
using System.Windows.Controls.Data;
using System.Windows.Controls.Data.Input;

namespace galrarix.TableSilverLight {
    public class QueryDataList {

        public System.Collections.Generic.IDictionary<string, string> initParameters;
        public string iconUrl = "";
        public string baseUrl = "";
        public string language = "";
        public string sessionID = "";
        public bool numberSepDecReversed;
        public System.Globalization.CultureInfo numberSepDecReversedCulture = new System.Globalization.CultureInfo("es-ES");

        /// <summary>
        /// LoadData appends to rows and columns without clearing them, so each call adds to
        /// whatever earlier calls loaded.
        /// </summary>
        public List<QueryDataRowItem> rows = new List<QueryDataRowItem>();
        public List<QueryDataColumnItem> columns = new List<QueryDataColumnItem>();

        /// <summary>
        /// The icon URL is built from the base URL once, here. Binary Icon cells later get their
        /// icon code appended to it.
        /// </summary>
        public QueryDataList(System.Collections.Generic.IDictionary<string, string> initParameters) {
            this.initParameters = initParameters;
            baseUrl = Library.GetBaseUrl(initParameters);
            iconUrl = baseUrl + "Image/?icode=";
        }

        /// <summary>
        /// Returns the list this instance holds. An empty buffer splits into a single empty header
        /// line, which yields no columns and no rows.
        /// </summary>
        public List<QueryDataRowItem> LoadData(string buffer) { 
            string[] lines1 = buffer.Split(new char[] { '\n' });

            // Only the header line is unescaped here: "[_EscNL]" and "[_EscRT]" restore a newline
            // and a carriage return that could not travel inside one line. The tab marker is
            // undone per field below, after the line is split on real tabs.
            if (lines1[0] != null && lines1[0].Contains("[_Esc")) {
                lines1[0] = lines1[0].ToString().Replace("[_EscNL]", "\n").Replace("[_EscRT]", "\r");
            }

            string[] items = lines1[0].Split(new char[] { '\t' });

            Int32 ii = -1;
            QueryDataColumnItem column;
            // The first header field sits above each row's category field and makes no column, so
            // a column's index is one less than its field position. For example, header
            // "Cat\tName\tQty" gives Name index 0 and Qty index 1.
            foreach (string i in items) {
                ii = ii + 1;
                if (ii != 0) {
                    column = new QueryDataColumnItem(this, i.Replace("[_EscTAB]", "\t"));
                    column.index = ii - 1;
                    columns.Add(column);
                }
            }
            
            // Language and session id are read from the init parameters at load time. When the
            // language reverses the decimal and group separators, each Number column that has no
            // explicit format and is not already flagged is switched to the reversed form.
            language = Library.GetParamString(initParameters, "Language", "");
            sessionID = Library.GetParamString(initParameters, "USID", "");
            numberSepDecReversed = Library.CultureNumberSepDecReversed(language);
            if (numberSepDecReversed) {
                foreach (var c in columns) {
                    if (c.dataTypeBase == QueryDataColumnItem.CalDataTypeBase.Number  && c.numberSepDecReversed == false && c.format.Length == 0) {
                            c.numberSepDecReversed = true;
                    }
                }
            }

            QueryDataRowItem row = new QueryDataRowItem();
            for (Int32 i0 = 1; i0 < lines1.Length; i0++) {
                row = new QueryDataRowItem(this);
                string[] lines2 = lines1[i0].Split(new char[] { '\t' });
                // Blank lines and lines with too few fields are dropped. A line needs the
                // category field plus one field for each column.
                if (lines2.Length >= columns.Count + 1 && lines1[i0].Length != 0) {
                    // Fields beyond the column count are ignored. Each cell starts as its raw
                    // text, so anything not converted below stays a string.
                    row.category = lines2[0];
                    for (Int32 i1 = 0; i1 < columns.Count; i1++) {
                        row.value[i1] = lines2[i1 + 1];
                        if (lines2[i1 + 1].Length > 0) {
                            // The "<null>" marker becomes a real null, except in String columns
                            // with showNulls set, where the literal text is kept. An Icon column
                            // is flagged as an icon column even when its cell is null.
                            if (lines2[i1 + 1].Equals("<null>")) {
                                if (! (columns[i1].dataTypeBase == QueryDataColumnItem.CalDataTypeBase.String &&
                                    columns[i1].showNulls == true)) {
                                    if (columns[i1].dataType == QueryDataColumnItem.CalDataType.Icon) {
                                        columns[i1].isIcon = true;
                                    }
                                    row.value[i1] = null;
                                }
                            }
                        }
                        // Null cells skip conversion. None, Other and Time columns keep the raw
                        // text.
                        if (row.value[i1] != null) {
                            switch (columns[i1].dataTypeBase) {
                            case QueryDataColumnItem.CalDataTypeBase.None:
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.Other:
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.String:
                                {
                                    // Only HTML columns are parsed; other String columns keep
                                    // their text. An "<img" cell becomes a Uri taken from its
                                    // single- or double-quoted src attribute. The column is
                                    // flagged as an icon even when no src is found, and in that
                                    // case the text is kept.
                                    if (columns[i1].dataType == QueryDataColumnItem.CalDataType.HTML) {
                                        if (row.value[i1].ToString().StartsWith("<img", StringComparison.OrdinalIgnoreCase)) {
                                            columns[i1].isIcon = true;
                                            var data = row.value[i1].ToString();
                                            // x must be above zero: a cell that starts with "<img"
                                            // cannot have src at position zero, and -1 means not
                                            // found.
                                            var x = data.IndexOf("src='", StringComparison.OrdinalIgnoreCase);
                                            if (x > 0) {
                                                data = Library.MidZ(data, x + "src='".Length, data.Length);
                                                x = data.IndexOf("\'");
                                                row.value[i1] = new Uri(Library.MidZ(data, 0, x), UriKind.Absolute);
                                            }
                                            else {
                                                x = data.IndexOf("src=\"", StringComparison.OrdinalIgnoreCase);
                                                if (x > 0) {
                                                    data = Library.MidZ(data, x + "src='".Length, data.Length);
                                                    x = data.IndexOf("\"");
                                                    row.value[i1] = new Uri(Library.MidZ(data, 0, x));
                                                }
                                            }
                                        } else if (row.value[i1].ToString().StartsWith("<a href=", StringComparison.OrdinalIgnoreCase)) {
                                            // A link cell is rewritten as tab-terminated sections
                                            // that are later read by name, such as "_Image="
                                            // through the row indexer. For "<a
                                            // href='p?id=1'>Go</a>" the href step leaves data as
                                            // "p?id=1'>Go</a>" and yields "_Link=p?id=1\t"; since
                                            // no "<img " remains, the text between ">" and "</a>"
                                            // gives "_Label=Go\t".
                                            columns[i1].isLink = true;
                                            var data = row.value[i1].ToString();
                                            var dataVal = "";
                                            // The single-quoted form is tried first. A result of
                                            // dataIni <= 0 switches to the double-quoted form and
                                            // its closing quote.
                                            if (data.ToLower().Contains("href=")) {
                                                var dataIni = data.IndexOf("href='", StringComparison.OrdinalIgnoreCase);
                                                var dataFin = "\'";
                                                if (dataIni <= 0) {
                                                    dataIni = data.IndexOf("href=\"", StringComparison.OrdinalIgnoreCase);
                                                    dataFin = "\"";
                                                }
                                                if (dataIni > 0) {
                                                    data = Library.MidZ(data, dataIni + "href='".Length, data.Length);
                                                    dataIni = data.IndexOf(dataFin);
                                                    dataVal = "_Link="+Library.MidZ(data, 0, dataIni) + "\t";
                                                }
                                            }
                                            // This search runs on the text left after the href. An
                                            // image inside the link adds an "_Image=" section,
                                            // flags the column as an icon and suppresses the
                                            // label. Otherwise the label is the HTML-decoded text
                                            // after the first ">", ending at "</a>" or, if that is
                                            // absent, at the next "<".
                                            if (data.ToLower().Contains("<img ")) {
                                                var dataIni = data.IndexOf("src='", StringComparison.OrdinalIgnoreCase);
                                                var dataFin = "\'";
                                                if (dataIni <= 0) {
                                                    dataIni = data.IndexOf("src=\"", StringComparison.OrdinalIgnoreCase);
                                                    dataFin = "\"";
                                                }
                                                if (dataIni > 0) {
                                                    columns[i1].isIcon = true;
                                                    data = Library.MidZ(data, dataIni + "src='".Length, data.Length);
                                                    dataIni = data.IndexOf(dataFin);
                                                    dataVal = dataVal + "_Image="+Library.MidZ(data, 0, dataIni) + "\t";
                                                }
                                            }
                                            else {
                                                var dataIni = data.IndexOf(">", StringComparison.OrdinalIgnoreCase);
                                                if (dataIni > 0) {
                                                    data = Library.MidZ(data, dataIni+1, data.Length);
                                                    dataIni = data.IndexOf("</a>");
                                                    if (dataIni < 0) {
                                                        dataIni = data.IndexOf("<");
                                                    }
                                                    dataVal = dataVal + "_Label=" + System.Windows.Browser.HttpUtility.HtmlDecode(Library.MidZ(data, 0, dataIni)) + "\t";
                                                }
                                            }
                                            // The sections found replace the original markup. An
                                            // unquoted href adds no "_Link=" section.
                                            row.value[i1] = dataVal;
                                        }
                                    }
                                    break;
                                }
                            case QueryDataColumnItem.CalDataTypeBase.Number:
                                {
                                    // An empty Number field becomes a boxed Int32 zero, not an
                                    // Int64 or a decimal. Conversions use the current culture, and
                                    // any failure leaves the cell null.
                                    if (lines2[i1 + 1].Length == 0) {
                                        row.value[i1] = 0;
                                    } else {
                                        try {
                                            // A field that Int64 cannot parse, such as one with a
                                            // fractional part or one too large, is retried as a
                                            // decimal. If that also fails, the outer catch sets
                                            // the cell to null.
                                            if (columns[i1].dataType == QueryDataColumnItem.CalDataType.Integer) {
                                                try {
                                                    row.value[i1] = Convert.ToInt64(lines2[i1 + 1]);
                                                } catch {
                                                    row.value[i1] = Convert.ToDecimal(lines2[i1 + 1]);
                                                }
                                            } else {
                                                // Boolean columns treat only "0" as false. Any other
                                                // non-empty text, "false" included, becomes true.
                                                if (columns[i1].dataType == QueryDataColumnItem.CalDataType.Boolean) {
                                                    if (lines2[i1 + 1].Equals("0")) {
                                                        row.value[i1] = false;
                                                    } else {
                                                        row.value[i1] = true;
                                                    }
                                                } else {
                                                    row.value[i1] = Convert.ToDecimal(lines2[i1 + 1]);
                                                }
                                            }
                                        } catch {
                                            row.value[i1] = null;
                                        }
                                    }
                                    break;
                                }
                            case QueryDataColumnItem.CalDataTypeBase.Date:
                                {
                                    // An empty Date field becomes 1 January 1900 rather than null.
                                    // Text that cannot be parsed becomes null.
                                    if (lines2[i1 + 1].Length == 0) {
                                        row.value[i1] = new DateTime(1900, 1, 1);
                                    }
                                    else{
                                        try {
                                            row.value[i1] = Convert.ToDateTime(lines2[i1 + 1]);
                                        } catch {
                                            row.value[i1] = null;
                                        }
                                    }
                                    break;
                                }
                            case QueryDataColumnItem.CalDataTypeBase.Time:
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.Binary:
                                {
                                    // Binary cells become image Uris. Icon columns append the
                                    // code, with any "_icon:" removed, to the icon URL, so
                                    // "_icon:save" gives iconUrl + "save". Other binary values are
                                    // URL-encoded and passed as base64 under "Image/?base64=".
                                    if (columns[i1].dataType == QueryDataColumnItem.CalDataType.Icon) {
                                        columns[i1].isIcon = true;
                                        row.value[i1] = new Uri(iconUrl + row.value[i1].ToString().Replace("_icon:", ""));
                                    }
                                    else
                                        row.value[i1] = new Uri(baseUrl+"Image/?base64="+System.Windows.Browser.HttpUtility.UrlEncode(row.value[i1].ToString()));
                                    break;
                                }
                            }
                        }
                    }
                    rows.Add(row);
                }
            }
            // Only the last row is checked for being a total row.
            if (rows.Count > 0) {
                row = rows[rows.Count - 1];
                if (row.IsTotalRow()) {
                    for (Int32 i1 = 0; i1 < columns.Count; i1++) {
                        if (row.value[i1] != null) {
                            switch (columns[i1].dataTypeBase) {
                            case QueryDataColumnItem.CalDataTypeBase.None:
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.String:
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.Number:
                                // In a total row, Number cells that are not a decimal or an Int64
                                // are cleared. This includes booleans and the Int32 zero stored
                                // for an empty field.
                                if (row.value[i1] is decimal || row.value[i1] is Int64) {
                                } else {
                                    row.value[i1] = null;
                                }
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.Date:
                                if (row.value[i1] is DateTime || row.value[i1] is DateTimeOffset) {
                                } else {
                                    row.value[i1] = null;
                                }
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.Time:
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.Binary:
                                break;
                            case QueryDataColumnItem.CalDataTypeBase.Other:
                                break;
                            }
                        }
                    }
                }
            }

            return rows;   
        }
    }
}
