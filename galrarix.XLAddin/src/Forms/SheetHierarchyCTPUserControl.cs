/*
 * Shows a workbook's sheets as a tree in a task pane, rebuilds the tree on Excel events, and lets
 * the user activate, hide, recalculate, detach or delete sheets and whole branches. Parent links
 * come from each Worksheet's ParentGUID. UpdateTree lays out the root sheets, and UpdateNode
 * recurses through their children, grouping them under description nodes and adding joined sheets.
 * Tree node Names hold sheet GUID strings, which the button and menu handlers parse back to find
 * the sheet; description nodes use their text as Name, so PruneBranch handles them separately.
 * Handlers are attached to the app-event sink while the control is visible, and detached when it
 * is hidden or disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ExcelDna.Integration;
using galrarix.Library;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Office custom task panes host the control through COM, so the type is exposed to COM.
    /// </summary>
    [ComVisible(true)]
    public class SheetHierarchyCTPUserControl : UserControl, IDisposable
    {
        /// <summary>
        /// Backing store for Workbook; it is read only when the Excel version is 15 or above.
        /// </summary>
        private Workbook __workbook;
        public Workbook Workbook 
        {
            // Below version 15 the pane always works on whichever workbook is active and ignores
            // the stored value; from 15 on, it is tied to the workbook assigned here.
            get  {
                if (StaticCore.Excel.Version < 15) return StaticCore.Excel.ActiveWorkbook;
                else return __workbook;
             }
            set 
            { 
                __workbook = value;
            }
        }
        /// <summary>
        /// Application event helper. Load creates it, SetupEventHandler attaches to and detaches
        /// from its events, and DisposeSink releases it.
        /// </summary>
        private GenericAppEvents_Helper _sink;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnOrphan;
        private System.Windows.Forms.ImageList images;
        private System.Windows.Forms.TreeView tvHier;
        private System.Windows.Forms.Button btnPruneBranch;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnDeleteAll;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem recalculateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unhideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.Button btnRecalcWorkbook;
        private System.Windows.Forms.ToolStripMenuItem deleteBranchToolStripMenuItem;
        private System.Windows.Forms.ImageList imageListMain;

        public SheetHierarchyCTPUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicitly re-implements IDisposable, so a Dispose call made through the interface runs
        /// DisposeSink instead of the Component Dispose path that disposes child components.
        /// </summary>
        void IDisposable.Dispose()
        {
            DisposeSink();
        }

        private void DisposeSink()
        {
            // Handlers are detached before the sink is disposed and nulled, so a second call does
            // nothing.
            if (_sink != null)
            {
                SetupEventHandler(false);
                _sink.Dispose();
                _sink = null;
            }
        }

        private void SheetHierarchyCTPUserControl_VisibleChanged(object sender, EventArgs e)
        {

            // The pane only listens to workbook events while it is shown, and it rebuilds the tree
            // each time it becomes visible so that changes made while hidden are picked up.
            SetupEventHandler(this.Visible);
            if (this.Visible) UpdateTree();
        }

        /// <summary>
        /// Assumes _sink has already been created in Load; with a null sink both branches throw.
        /// </summary>
        public void SetupEventHandler(bool enable)
        {
            if (enable)
            {
                _sink._WorkbookActivate += _sink__WorkbookActivate;
                _sink._Workbook_NewSheet += _sink__Workbook_NewSheet;
                _sink._Workbook_BeforeClose += _sink__Workbook_BeforeClose;
            }
            else
            {
                _sink._WorkbookActivate -= _sink__WorkbookActivate;
                _sink._Workbook_NewSheet -= _sink__Workbook_NewSheet;
                _sink._Workbook_BeforeClose -= _sink__Workbook_BeforeClose;
            }
        }

        private void _sink__Workbook_BeforeClose(object sender, EventArgs e)
        {
            // Ignores close events for other workbooks. When this.Workbook is null the active
            // workbook's pane is closed instead.
            if (!EventIsForThisWorkbook(new Workbook((e as Workbook_BeforeCloseArgs).Workbook))) return;
            Workbook wbk = this.Workbook;
            if (wbk == null) wbk = StaticCore.Excel.ActiveWorkbook;
            CTPManager.CloseTreePane(wbk);
        }

        private bool EventIsForThisWorkbook(Workbook wb)
        {
            // Below version 15 there is one pane for all workbooks, so every event counts; from 15
            // on, workbooks are matched by GUID and an unset Workbook matches nothing.
            if (StaticCore.Excel.Version < 15) return true;
            if (this.Workbook == null) return false;

            return this.Workbook.GUID == wb.GUID;
        }

        private void _sink__Workbook_NewSheet(object sender, EventArgs e)
        {
            // No rebuild while StaticCore.RefreshingSplit is set, so sheets added during that work
            // do not each trigger a tree rebuild.
            if (StaticCore.RefreshingSplit) return;
            if (EventIsForThisWorkbook(new Workbook((e as Workbook_NewSheetEventArgs).Workbook)))
            {
                UpdateTree();
            }
        }

        private void _sink__WorkbookActivate(object sender, EventArgs e)
        {
            // Same guard as for new sheets: activation during a split refresh leaves the tree
            // untouched.
            if (StaticCore.RefreshingSplit) return;
            if (EventIsForThisWorkbook(new Workbook((e as WorkbookActivateEventArgs).Workbook)))
            {
                UpdateTree();
            }
        }

        /// <summary>
        /// Rebuilds the whole tree. Any exception is swallowed, which can leave the tree partly
        /// filled.
        /// </summary>
        public void UpdateTree()
        {
            try
            {
                if (this.Workbook == null) return;
                // This one enumerator is reset and shared by every recursive UpdateNode call.
                IEnumerator<Worksheet> wrksheets = this.Workbook.Worksheets.GetEnumerator();
                List<string> ParentRootNodes = new List<string>();

                //Store selected Node
                string selectedGuid = "";
                if (tvHier.SelectedNode != null)
                    selectedGuid = tvHier.SelectedNode.Name;

                tvHier.Nodes.Clear();

                // Parent links are checked against this list, so a sheet whose parent no longer
                // exists is shown as a root.
                List<Guid> AllSheetGuids = this.Workbook.Worksheets.Select(o => o.GUID).Distinct().ToList();

                wrksheets.Reset();
                while (wrksheets.MoveNext())
                {
                    Guid CurrentSheetGuid = wrksheets.Current.GUID;
                    Guid CurrentRootGuid = wrksheets.Current.ParentGUID;

                    object mdSheetRecalcTimeSec = wrksheets.Current.GetCustomProperty("mdSheetRecalcTimeSec");


                    if (wrksheets.Current.Visible == 2) continue; //2-Very Hidden (Calc Hidden)
                    // A sheet becomes a root when its ParentGUID is empty, or points to a GUID not
                    // present in the workbook.
                    if (CurrentRootGuid != Guid.Empty && AllSheetGuids.Contains(CurrentRootGuid)) continue; // parent already added
                    TreeNode Parent = tvHier.Nodes.Add(CurrentSheetGuid.ToString(), wrksheets.Current.Name, 0);
                    if (mdSheetRecalcTimeSec != null)
                    {
                        // The stored seconds are rounded to a short, e.g. 3725.0 becomes 3725 and
                        // shows as 01:02:05. Values above 32767 throw and end the rebuild through
                        // the outer catch.
                        Int16 SecondsTaken = Convert.ToInt16(Convert.ToDouble(mdSheetRecalcTimeSec));
                        Parent.ToolTipText = StaticCore.LanguageTextDefGet("ReportExtractTime", "Extract Time : ") + " " + string.Format("{0:hh\\:mm\\:ss}", new TimeSpan(0, 0, SecondsTaken));
                    }

                    Parent.ImageIndex = 0;
                    // Visible 0 is a hidden sheet, shown greyed.
                    if (wrksheets.Current.Visible == 0) Parent.ForeColor = Color.Gray;
                    ParentRootNodes.Add(CurrentSheetGuid.ToString());
                }


                foreach (string RootNode in ParentRootNodes)
                {
                    // Each root's descendants are added only after all roots exist, since
                    // UpdateNode resets the shared enumerator.
                    UpdateNode(RootNode, wrksheets);
                }

                tvHier.ExpandAll();
                // Activate Current Node
                if (selectedGuid != "")
                {
                    string SelectedGuid = StaticCore.Excel.ActiveCell.Parent.GUID.ToString();
                    var n = tvHier.Nodes.Find(SelectedGuid, true).FirstOrDefault();
                    if (n != null)
                    {
                        n.EnsureVisible();
                        tvHier.SelectedNode = n;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Adds every sheet whose ParentGUID equals GUID under the node named GUID, plus the sheets
        /// that node's own sheet joins, then recurses into each child added.
        /// </summary>
        private void UpdateNode(string GUID, IEnumerator<Worksheet> wks)
        {
            // Searches the whole tree, so GUID may name a node at any depth; an unknown GUID adds
            // nothing.
            TreeNode Parent = tvHier.Nodes.Find(GUID, true).FirstOrDefault();
            TreeNode ParentRoot = Parent;

            if (Parent == null) return;

            // Restarts the shared enumerator, so recursive calls cannot run inside this loop
            // without breaking it.
            wks.Reset();
            List<string> nodes = new List<string>();

            while (wks.MoveNext())
            {
                Guid RootGUID = wks.Current.ParentGUID;
                object mdTableExtract = wks.Current.GetCustomProperty("mdTableExtract");
                // Join entries are the custom properties whose key starts with
                // "mdtableextractjoin:", compared case-insensitively.
                List<KeyValuePair<string, string>> mdSheetJoins = wks.Current.GetCustomProperties().Where(o => o.Key.ToLower().StartsWith("mdtableextractjoin:")).ToList();

                // Sheets with neither a parent nor joins cannot belong under any node.
                if (RootGUID == Guid.Empty && mdSheetJoins.Count == 0) continue;

                if (RootGUID.ToString() == GUID)
                {

                    object Description = wks.Current.GetCustomProperty("mdDescription");
                    object mdSheetRecalcTimeSec = wks.Current.GetCustomProperty("mdSheetRecalcTimeSec");
                    object mdNotes = wks.Current.GetCustomProperty("mdNotes");
                    object mdSplitUniqueKey = wks.Current.GetCustomProperty("mdSplitUniqueKey");

                    // Without a description the child goes directly under the parent node.
                    if (Description == null)
                    {
                        ParentRoot = Parent;
                        Description = "";
                    }
                    else
                    {
                        // Searches only direct children, so siblings with the same description
                        // share one group node, keyed by the description text and carrying its
                        // notes and split key.
                        TreeNode[] trs = Parent.Nodes.Find(Description.ToString(), false);
                        if (trs.Count() > 0)
                            ParentRoot = trs[0];
                        else
                        {
                            ParentRoot = Parent.Nodes.Add(Description.ToString(), Description.ToString(), 1);
                            ParentRoot.SelectedImageIndex = ParentRoot.ImageIndex = 1;
                            ParentRoot.ToolTipText = mdNotes == null ? "" : mdNotes.ToString();
                            // PruneBranch reads this Tag when a group node is selected, to delete
                            // just that split's sheets.
                            ParentRoot.Tag = mdSplitUniqueKey;
                        }
                    }

                    Guid ChildGuid = wks.Current.GUID;
                    TreeNode Node = ParentRoot.Nodes.Add(ChildGuid.ToString(), wks.Current.Name, 1);
                    // Image 2 marks a sheet carrying a split key; image 1 is a plain child.
                    Node.SelectedImageIndex = Node.ImageIndex = mdSplitUniqueKey == null ? 1 : 2;
                    // A missing time property converts to 0, giving 00:00:00.
                    Int16 SecondsTaken = Convert.ToInt16(Convert.ToDouble(mdSheetRecalcTimeSec));
                    Node.ToolTipText = StaticCore.LanguageTextDefGet("ReportExtractTime", "Extract Time : ") + " " + string.Format("{0:hh\\:mm\\:ss}", new TimeSpan(0, 0, SecondsTaken));

                    if (wks.Current.Visible == 0) Node.ForeColor = Color.Gray;
                    nodes.Add(ChildGuid.ToString());
                }
                if (mdSheetJoins.Count != 0)
                {
                    Guid sGuid = wks.Current.GUID;
                    // Joins are resolved only when the joining sheet is the node being expanded,
                    // so they appear directly under that node and not under a group node.
                    if (sGuid.ToString() == GUID)
                        foreach (Worksheet joinedSheets in wks.Current.Parent.Worksheets)
                        {
                            foreach (var sheetJoin in mdSheetJoins)
                            {
                                var mdTableExtractToMatch = joinedSheets.GetCustomProperty("mdTableExtract");
                                // A join matches a sheet when the join key ends with that sheet's
                                // mdTableExtract text; for example, the key
                                // "mdTableExtractJoin:Sales" matches a sheet whose mdTableExtract
                                // is "Sales".
                                if (mdTableExtractToMatch != null && sheetJoin.Key.EndsWith(mdTableExtractToMatch.ToString()))
                                {
                                    Guid ChildGuid = joinedSheets.GUID;
                                    TreeNode Node = Parent.Nodes.Add(ChildGuid.ToString(), joinedSheets.Name, 1);
                                    Node.SelectedImageIndex = Node.ImageIndex = 1;
                                    Int16 SecondsTaken = Convert.ToInt16(Convert.ToDouble(joinedSheets.GetCustomProperty("mdSheetRecalcTimeSec")));
                                    Node.ToolTipText = StaticCore.LanguageTextDefGet("ReportExtractTime", "Extract Time : ") + " " + string.Format("{0:hh\\:mm\\:ss}", new TimeSpan(0, 0, SecondsTaken));
                                    // The greying follows the visibility of the joining sheet, not
                                    // of the joined one.
                                    if (wks.Current.Visible == 0) Node.ForeColor = Color.Gray;
                                }
                            }
                        }
                }
            }



            // Recursion runs after the loop so each level finishes with the enumerator before the
            // next reset.
            foreach (string node in nodes)
            {
                UpdateNode(node, wks);
            }
        }

        private void btnRemoveChildren_Click(object sender, EventArgs e)
        {
            // Alerts are turned off so Excel deletes sheets without asking, and the previous
            // setting is restored afterwards.
            Boolean dpa = StaticCore.Excel.DisplayAlerts;
            StaticCore.Excel.DisplayAlerts = false;
            try
            {
                IEnumerator<Worksheet> wrksheets = this.Workbook.Worksheets.GetEnumerator();
                // Sheets are copied to a list first, so deletions do not disturb the enumeration.
                List<Worksheet> DeleteSheets = new List<Worksheet>();

                while (wrksheets.MoveNext())
                {
                    DeleteSheets.Add(wrksheets.Current);
                }

                foreach (Worksheet s in DeleteSheets)
                {
                    // Removes every sheet that has a parent, keeping only root sheets.
                    if (s.ParentGUID != Guid.Empty) s.Delete();
                }

                UpdateTree();
            }
            catch (Exception)
            { }

            StaticCore.Excel.DisplayAlerts = dpa;
        }

        private void btnPruneBranch_Click(object sender, EventArgs e)
        {
            PruneBranch();
        }

        /// <summary>
        /// Deletes the descendants of the selected node; the selected sheet itself is kept.
        /// </summary>
        private void PruneBranch()
        {
            if (tvHier.SelectedNode != null)
            {
                try
                {
                    // Sheet nodes have a GUID Name. Group nodes have description text, so this
                    // parse throws and control passes to the catch.
                    Guid guid = new Guid(tvHier.SelectedNode.Name);
                    PruneTree(this.Workbook, guid, null);
                    UpdateTree();
                }
                catch
                {
                    // For a group node, the parent sheet's GUID and the split key in Tag restrict
                    // the deletion to that split; a group with no Tag deletes nothing.
                    Guid guid = new Guid(tvHier.SelectedNode.Parent.Name);
                    if (tvHier.SelectedNode.Tag == null) return;
                    string mdSplitUniqueKey = tvHier.SelectedNode.Tag.ToString();
                    PruneTree(this.Workbook, guid, mdSplitUniqueKey);
                    UpdateTree();
                }
            }
        }

        /// <summary>
        /// Deletes every sheet with a non-empty ParentGUID under suppressed alerts. The first
        /// failure stops the loop.
        /// </summary>
        internal static void PruneAllTree(Workbook Wbk)
        {
            Boolean dpa = StaticCore.Excel.DisplayAlerts;
            StaticCore.Excel.DisplayAlerts = false;
            try
            {
                foreach (var item in Wbk.Worksheets)
                {
                    Worksheet parentSheet = item;
                    if (parentSheet.ParentGUID != Guid.Empty) parentSheet.Delete();
                }
            }
            catch
            { }
            StaticCore.Excel.DisplayAlerts = dpa;
        }

        /// <summary>
        /// A null SheetActionKey deletes all descendants of ParentGUID's sheet; otherwise it
        /// deletes only those whose mdSplitUniqueKey equals the key, each together with its own
        /// descendants.
        /// </summary>
        internal static void PruneTree(Workbook Wbk, Guid ParentGUID, string SheetActionKey)
        {
            Boolean dpa = StaticCore.Excel.DisplayAlerts;
            StaticCore.Excel.DisplayAlerts = false;

            try
            {
                foreach (Worksheet item in Functions.FindWorkSheetByGUID(ParentGUID.ToString(), Wbk).Decendents)
                {
                    Worksheet parentSheet = item;
                    // Per-sheet try, so one failed delete or a missing split key does not stop the
                    // rest.
                    try
                    {
                        if (SheetActionKey == null)
                        {
                            foreach (Worksheet child in parentSheet.Decendents)
                            {
                                child.Delete();
                            }
                            parentSheet.Delete();
                        }
                        else
                            if (parentSheet.GetCustomProperty("mdSplitUniqueKey").ToString() == SheetActionKey)
                        {
                            foreach (Worksheet child in parentSheet.Decendents)
                            {
                                child.Delete();
                            }
                            parentSheet.Delete();
                        }

                    }
                    catch
                    { }
                }
            }
            catch
            { }
            finally
            { StaticCore.Excel.DisplayAlerts = dpa; }
        }




        /// <summary>
        /// Selecting a node activates its sheet. Group nodes fail the GUID parse and nodes with no
        /// matching sheet fail on Activate; both are ignored.
        /// </summary>
        private void tvHier_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                Guid RootGuid = new Guid(e.Node.Name.ToString());
                Worksheet Sheet = FindWorkSheetByGUID(RootGuid.ToString());
                Sheet.Activate();
                RootGuid = Sheet.RootGUID;
            }
            catch
            {}
        }

        /// <summary>
        /// Matches on the GUID's string form, which is also how node Names are built, and returns
        /// null when no sheet matches.
        /// </summary>
        private Worksheet FindWorkSheetByGUID(string GUID)
        {
            Worksheet RetVal = null;
            IEnumerator<Worksheet> wrksheets = this.Workbook.Worksheets.GetEnumerator();
            while (wrksheets.MoveNext())
            {
                Guid SheetGuid = wrksheets.Current.GUID;
                if (GUID == SheetGuid.ToString())
                {
                    RetVal = wrksheets.Current;
                    break;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Detaches the selected sheet to root level: it clears the parent link and metadata,
        /// blanks formulas containing "=mdsplit", appends "(E)" to the name and empties the split
        /// registers.
        /// </summary>
        private void btnOrphan_Click(object sender, EventArgs e)
        {
            try
            {
                Guid RootGuid = new Guid(tvHier.SelectedNode.Name);
                Worksheet Sheet = FindWorkSheetByGUID(RootGuid.ToString());
                Sheet.ParentGUID = Guid.Empty;
                Sheet.SetCustomProperty("mdDescription", "");
                Sheet.SetCustomProperty("mdNotes", "");
                Sheet.SetCustomProperty("mdSplitUniqueKey", "");
                // SpecialCells limits the scan to formula cells; the test is lowercase, so any
                // casing of the function matches.
                Sheet.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells().Where(o => o.Formula.ToString().ToLower().Contains("=mdsplit")).ToList().ForEach(o => { o.Formula = ""; });
                // A name pushed past Excel's sheet-name limit throws here, and the earlier changes
                // remain.
                Sheet.Name = Sheet.Name + "(E)"; //Elevated etc
                StaticCore.SheetSplitRegister.Clear();
                StaticCore.SplitRowColumnRegister.Clear();
                UpdateTree();
            }
            catch {}
        }

        /// <summary>
        /// Builds the event sink and the button icons. Localised texts are applied only when
        /// StaticCore.Gateway(false) returns non-null; otherwise the designer's English texts stay.
        /// </summary>
        private void SheetHierarchyCTPUserControl_Load(object sender, EventArgs e)
        {
            try
            {
                _sink = new GenericAppEvents_Helper(ExcelDnaUtil.Application);
                if (StaticCore.Gateway(false) != null)
                {
                    StaticCore.LanguageClassCheck();
                    if (StaticCore._localization != null) StaticCore._localization.TranslateWinForm(this, null);
                    deleteToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("SheetDelete", "Delete Sheet");
                    deleteBranchToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("BranchDelete", "Delete Branch");
                    unhideToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("ItemUnhide", "Unhide");
                    hideToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("ItemHide", "Hide");
                    recalculateToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("ExcelRecalculateSheet", "Recalculate Sheet");
                    toolTip1.SetToolTip(btnRecalcWorkbook, StaticCore.LanguageTextDefGet("ExcelWorkbookRecalculate", "Recalculate Workbook"));
                    toolTip1.SetToolTip(btnPruneBranch, StaticCore.LanguageTextDefGet("BranchDelete", "Delete Branch"));
                    toolTip1.SetToolTip(btnPruneBranch, StaticCore.LanguageTextDefGet("BranchDelete", "Delete Branch"));
                    toolTip1.SetToolTip(btnDeleteAll, StaticCore.LanguageTextDefGet("BranchDeleteAll", "Delete All Branches"));
                    toolTip1.SetToolTip(btnRefresh, StaticCore.LanguageTextDefGet("TreeRefresh", "Refresh Tree"));
                    toolTip1.SetToolTip(btnOrphan, StaticCore.LanguageTextDefGet("ExcelSheetEvevateToRootLevel", "Elevate sheet to root level"));
                }
                DpiScaling.GetDPI(this);

                // The image keys assigned below must exist in the list that this call fills.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                btnOrphan.ImageList = imageListMain;
                btnOrphan.ImageKey = "ArrowLeftRound";
                btnPruneBranch.ImageList = imageListMain;
                btnPruneBranch.ImageKey = "Delete";
                btnDeleteAll.ImageList = imageListMain;
                btnDeleteAll.ImageKey = "StatusRed";
                btnRefresh.ImageList = imageListMain;
                btnRefresh.ImageKey = "Refresh";
                btnRecalcWorkbook.ImageList = imageListMain;
                btnRecalcWorkbook.ImageKey = "Expression";
            }
            catch {}
        }
        /// <summary>
        /// The registers are emptied on both sides of the deletion, then the tree is rebuilt.
        /// </summary>
        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            StaticCore.SheetSplitRegister.Clear();
            StaticCore.SplitRowColumnRegister.Clear();
            StaticCore.SuppressRowsColsRegister.Clear();
            PruneAllTree(this.Workbook);
            StaticCore.SheetSplitRegister.Clear();
            StaticCore.SplitRowColumnRegister.Clear();
            StaticCore.SuppressRowsColsRegister.Clear();
            UpdateTree();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            UpdateTree();
        }

        private void recalculateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Guid RootGuid = new Guid(tvHier.SelectedNode.Name.ToString());
                Worksheet Sheet = FindWorkSheetByGUID(RootGuid.ToString());
                // The wrapper from the lookup is disposed after the recalculation.
                Menus.mdRecalcWorksheet(Sheet);
                Sheet.Dispose();
            }
            catch
            { }
        }

        private void hideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Guid RootGuid = new Guid(tvHier.SelectedNode.Name.ToString());
                Worksheet Sheet = FindWorkSheetByGUID(RootGuid.ToString());
                // 0 hides the sheet; UpdateTree then shows it greyed.
                Sheet.Visible = 0;
                UpdateTree();
            }
            catch
            { }
        }

        private void unhideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Guid RootGuid = new Guid(tvHier.SelectedNode.Name.ToString());
                Worksheet Sheet = FindWorkSheetByGUID(RootGuid.ToString());
                // -1 makes the sheet visible.
                Sheet.Visible = -1;
                UpdateTree();
            }
            catch
            { }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try {
                // The sheet is resolved before PruneBranch runs, so it is still found; its
                // descendants go first, then the sheet itself.
                Guid RootGuid = new Guid(tvHier.SelectedNode.Name.ToString());
                Worksheet Sheet = FindWorkSheetByGUID(RootGuid.ToString());
                PruneBranch();
                Sheet.Delete();
                UpdateTree();
            }
            catch 
            { }
        }

        private void btnRecalcWorkbook_Click(object sender, EventArgs e)
        {
            Menus.mdRecalcActiveWorkbook();
        }

        private void deleteBranchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PruneBranch();
        }

        /// <summary>
        /// Any mouse button selects the node under the pointer, so the context menu acts on the
        /// clicked node. This also fires AfterSelect, which activates that sheet.
        /// </summary>
        private void tvHier_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode TV = tvHier.HitTest(e.Location).Node != null ? tvHier.HitTest(e.Location).Node : null;
            if (TV != null)
            {
                tvHier.SelectedNode = TV;
            }
        }

        /// <summary>
        /// Has no effect; InitializeComponent wires the Leave event to it.
        /// </summary>
        private void SheetHierarchyCTPUserControl_Leave(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// Disposes designer components, including both image lists, the tooltip and the context
        /// menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The images list supplies indexes 0 to 2 used by UpdateTree and
        /// UpdateNode, and tvHier gets the context menu and the select and mouse-down handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SheetHierarchyCTPUserControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnRecalcWorkbook = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.btnPruneBranch = new System.Windows.Forms.Button();
            this.btnOrphan = new System.Windows.Forms.Button();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.tvHier = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.recalculateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unhideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteBranchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnRecalcWorkbook);
            this.panel1.Controls.Add(this.btnRefresh);
            this.panel1.Controls.Add(this.btnDeleteAll);
            this.panel1.Controls.Add(this.btnPruneBranch);
            this.panel1.Controls.Add(this.btnOrphan);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(210, 33);
            this.panel1.TabIndex = 0;
            // 
            // btnRecalcWorkbook
            // 
            this.btnRecalcWorkbook.Image = galrarix.XLAddin.Properties.Resources.calculator;
            this.btnRecalcWorkbook.Location = new System.Drawing.Point(143, 4);
            this.btnRecalcWorkbook.Name = "btnRecalcWorkbook";
            this.btnRecalcWorkbook.Size = new System.Drawing.Size(29, 23);
            this.btnRecalcWorkbook.TabIndex = 5;
            this.toolTip1.SetToolTip(this.btnRecalcWorkbook, "Recalculate Workbook");
            this.btnRecalcWorkbook.UseVisualStyleBackColor = true;
            this.btnRecalcWorkbook.Click += new System.EventHandler(this.btnRecalcWorkbook_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = galrarix.XLAddin.Properties.Resources.refresh;
            this.btnRefresh.Location = new System.Drawing.Point(108, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(29, 23);
            this.btnRefresh.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnRefresh, "Refresh Tree");
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.Image = galrarix.XLAddin.Properties.Resources.nav_plain_red;
            this.btnDeleteAll.Location = new System.Drawing.Point(73, 4);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(29, 23);
            this.btnDeleteAll.TabIndex = 3;
            this.toolTip1.SetToolTip(this.btnDeleteAll, "Delete All Branches");
            this.btnDeleteAll.UseVisualStyleBackColor = true;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // 
            // btnPruneBranch
            // 
            this.btnPruneBranch.Image = galrarix.XLAddin.Properties.Resources.delete;
            this.btnPruneBranch.Location = new System.Drawing.Point(38, 4);
            this.btnPruneBranch.Name = "btnPruneBranch";
            this.btnPruneBranch.Size = new System.Drawing.Size(29, 23);
            this.btnPruneBranch.TabIndex = 2;
            this.toolTip1.SetToolTip(this.btnPruneBranch, "Delete Branch");
            this.btnPruneBranch.UseVisualStyleBackColor = true;
            this.btnPruneBranch.Click += new System.EventHandler(this.btnPruneBranch_Click);
            // 
            // btnOrphan
            // 
            this.btnOrphan.Image = galrarix.XLAddin.Properties.Resources.nav_left_blue;
            this.btnOrphan.Location = new System.Drawing.Point(3, 4);
            this.btnOrphan.Name = "btnOrphan";
            this.btnOrphan.Size = new System.Drawing.Size(29, 23);
            this.btnOrphan.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnOrphan, "Elevate sheet to root level");
            this.btnOrphan.UseVisualStyleBackColor = true;
            this.btnOrphan.Click += new System.EventHandler(this.btnOrphan_Click);
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            this.images.Images.SetKeyName(0, "Excel.ico");
            this.images.Images.SetKeyName(1, "table_sql.ico");
            this.images.Images.SetKeyName(2, "table_sql_run.ico");
            // 
            // tvHier
            // 
            this.tvHier.ContextMenuStrip = this.contextMenuStrip1;
            this.tvHier.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvHier.HideSelection = false;
            this.tvHier.ImageIndex = 0;
            this.tvHier.ImageList = this.images;
            this.tvHier.Location = new System.Drawing.Point(0, 33);
            this.tvHier.Name = "tvHier";
            this.tvHier.SelectedImageIndex = 0;
            this.tvHier.ShowNodeToolTips = true;
            this.tvHier.Size = new System.Drawing.Size(210, 573);
            this.tvHier.TabIndex = 2;
            this.tvHier.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvHier_AfterSelect);
            this.tvHier.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvHier_MouseDown);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.recalculateToolStripMenuItem,
            this.hideToolStripMenuItem,
            this.unhideToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.deleteBranchToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(167, 114);
            // 
            // recalculateToolStripMenuItem
            // 
            this.recalculateToolStripMenuItem.Name = "recalculateToolStripMenuItem";
            this.recalculateToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.recalculateToolStripMenuItem.Text = "Recalculate Sheet";
            this.recalculateToolStripMenuItem.Click += new System.EventHandler(this.recalculateToolStripMenuItem_Click);
            // 
            // hideToolStripMenuItem
            // 
            this.hideToolStripMenuItem.Name = "hideToolStripMenuItem";
            this.hideToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.hideToolStripMenuItem.Text = "Hide";
            this.hideToolStripMenuItem.Click += new System.EventHandler(this.hideToolStripMenuItem_Click);
            // 
            // unhideToolStripMenuItem
            // 
            this.unhideToolStripMenuItem.Name = "unhideToolStripMenuItem";
            this.unhideToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.unhideToolStripMenuItem.Text = "Unhide";
            this.unhideToolStripMenuItem.Click += new System.EventHandler(this.unhideToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.deleteToolStripMenuItem.Text = "Delete Sheet";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // deleteBranchToolStripMenuItem
            // 
            this.deleteBranchToolStripMenuItem.Name = "deleteBranchToolStripMenuItem";
            this.deleteBranchToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.deleteBranchToolStripMenuItem.Text = "Delete Branch";
            this.deleteBranchToolStripMenuItem.Click += new System.EventHandler(this.deleteBranchToolStripMenuItem_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SheetHierarchyCTPUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tvHier);
            this.Controls.Add(this.panel1);
            this.Name = "SheetHierarchyCTPUserControl";
            this.Size = new System.Drawing.Size(210, 606);
            this.Load += new System.EventHandler(this.SheetHierarchyCTPUserControl_Load);
            this.VisibleChanged += new System.EventHandler(this.SheetHierarchyCTPUserControl_VisibleChanged);
            this.Leave += new System.EventHandler(this.SheetHierarchyCTPUserControl_Leave);
            this.panel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
