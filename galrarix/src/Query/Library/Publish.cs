/*
 * Manages published queries kept in the server settings store, and the files cached for them on
 * disk. Each item is a serialized string under a key such as "Publish.Query.group.code", with
 * hidden copies under "Publish!Query." and backups under "PubBk."; ListGet, Find, Update and
 * Delete read and write these keys. Cache file names join a per-query prefix with a hash of the
 * query and a security seed, and Update and Delete call CacheCleanup to remove a query's cached
 * files. UrlBase and UrlQuery build the web address of a published query, and ListHash returns a
 * short database fingerprint of the stored items.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace galrarix.Query.Library
{
    public static class Publish
    {
        /// <summary>
        /// Maps a cache security mode to a prefix. "group" in any case gives the lowercased user
        /// group plus "/", and "user" gives the lowercased user code plus "/". An empty or unknown
        /// mode gives "". When passed as the securityModeSeed of the hash methods, a non-empty
        /// prefix gives each user or group its own cache file names.
        /// </summary>
        public static string CacheSecurityMode(string cacheSecurityMode, string userCode, string userGroup)
        {
            if (cacheSecurityMode.Length == 0)
            {
                return "";
            }
            if (cacheSecurityMode.Equals("group", System.StringComparison.OrdinalIgnoreCase))
            {
                return userGroup.ToLower() + "/";
            }
            if (cacheSecurityMode.Equals("user", System.StringComparison.OrdinalIgnoreCase))
            {
                return userCode.ToLower() + "/";
            }
            return "";
        }



        /// <summary>
        /// Returns the publish resources directory from the environment. The folder is created if
        /// missing only on the first call in the process, guarded by _folderCheckDone; later calls
        /// return the path without touching the disk.
        /// </summary>
        public static string CacheFolder()
        {
            string cacheFolder = galrarix.Core.environment.directory.serviceResourcesPublish;
            if (!_folderCheckDone)
            {
                _folderCheckDone = true;
                galrarix.Library.Files.FolderEnsureExists(cacheFolder); //Check and create the cache folder if it is missing
            }
            return cacheFolder;
        }


        public static string CacheFileNameXLHash(string group, string code, string securityModeSeed, galrarix.Query.Command.Item seedQuery)
        {
            // XL cache names get no extension here, so the caller adds its own; the "Cache_XL_"
            // prefix keeps them apart from the "Cache_" names of the bin methods.
            return CacheFileNameQueryHash(group, code, securityModeSeed, seedQuery, "Cache_XL_" + GetUniqueCode(group, code) + "_", "");
        }

        /// <summary>
        /// The fixed prefix of a query's XL cache files, without the hash; CacheCleanup adds "*" to
        /// it to match every XL file of one query.
        /// </summary>
        public static string CacheFileNameXLBase(string group, string code)
        {
            return CacheFolder() + "Cache_XL_" + GetUniqueCode(group, code) + "_";
        }
        /// <summary>
        /// The same kind of prefix for page cache files, which CacheCleanup also matches with a
        /// trailing "*".
        /// </summary>
        public static string CacheFileNamePageBase(string group, string code)
        {
            return CacheFolder() + "Cache_Page_" + GetUniqueCode(group, code) + "_";
        }
        /// <summary>
        /// The sequence code is appended directly after the underscore that ends the page prefix.
        /// </summary>
        public static string CacheFileNamePageBase(string group, string code, string sequenceNoCode)
        {
            return CacheFolder() + "Cache_Page_" + GetUniqueCode(group, code) + "_" + sequenceNoCode;
        }

        /// <summary>
        /// Builds a subfolder path ending in a backslash. For code "Sales" with no group and
        /// sequence "2", it gives the cache folder plus "Cache_Page_Sales_2\"; an empty sequence
        /// drops the "_2".
        /// </summary>
        public static string CacheFileNamePageFolder(string group, string code, string sequenceNoCode)
        {
            string subFolder = CacheFolder() + "Cache_Page_" + GetUniqueCode(group, code);
            if (sequenceNoCode.Length > 0)
            {
                subFolder = subFolder + "_" + sequenceNoCode;
            }
            return subFolder + "\\";
        }

        public static string CacheFileNameQueryHash(string group, string code, string securityModeSeed, galrarix.Query.Command.Item seedQuery, string filenameBase, string fileExtension)
        {
            // The query is cloned so that zeroing its row limit below does not change the caller's
            // object.
            galrarix.Query.Command.Item seedCopy = seedQuery.Clone();
            seedCopy.filter.top = 0; //ignore the top row count   (allow cache to be used for top levels)

            string seedQueryJson = seedCopy.SerializeStringWrite(false, false);
            // A JSON string value that begins with DATE or PERIOD has that prefix swapped for the
            // current day or month. The hash, and with it the cache file name, therefore changes
            // when the day or month turns over.
            seedQueryJson = seedQueryJson.Replace("\"DATE", "\"" + string.Format("{0:yyyy-MM-dd}", DateTime.Now)).Replace("\"PERIOD", "\"" + string.Format("{0:yyyy-MM}", DateTime.Now)); //replace Date tokens with date (depreciate) in 2.2.6484.22532
            // Carriage returns are stripped so that differences in line endings in the serialized
            // text do not produce different hashes.
            seedQueryJson = seedQueryJson.Replace("\r", "");

            // The seed comes first, so the same query yields different names for different seeds;
            // removing "=" and "+" and grooming the text keep the hash usable inside a file name.
            string hash = galrarix.Library.Data.HashSHA1(securityModeSeed + seedQueryJson);
            hash = galrarix.Library.Files.GroomInvalidFileNameChars(hash).Replace("=", "").Replace("+", "");

            // The result is the folder, then the caller's prefix, the hash and the extension; the
            // extension must include its own dot, as the bin overloads supply it.
            return CacheFolder() + filenameBase + hash + fileExtension;
        }

        public static string CacheFileNameBinHash(string group, string code, string securityModeSeed, galrarix.Query.Command.Item seedQuery)
        {
            // Without fileExt the extension is ".bin"; the other overload adds the dot itself, so
            // it expects "html" rather than ".html".
            return CacheFileNameQueryHash(group, code, securityModeSeed, seedQuery, "Cache_" + GetUniqueCode(group, code) + "_", ".bin");
        }

        public static string CacheFileNameBinHash(string group, string code, string securityModeSeed, galrarix.Query.Command.Item seedQuery, string fileExt)
        {
            return CacheFileNameQueryHash(group, code, securityModeSeed, seedQuery, "Cache_" + GetUniqueCode(group, code) + "_", "." + fileExt);
        }


        /// <summary>
        /// This is the prefix of plain cache files. XL and page names also start with "Cache_" but
        /// continue with "XL_" or "Page_", so a pattern built from this prefix and a unique code
        /// does not match them.
        /// </summary>
        public static string CacheFileNameBase(string group, string code)
        {
            return CacheFolder() + "Cache_" + GetUniqueCode(group, code) + "_";
        }
        /// <summary>
        /// The same prefix, built from a code already in group.code form.
        /// </summary>
        public static string CacheFileNameBase(string uniqueCode)
        {
            return CacheFolder() + "Cache_" + uniqueCode + "_";
        }
        /// <summary>
        /// Returns "" when either value is blank. Otherwise it hashes the lowercased unique code, a
        /// slash and the access code with SHA-256, passes the result through
        /// CodeGroomForInvalidChars and keeps the last eight characters. The query code is thus
        /// matched in any case, while the access code is case-sensitive.
        /// </summary>
        public static string AccessCodeHash(string codezUnique, string accessCode)
        {
            if (codezUnique.Trim().Length == 0 || accessCode.Trim().Length == 0)
            {
                return "";
            }
            else
            {
                return galrarix.Library.Strings.Right(galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Data.HashSHA256(codezUnique.ToLower() + "/" + accessCode, true)), 8);
            }
        }


        /// <summary>
        /// With a blank argument, returns the cached root if there is one. Otherwise it derives the
        /// root from the client service settings, using the first enabled service, or the first
        /// service if none is enabled. Only that settings path stores the result in
        /// _lastServiceURLRoot; the machine-name fallback and explicit URLs are rebuilt on every
        /// call.
        /// </summary>
        public static string UrlBase(string restServiceURL)
        {
            string baseURL = "";
            if (restServiceURL.Trim().Length == 0) //gets default
            {
                // Once cached, the root is returned as it is for the rest of the process, so later
                // changes to the settings are not picked up here.
                if (_lastServiceURLRoot.Length > 0)
                {
                    return _lastServiceURLRoot;
                }

                try
                {

                    galrarix.Client.Settings.Service.List list = new galrarix.Client.Settings.Service.List();
                    // Any exception while reading the stored service list lands in the empty catch
                    // below and leads to the machine-name fallback.
                    list = galrarix.Client.Settings.Service.List.SerializeRead(false);

                    if (list.items.Count >= 1)
                    {
                        //default to the first one
                        galrarix.Client.Settings.Service.Item selected = list.items[0];

                        //check for first enabled one
                        for (int i = 0; i < list.items.Count; i++)
                        {
                            if (list.items[i].enabled)
                            {
                                selected = list.items[i];
                                break;
                            }
                        }


                        if (selected != null)
                        {
                            baseURL = selected.restServiceExternalURL;

                            //Special for SharperPress use: to support allowing the url to be dynamically available by devlopers install turn on sharperpress for multiple installations on the same computer.
                            try
                            {
                                // When an active app instance has a code and asks for it, that
                                // code replaces the service and channel codes, and the address is
                                // read again so that it carries the instance code; any exception
                                // keeps the address read before.
                                if (galrarix.App.instance.Active() && galrarix.App.instance.code.Length > 0 && galrarix.App.instance.webChannelUseInstanceCode)
                                {
                                    selected.code = galrarix.App.instance.code;   //Kludge so address generates will have the source code
                                    selected.channel.serviceCode = galrarix.App.instance.code;
                                    baseURL = selected.restServiceExternalURL;
                                }
                            }
                            catch { }

                            if (selected.addressProxyURL.Length > 0)
                            {
                                string prefixToReplace = galrarix.Library.Strings.MidZ(baseURL, 0, baseURL.IndexOf("/", 9));
                                baseURL = baseURL.Replace(prefixToReplace, selected.addressProxyURL);
                            }

                            _lastServiceURLRoot = baseURL;
                            return _lastServiceURLRoot;
                        }
                    }
                }
                catch
                {
                }


                // This fallback applies when the settings cannot be read or list no usable
                // service. It is the service path on this machine's name, with the app-wide
                // webChannelProxy, not a service's own proxy, swapped in for the host part.
                baseURL = "http://" + System.Environment.MachineName + "/mdService1Rest/";
                if (galrarix.App.instance.webChannelProxy.Length > 0)
                {
                    string prefixToReplace = galrarix.Library.Strings.MidZ(baseURL, 0, baseURL.IndexOf("/", 9));
                    baseURL = baseURL.Replace(prefixToReplace, galrarix.App.instance.webChannelProxy);
                }

                return baseURL;
            }

            // An explicit URL is used as given, except for the same host swap when webChannelProxy
            // is set; it is never cached.
            baseURL = restServiceURL;
            if (galrarix.App.instance.webChannelProxy.Length > 0)
            {
                string prefixToReplace = galrarix.Library.Strings.MidZ(baseURL, 0, baseURL.IndexOf("/", 9));
                baseURL = baseURL.Replace(prefixToReplace, galrarix.App.instance.webChannelProxy);
            }
            return baseURL;
        }

        public static string UrlQuery(string baseURL, galrarix.Query.Publish.OutputType outputType, string queryCode, string accessCode)
        {

            // The base is joined below with no separator, so it is expected to end with "/", as
            // the fallback address does.
            if (baseURL.Trim().Length == 0)
            {
                baseURL = UrlBase(""); //get default
            }
            if (accessCode.Length > 0)
            {
                // The raw access code never goes into the URL; only its eight-character hash,
                // keyed on queryCode, is appended.
                accessCode = "&accesscode=" + AccessCodeHash(queryCode, accessCode);
            }
            switch (outputType)
            {
                case Query.Publish.OutputType.Report:
                    return baseURL + "Report/?query=" + queryCode + accessCode;                    
                case Query.Publish.OutputType.Table:
                    return baseURL + "Table/?query=" + queryCode + accessCode;
                case Query.Publish.OutputType.TableSilverlight:
                    return baseURL + "TableSilverlight/?query=" + queryCode + accessCode;
                case Query.Publish.OutputType.Chart:
                    return baseURL + "Chart/?query=" + queryCode + accessCode;
                case Query.Publish.OutputType.Pivot:
                    return baseURL + "Pivot/?query=" + queryCode + accessCode;
                case Query.Publish.OutputType.RSS:
                    return baseURL + "Rss/?query=" + queryCode + accessCode;
                case Query.Publish.OutputType.Atom:
                    return baseURL + "Atom/?query=" + queryCode + accessCode;
                default:
                    // Other types use their enum name as the path segment; this branch adds no
                    // access code parameter.
                    return baseURL + outputType.ToString() + "/?query=" + queryCode;
            }
        }

        /// <summary>
        /// This pattern covers both key forms: "[.!]" is a character class matching either
        /// separator wherever the pattern syntax supports one, as SQL Server LIKE does. ListGet
        /// uses it when hidden items are requested.
        /// </summary>
        public static string GetPropertyKeyNormalAndHidden(string group, string code)
        {
            if (group.Length == 0)
            {
                return "Publish[.!]Query" + code;
            }
            else
            {
                return "Publish[.!]Query." + group + "." + code;
            }
        }


        /// <summary>
        /// Hidden copies use "!" in place of the first dot. They share group and code with the
        /// normal key, but the "Publish.Query.%" pattern does not match them.
        /// </summary>
        public static string GetPropertyKeyHidden(string group, string code)
        {
            if (group.Length == 0)
            {
                return "Publish!Query" + code;
            }
            else
            {
                return "Publish!Query." + group + "." + code;
            }
        }
        /// <summary>
        /// Backup keys live under "PubBk.". Update passes this prefix, with an empty group, to
        /// UpdateWithBackup, and Delete removes every key that starts with a query's backup key.
        /// </summary>
        public static string GetPropertyKeyBackup(string group, string code)
        {
            if (group.Length == 0)
            {
                return "PubBk." + code;
            }
            else
            {
                return "PubBk." + group + "." + code;
            }
        }
        /// <summary>
        /// The main key of a published query: group "Sales" and code "Monthly" give
        /// "Publish.Query.Sales.Monthly"; with "%" as the code and no group it becomes the pattern
        /// for all normal items.
        /// </summary>
        public static string GetPropertyKey(string group, string code)
        {
            if (group.Length == 0)
            {
                return "Publish.Query." + code;
            }
            else
            {
                return "Publish.Query." + group + "." + code;
            }
        }

        public static string GetUniqueCode(string group, string code)
        {
            if (group.Length == 0)
            {
                return code;
            }
            else
            {
                return group + "." + code;
            }
        }

        /// <summary>
        /// Splits at the first dot: "Sales.Monthly" gives "Sales" and "A.B.C" gives "A". A string
        /// with no dot, or with a leading dot, gives "", because ptr must be above zero.
        /// </summary>
        public static string GetGroup(string uniqueCode)
        {
            int ptr = uniqueCode.IndexOf(".");
            if (ptr > 0) { return galrarix.Library.Strings.MidZ(uniqueCode, 0, ptr); } else { return ""; }
        }
        /// <summary>
        /// The counterpart of GetGroup returns the text after the first dot, up to 1000 characters,
        /// so "A.B.C" gives "B.C". With no dot, or with a leading dot, the whole string is the
        /// code.
        /// </summary>
        public static string GetCode(string uniqueCode)
        {
            int ptr = uniqueCode.IndexOf(".");
            if (ptr > 0) { return galrarix.Library.Strings.MidZ(uniqueCode, ptr + 1, 1000); } else { return uniqueCode; }
        }


        /// <summary>
        /// Opens a connection from the system's primary connection template; the caller owns it and
        /// must close it, as ListHash does in its finally block.
        /// </summary>
        private static galrarix.Connection.ItemInstance _GetConnection(galrarix.Core core)
        {

            //----connection--------
            galrarix.Connection.ItemDetails connectionDetails = new galrarix.Connection.ItemDetails(core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
            galrarix.Connection.ItemInstance connection = connectionDetails.CreateInstance();   //get system connection that is already open
            galrarix.Access.Open(connection);

            return connection;
        }

        /// <summary>
        /// Returns one line of text of the form "COUNT:n MIN:t MAX:t SUM:s" over the matching
        /// property rows. A change in the number of rows, or in their ValueDateTime values, changes
        /// the text without any record being read. Any failure returns whatever was read so far,
        /// normally "".
        /// </summary>
        public static string ListHash(galrarix.Core core, bool showHiddenItems)
        {
            string sql = "";
            IDataReader reader = null;

            galrarix.Connection.ItemInstance connection = null;
            string hashValue = "";
            try
            {
                connection = _GetConnection(core);

                //------------sql----------------
                if (connection.IsPostgreSQL)
                {
                    // This PostgreSQL LIKE pattern matches only normal keys. The hidden form below
                    // uses a case-insensitive regex, in which "[.!]" matches the "!" or "."
                    // separator and "\." matches a literal dot.
                    string findRegex = " LIKE 'Publish.Query.%'";
                    if (showHiddenItems)
                    {
                        // Hidden or published items need case insensitive select.  % has different meaning and is with operator instead of _.   multiple lines for a non-escape backslashh then command
                        findRegex = " ~* '^Publish[.!]Query\\..*'";
                    }
                    // SUM adds up each row's seconds from the fixed base time, so an edit that
                    // moves one timestamp changes the text even when the count, minimum and
                    // maximum stay the same.
                    sql = "SELECT " +
                        "'COUNT:' || CAST(COUNT(\"Code\") AS TEXT) || " +
                        "' MIN:' || TO_CHAR(MIN(\"ValueDateTime\"), 'YYYY-MM-DD HH24:MI:SS') || " +
                        "' MAX:' || TO_CHAR(MAX(\"ValueDateTime\"), 'YYYY-MM-DD HH24:MI:SS') || " +
                        "' SUM:' || CAST(SUM(EXTRACT(EPOCH FROM \"ValueDateTime\" - TIMESTAMP '1990-01-01')) AS TEXT) " +
                        "FROM \"public\".\"mdProperties\" " +
                        "WHERE \"Code\" " + findRegex;
                }
                else
                {
                    // In SQL Server LIKE the dot is literal and "%" matches any tail; the hidden
                    // pattern's "[!.]" class lets either separator match.
                    string findRegex = "'Publish.Query.%'";
                    if (showHiddenItems)
                    {
                        // Hidden or published items need case insensitive select.  % has different meaning and is with operator instead of _.
                        findRegex = "'Publish[!.]Query.%'";
                    }
                    // Style 121 formats the times as yyyy-mm-dd hh:mi:ss.mmm. Each DATEDIFF result
                    // is converted to bigint before SUM, so the total of many second counts does
                    // not overflow int.
                    sql = "SELECT 'COUNT:' + cast( count([Code]) as varchar) + ' MIN:' + convert(varchar,min([ValueDateTime]),121)+ ' MAX:' + convert(varchar,max([ValueDateTime]),121)+ ' SUM:' + cast(sum(convert(bigint, datediff(SECOND,'1990-1-1',[ValueDateTime]))) as varchar)  FROM [dbo].[mdProperties] WHERE Code like " + findRegex;

                }


                //------reader---------
                reader = galrarix.Access.DataReaderOpen(connection, sql);

                //-----------loop rows------
                while (reader.Read())
                {
                    // The aggregate returns one row; a value that cannot be formatted leaves
                    // hashValue as it was.
                    try { hashValue = galrarix.Library.Strings.FormatObject(reader.GetValue(0)); }
                    catch { }
                }
                return hashValue;
            }
            catch
            {
                return hashValue;
            }
            finally
            {
                // The reader is closed before its connection in every path, including the returns
                // from inside try and catch.
                galrarix.Access.DataReaderClose(connection, reader);
                galrarix.Access.ConnectionClose(connection);
            }
        }


        /// <summary>
        /// Reads the stored default theme; any exception yields "".
        /// </summary>
        public static string ThemeDefaultGet(galrarix.Core core)
        {
            try
            {
                return core.server.settings.Find("System.Settings.Publisher.Theme", "");
            }
            catch { return ""; }
        }
        /// <summary>
        /// The in-memory App default is updated before the save, so the running app uses the new
        /// theme even when the settings update returns false.
        /// </summary>
        public static bool ThemeDefaultSet(galrarix.Core core, string theme)
        {
            galrarix.App.publisherThemeDefault = theme;
            return core.server.settings.Update("System.Settings.Publisher.Theme", theme);
        }


        /// <summary>
        /// Only "chart", in any case, selects the Chart key; every other mode, including an empty
        /// one, reads the General key.
        /// </summary>
        public static string ThemeColorDefaultGet(galrarix.Core core, string mode)
        {
            try
            {
                if (mode.Equals("chart", StringComparison.OrdinalIgnoreCase))
                { mode = "Chart"; }
                else
                { mode = "General"; }
                return core.server.settings.Find("System.Settings.Publisher.Theme.Color." + mode, "");
            }
            catch { return ""; }
        }
        /// <summary>
        /// Uses the same mode mapping as the getter; the matching App field is set before the
        /// settings write, whatever that write returns.
        /// </summary>
        public static bool ThemeColorDefaultSet(galrarix.Core core, string mode, string colorTheme)
        {
            if (mode.Equals("chart", StringComparison.OrdinalIgnoreCase))
            {
                mode = "Chart";
                galrarix.App.publisherThemeColorChart = colorTheme;
            }
            else
            {
                mode = "General";
                galrarix.App.publisherThemeColorGeneral = colorTheme;
            }
            return core.server.settings.Update("System.Settings.Publisher.Theme.Color." + mode, colorTheme);
        }




        /// <summary>
        /// Without showHiddenItems, only "Publish.Query." keys are read. With it, the pattern also
        /// matches "Publish!Query." keys, and items whose group starts with "_SLSYS" are skipped.
        /// Sorting is optional here, unlike in the other overload.
        /// </summary>
        public static bool ListGet(galrarix.Core core, out galrarix.Query.Publish.List list, bool showHiddenItems, bool sort, out string errorMessage)
        {
            errorMessage = "Query Publish ListGet error: ";
            list = new galrarix.Query.Publish.List();
            try
            {
                string find = GetPropertyKey("", "%");
                if (showHiddenItems)
                {
                    find = GetPropertyKeyNormalAndHidden("", "%");
                }
                galrarix.Server.Settings.List mdSettingList = core.server.settings.FindLike(find);
                if (mdSettingList == null)
                {
                    errorMessage = errorMessage + "database FindLike failed";
                    return false;
                }

                foreach (galrarix.Server.Settings.Item mdSettingItem in mdSettingList.items)
                {
                    // A failure while building or adding one record drops only that record.
                    try
                    {
                        galrarix.Query.Publish.Item publishItem = new galrarix.Query.Publish.Item();
                        try
                        {
                            publishItem = publishItem.SerializeStringRead(mdSettingItem.value.ToString());

                            //Don't show any internal queries
                            if (showHiddenItems)
                            {
                                // StartsWith here is case-sensitive and culture-aware, so a group
                                // starting with "_slsys" is still listed.
                                if (publishItem.group.StartsWith("_SLSYS") == true)
                                {
                                    continue;
                                }
                            }
                        }
                        catch (System.Exception Ex)
                        {
                            // An unreadable record becomes a placeholder with category None so it
                            // can still be seen and removed. Its code is the key minus
                            // "Publish.Query.", and it carries "!Broken Database Record" and the
                            // exception text.
                            publishItem = new galrarix.Query.Publish.Item(Query.Publish.Category.None, "", mdSettingItem.code.Replace(GetPropertyKey("", ""), ""), "!Broken Database Record", Ex.Message);
                        }

                        list.Add(publishItem);
                    }
                    catch
                    {
                    }
                }
                if (sort)
                {
                    list.items.Sort();
                }
                errorMessage = "";
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = errorMessage + Ex.Message;
                return false;
            }
        }


        /// <summary>
        /// The flag is set before FolderEnsureExists runs, so the folder check happens at most once
        /// per process.
        /// </summary>
        public static bool _folderCheckDone = false;  //optimization to keep from checking for the folder in each CacheFolder call
        /// <summary>
        /// Holds the root found from the service settings; only UrlBase's settings path sets it,
        /// and nothing shown clears it.
        /// </summary>
        private static string _lastServiceURLRoot = ""; //optimization to keep from checking for the service root each time.

        /// <summary>
        /// Returns the same sorted list as ListGet with sorting on; if the first call throws, the
        /// catch branch runs that call once more.
        /// </summary>
        public static bool ListFastGet(galrarix.Core core, Guid userSession, bool showHidden, out galrarix.Query.Publish.List list, out string errorMessage)
        {
            errorMessage = "Query Publish ListFastGet error: ";
            list = new galrarix.Query.Publish.List();
            try
            {

                return ListGet(core, out list, showHidden, true, out errorMessage);
            }
            catch
            {

                return ListGet(core, out list, showHidden, true, out errorMessage);
            }
        }

        /// <summary>
        /// Reads normal items only, always sorted, with no _SLSYS filtering; broken records become
        /// placeholders, as in the other overload.
        /// </summary>
        public static bool ListGet(galrarix.Core core, out galrarix.Query.Publish.List list, out string errorMessage)
        {
            errorMessage = "Query Publish ListGet error: ";
            list = new galrarix.Query.Publish.List();
            try
            {
                galrarix.Server.Settings.List mdSettingList = core.server.settings.FindLike(GetPropertyKey("", "%"));
                if (mdSettingList == null)
                {
                    errorMessage = errorMessage + "database FindLike failed";
                    return false;
                }

                foreach (galrarix.Server.Settings.Item mdSettingItem in mdSettingList.items)
                {
                    try
                    {
                        galrarix.Query.Publish.Item publishItem = new galrarix.Query.Publish.Item();
                        try
                        {
                            publishItem = publishItem.SerializeStringRead(mdSettingItem.value.ToString());
                        }
                        catch (System.Exception Ex)
                        {
                            publishItem = new galrarix.Query.Publish.Item(Query.Publish.Category.None, "", mdSettingItem.code.Replace(GetPropertyKey("", ""), ""), "!Broken Database Record", Ex.Message);
                        }

                        list.Add(publishItem);
                    }
                    catch
                    {
                    }
                }
                list.items.Sort();
                errorMessage = "";
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = errorMessage + Ex.Message;
                return false;
            }
        }

        public static bool Find(galrarix.Core core, string uniqueCode, out galrarix.Query.Publish.Item publishItem, out string errorMessage)
        {
            // The split happens at the first dot, so a code that contains a dot and has no group
            // is read as a group and a code.
            return Find(core, GetGroup(uniqueCode), GetCode(uniqueCode), out publishItem, out errorMessage);
        }
        public static bool Find(galrarix.Core core, string group, string code, out galrarix.Query.Publish.Item publishItem, out string errorMessage)
        {
            errorMessage = "";
            publishItem = new galrarix.Query.Publish.Item();

            try
            {
                galrarix.Server.Settings.Item mdSettingItem;
                // The normal key is tried first, and the hidden key only if it misses; a miss on
                // both is the not-found case.
                if (core.server.settings.Find(GetPropertyKey(group, code), out mdSettingItem) == false && core.server.settings.Find(GetPropertyKeyHidden(group, code), out mdSettingItem) == false)
                {
                    // When HtmlEncode turns a character into a numeric "&#" entity, the name holds
                    // a character outside plain text, so the message also shows the encoded form
                    // to make it visible.
                    if (galrarix.Library.Strings.HtmlEncode(group).Contains("&#") || galrarix.Library.Strings.HtmlEncode(code).Contains("&#"))
                    {
                        errorMessage = "Published Query Code '" + GetUniqueCode(group, code) + "' was not found.  Encoded Version: " + galrarix.Library.Strings.HtmlEncode(GetUniqueCode(group, code)) +
                            "\r\nMaybe someone has renamed or deleted it.\r\nIt can also be because the Group or Code contains special charactors that may not be visible\r\nThis can happen if you copy and paste from Word documents.\r\nTry to find and remove special charactors.";
                        return false;
                    }
                    else
                    {
                        errorMessage = "Published Query Code '" + GetUniqueCode(group, code) + "' was not found.\r\nThis can happen if the code is incorrect or it has been deleted or changed after the report was created.\r\nIt can also happen if the new or updated Datamodels were not compiled using Datamodel Installer before the Service as started.";
                        return false;
                    }
                }
                try
                {
                    publishItem = publishItem.SerializeStringRead(mdSettingItem.value.ToString());


                    //2016-03-22:  Repair objects to ensure that the RaiseOnChange events are attached (fix since this cannot be serialized so may be missing after DB Read
                    publishItem.RepairObjects();

                }
                catch
                {
                    // errorMessage is still empty at this point, so the message starts with
                    // "Found".
                    errorMessage = errorMessage + "Found Query Code '" + GetUniqueCode(group, code) + "' but failed to deserialize.\r\nThis is most likely because the Published Report was created on a later version of the Application\r\nPlease try updating to the lastest version of JalraNex";
                    return false;
                }

                return true;
            }
            catch (System.Exception Ex)
            {
                // The outer catch puts "Publish Find Error" in front of whatever message was
                // already built.
                errorMessage = "Publish Find Error" + errorMessage + "\r\n" + Ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Without a group and code, only the age-based pass runs.
        /// </summary>
        public static bool CacheCleanup(galrarix.Core core)
        {
            return CacheCleanup(core, "", "");
        }

        /// <summary>
        /// For a named query, deletes its plain, XL and page cache files by prefix, then removes
        /// old "Cache_*" files from the whole folder. Each XL or page file takes with it a sibling
        /// folder named after it without extension plus "_files", e.g. "Cache_Page_Sales_ab12.html"
        /// takes "Cache_Page_Sales_ab12_files". Failed deletions are ignored, and false comes only
        /// from an exception outside the inner handlers.
        /// </summary>
        public static bool CacheCleanup(galrarix.Core core, string group, string code)
        {
            try
            {
                System.Collections.ArrayList files;
                string cacheFolder = CacheFolder();

                //-------------------------
                // per deleted query
                //-------------------------
                if ((group + code).Length > 0)
                {
                    // Path.GetFileName strips the folder, so FolderGetFiles gets only a name
                    // pattern such as "Cache_Sales.Monthly_*".
                    files = galrarix.Library.Files.FolderGetFiles(cacheFolder, Path.GetFileName(CacheFileNameBase(group, code) + "*"));
                    if (files != null)
                    {
                        foreach (string fileName in files)
                        {
                            try
                            {
                                File.Delete(fileName);
                            }
                            catch { }
                        }
                    }

                    files = galrarix.Library.Files.FolderGetFiles(cacheFolder, Path.GetFileName(CacheFileNameXLBase(group, code) + "*"));
                    if (files != null)
                    {
                        foreach (string fileName in files)
                        {
                            try
                            {
                                File.Delete(fileName);
                                if (Path.GetFileName(fileName).StartsWith("Cache_XL_"))
                                {
                                    galrarix.Library.Files.FolderDelete(fileName.Replace(".bin", "").Replace(".html", "").Replace(".xls", "").Replace(".xlsx", "").Replace(".xlsm", "").Replace(".pdf", "").Replace(".xps", "") + "_files", true);
                                }
                            }
                            catch { }
                        }
                    }

                    files = galrarix.Library.Files.FolderGetFiles(cacheFolder, Path.GetFileName(CacheFileNamePageBase(group, code) + "*"));
                    if (files != null)
                    {
                        foreach (string fileName in files)
                        {
                            try
                            {
                                File.Delete(fileName);
                                if (Path.GetFileName(fileName).StartsWith("Cache_Page_"))
                                {
                                    galrarix.Library.Files.FolderDelete(fileName.Replace(".bin", "").Replace(".html", "").Replace(".htm", "").Replace(".gif", "").Replace(".png", "").Replace(".pdf", "") + "_files", true);
                                }
                            }
                            catch { }
                        }
                    }
                }

                //-------------------------
                // older than 31 days
                //-------------------------
                try
                {
                    // Excel files are kept until they are 31 days old. Other cache files also pass
                    // the test when they were last written more than one hour ago.
                    DateTime lastModifiedMustBeOlderThan = DateTime.Now.AddDays(-31); //publish
                    DateTime lastModifiedMustBeOlderThan2 = DateTime.Now.AddHours(-1); //include Interactive
                    files = galrarix.Library.Files.FolderGetFiles(cacheFolder, "Cache_*");
                    if (files != null)
                    {
                        foreach (string fileName in files)
                        {
                            try
                            {
                                DateTime fileLastModified = System.IO.File.GetLastWriteTime(fileName);
                                if ((fileLastModified < lastModifiedMustBeOlderThan || fileLastModified < lastModifiedMustBeOlderThan2))
                                {
                                    // For excel, only when older than the publish limit
                                    if (fileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) || (fileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase)) || (fileName.EndsWith(".xlsm", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        if (fileLastModified >= lastModifiedMustBeOlderThan)
                                        {
                                            continue; // Do not delete the file so soon
                                        }
                                    }

                                    try
                                    {
                                        File.Delete(fileName);
                                        // Only XL and page files have companion "_files" folders;
                                        // plain "Cache_" files are deleted on their own.
                                        if (Path.GetFileName(fileName).StartsWith("Cache_XL_"))
                                        {
                                            galrarix.Library.Files.FolderDelete(fileName.Replace(".bin", "").Replace(".html", "").Replace(".xls", "").Replace(".xlsx", "").Replace(".xlsm", "").Replace(".pdf", "").Replace(".xps", "") + "_files", true);
                                        }
                                        else if (Path.GetFileName(fileName).StartsWith("Cache_Page_"))
                                        {
                                            galrarix.Library.Files.FolderDelete(fileName.Replace(".bin", "").Replace(".html", "").Replace(".htm", "").Replace(".gif", "").Replace(".pdf", "").Replace(".png", "") + "_files", true);
                                        }
                                    }
                                    catch
                                    { }
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// With syncMode false, every save goes through UpdateWithBackup to the normal key.
        /// </summary>
        public static bool Update(galrarix.Core core, galrarix.Query.Publish.Item publishItem, out string errorMessage)
        {
            return Update(core, publishItem, false, out errorMessage);
        }

        /// <summary>
        /// Requires a non-blank code, a query, and either at least one output item or an active
        /// excel part. It then saves the serialized item, resets annotations as the query's
        /// annotation settings require, and clears the query's cache files so that old output is
        /// not served.
        /// </summary>
        public static bool Update(galrarix.Core core, galrarix.Query.Publish.Item publishItem, bool syncMode, out string errorMessage)
        {
            errorMessage = "Query Publish Update error: ";
            try
            {
                //--------------
                // code
                //--------------
                if (publishItem.code.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }


                //--------------
                // queryItem
                //--------------
                if (publishItem.queryItem == null)
                {
                    errorMessage = errorMessage + "query is not defined";
                    return false;
                }
                if (publishItem.queryItem.output.items.Count < 1 && publishItem.excel.Active() == false)
                {
                    errorMessage = errorMessage + "query is not defined";
                    return false;
                }


                //--------------
                // save
                //--------------
                string serializedMdSetting = publishItem.SerializeStringWrite(); //ordinarily this will be inside the database so long database limits apply
                // In sync mode, an author marked "[hidden]" (any case) stores the item under the
                // hidden key only, and "[delete]" removes the hidden key; neither touches the
                // normal key or its backups.
                if (syncMode && publishItem.author.Length > 0 && publishItem.author.ToLower().Contains("[hidden]"))  //publishing mode
                {
                    if (core.server.settings.Update(GetPropertyKeyHidden(publishItem.group, publishItem.code), serializedMdSetting) == false)
                    {
                        errorMessage = errorMessage + "failed hidden published item to write to database";
                    }
                }
                else if (syncMode && publishItem.author.Length > 0 && publishItem.author.ToLower().Contains("[delete]"))  //publishing mode
                {
                    core.server.settings.Remove(GetPropertyKeyHidden(publishItem.group, publishItem.code));
                }
                else if (core.server.settings.UpdateWithBackup(GetPropertyKey(publishItem.group, publishItem.code),
                                                     GetPropertyKey("", ""),
                                                     GetPropertyKeyBackup("", ""),
                                                     serializedMdSetting, true) == false)
                {
                    // UpdateWithBackup receives the item key plus the normal and backup prefixes;
                    // a false result from it is the only save failure that stops Update.
                    errorMessage = errorMessage + "failed to write to database";
                    return false;
                }

                // Makes annotate non-null before AnnotationsGet reads it; the item was already
                // serialized above.
                if (publishItem.queryItem.annotate == null) { publishItem.queryItem.annotate = ""; }      //Added 2025-03

                //--------------
                // annotations
                //--------------

                galrarix.Query.Command.Annotation annotataion = publishItem.queryItem.AnnotationsGet();
                // Mode None deletes the stored annotations for the query's unique code, ignoring
                // errors. Otherwise a positive clearDays is passed to the same Delete, and zero
                // leaves the annotations untouched.
                if (annotataion.mode == galrarix.Query.Command.Annotation.Mode.None)
                {
                    try
                    {
                        string errorMessageD;
                        core.server.annotations.Delete(publishItem.codeUnique, 0, 0, out errorMessageD);
                    }
                    catch { }
                }
                else
                {
                    if (annotataion.clearDays > 0)
                    {
                        string errorMessageD;
                        core.server.annotations.Delete(publishItem.codeUnique, annotataion.clearDays, 0, out errorMessageD);
                    }
                }
                //--------------
                // refresh cache
                //--------------
                CacheCleanup(core, publishItem.group, publishItem.code);
                // The result of CacheCleanup is not checked, so an update counts as successful
                // whether or not the cleanup succeeded.
                errorMessage = "";
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = errorMessage + Ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Removes the backups, the normal key, the hidden key, the annotations and the cached
        /// files, in that order; the backup removal adds "%" to the backup key so every saved copy
        /// of this query matches. Only a false result from removing the normal key stops the
        /// delete, and by then the backups are already gone.
        /// </summary>
        public static bool Delete(galrarix.Core core, string group, string code, out string errorMessage)
        {
            errorMessage = "Query Publish Delete error: ";
            try
            {
                //--------------
                // code
                //--------------
                if (code.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }


                //--------------
                // delete history first
                //--------------
                try { core.server.settings.Remove(GetPropertyKeyBackup(group, code) + "%", true); } catch { }


                //--------------
                // db delete
                //--------------
                if (core.server.settings.Remove(GetPropertyKey(group, code)) == false)
                {
                    errorMessage = errorMessage + "failed to write to database";
                    return false;
                }
                // The hidden copy is removed as well; the result of that removal is ignored.
                core.server.settings.Remove(GetPropertyKeyHidden(group, code));



                //--------------
                // clean up annotations
                //--------------
                try
                {
                    string errorMessageD;
                    // Annotations are removed by the group.code form, with any error ignored.
                    core.server.annotations.Delete(GetUniqueCode(group, code), 0, 0, out errorMessageD);
                }
                catch { }
                //--------------
                // refresh cache
                //--------------
                CacheCleanup(core, group, code);

                errorMessage = "";
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = errorMessage + Ex.Message;
                return false;
            }
        }
    }
}
