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
using System.Windows.Forms;

namespace galrarix.Types.Scheduler
{
    /// <summary>   _(Types.Scheduler|SchedulerTaskSecurity)    
    /// Task Security item   
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskSecurity")]

    #region TaskSecurity
    public class TaskSecurity 
    {
        // -------------------------
        //  FIELDS
        // -------------------------  
        [XmlAttribute]
        public bool ownerLocked = false; 
        [XmlAttribute]
        public string editUserName = "";
        /// <summary>
        /// Defaults to the bracketed mode name; an empty string is a different value for IsSame.
        /// </summary>
        [XmlAttribute]
        public string refreshUserMode = "[Editor]";                
        [XmlAttribute]
        public string runAsUserName = "";
        [XmlAttribute]
        public string runAsToken = "";      
        [XmlAttribute]
        public string other = "";
        [XmlAttribute]
        public string runWinTaskUser = "";
        [XmlAttribute]
        public string runWinTaskUserAttr = "";

        // -------------------------------------
        // constructor methods   
        // -------------------------------------
        public TaskSecurity()
        {
        }

        // -------------------------------------
        // is Same - compare
        // -------------------------------------
        public bool IsSame(TaskSecurity i)
        {    
            // Only these three fields are compared. ownerLocked, editUserName, runAsToken and the
            // runWinTask fields are not, and a null field or a null argument throws.
            if (!this.refreshUserMode.Equals(i.refreshUserMode))
                return false;

            if (!this.runAsUserName.Equals(i.runAsUserName))
                return false;

            if (!this.other.Equals(i.other))
                return false;

            return true;
        }
    }
    #endregion

}
