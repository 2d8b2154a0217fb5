/*
 * Points the current AppDomain's assembly-resolve event at a handler that supplies assemblies the
 * runtime couldn't find on its own. EventHandlerAdd attaches Domain_AssemblyResolve once per
 * process, guarded by a static flag. The handler first returns null for a fixed set of
 * XML-serializer and satellite-resource assembly names, which leaves those requests unresolved.
 * For every other request it builds a file name from the assembly's simple name. It then picks a
 * file from the server list held in galrarix.Client.Dlls.Main or from the domain's search folder
 * and loads the assembly identity read from that file.
 */
using System;
using System.Reflection;

namespace galrarix.Library
{
    public class DomainAssembly
    {
        /// <summary>
        /// Set on the first EventHandlerAdd call so later calls don't attach the handler again,
        /// which would make it run more than once per request.
        /// </summary>
        private static bool _AssemblyResolveEventDone = false;

        public static void EventHandlerAdd()
        {
            if (_AssemblyResolveEventDone)
            {
                return;
            }
            _AssemblyResolveEventDone = true;

            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Domain_AssemblyResolve);
        }

        /// <summary>
        /// Returns the loaded assembly or null; null means this handler can't supply the assembly.
        /// </summary>
        public static Assembly Domain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Requests for pre-built serializer assemblies of the listed names are refused here,
            // before any file lookup, so no load is tried for them.
            if (args.Name.Contains(".XmlSerializers"))
            {
                if (args.Name.StartsWith("md.Engine.XmlSerializers") ||
                    args.Name.StartsWith("md.Types.XmlSerializers") ||
                    args.Name.StartsWith("md.XLAddin.Types.XmlSerializers") ||
                    args.Name.StartsWith("md.Windows.XmlSerializers"))
                {
                    return null;
                }
                else if (args.Name.StartsWith("mscorlib.XmlSerializers") ||
                    args.Name.StartsWith("md.Library.XmlSerializers") ||
                    args.Name.StartsWith("System.Xml.XmlSerializers"))
                {
                    return null;
                }
            }
            // Satellite resource requests for the listed names, and for names with the prefix
            // checked below, are also refused before the file lookup.
            if (args.Name.Contains(".resources"))
            {
                if (args.Name.StartsWith("md.Windows.resources") ||
                    args.Name.StartsWith("md.AR.Library.resources") ||
                    args.Name.StartsWith("md.XLAddin.resources"))
                {
                    return null;
                }                

                else if (args.Name.StartsWith("GrapeCity.ActiveReports.") && args.Name.Contains(".resources"))
                {
                    return null;
                }
            }
            try
            {
                AppDomain loadingDomain = AppDomain.CurrentDomain;
                // RelativeSearchPath takes precedence; BaseDirectory is used only when the domain
                // has no relative search path set.
                string path = loadingDomain.RelativeSearchPath;
                if (path == null)
                {
                    path = loadingDomain.BaseDirectory;
                }
                String name1 = args.Name.Split(new Char[] { ',' })[0] + ".dll";
                String fileToLoad = "";

                // With a non-empty server list, a listed file whose orginalFilename matches
                // case-insensitively wins; the search folder is the fallback when no entry matches
                // or the list is empty.
                if (galrarix.Client.Dlls.Main.serverList.items.Count > 0)
                {
                    bool foundRequired = false;
                    for (int ii = 0; ii < galrarix.Client.Dlls.Main.serverList.items.Count; ii++)
                    {
                        // Stops at the first match, so with duplicate entries the earliest one's
                        // path is used.
                        if (galrarix.Client.Dlls.Main.serverList.items[ii].orginalFilename.ToLower().Equals(name1.ToLower()))
                        {
                            foundRequired = true;
                            fileToLoad = galrarix.Client.Dlls.Main.serverList.items[ii].path;
                            break;
                        }
                    }

                    if (!foundRequired)
                    {
                        fileToLoad = System.IO.Path.Combine(path, name1);
                    }
                }
                else
                {
                    fileToLoad = System.IO.Path.Combine(path, name1);
                }

                // Version 1.x requests for this async-interfaces assembly are redirected to a copy
                // in a subfolder of the base directory when that file exists, overriding any path
                // chosen above.
                if (args.Name.Contains("Microsoft.Bcl.AsyncInterfaces, Version=1."))
                {
                    String altMicsoftPath = AppDomain.CurrentDomain.BaseDirectory + @"PostgreSQL\Microsoft.Bcl.AsyncInterfaces.dll";
                    if (System.IO.File.Exists(altMicsoftPath))
                    {
                        fileToLoad = altMicsoftPath;
                    }
                }
                // GetAssemblyName reads the identity from the chosen file's metadata and throws
                // FileNotFoundException when the file is absent, which the catch turns into null.
                return loadingDomain.Load(AssemblyName.GetAssemblyName(fileToLoad));
            }
            catch (System.IO.FileNotFoundException)
            {
                // Ignore missing resources
                return null;
            }
        }
    }
}
