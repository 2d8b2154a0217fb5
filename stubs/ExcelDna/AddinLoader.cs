// Stand-in for the Excel-DNA loader's start-up and dispatch: loads an add-in assembly, constructs its IExcelAddIn
// (AutoOpen/AutoClose), registers the public static methods of the add-in's Functions, Commands and Menus classes
// (Excel-DNA's default when ExplicitExports is off), calls them by name with Excel-DNA's argument marshalling, runs
// macros by name (also the call form name("arg")), and drives the ribbon: onLoad, and a control's onAction callback.
// As Excel-DNA loads an add-in with its own folder and configuration (its binding redirects), the add-in's assemblies
// bind to the copies in its folder, by simple name, whatever version a reference asks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ExcelDna.Integration.CustomUI;

namespace ExcelDna.Integration
{
    public class AddinLoader
    {
        static readonly string[] ExportedClasses = { "Functions", "Commands", "Menus" };

        readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        readonly List<IExcelAddIn> _addins = new List<IExcelAddIn>();
        ExcelRibbon _ribbon;
        XElement _customUI;

        public IEnumerable<string> Registered { get { return _methods.Keys; } }

        /// <summary>Registers the add-in's exports, calls AutoOpen and loads its ribbon; macros then run through this loader.</summary>
        public void Load(Assembly addin)
        {
            string folder = Path.GetDirectoryName(addin.Location);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string file = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            // A host started from another folder binds a name its own folder holds there first (the add-in's folder is its base).
            if (Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd('/', '\\') != folder)
                foreach (string own in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                    if (File.Exists(Path.Combine(folder, Path.GetFileName(own))))
                        Assembly.LoadFrom(Path.Combine(folder, Path.GetFileName(own)));
            foreach (Type t in addin.GetTypes().Where(t => t.IsPublic && ExportedClasses.Contains(t.Name)))
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    var f = m.GetCustomAttribute<ExcelFunctionAttribute>();
                    string name = f != null && !string.IsNullOrEmpty(f.Name) ? f.Name : m.Name;
                    if (!_methods.ContainsKey(name))
                        _methods.Add(name, m);
                }
            Host.Runner = Run;
            foreach (Type t in addin.GetTypes().Where(t => typeof(IExcelAddIn).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var a = (IExcelAddIn)Activator.CreateInstance(t, true);
                _addins.Add(a);
                a.AutoOpen();
            }
            Type ribbon = addin.GetTypes().FirstOrDefault(t => typeof(ExcelRibbon).IsAssignableFrom(t) && !t.IsAbstract);
            if (ribbon != null)
                LoadRibbon((ExcelRibbon)Activator.CreateInstance(ribbon));
        }

        public void Unload()
        {
            foreach (IExcelAddIn a in _addins)
                a.AutoClose();
            _addins.Clear();
        }

        /// <summary>Calls a registered function or macro: omitted arguments are ExcelMissing, typed parameters are coerced.</summary>
        public object Call(string name, params object[] args)
        {
            MethodInfo m;
            if (!_methods.TryGetValue(name, out m))
                return ExcelError.ExcelErrorName;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                values[i] = Marshal(i < args.Length ? args[i] : ExcelMissing.Value, ps[i]);
            try
            {
                return m.Invoke(null, values);
            }
            catch (TargetInvocationException)
            {
                return ExcelError.ExcelErrorValue;
            }
        }

        static object Marshal(object value, ParameterInfo p)
        {
            Type type = p.ParameterType;
            // A reference reaches the function as its value unless the argument allows references.
            var a = p.GetCustomAttribute<ExcelArgumentAttribute>();
            if (value is ExcelReference && !(type == typeof(object) && a != null && a.AllowReference))
                value = ((ExcelReference)value).GetValue();
            if (type == typeof(object))
                return value ?? ExcelEmpty.Value;
            if (value is ExcelMissing || value is ExcelEmpty || value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : (type == typeof(string) ? "" : null);
            if (type == typeof(DateTime) && value is double)
                return DateTime.FromOADate((double)value);
            if (type.IsInstanceOfType(value))
                return value;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs a macro: "name" or "name(\"a\",\"b\")" with string arguments.</summary>
        public void Run(string macro)
        {
            string name = macro.Trim();
            var args = new List<object>();
            int open = name.IndexOf('(');
            if (open > 0 && name.EndsWith(")"))
            {
                foreach (string a in name.Substring(open + 1, name.Length - open - 2).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    args.Add(a.Trim().Trim('"'));
                name = name.Substring(0, open).Trim();
            }
            if (!_methods.ContainsKey(name))
                throw new InvalidOperationException("No macro named " + name);
            Call(name, args.ToArray());
        }

        class RibbonControl : IRibbonControl
        {
            public string Id { get; set; }
            public string Tag { get; set; }
        }

        class RibbonUI : IRibbonUI
        {
            public int Invalidations;
            public void Invalidate() { Invalidations++; }
            public void InvalidateControl(string controlId) { Invalidations++; }
        }

        void LoadRibbon(ExcelRibbon ribbon)
        {
            _ribbon = ribbon;
            string xml = ribbon.GetCustomUI("Microsoft.Excel.Workbook");
            if (string.IsNullOrEmpty(xml))
                return;
            _customUI = XElement.Parse(xml);
            string onLoad = (string)_customUI.Attribute("onLoad");
            if (onLoad != null)
                Callback(onLoad, new RibbonUI());
        }

        /// <summary>Clicks a ribbon control: its onAction callback gets the control (and the new state for a checkBox).</summary>
        public void ClickRibbon(string controlId)
        {
            XElement c = _customUI?.Descendants().FirstOrDefault(e => (string)e.Attribute("id") == controlId);
            if (c == null)
                throw new InvalidOperationException("No ribbon control " + controlId);
            var control = new RibbonControl { Id = controlId, Tag = (string)c.Attribute("tag") ?? "" };
            string onAction = (string)c.Attribute("onAction");
            if (c.Name.LocalName == "checkBox")
            {
                string getPressed = (string)c.Attribute("getPressed");
                bool pressed = getPressed != null && (bool)Callback(getPressed, control);
                Callback(onAction, control, !pressed);
            }
            else
                Callback(onAction, control);
        }

        object Callback(string name, params object[] args)
        {
            MethodInfo m = _ribbon.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null)
                throw new InvalidOperationException("No ribbon callback " + name);
            return m.Invoke(_ribbon, args);
        }
    }
}
