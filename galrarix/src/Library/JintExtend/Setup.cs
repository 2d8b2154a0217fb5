/*
 * Exposes host functions to Jint JavaScript engines: one-shot and repeating timers, sleep, alert,
 * console and a require that loads script text and runs it in a fresh engine. Setup builds a
 * Sys_Context, wraps it in Basics and registers Basics' members as globals on the caller's engine.
 * Each require call registers the same members on the child engine and copies the lib_* and
 * context globals over from the parent engine. All of this shares one context, which holds the
 * timer list and the engine object used as a lock. Timer callbacks lock that engine before calling
 * into script, and sleep releases the lock while it waits.
 */
using System;
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Runtime.Interop;
using galrarix.Library;
using galrarix.Types.Scheduler;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Holds the host-side state behind the script globals, so every engine created through require
    /// shares one timer list, one timer limit and one recursion marker list.
    /// </summary>
    public class Basics
    {
        /// <summary>
        /// Shared with Console and Sys_Lib; its jsEngine is both the parent engine and the monitor
        /// that serializes script calls made from timer threads.
        /// </summary>
        private Sys_Context context;
        public Console console;
        public Sys_Lib lib_sys;
        /// <summary>
        /// Compared with the timer count using '&gt;', so with 300 a list of 300 still accepts one
        /// more and holds 301 before the next call is refused.
        /// </summary>
        public int _timeoutMaxLimit = 300;

        public Basics(Sys_Context context)
        {
            this.context = context;
            this.console = new Console(context);
            this.lib_sys = new Sys_Lib(context);
        }

        /// <summary>
        /// A null argument changes nothing, and values that convert below 1 (0 or negative) are
        /// ignored, so the limit never drops under 1.
        /// </summary>
        public void setTimeoutMax(JsValue timeoutMaxLimit)
        {
            if (timeoutMaxLimit == null)
            {
                return;
            }
            int max = Data.ValInt(timeoutMaxLimit.AsNumber());
            if (max >= 1)
            {
                _timeoutMaxLimit = max;
            }
        }
        /// <summary>
        /// Returns null without creating a timer once the context is aborted; otherwise the
        /// returned item is the handle scripts later pass to clearTimeout.
        /// </summary>
        public TimerInstanceItem setTimeout(JsValue fn, JsValue interval)
        {
            if (context.Aborted())
            {
                return null;
            }
            TimerInstanceItem rc = new TimerInstanceItem(interval.AsNumber());
            // The timer list is created lazily on first use, so it is null until a script starts
            // its first timer.
            if (context.instances.timer == null)
            {
                context.instances.timer = new TimerInstanceList();
            }
            // When over the limit, CleanUp gets one chance to shrink the list before the call
            // fails with an exception that reaches the script.
            if (context.instances.timer.items.Count > _timeoutMaxLimit)
            {
                context.instances.timer.CleanUp();
                if (context.instances.timer.items.Count > _timeoutMaxLimit)
                {
                    throw new Exception("Too many setTimeout timers > " + _timeoutMaxLimit);
                }
            }
            context.instances.timer.Add(rc);
            // AutoReset false makes the timer raise Elapsed once; the item stays in the list until
            // it is marked deadWood and cleaned up.
            rc.timer.AutoReset = false;
            rc.timer.Elapsed += (_, args) =>
            {
                // Elapsed runs on a timer thread, so the lock on the engine keeps this callback
                // from running script at the same time as other code that locks the engine.
                lock (context.jsEngine)
                {
                    // The function argument is called with undefined as 'this' and no arguments,
                    // so any values it needs must come from its closure.
                    fn.As<ScriptFunctionInstance>().Call(JsValue.Undefined, new JsValue[] { });
                }
            };
            // Enabled is set only after the handler is attached, so the first tick cannot fire
            // before there is a handler to run.
            rc.timer.Enabled = true;
            return rc;
        }
        /// <summary>
        /// Same flow as setTimeout, but the timer repeats until clearInterval (mapped to
        /// clearTimeout) stops it.
        /// </summary>
        public TimerInstanceItem setInterval(JsValue fn, JsValue interval)
        {
            if (context.Aborted())
            {
                return null;
            }
            TimerInstanceItem rc = new TimerInstanceItem(interval.AsNumber());
            if (context.instances.timer == null)
            {
                context.instances.timer = new TimerInstanceList();
            }
            /// check timeoutMaxLimit for setInterval;
            if (context.instances.timer.items.Count > _timeoutMaxLimit)
            {
                throw new Exception("Too many setInterval timers > " + _timeoutMaxLimit);
            }
            context.instances.timer.Add(rc);
            // AutoReset true keeps the timer firing every interval until it is stopped.
            rc.timer.AutoReset = true;
            try
            {
                rc.timer.Elapsed += (_, args) =>
                {
                    lock (context.jsEngine)
                    {
                        fn.As<ScriptFunctionInstance>().Call(JsValue.Undefined, new JsValue[] { });
                    }
                };
                rc.timer.Enabled = true;
            }
            catch { }
            return rc;
        }
        /// <summary>
        /// Serves both clearTimeout and clearInterval; a null handle is ignored so scripts may
        /// clear a timer they never got.
        /// </summary>
        public void clearTimeout(TimerInstanceItem instanceTimer)
        {
            if (instanceTimer == null)
            {
                return;
            }
            try
            {
                // Stopping, disabling and marking deadWood are done together, so CleanUp can drop
                // the item and the timer fires no more.
                instanceTimer.timer.Stop();
                instanceTimer.timer.Enabled = false;
                instanceTimer.deadWood = true;
            }
            catch { }
            // The list is pruned right away, which frees a slot below the timer limit.
            context.instances.timer.CleanUp();
        }
        /// <summary>
        /// Does nothing once aborted. If the calling thread holds the engine monitor, as inside a
        /// timer callback, one level of it is released during the wait so other timer callbacks can
        /// run, then taken back.
        /// </summary>
        public void sleep(int timeout)
        {
            if (context.Aborted())
            {
                return;
            }
            bool entered = System.Threading.Monitor.IsEntered(context.jsEngine);
            if (entered) System.Threading.Monitor.Exit(context.jsEngine);
            System.Threading.Thread.Sleep(timeout);
            // Re-entering only when the lock was released keeps the caller's lock state the same
            // as before the call.
            if (entered) System.Threading.Monitor.Enter(context.jsEngine);
        }

        #region ConvertToString

        /// <summary>
        /// Null becomes "&lt;null&gt;". ExpandoObject values are serialized to JSON through the
        /// custom converter, and everything else uses ToString.
        /// </summary>
        public string ConvertToString(object obj)
        {
            if (obj == null) return "<null>";
            if (obj is System.Dynamic.ExpandoObject)
            {
                var jsonSerialiser = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Raising MaxJsonLength to int.MaxValue stops the serializer from throwing on
                // large objects.
                jsonSerialiser.MaxJsonLength = int.MaxValue;
                jsonSerialiser.RegisterConverters(new[] { new ExpandoJSONConverter() });
                return jsonSerialiser.Serialize(obj);
            }
            return obj.ToString();
        }
        /// <summary>
        /// Shows a modal box only in test mode when not running silently; in all other cases the
        /// call is a no-op, so production scripts may call it freely.
        /// </summary>
        public void alert(object message)
        {
            if (context.Aborted())
            {
                return;
            }
            if (!context.testMode || context.silentRunning) return;
            if (message == null) message = "<null>";
            System.Windows.Forms.MessageBox.Show(ConvertToString(message), "JavaScript Alert", System.Windows.Forms.MessageBoxButtons.OK);
        }

        #endregion

        #region Require

        /// <summary>
        /// Newline-separated "[marker]" entries, one for each require still running; a marker found
        /// here again means a script is requiring itself directly or indirectly.
        /// </summary>
        private string _requireStackCheck = "";

        /// <summary>
        /// Loads script text from one of four sources, runs it in a new engine that has the same
        /// host globals, and returns that engine's global object as the module value. Empty or null
        /// paths return null.
        /// </summary>
        public JsValue require(string path)
        {
            if (path == null || path.Length == 0) return null;

            /// check for no extensions;
            bool extensions = true;
            string requireStackCheck = "";
            // The "NoExtLibs:" prefix is stripped, and the console and copied lib_* globals are
            // removed from the child global after it runs.
            if (path.StartsWith("NoExtLibs:"))
            {
                extensions = false;
                path = Strings.ReplaceFirst(path, "NoExtLibs:", "");
            }

            /// check for recursion;
            if (path.StartsWith("_eval:"))
            {
                // Eval text only gets a marker when it calls require itself; the marker is the
                // first 30 characters of the space-stripped, lower-cased text plus its SHA1 hash.
                if (path.Contains("require("))
                {
                    requireStackCheck = "[" + Strings.MidZ(path.Replace(" ", "").Trim().ToLower(), 0, 30) + " / " + Data.HashSHA1(path.Replace(" ", "").Trim().ToLower()) + "]" + "\n";
                }
            }
            else
            {
                // Example: "Lib/My Util.js" gives the marker "[lib/myutil.js]" plus a newline, so
                // differences of case or spaces still count as the same module.
                requireStackCheck = "[" + path.Replace(" ", "").Trim().ToLower() + "]" + "\n";
            }
            if (requireStackCheck.Length > 0 && _requireStackCheck.Contains(requireStackCheck))
            {
                throw new Exception("JavaScript require has a recursive call: '" + path + "'\r\n" + _requireStackCheck);
            }

            /// start parsing a new engine;
            Jint.Engine jsEngine = new Jint.Engine();
            string fullContent = "";
            if (path.StartsWith("_eval:"))
            {
                // Everything after "_eval:" is taken as the script body, with a CRLF appended.
                fullContent = Strings.MidZ(path, "_eval:".Length, path.Length) + "\r\n";
            }
            else if (path.StartsWith("http:") || path.StartsWith("https:"))
            {
                fullContent = Misc.WebPageGet(path, "Windows");
            }
            else if (path.StartsWith("ResourceImport:"))
            {
                if (context.taskResourceList == null || context.taskResourceList.items.Count == 0)
                {
                    throw new Exception("JavaScript require error as there are no task resources: '" + path + "'\r\n" + _requireStackCheck);
                }
                string resourceName = Strings.ReplaceFirst(path, "ResourceImport:", "").Trim();

                string error = "";
                // The resource name is first resolved to a code; any error text from that is kept
                // and later passed to ResolveResourceContent.
                resourceName = context.taskResourceList.ResolveResourceCode(resourceName, out error);

                bool found = false;
                foreach (TaskResourceItem item in context.taskResourceList.items)
                {
                    // Codes match case-insensitively and the first match wins.
                    if (item.code.Equals(resourceName, StringComparison.OrdinalIgnoreCase))
                    {
                        fullContent = item.GetStringContent();

                        /// update content for resolve messages occurring at the top of a script file;
                        fullContent = context.taskResourceList.ResolveResourceContent(resourceName, error, fullContent);

                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    throw new Exception("JavaScript require task resource code not found: '" + path + "'\r\n" + _requireStackCheck);
                }
            }
            else
            {
                string fileName = path.Trim();
                bool foundFile = false;

                // For a default folder under \Metadata\Temp\ and a relative name, each subfolder
                // is searched in turn and the first hit ends the search.
                if (context.defaultFolder.Contains("\\Metadata\\Temp\\") && !fileName.Contains(":"))
                {
                    string[] tempFolders = System.IO.Directory.GetDirectories(context.defaultFolder);
                    foreach (string _tempFolder in tempFolders)
                    {
                        string tempFolder = _tempFolder + "\\";
                        try
                        {
                            if (tempFolder.Length > 0 && !fileName.Contains(":"))
                            {
                                // The candidates are tried in order: the name as given, name.js
                                // (only when the name lacks .js), name\index.js, then name\app.js.
                                if (System.IO.File.Exists(tempFolder + fileName))
                                {
                                    fileName = tempFolder + fileName;
                                    foundFile = true;
                                    break;
                                }
                                else if (!fileName.EndsWith(".js") && System.IO.File.Exists(tempFolder + fileName + ".js"))
                                {
                                    fileName = tempFolder + fileName + ".js";
                                    foundFile = true;
                                    break;
                                }
                                else if (!foundFile && System.IO.File.Exists(tempFolder + fileName + "\\index.js"))
                                {
                                    fileName = tempFolder + fileName + "\\index.js";
                                    foundFile = true;
                                    break;
                                }
                                else if (!foundFile && System.IO.File.Exists(tempFolder + fileName + "\\app.js"))
                                {
                                    fileName = tempFolder + fileName + "\\app.js";
                                    foundFile = true;
                                    break;
                                }
                            }
                        }
                        catch { }
                        // If nothing matched in this subfolder, a name with a backslash is tried
                        // as a path on its own before the next subfolder.
                        if (!foundFile)
                        {
                            /// try file path;
                            try
                            {
                                if (fileName.Contains("\\"))
                                {
                                    if (System.IO.File.Exists(fileName))
                                    {
                                        foundFile = true;
                                    }
                                    else if (System.IO.File.Exists(fileName + ".js"))
                                    {
                                        fileName += ".js";
                                        foundFile = true;
                                    }
                                    if (!foundFile && System.IO.File.Exists(fileName + "\\index.js"))
                                    {
                                        fileName += "\\index.js";
                                        foundFile = true;
                                    }
                                    if (!foundFile && System.IO.File.Exists(fileName + "\\app.js"))
                                    {
                                        fileName += "\\app.js";
                                        foundFile = true;
                                    }
                                }
                            }
                            catch { }
                        }
                        if (foundFile) break;
                    }
                }
                else
                {
                    try
                    {
                        string folder = context.defaultFolder;
                        if (folder.Length > 0 && !fileName.Contains(":"))
                        {
                            if (System.IO.File.Exists(folder + fileName))
                            {
                                fileName = folder + fileName;
                                foundFile = true;
                            }
                            else if (!fileName.EndsWith(".js") && System.IO.File.Exists(folder + fileName + ".js"))
                            {
                                fileName = folder + fileName + ".js";
                                foundFile = true;
                            }
                            if (!foundFile && System.IO.File.Exists(folder + fileName + "\\index.js"))
                            {
                                fileName = folder + fileName + "\\index.js";
                                foundFile = true;
                            }
                            if (!foundFile && System.IO.File.Exists(folder + fileName + "\\app.js"))
                            {
                                fileName = folder + fileName + "\\app.js";
                                foundFile = true;
                            }
                        }
                    }
                    catch { }
                    // Fallback for names that contain a backslash: the same four candidates are
                    // tried without the default folder.
                    if (!foundFile)
                    {
                        /// try file path;
                        try
                        {
                            if (fileName.Contains("\\"))
                            {
                                if (System.IO.File.Exists(fileName))
                                {
                                    foundFile = true;
                                }
                                else if (System.IO.File.Exists(fileName + ".js"))
                                {
                                    fileName += ".js";
                                    foundFile = true;
                                }
                                if (!foundFile && System.IO.File.Exists(fileName + "\\index.js"))
                                {
                                    fileName += "\\index.js";
                                    foundFile = true;
                                }
                                if (!foundFile && System.IO.File.Exists(fileName + "\\app.js"))
                                {
                                    fileName += "\\app.js";
                                    foundFile = true;
                                }
                            }
                        }
                        catch { }
                    }
                }

                if (!foundFile)
                {
                    // The message differs for a bare name and a path, and both append the default
                    // folder to help find the cause.
                    if (!fileName.Contains("\\"))
                    {
                        throw new Exception("The JavaScript require could not find the file path leading to '" + fileName + "'.  Try defining a default folder or setting the path if the file does exist.\r\n" + context.defaultFolder);
                    }
                    else
                    {
                        throw new Exception("The JavaScript require could not find the file '" + fileName + "'.  Try defining a default folder or setting the path if the file does exist.\r\n" + context.defaultFolder);
                    }
                }

                // The context checks access to the resolved path before its contents are read.
                context.PathAccessCheck(fileName);
                fullContent = System.IO.File.ReadAllText(fileName);
            }
            if (fullContent == null) return null;
            // Empty content is returned as an empty string value without creating any globals or
            // running anything.
            if (fullContent.Length == 0) return fullContent;

            // The child gets delegates bound to this same Basics, so its timers, timer limit and
            // recursion markers are shared with the parent.
            jsEngine.SetValue("alert", new Action<object>(alert));
            jsEngine.SetValue("console", console);
            jsEngine.SetValue("setTimeout", new Func<JsValue, JsValue, object>(setTimeout));
            jsEngine.SetValue("setTimeoutMax", new Action<JsValue>(setTimeoutMax));
            jsEngine.SetValue("clearTimeout", new Action<TimerInstanceItem>(clearTimeout));
            jsEngine.SetValue("setInterval", new Func<JsValue, JsValue, object>(setInterval));
            jsEngine.SetValue("clearInterval", new Action<TimerInstanceItem>(clearTimeout));
            jsEngine.SetValue("sleep", new Action<int>(sleep));
            jsEngine.SetValue("XMLHttpRequest", TypeReference.CreateTypeReference(jsEngine, typeof(XMLHttpRequest)));
            jsEngine.SetValue("require", new Func<string, JsValue>(require));

            // The parent engine's globals are read here. Setup itself registers only lib_sys,
            // lib_data and lib_string, and each of the six is copied only when it is defined on
            // the parent.
            JsValue vlib_app = context.jsEngine.GetValue("lib_app");
            JsValue vlib_sys = context.jsEngine.GetValue("lib_sys");
            JsValue vlib_task = context.jsEngine.GetValue("lib_task");
            JsValue vlib_data = context.jsEngine.GetValue("lib_data");
            JsValue vcontext = context.jsEngine.GetValue("context");
            JsValue vlib_string = context.jsEngine.GetValue("lib_string");

            if (vlib_app != null && vlib_app != JsValue.Undefined) jsEngine.SetValue("lib_app", vlib_app);
            if (vlib_sys != null && vlib_sys != JsValue.Undefined) jsEngine.SetValue("lib_sys", vlib_sys);
            if (vlib_task != null && vlib_task != JsValue.Undefined) jsEngine.SetValue("lib_task", vlib_task);
            if (vcontext != null && vcontext != JsValue.Undefined) jsEngine.SetValue("context", vcontext);

            if (vlib_data != null && vlib_data != JsValue.Undefined) jsEngine.SetValue("lib_data", vlib_data);
            if (vlib_string != null && vlib_string != JsValue.Undefined) jsEngine.SetValue("lib_string", vlib_string);

            // The marker is added just before execution, so require calls made by this script
            // while it runs can detect recursion.
            _requireStackCheck += requireStackCheck;
            jsEngine.Execute(fullContent);
            // Deleting after execution means the loaded code could use these globals while it ran,
            // but they do not appear on the global object that is returned.
            if (!extensions)
            {
                /// remove basic objects;

                jsEngine.Global.Delete("console", false);

                if (vlib_app != null && vlib_app != JsValue.Undefined) jsEngine.Global.Delete("lib_app", false);
                if (vlib_sys != null && vlib_sys != JsValue.Undefined) jsEngine.Global.Delete("lib_sys", false);
                if (vlib_task != null && vlib_task != JsValue.Undefined) jsEngine.Global.Delete("lib_task", false);
                if (vcontext != null && vcontext != JsValue.Undefined) jsEngine.Global.Delete("context", false);

                if (vlib_data != null && vlib_data != JsValue.Undefined) jsEngine.Global.Delete("lib_data", false);
                if (vlib_string != null && vlib_string != JsValue.Undefined) jsEngine.Global.Delete("lib_string", false);
            }
            if (requireStackCheck.Length > 0)
            {
                // Replace removes every copy of this marker, so the same module can be required
                // again once this load has finished.
                _requireStackCheck = _requireStackCheck.Replace(requireStackCheck, "");
            }
            // The child's global object is returned, so the caller sees the loaded script's
            // top-level declarations together with the host globals left on it.
            return jsEngine.Global;
        }
        #endregion

    }
    /// <summary>
    /// Wires a caller-supplied engine for scripting: it builds the context and registers the host
    /// globals on that engine.
    /// </summary>
    public class Setup
    {
        public Basics basics;
        public Setup(Jint.Engine jsEngine, string defaultFolder, string restrictAccessToFolder, bool trusted, bool sqlAccessDenied, bool testMode, bool silentRunning, object logConsoleTextBox, TaskResourceList taskResourceList, SetupCallbacks setupCallbacks = null)
        {
            // Trust is granted only through TrustedSet after construction, and testMode is
            // assigned again on the context after it is built.
            Sys_Context context = new Sys_Context(jsEngine, defaultFolder, restrictAccessToFolder, sqlAccessDenied, testMode, silentRunning, logConsoleTextBox, taskResourceList, setupCallbacks);
            if (trusted) context.TrustedSet(true);
            context.testMode = testMode;

            basics = new Basics(context);

            // clearInterval is registered to the same method as clearTimeout, because both only
            // stop and drop a timer item.
            jsEngine.SetValue("alert", new Action<object>(basics.alert));
            jsEngine.SetValue("console", basics.console);
            jsEngine.SetValue("setTimeout", new Func<JsValue, JsValue, object>(basics.setTimeout));
            jsEngine.SetValue("setTimeoutMax", new Action<JsValue>(basics.setTimeoutMax));
            jsEngine.SetValue("clearTimeout", new Action<TimerInstanceItem>(basics.clearTimeout));
            jsEngine.SetValue("setInterval", new Func<JsValue, JsValue, object>(basics.setInterval));
            jsEngine.SetValue("clearInterval", new Action<TimerInstanceItem>(basics.clearTimeout));
            jsEngine.SetValue("sleep", new Action<int>(basics.sleep));
            // A type reference, not an instance, lets scripts construct XMLHttpRequest objects
            // with new.
            jsEngine.SetValue("XMLHttpRequest", TypeReference.CreateTypeReference(jsEngine, typeof(XMLHttpRequest)));
            jsEngine.SetValue("require", new Func<string, JsValue>(basics.require));
            // lib_sys is an instance bound to this context, while lib_data and lib_string expose
            // the static members of Data and Strings.
            jsEngine.SetValue("lib_sys", basics.lib_sys);
            jsEngine.SetValue("lib_data", TypeReference.CreateTypeReference(jsEngine, typeof(Data)));
            jsEngine.SetValue("lib_string", TypeReference.CreateTypeReference(jsEngine, typeof(Strings)));
        }
    }
    /// <summary>
    /// Holds delegates supplied by the host for MQTT store writes, store reads and user checks, and
    /// for looking up SQL connection details. Each setter only stores its delegate, which stays
    /// null until set.
    /// </summary>
    public class SetupCallbacks
    {
        /// <summary>
        /// The host returns a string for each stored MQTT message, given the service code, topic,
        /// client id and the text and byte forms of the payload with its QoS.
        /// </summary>
        public delegate string MqttServerStoreWrite(string serviceCode, string topic, string clientId, string message, byte[] messageBytes, int qos);
        public MqttServerStoreWrite mqttServerStoreWriteCallback;
        public void MqttServerStoreWriteCallback(MqttServerStoreWrite callback)
        {
            mqttServerStoreWriteCallback = callback;
        }

        public delegate string MqttServerStoreRead(string serviceCode, string topic, string clientId, string message, byte[] messageBytes, int qos);
        public MqttServerStoreRead mqttServerStoreReadCallback;
        public void MqttServerStoreReadCallback(MqttServerStoreRead callback)
        {
            mqttServerStoreReadCallback = callback;
        }

        /// <summary>
        /// Returns whether the given user name and password are accepted for the client on this
        /// service.
        /// </summary>
        public delegate bool MqttServerUserValidate(string serviceCode, string clientId, string userName, string userPassword);
        public MqttServerUserValidate mqttServerUserValidateCallback;
        public void MqttServerUserValidaqteCallback(MqttServerUserValidate callback)
        {
            mqttServerUserValidateCallback = callback;
        }

        /// <summary>
        /// Returns success as a bool and hands back the connection string or an error message
        /// through out parameters for the given service and product codes.
        /// </summary>
        public delegate bool SqlProductConnectionDetails(string serviceCode, string productCode, out string connectionString, out string errorMessage);
        public SqlProductConnectionDetails sqlProductConnectionDetails;
        public void SqlProductConnectionDetailsCallback(SqlProductConnectionDetails callback)
        {
            sqlProductConnectionDetails = callback;
        }
    }
}
