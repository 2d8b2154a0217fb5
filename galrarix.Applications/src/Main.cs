/*
 * Runs the application's desktop and command-line entry points. Each public method either starts a
 * gateway and logs a user on before doing interactive work, or runs a headless task that reports
 * its result through Environment.ExitCode. The interactive paths share _gateway and
 * _userSessionID. StartUp must create and start the gateway before any Logon overload,
 * QueryDrillLaunch or Shutdown uses it, and Logon fills the session id that later calls pass on.
 * The command-line tasks build their own Core or gateway, report failures through CmdLineLog or
 * the debug log, and set negative exit codes on failure and 0 on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;

using galrarix.Library;
using galrarix.Debug;
using galrarix.Windows;
using galrarix.Windows.Studio;
using galrarix.Connection;
using galrarix.Gateway;
using galrarix.Schema;
using galrarix.Query;

namespace galrarix.Applications
{
  public partial class Main
  {
    /// <summary>
    /// Created by StartUp or WebContentGet. Shutdown and ShutdownSilent dereference it, so calling
    /// them first ends in their catch blocks.
    /// </summary>
    public galrarix.Gateway.Main _gateway;
    /// <summary>
    /// Filled as an out argument by the Logon overloads and by WebContentGet, then passed to
    /// QueryDrillLaunch and to query validation.
    /// </summary>
    public Guid _userSessionID;
    public galrarix.Windows.Localization _localization;

    /// <summary>
    /// Only the user-name and password Logon overload reads this, and it replaces null with an
    /// empty string before creating the session.
    /// </summary>
    public string _languageCode = "";
    /// <summary>
    /// WindowStudio copies this to StudioMain; it stays empty unless the three-argument constructor
    /// was used.
    /// </summary>
    public string _openFile = "";
    private string _instanceStatusFile = "";


    public Main(galrarix.Windows.Localization localization, string languageCode)
    {
      this._localization = localization;
      this._languageCode = languageCode;
    }

    public Main(galrarix.Windows.Localization localization, string languageCode, string openFile)
    {
      this._localization = localization;
      this._languageCode = languageCode;
      this._openFile = openFile;
    }

    /// <summary>
    /// An empty message from the SHA1 check means it passed. If the check returns a message, the
    /// user chooses: OK returns false so StartUp aborts, while Cancel or closing the box returns
    /// true and startup continues.
    /// </summary>
    public bool HashNETLibraryCheck()
    {
      string errMsg = galrarix.Library.Data.HashSHA1CheckFIBS();
      if (errMsg.Length > 0)
      {
        if (MessageBox.Show(errMsg, "Jalranex .NET", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK) { return false; }
      }
      return true;
    }

    public bool StartUp()
    {
      return StartUp(true);
    }
    public bool StartUp(bool showClientSetup)
    {
      return StartUp(showClientSetup, false, false);
    }
    /// <summary>
    /// Builds a fresh gateway and sets the local-only and silent flags before server startup runs.
    /// Returns true only when the server starts. Silent mode skips both the library check and the
    /// error box. Every failure path returns false.
    /// </summary>
    public bool StartUp(bool showClientSetup, bool localConnectionsOnly, bool silentMode)
    {
      string errMsg = "";
      try
      {
        this._gateway = new galrarix.Gateway.Main();
        this._gateway.server._localConnectionsOnly = localConnectionsOnly;
        this._gateway.silentRunning = silentMode;

        if (silentMode == false)
        {
          if (HashNETLibraryCheck() == false) 
          {
            Environment.ExitCode = -1;
            return false; 
          }
        }

        if (this._gateway.server.Startup(out errMsg))
        {
          return true;
        }

        // An empty message or the abort text counts as a quiet failure: no message box, no setup
        // dialog and no change to the exit code.
        if (errMsg.Length == 0 || errMsg.Equals("Startup was aborted", StringComparison.OrdinalIgnoreCase))
        {
          return false;
        }

        if (silentMode==false)
        {
          MessageBox.Show(errMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        // Even when setup is offered, the method still returns false. A non-OK dialog result
        // returns without setting an exit code, and an OK result falls through to exit code -1.
        if (showClientSetup && Core.environment.IsSandBox()==false)
        {
          if (new galrarix.Windows.ClientSetup(this._gateway.coreLocal, false).ShowDialog() != DialogResult.OK) { return false; }
        }

        Environment.ExitCode = -1;
        return false;
      }
      catch (Exception ex)
      {
        Environment.ExitCode = -1;
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
      }

      return false;
    }


    /// <summary>
    /// Does the same work as Shutdown, but any exception, such as a gateway that was never created,
    /// is swallowed without showing anything.
    /// </summary>
    public bool ShutdownSilent()
    {
      try
      {
        return this._gateway.server.Shutdown();
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// Exceptions, for example from a null _gateway when StartUp never ran, are shown through
    /// ShowError and turned into false.
    /// </summary>
    public bool Shutdown()
    {
      try
      {
        return this._gateway.server.Shutdown();
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
        return false;
      }
    }


    public bool Logon()
    {
      return Logon(false);
    }
    public bool Logon(bool adminMode)
    {
      return Logon(adminMode, false);
    }
    /// <summary>
    /// Silent mode only tries single sign-on and never shows a window. Otherwise the logon window
    /// is shown, with an empty string and "guest" as its first two arguments and the localization
    /// passed on when one was given. Any exception ends as false.
    /// </summary>
    public bool Logon(bool adminMode, bool silent)
    {
      try
      {
        if (silent)
        {
          if (this._gateway.server.user.SingleSignOn(adminMode, out this._userSessionID)) { return true; }
          return false;
        }
        
        galrarix.Windows.UserLogon wndLogon = new galrarix.Windows.UserLogon(this._gateway);
        if (this._localization != null) { wndLogon._localization = this._localization; }
        return wndLogon.Display("", "guest", adminMode, out this._userSessionID);
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
        return false;
      }
    }
    /// <summary>
    /// An empty user name is rejected before any server call. This overload has no try block, so a
    /// null name or a missing gateway throws to the caller.
    /// </summary>
    public bool Logon(bool adminMode, string userName, string password)
    {
      if (userName.Length == 0) { return false; }

      string languageCode = "";
      if (this._languageCode != null) { languageCode = this._languageCode; }

      if (this._gateway.server.user.SessionCreate(userName, password, languageCode, 30, out this._userSessionID)) { return true; }
      return false;
    }


    /// <summary>
    /// Sets the Studio application id, creates a Core and loads environment settings, then checks
    /// Windows permissions before opening the studio window. product and data stay null when passed
    /// to StudioMain. Exceptions are shown through ShowError.
    /// </summary>
    public void WindowStudio()
    {
      galrarix.Schema.Product.Item product = null;
      ItemDetails data = null;

      try
      {
        App.ID = App.AppID.Studio;

        Core core = new Core();
        Core.environment.LoadSettings();

        string errMsg = "";
        if (core.client.PermissionsCheck(out errMsg, true) == false)
        {
          // No keeps the current account. Cancel returns without opening the studio. Yes shows a
          // Windows-account logon dialog, and if that dialog is not confirmed, a second prompt
          // offers Cancel to abort or OK to carry on.
          switch (MessageBox.Show(errMsg + "\r\n\r\nDo you want to Login with a different Windows Account?", "Studio - Windows Permissions Issue", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
          {
            case DialogResult.No: break;
            case DialogResult.Cancel: return;
            case DialogResult.Yes:
              galrarix.Windows.UserLogonWindows userLogon = new galrarix.Windows.UserLogonWindows(true);
              if (userLogon.ShowDialog() != DialogResult.OK)
              {
                if (MessageBox.Show("Studio may have issues reading and saving data with the current account.", "Studio - Windows Permissions Issue", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) { return; }
              }
              break;
          }
        }

        StudioMain studioMain = new StudioMain(core, product, data);
        studioMain._openFile = this._openFile;
        studioMain.ShowDialog();
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
      }

    }


    /// <summary>
    /// A name with no "{" is only trimmed. Otherwise the three tokens are replaced with local time,
    /// case-sensitively, and unknown tokens stay as they are. For example, "Report_{_Time}.xlsx" at
    /// 14:05:09 becomes "Report_140509.xlsx". Each Replace reads DateTime.Now on its own, so tokens
    /// in one name can differ if a second boundary passes between them.
    /// </summary>
    public string FileNameResolve(string fileName)
    {
      if (fileName.Contains("{") == false) { return fileName.Trim(); }

      fileName = fileName.Replace("{_Date}", String.Format("{0:yyyy-MM-dd}", DateTime.Now));
      fileName = fileName.Replace("{_DateTime}", String.Format("{0:yyyy-MM-dd HHmmss}", DateTime.Now));
      fileName = fileName.Replace("{_Time}", String.Format("{0:HHmmss}", DateTime.Now));
      fileName = fileName.Trim();
      return fileName;
    }

    /// <summary>
    /// args[0] is never read. args[1] and args[2] are the input and output files, args[3] is an
    /// optional sheet, args[4] and args[5] are optional credentials, and everything from index 6 on
    /// is an option or a replacement token. A missing input or output argument throws and ends with
    /// exit code -5.
    /// </summary>
    public void ExcelExport(String[] args)
    {
      String moreInfo = "";
      try
      {
        string inFileName = FileNameResolve(args[1].Trim());
        string outFileName = FileNameResolve(args[2].Trim());
        moreInfo = "inFileName: " + inFileName + "  outFileName: " + outFileName;

        string sheetName = "";
        // A missing argument throws IndexOutOfRangeException, which is swallowed and leaves the
        // empty sheet name.
        try { sheetName = args[3].Trim(); }
        catch { }
        moreInfo = "inFileName: " + inFileName + "  outFileName: " + outFileName + " sheetName: " + sheetName;

        string userName = "guest";
        string password = "";
        // If args[4] exists but args[5] does not, the user name is already set when the exception
        // fires, so that user is kept with an empty password.
        try { userName = args[4].Trim(); password = args[5].Trim(); }
        catch { }

        bool detachFormulas = false;

        string writebackPath = "";

        // The array has a fixed 1000 slots, and unfilled slots stay null but are still passed on.
        // A 1001st token would throw and end with exit code -5.
        string[] replacementTokens = new string[1000];
        if (args.Length >= 5)
        {
          int replacementTokenCount = 0;
          // DetachFormulas=Y or =1, in any case, sets the flag. Writeback= values are joined with
          // commas in argument order, so "Writeback=A" then "Writeback=B" gives "A,B". Any other
          // argument is stored as a token without trimming.
          for (int p = 6; p < args.Length; p++)
          {
            if (args[p].Trim().Equals("DetachFormulas=Y", StringComparison.OrdinalIgnoreCase) || args[p].Trim().Equals("DetachFormulas=1", StringComparison.OrdinalIgnoreCase))
            {
              detachFormulas = true;
            }
            else if (args[p].Trim().StartsWith("Writeback=", StringComparison.OrdinalIgnoreCase))
            {
              if (writebackPath.Length > 0) { writebackPath += ","; }
              writebackPath += args[p].Trim().Replace("Writeback=", "").Replace("writeback=", "");
            }
            else
            {
              replacementTokens[replacementTokenCount] = args[p];
              replacementTokenCount += 1;
            }
          }

        }

        // Exit code 0 is set only after the export reports true. A false result is logged and sets
        // -1, and an exception sets -5.
        if (galrarix.Library.Misc.ExcelExport(inFileName, "", outFileName, sheetName, "", replacementTokens, userName, password, true, detachFormulas, true, false, false, false, writebackPath) == false)
        {
          this.CmdLineLog(Main.LogLevel.Error, "ExcelExport", moreInfo + "\r\nFailed");
          Environment.ExitCode = -1;
          return;
        }

        Environment.ExitCode = 0;
        galrarix.Debug.Log.Information("ExcelExport\r\n" + moreInfo);
      }
      catch (Exception ex)
      {
        this.CmdLineLog(Main.LogLevel.Error, "ExcelExport", moreInfo + "\r\n" + ex.Message);
        Environment.ExitCode = -5;
      }
    }


    /// <summary>
    /// Starts the client silently, then acts on the first system product only. It builds the
    /// connection string of that product's primary connection template and runs the low-level
    /// system database check. The exit code is 0 when the check is Ok, -1 on any failure, and -2
    /// when no system product exists.
    /// </summary>
    public void InstallDatabase()
    {

      string task = "InstallDatabase";
      string errMsg;
      try
      {
        Core core = new Core();
        core.server.silentRunning = true;
        if (core.client.Startup(out errMsg) == false)
        {
          this.CmdLineLog(Main.LogLevel.Error, task, "Startup " + errMsg);
          Environment.ExitCode = -1;
          return;
        }

        foreach (galrarix.Client.Settings.Metadata.ProductItem p in core.client.settings.metadata.product.items)
        {
          if (p.product.IsSystem())
          {
            Connection.Template.Item connectionTemplate = p.connectionTemplate.GetPrimaryConnection();
            // The connection string is built from the template before the template is handed to
            // the check.
            connectionTemplate.MakeConnectionString();

            if (core.server.SystemDatabaseLowLevelCheck(connectionTemplate, true, out errMsg) != Server.Item.SystemDatabaseStatus.Ok)
            {
              this.CmdLineLog(Main.LogLevel.Error, task, "Check " + errMsg);
              Environment.ExitCode = -1;
            }
            else
            {
              Environment.ExitCode = 0;
            }

            // The method returns after the first system product, so any later system products are
            // never checked.
            return;
          }
        }

        Environment.ExitCode = -2;
      }
      catch (Exception ex)
      {
        this.CmdLineLog(Main.LogLevel.Error, task, "Runtime " + ex.Message);
        Environment.ExitCode = -1;
      }

      return;
    }


    /// <summary>
    /// Returns after only a log entry when the API service is disabled. A client startup failure is
    /// logged but does not stop the wakeup. The service is chosen by code, then a proxy is opened
    /// to localhost and asked to start the service. Exit codes are 0 on success, -1 on a refused
    /// startup, -2 when no service is found and -5 on an exception.
    /// </summary>
    public void ServiceWakeup(string serviceCode)
    {
      string task = "";
      string logMsg = "ServiceWakeup API " + serviceCode;
      try
      {
        if (App.instance.webChannelEnableApiService == false)
        {
          galrarix.Debug.Log.Information(logMsg + " - Disabled");
          return;
        }


        Core core = new Core();
        core.server.silentRunning = true;

        // task collects the name of each step reached, so the log entry written by the catch shows
        // which step threw.
        task += "clientStartUp ";
        string errMsg;
        if (core.client.Startup(out errMsg) == false)
        {
          galrarix.Debug.Log.Information(logMsg + " - Error:" + errMsg, "", 6);
        }


        App.ID = App.AppID.Service;

        galrarix.Client.Settings.Service.Item serviceItem = null;
        galrarix.Client.Settings.Service.List serviceList = new galrarix.Client.Settings.Service.List();
        serviceList = galrarix.Client.Settings.Service.List.SerializeRead(false);

        if (serviceCode.Length == 0)
        {
          // The first item is the fallback when no service is enabled. An empty list makes this
          // indexing throw, which ends in the catch with exit code -5.
          serviceItem = serviceList.items[0];
          for (int i = 0; i < serviceList.items.Count; i++)
          {
            if (serviceList.items[i].enabled == true)
            {
              serviceItem = serviceList.items[i];
              serviceCode = serviceItem.code;
              break;
            }
          }
        }
        else
        {
          // An unknown code is handled like an empty one: the first enabled service is used, and
          // serviceCode is overwritten with its code.
          if (serviceList.FindCode(serviceCode, out serviceItem) == false)
          {
            serviceItem = serviceList.items[0];
            for (int i = 0; i < serviceList.items.Count; i++)
            {
              if (serviceList.items[i].enabled == true)
              {
                serviceItem = serviceList.items[i];
                serviceCode = serviceItem.code;
                break;
              }
            }
          }
        }

        if (serviceItem == null)
        {
          Environment.ExitCode = -2;
          return;
        }



        task += "Open ";
        // A temporary remote-server entry is built from the chosen service's URL and channel. Its
        // server name is forced to localhost so the proxy targets this machine.
        galrarix.Client.Settings.RemoteServers.Item remoteServerItem = new galrarix.Client.Settings.RemoteServers.Item();
        remoteServerItem.code = "XXX";
        remoteServerItem.applicationServiceURL = serviceItem.applicationServiceURL;
        remoteServerItem.channel = serviceItem.channel;
        remoteServerItem.channel.serverName = "localhost";
        galrarix.Gateway.CoreItemRemote remoteService = new galrarix.Gateway.CoreItemRemote(remoteServerItem);
        remoteService.proxy = remoteService.Open();

        task += "ServiceStartup ";
        // Besides its success flag, ServiceStartup fills the external service, application and
        // REST URLs on the remote service object.
        if (remoteService.proxy.ServiceStartup(out errMsg, out remoteService.externalServiceUrl, out remoteService.externalApplicationUrl, out remoteService.externalRestUrl))
        {
          Environment.ExitCode = 0;
          galrarix.Debug.Log.Information(logMsg + " - Done\r\n" + task);
        }
        else
        {
          Environment.ExitCode = -1;
          galrarix.Debug.Log.Information(logMsg + " - Error:" + errMsg + "\r\n" + task, "", 1);
        }

      }
      catch (Exception ex)
      {
        Environment.ExitCode = -5;
        galrarix.Debug.Log.Information(logMsg + " - Error:" + ex.Message + "\r\n" + task, "", 5);
      }
    }


    /// <summary>
    /// Delays are clamped: a negative start delay becomes 5 s, a negative stop delay becomes 2 s,
    /// and any delay above 500 s becomes 60 s, so 600 gives 60000 ms. mode is matched
    /// case-insensitively against restart, stop and start, and any other mode touches no service
    /// while the exit code stays 0.
    /// </summary>
    public void ServiceSetAll(int delayStartSec, int delayStopSec, bool includeMaster, string mode)
    {
      string task = "ServiceSetAll:" + mode;
      string curInstance = "";

      // Exit code 0 is set first. A failure on one service sets -1 but the loop carries on with
      // the remaining services.
      Environment.ExitCode = 0;
      try
      {
        Core core = new Core();
        core.server.silentRunning = true;
        string errMsg;
        core.client.Startup(out errMsg);

        ServiceController[] serviceControllers = ServiceController.GetServices(Environment.MachineName);

        if (delayStartSec < 0) { delayStartSec = 5; }
        if (delayStopSec < 0) { delayStopSec = 2; }

        if (delayStartSec > 500) { delayStartSec = 60; }
        int delayStart = delayStartSec * 1000;

        if (delayStopSec > 500) { delayStopSec = 60; }
        int delayStop = delayStopSec * 1000;

        galrarix.Server.Instance.List instanceList = new galrarix.Server.Instance.List();
        instanceList.Load();

        foreach (ServiceController serviceController in serviceControllers)
        {
          try
          {
            // Only services whose display name starts with "jalranex" are touched. The match
            // ignores case.
            if (serviceController.DisplayName.ToLower().StartsWith("jalranex"))
            {
              // A display name without a colon maps to the "master" instance. Otherwise the
              // instance is MidZ of the text after the first colon with length 20, trimmed. This
              // name is what IsEnabled looks up.
              curInstance = "master";
              if (serviceController.DisplayName.ToLower().Contains(":"))
              {
                curInstance = galrarix.Library.Strings.MidZ(serviceController.DisplayName, serviceController.DisplayName.IndexOf(":") + 1, 20).Trim();
              }

              // Restart stops a running service even if its instance is disabled; a stop error is
              // logged as a warning and the wait still happens. Only enabled instances are started
              // again, and this also starts services that were not running. Each wait blocks the
              // thread, so three restarts with default delays spend about 3 × (2 + 5) = 21 seconds
              // sleeping.
              if (mode.Equals("restart", StringComparison.OrdinalIgnoreCase))
              {
                if (serviceController.Status == ServiceControllerStatus.Running)
                {
                  try { serviceController.Stop(); }
                  catch (Exception ex) { this.CmdLineLog(Main.LogLevel.Warning, task, "Instance: " + curInstance + " Error while Stopped Windows Service\r\n" + ex.Message, 5001); }

                  if (instanceList.IsEnabled(curInstance) == false)
                  {
                    this.CmdLineLog(Main.LogLevel.Warning, task, "Instance: " + curInstance + " Stopped Windows Service but the instance is disabled!", 5001);
                  }
                  else
                  {
                    this.CmdLineLog(Main.LogLevel.Info, task, "Instance: " + curInstance + " Stopped Windows Service", 5001);
                  }


                  System.Threading.Thread.Sleep(delayStop);
                }


                if (instanceList.IsEnabled(curInstance) == false) { continue; }
                serviceController.Start();
                System.Threading.Thread.Sleep(delayStart);
                this.CmdLineLog(Main.LogLevel.Info, task, "Instance: " + curInstance + " Started Windows Service", 5001);
              }
              else if (mode.Equals("stop", StringComparison.OrdinalIgnoreCase))
              {
                if (serviceController.Status == ServiceControllerStatus.Running)
                {
                  serviceController.Stop();
                  this.CmdLineLog(Main.LogLevel.Info, task, "Instance: " + curInstance + " Stopped Windows Service", 5001);
                  System.Threading.Thread.Sleep(delayStop);
                }
                else
                {
                  try { serviceController.Stop(); }
                  catch { }

                  if (instanceList.IsEnabled(curInstance) == false) { continue; }
                  this.CmdLineLog(Main.LogLevel.Info, task, "Instance: " + curInstance + " Windows Service was not running", 5001);
                }
              }
              else if (mode.Equals("start", StringComparison.OrdinalIgnoreCase))
              {
                if (serviceController.Status == ServiceControllerStatus.Running)
                {
                  if (instanceList.IsEnabled(curInstance) == false)
                  {
                    this.CmdLineLog(Main.LogLevel.Warning, task, "Instance: " + curInstance + " Windows Service is already running but the instance is disabled", 5001);
                  }
                  else
                  {
                    this.CmdLineLog(Main.LogLevel.Warning, task, "Instance: " + curInstance + " Windows Service is already running", 5001);
                  }
                }
                else
                {
                  if (instanceList.IsEnabled(curInstance) == false) { continue; }
                  serviceController.Start();
                  this.CmdLineLog(Main.LogLevel.Info, task, "Instance: " + curInstance + " Started Windows Service", 5001);
                  System.Threading.Thread.Sleep(delayStart);
                }
              }
            }
          }
          catch (Exception ex)
          {
            Environment.ExitCode = -1;
            this.CmdLineLog(Main.LogLevel.Error, task, "Could not " + mode + " Windows Service\r\n" + ex.Message, 5001);
          }
        }
      }
      catch (Exception ex)
      {
        CmdLineLog(Main.LogLevel.Error, task, "Runtime Instance: " + curInstance + " " + ex.Message, 5001);
        Environment.ExitCode = -1;
      }
    }


    public bool ReportPackFile()
    {
      return ReportPackFile("");
    }

    /// <summary>
    /// Sets the reporting application id, runs StartUp with client setup allowed, and after a
    /// successful logon opens the explorer on the given pack file or on its default. The finally
    /// block calls Shutdown on every path, even when StartUp failed, and Shutdown's own catch
    /// reports any error from that.
    /// </summary>
    public bool ReportPackFile(string reportPackFileName)
    {
      try
      {
        App.ID = App.AppID.ReportingServices;

        if (this.StartUp() == false) { return false; };
        if (this.Logon())
        {
          galrarix.Windows.Query.QueryDrillLaunch drillLaunch = new galrarix.Windows.Query.QueryDrillLaunch(this._gateway, this._userSessionID);

          if (reportPackFileName.Length > 0)
          {
            drillLaunch.ExplorerLaunch(reportPackFileName, true, true);
          }
          else
          {
            drillLaunch.ExplorerLaunch();
          }
        }

        return false;
      }
      catch (Exception ex)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
        return false;
      }
      finally
      {
        this.Shutdown();
      }

    }

    /// <summary>
    /// An empty path does nothing. An existing file is deleted and then the buffer is written with
    /// StreamWriter's default encoding. Errors from both the delete and the write are swallowed, so
    /// the caller cannot tell whether the file was written.
    /// </summary>
    public void OutputFile(string buffer, string outputFile)
    {
      if (outputFile.Length == 0) { return; }
      try { File.Delete(outputFile); }
      catch { }

      try
      {
        using (StreamWriter sw = new StreamWriter(outputFile))
        {
          sw.Write(buffer);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Starts a silent gateway under the service id; on failure the error goes to the output file
    /// with exit code -2. A user token creates the session directly. Without a token, single
    /// sign-on is tried first, then the interactive Logon window. A logon failure gives exit code
    /// -3.
    /// </summary>
    public bool WebContentGet(string urlAddress, string outputFile, string usertoken, bool refreshCache)
    {
      string moreInfo = "urlAddress: " + urlAddress + " outputFile: " + outputFile;

      try
      {
        App.ID = App.AppID.Service;
        this._gateway = new galrarix.Gateway.Main();
        this._gateway.silentRunning = true;

        string errMsg;
        if (this._gateway.server.Startup(out errMsg) == false)
        {
          this.CmdLineLog(Main.LogLevel.Error, "WebContent", moreInfo + "\r\nStartup Failed");
          OutputFile("Error on Start: "+errMsg+"\r\n", outputFile);
          Environment.ExitCode = -2;
          return false;
        }

        if (usertoken.Length > 0)
        {
          if (this._gateway.server.user.SessionCreate(usertoken, "", 3, out _userSessionID) == false)
          {
            this.CmdLineLog(Main.LogLevel.Error, "WebContent", moreInfo + "\r\nLogon Failed");
            OutputFile("Logon failed: invalid user token\r\n", outputFile);
            Environment.ExitCode = -3;
            return false;
          }
        }
        else
        {
          if (this._gateway.server.user.SingleSignOn(false, out _userSessionID) == false)
          { 
            if (this.Logon() == false)
            {
              this.CmdLineLog(Main.LogLevel.Error, "WebContent", moreInfo + "\r\nLogon Failed");
              OutputFile("Logon failed: user windows auth\r\n", outputFile);
              Environment.ExitCode = -3;
              return false;
            }
          }
        }

        // REST report URLs are redirected to the data source path, and a format parameter is added
        // when none is present. For example, ".../Rest/Report/Sales?x=1" without refresh becomes
        // ".../Rest/DataSource/Sales?x=1&dfmt=xml", and with refresh it gets "&dfmt=cache"
        // instead.
        if (urlAddress.Contains("Rest/"))
        {
          if (urlAddress.Contains("Rest/Report/")) 
          { 
            urlAddress = urlAddress.Replace("Rest/Report/", "Rest/DataSource/");

          }


          if (urlAddress.Contains("dfmt=")==false) 
          { 
            if (refreshCache) { urlAddress += "&dfmt=cache"; }
            else { urlAddress += "&dfmt=xml"; }
          }
        }


        // A detail query on System/Company with a /Name output is validated at system level and
        // attached to the evaluator before it fetches the URL.
        galrarix.Query.Command.Item queryCommand = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "Company");
        queryCommand.output.Add(new Query.Command.OutputItem("/Name"));
        this._gateway.query.Validate(this._userSessionID, ref queryCommand, ValidLevel.System);

        galrarix.Query.ProcessEvalSharedObjects processEval = new galrarix.Query.ProcessEvalSharedObjects();
        processEval.queryItem = queryCommand;

        string results = "";

        if (usertoken.Length > 0)
        {
          results = processEval.UrlContentGet(urlAddress, usertoken);
        }
        else
        {
          results = processEval.UrlContentGet(urlAddress);
        }

        // A refresh that returns empty content still writes a timestamp line. A null or empty
        // result from a normal fetch writes nothing, so any earlier file at that path stays as it
        // was.
        if (refreshCache && results != null && results.Length == 0)
        {
          results = "Refreshed Cache: " + galrarix.Library.Strings.FormatObject(DateTime.Now) + "\r\n";
        }


        if (results != null && results.Length > 0)
        {
          if (outputFile != null && outputFile.Length > 0)
          {
            OutputFile(results, outputFile);
          }
        }

        galrarix.Debug.Log.Information("WebContent\r\n" + moreInfo);
        Environment.ExitCode = 0;

        return true;
      }
      catch (Exception ex)
      {
        this.CmdLineLog(Main.LogLevel.Error, "WebContent", moreInfo + "\r\n" + ex.Message);
        OutputFile("Error: " + ex.Message + "\r\n", outputFile);
        Environment.ExitCode = -1;

        return false;
      }
      finally
      {
        // Shutdown runs on every exit, including the early returns after a startup or logon
        // failure.
        this.Shutdown();
      }

    }

  }
}
