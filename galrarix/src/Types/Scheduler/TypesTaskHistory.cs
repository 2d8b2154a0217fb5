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
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using galrarix.Library;

namespace galrarix.Types.Scheduler
{
    #region Item
    /// <summary>   _(Types.Scheduler|SchedulerHistoryItem)   
    /// Task History item   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerHistoryItem")]
    public class HistoryItem 
    {
        // -------------------------  
        //  FIELDS
        // -------------------------             
        [XmlAttribute]
        public DateTime entryDateTime;		
		/// <summary>
		/// An empty group means the entry has no group, and codeUnique and codeSort then use code
		/// alone.
		/// </summary>
		[XmlAttribute]
		public string group = "";
		[XmlAttribute]
		public string code = "";
		[XmlAttribute]
		public string category = "";
        [XmlAttribute]
        public string author = "";
        [XmlAttribute]
        public string runLocation = "";
		[XmlAttribute]
		public string message = "";
		[XmlAttribute]
		public string details = "";

        // -------------------------------------
        // constructor methods   
        // -------------------------------------
        public HistoryItem()
        {
        }

        /// <summary>
        /// Stamps entryDateTime with the current UTC time; the parameterless constructor leaves it
        /// unset unless the XML supplies it. Note that author is the last argument, unlike the
        /// field order.
        /// </summary>
        public HistoryItem(string group, string code, string category, string runLocation, string message, string details, string author)
        {
            this.group = group;
            this.code = code;
            this.category = category;
            this.runLocation = runLocation;
            this.message = message;
            this.details = details;
            this.author = author;                      
            
            this.entryDateTime = DateTime.UtcNow;

        }

        // -------------------------------------
        // Property codeUnique
        // -------------------------------------
        [XmlIgnore]
        public string codeUnique
        {
            // Joins group and code with a dot: group "Daily" and code "Load" give "Daily.Load",
            // and with no group the result is just "Load".
            get { 
                if (group.Length == 0)
                    return code;

                return group + "." + code;
            }
            set {
                // Only the first dot, found by IndexOf, sets the positions. MidZ is asked for the
                // text from index 0 up to that dot for group, and from just past the dot for code.
                if (value.Contains(".") == true) {
                  // Code
                  this.group = Strings.MidZ(value, 0, value.IndexOf(".")); 
                  this.code = Strings.MidZ(value, value.IndexOf(".") + 1, value.Length);
                } 
                else {
                  // Code only - this means no group
                  // (I some times need unique from no group)
                  this.code = value; 
                  // With no dot, group is cleared so the getter returns the value unchanged.
                  this.group = ""; 
                }            
            }
        }
        /// <summary>
        /// Unlike codeUnique, this prefixes ungrouped codes with a space, so in string comparison
        /// they sort ahead of grouped ones that start with a letter or digit: " Zeta" comes before
        /// "Alpha.Load".
        /// </summary>
        [XmlIgnore]
        public string codeSort
        {
            get
            {
                // Group each values are first
                if (group.Length == 0)
                    return " " + code;

                return group + "." + code;
            }
        }

        // object interface method
        public int CompareTo(TaskItem other)
        {           
            // Takes a TaskItem rather than a HistoryItem, and compares the two codeSort strings
            // with string.CompareTo, which is culture-sensitive.
            return this.codeSort.CompareTo(other.codeSort); 
         }


        // -------------------------------------
        // clone
        // -------------------------------------
        public HistoryItem Clone()
        {
            // Copies through an XML string round trip. Every field is an attribute, so all of them
            // carry over, including entryDateTime.
            return (HistoryItem)Serialize.XmlStringRead(Serialize.XmlStringWrite(this), this.GetType()); 
        }

        // -------------------------------------
        // Serialize Methods
        // -------------------------------------
        public HistoryItem SerializeFileRead(string filename)
        {   
            // Names starting with http or https, in any case, are loaded through XmlDocument and
            // passed to SerializeStringRead; other names are read as files. Either way a new
            // HistoryItem is returned and this one is unchanged.
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://")) 
            {      
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return SerializeStringRead(buffer); 
            }
            return (HistoryItem)Serialize.XmlFileRead(filename, this.GetType());  
        }   
        public void SerializeFileWrite(string filename)
        {   
            Serialize.XmlFileWrite(filename, this); 
        }
        public HistoryItem SerializeStringRead(string buffer)
        {
            // An empty buffer gives a new default item instead of being deserialized.
            if (buffer.Length == 0)
                return new HistoryItem();

            return (HistoryItem)Serialize.XmlStringRead(buffer, this.GetType()); 
        }
        public string SerializeStringWrite()
        {   
            return Serialize.XmlStringWrite(this);                 
        }       
    }
    #endregion
    
    #region List
    /// <summary>   _(Types.Scheduler|SchedulerHistoryList) 
    /// Task History List   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerHistoryList")]
    public class HistoryList 
    {       
        // -------------------------
        //  FIELDS
        // -------------------------

        [XmlElement("SchedulerHistoryItems")]
        public List<HistoryItem> items = new List<HistoryItem>();
        
        // -------------------------------------
        // constructor methods   
        // -------------------------------------            
        public HistoryList()
        {
        }
   
        // -------------------------
        //  Property INDEX
        // -------------------------
        [XmlIgnore]
        public HistoryItem this[int index]
        {
            // Forwards to the list, so an index out of range throws ArgumentOutOfRangeException.
            get { return items[index]; }
            set { items[index] = value; }
        }

        // -------------------------------------
        // List Method - Add 
        // -------------------------------------
        public void Add(HistoryItem xitem)
        {
            items.Add(xitem);    
        }

        // -------------------------------------
        // List Method - Remove 
        // -------------------------------------
        public void Remove(HistoryItem xitem)
        {
            // HistoryItem does not override Equals, so only the same instance is removed, and only
            // its first occurrence.
            items.Remove(xitem);    
        }

        // -------------------------------------
        // List Method - Find 
        // -------------------------------------
        public bool Find(string codeUnique, out HistoryItem xItem)
        {
            // xItem is set to null first, so it is assigned even when nothing matches.
            xItem = null;
            for (int i = 0; i < items.Count; i++)
            {
                // Matches codeUnique case-insensitively, so "daily.load" finds "Daily.Load"; the
                // first match in list order wins.
                if (items[i].codeUnique.Equals(codeUnique, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = items[i];
                    return true; 
                }
            }
            return false;
        }

        // -------------------------------------
        // Serialize Methods
        // -------------------------------------
        public HistoryList SerializeFileRead(string filename)
        {            
            // Routes names the same way as HistoryItem.SerializeFileRead and returns a new list
            // rather than filling this one.
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://")) 
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return SerializeStringRead(buffer); 
            }
            return (HistoryList)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());  
        }   
        public void SerializeFileWrite(string filename)
        {   
            galrarix.Library.Serialize.XmlFileWrite(filename, this); 
        }
        public HistoryList SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty list.
            if (buffer.Length == 0)
                return new HistoryList();

            return (HistoryList)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType()); 
        }
        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }
    }
    #endregion
}
