/*
 * Builds a lazily expanded audit tree in a WinForms TreeView from lists of mdAuditorRange items.
 * AddMainNodes splits a list into category nodes (worksheets, queries, formulas, ranges, products,
 * tables, macros, button types, writebacks). AddChildren creates one AuditTreeNodeAuto per group
 * inside each category, holding that group's items and a placeholder child. When a node first
 * expands, TreeView_BeforeExpand swaps the placeholder for another AddMainNodes pass over that
 * node's own items, so categories nest as the user drills down. TreeView_AfterSelect selects the
 * matching cells or sheet, or shows the property buttons for attribute leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{

    internal class AuditTreeNodeAuto : System.Windows.Forms.TreeNode
    {
        /// <summary>
        /// Set once the placeholder has been replaced, so later expansions skip rebuilding and
        /// never remove a real child.
        /// </summary>
        public bool _Explored { get ; set ; }
        /// <summary>
        /// The audit items this node groups; counted for the label and re-grouped when the node is
        /// expanded.
        /// </summary>
        public List<mdAuditorRange> _Children { get; set; }

        public AuditTreeNodeAuto()
        {

        }

        /// <summary>
        /// Children must not be null, because Count is read at once. With "Sheet1" and 3 children
        /// the label is "Sheet1 : 3"; with none it is just "Sheet1".
        /// </summary>
        public AuditTreeNodeAuto(string Text, List<mdAuditorRange> Children, int ImageIndex)
        {
            // A fresh GUID gives each node a unique key even when labels repeat across categories.
            this.Name = Guid.NewGuid().ToString();                  
            _Children = Children;
            this.Text = Text + (_Children.Count < 1 ? ""  : " : " + _Children.Count.ToString());
            if (_Children.Count > 0)
            {
                // The placeholder gives the node an expand glyph without building its subtree. It
                // sits at index 0 because it is added before any other child, and BeforeExpand
                // relies on that.
                base.Nodes.Add(StaticCore.LanguageTextDefGet("LoadingDataDotDot", "Loading ..."));
            }
            this.ImageIndex = ImageIndex ;
            this.SelectedImageIndex = ImageIndex;
            this.StateImageIndex = ImageIndex;           
        }


        public static void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {

        }

        public static void TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            try
            {

                if (e.Node is AuditTreeNodeAuto)
                {
                    AuditTreeNodeAuto aNode = e.Node as AuditTreeNodeAuto;
                    if (aNode._Explored) return;
                    // Removes the placeholder added by the constructor. The _Explored check above
                    // keeps this from running twice.
                    aNode.Nodes[0].Remove();
                    // Re-groups this node's own items into category nodes beneath it, including
                    // the Range category.
                    AuditTreeNodeAuto.AddMainNodes(aNode.Nodes,aNode._Children, false);
                    aNode._Explored = true;                    
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError("WorkbookAudit." + MethodBase.GetCurrentMethod().Name, ex.Message.ToString());
            }
        }


        public static void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (e.Node is AuditTreeNodeAuto)
                {

                    AuditTreeNodeAuto o = e.Node as AuditTreeNodeAuto;

                    // If any item carries a shape, only that item's sheet is activated and nothing
                    // is selected. This also skips the panel update below.
                    mdAuditorRange OnlyOneShape = o._Children.Where(t => t.Shape != null).FirstOrDefault();
                    if (OnlyOneShape != null)
                    {
                        OnlyOneShape.Range.Parent.Activate();
                        return;
                    }

                    Range selectedRange = null;
                    // A union can only span one sheet. If the items come from two or more
                    // worksheet names, nothing is selected.
                    if (o._Children.Select(t => t.WorksheetName).Distinct().Count() > 1)
                        return;

                    // Items without a range are skipped. For example, ranges A1 and B2 on one
                    // sheet give the union A1,B2.
                    foreach (mdAuditorRange r in o._Children)
                    {
                        if (selectedRange == null && r.Range != null)
                        {
                            selectedRange = r.Range;
                        }
                        else if (r.Range != null && selectedRange != null)
                        {
                            selectedRange = StaticCore.Excel.Union(selectedRange, r.Range);
                        }
                    }
                    
                    if (selectedRange != null)
                    {
                        try
                        {
                            selectedRange.Parent.Activate();
                            selectedRange.Select();
                            selectedRange.Activate();
                        }
                        catch  {}
                        return;
                    }
                    
                }
                // Reached for nodes that are not AuditTreeNodeAuto, and for audit nodes with no
                // usable range. Only attribute leaves tagged with a CustomProperty turn on the
                // property buttons and label editing.
                bool visibleStatus = false;
                if (e.Node.Tag != null)
                {
                    if (e.Node.Tag is CustomProperty)
                    {
                        visibleStatus = true;
                    }

                }

                (e.Node.TreeView.Parent as WorkbookAudit).pnlPropButtons.Visible = visibleStatus;
                // The tree's parent must be a WorkbookAudit. Otherwise the cast yields null and
                // the exception is logged.
                e.Node.TreeView.LabelEdit = visibleStatus;
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError("WorkbookAudit." + MethodBase.GetCurrentMethod().Name, ex.Message.ToString());
            }

        }

        /// <summary>
        /// One try block covers every section, so an exception in one section stops the sections
        /// after it.
        /// </summary>
        public static void AddMainNodes(TreeNodeCollection Nodes, List<mdAuditorRange> Children, bool excludeRange = false)
        {
            try
            {
                // Maps each sheet name to its attribute leaves: a recalc-time string first, then
                // that sheet's CustomProperty objects.
                Dictionary<string, List<object>> propertyAttr = new Dictionary<string, List<object>>();

                var SheetGroups = Children.Where(o => !string.IsNullOrEmpty(o.WorksheetName)).GroupBy(o => o.WorksheetName);

                //property section
             
                double totalRecalc = 0;
                foreach (var grp in SheetGroups)
                {

                    var checkWSHasProp = grp.Where(o => o.Range != null).ToList();
                    // Sheets with no ranged item get no attribute entry and add nothing to the
                    // workbook total.
                    if (checkWSHasProp.Count == 0) continue;
                    var timerec = checkWSHasProp.First().Range.Parent.GetSheetRecalcTimeSec();
                    // Per-sheet times are summed. For example, 0.12 and 0.30 show as "Workbook
                    // Recalc : 0.42 Seconds".
                    totalRecalc += timerec;
                    List<object> collectCust = new List<object>();
                    collectCust.Add(string.Format(StaticCore.LanguageTextDefGet("RecalcTime", "Recalc Time") + " : {0:0.00} " + StaticCore.LanguageTextDefGet("TimeIntervalSeconds", "Seconds"), timerec));
                  
                        // Properties are taken from the full Children list filtered by this
                        // sheet's key, not from the ranged subset checked above.
                        foreach (CustomProperty cp in Children.Where(o => o.Property != null && o.WorksheetName == grp.Key).Select(o=>o.Property).ToList())
                        {
                            collectCust.Add(cp);
                        }
                     
                 
                    propertyAttr.Add(grp.Key,collectCust);
                }

                var tn = AddChildren(Nodes, StaticCore.LanguageTextDefGet("ExcelWorksheets", "Worksheets"), SheetGroups, 4, propertyAttr);
                // The workbook total is inserted at index 0 of the Worksheets category, ahead of
                // the sheet nodes.
                tn.Nodes.Insert(0, Guid.NewGuid().ToString(), string.Format(StaticCore.LanguageTextDefGet("ExcelWorkbookRecalc", "Workbook Recalc") + " : {0:0.00} " + StaticCore.LanguageTextDefGet("TimeIntervalSeconds", "Seconds"), totalRecalc), 7,7);

                //query section

                AddChildren(Nodes, StaticCore.LanguageTextDefGet("Queries", "Queries") , Children.Where(o => !string.IsNullOrEmpty(o.QueryName)).GroupBy(o => o.QueryName),0);

                //formula
                AddChildren(Nodes, StaticCore.LanguageTextDefGet("Formula", "Formula") , Children.Where(o => !string.IsNullOrEmpty(o.formulaString) && o.Method != null).GroupBy(o => o.Method.Name),6);

                //range defined
                if (!excludeRange)
                {
                    // Keys take the form "SheetName!address". excludeRange turns this category
                    // off.
                    AddChildren(Nodes, StaticCore.LanguageTextDefGet("ExcelRange", "Range") , Children.Where(o => o.Range != null).GroupBy(o => o.WorksheetName + "!" + o.Range._Address),1);
                }

                //other data / logic elements
                AddChildren(Nodes, StaticCore.LanguageTextDefGet("DataModelProduct", "Product") , Children.Where(o => o.Command != null).GroupBy(o => o.Command.productCode),5);

                AddChildren(Nodes, StaticCore.LanguageTextDefGet("DataModelTable", "Table") , Children.Where(o => o.QueryTableDescription != null).GroupBy(o => o.QueryTableDescription), 1);
                // Macro items are grouped by method name and limited to button items that have no
                // formula text.
                AddChildren(Nodes, StaticCore.LanguageTextDefGet("Macro", "Macro"), Children.Where(o => string.IsNullOrEmpty(o.formulaString) && !string.IsNullOrEmpty(o.ButtonType)).GroupBy(o => o.Method.Name), 1);
                AddChildren(Nodes, StaticCore.LanguageTextDefGet("ButtonType", "Button Type"), Children.Where(o => !string.IsNullOrEmpty(o.ButtonType)).GroupBy(o => o.ButtonType), 1);
                // Only buttons whose type text is exactly "Writeback" are listed, grouped by
                // writeback name.
                AddChildren(Nodes, StaticCore.LanguageTextDefGet("WritebackUsed", "Writeback Used") , Children.Where(o => !string.IsNullOrEmpty(o.WritebackName) && o.ButtonType == "Writeback").GroupBy(o => o.WritebackName), 1);
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError("WorkbookAudit." + MethodBase.GetCurrentMethod().Name, ex.Message.ToString());
            }
            }
        /// <summary>
        /// Adds a category node labelled with its group count, then one AuditTreeNodeAuto per
        /// group. The node is returned even when it has been removed for being empty.
        /// </summary>
        public static TreeNode  AddChildren(TreeNodeCollection Nodes, string Text, IEnumerable<IGrouping<string,mdAuditorRange>> collection, int ImageIndex = 0, Dictionary<string,List<object>> attributes = null)
        {
            // Enumerates the groups once for the label, so a deferred query runs again in the loop
            // below.
            var cnt = collection.Count();
            TreeNode TN = Nodes.Add(Text + (cnt < 1 ? "" : " : " + cnt.ToString()));
            try
            {
                TN.Name = Guid.NewGuid().ToString();                
                TN.ImageIndex = ImageIndex;
                 TN.SelectedImageIndex = ImageIndex;
                TN.StateImageIndex = ImageIndex; ;
                foreach (var grp in collection)
                {
                    // Skips a group whose key already appears after a path separator in this
                    // node's full path. This stops a node from re-listing the group it was
                    // expanded from. The test is a substring match, so "Sheet1" is also skipped
                    // under an ancestor labelled "Sheet10".
                    if (!TN.FullPath.Contains("\\" + grp.Key))
                    {
                        // GroupBy never yields an empty group, so each node created here gets the
                        // placeholder that BeforeExpand removes.
                        var treeIndex = TN.Nodes.Add(new AuditTreeNodeAuto(grp.Key, grp.ToList(), ImageIndex));

                        // When attributes are supplied, every group gets an Attributes child,
                        // which stays empty if its key has no entry.
                        if (attributes != null && attributes.Count > 0)
                        {
                            //add custom property section as well.
                            var auditNode = TN.Nodes[treeIndex].Nodes.Add(Guid.NewGuid().ToString(), "Attributes", 8,8);
                            
                            List<object> attrList = null;
                            if (attributes.TryGetValue(grp.Key, out attrList))
                            {
                                foreach (object old in attrList)
                                {
                                    // The Tag keeps the original object so AfterSelect can tell
                                    // CustomProperty leaves from the recalc text.
                                    auditNode.Nodes.Add(Guid.NewGuid().ToString(), old.ToString(), 8,8).Tag = old; ;
                                }
                            }
                        }
                    }
                }
                // A category with no groups is removed, so empty sections do not appear.
                if (TN.Nodes.Count == 0)
                {
                    Nodes.Remove(TN);
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError("WorkbookAudit." + MethodBase.GetCurrentMethod().Name, ex.Message.ToString());
            }
            return TN;
        }
    }
}
