using System;
using System.Windows.Forms;
using galrarix.Types.Scheduler;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : System.Windows.Forms.Form
    {
        /// <summary>
        /// The task being edited, its service, and what it was when the editor opened (code and
        /// run location, for the rename and location-move checks when saving).
        /// </summary>
        private TaskItem _taskItem;
        private string _serviceCode = "";
        private string _orginalCodeUnique = "";
        private string _locationOrginal = "";
        private string _restServiceURL = "";
        private string _secretClientUseToken = "";
        /// <summary>
        /// Set when saving needs admin rights: the task to reopen after the elevated restart.
        /// </summary>
        public string _runAsTaskUniqueCode = "";

        public ScheduleTask(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, TaskItem taskItem, bool newMode)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode ?? "";
            _taskItem = taskItem;
            _newMode = newMode;
            _orginalCodeUnique = taskItem.codeUnique;
            _locationOrginal = taskItem.runLocation;
            try
            {
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
            }
            catch
            {
            }
        }

        String LanguageTextGet(String text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        String LanguageTextGet(String text, String p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }
    }
}

namespace galrarix.Windows.Lookup
{
    public partial class Scheduler
    {
        partial void EditorAvailable(ref bool available)
        {
            available = true;
        }

        /// <summary>
        /// Opens the task editor. When the editor asks for admin rights (to save Windows Task
        /// Scheduler run-as details) the application restarts elevated on /scheduler with the
        /// task, and this window closes.
        /// </summary>
        partial void TaskEdit(TaskItem taskItem, bool newMode)
        {
            galrarix.Windows.Scheduler.ScheduleTask editor = new galrarix.Windows.Scheduler.ScheduleTask(_gateway, _userSessionID, _serviceCode, taskItem, newMode);
            editor._runAsAdmin = _runAsAdmin;
            editor._runAsSetNoLogon = _runAsSetNoLogon;
            editor.ShowDialog();
            if (editor._runAsAdmin && !_runAsAdmin && editor._runAsTaskUniqueCode.Length > 0)
            {
                string appName, appDir;
                galrarix.Library.Misc.ApplicationsGetLocation(out appName, out appDir);
                galrarix.Library.Misc.ApplicationsLaunchWithArgs(appName, "/scheduler \"service:" + _serviceCode + "\" \"task:" + editor._runAsTaskUniqueCode + "\" runasadmin:true setnologon:" + editor._runAsSetNoLogon.ToString(), true);
                Close();
                return;
            }
            _runAsTaskUniqueCode = "";
            DisplayList();
        }

    }
}
