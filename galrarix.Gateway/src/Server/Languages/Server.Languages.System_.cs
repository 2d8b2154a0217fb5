/*
 * Builds and caches the Localization that supplies the gateway's dictionary list and the user's
 * language code. It also merges the active language lists of the local core and the remote
 * services. LocalizationCreate makes one Localization from the local core or the remote side. When
 * its dictionary list is missing or empty, it falls back to
 * SandBoxModeGetSystemMetaBinaryImageFromService, which tries a cached image file, then a download
 * through the gateway's resources FileGet, then a reread of that file. The language code always
 * comes from the gateway's last user session.
 */
using System;
using System.IO;
using System.Reflection;
using galrarix.Schema.Dictionary;

namespace galrarix.Gateway.Server.Languages
{
    public class Main
    {
        /// <summary>
        /// Shared gateway whose flags localIsActive and remoteIsActive choose the source, and whose
        /// coreLocal, coreRemote and server members supply the dictionary, the services and the
        /// user session.
        /// </summary>
        galrarix.Gateway.Main _gateway;

        /// <summary>
        /// Cache filled by LocalizationCreate and reused on later calls; a cached value whose
        /// dictionary list is null or empty is replaced on the next call.
        /// </summary>
        public Localization _localization;


        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }
        /// <summary>
        /// Returns the cache, or builds it on the first call. Local takes precedence when both
        /// flags are set, because the remote branch is only an else. If neither flag is set and
        /// nothing is cached, the result is null. Every newly built or reloaded instance gets its
        /// language code from UserLanguageCodeGet.
        /// </summary>
        public Localization LocalizationCreate()
        {
            if (this._localization == null)
            {
                if (_gateway.localIsActive == true)
                {
                    Localization localization = new Localization(_gateway.coreLocal, false);

                    // An empty dictionary from the local core counts as no dictionary, so the
                    // system image is pulled instead.
                    if (localization == null || localization._dictList == null || localization._dictList.items == null || localization._dictList.items.Count == 0)
                    {
                        _localization = SandBoxModeGetSystemMetaBinaryImageFromService();
                        _localization._languageCode = UserLanguageCodeGet();
                        return _localization;
                    }

                    localization._languageCode = UserLanguageCodeGet();
                    _localization = localization;
                    return localization;
                }
                else if (_gateway.remoteIsActive == true)
                {
                    Localization localization = new Localization(true);

                    if (localization == null || localization._dictList == null || localization._dictList.items == null || localization._dictList.items.Count == 0)
                    {
                        _localization = SandBoxModeGetSystemMetaBinaryImageFromService();
                        _localization._languageCode = UserLanguageCodeGet();
                        return _localization;
                    }

                    localization._languageCode = UserLanguageCodeGet();
                    _localization = localization;
                    return localization;
                }
            }

#region Pull image
            // A cached instance whose dictionary list is null or empty is replaced by a fresh
            // image pull rather than returned as it is.
            if (this._localization != null)
            {
                if (this._localization._dictList == null || this._localization._dictList.items == null || this._localization._dictList.items.Count == 0)
                {
                    _localization = SandBoxModeGetSystemMetaBinaryImageFromService();
                    _localization._languageCode = UserLanguageCodeGet();
                    return _localization;
                }
            }
#endregion
            return this._localization;
        }
        /// <summary>
        /// Tries three sources in order and returns on the first that yields a deserialized product
        /// item with a dictionary. Every failure inside a stage is swallowed so that the next stage
        /// runs. When all sources fail, the list is an empty List, so the result and its list are
        /// never null.
        /// </summary>
        private Localization SandBoxModeGetSystemMetaBinaryImageFromService()
        {
            Localization localization = new Localization(false);
            // The same temp file is the cache read in the first stage and the target written by
            // the download in the second stage.
            string temporaryFileName = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "") + "JalraNexXbapSandBoxSystem.bin";

            galrarix.Schema.Product.Item productItem = null;
            
            try
            {
                Guid userSessionID = _gateway.server.user._lastUserSessionID;

                if (File.Exists(temporaryFileName) == true)
                {
                    bool fileIsValid = true;

                    try
                    {
                        productItem = (galrarix.Schema.Product.Item)galrarix.Library.Serialize.BinaryFileRead(temporaryFileName, true);

                        // With an empty session id the cached file is accepted without a version
                        // check. With a session, the file is valid only if some remote service
                        // reports a "System" product for its code whose version string equals the
                        // cached one; for example, a cached 3.2 matches only a server item that
                        // also prints as 3.2.
                        if (userSessionID.Equals(Guid.Empty) == false)
                        {
                            fileIsValid = false;

                            for (int x = 0; x < _gateway.coreRemote.items.Count; x++)
                            {
                                string productCode = _gateway.coreRemote.items[x].code;
                                galrarix.Types.Product.Item serverProductItem;

                                if (_gateway.schema.product.GetItem(userSessionID, productCode, "System", out serverProductItem) == true)
                                {
                                    if (serverProductItem.version.ToString().Equals(productItem.version.ToString()))
                                    {
                                        fileIsValid = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch { }

                    // If the read threw, fileIsValid can still be true while productItem is null,
                    // so this check also covers an unreadable file.
                    if (fileIsValid == true)
                    {
                        if (productItem != null && productItem.dictionary != null)
                        {
                            localization._dictList = productItem.dictionary;
                            return localization;
                        }
                    }
                }
            }
            catch
            { }

            // Second stage: ask each remote service in list order for the image, and keep the
            // first one that downloads and deserializes with a dictionary.
            try
            {
                for (int x = 0; x < _gateway.coreRemote.items.Count; x++)
                {
                    try
                    {
                        string serviceUrl = _gateway.coreRemote.items[x].externalServiceUrl;
                        // The path climbs out of the resources directory with "..". FileGet serves
                        // it from disk when the resolved path lies inside the resources directory
                        // or equals the metadata image file; otherwise it asks the remote service
                        // matched by serviceUrl.
                        galrarix.Schema.Resource.ResourceRequest resourceRequest = new galrarix.Schema.Resource.ResourceRequest(
                            galrarix.Schema.Resource.Category.Blob,
                            @"\..\Metadata\Image\System_Image.bin");

                        galrarix.Schema.Resource.Item item = _gateway.server.resources.FileGet(serviceUrl, resourceRequest);

                        // A non-OK status, such as an unmatched service or a failed call, moves on
                        // to the next service.
                        if (item.result.status != galrarix.Schema.Resource.Status.OK)
                        {
                            continue;
                        }

                        if (item.result.buffer.Length > 0)
                        {
                            // The download overwrites the cached temp file before it is read back,
                            // so the first stage of a later call finds it.
                            galrarix.Library.Serialize.BinaryFileWriteAsByteArray(temporaryFileName, item.result.buffer);

                            try
                            {
                                productItem = (galrarix.Schema.Product.Item)galrarix.Library.Serialize.BinaryFileRead(temporaryFileName, true);
                            }
                            catch { }

                            if (productItem != null && productItem.dictionary != null)
                            {
                                localization._dictList = productItem.dictionary;
                                return localization;
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }


            // Third stage: reread whatever the temp file holds, which covers a file that failed
            // the version check when no download succeeded.
            try
            {
                if (File.Exists(temporaryFileName) == true)
                {
                    try
                    {
                        productItem = (galrarix.Schema.Product.Item)galrarix.Library.Serialize.BinaryFileRead(temporaryFileName, true);
                    }
                    catch { }

                    if (productItem == null || productItem.dictionary == null)
                    {
                        localization._dictList = new List();
                    }
                    else
                    {
                        localization._dictList = productItem.dictionary;
                        return localization;
                    }
                }
            }
            catch { }

            // Final guard, so callers get an instance with a non-null _dictList even when every
            // source failed.
            if (localization == null)
            {
                localization = new Localization(false);
            }
            if (localization._dictList == null)
            {
                localization._dictList = new List();
            }

            return localization;
        }
        /// <summary>
        /// Language code for the session last recorded on the gateway's user object.
        /// </summary>
        public string UserLanguageCodeGet()
        {
            return _gateway.server.user.GetCurrentUserLanguageCode(_gateway.server.user._lastUserSessionID);
        }
        public string UserLanguageCodeGet(Guid userSessionID)
        {
            return _gateway.server.user.GetCurrentUserLanguageCode(userSessionID);
        }

        /// <summary>
        /// Starts from the local core's active languages. It then appends, from every active remote
        /// service, each language whose code is not yet in the list, so the first source that lists
        /// a code supplies its name. On any exception it shows an error dialog and returns the list
        /// built so far.
        /// </summary>
        public galrarix.Schema.Language.ListSelection GetActiveLanguages()
        {
            galrarix.Schema.Language.ListSelection retVal = new galrarix.Schema.Language.ListSelection();

            try
            {
                if (_gateway.localIsActive == true)
                {
                    retVal = _gateway.coreLocal.server.languages.GetActiveLanguages();
                }

                if (_gateway.remoteIsActive == true)
                {
                    for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                    {
                        if (_gateway.coreRemote.items[i].active == true)
                        {
                            _gateway.coreRemote.items[i].ProxyAliveCheck();
                            galrarix.Schema.Language.ListSelection langList = _gateway.coreRemote.items[i].proxy.LanguagesActiveGet();
                            if (langList != null)
                            {
                                foreach (galrarix.Schema.Language.Item langItem in langList.items)
                                {
                                    // Duplicate codes are skipped; for example, local "en" plus
                                    // remote "en" and "de" gives "en" with the local name, and
                                    // "de".
                                    if (retVal.Exists(langItem.code) == false)
                                    {
                                        retVal.items.Add(new galrarix.Schema.Language.Item(langItem.code, langItem.name));
                                    }
                                }
                            }
                        }
                    }
                }

                return retVal;
            }
            catch (System.Exception error)
            {
                // The dialog wording depends on whether the message looks like a remoting error
                // while remote is active.
                if (galrarix.Debug.Log.IsRemotingError(error.Message) == true && _gateway.remoteIsActive == true)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + error.Message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service \r\n\r\n" + error.Message);
                }

                return retVal;
            }
        }
    }
}
