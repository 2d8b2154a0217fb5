/*
 * Event handlers for the scheduler task editor form that copy edits from its controls into the
 * selected trigger item or action item, then redraw that item's grid row. Most handlers open with
 * the same two guards. They return while the matching display flag is set or when no row view is
 * selected. Otherwise they write one field or named parameter and call DisplayTriggerRow or
 * DisplayActionRow. Timer schedules are stored as bracketed tokens in the trigger's attributes
 * string, which is rebuilt in full from every checkbox whenever one of them changes. Several
 * buttons open modal dialogs, and one stops JavaScript test runs linked to this task's unique
 * code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler {
	public partial class ScheduleTask : System.Windows.Forms.Form {
		/// <summary>
		/// Writes the trimmed size text into the action's arguments field. The goto-expression box
		/// below writes the same field, so what arguments holds depends on the action type being
		/// edited.
		/// </summary>
		private void txActionFileSizeLessEqualTo_TextChanged(object sender, System.EventArgs e) {
			// While _displayTaskActionItem is true, changes to the control are not copied back
			// into the action item.
			if (_displayTaskActionItem)  return;
			// With no action row selected there is no view to redraw, so nothing is stored.
			if (_taskActionItemView == null)  return;
			try {
				// Trimming means leading or trailing spaces never reach the stored value.
				_taskActionItem.arguments	= this.txActionFileSizeLessEqualTo.Text.Trim();
				DisplayActionRow(_taskActionItem, _taskActionItemView);
			} catch (Exception ex) {
				// The log entry names the form's full type and this method, found by reflection,
				// and carries only the exception message.
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Forwards to the exists/does-not-exist option handler with the original sender and event
		/// args, so all of these option buttons go through one code path.
		/// </summary>
		private void opActionFileSizeLessOrEqualTo_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskActionItem)  return;
			if (_taskActionItemView == null)  return;
			try {
				this.opActionFileExistsDoesNot_CheckedChanged(sender, e);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void tabActions_Click(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Builds a reference query for the writeback product and table, adds a super-field filter
		/// when the product has one, and opens the writeback SQL editor on it.
		/// </summary>
		private void btActionWritebackSourceSQLEdit_Click(object sender, System.EventArgs e) {
			if (_displayTaskActionItem)  return;
			if (_taskActionItemView == null)  return;
			try {
				string tableProduct		= this.txActionWritebackProductCode.Text.Trim();
				// Unlike the product and table codes, the super-field text is not trimmed, so it
				// is used as the filter value exactly as typed.
				string tableSuperField	= this.txActionWritebackSuperField.Text;
				string tableCode		= this.txActionWritebackTableCode.Text.Trim();
				
				{
					// The query is built even when the codes are empty, so the editor always
					// receives a query item.
					galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, _serviceCode, tableProduct, tableCode);

					// Any exception while looking up the product is swallowed here, and the editor
					// then opens with an unfiltered query.
					try{
						galrarix.Types.Product.Item theProduct;
						// Short-circuit order matters: GetItem is only called when both codes are
						// non-empty, and the filter is added only when the product is found and
						// its super field is active.
						if (tableProduct.Length > 0 && tableCode.Length > 0 && _gateway.schema.product.GetItem(_userSessionID, _serviceCode, tableProduct, out theProduct) && theProduct.superField.active) {
							// The filter compares the product's super-field column for equality
							// with the value typed in the super-field box.
							galrarix.Query.Command.FilterItem fi = new galrarix.Query.Command.FilterItem(theProduct.superField.field.code, galrarix.Query.Command.FilterOperator.Equal, tableSuperField);
							queryItem.filter.Add(fi);
						}
					} catch {
					}//	try-catch

					// The editor gets the task's unique code, the current action item, the query,
					// and the trimmed parameter and default-folder texts.
					WritebackSQL wSQL  = new WritebackSQL(_gateway, _userSessionID, _serviceCode, this.GetUniqueCode(), _taskActionItem, queryItem, this.txParameters.Text.Trim(), this.txFolderDefault.Text.Trim(), this._localization);
					// The dialog result is ignored and no row redraw follows, so only changes the
					// editor makes to the shared objects carry over.
					wSQL.ShowDialog();
				}
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Each message-queue text box stores its trimmed text under its own named key in the
		/// trigger's parameters.
		/// </summary>
		private void txTriggerMessageIdName_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.parameters.ValueSet("_TriggerMessageQueueMessageId", this.txTriggerMessageIdName.Text.Trim());
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void txTriggerMessageDataName_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.parameters.ValueSet("_TriggerMessageQueueMessageData", this.txTriggerMessageDataName.Text.Trim());
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Shared by both mode radio buttons. Mode becomes "Peek" when Peek is checked, "Receive"
		/// when Receive is checked, and an empty string when neither is.
		/// </summary>
		private void opTriggerMessageModePeek_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// Starts empty so that the "neither checked" case stores an empty mode instead of
				// keeping the old one.
				string triggerMode = "";
				if (this.opTriggerMessageModePeek.Checked == true) {
					triggerMode = "Peek";
				} else if (this.opTriggerMessageModeReceive.Checked == true) {
					triggerMode = "Receive";
				}//	if
				_taskTriggerItem.parameters.ValueSet("_TriggerMessageQueueMode", triggerMode);
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}
		/// <summary>
		/// Passing null sender and args is fine because the shared handler reads only the radio
		/// buttons' Checked states.
		/// </summary>
		private void opTriggerMessageModeReceive_CheckedChanged(object sender, System.EventArgs e) {
			// Switching options raises CheckedChanged on both radio buttons, so the mode is stored
			// twice with the same result.
			this.opTriggerMessageModePeek_CheckedChanged(null, null);
		}

		private void txTriggerMessageLabelName_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.parameters.ValueSet("_TriggerMessageQueueMessageLabel", this.txTriggerMessageLabelName.Text.Trim());
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void txTriggerMessageContainsLabel_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.parameters.ValueSet("_TriggerMessageQueueContainsLabel", this.txTriggerMessageContainsLabel.Text.Trim());
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void txTriggerMessageContainsBody_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.parameters.ValueSet("_TriggerMessageQueueContainsBody", this.txTriggerMessageContainsBody.Text.Trim());
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// The queue path is stored in attributes, not in parameters. The timer schedule routine
		/// further down clears and rebuilds that same field.
		/// </summary>
		private void cbTriggerMessageQueuePath_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				_taskTriggerItem.attributes = this.cbTriggerMessageQueuePath.Text.Trim();
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Has no display guards. The expression text is replaced only when ReferenceValueLookup
		/// returns true.
		/// </summary>
		private void btActionGotoActionExpression_Click(object sender, System.EventArgs e) {
			string expressionText = this.txActionGotoActionExpression.Text;
			if (ReferenceValueLookup(false, ref expressionText)) {
				// Setting Text raises the expression TextChanged handler, which is what actually
				// stores the new value on the action.
				this.txActionGotoActionExpression.Text = expressionText;
			}//	if
		}

		private void txActionGotoActionCode_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskActionItem)  return;
			if (_taskActionItemView == null)  return;
			try {
				// The trimmed code is stored as targetCode, the action that the goto action points
				// to.
				_taskActionItem.targetCode	= this.txActionGotoActionCode.Text.Trim();
				DisplayActionRow(_taskActionItem, _taskActionItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void txActionGotoActionLimit_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskActionItem)  return;
			if (_taskActionItemView == null)  return;
			try {
				// Only a positive limit is kept. For example, "5" stores "5", while "0" or "-3"
				// stores an empty string. Any text that ValInt turns into zero or less clears the
				// field.
				int processLimit = galrarix.Library.Data.ValInt(this.txActionGotoActionLimit.Text.Trim());
				if (processLimit > 0) {
					// The limit is stored as text in the action's program field.
					_taskActionItem.program	= processLimit.ToString();
				} else {
					_taskActionItem.program	= "";
				}//	if
				DisplayActionRow(_taskActionItem, _taskActionItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void txActionGotoActionExpression_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskActionItem)  return;
			if (_taskActionItemView == null)  return;
			try {
				_taskActionItem.arguments	= this.txActionGotoActionExpression.Text.Trim();
				DisplayActionRow(_taskActionItem, _taskActionItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Offers the task's other enabled actions in a lookup list and puts the chosen code into
		/// the goto-code box.
		/// </summary>
		private void btActionGotoActionCode_Click(object sender, System.EventArgs e) {
			if (_displayTaskActionItem)  return;
			if (_taskActionItemView == null)  return;
			try {
				System.Collections.Generic.List<galrarix.Windows.Lookup.Item> items = new System.Collections.Generic.List<galrarix.Windows.Lookup.Item>();
				foreach (galrarix.Types.Scheduler.TaskActionItem iAction in _taskItem.actions.items) {
					// The current action is left out by an exact, case-sensitive code comparison,
					// so an action cannot be chosen as its own target. Disabled actions are also
					// left out.
					if (iAction.enabled == true && iAction.code.Equals(_taskActionItem.code) == false) {
						// Each entry shows "code / description" and carries the action object
						// itself.
						galrarix.Windows.Lookup.Item newItem = new galrarix.Windows.Lookup.Item(iAction.code, iAction.code + " / " + iAction.description, iAction.IconGet(), iAction);
						items.Add(newItem);
					}//	if
				}//	foreach

				// The title joins two localized texts with " / ". No extra buttons or filter are
				// passed, and the list uses mode None.
				galrarix.Windows.Lookup.List listForm = new galrarix.Windows.Lookup.List(this.LanguageTextGet("ErrorOn") + " / " + this.LanguageTextGet("ActionGoto"), items, null, galrarix.Windows.Lookup.List.Mode.None, _localization);
				// Pre-selects whatever code is already typed in the box.
				listForm._currentCode		= this.txActionGotoActionCode.Text;
				listForm._hideCopy			= true;
			
				// On cancel the text box, and so targetCode, stays as it was.
				if (listForm.ShowDialog() != DialogResult.OK)  return;
				
				// Setting the text raises the goto-code TextChanged handler, which stores
				// targetCode and redraws the row.
				this.txActionGotoActionCode.Text = listForm._currentCode;
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void txActionGotoActionLimitMin_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskActionItem)  return;
			if (_taskActionItemView == null)  return;
			try {
				// Same positive-only rule as the process limit. For example, "30" stores "30" and
				// "0" stores an empty string, but the result goes into the media field.
				int durationLimit = galrarix.Library.Data.ValInt(this.txActionGotoActionLimitMin.Text.Trim());
				if (durationLimit > 0) {
					_taskActionItem.media	= durationLimit.ToString();
				} else {
					_taskActionItem.media	= "";
				}//	if
				DisplayActionRow(_taskActionItem, _taskActionItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		/// <summary>
		/// Opens the resources dialog on the task, then shows the button pale green when the task
		/// ends up with at least one resource.
		/// </summary>
		private void btFileResources_Click(object sender, System.EventArgs e) {
			try {
				Resources resourceForm = new Resources(_gateway, _userSessionID, _taskItem, _localization);
				resourceForm.ShowDialog();
				// Resets the colour first so the highlight clears if every resource was removed in
				// the dialog.
				this.btFileResources.BackColor = Color.Transparent;
				// The null check covers a task that has no resources collection at all.
				if (_taskItem.resources != null && _taskItem.resources.items.Count > 0) {
					this.btFileResources.BackColor = Color.PaleGreen;
				}//	if
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void txFolderDefault_TextChanged(object sender, System.EventArgs e) {
			// Has no guards, so this writes to the task on every text change, including changes
			// made while the form is filling its fields.
			_taskItem.folderDefault		= this.txFolderDefault.Text.Trim();
		}

		private void txVersionMajor_TextChanged(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Converts the selected label of the service-timer interval list to seconds and stores it
		/// as recurEvery.
		/// </summary>
		private void cbTriggerServiceTimerInterval_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// With nothing selected, SelectedItem is null, and ToString throws a
				// NullReferenceException. The catch below logs it, and recurEvery keeps its old
				// value.
				_taskTriggerItem.recurEvery = TriggerIntervalConvertLableToSeconds(this.cbTriggerServiceTimerInterval, this.cbTriggerServiceTimerInterval.SelectedItem.ToString());
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}


		/// <summary>
		/// Sets the abort flag on the test-run state first, then cleans up pool entries for this
		/// task. Any error is swallowed silently.
		/// </summary>
		private void btActionJavaScriptScriptAbort_Click(object sender, System.EventArgs e) {
			try {
				_javaScriptStateTestRun.abort = true;
				this.JavaScriptKillAllZombiesRelatedToThisTask();
			} catch {
			}//	try-catch
		}

		/// <summary>
		/// Each step has its own try so a failure in one step does not skip the next, and no error
		/// reaches the caller.
		/// </summary>
		private void JavaScriptKillAllZombiesRelatedToThisTask() {
			try {
				// Setting abort again here covers callers that have not set it themselves.
				_javaScriptStateTestRun.abort = true;
				try {
					// Runs the pool's expiry check before killing this task's entries.
					galrarix.Library.JintExtend.ManagementPool.ExpiryCheck();
				} catch {
				}//	try-catch

				try {
					// An empty unique code skips the kill step, so entries for other tasks are not
					// targeted.
					if (_taskItem.codeUnique.Length > 0) {
						galrarix.Library.JintExtend.ManagementPool.Kill(_taskItem.codeUnique, false);
					}//	if
				} catch {
				}//	try-catch
			} catch {
			}//	try-catch
		}

		/// <summary>
		/// Clears the last-run history on the server by recording a start and a finish at the same
		/// moment with empty details and a false flag.
		/// </summary>
		private void btHistoryLastRunReset_Click(object sender, System.EventArgs e) {
			try {
				string uniqueCode = this.GetUniqueCode();
				// A task with no unique code has nothing stored on the server, so the method
				// returns.
				if (uniqueCode.Length == 0) return;
				// One UTC timestamp is reused so the recorded start and finish match exactly.
				DateTime dtNowUtc = DateTime.UtcNow;
				_gateway.server.scheduler.TaskLastRunStartSet(_userSessionID, _serviceCode, uniqueCode, "", dtNowUtc, "", "", "");
				_gateway.server.scheduler.TaskLastRunFinishSet(_userSessionID, _serviceCode, uniqueCode, "", dtNowUtc, dtNowUtc, false, "");
				// The label shows "---" only after both server calls succeed. Any exception is
				// swallowed, and the label keeps its old text.
				lbSchedulerTaskLastRun.Text = "---";
			} catch {
			}//	try-catch
		}

		/// <summary>
		/// Opens the global properties dialog as a modal window. Errors are swallowed, and nothing
		/// from the dialog is read back.
		/// </summary>
		private void btSystemPropertiesLookup_Click(object sender, System.EventArgs e) {
			try {
				galrarix.Windows.Misc.GlobalProperties formGlobalProperties = new galrarix.Windows.Misc.GlobalProperties(_gateway, _userSessionID, _serviceCode, _localization);
				formGlobalProperties.ShowDialog();
			} catch {
			}//	try-catch
		}

		private void ckTriggerPreventTaskRunningMoreThanOnceAtTime_CheckedChanged(object sender, System.EventArgs e) {
		}

		private void txTriggerServiceTimerMaxProcesses_TextChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// Unlike the other text fields, the text is passed to ValInt without trimming, and
				// the result is stored as-is, including zero.
				_taskTriggerItem.processMax = galrarix.Library.Data.ValInt(this.txTriggerServiceTimerMaxProcesses.Text);
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void ckTriggerServiceTimerOutOfProcess_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// The checkbox state is stored directly as the trigger's processOut flag.
				_taskTriggerItem.processOut = this.ckTriggerServiceTimerOutOfProcess.Checked;
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void cbTriggerServiceTimerPriority_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// Priority is the 1-based list position. The first entry gives 1, and with no
				// selection, SelectedIndex is -1, which stores 0.
				_taskTriggerItem.priority = this.cbTriggerServiceTimerPriority.SelectedIndex + 1;
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void cbTriggerMessageIntervalSec_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// Same conversion as the service-timer interval, but read from the message
				// trigger's list. Both write recurEvery, and a null selection is logged in the
				// same way.
				_taskTriggerItem.recurEvery = TriggerIntervalConvertLableToSeconds(this.cbTriggerMessageIntervalSec, this.cbTriggerMessageIntervalSec.SelectedItem.ToString());
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void cbTriggerMessagePriority_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// Same 1-based mapping as the service-timer priority: index 0 gives 1 and no
				// selection gives 0.
				_taskTriggerItem.priority = this.cbTriggerMessagePriority.SelectedIndex + 1;
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}
		/// <summary>
		/// Shows the daily group or the interval group, and sets timeInterval to "[Daily]" or an
		/// empty string to match. Has no guards of its own, so callers check first.
		/// </summary>
		private void DisplayTriggerServiceTimerMode() {
			// Both groups are hidden first so that exactly one ends up visible.
			this.gpTriggerServiceTimerDaily.Visible			= false;
			this.gpTriggerServiceTimerInterval.Visible		= false;
		
			if (this.opTriggerServiceTimerDaily.Checked == true) {
				_taskTriggerItem.timeInterval = "[Daily]";
				this.gpTriggerServiceTimerDaily.Visible		= true;
				// Re-applies the daily start-time picker so startOn takes that picker's time. The
				// interval time-range start also writes startOn.
				this.pkTriggerServiceTimerDailyStartTime_ValueChanged(null, null);
			} else {
				// Interval mode is marked by an empty timeInterval.
				_taskTriggerItem.timeInterval = "";
				this.gpTriggerServiceTimerInterval.Visible	= true;
			}//	if
		}

		/// <summary>
		/// Both timer-mode radio buttons run the same routine, so one change can run it twice, with
		/// the same outcome.
		/// </summary>
		private void opTriggerServiceTimerInterval_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				this.DisplayTriggerServiceTimerMode();
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void opTriggerServiceTimerDaily_CheckedChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				this.DisplayTriggerServiceTimerMode();
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}



		private void ckTriggerServiceTimerIntervalTimeRange_CheckedChanged(object sender, System.EventArgs e) {
			// Has no guard here, because the rebuild routine checks the display flag and row view
			// itself.
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}

		/// <summary>
		/// Stores the range start as startOn, using the current local date and the picker's time of
		/// day.
		/// </summary>
		private void pkTriggerServiceTimerIntervalTimeRangeStart_ValueChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// Uses local time, unlike the UTC timestamp in the history reset, so the date part
				// is the local current day.
				DateTime dtStart = System.DateTime.Now; //	Today
				DateTime dtTime  = galrarix.Library.Data.ValDateTime(this.pkTriggerServiceTimerIntervalTimeRangeStart.Value);
				// Builds the date and time as a "yyyy-MM-dd HH:mm:ss" string and parses it back
				// with ValDateTime. For example, a picker time of 08:30:00 gives the current day
				// at 08:30:00.
				_taskTriggerItem.startOn = galrarix.Library.Data.ValDateTime(dtStart.ToString("yyyy-MM-dd") + " " + dtTime.ToString("HH:mm:ss"));
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}
		private void pkTriggerServiceTimerIntervalTimeRangeStart_Leave(object sender, System.EventArgs e) {
			// Re-applies the value when focus leaves the picker, in case a typed edit did not
			// raise ValueChanged.
			this.pkTriggerServiceTimerIntervalTimeRangeStart_ValueChanged(null, null);
		}

		private void pkTriggerServiceTimerIntervalTimeRangeFinish_ValueChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				DateTime dtStart	= System.DateTime.Now; //	Today
				DateTime dtTime		= galrarix.Library.Data.ValDateTime(this.pkTriggerServiceTimerIntervalTimeRangeFinish.Value);
				// The finish time is kept as a string parameter under
				// "_TriggerServiceTimerFinishTime" in the same date-plus-time format, not as a
				// parsed DateTime.
				_taskTriggerItem.parameters.ValueSet("_TriggerServiceTimerFinishTime", dtStart.ToString("yyyy-MM-dd") + " " + dtTime.ToString("HH:mm:ss"));
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}
		private void pkTriggerServiceTimerIntervalTimeRangeFinish_Leave(object sender, System.EventArgs e) {
			// Same leave-time re-apply as the start picker.
			this.pkTriggerServiceTimerIntervalTimeRangeFinish_ValueChanged(null, null);
		}

		/// <summary>
		/// Rebuilds the timer schedule tokens in attributes from every checkbox and enables or
		/// disables the day and month groups to match. For example, interval mode with the time
		/// range, Monday, Friday and day 15 checked gives
		/// "[TimeRange][DayMon][DayFri][DayOfMonth15]".
		/// </summary>
		private void DisplayTriggerServiceTimerRelatedAttributes() {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				// Clearing first means unchecked boxes drop their tokens and anything previously
				// stored in attributes is replaced.
				_taskTriggerItem.attributes	= "";
				// In daily mode no "[TimeRange]" token is written and the time-range group's
				// Enabled state is left as it was.
				if (this.opTriggerServiceTimerDaily.Checked == false) {
					if (this.ckTriggerServiceTimerIntervalTimeRange.Checked == true) {
						_taskTriggerItem.attributes += "[TimeRange]";
						this.gpTriggerServiceTimerIntervalTimeRange.Enabled = true;
					} else {
						this.gpTriggerServiceTimerIntervalTimeRange.Enabled = false;
					}//	if
				}//	if
				// With Everyday checked, the weekday, month-day and month boxes keep their checked
				// states but add no tokens, and their groups are disabled.
				if (this.ckTriggerServiceTimerEveryday.Checked == true) {
					_taskTriggerItem.attributes += "[Everyday]";
					this.gpTriggerServiceTimerWeekdays.Enabled		= false;
					this.gpTriggerServiceTimerMonthDays.Enabled		= false;
					this.gpTriggerServiceTimerMonth.Enabled			= false;
				} else {
					this.gpTriggerServiceTimerWeekdays.Enabled		= true;
					this.gpTriggerServiceTimerMonthDays.Enabled		= true;
					this.gpTriggerServiceTimerMonth.Enabled			= true;
					// Tokens are appended in a fixed order: weekdays Monday to Sunday, then month
					// days 1 to 31, then the last day of the month, then months 1 to 12.
					if (this.ckTriggerServiceTimerDayMon.Checked == true) {
						_taskTriggerItem.attributes += "[DayMon]";
					}//	if

					if (this.ckTriggerServiceTimerDayTue.Checked == true) {
						_taskTriggerItem.attributes += "[DayTue]";
					}//	if

					if (this.ckTriggerServiceTimerDayWed.Checked == true) {
						_taskTriggerItem.attributes += "[DayWed]";
					}//	if

					if (this.ckTriggerServiceTimerDayThu.Checked == true) {
						_taskTriggerItem.attributes += "[DayThu]";
					}//	if

					if (this.ckTriggerServiceTimerDayFri.Checked == true) {
						_taskTriggerItem.attributes += "[DayFri]";
					}//	if

					if (this.ckTriggerServiceTimerDaySat.Checked == true) {
						_taskTriggerItem.attributes += "[DaySat]";
					}//	if

					if (this.ckTriggerServiceTimerDaySun.Checked == true) {
						_taskTriggerItem.attributes += "[DaySun]";
					}//	if

					if (this.ckTriggerServiceTimerDay1.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth1]";
					}//	if

					if (this.ckTriggerServiceTimerDay2.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth2]";
					}//	if

					if (this.ckTriggerServiceTimerDay3.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth3]";
					}//	if

					if (this.ckTriggerServiceTimerDay4.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth4]";
					}//	if

					if (this.ckTriggerServiceTimerDay5.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth5]";
					}//	if

					if (this.ckTriggerServiceTimerDay6.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth6]";
					}//	if

					if (this.ckTriggerServiceTimerDay7.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth7]";
					}//	if

					if (this.ckTriggerServiceTimerDay8.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth8]";
					}//	if

					if (this.ckTriggerServiceTimerDay9.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth9]";
					}//	if

					if (this.ckTriggerServiceTimerDay10.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth10]";
					}//	if

					if (this.ckTriggerServiceTimerDay11.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth11]";
					}//	if

					if (this.ckTriggerServiceTimerDay12.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth12]";
					}//	if

					if (this.ckTriggerServiceTimerDay13.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth13]";
					}//	if

					if (this.ckTriggerServiceTimerDay14.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth14]";
					}//	if

					if (this.ckTriggerServiceTimerDay15.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth15]";
					}//	if

					if (this.ckTriggerServiceTimerDay16.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth16]";
					}//	if

					if (this.ckTriggerServiceTimerDay17.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth17]";
					}//	if

					if (this.ckTriggerServiceTimerDay18.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth18]";
					}//	if

					if (this.ckTriggerServiceTimerDay19.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth19]";
					}//	if

					if (this.ckTriggerServiceTimerDay20.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth20]";
					}//	if

					if (this.ckTriggerServiceTimerDay21.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth21]";
					}//	if

					if (this.ckTriggerServiceTimerDay22.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth22]";
					}//	if

					if (this.ckTriggerServiceTimerDay23.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth23]";
					}//	if

					if (this.ckTriggerServiceTimerDay24.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth24]";
					}//	if

					if (this.ckTriggerServiceTimerDay25.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth25]";
					}//	if

					if (this.ckTriggerServiceTimerDay26.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth26]";
					}//	if

					if (this.ckTriggerServiceTimerDay27.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth27]";
					}//	if

					if (this.ckTriggerServiceTimerDay28.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth28]";
					}//	if

					if (this.ckTriggerServiceTimerDay29.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth29]";
					}//	if

					if (this.ckTriggerServiceTimerDay30.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth30]";
					}//	if

					if (this.ckTriggerServiceTimerDay31.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonth31]";
					}//	if

					// The last-day token is separate from the numbered days, so it can be combined
					// with any of them.
					if (this.ckTriggerServiceTimerDayLast.Checked == true) {
						_taskTriggerItem.attributes += "[DayOfMonthLast]";
					}//	if

					//	Month
					if (this.ckTriggerServiceTimerMonth1.Checked == true) {
						// Month tokens use the prefix "DayMonth" while month-day tokens use
						// "DayOfMonth", so the two sets of numbers do not collide.
						_taskTriggerItem.attributes += "[DayMonth1]";
					}//	if

					if (this.ckTriggerServiceTimerMonth2.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth2]";
					}//	if

					if (this.ckTriggerServiceTimerMonth3.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth3]";
					}//	if

					if (this.ckTriggerServiceTimerMonth4.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth4]";
					}//	if

					if (this.ckTriggerServiceTimerMonth5.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth5]";
					}//	if

					if (this.ckTriggerServiceTimerMonth6.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth6]";
					}//	if

					if (this.ckTriggerServiceTimerMonth7.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth7]";
					}//	if

					if (this.ckTriggerServiceTimerMonth8.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth8]";
					}//	if

					if (this.ckTriggerServiceTimerMonth9.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth9]";
					}//	if

					if (this.ckTriggerServiceTimerMonth10.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth10]";
					}//	if

					if (this.ckTriggerServiceTimerMonth11.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth11]";
					}//	if

					if (this.ckTriggerServiceTimerMonth12.Checked == true) {
						_taskTriggerItem.attributes += "[DayMonth12]";
					}//	if
				}//	if
				// Redraws the row once after the whole string is rebuilt.
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}

		private void ckTriggerServiceTimerEveryday_CheckedChanged(object sender, System.EventArgs e) {
			// Checking Everyday changes both the tokens and which groups are enabled, so it runs
			// the full rebuild.
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}

		/// <summary>
		/// Stores the daily start time as startOn, combining the local current date with the
		/// picker's time of day, in the same way as the range-start picker. Whichever of the two
		/// runs last sets startOn.
		/// </summary>
		private void pkTriggerServiceTimerDailyStartTime_ValueChanged(object sender, System.EventArgs e) {
			if (_displayTaskTriggerItem)  return;
			if (_taskTriggerItemView == null)  return;
			try {
				DateTime dtStart = System.DateTime.Now; //	Today
				DateTime dtTime	= galrarix.Library.Data.ValDateTime(this.pkTriggerServiceTimerDailyStartTime.Value);
				// For example, a picker time of 22:15:00 gives the current local day at 22:15:00.
				_taskTriggerItem.startOn = galrarix.Library.Data.ValDateTime(dtStart.ToString("yyyy-MM-dd") + " " + dtTime.ToString("HH:mm:ss"));
				DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
			} catch (Exception ex) {
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}//	try-catch
		}
		private void pkTriggerServiceTimerDailyStartTime_Leave(object sender, System.EventArgs e) {
			// Re-applies the picker's value when focus leaves it.
			this.pkTriggerServiceTimerDailyStartTime_ValueChanged(null, null);
		}

		private void ckTriggerServiceTimerDaySun_CheckedChanged(object sender, System.EventArgs e) {
			// Each weekday box rebuilds the whole attribute string rather than adding or removing
			// a single token.
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}

		private void ckTriggerServiceTimerDayMon_CheckedChanged(object sender, System.EventArgs e) {
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}

		private void ckTriggerServiceTimerDayTue_CheckedChanged(object sender, System.EventArgs e) {
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}

		private void ckTriggerServiceTimerDayWed_CheckedChanged(object sender, System.EventArgs e) {
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}

		private void ckTriggerServiceTimerDayThu_CheckedChanged(object sender, System.EventArgs e) {
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}

		private void ckTriggerServiceTimerDayFri_CheckedChanged(object sender, System.EventArgs e) {
			this.DisplayTriggerServiceTimerRelatedAttributes();
		}
	}
}
