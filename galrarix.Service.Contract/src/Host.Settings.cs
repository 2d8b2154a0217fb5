/*
 * Exposes settings, scheduler, security-role, filter-map and annotation operations as service
 * calls. Each call checks the caller's session before handing work to the core's server objects or
 * to the query library. Items cross the wire as byte arrays: _Write produces them and _Read turns
 * them back into typed objects. Most calls report through a bool plus an error message, filled
 * either by the session check or by the library call. The && and || chains short-circuit, so the
 * library is reached only after the session passes. SchedulerTaskPermissions is the one call that
 * gathers permission and licence state from the System product and the product list.
 */
using System;
using System.ServiceModel;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// Server settings, the scheduler's tasks and history, security roles, filter maps and annotations, for a signed-in
	/// user, through the engine as the Gateway's local mode calls it (items as compressed XmlBinary).
	/// </summary>
	public partial class Host : IDisposable
	{
		[OperationContract]
		public bool ServerSettingsCompanyGet(out byte[] itemStream, Guid userSessionID)
		{
			itemStream = null;
			if (!ServerSettingsCheckUserSessionId(userSessionID)) return false;
			// The company item is loaded only on first use and then reused from the server object
			// on later calls.
			if (this._core.server.company.item == null) this._core.server.company.Load();
			itemStream = _Write(this._core.server.company.item);
			return true;
		}

		/// <summary>The settings whose key is like the pattern (SQL LIKE).</summary>
		[OperationContract]
		public bool ServerSettingsFindLike(out byte[] listStream, Guid userSessionID, string code)
		{
			listStream = null;
			if (!ServerSettingsCheckUserSessionId(userSessionID)) return false;
			listStream = _Write(this._core.server.settings.FindLike(code));
			return true;
		}

		[OperationContract]
		public bool ServerSettingsRemove(Guid userSessionID, string code)
		{
			// The second argument to Remove is true exactly when the code contains %, so it is
			// true for 'Sales%' and false for 'Sales'. An unknown session stops the chain before
			// Remove runs.
			return ServerSettingsCheckUserSessionId(userSessionID) && this._core.server.settings.Remove(code, code.Contains("%"));
		}

		/// <summary>Stores the value of the item (a Server.Settings.Item) under the code, added when missing.</summary>
		[OperationContract]
		public bool ServerSettingsUpdate(Guid userSessionID, string code, bool encrypt, byte[] itemStream)
		{
			if (!ServerSettingsCheckUserSessionId(userSessionID)) return false;
			// Only the value of the deserialized item is stored. The code argument, not anything
			// inside the item, picks the key it goes under.
			return this._core.server.settings.Update(code, _Read<galrarix.Server.Settings.Item>(itemStream).value, encrypt, true);
		}

		[OperationContract]
		public bool SchedulerListGet(out byte[] taskListStream, bool getDetails, string options, Guid userSessionID)
		{
			taskListStream = null;
			string errorMessage;
			galrarix.Types.Scheduler.List list;
			// The session check runs first and short-circuits. If it fails, errorMessage holds its
			// reason and the library is never called. Either failure leaves the out stream null.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.Scheduler.ListGet(this._core, getDetails, options, out list, out errorMessage)) return false;
			taskListStream = _Write(list);
			return true;
		}

		[OperationContract]
		public bool SchedulerTaskGet(out byte[] taskItemStream, Guid userSessionID, string codeUnique, string options)
		{
			taskItemStream = null;
			string errorMessage;
			galrarix.Types.Scheduler.TaskItem taskItem;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.Scheduler.Find(this._core, codeUnique, options, out taskItem, out errorMessage)) return false;
			taskItemStream = _Write(taskItem);
			return true;
		}

		[OperationContract]
		public bool SchedulerTaskCommit(out string errorMessage, Guid userSessionID, string options, byte[] taskItemStream)
		{
			// The stream is deserialized only after the session passes, because the && stops at a
			// bad session. The false argument is handed to Update as given.
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.Scheduler.Update(this._core, _Read<galrarix.Types.Scheduler.TaskItem>(taskItemStream), false, options, out errorMessage);
		}

		[OperationContract]
		public bool SchedulerTaskDelete(out string errorMessage, Guid userSessionID, string codeUnique, string options)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.Scheduler.Delete(this._core, codeUnique, options, out errorMessage);
		}

		/// <summary>The task's Windows Scheduler triggers on the server machine.</summary>
		[OperationContract]
		public bool SchedulerTaskTriggerDelete(out string errorMessage, Guid userSessionID, string codeUnique, string options)
		{
			galrarix.Types.Scheduler.TaskItem taskItem;
			// The task is looked up first, so the triggers removed are those of the stored task
			// item, not of anything the caller sends.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.Scheduler.Find(this._core, codeUnique, options, out taskItem, out errorMessage)) return false;
			// Any exception from removing the Windows Scheduler triggers becomes the error message
			// and a false result, instead of escaping the service call.
			try
			{
				galrarix.Library.Misc.WindowsSchedulerDelete(taskItem);
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				return false;
			}
		}

		[OperationContract]
		public bool SchedulerHistoryCommit(out string errorMessage, Guid userSessionID, byte[] historyItemStream)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.Scheduler.UpdateHistory(this._core, _Read<galrarix.Types.Scheduler.HistoryItem>(historyItemStream), out errorMessage);
		}

		/// <summary>All of the task's history.</summary>
		[OperationContract]
		public bool SchedulerHistoryDelete(out string errorMessage, Guid userSessionID, string codeUnique)
		{
			// Zero minutes and empty options make this the full-history case of the extended call.
			return SchedulerHistoryDeleteExt(out errorMessage, userSessionID, codeUnique, 0, "");
		}

		/// <summary>The task's history older than clearMinutes (all of it for 0).</summary>
		[OperationContract]
		public bool SchedulerHistoryDeleteExt(out string errorMessage, Guid userSessionID, string codeUnique, double clearMinutes, string options)
		{
			// clearMinutes is passed through unchanged, so 0 clears all history and, for example,
			// 60 clears entries older than an hour.
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.Scheduler.DeleteHistory(this._core, codeUnique, clearMinutes, out errorMessage);
		}

		[OperationContract]
		public bool SchedulerTaskLastRunGet(out string runUniqueId, out DateTime lastRunStartUtc, out DateTime lastRunFinishUtc, Guid userSessionID, string codeUnique, DateTime defaultIfNotFound)
		{
			// Only the existence of the session is checked here, not _SessionIsBad, so no error
			// text is produced. The last-run calls report through a plain bool.
			if (this._core.server.userSession.FindID(userSessionID)) return galrarix.Query.Library.Scheduler.TaskLastRunGet(this._core, codeUnique, defaultIfNotFound, out runUniqueId, out lastRunStartUtc, out lastRunFinishUtc);
			runUniqueId = "";
			// With no session the caller still gets usable outputs: an empty run ID, and both
			// times set to defaultIfNotFound.
			lastRunStartUtc = lastRunFinishUtc = defaultIfNotFound;
			return false;
		}

		[OperationContract]
		public bool SchedulerTaskLastRunStartSet(Guid userSessionID, string codeUnique, string runUniqueId, DateTime runStartTimeUtc, string triggerLocation, string userAccount, string attrbutes)
		{
			// The start record is written only when the session is found. A missing session
			// returns false with nothing stored.
			return this._core.server.userSession.FindID(userSessionID) && galrarix.Query.Library.Scheduler.TaskLastRunStartSet(this._core, codeUnique, runUniqueId, runStartTimeUtc, triggerLocation, userAccount, attrbutes);
		}

		[OperationContract]
		public bool SchedulerTaskLastRunFinishSet(Guid userSessionID, string codeUnique, string runUniqueId, DateTime runStartTimeUtc, DateTime runFinishTimeUtc, bool killed, string errorMessage)
		{
			return this._core.server.userSession.FindID(userSessionID) && galrarix.Query.Library.Scheduler.TaskLastRunFinishSet(this._core, codeUnique, runUniqueId, runStartTimeUtc, runFinishTimeUtc, killed, errorMessage);
		}

		/// <summary>Starts the task on the server through the service's task polling (in process, or as a /task program).</summary>
		[OperationContract]
		public bool SchedulerTaskExecuteOnServer(out string errorMessage, Guid userSessionID, string codeUnique, string args, string options)
		{
			if (_SessionIsBad(userSessionID, out errorMessage)) return false;
			// Task polling may be absent on this server. A manual start fails when the task is
			// already running or at its process limit. Either case fills errorMessage.
			if (this._core.server.taskPolling == null) errorMessage = "Task polling is not running on the App Server: " + codeUnique;
			else if (!this._core.server.taskPolling.StartProcessManually(codeUnique, args, "")) errorMessage = "The task is already running or at its process limit: " + codeUnique;
			// Success is read from errorMessage staying empty after all the checks, rather than
			// from a separate flag.
			return errorMessage.Length == 0;
		}

		/// <summary>Whether a product's licence allows the scheduler: a site licence of five users, or one naming [SCHEDULER] (or the registry override); a valid licence of no site is the demo.</summary>
		private static bool _SchedulerLicenceIsOK(galrarix.Types.Product.Item productItem, ref bool licenseIsDemo)
		{
			// An expired licence is refused before any other rule, even one with five or more
			// users.
			if (productItem.licence.isExpired) return false;
			// Five or more users on a valid licence is enough on its own, and the registry is not
			// read in that case.
			if (productItem.licence.userCount >= 5 && productItem.licence.isValid) return true;
			bool overRideSchedule = false;
			object value;
			// SchedulerOverride is read from the project's key under SOFTWARE, with N as the
			// default. It counts only when IsYes accepts the trimmed value.
			if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.SOFTWARE, "Software\\" + galrarix.Core.environment.projectName, "SchedulerOverride", out value, "N"))
				overRideSchedule = galrarix.Library.Data.IsYes(galrarix.Library.Strings.FormatObject(value).Trim());
			// Because | binds tighter than &&, this reads as userCount >= 1 && isValid && (has
			// [SCHEDULER] | override), so the override helps only a valid licence of at least one
			// user. ToUpper makes the tag match in any case, so a valid 2-user licence with
			// features '[scheduler]' passes.
			if (productItem.licence.userCount >= 1 && productItem.licence.isValid && productItem.licence.featuresKey.ToUpper().Contains("[SCHEDULER]") | overRideSchedule) return true;
			// A valid licence with an empty site code is marked as demo but still refused. This
			// method only ever sets licenseIsDemo to true, never back to false.
			if (productItem.licence.isValid && productItem.licence.siteCode.Length == 0) licenseIsDemo = true;
			return false;
		}

		/// <summary>
		/// The scheduler's licence and the user's server-side permissions from the System product, as the Gateway works
		/// them out locally; other carries the SQL restrictions ([_allowServerSideSQL:false], [_allowSqlAccessToProducts:LIST_]).
		/// </summary>
		[OperationContract]
		public bool SchedulerTaskPermissions(out bool licenseIsOK, out bool licenseIsDemo, out bool myMachineIsServer, out bool allowServerSide, out bool allowServerSideCommandLine, out string allowServerSideFolder, out string other, Guid userSessionID, string myMachineName)
		{
			// Outputs start permissive: licence OK, server-side allowed, no folder and no SQL
			// restrictions. A false return from the session or System lookup leaves them at these
			// values, and so does a failed Transfer of the System product.
			licenseIsOK = true;
			licenseIsDemo = false;
			// Machine names are compared without regard to case, so 'appsrv01' matches 'APPSRV01'.
			myMachineIsServer = string.Equals(myMachineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
			allowServerSide = allowServerSideCommandLine = true;
			allowServerSideFolder = other = "";
			galrarix.Schema.Product.Item schemaItem;
			// False here means only that the session or the System product was not found. Every
			// other path returns true with the outputs filled.
			if (!this._core.server.userSession.FindID(userSessionID) || !this._core.product.FindCode("System", out schemaItem)) return false;
			object value;
			if (schemaItem.stateValues.FindCode("AllowSchedulerServerSideFolder", out value)) allowServerSideFolder = galrarix.Library.Strings.FormatObject(value).Trim();
			// Secure folders are appended after the scheduler folder, with a | separator only when
			// both exist. For example, 'C:\Jobs' and 'D:\Secure' give 'C:\Jobs|D:\Secure', while
			// an empty scheduler folder gives 'D:\Secure' alone.
			if (schemaItem.stateValues.FindCode("ServerSideSecureFolders", out value) && galrarix.Library.Strings.FormatObject(value).Trim().Length > 0)
				allowServerSideFolder += (allowServerSideFolder.Length > 0 ? "|" : "") + galrarix.Library.Strings.FormatObject(value).Trim();
			// Spaces are stripped from the product list, so 'Sales, Finance' becomes
			// [_allowSqlAccessToProducts:Sales,Finance_].
			if (schemaItem.stateValues.FindCode("AllowSchedulerSQLAccessToProducts", out value)) other += "[_allowSqlAccessToProducts:" + galrarix.Library.Strings.FormatObject(value).Trim().Replace(" ", "") + "_]";
			galrarix.Types.Product.Item productItem;
			// Transfer gives the caller's product view of the System schema. Permissions and the
			// licence are evaluated only when it succeeds.
			if (schemaItem.Transfer(userSessionID, null, true, out productItem))
			{
				// Both server-side flags follow the Solutions permission. Lacking it also adds the
				// server-side SQL restriction tag to other.
				allowServerSide = allowServerSideCommandLine = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);
				if (!allowServerSide) other += "[_allowServerSideSQL:false]";
				licenseIsOK = _SchedulerLicenceIsOK(productItem, ref licenseIsDemo);
			}
			// When the System licence fails, any product with a valid, unexpired licence of five
			// users, or of one user naming [SCHEDULER], turns the result back to OK and clears the
			// demo flag. The registry override is not consulted in this fallback, and the first
			// matching product ends the search.
			if (!licenseIsOK)
			{
				foreach (galrarix.Schema.Product.Item item in this._core.product.items)
				{
					if (item.Transfer(userSessionID, null, true, out productItem) && productItem.licence.isValid && !productItem.licence.isExpired && (productItem.licence.userCount >= 5 || (productItem.licence.userCount >= 1 && productItem.licence.featuresKey.ToUpper().Contains("[SCHEDULER]"))))
					{
						licenseIsDemo = false;
						licenseIsOK = true;
						break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Security-role and filter-map calls share one pattern: session check, then the matching
		/// Query.Library call, with lists and items moved as _Write/_Read byte arrays.
		/// </summary>
		[OperationContract]
		public bool SecurityRoleListGet(out byte[] listStream, out string errorMessage, Guid userSessionID, string options)
		{
			listStream = null;
			galrarix.Query.SecurityRole.List list;
			// The library's string argument is passed as an empty string here.
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.SecurityRole.ListGet(this._core, "", out list, out errorMessage)) return false;
			listStream = _Write(list);
			return true;
		}

		[OperationContract]
		public bool SecurityRoleFind(out byte[] itemStream, out string errorMessage, Guid userSessionID, string codeUnique, string options)
		{
			itemStream = null;
			galrarix.Query.SecurityRole.Item item;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.SecurityRole.Find(this._core, codeUnique, out item, out errorMessage)) return false;
			itemStream = _Write(item);
			return true;
		}

		[OperationContract]
		public bool SecurityRoleCommit(out string errorMessage, Guid userSessionID, byte[] itemStream, string options)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.SecurityRole.Update(this._core, _Read<galrarix.Query.SecurityRole.Item>(itemStream), out errorMessage);
		}

		[OperationContract]
		public bool SecurityRoleDelete(out string errorMessage, Guid userSessionID, string codeUnique, string options)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.SecurityRole.Delete(this._core, codeUnique, out errorMessage);
		}

		[OperationContract]
		public bool SecurityRoleUpdateCodePath(out string errorMessage, Guid userSessionID, byte[] listStream, string codePathMatch, string options)
		{
			// UpdateCodePath receives the whole deserialized list together with codePathMatch, and
			// the library applies the match.
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.SecurityRole.UpdateCodePath(this._core, _Read<galrarix.Query.SecurityRole.List>(listStream), codePathMatch, out errorMessage);
		}

		[OperationContract]
		public bool FilterMapListGet(out byte[] listStream, out string errorMessage, Guid userSessionID, string options)
		{
			listStream = null;
			galrarix.Query.FilterMap.List list;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.FilterMap.ListGet(this._core, "", out list, out errorMessage)) return false;
			listStream = _Write(list);
			return true;
		}

		[OperationContract]
		public bool FilterMapFind(out byte[] itemStream, out string errorMessage, Guid userSessionID, string codeUnique, string options)
		{
			itemStream = null;
			galrarix.Query.FilterMap.Item item;
			if (_SessionIsBad(userSessionID, out errorMessage) || !galrarix.Query.Library.FilterMap.Find(this._core, codeUnique, out item, out errorMessage)) return false;
			itemStream = _Write(item);
			return true;
		}

		[OperationContract]
		public bool FilterMapCommit(out string errorMessage, Guid userSessionID, byte[] itemStream, string options)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.FilterMap.Update(this._core, _Read<galrarix.Query.FilterMap.Item>(itemStream), out errorMessage);
		}

		[OperationContract]
		public bool FilterMapDelete(out string errorMessage, Guid userSessionID, string codeUnique, string options)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.FilterMap.Delete(this._core, codeUnique, out errorMessage);
		}

		[OperationContract]
		public bool FilterMapUpdateCodePath(out string errorMessage, Guid userSessionID, byte[] listStream, string codePathMatch, string options)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && galrarix.Query.Library.FilterMap.UpdateCodePath(this._core, _Read<galrarix.Query.FilterMap.List>(listStream), codePathMatch, out errorMessage);
		}

		[OperationContract]
		public bool AnnotationsCommit(out string errorMessage, Guid userSessionID, byte[] annotationItemStream, string options)
		{
			// Annotations go straight to the core's annotations store rather than through the
			// query library. The stream holds a single AnnotationAction.
			return !_SessionIsBad(userSessionID, out errorMessage) && this._core.server.annotations.Update(_Read<galrarix.Types.JSON.AnnotationAction>(annotationItemStream), out errorMessage);
		}

		[OperationContract]
		public bool AnnotationsDelete(out string errorMessage, Guid userSessionID, string codeUnique, double previousDays, int lineNo, string options)
		{
			// previousDays and lineNo are passed through unchanged to the store's Delete.
			return !_SessionIsBad(userSessionID, out errorMessage) && this._core.server.annotations.Delete(codeUnique, previousDays, lineNo, out errorMessage);
		}

		[OperationContract]
		public bool AnnotationsRename(out string errorMessage, Guid userSessionID, string oldCodeUnique, string newCodeUnique, string options)
		{
			return !_SessionIsBad(userSessionID, out errorMessage) && this._core.server.annotations.Rename(oldCodeUnique, newCodeUnique, out errorMessage);
		}
	}
}
