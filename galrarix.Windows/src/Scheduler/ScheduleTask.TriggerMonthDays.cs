/*
 * Each CheckedChanged handler toggles one bracketed tag in the selected trigger's attributes
 * string. It removes every copy of the tag, appends it again when its own control is checked, and
 * refills the trigger's list row. The handlers return at once while DisplayTriggerDetail is
 * loading controls or when no row is selected, so loading a trigger never writes back into it.
 * Errors are shown through Debug.Log.ShowError instead of propagating. The two month-mode radio
 * buttons share one handler, so the [ModeOn] tag always follows opTriggerMonthModeOn.
 */
using System;

namespace galrarix.Windows.Scheduler {
	public partial class ScheduleTask {
		// Trigger day, month and event options are kept as tags in the trigger's attributes, as the
		// server's task polling and the Windows Task Scheduler save read them: [Mon]..[Sun] weekly,
		// [M01]..[M12] months, [D01]..[D31]/[DLast] month days, [ModeOn] with [OnFirst]..[OnLast]
		// and [OnMon]..[OnSun], [OnDeleted]/[OnRenamed]/[ExcludeFolders] for folder watching.
		private void ckTriggerFileChangeEventFileOnDeleted_CheckedChanged(object sender, System.EventArgs e) {
			// DisplayTriggerDetail raises this flag while it sets every checkbox from the stored
			// tags. Setting Checked in code raises CheckedChanged just as a click does, so without
			// this return, loading a trigger would rewrite the attributes it is reading.
			if (_displayTaskTriggerItem)  return;
			// A null view means no row is selected. lvTriggers_SelectedIndexChanged sets the view
			// and _taskTriggerItem together, so a non-null view implies a trigger to edit.
			if (_taskTriggerItemView == null)  return;
			try {
				// Removing every copy first makes the handler idempotent: with
				// "[OnCreated][OnDeleted]" and the box checked, the result is
				// "[OnCreated][OnDeleted]" again, never a doubled tag. String.Replace is ordinal
				// and case-sensitive, so a differently cased "[ondeleted]" stays in place.
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnDeleted]", "");
				// Appending puts the tag last. Unchecking and rechecking changes the order but not
				// the set of tags, and the Contains checks in DisplayTriggerDetail ignore order.
				if (this.ckTriggerFileChangeEventFileOnDeleted.Checked) _taskTriggerItem.attributes += "[OnDeleted]";
				// The row is refilled by DisplayTriggerRow, the same call DisplayTriggerList uses
				// to build it, so the list reflects the edit without reselecting.
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				// If attributes is null, Replace throws before the assignment and the attributes
				// stay as they were. The message is shown with the runtime type and handler name,
				// for example
				// galrarix.Windows.Scheduler.ScheduleTask.ckTriggerFileChangeEventFileOnDeleted_CheckedChanged.
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Toggles [OnRenamed] alone: unchecking on "[OnCreated][OnRenamed][Size]" gives
		/// "[OnCreated][Size]", leaving the other file-watch tags untouched.
		/// </summary>
		private void ckTriggerFileChangeEventFileOnRenamed_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnRenamed]", "");
				if (this.ckTriggerFileChangeEventFileOnRenamed.Checked) _taskTriggerItem.attributes += "[OnRenamed]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The folder exclusion choice is stored as a tag in attributes, unlike the filter texts,
		/// which DisplayTriggerDetail reads from the _MonitorFilter and _MonitorFilterExclude
		/// parameters.
		/// </summary>
		private void ckTriggerFileChangeFilterFoldersExclude_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[ExcludeFolders]", "");
				if (this.ckTriggerFileChangeFilterFoldersExclude.Checked) _taskTriggerItem.attributes += "[ExcludeFolders]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Month tags use two digits, so each has one fixed spelling. Checking January on "[M03]"
		/// gives "[M03][M01]", and DisplayTriggerDetail still finds both with Contains.
		/// </summary>
		private void ckTriggerMonth01_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M01]", "");
				if (this.ckTriggerMonth01.Checked) _taskTriggerItem.attributes += "[M01]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// If this event fires twice with the box checked, the second call removes the [M02] added
		/// by the first and appends it again, so the string ends with one copy.
		/// </summary>
		private void ckTriggerMonth02_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M02]", "");
				if (this.ckTriggerMonth02.Checked) _taskTriggerItem.attributes += "[M02]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Only [M03] is touched. Day tags such as [D03] share the digits but differ in letter, so
		/// removing [M03] leaves "[D03]" intact.
		/// </summary>
		private void ckTriggerMonth03_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M03]", "");
				if (this.ckTriggerMonth03.Checked) _taskTriggerItem.attributes += "[M03]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The handler reads ckTriggerMonth04.Checked rather than the sender, so the tag always
		/// follows that checkbox, whichever control raised the event.
		/// </summary>
		private void ckTriggerMonth04_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M04]", "");
				if (this.ckTriggerMonth04.Checked) _taskTriggerItem.attributes += "[M04]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Unchecking May on "[M05][M06][M07]" removes the leading tag and leaves "[M06][M07]".
		/// There are no separators to tidy, because tags sit directly side by side.
		/// </summary>
		private void ckTriggerMonth05_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M05]", "");
				if (this.ckTriggerMonth05.Checked) _taskTriggerItem.attributes += "[M05]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Tags from other trigger types stay in the string: a trigger holding "[Mon]" that is then
		/// given June reads "[Mon][M06]".
		/// </summary>
		private void ckTriggerMonth06_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M06]", "");
				if (this.ckTriggerMonth06.Checked) _taskTriggerItem.attributes += "[M06]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Checking all twelve months one by one from January gives [M01][M02] and so on up to
		/// [M12] in click order. Another click order gives another string for the same set.
		/// </summary>
		private void ckTriggerMonth07_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M07]", "");
				if (this.ckTriggerMonth07.Checked) _taskTriggerItem.attributes += "[M07]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Strings are immutable, so the Replace result is assigned back, and the append that
		/// follows works on the already cleaned value.
		/// </summary>
		private void ckTriggerMonth08_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M08]", "");
				if (this.ckTriggerMonth08.Checked) _taskTriggerItem.attributes += "[M08]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Every tag closes with its bracket, so [M09] cannot match inside [M10] through [M12] or
		/// inside [D09].
		/// </summary>
		private void ckTriggerMonth09_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M09]", "");
				if (this.ckTriggerMonth09.Checked) _taskTriggerItem.attributes += "[M09]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Zero padding keeps [M10] apart from [M01]: removing October from "[M01][M10]" yields
		/// "[M01]".
		/// </summary>
		private void ckTriggerMonth10_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M10]", "");
				if (this.ckTriggerMonth10.Checked) _taskTriggerItem.attributes += "[M10]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The row for this trigger is refilled straight after the change, so it reflects November
		/// while the detail page stays open.
		/// </summary>
		private void ckTriggerMonth11_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M11]", "");
				if (this.ckTriggerMonth11.Checked) _taskTriggerItem.attributes += "[M11]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// December is the last month tag. Month days are kept in separate D-prefixed tags, and
		/// changing one set never clears the other.
		/// </summary>
		private void ckTriggerMonth12_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[M12]", "");
				if (this.ckTriggerMonth12.Checked) _taskTriggerItem.attributes += "[M12]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Day tags run from 01 to 31. On an empty string Replace finds nothing and returns it
		/// unchanged, so checking day 1 gives "[D01]".
		/// </summary>
		private void ckTriggerMonthDay01_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D01]", "");
				if (this.ckTriggerMonthDay01.Checked) _taskTriggerItem.attributes += "[D01]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Unchecking day 2 when "[D02]" is absent leaves the string as it was, because Replace
		/// finds no match and nothing is appended.
		/// </summary>
		private void ckTriggerMonthDay02_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D02]", "");
				if (this.ckTriggerMonthDay02.Checked) _taskTriggerItem.attributes += "[D02]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Checking days 3, 15 and 28 in that order builds "[D03][D15][D28]".
		/// </summary>
		private void ckTriggerMonthDay03_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D03]", "");
				if (this.ckTriggerMonthDay03.Checked) _taskTriggerItem.attributes += "[D03]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// DisplayTriggerDetail sets ckTriggerMonthDay04 from the stored tags. The flag check keeps
		/// that from removing and re-appending [D04], which would reorder the string on every load.
		/// </summary>
		private void ckTriggerMonthDay04_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D04]", "");
				if (this.ckTriggerMonthDay04.Checked) _taskTriggerItem.attributes += "[D04]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// All copies go in one Replace: an edited string "[D05][D07][D05]" becomes "[D07][D05]"
		/// after a check.
		/// </summary>
		private void ckTriggerMonthDay05_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D05]", "");
				if (this.ckTriggerMonthDay05.Checked) _taskTriggerItem.attributes += "[D05]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// After a delete, the list is rebuilt with nothing selected and the view is null, so a
		/// click here is not stored.
		/// </summary>
		private void ckTriggerMonthDay06_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D06]", "");
				if (this.ckTriggerMonthDay06.Checked) _taskTriggerItem.attributes += "[D06]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [D07] and the weekday tags [Sun] and [OnSun] are independent strings handled by
		/// different checkboxes.
		/// </summary>
		private void ckTriggerMonthDay07_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D07]", "");
				if (this.ckTriggerMonthDay07.Checked) _taskTriggerItem.attributes += "[D07]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// When an exception is caught here, the checkbox keeps its new state while the trigger may
		/// not have changed.
		/// </summary>
		private void ckTriggerMonthDay08_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D08]", "");
				if (this.ckTriggerMonthDay08.Checked) _taskTriggerItem.attributes += "[D08]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [D09] keeps its leading zero, and the checkbox name ckTriggerMonthDay09 and its tag
		/// share the same two digits.
		/// </summary>
		private void ckTriggerMonthDay09_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D09]", "");
				if (this.ckTriggerMonthDay09.Checked) _taskTriggerItem.attributes += "[D09]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Removing [D10] from "[D01][D10][D11]" gives "[D01][D11]". The neighbouring tags are
		/// untouched because the match includes both brackets.
		/// </summary>
		private void ckTriggerMonthDay10_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D10]", "");
				if (this.ckTriggerMonthDay10.Checked) _taskTriggerItem.attributes += "[D10]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The change goes straight into the object read from the selected row's Tag; these
		/// handlers have no separate apply step.
		/// </summary>
		private void ckTriggerMonthDay11_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D11]", "");
				if (this.ckTriggerMonthDay11.Checked) _taskTriggerItem.attributes += "[D11]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Checking day 12 while attributes hold "[ModeOn]" gives "[ModeOn][D12]". The handler does
		/// not look at the month mode, so day tags are kept in either mode.
		/// </summary>
		private void ckTriggerMonthDay12_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D12]", "");
				if (this.ckTriggerMonthDay12.Checked) _taskTriggerItem.attributes += "[D12]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// CheckedChanged runs on the form's UI thread, so each call finishes its Replace, append
		/// and row refill before the next click is handled.
		/// </summary>
		private void ckTriggerMonthDay13_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D13]", "");
				if (this.ckTriggerMonthDay13.Checked) _taskTriggerItem.attributes += "[D13]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Days are stored in click order, but DisplayTriggerDetail reads them back with Contains,
		/// so reloading shows the same boxes checked whatever the order.
		/// </summary>
		private void ckTriggerMonthDay14_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D14]", "");
				if (this.ckTriggerMonthDay14.Checked) _taskTriggerItem.attributes += "[D14]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// With "[D15]" already present and the box checked, the string keeps one copy, moved to
		/// the end.
		/// </summary>
		private void ckTriggerMonthDay15_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D15]", "");
				if (this.ckTriggerMonthDay15.Checked) _taskTriggerItem.attributes += "[D15]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Unchecking day 16 on "[D16]" alone leaves an empty string rather than null, so later
		/// handlers can keep calling Replace on it.
		/// </summary>
		private void ckTriggerMonthDay16_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D16]", "");
				if (this.ckTriggerMonthDay16.Checked) _taskTriggerItem.attributes += "[D16]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// On failure, the name shown by ShowError ends in ckTriggerMonthDay17_CheckedChanged,
		/// taken from MethodBase.GetCurrentMethod, which identifies the checkbox involved.
		/// </summary>
		private void ckTriggerMonthDay17_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D17]", "");
				if (this.ckTriggerMonthDay17.Checked) _taskTriggerItem.attributes += "[D17]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Removing [D18] from "[D08][D18]" leaves "[D08]", since the extra digit is part of the
		/// match.
		/// </summary>
		private void ckTriggerMonthDay18_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D18]", "");
				if (this.ckTriggerMonthDay18.Checked) _taskTriggerItem.attributes += "[D18]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Day tags are added without checking the trigger's type, so a Daily or Weekly trigger can
		/// also carry [D19].
		/// </summary>
		private void ckTriggerMonthDay19_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D19]", "");
				if (this.ckTriggerMonthDay19.Checked) _taskTriggerItem.attributes += "[D19]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The view check and the flag check run before the try block, so an ignored event logs
		/// nothing and changes nothing.
		/// </summary>
		private void ckTriggerMonthDay20_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D20]", "");
				if (this.ckTriggerMonthDay20.Checked) _taskTriggerItem.attributes += "[D20]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// CheckedChanged fires only when the value changes. Reloading a trigger whose [D21] state
		/// matches the box raises nothing; the flag is needed for the boxes that do flip.
		/// </summary>
		private void ckTriggerMonthDay21_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D21]", "");
				if (this.ckTriggerMonthDay21.Checked) _taskTriggerItem.attributes += "[D21]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Toggling day 22 off and on again on "[D22][D23]" gives "[D23][D22]": the same days in a
		/// new order.
		/// </summary>
		private void ckTriggerMonthDay22_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D22]", "");
				if (this.ckTriggerMonthDay22.Checked) _taskTriggerItem.attributes += "[D22]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Checking day 23 on a trigger that still holds [M01] and [Mon] appends after them. No
		/// other tag is removed.
		/// </summary>
		private void ckTriggerMonthDay23_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D23]", "");
				if (this.ckTriggerMonthDay23.Checked) _taskTriggerItem.attributes += "[D23]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Replace removes [D24] anywhere in the string, not only at the end, so unchecking on
		/// "[D24][M01]" gives "[M01]".
		/// </summary>
		private void ckTriggerMonthDay24_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D24]", "");
				if (this.ckTriggerMonthDay24.Checked) _taskTriggerItem.attributes += "[D24]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// When the box is checked and Replace does not throw, attributes always end with "[D25]"
		/// after this handler, whatever they held before.
		/// </summary>
		private void ckTriggerMonthDay25_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D25]", "");
				if (this.ckTriggerMonthDay25.Checked) _taskTriggerItem.attributes += "[D25]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// When the box is unchecked, the string afterwards never contains "[D26]", because Replace
		/// removes every occurrence and nothing is appended.
		/// </summary>
		private void ckTriggerMonthDay26_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D26]", "");
				if (this.ckTriggerMonthDay26.Checked) _taskTriggerItem.attributes += "[D26]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The refill passes the same trigger and view pair that selection set, so the row updated
		/// is the one the user has selected.
		/// </summary>
		private void ckTriggerMonthDay27_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D27]", "");
				if (this.ckTriggerMonthDay27.Checked) _taskTriggerItem.attributes += "[D27]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [D28] and [DLast] are separate tags, so checking both stores "[D28][DLast]".
		/// </summary>
		private void ckTriggerMonthDay28_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D28]", "");
				if (this.ckTriggerMonthDay28.Checked) _taskTriggerItem.attributes += "[D28]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [D29] is stored with no check against the checked months, so "[M02][D29]" is accepted as
		/// it stands.
		/// </summary>
		private void ckTriggerMonthDay29_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D29]", "");
				if (this.ckTriggerMonthDay29.Checked) _taskTriggerItem.attributes += "[D29]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Unchecking day 30 on "[D29][D30][D31]" leaves "[D29][D31]".
		/// </summary>
		private void ckTriggerMonthDay30_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D30]", "");
				if (this.ckTriggerMonthDay30.Checked) _taskTriggerItem.attributes += "[D30]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [D31] is the highest numbered day tag. [DLast] is toggled by the next handler, so
		/// "[D31]" and "[DLast]" may both be present.
		/// </summary>
		private void ckTriggerMonthDay31_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[D31]", "");
				if (this.ckTriggerMonthDay31.Checked) _taskTriggerItem.attributes += "[D31]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [DLast] contains no digits and cannot match inside [D01] to [D31]. Contains("[DLast]")
		/// on "[OnLast]" is false because the letters after the bracket differ.
		/// </summary>
		private void ckTriggerMonthDayLast_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[DLast]", "");
				if (this.ckTriggerMonthDayLast.Checked) _taskTriggerItem.attributes += "[DLast]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The ordinal and weekday "on" tags each have their own checkbox, so several can be stored
		/// together, for example "[OnFirst][OnThird][OnMon]".
		/// </summary>
		private void ckTriggerMonthOnFirst_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnFirst]", "");
				if (this.ckTriggerMonthOnFirst.Checked) _taskTriggerItem.attributes += "[OnFirst]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Checking fourth on "[OnFirst]" gives "[OnFirst][OnFourth]". The two tags differ from
		/// their fifth character on, so neither Replace touches the other.
		/// </summary>
		private void ckTriggerMonthOnFourth_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnFourth]", "");
				if (this.ckTriggerMonthOnFourth.Checked) _taskTriggerItem.attributes += "[OnFourth]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The month weekday uses [OnFri] and the weekly tab uses [Fri]. Removing "[OnFri]" leaves
		/// "[Fri]" intact, and Contains("[Fri]") is false on "[OnFri]" because "n" comes before
		/// "Fri".
		/// </summary>
		private void ckTriggerMonthOnFriday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnFri]", "");
				if (this.ckTriggerMonthOnFriday.Checked) _taskTriggerItem.attributes += "[OnFri]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [OnLast] is toggled without touching [DLast]: a trigger with "[DLast][OnLast]" keeps
		/// [DLast] when this box is cleared.
		/// </summary>
		private void ckTriggerMonthOnLast_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnLast]", "");
				if (this.ckTriggerMonthOnLast.Checked) _taskTriggerItem.attributes += "[OnLast]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [OnMon] and the weekly [Mon] can both be present. Removing one never removes the other,
		/// because the bracket position differs.
		/// </summary>
		private void ckTriggerMonthOnMonday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnMon]", "");
				if (this.ckTriggerMonthOnMonday.Checked) _taskTriggerItem.attributes += "[OnMon]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Clearing Saturday on "[ModeOn][OnSecond][OnSat]" leaves "[ModeOn][OnSecond]".
		/// </summary>
		private void ckTriggerMonthOnSaturday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnSat]", "");
				if (this.ckTriggerMonthOnSaturday.Checked) _taskTriggerItem.attributes += "[OnSat]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// These "on" tags are kept whatever [ModeOn] says. Switching the mode to days does not
		/// remove [OnSecond], because the mode handler touches only [ModeOn].
		/// </summary>
		private void ckTriggerMonthOnSecond_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnSecond]", "");
				if (this.ckTriggerMonthOnSecond.Checked) _taskTriggerItem.attributes += "[OnSecond]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// DisplayTriggerDetail sets this checkbox from Contains("[OnSun]"), and this handler
		/// writes the same spelling back. A stored trigger therefore round-trips unchanged except
		/// for tag order.
		/// </summary>
		private void ckTriggerMonthOnSunday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnSun]", "");
				if (this.ckTriggerMonthOnSunday.Checked) _taskTriggerItem.attributes += "[OnSun]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Checking third after second and fourth gives "[OnSecond][OnFourth][OnThird]", in click
		/// order rather than numeric order.
		/// </summary>
		private void ckTriggerMonthOnThird_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnThird]", "");
				if (this.ckTriggerMonthOnThird.Checked) _taskTriggerItem.attributes += "[OnThird]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [OnThu] and [OnThird] share only "[OnTh" and never match each other, since the bracket
		/// closes each tag.
		/// </summary>
		private void ckTriggerMonthOnThursday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnThu]", "");
				if (this.ckTriggerMonthOnThursday.Checked) _taskTriggerItem.attributes += "[OnThu]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [OnTue] and [OnThu] differ at their fourth character, so removing one from
		/// "[OnTue][OnThu]" leaves the other.
		/// </summary>
		private void ckTriggerMonthOnTuesday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnTue]", "");
				if (this.ckTriggerMonthOnTuesday.Checked) _taskTriggerItem.attributes += "[OnTue]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Each change is written and the row refilled before the handler returns. The next
		/// checkbox change starts from the updated string; nothing is batched.
		/// </summary>
		private void ckTriggerMonthOnWednesday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnWed]", "");
				if (this.ckTriggerMonthOnWednesday.Checked) _taskTriggerItem.attributes += "[OnWed]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Weekly day tags are the bare three-letter forms: checking Friday on "[Mon][Wed]" gives
		/// "[Mon][Wed][Fri]".
		/// </summary>
		private void ckTriggerWeeklyFriday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Fri]", "");
				if (this.ckTriggerWeeklyFriday.Checked) _taskTriggerItem.attributes += "[Fri]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Removing [Mon] leaves "[OnMon]" alone, because Replace matches only where the bracket
		/// sits directly before Mon.
		/// </summary>
		private void ckTriggerWeeklyMonday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Mon]", "");
				if (this.ckTriggerWeeklyMonday.Checked) _taskTriggerItem.attributes += "[Mon]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Unchecking Saturday on "[Sat][Sun]" leaves "[Sun]". [Sat] and [OnSat] stay apart, as
		/// with the other weekdays.
		/// </summary>
		private void ckTriggerWeeklySaturday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Sat]", "");
				if (this.ckTriggerWeeklySaturday.Checked) _taskTriggerItem.attributes += "[Sat]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// This handler removes [Sun] only when its own box is cleared. Month tags or other weekly
		/// tags in the string do not affect it.
		/// </summary>
		private void ckTriggerWeeklySunday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Sun]", "");
				if (this.ckTriggerWeeklySunday.Checked) _taskTriggerItem.attributes += "[Sun]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// [Thu] and [Tue] differ in their second letter, and each handler removes only its own
		/// tag.
		/// </summary>
		private void ckTriggerWeeklyThursday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Thu]", "");
				if (this.ckTriggerWeeklyThursday.Checked) _taskTriggerItem.attributes += "[Thu]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The weekly recurrence count is not stored here. txTriggerWeeklyRecur shows recurEvery,
		/// while this handler manages only [Tue].
		/// </summary>
		private void ckTriggerWeeklyTuesday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Tue]", "");
				if (this.ckTriggerWeeklyTuesday.Checked) _taskTriggerItem.attributes += "[Tue]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Checking all seven weekly boxes yields seven tags in click order, and reading back with
		/// Contains restores all seven checks.
		/// </summary>
		private void ckTriggerWeeklyWednesday_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Wed]", "");
				if (this.ckTriggerWeeklyWednesday.Checked) _taskTriggerItem.attributes += "[Wed]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// When [ModeOn] is present, DisplayTriggerDetail checks opTriggerMonthModeOn and clears
		/// opTriggerMonthModeDays; when it is absent, the reverse. One tag therefore stores the
		/// two-way choice.
		/// </summary>
		private void opTriggerMonthModeOn_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[ModeOn]", "");
				if (this.opTriggerMonthModeOn.Checked) _taskTriggerItem.attributes += "[ModeOn]";
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Both radio buttons route here, so the tag follows opTriggerMonthModeOn.Checked whichever
		/// one raised the event. When Days is chosen and On is unchecked, "[ModeOn][OnFirst]"
		/// becomes "[OnFirst]".
		/// </summary>
		private void opTriggerMonthModeDays_CheckedChanged(object sender, System.EventArgs e) {
			// The sender and event arguments are passed through unchanged, and the called handler
			// does not use them.
			opTriggerMonthModeOn_CheckedChanged(sender, e);
		}
	}
}
