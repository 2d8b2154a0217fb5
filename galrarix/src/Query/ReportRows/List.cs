using System;
using System.Collections.Generic;
using System.Linq;

namespace galrarix.Query.ReportRows
{
    /// <summary>
    /// Query Rules List
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.ReportRows", TypeName = "List")]
    public class List
    {
        /// <summary>
        /// ID of rule
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public System.Guid ID = System.Guid.NewGuid();

        /// <summary>
        /// List of header items
        /// </summary>
        [System.Xml.Serialization.XmlElement("HeaderItems")] 
        public List<galrarix.Query.ReportRows.HeaderItem> items = new List<galrarix.Query.ReportRows.HeaderItem>();

        #region methods...

        /// <summary>
        /// Constructor
        /// </summary>
        public List() { }

		/// <summary>
		/// Add item to list
		/// </summary>
		/// <param name="xitem">Item to add</param>
		public void Add(galrarix.Query.ReportRows.HeaderItem xitem)
        {
            this.items.Add(xitem);
        }

        /// <summary>
        /// Find by code e.g uk_bs
        /// </summary>
        /// <param name="code"></param>
        /// <param name="xItem"></param>
        /// <returns></returns>
        public bool Find(string code, out galrarix.Query.ReportRows.HeaderItem xItem)
        {
            xItem = null;
            for (int loop = 0; loop < this.items.Count; loop++)
            {
                // Codes are matched case-insensitively and the first match wins.
                if(this.items[loop].code.Equals(code, System.StringComparison.OrdinalIgnoreCase)==true && this.items[loop].code.Equals(code, System.StringComparison.OrdinalIgnoreCase)==true)
                {
                    xItem = this.items[loop];
                    return (true);
                }
            }
            return (false);
        }

		/// <summary>
		/// Serilise the object to file by reading in a Xml profile file
		/// </summary>
		/// <param name="filename">Xml file to Deserilise</param>
		/// <returns></returns>
		public galrarix.Query.ReportRows.List SerializeFileRead(string filename)
        {
            // The URL prefix test is case-insensitive; other names are read as local files.
            if (filename.ToLower().StartsWith("http://") == true || filename.ToLower().StartsWith("https://") == true)
            {
                //then load via http
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return (this.SerializeStringRead(buffer));
            }
            else return ((galrarix.Query.ReportRows.List)(galrarix.Library.Serialize.XmlFileRead(filename, this.GetType())));
        }

		/// <summary>
		/// Deserilise the object from Xml format (string)
		/// </summary>
		/// <returns> 'This' object</returns>
		public galrarix.Query.ReportRows.List SerializeStringRead(string buffer)
        {
            // An empty buffer yields a new list with a fresh ID.
            if (buffer.Length == 0) { return (new galrarix.Query.ReportRows.List()); }
            return ((galrarix.Query.ReportRows.List)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType()));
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
        /// Serilise the object to Xml format (string)
        /// </summary>
        /// <returns> Xml text representation of this object</returns>
        public string SerializeStringWrite()
        {
            return (galrarix.Library.Serialize.XmlStringWrite(this));
        }

        #endregion methods...
    }
}
