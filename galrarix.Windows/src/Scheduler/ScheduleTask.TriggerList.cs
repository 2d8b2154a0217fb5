/*
 * Keeps the trigger list view in step with the task's trigger collection and loads the selected
 * trigger into the detail controls. Selecting a row sets _taskTriggerItem from the row's Tag and
 * _taskTriggerItemView to the row, and the CheckedChanged handlers edit only through that pair.
 * DisplayTriggerDetail raises _displayTaskTriggerItem while it writes the controls, so those
 * handlers ignore the events it causes. Adding or deleting a trigger edits _taskItem.tiggers.items
 * and rebuilds the whole list. Interval combo boxes hold items carrying seconds, which
 * TriggerIntervalSelect matches against stored values.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Types.Scheduler;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        // The trigger list and the trigger detail page: the list shows each trigger's row, the
        // detail page shows the selected trigger as the trigger handlers store it.

        /// <summary>
        /// Fills the trigger type list (labels TaskTriggerItem.TypeSet reads back) and the interval
        /// lists, whose items carry their seconds.
        /// </summary>
        private void TriggerListsFill()
        {
            // The type list is filled only once, from the enum in declaration order, skipping None
            // so it can never be picked. Each item's text is the enum name, which
            // DisplayTriggerDetail writes back through TypeEnum.ToString().
            if (cbTriggerType.Items.Count == 0)
            {
                foreach (TaskTriggerItem.Type type in Enum.GetValues(typeof(TaskTriggerItem.Type)))
                    if (type != TaskTriggerItem.Type.None) cbTriggerType.Items.Add(type.ToString());
            }
            // Each row pairs a label with its seconds: "5 minutes" is 5 × 60 = 300 and "1 day" is
            // 24 × 3600 = 86400. A stored value outside these sixteen numbers has no matching
            // item.
            object[][] intervals = new object[][] {
                new object[] { "1 second", 1 }, new object[] { "5 seconds", 5 }, new object[] { "10 seconds", 10 }, new object[] { "15 seconds", 15 },
                new object[] { "30 seconds", 30 }, new object[] { "1 minute", 60 }, new object[] { "5 minutes", 300 }, new object[] { "10 minutes", 600 },
                new object[] { "15 minutes", 900 }, new object[] { "30 minutes", 1800 }, new object[] { "1 hour", 3600 }, new object[] { "2 hours", 7200 },
                new object[] { "4 hours", 14400 }, new object[] { "8 hours", 28800 }, new object[] { "12 hours", 43200 }, new object[] { "1 day", 86400 } };
            // All five interval boxes share the table. A box that already has items is skipped, so
            // calling this on every detail display fills each box only once.
            foreach (ComboBox cb in new ComboBox[] { cbTriggerDelayTaskUpTo, cbTriggerStopTaskIfLongerThan, cbTriggerRepeatTaskEvery, cbTriggerServiceTimerInterval, cbTriggerMessageIntervalSec })
            {
                if (cb.Items.Count > 0) continue;
                foreach (object[] interval in intervals) cb.Items.Add(new SchedulerIntervalComboItem((string)interval[0], (int)interval[1]));
            }
            // Priority boxes get the strings 1 to 5, so an item's index is its priority minus one,
            // which DisplayTriggerDetail relies on.
            foreach (ComboBox cb in new ComboBox[] { cbTriggerServiceTimerPriority, cbTriggerMessagePriority })
            {
                if (cb.Items.Count > 0) continue;
                for (int loop = 1; loop <= 5; loop++) cb.Items.Add(loop.ToString());
            }
        }

        /// <summary>
        /// Clearing the selection first means a value not in the list, such as 0 or 45, leaves the
        /// box empty instead of showing the previous trigger's interval. For example, 900 matches
        /// the ninth item, "15 minutes", at index 8. Items that are not SchedulerIntervalComboItem
        /// are skipped.
        /// </summary>
        private void TriggerIntervalSelect(ComboBox cb, int seconds)
        {
            cb.SelectedIndex = -1;
            for (int loop = 0; loop < cb.Items.Count; loop++)
            {
                if (cb.Items[loop] is SchedulerIntervalComboItem && ((SchedulerIntervalComboItem)cb.Items[loop]).seconds == seconds)
                {
                    cb.SelectedIndex = loop;
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds every row from the collection. The current trigger fields are cleared first
        /// because the old rows are thrown away, and only row selection sets them again.
        /// </summary>
        private void DisplayTriggerList(TaskTriggerItem select)
        {
            lvTriggers.Items.Clear();
            _taskTriggerItem = null;
            _taskTriggerItemView = null;
            // A null collection is replaced with an empty one, so the loop and later adds have
            // something to work on.
            if (_taskItem.tiggers == null) _taskItem.tiggers = new TaskTrigger();
            foreach (TaskTriggerItem trigger in _taskItem.tiggers.items)
            {
                // lvTriggers_SelectedIndexChanged casts the row's Tag back to TaskTriggerItem, so
                // the row must carry its trigger once DisplayTriggerRow has run.
                ListViewItem view = new ListViewItem(trigger.code);
                DisplayTriggerRow(trigger, view);
                lvTriggers.Items.Add(view);
                // Selection is by reference. Passing null, as the delete does, leaves every row
                // unselected.
                if (trigger == select) view.Selected = true;
            }
            // The detail group is enabled only if a row ended up selected.
            gpTriggerDetails.Enabled = lvTriggers.SelectedItems.Count > 0;
        }

        private void lvTriggers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected both fields are cleared, which makes the attribute handlers
            // return early on their null view check.
            if (lvTriggers.SelectedItems.Count == 0)
            {
                _taskTriggerItem = null;
                _taskTriggerItemView = null;
                gpTriggerDetails.Enabled = false;
                return;
            }
            // If several rows are selected, only the first is used.
            _taskTriggerItemView = lvTriggers.SelectedItems[0];
            _taskTriggerItem = (TaskTriggerItem)_taskTriggerItemView.Tag;
            gpTriggerDetails.Enabled = true;
            DisplayTriggerDetail();
        }

        private void btTriggerNew_Click(object sender, EventArgs e)
        {
            if (_taskItem.tiggers == null) _taskItem.tiggers = new TaskTrigger();
            // A new trigger starts as Daily, with a code built from the current count: two
            // existing triggers give "Trigger3".
            TaskTriggerItem trigger = new TaskTriggerItem(TaskTriggerItem.Type.Daily.ToString());
            trigger.code = "Trigger" + (_taskItem.tiggers.items.Count + 1).ToString();
            trigger.startOn = DateTime.Now;
            // Start is now, expiry is one year later, and the recurrence is 1.
            trigger.expireOn = DateTime.Now.AddYears(1);
            trigger.recurEvery = 1;
            // The trigger is added to the collection before the rebuild, so DisplayTriggerList
            // finds and selects it.
            _taskItem.tiggers.items.Add(trigger);
            DisplayTriggerList(trigger);
        }

        private void btTriggerDelete_Click(object sender, EventArgs e)
        {
            // Nothing happens without a selection, or unless the user confirms with OK.
            if (_taskTriggerItem == null) return;
            if (MessageBox.Show(LanguageTextGet("ConfirmDelete") + " " + _taskTriggerItem.code, LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
            // Removal is by reference, then the list is rebuilt with no row selected.
            _taskItem.tiggers.items.Remove(_taskTriggerItem);
            DisplayTriggerList(null);
        }

        private void DisplayTriggerDetail()
        {
            if (_taskTriggerItem == null) return;
            // The flag mutes the CheckedChanged handlers while controls are set from the trigger.
            // The finally block clears it even when an error is logged; otherwise every later
            // click would be ignored.
            _displayTaskTriggerItem = true;
            try
            {
                // Combo items must exist before TriggerIntervalSelect and the priority indexes
                // below can match anything.
                TriggerListsFill();
                cbTriggerType.Text = _taskTriggerItem.TypeEnum.ToString();
                ckTriggerEnabled.Checked = _taskTriggerItem.enabled;
                // DateTime.MinValue counts as unset, so the pickers show the current time. The
                // same value fills both the date picker and the time picker.
                DateTime startOn = _taskTriggerItem.startOn == DateTime.MinValue ? DateTime.Now : _taskTriggerItem.startOn;
                dtTriggerStartDate.Value = startOn;
                dtTriggerStartTime.Value = startOn;
                ckTriggerExpiresOn.Checked = _taskTriggerItem.expireOnEnabled;
                // An unset expiry shows one year from now. The expiry pickers stay filled but are
                // disabled while expiry is off.
                DateTime expireOn = _taskTriggerItem.expireOn == DateTime.MinValue ? DateTime.Now.AddYears(1) : _taskTriggerItem.expireOn;
                dtTriggerExpireDate.Value = expireOn;
                dtTriggerExpireTime.Value = expireOn;
                dtTriggerExpireDate.Enabled = _taskTriggerItem.expireOnEnabled;
                dtTriggerExpireTime.Enabled = _taskTriggerItem.expireOnEnabled;
                // Zero seconds means the option is off. Any positive value checks the box, enables
                // the combo and selects the matching interval if one exists.
                ckTriggerDelayTaskUpToEnabled.Checked = _taskTriggerItem.delayTaskForSeconds > 0;
                cbTriggerDelayTaskUpTo.Enabled = _taskTriggerItem.delayTaskForSeconds > 0;
                TriggerIntervalSelect(cbTriggerDelayTaskUpTo, _taskTriggerItem.delayTaskForSeconds);
                ckTriggerStopTaskIfLongerThanEnabled.Checked = _taskTriggerItem.stopTaskIfLongerThanSeconds > 0;
                cbTriggerStopTaskIfLongerThan.Enabled = _taskTriggerItem.stopTaskIfLongerThanSeconds > 0;
                TriggerIntervalSelect(cbTriggerStopTaskIfLongerThan, _taskTriggerItem.stopTaskIfLongerThanSeconds);
                ckTriggerRepeatTaskEveryEnabled.Checked = _taskTriggerItem.repeatTaskEverySeconds > 0;
                cbTriggerRepeatTaskEvery.Enabled = _taskTriggerItem.repeatTaskEverySeconds > 0;
                TriggerIntervalSelect(cbTriggerRepeatTaskEvery, _taskTriggerItem.repeatTaskEverySeconds);

                // recurEvery feeds several controls: the daily and weekly counts here, and the
                // message and service timer interval combos below, which read it as seconds. For
                // example, recurEvery 300 shows "300" in both text boxes and selects "5 minutes"
                // in both combos.
                txTriggerDailyRecur.Text = _taskTriggerItem.recurEvery.ToString();
                txTriggerWeeklyRecur.Text = _taskTriggerItem.recurEvery.ToString();
                // The [ModeOn] tag picks the On radio button; its absence picks the Days radio
                // button.
                opTriggerMonthModeOn.Checked = _taskTriggerItem.attributes.Contains("[ModeOn]");
                opTriggerMonthModeDays.Checked = !_taskTriggerItem.attributes.Contains("[ModeOn]");

                // For WindowsEvent triggers the attributes string is the event log name, and other
                // types show an empty box. The message queue path below works the same way.
                cbTriggerOnEventLog.Text = _taskTriggerItem.TypeEnum == TaskTriggerItem.Type.WindowsEvent ? _taskTriggerItem.attributes : "";
                // Parameters are looked up by name, and the given default is used when a name is
                // missing.
                cbTriggerOnEventSource.Text = _taskTriggerItem.parameters.FindValue("_EventSource", "");
                cbTriggerOnEventEventID.Text = _taskTriggerItem.parameters.FindValue("_EventID", "");

                txTriggerFileChangeFolder.Text = _taskTriggerItem.parameters.FindValue("_MonitorFolder", "");
                txTriggerFileChangeFilter.Text = _taskTriggerItem.parameters.FindValue("_MonitorFilter", "");
                txTriggerFileChangeFilterExclude.Text = _taskTriggerItem.parameters.FindValue("_MonitorFilterExclude", "");
                // The default "N" leaves the subfolder box unchecked when the setting is missing.
                ckTriggerFileChangeIncludeSubFolders.Checked = Data.IsYes(_taskTriggerItem.parameters.FindValue("_MonitorSubFolders", "N"));

                cbTriggerMessageQueuePath.Text = _taskTriggerItem.TypeEnum == TaskTriggerItem.Type.MessageQueue ? _taskTriggerItem.attributes : "";
                // Peek is chosen only when the mode equals "Peek", ignoring case. Anything else,
                // including empty, shows Receive.
                opTriggerMessageModePeek.Checked = _taskTriggerItem.parameters.FindValue("_TriggerMessageQueueMode", "").Equals("Peek", StringComparison.OrdinalIgnoreCase);
                opTriggerMessageModeReceive.Checked = !opTriggerMessageModePeek.Checked;
                txTriggerMessageContainsBody.Text = _taskTriggerItem.parameters.FindValue("_TriggerMessageQueueContainsBody", "");
                txTriggerMessageContainsLabel.Text = _taskTriggerItem.parameters.FindValue("_TriggerMessageQueueContainsLabel", "");
                txTriggerMessageDataName.Text = _taskTriggerItem.parameters.FindValue("_TriggerMessageQueueMessageData", "");
                txTriggerMessageIdName.Text = _taskTriggerItem.parameters.FindValue("_TriggerMessageQueueMessageId", "");
                txTriggerMessageLabelName.Text = _taskTriggerItem.parameters.FindValue("_TriggerMessageQueueMessageLabel", "");
                TriggerIntervalSelect(cbTriggerMessageIntervalSec, _taskTriggerItem.recurEvery);
                // Priority 3 selects index 2. A priority outside 1 to the item count (5) leaves
                // the previous selection in place.
                if (_taskTriggerItem.priority >= 1 && _taskTriggerItem.priority <= cbTriggerMessagePriority.Items.Count) cbTriggerMessagePriority.SelectedIndex = _taskTriggerItem.priority - 1;

                // The service timer shows its daily group when timeInterval is "[Daily]" (ignoring
                // case) and its interval group otherwise, so only one group is visible.
                opTriggerServiceTimerDaily.Checked = _taskTriggerItem.timeInterval.Equals("[Daily]", StringComparison.OrdinalIgnoreCase);
                opTriggerServiceTimerInterval.Checked = !opTriggerServiceTimerDaily.Checked;
                gpTriggerServiceTimerDaily.Visible = opTriggerServiceTimerDaily.Checked;
                gpTriggerServiceTimerInterval.Visible = !opTriggerServiceTimerDaily.Checked;
                // The trigger start fills both the daily start time and the interval range start.
                pkTriggerServiceTimerDailyStartTime.Value = startOn;
                pkTriggerServiceTimerIntervalTimeRangeStart.Value = startOn;
                // A missing or unreadable finish time becomes MinValue and falls back to the start
                // time.
                DateTime finish = Data.ValDateTime(_taskTriggerItem.parameters.FindValue("_TriggerServiceTimerFinishTime", ""));
                pkTriggerServiceTimerIntervalTimeRangeFinish.Value = finish == DateTime.MinValue ? startOn : finish;
                TriggerIntervalSelect(cbTriggerServiceTimerInterval, _taskTriggerItem.recurEvery);
                if (_taskTriggerItem.priority >= 1 && _taskTriggerItem.priority <= cbTriggerServiceTimerPriority.Items.Count) cbTriggerServiceTimerPriority.SelectedIndex = _taskTriggerItem.priority - 1;
                txTriggerServiceTimerMaxProcesses.Text = _taskTriggerItem.processMax.ToString();
                ckTriggerServiceTimerOutOfProcess.Checked = _taskTriggerItem.processOut;

                // Each tag is found with Contains. The brackets keep tags apart, so "[Mon]" is not
                // found inside "[OnMon]".
                ckTriggerFileChangeEventFileOnDeleted.Checked = _taskTriggerItem.attributes.Contains("[OnDeleted]");
                ckTriggerFileChangeEventFileOnRenamed.Checked = _taskTriggerItem.attributes.Contains("[OnRenamed]");
                ckTriggerFileChangeFilterFoldersExclude.Checked = _taskTriggerItem.attributes.Contains("[ExcludeFolders]");
                ckTriggerMonth01.Checked = _taskTriggerItem.attributes.Contains("[M01]");
                ckTriggerMonth02.Checked = _taskTriggerItem.attributes.Contains("[M02]");
                ckTriggerMonth03.Checked = _taskTriggerItem.attributes.Contains("[M03]");
                ckTriggerMonth04.Checked = _taskTriggerItem.attributes.Contains("[M04]");
                ckTriggerMonth05.Checked = _taskTriggerItem.attributes.Contains("[M05]");
                ckTriggerMonth06.Checked = _taskTriggerItem.attributes.Contains("[M06]");
                ckTriggerMonth07.Checked = _taskTriggerItem.attributes.Contains("[M07]");
                ckTriggerMonth08.Checked = _taskTriggerItem.attributes.Contains("[M08]");
                ckTriggerMonth09.Checked = _taskTriggerItem.attributes.Contains("[M09]");
                ckTriggerMonth10.Checked = _taskTriggerItem.attributes.Contains("[M10]");
                ckTriggerMonth11.Checked = _taskTriggerItem.attributes.Contains("[M11]");
                ckTriggerMonth12.Checked = _taskTriggerItem.attributes.Contains("[M12]");
                ckTriggerMonthDay01.Checked = _taskTriggerItem.attributes.Contains("[D01]");
                ckTriggerMonthDay02.Checked = _taskTriggerItem.attributes.Contains("[D02]");
                ckTriggerMonthDay03.Checked = _taskTriggerItem.attributes.Contains("[D03]");
                ckTriggerMonthDay04.Checked = _taskTriggerItem.attributes.Contains("[D04]");
                ckTriggerMonthDay05.Checked = _taskTriggerItem.attributes.Contains("[D05]");
                ckTriggerMonthDay06.Checked = _taskTriggerItem.attributes.Contains("[D06]");
                ckTriggerMonthDay07.Checked = _taskTriggerItem.attributes.Contains("[D07]");
                ckTriggerMonthDay08.Checked = _taskTriggerItem.attributes.Contains("[D08]");
                ckTriggerMonthDay09.Checked = _taskTriggerItem.attributes.Contains("[D09]");
                ckTriggerMonthDay10.Checked = _taskTriggerItem.attributes.Contains("[D10]");
                ckTriggerMonthDay11.Checked = _taskTriggerItem.attributes.Contains("[D11]");
                ckTriggerMonthDay12.Checked = _taskTriggerItem.attributes.Contains("[D12]");
                ckTriggerMonthDay13.Checked = _taskTriggerItem.attributes.Contains("[D13]");
                ckTriggerMonthDay14.Checked = _taskTriggerItem.attributes.Contains("[D14]");
                ckTriggerMonthDay15.Checked = _taskTriggerItem.attributes.Contains("[D15]");
                ckTriggerMonthDay16.Checked = _taskTriggerItem.attributes.Contains("[D16]");
                ckTriggerMonthDay17.Checked = _taskTriggerItem.attributes.Contains("[D17]");
                ckTriggerMonthDay18.Checked = _taskTriggerItem.attributes.Contains("[D18]");
                ckTriggerMonthDay19.Checked = _taskTriggerItem.attributes.Contains("[D19]");
                ckTriggerMonthDay20.Checked = _taskTriggerItem.attributes.Contains("[D20]");
                ckTriggerMonthDay21.Checked = _taskTriggerItem.attributes.Contains("[D21]");
                ckTriggerMonthDay22.Checked = _taskTriggerItem.attributes.Contains("[D22]");
                ckTriggerMonthDay23.Checked = _taskTriggerItem.attributes.Contains("[D23]");
                ckTriggerMonthDay24.Checked = _taskTriggerItem.attributes.Contains("[D24]");
                ckTriggerMonthDay25.Checked = _taskTriggerItem.attributes.Contains("[D25]");
                ckTriggerMonthDay26.Checked = _taskTriggerItem.attributes.Contains("[D26]");
                ckTriggerMonthDay27.Checked = _taskTriggerItem.attributes.Contains("[D27]");
                ckTriggerMonthDay28.Checked = _taskTriggerItem.attributes.Contains("[D28]");
                ckTriggerMonthDay29.Checked = _taskTriggerItem.attributes.Contains("[D29]");
                ckTriggerMonthDay30.Checked = _taskTriggerItem.attributes.Contains("[D30]");
                ckTriggerMonthDay31.Checked = _taskTriggerItem.attributes.Contains("[D31]");
                ckTriggerMonthDayLast.Checked = _taskTriggerItem.attributes.Contains("[DLast]");
                ckTriggerMonthOnFirst.Checked = _taskTriggerItem.attributes.Contains("[OnFirst]");
                ckTriggerMonthOnFourth.Checked = _taskTriggerItem.attributes.Contains("[OnFourth]");
                ckTriggerMonthOnFriday.Checked = _taskTriggerItem.attributes.Contains("[OnFri]");
                ckTriggerMonthOnLast.Checked = _taskTriggerItem.attributes.Contains("[OnLast]");
                ckTriggerMonthOnMonday.Checked = _taskTriggerItem.attributes.Contains("[OnMon]");
                ckTriggerMonthOnSaturday.Checked = _taskTriggerItem.attributes.Contains("[OnSat]");
                ckTriggerMonthOnSecond.Checked = _taskTriggerItem.attributes.Contains("[OnSecond]");
                ckTriggerMonthOnSunday.Checked = _taskTriggerItem.attributes.Contains("[OnSun]");
                ckTriggerMonthOnThird.Checked = _taskTriggerItem.attributes.Contains("[OnThird]");
                ckTriggerMonthOnThursday.Checked = _taskTriggerItem.attributes.Contains("[OnThu]");
                ckTriggerMonthOnTuesday.Checked = _taskTriggerItem.attributes.Contains("[OnTue]");
                ckTriggerMonthOnWednesday.Checked = _taskTriggerItem.attributes.Contains("[OnWed]");
                ckTriggerWeeklyFriday.Checked = _taskTriggerItem.attributes.Contains("[Fri]");
                ckTriggerWeeklyMonday.Checked = _taskTriggerItem.attributes.Contains("[Mon]");
                ckTriggerWeeklySaturday.Checked = _taskTriggerItem.attributes.Contains("[Sat]");
                ckTriggerWeeklySunday.Checked = _taskTriggerItem.attributes.Contains("[Sun]");
                ckTriggerWeeklyThursday.Checked = _taskTriggerItem.attributes.Contains("[Thu]");
                ckTriggerWeeklyTuesday.Checked = _taskTriggerItem.attributes.Contains("[Tue]");
                ckTriggerWeeklyWednesday.Checked = _taskTriggerItem.attributes.Contains("[Wed]");
                opTriggerMonthModeOn.Checked = _taskTriggerItem.attributes.Contains("[ModeOn]");
                ckTriggerFileChangeEventFileName.Checked = _taskTriggerItem.attributes.Contains("[FileName]");
                ckTriggerFileChangeEventFolderName.Checked = _taskTriggerItem.attributes.Contains("[FolderName]");
                ckTriggerFileChangeEventAttributes.Checked = _taskTriggerItem.attributes.Contains("[Attributes]");
                ckTriggerFileChangeEventFileSize.Checked = _taskTriggerItem.attributes.Contains("[Size]");
                ckTriggerFileChangeEventLastWrite.Checked = _taskTriggerItem.attributes.Contains("[LastWrite]");
                ckTriggerFileChangeEventLastAccess.Checked = _taskTriggerItem.attributes.Contains("[LastAccess]");
                ckTriggerFileChangeEventCreationTime.Checked = _taskTriggerItem.attributes.Contains("[CreationTime]");
                ckTriggerFileChangeEventSecurity.Checked = _taskTriggerItem.attributes.Contains("[Security]");
                ckTriggerFileChangeEventFileOnCreated.Checked = _taskTriggerItem.attributes.Contains("[OnCreated]");
                ckTriggerFileChangeEventFileOnChanged.Checked = _taskTriggerItem.attributes.Contains("[OnChanged]");

                // The tab follows the trigger type. Types without their own tab open the time tab.
                switch (_taskTriggerItem.TypeEnum)
                {
                    case TaskTriggerItem.Type.Daily: tabTriggerDetails.SelectedTab = tabDaily; break;
                    case TaskTriggerItem.Type.Weekly: tabTriggerDetails.SelectedTab = tabWeekly; break;
                    case TaskTriggerItem.Type.Monthly: tabTriggerDetails.SelectedTab = tabMonthly; break;
                    case TaskTriggerItem.Type.WindowsEvent: tabTriggerDetails.SelectedTab = tabOnEvent; break;
                    case TaskTriggerItem.Type.ServiceTimer: tabTriggerDetails.SelectedTab = tabServiceTimer; break;
                    case TaskTriggerItem.Type.MessageQueue: tabTriggerDetails.SelectedTab = tabMessageQueue; break;
                    case TaskTriggerItem.Type.FileSystemChange: tabTriggerDetails.SelectedTab = tabFileSystemChange; break;
                    default: tabTriggerDetails.SelectedTab = tabOnTime; break;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown with the class and method name rather than thrown to the
                // caller.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayTaskTriggerItem = false;
            }
        }
    }
}
