/// <summary>
/// Module Data                        (2011/11/18)
/// contains the data that should be
/// stored for this module.
/// Everything must be serializable
/// 
/// This structure also contains
/// methods you can use at the cLogical or
/// runtime instance of the module
/// </summary>
// 
using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Data;

namespace galrarix.Types.QueryReport
{
    #region Classes
    /// <summary>   _(Item|QueryReportDetails)    
    /// Query Report Details Item   
    /// </summary>    
    [Serializable]
    [XmlType(Namespace = "QueryReport.Details", TypeName = "Item")]
    public class ReportDetailsItem
    {
        // --------------------------------   
        // FIELDS
        // --------------------------------
        [XmlIgnore]
        public ReportDetailsItem parent = null;
        
        /// <summary>
        /// This field is excluded from XML, so a copy made by Clone or read from a file does not
        /// carry this value and must be given it again.
        /// </summary>
        [XmlIgnore]
        public Guid userSessionID;
        /// <summary>
        /// Also excluded from XML, so results never pass through Clone or a saved file.
        /// </summary>
        [XmlIgnore]
        public Results rs;
        [XmlAttribute]
        public string tabHeader = "";        
        /// <summary>
        /// Fields without an XML attribute, such as this one and the next two, are written as child
        /// elements.
        /// </summary>
        public galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
        public ReportDetailsSettings settings = new ReportDetailsSettings();
        public ReportDetailsTitleList title = new ReportDetailsTitleList();
        /// <summary>
        /// Excluded from XML and initialised with a new Guid, so every deserialized copy, Clone
        /// included, gets its own id rather than the source's.
        /// </summary>
        [XmlIgnore]
        public Guid id = System.Guid.NewGuid();        

        // -------------------------------------
        // constructor methods   
        // -------------------------------------
        public ReportDetailsItem()
        {
        }
        
        /// <summary>
        /// Passing parent links this item into a tree. Sync then points the settings and title
        /// objects back at this item.
        /// </summary>
        public ReportDetailsItem(Guid userSessionID, galrarix.Query.Command.Item queryItem, ReportDetailsItem parent)
        {
            this.userSessionID = userSessionID;
            this.queryItem = queryItem;            
            this.parent = parent;            
            Sync();
        }             

       
        // -------------------------------------
        // Sync
        // -------------------------------------
        public void Sync()
        {
            // Sets the parent links of both child objects to this item. It must be repeated
            // whenever settings or title are replaced, as happens when deserialization creates new
            // ones.
            this.settings.parent = this;
            this.title.parent = this;
        }

        // -------------------------------------
        // Clone Method
        // -------------------------------------
        public ReportDetailsItem Clone()
        {
            // Makes the copy by writing this item as XML and reading it back, so only serialized
            // members carry over. parent, userSessionID and rs are not copied, and id is new.
            string xml = SerializeStringWrite();
            return SerializeStringRead(xml);
        }
        
        // -------------------------------------
        // Serialize Methods
        // -------------------------------------
        public ReportDetailsItem SerializeStringRead(string buffer)
        {            
            // Deserializes into a new object of this item's runtime type and leaves this instance
            // unchanged.
            return (ReportDetailsItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }
        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }        
    }
    #endregion

    #region Pack
    /// <summary>   _(Pack|QueryReportDetails)   
    /// Query Report Details Summary Pack.   
    /// </summary>    
    [Serializable]
    [XmlType(Namespace = "QueryReport.Details", TypeName = "Pack")]
    public class ReportDetailsPack
    {
        // --------------------------------   
        // Enum
        // --------------------------------   
        public enum TabDocking
        {
            /// <summary>
            /// tabDocking is not initialised, so a pack created in code, or read without the
            /// attribute, docks at Top, the first value.
            /// </summary>
            Top, 
            Left,
            Right,
            Bottom
        }            
       
        [XmlAttribute]
        public TabDocking tabDocking;
        [XmlAttribute]
        public string description = "";  
        /// <summary>
        /// Each item is written as a repeated ReportItem element directly inside the pack.
        /// </summary>
        [XmlElement("ReportItem")]       
        public System.Collections.Generic.List<ReportDetailsItem> items = new System.Collections.Generic.List<ReportDetailsItem>();

        // -------------------------------------
        // constructor methods   
        // -------------------------------------
        public ReportDetailsPack()
        {
        }

        // -------------------------------------
        // Serialize Methods
        // -------------------------------------
        public void SerializeFileWrite(string fileName)
        {
            galrarix.Library.Serialize.XmlFileWrite(fileName, this);
        }
		public void SerializeFileRead(string fileName) 
        {           
            if (fileName.ToLower().StartsWith("http://") || fileName.ToLower().StartsWith("https://")) 
            {    
                SerializeUrlRead(fileName);
                return;
            }       
            // Reads into a temporary pack and copies its three fields into this one, so existing
            // references to this pack see the loaded data. Sync then relinks each item's settings
            // and title.
            ReportDetailsPack c = (ReportDetailsPack)Serialize.XmlFileRead(fileName, this.GetType());
            this.description = c.description;
            this.tabDocking = c.tabDocking;
            this.items = c.items;           
            Sync();
        }
        public void SerializeUrlRead(string url) 
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // XmlDocument.Load fetches and parses the document from the URL, and its InnerXml is
            // then deserialized the same way as a string.
            doc.Load(url);            
            ReportDetailsPack c = (ReportDetailsPack)Serialize.XmlStringRead(doc.InnerXml, this.GetType());        
            this.description = c.description;
            this.tabDocking = c.tabDocking;
            this.items = c.items;                      
            Sync();
        }                  
        public void Sync() 
        {
            // Calls Sync on every item in order. This is needed after a read replaces items, so
            // each item's settings and title point back to it.
            for(int i=0; i < items.Count; i++)
                items[i].Sync();
        }

        // -------------------------------------
        // Clone Method
        // -------------------------------------
        public ReportDetailsPack Clone()
        {
            // Uses the same XML round trip to return a separate pack; XmlIgnore members of its
            // items are not carried over.
            string xml = Serialize.XmlStringWrite(this);
            return (ReportDetailsPack)Serialize.XmlStringRead(xml, this.GetType()); 
        }
    }


    #endregion

    #region Settings
    [Serializable]
    [XmlType(Namespace = "QueryReport.Details", TypeName = "SettingsColumnItem")]
    public class ReportDetailsSettingsColumnItem 
    {
        
        /// <summary>
        /// Stays -1 unless the constructor or the XML supplies a width.
        /// </summary>
        public double width = -1;

        // -------------------------------------
        // constructor methods   
        // -------------------------------------

        public ReportDetailsSettingsColumnItem()
        {
        }

        public ReportDetailsSettingsColumnItem(double width)
        {
            this.width = width;
        }
    }

    [Serializable]
    [XmlType(Namespace = "QueryReport.Details", TypeName = "SettingsColumnList")]
    public class ReportDetailsSettingsColumnList
    {
        // --------------------------------   
        // Enum
        // -------------------------------- 
        public enum ColumnResizeMode 
        {
            Auto, 
            Manual            
        }

        // --------------------------------   
        // FIELDS
        // --------------------------------
        [XmlAttribute]
        public int fixedColumn = 0;
        /// <summary>
        /// Starts as Manual by explicit choice, even though Auto is the enum's first value.
        /// </summary>
        [XmlAttribute]
        public ColumnResizeMode mode = ColumnResizeMode.Manual;
        /// <summary>
        /// Each column entry is written as its own element named Items, with no wrapping element.
        /// </summary>
        [XmlElement("Items")]
        public System.Collections.Generic.List<ReportDetailsSettingsColumnItem> items = new System.Collections.Generic.List<ReportDetailsSettingsColumnItem>();
        
    }
	#endregion
}
