/*
 * Runs an interactive backup of a service into a timestamped zip under a folder the user picks.
 * WindowBackup sets the application ID, calls StartUp and Logon, and then, when several sources
 * are active, asks the user to pick a service. It then asks for a target folder, builds a
 * one-action FolderZip task and passes it to TaskExecute.ExecuteBackup. The outcome is shown in a
 * message box, and Shutdown runs in the finally block on every exit.
 */
using System;

using galrarix.Types;
using System.Windows.Forms;
using galrarix.Gateway;
using galrarix.Windows;
using System.Reflection;
using System.ServiceProcess;

using galrarix.Scheduler;

using galrarix.Types.Scheduler;

namespace galrarix.Applications
{
	public partial class Main
	{
		public bool WindowBackup(System.Windows.Forms.FolderBrowserDialog folderBrowserDialog)
		{
			try
			{
				App.ID = App.AppID.Scheduler;

				// A failed StartUp returns at once, but the finally block still calls Shutdown.
				if (!StartUp()) return false;

				if (Logon())
				{
					galrarix.Windows.Localization localization = new Windows.Localization(_gateway.server.languages.LocalizationCreate());
					
					string serviceCode = "";

					// serviceCode stays empty unless several sources are active, and cancelling
					// the lookup dialog ends the method without a backup.
					if(_gateway.MultipleSourcesActive())
					{
						Windows.Lookup.Service frmLookup = new Windows.Lookup.Service(_gateway, _userSessionID, serviceCode, _localization);
						frmLookup.Text = localization.GetText("ServiceConnectionSelect");

						if (frmLookup.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;

						serviceCode = frmLookup.serviceCode;
					}

					string folderPath = "";
					
					try
					{
						folderBrowserDialog.Description = localization.GetText("Folder") + ": " + localization.GetText("Backup");
						folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
						folderBrowserDialog.ShowNewFolderButton = true;

						// Open the Folder Browse dialog to allow the user to browse for a folder we can backup the service to.
						if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;

						folderPath = folderBrowserDialog.SelectedPath;
					}
					catch (Exception ex)
					{
						galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
					}
					
					// Perform folder zip backup
					TaskItem taskItem = new TaskItem();

					TaskExecute taskExecute = new TaskExecute(
						_gateway, serviceCode, _localization,
						_gateway.server.user.GetCurrentUserCode(_userSessionID), "", _gateway.server.user.GetCurrentUserLanguageCode(_userSessionID), false);

					TaskExecuteState taskState = new TaskExecuteState(taskExecute, _userSessionID, taskItem, taskExecute._GetBaseURL());

					var taskActionItem = new TaskActionItem("Backup", "");
					taskActionItem.TypeSet(Types.Scheduler.TaskActionItem.Type.FolderZip.ToString());
					taskActionItem.parameters.ValueSet("_BackupZIP", true.ToString());
					// The target is the chosen folder plus "\SL_BAK_" plus the local time to the
					// second, so two backups started in the same second get the same name.
					taskActionItem.targetCode = folderPath + "\\SL_BAK_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");

					taskItem.actions.items.Add(taskActionItem);

					// The action is added to taskItem's list and also set on taskState, which is
					// the object ExecuteBackup receives.
					taskState.actionItem = taskActionItem;

					string errorsMessage;

					taskExecute.ExecuteBackup(taskState, out errorsMessage);

					// The message shows targetCode plus ".zip" and appears only when errorsMessage
					// is empty; otherwise the errors are shown.
					if (!string.IsNullOrEmpty(errorsMessage))
						MessageBox.Show(errorsMessage, localization.GetText("Backup"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					else
						MessageBox.Show(localization.GetText("TaskCompleted") + "\r\n\r\n" + taskActionItem.targetCode + ".zip", localization.GetText("Backup"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				// Every path returns false, including a finished backup, so callers cannot use the
				// result to detect success.
				return false;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
			finally
			{
				// Runs on every exit, including cancelled dialogs and a failed Logon.
				Shutdown();
			}
		}
	}
}
