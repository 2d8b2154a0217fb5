/*
 * Wraps late-bound calls into separately loaded galrarix assemblies and other libraries, so this
 * assembly needs no compile-time reference to them. Assemblies are found by partial name first and
 * loaded from a DLL file as a fallback. Types are created by full name through CreateInstance, and
 * members are reached with the Visual Basic runtime's NewLateBinding, which writes by-ref results
 * back into the argument array wherever the matching copy-back flag is true. Gateway helpers walk
 * the gateway's server, user and query members, and task helpers build objects from the
 * galrarix.Windows assembly. Session Guids returned by the session helpers are the input that the
 * query, JavaScript and scheduler helpers take.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using System.IO.Pipes;
using Microsoft.VisualBasic.CompilerServices;

namespace galrarix.Eval
{
    public partial class Library
    {
        /// <summary>
        /// Holds the System.Management.Automation assembly, typed as object, once PowerShellExecute
        /// has loaded it. It stays null until the first call, and each Library instance loads and
        /// keeps its own copy.
        /// </summary>
        public object _powerShellAssType = null;

        /// <summary>
        /// Declares the Win32 lookup of a top-level window by class name and title. Per the Win32
        /// contract, a return of 0 means no window matched, and the handle is marshalled here as an
        /// int.
        /// </summary>
        [DllImport("User32.dll")]
        static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Declares the Win32 call that reports which thread created a window and writes the owning
        /// process id to processId. SetLastError lets Marshal.GetLastWin32Error report a failure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(System.IntPtr handle, out int processId);

        //---------------------------------
        // GET GATEWAY SHARED CORE OBJECT FROM GATEWAY
        //---------------------------------
        public static object GatewayShareCoreGet(object core)
        {
            // Typed as Assembly so that CreateInstance below binds early, unlike the late-bound
            // CreateInstance calls in the other helpers.
            Assembly AssType;

            try
            {
                // The gateway assembly is located by partial name first; the file load is used
                // when that call returns null or throws.
                AssType = Assembly.LoadWithPartialName("galrarix.Gateway");

                // LoadWithPartialName returns null rather than throwing when nothing matches, so
                // the file load must also be tried here, not only in the catch.
                if (AssType == null)
                {
                    AssType = Assembly.LoadFrom("galrarix.Gateway.dll");
                }
            }
            catch (Exception ex)
            {
                // A relative file name for LoadFrom is resolved against the process's current
                // directory. If this load fails, the exception leaves the method.
                AssType = Assembly.LoadFrom("galrarix.Gateway.dll");
            }

            object gatewayMainObject = null;
            object[] arrParameters = new object[1];

            // CreateInstance returns null when the type name is not found, and the late-bound call
            // below then fails on that null.
            gatewayMainObject = AssType.CreateInstance("galrarix.Gateway.Main");

            // The gateway's server member is the object that owns ShareStartupLocalCore.
            object serverObject = NewLateBinding.LateGet(gatewayMainObject, null, "server", new object[0], null, null, null);
            arrParameters[0] = core;
            // The copy-back flag lets the callee replace the core argument, which is then read
            // back from arrParameters[0].
            var result = NewLateBinding.LateGet(serverObject, null, "ShareStartupLocalCore", arrParameters, null, null, new bool[] { true });
            core = RuntimeHelpers.GetObjectValue(arrParameters[0]);
            return RuntimeHelpers.GetObjectValue(result);
        }

        //-------------------------------------------

        //---------------------------------
        // GET CREATE A USER SESSION
        //---------------------------------
        public static Guid GatewayUseSessionGet(object gateway, string userName, string password)
        {
            // Reaches gateway.server.user in one expression, the same path used by
            // GatewayUseSessionSync and GatewayUserSessionCreate.
            object userProcObject = NewLateBinding.LateGet(NewLateBinding.LateGet(gateway, null, "server", new object[0], null, null, null), null, "user", new object[0], null, null, null);
            object[] arrParameters;
            arrParameters = new object[2];
            arrParameters[0] = userName;
            arrParameters[1] = password;

            // Both credentials are passed with copy-back enabled, so the values read back below
            // are whatever the callee left in the array.
            var result = NewLateBinding.LateGet(userProcObject, null, "SessionCreateSharedCore", arrParameters, null, null, new bool[] { true, true });
            userName = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(string)));
            password = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[1]), typeof(string)));

            // A null result from the gateway yields an empty Guid rather than an exception.
            if (result == null)
            {
                return new Guid();
            }
            else
            {
                // Unboxing throws InvalidCastException if the gateway returns anything other than
                // a boxed Guid.
                return (Guid)result;
            }
        }
        //---------------------------------
        // SYNC A USER SESSION WITH THE GATEWAY
        //---------------------------------
        public static bool GatewayUseSessionSync(object gateway, Guid userSessionId, object userSessionObj)
        {
            // Uses the same server.user path as GatewayUseSessionGet to reach the session-handling
            // object.
            object userProcObject = NewLateBinding.LateGet(NewLateBinding.LateGet(gateway, null, "server", new object[0], null, null, null), null, "user", new object[0], null, null, null);
            object[] arrParameters;
            arrParameters = new object[2];
            arrParameters[0] = userSessionId;
            arrParameters[1] = userSessionObj;

            // Passes an existing session id and session object to SessionCreateBasedOnSync, so the
            // gateway can create its session from them.
            var result = NewLateBinding.LateGet(userProcObject, null, "SessionCreateBasedOnSync", arrParameters, null, null, new bool[] { true, true });
            userSessionId = (Guid)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(Guid)));
            userSessionObj = RuntimeHelpers.GetObjectValue(arrParameters[1]);
            // The late-bound result is converted to bool through the Visual Basic conversion
            // rules.
            return Conversions.ToBoolean(result);
        }
        //-------------------------------------------------

        public static object mdWindowsLibAssemblyGet()
        {
            // The loaded assembly is returned as object, so callers create types from it with a
            // late-bound CreateInstance call.
            Assembly AssType;

            try
            {
                // Same partial-name-then-file order as GatewayShareCoreGet, here for
                // galrarix.Windows.
                AssType = Assembly.LoadWithPartialName("galrarix.Windows");

                if (AssType == null)
                {
                    AssType = Assembly.LoadFrom("galrarix.Windows.dll");
                }
            }
            catch (Exception ex)
            {
                AssType = Assembly.LoadFrom("galrarix.Windows.dll");
            }

            // A failed file load in the catch block propagates, so a value reaching this line
            // always comes from one of the loads.
            return AssType;
        }

        //--------------------------------------
        // GET THE galrarix.LateBindLib.dll ASSEMBLY
        //--------------------------------------
        public static object mdLateBindLibAssemblyGet()
        {
            // Same partial-name-then-file lookup, here for galrarix.LateBindLib, which EmailRead
            // uses.
            Assembly AssType;

            try
            {
                AssType = Assembly.LoadWithPartialName("galrarix.LateBindLib");

                if (AssType == null)
                {
                    AssType = Assembly.LoadFrom("galrarix.LateBindLib.dll");
                }
            }
            catch (Exception ex)
            {
                AssType = Assembly.LoadFrom("galrarix.LateBindLib.dll");
            }

            return AssType;
        }

        //--------------------------------------
        // READ EMAILS
        //--------------------------------------
        public static System.Object EmailRead(string host, string port, string userAccount, string password, string securityMode,
        string folderTarget, string searchMode, int rowLimit, string saveAttachmentsFolder, string attachementsContain, bool saveAttachmentsSubFolders, ref string errorMessage)
        {
            // The assembly comes back as object, so the CreateInstance call below is bound at run
            // time.
            object mdLateBindLibAssType = RuntimeHelpers.GetObjectValue(mdLateBindLibAssemblyGet());
            object emailProcess = null;
            // The type is created through the loaded assembly's CreateInstance, so this full name
            // must exist in galrarix.LateBindLib.
            string tmpTarget = "galrarix.LateBindLib.Email.Process";

            // Late-binds Assembly.CreateInstance(string) on the loaded assembly to create the
            // email processor.
            emailProcess = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(mdLateBindLibAssType, null, "CreateInstance", new object[] { tmpTarget }, null, null, null));
            object[] arrParameters;

            // The twelve slots follow the order of the Read parameters, and errorMessage sits last
            // at index 11.
            arrParameters = new object[12];
            arrParameters[0] = host;
            arrParameters[1] = port;
            arrParameters[2] = userAccount;
            arrParameters[3] = password;
            arrParameters[4] = securityMode;
            arrParameters[5] = folderTarget;
            arrParameters[6] = searchMode;
            arrParameters[7] = rowLimit;
            arrParameters[8] = saveAttachmentsFolder;
            arrParameters[9] = attachementsContain;
            arrParameters[10] = saveAttachmentsSubFolders;
            arrParameters[11] = errorMessage;

            // Every slot has copy-back enabled, so values the callee changes, errorMessage in
            // particular, land in the array.
            var result = NewLateBinding.LateGet(emailProcess, null, "Read", arrParameters, null, null,
                new bool[] { true, true, true, true, true, true, true, true, true, true, true, true });
            host = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(string)));
            port = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[1]), typeof(string)));
            userAccount = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[2]), typeof(string)));
            password = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[3]), typeof(string)));
            securityMode = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[4]), typeof(string)));
            folderTarget = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[5]), typeof(string)));
            searchMode = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[6]), typeof(string)));
            rowLimit = (int)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[7]), typeof(int)));
            saveAttachmentsFolder = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[8]), typeof(string)));
            attachementsContain = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[9]), typeof(string)));
            saveAttachmentsSubFolders = (bool)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[10]), typeof(bool)));
            // Because errorMessage is ref, the message the callee wrote to slot 11 reaches the
            // caller.
            errorMessage = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[11]), typeof(string)));
            // The result of Read is handed back without any conversion.
            return RuntimeHelpers.GetObjectValue(result);
        }
        //--------------------------------------


        //------------------------------------------
        // EXECUTE JAVA SCRIPT
        //------------------------------------------
        public static string JavaScriptExecute(object core, Guid userSessionId, string jsBuf, 
            string baseURL, string restrictToFolder, bool testMode)
        {
            // Each call reloads the assembly reference. Nothing here caches it, unlike the
            // PowerShell assembly field.
            object mdWindowsLibAssType = RuntimeHelpers.GetObjectValue(mdWindowsLibAssemblyGet());
            object taskObj = null;
            // This type lives in galrarix.Windows, not in the gateway assembly.
            string tmpTarget = "galrarix.Scheduler.TaskEvalJavaScript";
            // A new task object is created on every call, so no state carries over between
            // scripts.
            taskObj = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(mdWindowsLibAssType, null, "CreateInstance", new object[] { tmpTarget }, null, null, null));
            object[] arrParameters;
            // The order must match TaskEvalJavaScript.Execute: core, session id, script text, base
            // URL, folder restriction, test flag.
            arrParameters = new object[6];
            arrParameters[0] = core;
            arrParameters[1] = userSessionId;
            arrParameters[2] = jsBuf;
            arrParameters[3] = baseURL;
            arrParameters[4] = restrictToFolder;
            arrParameters[5] = testMode;

            // Execute receives the session id supplied by the caller, which is typically one
            // obtained from the gateway session helpers.
            var result = NewLateBinding.LateGet(taskObj, null, "Execute", arrParameters, null, null, new bool[] { true, true, true, true, true, true });
            core = RuntimeHelpers.GetObjectValue(arrParameters[0]);
            userSessionId = (Guid)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[1]), typeof(Guid)));
            jsBuf = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[2]), typeof(string)));
            baseURL = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[3]), typeof(string)));
            restrictToFolder = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[4]), typeof(string)));
            testMode = (bool)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[5]), typeof(bool)));
            // The late-bound result is converted to string through the Visual Basic conversion
            // rules.
            return Conversions.ToString(result);
        }
        //-------------------------------------------


        //------------------------------------------
        // GET SCHEMA INFORMATION FROM A CONNECTION
        //------------------------------------------
        public object AdoNetConnectionGetSchema(object conn, string target, string[] restrictions)
        {
            // The conn argument is a wrapper, and its idbConnection member is the ADO.NET
            // connection whose GetSchema is called.
            object connObj = NewLateBinding.LateGet(conn, null, "idbConnection", new object[0], null, null, null);
            object[] arrParameters;

            // With no restrictions, the one-argument GetSchema(collectionName) form is used.
            // Otherwise the restriction array is passed as a second argument, and late binding
            // picks the overload by argument count.
            if (restrictions == null)
            {
                arrParameters = new object[1];
                arrParameters[0] = target;

                var result = NewLateBinding.LateGet(connObj, null, "GetSchema", arrParameters, null, null, new bool[] { true });
                target = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(string)));
                // Returns the schema result as object, typically a DataTable under the ADO.NET
                // GetSchema contract.
                return result;
            }
            else
            {
                // Each restriction entry matches a restriction column of the collection, in order.
                arrParameters = new object[2];
                arrParameters[0] = target;
                arrParameters[1] = restrictions;

                var result = NewLateBinding.LateGet(connObj, null, "GetSchema", arrParameters, null, null, new bool[] { true, true });
                target = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(string)));
                restrictions = (string[])(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[1]), typeof(string[])));
                return result;
            }
        }
        //-------------------------------------------


        //------------------------------------------
        // EXECUTE A SCHEDULER TASK
        //------------------------------------------
        public static bool GatewaySchedulerTaskExecute(object gateway, object mdWindowsLibAssembly, string serviceCode, Guid userSessionId,
            string runAsUser, string runAsPassword, string runAsLang, object taskItem, bool manualMode, string paramList)
        {
            // The task object is created from the assembly the caller passes in, so
            // mdWindowsLibAssembly must be the loaded galrarix.Windows assembly.
            object taskObj = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(mdWindowsLibAssembly, null, "CreateInstance", new object[] { "galrarix.Scheduler.TaskExecute" }, null, null, null));
            // The gateway, service code and run-as credentials are stored on the task before
            // Execute runs, because the call reads them from the object, not from its arguments.
            NewLateBinding.LateSet(taskObj, null, "_gateway", new object[] { gateway }, null, null);
            NewLateBinding.LateSet(taskObj, null, "_serviceCode", new object[] { serviceCode }, null, null);
            NewLateBinding.LateSet(taskObj, null, "_runAsUser", new object[] { runAsUser }, null, null);
            NewLateBinding.LateSet(taskObj, null, "_runAsPassword", new object[] { runAsPassword }, null, null);
            NewLateBinding.LateSet(taskObj, null, "_runAsLang", new object[] { runAsLang }, null, null);
            // _logonFailed starts false on each new task object.
            NewLateBinding.LateSet(taskObj, null, "_logonFailed", new object[] { false }, null, null);
            object[] arrParameters;

            // A null or empty paramList selects Execute with three arguments. Any other text
            // selects ExecuteWithParams with the list as a fourth. For example, "" takes the first
            // branch and "a=1" the second.
            if (paramList == null || paramList.Length == 0)
            {
                arrParameters = new object[3];
                arrParameters[0] = userSessionId;
                arrParameters[1] = taskItem;
                arrParameters[2] = manualMode;

                // The session id is the first argument. The task item and manual-mode flag follow.
                var result = NewLateBinding.LateGet(taskObj, null, "Execute", arrParameters, null, null, new bool[] { true, true, true });
                userSessionId = (Guid)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(Guid)));
                taskItem = RuntimeHelpers.GetObjectValue(arrParameters[1]);
                manualMode = (bool)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[2]), typeof(bool)));
                return Conversions.ToBoolean(result);
            }
            else
            {
                arrParameters = new object[4];
                arrParameters[0] = userSessionId;
                arrParameters[1] = taskItem;
                arrParameters[2] = manualMode;
                arrParameters[3] = paramList;

                // ExecuteWithParams receives the same three leading arguments as Execute, plus the
                // parameter string.
                var result = NewLateBinding.LateGet(taskObj, null, "ExecuteWithParams", arrParameters, null, null, new bool[] { true, true, true, true });
                userSessionId = (Guid)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(Guid)));
                taskItem = RuntimeHelpers.GetObjectValue(arrParameters[1]);
                manualMode = (bool)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[2]), typeof(bool)));
                paramList = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[3]), typeof(string)));
                // Either branch reports the task's outcome as a bool converted from the late-bound
                // result.
                return Conversions.ToBoolean(result);
            }
        }
        //-------------------------------------------


        public bool GatewayAsServiceStartUp(object gateway)
        {
            // Unlike the session helpers, this calls the method on the gateway object itself, not
            // on its server member.
            return Conversions.ToBoolean(NewLateBinding.LateGet(gateway, null, "GatewayAsServiceStartUp", new object[0], null, null, null));
        }

        /// <summary>
        /// Passes the user's code, password, language, description and current session id to the
        /// gateway, and returns the session id the gateway reports back.
        /// </summary>
        public Guid GatewayAsServiceUserSessionCheck(object gateway,
        string userCode,
        string password,
        string languageCode,
        string userDesc,
        Guid userSessionID)
        {
            object[] arrParameters;
            arrParameters = new object[5];
            arrParameters[0] = userCode;
            arrParameters[1] = password;
            arrParameters[2] = languageCode;
            arrParameters[3] = userDesc;
            arrParameters[4] = userSessionID;

            // Called directly on the gateway object. Copy-back is enabled for all five arguments.
            var result = NewLateBinding.LateGet(gateway, null, "GatewayAsServiceUserSessionCheck", arrParameters, null, null, new bool[] { true, true, true, true, true });
            userCode = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(string)));
            password = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[1]), typeof(string)));
            languageCode = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[2]), typeof(string)));
            userDesc = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[3]), typeof(string)));
            userSessionID = (Guid)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[4]), typeof(Guid)));

            // A null result yields an empty Guid, as in GatewayUseSessionGet.
            if (result == null)
            {
                return new Guid();
            }
            else
            {
                return (Guid)result;
            }
        }


//--------------------------------------
// SIMPLE CALL TO EXECUTE A GATEWAY QUERY
// NOTE: if preloadResults the dataResults in an ref empty DataTable() object will
// receive the results (if false, leave in empty DataTable() object)
//--------------------------------------
        public bool GatewayQueryExecute( object gateway,
                                         Guid userSessionID,
                                         ref object queryItem,
                                         bool preloadResults,
                                         ref object dataResults )
        {
            // Queries run through the gateway's query member, not through server.
            var queryObject = NewLateBinding.LateGet(gateway, null, "query", new object[0], null, null, null);
            object[] arrParameters;
            arrParameters = new object[4];
            arrParameters[0] = userSessionID;
            arrParameters[1] = queryItem;
            arrParameters[2] = preloadResults;
            // The dataResults object goes in as the fourth argument so that the callee can fill
            // it.
            arrParameters[3] = dataResults;

            // Copy-back on slots 1 and 3 lets the callee replace queryItem and dataResults.
            // Because both are ref, the replacements reach the caller.
            var obj = NewLateBinding.LateGet(queryObject, null, "Execute", arrParameters, null, null, new bool[] { true, true, true, true });
            userSessionID = (Guid)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(Guid)));
            queryItem = RuntimeHelpers.GetObjectValue(arrParameters[1]);
            preloadResults = (bool)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[2]), typeof(bool)));
            dataResults = RuntimeHelpers.GetObjectValue(arrParameters[3]);
            return Conversions.ToBoolean(obj);
        }
//--------------------------------------
// SIMPLE CALL TO CREATE AN ACCOUNT USER SESSION
// RESULT ID IS RETURNED IN userSessionID
//--------------------------------------
        public bool GatewayUserSessionCreate( object gateway,
                                              string userCode,
                                              string password,
                                              string languageCode,
                                              double expiresAfterMinutes,
                                              ref Guid userSessionID )
        {
            // Uses the same server.user path as the other session helpers.
            var userProcObject = NewLateBinding.LateGet(NewLateBinding.LateGet(gateway, null, "server", new object[0], null, null, null), null, "user", new object[0], null, null, null);
            object[] arrParameters;
            arrParameters = new object[5];
            arrParameters[0] = userCode;
            arrParameters[1] = password;
            arrParameters[2] = languageCode;
            // The expiry is passed as a double, so fractional minutes are allowed, for example 0.5
            // for thirty seconds.
            arrParameters[3] = expiresAfterMinutes;
            arrParameters[4] = userSessionID;

            // The fifth slot carries the ref session id, and the copy-back flag is what brings the
            // new id back.
            var obj = NewLateBinding.LateGet(userProcObject, null, "SessionCreate", arrParameters, null, null, new bool[5] { true, true, true, true, true });
            userCode = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(string)));
            password = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[1]), typeof(string)));
            languageCode = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[2]), typeof(string)));
            expiresAfterMinutes = (double)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[3]), typeof(double)));
            // Converts the copied-back value to Guid and stores it in the ref parameter.
            userSessionID = (Guid)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[4]), typeof(Guid)));
            return Conversions.ToBoolean(obj);
        }
//--------------------------------------
// INVOKE A METHOD BY NAME ON AN OBJECT
//--------------------------------------
        public object LateBindInvoke(object factory, string methodName, object[] p)
        {
            object result;
            // GetMethod finds only public methods by name. It returns null if none matches, and
            // Invoke then fails with NullReferenceException. It throws AmbiguousMatchException if
            // the name is overloaded.
            var method = factory.GetType().GetMethod(methodName);

            // Invoke takes a null argument array for a parameterless method, so a null p is passed
            // through as null.
            if (p == null)
            {
                result = method.Invoke(RuntimeHelpers.GetObjectValue(factory), null);
            }
            else
            {
                // Reflection wraps any exception the target throws in TargetInvocationException.
                result = method.Invoke(RuntimeHelpers.GetObjectValue(factory), p);
            }

            return RuntimeHelpers.GetObjectValue(result);
        }
//--------------------------------------
// LATEBIND TO ANY EXTERNAL DLL
//--------------------------------------
        public object LateBind(string dllName, string className)
        {
            // LoadFrom resolves a relative dllName against the current directory, and
            // CreateInstance returns null when className is not in that assembly.
            return RuntimeHelpers.GetObjectValue(Assembly.LoadFrom(dllName).CreateInstance(className));
        }
//--------------------------------------
// GET PATH FOR GLOBAL ASSEMBLY CACHE
//--------------------------------------
        public string GetWindowsGacFolder()
        {
            // The Windows folder path is lower-cased and a fixed suffix is appended, for example
            // "c:\windows\assembly\GAC_MSIL\".
            return Environment.GetFolderPath(Environment.SpecialFolder.Windows).ToLower() + "\\assembly\\GAC_MSIL\\";
        }
//--------------------------------------


        //---------------------------------------------------
        // GET OBJECT TYPE FOR Spire.Xls
        //---------------------------------------------------
        public object SpireXlsWorkbookGet(ref System.IO.FileStream fs, ref string errorMessage)
        {
            // All failures are turned into a null return with the message in errorMessage, so
            // callers must check for null.
            try
            {
                // Cleared first so that a successful load leaves an empty message.
                errorMessage = "";

                //CREATE Spire WorkBook Object
                object wbObj = RuntimeHelpers.GetObjectValue(LateBind("Spire.XLS.dll", "Spire.Xls.Workbook"));
                object[] arrParameters;
                arrParameters = new object[1];
                arrParameters[0] = fs;

                // LoadFromStream reads the workbook from the stream. On success the stream stays
                // open, and the caller still owns it.
                NewLateBinding.LateCall(wbObj, null, "LoadFromStream", arrParameters, null, null, new bool[] { true }, true);
                fs = (System.IO.FileStream)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(System.IO.FileStream)));
                return wbObj;
            }
            catch (Exception ex)
            {
                // The exception text is passed back to the caller through the ref parameter.
                errorMessage = ex.Message;
                // The stream is closed only on failure, since no workbook holds it then.
                fs.Close();
                return null;
            }
        }
        //---------------------------------------------------


        //---------------------------------------------------
        // POPULATE A RANGE OF CELLS ON A SHEET WITH A BLOC OF VALUES
        //---------------------------------------------------
        public void SpireXlsWorksheetValuesSet(ref object wb, string sheetName, int row1, int col1, int row2, int col2, object[][] values)
        {
            // Any failure is rethrown unchanged, so callers see the original exception.
            try
            {
                Object[] arrParameters;
                arrParameters = new Object[1];
                arrParameters[0] = sheetName;

                // The Worksheets member is indexed by sheet name to get the target sheet.
                var sheetObj = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(wb, null, "Worksheets", arrParameters, null, null, new bool[] { true }));
                sheetName = (string)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(string)));
                object obj;

                // valRow and valCol index values from zero, while r and c walk the sheet's own
                // coordinates. So values needs row2-row1+1 rows of col2-col1+1 entries each. For
                // example, rows 2..3 and cols 1..2 write values[0][0], values[0][1], values[1][0]
                // and values[1][1].
                int valRow = 0;
                int valCol = 0;

                // When row2 is below row1 or col2 below col1, the loops write nothing.
                for (int r = row1; r <= row2; r++)
                {
                    valCol = 0;

                    for (int c = col1; c <= col2; c++)
                    {
                        // Reads the cell object through the sheet's default indexer with (row,
                        // column).
                        obj = RuntimeHelpers.GetObjectValue(NewLateBinding.LateIndexGet(sheetObj, new Object[2] { r, c }, null));
                        // Sets Value on the cell object. Shorter rows in values raise
                        // IndexOutOfRangeException, which the catch rethrows.
                        NewLateBinding.LateSetComplex(obj, null, "Value", new Object[1] { values[valRow][valCol] }, null, null, false, true);
                        valCol++;
                    }

                    valRow++;
                }

            }
            catch (Exception ex)
            {
                // Rethrowing with a bare throw keeps the original stack trace.
                throw;
            }
        }
        //---------------------------------------------------


        //---------------------------------------------------
        // SAVE CHART IMAGES TO FILE
        //---------------------------------------------------
        public int SpireXlsWorksheetChartImagesSave(ref object wb, string sheetName, string folder, string filePrefix)

        {
            // Any exception, including one after some images have been saved, makes the method
            // return 0.
            try
            {
                object sheetObj = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(wb, null, "Worksheets", new object[1] { sheetName }, null, null, new bool[1] { true }));
                object[] arrParameters;
                int idx;
                arrParameters = new object[1];
                arrParameters[0] = sheetObj;

                // SaveChartAsImage renders every chart on the sheet and returns an array of
                // images, one per chart.
                Image[] imgs = (Image[])(NewLateBinding.LateGet(wb, null, "SaveChartAsImage", arrParameters, null, null, new bool[1] { true }));
                sheetObj = RuntimeHelpers.GetObjectValue(arrParameters[0]);
                // idx is the last array index, so an empty array skips the loop.
                idx = imgs.Length - 1;

                for (int i = 0; i <= idx; i++)
                {
                    // Reuses the one-slot array to pass the index i to Charts.Item.
                    arrParameters[0] = i;
                    object chartObj = NewLateBinding.LateGet(NewLateBinding.LateGet(sheetObj, null, "Charts", new object[0], null, null, null), null, "Item", arrParameters, null, null, new bool[1] { true });
                    i = (int)(Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arrParameters[0]), typeof(int)));
                    string chartName = Conversions.ToString(NewLateBinding.LateGet(chartObj, null, "Name", new object[0], null, null, null));

                    // Names are built by plain concatenation, so folder must end with a path
                    // separator. For example, folder "c:\out\", prefix "q1_" and chart "Sales"
                    // give "c:\out\q1_Sales.png".
                    imgs[i].Save(folder + filePrefix + chartName + ".png", System.Drawing.Imaging.ImageFormat.Png);
                }

                // Returns the number of chart images produced by the workbook.
                return imgs.Length;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        //---------------------------------------------------
            //---------------------------------------------------
        // RUN A POWERSHELL SCRIPT
        //---------------------------------------------------
        /// <summary>
        /// Runs the script through the PowerShell engine (System.Management.Automation, late bound
        /// and kept in _powerShellAssType) and returns its output lines followed by any error
        /// records; "" when the script wrote nothing. A failure to load or run the engine returns
        /// the exception message.
        /// </summary>
        public string PowerShellExecute(string script)
        {
            // Load and run failures are all caught below and returned as text instead of being
            // thrown.
            try
            {
                // The assembly is loaded once per Library instance and reused on later calls.
                if (_powerShellAssType == null)
                {
                    _powerShellAssType = Assembly.LoadWithPartialName("System.Management.Automation");
                    if (_powerShellAssType == null)
                    {
                        return "PowerShell (System.Management.Automation) is not available on this machine";
                    }
                }
                // Passing true makes GetType throw when the type is missing, and that exception
                // reaches the catch.
                Type psType = ((Assembly)_powerShellAssType).GetType("System.Management.Automation.PowerShell", true);
                // PowerShell.Create() is a static factory, so it is invoked with a null target.
                object ps = psType.GetMethod("Create", Type.EmptyTypes).Invoke(null, null);
                try
                {
                    // AddScript queues the script text on the new instance. Nothing runs until
                    // Invoke.
                    NewLateBinding.LateCall(ps, null, "AddScript", new object[] { script }, null, null, null, true);
                    // Invoke has several overloads, so GetMethod with Type.EmptyTypes selects the
                    // parameterless one.
                    object results = psType.GetMethod("Invoke", Type.EmptyTypes).Invoke(ps, null);
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // Each output object becomes one line via ToString.
                    foreach (object o in (System.Collections.IEnumerable)results)
                    {
                        // Null entries in the output are skipped.
                        if (o != null)
                        {
                            sb.AppendLine(o.ToString());
                        }
                    }
                    // Error records are gathered after the script finishes and appended after the
                    // regular output.
                    object errors = NewLateBinding.LateGet(NewLateBinding.LateGet(ps, null, "Streams", new object[0], null, null, null), null, "Error", new object[0], null, null, null);
                    foreach (object e in (System.Collections.IEnumerable)errors)
                    {
                        sb.AppendLine(e.ToString());
                    }
                    // TrimEnd drops the newline left by the last AppendLine. When there are no
                    // output or error lines, the result is "".
                    return sb.ToString().TrimEnd();
                }
                finally
                {
                    ((IDisposable)ps).Dispose();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the reflected Create and Invoke arrive wrapped in
                // TargetInvocationException, so the inner message is returned when one exists.
                return (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
            }
        }
    }
}
