/*
 * Stores and reads annotations as rows of the mdReportRows table with Category 95000, mapping
 * annotation fields onto generic columns: criteria in FilterCriteriaA/B/C and FutureChar1, comment
 * in Description, author in StyleDescription, viewed-by list in LineFormula, status in
 * ReverseSign, created and modified times in FutureDate1 and FutureDate2, and last modifier in
 * StyleAmounts. Each database method gets a fresh open connection from GetConnection and closes it
 * on its success and failure paths. ActiveCheckOverall and ActiveCheck answer count queries
 * through single-entry, five-second caches guarded by two lock objects, and ActiveCheck also
 * consults the overall cache. Update picks an insert or update template whose placeholders
 * SqlResolve fills, and SchedulerTaskCall packs an annotation change into encoded arguments for
 * the scheduler tasks listed on it.
 */
using galrarix.Types.JSON;
using System;
using System.Data;

namespace galrarix.Server.Annotations
{
    public class Main
    {
        /// <summary>
        /// Source of the product's system settings for connections, and passed to the scheduler
        /// lookup in SchedulerTaskCall.
        /// </summary>
        internal Core _core;
        /// <summary>
        /// Built lazily on the first GetConnection call and reused afterwards; each call still gets
        /// its own instance.
        /// </summary>
        galrarix.Connection.ItemDetails connDetails;

        /// <summary>
        /// Single-entry cache for ActiveCheckOverall: the last code counted, when it was stored and
        /// its row count. ActiveCheck reads it too, and every read or write of the fields below
        /// happens under this lock.
        /// </summary>
        public object _lastActiveOverallLock = new object();
        public string _lastActiveOverallUniqueCode = "";
        public DateTime _lastActiveOverallDateTime;
        public Int32 _lastActiveOverallResult;

        /// <summary>
        /// Single-entry cache for ActiveCheck, keyed by the tab-joined code and four criteria; it
        /// holds the row count and the latest FutureDate1 found for that key.
        /// </summary>
        public object _lastActiveDetailLock = new object();
        public string _lastActiveDetailHash = "";
        public DateTime _lastActiveDetailDateTime;
        public Int32 _lastActiveDetailResult;
        public DateTime _lastActiveDetailResultUtc;

        public Main(Core core)
        {
            _core = core;
        }
        /// <summary>
        /// Creates the connection details from the system's primary connection once, then hands out
        /// a new opened instance per call; the caller must close it with Access.ConnectionClose.
        /// </summary>
        public galrarix.Connection.ItemInstance GetConnection()
        {
            if (connDetails == null) connDetails = new galrarix.Connection.ItemDetails(_core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
            galrarix.Connection.ItemInstance result = connDetails.CreateInstance();
            galrarix.Access.Open(result);
            return result;
        }
        /// <summary>
        /// Counts all annotation rows stored for a code. A result younger than five seconds for the
        /// same code is reused when useCache is set, and a failed query yields 0, which is cached
        /// like a real count.
        /// </summary>
        public Int32 ActiveCheckOverall(string uniqueCode, bool useCache)
        {
            // The unlocked comparison only avoids taking the lock for a different code; it is
            // repeated inside the lock because another thread can replace the cached code in
            // between.
            if (useCache && _lastActiveOverallUniqueCode.Equals(uniqueCode))
            {
                lock (_lastActiveOverallLock)
                {
                    Int32 r = 0;
                    if (_lastActiveOverallUniqueCode.Equals(uniqueCode))
                        if (_lastActiveOverallDateTime >= DateTime.Now.AddSeconds(-5))
                        {
                            r = _lastActiveOverallResult;
                            return r;
                        }
                }
            }

            // WITH (NOLOCK) lets the count read rows without waiting on other transactions' locks.
            string c = $"select count([LineNo]) from [dbo].[mdReportRows] WITH (NOLOCK) where [Category]=95000 and [ReportCode]={galrarix.Library.Data.SqlNChar(uniqueCode)}";

            Int32 r2 = 0;
            galrarix.Connection.ItemInstance connSql = null;
            IDataReader dr = null;
            try
            {
                connSql = GetConnection();
                dr = galrarix.Access.DataReaderOpen(connSql, c);
                // The count query returns one row; the loop keeps the value from the last row
                // read.
                while (dr.Read())
                {
                    r2 = galrarix.Library.Data.ValInt(dr.GetValue(0));
                }
                // Reader and connection are closed before the cache is updated, so the lock is
                // never held during database work.
                galrarix.Access.DataReaderClose(connSql, dr);
                galrarix.Access.ConnectionClose(connSql);
                lock (_lastActiveOverallLock)
                {
                    _lastActiveOverallUniqueCode = uniqueCode;
                    _lastActiveOverallDateTime = DateTime.Now;
                    _lastActiveOverallResult = r2;
                }
                return r2;
            }
            catch
            {
                galrarix.Access.DataReaderClose(connSql, dr);
                galrarix.Access.ConnectionClose(connSql);
                // Caching the failure means repeated cached calls for this code return 0 for five
                // seconds without retrying the query.
                lock (_lastActiveOverallLock)
                {
                    _lastActiveOverallUniqueCode = uniqueCode;
                    _lastActiveOverallDateTime = DateTime.Now;
                    _lastActiveOverallResult = 0;
                }
                return 0;
            }
        }

        /// <summary>
        /// Array form of ActiveCheck taking the criteria in order 1, 2, 3, X. A null array or one
        /// with fewer than four entries throws inside the try and returns 0 with the 1900-01-01
        /// date.
        /// </summary>
        public Int32 ActiveCheck(string uniqueCode, string[] listCriteria, bool useCache, out DateTime lastMessageDateTimeUtc)
        {
            try
            {
                return ActiveCheck(uniqueCode, listCriteria[0], listCriteria[1], listCriteria[2], listCriteria[3], useCache, out lastMessageDateTimeUtc);
            }
            catch
            {
                lastMessageDateTimeUtc = new DateTime(1900, 1, 1);
                return 0;
            }
        }
        /// <summary>
        /// Counts annotation rows matching the code and all four criteria, and returns through
        /// lastMessageDateTimeUtc the latest FutureDate1 (created time) among them. An empty or
        /// null code returns 0 and 1900-01-01 immediately.
        /// </summary>
        public Int32 ActiveCheck(string uniqueCode, string criteria1, string criteria2, string criteria3, string criteriaX, bool useCache, out DateTime lastMessageDateTimeUtc)
        {
            lastMessageDateTimeUtc = new DateTime(1900, 1, 1);
            if (uniqueCode == null || uniqueCode.Length == 0)
                return 0;

            // Negative shortcut: if the overall count for this code, at most five seconds old, was
            // zero or less, no criteria can match, so 0 is returned without a query. A positive
            // overall count does not return here; it falls through to the detailed check.
            lock (_lastActiveOverallLock)
            {
                if (useCache)
                {
                    if (_lastActiveOverallUniqueCode.Equals(uniqueCode))
                        if (_lastActiveOverallDateTime >= DateTime.Now.AddSeconds(-5))
                            if ( _lastActiveOverallResult <= 0)
                                return 0;
                }
            }

            // The tab separator keeps distinct inputs apart, e.g. criteria "ab","c" and "a","bc"
            // give different keys.
            string criteriaHash = uniqueCode + "\t" + criteria1 + "\t" + criteria2 + "\t" + criteria3 + "\t" + criteriaX;
            lock (_lastActiveDetailLock)
            {
                if (useCache)
                    if (_lastActiveDetailHash.Equals(criteriaHash))
                        if (_lastActiveDetailDateTime >= DateTime.Now.AddSeconds(-5))
                        {
                            lastMessageDateTimeUtc = _lastActiveDetailResultUtc;
                            return _lastActiveDetailResult;
                        }
            }

            // Each passed criterion has its line feeds removed by SQL replace(...,char(10),'')
            // before comparison, so a value sent with line feeds matches a stored value without
            // them.
            string c = "select count([LineNo]),max([FutureDate1]) from [dbo].[mdReportRows] WITH (NOLOCK) where [Category] = 95000 and [ReportCode]=" + galrarix.Library.Data.SqlNChar(uniqueCode)
                + " and [FilterCriteriaA]=replace(" + galrarix.Library.Data.SqlNChar(criteria1) + ",char(10),'') and [FilterCriteriaB]=replace(" + galrarix.Library.Data.SqlNChar(criteria2) + ",char(10),'') and [FilterCriteriaC]=replace(" + galrarix.Library.Data.SqlNChar(criteria3) + ",char(10),'') and [FutureChar1]=replace(" + galrarix.Library.Data.SqlNChar(criteriaX) + ",char(10),'')";
            Int32 r = 0;
            galrarix.Connection.ItemInstance connSql = null;
            IDataReader dr = null;
            try
            {
                connSql = GetConnection();
                dr = galrarix.Access.DataReaderOpen(connSql, c);
                // When several rows came back, the last one read wins; the aggregate query returns
                // a single row.
                while (dr.Read())
                {
                    r = galrarix.Library.Data.ValInt(dr.GetValue(0));
                    lastMessageDateTimeUtc = galrarix.Library.Data.ValDateTime(dr.GetValue(1));
                }
                galrarix.Access.DataReaderClose(connSql, dr);
                galrarix.Access.ConnectionClose(connSql);
                lock (_lastActiveDetailLock)
                {
                    _lastActiveDetailHash = criteriaHash;
                    _lastActiveDetailDateTime = DateTime.Now;
                    _lastActiveDetailResult = r;
                    _lastActiveDetailResultUtc = lastMessageDateTimeUtc;
                }
                return r;
            }
            catch
            {
                galrarix.Access.DataReaderClose(connSql, dr);
                galrarix.Access.ConnectionClose(connSql);
                // On failure the key is cached with 0 and 1900-01-01, so the same criteria return
                // that for five seconds.
                lock (_lastActiveDetailLock)
                {
                    _lastActiveDetailHash = criteriaHash;
                    _lastActiveDetailDateTime = DateTime.Now;
                    _lastActiveDetailResult = 0;
                    _lastActiveDetailResultUtc = new DateTime(1900,1,1);
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the latest FutureDate2 (modification time) across rows sharing the code and all
        /// four criteria with the given line, by self-joining the table. Returns 1900-01-01 when no
        /// value is read or the query fails.
        /// </summary>
        public DateTime LastMessageDateTime(galrarix.Types.JSON.AnnotationAction annotationItem)
        {
            // The join matches rows on category, code and all four criteria columns; the WHERE
            // clause appended later selects the single LST row by code and line number.
            DateTime r = new DateTime(1900, 1, 1); string c =

"SELECT Max(CMP.[FutureDate2])  FROM [dbo].[mdReportRows] LST WITH (NOLOCK) \r\n left outer join [dbo].[mdReportRows] CMP WITH (NOLOCK) ON CMP.[Category]=LST.[Category] and CMP.[ReportCode]=LST.[ReportCode]\r\n and CMP.[FilterCriteriaA]=LST.[FilterCriteriaA] and CMP.[FilterCriteriaB]=LST.[FilterCriteriaB] and CMP.[FilterCriteriaC]=LST.[FilterCriteriaC] and CMP.[FutureChar1]    =LST.[FutureChar1]";

            // For the case-sensitive action "check", rows last modified by the same user are
            // excluded, so only other users' changes count towards the date.
            if (annotationItem.action.Equals("check"))
            {
                // The extra condition extends the ON clause, so it must be added before the WHERE
                // text; its placeholder is then replaced with the N-prefixed, quoted first 100
                // characters of the modifying user as taken by MidZ.
                c = c + " and CMP.[StyleAmounts] <> {/ModifiedBy} \r\n";
                c = c.Replace("{/ModifiedBy}", "N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(annotationItem.modifiedByUser, 0, 100), "'", true));
            }

            // Because the join is a left outer join, a matching LST row yields a result row even
            // when no CMP row qualifies, in which case the maximum is NULL.
            c = c + "where LST.[Category]=95000 and LST.[ReportCode]=" + galrarix.Library.Data.SqlNChar(annotationItem.code)+ " and LST.[LineNo]=" + annotationItem.lineNo.ToString();

            galrarix.Connection.ItemInstance connSql = null;
            IDataReader dr = null;
            try
            {
                connSql = GetConnection();
                dr = galrarix.Access.DataReaderOpen(connSql, c);
                while (dr.Read())
                {
                    r = galrarix.Library.Data.ValDateTime(dr.GetValue(0));
                }
                galrarix.Access.DataReaderClose(connSql, dr);
                galrarix.Access.ConnectionClose(connSql);
                return r;
            }
            catch
            {
                galrarix.Access.DataReaderClose(connSql, dr);
                galrarix.Access.ConnectionClose(connSql);
                return r;
            }
        }
        /// <summary>
        /// Fills the brace placeholders in a SQL template with literal values from the annotation.
        /// Order matters: {/LineNo} is replaced before {/ReportCode} because the subquery used for
        /// new lines itself contains {/ReportCode}, which the later replacement fills.
        /// </summary>
        public string SqlResolve(galrarix.Types.JSON.AnnotationAction annotationItem, string sqlCmd)
        {
            // The placeholder closes with a parenthesis, exactly as written in Update's insert
            // template; the two must stay identical for the category to be filled in.
            sqlCmd = sqlCmd.Replace("{/Catetory)", "95000");
            if (annotationItem.lineNo > 0)
                sqlCmd = sqlCmd.Replace("{/LineNo}", annotationItem.lineNo.ToString());
            else sqlCmd = sqlCmd.Replace("{/LineNo}", "(select ISNULL(max([LineNo]),0)+1 from [dbo].[mdReportRows] WITH (NOLOCK) where [Category] = 95000 and [ReportCode]={/ReportCode} )");
            // String values are emitted as N-prefixed literals quoted through QuoteProtect.
            sqlCmd = sqlCmd.Replace("{/ReportCode}", "N" + galrarix.Library.Data.QuoteProtect(annotationItem.code, "'", true));

            sqlCmd = sqlCmd.Replace("{/Author}", "N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(annotationItem.author, 0, 100), "'", true));

            string criteria;
            // The literal "<blank>" stands for an empty criterion and is stored as an empty
            // string.
            criteria = annotationItem.criteria1; if (criteria.Equals("<blank>")) criteria = "";
            sqlCmd = sqlCmd.Replace("{/Scope1}", "N" + galrarix.Library.Data.QuoteProtect(criteria, "'", true));

            criteria = annotationItem.criteria2; if (criteria.Equals("<blank>")) criteria = "";
            sqlCmd = sqlCmd.Replace("{/Scope2}", "N" + galrarix.Library.Data.QuoteProtect(criteria, "'", true));

            criteria = annotationItem.criteria3; if (criteria.Equals("<blank>")) criteria = "";
            sqlCmd = sqlCmd.Replace("{/Scope3}", "N" + galrarix.Library.Data.QuoteProtect(criteria, "'", true));

            criteria = annotationItem.criteriaX; if (criteria.Equals("<blank>")) criteria = "";
            sqlCmd = sqlCmd.Replace("{/ScopeX}", "N" + galrarix.Library.Data.QuoteProtect(criteria, "'", true));

            // A null viewed-by list is replaced with "" on the item itself, so the caller sees the
            // change.
            if (annotationItem.viewedByUsers == null)
                annotationItem.viewedByUsers = "";
            sqlCmd = sqlCmd.Replace("{/ViewedByList}", "N" + galrarix.Library.Data.QuoteProtect(annotationItem.viewedByUsers, "'", true));

            sqlCmd = sqlCmd.Replace("{/Comments}", "N" + galrarix.Library.Data.QuoteProtect(annotationItem.comments, "'", true));

            // Both times are written as quoted literals in yyyyMMdd HH:mm:ss.fff form taken from
            // the item's UTC values.
            sqlCmd = sqlCmd.Replace("{/CreatedDateTime}", "'" + String.Format("{0:yyyyMMdd HH:mm:ss.fff}", annotationItem.createdDateTimeUtc) + "'");
            sqlCmd = sqlCmd.Replace("{/ModifiedDateTime}", "'" + String.Format("{0:yyyyMMdd HH:mm:ss.fff}", annotationItem.modifiedDateTimeUtc) + "'");

            sqlCmd = sqlCmd.Replace("{/ModifiedBy}", "N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(annotationItem.modifiedByUser, 0, 100), "'", true));

            return sqlCmd;
        }

        /// <summary>
        /// Runs the scheduler tasks listed on an annotation change. It returns true when there is
        /// nothing to run, when the action does not match the trigger options, after all tasks are
        /// handled, or when an unexpected exception occurs; it returns false only for an unknown
        /// task or a wrong task password, with errorMessage set.
        /// </summary>
        public bool SchedulerTaskCall(Guid userSessionID, galrarix.Server.UserSession.Item userSessionItem, galrarix.Types.JSON.AnnotationAction annotationAction, out string errorMessage)
        {
            errorMessage = "";
            if (annotationAction == null || annotationAction.taskList == null || annotationAction.taskList.Length == 0 || annotationAction.action.Length == 0)
                return true;

            // Trigger options: [_OnNew] runs tasks only for "add"; [_OnStatus] only for "status",
            // "viewed" or "delete"; [_OnAny] or no marker runs for every action. The first marker
            // found in this order wins, e.g. "[_OnNew][_OnStatus]" behaves as [_OnNew].
            if (annotationAction.taskOptions.Contains("[_OnNew]"))
            {
                if (!annotationAction.action.Equals("add")) return true;
            }
            else if (annotationAction.taskOptions.Contains("[_OnStatus]"))
            {
                if (!annotationAction.action.Equals("status") && !annotationAction.action.Equals("viewed") && !annotationAction.action.Equals("delete")) return true;
            }
            else if (annotationAction.taskOptions.Contains("[_OnAny]"))
            {
                //Everything
            }

            try
            {
                galrarix.Types.JSON.AnnotationSchedulerItem annotationSchedulerItem = new AnnotationSchedulerItem(annotationAction);
                // Without a session a blank user and group are created so the user fields below
                // can be read; the values then come from those items' defaults.
                if (userSessionItem == null)
                {
                    userSessionItem = new galrarix.Server.UserSession.Item();
                    userSessionItem.user = new galrarix.Server.User.Item();
                    userSessionItem.user.group = new galrarix.Server.UserGroup.Item();
                }
                annotationSchedulerItem.userName = userSessionItem.user.code;
                annotationSchedulerItem.userDescription = userSessionItem.user.description;
                annotationSchedulerItem.userEmail = userSessionItem.user.email;
                annotationSchedulerItem.userLanguage = userSessionItem.user.languageCode;
                annotationSchedulerItem.groupEmail = userSessionItem.user.group.email;

                string pathUrl;

                // Link back to the AnnotationsEdit report, filtered on this annotation's code and
                // criteria, each value URL-encoded.
                pathUrl = galrarix.Query.Library.Publish.UrlBase("") + "Report/?query=_SLSYS.AnnotationsEdit";
                pathUrl += "&fltCode=" + galrarix.Library.Data.UrlEncode(annotationSchedulerItem.code);
                pathUrl += "&fltScope1=" + galrarix.Library.Data.UrlEncode(annotationSchedulerItem.criteria1);
                pathUrl += "&fltScope2=" + galrarix.Library.Data.UrlEncode(annotationSchedulerItem.criteria2);
                pathUrl += "&fltScope3=" + galrarix.Library.Data.UrlEncode(annotationSchedulerItem.criteria3);
                pathUrl += "&fltScopeX=" + galrarix.Library.Data.UrlEncode(annotationSchedulerItem.criteriaX);

                annotationSchedulerItem.url = pathUrl;

                // Always true at this point, since an empty task list returned early; the task
                // list and options are appended to the link.
                if (annotationAction.taskList.Length > 0)
                {
                    annotationSchedulerItem.url +=
                        "&fltTaskList=" + galrarix.Library.Data.UrlEncode(annotationAction.taskList)
                        + "&fltTaskOptions=" + galrarix.Library.Data.UrlEncode(annotationAction.taskOptions);
                }

                // Plain-text summary of the change; criteria lines are added only for non-empty
                // criteria.
                annotationSchedulerItem.dataText = "Code: " + annotationSchedulerItem.code
                    + "\r\nLine No: " + annotationSchedulerItem.lineNo.ToString()
                    + "\r\nAction: " + annotationSchedulerItem.action
                    + "\r\n";
                if (annotationSchedulerItem.criteria1.Length > 0)
                    annotationSchedulerItem.dataText += "Criteria 1: " + annotationSchedulerItem.criteria1 + "\r\n";
                if (annotationSchedulerItem.criteria2.Length > 0)
                    annotationSchedulerItem.dataText += "Criteria 2: " + annotationSchedulerItem.criteria2 + "\r\n";
                if (annotationSchedulerItem.criteria3.Length > 0)
                    annotationSchedulerItem.dataText += "Criteria 3: " + annotationSchedulerItem.criteria3 + "\r\n";
                if (annotationSchedulerItem.criteriaX.Length > 0)
                    annotationSchedulerItem.dataText += "Criteria X: " + annotationSchedulerItem.criteriaX + "\r\n";

                // A single-line comment goes on the line after the "Comment:" label, while a
                // comment containing line breaks starts on the label line.
                if (annotationSchedulerItem.comment.Contains("\n") || annotationSchedulerItem.comment.Contains("\r"))
                    annotationSchedulerItem.dataText += "Comment: " + annotationSchedulerItem.comment + "\r\n";
                else annotationSchedulerItem.dataText += "Comment:" + "\r\n" + annotationSchedulerItem.comment + "\r\n";

                // Status is written in lower case, and the created and modified times are
                // converted to local time for display.
                annotationSchedulerItem.dataText += "Status: " + annotationSchedulerItem.status.ToString().ToLower() + "\r\n"
                    + "Viewed By: " + annotationSchedulerItem.viewedByUsers + "\r\n"
                    + "Created Date: " + galrarix.Library.Strings.FormatObject(annotationSchedulerItem.createdDateTimeUtc.ToLocalTime()) + "\r\n"
                    + "Author: " + annotationSchedulerItem.author + "\r\n"
                    + "User Description: " + annotationSchedulerItem.userDescription + "\r\n"
                    + "User Email: " + annotationSchedulerItem.userEmail + "\r\n"
                    + "Group Email: " + annotationSchedulerItem.groupEmail + "\r\n"
                    + "Modified Date: " + galrarix.Library.Strings.FormatObject(annotationSchedulerItem.modifiedDateTimeUtc.ToLocalTime()) + "\r\n"
                    + "Modified By: " + annotationSchedulerItem.modifiedByUser + "\r\n"
                    + "Link:\r\n" + annotationSchedulerItem.url + "\r\n"
                    ;

                // The JSON form serializes the whole scheduler item, so url and dataText must be
                // set before this line to be included.
                annotationSchedulerItem.dataJSON = annotationSchedulerItem.SerializeStringWriteJson(false);

                // Builds the task arguments as space-separated, double-quoted "Name=value" pairs.
                // Most values are sent as "_Base64:" plus EncryptBase64 output; the line number is
                // sent as plain digits, e.g. "\"Annotation.LineNo=12\" ". Dates are sent both in
                // UTC and in local time.
                string cmdLine = "";
                string pair="";
                pair = "Annotation.Action=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.action); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.Code=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.code); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.Criteria1=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.criteria1); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.Criteria2=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.criteria2); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.Criteria3=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.criteria3); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.CriteriaX=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.criteriaX); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.LineNo=" + annotationSchedulerItem.lineNo.ToString(); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.Comment=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.comment); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.Status=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.status.ToString().ToLower()); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.CreatedDateUtc=_Base64:" + galrarix.Library.Data.EncryptBase64(galrarix.Library.Strings.FormatObject(annotationSchedulerItem.createdDateTimeUtc)); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.CreatedDate=_Base64:" + galrarix.Library.Data.EncryptBase64(galrarix.Library.Strings.FormatObject(annotationSchedulerItem.createdDateTimeUtc.ToLocalTime())); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.ModifiedDateUtc=_Base64:" + galrarix.Library.Data.EncryptBase64(galrarix.Library.Strings.FormatObject(annotationSchedulerItem.modifiedDateTimeUtc)); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.ModifiedDate=_Base64:" + galrarix.Library.Data.EncryptBase64(galrarix.Library.Strings.FormatObject(annotationSchedulerItem.modifiedDateTimeUtc.ToLocalTime())); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.Author=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.author); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.ViewedBy=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.viewedByUsers); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.User=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.userName); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.UserDescription=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.userDescription); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.UserLanguage=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.userLanguage); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.UserEmail=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.userEmail); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.GroupEmail=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.groupEmail); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.URL=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.url); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.DataText=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.dataText); cmdLine += "\"" + pair + "\" ";
                pair = "Annotation.DataJSON=_Base64:" + galrarix.Library.Data.EncryptBase64(annotationSchedulerItem.dataJSON); cmdLine += "\"" + pair + "\" ";

                // Semicolons and commas both separate entries, and all spaces are removed before
                // splitting (including inside passwords), e.g. "TaskA; [TaskB], <TaskC=pw>" gives
                // "TaskA", "[TaskB]" and "<TaskC=pw>".
                string[] taskList = annotationAction.taskList.Replace(";",",").Replace(" ", "").Split(',');
                // Tab-delimited list of lower-case task codes already handled, so a task listed
                // twice runs once, e.g. "TaskA,taska" runs only the first.
                string calledTasks = "";
                for (int item = 0; item < taskList.Length; item++)
                {
                    string taskcode = taskList[item].Trim();
                    string taskPassword = "";

                    {
                        // Empty entries, such as those from a trailing comma, and entries starting
                        // with "(" are skipped.
                        if (taskcode == null || taskcode.Length == 0 || taskcode.StartsWith("(")) continue;
                    }

                    // The default mode comes from the [_Async] option; square brackets force
                    // asynchronous and angle brackets force synchronous, e.g. "[TaskB]" runs TaskB
                    // asynchronously and "[<TaskC>]" ends up synchronous.
                    bool taskIsAsync = annotationAction.taskOptions.Contains("[_Async]");
                    if (taskcode.StartsWith("["))
                    {
                        taskIsAsync = true;
                        taskcode = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(taskcode, "[", ""), "]", "").Trim();
                    }
                    if (taskcode.StartsWith("<"))
                    {
                        taskIsAsync = false;
                        taskcode = galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(taskcode, "<", ""), ">", "").Trim();
                    }
                    // Text after the first "=" is the task password and the text before it the
                    // task code, e.g. "TaskC=pw" gives code "TaskC" and password "pw".
                    if (taskcode.Contains("="))
                    {
                        taskPassword = galrarix.Library.Strings.MidZ(taskcode, taskcode.IndexOf("=") + 1, 1000).Trim();
                        taskcode = galrarix.Library.Strings.MidZ(taskcode, 0, taskcode.IndexOf("=")).Trim();
                    }

                    // Duplicates are detected after brackets and passwords are removed, so
                    // "[TaskA]" and "TaskA=pw" count as the same task.
                    if (calledTasks.Contains("\t" + taskcode.ToLower() + "\t")) continue;
                    calledTasks += "\t" + taskcode.ToLower() + "\t";

                    galrarix.Types.Scheduler.TaskItem taskItem;
                    // An unknown task stops the loop with false; tasks earlier in the list have
                    // already been started.
                    if (!galrarix.Query.Library.Scheduler.Find(_core, taskcode, "", out taskItem, out errorMessage))
                    {
                        errorMessage = "The annotation '" + annotationSchedulerItem.code +
                            "' was saved but an invalid Scheduler Task '" + taskcode +
                            "' was set to call after it. This can be fixed in the Published report annotations settings\r\n";
                        return false;
                    }

                    // Disabled tasks are skipped without an error.
                    if (taskItem.enabled)
                    {
                        // When the task stores a query password, the password given in the task
                        // list must equal the decrypted stored value exactly, with case-sensitive
                        // comparison.
                        if (taskItem.allowQueryPwd.Length > 0)
                        {
                            string taskKey = "";
                            try
                            {
                                // A decryption failure leaves no key, so no password matches.
                                taskKey = galrarix.Library.Data.DecryptTripleDES("<TASK_PASSWORD_KEY>", taskItem.allowQueryPwd);
                            }
                            catch { taskKey = null; }
                            if (!taskPassword.Equals(taskKey))
                            {
                                errorMessage = "The annotation '" + annotationSchedulerItem.code +
                                "' was saved but an the Scheduler Task '" + taskcode +
                                "' requires a password. This can be fixed in the Published report annotations settings by adding the password to the end of the task code. e.g. TaskCode=password\r\n";
                                return false;
                            }
                        }

                            // The whole argument string is UTF-8 encoded, compressed and sent as
                            // one quoted "_Base64Zip:" argument.
                            byte[] cmdLineBytes = System.Text.Encoding.UTF8.GetBytes(cmdLine);
                            byte[] cmdLineBytesZip = galrarix.Library.Zip.CompressMemory(cmdLineBytes);
                            string cmdLineZip = "\"_Base64Zip:" + Convert.ToBase64String(cmdLineBytesZip) + "\"";

                            // Synchronous tasks run through the gateway with the session user's
                            // code, password and language.
                            if (!taskIsAsync)
                            {
                                object oGss = galrarix.Eval.Library.GatewayShareCoreGet(_core);
                                object oAdo = galrarix.Eval.Library.mdWindowsLibAssemblyGet();
                                galrarix.Eval.Library.GatewaySchedulerTaskExecute(oGss, oAdo, "", userSessionID
                                    , userSessionItem.user.code, userSessionItem.user.password, userSessionItem.user.languageCode
                                    , taskItem, true, cmdLineZip);
                            }
                            else
                            {
                                // Asynchronous tasks start a separate process with "/task"
                                // arguments: the service code when one is set, the task code, and
                                // a run-as token encrypted with a key built from "SL" and the
                                // task's unique code, then hex-encoded.
                                string arguments = "/task ";
                                if (global::galrarix.App.serviceCode.Length > 0)
                                    arguments += "\"service:" + global::galrarix.App.serviceCode + "\" ";

                                arguments += "\"task:" + taskcode + "\" ";
                                arguments += "\"user:TUH=" + galrarix.Library.Data.StringToHex(galrarix.Library.Data.EncryptTripleDES("SL" + taskItem.codeUnique, taskItem.security.runAsToken)) + "\" ";

                                // When the zipped argument exceeds 5000 characters it is written
                                // to a temporary .cmd file and only that file's Base64-encoded
                                // path is passed.
                                if (cmdLineZip.Length > 5000)
                                {
                                    string paramFile = galrarix.Library.Files.TempPathGet(global::galrarix.App.instance.code, true, "CommandLine", ".cmd");
                                    System.IO.File.WriteAllText(paramFile, cmdLineZip);
                                    string paramFileEnc = "_Base64:" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(paramFile));
                                    arguments += "\"paramFile:" + paramFileEnc + "\" ";
                                }
                                else arguments += cmdLineZip;

                                galrarix.Library.Misc.ApplicationsLaunchWithArgs("", "", arguments, false, 0, false);
                            }
                    }
                }
                return true;
            }
            catch {
                // Any exception while preparing or launching tasks is swallowed and reported as
                // true.
                return true;
            }
        }

        public bool Update(galrarix.Types.JSON.AnnotationAction annotationItem, out string errorMessage)
        {
            errorMessage = "Annotations Update error: ";

            string c = "";
            galrarix.Connection.ItemInstance connSql = null;
            try
            {
                if (annotationItem.code.Trim().Length == 0)
                {
                    errorMessage += "code is blank";
                    return false;
                }

                // A positive clearDays first deletes this code's rows created more than that many
                // days ago; errors from that delete are ignored.
                if (annotationItem.clearDays > 0)
                {
                    string errDelete;
                    this.Delete(annotationItem.code, annotationItem.clearDays, 0, out errDelete);
                }

                // One connection serves the initial read, the write and the line-number read-back,
                // and the finally block closes it.
                connSql = GetConnection();

                // The insert template is kept only when lineNo is 0; the branches below replace it
                // for existing lines.
                c = "insert into [dbo].[mdReportRows]\r\n";
                c += " ( [Category] ,[ReportCode] ,[LineCategory], [LineNo], [LineName], [FilterCriteriaA],[FilterCriteriaB],[FilterCriteriaC],[FutureChar1],[Description],[FutureDate1],[FutureDate2]\r\n ,[LineFormula],[ReverseSign],[StyleDescription],[StyleAmounts],[Disable],[Other]  )\r\n";
                c += " values ( {/Catetory),{/ReportCode},'',{/LineNo},'',{/Scope1},{/Scope2},{/Scope3},{/ScopeX},{/Comments}, {/CreatedDateTime},{/ModifiedDateTime} \r\n ,'',0,{/Author},{/ModifiedBy},0,'' )";

                if (annotationItem.lineNo > 0)
                {
                    if (annotationItem.action.Equals("viewed", StringComparison.OrdinalIgnoreCase) || annotationItem.action.Equals("status", StringComparison.OrdinalIgnoreCase))
                    {
                        // The stored row is read first to refill the item's viewed-by list,
                        // author, comment, status and created time, so later steps work from
                        // stored values; read errors are ignored and leave the item's own values.
                        string sq = "SELECT [LineFormula] as 'ViewedBy',[StyleDescription] as 'Author', [Description] as 'Comment', [ReverseSign] as 'Status' ,[FutureDate1]\r\n";
                        sq = sq + "FROM [dbo].[mdReportRows] WITH (NOLOCK) where [Category] = 95000 and [ReportCode]={/ReportCode} and [LineNo]={/LineNo}";
                        sq = SqlResolve(annotationItem, sq);

                        // The requested status is kept here because the read below overwrites
                        // annotationItem.status with the stored one; the status branch restores
                        // it.
                        Int32 statusNew = annotationItem.status;
                        System.Data.IDataReader dr = null;
                        try
                        {
                            dr = galrarix.Access.DataReaderOpen(connSql, sq);
                            while (dr.Read())
                            {
                                annotationItem.viewedByUsers = galrarix.Library.Data.Format(dr.GetValue(0));
                                annotationItem.author = galrarix.Library.Data.Format(dr.GetValue(1));
                                annotationItem.comments = galrarix.Library.Data.Format(dr.GetValue(2));
                                // ReverseSign is read as yes/no and mapped to 1 or 0.
                                annotationItem.status = galrarix.Library.Data.IsYes(dr.GetValue(3)) ? 1 : 0;
                                annotationItem.createdDateTimeUtc = galrarix.Library.Data.ValDateTime(dr.GetValue(4));
                                break;
                            }
                        }
                        catch { }
                        finally
                        {
                            galrarix.Access.DataReaderClose(connSql, dr);
                        }

                        if (annotationItem.action.Equals("viewed", StringComparison.OrdinalIgnoreCase))
                        {
                            if (annotationItem.viewedByUsers == null) annotationItem.viewedByUsers = "";
                            // Whole-name check with spaces removed and case ignored: list "Ann;
                            // Bob" and user "bob" become ";ann;bob;" and ";bob;", so the user is
                            // already listed and nothing is written. "Ann" does not match "Annie".
                            if ((";" + annotationItem.viewedByUsers.Replace(" ", "").ToLower() + ";").Contains(";" + annotationItem.modifiedByUser.ToLower().Replace(" ", "") + ";"))
                            {
                                errorMessage = "";
                                return true;
                            }

                            c = "update [dbo].[mdReportRows] set [LineFormula] = {/ViewedByList},[FutureDate2] = {/ModifiedDateTime}, [StyleAmounts] = {/ModifiedBy}\r\n";
                            c = c + "where [Category] = 95000 and [ReportCode]={/ReportCode} and [LineNo]={/LineNo}";

                            // The trimmed user is appended after "; ", e.g. "Ann" becomes "Ann;
                            // Bob", and an empty list becomes "Bob".
                            if (annotationItem.viewedByUsers.Length > 0) annotationItem.viewedByUsers += "; ";
                            annotationItem.viewedByUsers += annotationItem.modifiedByUser.Trim();
                        }
                        else
                        {
                            annotationItem.status = statusNew;
                            // Negative statuses are stored as 0; the number is written directly
                            // into the SQL text.
                            if (annotationItem.status < 0) annotationItem.status = 0;
                            c = "update [dbo].[mdReportRows] set [ReverseSign] = " + annotationItem.status.ToString() + ", [FutureDate2] = {/ModifiedDateTime}, [StyleAmounts] = {/ModifiedBy}\r\n";
                            c = c + "where [Category] = 95000 and [ReportCode]={/ReportCode} and [LineNo]={/LineNo}";
                        }
                    }
                    else
                    {
                        // The action is rewritten on the item, so the caller and later task
                        // filters see "edit".
                        annotationItem.action = "edit";
                        c = "update [dbo].[mdReportRows] set [Description] = {/Comments}, [FutureDate2] = {/ModifiedDateTime}, [StyleAmounts] = {/ModifiedBy} \r\n";
                        c = c + "where [Category] = 95000 and [ReportCode]={/ReportCode} and [LineNo]={/LineNo}";
                    }
                }
                else
                {
                    // A new annotation whose comment is empty after GroomWhiteSpace is not
                    // inserted, and the call still reports success.
                    if (galrarix.Library.Strings.GroomWhiteSpace(annotationItem.comments).Length == 0)
                    {
                        errorMessage = "";
                        return true;
                    }
                }

                c = SqlResolve(annotationItem, c);
                galrarix.Access.ExecuteCommand(connSql, c);
                errorMessage = "";

                // After inserting with tasks attached, the highest line number for the code is
                // read back so the item carries the new row's line, e.g. rows 1 to 7 plus the
                // insert give 8.
                if (annotationItem.action.Equals("add", StringComparison.OrdinalIgnoreCase) && annotationItem.taskList.Length > 0 && annotationItem.lineNo == 0)
                {
                    string sq = "SELECT max(IsNull([LineNo],0)) FROM [dbo].[mdReportRows] WITH (NOLOCK) where [Category] = 95000 and [ReportCode]={/ReportCode}";
                    sq = SqlResolve(annotationItem, sq);
                    System.Data.IDataReader dr = null;
                    try
                    {
                        dr = galrarix.Access.DataReaderOpen(connSql, sq);
                        while (dr.Read())
                        {
                            annotationItem.lineNo = galrarix.Library.Data.ValInt(dr.GetValue(0));
                            break;
                        }
                    }
                    catch { }
                    finally
                    {
                        galrarix.Access.DataReaderClose(connSql, dr);
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // The message includes up to the first 1000 characters of the SQL that was being
                // run.
                errorMessage += ex.Message + "\r\n" + galrarix.Library.Strings.MidZ(c, 0, 1000);
                return false;
            }
            finally { galrarix.Access.ConnectionClose(connSql); }
        }

        /// <summary>
        /// Deletes annotation rows of a code, optionally only those created at or before a cutoff
        /// and only one line. A blank code or an exception returns false with errorMessage set.
        /// </summary>
        public bool Delete(string codeUnique, double previousDays, int lineNo, out string errorMessage)
        {
            galrarix.Connection.ItemInstance connSql = null;
            errorMessage = "Annotation Delete " + codeUnique + " error: ";

            try
            {
                if (codeUnique.Trim().Length == 0) { errorMessage += "code is blank"; return false; }

                string c = "delete from [dbo].[mdReportRows] WHERE [Category] =95000 and [ReportCode]=N" + galrarix.Library.Data.QuoteProtect(codeUnique, "'", true);
                if (previousDays > 0)
                {
                    // The cutoff is UTC now minus previousDays, and fractions are allowed, e.g.
                    // 0.5 removes rows created at least 12 hours ago.
                    DateTime previousYMD = DateTime.UtcNow.AddDays(-previousDays);
                    c += " and [FutureDate1]<='" + previousYMD.ToString("yyyyMMdd HH:mm:ss") + "'";
                }
                if (lineNo > 0)
                    c += " and [LineNo] = " + lineNo.ToString();

                connSql = GetConnection();
                galrarix.Access.ExecuteCommand(connSql, c);
                errorMessage = "";
                return true;
            }
            catch (System.Exception ex) { errorMessage += ex.Message; return false; }
            finally { galrarix.Access.ConnectionClose(connSql); }
        }

        /// <summary>
        /// Moves all annotation rows from one code to another. Identical codes return true without
        /// touching the database; an empty old or new code returns false with only the message
        /// prefix.
        /// </summary>
        public bool Rename(string oldCodeUnique, string newCodeUnique, out string errorMessage)
        {
            errorMessage = "";
            if (oldCodeUnique.Equals(newCodeUnique)) return true;

            errorMessage = "Annotation Rename " + oldCodeUnique + ">" + newCodeUnique + " error: ";
            if (oldCodeUnique.Length == 0 || newCodeUnique.Length == 0) return false;

            galrarix.Connection.ItemInstance connSql = null;
            try
            {
                string c = "update [dbo].[mdReportRows] set [ReportCode] = N" + galrarix.Library.Data.QuoteProtect(newCodeUnique, "'", true) + "WHERE [Category] = 95000 and [ReportCode]=N" + galrarix.Library.Data.QuoteProtect(oldCodeUnique, "'", true);

                connSql = GetConnection();
                galrarix.Access.ExecuteCommand(connSql, c);
                errorMessage = "";
                return true;
            }
            catch (System.Exception ex) { errorMessage += ex.Message; return false; }
            finally { galrarix.Access.ConnectionClose(connSql); }
        }
    }
}
