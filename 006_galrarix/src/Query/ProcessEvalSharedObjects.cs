using System;
using System.Collections.Generic;
using System.Net;

namespace galrarix.Query
{
    using LibData = global::galrarix.Library.Data;
    using LibStrings = global::galrarix.Library.Strings;

    /// <summary>
    /// The environment object handed to galrarix.Eval.Evaluator.AddEnvironmentFunctions. Its
    /// public methods are the functions that expression text calls by name (Now(), DateAddDays(),
    /// RowSkip(...), UserName() ...) and its fields carry the query and row state between the
    /// query process and those functions: the process sets queryItem, CurrentRow, PreviousRow and
    /// the output indexes before each evaluation, and reads back result, _rowSkip and
    /// _newRowAfter afterwards.
    /// </summary>
    public class ProcessEvalSharedObjects
    {
        public Core core;
        public Command.Item queryItem;
        public string _restUsid = "";
        public bool testMode = false;

        // Set by a function to replace the evaluated value of the current expression.
        public object result;

        // Output position of the expression being evaluated.
        public int outputIndex = -1;
        public int outputCurrentIndex = -1;
        public int columnIndex = 0;

        // Row state of the running query.
        public Data.RowItem CurrentRow;
        public Data.RowItem PreviousRow;
        public List<Data.RowItem> CurrentRowSubQuery = new List<Data.RowItem>();
        public List<Data.RowItem> PreviousRowSubQuery = new List<Data.RowItem>();
        public Data.Results dataResults;
        public List<Data.Results> _subDataResultsCacheList;
        public Command.Objects.MainDetails _unionQueryDetails;
        public Command.Objects.RowTotalsWeightAverageWorkList _weightAverageList;
        public bool StartOfReport = true;
        public bool EndOfReport = false;
        public int _dataRowCount = 0;

        // Row skipping: _rowSkip drops the current row; _rowSkipExceptForTotals (1-4) keeps only
        // total levels; _rowSkipWhereSubTotalsOverOneRow drops sub totals over a single row.
        public bool _rowSkip = false;
        public int _rowSkipExceptForTotals = 0;
        public int _rowSkipWhereSubTotalsOverOneRow = 0;

        // A row to insert after the current one.
        public Data.RowItem _newRowAfter;
        public bool _includeTotalRowsPresent = false;

        // Report rows sections.
        public int reportRowsRowStartIndex = -1;
        public int reportRowsRowFinishIndex = -1;
        public bool reportRowsHideSection = false;

        public int transposeDataFromColumnIndex = 0;

        public Schema.GeneralList.List _valueStoreList;
        public Client.Settings.Email.Item emailSettings;

        public galrarix.Library.JintExtend.IO_MqttClient mqttClient;
        public string mqttClientHandle = "";

        public ProcessEvalSharedObjects()
        {
        }

        //------------------------------------------
        // ROWS
        //------------------------------------------
        /// <summary>Skips the current row when condition is true; returns the flag.</summary>
        public bool RowSkip(object condition)
        {
            _rowSkip = LibData.IsYes(condition);
            return _rowSkip;
        }

        public void ValueStoreSet(string code, object value)
        {
            if (_valueStoreList == null)
            {
                _valueStoreList = new Schema.GeneralList.List();
            }
            Schema.GeneralList.Item item;
            if (_valueStoreList.FindCode(code, out item))
            {
                item.tag = value;
            }
            else
            {
                _valueStoreList.Add(new Schema.GeneralList.Item(code, "", value));
            }
        }

        public object ValueStoreGet(string code)
        {
            Schema.GeneralList.Item item;
            if (_valueStoreList != null && _valueStoreList.FindCode(code, out item))
            {
                return item.tag;
            }
            return "";
        }

        //------------------------------------------
        // VALUES AND TEXT
        //------------------------------------------
        public double Val(object value)
        {
            return LibData.ValDouble(value);
        }

        public bool IsYes(object value)
        {
            return LibData.IsYes(value);
        }

        public bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        public bool IsNullOrBlank(object value)
        {
            return IsNull(value) || value.ToString().Trim().Length == 0;
        }

        public bool IsDate(object value)
        {
            return LibData.IsDate(value);
        }

        public string Lower(object value)
        {
            return LibStrings.FormatObject(value).ToLower();
        }

        public string Left(object value, int length)
        {
            string s = LibStrings.FormatObject(value);
            return length >= s.Length ? s : s.Substring(0, Math.Max(0, length));
        }

        public int Len(object value)
        {
            return IsNull(value) ? 0 : LibStrings.FormatObject(value).Length;
        }

        /// <summary>Format('HHmmss', Now()): the format comes first, as expressions write it.</summary>
        public string Format(string format, object value)
        {
            IFormattable f = value as IFormattable;
            return f != null ? f.ToString(format, null) : LibStrings.FormatObject(value);
        }

        public string Guid()
        {
            return System.Guid.NewGuid().ToString();
        }

        //------------------------------------------
        // DATES
        //------------------------------------------
        public DateTime Now()
        {
            return DateTime.Now;
        }

        public DateTime Today()
        {
            return DateTime.Today;
        }

        public DateTime Date(object value)
        {
            return LibData.ValDate(value);
        }

        public DateTime CDate(object value)
        {
            return LibData.ValDateTime(value);
        }

        /// <summary>A relative date phrase ("DATE..." syntax of ResolverDates) or a plain date value.</summary>
        public DateTime DateRelative(string value)
        {
            galrarix.Library.ResolverDates dates = new galrarix.Library.ResolverDates();
            if (dates._isRelativeDate(value))
            {
                if (!dates.Calculate(value, true, "", false))
                {
                    throw new Exception(dates.errorMessage);
                }
                return dates.result;
            }
            return LibData.ValDateTime(value);
        }

        public DateTime DateAddYears(DateTime value, int add) { return LibData.DateAddYears(value, add); }
        public DateTime DateAddMonths(DateTime value, int add) { return LibData.DateAddMonths(value, add); }
        public DateTime DateAddDays(DateTime value, double add) { return LibData.DateAddDays(value, add); }
        public DateTime DateAddHours(DateTime value, double add) { return LibData.DateAddHours(value, add); }
        public DateTime DateAddMinutes(DateTime value, double add) { return LibData.DateAddMinutes(value, add); }
        public DateTime DateAddSeconds(DateTime value, double add) { return LibData.DateAddSeconds(value, add); }
        public DateTime DateAddMilliseconds(DateTime value, double add) { return LibData.DateAddMilliseconds(value, add); }

        //------------------------------------------
        // USER OF THE QUERY
        //------------------------------------------
        private galrarix.Server.User.Item CurrentUser()
        {
            Command.Objects.MainDetails details = queryItem == null ? null : queryItem.details as Command.Objects.MainDetails;
            if (details == null || details.userSession == null || details.userSession.user == null)
            {
                throw new Exception("No user session for this expression");
            }
            return details.userSession.user;
        }

        public string UserName()
        {
            return CurrentUser().code;
        }

        public string UserEmail()
        {
            return CurrentUser().email;
        }

        public bool UserIsAdmin()
        {
            return CurrentUser().adminRights;
        }

        //------------------------------------------
        // WEB AND MAIL
        //------------------------------------------
        public string UrlContentGet(string url)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// Fetches url signed in as the holder of userToken, sent in the Authorization header as the REST service reads
        /// it: a feed key (SLCS_) as it is, a user token after "JalraNex:".
        /// </summary>
        public string UrlContentGet(string url, string userToken)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                client.Headers[HttpRequestHeader.Authorization] = userToken.StartsWith("SLCS_") ? userToken : "JalraNex:" + userToken;
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// Sends a mail through settings, or emailSettings when settings is null. Returns "" when
        /// sent, else the error text.
        /// </summary>
        public string Email(string from, string to, string cc, string subject, string message, int priority, bool isHtml, string bcc, Client.Settings.Email.Item settings)
        {
            string errMess;
            galrarix.Library.Email.SysApp mail = new galrarix.Library.Email.SysApp(settings ?? emailSettings);
            mail.Send(from, to, cc, bcc, subject, message, priority.ToString(), isHtml, out errMess);
            return errMess;
        }
    }
}
