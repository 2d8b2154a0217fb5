/*
 * Fetches financial market data from web services and turns it into results for the query engine.
 * The two history methods read the filter values and build a request. They then hand the data to
 * _SystemWebPageListExecute through a WebPageTable detail query, which fills queryMainDetails. The
 * currency history method first fetches one rate per day and passes the joined JSON array in place
 * of a URL. The spot method fetches a single rate and splices a generated select statement into
 * the pending SQL command at the [_spotSQL] marker. Currency history and spot share
 * _core._webFinanceSpotCache, keyed by URL text, and every method reports its outcome through
 * queryItem.status and its boolean return.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Status;
using Newtonsoft.Json;
using System.Text;

namespace galrarix.Query
{
    /// <summary>
    /// ProcessSystem Class
    /// </summary>
    public partial class ProcessSystem
    {
        /// <summary>
        /// Access the webpage url link and return csv text
        /// </summary>
        public bool _FinancialDataHistYahooExecute(Guid userSessionID, Command.Item queryItem, global::galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            // Defaults used when a filter is absent, blank or "<ALL>": no ticker, a range from
            // twelve months ago up to now, a daily interval, and "30" as the cache value passed on
            // to WebPageTable.
            string tickerCodeDefault = "";
            DateTime dataRangeDef1 = DateTime.Now.AddMonths(-12);
            DateTime dataRangeDef2 = DateTime.Now;
            string intervalDef = "1d";
            string cacheMin = "30";

            try
            {
                //Define readable format
                queryMainDetails.dataResults = new global::galrarix.Query.Data.Results();
                queryMainDetails.dataResults.row = new global::galrarix.Query.Data.RowList();
                Data.Results rsList = new global::galrarix.Query.Data.Results();
                rsList.row = new global::galrarix.Query.Data.RowList();

                //Set local variables
                FilterItem filter;
                // Every filter below reads items[0] and keeps the default when that value is blank
                // or "<ALL>". Spaces are stripped from the ticker because it is placed in the URL
                // path.
                if (queryItem.filter.FindCodePath("/Code", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        tickerCodeDefault = filter.items[0].value.ToString().Trim().Replace(" ", "");
                    }
                }
                // Period holds a start in items[0] and an end in items[1]. Each is resolved by
                // ResolverDates when it starts with "DATE" in any letter case, otherwise it is
                // parsed by ValDate. items[1] is read without a count check, so a Period with one
                // value throws and is reported by the catch below.
                if (queryItem.filter.FindCodePath("/Period", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        string dText = filter.items[0].value.ToString().Trim();
                        if (dText.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            galrarix.Library.ResolverDates rDate = new galrarix.Library.ResolverDates();
                            rDate.Calculate(dText, false, "", false);
                            dataRangeDef1 = rDate.result;
                        }
                        else
                        {
                            dataRangeDef1 = galrarix.Library.Data.ValDate(dText);
                        }

                        // The end of the range is resolved the same way as the start.
                        dText = filter.items[1].value.ToString().Trim();
                        if (dText.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                        {
                            galrarix.Library.ResolverDates rDate = new galrarix.Library.ResolverDates();
                            rDate.Calculate(dText, false, "", false);
                            dataRangeDef2 = rDate.result;
                        }
                        else
                        {
                            dataRangeDef2 = galrarix.Library.Data.ValDate(dText);
                        }
                    }
                }
                if (queryItem.filter.FindCodePath("/Interval", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        // For example, an interval of "1 D" becomes "1d".
                        intervalDef = filter.items[0].value.ToString().Replace(" ", "").Trim().ToLower();
                    }
                }
                if (queryItem.filter.FindCodePath("/CacheQueryMin", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        cacheMin = filter.items[0].value.ToString().Replace(" ", "").Trim();
                    }
                }

                //hist
                string urlLink = "https://query2.finance.yahoo.com/v7/finance/download/{Code}?period1={StartDate}&period2={EndDate}&interval={Interval}&events=history&includeAdjustedClose=true";
                urlLink = urlLink.Replace("{Code}", tickerCodeDefault);
                urlLink = urlLink.Replace("{Interval}", intervalDef);
                // Each range end goes through ValDateUnix and ValLong, then a long integer
                // division by 1000 that truncates any remainder, before it fills period1 or
                // period2.
                string uUnixDef1 = ((galrarix.Library.Data.ValLong(galrarix.Library.Data.ValDateUnix(dataRangeDef1))) / 1000).ToString().Trim(); 
                string uUnixDef2 = ((galrarix.Library.Data.ValLong(galrarix.Library.Data.ValDateUnix(dataRangeDef2)))/1000).ToString().Trim(); 
                urlLink = urlLink.Replace("{StartDate}", uUnixDef1);
                urlLink = urlLink.Replace("{EndDate}", uUnixDef2);

                //Table
                Command.Item getData = new Command.Item(QueryMode.Detail, "System", "WebPageTable");
                getData.filter.Add(new FilterItem("/UrlLink", FilterOperator.Equal, urlLink));
                getData.filter.Add(new FilterItem("/CacheQueryMin", FilterOperator.Equal, cacheMin));
                getData.filter.Add(new FilterItem("/ContentType", FilterOperator.Equal, "application/csv"));
                getData.filter.Add(new FilterItem("/SetDataTypeIsNum", FilterOperator.Equal, "Open,High,Low,Close,Adj Close,Volume"));
                getData.filter.Add(new FilterItem("/SetDataTypeIsDate", FilterOperator.Equal, "Date"));
                getData.output.Add(new OutputItem("D1", OutputFunction.None));
                getData.output.Add(new OutputItem("N1", OutputFunction.None));
                getData.output.Add(new OutputItem("N2", OutputFunction.None));
                getData.output.Add(new OutputItem("N3", OutputFunction.None));
                getData.output.Add(new OutputItem("N4", OutputFunction.None));
                getData.output.Add(new OutputItem("N5", OutputFunction.None));
                getData.output.Add(new OutputItem("N6", OutputFunction.None));
                // queryMainDetails.table is pointed at the product's WebPageTable definition so
                // that the delegated call, which receives this method's queryMainDetails, runs
                // against that table.
                queryMainDetails.product.table.FindCode("WebPageTable", out queryMainDetails.table);
                getData.options = new Command.Options();

                //Query
                if (_SystemWebPageListExecute(userSessionID, getData, queryMainDetails))
                {
                    ((Command.Objects.MainDetails)queryItem.details).sqlStatement = queryMainDetails.sqlStatement;
                    // On success the caller's details carry the sqlStatement produced by the
                    // delegated query, and the status is marked OK.
                    queryItem.status.category = Status.Category.OK;
                    return true;
                }
                else
                {
                    // On failure the delegated query's own status is preferred; if it still reads
                    // OK, a generic error is built that names the ticker and this method.
                    if (getData.status.category != Status.Category.OK)
                    {
                        queryItem.status = getData.status;
                    }
                    else
                    {
                        queryItem.status = new Status.Item(Status.Category.Error, "", tickerCodeDefault, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    }
                    return false;
                }
            }
            catch (Exception exception)
            {
                // Any exception, such as a bad filter index, is counted with the same stats call
                // used on the error exits of the other methods. It is returned as an error status
                // holding the message and the ticker.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                queryItem.status = new Status.Item(Status.Category.Error, "", exception.Message + "\r\n" + tickerCodeDefault, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return false;
            }

        }

        /// <summary>
        /// Access the webpage url link and return csv text
        /// </summary>
        public bool _FinancialDataHistExecute(Guid userSessionID, Command.Item queryItem, global::galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            // The category defaults to CURRENCY, and a fixed key text is used when no access key
            // is supplied.
            string dataCategoryDef = "CURRENCY";
            string tickerCodeDefault = "";
            string webAccessKey = "";

            try
            {
                //Define readable format
                queryMainDetails.dataResults = new global::galrarix.Query.Data.Results();
                queryMainDetails.dataResults.row = new global::galrarix.Query.Data.RowList();
                Data.Results rsList = new global::galrarix.Query.Data.Results();
                rsList.row = new global::galrarix.Query.Data.RowList();

                //Set local variables
                FilterItem filter;
                // Category is required. Without that filter the method fails at once, and no stats
                // call is made. A blank or "<ALL>" value falls back to CURRENCY.
                if (!queryItem.filter.FindCodePath("/Category", out filter))
                {
                    queryItem.status = new Status.Item(Status.Category.Error, "", "Missing Category", "");
                    return false;
                }
                dataCategoryDef = filter.items[0].value.ToString().Trim();
                if (dataCategoryDef.Length == 0 || dataCategoryDef.Equals("<ALL>")) dataCategoryDef = "CURRENCY";
                if (queryItem.filter.FindCodePath("/Code", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        // The ticker is kept untrimmed here; the CURRENCY branch strips spaces
                        // from it later.
                        tickerCodeDefault = filter.items[0].value.ToString();
                    }
                }
                if (queryItem.filter.FindCodePath("/AccessKey", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        webAccessKey = filter.items[0].value.ToString().Trim();
                    }
                }
                if (webAccessKey.Trim().Length == 0 || webAccessKey.Equals("<ALL>")) webAccessKey = "YOUR_ACCESS_KEY";

                string hisDateRange1 = "";
                string hisDateRange2 = "";
                // In DateRange, items[0] is the start and items[1] is the end; the end is guarded
                // by a count check. A value containing upper-case "DATE" is resolved by
                // ResolverDates and formatted back to text. Both kinds therefore end as strings
                // that IsDate checks later. Unlike the quote method, this match is case-sensitive.
                if (queryItem.filter.FindCodePath("/DateRange", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        hisDateRange1 = filter.items[0].value.ToString().Trim();
                        if (hisDateRange1.Contains("DATE"))
                        {
                            galrarix.Library.ResolverDates rDate = new galrarix.Library.ResolverDates();
                            rDate.Calculate(hisDateRange1, false, "", false);
                            hisDateRange1 = galrarix.Library.Strings.FormatObject(rDate.result);
                        }
                    }
                    if (filter.items.Count > 1 && filter.items[1].value.ToString().Trim().Length > 0 && !filter.items[1].value.ToString().Trim().Equals("<ALL>"))
                    {
                        hisDateRange2 = filter.items[1].value.ToString().Trim();
                        if (hisDateRange2.Contains("DATE"))
                        {
                            galrarix.Library.ResolverDates rDate = new galrarix.Library.ResolverDates();
                            rDate.Calculate(hisDateRange2, false, "", false);
                            hisDateRange2 = galrarix.Library.Strings.FormatObject(rDate.result);
                        }
                    }
                }

                // This template URL, with START-DATE and END-DATE tokens, serves only as the cache
                // key. The actual per-day requests use a different URL that is built after the
                // cache lookup.
                string urlLink = "https://api.exchangeratesapi.io/history?start_at=START-DATE&end_at=END-DATE";

                if (dataCategoryDef.Equals("CURRENCY", StringComparison.OrdinalIgnoreCase))
                {
                    // A CURRENCY ticker is reduced to six letters: the first three are the base
                    // and the last three are the symbol. For example, "eur/usd" becomes "EURUSD",
                    // which gives base=EUR and symbols=USD.
                    tickerCodeDefault = tickerCodeDefault.ToUpper().Replace("-", "").Replace(" ", "").Replace("/", "");
                    urlLink += "&base=" + galrarix.Library.Strings.MidZ(tickerCodeDefault, 0, 3) +
                                "&symbols=" + galrarix.Library.Strings.Right(tickerCodeDefault, 3);
                }

                // Range
                DateTime dateRange1 = DateTime.Now.AddDays(-30);
                DateTime dateRange2 = DateTime.Now;
                if (hisDateRange1.Length > 0 && galrarix.Library.Data.IsDate(hisDateRange1))
                {
                    dateRange1 = galrarix.Library.Data.ValDate(hisDateRange1);
                    urlLink = urlLink.Replace("START-DATE", dateRange1.ToString("yyyy-MM-dd"));
                }
                if (hisDateRange2.Length > 0 && galrarix.Library.Data.IsDate(hisDateRange2))
                {
                    dateRange2 = galrarix.Library.Data.ValDate(hisDateRange2);
                    urlLink = urlLink.Replace("END-DATE", dateRange2.ToString("yyyy-MM-dd"));
                }
                // The salt is today's yyyyMMdd, so the key changes daily and a cached history is
                // not reused on a later day. Tokens still unreplaced get one month ago and today;
                // they change only the key, while the loop keeps using dateRange1 and dateRange2.
                urlLink = urlLink + "&salt=" + DateTime.Now.ToString("yyyyMMdd");
                urlLink = urlLink.Replace("START-DATE", DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                urlLink = urlLink.Replace("END-DATE", DateTime.Now.ToString("yyyy-MM-dd"));

                // Cache
                bool alreadyCached = false;
                string buffer = "";
                galrarix.Schema.Cache.Item itemWeb;
                // A cache hit with a non-empty buffer skips the fetch entirely. The empty catch
                // means any failure while reading the entry simply leads to a fresh fetch.
                if (_core._webFinanceSpotCache.FindCode(urlLink, out itemWeb))
                {
                    try
                    {
                        buffer = itemWeb.buffer;
                    }
                    catch
                    {
                    }
                }

                // Common
                if (!alreadyCached && buffer.Length == 0)
                {
                    // Contact the WebSite
                    string cacheKey = urlLink;
                    // Per-day request template: @DATE@ is filled on each loop pass, base and
                    // symbols come from the same six-letter ticker, and the access key is
                    // appended.
                    urlLink = "https://api.exchangeratesapi.io/v1/@DATE@";
                    urlLink = urlLink + "?base=" + galrarix.Library.Strings.MidZ(tickerCodeDefault, 0, 3) +
                                    "&symbols=" + galrarix.Library.Strings.Right(tickerCodeDefault, 3);
                    urlLink = urlLink + "&access_key=" + webAccessKey;
                    if (webAccessKey.Equals("YOUR_ACCESS_KEY")) urlLink = urlLink.Replace("https:","http:");
                    // The loop includes both ends, so the default 30-day range makes 31 requests.
                    // An end before the start gives a negative count, no requests and a buffer of
                    // "[]", which is still cached.
                    int iDays = galrarix.Library.Data.ValInt((dateRange2-dateRange1).TotalDays);
                    System.Text.StringBuilder res = new System.Text.StringBuilder(7000);
                    for (int i=0; i<=iDays; i++)
                    {
                        var buf = "";
                        string dStr = dateRange1.AddDays(i).ToString("yyyy-MM-dd");
                        string urlDate = urlLink.Replace("@DATE@", dStr);
                        buf = galrarix.Library.Misc.WebPageGet(urlDate);

                        if (buf.Contains("https_access_restricted"))
                        {
                            urlLink = urlLink.Replace("https:", "http:");
                            urlDate = urlDate.Replace("https:", "http:");
                            buf = galrarix.Library.Misc.WebPageGet(urlDate);
                        }
                        // A failing response on any day aborts the whole method with the response
                        // body and that day's URL. Days already fetched are discarded and nothing
                        // is cached.
                        if (buf.Contains("base_currency_access_restricted"))
                        {
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Free accounts are restricted to a limited set of currencies like EURUSD. Create a BASIC or PRO account access code on the site https://manage.exchangeratesapi.io/plan\r\n" + buf + "\r\n\r\n" + urlDate, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                            return false;
                        }
                        // Any response without "success":true, such as an error body, also aborts.
                        if (!buf.Contains("\"success\":true"))
                        {
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Free accounts are restricted to a limited set of currencies like EURUSD, only 1000 calls per hour and limited to one month.\r\n" + "Create a BASIC or PRO account access code on the site https://manage.exchangeratesapi.io/plan\r\n" + buf + "\r\n\r\n" + urlDate, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                            return false;
                        }

                        // Cuts one day's JSON down to start at "date". With the sample below,
                        // prefixing "{" and dropping the rates brace gives
                        // {"date":"2020-10-30","rates":"AUD":1.2241},"unit":"per AUD"}, since that
                        // sample has no "}}" to shorten.
                        buf = "{" + galrarix.Library.Strings.MidZ(buf, buf.IndexOf("\"date\""), 10000).Replace("rates\":{", "rates\":").Replace("}}", "}");
                        //{"success":true,"timestamp":1604048225,"base":"AUD","date":"2020-10-30","rates":{"AUD":1.2241},"unit":"per AUD"}
                        string foundTxt;
                        string replaceTxt;
                        // When FindBlock locates the rates part, it is replaced by rates plus a
                        // quote and the text from its last colon, and a closing brace is appended.
                        // This keeps only the number after the final key, which WebPageTable reads
                        // as the numeric "rates" column.
                        if (galrarix.Library.Strings.FindBlock("rates", "}", ref buf, out replaceTxt, out foundTxt))
                        {
                            string lastPart = galrarix.Library.Strings.MidZ(foundTxt, foundTxt.LastIndexOf(":"), 1000);
                            buf = buf.Replace(replaceTxt, "rates\""+lastPart) + "}";
                        }
                        // Days are joined with commas in date order and later wrapped in [] to
                        // form one JSON array.
                        if (res.Length == 0)
                        {
                            res.Append(buf);
                        } else
                        {
                            res.Append("," + buf);
                        }
                    }
                    buffer = "[" + res.ToString() + "]";

                    // Cache results
                    var dWebCacheMin = 600.0;
                    if (dWebCacheMin >= 1)
                    {
                        itemWeb = new galrarix.Schema.Cache.Item(cacheKey, buffer, "", null, dWebCacheMin);
                        _core._webFinanceSpotCache.CleanExpired(false);
                        _core._webFinanceSpotCache.Add(itemWeb);
                    }
                }

                // Results
                Command.Item getData = new Command.Item(QueryMode.Detail, "System", "WebPageTable");
                // The JSON array itself goes into /UrlLink instead of an address. The outputs D1
                // and N1 take the date and the rate, typed by the date and numeric column filters.
                // CacheQueryMin is fixed at "30".
                getData.filter.Add(new FilterItem("/UrlLink", FilterOperator.Equal, buffer));
                getData.filter.Add(new FilterItem("/CacheQueryMin", FilterOperator.Equal, "30"));
                getData.filter.Add(new FilterItem("/ContentType", FilterOperator.Equal, "application/json"));
                getData.filter.Add(new FilterItem("/SetDataTypeIsNum", FilterOperator.Equal, "rates"));
                getData.filter.Add(new FilterItem("/SetDataTypeIsDate", FilterOperator.Equal, "date"));
                getData.output.Add(new OutputItem("D1", OutputFunction.None));
                getData.output.Add(new OutputItem("N1", OutputFunction.None));
                queryMainDetails.product.table.FindCode("WebPageTable", out queryMainDetails.table);
                getData.options = new Command.Options();

                //Query
                if (_SystemWebPageListExecute(userSessionID, getData, queryMainDetails))
                {
                    queryItem.status.category = Status.Category.OK;
                    return true;
                }
                else
                {
                    // The failure handling follows the quote method, but the generic error names
                    // the category and the ticker.
                    if (getData.status.category != Status.Category.OK)
                    {
                        queryItem.status = getData.status;
                    }
                    else
                    {
                        queryItem.status = new Status.Item(Status.Category.Error, "", dataCategoryDef + "/" + tickerCodeDefault, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    }
                    return false;
                }

            }
            catch (Exception exception)
            {
                // Exceptions are counted and reported with the category and ticker appended to the
                // message.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                queryItem.status = new Status.Item(Status.Category.Error, "", exception.Message + "\r\n" + dataCategoryDef + "/" + tickerCodeDefault, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Technical Analysis Spot data
        /// </summary>
        public bool _FinancialDataSpotExecute(Guid userSessionID, Command.Item queryItem, global::galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            // sqlCommand and buffer2 hold the generated select and the raw web response; these two
            // values are also what the cache stores. An empty tickerDateDef means the latest rate,
            // and cachedMins "2.0" sets the cache time.
            string dataCategoryDef = "CURRENCY";
            string tickerCodeDefault = "";
            string cachedMins = "2.0"; //minutes
            string tickerDateDef = "";
            string sqlCommand = "";
            string buffer2 = ""; //web response
            string webAccessKey = "";

            try
            {
                //Define readable format
                queryMainDetails.dataResults = new Data.Results();
                queryMainDetails.dataResults.row = new Data.RowList();
                Data.Results rsList = new Data.Results();
                rsList.row = new Data.RowList();

                //Set local variables
                FilterItem filter;
                // Category is required; a blank or "<ALL>" value falls back to CURRENCY.
                if (!queryItem.filter.FindCodePath("/Category", out filter))
                {
                    queryItem.status = new Status.Item(Status.Category.Error, "", "Missing Catetory", "");
                    return false;
                }
                dataCategoryDef = filter.items[0].value.ToString().Trim();
                if (dataCategoryDef.Length == 0 || dataCategoryDef.Equals("<ALL>")) dataCategoryDef = "CURRENCY";
                if (queryItem.filter.FindCodePath("/Code", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        tickerCodeDefault = filter.items[0].value.ToString().Trim();
                    }
                }
                if (queryItem.filter.FindCodePath("/AccessKey", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        webAccessKey = filter.items[0].value.ToString().Trim();
                    }
                }
                if (webAccessKey.Trim().Length == 0 || webAccessKey.Equals("<ALL>")) webAccessKey = "YOUR_ACCESS_KEY";
                if (queryItem.filter.FindCodePath("/CacheQueryMin", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        // The cache time is upper-cased with spaces removed, and ValDouble parses
                        // it later.
                        cachedMins = filter.items[0].value.ToString().Trim().ToUpper().Replace(" ", "");
                    }
                }
                // SpotDate "LASTEST" in any letter case means the latest rate. Text containing
                // "DATE" is resolved by ResolverDates. Anything else is kept and used only if
                // IsDate accepts it.
                if (queryItem.filter.FindCodePath("/SpotDate", out filter))
                {
                    if (filter.items[0].value.ToString().Trim().Length > 0 && !filter.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        tickerDateDef = filter.items[0].value.ToString().Trim();
                        if (tickerDateDef.Equals("LASTEST", StringComparison.OrdinalIgnoreCase))
                        {
                            tickerDateDef = "";
                        }
                        else if (tickerDateDef.Contains("DATE"))
                        {
                            galrarix.Library.ResolverDates rDate = new galrarix.Library.ResolverDates();
                            rDate.Calculate(tickerDateDef, false, "", false);
                            tickerDateDef = galrarix.Library.Strings.FormatObject(rDate.result);
                        }
                    }
                }

                if (dataCategoryDef.Length == 0) dataCategoryDef = "CURRENCY";

                // For CURRENCY the six-letter ticker supplies base and symbols; for example,
                // "GBP-USD" gives base GBP and symbols USD.
                string urlLink = "https://api.exchangeratesapi.io/latest?";

                if (dataCategoryDef.Equals("CURRENCY", StringComparison.OrdinalIgnoreCase))
                {
                    tickerCodeDefault = tickerCodeDefault.ToUpper().Replace("-", "").Replace(" ", "").Replace("/", "");
                    urlLink += "&base=" + galrarix.Library.Strings.MidZ(tickerCodeDefault, 0, 3) +
                                 "&symbols=" + galrarix.Library.Strings.Right(tickerCodeDefault, 3);
                }

                // A valid spot date replaces /latest with a /yyyy-MM-dd path. Only latest requests
                // get the daily salt, so a cached latest rate is not reused after the day changes.
                if (tickerDateDef.Length > 0 && galrarix.Library.Data.IsDate(tickerDateDef))
                {
                    urlLink = urlLink.Replace("/latest", "/" + galrarix.Library.Data.ValDate(tickerDateDef).ToString("yyyy-MM-dd"));
                } else
                    urlLink = urlLink + "&salt=" + DateTime.Now.ToString("yyyyMMdd");

                // The full URL, access key included, is both the request and the cache key.
                urlLink = urlLink + "&access_key=" + webAccessKey;
                if (webAccessKey.Equals("YOUR_ACCESS_KEY")) urlLink = urlLink.Replace("https:","http:");

                // Cache
                bool alreadyCached = false;
                galrarix.Schema.Cache.Item itemWeb;
                // On a cache hit, buffer holds the select statement and buffer2 the raw response.
                // A non-empty statement is spliced straight in and the fetch is skipped. If only
                // the response is present, it is reparsed below without a new request.
                if (_core._webFinanceSpotCache.FindCode(urlLink, out itemWeb))
                {
                    try
                    {
                        sqlCommand = itemWeb.buffer;
                        buffer2 = itemWeb.buffer2;
                    }
                    catch
                    {
                    }
                    if (sqlCommand.Length > 0)
                    {
                        alreadyCached = true;
                        queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_spotSQL]", sqlCommand);
                        // In debug mode the final command is exposed on dataResults.debug, which
                        // is created on first use.
                        if (queryItem.debug)
                        {
                            if (queryMainDetails.dataResults.debug == null) queryMainDetails.dataResults.debug = new Data.Debug();
                            queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                        }
                    }
                }

                // Common
                if (!alreadyCached)
                {
                    // Contact the WebSite
                    if (buffer2.Length == 0)
                    {
                        // The web page is fetched only when no cached response exists. The error
                        // checks below return false before anything is cached.
                        buffer2 = galrarix.Library.Misc.WebPageGet(urlLink);
                        if (buffer2.Contains("https_access_restricted"))
                        {
                            urlLink = urlLink.Replace("https:", "http:");
                            buffer2 = galrarix.Library.Misc.WebPageGet(urlLink);
                        }
                        if (buffer2.Contains("base_currency_access_restricted"))
                        {
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Free accounts are restricted to a limited set of currencies like EURUSD. Create a BASIC or PRO account access code on the site https://manage.exchangeratesapi.io/plan\r\n" + buffer2, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                            return false;
                        }
                        if (!buffer2.Contains("\"success\":true"))
                        {
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Free accounts are restricted to a limited set of currencies like EURUSD and only 1000 calls per hour . Create a BASIC or PRO account access code on the site https://manage.exchangeratesapi.io/plan\r\n" + buffer2, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                            return false;
                        }
                    }

                    // Handle Buffer Results Format .... "rates":{"CAD":1.5622},...}
                    string value = "0";
                    // If parsing fails, the price and change are "0" and the date is now, written
                    // as a quoted 'yyyyMMdd HH:mm:ss' SQL literal.
                    string spot = "0";
                    string dateStr = "'" + DateTime.Now.ToString("yyyyMMdd HH:mm:ss") + "'";
                    // A response containing "(400) Bad Request" skips parsing and keeps those
                    // defaults.
                    if (!buffer2.Contains("(400) Bad Request"))
                    {
                        string found;
                        string foundValue;
                        // The target currency is the last three letters of the ticker. For a
                        // response like "rates":{"CAD":1.5622} and ticker EURCAD, the text after
                        // "CAD": up to the brace yields 1.5622. ValDouble and SqlNum turn that
                        // into SQL number text.
                        string symbol = galrarix.Library.Strings.Right(tickerCodeDefault, 3).ToUpper();
                        if (galrarix.Library.Strings.FindBlock("\"" + symbol + "\":", "}", ref buffer2, out found, out foundValue))
                        {
                            value = galrarix.Library.Data.SqlNum(galrarix.Library.Data.ValDouble(foundValue.Replace("\"", "").Trim()));
                            spot = value;
                        }
                        // The date from the response is formatted by SqlDate and replaces the
                        // current-time default.
                        if (galrarix.Library.Strings.FindBlock("\"date\":", "}", ref buffer2, out found, out foundValue))
                        {
                            dateStr = galrarix.Library.Data.SqlDate(galrarix.Library.Data.ValDate(foundValue.Replace("\"", "")));
                        }
                    }
                    // Builds a one-row select in which SpotPrice, SpotC and SpotCP all carry the
                    // same value. The caller's command must contain [_spotSQL] for this to take
                    // effect.
                    sqlCommand = "select convert(datetime,[_SpotDate]) as SpotDate,[_SpotPrice] as SpotPrice,[_SpotC] as SpotC,[_SpotCP] as SpotCP"
                                    .Replace("[_SpotDate]", dateStr)
                                    .Replace("[_SpotPrice]", value)
                                    .Replace("[_SpotC]", spot)
                                    .Replace("[_SpotCP]", spot);

                    // Set results
                    queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_spotSQL]", sqlCommand);
                    if (queryItem.debug)
                    {
                        if (queryMainDetails.dataResults.debug == null) queryMainDetails.dataResults.debug = new Data.Debug();
                        queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                    }

                    // Cache results
                    var dWebCacheMin = 120.0;
                    // The lifetime is ValDouble(cachedMins)*60, so the default "2.0" gives 120,
                    // the same as the fallback. A non-numeric or non-positive value keeps 120. A
                    // tiny value like 0.01 gives 0.6 and skips caching.
                    if (cachedMins.Length > 0 && galrarix.Library.Data.ValDouble(cachedMins) > 0)
                    {
                        dWebCacheMin = galrarix.Library.Data.ValDouble(cachedMins) * 60;
                    }
                    if (dWebCacheMin >= 1)
                    {
                        // The entry is stored under the final URL with both the statement and the
                        // raw response, so a later hit can reuse either.
                        itemWeb = new galrarix.Schema.Cache.Item(urlLink, sqlCommand, buffer2, null, dWebCacheMin);
                        _core._webFinanceSpotCache.CleanExpired(false);
                        _core._webFinanceSpotCache.Add(itemWeb);
                    }
                }

                // No rows are added to dataResults here; this method's output is the rewritten
                // sqlStatement.command.
                queryItem.status.category = Status.Category.OK;
                return true;

            }
            catch (Exception exception)
            {
                // Exceptions are counted and reported with the category and ticker appended to the
                // message.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                queryItem.status = new Status.Item(Status.Category.Error, "", exception.Message + "\r\n" + dataCategoryDef + "/" + tickerCodeDefault, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

    }
}
