using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace galrarix.Query.ReportRows
{
    /// <summary>
    /// Data object for query rule
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.ReportRows", TypeName = "HeaderItem")]
    public class HeaderItem : System.IComparable<HeaderItem>
    {
        /// <summary>
        /// The is a unique string key for identifying a query rule
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public string code = "";
        /// <summary>
        /// Unique identifier of records in simple list (or String if case of files)
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public Guid ID = System.Guid.NewGuid();
        /// <summary>
        /// Descriptor of sample e.g Standard BS
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public string description = "";
        /// <summary>
        /// Author who created the query rule
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public string author = "";
        /// <summary>
        /// Comments by user
        /// </summary>
        public string comments = "";
        /// <summary>
        /// Version of this query rule
        /// </summary>
        public galrarix.Schema.Version version = new galrarix.Schema.Version();
        /// <summary>
        /// Owner locking the query rule
        /// </summary>
        public String ownerLocked = "";
        /// <summary>
        /// Profile rule rows are held in this list
        /// </summary>
        [System.Xml.Serialization.XmlElement("RowItems")] 
        public List<galrarix.Query.ReportRows.RowItem> rows = new List<galrarix.Query.ReportRows.RowItem>();
        /// <summary>
        /// Keep track of original code for database update (managed elsewhere)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] 
        public string orginalCode = "";
        /// <summary>
        /// Line interval when lines are entered 
        /// </summary>
        public int lineInterval = 0;
        #region methods...

        /// <summary>
        /// Construct query rule object 
        /// </summary>
        public HeaderItem()
        {
        }

        /// <summary>
        /// Construct query rule object
        /// </summary>
        /// <param name="code">Code (identifier) for the query rule</param>
        /// <param name="description">Description of query rule</param>
        /// <param name="author">Author name</param>
        /// <param name="comments">Comments by user</param>
        public HeaderItem(string code, string description, string author, string comments)
        {
            this.code = code;
            this.description = description;
            this.author = author;
            this.comments = comments;
        }

        /// <summary>
        /// For sorting - sorted by code
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(HeaderItem other)
        {
            // Ordering is culture-sensitive and case-aware through string.CompareTo; a null code
            // throws.
            return this.code.CompareTo(other.code);
        }

        /// <summary>
        /// Serilise the object to file by reading in a Xml profile file
        /// </summary>
        /// <param name="filename">Xml file to Deserilise</param>
        /// <returns></returns>
        public galrarix.Query.ReportRows.HeaderItem SerializeFileRead(string filename)
        {
            // The URL prefix test is case-insensitive; anything else is treated as a local file
            // path.
            if (filename.ToLower().StartsWith("http://") == true || filename.ToLower().StartsWith("https://") == true)
            {
                //then load via http
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                // InnerXml is re-parsed by the string reader; an empty document yields a new blank
                // item.
                return (this.SerializeStringRead(buffer));
            }
            else
            {
                //then load from file
                return ((galrarix.Query.ReportRows.HeaderItem)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType()));
            }
        }

        /// <summary>
        /// Serilise the object to file by writing to an Xml profile file
        /// </summary>
        /// <param name="filename">Xml file to serilise</param>
        public void SerializeFileWrite(string filename)
        {
            galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }

        /// <summary>
        /// Deserilise the object from Xml format (string)
        /// </summary>
        /// <returns> 'This' object</returns>
        public galrarix.Query.ReportRows.HeaderItem SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0) { return (new galrarix.Query.ReportRows.HeaderItem()); }
            return ((galrarix.Query.ReportRows.HeaderItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType()));
        }

        /// <summary>
        /// Serilise the object to Xml format (string)
        /// </summary>
        /// <returns> Xml text representation of this object</returns>
        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Clone with the use of Serialize read/write
        /// </summary>
        /// <returns>New HeaderItem</returns>
        public HeaderItem Clone()
        {
            // The clone keeps the same ID, and an empty buffer gives a blank item; use Clone(true)
            // for a distinct ID.
            string buffer = this.SerializeStringWrite();
            return (SerializeStringRead(buffer));
        }

        /// <summary>
        /// Clone with the use of Serialize read/write and a new ID
        /// </summary>
        /// <returns>New HeaderItem</returns>
        public HeaderItem Clone(bool doNewID)
        {
            galrarix.Query.ReportRows.HeaderItem header = (galrarix.Query.ReportRows.HeaderItem)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(this), this.GetType());
            // The new ID is assigned only after deserialisation, since the round trip would
            // otherwise restore the old one.
            if (doNewID == true) { header.ID = System.Guid.NewGuid(); }
            return (header);
        }
        #endregion methods...
    }
}
