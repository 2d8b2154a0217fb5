using System;
using System.IO;
using System.ServiceProcess;
using System.Runtime.InteropServices;

namespace galrarix.Applications
{
    public partial class Main 
    {
        public void InstanceWindowsServiceStartStopIdNo(string idNo,bool newMode,bool startMode,bool ignorErrors)
        {
            #pragma warning disable 168

            try
            {
                //Get a list of services (Mono on Linux has no service control manager, so none is registered there)
                ServiceController[] serviceList = System.Environment.OSVersion.Platform == PlatformID.Unix ? new ServiceController[0] : ServiceController.GetServices(System.Environment.MachineName);

                foreach (ServiceController sc in serviceList)
                {
                    try
                    {
                        if (!sc.DisplayName.ToLower().StartsWith("jalranex")) continue;
                        if (!sc.DisplayName.ToLower().Contains(":" + idNo.ToLower())) continue;

                        if (startMode == true)
                        {
                            //Start it if not running
                            if (sc.Status != ServiceControllerStatus.Running)
                            {
                                sc.Start();
                            }
                        }
                        else
                        {
                            //Stop it
                            if (sc.Status == ServiceControllerStatus.Running)
                            {
                                sc.Stop();
                            }
                            else
                            {
                                try
                                {
                                    //When in install mode the status get confused so try a stop anyway
                                    sc.Stop();
                                }
                                catch {}
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ignorErrors == false)
                        {
                            if (newMode == true)
                            {
                                if (startMode == true) InstanceNewError(idNo,-3000,"Failed to Start Windows Service " + ex.Message);
                                else InstanceNewError(idNo,-3002,"Failed to Stop Windows Service " + ex.Message);
                            }
                            else
                            {
                                if (startMode == true) InstanceDeleteError(idNo,-3000,"Failed to Start Windows Service " + ex.Message);
                                else InstanceDeleteError(idNo,-3002,"Failed to Stop Windows Service " + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
                {
                    if (ignorErrors == false)
                    {
                        if (newMode == true)
                        {
                            if (startMode == true) InstanceNewError(idNo,-3000,"Failed to Start Windows Service " + ex.Message);
                            else InstanceNewError(idNo,-3002,"Failed to Stop Windows Service " + ex.Message);
                        }
                        else
                        {
                            if (startMode == true) InstanceDeleteError(idNo,-3000,"Failed to Start Windows Service " + ex.Message);
                            else InstanceDeleteError(idNo,-3002,"Failed to Stop Windows Service " + ex.Message);
                        }
                    }
                }
        }

        public bool InstanceNewError(string instanceID,int errNo,string errMess)
        {   
            #pragma warning disable 168

            try
            {
                System.Environment.ExitCode = errNo;

                Console.WriteLine("InstanceNew  - " + instanceID + " / " + errMess);
                galrarix.Debug.Log.Error("InstanceNew",instanceID + " / " + errMess,990);
                
                if (_instanceStatusFile.Length > 0)
                {
                    try {File.Delete(_instanceStatusFile);} catch {};
                    try {File.WriteAllText(_instanceStatusFile,"InstanceNew Error: " + errNo.ToString() + " Instance: " + instanceID + "\r\n" + errMess);} catch {};
                }

                ShutdownSilent();
            }
            catch {}

            return false;
        }

        public bool InstanceDeleteError(string instanceID,int errNo,string errMess)
        {   
            #pragma warning disable 168

            try
            {
                System.Environment.ExitCode = errNo;

                Console.WriteLine("InstanceDelete  - " + instanceID + " / " + errMess);
                galrarix.Debug.Log.Error("InstanceDelete",instanceID + " / " + errMess,991);
                
                if (_instanceStatusFile.Length > 0)
                {
                    try {File.Delete(_instanceStatusFile);} catch {};
                    try {File.WriteAllText(_instanceStatusFile,"InstanceDelete Error: " + errNo.ToString() + " Instance: " + instanceID + "\r\n" + errMess);} catch {};
                }

                ShutdownSilent();
            }
            catch {}

            return false;
        }

        //Windows Start ==================================================================================================================        
        public bool InstanceDelete(string[] args)
        {
            #pragma warning disable 168

            //Always want to delete so its a disable then delete
            string user = "";
            string pwd = "";
            string instanceID = "";

            App.ID = App.AppID.FormDesigner;
            _instanceStatusFile = "";

            try
            {
                //Get administrator permissions as required
                try {AssetAdmin();}
                catch {InstanceDeleteError(instanceID,-77,"Permissions Failed as need to run as admin");}

                for (int argNo = 1; argNo < args.Length; argNo++)
                {
                    string assetName = Library.Strings.CodeGroomQuotesOut(args[argNo].Trim());

                    if ((assetName.ToLower().StartsWith("user:")) || (assetName.ToLower().StartsWith("username:")))
                    {
                        user = Library.Strings.MidZ(assetName,assetName.IndexOf(":") + 1,assetName.Length).Trim();
                    }
                    else if ((assetName.ToLower().StartsWith("password:")) || (assetName.ToLower().StartsWith("pwd:")))
                    {
                        pwd = Library.Strings.MidZ(assetName,assetName.IndexOf(":") + 1,assetName.Length).Trim();
                    }
                    else if ((assetName.ToLower().StartsWith("instanceid:")))
                    {
                        instanceID = Library.Strings.MidZ(assetName,assetName.IndexOf(":") + 1,assetName.Length).Trim();
                    }
                    else if ((assetName.ToLower().StartsWith("statusfile:")))
                    {
                        _instanceStatusFile = Library.Strings.MidZ(assetName,assetName.IndexOf(":") + 1,assetName.Length).Trim();
                        try {File.Delete(_instanceStatusFile);} catch {};
                    }
                }

                if (instanceID.Length == 0) return InstanceDeleteError("",-5000,"Missing instanceId:1234");

                //Startup
                if (StartUp(false,true,true) == false) return InstanceDeleteError(instanceID,-5001,"Startup Failed");

                //Logon
                if (user.Length > 0)    
                {
                    if ((Logon(true,user,pwd) == false) && (Logon(true,"admin","") == false))
                    {
                        string failMess = "Logon failed (use a windows account or set the user:xxx password:xxx - The account needs to be trusted in Site Setup and have admin permissions";
                        return InstanceDeleteError(instanceID,-5003,failMess);
                    }
                }
                else
                {
                    if ((Logon(true,true) == false) && (Logon(true,"admin","") == false))
                    {
                        string failMess = "Logon failed (use a windows account or set the user:xxx password:xxx - The account needs to be trusted in Site Setup and have admin permissions";
                        return InstanceDeleteError(instanceID,-5004,failMess);
                    }
                }


                //Delete the instance
                galrarix.Debug.Log.Information("InstanceDelete","Delete Jalranex instance : " + instanceID,881);

                //Stop Windows Service
                InstanceWindowsServiceStartStopIdNo(instanceID,false,false,true);


                galrarix.Server.Instance.List list = new Server.Instance.List();
                galrarix.Server.Instance.Item item = null;
                
                list.Load();
                if (list.FindIdNo(instanceID,out item) == false) return InstanceDeleteError(instanceID,-5004,"Failed as instance ID " + instanceID + " does not exists.");

                Library.Install.JalranexServiceInstaller(instanceID,Library.Install.JalranexInstallerMode.Uninstall,false);
                list.Delete(item);
                list.UpdateAll();

                ShutdownSilent();

                galrarix.Debug.Log.Information("InstanceDelete","Completed Delete of Jalranex instance : " + instanceID,882);


                if (_instanceStatusFile.Length > 0)
                {
                    try {File.Delete(_instanceStatusFile);} catch {};
                    try {File.WriteAllText(_instanceStatusFile,"InstanceDelete Complete Instance: " + instanceID + "\r\n");} catch {};
                }

                return true;
            }
            catch (Exception ex)
            {
                return InstanceDeleteError(instanceID,-5099,ex.Message);
            }
        }
        
        public bool WindowScheduler(string runAsServiceCode,string runAsTaskUniqueCode,bool runAsAdmin,bool runAsSetNoLogon)
        {
            bool failRun = false;

            try
            {
                App.ID = App.AppID.Scheduler;

                if (runAsAdmin)
                {
                    try {DemandAdmin();}
                    catch {}
                }

                if (StartUp() == false) return false; 
                if (Logon() == false) return false;


                string serviceCode = "";

                if (runAsServiceCode.Length > 0) 
                {
                    serviceCode = runAsServiceCode.Replace("localhost","");
                }
                else if (_gateway.MultipleSourcesActive() == true)
                {
                    Windows.Lookup.Service dlgSource = new Windows.Lookup.Service(_gateway,_userSessionID,serviceCode,_localization);
                    Windows.Localization language = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    
                    dlgSource.Text = language.GetText("ServiceConnectionSelect");

                    if (dlgSource.ShowDialog() != System.Windows.Forms.DialogResult.OK)  return false;

                    serviceCode = dlgSource.serviceCode;
                }
                
                Windows.Lookup.Scheduler dlg = new Windows.Lookup.Scheduler(_gateway,_userSessionID,serviceCode,false,false);
                dlg._openFile = this._openFile;
                dlg._runAsAdmin = runAsAdmin;
                dlg._runAsSetNoLogon = runAsSetNoLogon;
                dlg._runAsTaskUniqueCode = runAsTaskUniqueCode;
                dlg.ShowDialog();
                
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name,ex.Message);
                return false;
            }
            finally
            {
                //Clear up
                if (failRun == false) Shutdown();
            }
        }

        public bool SchedulerTask(string taskUniqueCode,string serviceCode,string userCode,string password,string executeMode,string paramList)
        {
            #pragma warning disable 168

            string logInfo = "Task: " + taskUniqueCode + "\r\nServiceCode:" + serviceCode;
            if ((paramList != null) && (paramList.Length > 0)) logInfo += "\r\nParams: " + paramList.Replace("\t"," ");
            
            string logUser;
            bool disableLog;
            galrarix.Types.Scheduler.TaskItem taskItem;
            Windows.Localization language;
            galrarix.Scheduler.TaskExecute taskExecute;
            galrarix.Scheduler.TaskExecuteState TaskExecuteState;

            try
            {
                App.ID = App.AppID.FormDesigner;

                if (StartUp(false,false,true) == false) 
                {
                    CmdLineLog(LogLevel.Error,"SchedulerTask",logInfo + "\r\nStartup Failed",400);
                    System.Environment.ExitCode = -2;
                    return false;
                }
                

                //The logon
                logUser = userCode;
                disableLog = false;
                if (userCode.Trim().Length > 0)
                {
                    //Check for hex token systems for seamless logon
                    if (userCode.StartsWith("TUH="))
                    {
                        userCode = galrarix.Library.Data.HexToString(userCode.Replace("TUH=",""));
                        userCode = Library.Data.DecryptTripleDES("SL" + taskUniqueCode,userCode);
                        logUser = "token";
                        
                        //Check to see if AuthRef token
                        if (userCode.StartsWith("UT=") == true)
                        {
                            string tokenRef = null;
                            string tokenUser = null;
                            string tokenPwd = null;
                            bool tokenImpersonating = false;
                            Server.User.List.UserTokenDeparse(userCode,out tokenRef,out tokenUser,out tokenPwd,out tokenImpersonating);

                            if (tokenRef.StartsWith("AuthRef:"))
                            {
                                if ((tokenUser == null) || (tokenUser.Equals("!!!")))
                                {
                                    Library.AuthenticationTypes authData = null;
                                    string authMess = null;

                                    if (_gateway.query.AuthenticationParseGet(Guid.Empty,serviceCode,tokenRef,out authData,out authMess) == true)
                                    {

                                        if (authData.HasExpired() == true)
                                        {
                                            CmdLineLog(LogLevel.Error,"SchedulerTask",logInfo + "\r\nLogon Failed Shared Authentication Name: " + tokenRef + " because it has expired",401);
                                            System.Environment.ExitCode = -3;
                                        }
                                        else
                                        {
                                            //Use the shared authentication credentials in place of the token
                                            userCode = Server.User.List.UserTokenCreate(authData.userName,tokenRef,authData.userPwd,9999999);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                    if (Logon(false,userCode.Trim(),password) == false) 
                    {
                        disableLog = true;
                        CmdLineLog(LogLevel.Error,"SchedulerTask",logInfo + "\r\nLogon Failed User: " + logUser,401);
                        System.Environment.ExitCode = -3;
                    }
                }
                else
                {
                    if (Logon(false,true) == false) 
                    {
                        disableLog = true;
                        logUser = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                        CmdLineLog(LogLevel.Error,"SchedulerTask",logInfo + "\r\nLogon Failed User: " + logUser,401);
                        System.Environment.ExitCode = -3;
                    }
                }

                 //Lock to Secure if failed
                if (disableLog == true)
                {
                    //Logon using '__SL' + hex of the encrypted hash of the current hour + '__'
                    string keyHex = "__SL" + Library.Data.StringToHex(galrarix.Library.Data.EncryptTripleDES("TRIPLEDES_KEY_PLACEHOLDER",galrarix.Library.Data.HashSHA1(String.Format("{0:yyyyMMddHH}",DateTime.UtcNow),false))) + "__";
                    
                    if (Logon(false,keyHex,"") == false) 
                    {
                        disableLog = true;
                        CmdLineLog(LogLevel.Error,"SchedulerTask",logInfo + "\r\nLogon Failed USER: " + logUser,401);
                        System.Environment.ExitCode = -3;
                        return false;
                    }
                }

                //Find the Query task
                taskItem = new galrarix.Types.Scheduler.TaskItem();
                if (_gateway.server.scheduler.TaskFind(_userSessionID,serviceCode,taskUniqueCode,"",out taskItem) == false) 
                {
                    CmdLineLog(LogLevel.Error,"SchedulerTask",logInfo + "\r\nTask code not found " + taskUniqueCode,404);
                    System.Environment.ExitCode = -3;
                    return false;
                }

                language = new Windows.Localization(_gateway.server.languages.LocalizationCreate());
                taskExecute = new galrarix.Scheduler.TaskExecute(_gateway,serviceCode,language,userCode,password,_gateway.server.user.GetCurrentUserLanguageCode(_userSessionID),disableLog);
                TaskExecuteState = new galrarix.Scheduler.TaskExecuteState(taskExecute,_userSessionID,taskItem,taskExecute._GetBaseURL());

                //Manual execution bypasses the disabled status
                if (executeMode.Equals("manual",StringComparison.OrdinalIgnoreCase) == true) TaskExecuteState.manualExecute = true;
                
                if ((taskItem.enabled == false) && (TaskExecuteState.manualExecute == false))
                {
                    System.Environment.ExitCode = -88;
                    return false;
                }


                //Prevent from running twice at the same time..
                if (taskItem.preventDoubleRun == true)  
                {
                    try
                    {
                        int running = 0;
                        string instanceInfo = "";

                        if (App.instance.idNo.Length > 0) instanceInfo =  "/instance:" + App.instance.idNo;

                        System.Diagnostics.Process[] myProcesses = System.Diagnostics.Process.GetProcessesByName("galrarix.Applications");

                        if (myProcesses.Length > 0)
                        {
                            for (int i = 0;i < myProcesses.Length;i++)
                            {  
                                try
                                {
                                    string commandLine = " " + Library.Misc.ProcessCommandLineGet(myProcesses[i]).ToLower() + " ";

                                    //Look for '/task' and look for ' {taskUniqueCode}'
                                    if (commandLine.Contains("/task") == true)
                                    {
                                        if ((commandLine.Contains(" " + taskUniqueCode.ToLower() + " ") == true)  ||
                                            (commandLine.Contains(" task:" + taskUniqueCode.ToLower() + " ") == true)  ||
                                            (commandLine.Contains("\"" + taskUniqueCode.ToLower() + "\"") == true)  ||
                                            (commandLine.Contains("\"task:" + taskUniqueCode.ToLower() + "\"") == true))
                                        {  
                                            //Tasks now can look at Instance dependant as long as the /Instance: Parameter is set
                                            if (instanceInfo.Length > 0)
                                            {
                                                if (commandLine.ToLower().Contains(" " + instanceInfo.ToLower() + " ") == true) running += 1;
                                            }
                                            else
                                            {
                                                if (commandLine.ToLower().Contains("/instance:") == false) running += 1;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    //do nothing on error - this is a safe check
                                }
                            }
                        }

                        if (running > 1)
                        {
                            galrarix.Debug.Log.Information("SchedulerTask","Task code already running " + running.ToString() + " Task:" + taskUniqueCode,450);
                            System.Environment.ExitCode = -108;
                            return false;
                        }
                    }
                    catch 
                    {
                        //do nothing on error - this is a safe check
                    }
                }


                //Work out added parameters to replace
                if ((paramList != null) && (paramList.Length > 0))
                {
                    string[] paramSplit = paramList.Split('\t');
                    string[] lines = TaskExecuteState.taskItem.Parameters.Replace("\r\n","\n").Split('\n');

                    string newParam = "";
                    bool foundMatch = false;

                    foreach (string param in paramSplit)
                    {
                        if (param.Trim().Length == 0) continue;
                        if (param.IndexOf("=") < 1) continue;   //we need a bit of data

                        string match = Library.Strings.MidZ(param,0,param.IndexOf("=") + 1).Trim();
                        
                        foundMatch = false;
                        for (int i = 0;i < lines.Length;i++)
                        {
                            if (lines[i].Trim().StartsWith(match,StringComparison.OrdinalIgnoreCase)) 
                            {
                                lines[i] = param.TrimStart();
                                foundMatch = true;
                                break;
                            }
                        }

                        if (foundMatch == false) newParam += param + "\n";
                    }

                    string fixedParam = "";
                    foreach (string line in lines)
                    {
                        if (line.Trim().Length == 0) continue;
                        fixedParam += line + "\n";
                    }
                    
                    fixedParam += newParam;

                    TaskExecuteState.taskItem.Parameters = fixedParam;
                }





                //Execute
                taskExecute.Execute(TaskExecuteState,out string errMess);
                //The broker of an MQTT Server action serves, and the task runs on, until the process is stopped
                while (taskExecute.ThreadedTasksStillActive(taskItem.codeUnique)) System.Threading.Thread.Sleep(1000);

        
                return false;
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error,"SchedulerTask",logInfo + "\r\n" + ex.Message,400);
                return false;
            }
            finally
            {
                //Clear up
                Shutdown();
            }
        }

        public bool WindowFilterMapping()
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (StartUp() == false) return false; 
                if (Logon() == false) return false;

                string serviceCode = "";

                if (_gateway.MultipleSourcesActive() == true)
                {
                    Windows.Lookup.Service dlgSource = new Windows.Lookup.Service(_gateway,_userSessionID,serviceCode,_localization);
                    Windows.Localization language = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    
                    dlgSource.Text = language.GetText("ServiceConnectionSelect");

                    if (dlgSource.ShowDialog() != System.Windows.Forms.DialogResult.OK)  return false;

                    serviceCode = dlgSource.serviceCode;
                }
                
                Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                Windows.Query.QueryFilterMapping dlg = new Windows.Query.QueryFilterMapping(_userSessionID,serviceCode,_gateway,localization);
                dlg._openFile = this._openFile;
                dlg.ShowDialog();
                
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name,ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        public bool WindowTest()
        {
            try
            {
                App.ID = App.AppID.PerformanceTester;

                if (StartUp() == false) return false; 
                if (Logon() == false) return false;

                string serviceCode = "";

                if (_gateway.MultipleSourcesActive() == true)
                {
                    Windows.Lookup.Service dlgSource = new Windows.Lookup.Service(_gateway,_userSessionID,serviceCode,_localization);
                    Windows.Localization language = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    
                    dlgSource.Text = language.GetText("ServiceConnectionSelect");

                    if (dlgSource.ShowDialog() != System.Windows.Forms.DialogResult.OK)  return false;

                    serviceCode = dlgSource.serviceCode;
                }
                
                //Build a test query
                Query.Command.Item query = new Query.Command.Item(Query.QueryMode.Detail,"ADVW","SalSalOrdHea");

                query.output.items.Add(new Query.Command.OutputItem("/AccNum",Query.Command.OutputFunction.None));
                query.output.items.Add(new Query.Command.OutputItem("/TotDue",Query.Command.OutputFunction.Sum));

                
                Windows.Query.QueryDrillownOutputsOnly dlg = new Windows.Query.QueryDrillownOutputsOnly(_gateway,_userSessionID,_localization,query,"TEST",false);
                dlg.ShowDialog();
                
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name,ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        public bool WindowFormDesigner()
        {
            try
            {
                App.ID = App.AppID.PerformanceTester;

                if (StartUp() == false) return false; 
                if (Logon() == false) return false;

                string serviceCode = "";

                if (_gateway.MultipleSourcesActive() == true)
                {
                    Windows.Lookup.Service dlgSource = new Windows.Lookup.Service(_gateway,_userSessionID,serviceCode,_localization);
                    Windows.Localization language = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    
                    dlgSource.Text = language.GetText("ServiceConnectionSelect");

                    if (dlgSource.ShowDialog() != System.Windows.Forms.DialogResult.OK)  return false;

                    serviceCode = dlgSource.serviceCode;
                }

                Windows.Lookup.FormDesigner dlg = new Windows.Lookup.FormDesigner(_gateway,_userSessionID,serviceCode,null);
                dlg._openFile = this._openFile;
                dlg.ShowDialog();

                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name,ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        public bool WindowSecurityRole()
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (StartUp() == false) return false; 
                if (Logon() == false) return false;

                string serviceCode = "";

                if (_gateway.MultipleSourcesActive() == true)
                {
                    Windows.Lookup.Service dlgSource = new Windows.Lookup.Service(_gateway,_userSessionID,serviceCode,_localization);
                    Windows.Localization language = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    
                    dlgSource.Text = language.GetText("ServiceConnectionSelect");

                    if (dlgSource.ShowDialog() != System.Windows.Forms.DialogResult.OK)  return false;

                    serviceCode = dlgSource.serviceCode;
                }
                
                Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                Windows.Query.QuerySecurityRoles dlg = new Windows.Query.QuerySecurityRoles(_userSessionID,serviceCode,_gateway,localization);
                dlg._openFile = this._openFile;
                dlg.ShowDialog();
                
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name,ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }
        
        public bool WindowSellarenlisedQuery()
        {
            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (StartUp() == false) return false; 
                if (Logon() == false) return false;

                string serviceCode = "";

                if (_gateway.MultipleSourcesActive() == true)
                {
                    Windows.Lookup.Service dlgSource = new Windows.Lookup.Service(_gateway,_userSessionID,serviceCode,_localization);
                    Windows.Localization language = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    
                    dlgSource.Text = language.GetText("ServiceConnectionSelect");

                    if (dlgSource.ShowDialog() != System.Windows.Forms.DialogResult.OK)  return false;

                    serviceCode = dlgSource.serviceCode;
                }

                Windows.SellarenlisedQuery.Database dlg = new galrarix.Windows.SellarenlisedQuery.Database(_gateway,_userSessionID,serviceCode,null);
                dlg._openFile = this._openFile;
                dlg.ShowDialog();
                
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name,ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }



        public bool SellarenlisedDbRefresh(string dbCode,string serviceCode,string userName,string password)
        {
            string logInfo = "DbCode: " + dbCode + " ServiceCode:" + serviceCode;
            
            #pragma warning disable 168

            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (StartUp(false,false,true) == false) 
                {
                    CmdLineLog(LogLevel.Error,"MQDbRefresh",logInfo + "\r\nStartup Failed");
                    System.Environment.ExitCode = -2;
                    return false;
                }
                
                if (userName.Trim().Length > 0)
                {
                    if (Logon(false,userName.Trim(),password) == false) 
                    {
                        CmdLineLog(LogLevel.Error,"MQDbRefresh",logInfo + "\r\nLogon Failed");
                        System.Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {
                    if (Logon(false,true) == false) 
                    {
                        CmdLineLog(LogLevel.Error,"MQDbRefresh",logInfo + "\r\nLogon Failed");
                        System.Environment.ExitCode = -3;
                        return false;
                    }
                }


                //Get the list of dbs
                string errMess = "";

                galrarix.SellarenlisedQuery.Database.List dbList = null;
                if (_gateway.sellarenlisedQuery.DatabaseListGet(_userSessionID,serviceCode,out dbList,out errMess) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQDbRefresh",logInfo + "\r\n" + errMess);
                    System.Environment.ExitCode = -4;
                    return false;
                }
                
                galrarix.SellarenlisedQuery.Database.Item dbItem = null;

                if (dbList.Find(dbCode,out dbItem) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQDbRefresh",logInfo + "\r\nInvalid Db:" + dbCode);
                    System.Environment.ExitCode = -5;
                    return false;
                }


                if (_gateway.sellarenlisedQuery.DatabaseTablesRefreshAllData(_userSessionID,serviceCode,dbItem.ID,out errMess) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQDbRefresh",logInfo + "\r\n" + errMess);
                    System.Environment.ExitCode = -6;
                    return false;
                }

                galrarix.Debug.Log.Information("MQDbRefresh\r\n" + logInfo);
                System.Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error,"MQDbRefresh",logInfo + "\r\n" + ex.Message);
                return false;
            }
            finally
            {
                //Clear up
                Shutdown();
            }
        }


        public bool SellarenlisedTableRefresh(string dbCode,string tableCode,string serviceCode,string userName,string password,string options)
        {
            string logInfo = "DbCode: " + dbCode + " TableCode:" + tableCode + " ServiceCode:" + serviceCode;
            
            #pragma warning disable 168

            try
            {
                App.ID = App.AppID.QueryBuilder;

                if (StartUp(false,false,true) == false) 
                {
                    CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\nStartup Failed");
                    System.Environment.ExitCode = -2;
                    return false;
                }
                
                if (userName.Trim().Length > 0)
                {
                    if (Logon(false,userName.Trim(),password) == false) 
                    {
                        CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\nLogon Failed");
                        System.Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {
                    if (Logon(false,true) == false) 
                    {
                        CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\nLogon Failed");
                        System.Environment.ExitCode = -3;
                        return false;
                    }
                }



                //Get the list of dbs
                string errMess = "";

                galrarix.SellarenlisedQuery.Database.List dbList = null;
                if (_gateway.sellarenlisedQuery.DatabaseListGet(_userSessionID,serviceCode,out dbList,out errMess) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\n" + errMess);
                    System.Environment.ExitCode = -4;
                    return false;
                }
                
                galrarix.SellarenlisedQuery.Database.Item dbItem = null;

                if (dbList.Find(dbCode,out dbItem) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\nInvalid Db:" + dbCode);
                    System.Environment.ExitCode = -5;
                    return false;
                }

                //Get the list of tables
                if (_gateway.sellarenlisedQuery.TableListGet(_userSessionID,serviceCode,dbItem.ID,out dbItem,out errMess) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\nInvalid List:" + dbCode);
                    System.Environment.ExitCode = -6;
                    return false;
                }

                galrarix.SellarenlisedQuery.Table.Item tableItem;
                if (dbItem.tables.Find(tableCode,out tableItem) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\nInvalid Table:" + tableCode);
                    System.Environment.ExitCode = -7;
                    return false;
                }

        

                //With the table seed 
                if ((options.ToLower().Contains("cleardown") == true) && (tableItem.seed != null) && (tableItem.seed.queryItem != null))
                {
                    if (tableItem.seed.queryItem.options == null) tableItem.seed.queryItem.options = new Query.Command.Options();
                    
                    //Add a cleardown hint
                    tableItem.seed.queryItem.options.hints += "<MQcleardown>";
                }

                if (_gateway.sellarenlisedQuery.TableUpdate(_userSessionID,serviceCode,dbItem.ID,tableItem,null,false,true,false,out errMess) == false)
                {
                    CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\n" + errMess);
                    System.Environment.ExitCode = -8;
                    return false;
                }
            
                galrarix.Debug.Log.Information("MQTableRefresh\r\n" + logInfo);
                System.Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error,"MQTableRefresh",logInfo + "\r\n" + ex.Message);
                return false;
            }
            finally
            {
                //Clear up
                Shutdown();
            }
        }

        public static bool ResolveValues(galrarix.Types.Query.Resolver.Sender sender,ref string resolveThisValue)
        {
            if (resolveThisValue.Length == 0) return false;

            bool changed = false;
            
            //Look for internal test values
            if (resolveThisValue.Contains("{=Test_"))
            {
                for (int i = 0;i < 200;i++)
                {
                    string hitClause;
                    string parameterName;

                    if (Library.Strings.FindBlock("{=Test_","}",ref resolveThisValue,out hitClause,out parameterName) == false) break;

                    resolveThisValue = resolveThisValue.Replace(hitClause,parameterName);
                    changed = true;
                }
            }

            //The default parameter values
            switch (sender.category)
            {
                case galrarix.Types.Query.Resolver.Sender.Category.Filter:
                    if (resolveThisValue.StartsWith("=Test_") == true)
                    {
                        resolveThisValue = Library.Strings.MidZ(resolveThisValue,"=Test_".Length,resolveThisValue.Length);
                        changed = true;
                    }
                
                    break;


                case galrarix.Types.Query.Resolver.Sender.Category.OutputExpression:
                    
                    break;
            }


            return changed;
        }

        public bool WindowQueryTest()
        {
            try
            {
                if (StartUp() == false) return false; 
                if (Logon() == false) return false;

                Windows.Query.Test dlg = new Windows.Query.Test(_gateway,_userSessionID);
                dlg.ShowDialog();
                
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name,ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        public void WriteBackTestStatus(galrarix.Types.Writeback.DataList dataList,galrarix.Types.Writeback.StatusList statusList)
        {
            //Simulate message process from the form to alert on information returned or on error

            if (statusList.items.Count > 0)
            {
                foreach (galrarix.Types.Writeback.StatusItem item in statusList.items)
                {
                    //Find the columnn
                    string columnDesc = dataList.displayList.description;
                    if (item.colIndex >= 0) columnDesc = dataList.displayList.items[item.colIndex].description;

                    string rowinfo = "";
                    if (item.rowIndex >= 0) rowinfo = "Record " + (item.rowIndex + 1).ToString();
                    
                    System.Windows.Forms.MessageBox.Show(item.description + "\r\n" + rowinfo,columnDesc,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }
            else 
            {
                if (statusList.message.Length > 0) System.Windows.Forms.MessageBox.Show(statusList.message,dataList.displayList.description,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
                else System.Windows.Forms.MessageBox.Show(statusList.recordsAffected.ToString() + " records were affected",dataList.displayList.description,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
        }



    }
}
