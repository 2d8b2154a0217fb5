using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace galrarix.Library.Scripting
{
    /// <summary>
    /// Compiles a product's C# and VB process scripts into DLLs (CodeDom) and loads product DLLs.
    /// </summary>
    public class Main
    {
        public Main() { }

        public static Assembly LoadDLL(string path, string name)
        {
            return LoadDLL(path, name, false);
        }

        /// <summary>
        /// Loads a DLL once per path. loadBytes reads the file (and its pdb) into memory, so the file
        /// stays unlocked and stack traces keep their line numbers.
        /// </summary>
        public static Assembly LoadDLL(string path, string name, bool loadBytes)
        {
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loaded.IsDynamic) continue;
                if (string.Equals(loaded.Location, path, StringComparison.OrdinalIgnoreCase)) return loaded;
            }
            if (!File.Exists(path)) throw new FileNotFoundException("DLL not found '" + name + "'", path);
            if (loadBytes)
            {
                string pdb = Path.ChangeExtension(path, ".pdb");
                if (File.Exists(pdb)) return Assembly.Load(File.ReadAllBytes(path), File.ReadAllBytes(pdb));
                return Assembly.Load(File.ReadAllBytes(path));
            }
            return Assembly.LoadFrom(path);
        }

        /// <summary>
        /// Builds a product's Visual Studio project (the "/compile" command that server start-up
        /// launches) through the MSBuild engine that galrarix.Eval binds late.
        /// </summary>
        public bool CompileProject(string projectFile, string logFile)
        {
            return new galrarix.Eval.Library().CompileProject(projectFile, logFile);
        }

        public object CompileCSharp(string source, string outputFile, bool debugMode, DllResolverDetailsList references, DateTime lastModified)
        {
            using (CodeDomProvider provider = CodeDomProvider.CreateProvider("CSharp"))
            {
                return _Compile(provider, source, outputFile, debugMode, references, lastModified);
            }
        }

        public object CompileVBasic(string source, string outputFile, bool debugMode, DllResolverDetailsList references, DateTime lastModified)
        {
            using (CodeDomProvider provider = CodeDomProvider.CreateProvider("VisualBasic"))
            {
                return _Compile(provider, source, outputFile, debugMode, references, lastModified);
            }
        }

        /// <summary>
        /// The script sees every assembly the process has loaded plus the product DLLs. Compile
        /// errors are thrown; the DLL's creation time is set to the product's version date, which is
        /// how the next start knows the DLL is current.
        /// </summary>
        private CompilerResults _Compile(CodeDomProvider provider, string source, string outputFile, bool debugMode, DllResolverDetailsList references, DateTime lastModified)
        {
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateExecutable = false;
            parameters.GenerateInMemory = false;
            parameters.OutputAssembly = outputFile;
            parameters.IncludeDebugInformation = debugMode;

            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            names.Add(Path.GetFileName(outputFile));
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loaded.IsDynamic || loaded.Location.Length == 0) continue;
                if (names.Add(Path.GetFileName(loaded.Location))) parameters.ReferencedAssemblies.Add(loaded.Location);
            }
            if (references != null)
            {
                foreach (DllResolverDetailsItem reference in references.items)
                {
                    if (reference.path.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && File.Exists(reference.path) && names.Add(reference.orginalFilename))
                        parameters.ReferencedAssemblies.Add(reference.path);
                }
            }

            CompilerResults results = provider.CompileAssemblyFromSource(parameters, source);
            if (results.Errors.HasErrors)
            {
                StringBuilder errors = new StringBuilder();
                foreach (CompilerError error in results.Errors)
                {
                    if (!error.IsWarning) errors.AppendLine("Line " + error.Line + ": " + error.ErrorNumber + " " + error.ErrorText);
                }
                throw new Exception(errors.ToString());
            }
            File.SetCreationTime(outputFile, lastModified);
            // Mono on Unix reports the last write time as the creation time.
            if (Environment.OSVersion.Platform == PlatformID.Unix) File.SetLastWriteTime(outputFile, lastModified);
            return results;
        }
    }
}
