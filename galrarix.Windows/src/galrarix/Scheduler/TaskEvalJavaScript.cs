/*
 * Runs a JavaScript buffer in a Jint engine against a task state built here by hand, and defines
 * the object that scripts see as lib_task. Execute builds a gateway sharing the caller's core, a
 * sample TaskItem with FilePath and Mode parameters, and a TaskExecuteState around a placeholder
 * TaskExecute. It then registers TaskScript as lib_task, AppLibrary as lib_app and the standard
 * library Setup before executing the script. The engine is held in ManagementPool under a fresh
 * client id and killed on the way out. TaskScript methods read and write the shared state
 * (parameters, resources, query combination cells, action status) and write history through the
 * gateway's scheduler.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Scheduler {

public class TaskEvalJavaScript{
	/// <summary>
	/// Returns different things by path: the console text in test mode, "" if reading the console
	/// throws, "ERROR: " plus lib_task's errorMessage when that is set outside test mode, and
	/// otherwise null. Any exception is caught, the pooled engine is killed, and a new Exception
	/// carrying only the message is thrown.
	/// </summary>
	public object Execute(galrarix.Core core, Guid userSessionID, string jsBuf, string baseURL, string restrictToFolder, bool testMode){
		// This id keys the engine in ManagementPool, so each Kill below targets only this run's
		// engine.
		string newClientId = Guid.NewGuid().ToString();
		string err = "";
		try{
			galrarix.Gateway.Main gateway = new galrarix.Gateway.Main();
			// The caller's core is handed to the new gateway's server before any library object
			// that takes the gateway is built.
			gateway.server.ShareStartupLocalCore(core);

			// These assemblies go to AllowClr, which lets script code reach CLR types defined in
			// them.
			List<System.Reflection.Assembly> assemblies = new List<System.Reflection.Assembly>();
			assemblies.Add(typeof(galrarix.Library.JintExtend.XMLHttpRequest).Assembly);
			assemblies.Add(typeof(galrarix.Library.Data).Assembly);
			assemblies.Add(typeof(galrarix.Library.Strings).Assembly);

			galrarix.Types.Scheduler.TaskItem task = new galrarix.Types.Scheduler.TaskItem("Test", "Code", "Test task sample");
			// Parameters holds newline-separated name=value pairs, and the same two pairs are
			// added to state.taskParams below because ParamGet reads taskParams.items, not this
			// string.
			task.Parameters = "FilePath=C:\\Temp\\\nMode=Test\n";
			task.author = "Jalranex";
			 
			// The placeholder is passed as TaskScript's parent, so sub-task calls from the script
			// copy localization and run-as values from this object.
			TaskExecute placeholderTask = new TaskExecute((galrarix.Gateway.Main)null, "", (galrarix.Windows.Localization)null, "", "", "", false);
			TaskExecuteState state = new TaskExecuteState(placeholderTask, userSessionID, task, baseURL);
			state.taskParams.items.Add(new galrarix.Types.Scheduler.TaskParametersItem("FilePath", "C:\\Temp\\"));
			state.taskParams.items.Add(new galrarix.Types.Scheduler.TaskParametersItem("Mode", "Test"));


			Jint.Engine engine = new Jint.Engine(cfg =>
				cfg.AllowClr(assemblies.ToArray()));
			
			TaskScript libRoot = new TaskScript(gateway, "", userSessionID, state, restrictToFolder, placeholderTask, testMode);
			engine.SetValue("lib_task", libRoot);
			galrarix.Gateway.JavaScript.AppLibrary libApp = new galrarix.Gateway.JavaScript.AppLibrary(engine, gateway, "", state.userSessionID, restrictToFolder);
			engine.SetValue("lib_app", libApp);

			// The Setup instance is kept so that in test mode its console buffer can be read after
			// the script runs.
			galrarix.Library.JintExtend.Setup stdLibrary = new galrarix.Library.JintExtend.Setup(engine, state.taskItem.folderDefault, restrictToFolder, false, false, testMode, true, state.logConsoleTextBox, state.taskItem.resources, new galrarix.Library.JintExtend.SetupCallbacks());

			galrarix.Library.JintExtend.ManagementPool.Add(newClientId, engine, 0);

			// Locking on the engine instance keeps other code that locks the same engine from
			// using it while the script executes.
			lock (engine) { engine.Execute(jsBuf); }
			
			// In test mode the console text is read and the engine killed with the default Kill
			// arguments; if either step throws, the engine is killed with false instead and "" is
			// returned.
			if (testMode){try { var consoleOutput = stdLibrary.basics.console.ConsoleGet(); galrarix.Library.JintExtend.ManagementPool.Kill(newClientId); return consoleOutput;} catch {} 
			galrarix.Library.JintExtend.ManagementPool.Kill(newClientId, false);
			return "";}

			// Outside test mode a non-empty errorMessage, which script code can set on lib_task,
			// becomes the return value.
			if (libRoot.errorMessage != null && libRoot.errorMessage.Length > 0) { galrarix.Library.JintExtend.ManagementPool.Kill(newClientId, false); return "ERROR: " + libRoot.errorMessage; }
		}catch(Exception ex){
			err = ex.Message;
		}
		// Reached after normal completion and after a caught exception, so the engine leaves the
		// pool on those paths too.
		galrarix.Library.JintExtend.ManagementPool.Kill(newClientId, false);
		if (err.Length>0){ throw new Exception(err); }
		return null;
	}
}

/// <summary>
/// Object exposed to scripts as lib_task; every call works on the one TaskExecuteState and gateway
/// given to the constructor.
/// </summary>
public class TaskScript {
	public string serviceCode = "";
	public Guid userSessionID = Guid.Empty;
	/// <summary>
	/// Execute reads this after the script has run.
	/// </summary>
	public string errorMessage = "";

	public TaskExecuteState state;
	public galrarix.Gateway.Main gateway;
	public bool testMode = false;
	/// <summary>
	/// When non-empty, FolderServerSideGet returns this in place of the temp folder.
	/// </summary>
	string restrictFileAccessToFolder = "";
	/// <summary>
	/// Cast to TaskExecute when a sub-task is run, to copy its localization and run-as settings.
	/// </summary>
	object parent;

	public TaskScript(galrarix.Gateway.Main gateway, string serviceCode, Guid userSessionID, TaskExecuteState state, string restrictFileAccessToFolder, object parent, bool testMode) {
		this.state = state;
		this.gateway = gateway;
		this.serviceCode = serviceCode;
		this.userSessionID = userSessionID;
		this.parent = parent;
		this.testMode = testMode;
		this.restrictFileAccessToFolder = restrictFileAccessToFolder;
	}
	public string TaskExecute(string taskUniqueCode) {
		return this.TaskExecute(taskUniqueCode, null);
	}
	/// <summary>
	/// Returns "" when the code is null or empty and when the sub-task succeeds; errors come back
	/// as message strings, not exceptions. Only the current task's own codeUnique is refused,
	/// compared without regard to case. The sub-task is looked up through the scheduler and run by
	/// a new TaskExecute with its own state that reuses this session and service URL.
	/// </summary>
	public string TaskExecute(string taskUniqueCode, string parameters) {
		if (taskUniqueCode == null || taskUniqueCode.Length == 0) { return ""; }
		if (taskUniqueCode.Equals(this.state.taskItem.codeUnique, StringComparison.OrdinalIgnoreCase)) { return "Error Task Code " + taskUniqueCode + " in sub call would be recursive!"; }
		galrarix.Types.Scheduler.TaskItem taskItem;
		if (!this.gateway.server.scheduler.TaskFind(this.state.userSessionID, this.serviceCode, taskUniqueCode, "", out taskItem)) { return "Invalid Task Code " + taskUniqueCode + " in sub call"; }

		TaskExecute parentTask = this.parent as TaskExecute;
		TaskExecute taskExecute = new TaskExecute(this.gateway, this.serviceCode, parentTask._localization, parentTask._runAsUser, parentTask._runAsPassword, parentTask._runAsLang, parentTask._logonFailed);
		TaskExecuteState _state = new TaskExecuteState(taskExecute, this.state.userSessionID, taskItem, UrlServiceGet());
		// A non-empty parameters string replaces the found item's Parameters; null or empty keeps
		// its stored ones.
		if (parameters != null && parameters.Length > 0) { taskItem.Parameters = parameters; }

		string okMsg = "";
		// The sub-task's out message is appended so the script sees why it failed.
		if (!taskExecute.Execute(_state, out okMsg)) { return "Error on sub Task: " + taskUniqueCode + " had an error: " + okMsg; } 
		return "";
	}

	public string UrlServiceGet() { return state.serviceRootURL; }

	/// <summary>
	/// Drops one trailing slash, then cuts at the last remaining slash. The cut happens only when
	/// the first slash sits past position 0, so a value whose only slash is its first character is
	/// left unchanged.
	/// </summary>
	public string UrlServiceRootGet() {
		string url = state.serviceRootURL;
		if (url.EndsWith("/")) { url = galrarix.Library.Strings.MidZ(url, 0, url.Length - 1); }
		if (url.IndexOf("/") > 0) { url = galrarix.Library.Strings.MidZ(url, 0, url.LastIndexOf("/")); }
		return url;
	}

	public string UserSessionIdGet() { return this.userSessionID.ToString(); }

	public string UserCodeGet() { return this.gateway.server.user.GetCurrentUserCode(userSessionID); }

	public string UserDescriptionGet() { return this.gateway.server.user.GetCurrentUserDescription(userSessionID); }
	public string UserEmailGet() { return this.gateway.server.user.GetCurrentUserEmail(userSessionID); }

	public string UserLanguageCodeGet() { return this.gateway.server.user.GetCurrentUserLanguageCode(userSessionID); }

	public bool UserIsAdminGet() { return this.gateway.server.user.GetCurrentUserIsAdmin(userSessionID); }

	/// <summary>
	/// Tokens default to 60 minutes.
	/// </summary>
	public string UserTokenGet() { return this.gateway.server.user.GetCurrentUserToken(this.userSessionID, 60); }
	/// <summary>
	/// Requests are capped at 1440 minutes; smaller values, including zero or negative ones, are
	/// passed through.
	/// </summary>
	public string UserTokenGet(int minutes) { if (minutes > 1440) { minutes = 1440; } return this.gateway.server.user.GetCurrentUserToken(userSessionID, minutes); }

	/// <summary>
	/// Asks the service's UserValidate endpoint for a session id and returns it, or "" on any
	/// exception or when no usid is found. A 20-minute token for the current session is sent,
	/// replaced by the task's stored run-as token when refreshUserMode is [Editor] or [RunAs] and
	/// both a run-as name and token are set.
	/// </summary>
	public string UserSessionIdRestGet() {
		try {
			string url = this.state.serviceRootURL + "/UserValidate/?response=json";
			string userHash = gateway.server.user.GetCurrentUserToken(this.state.userSessionID, 20);
			if (this.state.taskItem.security.refreshUserMode.Equals("[Editor]") || this.state.taskItem.security.refreshUserMode.Equals("[RunAs]")) {
				if (this.state.taskItem.security.runAsUserName.Length > 0 && this.state.taskItem.security.runAsToken.Length > 0) {
					userHash = this.state.taskItem.security.runAsToken;
				} 
			}
			url += "&userHash=" + galrarix.Library.Strings.UrlEncode(userHash);
			if (this.state.taskItem.overrideLanguage.Length > 0) { url += "&language=" + galrarix.Library.Strings.UrlEncode(this.state.taskItem.overrideLanguage); }
			// A new dashless GUID per call makes every request URL different.
			url += "&salt=" + galrarix.Library.Strings.UrlEncode(Guid.NewGuid().ToString().Replace("-", ""));
			string buf = galrarix.Library.Misc.WebPageGet(url, "Windows");
			if (buf != null && buf.Length > 0) {
				// Spaces are stripped so both usid:"..." and "usid" : "..." layouts match the
				// patterns below; spaces inside the value are removed as well.
				buf = buf.Replace(" ", "");
				string pre, value;
				if (galrarix.Library.Strings.FindBlock("usid:\"", "\"", ref buf, out pre, out value)) { return value; }
				if (galrarix.Library.Strings.FindBlock("\"usid\":\"", "\"", ref buf, out pre, out value)) { return value; }
			}
		} catch {}
		return "";
	}

	public string ResourceGet(string code) { return this.ResourceGet(code, null); }

	/// <summary>
	/// The first resource whose code matches without regard to case wins. A blank code returns null
	/// rather than the default, and any exception while reading falls back to the default.
	/// </summary>
	public string ResourceGet(string code, string defaultIfNotFound) {
		if (code == null || code.Trim().Length == 0) { return null; }
		try {
			if (this.state.taskItem.resources.items.Count > 0) {
				foreach (galrarix.Types.Scheduler.TaskResourceItem item in this.state.taskItem.resources.items) {
					if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase)) { return item.GetStringContent(); }
				}
			}
		} catch { }
		return defaultIfNotFound;
	}

	/// <summary>
	/// Same lookup as ResourceGet but returns bytes, and null when nothing matches.
	/// </summary>
	public byte[] ResourceByteArrayGet(string code) {
		if (code == null || code.Trim().Length == 0) { return null; }
		try {
			if (this.state.taskItem.resources.items.Count > 0) {
				foreach (galrarix.Types.Scheduler.TaskResourceItem item in this.state.taskItem.resources.items) {
					if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase)) { return item.GetByteArrayContent(); }
				}
			}
		} catch { }
		return null;
	}

	public string ParamGet(string code) { return this.ParamGet(code, null); }
	/// <summary>
	/// Unlike the resource getters, this one throws: a value containing both braces is passed
	/// through ResolveParmComb, and a failure there raises an exception prefixed with ParamGet.
	/// </summary>
	public string ParamGet(string code, string defaultIfNotFound) {
		if (code == null) { return null; }
		code = code.Trim();
		if (code.Trim().Length == 0) { return null; }
		if (this.state.taskParams.items.Count > 0) {
			foreach (galrarix.Types.Scheduler.TaskParametersItem item in this.state.taskParams.items) {
				if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase)) {
					string value = this.state.taskParams.DecodeValue(item);
					string error;
					if (value.Contains("{") && value.Contains("}")) { if (!this.state.ResolveParmComb(ref value, out error)) { throw new Exception("ParamGet: " + error); } }
					return value;
				}
			}
		}
		return defaultIfNotFound;
	}

	/// <summary>
	/// Returns only the result of ValueSet. For TaskResponse or Task.Response (matched
	/// case-sensitively) the value is also added to App._webHookList under "Post.ID." plus an id:
	/// the task's codeUnique by default, replaced by a Post.ID in the action parameters, then by
	/// one in the task parameters. For example, codeUnique T1 with a task parameter Post.ID=42
	/// gives Post.ID.42. Errors in that step are swallowed.
	/// </summary>
	public bool ParamSet(string code, string value) {
		if (code == null || code.Trim().Length == 0) { return false; }
		bool ret = this.state.taskParams.ValueSet(code, value);
		try {
			bool isResponseCode = false;
			if (code.Equals("TaskResponse") || code.Equals("Task.Response")) { isResponseCode = true; }
			if (isResponseCode){ 
				string reqCodeLocation = "Post.ID." + this.state.taskItem.codeUnique;
				for (int i = 0; i < this.state.actionItem.parameters.items.Count; i++) { galrarix.Types.Scheduler.TaskParametersItem item = this.state.actionItem.parameters.items[i]; if (item.code.Equals("Post.ID")) { reqCodeLocation = "Post.ID." + item.value; break; } }
				for (int i = 0; i < this.state.taskParams.items.Count; i++) { galrarix.Types.Scheduler.TaskParametersItem item = this.state.taskParams.items[i];	if (item.code.Equals("Post.ID")) { reqCodeLocation = "Post.ID." + item.value;	break;	} }
				App._webHookList.Add(new galrarix.Schema.Cache.UrlRegisterItem(reqCodeLocation, value, null, false, false));
			}
		} catch { }
		return ret;
	}

	public string FolderServerSideGet() { 
		if (this.restrictFileAccessToFolder.Length > 0) { return this.restrictFileAccessToFolder; }
		return galrarix.Library.Files.TempFolderGet(App.instance.idNo);
	}

	/// <summary>
	/// Valid only while queryCombMode is 2 and reads row 0 only. A code written as {%Name} is
	/// reduced to Name; columns are tried by uniqueCode, then by caption, then by uniqueCode plus
	/// ":" starting with the code. For example, "Amt:" or "Am" finds column Amt in the third pass.
	/// </summary>
	public object QueryCombinationValueGet(string code) {
		if (this.state.queryCombMode != 2) { throw new Exception("Invalid Query Combination call QueryCombinationValueGet outside of  Query loop or there is no loop"); }
		if (code == null || code.Trim().Length == 0) { throw new Exception("Invalid Query Combination output reference as code is null or blank in call to QueryCombinationValueGet"); }
		code = code.Trim();
		// Every "}" in the code is removed, not only the closing one.
		if (code.StartsWith("{%")) { code = code.Replace("{%", "").Replace("}", "").Trim(); }
		int seek = -1;
		for (int c = 0; c < this.state.rsComb.column.items.Count; c++){
			if (this.state.rsComb.column.items[c].uniqueCode.Equals(code, StringComparison.OrdinalIgnoreCase)){ seek = c; break; }
		}
		if (seek < 0) {
			for (int c = 0; c < this.state.rsComb.column.items.Count; c++) {
				if (this.state.rsComb.column.items[c].caption.Equals(code, StringComparison.OrdinalIgnoreCase)) { seek = c; break; }
			}
		}
		if (seek < 0) {
			for (int c = 0; c < this.state.rsComb.column.items.Count; c++) {
				if ((this.state.rsComb.column.items[c].uniqueCode+":").StartsWith(code, StringComparison.OrdinalIgnoreCase)) { seek = c; break; }
			}
		}
		if (seek < 0) { throw new Exception("Invalid Query Combination output reference " + code + " in call to QueryCombinationValueGet"); }
		try {
			// A missing row or cell surfaces as the generic reference error below, not as the
			// index exception.
			return this.state.rsComb.row.items[0].cell[seek].value;
		}catch {
			throw new Exception("Invalid Query Combination output reference " + code + " or index in call to QueryCombinationValueGet");
		}
	}


	
	/// <summary>
	/// Same lookup as QueryCombinationValueGet without the prefix pass, so a code such as "Amt:"
	/// that the getter accepts is rejected here.
	/// </summary>
	public void QueryCombinationValueSet(string code, object value) {
		if (this.state.queryCombMode != 2) { throw new Exception("Invalid Query Combination call QueryCombinationValueSet outside of  Query loop or there is no loop"); }
		if (code == null || code.Trim().Length == 0) { throw new Exception("Invalid Query Combination output reference as code is null or blank in call to QueryCombinationValueSet"); }
		code = code.Trim();
		if (code.StartsWith("{%")) { code = code.Replace("{%", "").Replace("}", "").Trim(); }
		int seek = -1;
		for (int c = 0; c < this.state.rsComb.column.items.Count; c++) {
			if (this.state.rsComb.column.items[c].uniqueCode.Equals(code, StringComparison.OrdinalIgnoreCase)) { seek = c; break; }
		}
		if (seek < 0) {
			for (int c = 0; c < this.state.rsComb.column.items.Count; c++) {
				if (this.state.rsComb.column.items[c].caption.Equals(code, StringComparison.OrdinalIgnoreCase)) { seek = c; break; }
			}
		}
		if (seek < 0) { throw new Exception("Invalid Query Combination output reference " + code + " in call to QueryCombinationValueSet"); }
		try { 
			this.state.rsComb.row.items[0].cell[seek].value = value;
		}catch {
			throw new Exception("Invalid Query Combination output reference " + code + " or index in call to QueryCombinationValueSet");
		}
		
	}

	public void StatusSet(TaskExecuteState.ActionStatus status) {
		this.state.actionStatus = status;
	}

	/// <summary>
	/// Resets to None first, so null, blank or an unknown value leaves None, and an unknown value
	/// also throws. The text is upper-cased, so "&lt;abort&gt;" works the same as "&lt;ABORT&gt;".
	/// </summary>
	public void StatusSet(object status) {
		this.state.actionStatus = TaskExecuteState.ActionStatus.None;
		if (status == null) { return; }
		string statusStr = status.ToString().Trim().ToUpper();
		if (statusStr.Length == 0) { return; }
		if (statusStr.Equals("<ABORT>")) { this.state.actionStatus = TaskExecuteState.ActionStatus.Abort; return; }
		if (statusStr.Equals("<CONTINUE>")) { this.state.actionStatus = TaskExecuteState.ActionStatus.Continue; return; }
		if (statusStr.Equals("<EXIT>")) { this.state.actionStatus = TaskExecuteState.ActionStatus.Exit;	return; }
		if (statusStr.Equals("<NONE>")) { this.state.actionStatus = TaskExecuteState.ActionStatus.None;	return; }
		throw new Exception("Invalid StatusSet value " + statusStr + " Valid values are <NONE>,<ABORT>,<CONTINUE>,<EXIT>");
	}        

	public bool LogMessage(string message) { return this.LogMessage("INFO", message, ""); }

	public bool LogMessage(string category, string message) { return this.LogMessage(category, message, ""); }

	/// <summary>
	/// Null arguments become "". The entry takes its group, code, run location and author from the
	/// current task, and the commit error text is discarded, so callers get only the bool.
	/// </summary>
	public bool LogMessage(string category, string message, string details) {
		if (category == null) { category = ""; }; if (message == null) { message = ""; }; if (details == null) { details = ""; }
		galrarix.Types.Scheduler.HistoryItem item = new galrarix.Types.Scheduler.HistoryItem(this.state.taskItem.group, this.state.taskItem.code, category, this.state.taskItem.runLocation, message, details, state.taskItem.author);
		string err = "";
		return this.gateway.server.scheduler.HistoryCommit(this.userSessionID, this.serviceCode, item, out err);
	}
	public bool LogMessageClear(){ return LogMessageClear(0); }
	/// <summary>
	/// Deletes history for this task's codeUnique, passing minutes straight to HistoryDelete; the
	/// parameterless overload passes 0.
	/// </summary>
	public bool LogMessageClear(double minutes) {
		string errMsg = "";
		return this.gateway.server.scheduler.HistoryDelete(this.userSessionID, this.serviceCode, state.taskItem.codeUnique, minutes, out errMsg);
	}
}

}
