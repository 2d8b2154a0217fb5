/*
 * Core holds the shared state for one session: a server item built with a back reference to this
 * Core, product and client objects, several cache lists, the list of thread responses for
 * background work, query statistics and a sequence counter. LanguageGet resolves localized text,
 * creating the Localization object on first use and falling back to the default text or the
 * dictionary code. SequenceGet returns ids that wrap around. CoreStats keeps running query
 * counters and resets the daily counters when the day changes.
 */
using System;
using galrarix.Library;
using galrarix.Library.SerializeFast.IO;
using System.Security.Cryptography;
using System.Linq.Expressions;
using galrarix.Types;
using galrarix.Types.Query;
using System.Data.Common;

namespace galrarix
{    
    [Serializable]
    public class Core
    {
        
        /// <summary>
        /// Created in the constructor with this Core passed in, so it is never null after
        /// construction.
        /// </summary>
        public  Server.Item server;
        public  Schema.Product.List product = new galrarix.Schema.Product.List();

        public  galrarix.Client.Main client = new Client.Main();
        
       
        public bool silentRunning;
        public bool localCacheMode;
        public bool runAsService;
        public string localCacheDbPath = "";
        public string test = "";
        public string _gatewayCodeList = "";
        public string _gatewayCodeIsSelf = "";

        public Localization localization;

        public CoreStats stats = new CoreStats();

        public string appType = "";

        public Schema.Cache.List _webPageTableCache = new Schema.Cache.List();
        public Schema.Cache.List _webFinanceSpotCache = new Schema.Cache.List(); 
        public Schema.Cache.UrlRegisterList _urlResisterList = new Schema.Cache.UrlRegisterList(); 
        public Schema.Cache.List _userNotificationsCache = new Schema.Cache.List();
        
        public Schema.Cache.List _emailInternetCache = new Schema.Cache.List();
        public Query.Publish.List _publishListCache = new Query.Publish.List();
        public Schema.Cache.List _lookupDescGet = new Schema.Cache.List();
        
        public string _publishListCacheHashKey = "";
        /// <summary>
        /// Set to construction time, so the publish list cache counts as expired from the start.
        /// </summary>
        public DateTime _publishListCacheExpiresAt = DateTime.Now;

        public object _gateway;
        /// <summary>
        /// Background writebacks (see GnericAsync) add their response items here so their results
        /// can be found by id.
        /// </summary>
        public Schema.Response.List _threadResponse = new Schema.Response.List();
        public int _sequenceNo = 0;
        /// <summary>
        /// A boxed int used only as a lock target. Each Core gets its own boxed object, so
        /// SequenceGet serializes per instance.
        /// </summary>
        public object _sequenceLock = 0;

        public  Core()
        {
            this.server = new Server.Item(this);
        }

        public string LanguageGet(string dictCode, string languageCode, string defaultText)
        {
            return LanguageGet(dictCode, languageCode, defaultText, null);
        }

        /// <summary>
        /// Any exception, including one from localization startup, falls back to defaultText when
        /// it is non-empty, and otherwise to dictCode. For example, if the lookup throws and
        /// defaultText is "", the result is dictCode.
        /// </summary>
        public string LanguageGet(string dictCode, string languageCode, string defaultText, string p1)
        {
            try
            {
                LocalizationStartUp();

                string display = "";

                if (this.localization != null)
                {
                    if (p1 != null)
                        display = this.localization.GetTextLang(dictCode, languageCode, p1);
                    else
                        display = this.localization.GetTextLang(dictCode, languageCode);

                    // A "!!" prefix marks an unrecognised entry. It is replaced by defaultText
                    // only when defaultText is non-empty; otherwise the "!!" text is returned as
                    // is.
                    if (display.StartsWith("!!") && defaultText != null && defaultText.Length > 0)    // was a UNRECOGNSISED so can use the default text
                    {
                        return defaultText;
                    }

                    return display;
                }

                if (defaultText == null || defaultText.Length == 0)
                {
                    return dictCode;
                }
                else
                {
                    return defaultText;
                }
            }
            catch
            {
                if (defaultText != null && defaultText.Length > 0)
                {
                    return defaultText;
                }

                return dictCode;
            }
        }

        /// <summary>
        /// Creates Localization once per Core, but calls CheckStartUp on every lookup.
        /// </summary>
        public void LocalizationStartUp()
        {
            // can get call by the Client, Reporting, Workflow, etc

            if (this.localization == null)
            {
                this.localization = new Localization(this, false);
            }

            this.localization.CheckStartUp();

        }

        public int SequenceGet()
        {
            // Ids run from 1 to 99999. The call after 99999 returns 1.
            lock (this._sequenceLock)
            {
                this._sequenceNo++;
                if (this._sequenceNo > 99999) this._sequenceNo = 1;
                return this._sequenceNo;
            }
        }
         
        
        /// <summary>
        /// Static, so every Core instance in the process shares this one environment object.
        /// </summary>
        public static Client.Settings.Environment environment = new galrarix.Client.Settings.Environment();
    

    }

    public class CoreStatsQuery
    {
        public long count = 0;
        public long rowCount = 0;
        public long dataCount = 0;
        public long errorCount = 0;
        public int dayCount = 0;
        public DateTime date = DateTime.Now;
    }

    
    public class CoreStats  // stats from the session
    {
        public CoreStatsQuery queryTotal = new CoreStatsQuery();
        public CoreStatsQuery queryToday = new CoreStatsQuery();
        
        
        /// <summary>
        /// Counter updates are not locked, so concurrent calls can lose increments. Only the daily
        /// reset is locked, and it re-checks the day inside the lock so that only one caller
        /// resets. Data count is rows times columns; for example, 10 rows and 5 columns adds 50 to
        /// both dataCount totals.
        /// </summary>
        public void QueryStatsSet(bool doQueryCount,  int rowCount, int columnCount, int errorCount)
        {
            try
            {
                // CALLED BY A QUERY to set the query stats
                if (doQueryCount) { queryToday.count++; queryTotal.count++; }

                queryToday.rowCount += rowCount;
                if (errorCount > 0) { queryToday.errorCount += errorCount; queryTotal.errorCount += errorCount; }
                queryTotal.rowCount += rowCount;

                if (rowCount > 0)
                {
                    queryToday.dataCount += rowCount * columnCount;
                    queryTotal.dataCount += rowCount * columnCount;
                }

                // A new day is detected only by DayOfYear changing. The reset clears today's
                // counters and adds one to the total day count.
                if (DateTime.Now.DayOfYear != queryToday.date.DayOfYear)
                {
                    lock (queryToday)
                    {
                        if (DateTime.Now.DayOfYear != queryToday.date.DayOfYear)
                        {
                            queryToday.date = DateTime.Now;
                            queryToday.count = 0;
                            queryToday.rowCount = 0;
                            queryToday.dataCount = 0;
                            queryToday.errorCount = 0;
                            queryTotal.dayCount++;
                        }
                    }
                }
            }
            catch { }
        }

        

    }


    
}
