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
using galrarix.Query.Command;


namespace galrarix.Types.Scheduler
{
    #region Item
    /// <summary>   _(Types.Scheduler|SchedulerTaskActionItem) 
    /// Task Action item   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskActionItem")]
    public class TaskActionItem
    {
        /// <summary>
        /// The trailing comments match the enum's implicit values, but the type field stores the
        /// member name, so a stored action is resolved by name. Renaming a member makes existing
        /// type strings fall back to None.
        /// </summary>
        public enum Type { 
            /// <summary>
            /// Also the result of TypeEnum, TypeGet and TypeSet whenever the text matches no member
            /// name.
            /// </summary>
            None,                         // 0    
            PublisherSaveAs,              // 1
            PublisherCache,               // 2
            Query,                        // 3
            QueryCombinations,            // 4 
            QueryCombinationsEnd,         // 5
            /// <summary>
            /// These two share the Processes icon in IconGet.
            /// </summary>
            SellarenlisedQueryDatabase,    // 6
            SellarenlisedQueryTable,       // 7
            Email,                        // 8  
            Writeback,                    // 9   
            LogMessage,                   // 10
            Task,                         // 11
            Process,                      // 12                                               
            FileCopy,                     // 13
            FileExists,                   // 14
            FileDelete,                   // 15
            FileRename,                   // 16
            FileMove,                     // 17
            FileWait,                     // 18
            FileZip,                      // 19
            FileUnZip,                    // 20
            FolderCreate,                 // 21
            FolderCopy,                   // 22
            FolderDelete,                 // 23
            FolderZip,                    // 24
            FolderUnZip,                  // 25
            PdfMerge,                     // 26
            Backup,                       // 27
            ExcelSaveAs,                  // 28
            WordSaveAs,                   // 29
            OfficeAsService,              // 30
            WebPageSaveAs,                // 31
            SQL,                          // 32
            JavaScript,                   // 33
            NodeJs,                       // 34
            PowerShell,                   // 35
            CommandLine,                  // 36
            FTP,                          // 37
            WebHooks,                     // 38            
            Wait,                         // 39
            GotoAction,                   // 40            
            MqttServer,                   // 41            
            MqttClient,                   // 42
            Exit,                         // 43
            MicrosoftTeams,               // 44
            OCR,                          // 45
            FileToText,                   // 46
            UserSync,                     // 47
        }
        // -------------------------------------
        // Member Variables   
        // -------------------------------------        
        [XmlAttribute]
        public bool ignoreErrors = false;
        [XmlAttribute]
        public int retry = 0;
        /// <summary>
        /// Excluded from XML, so a loaded or cloned action always starts this counter at 0.
        /// </summary>
        [XmlIgnore]
        public int retyCount = 0;
        
        /// <summary>
        /// A new Guid is made on each construction; when loading, XmlSerializer overwrites it with
        /// the stored ID attribute if one is present.
        /// </summary>
        [XmlAttribute]
        public Guid ID = System.Guid.NewGuid();
        
        // -------------------------
        //  NOTES
        // -------------------------       
        [XmlAttribute]
        public bool enabled = true;
        /// <summary>
        /// Holds an enum member name, such as "FileCopy". TypeEnum and TypeGet read it, comparing
        /// case-insensitively. The TypeEnum setter and TypeSet write it.
        /// </summary>
        [XmlAttribute]
        public string type = "";                  	
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string description = "";
        [XmlAttribute]
        public string program = "";
        [XmlAttribute]
        public string targetCode = "";
        [XmlAttribute]
        public string arguments = "";
        [XmlAttribute]
        public string conditional = "";
        [XmlAttribute]
        public string onError = "";

        [XmlAttribute]
        public string media = "";
        [XmlAttribute]
        public string other = "";
        
        /// <summary>
        /// Created empty, so parameters is not null after construction; TaskItem.IsService reads
        /// service flags from it with FindValue.
        /// </summary>
        public TaskParameters parameters = new TaskParameters();
        /// <summary>
        /// Null by default. XmlSerializer leaves a null reference out of the XML, so this is only
        /// written once an item is assigned.
        /// </summary>
        public Item queryItem = null;

        // -------------------------------------
        // constructor methods   
        // -------------------------------------
        public TaskActionItem()
        {
        }        
        /// <summary>
        /// type stays empty, so the new action resolves to None until a type is set.
        /// </summary>
        public TaskActionItem(string code, string description)                  
        {   
            this.code = code;
            this.description = description; 
        }
    


        [XmlIgnore]
        public TaskActionItem.Type TypeEnum
        {
            get 
            {
                // Scans every enum member and compares its name with type, ignoring case, so "sql"
                // and "SQL" both give Type.SQL. An empty or unknown string falls through to None.
                foreach (TaskActionItem.Type t in Enum.GetValues(typeof(TaskActionItem.Type)))
                {
                    if (t.ToString().Equals(this.type, StringComparison.OrdinalIgnoreCase))
                       return t;    
                }
                return TaskActionItem.Type.None;
            }
            set
            {
                // Stores the exact member name, so Type.FileCopy writes "FileCopy", which the
                // getter then matches.
                type = value.ToString(); 
            }
        }
        /// <summary>
        /// Performs the same lookup as the TypeEnum getter, as a method; TaskItem.IsService calls
        /// it for each enabled action.
        /// </summary>
        public TaskActionItem.Type TypeGet()
        {
            foreach (TaskActionItem.Type t in Enum.GetValues(typeof(TaskActionItem.Type)))
            {
                if (t.ToString().Equals(this.type, StringComparison.OrdinalIgnoreCase))
                    return t;
            }
            return TaskActionItem.Type.None;
        }
        public TaskActionItem.Type TypeSet(string label)
        {
            foreach (TaskActionItem.Type t in Enum.GetValues(typeof(TaskActionItem.Type)))
            {
                // Spaces are removed before comparing, so the label "File Copy" matches FileCopy
                // and stores "FileCopy". A label that matches nothing returns None and leaves type
                // as it was.
                if (t.ToString().Equals(label.Replace(" ", ""), StringComparison.OrdinalIgnoreCase))
                {
                    type = t.ToString();
                    return t;
                }
            }
            return TaskActionItem.Type.None;
        }


        // ---------------------------------------------------
        // Icon Get
        //
        // Get the Icon name for this combo
        // ---------------------------------------------------
        public string IconGet()
        {   
            // Picks the icon from TypeEnum, so it follows the stored type string. Several types
            // share a name: JavaScript and NodeJs both give "Script", and FileCopy and FolderCopy
            // both give "Copy".
            switch (TypeEnum)
            {
                case TaskActionItem.Type.CommandLine:
                    return "ProcessClientSide";    
                case TaskActionItem.Type.Process:
                    return "ProcessSystem";   
                case TaskActionItem.Type.JavaScript:
                    return "Script";
                case TaskActionItem.Type.UserSync:
                    return "UserMale";
                case TaskActionItem.Type.NodeJs:
                    return "Script";
                case TaskActionItem.Type.PowerShell:
                    return "VisualStudio";
                case TaskActionItem.Type.SQL:
                    return "SQL";
                case TaskActionItem.Type.FTP:
                    return "Explorer";
                // -----------------------
                case TaskActionItem.Type.ExcelSaveAs:
                    return "Excel";
                case TaskActionItem.Type.WordSaveAs:
                    return "Word";
                case TaskActionItem.Type.OfficeAsService:
                    return "Box";
                case TaskActionItem.Type.WebHooks:
                    return "DrillThroughLink"; 
                // PublisherSaveAs, WebPageSaveAs and PublisherCache all map to "Global".
                case TaskActionItem.Type.PublisherSaveAs:       
                    return "Global";
                case TaskActionItem.Type.WebPageSaveAs:         
                    return "Global";

                // ----------------------- 
                case TaskActionItem.Type.FileToText:
                    return "Field_Text";  
                case TaskActionItem.Type.PdfMerge:    
                    return "PDF";
                
                // -----------------------     
                case TaskActionItem.Type.MqttClient:
                    return "Window_New";
                case TaskActionItem.Type.MqttServer:
                    return "Window_Sidebar";
                
                // -----------------------                                   
                case TaskActionItem.Type.Email:                   
                    return "Email";
                case TaskActionItem.Type.MicrosoftTeams:
                    return "Messages";
               
                // ----------------------- 
                case TaskActionItem.Type.Backup:
                    return "DataScroll";

                // -----------------------                                     
                case TaskActionItem.Type.Query:
                    return "QueryBuilder";
                case TaskActionItem.Type.PublisherCache:
                    return "Global";
                case TaskActionItem.Type.SellarenlisedQueryDatabase:
                    return "Processes";
                case TaskActionItem.Type.SellarenlisedQueryTable:
                    return "Processes";    
                case TaskActionItem.Type.Exit:  
                    return "ArrowLeftRed";

                // -----------------------
                case TaskActionItem.Type.Writeback:
                    return "TableWriteback";

                // -----------------------                   
                case TaskActionItem.Type.QueryCombinations:
                    return "Navigate_Bottom";
                case TaskActionItem.Type.QueryCombinationsEnd:
                    return "Navigate_End"; 

                // -----------------------
                case TaskActionItem.Type.Task:
                    return "ClockAlarm";
               
                // -----------------------
                case TaskActionItem.Type.Wait:
                    return "Clock";   
                case TaskActionItem.Type.GotoAction:
                    return "ArrowRightRound";
                
                // -----------------------
                case TaskActionItem.Type.LogMessage:
                    return "History";       

                // -----------------------               
                case TaskActionItem.Type.FileCopy:     
                    return "Copy";
                case TaskActionItem.Type.FileRename:   
                    return "Replace";
                case TaskActionItem.Type.FileMove:
                    return "ArrowLeftBlue";
                case TaskActionItem.Type.FileDelete:       
                    return "Delete";
                case TaskActionItem.Type.FileZip:    
                    return "ArrowDownBlue";
                case TaskActionItem.Type.FileUnZip:      
                    return "ArrowUpBlue";    
                case TaskActionItem.Type.FileExists:     
                    return "Document";      
                case TaskActionItem.Type.FileWait:     
                    return "Document2";  

                // -----------------------
                case TaskActionItem.Type.FolderCreate:    
                    return "FolderClosed";
                case TaskActionItem.Type.FolderCopy:   
                    return "Copy";
                case TaskActionItem.Type.FolderZip:    
                    return "ArrowDownGreen";
                case TaskActionItem.Type.FolderUnZip:  
                    return "ArrowUpGreen";
                case TaskActionItem.Type.FolderDelete: 
                    return "Delete";  
                    
                // -----------------------
                default:
                    // Reached for None, which covers an empty or unrecognised type, and for OCR,
                    // the one member without its own case.
                    return "StatusYellow";                                        
            }           
        }


        // -------------------------------------
        // clone    
        // -------------------------------------
        public TaskActionItem Clone()
        {
            // Copies by writing this action as XML and reading it back. If the write yields an
            // empty string, a fresh default action is returned instead.
            string xml = Serialize.XmlStringWrite(this);
            if (xml.Length == 0)
                return new TaskActionItem();

            TaskActionItem rtn = (TaskActionItem)Serialize.XmlStringRead(xml, this.GetType());            
            // The copy gets a new ID instead of the one read from XML, so it never shares the
            // original's identity. retyCount is already 0 because it is not serialized.
            rtn.ID = System.Guid.NewGuid();
            return rtn;
        }
    }
    #endregion

    #region List   
    /// <summary>   _(Types.Scheduler|SchedulerAction) 
    /// Task Action list   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskAction")]
    public class TaskAction 
    {
        // -------------------------------------
        // Member Variables   
        // -------------------------------------
        [XmlAttribute]
        public System.Guid ID = System.Guid.NewGuid();
        /// <summary>
        /// With no XmlElement attribute, the actions are written inside a wrapping items element,
        /// in list order.
        /// </summary>
        public List<TaskActionItem> items = new List<TaskActionItem>();

        // -------------------------------------
        // constructor methods   
        // -------------------------------------
        public TaskAction()
        {
        }
        // -------------------------------------
        // move Method
        // -------------------------------------        
        public void MoveUp(TaskActionItem ai)
        {
            // An empty list has nothing to move.
            if (items.Count == 0)
                return;

            // IndexOf compares by reference, because TaskActionItem does not override Equals. It
            // returns -1 for an action not in the list, and that case returns early, as index 0
            // does.
            int i = items.IndexOf(ai);
            if (i <= 0)
                return;

            // Inserting first shifts the action's old slot to i + 1, which is then removed. For
            // example, moving C in [A, B, C] (i = 2) gives [A, C, B, C] and then [A, C, B].
            items.Insert(i - 1, ai);
            items.RemoveAt(i + 1);
        }   
        public void MoveDown(TaskActionItem ai)
        {
            if (items.Count == 0)
                return;

            int i = items.IndexOf(ai);
            // An action already at the last index stays where it is.
            if (i >= items.Count - 1)
                return;
            
            // Removing first makes i + 1 the slot just after the following item. For example,
            // moving A in [A, B, C] (i = 0) gives [B, C] and then [B, A, C].
            items.RemoveAt(i);
            items.Insert(i + 1, ai);                 
        }                     
    }
    #endregion
}
