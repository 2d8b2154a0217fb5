/*
 * Describes one column of a query result table by parsing a pipe-separated buffer of Key=value
 * fields into captions, data types, a format string and display flags. The parsing constructor
 * walks every field once, matches it by its key prefix and ignores keys it does not know. The
 * Other field carries bracketed and tag-style markers that switch on flags and set an alignment
 * override. The filterIcon property reads the shared filtedValues list and the parent's baseUrl,
 * and INotifyPropertyChanged lets bound views hear of changes.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Globalization;

namespace galrarix.TableSilverLight
{
    public class QueryDataColumnItem:INotifyPropertyChanged
    {
        public QueryDataList parent;
        public string caption = "";
        public CalDataTypeBase dataTypeBase = QueryDataColumnItem.CalDataTypeBase.String;
        public CalDataType dataType = QueryDataColumnItem.CalDataType.String;
        public bool isLink = false;
        public bool isIcon = false;
        public string format = "";
        public bool numberSepDecReversed=false;
        public CultureInfo numberSepDecReversedCulture = new CultureInfo("es-ES");
        public string group = "";
        public string other = "";
		public bool showNulls = false;
        public bool showAsNegAsRed = false;
        public bool hideZeros = false;
        public bool columnCollapse = false;
        public string columnAlignOveride = "";
        /// <summary>
        /// A non-empty list makes filterIcon return a URL instead of null.
        /// </summary>
        public List<object> filtedValues = new List<object>(); 
        
        public int index;

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check covers the case where no listener has subscribed yet.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        /// <summary>
        /// Leaves parent null, so filterIcon must not be read while filtedValues has entries until
        /// parent is set.
        /// </summary>
        public QueryDataColumnItem()
        {
        }
        public QueryDataColumnItem(QueryDataList parent, string buffer)
        {
            this.parent = parent;
            // For example,
            // "Caption=Total|DataType=Currency|Format={0:N2}|Other=[NumSepDecReversed][HideZeros]"
            // gives caption "Total", dataType Currency, format "N2", and sets numberSepDecReversed
            // and hideZeros. An empty buffer splits into one empty field that matches no key.
            string[] fields = buffer.Split(new char[] { '|' });
            // Replaces the "" field default, so a buffer without a Caption field shows "?".
            this.caption = "?";
            for (int fieldIdex = 0; fieldIdex < fields.Length; fieldIdex++)
            {
                if (fields[fieldIdex].StartsWith("Caption="))
                {
                    // Replace drops every occurrence of the key text, not just the leading one.
                    caption = fields[fieldIdex].Replace("Caption=", "");
                }
                else if (fields[fieldIdex].StartsWith("DataTypeBase=")) 
                {
                    string dataTypeBase = fields[fieldIdex].Replace("DataTypeBase=", "");
                    // The match is exact and case-sensitive against each enum name. If nothing
                    // matches, the field keeps its default of String, and a later duplicate key
                    // overwrites an earlier one.
                    foreach (var v in Library.GetValueList<CalDataTypeBase>())
                    {
                        if (dataTypeBase.Equals(v.ToString()))
                            this.dataTypeBase = (CalDataTypeBase)v;
                    }
                }
                else if (fields[fieldIdex].StartsWith("DataType="))
                {
                    string dataType = fields[fieldIdex].Replace("DataType=", "");
                    foreach (var v in Library.GetValueList<CalDataType>())
                    {
                        if (dataType.Equals(v.ToString()))
                            this.dataType = (CalDataType)v;
                    }
                }
                else if (fields[fieldIdex].StartsWith("Group="))
                {
                    group = fields[fieldIdex].Replace("Group=", "");
                }
                else if (fields[fieldIdex].StartsWith("Format="))
                {
                    format = fields[fieldIdex].Replace("Format=", "");
                }
                else if (fields[fieldIdex].StartsWith("Other="))
                {
                    // Flags found here are only ever set to true and never cleared by a later
                    // field.
                    other = fields[fieldIdex].Replace("Other=", "");
                    if (other.Contains("[ShowNegAsRed]"))
                    {
                        showAsNegAsRed = true;
                    }

                    if (other.Contains("[HideZeros]"))
                    {
                        hideZeros = true;
                    }

                    if (other.Contains("[NumSepDecReversed]"))
                    {
                        numberSepDecReversed = true;
                        // This strips the {0: wrapper from the format read so far. A Format field
                        // that comes after Other overwrites format with the unstripped text.
                        format = format.Replace("{0:","").Replace("}","");
                    }
                    if (other.Contains("<cObscured:1/>"))
                    {
                        columnCollapse = true;
                    }
			
		    // The checks run in the order right, left, center, so the first tag found wins. An
		    // unrecognised cAlign value leaves the override empty.
		    if (other.Contains("<cAlign:"))
            {
                
                if (other.Contains("<cAlign:right/>"))
                {
                    columnAlignOveride = "right";
                }
                else if (other.Contains("<cAlign:left/>"))
                {
                    columnAlignOveride = "left";
                }
                else if (other.Contains("<cAlign:center/>"))
                {
                    columnAlignOveride = "center";
                }
            }
                    
                }
                else if (fields[fieldIdex].StartsWith("ShowNulls="))
                {
                    // The outer key test is case-sensitive, but the value test is not.
                    // "ShowNulls=TRUE" gives true, any other value gives false, and because this
                    // is a prefix test, "ShowNulls=trueX" also gives true.
                    if (fields[fieldIdex].StartsWith("ShowNulls=true", StringComparison.OrdinalIgnoreCase))
                    {
                        showNulls = true;
                    }
                    else
                    {
                        showNulls = false;
                    }
                }
            }
        }

        public int colIndex
        {
            get
            {
                return index;
            }
        }
        public string test
        {
            get
            {
                return caption + "ZZZ";
            }
        }

        public string filterIcon
        {
            get
            {
                if (filtedValues != null && filtedValues.Count>0)
                {
                    return parent.baseUrl + "Image/?icode=Filter";
                }
                else
                {
                    return null;
                }
            }
        }
        public override string ToString()
        {
            return caption;
        }
        /// <summary>
        /// The parser compares DataTypeBase= values with these member names through ToString, so
        /// renaming a member changes which buffer text matches.
        /// </summary>
        public enum CalDataTypeBase : short
        {
            None = 0,
            String = 1,
            Number = 2,
            Date = 3,
            Time = 4,
            Binary = 5,
            Other = 6,
        }
        /// <summary>
        /// The parser matches DataType= values against these names in the same way.
        /// </summary>
        public enum CalDataType : short
        {
            None = 0,
            String = 1,
            Integer = 2,
            Decimal = 3,
            Currency=4,
            Boolean = 5,
            Percentage=6,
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
    }
}
