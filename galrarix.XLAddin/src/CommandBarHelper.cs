/*
 * Builds and maintains Excel command-bar menus through late-bound InvokeMember calls on the COM
 * objects returned by StaticCore.Excel, and loads button images from embedded resources. Images
 * are looked up by exact resource name, first in the executing assembly and then in the assembly
 * that holds galrarix.Library.Resources. They are turned into IPictureDisp values by PictureAxHost
 * before being set as a control's Picture and Mask. Controls the add-in creates carry tag strings,
 * and the removal scans later match on those tags. The scans walk a bar's controls by index from
 * the last one down to 1, so a deletion never shifts an index still to be visited. Many helpers
 * swallow COM failures and return null, 0 or "" instead.
 */
namespace galrarix.XLAddin
{
    using ExcelDna.Integration;
    using galrarix.Library;
    using galrarix.Query;
    using Command = galrarix.Query.Command;
    using stdole;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    internal static class CommandBarHelper
    {
        /// <summary>
        /// Copying the resource names into a List gives an exact, case-sensitive Contains test. If
        /// both the executing assembly and the library assembly hold the name, the executing
        /// assembly's copy wins. Returns null when neither assembly has the name, or when reading
        /// or converting the image throws.
        /// </summary>
        internal static IPictureDisp GetAssemblyImageIPictureDist(string ImageName)
        {
            try
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                IPictureDisp gettIPictureDisp = null;
                List<string> resourceNames = new List<string>(executingAssembly.GetManifestResourceNames());
                if (resourceNames.Contains(ImageName))
                {
                    // The stream is only used for the conversion call, so it is closed as soon as
                    // the IPictureDisp has been produced.
                    Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(ImageName);
                    gettIPictureDisp = PictureAxHost.GettIPictureDispFromPicture(Image.FromStream(manifestResourceStream));
                    manifestResourceStream.Close();
                }
                else
                {
                    // This is the fallback lookup. It replaces the local variable, so the rest of
                    // this branch reads resources from the library assembly only.
                    executingAssembly = typeof(galrarix.Library.Resources).Assembly;
                    List<string> libraryResourceNames = new List<string>(executingAssembly.GetManifestResourceNames());
                    if (libraryResourceNames.Contains(ImageName))
                    {
                        Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(ImageName);
                        gettIPictureDisp = PictureAxHost.GettIPictureDispFromPicture(Image.FromStream(manifestResourceStream));
                        manifestResourceStream.Close();
                    }
                }
                return gettIPictureDisp;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same two-assembly lookup as GetAssemblyImageIPictureDist but returns a GDI+
        /// Image. It returns null when the name is not found in either assembly or anything throws.
        /// </summary>
        internal static Image GetAssemblyImage(string ImageName)
        {
            try
            {
                Image image = null;
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                List<string> resourceNames = new List<string>(executingAssembly.GetManifestResourceNames());
                if (resourceNames.Contains(ImageName))
                {
                    Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(ImageName);
                    // An image loaded with Image.FromStream depends on its stream staying open.
                    // Copying it into a new Bitmap detaches the result, so closing the stream on
                    // the next line is allowed.
                    image = new Bitmap(Image.FromStream(manifestResourceStream));
                    manifestResourceStream.Close();
                }
                else
                {
                    executingAssembly = typeof(galrarix.Library.Resources).Assembly;
                    List<string> libraryResourceNames = new List<string>(executingAssembly.GetManifestResourceNames());
                    if (libraryResourceNames.Contains(ImageName))
                    {
                        Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(ImageName);
                        image = new Bitmap(Image.FromStream(manifestResourceStream));
                        manifestResourceStream.Close();
                    }
                }
                return image;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts the icon by adding it to a temporary ImageList and reading it back as an Image.
        /// The finally block disposes the list on every path. On failure the exception message is
        /// shown in a message box, and the method returns null unless the image had already been
        /// read back.
        /// </summary>
        private static Image ConvertIconToImage(Icon newIcon)
        {
            Image image = null;
            ImageList imageList = new ImageList();
            try
            {
                imageList.Images.Add(newIcon);
                imageList.TransparentColor = System.Drawing.Color.FromArgb(0xff, System.Drawing.Color.FromArgb(0xff, 0, 0xff));
                image = imageList.Images[0];
                return image;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
                return image;
            }
            finally
            {
                imageList.Dispose();
            }
        }

        /// <summary>
        /// Each property is set only when its own image resolves, so a missing resource leaves that
        /// property of the control as it was. A null MaskImageName sets Picture alone; for example,
        /// "Recalculate Workbook" below passes null and gets no Mask. All errors are swallowed, so
        /// a bad image never stops the caller from building its menu.
        /// </summary>
        public static void SetPicture(string ImageName, string MaskImageName, object CommandBarControl)
        {
            try
            {
                IPictureDisp assemblyImageIPictureDist = GetAssemblyImageIPictureDist(ImageName);
                if (assemblyImageIPictureDist != null)
                {
                    // A property set through InvokeMember with BindingFlags.SetProperty; Excel's
                    // CultureInfo is passed as the culture for the late-bound call.
                    CommandBarControl.GetType().InvokeMember("Picture", BindingFlags.SetProperty, null, CommandBarControl, new object[] { assemblyImageIPictureDist }, StaticCore.Excel.CultureInfo);
                }
                if (MaskImageName != null)
                {
                    assemblyImageIPictureDist = GetAssemblyImageIPictureDist(MaskImageName);
                    if (assemblyImageIPictureDist != null)
                    {
                        CommandBarControl.GetType().InvokeMember("Mask", BindingFlags.SetProperty, null, CommandBarControl, new object[] { assemblyImageIPictureDist }, StaticCore.Excel.CultureInfo);
                    }
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Sets only the Mask and leaves the Picture untouched. A missing resource or a COM error
        /// leaves the control unchanged.
        /// </summary>
        public static void SetPictureMask(string MaskImageName, object CommandBarControl)
        {
            try
            {
                IPictureDisp assemblyImageIPictureDist = GetAssemblyImageIPictureDist(MaskImageName);
                if (assemblyImageIPictureDist != null)
                {
                    CommandBarControl.GetType().InvokeMember("Mask", BindingFlags.SetProperty, null, CommandBarControl, new object[] { assemblyImageIPictureDist }, StaticCore.Excel.CultureInfo);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Deletes a control when its tag starts with "JALRANEX", or when its tag is empty or
        /// "JALRANEXRECALC" and its caption is one of the two listed captions. "JALRANEXRECALC"
        /// itself starts with "JALRANEX", so the second test only adds the empty-tag controls with
        /// those captions. Failures are not caught here and propagate to the caller.
        /// </summary>
        public static void DeleteFromContextMenu(string HostCommandBarName)
        {
            object commandBar = StaticCore.Excel.CommandBar(HostCommandBarName);
            commandBar.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, commandBar, null, StaticCore.Excel.CultureInfo);
            int commandBarControlCount = GetCommandBarControlCount(HostCommandBarName);
            // Captions are compared exactly. For example, an untagged control captioned
            // "Recalculate Range" is deleted, while one captioned "Recalculate Worksheet" is kept.
            List<string> defaultRecords = new List<string>() { "Recalculate Workbook", "Recalculate Range" };
            // Walks from the last index down to 1. Deleting control i then only shifts controls
            // already visited, so no control is skipped.
            for (int i = commandBarControlCount; i >= 1; i--)
            {
                object commandControl = GetCommandControl(commandBar, i);
                if (commandControl != null)
                {
                    string tag = commandControl.GetType().InvokeMember("Tag", BindingFlags.GetProperty, null, commandControl, null, StaticCore.Excel.CultureInfo).ToString();
                    string caption = commandControl.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, commandControl, null, StaticCore.Excel.CultureInfo).ToString();
                    if ((tag.StartsWith("JALRANEX") || ((((tag == "") || (tag == "JALRANEXRECALC")) && defaultRecords.Contains(caption)))))
                    {
                        commandControl.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, commandControl, null, StaticCore.Excel.CultureInfo);
                    }
                }
            }
        }

        /// <summary>
        /// First removes every control whose tag starts with "JALRANEX", then adds three
        /// recalculation buttons. Each gets a caption from LanguageTextDefGet with an English
        /// default, an OnAction macro name, the tag "JALRANEX" and an image. Because the new
        /// buttons carry that tag, calling this twice leaves three buttons, not six.
        /// </summary>
        public static void CreateMenuReCalculate(string HostCommandBarName)
        {
            object commandBar = StaticCore.Excel.CommandBar(HostCommandBarName);
            object controls = commandBar.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, commandBar, null, StaticCore.Excel.CultureInfo);
            int commandBarControlCount = GetCommandBarControlCount(HostCommandBarName);
            // Uses the same back-to-front walk as DeleteFromContextMenu, so deletions do not skip
            // controls.
            for (int i = commandBarControlCount; i >= 1; i--)
            {
                try
                {
                    object commandControl = GetCommandControl(commandBar, i);
                    if (commandControl != null)
                    {
                        commandControl.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, commandControl, null, StaticCore.Excel.CultureInfo).ToString();
                        if (commandControl.GetType().InvokeMember("Tag", BindingFlags.GetProperty, null, commandControl, null, StaticCore.Excel.CultureInfo).ToString().StartsWith("JALRANEX"))
                        {
                            // A failed Delete is swallowed, so one control that cannot be removed
                            // does not stop the scan.
                            try
                            {
                                commandControl.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, commandControl, null, StaticCore.Excel.CultureInfo);
                            }
                            catch (Exception exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // A failure reading a control, for example its tag, ends the method before any
                    // new button is added.
                    throw exception;
                }
            }
            object control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("ExcelWorkbookRecalculate", "Recalculate Workbook") }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdRecalcActiveWorkbook" }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "JALRANEX" }, StaticCore.Excel.CultureInfo);
            // No mask name is given, so only the Picture is set for this button.
            SetPicture("galrarix.Library.Resources.Refresh2.ico", null, control);
            control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("ExcelRecalcWorksheet", "Recalculate Worksheet") }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdRecalcActiveWorksheet" }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "JALRANEX" }, StaticCore.Excel.CultureInfo);
            // The worksheet and range buttons each get a separate mask resource, and both images
            // are resolved through the executing-assembly-then-library lookup.
            SetPicture("galrarix.XLAddin.Resources.RefreshTable.ico", "galrarix.XLAddin.Resources.RefreshTableMask.ico", control);
            control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("ExcelRecalcRange", "Recalculate Range") }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdRecalcSelectionRange" }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "JALRANEX" }, StaticCore.Excel.CultureInfo);
            SetPicture("galrarix.XLAddin.Resources.table_replace.ico", "galrarix.XLAddin.Resources.table_replaceMask.ico", control);
        }

        /// <summary>
        /// Looks from index 1 upward for a control tagged "JALRANEXCONTEXTMENU". On the first
        /// match, that control is deleted and a fresh one is added. If there is no match, a new
        /// control is added. In both cases the caller receives a newly added control captioned with
        /// DnaLibrary.CurrentLibrary.Name and carrying the same tag, never the old control. The
        /// outer loop runs only once, because both of its paths return.
        /// </summary>
        public static object GetOrCreateContextMenu(string HostCommandBarName)
        {
            object commandBar = StaticCore.Excel.CommandBar(HostCommandBarName);
            object controls = commandBar.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, commandBar, null, StaticCore.Excel.CultureInfo);
            int commandBarControlCount = GetCommandBarControlCount(HostCommandBarName);
            int index = 1;
            while (true)
            {
                while (index <= commandBarControlCount)
                {
                    object control = GetCommandControl(commandBar, index);
                    // The tag is cast to string and compared exactly, so only this one tag value
                    // counts as the add-in's menu.
                    if ((string)control.GetType().InvokeMember("Tag", BindingFlags.GetProperty, null, control, null, StaticCore.Excel.CultureInfo) == "JALRANEXCONTEXTMENU")
                    {
                        control.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, control, null, StaticCore.Excel.CultureInfo);
                        object recreatedMenu = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 10 }, StaticCore.Excel.CultureInfo);
                        recreatedMenu.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, recreatedMenu, new object[] { DnaLibrary.CurrentLibrary.Name }, StaticCore.Excel.CultureInfo);
                        recreatedMenu.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, recreatedMenu, new object[] { "JALRANEXCONTEXTMENU" }, StaticCore.Excel.CultureInfo);
                        return recreatedMenu;
                    }
                    else
                    {
                        index++;
                    }
                }
                object newMenu = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 10 }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, newMenu, new object[] { DnaLibrary.CurrentLibrary.Name }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, newMenu, new object[] { "JALRANEXCONTEXTMENU" }, StaticCore.Excel.CultureInfo);
                return newMenu;
            }
        }

        /// <summary>
        /// Deletes any existing bar named "TableQueryCommandBar" and creates it again with
        /// CommandBarAdd, so every call starts from an empty bar. Controls are added in this order:
        /// Edit Query if EditQuery is true, Annotations if command.AnnotationsActive() is true, the
        /// drill entries, the two drilldown buttons, and Detach Table Formula if EditQuery is true.
        /// Returns the new bar.
        /// </summary>
        public static object GetOrCreateTableQueryFieldCommandBar(Command.Item command, string CurrentField, bool EditQuery)
        {
            GC.Collect();
            object commandBar = StaticCore.Excel.CommandBar("TableQueryCommandBar");
            if (commandBar != null)
            {
                commandBar.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, commandBar, null, StaticCore.Excel.CultureInfo);
            }
            commandBar = StaticCore.Excel.CommandBarAdd("TableQueryCommandBar", 5);
            object controls = commandBar.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, commandBar, null, StaticCore.Excel.CultureInfo);
            object control = null;
            if (EditQuery)
            {
                control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("QueryEdit", "Edit Query") }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdEditTableQuery" }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "" }, StaticCore.Excel.CultureInfo);
                // The picture depends on command.mode. A mode not listed here leaves the Edit
                // Query button without a picture.
                switch (command.mode)
                {
                    case QueryMode.Detail:
                        SetCommandControlPicture("QueryModeDetailedReport", control);
                        break;

                    case QueryMode.Summary:
                        SetCommandControlPicture("QueryModeSummaryReport", control);
                        break;

                    case QueryMode.Aggregation:
                        SetCommandControlPicture("QueryModeAggregation", control);
                        break;

                    case QueryMode.Reference:
                        SetCommandControlPicture("QueryModeReference", control);
                        break;
                }
            }
            if (command.AnnotationsActive())
            {
                control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("Annotations", "Annotations") }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdAnnotations" }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "" }, StaticCore.Excel.CultureInfo);
                SetCommandControlPicture("Window_Edit", control);
            }
            if (command.drill != null)
            {
                bool firstDrillControl = true;
                // A Link item produces one control. Every other content type produces two: a
                // drill-through entry and a "[To Sheet]" entry. For example, items [Query "Sales",
                // Link "Web"] give "Sales" running mdDrillThrough("0"), "Sales [To Sheet]" running
                // mdDrillThroughSheet("0"), and "Web" running mdDrillThrough("1").
                for (int i = 0; i < command.drill.items.Count; i++)
                {
                    Command.DrillItem item = command.drill.items[i];
                    int entryCount = 2;
                    if (item.contentType == Command.DrillItem.ContentType.Link)
                    {
                        entryCount = 1;
                    }
                    for (int j = 0; j < entryCount; j++)
                    {
                        string macroPrefix = (j == 0) ? "mdDrillThrough(\"" : "mdDrillThroughSheet(\"";
                        string caption = (j == 0) ? item.title : (item.title + " [To Sheet]");
                        control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                        control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { caption }, StaticCore.Excel.CultureInfo);
                        // The OnAction text is a macro call whose quoted argument is the item's
                        // position in command.drill.items. The handler therefore identifies the
                        // drill item by that index, not by its title.
                        control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { macroPrefix + i.ToString() + "\")" }, StaticCore.Excel.CultureInfo);
                        control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "" }, StaticCore.Excel.CultureInfo);
                        
                        // Query items get DrillThrough on their first entry and TableWriteback on
                        // their "[To Sheet]" entry. Link items get DrillThroughLink. Any other
                        // content type gets no picture.
                        switch (item.contentType)
                        {
                            case Command.DrillItem.ContentType.Link:
                                SetCommandControlPicture("DrillThroughLink", control);
                                break;

                            case Command.DrillItem.ContentType.Query:
                                if (j == 0)
                                {
                                    SetCommandControlPicture("DrillThrough", control);
                                    break;
                                }
                                SetCommandControlPicture("TableWriteback", control);
                                break;
                        }
                        // Only the first drill control starts a group, so the whole drill block
                        // sits under one separator.
                        if (firstDrillControl)
                        {
                            firstDrillControl = false;
                            control.GetType().InvokeMember("BeginGroup", BindingFlags.SetProperty, null, control, new object[] { true }, StaticCore.Excel.CultureInfo);
                        }
                    }
                }
            }
            control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("DrilldownSummary", "Drilldown - Summary") }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdDrillonTableRowSummary" }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "" }, StaticCore.Excel.CultureInfo);
            SetCommandControlPicture("DrilldownSummary", control);
            // Starts a new group, so the two drilldown buttons are separated from the drill
            // entries above them.
            control.GetType().InvokeMember("BeginGroup", BindingFlags.SetProperty, null, control, new object[] { true }, StaticCore.Excel.CultureInfo);
            control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("DrilldownDetailed", "Drilldown - Detailed") }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdDrillonTableRowDetail" }, StaticCore.Excel.CultureInfo);
            control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "" }, StaticCore.Excel.CultureInfo);
            SetCommandControlPicture("DrilldownDetail", control);
            if (EditQuery)
            {
                control = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, control, new object[] { StaticCore.LanguageTextDefGet("DetachTableFormula", "Detach Table Formula") }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, control, new object[] { "mdDetachTableFormulaWithPrompt(\"true\")" }, StaticCore.Excel.CultureInfo);
                control.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, control, new object[] { "" }, StaticCore.Excel.CultureInfo);
                // Starts its own group, keeping Detach Table Formula apart from the drilldown
                // buttons.
                control.GetType().InvokeMember("BeginGroup", BindingFlags.SetProperty, null, control, new object[] { true }, StaticCore.Excel.CultureInfo);
                SetCommandControlPicture("FormulaToValue", control);
            }
            return commandBar;
        }

        /// <summary>
        /// The Expression, DrillLink and SubQuery functions map to fixed keys. Any other function
        /// takes its key from the field in outputItem.details, chosen by the runtime type of
        /// details. Returns "" when details is neither type, including when it is null, because
        /// "is" is false for null.
        /// </summary>
        public static string GetImageKey(Command.OutputItem outputItem)
        {
            switch (outputItem.function)
            {
                case Command.OutputFunction.Expression:
                    return "Expression";

                case Command.OutputFunction.DrillLink:
                    return "DrillLink";

                case Command.OutputFunction.SubQuery:
                    return "QueryBuilder";
            }
            if ((outputItem.details is Command.Objects.ItemDetails))
            {
                return ((Command.Objects.ItemDetails)outputItem.details).field.GetIconKey();
            }
            if ((outputItem.details is galrarix.Query.Editor.ItemDetails))
            {
                return ((galrarix.Query.Editor.ItemDetails)outputItem.details).field.iconKey;
            }
            return "";
        }

        /// <summary>
        /// Builds two bitmaps from the icon returned by Icons.GetIcon: one becomes the Picture and
        /// one becomes the Mask through GettIPictureDispFromPictureMask. The mask is only built
        /// when the picture conversion returned non-null. Mask is set in every case, so a null
        /// picture conversion sets Mask to null. Exceptions are not caught here.
        /// </summary>
        public static void SetCommandControlPicture(string engineKey, object cmdCtrl)
        {
            Icon icon = Icons.GetIcon(engineKey);
            IPictureDisp gettIPictureDispFromPicture = PictureAxHost.GettIPictureDispFromPicture(icon.ToBitmap());
            if (gettIPictureDispFromPicture != null)
            {
                cmdCtrl.GetType().InvokeMember("Picture", BindingFlags.SetProperty, null, cmdCtrl, new object[] { gettIPictureDispFromPicture }, StaticCore.Excel.CultureInfo);
            }
            if (gettIPictureDispFromPicture != null)
            {
                gettIPictureDispFromPicture = PictureAxHost.GettIPictureDispFromPictureMask(icon.ToBitmap());
            }
            cmdCtrl.GetType().InvokeMember("Mask", BindingFlags.SetProperty, null, cmdCtrl, new object[] { gettIPictureDispFromPicture }, StaticCore.Excel.CultureInfo);
            icon = null;
            gettIPictureDispFromPicture = null;
        }

        /// <summary>
        /// Returns 0 on any failure, such as an unknown bar name. The back-to-front loops above
        /// then simply do not run.
        /// </summary>
        public static int GetCommandBarControlCount(string CommandBarName)
        {
            try
            {
                object commandBar = StaticCore.Excel.CommandBar(CommandBarName);
                object controls = commandBar.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, commandBar, null, StaticCore.Excel.CultureInfo);
                return (int)controls.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, controls, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds a control to CommandBar and copies OnAction, Caption, Picture and Mask from
        /// CommandControl, in that order. Style is 1 when IconOnly is true and 3 otherwise. All
        /// errors are swallowed. A failure after the Add leaves the new control in place with only
        /// the properties set before the failure.
        /// </summary>
        public static void CommandControlAdd(object CommandBar, object CommandControl, bool IconOnly)
        {
            try
            {
                object controls = CommandBar.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, CommandBar, null, StaticCore.Excel.CultureInfo);
                object newControl = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                newControl.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, newControl, new object[] { CommandControl.GetType().InvokeMember("OnAction", BindingFlags.GetProperty, null, CommandControl, null, StaticCore.Excel.CultureInfo) }, StaticCore.Excel.CultureInfo);
                newControl.GetType().InvokeMember("Style", BindingFlags.SetProperty, null, newControl, new object[] { IconOnly ? 1 : 3 }, StaticCore.Excel.CultureInfo);
                newControl.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, newControl, new object[] { CommandControl.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, CommandControl, null, StaticCore.Excel.CultureInfo) }, StaticCore.Excel.CultureInfo);
                newControl.GetType().InvokeMember("Picture", BindingFlags.SetProperty, null, newControl, new object[] { CommandControl.GetType().InvokeMember("Picture", BindingFlags.GetProperty, null, CommandControl, null, StaticCore.Excel.CultureInfo) }, StaticCore.Excel.CultureInfo);
                newControl.GetType().InvokeMember("Mask", BindingFlags.SetProperty, null, newControl, new object[] { CommandControl.GetType().InvokeMember("Mask", BindingFlags.GetProperty, null, CommandControl, null, StaticCore.Excel.CultureInfo) }, StaticCore.Excel.CultureInfo);
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Reads Controls as a parameterized property, with the index as its argument, so one call
        /// returns a single control. Callers pass indices from 1 up to the count. Returns null when
        /// the index is out of range or the call fails.
        /// </summary>
        public static object GetCommandControl(object cmdBar, int CommandControlIndex)
        {
            try
            {
                return cmdBar.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, cmdBar, new object[] { CommandControlIndex }, StaticCore.Excel.CultureInfo);
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns "" when the call fails or the caption is not a string, so callers can compare
        /// captions without null checks.
        /// </summary>
        public static string GetCommandControlCaption(object CommandControl)
        {
            try
            {
                return (string)CommandControl.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, CommandControl, null, StaticCore.Excel.CultureInfo);
            }
            catch (Exception exception)
            {
                return "";
            }
        }
    }
}
