/*
 * Describes one grid column and builds it from a '|'-separated descriptor buffer of Key=Value
 * entries such as Caption=, DataType= and Other=. A Header= entry carries a base64 block of UTF-8
 * attribute text. After the loop the constructor reads flags and values out of that text by exact
 * tag strings. Besides filling its own fields, the constructor writes table-wide settings
 * (product, table and session codes, insert/update/delete permissions) into the parent
 * QueryDataList, so the order in which columns are built decides which column supplies them. The
 * constructor never sets index; colIndex and filterIcon read state kept on the column and its
 * parent.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;

namespace galrarix.WritebackGridSilverLight
{
    /// <summary>
    /// One column of a QueryDataList, raising PropertyChanged so bound views can refresh when a
    /// caller reports a change.
    /// </summary>
    public class QueryDataColumnItem : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Owning list; the parsing constructor writes table-wide codes and permission flags into
        /// it, so it must be non-null before that constructor runs.
        /// </summary>
        public QueryDataList parent;
        public bool isLink = false;
        public bool isIcon = false;
        public string caption = "";
        /// <summary>
        /// Field code used by QueryDataRowItem.ErrorAdd to match a validation message to this
        /// column.
        /// </summary>
        public string writebackFieldCode = "";
        public CalDataTypeBase dataTypeBase = CalDataTypeBase.String;
        public CalDataType dataType = CalDataType.String;
        public bool isIdentity = false;
        /// <summary>
        /// -2 means no maxLength tag was found; a tag whose text does not parse leaves 0.
        /// </summary>
        public int maxLength = -2;
        public bool isHidden = false;
        public string format = "";
        public System.Globalization.CultureInfo numberSepDecReversedCulture = new System.Globalization.CultureInfo("es-ES");
        public bool numberSepDecReversed = false;
        public string group = "";
        public string other = "";
        /// <summary>
        /// Decoded attribute text from the Header= entry; every tag lookup after the parsing loop
        /// searches this string.
        /// </summary>
        public string attributes = "";
        public bool showNulls = false;
        public bool showAsNegAsRed = false;
        public bool hideZeros = false;
        /// <summary>
        /// Column position, used by QueryDataRowItem as the slot in its value array and in keys
        /// such as "v3".
        /// </summary>
        public int index = 0;
        public string filterName = "";
        public bool hasLookup = false;
        public QueryDataList lookupQueryList;
        /// <summary>
        /// Values chosen in this column's filter; a non-empty list makes filterIcon return an image
        /// URL.
        /// </summary>
        public List<Object> filtedValues = new List<Object>();
        public string lookupDataSource = "";
        public bool isReadyOnly = false;
        public string valueList = "";
        public string defaultValue = "";
        public bool isNullable = false;
        /// <summary>
        /// Decimal places, 0 to 6, or -1 when the attribute asked for more than 6.
        /// </summary>
        public int scale = 0;
        public bool filterDriver = false;
        public bool filterDriverTarget = false;

        public enum CalDataType : short
        {
            None = 0,
            String = 1,
            Integer = 2,
            Decimal = 3,
            Currency = 4,
            Boolean = 5,
            Percentage = 6,
            Date = 7,
            DateTime = 8,
            Time = 9,
            TimeSec = 10,
            Period = 11,
            Binary = 12,
            BinaryPicture = 13,
            BinaryDocument = 14,
            BinarySound = 15,
            BinaryVideo = 16,
            GUID = 17,
            URL = 18,
            HTML = 19,
            Icon = 20
        }

        public enum CalDataTypeBase : short
        {
            None = 0,
            String = 1,
            Number = 2,
            Date = 3,
            Time = 4,
            Binary = 5,
            Other = 6
        }
             
        public QueryDataColumnItem()
        {
        }

        /// <summary>
        /// Splits the buffer on '|' and tests each entry's prefix; an unknown prefix is ignored,
        /// and a key seen twice keeps its last value.
        /// </summary>
        public QueryDataColumnItem(QueryDataList parent, string buffer)
        {
            this.parent = parent;
            string[] lines = buffer.Split(new char[] { '|' });

            // A buffer with no Caption= entry leaves the caption as "?".
            caption = "?";
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("Caption=") == true)
                {
                    caption = lines[i].Replace("Caption=", "");
                }
                else if (lines[i].StartsWith("Header=") == true)
                {
                    string line = lines[i];
                    string block;
                    // Only a Header= entry that contains the AttributeWriteBack block is decoded;
                    // otherwise attributes stays empty and every tag lookup below finds nothing.
                    if ((line.Contains("<AttributeWriteBack>") == true) == true)
                    {
                        if (Library.FindBlock("<AttributeWriteBack>", "</AttributeWriteBack>", ref line, out block, out attributes) == true)
                        {
                            byte[] UnencodedBytes = System.Convert.FromBase64String(attributes);
                            attributes = System.Text.Encoding.UTF8.GetString(UnencodedBytes, 0, UnencodedBytes.Length);
                        }
                    }
                }
                else if (lines[i].StartsWith("DataTypeBase=") == true)
                {
                    string dataTypeX = lines[i].Replace("DataTypeBase=", "");
                    // The text must equal an enum member name exactly, including case; no match
                    // keeps the default String.
                    foreach (CalDataTypeBase tt in Library.GetValueList<CalDataTypeBase>())
                    {
                        if (dataTypeX.Equals(tt.ToString()))
                            dataTypeBase = tt;
                    }
                }
                else if (lines[i].StartsWith("DataType=") == true)
                {
                    string dataTypeX = lines[i].Replace("DataType=", "");
                    foreach (CalDataType tt in Library.GetValueList<CalDataType>())
                    {
                        if (dataTypeX.Equals(tt.ToString()))
                            dataType = tt;
                    }
                }
                else if (lines[i].StartsWith("Group=") == true)
                {
                    group = lines[i].Replace("Group=", "");
                }
                else if (lines[i].StartsWith("Format=") == true)
                {
                    format = lines[i].Replace("Format=", "");
                }
                else if (lines[i].StartsWith("ShowNulls=") == true)
                {
                    // Only a value beginning with "true", in any case, sets the flag;
                    // "ShowNulls=1" gives false.
                    if (lines[i].StartsWith("ShowNulls=true", StringComparison.OrdinalIgnoreCase) == true)
                        showNulls = true;
                    else
                        showNulls = false;
                }
                else if (lines[i].StartsWith("Other=") == true)
                {
                    other = lines[i].Replace("Other=", "");
                    // Other= holds bracketed markers; several can appear together, as in
                    // "[ShowNegAsRed][HideZeros]".
                    if (other.Contains("[ShowNegAsRed]") == true)
                    {
                        showAsNegAsRed = true;
                    }
                    if (other.Contains("[HideZeros]") == true)
                    {
                        hideZeros = true;
                    }
                    if (other.Contains("[NumSepDecReversed]") == true)
                    {
                        numberSepDecReversed = true;
                        // Reduces a composite format to its bare specifier, e.g. "{0:N2}" becomes
                        // "N2". This only affects a Format= entry read earlier in the buffer; a
                        // later Format= entry overwrites the result.
                        format = format.Replace("{0:", "").Replace("}", "");
                    }
                }
            }

            // FIX DATA TYPE AN ISSUE
            if (attributes.Contains("<isTickbox xmlns=\"Types.WriteBack\">true</isTickbox>") == true)
            {
                dataType = CalDataType.Boolean;
                dataTypeBase = CalDataTypeBase.Number;
            }

            // Each parent code is filled only while still empty, so the first column whose
            // attributes carry the tag supplies it for the whole list.
            if (this.parent.productCode.Length == 0)
            {
                this.parent.productCode = Library.FindBlockXML("<productCode xmlns=\"Types.WriteBack\">", "</productCode>", attributes);
            }
            if (this.parent.superFieldValue.Length == 0)
            {
                this.parent.superFieldValue = Library.FindBlockXML("<superCode xmlns=\"Types.WriteBack\">", "</superCode>", attributes);
            }
            if (this.parent.tableCode.Length == 0)
            {
                this.parent.tableCode = Library.FindBlockXML("<tableCode xmlns=\"Types.WriteBack\">", "</tableCode>", attributes);
            }
            if (this.parent.sessionID.Length == 0)
            {
                this.parent.sessionID = Library.FindBlockXML("<sessionID xmlns=\"Types.WriteBack\">", "</sessionID>", attributes);
            }
          

            // A permission changes only when its closing tag is present; then it is true only for
            // the exact text "true", so a column without the tag keeps what earlier columns set.
            if (attributes.Contains("</allowInsert") == true)
                this.parent.allowInsert = attributes.Contains("<allowInsert xmlns=\"Types.WriteBack\">true</allowInsert>");
            if (attributes.Contains("</allowDelete") == true)
                this.parent.allowDelete = attributes.Contains("<allowDelete xmlns=\"Types.WriteBack\">true</allowDelete>");
            if (attributes.Contains("</allowUpdate") == true)
                this.parent.allowUpdate = attributes.Contains("<allowUpdate xmlns=\"Types.WriteBack\">true</allowUpdate>");

            // The column is read-only when the parent, as updated so far, allows neither insert
            // nor update; allowDelete plays no part.
            if (this.parent.allowInsert == false && this.parent.allowUpdate == false)
                isReadyOnly = true;
            else
                isReadyOnly = false;

            string maxLengthString = Library.FindBlockXML("<maxLength xmlns=\"Types.WriteBack\">", "</maxLength>", attributes);
            maxLength = -2;
            if (maxLengthString.Length > 0)
            {
                try
                {
                    // Int32.TryParse writes 0 on failure, so "abc" gives 0 rather than keeping -2.
                    Int32.TryParse(maxLengthString, out maxLength);
                }
                catch
                {
                }
            }

            string scaleString = Library.FindBlockXML("<scale xmlns=\"Types.WriteBack\">", "</scale>", attributes);
            scale = 0;
            if (scaleString.Length > 0)
            {
                try
                {
                    Int32.TryParse(scaleString, out scale);
                }
                catch
                {
                }
                // Clamps the parsed scale: "-3" gives 0, "4" stays 4, "8" gives -1.
                if (scale <= 0)
                    scale = 0; //default 0 = no decimal place!
                if (scale > 6)
                    scale = -1; // more tha 6 = full
            }

            // Boolean tags count only with the exact text "true" and this namespace attribute;
            // "TRUE" or added whitespace reads as false.
            filterDriver = attributes.Contains("<filterDriver xmlns=\"Types.WriteBack\">true</filterDriver>");
            filterDriverTarget = attributes.Contains("<filterDriverTarget xmlns=\"Types.WriteBack\">true</filterDriverTarget>");

            defaultValue = Library.FindBlockXML("<defaultValue xmlns=\"Types.WriteBack\">", "</defaultValue>", attributes);
            filterName = Library.FindBlockXML("<filterName xmlns=\"Types.WriteBack\">", "</filterName>", attributes);
            // Returns the inner text of the isValueList tag, or whatever FindBlockXML yields when
            // it is absent.
            valueList = Library.FindBlockXML("<isValueList xmlns=\"Types.WriteBack\">", "</isValueList>", attributes);

            if (attributes.Contains("<isTickbox xmlns=\"Types.WriteBack\">true</isTickbox>") == true)
            {
                dataType = CalDataType.Boolean;
                dataTypeBase = CalDataTypeBase.Number;
            }

            hasLookup = attributes.Contains("<hasLookup xmlns=\"Types.WriteBack\">true</hasLookup>");
            lookupDataSource = Library.FindBlockXML("<lookupDataSource xmlns=\"Types.WriteBack\">", "</lookupDataSource>", attributes); 

            // This attribute can also mark the column read-only. A missing tag keeps the state
            // derived from the table permissions.
            isReadyOnly = isReadyOnly || attributes.Contains("<isReadyOnly xmlns=\"Types.WriteBack\">true</isReadyOnly>");

            isIdentity = attributes.Contains("<isIdentity xmlns=\"Types.WriteBack\">true</isIdentity>");
            isHidden = attributes.Contains("<isHidden xmlns=\"Types.WriteBack\">true</isHidden>");
            isNullable = attributes.Contains("<isNullable xmlns=\"Types.WriteBack\">true</isNullable>");
        }

        #region "properties"
        /// <summary>
        /// Read-only view of index for binding.
        /// </summary>
        public int colIndex
        {
            get
            {
                return index;
            }
        }
        #endregion

        #region "Databinding overhead"
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name when any handler is attached; the column
        /// itself never calls this.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region "utils unitilise column"
        /// <summary>
        /// Image URL built from the parent's baseUrl while any filter values are held, otherwise
        /// null so no icon is shown.
        /// </summary>
        public string filterIcon
        {
            get
            {
                if (filtedValues != null && filtedValues.Count > 0)
                {
                    return (parent.baseUrl + "Image/?icode=Filter");
                }
                return null;
            }
        }
        #endregion

        #region "overriden utils"
        /// <summary>
        /// Shows the caption wherever the column is rendered as text.
        /// </summary>
        public override string ToString()
        {
            return caption;
        }
        #endregion

    }
}
