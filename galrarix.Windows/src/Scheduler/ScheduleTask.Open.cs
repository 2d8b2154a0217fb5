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

        String FilterPathAdjustForFolderDefault(String path)
        {
            // A path under the task's default folder is stored relative to it.
            if (path == null || path.Trim().Length == 0) return "";
            path = path.Trim();
            String folderDefault = _taskItem.folderDefault.Trim();
            if (folderDefault.Length > 0)
            {
                if (folderDefault.EndsWith("\\") == false) folderDefault += "\\";
                if (path.ToLower().StartsWith(folderDefault.ToLower()))
                {
                    path = galrarix.Library.Strings.MidZ(path, folderDefault.Length - 1, 1000).Trim();
                }
            }
            return path;
        }

        private bool ReferenceValueLookup(bool isTask, ref string value)
        {
            return ReferenceValueLookup(isTask, false, ref value);
        }

        /// <summary>
        /// The value is what gets inserted; the display text is what the lookup list shows.
        /// </summary>
        public void LookupRefAdd(galrarix.Schema.GeneralList.List customList, string returnVal, string display)
        {
            customList.Add(new galrarix.Schema.GeneralList.Item(returnVal, display, null));
        }

        /// <summary>
        /// Adds a lib_data function from its signature, e.g. "string SqlInt(object value)" inserts
        /// "lib_data.SqlInt(value)".
        /// </summary>
        public void LookupRefDataAdd(galrarix.Schema.GeneralList.List customList, string signature)
        {
            string call = signature.Trim();
            if (call.IndexOf(" ") > 0 && call.IndexOf(" ") < call.IndexOf("(")) call = call.Substring(call.IndexOf(" ") + 1);
            string name = call.Substring(0, call.IndexOf("(") < 0 ? call.Length : call.IndexOf("("));
            string args = "";
            if (call.IndexOf("(") >= 0)
            {
                foreach (string p in call.Substring(call.IndexOf("(") + 1).TrimEnd(')').Split(','))
                {
                    string arg = p.Trim();
                    if (arg.Length == 0) continue;
                    args += (args.Length > 0 ? ", " : "") + arg.Substring(arg.LastIndexOf(" ") + 1);
                }
            }
            LookupRefAdd(customList, "lib_data." + name + "(" + args + ")", "JavaScript Data function / lib_data." + call);
        }

        /// <summary>
        /// Shows on the button whether its field uses stored authentication: a user field holding an
        /// "AuthRef:" reference, or (userField false) any header authentication setting.
        /// </summary>
        private void DisplayAuthenticationButton(string value, System.Windows.Forms.Button button, bool userField)
        {
            if (button == null) return;
            value = value ?? "";
            bool isSet = userField ? value.Trim().StartsWith("AuthRef:", StringComparison.OrdinalIgnoreCase) : value.Trim().Length > 0;
            button.UseVisualStyleBackColor = !isSet;
            button.BackColor = isSet ? System.Drawing.Color.LightGreen : System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// Shows an action in its list row: code, type, description, condition and on-error target,
        /// with the type's icon; disabled actions are greyed.
        /// </summary>
        private void DisplayActionRow(TaskActionItem item, ListViewItem view)
        {
            if (item == null || view == null) return;
            while (view.SubItems.Count < 5) view.SubItems.Add("");
            view.Text = item.code;
            view.SubItems[1].Text = item.TypeEnum.ToString();
            view.SubItems[2].Text = item.description;
            view.SubItems[3].Text = item.conditional;
            view.SubItems[4].Text = item.onError;
            view.ImageKey = item.IconGet();
            view.ForeColor = item.enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
            view.Tag = item;
        }

        /// <summary>
        /// Shows a trigger in its list row: code, type, start and expiry.
        /// </summary>
        private void DisplayTriggerRow(TaskTriggerItem item, ListViewItem view)
        {
            if (item == null || view == null) return;
            while (view.SubItems.Count < 4) view.SubItems.Add("");
            view.Text = item.code;
            view.SubItems[1].Text = item.TypeEnum.ToString();
            view.SubItems[2].Text = item.startOn == DateTime.MinValue ? "" : item.startOn.ToString("g");
            view.SubItems[3].Text = item.expireOnEnabled ? item.expireOn.ToString("g") : "";
            view.ForeColor = item.enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
            view.Tag = item;
        }

        /// <summary>
        /// Maps an interval label back to its seconds; 0 when no item matches.
        /// </summary>
        int TriggerIntervalConvertLableToSeconds(ComboBox cb, string label)
        {
            for (int loop = 0; loop < cb.Items.Count; loop++)
                if (cb.Items[loop].ToString().Equals(label, StringComparison.OrdinalIgnoreCase))
                    return ((SchedulerIntervalComboItem)cb.Items[loop]).seconds;
            return 0;
        }
    }
}
