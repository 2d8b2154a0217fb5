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
    /// <summary>   _(Types.Scheduler|SchedulerTaskItem)    
    /// Task item   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskItem")]

    #region Task Item
    public class TaskItem : IComparable<TaskItem>
    {
        // -------------------------
        //  FIELDS
        // -------------------------   
        [XmlAttribute]
        public Guid ID = System.Guid.NewGuid();
        [XmlAttribute]
        public string category = "";
        [XmlAttribute]
        public string group = "";
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string description = "";
        [XmlAttribute]
        public string author = "";
        [XmlAttribute]
        public string runLocation = "";
        /// <summary>
        /// A task-level flag only; IsService separately checks each action's own enabled flag.
        /// </summary>
        [XmlAttribute]
        public bool enabled = true;       
        [XmlAttribute]
        public string runOptionMode = "";
        [XmlAttribute]
        public string runOptionUser = "";
        [XmlAttribute]
        public bool runWhetherUserLoggedOnOrNot = false; 
        [XmlAttribute]
        public bool runWithHighestPrivileges = false;
        [XmlAttribute]
        public string historyMode = "";
        [XmlAttribute]
        public string onErrorTaskCode = "";
        [XmlAttribute]
        public double historyClearOption = 14400; // 10 days
        [XmlAttribute]
        public int iterationsMax = 0;
        [XmlAttribute]
        public int retryMax = 0;
        [XmlAttribute]
        public bool preventDoubleRun = true;
        [XmlAttribute]
        public string restrictServices = "";
        [XmlAttribute]
        public string errorCategorylogMessage = "";
        
        /// <summary>
        /// From here on, fields without an XmlAttribute are written as child elements rather than
        /// attributes.
        /// </summary>
        public string comments = "";
        public bool allowQueryExecute = false;
        public bool allowOpenAccess = false;
        public string ownerLocked = "";
        public string folderDefault = "";        
        public string Parameters = "";
        public string other = "";
        public string other2 = "";
        /// <summary>
        /// Starts at -1 until a value is assigned or loaded.
        /// </summary>
        public int recordId = -1;
        public string allowQueryPwd = "";
        
        // nested classes
        public galrarix.Schema.Version version = new galrarix.Schema.Version();
        /// <summary>
        /// The nested objects are created up front, so actions, tiggers, security and resources are
        /// not null after construction. Each is written as a child element named after its field.
        /// </summary>
        public TaskAction actions = new TaskAction();
        /// <summary>
        /// The field name is also the XML element name, so renaming it would stop existing files
        /// from filling this member.
        /// </summary>
        public TaskTrigger tiggers = new TaskTrigger();
        public TaskSecurity security = new TaskSecurity();
        public TaskResourceList resources = new TaskResourceList();
        
        public string overrideLanguage = "";
        public string dmDeployed = "";

        // -------------------------------------
        // constructor methods   
        // -------------------------------------  
        public TaskItem()
        {
        }        
        public TaskItem(string group, string code, string description)
        {
            this.group = group;
            this.code = code;
            this.description = description; 
        }
        // -------------------------------------
        // IsSerivce flag
        // -------------------------------------
        public bool IsService()
        {
            // Walks the actions in order and returns true at the first enabled action that makes
            // the task a service. A task with no actions, or none that qualify, returns false.
            foreach (TaskActionItem ai in actions.items)
            {
                // Disabled actions are skipped, so a disabled MqttServer action does not count.
                if (ai.enabled == false)
                    continue;

                    // Task can be set to run as a service by certain actions   
                TaskActionItem.Type t = ai.TypeGet();                
                switch (t)
                {
                    case TaskActionItem.Type.JavaScript:
                        // A JavaScript action counts only if its _JavaScriptService parameter
                        // passes Data.IsYes; if the parameter is missing, FindValue returns its
                        // default "N".
                        if (Data.IsYes(ai.parameters.FindValue("_JavaScriptService", "N")))
                            return true;
                        // break leaves the switch, not the loop, so the scan moves on to the next
                        // action.
                        break;
                    case TaskActionItem.Type.NodeJs:
                        if (Data.IsYes(ai.parameters.FindValue("_NodeJsService", "N")))
                            return true;
                        break;
                    case TaskActionItem.Type.MqttServer:
                        // Any enabled MqttServer action makes the task a service, with no
                        // parameter check.
                        return true;   
                }                
            }
            return false;
        }



        // -------------------------------------
        // Property codeUnique
        // -------------------------------------
        [XmlIgnore]
        public string codeUnique
        {
            // Group "Reports" and code "Nightly" give "Reports.Nightly"; an empty group gives
            // "Nightly".
            get
            {
                if (group.Length == 0)
                    return code;

                return group + "." + code;
            }
            set
            {
                // Only the first dot sets the positions for the MidZ calls: group from index 0 up
                // to the dot, and code from just past it.
                if (value.Contains(".") == true)
                {
                  // Code
                  this.group = Strings.MidZ(value, 0, value.IndexOf(".")); 
                  this.code = Strings.MidZ(value, value.IndexOf(".") + 1, value.Length);
                } 
                else
                {
                  // Code only - this means no group
                  // (I some times need unique from no group)
                  this.code = value; 
                  // Clearing group keeps codeUnique returning exactly the assigned value.
                  this.group = ""; 
                }            
            }
        }


        [XmlIgnore]
        public string codeSort
        {
            // Ungrouped codes get a leading space, so they sort ahead of grouped ones: " Zeta"
            // comes before "Alpha.Load".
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
            // Implements IComparable<TaskItem>, so List<TaskItem>.Sort() without arguments orders
            // tasks by codeSort, using culture-sensitive string comparison.
            return this.codeSort.CompareTo(other.codeSort); 
         }


        // -------------------------------------
        // clone
        // -------------------------------------
        public TaskItem Clone(bool doNewID)
        {
            // Copies through an XML round trip, so every serialized member, nested actions
            // included, is duplicated.
            string xml = Serialize.XmlStringWrite(this);
            TaskItem rtn = (TaskItem)Serialize.XmlStringRead(xml, this.GetType());
            // With doNewID false the copy keeps the original's ID. Even with true, action IDs are
            // read back from XML and stay the same as the original's.
            if (doNewID == true)
                rtn.ID = System.Guid.NewGuid();
 
            return rtn;
        }

        
        // -------------------------------------
        // Serialize Methods
        // -------------------------------------
        public TaskItem SerializeFileRead(string filename)
        {   
            // Names starting with http or https, in any case, are loaded with XmlDocument and
            // deserialized as a string; others are read as files. The result is a new TaskItem,
            // and this one is not changed.
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://")) 
            {      
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return SerializeStringRead(buffer); 
            }
            return (TaskItem)Serialize.XmlFileRead(filename, this.GetType());  
        }   
        public void SerializeFileWrite(string filename)
        {   
            Serialize.XmlFileWrite(filename, this); 
        }
        public TaskItem SerializeStringRead(string buffer)
        {
            // An empty buffer gives a new TaskItem with a freshly generated ID.
            if (buffer.Length == 0)
                return new TaskItem();

            return (TaskItem)Serialize.XmlStringRead(buffer, this.GetType()); 
        }
        public string SerializeStringWrite()
        {   
            return Serialize.XmlStringWrite(this);                 
        }       
    }
    #endregion
    
    #region List
    /// <summary>   _(Types.Scheduler|SchedulerList) 
    /// Task List   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerList")]

    public class List 
    {       
        // -------------------------
        //  FIELDS
        // -------------------------

        [XmlElement("SchedulerTasks")]
        public List<TaskItem> tasks = new List<TaskItem>();
        
        // -------------------------------------
        // constructor methods   
        // -------------------------------------            
        public List()
        {
        }
   
        // -------------------------
        //  Property INDEX
        // -------------------------
        [XmlIgnore]
        public TaskItem this[int index]
        {
            // Forwards to tasks, so an out-of-range index throws ArgumentOutOfRangeException.
            get { return tasks[index]; }
            set { tasks[index] = value; }
        }

        // -------------------------------------
        // List Method - Add 
        // -------------------------------------
        public void Add(TaskItem xitem)
        {
            tasks.Add(xitem);    
        }

        // -------------------------------------
        // List Method - Remove 
        // -------------------------------------
        public void Remove(TaskItem xitem)
        {
            // TaskItem does not override Equals, so only the same instance is removed, and only
            // its first occurrence.
            tasks.Remove(xitem);    
        }

        // -------------------------------------
        // List Method - Find 
        // -------------------------------------
        public bool Find(string codeUnique, out TaskItem xItem)
        {
            xItem = null;
            for (int i = 0; i < tasks.Count; i++)
            {
                // Matches codeUnique case-insensitively, so "reports.nightly" finds group
                // "Reports" with code "Nightly"; the first match in list order is returned.
                if (tasks[i].codeUnique.Equals(codeUnique, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = tasks[i];
                    return true; 
                }
            }
            return false;
        }

        // -------------------------------------
        // Serialize Methods
        // -------------------------------------
        public List SerializeFileRead(string filename)
        {           
            // Uses the same URL-or-file routing as TaskItem.SerializeFileRead and returns a new
            // List rather than loading into this one.
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://")) 
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return SerializeStringRead(buffer); 
            }
            return (List)Serialize.XmlFileRead(filename, this.GetType());
        }   
        public void SerializeFileWrite(string filename)
        {   
            Serialize.XmlFileWrite(filename, this); 
        }
        public List SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty task list.
            if (buffer.Length == 0)
                return new List();

            return (List)Serialize.XmlStringRead(buffer, this.GetType()); 
        }
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
    }
    #endregion
}
