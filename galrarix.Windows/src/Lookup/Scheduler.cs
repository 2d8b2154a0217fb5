using System;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Types.Scheduler;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The scheduler task list of a service. As a lookup (canDoubleClick) a double click or OK
    /// returns the chosen task's unique code in _taskCode (several, comma separated, with
    /// multiSelect). From /scheduler it is the task manager: new, edit (the ScheduleTask editor),
    /// delete and run tasks.
    /// </summary>
    public partial class Scheduler : System.Windows.Forms.Form
    {
        public galrarix.Gateway.Main _gateway;
        public Guid _userSessionID;
        public string _serviceCode = "";
        public string _taskCode = "";
        /// <summary>
        /// Set by the host before ShowDialog: a task file (xml) to open as a new task, and the
        /// run-as details of an elevated restart (the task to reopen and its no-logon option).
        /// </summary>
        public string _openFile = "";
        public bool _runAsAdmin;
        public bool _runAsSetNoLogon;
        public string _runAsTaskUniqueCode = "";
        private bool _canDoubleClick;
        private bool _multiSelect;
        private Localization _localization;
        private galrarix.Types.Scheduler.List _list = new galrarix.Types.Scheduler.List();

        public Scheduler(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, bool canDoubleClick = false, bool multiSelect = false)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode ?? "";
            _canDoubleClick = canDoubleClick;
            _multiSelect = multiSelect;
            lvTasks.MultiSelect = multiSelect;
            try
            {
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
            }
            catch
            {
            }
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("ClockAlarm");
            }
            catch { }
        }

        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        private void Scheduler_Load(object sender, EventArgs e)
        {
            Text = LanguageTextGet("Scheduler");
            btOK.Visible = _canDoubleClick;
            DisplayList();
        }

        private void Scheduler_Shown(object sender, EventArgs e)
        {
            try
            {
                // After an elevated restart the task that asked for it is opened again.
                if (_runAsTaskUniqueCode.Length > 0)
                {
                    TaskItem taskItem;
                    if (_gateway.server.scheduler.TaskFind(_userSessionID, _serviceCode, _runAsTaskUniqueCode, "", out taskItem))
                        TaskEdit(taskItem, false);
                }
                else if (_openFile.Length > 0 && System.IO.File.Exists(_openFile))
                {
                    TaskItem taskItem = (TaskItem)galrarix.Library.Serialize.XmlFileRead(_openFile, typeof(TaskItem));
                    if (taskItem != null) TaskEdit(taskItem, true);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Reloads the tasks of the service, keeping the current selection where it still exists.
        /// </summary>
        public void DisplayList()
        {
            string selected = SelectedTask() == null ? "" : SelectedTask().codeUnique;
            lvTasks.BeginUpdate();
            try
            {
                lvTasks.Items.Clear();
                string errorMessage;
                if (!_gateway.server.scheduler.ListGet(_userSessionID, _serviceCode, false, "", out _list, out errorMessage))
                {
                    _list = new galrarix.Types.Scheduler.List();
                    if (errorMessage != null && errorMessage.Length > 0)
                        MessageBox.Show(errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                foreach (TaskItem task in _list.tasks)
                {
                    ListViewItem item = new ListViewItem(new string[] { task.group, task.code, task.description, task.enabled ? LanguageTextGet("Yes") : LanguageTextGet("No"), task.runLocation });
                    item.Tag = task;
                    lvTasks.Items.Add(item);
                    if (task.codeUnique.Equals(selected, StringComparison.OrdinalIgnoreCase)) item.Selected = true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                lvTasks.EndUpdate();
            }
        }

        private TaskItem SelectedTask()
        {
            if (lvTasks.SelectedItems.Count == 0) return null;
            return lvTasks.SelectedItems[0].Tag as TaskItem;
        }

        /// <summary>
        /// Opens the task editor. When the editor asks for admin rights (to save Windows Task
        /// Scheduler run-as details) the application restarts elevated on /scheduler with the
        /// task, and this window closes.
        /// </summary>
        private void TaskEdit(TaskItem taskItem, bool newMode)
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

        private void btNew_Click(object sender, EventArgs e)
        {
            try
            {
                TaskItem taskItem = new TaskItem("", "", "");
                taskItem.author = System.Environment.UserName;
                TaskEdit(taskItem, true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btEdit_Click(object sender, EventArgs e)
        {
            try
            {
                TaskItem task = SelectedTask();
                if (task == null) return;
                TaskItem taskItem;
                // The list is read without details, so the full task is fetched for the editor.
                if (_gateway.server.scheduler.TaskFind(_userSessionID, _serviceCode, task.codeUnique, "", out taskItem))
                    TaskEdit(taskItem, false);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            try
            {
                TaskItem task = SelectedTask();
                if (task == null) return;
                if (MessageBox.Show(LanguageTextGet("ConfirmDelete") + "\r\n" + task.codeUnique, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
                string errorMessage;
                if (!_gateway.server.scheduler.TaskDelete(_userSessionID, _serviceCode, task.codeUnique, "", out errorMessage))
                    MessageBox.Show(errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DisplayList();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Runs the selected task now (manual run: a disabled task runs too) and shows the result.
        /// </summary>
        private void btRun_Click(object sender, EventArgs e)
        {
            try
            {
                TaskItem task = SelectedTask();
                if (task == null) return;
                TaskItem taskItem;
                if (!_gateway.server.scheduler.TaskFind(_userSessionID, _serviceCode, task.codeUnique, "", out taskItem)) return;
                Cursor = Cursors.WaitCursor;
                galrarix.Scheduler.TaskExecute taskExecute = new galrarix.Scheduler.TaskExecute(_gateway, _serviceCode, _localization, "", "", "", false);
                galrarix.Scheduler.TaskExecuteState state = new galrarix.Scheduler.TaskExecuteState(taskExecute, _userSessionID, taskItem, taskExecute._GetBaseURL());
                state.manualExecute = true;
                string errorMessage;
                bool ok = taskExecute.Execute(state, out errorMessage);
                Cursor = Cursors.Default;
                if (ok)
                    MessageBox.Show(taskExecute._responseMessage.Length > 0 ? taskExecute._responseMessage : LanguageTextGet("Completed"), task.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(errorMessage, task.codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            DisplayList();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            _taskCode = "";
            foreach (ListViewItem item in lvTasks.SelectedItems)
            {
                TaskItem task = item.Tag as TaskItem;
                if (task == null) continue;
                _taskCode += (_taskCode.Length > 0 ? "," : "") + task.codeUnique;
            }
            if (_taskCode.Length == 0) return;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void lvTasks_DoubleClick(object sender, EventArgs e)
        {
            if (_canDoubleClick)
                btOK_Click(sender, e);
            else if (btEdit.Visible)
                btEdit_Click(sender, e);
        }
    }
}
