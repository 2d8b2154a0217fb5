/*
 * Event handlers for the scheduler task form's action editor, covering FTP, query CSV, webhook,
 * web page header authentication, JSON writeback and MsTeams actions. Handlers copy a control's
 * value into the selected _taskActionItem and then call DisplayActionRow to refresh the selected
 * row view. Values go either into the item's general fields (targetCode, media, arguments, other,
 * program) or into named entries of its parameters collection. Handlers that edit the item first
 * return when _displayTaskActionItem is set or _taskActionItemView is null. Lookup and browse
 * buttons fill a text box through ReferenceValueLookup or the shared openFileDialog, and that
 * box's TextChanged handler then stores the value. Radio-button handlers pass through
 * ActionFtpModeUpdate, ActionsMsTeamsConnectionSet or ActionsMsTeamsMethodSet, which record a
 * bracketed mode tag and show, hide or relabel controls.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace galrarix.Windows.Scheduler
	{
	public partial class ScheduleTask : System.Windows.Forms.Form
		{
		#region "Event Callbacks" //============================================================================================
		/// <summary>
		/// Stores the append choice under "_QueryCsvAppend" as the text of the bool, "True" or
		/// "False", then redraws the selected row so it reflects the edit.
		/// </summary>
		private void ckActionQueryQueryCsvFileAppend_CheckedChanged(object sender, System.EventArgs e)
			{
			// While _displayTaskActionItem is set, or no row view is selected, the handler returns
			// before touching _taskActionItem; the same pair of guards opens most handlers below.
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				_taskActionItem.parameters.ValueSet("_QueryCsvAppend", ckActionQueryQueryCsvFileAppend.Checked.ToString());
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				// Errors are reported with the form's full type name and this method's name, and
				// the edit is dropped rather than rethrown.
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// The FTP link is kept trimmed in the item's general targetCode field; the FTP actions
		/// reuse targetCode, media, arguments and other for link, remote path, file name and mode
		/// tag.
		/// </summary>
		private void txActionFtpLink_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.targetCode = txActionFtpLink.Text.Trim();

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Stores the user name under "_FtpUserName"; this call, like the password, MsTeams link
		/// and web page parameter name calls, passes a third argument of true to ValueSet.
		/// </summary>
		private void txActionFtpUserName_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_FtpUserName", txActionFtpUserName.Text.Trim(), true);

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// The password is trimmed before storage, so leading or trailing spaces typed into the box
		/// are not kept.
		/// </summary>
		private void txActionFtpPassword_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_FtpUserPwd", txActionFtpPassword.Text.Trim(), true);

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// When ActionFtpModeUpdate clears this box in Delete or folder modes, this handler runs
		/// too, so arguments is emptied along with the text unless the guards return first.
		/// </summary>
		private void txActionFtpFileName_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.arguments = txActionFtpFileName.Text.Trim();

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Derives the FTP mode from whichever radio button is checked, records it as a bracketed
		/// tag in _taskActionItem.other and adapts the path and file name labels and the visibility
		/// of the file name controls. Modes are tested in a fixed order and the first checked one
		/// wins; with none checked, other stays empty and the defaults below stand.
		/// </summary>
		private void ActionFtpModeUpdate()
			{
			try
				{
				// Reset first so that a state matching none of the modes leaves other empty
				// instead of keeping the previous tag.
				_taskActionItem.other = "";
				// show governs the file name box, its label and its reference button; showBrowse
				// separately governs the file browse button, and both start as visible.
				bool show = true;
				bool showBrowse = true;
				// Labels are reset to their plain text on each call, so switching away from
				// Rename, Move or a folder mode drops the suffixes those modes add.
				lbActionFtpPath.Text = this.LanguageTextGet("FtpFilePath");
				lbActionFtpFileName.Text = this.LanguageTextGet("File");

				//........................................................................
				if (opActionFtpModeDownload.Checked)
					{
					// Download and Upload keep the defaults: both file fields and the browse
					// button stay visible.
					_taskActionItem.other = "[Download]";
					}
				else if (opActionFtpModeUpload.Checked)
					{
					_taskActionItem.other = "[Upload]";
					}
				else if (opActionFtpModeDelete.Checked)
					{
					// Delete works from the path alone, so the file name is cleared and its
					// controls hidden.
					_taskActionItem.other = "[Delete]";
					txActionFtpFileName.Text = "";
					show = false;
					showBrowse = false;
					}
				else if (opActionFtpModeRename.Checked)
					{
					_taskActionItem.other = "[Rename]";
					// Rename relabels the path box as the location before and the file name box as
					// the location after, keeps the file name box visible and hides the browse
					// button.
					lbActionFtpPath.Text = this.LanguageTextGet("FtpFilePath") + " (" + this.LanguageTextGet("LocationBefore") + ")";
					lbActionFtpFileName.Text = this.LanguageTextGet("FtpFilePath") + " (" + this.LanguageTextGet("LocationAfter") + ")";
					show = true;
					showBrowse = false;
					}
				else if (opActionFtpModeMove.Checked)
					{
					// Move relabels the same two boxes as source and destination and, like Rename,
					// keeps the file name box while hiding the browse button.
					lbActionFtpPath.Text = this.LanguageTextGet("FtpFilePath") + " (" + this.LanguageTextGet("MoveFrom") + ")";
					lbActionFtpFileName.Text = this.LanguageTextGet("FtpFilePath") + " (" + this.LanguageTextGet("MoveTo") + ")";
					_taskActionItem.other = "[Move]";
					show = true;
					showBrowse = false;
					}
				else if (opActionFtpModeFolderCreate.Checked)
					{
					// Folder create and folder delete both relabel the path as a folder and hide
					// the file name controls after clearing their text.
					lbActionFtpPath.Text = this.LanguageTextGet("FolderFTP");
					_taskActionItem.other = "[FolderCreate]";
					txActionFtpFileName.Text = "";
					show = false;
					showBrowse = false;
					}
				else if (opActionFtpModeFolderDelete.Checked)
					{
					lbActionFtpPath.Text = this.LanguageTextGet("FolderFTP");
					_taskActionItem.other = "[FolderDelete]";
					txActionFtpFileName.Text = "";
					show = false;
					showBrowse = false;
					}

				//........................................................................
				this.txActionFtpFileName.Visible = show;
				this.btActionFtpFileName.Visible = show;
				this.lbActionFtpFileName.Visible = show;
				this.btActionFtpFileNameRef.Visible = show;
				// btActionFtpFileName was set from show just above; this second assignment from
				// showBrowse is the one that holds, so in Rename and Move the file name box shows
				// while the browse button hides.
				this.btActionFtpFileName.Visible = showBrowse;

				//........................................................................
				if (_displayTaskActionItem) { return; }
				if (_taskActionItemView == null) { return; }

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// Both the button being checked and the one being unchecked raise CheckedChanged;
		/// ActionFtpModeUpdate reads the whole group, so either call gives the same result.
		/// </summary>
		private void opActionFtpModeDownload_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				ActionFtpModeUpdate();
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		private void opActionFtpModeUpload_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				ActionFtpModeUpdate();
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// The remote path is stored trimmed in the item's media field.
		/// </summary>
		private void txActionFtpPath_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.media = txActionFtpPath.Text.Trim();

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		private void opActionFtpModeDelete_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				ActionFtpModeUpdate();
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		private void opActionFtpModeFolderCreate_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				ActionFtpModeUpdate();
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		private void opActionFtpModeFolderDelete_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				ActionFtpModeUpdate();
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// Opens the form's shared openFileDialog on all files, starting from the current file name
		/// text. A cancelled dialog leaves the box untouched; a chosen file passes through
		/// FilterPathAdjustForFolderDefault before it fills the box, and
		/// txActionFtpFileName_TextChanged then stores it in arguments.
		/// </summary>
		private void btActionFtpFileName_Click(object sender, System.EventArgs e)
			{
			try
				{
				//........................................................................
				openFileDialog.Title = this.LanguageTextGet("FileName");
				openFileDialog.Filter = this.LanguageTextGet("FilesAll") + " (*.*)|*.*";
				openFileDialog.FileName = txActionFtpFileName.Text;
				if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

				//........................................................................
				txActionFtpFileName.Text = this.FilterPathAdjustForFolderDefault(openFileDialog.FileName);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// ReferenceValueLookup gets the current text by reference; only when it returns true is
		/// the possibly changed value written back, and txActionFtpLink_TextChanged then stores it
		/// in targetCode.
		/// </summary>
		private void btActionFtpLink_Click(object sender, System.EventArgs e)
			{
			string item = txActionFtpLink.Text;
			if (this.ReferenceValueLookup(false, ref item) == true)
				{
				txActionFtpLink.Text = item;
				}
			}

		/// <summary>
		/// Same lookup pattern for the path; the change reaches media through
		/// txActionFtpPath_TextChanged.
		/// </summary>
		private void btActionFtpPath_Click(object sender, System.EventArgs e)
			{
			string item = txActionFtpPath.Text;
			if (this.ReferenceValueLookup(false, ref item) == true)
				{
				txActionFtpPath.Text = item;
				}
			}

		/// <summary>
		/// Same lookup pattern for the file name box, feeding arguments through its TextChanged
		/// handler.
		/// </summary>
		private void btActionFtpFileNameRef_Click(object sender, System.EventArgs e)
			{
			string item = txActionFtpFileName.Text;
			if (this.ReferenceValueLookup(false, ref item) == true)
				{
				txActionFtpFileName.Text = item;
				}
			}

		/// <summary>
		/// Stores the wildcard option under "_FileWildCard" as "True" or "False".
		/// </summary>
		private void ckActionFileWildCard_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				_taskActionItem.parameters.ValueSet("_FileWildCard", ckActionFileWildCard.Checked.ToString());
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// Lets the user pick a new action type in the SchedulerActionType dialog. A type change
		/// wipes the general fields and replaces the parameters collection, since different action
		/// types put different data in the same fields; picking the same type again keeps
		/// everything.
		/// </summary>
		private void btActionType_Click(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				// The type is read before the dialog so it can be compared with the value set
				// afterwards.
				Types.Scheduler.TaskActionItem.Type orginal = _taskActionItem.TypeGet();

				SchedulerActionType oForm = new SchedulerActionType(_taskActionItem.TypeGet(), _localization);
				oForm.ShowDialog();
				if (oForm.DialogResult == System.Windows.Forms.DialogResult.OK)
					{
					// The dialog's chosen type goes through its string form into TypeSet, and
					// TypeEnum is then compared with the saved type.
					_taskActionItem.TypeSet(oForm._actionType.ToString());
					if (orginal != _taskActionItem.TypeEnum)
						{
						// Text fields become empty strings and queryItem becomes null, so values
						// entered for the old type cannot carry over to the new one.
						_taskActionItem.arguments = "";
						_taskActionItem.media = "";
						_taskActionItem.queryItem = null;
						_taskActionItem.program = "";
						_taskActionItem.targetCode = "";
						_taskActionItem.parameters = new Types.Scheduler.TaskParameters();
						// The type button's caption is refreshed from the new type's label.
						btActionType.Text = this.DisplayActionTypeGetLabel(_taskActionItem.TypeGet().ToString());

						//A pause item starts with the retain flag set
						if (_taskActionItem.TypeEnum == Types.Scheduler.TaskActionItem.Type.Wait)
							{
							// program was just emptied, so for a Wait action it ends up holding
							// exactly "[Retain]".
							_taskActionItem.program += "[Retain]";
							}

						// Row, tab page and detail panel are all redrawn so the editor shows the
						// fields of the new type.
						this.DisplayActionRow(_taskActionItem, _taskActionItemView);
						this.DisplayActionTabPage("");
						this.DisplayActionDetail();
						}
					}
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// Any error from the lookup is ignored here, unlike the logging used by the edit handlers.
		/// </summary>
		private void btActionWebhookHeaderLookup_Click(object sender, System.EventArgs e)
			{
			try
				{
				string item = txActionWebhookHeader.Text;
				if (this.ReferenceValueLookup(false, ref item) == true)
					{
					txActionWebhookHeader.Text = item;
					}
				}
			catch
				{}
			}

		/// <summary>
		/// The webhook header text is kept in the item's program field and, unlike the other text
		/// fields, is stored without trimming.
		/// </summary>
		private void txActionWebhookHeader_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.program = txActionWebhookHeader.Text;

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Maps the combo box position to an HTTP method name stored under "_WebhookMethod": 0
		/// POST, 1 GET, 2 PUT, 3 PATCH, 4 DELETE. Any other index, such as -1 with nothing
		/// selected, falls back to POST, so the combo box items must stay in this order.
		/// </summary>
		private void cbActionWebhookMethod_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				string currentMethod = "POST"; //Default to POST on error trapping

				//........................................................................
				if (cbActionWebhookMethod.SelectedIndex == 0)
					currentMethod = "POST";
				else if (cbActionWebhookMethod.SelectedIndex == 1)
					currentMethod = "GET";
				else if (cbActionWebhookMethod.SelectedIndex == 2)
					currentMethod = "PUT";
				else if (cbActionWebhookMethod.SelectedIndex == 3)
					currentMethod = "PATCH";
				else if (cbActionWebhookMethod.SelectedIndex == 4)
					currentMethod = "DELETE";

				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WebhookMethod", currentMethod);

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Removes characters through CodeGroomForInvalidChars and trims, stores the result under
		/// "_WebhookTaskParamName", then writes it back so the box shows exactly what was saved.
		/// </summary>
		private void txActionWebhookTaskParamName_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				string item = galrarix.Library.Strings.CodeGroomForInvalidChars(txActionWebhookTaskParamName.Text).Trim();

				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WebhookTaskParamName", item);
				// Setting Text here can run this handler again, which then grooms and stores the
				// already groomed text.
				txActionWebhookTaskParamName.Text = item;

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Same grooming for the web page parameter name, stored under "_WebPageTaskParamName" with
		/// the extra true argument to ValueSet.
		/// </summary>
		private void txActionWebPageTaskParamName_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				string item = galrarix.Library.Strings.CodeGroomForInvalidChars(txActionWebPageTaskParamName.Text).Trim();

				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WebPageTaskParamName", item, true);
				txActionWebPageTaskParamName.Text = item;

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Same file browse pattern as the FTP file name, filling the save-as box whose TextChanged
		/// handler stores "_WebhookSaveAsFile"; errors here are ignored.
		/// </summary>
		private void btActionWebhookFileSaveAsLookup_Click(object sender, System.EventArgs e)
			{
			try
				{
				//........................................................................
				openFileDialog.Title = this.LanguageTextGet("FileName");
				openFileDialog.Filter = this.LanguageTextGet("FilesAll") + " (*.*)|*.*";
				openFileDialog.FileName = txActionWebhookFileSaveAs.Text;
				if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
				//........................................................................
				txActionWebhookFileSaveAs.Text = this.FilterPathAdjustForFolderDefault(openFileDialog.FileName);
				}
			catch
				{}
			}

		/// <summary>
		/// Reference lookup for the save-as box, with errors ignored.
		/// </summary>
		private void btActionWebhookFileSaveAsLookup2_Click(object sender, System.EventArgs e)
			{
			try
				{
				string item = txActionWebhookFileSaveAs.Text;
				if (this.ReferenceValueLookup(false, ref item) == true)
					{
					txActionWebhookFileSaveAs.Text = item;
					}
				}
			catch
				{}
			}

		/// <summary>
		/// Stores the trimmed save-as path under "_WebhookSaveAsFile".
		/// </summary>
		private void txActionWebhookFileSaveAs_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WebhookSaveAsFile", txActionWebhookFileSaveAs.Text.Trim());

				// update the row highlight to show the change action
				DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Delegates to ActionWritebackSourceChanged without the display guards used by the other
		/// edit handlers.
		/// </summary>
		private void cbActionWritebackSource_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			ActionWritebackSourceChanged();
			}

		/// <summary>
		/// Stores the trimmed JSON file path under "_WritebackJsonFile".
		/// </summary>
		private void txActionWritebackJsonFile_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WritebackJsonFile", txActionWritebackJsonFile.Text.Trim());

				// update the row highlight to show the change action
				DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// The start position is stored as trimmed text under "_WritebackJsonStartPos"; nothing
		/// here checks that it is a number.
		/// </summary>
		private void txActionWritebackJsonStartPosition_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WritebackJsonStartPos", txActionWritebackJsonStartPosition.Text.Trim());

				// update the row highlight to show the change action
				DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// File browse for the writeback JSON file, whose TextChanged handler then stores the
		/// chosen path.
		/// </summary>
		private void btActionWritebackJsonFileLookup_Click(object sender, System.EventArgs e)
			{
			//........................................................................
			openFileDialog.Title = this.LanguageTextGet("FileName");
			openFileDialog.Filter = this.LanguageTextGet("FilesAll") + " (*.*)|*.*";
			openFileDialog.FileName = txActionWritebackJsonFile.Text;
			if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
			//........................................................................
			txActionWritebackJsonFile.Text = this.FilterPathAdjustForFolderDefault(openFileDialog.FileName);
			}

		/// <summary>
		/// Reference lookup for the writeback JSON file box.
		/// </summary>
		private void btActionWritebackJsonFileLookup2_Click(object sender, System.EventArgs e)
			{
			string item = txActionWritebackJsonFile.Text;
			if (this.ReferenceValueLookup(false, ref item) == true)
				{
				txActionWritebackJsonFile.Text = item;
				}
			}

		/// <summary>
		/// Stores the trimmed text under "_WritebackJsonTaskParamStartPos", kept apart from the
		/// plain start position.
		/// </summary>
		private void txActionWritebackJsonTaskParamStartPosition_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WritebackJsonTaskParamStartPos", txActionWritebackJsonTaskParamStartPosition.Text.Trim());

				// update the row highlight to show the change action
				DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		private void cbActionWritebackJsonTaskParam_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			// Forwarded to the TextChanged handler so a value picked from the list is stored the
			// same way as typed text.
			cbActionWritebackJsonTaskParam_TextChanged(sender, e);
			}

		/// <summary>
		/// Reads the combo box Text rather than the selected item, so free-typed names are stored
		/// too, under "_WritebackJsonTaskParamName".
		/// </summary>
		private void cbActionWritebackJsonTaskParam_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_WritebackJsonTaskParamName", cbActionWritebackJsonTaskParam.Text.Trim());

				// update the row highlight to show the change action
				DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Both this handler and the save-as option hand the work to ActionFileModeUpdate, which
		/// takes no arguments.
		/// </summary>
		private void cbActionFileTaskParamName_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				ActionFileModeUpdate();
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		private void opActionFileTaskParamSaveAs_CheckedChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				ActionFileModeUpdate();
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Opens WebHeaderAuthentication on the token stored under "_WebPageHeaderAuth", with the
		/// current user's code and admin flag fetched from the gateway for this session. On OK the
		/// dialog's result token replaces the stored one, and the button turns PaleGreen when an
		/// authentication type is set or transparent when it is None.
		/// </summary>
		private void btActionWebPageHeaderAuthentication_Click(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				galrarix.Library.AuthenticationTypes workingBasic = new galrarix.Library.AuthenticationTypes();
				string user = _gateway.server.user.GetCurrentUserCode(_userSessionID);
				bool admin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);
				string token = "";

				//Get the current environment settings
				try
					{
					// A missing entry gives an empty token; a failure in TokenParse is caught here
					// so the dialog still opens with the raw token text.
					token = _taskActionItem.parameters.FindValue("_WebPageHeaderAuth", "");
					workingBasic = workingBasic.TokenParse(token);
					}
				catch
					{
					if (workingBasic == null) { workingBasic = new galrarix.Library.AuthenticationTypes(); }
					}

				//........................................................................
				galrarix.Windows.Security.WebHeaderAuthentication oForm = new galrarix.Windows.Security.WebHeaderAuthentication(_userSessionID, _gateway, _serviceCode, 
					token, user, this.GetUniqueCode() + "/" + _taskActionItem.code, admin, _localization);

				// Besides the token and user details, the dialog receives GetUniqueCode() and the
				// action code joined with a slash.
				oForm.ShowDialog();
				if (oForm.DialogResult == System.Windows.Forms.DialogResult.OK)
					{
					token = oForm._resultToken;
					// Unlike the text handlers, no row redraw follows this change; only the button
					// colour reflects it.
					_taskActionItem.parameters.ValueSet("_WebPageHeaderAuth", token);

					if (oForm._auth.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.None)
						{
						btActionWebPageHeaderAuthentication.BackColor = System.Drawing.Color.Transparent;
						}
					else
						{
						btActionWebPageHeaderAuthentication.BackColor = System.Drawing.Color.PaleGreen;
						}
					}
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Same flow for the webhook header, using "_WebhookHeaderAuth" and passing the stored
		/// token without parsing it first.
		/// </summary>
		private void btActionWebhookHeaderAuth_Click(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				string user = _gateway.server.user.GetCurrentUserCode(_userSessionID);
				bool admin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);
				string token = _taskActionItem.parameters.FindValue("_WebhookHeaderAuth", "");

				galrarix.Windows.Security.WebHeaderAuthentication oForm = new galrarix.Windows.Security.WebHeaderAuthentication(_userSessionID, _gateway, _serviceCode, token, user, this.GetUniqueCode() + "/" + _taskActionItem.code, admin, _localization);
				oForm.ShowDialog();
				if (oForm.DialogResult == System.Windows.Forms.DialogResult.OK)
					{
					token = oForm._resultToken;
					_taskActionItem.parameters.ValueSet("_WebhookHeaderAuth", token);

					if (oForm._auth.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.None)
						{
						btActionWebhookHeaderAuth.BackColor = System.Drawing.Color.Transparent;
						}
					else
						{
						btActionWebhookHeaderAuth.BackColor = System.Drawing.Color.PaleGreen;
						}
					}
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		private void cbActionFileTaskParamName_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			}//end

		/// <summary>
		/// Opens the post data in a larger EditText window after GroomCrLfForTextBox prepares its
		/// line breaks; the text box is replaced only when the window closes with OK.
		/// </summary>
		private void btActionWebhooksPostPopEdit_Click(object sender, System.EventArgs e)
			{
			//Edit pop-out window
			try
				{
				string content = galrarix.Library.Strings.GroomCrLfForTextBox(txActionWebhookPostData.Text);
				galrarix.Windows.Misc.EditText oEdit = new galrarix.Windows.Misc.EditText(this.LanguageTextGet("EditPopOut") + ": " + _taskActionItem.code,
					 galrarix.Windows.Lookup.Reference.Category.None, content, _localization);
				oEdit.ShowDialog();
				if (oEdit.DialogResult == System.Windows.Forms.DialogResult.OK)
					{
					txActionWebhookPostData.Text = oEdit._buffer;
					}
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// Stores the channel link under "_MsTeamsConnectionChannelLink" with the extra true
		/// argument to ValueSet.
		/// </summary>
		private void txActionMsTeamsConnectionLink_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_MsTeamsConnectionChannelLink", txActionMsTeamsConnectionLink.Text.Trim(), true);

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Stores the webhook link under "_MsTeamsConnectionWebhookLink" with the same extra
		/// argument.
		/// </summary>
		private void txActionMsTeamsConnectionWebhook_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				// Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_MsTeamsConnectionWebhookLink", txActionMsTeamsConnectionWebhook.Text.Trim(), true);

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Records the connection kind in the item's media field, "[ChannelLink]" or "[WebHook]",
		/// and enables the priority controls and shows the authentication button only for a channel
		/// link. Callers apply the display guards; this method has none.
		/// </summary>
		private void ActionsMsTeamsConnectionSet()
			{
			if (opActionMsTeamsConnectionLink.Checked)
				{
				_taskActionItem.media = "[ChannelLink]";
				lbActionMsTeamsMesPrioity.Enabled = true;
				txActionMsTeamsMesPrioity.Enabled = true;
				btActionMsTeamsMesPrioity.Enabled = true;
					this.btActionMsTeamsAuthenication.Visible = true;
				}
			else
				{
				_taskActionItem.media = "[WebHook]";
				lbActionMsTeamsMesPrioity.Enabled = false;
				txActionMsTeamsMesPrioity.Enabled = false;
				btActionMsTeamsMesPrioity.Enabled = false;
				this.btActionMsTeamsAuthenication.Visible = false;
				}
			// The redraw happens here, so both connection radio handlers only need to call this
			// method.
			DisplayActionRow(_taskActionItem, _taskActionItemView);

			}

		private void opActionMsTeamsConnectionLink_CheckedChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			ActionsMsTeamsConnectionSet();
			}

		private void opActionMsTeamsConnectionWebhook_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			ActionsMsTeamsConnectionSet();
			}

		private void ActionsMsTeamsMethodSet()
			{
			// Both method groups are hidden first and the advanced group is moved and sized onto
			// the basic group's bounds, so whichever is shown sits in the same place.
			grActionMsTeamsMethodBasic.Visible = false;
			grActionMsTeamsMethodAdvanced.Visible = false;

			grActionMsTeamsMethodAdvanced.Top = grActionMsTeamsMethodBasic.Top;
			grActionMsTeamsMethodAdvanced.Left = grActionMsTeamsMethodBasic.Left;
			grActionMsTeamsMethodAdvanced.Width = grActionMsTeamsMethodBasic.Width;
			grActionMsTeamsMethodAdvanced.Height = grActionMsTeamsMethodBasic.Height;

			if (opActionMsTeamsMethodBasic.Checked)
				{
				// targetCode holds "[Basic]" or "[Advanced]" for MsTeams actions.
				_taskActionItem.targetCode = "[Basic]";
				grActionMsTeamsMethodBasic.Visible = true;
				}
			else
				{
				_taskActionItem.targetCode = "[Advanced]";
				grActionMsTeamsMethodAdvanced.Visible = true;
				}
			this.DisplayActionRow(_taskActionItem, _taskActionItemView);
			}
		private void opActionMsTeamsMethodBasic_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			ActionsMsTeamsMethodSet();
			}

		/// <summary>
		/// Besides applying the method, offers a starter template when Advanced is chosen with
		/// empty post content.
		/// </summary>
		private void opActionMsTeamsMethodAdvanced_CheckedChanged(object sender, System.EventArgs e)
			{
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			ActionsMsTeamsMethodSet();

			// The Checked test matters because this handler also runs when Advanced is being
			// unchecked; the prompt appears only if the content is empty after GroomWhiteSpace,
			// and the template is applied only if the user answers OK.
			if (opActionMsTeamsMethodAdvanced.Checked &&
					galrarix.Library.Strings.GroomWhiteSpace(txActionMsTeamsMesPostContent.Text).Length == 0 &&
					System.Windows.Forms.MessageBox.Show(this.LanguageTextGet("TemplateStartWithBasic"), "Teams Card", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
				{
				// A webhook connection gets a card-style JSON body, while a channel link gets a
				// message with subject, importance and an html body. Carets in the literals stand
				// for double quotes and are replaced before the text is set.
				if (opActionMsTeamsConnectionWebhook.Checked)
					{
					txActionMsTeamsMesPostContent.Text = "{\r\n  ^@context^: ^https://schema.org/extensions^,\r\n  ^@type^: ^MessageCard^,\r\n  ^themeColor^: ^0072C6^,\r\n  ^title^: ^Test Subject^,\r\n  ^text^: ^This is a test message<br>\r\n<a href='{_System.Rest.URL}/Report/?query=Publisher.SalesMonthEnd'>View Report</a>^\r\n}".Replace("^", "\"");
					}
				else
					{
					//Email
					txActionMsTeamsMesPostContent.Text = "{\r\n    ^subject^: ^Test Subject^,\r\n    ^importance^: ^Normal^,\r\n    ^body^: {\r\n        ^contentType^: ^html^,\r\n        ^content^: \r\n^Test Message<br>\r\n<a href='{_System.Rest.URL}/Report/?query=Publisher.SalesMonthEnd'>View Report</a><br><br>\r\nRegards<br><br>Support^\r\n    }\r\n}".Replace("^", "\"");
					}
				}
			}

		/// <summary>
		/// The subject is kept trimmed in the item's arguments field.
		/// </summary>
		private void txActionMsTeamsMesSubject_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.arguments = txActionMsTeamsMesSubject.Text.Trim();

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Priority is stored as trimmed text under "_MsTeamsMessagePriority"; its controls are
		/// enabled only for a channel link connection.
		/// </summary>
		private void txActionMsTeamsMesPrioity_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.parameters.ValueSet("_MsTeamsMessagePriority", txActionMsTeamsMesPrioity.Text.Trim());

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end

		/// <summary>
		/// Stores the HTML flag under "_MsTeamsMessageIsHtml" as "True" or "False".
		/// </summary>
		private void ckActionMsTeamsMesIsHtml_CheckedChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }
			try
				{
				_taskActionItem.parameters.ValueSet("_MsTeamsMessageIsHtml", ckActionMsTeamsMesIsHtml.Checked.ToString());
				DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}

		/// <summary>
		/// The message content is kept trimmed in the item's other field, the same field the FTP
		/// actions use for their mode tag.
		/// </summary>
		private void txActionMsTeamsMesContent_TextChanged(object sender, System.EventArgs e)
			{
			//........................................................................
			if (_displayTaskActionItem) { return; }
			if (_taskActionItemView == null) { return; }

			try
				{
				//Capture the following Changed To value type within the Task Actions object
				_taskActionItem.other = txActionMsTeamsMesContent.Text.Trim();

				// update the row highlight to show the change action
				this.DisplayActionRow(_taskActionItem, _taskActionItemView);
				}
			catch (Exception ex)
				{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
			}//end
		#endregion
		}//Class
	}//Namespace
