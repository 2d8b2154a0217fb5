using System;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.ServiceProcess;
using System.ServiceModel;
using Renci.SshNet;
using System.Management;
using galrarix.Types;
using galrarix.Library;
using galrarix.Eval;
using galrarix.Gateway;
using galrarix.Query;

namespace galrarix.Scheduler {
  /// <summary>
  /// The class is a single instance of a Task execution status.
  /// </summary>
  /// <remarks></remarks>
  public class TaskExecuteState {
    /// <summary>
    /// The status state of an action item execution.
    /// </summary>
    /// <remarks></remarks>
    public enum ActionStatus {
      /// <summary></summary>
      None = 0,
      /// <summary></summary>
      Continue = 1,
      /// <summary></summary>
      Abort = 2,
      /// <summary></summary>
      Exit = 3
    }

    [XmlIgnore] private TaskExecute _parent = null;

    /// <summary>
    /// The gateway object containing the instance name and database credentials.
    /// </summary>
    /// <remarks></remarks>
    [XmlIgnore] public Main _gateway = null;

    /// <summary>
    /// The session guid created by the SRE.
    /// </summary>
    /// <remarks></remarks>
    public Guid userSessionID = Guid.Empty;

    /// <summary>
    /// A collection of the task characteristics and action stream.
    /// </summary>
    /// <remarks></remarks>
    public galrarix.Types.Scheduler.TaskItem taskItem = null;

    /// <summary>
    /// A single row recordset result from a Query Combination action.
    /// </summary>
    /// <remarks></remarks>
    public galrarix.Query.Data.Results rsComb = null;

    /// <summary>
    /// The current action item being executed.
    /// </summary>
    /// <remarks></remarks>
    public galrarix.Types.Scheduler.TaskActionItem actionItem = null;

    /// <summary>
    /// Indicates if an action item has a Query Action associated.
    /// </summary>
    /// <remarks></remarks>
    public bool queryCombPresent = false;

    /// <summary>
    /// Current verifying code for variable replacements...
    /// 0 - Default indeterminate mode.
    /// 1 - Is only to be found as a "Caption" or "Code" value.
    /// 2 - Is only to be found as a "Code-Code" or "Code:Code" value.
    /// </summary>
    /// <remarks></remarks>
    public int queryCombMode = 0;

    /// <summary>
    /// The character index of where the Query Combination value should be written.
    /// </summary>
    /// <remarks></remarks>
    public int queryCombStartIndex = -1;

    /// <summary>
    /// The end character index of where the Query Combination value should be written.
    /// </summary>
    /// <remarks></remarks>
    public int queryCombEndIndex = -1;

    /// <summary>
    /// The current used Task Parameters.
    /// </summary>
    /// <remarks></remarks>
    public galrarix.Types.Scheduler.TaskParameters taskParams = new galrarix.Types.Scheduler.TaskParameters();

    /// <summary>
    /// The error message returned by a failed action.
    /// </summary>
    /// <remarks></remarks>
    public string errorMessage = "";

    /// <summary>
    /// Indicates if the Task was executed manually by a user.
    /// </summary>
    /// <remarks></remarks>
    public bool manualExecute = false;

    /// <summary>
    /// The current recursive depth of an error handling Task.
    /// </summary>
    /// <remarks></remarks>
    public int recursiveDepth = 0;

    /// <summary>
    /// The Task Code of the Task that got this Task started, if an error handling Task.
    /// </summary>
    /// <remarks></remarks>
    public string taskCodeRecursiveCallProtection = "";

    /// <summary>
    /// Absolute date and time of when the Task execution request was sent.
    /// </summary>
    /// <remarks></remarks>
    public DateTime startTime = DateTime.Now;

    /// <summary>
    /// Absolute UTC date and time of when the Task execution request was sent.
    /// </summary>
    /// <remarks></remarks>
    public DateTime startTimeExecuteUTC = DateTime.UtcNow;

    /// <summary>
    /// The execution status of the current action item.
    /// </summary>
    /// <remarks></remarks>
    public ActionStatus actionStatus = ActionStatus.None;

    /// <summary>
    /// The action item error message.
    /// </summary>
    /// <remarks></remarks>
    public string onErrorMessage = "";

    /// <summary>
    /// The action item error task code where the Task originating the error resides.
    /// </summary>
    /// <remarks></remarks>
    public string onErrorTaskCode = "";

    /// <summary>
    /// A unique identifier to distinguish executions that could take place on the same second.
    /// </summary>
    /// <remarks></remarks>
    public Guid startGuid = Guid.NewGuid();

    /// <summary>
    /// Count number of times the current Task has executed a GoTo jump.
    /// </summary>
    /// <remarks></remarks>
    public int gotoActionLoopCount = 0;

    /// <summary>
    /// Set by an action item to indicate to stop execution of the Task.
    /// </summary>
    /// <remarks></remarks>
    public bool abort = false;

    /// <summary>
    /// Often used to indicate to return the Console.Log to the caller.
    /// </summary>
    /// <remarks></remarks>
    public object logConsoleTextBox = null;

    /// <summary>
    /// A text version of the console log.
    /// </summary>
    /// <remarks></remarks>
    public string logConsole = "";

    /// <summary>
    /// The rest protocol + host name of the server running this Task.
    /// </summary>
    /// <remarks></remarks>
    public string serviceRootURL = "";

    /// <summary>
    /// Executes whenever a new instance of the class is created.
    /// </summary>
    /// <remarks></remarks>
    public TaskExecuteState() {
      return;
    }

    /// <summary>
    /// Executes whenever a new instance of the class is created.
    /// </summary>
    /// <param name="parent">The current instance of the object calling this method.</param>
    /// <param name="userSessionID">The session guid created by the SRE.</param>
    /// <param name="taskItem">A collection of the task characteristics and action stream.</param>
    /// <param name="serviceRootURL">The rest protocol + host name of the server running this Task.</param>
    /// <remarks></remarks>
    public TaskExecuteState(TaskExecute parent, Guid userSessionID, galrarix.Types.Scheduler.TaskItem taskItem, string serviceRootURL) {
      this.userSessionID = userSessionID;
      this.taskItem = taskItem;
      this.serviceRootURL = serviceRootURL;
      _parent = parent;
      return;
    }

    /// <summary>
    /// Returns a deep copy of a TaskExecuteState object.
    /// </summary>
    /// <returns>The cloned copy of the TaskExecuteState object.</returns>
    /// <remarks></remarks>
    public TaskExecuteState Clone() {
      // Deep copy by XML round trip: members marked XmlIgnore do not survive it, so the gateway
      // and parent references are copied back by hand onto the new instance.
      string buffer = SerializeStringWrite();
      TaskExecuteState q = SerializeStringRead(buffer);
      // Without these two assignments the clone would have a null gateway and parent, and any
      // later tag resolution on it that reads settings, user details or folders would fail.
      q._gateway = _gateway;
      q._parent = _parent;
      return q;
    }

    /// <summary>
    /// Allows to deterime if the current tasks should honor the potential nested execution of error handling tasks.
    /// </summary>
    /// <returns>Returns true if the task execution specifies error handling options.</returns>
    public bool HasErrorHandling() {
      // Ignoring errors or naming an onError task always counts as error handling, whatever the
      // retry counters say.
      if (actionItem.ignoreErrors || actionItem.onError.Length > 0) {
        return true;
      }
      // Retries count only while attempts remain. The task's retryMax is the ceiling when it is
      // set, otherwise one retry is allowed. For example, with retryMax 3, retyCount 3 means no
      // more handling.
      if (actionItem.retry > 0) {
        if (taskItem.retryMax > 0) {
          if (actionItem.retyCount >= taskItem.retryMax) {
            return false;
          }
        } else {
          if (actionItem.retyCount >= 1) {
            return false;
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Converst an object of type TaskExecuteState to a string.
    /// This string can be written to a file or be stored in a database table.
    /// </summary>
    /// <returns></returns>
    public string SerializeStringWrite() {
      return Serialize.XmlStringWrite(this);
    }

    /// <summary>
    /// Converts a serialized string into an object of type TaskExecuteState.
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public TaskExecuteState SerializeStringRead(string buffer) {
      // An empty buffer gives null rather than a new instance, so callers must check the result.
      if (buffer.Length == 0) {
        return null;
      }
      return (TaskExecuteState)Serialize.XmlStringRead(buffer, GetType());
    }

    /// <summary>
    /// Returns the value from a tagged item from ResolveParameComb values..
    /// </summary>
    /// <param name="value">The tagged value to be replaced.</param>
    /// <param name="quoteProtectSingle">True if the value should be quote protected single.</param>
    /// <param name="quoteProtectDouble">True  if the value should be quote protected double.</param>
    /// <param name="useBase64">True if the value should be encrypted as Base64.</param>
    /// <param name="secTag">Security Encoding Tag.</param>
    /// <param name="result">Value to be enbedded into the tag location.</param>
    /// <returns></returns>
    public string ResolveParamCombReplace(string value, bool quoteProtectSingle, bool quoteProtectDouble, bool useBase64, string secTag, string result) {
      // With no tag to look for there is nothing to replace, and the text comes back unchanged.
      if (secTag.Length == 0) {
        return value;
      }

      // eliminate tag embedding a tag...
      if (result.Equals(secTag)) {
        return value;
      }

      // New feature, force Base64 encoding for a number of input methods other than query action...
      if (useBase64) {
        // Base64 is applied only to non-empty values that hold line breaks, tabs or one of = < : \
        // /. The whole tag is then replaced with the "_Base64:" marker and no quoting is done. For
        // example, "a=b" becomes "_Base64:" followed by its encoding, while "ab" falls through to
        // normal replacement.
        if (result.Length > 0) {
          if (result.Contains("\n") || result.Contains("\r") || result.Contains("\t") || result.Contains("=") || result.Contains("<") || result.Contains(":") || result.Contains("\\") || result.Contains("/")) {
            return value.Replace(secTag, "_Base64:" + Data.EncryptBase64(result));
          }
        }
      }

      #region Whenever the system task is executed, make sure the task parameters have a "" at the end, not an empty space.
      // This writeback tag has its value trimmed and a null turned into an empty string before
      // quoting, so a trailing space never ends up inside the quotes.
      if (secTag.Equals("{_Task.Param.Writeback.FormSubmissionAction}")) {
        if (result == null) {
          result = "";
        }
        result = result.Trim();
      }
      #endregion

      // A tag already wrapped in single quotes in the text is quote-protected even when no quoting
      // was asked for. The "<null>" marker turns the quoted tag into a bare null, so it can act as
      // a SQL-style null literal.
      if (value.Contains("'" + secTag + "'")) {
        if (result.Equals("<null>")) {
          value = value.Replace("'" + secTag + "'", "null");
        } else {
          value = value.Replace("'" + secTag + "'", Data.QuoteProtect(result, "'"));
        }
      }

      // Double-quoted occurrences get the same treatment, but with no "<null>" special case.
      if (value.Contains(@"""" + secTag + @"""")) {
        value = value.Replace(@"""" + secTag + @"""", Data.QuoteProtect(result, @""""));
      }

      // In these two branches the tag was written with quotes inside the braces. Every remaining
      // bare occurrence is replaced with a quoted value, and the method returns early once none
      // are left.
      if (quoteProtectSingle) {
        if (result.Equals("<null>")) {
          value = value.Replace(secTag, "null");
        } else {
          value = value.Replace(secTag, Data.QuoteProtect(result, "'"));
        }
        // In case we replaced a "{_QE[1]}" type tag on a query text command
        if (!value.Contains(secTag)) {
          return value;
        }
      }

      if (quoteProtectDouble) {
        value = value.Replace(secTag, Data.QuoteProtect(result, @""""));
        // In case we replaced a "{_QE[1]}" type tag on a query text command
        if (!value.Contains(secTag)) {
          return value;
        }
      }
      // Occurrences not handled above get the raw value, with no quoting.
      return value.Replace(secTag, result);
    }

    /// <summary>
    /// Performs a dynamic macro replacement of {_Task...}, {*Value} and {%ColCode} tags.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public bool ResolveParmComb(ref string value, out string errorMessage) {
      // These overloads only set defaults and pass through. The full overload below does the work.
      // The Base64 variant turns on Base64 encoding for values that contain special characters.
      return ResolveParmComb(ref value, false, out errorMessage);
    }

    public bool ResolveParmComb(ref string value, bool isHTML, out string errorMessage) {
      return ResolveParmComb(ref value, isHTML, false, false, out errorMessage);
    }

    public bool ResolveParmComb(ref string value, bool isHTML, bool isExpression, out string errorMessage) {
      return ResolveParmComb(ref value, isHTML, isExpression, false, out errorMessage);
    }

    public bool ResolveParmComb(ref string value, bool isHTML, bool isExpression, bool isJavaScript, out string errorMessage) {
      return ResolveParmComb(ref value, isHTML, isExpression, isJavaScript, false, out errorMessage);
    }

    public bool ResolveParmCombBase64(ref string value, out string errorMessage) {
      return ResolveParmComb(ref value, false, false, false, true, out errorMessage);
    }

    /// <summary>
    /// Performs a dynamic macro replacement of {_Task...}, {*Value} and {%ColCode} tags.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="isHTML">True if the value should be encoded as HTML</param>
    /// <param name="isExpression">True if the value should be encoded to embed in a Javascript expression "++ Q+= IIF({_})"</param>
    /// <param name="isJavaScript">True if the value should be encoded to embed in a Javascript expression "++ Q+= IIF({_})"</param>
    /// <param name="useBase64">True if values with special characters should be encoded as Base64.</param>
    /// <param name="errorMessage"></param>
    /// <returns>Returns true if replacement was successful, false otherwise.</returns>
    /// <remarks>Not all replacements will use all parameters.  Some parameters are mutually exclusive.</remarks>
    public bool ResolveParmComb(ref string value, bool isHTML, bool isExpression, bool isJavaScript, bool useBase64, out string errorMessage) {
      // Fill errorMessage first, so every return path, including the early ones, hands back an
      // empty message unless a failure sets it.
      var thiss = this;
      errorMessage = "";

      if (value == null || value.Length == 0) {
        return true;
      }

      // Top performant needs...
      if ((value.Contains("{") && value.Contains("}")) == false && value.Contains("_Expression") == false && value.Contains("<SystemProperty=") == false) {
        return true;
      }

      // With no query combination result set, the "{%" query column tags are skipped, but date,
      // task and parameter tags are still resolved.

      string prefix, secureTag;
      bool quoteProtectSingle = false;
      bool quoteProtectDouble = false;

      #region Block for "<SystemProperty=" 
      // System property blocks are resolved first. The 200-pass limit caps the work when a
      // returned value brings back another "<SystemProperty=" block.
      if (value.Contains("<SystemProperty=")) {
        for (int i = 0; i < 200; i++) {
          if (Strings.FindBlock("<SystemProperty=", ">", ref value, out prefix, out secureTag)) {
            // The "!!!!>" default acts as a not-found sentinel. It cannot be the name of a real
            // property, because a name ends at the first ">".
            object o = _gateway.server.settings.GlobalValueFind(thiss.userSessionID, _parent._serviceCode, secureTag.Trim(), "!!!!>");
            if (o.Equals("!!!!>")) {
              errorMessage = "System Property code " + secureTag + " not found in " + prefix;
              return false;
            }
            // Every copy of this block in the text is replaced at once, not only the one found.
            value = value.Replace(prefix, Strings.FormatObject(o));
          } else {
            break;
          }
        }
      }
      #endregion

      // In the future perhaps all prefixes could use {% }, but there are legacy issues...
      // I kind of search with a wide net with the "{%"  and "{_" strings
      // Query combinations...      
      for (int i = 1; i < 300 && thiss.rsComb != null; i++) {
        // Query column tags "{%Code}" are resolved before the "{_" tags. Each pass replaces one
        // tag, and the limit of 299 passes guards against values that reintroduce tags.
        if (Strings.FindBlock("{%", "}", ref value, out prefix, out secureTag)) {
          int colIndex = -1;
          secureTag = secureTag.Trim();
          quoteProtectSingle = false;
          quoteProtectDouble = false;
          // Quotes inside the braces, as in {%'Code'}, ask for a quoted value. All quote
          // characters are removed from the code itself.
          if (secureTag.StartsWith("'") && secureTag.EndsWith("'")) {
            secureTag = secureTag.Replace("'", "");
            quoteProtectSingle = true;
          } else if (secureTag.StartsWith(@"""") && secureTag.EndsWith(@"""")) {
            secureTag = secureTag.Replace(@"""", "");
            quoteProtectDouble = true;
          }

          // Try unique code first, verifying that the reference is found, if not try the caption...
          for (int c = 0; c < thiss.rsComb.column.items.Count; c++) {
            if (thiss.rsComb.column.items[c].uniqueCode.Equals(secureTag, StringComparison.OrdinalIgnoreCase)) {
              colIndex = c;
              break;
            }
          }

          // For the "Caption" vs. "Code" reference, a developer can access either value.
          // For the "Code-Code" or "Code:Code" vs. "Code" reference, a developer can access either value.
          if (colIndex < 0) {
            for (int c = 0; c < thiss.rsComb.column.items.Count; c++) {
              if (thiss.rsComb.column.items[c].caption.Equals(secureTag, StringComparison.OrdinalIgnoreCase)) {
                colIndex = c;
                break;
              }
            }
          }
          if (colIndex < 0) {
            for (int c = 0; c < thiss.rsComb.column.items.Count; c++) {
              if (thiss.rsComb.column.items[c].uniqueCode.StartsWith(secureTag + ":", StringComparison.OrdinalIgnoreCase)) {
                colIndex = c;
                break;
              }
            }
          }
          // An unknown column fails the whole resolve, and the text may already be partly
          // replaced.
          if (colIndex < 0) {
            errorMessage = "Invalid Query Combination output reference " + prefix;
            return false;
          }

          try {
            // Only the first row is read. If the row or cell is missing, the catch removes the tag
            // instead of failing.
            string result = Strings.FormatObject(thiss.rsComb.row.items[0].cell[colIndex].value);
            // Expression and JavaScript modes always use double-quote protection. A tag that
            // already sits inside double quotes loses those quotes first, so the value is not
            // quoted twice.
            if (isExpression | isJavaScript) {
              string buff = Data.QuoteProtect(result, @"""");
              value = value.Replace(@"""" + prefix + @"""", buff);
              value = value.Replace(prefix, buff);
            } else if (isHTML) {
              result = Strings.HtmlEncode(result);
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, result);
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, result);
            }
          } catch {
            value = value.Replace(prefix, "");
          }
        } else {
          break;
        }
      }

      // Special URL Techniques...
      if (value.Contains("URL") || value.Contains("Url")) {
        string buff = _parent._GetBaseURL();
        value = value.Replace("{_baseURL}", buff);
        value = value.Replace("{*Url.Root}", buff);
        value = value.Replace("{_System.Rest.URL}", buff);
        value = value.Replace("{_rootURL}", buff);
      }

      // The session id is fetched only when the tag is actually present. The first two
      // replacements turn "&{tag}" into a usid parameter and do not double an existing "usid=".
      if (value.Contains(@"{_System.Rest.") && value.Contains("{_System.Rest.Usid}")) {
        string cookieNamespace = "";
        string restUsid = _parent.RestUserSessionIdGet(thiss, ref cookieNamespace);
        value = value.Replace(@"usid={_System.Rest.Usid}", @"usid=" + restUsid);
        value = value.Replace(@"&{_System.Rest.Usid}", @"&usid=" + restUsid);
        value = value.Replace(@"{_System.Rest.Usid}", restUsid);
      }

      // Page number tags become "[@!!_" placeholders so the "{_" loop below does not reject them.
      // At the end of the method they are turned back into "{_" form.
      if (value.Contains("{_Page")) {
        value = value.Replace("{_PageNo}", "[@!!_PageNo]");
        value = value.Replace("{_PageTotal}", "[@!!_PageTotal]");
      }

      // Task parameters and external values...
      for (int i = 1; i < 500; i++) {
        // Task, date, user and parameter tags. Each pass finds one "{_...}" block and replaces it.
        // The limit of 499 passes guards against values that bring back tags.
        if (Strings.FindBlock("{_", "}", ref value, out prefix, out secureTag)) {
          secureTag = secureTag.Trim();
          quoteProtectSingle = false;
          quoteProtectDouble = false;
          if (secureTag.StartsWith("'") && secureTag.EndsWith("'")) {
            secureTag = secureTag.Replace("'", "");
            quoteProtectSingle = true;
          } else if (secureTag.StartsWith(@"""") && secureTag.EndsWith(@"""")) {
            secureTag = secureTag.Replace(@"""", "");
            quoteProtectDouble = true;
          }

          // Tag names below are matched ignoring case. The first matching branch wins, so
          // "Task.Code.Unique" must stay ahead of "Task.Code".
          if (secureTag.Equals("Task.Folder", StringComparison.OrdinalIgnoreCase)) {
            /// Allows a Task to use a virtual directory path to be saved to a unique Task directory..
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.folderDefault);
          } else if (secureTag.Equals("Folder.Server", StringComparison.OrdinalIgnoreCase)) {
            /// Returns the folder server side processing is restricted to, or else the application temp folder..
            if (_parent._restrictServerSideToFolder.Length > 0) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, _parent._restrictServerSideToFolder);
            } else {
              // With no restricted folder, the application temp folder is used.
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Files.TempFolderGet(App.instance.idNo, true, ""));
            }
          } else if (secureTag.Equals("Folder.Temp", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, _parent.TempFolderGet(true));
          } else if (secureTag.Equals("File.Temp", StringComparison.OrdinalIgnoreCase)) {
            // Each occurrence found gets a fresh file name, but all copies of the same tag in one
            // pass share it.
            string tempFile = _parent.TempFolderGet(true) + Files.TempFileNameGet(".dat");
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, tempFile);
          } else if (secureTag.Equals("Date", StringComparison.OrdinalIgnoreCase)) {
            // Date and Time tags come from startTime, so they stay fixed for the whole execution.
            // The Date.Now tags read the clock at the moment of resolving.
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("yyyy-MM-dd"));
          } else if (secureTag.Equals("Date.Time", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("yyyy-MM-dd HH:mm"));
          } else if (secureTag.Equals("Date.Time.JSON", StringComparison.OrdinalIgnoreCase)) {
            // The JSON forms append a literal Z to local time. Only the .UTC variants are actually
            // converted to UTC first.
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("yyyy-MM-ddTHH:mm:ssZ"));
          } else if (secureTag.Equals("Date.Time.UTC", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm"));
          } else if (secureTag.Equals("Date.Time.JSON.UTC", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
          } else if (secureTag.Equals("Date.Time.Sec", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("yyyy-MM-dd HH:mm:ss"));
          } else if (secureTag.Equals("Date.Time.Sec.Stamp", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("yyyyMMddHHmmss"));
          } else if (secureTag.Equals("Date.Time.Sec.UTC", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
          } else if (secureTag.Equals("Date.Time.Sec.UTC.Stamp", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToUniversalTime().ToString("yyyyMMddHHmmss"));
          } else if (secureTag.Equals("Date.Now.Time", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
          } else if (secureTag.Equals("Date.Now.UTC", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm"));
          } else if (secureTag.Equals("Date.Now.Sec", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
          } else if (secureTag.Equals("Date.Now.JSON", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssZ"));
          } else if (secureTag.Equals("Date.Now.Sec.UTC", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
          } else if (secureTag.Equals("Date.Now.JSON.UTC", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, DateTime.Now.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"));
          } else if (secureTag.Equals("Year", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("yyyy"));
          } else if (secureTag.Equals("Month", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("MM"));
          } else if (secureTag.Equals("Month.Name", StringComparison.OrdinalIgnoreCase)) {
            // "MMM" gives the culture's abbreviated month name.
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("MMM"));
          } else if (secureTag.Equals("Day", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("dd"));
          } else if (secureTag.Equals("WeekDay", StringComparison.OrdinalIgnoreCase) || secureTag.Equals("Week.Day", StringComparison.OrdinalIgnoreCase)) {
            // Days are numbered from 1 for Sunday to 7 for Saturday. For example, a Wednesday
            // start gives "4".
            int weekDay = 0;
            switch (thiss.startTime.DayOfWeek) {
              case DayOfWeek.Sunday: weekDay = 1; break;
              case DayOfWeek.Monday: weekDay = 2; break;
              case DayOfWeek.Tuesday: weekDay = 3; break;
              case DayOfWeek.Wednesday: weekDay = 4; break;
              case DayOfWeek.Thursday: weekDay = 5; break;
              case DayOfWeek.Friday: weekDay = 6; break;
              case DayOfWeek.Saturday: weekDay = 7; break;
            }
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, weekDay.ToString());
          } else if (secureTag.Equals("Time", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("HH:mm"));
          } else if (secureTag.Equals("Time.Sec", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("HH:mm:ss"));
          } else if (secureTag.Equals("Hour", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("HH"));
          } else if (secureTag.Equals("Minute", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startTime.ToString("mm"));
          } else if (secureTag.Equals("Guid.Session", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.startGuid.ToString());
          } else if (secureTag.Equals("Guid.New", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Guid.NewGuid().ToString());
          } else if (secureTag.Equals("Task.Description", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.description);
          } else if (secureTag.Equals("Task.Author", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.author);
          } else if (secureTag.Equals("Task.Code.Unique", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.codeUnique);
          } else if (secureTag.Equals("Task.Code", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.code);
          } else if (secureTag.Equals("Task.ID", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.ID.ToString());
          } else if (secureTag.Equals("Task.Group", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.group);
          } else if (secureTag.Equals("Task.Comments", StringComparison.OrdinalIgnoreCase)) {
            if (isHTML) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(thiss.taskItem.comments));
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.comments);
            }
          } else if (secureTag.Equals("Task.ManualExecute", StringComparison.OrdinalIgnoreCase)) {
            if (isHTML) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(thiss.manualExecute.ToString()));
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.manualExecute.ToString());
            }
          } else if (secureTag.Equals("Task.Other", StringComparison.OrdinalIgnoreCase)) {
            if (isHTML) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(thiss.taskItem.other));
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.taskItem.other);
            }
          } else if (secureTag.Equals("Task.Action.Code", StringComparison.OrdinalIgnoreCase)) {
            if (thiss.actionItem != null) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.actionItem.code);
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
            }
          } else if (secureTag.Equals("Task.Action.Description", StringComparison.OrdinalIgnoreCase)) {
            if (thiss.actionItem != null) {
              if (isHTML) {
                value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(thiss.actionItem.description));
              } else {
                value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.actionItem.description);
              }
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
            }
          } else if (secureTag.Equals("Task.Action.Target.Code", StringComparison.OrdinalIgnoreCase)) {
            if (thiss.actionItem != null) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.actionItem.targetCode);
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
            }
          } else if (secureTag.Equals("Task.Action.ID", StringComparison.OrdinalIgnoreCase)) {
            if (thiss.actionItem != null) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.actionItem.ID.ToString());
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
            }
          } else if (secureTag.Equals("Task.ActiTask.On.Error.Message", StringComparison.OrdinalIgnoreCase)) {
            if (thiss.actionItem != null) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.errorMessage);
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
            }
          } else if (secureTag.Equals("Task.Action.Task.On.Error.Message", StringComparison.OrdinalIgnoreCase)) {      // Keep for backwards compatibility
            if (thiss.actionItem != null) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.errorMessage);
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
            }
          } else if (secureTag.Equals("Task.On.Error.Message", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.onErrorMessage);
          } else if (secureTag.Equals("Task.On.Error.Task.Code.Unique", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, thiss.onErrorTaskCode);
          } else if (secureTag.Equals("User.Code", StringComparison.OrdinalIgnoreCase)) {
            // The run-as user is used when there is no gateway, or when the gateway answers "??".
            string buff = _parent._runAsUser;
            if (_gateway != null) {
              buff = _gateway.server.user.GetCurrentUserCode(thiss.userSessionID);
              if (buff.Equals("??")) {
                buff = _parent._runAsUser;
              }
            }
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, buff);
          } else if (secureTag.Equals("User.Description", StringComparison.OrdinalIgnoreCase)) {
            if (isHTML) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(_gateway.server.user.GetCurrentUserDescription(thiss.userSessionID)));
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, _gateway.server.user.GetCurrentUserDescription(thiss.userSessionID));
            }
          } else if (secureTag.Equals("User.Email", StringComparison.OrdinalIgnoreCase)) {
            if (isHTML) {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(_gateway.server.user.GetCurrentUserEmail(thiss.userSessionID)));
            } else {
              value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, _gateway.server.user.GetCurrentUserEmail(thiss.userSessionID));
            }
          } else if (secureTag.Equals("User.Language", StringComparison.OrdinalIgnoreCase)) {
            string buff = _gateway.server.user.GetCurrentUserLanguageCode(thiss.userSessionID);
            if (buff.Length == 0 && _parent._runAsLang.Length > 0) {
              buff = _parent._runAsLang;
            }
            // Report takes nonvalid languages...
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, buff);
            // This compares the whole resolved text, not only the language value, so it applies
            // only when the text becomes exactly "??".
            if (value.Equals("??")) {
              value += _parent._runAsUser;
            }
          } else if (secureTag.Equals("User.Is.Admin", StringComparison.OrdinalIgnoreCase)) {
            value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, _gateway.server.user.GetCurrentUserIsAdmin(thiss.userSessionID).ToString());
          } else {
            bool handled = false;
            // Task parameters match as "Task.Param." plus the parameter code, ignoring case. The
            // first match wins.
            if (thiss.taskParams.items.Count > 0) {
              foreach (Types.Scheduler.TaskParametersItem ti in thiss.taskParams.items) {
                if (("Task.Param." + ti.code).Equals(secureTag, StringComparison.OrdinalIgnoreCase)) {
                  string buff = thiss.taskParams.DecodeValue(ti);
                  if (isHTML) {
                    value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(buff));
                  } else {
                    value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, buff);
                  }
                  handled = true;
                  break;
                }
              }
            }

            if (!handled) {
              // This tag empties the whole text and ends resolution with success.
              if (secureTag.Equals("Task.Param.Post", StringComparison.OrdinalIgnoreCase)) {
                handled = true;
                value = "";
                return true;
              }
              // Annotation and writeback tags that cannot be resolved become empty strings rather
              // than errors.
              if (secureTag.StartsWith("Task.Param.Annotation.", StringComparison.OrdinalIgnoreCase)) {
                handled = true;
                if (isHTML) {
                  value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(""));
                } else {
                  value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
                }
              } else if (secureTag.StartsWith("Task.Param.Writeback.", StringComparison.OrdinalIgnoreCase)) {
                /// Handle a very specific case for ((Task.Param.Writeback.Row[1].*))
                if (secureTag.StartsWith("Task.Param.Writeback.Row[1].", StringComparison.OrdinalIgnoreCase)) {
                  string field = secureTag.Replace("Task.Param.Writeback.Row[1].", "").Trim();
                  if (field.Length > 0) {
                    string writebackDataJson = "";
                    foreach (Types.Scheduler.TaskParametersItem ti in thiss.taskParams.items) {
                      if (ti.code.Equals("Writeback.DataJSON", StringComparison.OrdinalIgnoreCase)) {
                        writebackDataJson = thiss.taskParams.DecodeValue(ti);
                        break;
                      }
                    }
                    // The field value is pulled out of the writeback JSON by text search on
                    // "field": rather than by parsing.
                    field = @"""" + field + @""":";
                    int buffIndex = writebackDataJson.IndexOf(field);
                    try {
                      // For the "System" product, fields in the JSON may carry a Q prefix. If the
                      // plain name is missing, the search is retried with "Q" added after the
                      // opening quote. Any failure in this check is ignored.
                      if (writebackDataJson.Length > 0 && buffIndex == -1 && !field.StartsWith("\"Q") && writebackDataJson.Contains("\"Q") && thiss.taskParams.items[0].code.Equals("Writeback.Product") && Data.DecryptBase64(thiss.taskParams.items[0].value.Replace("_Base64:", "")).Equals("System")) {
                        field = Strings.ReplaceFirst(field, "\"", "\"Q");
                        buffIndex = writebackDataJson.IndexOf(field);
                      }
                    } catch { }
                    // A match at index 0 is treated as not found, which is safe because a JSON
                    // object begins with "{".
                    if (writebackDataJson.Length > 0 && buffIndex > 0) {
                      // This reads the name plus one character. That character decides the type: a
                      // quote means a string, n/f/t mean null/false/true, and anything else is
                      // read as a number.
                      string fieldValue = Strings.MidZ(writebackDataJson, buffIndex, field.Length + 1);
                      string buff = "?Not Found?";
                      if (fieldValue.EndsWith(@"""")) {
                        // Escaped quotes are masked first, so the string ends at the first
                        // unescaped quote. They are restored before JavaScript decoding.
                        string buff2 = Strings.MidZ(writebackDataJson, buffIndex + fieldValue.Length, writebackDataJson.Length).Replace(@"\""", "[_^Quote]");
                        int buffIndex2 = buff2.IndexOf(@"""");
                        buff = Strings.JavaScriptDecode(Strings.MidZ(buff2, 0, buffIndex2).Replace("[_^Quote]", @""""));
                      } else if (fieldValue.EndsWith("n")) {
                        buff = "null";
                      } else if (fieldValue.EndsWith("f")) {
                        buff = "false";
                      } else if (fieldValue.EndsWith("t")) {
                        buff = "true";
                      } else {
                        // A number ends at the next comma, or at the closing brace when that comes
                        // first or no comma follows.
                        string buff2 = Strings.MidZ(writebackDataJson, buffIndex + fieldValue.Length - 1, writebackDataJson.Length);
                        int buffIndex2 = buff2.IndexOf(",");
                        int buffIndex3 = buffIndex2;
                        int buffIndex4 = buff2.IndexOf("}");
                        if (buffIndex2 <= 0 || buffIndex4 < buffIndex2) {
                          buffIndex3 = buffIndex4;
                        }
                        buff = Strings.JavaScriptDecode(Strings.MidZ(buff2, 0, buffIndex3));
                      }

                      handled = true;
                      if (isHTML) {
                        value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(buff));
                      } else {
                        value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, buff);
                      }
                      // The tag is resolved, so go on to the next pass and skip the empty fallback
                      // below.
                      continue;
                    }
                  }
                }
                handled = true;
                if (isHTML) {
                  value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, Strings.HtmlEncode(""));
                } else {
                  value = ResolveParamCombReplace(value, quoteProtectSingle, quoteProtectDouble, useBase64, prefix, "");
                }
              } else if(isJavaScript) {
                // In JavaScript mode, unknown tags are kept for later by changing them to "[@!!_"
                // form. At the end of the method they become "{_" again.
                value = value.Replace(prefix, prefix.Replace("{_", "[@!!_"));
              } else {
                // Any other unknown "{_" tag fails the whole resolve.
                errorMessage = "Invalid task reference " + prefix;
                return false;
              }
            }
          }
        } else {
          break;
        }
      }

      // When a returned value is to be used in a query comb, "{%x} + {%y}" or "{%x}",
      // the system will detect up front what the result type should be..
      if (value.Trim().StartsWith("_Expression(") && value.Trim().EndsWith(")") && value.Contains("{*Value}") == false) {
        string buff = Strings.MidZ(value, value.IndexOf("(") + 1, value.Length);
        buff = Strings.MidZ(buff.Trim(), 0, buff.Trim().Length - 1);
        object result =_parent.ExpressionEval(thiss, buff, thiss.actionItem.queryItem);
        if (isHTML) {
          value = Strings.HtmlEncode(Strings.FormatObject(result));
        } else {
          value = Strings.FormatObject(result);
        }
      }

      // Put back the "{_" tags that were set aside, so later steps see them unchanged.
      if (value.Contains("[@!!_")) {
          value = value.Replace("[@!!_", "{_");
      }

      return true;
    }
  } // TaskExecuteState
} // galrarix.Scheduler
