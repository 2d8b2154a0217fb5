/*
 * Defines dashboard tiles and the list that stores them, with serialization to and from XML files
 * and strings. A tile is identified by its group and code pair, both compared case-insensitively.
 * Update, Find and Remove all search for that pair from the start of the list. Reading takes
 * either a local path or an http or https address; an address is loaded into an XmlDocument whose
 * text is then deserialized as a string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using galrarix.Library;


namespace galrarix.Schema.Dash
{
    #region Enums - None

 
    #endregion

    #region Classes

    /// <summary>
    /// The tile settings of a dashboard (the rest of Item is in Item.cs). Every field is a string
    /// defaulting to empty, so numbers such as position, size and refresh interval are kept as
    /// text and parsed by the caller.
    /// </summary>
    public partial class Item
    {
        public string type = "";
        public string outputIndex = "";
        public string outputFormat = "";
        public string autoRefreshMillesecond = "";
        public string subTitle = "";
        public string x = "";
        public string y = "";
        public string width = "";
        public string height = "";

        public string dynamicDespatch = "";
        public string queryString = "";
        public string querySeconds = "";

        public string proxyDataSourceName = ""; public string proxyForQueryName = "";

        public string color = "";

        public string helpText1 = "";
        public string helpText2 = "";

        public string clickPageCategory = "";
        public string clickParamPassCategory = "";
        public string clickParamPassProperyName = "";
        public string clickPage = "";
        public string clickBorderScroll = "";
        public string clickParams = "";
        public string clickParamsOther = "";
        public string clickFilterParams = "";
        public string clickFilterOther = "";
       
        public string clickMid = "";
        public string clickWidth = "";
        public string clickHeight = "";
    }

    /// <summary>
    /// code is written as an attribute of the list element. Each tile is written as a DashItem
    /// element directly under the list, with no wrapping items element.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Schema.Dash", TypeName = "DashList")]
    public class List
    {
        public List() { }

        [XmlAttribute]
        public string code;
        [XmlElement("DashItem")]
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        #region Indexers

        [XmlIgnore]
        public Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        #endregion
    
        #region Methods

        public void Add(Item xitem)
        {
            items.Add(xitem);
        }

        /// <summary>
        /// Replaces the first tile with the same group and code and returns true. If none matches,
        /// it appends the tile and returns false, so false means the tile was added, not that the
        /// call failed.
        /// </summary>
        public bool Update(Item xitem)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].group.Equals(xitem.group, StringComparison.OrdinalIgnoreCase) && items[i].code.Equals(xitem.code, StringComparison.OrdinalIgnoreCase))
                {
                    items[i] = xitem;
                    return true;
                }
            }
            items.Add(xitem);
            return false; 
        }

        /// <summary>
        /// Removes only the first tile matching group and code; a later duplicate added through Add
        /// stays.
        /// </summary>
        public bool Remove(string group, string code)
        {
            Item xitem = null;
            if (Find(group, code, out xitem))
            {
                items.Remove(xitem);
                return true;
            }
            return false; 
        }
        public bool Find (string group, string code)
        {
            Item xitem = null;
            return Find(group, code, out xitem); 
        }
        /// <summary>
        /// A tile whose stored group or code is null makes the comparison throw, because Equals is
        /// called on the stored value.
        /// </summary>
        public bool Find(string group, string code, out Item xItem)
        {
            xItem = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].group.Equals(group, StringComparison.OrdinalIgnoreCase) && items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = items[i];
                    return true;
                }
            }
            return false; 
        }
        #endregion

        #region Serialization - Do Not Obfuscate

        public List SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                System.Xml.XmlDocument xmlDom = new XmlDocument();
                xmlDom.XmlResolver = null;
                xmlDom.Load(filename);
                string strBuffer = xmlDom.InnerXml;
                return SerializeStringRead(strBuffer);
            }
            return (List)galrarix.Library.Serialize.XmlFileRead(filename, GetType());
        }

        public void SerializeFileWrite(string filename)
        {
            galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }
        
        /// <summary>
        /// Unlike SerializeFileWrite, this reports any exception through Debug.Log.ShowError, with
        /// this type and method name, and does not rethrow it. The caller cannot tell whether the
        /// write succeeded.
        /// </summary>
        public void SerializeWrite(string path)
        {
            try
            {
                galrarix.Library.Serialize.XmlFileWrite(path, this);

            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Ex.Message);
 
            }
        }
        /// <summary>
        /// Reports errors the same way and returns null on failure, whereas SerializeFileRead lets
        /// exceptions reach the caller.
        /// </summary>
        public List SerializeRead(string path)
        {
            try
            {
                return (List)galrarix.Library.Serialize.XmlFileRead(path, GetType());

            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Ex.Message);
                return null; 
            }
        }
        /// <summary>
        /// An empty buffer yields a new empty List without calling the deserializer, and a null
        /// buffer throws on the Length check.
        /// </summary>
        public List SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0) return new List();
            return (List)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        #endregion
    }

    #endregion
}
