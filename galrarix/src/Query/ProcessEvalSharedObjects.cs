using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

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

        //------------------------------------------
        // REPORT ROWS
        //------------------------------------------
        /// <summary>
        /// The value in output outputIndex of a report rows total line (TOTAL, SUBTOTAL): its line formula, an
        /// expression in which the line number or line name of a line above stands for that line's value in the same
        /// output (the /reportrows window's formula lookup offers the lines above, by name). The formula is the one
        /// given, else the line's own from its report logic cell (&lt;LF:..._&gt;); a line without one has no value.
        /// The lines above are the rows read so far, hidden ones included (ReadRows drops them at the end).
        /// </summary>
        public object RowLogicTotalRange(int outputIndex, string formula)
        {
            if (formula.Length == 0)
            {
                string logic = LibStrings.FormatObject(CurrentRow.cell[queryItem.output.items.FindIndex(o => o.codePath.Equals("/ReportLogic"))].value);
                if (!LibStrings.FindBlock("<LF:", "_>", ref logic, out _, out formula) || formula.Trim().Length == 0)
                {
                    return null;
                }
            }
            int lineNoIndex = queryItem.output.items.FindIndex(o => o.codePath.Equals("/LineNo"));
            int lineNameIndex = queryItem.output.items.FindIndex(o => o.codePath.Equals("/LineName"));
            formula = Regex.Replace(formula, @"[A-Za-z_]\w*|\d+(\.\d+)?", m =>
            {
                for (int r = 0; r < dataResults.row.items.Count; r++)
                {
                    Data.RowItem line = dataResults.row.items[r];
                    if ((lineNoIndex >= 0 && LibStrings.FormatObject(line.cell[lineNoIndex].value).Equals(m.Value))
                        || (lineNameIndex >= 0 && LibStrings.FormatObject(line.cell[lineNameIndex].value).Equals(m.Value, StringComparison.OrdinalIgnoreCase)))
                    {
                        return "dataResults.row.items(" + r + ").cell(" + outputIndex + ").value";
                    }
                }
                return m.Value;
            });
            galrarix.Eval.Evaluator evaluator = new galrarix.Eval.Evaluator();
            evaluator.AddEnvironmentFunctions(this);
            return evaluator.Parse(formula).value;
        }

        /// <summary>A HIDDEN line with a line formula counts as a total line (ProcessReportRows): its value is found the same way.</summary>
        public object RowLogicHiddenRange(int outputIndex, string formula)
        {
            return RowLogicTotalRange(outputIndex, formula);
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

        /// <summary>The character of code, e.g. Chr(34) for the double quote that writeback puts in field values.</summary>
        public string Chr(int code)
        {
            return ((char)code).ToString();
        }

        public string Replace(string text, string find, string replacement)
        {
            return text.Replace(find, replacement);
        }

        public string ChQuote()
        {
            return "\"";
        }

        /// <summary>The text of buffer between the first start and the end that follows it, else defaultValue.</summary>
        public string FindSection(string buffer, string start, string end, string defaultValue)
        {
            int from = buffer.IndexOf(start);
            int to = from < 0 ? -1 : buffer.IndexOf(end, from + start.Length);
            return to < 0 ? defaultValue : buffer.Substring(from + start.Length, to - from - start.Length);
        }

        /// <summary>The value of the member called name of a JSON object's text, "" when it has none.</summary>
        public string JSONNamedValue(string json, string name)
        {
            Newtonsoft.Json.Linq.JToken value = Newtonsoft.Json.Linq.JObject.Parse(json)[name];
            return value == null ? "" : value.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)value : value.ToString(Newtonsoft.Json.Formatting.None);
        }

        public string UrlEncode(string value)
        {
            return LibStrings.UrlEncode(value);
        }

        public string JSONEncode(string value)
        {
            return LibStrings.JSONEncode(value);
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

        /// <summary>A relative date phrase ("DATE..." syntax of ResolverDates) or a plain date value; the phrase gives a date.</summary>
        public DateTime DateRelative(string value)
        {
            return DateRelative(value, false);
        }

        /// <summary>As DateRelative, the phrase keeping its time of day (date-time fields and outputs).</summary>
        public DateTime DateTimeRelative(string value)
        {
            return DateRelative(value, true);
        }

        private DateTime DateRelative(string value, bool allowForTime)
        {
            galrarix.Library.ResolverDates dates = new galrarix.Library.ResolverDates();
            if (dates._isRelativeDate(value))
            {
                if (!dates.Calculate(value, allowForTime, "", false))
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

        /// <summary>
        /// Whether the user's product settings grant access to the product coded productCode, as the sign-in's
        /// product log and the SQL builder read them: a product without settings for the user is granted.
        /// </summary>
        public bool UserProductAccess(string productCode)
        {
            galrarix.Schema.Product.Item product;
            if (!core.product.FindCode(productCode, out product))
            {
                return false;
            }
            foreach (galrarix.Server.ProductSettings.Item settings in CurrentUser().productSettings.runtime.items)
            {
                if (product.ID.Equals(settings.productID) && product.codeSub.Equals(settings.codeSub))
                {
                    return settings.accessGranted;
                }
            }
            return true;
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
        /// Registers content (a file's bytes, or their Base64 text) under id for the REST service's Content page
        /// (Content/?urlRegId=id), and returns id.
        /// </summary>
        public string UrlRegisterId(string id, object content)
        {
            byte[] binary = content as byte[];
            core._urlResisterList.Add(new Schema.Cache.UrlRegisterItem(id, binary == null ? LibStrings.FormatObject(content) : "", binary, false, false));
            return id;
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
