/*
 * Turns a requested resource name into a file or in-memory buffer and returns it as the response
 * stream. The name is first stripped of URL fragments and checked for leading "..", then either
 * read from deployed static resources or mapped through a prefix token (_metadataDir, _trustedDir,
 * >>, <<, _hashKey, urlRegId=, product browser content and others) that picks the base folder and
 * access rules. The extension then sets the content type and binary mode, which URL options can
 * override. Registered objects, query results and binary files return early; text is read, its
 * tokens and relative links rewritten so follow-up requests come back through ResourceGet. Any
 * exception lands in one catch that may repair a product temp folder and retry once, then hides
 * physical paths in the error.
 */
using galrarix.Schema;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Reflection;
using System.Security.Principal;

namespace galrarix.Service.Contract
{
  public partial class HostRest : IDisposable
  {
    #region Resource Read

    /// <summary>
    /// buffer receives the text that was served and stays empty on early binary, query or error
    /// returns. retryMode is true only on the recursive call from the catch, so a temp-folder
    /// repair is attempted at most once per request. wild only reaches _ResourceGetWildSearch in
    /// the _trustedDir, _trustedHashDir, _trustedEncDir and _internalEncDir branches.
    /// </summary>
    private Stream _ResourceGet(ResourceCategory category, string targetFile, string productCode, string contentTypeOption, string isBinaryOption, int wild, out string buffer, bool retryMode = false)
    {
      buffer = "";
      string targetFolder = "";
      // "." means no branch has set a relative file name; the product content link rewrite later
      // tests for "." to choose its simpler redirect form, and most folder designations clear it
      // to "".
      string targetFileOnly = ".";
      // Set only by the _query prefix; it makes the method run a query and return its first cell
      // instead of reading a file.
      bool queryMode = false;
      // Non-empty only for urlRegId= requests; the registered buffer is looked up with it after
      // the content type is chosen.
      string urlRegisterId = "";

      try
      {

        //-------------------------------------------------------
        // Resolve Variations in incoming file names
        //-------------------------------------------------------

        if (targetFile == null)
          targetFile = "";

        #region Resolve_Placeholders

        // Example: "x/ResourceGet/?file=a.htm" keeps the text after "?file=", giving "a.htm";
        // "a.htm?v=2" keeps the text before the last "?", giving "a.htm".
        if (targetFile.Contains("?"))
        {
          if (targetFile.Contains("/ResourceGet/?file"))
          {
            int posn = targetFile.IndexOf("?file=");
            targetFile = galrarix.Library.Strings.MidZ(targetFile, posn + "?file=".Length, targetFile.Length);
          }
          else
          {
            targetFile = galrarix.Library.Strings.MidZ(targetFile, 0, targetFile.LastIndexOf("?"));
          }
        }

        // Runs after the "?" step, so "a.htm&usid=1" becomes "a.htm"; any parameters following an
        // embedded file= value are cut as well.
        if (targetFile.Contains("&"))
        {
          targetFile = galrarix.Library.Strings.MidZ(targetFile, 0, targetFile.IndexOf("&"));
        }

        // Only %20 is decoded here; any other percent escape stays in the name as written.
        if (targetFile.Contains("%20"))
        {
          targetFile = targetFile.Replace("%20", " ");
        }

        // Check for access to anything outside the folders we have set up

        if (targetFile.StartsWith("..") || targetFile.StartsWith("\\..")) return MessageError("Access denied to relative path because it leaves the trusted folder locations", targetFile);
        // These checks see the raw name before any prefix is resolved; each designation branch
        // below repeats its own ".." test on the path it builds.
        if (!galrarix.Library.Files.FolderAccessAllowedCoreCheck(targetFile)) return MessageError("Access denied to path as it's not safe", targetFile);

        // Fix for CSS

        if (targetFile.StartsWith("kendo/styles/Default/sprite.png)"))
          targetFile = "kendo/styles/Default/sprite.png";

        #endregion

        //-------------------------------------------------------
        // Files that are deployed with applition
        //-------------------------------------------------------

        if (category == ResourceCategory.StaticFile)
        {
          // Static files come from deployed resources through Library.ResourceGetText rather than
          // from a folder path, so targetFolder stays empty on this branch. Extensions not listed
          // keep whatever content type is already set.
          string ext = Path.GetExtension(targetFile).ToLower();

          if (ext.Equals(".xap"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/x-silverlight-app";
            // .xap is returned as a raw stream at once and skips all text processing.
            return Library.ResourceGetStream(targetFile);
          }

          // The text goes on to the shared post-processing after this if/else: include tags,
          // resource redirects and link rewriting.
          buffer = Library.ResourceGetText(targetFile);

          // Fix: Allows static message html file to render in Browser
          // Note: If REck is used within the file the registered table
          //       cache only works on a 64bit supported OS

          if (ext.Equals(".htm") || ext.Equals(".html"))
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
          else if (ext.Equals(".txt"))
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/text";
          else if (ext.Equals(".xml"))
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml";
          else if (ext.Equals(".js"))
          {
            // nosniff is added for scripts and styles so browsers keep the declared type.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("X-Content-Type-Options", "nosniff");
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/javascript";
          }
          else if (ext.Equals(".css"))
          {
            WebOperationContext.Current.OutgoingResponse.Headers.Add("X-Content-Type-Options", "nosniff");
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/css";
          }
          else if (ext.Equals(".json"))
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
          else if (ext.Equals(".png"))
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
          else if (ext.Equals(".jpg") || ext.Equals(".jpeg") || ext.Equals(".ashx"))
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
          else if (ext.Equals(".svg"))
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/svg+xml";
        }
        else
        {

          //-------------------------------------------------------
          // Files that are not detailed at design time
          //-------------------------------------------------------

          var _dirResources = Core.environment.directory.resources;

          #region Resolve_Designations

          // Rest Resource Tags and Target File  -  Notes:
          //  i)   Rest Folder Designations - IE allows support of folders on network servers
          //  ii)  Tags can not be Validated and accessed on the client (In IE max allowed cookie files size is 4k)
          //  iii) Hide all the resources from anything not under site control

          if (targetFile.StartsWith("_metadataDir"))
          {
            // Clearing targetFileOnly moves it off the "." value used by the product content link
            // rewrite.
            targetFileOnly = "";
            // Example: "_metadataDir Reports\a.htm" becomes the metaData folder + "Reports\a.htm".
            // Replace removes every occurrence of the token, not just the prefix, and Trim drops
            // the separating spaces.
            targetFolder = Core.environment.directory.metaData + targetFile.Replace("_metadataDir", "").Trim();

            // The ".." test is made on the combined path, so a relative escape inside the suffix
            // is refused.
            if (targetFolder.Contains(".."))
              return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
          }

          else if (targetFile.StartsWith("_query"))
          {
            // For _query the saveAs parameter becomes targetFolder; it is only used to choose the
            // content type by extension, because the query result is returned instead of a file.
            queryMode = true;
            targetFolder = Library.UrlParamValueGet("saveAs", "");
          }

          else if (targetFile.StartsWith("_clientSettingsDir"))
          {
            targetFileOnly = "";
            targetFolder = Core.environment.directory.clientSettings + targetFile.Replace("_clientSettingsDir", "").Trim();

            if (targetFolder.Contains(".."))
              return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
          }

          else if (targetFile.StartsWith("_workingDir"))
          {
            targetFileOnly = "";
            // The working folder sits under the system temp path and is created if missing before
            // the requested name is appended.
            string cdir = Path.GetTempPath() + "JalraNex\\";
            galrarix.Library.Files.FolderEnsureExists(cdir);
            targetFolder = cdir + targetFile.Replace("_workingDir", "").Trim();

            if (targetFolder.Contains(".."))
              return MessageError("Access denied to relative paths", targetFile);
          }

          else if (targetFile.StartsWith("_customCssDir"))
          {
            targetFileOnly = "";
            targetFolder = Core.environment.directory.clientSettings + "CustomCss\\" + targetFile.Replace("_customCssDir", "").Trim();

            if (targetFolder.Contains(".."))
              return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
          }

          else if (targetFile.StartsWith("_specifiedDir"))
          {
            targetFileOnly = "";
            // _specifiedDir takes a full path from the request; after the ".." test and slash
            // conversion it must pass either the secure-folder or the ordinary server-side folder
            // check. The check takes the path by ref and may rewrite it.
            targetFolder = targetFile.Replace("_specifiedDir", "").Trim();

            if (targetFolder.Contains(".."))
              return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));

            if (targetFolder.Contains("/"))
              targetFolder = targetFolder.Replace("/", "\\");

            if (!galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideSecureFolder) &&
                !galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideFolder))
              return MessageError("Access denied to Folder", Path.GetFileName(targetFolder) + "\r\nAccess to folders can be given in Site Setup \\ Product Settings \\ System \\ Allow Scheduled Files in Folder and Secure Folders\r\nRequires a Service Restart when changed");
          }

          else if (targetFile.StartsWith("_trustedDir"))
          {
            // a) Trusted but access because defined as Private and need user session id
            // b) Trusted as reachable with full file name coded at design time using site setup
            targetFileOnly = "";
            // If the path falls under the secure-folder setting a user session is needed: first
            // the usid parameter, then the full entry-details sign-in. Otherwise the path must
            // pass the ordinary server-side folder check. The final file is then found by the
            // wildcard search.
            targetFolder = targetFile.Replace("_trustedDir", "").Trim();

            if (targetFolder.Contains("/"))
              targetFolder = targetFolder.Replace("/", "\\");

            if (galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideSecureFolder))
            {
              // Requires Permissions                    
              string usid = Library.UrlParamValueGet("usid", "");

              SessionItem sessionItem = null;
              // The literal text "null", in any case, counts as no usid.
              if (usid.Length > 0 && !usid.Equals("null", StringComparison.OrdinalIgnoreCase))
              {
                // An unknown usid does not fail at once; sessionItem is reset and the
                // entry-details sign-in path below decides.
                if (!_sessionList.FindId(usid, out sessionItem))
                  sessionItem = null;
              }

              if (sessionItem == null)
              {
                RestEntryDetails entryDetails = new RestEntryDetails(_sessionList);
                // Ok takes the session from the entry details, SignInRequired returns the sign-in
                // response, and every other status is refused with the usid hint.
                var ret = Library.EntryDetailsGet(_core, entryDetails, false, false, false, true);
                if (ret == Library.QueryDetailsStatus.Ok)
                  sessionItem = entryDetails.security.sessionItem;
                else if (ret == Library.QueryDetailsStatus.SignInRequired)
                  return UserSessionCheck(_core, entryDetails.baseURL, entryDetails.security);
                else
                  return MessageError("Access denied to Secure Folder as valid user session id is required. e.g ?usid=xxx", targetFolder);
              }
            }
            else if (!galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideFolder))
              return MessageError("Access denied to Folder", targetFolder + "\r\nAccess to folders can be given in Site Setup \\ Product Settings \\ System \\ Allow Scheduled Files in Folder and Secure Folders\r\nRequires a Service Restart when changed");

            // With wild 0 the exact file must exist; a positive wild lets a prefix match stand in
            // for it.
            if (!_ResourceGetWildSearch(wild, ref targetFolder))
              return MessageError("File not found in trusted or secure folder locations.", targetFolder);
          }

          else if (targetFile.StartsWith("_trustedHashDir"))
          {
            // a) Trusted but access because defined and encrypted into data storage 
            // b) Trusted as reachable with full file name coded at design time using site setup
            targetFileOnly = "";

            try
            {
              // The path is decoded with DecryptBase64; if that throws, the raw text after the
              // token is used instead, and the same session and folder rules as _trustedDir
              // follow.
              targetFolder = galrarix.Library.Data.DecryptBase64(targetFile.Replace("_trustedHashDir", "").Trim());
            }
            catch
            {
              targetFolder = targetFile.Replace("_trustedHashDir", "");
            }

            if (targetFolder.Contains("/"))
              targetFolder = targetFolder.Replace("/", "\\");

            if (galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideSecureFolder))
            {
              // Requires Permissions                    
              string usid = Library.UrlParamValueGet("usid", "", true);

              SessionItem sessionItem = null;
              if (usid.Length > 0 && !usid.Equals("null", StringComparison.OrdinalIgnoreCase))
              {
                if (!_sessionList.FindId(usid, out sessionItem))
                  sessionItem = null;
              }

              if (sessionItem == null)
              {
                RestEntryDetails entryDetails = new RestEntryDetails(_sessionList);
                var ret = Library.EntryDetailsGet(_core, entryDetails, false, false, false, true);
                if (ret == Library.QueryDetailsStatus.Ok)
                  sessionItem = entryDetails.security.sessionItem;
                else if (ret == Library.QueryDetailsStatus.SignInRequired)
                  return UserSessionCheck(_core, entryDetails.baseURL, entryDetails.security);
                else
                  return MessageError("Access denied to Secure Folder as valid user session id is required. e.g ?usid=xxx", targetFolder);
              }
            }
            else if (!galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideFolder))
              return MessageError("Access denied to Folder", targetFolder + "\r\nAccess to folders can be given in Site Setup \\ Product Settings \\ System \\ Allow Scheduled Files in Folder and Secure Folders\r\nRequires a Service Restart when changed");

            if (!_ResourceGetWildSearch(wild, ref targetFolder))
              return MessageError("File not found in trusted or secure folder locations.", Path.GetFileName(targetFolder));
          }

          else if (targetFile.StartsWith("_trustedEncDir"))
          {
            // Trusted but harded to production machine because defined and encrypted into this dll 
            targetFileOnly = "";

            try
            {
              // Same flow as _trustedHashDir but decoded with DecryptPrivate, again falling back
              // to the raw text when decoding throws.
              targetFolder = galrarix.Library.Data.DecryptPrivate(targetFile.Replace("_trustedEncDir", "").Trim());
            }
            catch
            {
              targetFolder = targetFile.Replace("_trustedEncDir", "");
            }

            if (targetFolder.Contains("/"))
              targetFolder = targetFolder.Replace("/", "\\");

            if (galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideSecureFolder))
            {
              // Requires Permissions                    
              string usid = Library.UrlParamValueGet("usid", "", true);

              SessionItem sessionItem = null;
              if (usid.Length > 0 && !usid.Equals("null", StringComparison.OrdinalIgnoreCase))
              {
                if (!_sessionList.FindId(usid, out sessionItem))
                  sessionItem = null;
              }

              if (sessionItem == null)
              {
                RestEntryDetails entryDetails = new RestEntryDetails(_sessionList);
                var ret = Library.EntryDetailsGet(_core, entryDetails, false, false, false, true);
                if (ret == Library.QueryDetailsStatus.Ok)
                  sessionItem = entryDetails.security.sessionItem;
                else if (ret == Library.QueryDetailsStatus.SignInRequired)
                  return UserSessionCheck(_core, entryDetails.baseURL, entryDetails.security);
                else
                  return MessageError("Access denied to Secure Folder as valid user session id is required. e.g ?usid=xxx", targetFolder);
              }
            }
            else if (!galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideFolder))
              return MessageError("Access denied to Folder", targetFolder + "\r\nAccess to folders can be given in Site Setup \\ Product Settings \\ System \\ Allow Scheduled Files in Folder and Secure Folders\r\nRequires a Service Restart when changed");

            if (!_ResourceGetWildSearch(wild, ref targetFolder))
              return MessageError("File not found in trusted or secure folder locations.", Path.GetFileName(targetFolder));
          }

          else if (targetFile.StartsWith("_internalEncDir"))
          {
            // Trusted but harded to production machine because defined and encrypted into this dll 
            targetFileOnly = "";

            try
            {
              // Three attempts in order: DecryptPrivate on the text, then DecryptPrivate on the
              // text after HexToString, and only when both throw the raw path. Only that raw
              // fallback is checked for ".." and against the server-side folder setting; decoded
              // paths go straight to the wildcard search.
              targetFolder = galrarix.Library.Data.DecryptPrivate(targetFile.Replace("_internalEncDir", "").Trim());
            }
            catch
            {
              try
              {
                targetFolder = galrarix.Library.Data.DecryptPrivate(galrarix.Library.Data.HexToString(targetFile.Replace("_internalEncDir", "")).Trim());
              }
              catch
              {
                targetFolder = targetFile.Replace("_internalEncDir", "").Replace("/", "\\");

                if (targetFolder.Contains("..") || !galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideFolder))
                  return MessageError("Access denied to Folder", Path.GetFileName(targetFolder));
              }
            }

            if (targetFolder.Contains("/"))
              targetFolder = targetFolder.Replace("/", "\\");

            // Slashes were converted first so the folder and file name split inside the wildcard
            // search works on Windows separators.
            if (!_ResourceGetWildSearch(wild, ref targetFolder))
              return MessageError("File not found in internal location.", Path.GetFileName(targetFolder));
          }

          else // If this is not one of the Trusted types of resources
          {
            // Scheduled files are already encrypted
            if (targetFile.StartsWith(">>") || targetFile.StartsWith("<<"))
            {
              // ">>" carries a plain path after the token; it must have no ".." and must pass the
              // secure-folder check.
              if (targetFile.StartsWith(">>"))
              {
                targetFolder = targetFile.Replace(">>", "").Trim();

                if (targetFolder.Contains("..")) return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));

                if (!galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideSecureFolder))
                  return MessageError("Access denied to Folder", targetFolder + "\r\nAccess to folders can be given in Site Setup \\ Product Settings \\ System \\ Allow Scheduled Files in Folder and Secure Folders\r\nRequires a Service Restart when changed");
              }
              else
              {
                // "<<" carries a slash-separated path where each segment starting with "<" is
                // Base64 of UTF-16 text, with "*", "_" and "-" standing for "/", "=" and "+".
                // Plain segments are copied, decoded segments replaced by their text, and empty
                // segments (from doubled slashes) dropped.
                targetFolder = targetFile.Replace("<<", "").Trim().Replace("\\", "/");
                var parts = targetFolder.Split('/');
                string newTargetFolder = "";
                try
                {
                  for (int _t = 0; _t < parts.Length; _t++)
                  {
                    if (parts[_t].Length > 0)
                    {
                      if (!parts[_t].StartsWith("<"))
                      {
                        // Only the last plain segment is added without a trailing slash; a decoded
                        // segment always gets one, so an encoded last segment leaves the path
                        // ending in "/".
                        if (_t == parts.Length - 1)
                          newTargetFolder += parts[_t];
                        else
                          newTargetFolder = newTargetFolder + parts[_t] + "/";
                      }
                      else
                      {
                        try
                        {
                          string _str = Encoding.Unicode.GetString(System.Convert.FromBase64String(parts[_t].Substring(1).Replace("*", "/").Replace("_", "=").Replace("-", "+")));
                          newTargetFolder = newTargetFolder + _str + "/";
                        }
                        catch
                        {
                          // A segment that fails to decode is appended raw, with its leading "<"
                          // and without a slash after it.
                          newTargetFolder += parts[_t];
                        }
                      }
                    }
                  }
                }
                catch
                {
                }

                // The "[*Net]" marker becomes "//", which the later slash conversion turns into a
                // network-share prefix: "[*Net]srv/share/a.pdf" ends as "\\srv\share\a.pdf".
                targetFolder = newTargetFolder.Replace("[*Net]", "//");

                if (targetFolder.Contains("..")) return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));

                if (!galrarix.Library.Files.FolderAccessAllowedServiceCheck(App.instance.idNo, ref targetFolder, App.allowServerSideSecureFolder))
                  return MessageError("Access denied to Folder", targetFolder + "\r\nAccess to folders can be given in Site Setup \\ Product Settings \\ System \\ Allow Scheduled Files in Folder and Secure Folders\r\nRequires a Service Restart when changed");
              }
            }
            else if (targetFile.StartsWith("_hashKey"))
            {
              // _hashKey text is decrypted with DecryptTripleDES and a fixed key; a decrypt
              // failure returns an error at once, and afterwards only the ".." test applies.
              targetFolder = targetFile.Replace("_hashKey", "").Trim();

              try
              {
                targetFolder = galrarix.Library.Data.DecryptTripleDES("<HASH_KEY_PLACEHOLDER>", targetFolder);
              }
              catch
              {
                return MessageError("Invalid _hashKey format or details", "");
              }

              if (targetFolder.Contains(".."))
                return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
            }
            else if (targetFile.StartsWith("_resourceDir"))
            {
              // _resourceDir, _appDir and _publishDir only prefix a fixed base folder and refuse
              // any ".." in the result.
              targetFolder = Core.environment.directory.resources + targetFile.Replace("_resourceDir", "").Trim();

              if (targetFolder.Contains(".."))
                return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
            }
            else if (targetFile.StartsWith("_appDir"))
            {
              targetFolder = Core.environment.directory.applicationUtils + targetFile.Replace("_appDir", "").Trim();

              if (targetFolder.Contains(".."))
                return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
            }
            else if (targetFile.StartsWith("_publishDir"))
            {
              targetFolder = Core.environment.directory.serviceResourcesPublish + targetFile.Replace("_publishDir", "").Trim();

              if (targetFolder.Contains(".."))
                return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
            }
            else
            {

              // Have to set path here ready for restrictive hash key mode
              targetFolder = _dirResources + targetFile;

              // Form "urlRegId=ID>>path": the part before ">>" is the register id and the part
              // after is a resource path used only for its extension. Example
              // "urlRegId=abc>>img\x.png" gives id "abc" and targetFolder = resources folder +
              // "img\x.png". Without ">>" the id is all the text and targetFolder stays the
              // resources folder + the whole name.
              if (targetFile.StartsWith("urlRegId="))
              {
                // File is html encoded in the memory of a registered object eg report result
                if (_core._urlResisterList != null)
                {
                  urlRegisterId = targetFile.Replace("urlRegId=", "");

                  if (urlRegisterId.Contains(">>"))
                  {
                    // Takes the text after ">>", trimmed.
                    targetFile = galrarix.Library.Strings.MidZ(urlRegisterId, urlRegisterId.IndexOf(">>") + 2, 1000).Trim();

                    if (targetFile.Length > 0)
                    {
                      targetFolder = _dirResources + targetFile;

                      if (targetFolder.Contains(".."))
                        return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFolder, 20));
                    }
                    else
                      targetFolder = "";

                    urlRegisterId = galrarix.Library.Strings.MidZ(urlRegisterId, 0, urlRegisterId.IndexOf(">>")).Trim();
                  }

                }
                else
                  return MessageError("Registered object not set", targetFile);
              }
              else if (category == ResourceCategory.ProductBrowserContentFile || category == ResourceCategory.ProductBrowserContentFileRaw)
              {
                // Have to come up with logic that will find the right "target" - which is in the metadata
                // Browser content folder that corresponds to the target file being addressed. This file
                // will map to an included metadata zip file folder.

                Schema.Product.Item productItem;

                // The product is found by FindCodeFuzzy from productCode; an unknown code ends the
                // request with an error.
                if (!_core.product.FindCodeFuzzy(productCode, out productItem))
                  return MessageError($"Product Code '{productCode}' not found during Content Get", targetFile);

                // The request is matched against these include items in four passes, in priority
                // order: folder code followed by a path, exact code, exact file name, and name
                // without its last extension equal to a code. The first match in the first
                // succeeding pass wins.
                List<galrarix.Schema.IncludeFile.Item> contentItems = productItem.includeFiles.GetFileByCategory(galrarix.Schema.IncludeFile.FolderCategory.None, false, true);

                bool doneIt = false;

                // Slashes are normalised before comparing so "Docs/sub/a.html" matches a code
                // "Docs" followed by "\".
                targetFile = targetFile.Replace("/", "\\");
                if (targetFile.Contains("..")) return MessageError("Access denied to relative paths", galrarix.Library.Strings.Right(targetFile, 20));

                for (int _q = 0; _q < contentItems.Count; _q++)
                {
                  // this matches a folder path and the file name after it, or could directly request a file name
                  // with respect to the content root folder.

                  //include_metadata_filepath_CustomerContent_BrowserContent_DataRequest_Procedures+Schedules+Reports_Entities.html
                  //include_metadata_filepath_CustomerContent_BrowserContent_Entities.html

                  if (targetFile.StartsWith(contentItems[_q].code + "\\", StringComparison.CurrentCultureIgnoreCase))
                  {
                    // Example: code "Docs" and request "Docs\sub\a.html" give the item's internal
                    // folder + "Docs\sub\a.html"; the code stays part of the appended path and
                    // targetFileOnly keeps the relative name.
                    targetFolder = productItem.includeFiles.GetInternalFileFolder(contentItems[_q]) + targetFile;
                    targetFileOnly = targetFile;
                    doneIt = true;
                    break;
                  }
                }

                if (!doneIt)
                {
                  for (int _q = 0; _q < contentItems.Count; _q++)
                  {
                    //file=include_metadata_filepath_Data_UniqueRestFiles.xml
                    if (targetFile.Equals(contentItems[_q].code, StringComparison.CurrentCultureIgnoreCase))
                    {
                      // An exact code match serves the item's own fileName; targetFileOnly becomes
                      // the code.
                      targetFolder = productItem.includeFiles.GetInternalFileFolder(contentItems[_q]) + contentItems[_q].fileName;
                      targetFileOnly = contentItems[_q].code;
                      doneIt = true;
                      break;
                    }
                  }
                }

                if (!doneIt)
                {
                  for (int _q = 0; _q < contentItems.Count; _q++)
                  {
                    //file=My_File.xml
                    if (targetFile.Equals(contentItems[_q].fileName, StringComparison.CurrentCultureIgnoreCase))
                    {
                      targetFolder = productItem.includeFiles.GetInternalFileFolder(contentItems[_q]) + contentItems[_q].fileName;
                      targetFileOnly = contentItems[_q].code;
                      doneIt = true;
                      break;
                    }
                  }
                }

                if (!doneIt)
                {
                  if (targetFile.Contains("."))
                  {

                    // possible in design time but not on local browser authoring
                    //   refers to full relative path "file=include_metadata_filepath_CustomerContent_BrowserContent" include the .html special doc type extension

                    var folderName = galrarix.Library.Strings.MidZ(targetFile, 0, targetFile.LastIndexOf("."));

                    for (int _q = 0; _q < contentItems.Count; _q++)
                    {
                      if (folderName.Equals(contentItems[_q].code, StringComparison.CurrentCultureIgnoreCase))
                      {
                        targetFolder = productItem.includeFiles.GetInternalFileFolder(contentItems[_q]) + contentItems[_q].fileName;
                        targetFileOnly = contentItems[_q].code;
                        doneIt = true;
                        break;
                      }
                    }
                  }
                }

                if (!doneIt)
                {
                  return MessageError("Failed to find Browser Content Imported Folder or file unique Code in Product:" + productCode + ". check the folder code and file path.  eg. file=myImportedFolderCode/SubFolder/filename.html or file=uniqueCode", "File:" + targetFile);
                }

              }
            }
          }

          #endregion

          // From here every path test uses backslashes, including those built with "/" by the "<<"
          // and "[*Net]" steps.
          targetFolder = targetFolder.Replace("/", "\\");

          // Example: "...\fontsWindows\arial.ttf" becomes the Windows folder + "\Fonts\arial.ttf";
          // only the file name of the request is kept.
          if (targetFolder.Contains("\\fontsWindows\\") && targetFolder.EndsWith(".ttf"))
          {
            // Special case to override resources path to access windows fonts folder
            targetFolder = Path.GetFileName(targetFolder);
            targetFolder = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\Fonts\\" + targetFolder;
          }

          // A path with ".." that names \resources\ is refused when its normalised full path no
          // longer lies under \resources\.
          if (targetFolder.Contains("..") && targetFolder.ToLower().Contains("\\resources\\") && !Path.GetFullPath(targetFolder).ToLower().Contains("\\resources\\"))
            return MessageError("Access denied to relative path because it leaves the trusted folder locations", targetFile);

          // Set special return behaviours based on file extension 
          // File extension can be over-ridden using ?contentType=image/gif

          bool isBinary = false;
          // Only the last five characters, lowercased, are tested, so "report.XLSX" gives ".xlsx"
          // and each test uses EndsWith. The chain is first-match, so order decides ties such as
          // ".xls" against ".xlsx".
          string earlyExtension = galrarix.Library.Strings.Right(targetFolder.ToLower(), 5);

          // These file types require special MIME types for the Get functions to work

          if (earlyExtension.EndsWith(".js"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/javascript";
            WebOperationContext.Current.OutgoingResponse.Headers.Add("X-Content-Type-Options", "nosniff");
            isBinary = false;
          }
          else if (earlyExtension.EndsWith(".css"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/css";
            WebOperationContext.Current.OutgoingResponse.Headers.Add("X-Content-Type-Options", "nosniff");
            isBinary = false;
          }
          else if (earlyExtension.EndsWith("s.map"))
          {
            // "s.map" catches both ".css.map" and ".js.map"; only .css.map is given a JSON type,
            // the other keeps the type already set and is read as text.
            if (targetFolder.ToLower().EndsWith(".css.map"))
            {
              WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
              isBinary = false;
            }
          }
          else if (earlyExtension.EndsWith(".png"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".svg"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/svg+xml";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".gif"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".jpg") || earlyExtension.EndsWith(".jpeg") || earlyExtension.EndsWith(".ashx"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".swf"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/swf";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".json"))
          {
            // The app manifest gets its own MIME type; every other .json file is plain JSON.
            if (targetFolder.EndsWith("\\misc\\manifest.json"))
              WebOperationContext.Current.OutgoingResponse.ContentType = "application/manifest+json";
            else
              WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
            isBinary = false;
          }
          else if (earlyExtension.EndsWith(".cer"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/cer";
            isBinary = true;
          }

          // Many file types are overridden via the file name extension

          else if
            (
            earlyExtension.EndsWith(".txt") ||
            earlyExtension.EndsWith(".csv") ||
            earlyExtension.EndsWith(".html") || earlyExtension.EndsWith(".htm") ||
            earlyExtension.EndsWith(".xml")
            )
          {
            // Text, CSV, HTML and XML are all sent as text/html and read as text, so they go
            // through include resolution and link rewriting below.
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
            isBinary = false;
          }
          else if (earlyExtension.EndsWith(".doc"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/doc";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".docx"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/docx";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".docm"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/docm";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".ppt"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ppt";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".pptx"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/pptx";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".pptm"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/pptm";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".xls"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xls";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".xlsx"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xlsx";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".xlsm"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xlsm";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".pdf"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/pdf";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".xps"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/vnd.ms-xpsdocument";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".zip"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/zip";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".tar"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/tar";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".gif"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".jpg") || earlyExtension.EndsWith(".ashx"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpg";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".png"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".bmp"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/bmp";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".tif"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/tif";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".rdl"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/rdl";
            isBinary = false;
          }
          else if (earlyExtension.EndsWith(".xaml"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/xaml";
            isBinary = false;
          }
          else if (earlyExtension.EndsWith(".sql"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/sql";
            isBinary = false;
          }
          else if (earlyExtension.EndsWith(".ttf") || earlyExtension.EndsWith(".ttc"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/x-font-truetype";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".xap"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/x-silverlight-app";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".eot"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/eot";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".exe") || earlyExtension.EndsWith(".bin"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/octet-stream";
            isBinary = true;
          }
          else if (earlyExtension.EndsWith(".kml"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/vnd.google-earth.kml+xml";
            isBinary = false;
            // KML and KMZ are returned here through the resource cache with both flags false,
            // before the contentType and isBinary options are applied.
            return WebPageConvertToStreamFile(targetFolder, _resourceCacheList, false, false);
          }
          else if (earlyExtension.EndsWith(".kmz"))
          {
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/vnd.google-earth.kmz";
            return WebPageConvertToStreamFile(targetFolder, _resourceCacheList, false, false);
          }
          else
          {
            // Default for other unknown extensions
            int extPosn = earlyExtension.LastIndexOf(".");
            // Example: "data.abc" gives the last five characters "a.abc" and the type
            // "application/abc". An extension too long for five characters, as in "x.parquet", has
            // no dot in the slice and keeps the earlier type.
            if (extPosn >= 0)
            {
              string extension = galrarix.Library.Strings.MidZ(earlyExtension, extPosn + 1, 100);
              WebOperationContext.Current.OutgoingResponse.ContentType = "application/" + extension;
            }

            isBinary = true;
          }

          // Allow URL to force change of content type if required

          if (contentTypeOption.Trim().Length > 0)
          {
            // The contentType option replaces any type chosen above, but not the nosniff header
            // already added.
            WebOperationContext.Current.OutgoingResponse.ContentType = contentTypeOption;
          }

          // Allow URL to force change of binary

          if (isBinaryOption.Trim().Length > 0)
          {
            // The isBinary option replaces the extension decision through ValBool.
            isBinary = galrarix.Library.Data.ValBool(isBinaryOption);
          }

          // Return Special Registered file if required   

          if (urlRegisterId.Length > 0)
          {
            Schema.Cache.UrlRegisterItem urlRegisterItem;
            // A registered item is served from bufBinary first, else from its Base64 text buffer,
            // else as an info message; an unknown id gives the stale-link error. These returns
            // ignore isBinary.
            if (_core._urlResisterList.Find(urlRegisterId, out urlRegisterItem))
            {
              if (urlRegisterItem.bufBinary != null)
              {
                return new MemoryStream(urlRegisterItem.bufBinary);
              }
              else
              {
                if (urlRegisterItem.buffer != null && urlRegisterItem.buffer.Length > 0)
                {
                  return new MemoryStream(System.Convert.FromBase64String(urlRegisterItem.buffer));
                }
                else
                {
                  return MessageInfo("There is no file for this record ", urlRegisterId, "");
                }
              }
            }
            else
              return MessageError("This file id is now stale or invalid. ID: " + urlRegisterId, "Try refreshing the report and clicking the link again");
          }

          // Run a Query in REST mode - expecting result to contain base-64 encrypted file - dd conversion

          if (queryMode)
          {
            string errorMessage = "";
            // The query path needs Library.Startup to succeed before any query details are read.
            if (!Library.Startup(_core, out errorMessage)) return MessageError("Failed to Connect", errorMessage);

            RestQueryDetails restQueryDetails = new RestQueryDetails(_sessionList);
            // Each non-Ok status maps to its own response: sign-in, access code, two-factor code,
            // or the details' error message.
            var ret = Library.QueryDetailsGet(_core, restQueryDetails, false, false, true, true);

            if (ret == Library.QueryDetailsStatus.SignInRequired)
              return UserSessionCheck(_core, restQueryDetails.baseURL, restQueryDetails.security);
            else if (ret == Library.QueryDetailsStatus.AccessCodeRequired)
              return _UserAccessCode(restQueryDetails.languageCode, false, restQueryDetails.publishItem.title);
            else if (ret == Library.QueryDetailsStatus.TwoFactorCodeRequired)
              return _UserAccessCode(restQueryDetails.languageCode, true, restQueryDetails.publishItem.title);
            else if (ret != Library.QueryDetailsStatus.Ok)
              return MessageError(restQueryDetails.errorMessage, "");

            // Exec Query and Conditionally Set Content Disposition Header
            if (!Library.QueryDataGet(_core, restQueryDetails))
            {
              // Is it a filter validation error - should echo a valid user message to inform of bad user filter setting
              if (restQueryDetails.publishItem.queryItem.status != null && restQueryDetails.publishItem.queryItem.status.category == galrarix.Query.Status.Category.InvalidFilterValue)
                return MessageInfo(_core.localization.GetTextLang("FilterValueInvalid", restQueryDetails.languageCode), restQueryDetails.errorMessage, "");

              // Filter validation failures get a localised info message; any other query failure
              // is an error.
              return MessageError(restQueryDetails.errorMessage, "");
            }

            // The query path reads contentDisposition again and adds the header itself.
            string cntDis = Library.UrlParamValueGet("contentDisposition", "");
            if (cntDis.Length > 0)
              WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", cntDis);

            // Note: For now we are ignoring large query and metadata caching settings

            // Extract return buffer expecting source file name to be the source report column's first cell - see documentation
            // Convert into the file stream 
            // decoding from base 64 and stripping the header

            if (restQueryDetails.dataResults != null && restQueryDetails.dataResults.row != null && restQueryDetails.dataResults.row.items != null && restQueryDetails.dataResults.row.items.Count > 0)
            {
              // Only the first cell of the first row is used. A string is Base64-decoded into
              // bytes; any other non-null value is serialised with BinaryFormatter; a null value,
              // or no rows, returns a null stream.
              var value = restQueryDetails.dataResults.row.items[0].cell[0].value;

              if (value == null)
              {
                return null;
              }
              else if (value is String)
              {
                // Note this is a very large string
                return new MemoryStream(System.Convert.FromBase64String((string)value));
              }
              else
              {
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, value);
                return new MemoryStream(ms.ToArray());
              }
            }
            return null;

          }

          // Handle Binary Requests

          if (isBinary)
          {
            // The favicon override is checked once per instance: the first request looks for
            // Custom\favicon.ico under the metadata folder and stores its path, and later requests
            // reuse the stored path when it is non-empty.
            if (targetFolder.EndsWith("\\misc\\favicon.ico"))
            {
              if (!_resourceGetFaviconOverrideCheckDone)
              {
                try
                {
                  if (galrarix.Library.Files.FolderExists(Core.environment.directory.metaData + "Custom") && File.Exists(Core.environment.directory.metaData + "Custom\\favicon.ico"))
                  {
                    targetFolder = Core.environment.directory.metaData + "Custom\\favicon.ico";
                    _resourceGetFaviconOverridePath = targetFolder;
                  }
                }
                catch { }
                // Set even when the lookup threw, so a failing check is never repeated.
                _resourceGetFaviconOverrideCheckDone = true;
              }
              else if (_resourceGetFaviconOverridePath.Length > 0)
                targetFolder = _resourceGetFaviconOverridePath;

              return WebPageConvertToStreamFile(targetFolder, _resourceCacheList, true, true);
            }

            // Fonts under a path containing "styles" or "font" go through the resource cache with
            // both flags true; images under \Resources\ and font-awesome files use the cache with
            // the second flag false; everything else is read from disk on every request.
            if (targetFolder.EndsWith(".eot") || targetFolder.EndsWith(".ttf") || targetFolder.EndsWith(".ttc") || targetFolder.EndsWith(".woff") || targetFolder.EndsWith(".woff2"))
            {
              if (targetFolder.Contains("styles") || targetFolder.ToLower().Contains("font"))
                return WebPageConvertToStreamFile(targetFolder, _resourceCacheList, true, true);
            }

            if (targetFolder.EndsWith(".png") || targetFolder.EndsWith(".gif"))
            {
              if (targetFolder.Contains("\\Resources\\"))
                return WebPageConvertToStreamFile(targetFolder, _resourceCacheList, true, false);
            }

            if (targetFolder.Contains("\\font-awesome\\"))
            {
              return WebPageConvertToStreamFile(targetFolder, _resourceCacheList, true, false);
            }

            return new MemoryStream(File.ReadAllBytes(targetFolder));
          }

          // Process non binary stream request

          if (App.devWebCacheDebug == false)
          {
            // Unless devWebCacheDebug is set, library files under Resources\ in the listed folders
            // are served through the resource cache and skip text processing.
            if (targetFolder.Contains("Resources\\"))
            {
              if (
                targetFolder.Contains("\\kendo\\") ||
                targetFolder.Contains("\\kendo-latest\\") ||
                targetFolder.Contains("\\apps\\") ||
                targetFolder.Contains("\\yui\\") ||
                targetFolder.Contains("\\jquery\\") ||
                targetFolder.Contains("\\bootstrap\\") ||
                targetFolder.Contains("\\chartist-js\\") ||
                targetFolder.Contains("\\Chart.js\\") ||
                targetFolder.Contains("\\dygraph\\") ||
                targetFolder.Contains("\\d3\\") ||
                targetFolder.Contains("\\jszip\\") ||
                targetFolder.Contains("\\font-awesome\\") ||
                targetFolder.Contains("\\paho\\") ||
                targetFolder.Contains("\\react\\") ||
                targetFolder.Contains("\\vue\\") ||
                targetFolder.Contains("\\ace\\") ||
                targetFolder.Contains("\\maps\\")
                )
              {
                // Hack - to work out how this control is resolving to this file
                if (targetFolder.Contains("styles\\dataviz\\"))
                {
                  // dataviz style paths are mapped to the main kendo styles folder before the
                  // cache lookup.
                  targetFolder = targetFolder.Replace("\\kendo\\styles\\dataviz\\", "\\kendo\\styles\\");
                }

                return WebPageConvertToStreamFile(targetFolder, _resourceCacheList, true, true);
              }
            }
          }

          // Lines are read one by one and joined with CRLF, so line endings are normalised and the
          // last line also ends in CRLF.
          using (var sr = File.OpenText(targetFolder))
          {
            var textContent = new StringBuilder("");
            string line = "";
            while ((line = sr.ReadLine()) != null)
            {
              textContent.Append(line + "\r\n");
            }
            buffer = textContent.ToString();
          }
        }

        // Special case for Resources Directory files where buffer is inflated to memory for fast file delivery

        if (targetFolder.Contains("Resources\\"))
        {
          // For folder files this list is reached only when devWebCacheDebug is set, since the
          // same folders returned through the cache above; static files have an empty targetFolder
          // and never match. These buffers skip include resolution and link rewriting.
          if (
            targetFolder.Contains("\\kendo\\") ||
            targetFolder.Contains("\\kendo-latest\\") ||
            targetFolder.Contains("\\yui\\") ||
            targetFolder.Contains("\\jquery\\") ||
            targetFolder.Contains("\\bootstrap\\") ||
            targetFolder.Contains("\\chartist-js\\") ||
            targetFolder.Contains("\\Chart.js\\") ||
            targetFolder.Contains("\\dygraph\\") ||
            targetFolder.Contains("\\d3\\") ||
            targetFolder.Contains("\\jszip\\") ||
            targetFolder.Contains("\\font-awesome\\") ||
            targetFolder.Contains("\\paho\\") ||
            targetFolder.Contains("\\react\\") ||
            targetFolder.Contains("\\vue\\") ||
            targetFolder.Contains("\\ace\\") ||
            targetFolder.Contains("\\apps\\") ||
            targetFolder.Contains("\\maps\\")
            )
          {
            // Hack to resolve relative reference URL's on external system replacing the entire root
            if (targetFolder.Contains("\\apps\\"))
            {
              // {_rootURL} in app files is replaced by the web app root URL.
              buffer = buffer.Replace("{_rootURL}", Library.UrlRootGet());
            }
            return WebPageConvertToStream(buffer);
          }
        }

        // All remaining text is passed through include-tag resolution and resource redirects
        // before the Excel and link steps.
        Library.ResolveIncludeFileTags(ref buffer, _core);
        Library.ResourceRedirect(ref buffer);

        // Excel XML support - resolve link redirect for xml or html variants registered table images and formulas 

        if ((category != ResourceCategory.ProductBrowserContentFileRaw) && buffer.Contains("Cache_XL_"))
        {
          string redirect = Library.RedirectBaseURL(Library.UrlBaseAddressGet(), "ResourceGet", "file=_publishDir");
          buffer = buffer.Replace("../Cache_XL_", redirect + "Cache_XL_");    // xml scope 
          buffer = buffer.Replace("href=\"Cache_XL_", "href=\"" + redirect + "Cache_XL_");  // html scope   
          buffer = buffer.Replace("src=\"Cache_XL_", "src=\"" + redirect + "Cache_XL_");    // html scope 
          // Renaming the id keeps CSS rules from matching the element, while the image link itself
          // is already redirected.
          buffer = buffer.Replace("id=\"Cache_XL_", "id=\"Cache_XLID_");                          // prevent css resolution - image link will be resolved otherwise
          string subFolder = System.IO.Path.GetDirectoryName(targetFile.Replace("_publishDir", "")); // extract sub folder

          buffer = buffer.Replace(" src=\"image", " src=\"" + redirect + subFolder + "/image");    // html scope 
          buffer = buffer.Replace(" src=image", " src=" + redirect + subFolder + "/image");        // html scope 

          buffer = buffer.Replace(" href=\"sheet", " href=\"" + redirect + subFolder + "/sheet");  // html scope (sheet navigator)   
          buffer = buffer.Replace("href=filelist.xml", "href=\"" + redirect + subFolder + "/filelist.xml\"");
          buffer = buffer.Replace("href=stylesheet.css", "href=\"" + redirect + subFolder + "/stylesheet.css\"");
          // Rid of spaces - use offsets for dow conversion detection
          buffer = buffer.Replace("<!--[if !excel]>&nbsp;&nbsp;<![endif]-->", "");

          // branding will not use Microsoft Excel XML product file, so add this html embel
          string xlHtml = Library.ResourceGetText("ReportTableExcelSection3.htm");
          // The section HTML is redirected like the page itself and inserted before the body tag.
          Library.ResourceRedirect(ref xlHtml);
          buffer = buffer.Replace("<body ", xlHtml + "\r\n<body ");

          // This is a special concatenation for Excel
          Library.TableExeclGroom(ref buffer, false);
        }

        // Process the Html AJAX request - Second pass requests have already resolved full target file name
        if (targetFile.Length > 0)
        {
          // Product browser content gets token replacement and relative-link rewriting so linked
          // files load through the same content endpoint.
          if (category == ResourceCategory.ProductBrowserContentFile)
          {
            //----------------------------------------------------
            // Resolve Content File Designations
            //----------------------------------------------------

            // Resolve special inbuilt tokens

            // {*Url.Root} - (root of web app eg http://192.168.1.107:13891/IIS/ )

            if (buffer.Contains("{*") && buffer.Contains("{*Url.Root}"))
            {
              // {*Url.Root} becomes the web app root URL.
              buffer = buffer.Replace("{*Url.Root}", Library.UrlRootGet());
            }

            if (buffer.Contains("{_System"))
            {
              // {_System.Rest.Config}
              // {_System.Rest.Usid}
              // {_System.Windows.Authenication}  ( true | false )                

              if (buffer.Contains("{_System.Rest.Usid}"))
              {
                // The usid token is filled from the request's usid parameter by
                // ResolveSystemRestUsid.
                buffer = Library.ResolveSystemRestUsid(buffer, buffer, Library.UrlParamValueGet("usid", ""));
              }

              if (buffer.Contains("{_System.Windows.Authenication}"))
              {
                // The windows authentication token becomes "true" or "false" from App.windowsAuth.
                buffer = buffer.Replace("{_System.Windows.Authenication}", App.windowsAuth.ToString().ToLower());
              }
            }

            // Check for file path relative link like: src="./Images/landingPage.png"

            if (buffer.Contains(@"/") && !buffer.Contains("/*JalraNexSuppressLinkAdjust*/"))
            {
              // The rewrite is skipped when the page has no "/" at all or carries the suppress
              // marker.
              string redirect = Library.UrlBaseAddressGet();

              int posn = 0;

              if (targetFileOnly.Equals("."))
              {
                // In "." mode only the query part of the current address is kept, prefixed with
                // ".", its file parameter removed and an empty "&file=" appended, so "./x.png"
                // links become requests on the same endpoint.
                posn = redirect.IndexOf("?");

                if (posn > 0)
                  redirect = "." + galrarix.Library.Strings.MidZ(redirect, posn, redirect.Length);

                redirect = Library.UrlParamRemove(redirect, "file");
                redirect += "&file=";

                // Replace relative link paths for SRC, HREF, LINK, CSS or IMG. By adding the rest call something prepended
                // to ensures that the request is then processed locally by the browser rather than by the hosting web server
                buffer = buffer.Replace("'./", "'" + redirect);
                buffer = buffer.Replace("\"./", "\"" + redirect);
              }
              else
              {

                // The folder is taken from the file parameter: "Docs/sub/a.html" gives "Docs/sub".
                targetFileOnly = Library.UrlParamValueGet("file", "").Replace("\\", "/");

                // With no file parameter but a product code the request is the product browser
                // root: the folder comes from targetFile and the redirect points at
                // Content/?product=.
                if (targetFileOnly.Length == 0 && productCode.Length > 0) // product browser root
                {
                  targetFileOnly = targetFile.Replace("\\", "/");
                  posn = targetFileOnly.LastIndexOf(@"/");
                  if (posn > 0) targetFileOnly = galrarix.Library.Strings.MidZ(targetFileOnly, 0, posn);
                  redirect = Library.UrlRootGet() + "Content/?product=" + EncUrl(productCode);
                }
                else
                {
                  posn = targetFileOnly.LastIndexOf(@"/");
                  if (posn > 0) targetFileOnly = galrarix.Library.Strings.MidZ(targetFileOnly, 0, posn);
                  redirect = Library.UrlParamRemove(redirect, "file");

                  posn = redirect.IndexOf("?");

                  if (posn > 0)
                    redirect = "." + galrarix.Library.Strings.MidZ(redirect, posn, redirect.Length);
                }

                // Slashes escaped by EncUrl are restored, backslashes turned into "/" and doubled
                // slashes collapsed, e.g. "&file=Docs/sub".
                string redirectFile = "&file=" + Library.EncUrl(targetFileOnly).Replace("%5c", "\\").Replace("%2f", "/").Replace(@"\", "/").Replace("//", "/");

                // Replace relative link paths for SRC, HREF, LINK, CSS or IMG. By adding the rest call something prepended
                // to ensures that the request is then processed locally by the browser rather than by the hosting web server
                buffer = buffer.Replace("='./", "='" + redirect + redirectFile + "/");
                buffer = buffer.Replace("('./", "('" + redirect + redirectFile + "/");
                buffer = buffer.Replace("=\"./", "=\"" + redirect + redirectFile + "/");
                buffer = buffer.Replace("(\"./", "(\"" + redirect + redirectFile + "/");
                buffer = buffer.Replace("href='/", "href='" + redirect + redirectFile + "/");
                buffer = buffer.Replace("href=\"/", "href=\"" + redirect + redirectFile + "/");
                buffer = buffer.Replace("src='/", "src='" + redirect + redirectFile + "/");
                buffer = buffer.Replace("src=\"/", "src=\"" + redirect + redirectFile + "/");

                // HTML may have sub-paths '../' mixed with main paths so drop sub-path if present

                if (buffer.Contains("../"))
                {
                  // "../" is handled by dropping the last folder of redirectFile once, so
                  // "Docs/sub" becomes "Docs"; only one level up is resolved this way.
                  posn = redirectFile.LastIndexOf("/");
                  if (posn > 0) redirectFile = galrarix.Library.Strings.MidZ(redirectFile, 0, posn);

                  buffer = buffer.Replace("='../", "='" + redirect + redirectFile + "/");
                  buffer = buffer.Replace("('../", "('" + redirect + redirectFile + "/");
                  buffer = buffer.Replace("=\"../", "=\"" + redirect + redirectFile + "/");
                  buffer = buffer.Replace("(\"../", "(\"" + redirect + redirectFile + "/");
                }
              }

            }
          }
          else if (category != ResourceCategory.ProductBrowserContentFile)
          {
            // General HTML file content resolve URL paths /  2nd pass file references contained in HTML embedded content

            if (buffer.Contains("../") || buffer.Contains("href=") || buffer.Contains("src=") || buffer.Contains("HREF=") || buffer.Contains("SRC="))
            {
              // Other categories rewrite relative links into ResourceGet requests with file= set
              // to the current folder.
              string redirect = Library.RedirectBaseURL(Library.UrlBaseAddressGet(), "ResourceGet", "file=");
              string folder = "";
              bool hasSpecialToken = false;

              try
              {
                // For "<<" and ">>" names the folder is the text up to the last "/", keeping the
                // token; other names use GetDirectoryName, with the same manual split if that
                // throws.
                if (targetFile.StartsWith("<<") || targetFile.StartsWith(">>"))
                {
                  // variations in case more than one variation present
                  targetFile = targetFile.Replace(@"\", "/");
                  folder = galrarix.Library.Strings.MidZ(targetFile, 0, targetFile.LastIndexOf(@"/"));
                  hasSpecialToken = true;
                }
                else
                  folder = Path.GetDirectoryName(targetFile).Replace(@"\", "/");
              }
              catch
              {
                // variations in case more than one variation present
                targetFile = targetFile.Replace(@"\", "/");
                folder = galrarix.Library.Strings.MidZ(targetFile, 0, targetFile.LastIndexOf(@"/"));
              }

              // A page that declares its own base href is left unchanged.
              if (!buffer.Contains("<base href=\"") ) // base href section combined with client side security function resolution Wizard Charts eg router.js - window.webApp.resolveUrl
              {
                // Without a token only "../" references are prefixed; with a token every href and
                // src is prefixed as well.
                if (!hasSpecialToken)
                {
                  // Replace relative link paths for SRC, HREF, LINK, CSS or IMG. By adding the rest call something prepended
                  // to ensures that the request is then processed locally by the browser rather than by the hosting web server
                  buffer = buffer.Replace("(../", "(" + redirect + folder + "/../");
                  buffer = buffer.Replace("'../", "'" + redirect + folder + "/../");
                  buffer = buffer.Replace("\"../", "\"" + redirect + folder + "/../");
                }
                else
                {
                  // Replace relative link paths for SRC, HREF, LINK, CSS or IMG. By adding the rest call something prepended
                  // to ensures that the request is then processed locally by the browser rather than by the hosting web server

                  // there could be a mixture of relative references so need to resolve to original query string from whole URL

                  buffer = buffer.Replace("(../", "(" + redirect + folder + "/../");
                  buffer = buffer.Replace("'../", "[@_sq]" + redirect + folder + "/../");
                  buffer = buffer.Replace("\"../", "[@_dq]" + redirect + folder + "/../");

                  if (buffer.Contains(@"'{"))
                  {
                    // webpack config
                    buffer = buffer.Replace(@"'{", "[@_s{]");
                  }

                  if (buffer.Contains(@"'http"))
                  {
                    // server fetch url used in scss css map sub-add
                    buffer = buffer.Replace(@"'http", "[@_hs]");
                  }

                  if (buffer.Contains(@"""{"))
                  {
                    // webpack config
                    buffer = buffer.Replace(@"""{", "[@_d{]");
                  }

                  if (buffer.Contains(@"""http"))
                  {
                    // server fetch url used in scss css map sub-add
                    buffer = buffer.Replace(@"""http", "[@_hd]");
                  }

                  buffer = buffer.Replace(" href='", " href='" + redirect + folder + "/");
                  buffer = buffer.Replace(" href=\"", " href=\"" + redirect + folder + "/");

                  buffer = buffer.Replace(" HREF='", " HREF='" + redirect + folder + "/");
                  buffer = buffer.Replace(" HREF=\"", " HREF=\"" + redirect + folder + "/");

                  buffer = buffer.Replace(" src='", " src='" + redirect + folder + "/");
                  buffer = buffer.Replace(" src=\"", " src=\"" + redirect + folder + "/");

                  buffer = buffer.Replace(" SRC='", " SRC='" + redirect + folder + "/");
                  buffer = buffer.Replace(" SRC=\"", " SRC=\"" + redirect + folder + "/");

                  // Restore credentials conver ts back to default single and double quotes
                  buffer = buffer.Replace("[@_sq]", "'");
                  buffer = buffer.Replace("[@_dq]", "\"");
                  buffer = buffer.Replace("[@_s{]", "'{");
                  buffer = buffer.Replace("[@_d{]", "\"{");
                  buffer = buffer.Replace("[@_hs]", "'http");
                  buffer = buffer.Replace("[@_hd]", "\"http");

                  //---------------------------
                  // Resolve Special Tokens
                  //---------------------------

                  // {*Url.Root} - (root of web app eg http://192.168.1.107:13891/IIS/ )

                  if (buffer.Contains("{*Url.Root}"))
                  {
                    buffer = buffer.Replace("{*Url.Root}", Library.UrlRootGet());
                  }

                  if (buffer.Contains("{_System"))
                  {
                    // {_System.Rest.Config}
                    // {_System.Rest.Usid}
                    // {_System.Windows.Authenication}  ( true | false )                

                    if (buffer.Contains("{_System.Rest.Usid}"))
                    {
                      buffer = Library.ResolveSystemRestUsid(buffer, buffer, Library.UrlParamValueGet("usid", ""));
                    }

                    if (buffer.Contains("{_System.Windows.Authenication}"))
                    {
                      buffer = buffer.Replace("{_System.Windows.Authenication}", App.windowsAuth.ToString().ToLower());
                    }
                  }

                  // Improved method for dynamically served DHTML objects like Wizard Charts - added as part of import of manifest files
                  // Could also be used with scripts added into the header like google analytics if desired - simply use the format eg <script>var rootURL = "{_Rest.Url.Root}" </script>
                  /* In jquery or Windown DOM Documents the format is is:
                   *   var rootURL = $('base').prop('href');
                   *    or
                   *   var rootURL = window.document.getElementsByTagName('base')[0].href;
                   */
                  // e.g. <script> var rootURL = $('base').prop('href');  sets rootURL to the ResourceGet address of the encrypted file path
                  var baseHref = redirect + folder + "/";
                  if (buffer.Contains(@"{_Rest.Url.Root}"))
                    buffer = buffer.Replace(@"{_Rest.Url.Root}", baseHref);                       // scss containers sub Url.Root with scss.Url.Root "." by default
                  if (buffer.Contains(@"{Scss.Asset.Route}"))
                    buffer = buffer.Replace(@"{Scss.Asset.Route}", baseHref);                     // scss containers sub Url.Root with scss.Asset.Route "." by default
                  if (buffer.Contains(@"{Webpack.Asset.Route}"))
                    buffer = buffer.Replace(@"{Webpack.Asset.Route}", baseHref);                  // webpack containers sub Url.Root with Webpack.Asset.Route "/dist/" by default

                }

              }
            }
          }
        }

        // Every text result, rewritten or not, leaves through WebPageConvertToStream.
        return WebPageConvertToStream(buffer);
      }
      catch (Exception e1)
      {
        // A missing jquery.min.map returns a null stream instead of an error.
        if (targetFile.EndsWith("jquery.min.map"))
          return null; // this file not really needed

        // See if a file has dissappeared and we're in cache folder - in which case try regenerate
        if (!retryMode && productCode != null && productCode.Length > 0 && targetFolder.Contains(@"Metadata") && targetFolder.Contains(@"Temp") )
        {
          // A repair is tried only outside retry mode, with a product code, and when targetFolder
          // contains both "Metadata" and "Temp".
          Schema.Product.Item productItem;

          if (_core.product.FindCodeFuzzy(productCode, out productItem))
          {
            // Paths under IncludeFiles pass their own path to the repair; other temp paths pass
            // null.
            bool isIncludeFiles = targetFolder.Contains(@"IncludeFiles");
            string includeFileTarget = targetFolder;
            if (!isIncludeFiles) 
              includeFileTarget = null;

            // After a successful repair the request runs once more with retryMode true, so a
            // second failure goes straight to the error messages.
            if (productItem.ResourceRepairTempFolder(isIncludeFiles, includeFileTarget))
            {
              // try again
              return _ResourceGet(category, targetFile, productCode, contentTypeOption, isBinaryOption, wild, out buffer, true);
            }
          }
        }

        // Each known directory in the message is replaced by "..\", then the assembly folder and
        // the two allowed-folder settings. The settings are replaced only when non-empty, because
        // String.Replace throws on an empty old value; any throw here keeps the original message.
        string message = e1.Message;
        try
        {
          // Mask Physical Path and replace with generic message
          string errorMessage = message.Replace
            (
            Core.environment.directory.clientSettings, "..\\").
            Replace(Core.environment.directory.metaDataWorkDir, "..\\").
            Replace(Core.environment.directory.applicationData, "..\\").
            Replace(Core.environment.directory.applicationUtils, "..\\").
            Replace(Core.environment.directory.serviceResourcesPublish, "..\\").
            Replace(Core.environment.directory.resources, "..\\");

          string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

          errorMessage = errorMessage.Replace(location, "..\\");

          if (App.allowServerSideFolder.Length > 0)
            errorMessage = errorMessage.Replace(App.allowServerSideFolder, "..\\");

          if (App.allowServerSideSecureFolder.Length > 0)
            errorMessage = errorMessage.Replace(App.allowServerSideSecureFolder, "..\\");

          message = errorMessage;
        }
        catch
        {
        }

        // Content not found
        if (category == ResourceCategory.ProductBrowserContentFile)
          return MessageError("Failed to retrieve resource from Product:" + productCode, "File:" + targetFile);

        // Trusted Content not found
        if (targetFile.Contains("_hashKey") || targetFile.Contains("<<") || targetFile.Contains(">>"))
          return MessageError("Failed to retrieve resource:" + targetFile, "");

        // Publish folder content not found
        if (targetFile.Contains("_publishDir"))
        {
          // The file name is the text from _publishDir onward, with the token removed.
          int _dirPkotPosn = targetFile.IndexOf("_publishDir");
          string fileName = galrarix.Library.Strings.MidZ(targetFile, _dirPkotPosn, 1000).Replace("_publishDir", "");
          return MessageError("Failed to retrieve resource:" + fileName, "This may happen if the cached version of this Report has been deleted since the page was displayed.\r\nTry refreshing the page");
        }

        // Content not found in authoring mode
        if (targetFile.Contains("\\Custom\\"))
        {
          // Only the part from "\Custom\" onward is shown.
          return MessageError("Failed to retrieve resource:" + galrarix.Library.Strings.MidZ(targetFile, targetFile.IndexOf("\\Custom\\"), 1000), "Check the file path exists");
        }

        return MessageError("Failed to retrieve resource:" + targetFile, message);
      }

    }
    #endregion
  }
}
