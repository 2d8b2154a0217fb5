/*
 * Static helpers for a REST service host. They wake or stop a service by launching a process and
 * sending HTTP GETs, and they run a one-time startup that reads registry settings for late-bound
 * header authorization and ASP.NET cookie authorization. They also detect PrinceXml and custom CSS
 * files on disk and build HTML, CSS, JavaScript and JSON text for Kendo pages. Startup sets the
 * static authorization fields that WebHeaderAuthorizationCustomCheck, WebHeaderAuthorizationStart
 * and WebHeaderAuthorizationShutdown read later. CustomCssActiveCheck and PrinceXmlActiveCheck
 * each guard themselves with a done flag, so they scan the disk only once per process. Most
 * methods swallow exceptions and fall back to empty strings or disabled features instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Serialization;

using galrarix.Eval;
using galrarix.Library;
using galrarix.Schema;

namespace galrarix.Service.Contract
{
  using Field = galrarix.Schema.Field;
  public partial class Library
  {
    /// <summary>
    /// Runs up to two independent wake-ups. The first launches the application with a
    /// /servicewakeup argument and waits 1.5 seconds; it runs when the app is not active or the API
    /// channel is enabled. The second sends GETs to the service's external URL and then to the same
    /// path on localhost; it runs when the app is not active or the REST channel is enabled. Any
    /// exception is logged at information level and not rethrown.
    /// </summary>
    public static void ServiceApiWakeupByTouching(galrarix.Client.Settings.Service.Item serviceItem)
    {
      try
      {
        //Query API Service
        if (!App.instance.Active() || App.instance.webChannelEnableApiService)
        {
          galrarix.Debug.Log.Information("Call Wakup API Service: " + serviceItem.code + "\r\n" + serviceItem.description);
          // The service code is wrapped in double quotes so a code containing spaces reaches the
          // launched process as a single argument.
          Misc.ApplicationsLaunchWithArgs("", "", "/servicewakeup \"" + serviceItem.code + "\"", true, 0, true);
          Thread.Sleep(1500);
        }

        //Query REST Service
        if (!App.instance.Active() || App.instance.webChannelEnableRestService)
        {
          string url = serviceItem.restServiceExternalURL + "ServiceWakeUp";
          galrarix.Debug.Log.Information("Call Wakup REST Service: " + serviceItem.code + "\r\nURL:" + url);
          Misc.WebPageGet(url, "Windows", "", 0, false);

          string p1, bkRef;
          if (galrarix.Library.Strings.FindBlock("//", "/", ref url, out bkRef, out p1))
          {
            Thread.Sleep(100);
            url = galrarix.Library.Strings.ReplaceFirst(url, bkRef, "//localhost/");
            Misc.WebPageGet(url, "Windows", "", 1, false);
          }
        }
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.Information("Wakeup Service failed \r\n" + ex.Message);
      }
    }

    /// <summary>
    /// Same two-call pattern as the wake-up, but it covers only the REST channel and calls the
    /// ServiceThreadShutdown endpoint. Every exception is swallowed without logging.
    /// </summary>
    public static void ServiceApiShutdown(galrarix.Client.Settings.Service.Item serviceItem)
    {
      try
      {
        //Query REST Service
        if (!App.instance.Active() || App.instance.webChannelEnableRestService)
        {
          string url = serviceItem.restServiceExternalURL + "ServiceThreadShutdown";
          galrarix.Debug.Log.Information("Call Task Thread Shutdown REST Service: " + serviceItem.code + " URL:" + url);
          Misc.WebPageGet(url, "Windows", "", 0, false);

          string p1, bkRef;
          if (galrarix.Library.Strings.FindBlock("//", "/", ref url, out bkRef, out p1))
          {
            Thread.Sleep(100);
            url = galrarix.Library.Strings.ReplaceFirst(url, bkRef, "//localhost/");
            Misc.WebPageGet(url, "Windows", "", 0, false);
          }
        }
      }
      catch
      {
      }
    }

    //Fetch(Query) galrarix.Server Startup
    public static bool Startup(Core core, out string errorMessage)
    {
      // Starts as empty, so a true return always leaves errorMessage blank; only
      // core.server.Startup can fill it.
      errorMessage = "";

      // On repeat calls the method does only a licence renewal check and returns true. The check
      // runs when the next check window is already in the past and the site licence reports a
      // renewal as due.
      if (core.server.alreadyStarted)
      {
        //Check for new license renewal details once the next check window has passed
        if (core.server._licenseUpdateRenewalCheckNextWindowGeneral < DateTime.UtcNow)
        {
          if (core.server._licenceSite != null && core.server._licenceSite.isRenewDue)
          {
            core.server.LicenseRenewalCheck(false);
          }
        }
        return true;
      }

      // The application identity and type are set before any other startup work, so later steps
      // run as the REST API program.
      App.ID = App.AppID.Rest; //Override current galrarix.Server application ID with this program identification
      core.appType = "RestAPI";

      galrarix.Library.DomainAssembly.EventHandlerAdd();

      //Clean out previous publish cache files
      try
      {
        // Deleting the publish cache folder is best effort: a locked or missing folder is ignored.
        // The check flag is then cleared so the folder check runs again.
        galrarix.Library.Files.FolderDelete(galrarix.Query.Library.Publish.CacheFolder(), true);
      }
      catch
      {
        //Ignore error
      }
      galrarix.Query.Library.Publish._folderCheckDone = false;

      CustomCssActiveCheck();

      PrinceXmlActiveCheck();

      // A second alreadyStarted test follows the CSS and PrinceXml checks. Those checks guard
      // themselves with their own flags, so they are cheap to repeat.
      if (core.server.alreadyStarted)
        return true;

      // If server startup fails, the method returns false at once with the server's message, and
      // none of the authorization or task polling setup below runs.
      if (!core.server.Startup(out errorMessage))
        return false;

      core.server.StartupProductSyncAll();
      core.LocalizationStartUp();
      galrarix.Query.Library.Publish.CacheCleanup(core);

      //Initialize Web Header Authorization DLL
      string dllFileName = "";
      string dllClassName = "";
      try
      {
        string value;

        // Header authorization is reset on every full startup. The DLL, class and method values
        // are read only when WebHeaderAuthorizationContains exists in the registry. The method
        // name falls back to "Convert" when it is blank.
        _webHeaderAuthorizationContains = "";
        if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "WebHeaderAuthorizationContains", out value, ""))
        {
          _webHeaderAuthorizationContains = value;

          if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "WebHeaderAuthorizationInvokeDLL", out value, ""))
            dllFileName = value.Trim();

          if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "WebHeaderAuthorizationInvokeClass", out value, ""))
            dllClassName = value.Trim();

          if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "WebHeaderAuthorizationInvokeMethod", out value, ""))
            _webHeaderAuthorizationInvokeMethod = value.Trim();

          if (_webHeaderAuthorizationInvokeMethod == null || _webHeaderAuthorizationInvokeMethod.Trim().Length == 0)
            _webHeaderAuthorizationInvokeMethod = "Convert";
        }

        // A value made only of whitespace is treated as absent.
        if (_webHeaderAuthorizationContains.Trim().Length == 0)
        {
          _webHeaderAuthorizationContains = "";
        }

        // The feature needs both a DLL file and a class name. If either is empty, clearing the
        // Contains value switches header authorization off and leaves the invoke fields untouched.
        if (dllFileName.Length == 0 || dllClassName.Length == 0 || dllFileName.Length == 0)
        {
          _webHeaderAuthorizationContains = "";
        }
        else
        {
          // LateBind loads the class from the DLL. A null result is logged with every setting, and
          // all three authorization fields are cleared, so the check methods see the feature as
          // off.
          _webHeaderAuthorizationInvokeLib = new galrarix.Eval.Library();
          _webHeaderAuthorizationInvokeObject = _webHeaderAuthorizationInvokeLib.LateBind(dllFileName, dllClassName);

          if (_webHeaderAuthorizationInvokeObject == null)
          {
            galrarix.Debug.Log.Error("Startup", "Failed on WebHeaderAuthorizationInvoke is null " +
              "\r\nWebHeaderAuthorizationContains:" + _webHeaderAuthorizationContains + "\r\nWebHeaderAuthorizationInvokeDLL:" + dllFileName + "\r\nWebHeaderAuthorizationInvokeClass:" + dllClassName + "\r\nWebHeaderAuthorizationInvokeMethod:" + _webHeaderAuthorizationInvokeMethod
              );

            _webHeaderAuthorizationContains = "";
            _webHeaderAuthorizationInvokeObject = null;
            _webHeaderAuthorizationInvokeLib = null;
          }
          else
          {
            // The late-bound object's Start method is called only after binding succeeds.
            WebHeaderAuthorizationStart();
            galrarix.Debug.Log.Information("Startup WebHeaderAuthorizationInvoke Registered" +
              "\r\nWebHeaderAuthorizationContains:" + _webHeaderAuthorizationContains + "\r\nWebHeaderAuthorizationInvokeDLL:" + dllFileName + "\r\nWebHeaderAuthorizationInvokeClass:" + dllClassName + "\r\nWebHeaderAuthorizationInvokeMethod:" + _webHeaderAuthorizationInvokeMethod
              );
          }
        }

        // Any existing poller is shut down before a new one is created, so a restart does not
        // leave two pollers running. Failures here are ignored and do not disable authorization.
        try
        {
          if (core.server.taskPolling != null)
            core.server.taskPolling.Shutdown();
          core.server.taskPolling = new galrarix.Server.TaskPolling.List(core); //Start Task Polling for Automated Tasks
          core.server.taskPolling.StartUp();
        }
        catch
        {
        }

        try
        {
          // Errors while shutting down the response thread are ignored.
          core._threadResponse.Shutdown();
        }
        catch
        {
        }
      }
      catch (Exception e)
      {
        // Reached only by exceptions outside the inner try blocks. It logs the settings read so
        // far and disables header authorization entirely.
        galrarix.Debug.Log.Error("Startup", "Failed on WebHeaderAuthorizationInvoke " + e.Message +
          "\r\nWebHeaderAuthorizationContains:" + _webHeaderAuthorizationContains + "\r\nWebHeaderAuthorizationInvokeDLL:" + dllFileName + "\r\nWebHeaderAuthorizationInvokeClass:" + dllClassName + "\r\nWebHeaderAuthorizationInvokeMethod:" + _webHeaderAuthorizationInvokeMethod
          );

        _webHeaderAuthorizationContains = "";
        _webHeaderAuthorizationInvokeObject = null;
        _webHeaderAuthorizationInvokeLib = null;

      }

      //Initialize Asp.NET Cookie User Token Tracker
      try
      {
        string value;
        // Cookie authorization settings are read only when a validation key exists. An offset that
        // parses to 0 is replaced by 51.
        if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "AspAuthorizationValidationKey", out value, ""))
        {
          _webAspAuthorizationValidationKey = value.Trim();

          if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "AspAuthorizationDecryptionKey", out value, ""))
            _webAspAuthorizationDecryptionKey = value.Trim();

          if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "AspAuthorizationCookieCode", out value, ""))
            _webAspAuthorizationCookieCode = value.Trim();

          if (WinRegistry.RegFind(WinRegistry.RegCatetory.CURRENT_USER, @"Software\" + Core.environment.projectName, "AspAuthorizationOffset", out value, ""))
          {
            _webAspAuthorizationOffset = galrarix.Library.Data.ValInt(value.Trim());
            if (_webAspAuthorizationOffset == 0)
              _webAspAuthorizationOffset = 51;
          }
        }

        // Both keys must be longer than 15 characters, or all cookie settings are cleared. An
        // error is logged only when a key was supplied. For example, a 20-character validation key
        // with a 10-character decryption key logs the error and disables the feature; two empty
        // keys disable it silently.
        if (_webAspAuthorizationValidationKey.Length <= 15 || _webAspAuthorizationDecryptionKey.Length <= 15)
        {
          if (_webAspAuthorizationValidationKey.Length > 0 || _webAspAuthorizationDecryptionKey.Length > 0)
          {
            galrarix.Debug.Log.Error("Startup", "WebAspAuthorization Invalid Validation or Decrypt Keys lengths");
          }

          _webAspAuthorizationCookieCode = "";
          _webAspAuthorizationValidationKey = "";
          _webAspAuthorizationDecryptionKey = "";
        }
        else
        {
          // With valid keys, an empty cookie name falls back to ".ASPXAUTH" and a negative offset
          // falls back to 51.
          if (_webAspAuthorizationCookieCode.Length == 0)
            _webAspAuthorizationCookieCode = ".ASPXAUTH";

          if (_webAspAuthorizationOffset < 0)
          {
            _webAspAuthorizationOffset = 51;
          }

          galrarix.Debug.Log.Information("Startup WebAspAuthorization Registered" +
            "\r\nCookie Code:" + _webAspAuthorizationCookieCode
            );
        }
      }
      catch
      {
      }
      // Returns true even when header or cookie authorization was disabled; only a failed server
      // startup returns false.
      return true;
    }

    /// <summary>
    /// Turns an authorization header into a user token through the late-bound method. The last
    /// header and its token are cached for 30 seconds, so a repeated identical header skips the
    /// invoke. The method is first called with the header and the app code; if that throws, it is
    /// retried with the header alone. A null or blank response, or any exception, returns "". If
    /// Startup never bound the object, both invokes throw and the result is "".
    /// </summary>
    public static string WebHeaderAuthorizationCustomCheck(string headerAuthorization)
    {
      try
      {
        lock (_webHeaderAuthorizationCustomLastHeaderLock)
        {
          // CompareTo returns 0 or more while the stored expiry time is now or later. An empty
          // cached header never matches, so nothing is cached before the first successful call.
          if (_webHeaderAuthorizationCustomLastHeaderLastTime.CompareTo(DateTime.Now) >= 0 &&
            _webHeaderAuthorizationCustomLastHeaderAuthorization.Length > 0 &&
            _webHeaderAuthorizationCustomLastHeaderAuthorization.Equals(headerAuthorization))
          {
            return _webHeaderAuthorizationCustomLastHeaderUserToken;
          }
        }

        object response = null;
        try
        {
          string appId = "";
          if (App.instance != null)
            appId = App.instance.code;

          object[] args2 = { headerAuthorization, appId };
          response = _webHeaderAuthorizationInvokeLib.LateBindInvoke(_webHeaderAuthorizationInvokeObject, _webHeaderAuthorizationInvokeMethod, args2);
        }
        catch
        {
          object[] args1 = { headerAuthorization };
          response = _webHeaderAuthorizationInvokeLib.LateBindInvoke(_webHeaderAuthorizationInvokeObject, _webHeaderAuthorizationInvokeMethod, args1);
        }

        if (response == null || response.ToString().Trim().Length == 0)
          return "";

        // The trimmed response is the user identity passed to UserTokenCreate; the other three
        // arguments are fixed.
        string userTokenCalced = galrarix.Server.User.List.UserTokenCreate(response.ToString().Trim(), "", "!!!", 14398560);
        lock (_webHeaderAuthorizationCustomLastHeaderLock)
        {
          _webHeaderAuthorizationCustomLastHeaderAuthorization = headerAuthorization;
          _webHeaderAuthorizationCustomLastHeaderUserToken = userTokenCalced;
          // The cache holds only one entry. A different header replaces it, and the expiry time is
          // set 30 seconds from now in local time.
          _webHeaderAuthorizationCustomLastHeaderLastTime = DateTime.Now.AddSeconds(30);
        }

        return userTokenCalced;
      }
      catch
      {
        return "";
      }
    }

    /// <summary>
    /// Calls the parameterless Start method on the late-bound object if binding succeeded; any
    /// failure is ignored.
    /// </summary>
    public static void WebHeaderAuthorizationStart()
    {
      try
      {
        if (_webHeaderAuthorizationInvokeLib == null || _webHeaderAuthorizationInvokeObject == null)
          return;

        _webHeaderAuthorizationInvokeLib.LateBindInvoke(_webHeaderAuthorizationInvokeObject, "Start", null);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Counterpart to WebHeaderAuthorizationStart: calls Shutdown when an object is bound and
    /// swallows any error.
    /// </summary>
    public static void WebHeaderAuthorizationShutdown()
    {
      try
      {
        if (_webHeaderAuthorizationInvokeLib == null || _webHeaderAuthorizationInvokeObject == null)
          return;

        _webHeaderAuthorizationInvokeLib.LateBindInvoke(_webHeaderAuthorizationInvokeObject, "Shutdown", null);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Works only on .xml, .html and .htm files, with the extension compared case-insensitively. It
    /// removes every occurrence of the timestamp and rewrites the file only when something was
    /// found. For example, with stamp "ABC" a reference to "chartABC.png" becomes "chart.png". Read
    /// errors are not caught.
    /// </summary>
    public static void TableExcelHtmlOutputFileAdjustReferences(string sourceFileName, string sessionTimeStamp)
    {
      if (sourceFileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ||
        sourceFileName.EndsWith(".html", StringComparison.OrdinalIgnoreCase) ||
        sourceFileName.EndsWith(".htm", StringComparison.OrdinalIgnoreCase))
      {
        string buffer = System.IO.File.ReadAllText(sourceFileName);
        if (buffer.Contains(sessionTimeStamp))
        {
          buffer = buffer.Replace(sessionTimeStamp, "");
          System.IO.File.WriteAllText(sourceFileName, buffer);
        }
      }
    }

    /// <summary>
    /// Returns a resolved copy, leaving the caller's string unchanged.
    /// </summary>
    public static string LanguageKeysGet(string buffer, Localization localization, string languageCode)
    {
      LanguageKeysResolve(ref buffer, localization, languageCode);
      return buffer;
    }

    /// <summary>
    /// Process dynamic keyword dictionary codes
    /// Use {_DictHtml|DictionaryCode:Some_Default_Text} for HTML escaped encoded strings
    /// Use {_DictJs|DictionaryCode:Some_Default_Text} for Javascript escaped encoded strings
    /// </summary>
    /// <param name="buffer">Template HTML to process</param>
    /// <param name="localization">Languasge translation handler object</param>
    public static void LanguageKeysResolve(ref string buffer, Localization localization, string languageCode)
    {
      // Fast exit when no dictionary tag appears at all.
      if (!buffer.Contains("{_Dict"))
        return;

      string p1 = "", bkRef = "";

      // Each pass finds the first {_DictHtml block and passes the text between the tag and the
      // next "}" to GetTextLang. It then replaces every identical copy of that block with the
      // HTML-encoded result. The cap of 1001 passes ends the loop even if a block somehow survives
      // replacement.
      for (int tries = 0; tries <= 1000; tries++)
      {
        if (!Strings.FindBlock(true, "{_DictHtml", "}", ref buffer, out bkRef, out p1))
          break;

        string text = localization.GetTextLang(p1, languageCode);
        buffer = buffer.Replace(bkRef, Strings.HtmlEncode(text));
      }

      // JavaScript-encoded tags are handled only after all HTML tags, in the same way but with
      // JavaScriptEncode.
      for (int tries = 0; tries <= 1000; tries++)
      {
        if (!Strings.FindBlock(true, "{_DictJs", "}", ref buffer, out bkRef, out p1))
          break;

        string text = localization.GetTextLang(p1, languageCode);
        buffer = buffer.Replace(bkRef, Strings.JavaScriptEncode(text, true));
      }
    }

    // Used for PrinceXml
    public static string PrinceXmlTempFileName()
    {
      // The static counter is increased before formatting, so numbering starts at 1 and is padded
      // to nine digits. For example, index 7 with app idNo "A1" gives "PDF_A1_000000007.pdf"
      // inside the temp folder.
      int fileIndex = ++_princeXmlFileIndex;

      string fileName = String.Format("{0:000000000}", fileIndex) + ".pdf";
      if (App.instance != null && App.instance.idNo.Length > 0)
        fileName = App.instance.idNo.Trim() + "_" + fileName;
      fileName = "PDF_" + fileName;

      return _princeXmlTempFolder + fileName;
    }

    // Used for PrinceXml - Setup PrinceXml path and configuration files
    public static void PrinceXmlActiveCheck()
    {
      // The flag is set before detection starts, so a failed check is never retried in this
      // process. The Kendo flag is only ever set to true here, when the resources kendo\js folder
      // exists.
      if (!_priceXmlCheckDone)
      {
        //Default
        _princeXmlActive = false;
        _priceXmlCheckDone = true;
        _princeXmlAppPath = "";
        _princeXmlDefaultProfile = "";
        _princeXmlDefaultOptions = "";

        try
        {
          if (System.IO.Directory.Exists(Core.environment.directory.resources + @"\kendo\js"))
          {
            _kendoLibraryActive = true;
          }
        }
        catch
        {
        }

        try
        {
          // prince.exe is looked for in three places, in order: the ProgramFiles special folder,
          // the fixed x86 path, then the fixed Program Files path. If none exists, the method
          // returns with PrinceXml left inactive and no temp folder set.
          string tobePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Prince\Engine\bin\prince.exe";

          if (!System.IO.File.Exists(tobePath))
          {
            tobePath = "C:\\Program Files (x86)\\Prince\\Engine\\bin\\prince.exe";
            if (!System.IO.File.Exists(tobePath))
            {
              tobePath = "C:\\Program Files\\Prince\\Engine\\bin\\prince.exe";
              if (!System.IO.File.Exists(tobePath))
                return;
            }
          }

          _princeXmlTempFolder = Core.environment.directory.serviceResourcesPublish;
          galrarix.Library.Files.FolderEnsureExists(_princeXmlTempFolder);

          _princeXmlAppPath = tobePath;
          _princeXmlActive = true;
          // A Page.css next to the executable is used as the default profile. Otherwise an A3
          // landscape stylesheet is written to the temp folder and used instead. If that write
          // fails, the profile stays empty.
          tobePath = Path.GetDirectoryName(_princeXmlAppPath) + @"\Page.css";
          if (System.IO.File.Exists(tobePath))
          {
            _princeXmlDefaultProfile = tobePath;
          }
          else
          {
            tobePath = _princeXmlTempFolder + "PDF_Default_Page.css";
            try
            {
              using (System.IO.StreamWriter file = new System.IO.StreamWriter(tobePath))
              {
                file.Write(@"@page { size: A3 landscape; margin: 1.3cm ; prince-shrink-to-fit: auto }" + "\r\n");
              }
              _princeXmlDefaultProfile = tobePath;
            }
            catch
            {
            }
          }

          try
          {
            // Options.txt beside the executable is recorded only if present; otherwise the default
            // options path stays empty.
            tobePath = Path.GetDirectoryName(_princeXmlAppPath) + @"\Options.txt";
            if (System.IO.File.Exists(tobePath))
            {
              _princeXmlDefaultOptions = tobePath;
            }
          }
          catch
          {
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Runs once per process. It collects the lowercased names of .css files in the client settings
    /// CustomCSS folder, skipping any name containing "$". The names go into a tab-delimited list
    /// such as "\tbrowse.css\tgrid.css\t", and the feature counts as active when at least one file
    /// qualifies.
    /// </summary>
    public static void CustomCssActiveCheck()
    {
      if (!_customCssCheckDone)
      {
        //Default
        _customCssActive = false;
        _customCssCheckDone = true;

        try
        {
          _customCssFolder = Core.environment.directory.clientSettings + @"CustomCSS\";
          if (System.IO.Directory.Exists(_customCssFolder))
          {
            foreach (string file in galrarix.Library.Files.FileDirectorySearch(_customCssFolder, ".css"))
            {
              string fileName = System.IO.Path.GetFileName(file.ToString()).ToLower();
              if (!fileName.Contains("$"))
              {
                _customCssActive = true;
                // The first name gets a leading tab as well. Every name is then wrapped in tabs,
                // so an exact "\tname.css\t" search cannot match part of a longer name.
                if (_customCssList.Length == 0)
                {
                  _customCssList = _customCssList + "\t" + fileName + "\t";
                }
                else
                {
                  _customCssList = _customCssList + fileName + "\t";
                }
              }
            }
          }
        }
        catch
        {
        }
      }
    }

    public static void CustomCssFont(string customFont, ref string htmlTemplate, bool applyToEverything = false, bool useRelativePath = true, bool isEntryForm = false)
    {
      if (customFont.Length == 0)
        return;

      string customFontName = customFont.ToLower().Replace("!", "");
      bool _applyToEverything = customFont.Contains("!");
      string customDefaultFontsCss = "";

      bool _useRelativePath = true;

      if (customFontName.StartsWith("fn") || customFontName.Contains("-fn"))
      {
        //Font Selectable by End-users from a custom General Type in design studio
        if (!galrarix.Query.Publish.Item.ThemeFontGet(customFontName, out customFontName))
          return;
      }

      //Some fonts don't work unless hosted by Google
      if (galrarix.Library.Strings.MatchFoundInList(customFontName, true, new String[] { "Montserrat", "Noto Sans JP", "Noto Serif JP", "Lora", "Concert One", "Kosugi Maru", "Oswald", "Roboto", "Slabo", "Phetsarath" }))
      {
        // The listed fonts pull in FontGoogle.css, and the name becomes hyphenated lowercase, so
        // "noto sans jp" becomes "noto-sans-jp". That CSS passes through the same replacements
        // below, so montserrat inside it is renamed too.
        customDefaultFontsCss = ResourceGetText("FontGoogle.css");
        customFontName = customFontName.Replace(" ", "-").ToLower();
      }

      if (!applyToEverything && _applyToEverything)
      {
        //Stacked Documents
        if (isEntryForm)
        {
          //Stacked Card Entry Form
          customDefaultFontsCss += "p.entryHeader { font-family: 'montserrat', ##; }\r\n";
          // For entry forms only the header paragraph is styled, and the final Arial-to-custom
          // replacement in the template body is skipped.
          _useRelativePath = false;
        }
        else
        {
          //Stacked Card Browse
          customDefaultFontsCss += "body { font-family: 'montserrat', ##; }\r\n"
            + "ul { font-family: ##; }\r\n"
            + "li { font-family: ##; }\r\n"
            + "table { font-family: ##; }\r\n"
            + "thead { font-family: ##; }\r\n"
            + "tbody { font-family: ##; }\r\n";
        }
      }
      else
      {
        //Single Document
        customDefaultFontsCss += "body { font-family: 'montserrat', 'sans-serif'!important; }\r\n"
          + "table { font-family: 'montserrat', 'sans-serif'; }\r\n"
          + "a.k-button { font-family: 'montserrat', 'sans-serif'; }\r\n"
          + "span { font-family: 'montserrat', 'sans-serif'; }\r\n"
          + "ul { font-family: 'montserrat', 'sans-serif'; }\r\n"
          + "li { font-family: 'montserrat', 'sans-serif'; }\r\n"
          + "button { font-family: 'montserrat', 'sans-serif';}\r\n";
      }

      customDefaultFontsCss = customDefaultFontsCss.Replace(@"##", @"'arial','helvetica','clean','sans-serif'");
      customDefaultFontsCss = customDefaultFontsCss.Replace(@"montserrat", customFontName);
      customDefaultFontsCss = customDefaultFontsCss.Replace("phetsarath-latin-", "phetsarath-"); //ph uses this +latin+noto format because of different unicode languages

      if (htmlTemplate.Contains("#sectionChartMenu")) //FUSION Chart special font requirements
      {
        // Templates containing #sectionChartMenu also have the Arial font named before a closing
        // quote swapped for the custom font.
        htmlTemplate = htmlTemplate.Replace(" Arial\"", " " + customFontName + "\"");
      }

      if (!useRelativePath)
      {
        // With relative paths off, quoted Resources/google/ URLs are made absolute by prefixing
        // the URL root.
        customDefaultFontsCss = customDefaultFontsCss.Replace(@"'Resources/google/", @"'" + UrlRootGet() + @"Resources/google/");
      }

      htmlTemplate = htmlTemplate.Replace(@"/*_fontDefault*/", customDefaultFontsCss);
      if (_useRelativePath)
        htmlTemplate = htmlTemplate.Replace("font-family: Arial", "font-family: '" + customFontName + "'");
    }

    /// <summary>
    /// Convenience overload with no posted data, query code or inline style.
    /// </summary>
    public static string CustomCssIncludeCheck(CustomCssCategory category)
    {
      return CustomCssIncludeCheck(category, null, "", false, "");
    }

    /// <summary>
    /// Builds custom CSS markup for a page category. The output order is: the caller's inline style
    /// when customEnabled, a link to &lt;category&gt;.css, a link to
    /// &lt;category&gt;_&lt;queryCode&gt;.css, and finally any posted "css" parameter. File matches
    /// compare lowercase names, but the href keeps the original casing. For example, category
    /// Browse with query Q1 and list "\tbrowse.css\tbrowse_q1.css\t" yields two link tags.
    /// </summary>
    public static string CustomCssIncludeCheck(CustomCssCategory category, NameValueCollection postCollection, string queryCode, bool customEnabled, string customStyle)
    {
      string customStyle2 = "";

      if (postCollection != null)
      {
        customStyle2 = Library.UrlParamValueGet("css", postCollection, "", true);
        if (customStyle2.Length >= 0 && customStyle2.Trim().Length > 0)
        {
          //Accept both plain style rules and rules already wrapped in style tags
          customStyle2 = Regex.Replace(customStyle2, @"<\s*/?\s*style\b[^>]*>", "", RegexOptions.IgnoreCase);

          // The whole value is dropped if it contains "script" in any case or any "<" left after
          // the style tags are removed.
          if (customStyle2.ToLower().Contains("script") || customStyle2.Contains("<"))
            customStyle2 = ""; //Security safety

          if (customStyle2.Length > 0)
            customStyle2 = @"<style type=""text/css"">" + customStyle2 + "</style>\r\n";
        }
      }

      if (!_customCssCheckDone)
      {
        CustomCssActiveCheck();
      }

      // Returns "" early when there are no custom files, no inline style and no posted CSS.
      if (!_customCssActive && !customEnabled && customStyle2.Length == 0)
        return "";

      string result = "";

      if (customEnabled)
      {
        result = customStyle;
      }

      if (_customCssActive)
      {
        if (_customCssList.Contains("\t" + category.ToString().ToLower() + ".css\t"))
        {
          result = result + "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + UrlRootGet() + @"ResourceGet/?file=_customCssDir/" + category.ToString() + ".css\" />\r\n";
        }

        if (_customCssList.Contains("\t" + category.ToString().ToLower() + "_" + queryCode.ToLower() + ".css\t"))
        {
          result = result + "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + UrlRootGet() + @"ResourceGet/?file=_customCssDir/" + category.ToString() + "_" + queryCode + ".css\" />\r\n";
        }
      }

      if (customStyle2.Length > 0)
        result = result + "\r\n" + customStyle2;

      return result;
    }

    /// <summary>
    /// Write details into a Kendo TreeList Compatible JSON
    /// </summary>
    /// <param name="d"></param>
    /// <param name="id"></param>
    /// <param name="label"></param>
    /// <param name="hasChild"></param>
    /// <param name="imgRoot"></param>
    /// <param name="imageIcon"></param>
    public static void TreeListJsonRec(ref string d, string id, string label, bool hasChild, string imgRoot, string imageIcon)
    {
      if (d.Length > 0)
      {
        d = d + ",\r\n";
      }

      d = d + "{\"appId\":\"" + EncJS(id) + "\" ,\"text\":\"" + EncJS(label) + "\",\"child\":" + hasChild.ToString().ToLower() + ",\"imageUrl\":\"" + EncJS(imgRoot + imageIcon) + "\" }";
    }

    /// <summary>
    /// Same as the other overload, but it writes a link URL instead of a child flag.
    /// </summary>
    public static void TreeListJsonRec(ref string d, string id, string label, string urlLink, string imgRoot, string imageIcon)
    {
      if (d.Length > 0)
      {
        d = d + ",\r\n";
      }

      d = d + "{\"appId\":\"" + EncJS(id) + "\" ,\"text\":\"" + EncJS(label) + "\",\"link\":\"" + EncJS(urlLink) + "\",\"imageUrl\":\"" + EncJS(imgRoot + imageIcon) + "\" }";
    }


    /// <summary>
    /// Rewrites a SQL-style calculation into grid JavaScript. Display item i becomes field f(i+1)
    /// and each column name is replaced by a getter call. For example, the third item [Qty] of type
    /// Number becomes GridValNumGet(e.values.f3,e.model.f3,0). The column named by colKey is
    /// skipped unless allowSelf is true. Replacement is plain substring matching in display order.
    /// </summary>
    public static void TableGridResolveColumnNamesToJsReference(RestQueryDetails qdt, ref string calBuf, string colKey, bool allowSelf = false)
    {
      //Convert database column references to kendo q Events model references
      for (int i = 0; i < qdt.displayList.items.Count; i++)
      {
        // Comments are removed and line breaks and tabs turned into spaces, so a name spread over
        // several lines still matches text in calBuf. A real field's name wins, with a trailing
        // _ID] reduced to ].
        string colName = galrarix.Library.Strings.RemoveComments(qdt.displayList.items[i].sqlFieldName).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Trim();
        if (qdt.displayList.items[i].realFieldItem != null)
        {
          colName = galrarix.Library.Strings.RemoveComments(qdt.displayList.items[i].realFieldItem.sqlFieldName).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Trim();
          if (colName.EndsWith("_ID]"))
            colName = colName.Replace("_ID]", "]").Trim();
        }

        string fieldRef = "f" + (i + 1).ToString();
        if (allowSelf || !colKey.Equals(fieldRef))
        {
          string defValue = "0";
          string valFunction = "GridValGet";
          // Strings default to '' and numbers to 0 through GridValNumGet; every other type
          // defaults to null through GridValGet.
          switch (qdt.displayList.items[i].dataTypeBase)
          {
            case Field.CalDataTypeBase.String:
              defValue = "''";
              break;
            case Field.CalDataTypeBase.Number:
              defValue = "0";
              valFunction = "GridValNumGet";
              break;
            default:
              defValue = "null";
              break;
          }

          calBuf = calBuf.Replace(colName, valFunction + "(e.values.%fref,e.model.%fref,%fdefVal)".Replace("%fref", "f" + (i + 1).ToString()).Replace("%fdefVal", defValue));
        }
      }

      // Leftover table, join, J001 and J002 alias prefixes are removed. IsNull calls are then
      // given a single casing for the JavaScript side.
      calBuf = calBuf.Replace("{_Table.Alias}.", "").Replace("{_Join.Alias}.", "").Replace("J001.", "").Replace("J002.", "");
      if (calBuf.ToLower().Contains("IsNull(".ToLower()))
      {
        calBuf = calBuf.Replace("ISNULL(", "IsNull("
          ).Replace("isnull(", "IsNull("
          ).Replace("Isnull(", "IsNull("
          ).Replace("ISnull(", "IsNull("
          ).Replace("isNull(", "IsNull("
          ).Replace("Isnull(", "IsNull(");
      }
    }

    /// <summary>
    /// Entry form version of the column rewrite. Only columns present in calBuf are handled, and
    /// each becomes a typed input getter on the field's codePath. When addChangeEvent is true, it
    /// also appends one InputChangeEventSet line per column to kendoControlSetup. Because of the
    /// Contains check, a column used twice gets only one line.
    /// </summary>
    public static void EntryFormResolveColumnNamesToJsReference(RestEntryDetails edt, string ipFunc, ref string calBuf, ref string kendoControlSetup, bool addChangeEvent = true)
    {
      //Convert database column references to kendo q Events model references
      for (int i = 0; i < edt.displayList.items.Count; i++)
      {
        string colName = galrarix.Library.Strings.RemoveComments(edt.displayList.items[i].sqlFieldName).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Trim();
        if (edt.displayList.items[i].realFieldItem != null)
        {
          colName = galrarix.Library.Strings.RemoveComments(edt.displayList.items[i].realFieldItem.sqlFieldName).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Trim();
          if (colName.EndsWith("_ID]"))
            colName = colName.Replace("_ID]", "]").Trim();
        }

        if (calBuf.Contains(colName))
        {

          string fieldRef;

          if (addChangeEvent)
          {
            //Add the contain InputChangeEvent lines
            string addLine = "InputChangeEventSet('" + edt.displayList.items[i].codePath + "'," + ipFunc + ");\r\n";
            if (!kendoControlSetup.Contains(addLine))
              kendoControlSetup += "InputChangeEventSet('" + edt.displayList.items[i].codePath + "'," + ipFunc + ");\r\n";
          }

          // Dates map to InputDateGet and numbers to InputNumGet; strings and every other type
          // read as text.
          string inputFunction = "";
          switch (edt.displayList.items[i].dataTypeBase)
          {
            case Field.CalDataTypeBase.String:
              inputFunction = "InputTextGet";
              break;
            case Field.CalDataTypeBase.Number:
              inputFunction = "InputNumGet";
              break;
            case Field.CalDataTypeBase.Date:
              inputFunction = "InputDateGet";
              break;
            default:
              inputFunction = "InputTextGet";
              break;
          }

          fieldRef = inputFunction + "($(InputIdGet('" + edt.displayList.items[i].codePath + "')))";
          // A calculation that is exactly the bare column name is left unchanged. Otherwise the
          // table-aliased form is replaced first, then the join-aliased form, then the bare name,
          // so no alias prefix is left in front of the replacement.
          if (!calBuf.Equals(colName))
          {
            calBuf = calBuf.Replace("{_Table.Alias}." + colName, fieldRef);
            if (calBuf.Contains("{_Join.Alias}." + colName))
            {
              calBuf = calBuf.Replace("{_Join.Alias}." + colName, fieldRef);
            }
            calBuf = calBuf.Replace(colName, fieldRef);
          }
        }
      }

      calBuf = calBuf.Replace("{_Table.Alias}.", "").Replace("{_Join.Alias}.", "").Replace("J001.", "").Replace("J002.", "");
      if (calBuf.ToLower().Contains("IsNull(".ToLower()))
      {
        calBuf = calBuf.Replace("ISNULL(", "IsNull("
          ).Replace("isnull(", "IsNull("
          ).Replace("Isnull(", "IsNull("
          ).Replace("ISnull(", "IsNull("
          ).Replace("isNull(", "IsNull("
          ).Replace("Isnull(", "IsNull(");
      }
    }

    /// <summary>
    /// Emits jQuery lines that place a field at an absolute left position. Nothing is emitted for a
    /// single field per line with no offset, or in panel mode. The column is chosen by
    /// fieldPerLineCount: 2, 3, or 4 and above use X2, X3 or X4, and anything else uses X1. For
    /// example, count 2 with colPosX2 300 and offset 10 gives 310px. Each line is appended only if
    /// not already present.
    /// </summary>
    public static void EntryDetailsColumnPosSet(ref string kendoControlSetup, string fieldTag, int fieldPerLineCount, int fieldsPerLine, int colPosX1, int colPosX2, int colPosX3, int colPosX4, int colXOffset, int overrideWidth, bool panelMode)
    {
      if (fieldsPerLine <= 1 && colXOffset == 0)
        return;

      if (panelMode)
        return;

      int px = colPosX1;
      if (fieldPerLineCount == 2) px = colPosX2;
      if (fieldPerLineCount == 3) px = colPosX3;
      if (fieldPerLineCount >= 4) px = colPosX4;

      px += colXOffset;

      //Move the input fieldTag into place
      if (fieldTag.StartsWith("fr-"))
      {
        var fieldStr = "$('#" + fieldTag + "').find('span.k-widget').css('left','" + px.ToString() + "px');\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;
      }
      else
      {
        var fieldStr = "$('#" + fieldTag + "').css('left','" + px.ToString() + "px');\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;
      }

      //Set the various auto complete boxes onto the same column as the main fieldTag
      if (colXOffset != 0 || fieldsPerLine >= 2)
      {
        // The related elements use the tag without the "fr-" prefix, so it is removed before their
        // selectors are built.
        if (fieldTag.StartsWith("fr-"))
          fieldTag = galrarix.Library.Strings.ReplaceFirst(fieldTag, "fr-", "");

        var fieldStr = "$('#" + fieldTag + "').css('z-index','4').css('position','absolute').css('left','" + px.ToString() + "px');\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;

        // The label margin uses the offset only when the field is not first on its line, and not
        // when there is one field per line with a negative offset.
        int moveOffHeight = colXOffset;
        if (fieldPerLineCount <= 1 || (fieldsPerLine <= 1 && colXOffset < 0))
          moveOffHeight = 0;
        // A right-aligned label is moved to the left of its input: its left edge is the input's
        // left minus the label width minus 15px. Other labels get only the margin.
        fieldStr = "if($('#desc" + fieldTag + "').css('text-align')=='right') {\r\n"
       + "   $('#desc" + fieldTag + "').css('position','absolute').css('left',parseInt($('#" + fieldTag + "').css('left'))-parseInt($('#desc" + fieldTag + "').css('width'))-15 );\r\n"
       + " }\r\n"
       + "else {\r\n"
       + "  $('#desc" + fieldTag + "').css('margin-left','" + moveOffHeight.ToString() + "px');\r\n"
       + " }\r\n";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;

        fieldStr = "$('#x" + fieldTag + "').css('position','absolute').css('left','" + px.ToString() + "px');\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;

        // Lookup and code-description controls sit 3px past the input's right edge; the option
        // list starts 20px before it.
        fieldStr = "$('#lookup" + fieldTag + "').css('position','absolute').css('left'," + (px + 3).ToString() + " + parseInt($('#" + fieldTag + "').css('width')) );\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;

        fieldStr = "$('#" + fieldTag + "-CodeToDescr').css('position','absolute').css('left'," + (px + 3).ToString() + " + parseInt($('#" + fieldTag + "').css('width')) );\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;

        fieldStr = "$('#" + fieldTag + "-opList').css('position','absolute').css('left'," + (px - 20).ToString() + " + parseInt($('#" + fieldTag + "').css('width')) ).find('input').css('position','').css('left','');\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;

        fieldStr = "$('#" + fieldTag + "[slAttr=\"YesNo\"]').css('position','absolute').css('left'," + (px - 5).ToString() + ").prev().css('position','absolute').css('left'," + (px + 3).ToString() + " - 15 - parseInt($('#desc" + fieldTag + "').css('width')) );\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;

        fieldStr = "$('#" + fieldTag + "Div').css('position','absolute').css('left'," + (px).ToString() + ");\r\n ";
        if (!kendoControlSetup.Contains(fieldStr))
          kendoControlSetup += fieldStr;
      }
    }

    /// <summary>
    /// Overload that turns both the process and data grid options off.
    /// </summary>
    public static QueryDetailsStatus EntryDetailsGet(Core core, RestEntryDetails edt, bool closeSession)
    {
      return EntryDetailsGet(core, edt, closeSession, false, false);
    }

    /// <summary>
    /// Overload that passes false for the final option.
    /// </summary>
    public static QueryDetailsStatus EntryDetailsGet(Core core, RestEntryDetails edt, bool closeSession, bool isProcess, bool isDataGrid)
    {
      return EntryDetailsGet(core, edt, closeSession, isProcess, isDataGrid, false);
    }
  }
}
