/*
 * Drives the scheduler and table-maintenance parts of the setup form. SchedulerDisplay finds a
 * task on the server, picks or creates its daily trigger and copies it into the controls. The
 * control event handlers then write each edit back into the shared _taskItem and _taskTriggerItem
 * and mark the form dirty through SchedulerItemChange. Those handlers return early while
 * _schedulerDisplayMode is set, so filling the controls during display does not count as an edit.
 * Saving sends the whole task back in one commit, and separate handlers bulk-toggle table sync
 * flags or run a server-side delete of one table tree for an instance.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using galrarix.Windows.Scheduler;

namespace galrarix.Windows.Misc
{
	public partial class ApiSetup : Form
	{
		/// <summary>
		/// Fills the scheduler tab from the server. The task code is built from the product code,
		/// so product ABC looks up "_ABC.LoadData". An enabled daily trigger is preferred, then any
		/// daily trigger, which is re-enabled. Failing both, a new daily trigger is appended.
		/// </summary>
		public void SchedulerDisplay()
		{
			if (_schedulerDisplayDone)
				return;
			try
			{
				// Save and the timer group start disabled and are enabled only once a trigger
				// exists or an edit is made.
				btSchedulerSave.Enabled = false;
				gpSchedulerTimer.Enabled = false;

				gpTriggerServiceTimerInterval.Visible = false;
				gpTriggerServiceTimerDaily.Visible = false;

				// Both trigger groups share one position and only one is shown at a time, so the
				// daily group is stacked on the interval group.
				gpTriggerServiceTimerDaily.Left = gpTriggerServiceTimerInterval.Left;
				gpTriggerServiceTimerDaily.Top = gpTriggerServiceTimerInterval.Top;

				string findTaskCode = "_" + _productItem.code + ".LoadData";
				// When the lookup fails, the tab stays read-only and the missing code is appended
				// to the group caption.
				if (!_gateway.server.scheduler.TaskFind(_userSessionID, "", findTaskCode, "", out _taskItem))
				{
					_taskItem = null;
					ckSchedulerEnabled.Enabled = false;
					gpSchedulerTimer.Enabled = false;
					gpSchedulerTimer.Text += " / " + _localization.GetText("ItemNotFound") + ": " + findTaskCode;
				}
				else
				{
					// Set before any control is filled so the change handlers fired by these
					// assignments return early; the finally block clears it even on error.
					_schedulerDisplayMode = true;

					ckSchedulerEnabled.Enabled = true;
					ckSchedulerEnabled.Checked = _taskItem.enabled;

					foreach (galrarix.Types.Scheduler.TaskTriggerItem trigger in _taskItem.tiggers.items)
					{
						if (trigger.enabled && trigger.TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.Daily)
						{
							_taskTriggerItem = trigger;
							break;
						}
					}

					if (_taskTriggerItem == null)
					{
						foreach (galrarix.Types.Scheduler.TaskTriggerItem trigger in _taskItem.tiggers.items)
						{
							if (trigger.TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.Daily)
							{
								_taskTriggerItem = trigger;
								// The trigger is turned on in memory only; unlike the new-trigger
								// path below, this does not enable Save by itself.
								_taskTriggerItem.enabled = true;
								break;
							}
						}
					}

					if (_taskTriggerItem == null)
					{
						// Creating the trigger changes the task, so Save is enabled and
						// highlighted right away. The fixed date carries a 05:00 start time.
						_taskTriggerItem = new galrarix.Types.Scheduler.TaskTriggerItem();
						_taskTriggerItem.enabled = true;
						_taskTriggerItem.TypeSet(galrarix.Types.Scheduler.TaskTriggerItem.Type.Daily.ToString());
						_taskTriggerItem.timeInterval = "[Daily]";
						_taskTriggerItem.startOn = galrarix.Library.Data.ValDateTime("2020-01-01 05:00:00");
						_taskItem.tiggers.items.Add(_taskTriggerItem);
						_schedulerDataSave = true;
						btSchedulerSave.BackColor = System.Drawing.Color.Cyan;
						btSchedulerSave.Enabled = true;
					}

					if (_taskTriggerItem != null)
					{
						gpSchedulerTimer.Enabled = true;

						// The list is rebuilt before selecting so entries match the current
						// restriction. A recurEvery of 0 or less falls back to the first label
						// containing "3 " plus the hours word; that is 3 hours, listed before 13
						// and 23 hours, but if a restriction removed 3 hours, 13 hours would be
						// picked.
						TriggerIntervalLabelPopulate(cbTriggerServiceTimerInterval);
						if (_taskTriggerItem.recurEvery > 0)
							TriggerIntervalConvertSecondsToLabel(cbTriggerServiceTimerInterval, _taskTriggerItem.recurEvery);
						else
						{
							for (int loop = 0; loop < cbTriggerServiceTimerInterval.Items.Count; loop++)
								if (cbTriggerServiceTimerInterval.Items[loop].ToString().Contains("3 " + _localization.GetText("TimeIntervalHours"))) { cbTriggerServiceTimerInterval.SelectedIndex = loop; break; }
						}

						// The "[Daily]" marker in timeInterval decides the mode; any other text
						// means interval mode.
						if (_taskTriggerItem.timeInterval.Contains("[Daily]"))
						{
							opTriggerServiceTimerDaily.Checked = true;
							opTriggerServiceTimerInterval.Checked = false;

							gpTriggerServiceTimerDaily.Visible = true;
							gpTriggerServiceTimerInterval.Visible = false;

							// Assigning a value outside the picker's allowed range throws; the
							// error is ignored and the picker keeps its previous value.
							try
							{
								pkTriggerServiceTimerDailyStartTime.Value = _taskTriggerItem.startOn;
							}
							catch
							{ }

							ckTriggerServiceTimerIntervalTimeRange.Checked = _taskTriggerItem.attributes.Contains("[TimeRange]");

						}
						else
						{
							opTriggerServiceTimerDaily.Checked = false;
							opTriggerServiceTimerInterval.Checked = true;

							gpTriggerServiceTimerDaily.Visible = false;
							gpTriggerServiceTimerInterval.Visible = true;

							ckTriggerServiceTimerIntervalTimeRange.Checked = _taskTriggerItem.attributes.Contains("[TimeRange]");
							// The time-range group is editable only while its checkbox is ticked.
							gpTriggerServiceTimerIntervalTimeRange.Enabled = ckTriggerServiceTimerIntervalTimeRange.Checked;

							if (ckTriggerServiceTimerIntervalTimeRange.Checked)
							{
								try
								{
									pkTriggerServiceTimerIntervalTimeRangeStart.Value = _taskTriggerItem.startOn;
									// The finish time is stored as text in a trigger parameter;
									// when absent, the start time is used, so both pickers show
									// the same time.
									pkTriggerServiceTimerIntervalTimeRangeFinish.Value = galrarix.Library.Data.ValDateTime(_taskTriggerItem.parameters.FindValue("_TriggerServiceTimerFinishTime", galrarix.Library.Data.Format(_taskTriggerItem.startOn)));
								}
								catch
								{ }
							}
						}
					}
					// Last-run fields are refreshed only when a task was found.
					SchedulerDisplayLastRun();
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
			finally
			{
				_schedulerDisplayMode = false;
			}
		}

		/// <summary>
		/// Shows start, finish and duration of the task's last run. A finish in 1901 or earlier, or
		/// before the start, is treated as no finish. A false result from the server shows ERROR in
		/// the last-run box; other exceptions are ignored.
		/// </summary>
		public void SchedulerDisplayLastRun()
		{
			try
			{
				if (_taskItem == null)
					return;

				// Fields are cleared first so a failed call does not leave figures from an earlier
				// read.
				txSchedulerTimeLastRun.Text = "";
				txSchedulerTimeFinished.Text = "";
				txSchedulerTimeTaken.Text = "";


				string taskMessage;
				DateTime taskStarted;
				DateTime taskFinished;
				if (_gateway.server.scheduler.TaskLastRunGet(_userSessionID, _serviceCode, _taskItem.codeUnique, new DateTime(1901, 1, 1), out taskMessage, out taskStarted, out taskFinished))
				{
					txSchedulerTimeLastRun.Text = taskStarted.ToLocalTime().ToString() + "  ";
					if (taskFinished.Year > 1901 && taskFinished >= taskStarted)
					{
						txSchedulerTimeFinished.Text = taskFinished.ToLocalTime().ToString();
						try
						{
							// Duration is in minutes to one decimal, for example a 90-second run
							// shows 1.5.
							double taskDuration = ((TimeSpan)(taskFinished.Subtract(taskStarted))).TotalMinutes;
							txSchedulerTimeTaken.Text = String.Format("{0:0.0}", taskDuration) + " " + _localization.GetText("TimeIntervalMinutes");
						}
						catch
						{ }
					}
				}
				else
					txSchedulerTimeLastRun.Text = "ERROR";
			}
			catch
			{ }
		}

		void TriggerIntervalLabelPopulate(ComboBox cb) { TriggerIntervalLabelPopulate(cb, false, 0, 0); }
		/// <summary>
		/// Rebuilds the list as label/seconds pairs: optional seconds steps, 15 to 59 minutes, 1
		/// hour, 2 to 23 hours, 1 day, then 2 to 60 days. A positive
		/// App.restrictServerSideTimersIntervalSeconds drops second, minute and 2-23 hour entries
		/// below it; with 1800, minutes start at 30. The 1-hour, 1-day and multi-day entries are
		/// never filtered.
		/// </summary>
		void TriggerIntervalLabelPopulate(ComboBox cb, bool allowSeconds, int minSeconds, int maxSeconds)
		{
			cb.Items.Clear();

			// Seconds run from minSeconds in steps of minSeconds, for example 5 and 30 give 5, 10,
			// 15, 20, 25, 30.
			if (allowSeconds)
				for (int loopSec = minSeconds; loopSec <= maxSeconds; loopSec += minSeconds)
					if ((App.restrictServerSideTimersIntervalSeconds <= 0) || ((loopSec >= App.restrictServerSideTimersIntervalSeconds)))
						cb.Items.Add(new SchedulerIntervalComboItem(loopSec.ToString() + " " + _localization.GetText("TimeIntervalSeconds"), loopSec));

			for (int loopMin = 15; loopMin <= 59; loopMin++)
				if ((App.restrictServerSideTimersIntervalSeconds <= 0) || ((loopMin * 60 >= App.restrictServerSideTimersIntervalSeconds)))
					cb.Items.Add(new SchedulerIntervalComboItem(loopMin.ToString() + " " + _localization.GetText("TimeIntervalMinutes"), loopMin * 60));

			cb.Items.Add(new SchedulerIntervalComboItem("1 " + _localization.GetText("Hour"), (1 * 60 * 60)));

			for (int loopHr = 2; loopHr <= 23; loopHr++)
				if ((App.restrictServerSideTimersIntervalSeconds <= 0) || ((loopHr * 60 * 60 >= App.restrictServerSideTimersIntervalSeconds)))
					cb.Items.Add(new SchedulerIntervalComboItem(loopHr.ToString() + " " + _localization.GetText("TimeIntervalHours"), loopHr * 60 * 60));

			cb.Items.Add(new SchedulerIntervalComboItem("1 " + _localization.GetText("Day"), (1 * 24 * 60 * 60)));

			for (int loopDay = 2; loopDay <= 60; loopDay++)
				cb.Items.Add(new SchedulerIntervalComboItem(loopDay.ToString() + " " + _localization.GetText("TimeIntervalDays"), loopDay * 24 * 60 * 60));
		}

		/// <summary>
		/// Label lookup is case-insensitive and returns 0 when no entry matches.
		/// </summary>
		int TriggerIntervalConvertLableToSeconds(ComboBox cb, string label)
		{
			for (int loop = 0; loop < cb.Items.Count; loop++)
				if (cb.Items[loop].ToString().Equals(label, StringComparison.OrdinalIgnoreCase))
					return ((SchedulerIntervalComboItem)cb.Items[loop]).seconds;
			return 0;
		}

		/// <summary>
		/// Zero leaves the selection unchanged, and so does a positive value with no matching
		/// entry; for example, 600 seconds selects nothing because minutes start at 15.
		/// </summary>
		void TriggerIntervalConvertSecondsToLabel(ComboBox cb, int sec)
		{
			if (sec == 0)
				return;
			for (int loop = 0; loop < cb.Items.Count; loop++)
			{
				SchedulerIntervalComboItem item = cb.Items[loop] as SchedulerIntervalComboItem;
				if (item != null)
					if (item.seconds == sec)
					{
						cb.SelectedIndex = loop;
						return;
					}
			}
		}

		/// <summary>
		/// Commits the whole task only when something changed, stamping lastModified in UTC first.
		/// The dirty flag and button are reset after the commit call, whether it succeeded or an
		/// error was shown.
		/// </summary>
		private void btSchedulerSave_Click(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null)
					return;
				if (!_schedulerDataSave)
					return;
				_taskItem.version.lastModified = System.DateTime.UtcNow;
				String errorMsg;
				if (!_gateway.server.scheduler.TaskCommit(_userSessionID, "", _taskItem, "", out errorMsg))
					galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMsg);
				btSchedulerSave.BackColor = btClose.BackColor;
				btSchedulerSave.Enabled = false;
				_schedulerDataSave = false;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Switches the trigger mode, then calls the relevant change handlers with null arguments
		/// so the trigger picks up the values already in the now-visible controls. An empty
		/// timeInterval is what marks interval mode.
		/// </summary>
		void SchedulerModeChange()
		{
			gpTriggerServiceTimerDaily.Visible = false;
			gpTriggerServiceTimerInterval.Visible = false;

			if (opTriggerServiceTimerDaily.Checked)
			{
				_taskTriggerItem.timeInterval = "[Daily]";
				gpTriggerServiceTimerDaily.Visible = true;
				pkTriggerServiceTimerDailyStartTime_ValueChanged(null, null);
			}
			else
			{
				_taskTriggerItem.timeInterval = "";
				gpTriggerServiceTimerInterval.Visible = true;
				cbTriggerServiceTimerInterval_SelectedIndexChanged(null, null);
				ckTriggerServiceTimerIntervalTimeRange_CheckedChanged(null, null);
				pkTriggerServiceTimerIntervalTimeRangeStart_ValueChanged(null, null);
				pkTriggerServiceTimerIntervalTimeRangeFinish_ValueChanged(null, null);
			}
		}

		/// <summary>
		/// Marks the form dirty when the two strings differ. Callers that have already decided a
		/// change happened pass "1" and "2" to force it. Once set, the flag stays until a save, so
		/// equal values never clear it.
		/// </summary>
		public void SchedulerItemChange(string value, string newValue)
		{
			if ((value == null && newValue != null) || (!value.Equals(newValue)))
			{
				btSchedulerSave.BackColor = System.Drawing.Color.Cyan;
				_schedulerDataSave = true;
				btSchedulerSave.Enabled = true;
			}
			btSchedulerSave.Enabled = _schedulerDataSave; ;
		}

		private void opTriggerServiceTimerInterval_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_taskTriggerItem == null) return;
				if (_schedulerDisplayMode) return;

				// Only a real switch away from daily counts; re-checking the current mode does
				// nothing.
				if (_taskTriggerItem.timeInterval.Contains("[Daily]"))
					if (opTriggerServiceTimerInterval.Checked)
					{
						SchedulerModeChange();
						SchedulerItemChange("1", "2");
					}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void opTriggerServiceTimerDaily_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_taskTriggerItem == null) return;
				if (_schedulerDisplayMode) return;

				// Mirrors the interval handler: acts only when switching from interval mode to
				// daily.
				if (!_taskTriggerItem.timeInterval.Contains("[Daily]"))
					if (opTriggerServiceTimerDaily.Checked)
					{
						SchedulerModeChange();
						SchedulerItemChange("1", "2");
					}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void cbTriggerServiceTimerInterval_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_taskTriggerItem == null) return;
				if (_schedulerDisplayMode) return;

				// The selected label is mapped back to seconds, and the trigger changes only when
				// that differs from recurEvery.
				int secValue = TriggerIntervalConvertLableToSeconds(cbTriggerServiceTimerInterval, cbTriggerServiceTimerInterval.SelectedItem.ToString());

				if (!_taskTriggerItem.recurEvery.Equals(secValue))
				{
					_taskTriggerItem.recurEvery = secValue; ;
					SchedulerItemChange("1", "2");
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void ckTriggerServiceTimerIntervalTimeRange_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_taskTriggerItem == null) return;
				if (_schedulerDisplayMode) return;
				gpTriggerServiceTimerIntervalTimeRange.Enabled = ckTriggerServiceTimerIntervalTimeRange.Checked;

				// The checkbox state and the presence of the "[TimeRange]" marker are compared as
				// "True"/"False" text. On a change, every copy of the marker is removed and a
				// single one is appended when checked, so attributes never hold duplicates.
				string newValue = ckTriggerServiceTimerIntervalTimeRange.Checked.ToString();
				string value = _taskTriggerItem.attributes.Contains("[TimeRange]").ToString();

				if (!newValue.Equals(value))
				{
					SchedulerItemChange("1", "2");

					_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[TimeRange]", "");
					if (ckTriggerServiceTimerIntervalTimeRange.Checked)
						_taskTriggerItem.attributes += "[TimeRange]";
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void pkTriggerServiceTimerIntervalTimeRangeStart_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_taskTriggerItem == null) return;
				if (_schedulerDisplayMode) return;

				// Only the time of day is compared. The stored start becomes today's date plus the
				// picker time, for example 07:30 picked gives today's date at 07:30:00.
				DateTime pickerDT = galrarix.Library.Data.ValDateTime(pkTriggerServiceTimerIntervalTimeRangeStart.Value);
				if (!_taskTriggerItem.startOn.ToString("HH:mm:ss").Equals(pickerDT.ToString("HH:mm:ss")))
				{
					DateTime now = DateTime.Now;
					_taskTriggerItem.startOn = galrarix.Library.Data.ValDateTime(now.ToString("yyyy-MM-dd") + " " + pickerDT.ToString("HH:mm:ss"));
					SchedulerItemChange("1", "2");
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void pkTriggerServiceTimerIntervalTimeRangeFinish_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_taskTriggerItem == null) return;
				if (_schedulerDisplayMode) return;

				DateTime pickerDT = galrarix.Library.Data.ValDateTime(pkTriggerServiceTimerIntervalTimeRangeFinish.Value);
				// The finish time lives in the trigger parameters as "yyyy-MM-dd HH:mm:ss" text
				// built from today's date. It is rewritten when none is stored, or when the
				// picker's time text does not end with the stored text.
				string paramDateTime = _taskTriggerItem.parameters.FindValue("_TriggerServiceTimerFinishTime", "");
				if ((!pickerDT.ToString("HH:mm:ss").EndsWith(paramDateTime)) || (paramDateTime.Length == 0))
				{
					DateTime now = DateTime.Now;
					_taskTriggerItem.parameters.ValueSet("_TriggerServiceTimerFinishTime", now.ToString("yyyy-MM-dd") + " " + pickerDT.ToString("HH:mm:ss"));
					SchedulerItemChange("1", "2");
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void pkTriggerServiceTimerDailyStartTime_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_taskTriggerItem == null) return;
				if (_schedulerDisplayMode) return;

				// Same rule as the time-range start picker: time of day is compared and today's
				// date is stored. Daily mode uses the same startOn field.
				DateTime pickerDT = galrarix.Library.Data.ValDateTime(pkTriggerServiceTimerDailyStartTime.Value);
				if (!_taskTriggerItem.startOn.ToString("HH:mm:ss").Equals(pickerDT.ToString("HH:mm:ss")))
				{
					DateTime now = DateTime.Now;
					_taskTriggerItem.startOn = galrarix.Library.Data.ValDateTime(now.ToString("yyyy-MM-dd") + " " + pickerDT.ToString("HH:mm:ss"));
					SchedulerItemChange("1", "2");
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void ckSchedulerEnabled_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (_taskItem == null) return;
				if (_schedulerDisplayMode) return;
				// The checkbox and the task's enabled flag are compared as text, so only a real
				// change marks the form dirty; the timer group follows the checkbox.
				SchedulerItemChange(ckSchedulerEnabled.Checked.ToString(), _taskItem.enabled.ToString());
				_taskItem.enabled = ckSchedulerEnabled.Checked;
				gpSchedulerTimer.Enabled = ckSchedulerEnabled.Checked;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btSchedulerLastRunRefresh_Click(object sender, EventArgs e)
		{
			SchedulerDisplayLastRun();
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			// The help file is opened through the shell; any failure, such as a missing file, is
			// ignored.
			try { System.Diagnostics.Process.Start(_helpFile); }
			catch
			{ }
		}

		/// <summary>
		/// After confirmation, sets the sync flag on every listed table item, counting only items
		/// that actually change; enabling ten items of which three are already on changes seven.
		/// Save is armed on the first change, and the count message and list refresh appear only
		/// when something changed.
		/// </summary>
		void TableSyncBulkEnable(bool enable)
		{
			try
			{
				string enableTypeText = "";
				enableTypeText = _localization.GetText("Enable");
				if (!enable) enableTypeText = _localization.GetText("Disable");

				if (MessageBox.Show(_localization.GetText("BulkUpdateAllItemsConfirm"), _localization.GetText("BulkEdit") + ": " + enableTypeText, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
					return;

				int countChanged = 0;

				// Items whose Tag is not a table item are skipped.
				foreach (ListViewItem item in lvTables.Items)
				{
					galrarix.Schema.Product.ApiSetupTableItem tableItem = item.Tag as galrarix.Schema.Product.ApiSetupTableItem;
					if (tableItem != null)
					{
						if (tableItem.tableSyncActive != enable)
						{
							tableItem.tableSyncActive = enable;
							tableItem.changed = true;
							countChanged++;
							if (countChanged == 1)
							{
								btTableSave.BackColor = System.Drawing.Color.Cyan;
								btTableSave.Enabled = true;
								_tableSaveData = true;
							}
						}
					}
				}

				if (countChanged > 0)
				{
					MessageBox.Show(_localization.GetText("DataUpdatedSuccessfully") + ": " + countChanged.ToString() + " (" + enableTypeText + ")", ckTableSync.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					TableDisplaySearchRefresh();
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btTablesSyncDisable_Click(object sender, EventArgs e)
		{
			TableSyncBulkEnable(false);
		}

		private void btTablesSyncEnable_Click(object sender, EventArgs e)
		{
			TableSyncBulkEnable(true);
		}

		/// <summary>
		/// Sets the icon, appends the product description to the caption, caches the yes/no labels
		/// and translates controls and tooltips; errors are ignored so the form still opens.
		/// </summary>
		private void ApiSetup_Load(object sender, EventArgs e)
		{
			try
			{
				this.Icon = galrarix.Library.Icons.GetIcon("ClientSetup");

				this.Text += ":  " + _productItem.description;

				_labelYes = _localization.GetText("ConfirmYes");
				_labelNo = _localization.GetText("ConfirmNo");

				_localization.TranslateWinForm(this, toolTip1);
			}
			catch
			{ }
		}

		/// <summary>
		/// Deletes this instance's rows from the selected table and every table recorded under the
		/// same root. A blank or "&lt;DEFAULT&gt;" instance resolves to the first instance with a
		/// non-empty code. Nothing runs while the table tab is filling, when no table is selected,
		/// or unless the user answers Yes.
		/// </summary>
		private void btTableDataCleardown_Click(object sender, EventArgs e)
		{
			try
			{
				if (_tableDisplayMode || _tableItem == null)
					return;

				string instanceCode = cbTableSearchInstance.Text;

				if (instanceCode.Length == 0 || instanceCode.Equals("<DEFAULT>", StringComparison.OrdinalIgnoreCase))
				{
					foreach (galrarix.Schema.Product.ApiSetupInstanceItem i in _instanceList.items)
						if (i.code.Length != 0) { instanceCode = i.code; break; }
				}

				string defaultSchema = _productItem.AttributeGet("SchemaDefault", "");

				if (MessageBox.Show(_localization.GetText("DataClearDownTableAndSubTablesConfirm") + "\r\n\r\n" +
					"" + _localization.GetText("ApplicationInstance") + ": " + instanceCode + "\r\n" +
					"" + _localization.GetText("DataModelTable") + ": " + _tableItem.sqlTableName + "\r\n",
					_localization.GetText("TableClearDown"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
					return;

				// The script reads the table's root ID for the instance from the metadata table,
				// then loops over every table with that root and deletes rows whose instance
				// column equals the instance ID. Single quotes in the table name and instance code
				// are doubled to fit the SQL string literals. The bracketed schema token is
				// replaced by the product's default schema, with closing brackets doubled.
				string sqlCommand =
@"/*_Jalranex_Process_*/
declare @instanceCode nvarchar(50) = '%InstanceCode%'
declare @instanceID int = (select [Row_ID] from [KeyPay].[__sysSyncInstances] where upper([Code]) = upper(@instanceCode))
declare @sqlTableName nvarchar(300) = '%TableName%'
declare @sqlCmd nvarchar(max)
declare @tableRootID uniqueidentifier = null
declare @cursorSqlSchema nvarchar(100)
declare @cursorTableSqlName nvarchar(200)

select @tableRootID = max([TableRootID]) 
	from [KeyPay].[__sysMetaTables$]
	where [InstanceID] = @instanceID and [SqlTableName] = @sqlTableName

declare db_cursor_delete_children CURSOR LOCAL FOR
	select [SqlSchema],[SqlTableName]
	from [KeyPay].[__sysMetaTables$]
	where [InstanceID] = @instanceID and [TableRootID] = @tableRootID

open db_cursor_delete_children  
fetch next from db_cursor_delete_children into @cursorSqlSchema, @cursorTableSqlName
WHILE @@FETCH_STATUS = 0  
BEGIN  
	set @sqlCmd = 'delete from ' + @cursorSqlSchema + '.' + @cursorTableSqlName + ' where [__sysInstance] = ' + cast( @instanceID as varchar)
	--print '[__sysApiTableClearDownParentAndChildren]:' + cast(@tableRootID as varchar(40)) +  ' ' + @sqlCmd 
	exec sp_executesql  @sqlCmd
	--print @sqlCmd
	fetch next from db_cursor_delete_children into @cursorSqlSchema, @cursorTableSqlName
END 
close db_cursor_delete_children  
deallocate db_cursor_delete_children 
"
.Replace("%TableName%", (_tableItem.sqlTableName ?? "").Replace("'", "''")).Replace("%InstanceCode%", instanceCode.Replace("'", "''")).Replace("[KeyPay]", "[" + (defaultSchema ?? "").Replace("]", "]]") + "]");

				String error;
				// The outcome is shown to the user either way; no form state changes.
				if (!_gateway.query.SqlExecute(_userSessionID, _serviceCode, _productItem.code, sqlCommand, "", out error))
				{
					MessageBox.Show(error, _localization.GetText("Error") + ": " + _tableItem.sqlTableName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					MessageBox.Show(_localization.GetText("TaskCompleted") + "\r\n\r\n" +
						"" + _localization.GetText("ApplicationInstance") + ": " + instanceCode + "\r\n" +
						"" + _localization.GetText("DataModelTable") + ": " + _tableItem.sqlTableName + "\r\n",
						_localization.GetText("TableClearDown"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Owned components are released only when disposing is true, then the base form disposes
		/// itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
