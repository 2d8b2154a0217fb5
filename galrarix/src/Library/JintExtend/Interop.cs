/*
 * Exposes host facilities to scripts: machine and environment values, shell and PowerShell
 * execution, and loading DLLs with reflection calls into them. The execution and loading entry
 * points share one gate. A trusted context passes; otherwise both App.allowServerSideObjectAccess
 * and App.allowServerSideCommandLine must be true, or an exception naming the function is thrown.
 * Script file paths go through FilePath, which expands %TEMP% before the folder check.
 * CreateAssembly returns an Assembly that CreateObject turns into instances, and InvokeMethod
 * calls public methods on them. The fixed-arity overloads, up to twelve arguments, only pack their
 * values into an object array.
 */
using System;
using System.Windows.Forms;
using galrarix.Library.JintExtend;
using System.Reflection;
using galrarix.Types;

namespace galrarix.Library.JintExtend 
{
    public class Interop
    {
        private Sys_Context context;

        public Interop(Sys_Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Returns as soon as the context is trusted or the path passes the check against either
        /// allowed-folder setting, with the last argument false on those two calls. Otherwise the
        /// check is repeated on the first folder setting with the last argument true. Its result is
        /// ignored and this method throws nothing itself, so anything that stops the caller comes
        /// from that call.
        /// </summary>
        public void FolderAccessAllowedCheck(string path)
        {
            if (context.IsTrusted() == true) return;

            if (Files.FolderAccessAllowed(App.instance.idNo, path, App.allowServerSideFolder, true, false) == true) return;
            if (Files.FolderAccessAllowed(App.instance.idNo, path, App.allowServerSideSecureFolder, true, false) == true) return;

            //show error 
            Files.FolderAccessAllowed(App.instance.idNo, path, App.allowServerSideFolder, true, true);
        }

        public string FilePath(string path)
        {
            // Contains and Replace compare ordinally and case-sensitively here. Only the exact
            // token %TEMP% is expanded, and every occurrence of it is.
            if (path.Contains("%TEMP%") == true)
            {
                path = path.Replace("%TEMP%", Files.TempFolderGet(App.instance.idNo, true, ""));
            }

            // The check runs on the expanded path, so the real temp folder is what gets tested,
            // not the text holding the token.
            FolderAccessAllowedCheck(path);

            return path;
        }


        public String PowerShellExecute(string script)
        {
            if (context.IsTrusted() == false)
            {
                if (App.allowServerSideObjectAccess == false || App.allowServerSideCommandLine == false)
                {
                    throw new Exception("Permission denied to lib_sys.interop.PowerShellExecute function. Setting can be changed in Site Setup / Product Settings / System");
                }
            }

            // Comes after the permission check, so an untrusted caller without both settings gets
            // the exception even for an empty script. An allowed caller gets an empty string.
            if (script == null || script.Trim().Length == 0) return "";

            string result = (new galrarix.Eval.Library()).PowerShellExecute(script);
            // A null or empty result from the evaluator comes back as an empty string, so this
            // method never returns null.
            if (result != null && result.Length > 0) return result;
            return "";
        }

        public String MachineName()
        {
            return global::System.Environment.MachineName;
        }

        public int ProcessorCount()
        {
            return global::System.Environment.ProcessorCount;
        }

        public String ExpandEnvironmentVariables(String text)
        {
            // Null or empty input returns an empty string without reaching the Environment call.
            if (text == null || text.Length == 0) return "";
            return System.Environment.ExpandEnvironmentVariables(text);
        }

        public String EnvironmentVariableGet(String name)
        {
            if (name == null || name.Length == 0) return "";
            // Environment.GetEnvironmentVariable returns null for a variable that is not set.
            // Unlike the empty-name case, this path can hand the script null.
            return System.Environment.GetEnvironmentVariable(name);
        }

        /// <summary>
        /// The short overloads fill the missing arguments with empty strings, no waiting and a wait
        /// of 0 seconds.
        /// </summary>
        public int CommandLineExecute(String program)
        {
            return CommandLineExecute(program, "", "", false, 0);
        }

        public int CommandLineExecute(String program, String startFolder)
        {
            return CommandLineExecute(program, startFolder, "", false, 0);
        }

        public int CommandLineExecute(String program, String startFolder, String args)
        {
            return CommandLineExecute(program, startFolder, args, false, 0);
        }

        public int CommandLineExecute(String program, String startFolder, String args, bool waitForTimeOut, int waitSeconds)
        {
            if (context.IsTrusted() == false)
            {
                if (App.allowServerSideObjectAccess == false || App.allowServerSideCommandLine == false)
                {
                    throw new Exception("Permission denied to lib_sys.interop.CommandLineExecute function. Setting can be changed in Site Setup / Product Settings / System");
                }
            }

            // Misc.Shell gets false in both trailing flags here; the visible variants below pass
            // true in the last one.
            return Misc.Shell(program, startFolder, args, waitForTimeOut, waitSeconds, false, false);
        }

        public int CommandLineExecuteVisible(String program, String startFolder, String args)
        {
            // Defaults waitForExit to false.
            return CommandLineExecuteVisible(program, startFolder, args, false);
        }

        public int CommandLineExecuteVisible(String program, String startFolder, String args, bool waitForExit)
        {
            if (context.IsTrusted() == false)
            {
                if (App.allowServerSideObjectAccess == false || App.allowServerSideCommandLine == false)
                {
                    throw new Exception("Permission denied to lib_sys.interop.CommandLineExecuteVisible function. Setting can be changed in Site Setup / Product Settings / System");
                }
            }
            // waitForExit goes into the slot that the full CommandLineExecute fills from
            // waitForTimeOut, with 7200 in the seconds slot.
            return Misc.Shell(program, startFolder, args, waitForExit, 7200, false, true);
        }


        #region " dynamic loading of assemblys - reflections "

        /// <summary>
        /// Same gate as the shell functions, with the DLL path appended to the denial message.
        /// </summary>
        public object CreateAssembly( String dllName)
        {
            if (context.IsTrusted() == false)
            {
                if (App.allowServerSideObjectAccess == false || App.allowServerSideCommandLine == false)
                {
                    throw new Exception("Permission denied to lib_sys.interop.CreateAssembly function. Setting can be changed in Site Setup / Product Settings / System\r\n" + dllName);
                }
            }
                
            // Expanded and folder-checked first, so the check sees the same path that LoadFrom
            // then loads.
            dllName = FilePath(dllName);

            Assembly thisDLL = Assembly.LoadFrom(dllName);
            if (thisDLL == null) throw new Exception("lib_sys.interop.CreateAssembly failed to get assembly for dll path:" + dllName);
            // Returned as object; the script holds the Assembly and passes it back into
            // CreateObject or CreateStaticObject.
            return thisDLL;
        }
        
        public object CreateObject( Assembly assembly, String className)
        {
            // Assembly.CreateInstance looks the type up by its full name, case-sensitively, and
            // returns null when the assembly has no such type. This overload uses the
            // parameterless constructor.
            return assembly.CreateInstance(className);
        }

        public object CreateObject( Assembly assembly, String className, object p1)
        {
            object[] args = new object[] { p1 };
            // The default binder picks the constructor whose parameters fit the packed arguments.
            // ignoreCase is false, and culture and activation attributes are null. The overloads
            // below differ only in how many values they pack.
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }
        public object CreateObject(Assembly assembly, String className, object p1, object p2)
        {
            object[] args = new object[] { p1, p2 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }
        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3)
        {
            object[] args = new object[] { p1, p2, p3 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4)
        {
            object[] args = new object[] { p1, p2, p3, p4 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }
        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5, object p6)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5, p6 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5, object p6, object p7)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5, p6, p7 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5, p6, p7, p8 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }
        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5, p6, p7, p8, p9 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5, p6, p7, p8, p9, p10 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        public object CreateObject( Assembly assembly, String className, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12)
        {
            object[] args = new object[] { p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12 };
            return assembly.CreateInstance(className, false, BindingFlags.CreateInstance, null, args, null, null);
        }

        /// <summary>
        /// Passes BindingFlags.Static, Public and Instance with no arguments to CreateInstance.
        /// </summary>
        public object CreateStaticObject( Assembly assembly, String className)
        {
            return assembly.CreateInstance(className, false, BindingFlags.Static | BindingFlags.Public | BindingFlags.Instance, null, null, null, null);
        }

        public object InvokeMethodArray(object dllObjLib, String methodName, object[] p)
        {
            // GetMethod with a name alone finds a public method. It throws AmbiguousMatchException
            // when the type has several public overloads of that name, and it returns null when
            // there is none, in which case the Invoke call below throws.
            MethodInfo method = dllObjLib.GetType().GetMethod(methodName);
            // Null p means a call with no arguments. Otherwise the values in p must match the
            // method's parameters in count and type.
            if (p == null) return method.Invoke(dllObjLib, null);
            return method.Invoke(dllObjLib, p);
        }

        public object InvokeMethod(object dllObjLib, String methodName)
        {
            // Each InvokeMethod overload packs its values in order into an array and defers to
            // InvokeMethodArray; this one passes null for a parameterless method.
            return InvokeMethodArray(dllObjLib, methodName, null);
        }

        public object InvokeMethod(object dllObjLib, String methodName, object v1)
        {
            object[] args = new object[] { v1 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }
        public object InvokeMethod(object dllObjLib, String methodName, object v1, object v2)
        {
            object[] args = new object[] { v1, v2 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }
        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3)
        {
            object[] args = new object[] { v1, v2, v3 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }

        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3, object v4)
        {
            object[] args = new object[] { v1, v2, v3, v4 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }

        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }
        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5, object v6)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5, v6 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }

        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5, object v6, object v7)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5, v6, v7 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }

        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5, object v6, object v7, object v8)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5, v6, v7, v8 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }
        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5, object v6, object v7, object v8, object v9)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5, v6, v7, v8, v9 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }

        public object InvokeMethod( object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5, object v6, object v7, object v8, object v9, object v10)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5, v6, v7, v8, v9, v10 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }

        public object InvokeMethod(object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5, object v6, object v7, object v8, object v9, object v10, object v11)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5, v6, v7, v8, v9, v10, v11 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }

        public object InvokeMethod(object dllObjLib, String methodName, object v1, object v2, object v3, object v4, object v5, object v6, object v7, object v8, object v9, object v10, object v11, object v12)
        {
            object[] args = new object[] { v1, v2, v3, v4, v5, v6, v7, v8, v9, v10, v11, v12 };
            return InvokeMethodArray(dllObjLib, methodName, args);
        }
        #endregion

    }
}
