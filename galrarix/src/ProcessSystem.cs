/*
 * Runs a map query whose source is a KML or KMZ document. It first reads the URL and credential
 * settings from the query item's filters and resolves an optional authentication token. All
 * request inputs are then hashed into a cache key. A live entry in the shared web page table cache
 * under that key is reused. Otherwise the content is fetched, or taken inline when the URL is
 * itself XML, unzipped when it arrives as base64 ZIP data, and scanned block by block for folders,
 * placemarks and ground overlays. Each feature becomes one insert into a table variable, the
 * declaration and inserts are spliced into the query's SQL command through two placeholders, and
 * they are stored in the cache for later calls.
 */
using System;
using System.Collections;
using System.IO; // File access
using System.Security.Cryptography;
using System.Text;

using galrarix.Library;

using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Query.Status;

namespace galrarix
{
  namespace Query
  {
    /// <summary>
    /// The class containing the main entry-point function and calls.
    /// </summary>
    public partial class ProcessSystem
    {
      /// <summary>
      /// A main method for query execution of the KML or KMZ URL Link resource.
      /// </summary>
      /// <param name="userSessionID">The GUID from the data contract authenticated user account.</param>
      /// <param name="queryItem">The query item from the request for this dataset.</param>
      /// <param name="queryMainDetails">The object containing the request details for this dataset.</param>
      public bool _SystemKmlKmzExecute(System.Guid userSessionID,
        galrarix.Query.Command.Item queryItem,
        MainDetails queryMainDetails)
      {
        #region vars...  
        // Cache key built later from a SHA-256 of the request inputs; it identifies this request's
        // entry in the shared web page table cache for both lookup and store.
        string hkey = "";
        string url = "", userName = "", userPwd = "";
        // Cache lifetime in minutes, kept as text; the default of 10 becomes 600 seconds when the
        // cache entry is written at the end.
        string cacheQueryMin = "10";
        string authToken = "";
        string clientID = "", tenantID = "", scope = "";
        // Empty means auto-detect: the fetch loop then picks application/kmz when the URL mentions
        // kmz and application/kml otherwise.
        string resultMapContentType = "";

        #endregion
        try
        {
          // The results container is replaced for the caller; the data itself is delivered by
          // rewriting queryMainDetails.sqlStatement.command, not by filling rows here.
          queryMainDetails.dataResults = new galrarix.Query.Data.Results();
          queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();

          Results dataResults = new Results();
          dataResults.row = new RowList();

          #region Filters...          
          FilterItem tempFilter;

          // The URL filter is mandatory; without it the item is marked as an error and nothing is
          // fetched or cached.
          if (!queryItem.filter.FindCodePath("/UrlLink", out tempFilter))
          {
            queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "Missing URL", "");
            return false;
          }
          // Only the first value of the filter is used; further values are ignored.
          url = tempFilter.items[0].value.ToString();

          // Prefixes map to server folders, e.g. "_Custom=maps\a.kml" becomes the metadata
          // directory plus "Custom\maps\a.kml". Replace acts on every occurrence of the prefix,
          // not only the leading one.
          if (url.StartsWith("_Custom="))
          {
            url = url.Replace("_Custom=", Core.environment.directory.metaData + "Custom\\");
          }
          else if (url.StartsWith("_Resources="))
          {
            url = url.Replace("_Resources=", Core.environment.directory.resources);
          }
          else if (url.StartsWith("_ClientSettings="))
          {
            url = url.Replace("_ClientSettings=", Core.environment.directory.clientSettings);
          }
          // Each optional filter follows the same rule: it is applied only when present, non-blank
          // and not the "<ALL>" placeholder value, so defaults stay in force otherwise.
          if (queryItem.filter.FindCodePath("/UserNameDESenc", out tempFilter)
            && tempFilter.items[0].value.ToString().Trim().Length > 0
            && !tempFilter.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
            // The filter value is passed through ProtectedContentDecode; the decoded value feeds
            // both the cache key and the outgoing request.
            userName = Misc.ProtectedContentDecode(tempFilter.items[0].value.ToString());
          }
          if (queryItem.filter.FindCodePath("/PasswordDESenc", out tempFilter)
            && tempFilter.items[0].value.ToString().Trim().Length > 0
            && !tempFilter.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
            userPwd = Misc.ProtectedContentDecode(tempFilter.items[0].value.ToString());
          }
          if (queryItem.filter.FindCodePath("/CacheQueryMin", out tempFilter)
            && tempFilter.items[0].value.ToString().Trim().Length > 0
            && !tempFilter.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
            // Kept as text here and converted to seconds only when the cache entry is stored, so a
            // bad value falls back at that point.
            cacheQueryMin = tempFilter.items[0].value.ToString();
          }
          if (queryItem.filter.FindCodePath("/ContentType", out tempFilter)
                    && tempFilter.items[0].value.ToString().Trim().Length > 0
                    && !tempFilter.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
            // Any value mentioning kmz or kml is normalised to a media type, e.g. "KMZ file"
            // becomes "application/kmz". Other values stay as typed until the fetch loop replaces
            // them with an auto-detected type.
            resultMapContentType = tempFilter.items[0].value.ToString().Trim();
            if (resultMapContentType.ToLower().Contains("kmz"))
            {
              resultMapContentType = "application/kmz";
            }
            else if (resultMapContentType.ToLower().Contains("kml"))
            {
              resultMapContentType = "application/kml";
            }
          }
          // Stays null when no token filter is given or token handling throws; the security region
          // below runs only for a non-null value.
          AuthenticationTypes authenticationType = null;
          if (queryItem.filter.FindCodePath("/AuthToken", out tempFilter)
            && tempFilter.items[0].value.ToString().Trim().Length > 0
            && !tempFilter.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
            authToken = tempFilter.items[0].value.ToString().Trim();
            try
            {
              authenticationType = new AuthenticationTypes();
              // TokenParse turns the token text into an authentication object; a named token
              // refers to a server setting that holds the serialised details.
              authenticationType = authenticationType.TokenParse(authToken);
              if (authenticationType.IsNamed(authToken))
              {
                // Settings lookup by the token's system key; an empty result means the named entry
                // does not exist, which is reported as ItemNotFound together with the token text.
                string serviceSettingValue = _core.server.settings.Find(authenticationType.SystemKey(authToken), "").ToString();
                if (serviceSettingValue.Length == 0)
                {
                  queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "/AuthToken", queryMainDetails.LanguageTextGet("ItemNotFound") + ": " + authToken, "");
                  return false;
                }
                // The stored setting replaces the parsed object entirely, so the named entry's
                // fields become the starting point for the merges below.
                authenticationType = authenticationType.SerializeReadString(serviceSettingValue);
              }
              // Values from the token win; filter values only fill fields the token left empty.
              if (authenticationType.userName.Length == 0
                && userName.Length > 0)
              {
                authenticationType.userName = userName;
              }
              if (authenticationType.userPwd.Length == 0
                && userPwd.Length > 0)
              {
                authenticationType.userPwd = userPwd;
              }
              if (authenticationType.clientID.Length == 0
                && clientID.Length > 0)
              {
                authenticationType.clientID = clientID;
              }
              if (authenticationType.tenantID.Length == 0
                && tenantID.Length > 0)
              {
                authenticationType.tenantID = tenantID;
              }
              if (authenticationType.scope.Length == 0
                && scope.Length > 0)
              {
                authenticationType.scope = scope;
              }
              // Every field may hold filter references, which are resolved against this query item
              // before the token is used or rebuilt.
              authenticationType.userName = _FilterRefResolve(queryItem, authenticationType.userName);
              authenticationType.userPwd = _FilterRefResolve(queryItem, authenticationType.userPwd);
              authenticationType.clientID = _FilterRefResolve(queryItem, authenticationType.clientID);
              authenticationType.tenantID = _FilterRefResolve(queryItem, authenticationType.tenantID);
              authenticationType.scope = _FilterRefResolve(queryItem, authenticationType.scope);
              authenticationType.secret = _FilterRefResolve(queryItem, authenticationType.secret);
              authenticationType.other = _FilterRefResolve(queryItem, authenticationType.other);
              authenticationType.redirectUri = _FilterRefResolve(queryItem, authenticationType.redirectUri);
              authenticationType.authorityUri = _FilterRefResolve(queryItem, authenticationType.authorityUri);

              // The token is rebuilt from the resolved object, so the cache key below reflects
              // resolved values rather than the raw filter text.
              authToken = authenticationType.TokenGet();
            }
            catch
            {
              // Any failure while parsing, loading or resolving drops the authentication object,
              // and the request continues without it.
              authenticationType = null;
            }
          }
          #endregion

          // True when the URL filter holds inline XML; that text is then used directly as the
          // document and never fetched.
          bool urlIsXml = false;

          // Inline content is recognised by a leading "<" plus any closing tag anywhere in the
          // text.
          if (url.StartsWith("<") && url.Contains("</"))
          {
            urlIsXml = true;
          }
          else
          {
            // Root-relative paths are made absolute against the service's external REST URL, or
            // the publish base URL when that is empty; e.g. "/File/x.kml" becomes base plus
            // "File/x.kml".
            if (url.StartsWith("/"))
            {
              string urlResource = "";
              if (Client.Settings.EnvironmentService.serviceItem != null)
              {
                urlResource = Client.Settings.EnvironmentService.serviceItem.restServiceExternalURL;
              }
              if (urlResource.Length == 0)
              {
                urlResource = Library.Publish.UrlBase("");
              }
              url = urlResource + Strings.ReplaceFirst(url, "/", "");
            }
            if (!urlIsXml
                && !url.Contains(":\\")
                && !url.StartsWith(@"\\")
                && !url.Contains(@"//")
                && !url.ToLower().StartsWith("http")
                && !url.ToLower().StartsWith("file:"))
            {
              url = "http://" + url;
            }
          }
          // The key covers every input that changes the fetched content or its access, so two
          // requests share an entry only when all of them match; the final URL after the rewrites
          // above is hashed.
          using (SHA256 sha256 = SHA256.Create())
          {
            byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(url + "_" + resultMapContentType + "_" + userName + "_" + userPwd + "_" + cacheQueryMin + "_" + authToken + "_" + clientID + "_" + tenantID));
            // BitConverter gives dash-separated hex; removing the dashes leaves 64 characters, so
            // keys look like "kml_" followed by the hash.
            hkey = "kml_" + BitConverter.ToString(hashBytes).Replace("-", "");
          }

          #region security          
          // These checks run before the cache lookup, so a cached result is returned only to
          // callers that pass them.
          if (authenticationType != null)
          {
            // The token may restrict which source URLs it can be used with; a mismatch is denied
            // and the message shows the allowed source text.
            if (!authenticationType.IsProtectSourceValid(url))
            {
              queryItem.status = new galrarix.Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextDefaultGet("AuthenticationFailed", "Authentication Failed") + "\r\n" + queryMainDetails.LanguageTextDefaultGet("SecurityRestrictContext", "Restrict Context") + "\r\n" + authenticationType.protectSource, "");
              return false;
            }
            // Expired tokens are denied with their expiry time in the message.
            if (authenticationType.HasExpired())
            {
              queryItem.status = new galrarix.Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + " / " + queryMainDetails.LanguageTextGet("IntervalExpired") + ": " + authenticationType.expiresOnUtc, "");
              return false;
            }
            // An assigned users list limits who may use the token; administrators skip the check,
            // and an empty list means no user restriction applies.
            if (authenticationType.protectAssignUsers.Length > 0)
            {
              try
              {
                bool userAdminRights = queryMainDetails.userSession.user.adminRights;
                if (!userAdminRights)
                {
                  Guid userID = queryMainDetails.userSession.user.ID;
                  Guid groupID = queryMainDetails.userSession.user.groupID;
                  // Both the user and the user's group are passed, so membership through either
                  // can grant access.
                  if (!authenticationType.IsAssignedUsersValid(userID, groupID, userAdminRights))
                  {
                    string userSessionData = "Authentication Name Failed: "
                      + "The current user or user group has not been included in the Assigned Users list.  Ask the creator of the Shared Authentication Name to give access by adding the current User Account to the Assigned Users list.\r\nCurrent User: " + queryMainDetails.userSession.user.code;

                    queryItem.status = new galrarix.Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + "\r\n" + userSessionData, "");
                    return false;
                  }
                }
              }
              catch
              {
                // Any exception while reading the session user or checking the list, such as a
                // missing session, ends in access denied.
                queryItem.status = new galrarix.Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed"), "");
                return false;
              }
            }
          }
          #endregion

          // The cache scan is best effort: if it throws, for instance because the collection
          // changes while it is enumerated, the exception is swallowed and the content is fetched
          // afresh.
          try
          {
            // A hit needs the same key, no deadWood flag and an expiry time not yet passed.
            foreach (galrarix.Schema.Cache.Item cacheItem in _core._webPageTableCache.items)
            {
              if (cacheItem.code.Equals(hkey)
                && !cacheItem.deadWood
                && cacheItem.expiresAt.CompareTo(DateTime.Now) >= 0)
              {
                // Locked so a concurrent store of the same key cannot swap the buffers while they
                // are copied into the command.
                lock (cacheItem)
                {
                  cacheItem.code = hkey;
                  // buffer holds the table declaration and buffer2 the insert statements, matching
                  // what the store step at the end writes.
                  queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", cacheItem.buffer);
                  queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", cacheItem.buffer2);
                  // With debug on, the final SQL is exposed on the results so it can be inspected.
                  if (queryItem.debug)
                  {
                    if (queryMainDetails.dataResults.debug == null)
                    {
                      queryMainDetails.dataResults.debug = new Data.Debug();
                    }
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                  }
                  // buffer3 holds tab-separated entries of the form code_caption, split at the
                  // first underscore; e.g. "Name_Site name" gives codePath "/Name" and caption
                  // "Site name", which fills only output items whose caption is still empty.
                  foreach (string headItem in cacheItem.buffer3.Split('\t'))
                  {
                    if (headItem.Length == 0)
                    {
                      continue;
                    }
                    string captionValue = Strings.MidZ(headItem, headItem.IndexOf("_") + 1, headItem.Length);
                    string codePath = "/" + Strings.MidZ(headItem, 0, headItem.IndexOf("_"));
                    foreach (OutputItem item in queryItem.output.items)
                    {
                      if (item.attributes.caption.Length <= 0
                        && item.codePath.Equals(codePath))
                      {
                        item.attributes.caption = captionValue;
                      }
                    }
                  }
                  // A cache hit ends the method here without any fetch or parse.
                  queryItem.status.category = Status.Category.OK;
                  return true;
                }
              }
            }
          }
          catch
          {
          }

          string bufferText = "", xhrResp = "", userNameAndPassword = "";
          userNameAndPassword = "";
          // Credentials go to the page fetcher as one string of the form username=...;pwd=...; it
          // stays empty when no user name was given.
          if (userName.Length > 0)
          {
            userNameAndPassword = "username=" + userName + ";pwd=" + userPwd;
          }
          // Counts retries so the Graph beta-to-v2 rewrite below is tried at most once.
          int loopCount = 0;
          string testData = "";

          // The loop only repeats after a URL rewrite; every other outcome breaks out or returns.
          while (true)
          {
            if (urlIsXml)
            {
              bufferText = url;
            }
            else
            {
              // Auto-detect when the type is unset or unrecognised: e.g. a URL ending in ".kmz"
              // yields application/kmz, and any other URL, including one with no extension, yields
              // application/kml.
              if (resultMapContentType.Length == 0
                || (!resultMapContentType.Contains("kmz")
                  && !resultMapContentType.Contains("kml")))
              {
                if (url.ToLower().Contains("kmz"))
                {
                  resultMapContentType = "application/kmz";
                }
                else
                {
                  resultMapContentType = "application/kml";
                }
              }
              if (clientID.Length > 0
                && tenantID.Length > 0
                && userName.Length > 0
                && userPwd.Length > 0)
              {
                //Api Requires Client ID, Tenant ID, User Name, User Password
                SecurityAzureGraphClient azureGraphClient = new SecurityAzureGraphClient(clientID, tenantID, "", "", "", scope, "", "", userName, userPwd);

                bufferText = Security.AzureAdContentGet(url, azureGraphClient);

                if (bufferText.Contains("\"error\":")
                  && bufferText.Contains("\"innerError\":")
                  && bufferText.Contains("\"code\":")
                  && bufferText.Contains("\"message\":"))
                {
                  queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "Azure AD error:\r\n" + bufferText, "");
                  return false;
                }
              }
              else
              {
                // With no user credentials and no authentication object, the literal "windows" is
                // passed as the credential string to the page fetcher.
                if (userNameAndPassword != null
                  && userNameAndPassword.Length == 0
                  && authenticationType == null)
                {
                  userNameAndPassword = "windows";
                }
                // The fetcher returns text in every case; error responses come back as message
                // text, which the checks below recognise by content.
                bufferText = Misc.WebPageGet(url, authenticationType, userNameAndPassword, xhrResp, resultMapContentType);
              }
            }

            // The first 1000 characters, stripped of line breaks and tabs, serve for cheap content
            // sniffing here and again after unzipping.
            testData = Strings.MidZ(bufferText, 0, 1000).Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
            if (testData.StartsWith("Access denied to path"))
            {
              // A path access error is reported with the full response as the message.
              queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", bufferText, "");
              return false;
            }
            // Only short responses are scanned for error texts; a body of 1000 characters or more
            // is taken as content and ends the loop.
            if (bufferText.Length < 1000)
            {
              // 401 and 530 texts mean the credentials were refused; the message hints at Graph
              // sign-in when the URL points at a graph host.
              if (bufferText.Contains("The remote server returned an error: (401) Unauthorized.")
                || bufferText.Contains("The remote server returned an error: (530) Not logged in"))
              {
                if (url.Contains("//graph."))
                {
                  queryItem.status = new galrarix.Query.Status.Item(Status.Category.AccessDenied, "", "This content requires a Microsoft Azure Graph API sign in or token details to access the data. Please check the Authentication Type filter\r\n\r\n" + bufferText, "");
                }
                else
                {
                  queryItem.status = new galrarix.Query.Status.Item(Status.Category.AccessDenied, "", "This content requires the correct sign in or token details to access the data. Please check the Authentication Type filter\r\n\r\n" + bufferText, "");
                }
                return false;
              }
              else if (bufferText.Contains("(404)")
                && loopCount == 0
                && url.Contains("graph.microsoft.com/beta/"))
              {
                // Single retry: a 404 from a Graph beta URL on the first pass rewrites the path to
                // v2 and loops again; the incremented loopCount prevents a second rewrite.
                url = url.Replace("graph.microsoft.com/beta/", "graph.microsoft.com/v2/");
                loopCount++;
              }
              else
              {
                // Any other short response, error or not, leaves the loop to be judged below.
                break;
              }
            }
            else
            {
              break;
            }
          }

          // Remote error texts that survive the loop become statuses; 403 gets its own access
          // denied message and any other remote error is passed through as is.
          if (bufferText.Length < 1000)
          {
            if (bufferText.Contains("The remote server returned an error: (403) Forbidden"))
            {
              queryItem.status = new galrarix.Query.Status.Item(Status.Category.AccessDenied, "", "This web site has denied access to your IP address. It may be displaying a reCAPTCHA challenge.\r\n\r\n" + bufferText, "");
              return false;
            }
            else if (bufferText.Contains("The remote server returned an error:"))
            {
              queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", bufferText, "");
              return false;
            }
          }

          // A response starting with this marker carries base64 ZIP data (a KMZ) after the marker;
          // it is unpacked to a temp folder to obtain the KML text.
          if (testData.StartsWith("_ZIP_ENCODE_BASE64:"))
          {
            byte[] rawZipFileData = System.Convert.FromBase64String(Strings.MidZ(bufferText, "_ZIP_ENCODE_BASE64:".Length, bufferText.Length));

            // Each request uses a new GUID-named file and folder under a per-instance temp folder,
            // so concurrent requests do not overwrite each other.
            string tempZipFileNoExt = Files.TempFolderGet(galrarix.App.instance.idNo, true, "") + "SL_MapKMZ\\";
            Files.FolderEnsureExists(tempZipFileNoExt);
            string fileName = System.Guid.NewGuid().ToString().Replace("-", "");
            string tempZipFile = tempZipFileNoExt + "\\" + fileName + ".zip";
            // The ZIP is written to disk because decompression works from a file path.
            File.WriteAllBytes(tempZipFile, rawZipFileData);
            string fileNameNoExt = tempZipFileNoExt + "\\" + fileName;

            try
            {
              Zip.DecompressFolder(tempZipFile, fileNameNoExt, "", true, true);
            }
            catch (Exception ex)
            {
              // A decompression failure updates the query statistics and returns an error whose
              // hint depends on whether the URL is a publisher file link; the URL and exception
              // message go into the detail field.
              _core.stats.QueryStatsSet(true, 0, 0, 1);
              if (url.Contains("/File/Publisher/"))
              {
                queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "Invalid URL link or the Published Report has not been Applied or Saved yet.  Try saving the Report or setting the Filter Content Type to KML", url + "\r\n" + ex.Message);
              }
              else
              {
                queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "Invalid URL link or the map may not be a valid KMZ file.  Try setting the Filter Content Type to KML instead of Auto or KMZ", url + "\r\n" + ex.Message);
              }
              return false;
            }

            // doc.kml is preferred; otherwise the first .kml found in the extracted folder is
            // read. If neither exists, bufferText still holds the marker text and fails the KML
            // check below.
            if (File.Exists(fileNameNoExt + "\\doc.kml"))
            {
              bufferText = File.ReadAllText(fileNameNoExt + "\\doc.kml");
            }
            else
            {
              ArrayList files = Files.FolderGetFiles(fileNameNoExt, "*.kml", "", false);
              if (files.Count > 0)
              {
                bufferText = File.ReadAllText(files[0].ToString());
              }
            }
            // Recomputed so the KML check below sees the unzipped document rather than the base64
            // marker.
            testData = Strings.MidZ(bufferText, 0, 1000).Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
            // Cleanup is best effort; a failed delete does not change the result.
            try
            {
              Files.FolderDelete(fileNameNoExt);
              File.Delete(tempZipFile);
            }
            catch
            {
            }
          }

          // Minimal sanity check on the first 1000 characters: they must contain an XML
          // declaration followed by a space and the letters kml, so documents without a
          // declaration are rejected.
          if (!testData.Contains("<?xml ")
            || !testData.Contains("kml"))
          {
            _core.stats.QueryStatsSet(true, 0, 0, 1);
            queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "Invalid link or not avalid KML or KMZ map file. Try changing the Content Type to KMZ or KML and if using Resource Links ensure you save the report at least once.", Strings.MidZ(url, 0, 1000));
            return false;
          }

          #region Parse Kml...                    
          // The parse works on raw text with block finders rather than an XML parser; these
          // variables are reused for every feature and reset per feature further down.
          string innerText = "", pointImageUrl = "";
          string type = "", name = "", text = "", label = "", labelName = "", title = "";
          string styleUrl = "", styleUrlText = "", other = "", lineStyle = "";
          string mapLocation = "", location = "", locationText = "", styles = "", value = "", valueTemp = "", info = "", folder = "", folderName = "",
            code = "", category = "", bulkText = "", rowText = "", polygonBlock = "";
          string visibility = "", iconColor = "";
          int visible = 1, folderVisibile = 1;
          decimal sqlValue = 0, sqlRange = 0;
          int rowNumber = 0;
          // rowBulk builds one insert and bulkBulk collects all of them, presized to the document
          // length (at least 10000) to limit reallocations.
          StringBuilder rowBulk = new StringBuilder(1000);
          int bufferSize = 10000;
          if (bufferText.Length > bufferSize)
          {
            bufferSize = bufferText.Length;
          }
          StringBuilder bulkBulk = new StringBuilder(bufferSize);
          // Untouched copy of the whole document; bufferText is consumed block by block, so style
          // lookups search this copy to reach styles defined anywhere.
          string opensWith = bufferText;
          // The first passes look for Folder blocks; once none remain, nodeStart switches and
          // keeps its new value for the rest of the run.
          string nodeStart = "<Folder>";
          string nodeEnd = "";

          // Each pass cuts one top-level block from bufferText and processes all its features;
          // 300000 caps the number of passes.
          for (int looper = 0; looper < 300000; looper++)
          {
            if (Strings.FindBlockXml(nodeStart, ref bufferText, out valueTemp, out innerText))
            {
              // nodeStart keeps the last successful node name, so later passes try that kind
              // first; non-Folder blocks get their tags wrapped back on, e.g. content of
              // "<Placemark" becomes "<Placemark...</Placemark>", so the feature search can find
              // them again.
              if (nodeStart.Equals("<Folder>") == false)
              {
                innerText = nodeStart + innerText + nodeStart.Replace("<", "</") + ">";
              }
            }
            else
            {
              // No block of the current kind: choose between MultiGeometry and Placemark by
              // whichever opens first in the remaining text, keeping the other as fallback.
              nodeStart = "<MultiGeometry>";
              nodeEnd = "<Placemark";

              int innerTextStart = bufferText.IndexOf("<Placemark");
              int innerTextEnd = bufferText.IndexOf("<MultiGeometry");
              // E.g. Placemark at 120 and MultiGeometry at 400, or no MultiGeometry at all,
              // selects Placemark first and MultiGeometry as fallback.
              if (innerTextStart >= 0)
              {
                if (innerTextStart < innerTextEnd
                  || innerTextEnd == -1)
                {
                  nodeStart = "<Placemark";
                  nodeEnd = "<MultiGeometry>";
                }
              }

              if (Strings.FindBlockXml(nodeStart, ref bufferText, out valueTemp, out innerText))
              {
                innerText = nodeStart + innerText + nodeStart.Replace("<", "</") + ">";
              }
              else
              {
                nodeStart = nodeEnd;
                if (Strings.FindBlockXml(nodeStart, ref bufferText, out valueTemp, out innerText))
                {
                  innerText = nodeStart + innerText + nodeStart.Replace("<", "</") + ">";
                }
                else
                {
                  // Last resort is a bare Polygon, wrapped in Placemark tags so the feature logic
                  // treats it like a placemark; when this also fails the document is exhausted.
                  nodeStart = "<Polygon";
                  if (Strings.FindBlockXml(nodeStart, ref bufferText, out valueTemp, out innerText))
                  {
                    innerText = "<Placemark>" + innerText + "</Placemark>";
                  }
                  else
                  {
                    break;
                  }
                }
              }
            }

            // Removing the matched block from the buffer makes the next pass find the following
            // block.
            bufferText = Strings.ReplaceFirst(bufferText, valueTemp, "");

            // The block's first name becomes the folder name for its features and is cut out so it
            // is not read again as a feature label.
            name = "";
            if (Strings.FindBlock(true, "<name>", "</name>", ref innerText, out valueTemp, out text))
            {
              innerText = Strings.ReplaceFirst(innerText, valueTemp, "");
              name = galrarix.Library.Data.XmlDecode(text.Trim());
              // When the name holds an openparen/closeparen pair with non-empty text between them,
              // only that inner text is kept.
              if (name.Contains("<openparen") && Strings.FindBlock("<openparen>", "<closeparen>", ref name, out valueTemp, out info) && info.Length > 0)
              {
                name = info;
              }
            }
            visible = 1;
            // Block-level visibility applies only when its tag comes after position 0 and before
            // the first Placemark, so a placemark's own visibility is not taken for the block's; a
            // block with no Placemark never matches.
            int visibilityWhere = innerText.IndexOf("<visibility>");
            if ((visibilityWhere > 0)
              && (visibilityWhere < innerText.IndexOf("<Placemark"))
              && Strings.FindBlock(true, "<visibility>", "</visibility>", ref innerText, out valueTemp, out visibility))
            {
              if (galrarix.Library.Data.IsYes(visibility))
              {
                visible = 1;
              }
              else
              {
                visible = 0;
              }
            }

            // folder becomes a backslash path such as "\Roads"; an unnamed block has an empty
            // path.
            if (name.Length == 0)
            {
              folder = "";
            }
            else
            {
              folder = @"\" + name;
            }
            // These flags are read once per block and steer the feature loop below.
            bool hasFolders = innerText.IndexOf("<Folder>") >= 0;
            // Ground overlays are extracted first while any remain, after which the loop switches
            // to placemarks.
            bool hasGroundOverlays = innerText.IndexOf("<GroundOverlay") > 0;
            string placemarkOrGround = "Placemark";
            if (hasGroundOverlays)
            {
              placemarkOrGround = "GroundOverlay";
            }
            bool isMultiGeometry = innerText.IndexOf("<MultiGeometry") > 0;

            // Each pass extracts one feature from innerText into bulkText and appends at most one
            // insert; the loop ends when no feature is left.
            for (int loopFolder = 0; loopFolder < 300000; loopFolder++)
            {
              if (hasFolders)
              {
                int placemarkStart = innerText.IndexOf("<Placemark");
                int groundOverlayStart = innerText.IndexOf("<GroundOverlay");
                int folderEnd = innerText.IndexOf("</Folder>");

                int folderNodeStart = placemarkStart;
                if (groundOverlayStart < placemarkStart && groundOverlayStart != -1)
                {
                  folderNodeStart = groundOverlayStart;
                }
                else
                {
                  // When the next placemark lies beyond the current </Folder>, or either is
                  // missing, the first <name> opening tag and the first </Folder> are removed
                  // before the folder name is looked up.
                  if (folderNodeStart > folderEnd || folderEnd == -1 || folderNodeStart == -1)
                  {
                    innerText = Strings.ReplaceFirst(innerText, "<name>", "");
                    innerText = Strings.ReplaceFirst(innerText, "</Folder>", "");
                  }
                }

                // A folder name found here is appended to the block name, e.g. block "Roads" and
                // folder "North" give "\Roads\North".
                if (Strings.FindBlock("<name>", "</name>", ref innerText, out valueTemp, out info))
                {
                  folderName = galrarix.Library.Data.XmlDecode(info.Trim());
                  folder = @"\" + name + @"\" + folderName;
                }

              }
              else
              {
                // Without folders every feature sits directly under the block's path.
                folder = @"\" + name;
              }

              #region InitParameters...
              // Per-feature values are cleared so styles, locations and meta values from the
              // previous feature do not carry over into this row.
              label = "";
              labelName = "";
              title = "";
              location = "";
              locationText = "";
              type = "";
              text = "";
              styleUrl = "";
              styleUrlText = "";
              styles = "";
              pointImageUrl = "";
              iconColor = "";
              other = "";
              info = "";
              code = "";
              category = "";
              rowText = "";
              folderVisibile = 1;
              sqlValue = 0;
              sqlRange = 0;
              #endregion
              // Ground overlay branch; when no overlay is left, the mode switches to Placemark and
              // the same pass continues with the placemark branch.
              if (hasGroundOverlays
                && placemarkOrGround == "GroundOverlay")
              {
                if (!Strings.FindBlock(true, "<GroundOverlay", "</GroundOverlay>", ref innerText, out valueTemp, out bulkText))
                {
                  placemarkOrGround = "Placemark";
                }
                else
                {
                  innerText = Strings.ReplaceFirst(innerText, valueTemp, "");
                  if (Strings.FindBlock(true, "<href>", "</href>", ref bulkText, out valueTemp, out value))
                  {
                    pointImageUrl = galrarix.Library.Data.XmlDecode(value.Trim());
                    // Google-hosted http image links are upgraded to https.
                    if (pointImageUrl.StartsWith("http:") && pointImageUrl.Contains(".google.com"))
                    {
                      pointImageUrl = Strings.ReplaceFirst(pointImageUrl, "http:", "https:");
                    }
                  }
                  if (Strings.FindBlock(true, "<LatLonBox", "</LatLonBox>", ref bulkText, out valueTemp, out value))
                  {
                    // Bounds fill a template, e.g. north 10, south 5, east 3, west 1 give "{
                    // north: 10, south:5, east:3, west:1 }"; a set location also skips the
                    // geometry fallbacks below.
                    location = "{ north: [n], south:[s], east:[e], west:[w] }";
                    string locationXml = value;
                    if (Strings.FindBlock(true, "<north>", "</north>", ref locationXml, out valueTemp, out value))
                    {
                      location = location.Replace("[n]", value);
                    }
                    if (Strings.FindBlock(true, "<south>", "</south>", ref locationXml, out valueTemp, out value))
                    {
                      location = location.Replace("[s]", value);
                    }
                    if (Strings.FindBlock(true, "<east>", "</east>", ref locationXml, out valueTemp, out value))
                    {
                      location = location.Replace("[e]", value);
                    }
                    if (Strings.FindBlock(true, "<west>", "</west>", ref locationXml, out valueTemp, out value))
                    {
                      location = location.Replace("[w]", value);
                    }
                  }
                }
              }
              // Placemark branch: pulls the next Placemark into bulkText; MultiGeometry handling
              // depends on where the geometry ends relative to the placemark end.
              if (placemarkOrGround == "Placemark")
              {
                if (isMultiGeometry)
                {
                  // Empty MultiGeometry elements are dropped first so they are not taken as a
                  // geometry end.
                  if (innerText.Contains("<MultiGeometry></MultiGeometry>"))
                  {
                    innerText = innerText.Replace("<MultiGeometry></MultiGeometry>", "");
                  }
                  int multiGeoEnd = innerText.IndexOf("</MultiGeometry>");
                  int placeEnd = innerText.IndexOf("</Placemark>");

                  int polygonStart = innerText.IndexOf("<Polygon>");
                  // When a MultiGeometry closes inside the current placemark, the first Polygon is
                  // cut out and appended to the placemark's text up to its MultiGeometry, so the
                  // row carries that polygon.
                  if ((multiGeoEnd < placeEnd) && multiGeoEnd >= 0 && polygonStart < placeEnd)
                  {
                    if (Strings.FindBlock(true, "<Polygon", "</Polygon>", ref innerText, out polygonBlock, out value))
                    {
                      innerText = Strings.ReplaceFirst(innerText, polygonBlock, "");
                      if (Strings.FindBlock(true, "<Placemark", "<MultiGeometry", ref innerText, out valueTemp, out bulkText))
                      {
                        bulkText += polygonBlock;
                      }
                      else
                      {
                        break;
                      }
                    }
                    else
                    {
                      // Without a Polygon, the MultiGeometry and then the enclosing Placemark are
                      // removed and the pass continues without emitting a row or counting it.
                      if (Strings.FindBlock(true, "<MultiGeometry", "</MultiGeometry>", ref innerText, out valueTemp, out value))
                      {
                        innerText = Strings.ReplaceFirst(innerText, valueTemp, "");
                      }
                      if (Strings.FindBlock(true, "<Placemark", "</Placemark>", ref innerText, out valueTemp, out bulkText))
                      {
                        innerText = Strings.ReplaceFirst(innerText, valueTemp, "");
                        continue;
                      }
                      else
                      {
                        break;
                      }
                    }
                  }
                  else
                  {
                    // Plain case: the whole next Placemark becomes bulkText and is removed from
                    // innerText; when none is left the feature loop ends.
                    if (Strings.FindBlock(true, "<Placemark", "</Placemark>", ref innerText, out valueTemp, out bulkText))
                    {
                      innerText = Strings.ReplaceFirst(innerText, valueTemp, "");
                    }
                    else
                    {
                      break;
                    }
                  }
                }
                else
                {
                  if (Strings.FindBlock(true, "<Placemark", "</Placemark>", ref innerText, out valueTemp, out bulkText))
                  {
                    innerText = Strings.ReplaceFirst(innerText, valueTemp, "");
                  }
                  else
                  {
                    break;
                  }
                }
              }
              // Incremented before the row is known to be useful and decremented again when it is
              // skipped, so LineNo values stay consecutive.
              rowNumber++;

              // mapLocation is the folder path plus the feature label, e.g. "\Roads\North\Bridge";
              // without a label it is just the folder path.
              mapLocation = folder;
              // The name is read up to the next closing tag of any kind, then passed through the
              // same openparen rule as block names.
              if (Strings.FindBlock(true, "<name>", "</", ref bulkText, out valueTemp, out value))
              {
                label = galrarix.Library.Data.XmlDecode(value.Trim());
                if (label.Contains("<openparen") && Strings.FindBlock(true, "<openparen>", "<closeparen>", ref label, out valueTemp, out value) && value.Length > 0)
                {
                  label = value;
                }
                if (label.Length > 0)
                {
                  mapLocation = folder + @"\" + label;
                }
              }

              // ExtendedData goes to Other; when SchemaData exists, its content after the opening
              // tag's ">" is used instead, with tabs and one leading newline removed.
              if (Strings.FindBlock(true, "<ExtendedData>", "</ExtendedData>", ref bulkText, out valueTemp, out value))
              {
                other = value;
                if (Strings.FindBlock(true, "<SchemaData", "</SchemaData>", ref bulkText, out valueTemp, out value))
                {
                  other = Strings.MidZ(value, value.IndexOf(">") + 1, value.Length).Replace("\t", "");
                  if (other.StartsWith("\n"))
                  {
                    other = Strings.ReplaceFirst(other, "\n", "");
                  }
                }

              }
              // The feature's own visibility sets folderVisibile, which combines with the
              // block-level flag when the row's visibility is decided.
              if (Strings.FindBlock(true, "<visibility>", "</visibility>", ref bulkText, out valueTemp, out value))
              {
                if (galrarix.Library.Data.IsYes(value))
                {
                  folderVisibile = 1;
                }
                else
                {
                  folderVisibile = 0;
                }
              }

              // Style resolution: the "#" reference is looked up as a Style in the full document;
              // failing that, a StyleMap with that id is followed through its first styleUrl to a
              // Style in the remaining buffer.
              if (Strings.FindBlock(true, "<styleUrl>", "</styleUrl>", ref bulkText, out valueTemp, out value))
              {
                styleUrl = galrarix.Library.Data.XmlDecode(Strings.ReplaceFirst(value.Trim(), "#", ""));
                if (!Strings.FindBlock(true, "<Style id=\"" + styleUrl + "\"", "</Style>", ref opensWith, out valueTemp, out styleUrlText)
                  && Strings.FindBlock(true, "<StyleMap id=\"" + styleUrl + "\"", "</StyleMap>", ref opensWith, out valueTemp, out value))
                {
                  styleUrlText = value;
                  if (Strings.FindBlock(true, "<styleUrl", "</styleUrl>", ref styleUrlText, out valueTemp, out value))
                  {
                    styleUrl = galrarix.Library.Data.XmlDecode(Strings.ReplaceFirst(value.Trim().Replace(">", ""), "#", ""));

                    Strings.FindBlock("<Style id=\"" + styleUrl + "\"", "</Style>", ref bufferText, out valueTemp, out styleUrlText);
                  }
                }
                // Without resolved style text, no stroke, fill or icon values are derived and
                // styles stays empty.
                if (styleUrlText.Length > 0)
                {
                  if (Strings.FindBlock(true, "<LineStyle", "</LineStyle>", ref styleUrlText, out valueTemp, out lineStyle))
                  {
                    if (Strings.FindBlock(true, "<color>", "</color>", ref lineStyle, out valueTemp, out value))
                    {
                      if (styles.Length > 0)
                      {
                        styles = styles + ",";
                      }
                      value = value.Trim();
                      // KML colours are aabbggrr; taking the two-character slices at offsets 6, 4
                      // and 2 yields rrggbb, e.g. "ff0000ff" becomes "#ff0000", and the alpha part
                      // is dropped.
                      styles = styles + "strokeColor:\"#" + Strings.MidZ(value, 6, 2) + Strings.MidZ(value, 4, 2) + Strings.MidZ(value, 2, 2) + "\"";
                    }
                    if (Strings.FindBlock(true, "<width>", "</width>", ref lineStyle, out valueTemp, out value))
                    {
                      if (styles.Length > 0)
                      {
                        styles = styles + ",";
                      }
                      // styles accumulates a comma-separated list that is wrapped in braces later,
                      // e.g. {strokeColor:"#ff0000",strokeWeight:2}.
                      styles = styles + "strokeWeight:" + value.Trim();
                    }
                  }
                  if (Strings.FindBlock(true, "<PolyStyle", "</PolyStyle>", ref styleUrlText, out valueTemp, out lineStyle))
                  {
                    if (Strings.FindBlock(true, "<color>", "</color>", ref lineStyle, out valueTemp, out value))
                    {
                      if (styles.Length > 0)
                      {
                        styles = styles + ",";
                      }
                      value = value.Trim();
                      // Polygon fill uses the same aabbggrr to #rrggbb reordering as the stroke
                      // colour.
                      styles = styles + "fillColor:\"#" + Strings.MidZ(value, 6, 2) + Strings.MidZ(value, 4, 2) + Strings.MidZ(value, 2, 2) + "\"";
                    }
                  }
                  if (Strings.FindBlock(true, "<IconStyle", "</IconStyle>", ref styleUrlText, out valueTemp, out lineStyle))
                  {
                    if (Strings.FindBlock(true, "<href>", "</href>", ref lineStyle, out valueTemp, out value))
                    {
                      pointImageUrl = galrarix.Library.Data.XmlDecode(value.Trim());
                      // A pointImageUrl naming wht-blank_maps.png is cleared, leaving the row
                      // without an image URL.
                      if (pointImageUrl.Contains("wht-blank_maps.png"))
                      {
                        pointImageUrl = "";
                      }
                    }
                    if (Strings.FindBlock(true, "<color>", "</color>", ref lineStyle, out valueTemp, out value))
                    {
                      value = value.Trim();
                      // The icon colour uses the same reordering, e.g. "ff00ff00" becomes
                      // "#00ff00".
                      iconColor = "#" + Strings.MidZ(value, 6, 2) + Strings.MidZ(value, 4, 2) + Strings.MidZ(value, 2, 2);
                    }
                  }
                }
              }

              // Geometry fallbacks run in the order Point, Polygon, LineString, LookAt; the first
              // that yields a location wins.
              if (location.Length == 0)
              {
                if (Strings.FindBlock(true, "<Point", "</Point>", ref bulkText, out valueTemp, out value))
                {
                  if (Strings.FindBlock(true, "<coordinates>", "</coordinates>", ref bulkText, out valueTemp, out value))
                  {
                    // Coordinates are lng,lat with an optional altitude; text after a second comma
                    // is cut off and the parts swapped, e.g. "-122.08,37.42,0" gives
                    // "{lat:37.42,lng:-122.08}" once spaces and newlines are removed.
                    value = value.IndexOf(",") != value.LastIndexOf(",") ? Strings.MidZ(value, 0, value.LastIndexOf(",")) : value;
                    location = "{lat:" + Strings.MidZ(value, value.IndexOf(",") + 1, 100) + ",lng:" + Strings.MidZ(value, 0, value.IndexOf(",")) + "}";
                    location = location.Replace(" ", "").Replace("\n", "");
                  }
                }
              }
              if (location.Length == 0)
              {
                // Only the first outer ring and the first inner ring are used; with an inner ring
                // the location becomes a two-element array "[outer, inner ]".
                if (Strings.FindBlock(true, "<Polygon", "</Polygon>", ref bulkText, out valueTemp, out value))
                {
                  string polygonText = value;
                  if (Strings.FindBlock(true, "<outerBoundaryIs", "</outerBoundaryIs>", ref polygonText, out valueTemp, out value))
                  {
                    string ringText = value;
                    if (Strings.FindBlock(true, "<coordinates>", "</coordinates>", ref ringText, out valueTemp, out value))
                    {
                      location = galrarix.Library.Data.ValGeoLinearRingToLatLngJson(value);
                      if (location.Length > 0)
                      {
                        // The type is set only when the ring produced a location, so an empty
                        // conversion lets the later fallbacks try.
                        type = "Polygon";
                      }
                      if (Strings.FindBlock(true, "<innerBoundaryIs", "</innerBoundaryIs>", ref polygonText, out valueTemp, out value))
                      {
                        string innerRingText = value;
                        if (Strings.FindBlock(true, "<coordinates>", "</coordinates>", ref innerRingText, out valueTemp, out value))
                        {
                          string innerLocation = galrarix.Library.Data.ValGeoLinearRingToLatLngJson(value, true);
                          if (innerLocation.Length > 0)
                          {
                            location = "[" + location + ", " + innerLocation + " ]";
                          }
                        }
                      }
                    }
                  }
                }
              }
              if (location.Length == 0)
              {
                if (Strings.FindBlock(true, "<LineString", "</LineString>", ref bulkText, out valueTemp, out value))
                {
                  if (Strings.FindBlock(true, "<coordinates>", "</coordinates>", ref bulkText, out valueTemp, out value))
                  {
                    // A line's coordinate list is converted with the same helper as polygon rings
                    // and typed Polyline.
                    location = galrarix.Library.Data.ValGeoLinearRingToLatLngJson(value);
                    type = "Polyline";
                  }
                }
              }
              if (location.Length == 0)
              {
                // LookAt supplies a camera point as the last resort; latitude and longitude are
                // used as written.
                if (Strings.FindBlock(true, "<LookAt", "</LookAt>", ref bulkText, out valueTemp, out value))
                {
                  if (Strings.FindBlock(true, "<latitude>", "</latitude>", ref bulkText, out valueTemp, out value))
                  {
                    location = "{lat:" + value;
                    if (Strings.FindBlock(true, "<longitude>", "</longitude>", ref bulkText, out valueTemp, out value))
                    {
                      location = location + ",lng:" + value + "}";
                    }
                  }
                }
              }
              if (label.Length > 0)
              {
                // The feature name is the default title; a meta title below can replace it.
                title = label;
              }
              if (location.Length > 0)
              {
                // Located features default to Ground for overlays and Marker otherwise, unless a
                // geometry already set the type.
                if (type.Length == 0)
                {
                  if (placemarkOrGround == "GroundOverlay")
                  {
                    type = "Ground";
                  }
                  else
                  {
                    type = "Marker";
                  }
                }
                // locationText is the Location column value; a meta location tag can still
                // override it.
                locationText = location;
              }
              if (styles.Length > 0)
              {
                styles = "{" + styles + "}";
              }
              // Repeated because an IconStyle href may have set a new http link after the overlay
              // upgrade above.
              if (pointImageUrl.Length > 0
                && pointImageUrl.StartsWith("http:")
                && pointImageUrl.Contains(".google.com"))
              {
                pointImageUrl = Strings.ReplaceFirst(pointImageUrl, "http:", "https:");
              }
              // The description is either plain content or, when it contains <meta>...</meta>, a
              // set of tags that override values derived from the KML.
              if (Strings.FindBlock(true, "<description>", "</description>", ref bulkText, out valueTemp, out value))
              {
                rowText = galrarix.Library.Data.XmlDecode(value.Trim());
                if (rowText.Length > 0
                  && (rowText.Contains("<meta>") && rowText.Contains("</meta>")))
                {
                  if (Strings.FindBlock(true, "<label>", "</label>", ref rowText, out valueTemp, out value))
                  {
                    labelName = value;
                  }
                  if (Strings.FindBlock(true, "<title>", "</title>", ref rowText, out valueTemp, out value))
                  {
                    title = value;
                  }
                  if (Strings.FindBlock(true, "<type>", "</type>", ref rowText, out valueTemp, out value))
                  {
                    value = value.Trim();
                    // Type names match case-insensitively and aliases collapse, e.g. HeatMap to
                    // Heat, GroundOverlay to Ground, Line to Polyline and Kmz to Kml; an unknown
                    // name keeps the earlier type.
                    if (value.Equals("TextBox", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "TextBox";
                      // Text boxes and labels need a label name: the meta title, then the KML
                      // name, then "." is used.
                      if (labelName.Length == 0)
                      {
                        if (title.Length > 0)
                        {
                          labelName = title;
                        }
                        else if (label.Length > 0)
                        {
                          labelName = label;
                        }
                        else
                        {
                          labelName = ".";
                        }
                      }
                    }
                    else if (value.Equals("Label", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Label";
                      if (labelName.Length == 0)
                      {
                        if (title.Length > 0)
                        {
                          labelName = title;
                        }
                        else if (label.Length > 0)
                        {
                          labelName = label;
                        }
                        else
                        {
                          labelName = ".";
                        }
                      }
                    }
                    else if (value.Equals("Marker", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Marker";
                    }
                    else if (value.Equals("Circle", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Circle";
                    }
                    else if (value.Equals("Symbol", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Symbol";
                    }
                    else if (value.Equals("Heat", System.StringComparison.OrdinalIgnoreCase)
                      || value.Equals("HeatMap", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Heat";
                    }
                    else if (value.Equals("Ground", System.StringComparison.OrdinalIgnoreCase)
                      || value.Equals("GroundOverlay", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Ground";
                    }
                    else if (value.Equals("Box", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Box";
                    }
                    else if (value.Equals("Rectangle", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Rectangle";
                    }
                    else if (value.Equals("Polygon", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Polygon";
                    }
                    else if (value.Equals("Polyline", System.StringComparison.OrdinalIgnoreCase)
                      || value.Equals("Line", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Polyline";
                    }
                    else if (value.Equals("Kml", System.StringComparison.OrdinalIgnoreCase)
                      || value.Equals("Kmz", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "Kml";
                    }
                    else if (value.Equals("GeoJson", System.StringComparison.OrdinalIgnoreCase))
                    {
                      type = "GeoJson";
                    }
                  }
                  // Only one of value, weight or radius is read, in that order of priority, into
                  // the Value column.
                  if (Strings.FindBlock(true, "<value>", "</value>", ref rowText, out valueTemp, out value))
                  {
                    sqlValue = galrarix.Library.Data.ValDecimal(value);
                  }
                  else if (Strings.FindBlock(true, "<weight>", "</weight>", ref rowText, out valueTemp, out value))
                  {
                    sqlValue = galrarix.Library.Data.ValDecimal(value);
                  }
                  else if (Strings.FindBlock(true, "<radius>", "</radius>", ref rowText, out valueTemp, out value))
                  {
                    sqlValue = galrarix.Library.Data.ValDecimal(value);
                  }
                  // visible takes priority over visibility; either overrides the current row
                  // visibility.
                  if (Strings.FindBlock(true, "<visible>", "</visible>", ref rowText, out valueTemp, out value))
                  {
                    if (galrarix.Library.Data.IsYes(value))
                    {
                      visible = 1;
                    }
                    else
                    {
                      visible = 0;
                    }
                  }
                  else if (Strings.FindBlock(true, "<visibility>", "</visibility>", ref rowText, out valueTemp, out value))
                  {
                    if (galrarix.Library.Data.IsYes(value))
                    {
                      visible = 1;
                    }
                    else
                    {
                      visible = 0;
                    }
                  }
                  // A meta url replaces any image URL found in the KML style.
                  if (Strings.FindBlock(true, "<url>", "</url>", ref rowText, out valueTemp, out value))
                  {
                    pointImageUrl = value.Trim();
                  }
                  if (Strings.FindBlock(true, "<info>", "</info>", ref rowText, out valueTemp, out value))
                  {
                    info = value.Trim();
                  }
                  else if (Strings.FindBlock(true, "<information>", "</information>", ref rowText, out valueTemp, out value))
                  {
                    info = value.Trim();
                  }
                  // An explicit location string replaces the one parsed from geometry for the
                  // Location column.
                  if (Strings.FindBlock(true, "<location>", "</location>", ref rowText, out valueTemp, out value))
                  {
                    locationText = value.Trim();
                  }
                  if (Strings.FindBlock(true, "<style>", "</style>", ref rowText, out valueTemp, out value))
                  {
                    styles = value.Trim();
                  }
                  if (Strings.FindBlock(true, "<color>", "</color>", ref rowText, out valueTemp, out value)
                    && value.Trim().Length > 0)
                  {
                    // The colour text is passed through HtmlColor with "#FF0000" as its second
                    // argument.
                    iconColor = galrarix.Library.Data.HtmlColor(value.Trim(), "#FF0000");
                  }
                  if (Strings.FindBlock(true, "<folder>", "</folder>", ref rowText, out valueTemp, out value))
                  {
                    folder = value.Trim();
                  }
                  if (Strings.FindBlock(true, "<content>", "</content>", ref rowText, out valueTemp, out value))
                  {
                    text = value;
                  }
                  if (Strings.FindBlock(true, "<code>", "</code>", ref rowText, out valueTemp, out value))
                  {
                    code = value;
                  }
                  if (Strings.FindBlock(true, "<range>", "</range>", ref rowText, out valueTemp, out value))
                  {
                    sqlRange = galrarix.Library.Data.ValDecimal(value);
                  }
                  if (Strings.FindBlock(true, "<category>", "</category>", ref rowText, out valueTemp, out value))
                  {
                    category = value;
                  }
                  if (Strings.FindBlock(true, "<other>", "</other>", ref rowText, out valueTemp, out value))
                  {
                    other = value;
                  }
                }
                else if (rowText.Length > 0)
                {
                  // Without meta tags, the whole decoded description becomes the row's Content.
                  text = rowText;
                }
              }

              // A row is hidden when either the block or meta flag or the feature's own visibility
              // is 0.
              int rowVisible = 1;
              if (visible == 0
                || folderVisibile == 0)
              {
                rowVisible = 0;
              }
              // Features with no type, location, label name, info or image URL carry nothing to
              // map and produce no insert.
              if (type.Length == 0
                && locationText.Length == 0
                && labelName.Length == 0
                && info.Length == 0
                && pointImageUrl.Length == 0)
              {
                rowNumber--;
              }
              else
              {
                rowBulk.Clear();
                // Value order must match the @twt declaration below: 17 values from LineNo to
                // Other. Text goes through QuoteProtect with single quotes and numbers through
                // SqlNum.
                rowBulk.Append("insert into @twt values( " + rowNumber);
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(type, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(locationText, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(labelName, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(title, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(text, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(info, "'"));
                rowBulk.Append("," + galrarix.Library.Data.SqlNum(sqlValue));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(iconColor, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(styles, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(pointImageUrl, "'"));
                rowBulk.Append("," + rowVisible);
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(mapLocation, "'"));
                rowBulk.Append("," + galrarix.Library.Data.SqlNum(sqlRange));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(code, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(category, "'"));
                rowBulk.Append("," + galrarix.Library.Data.QuoteProtect(other, "'"));
                rowBulk.Append(")" + "\n");
                // Each insert ends with a newline, so the cached block is a list of standalone
                // statements.
                bulkBulk.Append(rowBulk);
              }
            }
          }
          #endregion

          // Table variable declaration that receives the inserts; it replaces [_sqlCreateBlock] in
          // the query's SQL and is cached alongside the inserts.
          string cacheColumnsRename = "DECLARE @twt TABLE (\r\n" +
            " [LineNo] integer," +
            "[Type] varchar(40), " +
            "[Location] nvarchar(max), " +
            "[Label] nvarchar(max)," +
            "[Title] nvarchar(max), " +
            "[Content] nvarchar(max)," +
            "[Info] nvarchar(max), " +
            "[Value] float, " +
            "[Color] varchar(max), " +
            "[Style] nvarchar(max), " +
            "[Url] nvarchar(max)," +
            "[Visible] tinyint, " +
            "[Folder] nvarchar(max), " +
            "[Range] float, " +
            "[Code] nvarchar(max), " +
            "[Category] nvarchar(max), " +
            "[Other] nvarchar(max) " +
            ")\r\n";

          if (queryMainDetails.sqlStatement == null)
          {
            queryMainDetails.sqlStatement = new galrarix.Query.Sql.Statement();
          }
          // The declaration and the inserts replace their own placeholders, so the query template
          // must place [_sqlCreateBlock] before [_sqlInsertBlock] for the inserts to find @twt.
          queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", cacheColumnsRename);
          queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", bulkBulk.ToString());
          // As on the cache hit path, debug mode exposes the final SQL on the results.
          if (queryItem.debug)
          {
            if (queryMainDetails.dataResults.debug == null)
            {
              queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
            }
            queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
          }
          bool alreadyKeyed = false;

          // Cache lifetime in seconds: minutes times 60, e.g. "10" gives 600 and "0.5" gives 30; a
          // value of 0 or below keeps 600.
          double cacheQueryCacheMin = 600;
          if (cacheQueryMin.Length > 0
            && galrarix.Library.Data.ValDouble(cacheQueryMin) > 0)
          {
            cacheQueryCacheMin = galrarix.Library.Data.ValDouble(cacheQueryMin) * 60;
          }
          // Expired entries are purged before storing so the scan below finds fewer stale items.
          _core._webPageTableCache.CleanExpired(false);
          // Lifetimes under one second are not cached, e.g. "0.01" gives 0.6 seconds and skips the
          // store.
          if (cacheQueryCacheMin >= 1)
          {
            try
            {
              // An existing entry with the same key is refreshed in place under a lock rather than
              // adding a duplicate; scan failures are ignored and lead to an add.
              foreach (galrarix.Schema.Cache.Item cacheItem in _core._webPageTableCache.items)
              {
                if (cacheItem.code.Equals(hkey))
                {
                  lock (cacheItem)
                  {
                    cacheItem.code = hkey;
                    cacheItem.buffer = cacheColumnsRename;
                    cacheItem.buffer2 = bulkBulk.ToString();
                    // buffer3 is cleared, so a later cache hit on this entry sets no captions.
                    cacheItem.buffer3 = "";
                    cacheItem.expiresAt = DateTime.Now.AddSeconds(cacheQueryCacheMin);
                    cacheItem.created = DateTime.Now;
                    // Clearing deadWood makes the refreshed entry eligible for the cache hit check
                    // again.
                    cacheItem.deadWood = false;
                  }
                  alreadyKeyed = true;
                  break;
                }
              }
            }
            catch
            {
            }
            // No entry with this key: a new one is added with the declaration, the inserts and the
            // lifetime in seconds.
            if (!alreadyKeyed)
            {
              galrarix.Schema.Cache.Item cache = new galrarix.Schema.Cache.Item(hkey, cacheColumnsRename, bulkBulk.ToString(), "", cacheQueryCacheMin);
              _core._webPageTableCache.CleanExpired(false);
              _core._webPageTableCache.Add(cache);
            }
          }
          queryItem.status.category = Status.Category.OK;
          return true;
        }
        catch (Exception ex)
        {
          // Any unexpected error is counted in the statistics and reported with the URL and the
          // full method name as its source.
          _core.stats.QueryStatsSet(true, 0, 0, 1);
          queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", ex.Message + "\r\n" + url, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
          return false;
        }

      }

    }
  }
}
