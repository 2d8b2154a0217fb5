// Stand-in for Excel-DNA's ExcelDna.Integration.CustomUI (ribbon base class, ribbon callbacks' control/UI handles,
// custom task panes, command bars): the members galrarix.XLAddin calls. Command bars and task panes are kept in memory.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

namespace ExcelDna.Integration.CustomUI
{
    public interface IRibbonControl
    {
        string Id { get; }
        string Tag { get; }
    }

    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string controlId);
    }

    public class ExcelRibbon
    {
        public virtual string GetCustomUI(string RibbonID) { return null; }
        public virtual object LoadImage(string imageId) { return null; }

        /// <summary>Runs the macro named in the control's tag, as Excel's Application.Run does.</summary>
        public void RunTagMacro(IRibbonControl control)
        {
            if (control != null && !string.IsNullOrEmpty(control.Tag))
                Host.Run(control.Tag);
        }
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4
    }

    public delegate void CustomTaskPaneEvents_DockPositionStateChangeEventHandler(CustomTaskPane CustomTaskPaneInst);
    public delegate void CustomTaskPaneEvents_VisibleStateChangeEventHandler(CustomTaskPane CustomTaskPaneInst);

    /// <summary>A task pane holding a user control; the host has no window frame for it, so it keeps its state and creates the control when shown.</summary>
    public class CustomTaskPane
    {
        bool _visible;
        MsoCTPDockPosition _dock = MsoCTPDockPosition.msoCTPDockPositionRight;
        public object ContentControl { get; internal set; }
        public string Title { get; internal set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) return;
                _visible = value;
                // Excel creates the pane's control when it first shows the pane: its Load runs.
                if (value) (ContentControl as System.Windows.Forms.Control)?.CreateControl();
                VisibleStateChange?.Invoke(this);
            }
        }
        public MsoCTPDockPosition DockPosition
        {
            get { return _dock; }
            set { if (_dock != value) { _dock = value; DockPositionStateChange?.Invoke(this); } }
        }
        public event CustomTaskPaneEvents_DockPositionStateChangeEventHandler DockPositionStateChange;
        public event CustomTaskPaneEvents_VisibleStateChangeEventHandler VisibleStateChange;
        public void Delete()
        {
            (ContentControl as IDisposable)?.Dispose();
            ContentControl = null;
        }
    }

    public static class CustomTaskPaneFactory
    {
        public static CustomTaskPane CreateCustomTaskPane(Type userControlType, string title)
        {
            return new CustomTaskPane { ContentControl = Activator.CreateInstance(userControlType), Title = title };
        }
    }

    public delegate Bitmap GetImageDelegate(string imageName);

    /// <summary>An Office command bar control; text properties read "" when not set, as Office's do.</summary>
    public class CommandBarControl
    {
        public string Caption { get; set; } = "";
        public string Tag { get; set; } = "";
        public string OnAction { get; set; } = "";
        public bool BeginGroup { get; set; }
        public int Style { get; set; }
        public object Picture { get; set; }
        public object Mask { get; set; }
        internal CommandBarControls Owner;
        public void Delete() { Owner?.Remove(this); }
        public object GetComObject() { return this; }
    }

    public class CommandBarPopup : CommandBarControl
    {
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public class CommandBarControls
    {
        readonly List<CommandBarControl> _items = new List<CommandBarControl>();
        public int Count() { return _items.Count; }
        /// <summary>1-based, as Office collections are.</summary>
        public CommandBarControl this[int index] { get { return _items[index - 1]; } }
        internal CommandBarControl Add(CommandBarControl c) { c.Owner = this; _items.Add(c); return c; }
        /// <summary>A new control at the end: msoControlPopup (10) or a button.</summary>
        public CommandBarControl Add(object type) { return Add(Convert.ToInt32(type) == 10 ? new CommandBarPopup() : new CommandBarControl()); }
        internal void Remove(CommandBarControl c) { _items.Remove(c); }
    }

    public class CommandBar
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; } = new CommandBarControls();
        public void Delete() { ExcelCommandBarUtil.Bars.Remove(this); }
    }

    public class CommandBars
    {
        readonly List<CommandBar> _bars;
        internal CommandBars(List<CommandBar> bars) { _bars = bars; }
        public int Count { get { return _bars.Count; } }
        /// <summary>1-based, as Office collections are.</summary>
        public CommandBar this[int index] { get { return _bars[index - 1]; } }
        public CommandBar this[string name] { get { return _bars.Find(b => b.Name == name); } }
        /// <summary>A new bar; a name already in use is refused, as Office does.</summary>
        public CommandBar Add(string name)
        {
            if (this[name] != null) throw new ArgumentException("A command bar named " + name + " exists");
            var bar = new CommandBar { Name = name };
            _bars.Add(bar);
            return bar;
        }
    }

    public static class ExcelCommandBarUtil
    {
        internal static readonly List<CommandBar> Bars = new List<CommandBar>();
        static readonly List<CommandBarControl> _loaded = new List<CommandBarControl>();

        public static CommandBars GetCommandBars() { return new CommandBars(Bars); }

        /// <summary>Reads the &lt;commandBars&gt; XML: each commandBar (created when missing) gets its buttons and popups.</summary>
        public static void LoadCommandBars(string xml, GetImageDelegate getImage)
        {
            XElement root = XElement.Parse(xml);
            foreach (XElement bar in root.Descendants())
            {
                if (bar.Name.LocalName != "commandBar") continue;
                string name = (string)bar.Attribute("name");
                CommandBar cb = Bars.Find(b => b.Name == name);
                if (cb == null) { cb = new CommandBar { Name = name }; Bars.Add(cb); }
                AddControls(bar, cb.Controls);
            }
        }

        static void AddControls(XElement parent, CommandBarControls into)
        {
            foreach (XElement e in parent.Elements())
            {
                CommandBarControl c;
                if (e.Name.LocalName == "popup") c = new CommandBarPopup();
                else if (e.Name.LocalName == "button") c = new CommandBarControl();
                else continue;
                c.Caption = (string)e.Attribute("caption") ?? "";
                c.Tag = (string)e.Attribute("tag") ?? "";
                c.OnAction = (string)e.Attribute("onAction") ?? "";
                c.BeginGroup = (string)e.Attribute("beginGroup") == "true";
                into.Add(c);
                _loaded.Add(c);
                if (c is CommandBarPopup p) AddControls(e, p.Controls);
            }
        }

        public static void UnloadCommandBars()
        {
            foreach (CommandBarControl c in _loaded) c.Delete();
            _loaded.Clear();
        }
    }
}
