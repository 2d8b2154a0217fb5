using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using galrarix.XLAddin.Addin;
using galrarix.Types.Query;
using galrarix.Types;
using System.Reflection;

namespace galrarix.XLAddin.Forms
{
    public partial class WorkbookAudit : Form
    {
        #region PublicProperties
        public WorkbookStats _workbookstats;
        #endregion

        #region PrivateProperties
        List<string> UnusedQueries = new List<string>();
        private Workbook _currentWorkbook;
        private ContextMenuStrip mnuDeleteUnused;
        #endregion


        public WorkbookAudit()
        {
            InitializeComponent();

            CreateDeleteUnusedQueriesMenu();

            _currentWorkbook = StaticCore.Excel.ActiveWorkbook;
            _workbookstats = new WorkbookStats(_currentWorkbook);
            Refresh_Click(null, null);
        }

        private void CreateDeleteUnusedQueriesMenu()
        {
            mnuDeleteUnused = new ContextMenuStrip();
            ToolStripMenuItem mnuDeleteLabel = new ToolStripMenuItem();
            mnuDeleteLabel.Text = "Delete unused queries";
            mnuDeleteLabel.Click += DeleteLabel_Click;
            mnuDeleteUnused.Items.Add(mnuDeleteLabel);
        }

        private void DeleteLabel_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (string queryname in UnusedQueries)
                {
                    _currentWorkbook.Storage.Delete(queryname, StorageType.QueryCommand);
                }
                
            }

            catch (Exception)
            {
            }

            Refresh_Click(null, null);
        }

      
        /// <summary>
        /// Refreshes the Audit display
        /// </summary>
        private void Refresh_Click(object sender, EventArgs e)
        {
            try
            {
                pnlPropButtons.Visible = false;
                // clear the treeview

                tvAudit.Nodes.Clear();

                // Get the workbook Storage details

                List<KeyValuePair<string, StorageType>> lststoragedetails = _workbookstats.AllStorageItems;

                // Get the list of all the queries

                List<QueryInfo> allquerylist = _workbookstats.GetAllQueries();

                // Make a query of possible writeback issues

                var DataBackQueries = (from o in lststoragedetails where o.Value == StorageType.WriteBack select o);
                                

                // Get a list of all the workbook Functions
                List<mdAuditorRange> allformulas = _workbookstats.AllWorkbookFormula();

                UnusedQueries = new List<string>();

                Dictionary<string, string> dicTableName = new Dictionary<string, string>();
                // cycle through all the queries defined in the workbook - see if the queries are used in any if the functions
                foreach (QueryInfo qi in allquerylist.OrderBy(o => o.Name).ToList())
                {
                    bool bUnusedQuery = false;

                    // get the Query infomation

                    foreach (mdAuditorRange workbookfunction in allformulas)
                    {
                        if (workbookfunction.Method != null)
                            // get the    Excel function string and see if the current query in the list is being used.

                            if (workbookfunction.formulaString.Contains(workbookfunction.Method.Name + "(\"" + qi.Name + "\""))
                            {
                                workbookfunction.QueryName = qi.Name;
                                workbookfunction.Command = qi.Command;

                                string tableDescription = null;
                                if (!dicTableName.TryGetValue(qi.Command.ToString(), out tableDescription))
                                {
                                    galrarix.Types.Table.Item table;
                                    var tableresult = StaticCore.Gateway(true).schema.table.GetItem(StaticCore.UserSessionID, qi.Command, out table);
                                    if (tableresult == true)
                                    {
                                        tableDescription = table.description;
                                    }
                                    else
                                    {
                                        tableDescription = qi.Command.tableCode;
                                    }
                                    dicTableName.Add(qi.Command.ToString(), tableDescription);
                                }

                                workbookfunction.QueryTableDescription = tableDescription;
                                bUnusedQuery = true;
                            }
                    }
                    if (!bUnusedQuery)
                    {
                        UnusedQueries.Add(qi.Name);
                    }

                }

                // Get all the buttons in the Worbook.

                List<mdAuditorRange> buttonlist = _workbookstats.AllButtons();

                // add all the workbook functioninto the list

                allformulas.AddRange(buttonlist);
                               

                _workbookstats.AllProperties();
               
                allformulas.AddRange(_workbookstats.AllProperties());

                AuditTreeNodeAuto.AddMainNodes(tvAudit.Nodes, allformulas, true);

                if (UnusedQueries.Count() > 0)
                {
                    TreeNode UnusedQueryRootNode = tvAudit.Nodes.Add(StaticCore.LanguageTextDefGet("UnusedQueries", "Unused Queries") +" : "+ UnusedQueries.Count());
                    UnusedQueryRootNode.ContextMenuStrip = mnuDeleteUnused;
                    UnusedQueryRootNode.ImageIndex = 0;
                    UnusedQueryRootNode.SelectedImageIndex = 0;
                    foreach (string n in UnusedQueries)
                    {
                        TreeNode child = UnusedQueryRootNode.Nodes.Add(n);
                        child.ImageIndex = 0;
                        child.SelectedImageIndex = 0;
                    }
                }

                if (DataBackQueries.Count() > 0)
                {
                    TreeNode DbackQueryRootNode = tvAudit.Nodes.Add(StaticCore.LanguageTextDefGet("Writeback", "Writeback") + " : "+ DataBackQueries.Count());
                    DbackQueryRootNode.ImageIndex = 2;
                    DbackQueryRootNode.SelectedImageIndex = 2;
                    DbackQueryRootNode.Name = Guid.NewGuid().ToString();
                    foreach (string n in DataBackQueries.OrderBy(o => o.Key).Select(o => o.Key).ToList())
                    {
                        TreeNode child = DbackQueryRootNode.Nodes.Add(n);
                        child.ImageIndex = 2;
                        child.SelectedImageIndex = 2;
                    }
                }

                var ExcelBasedFunctions = _workbookstats.AllFormulas().Where(o => o.Method == null).GroupBy(o => ExcelFormulaDeParse.BreakupFormulaIntoParts(o.formulaString).First());
                AuditTreeNodeAuto.AddChildren(tvAudit.Nodes, StaticCore.LanguageTextDefGet("ExcelAllNonJalranexFormula", "All Non Jalranex Formula"), ExcelBasedFunctions, 6);
                TreeNode AuditCheckRoot = tvAudit.Nodes.Add(StaticCore.LanguageTextDefGet("AuditPossibleIssues", "Possible Issues"));

                var mdValueSummaryDetail = allquerylist.Where(o => o.Command.mode != Query.QueryMode.Summary && o.Command.mode != Query.QueryMode.Detail).ToList();
                var allmdvalue = allformulas.Where(o => o.Method != null).Where(o => o.Method.Name == "mdValue").ToList();
                List<mdAuditorRange> allsummarydetailmdvalue = new List<mdAuditorRange>();
                foreach (mdAuditorRange ar in allmdvalue)
                {
                    try
                    {
                        if (mdValueSummaryDetail.Select(o => o.Name).Contains(ar.QueryName))
                        {
                            allsummarydetailmdvalue.Add(ar);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                if(allsummarydetailmdvalue.Count > 0 )
                    AuditTreeNodeAuto.AddChildren(AuditCheckRoot.Nodes, "mdValue() - Summary/Details Query Mode", allsummarydetailmdvalue.GroupBy(o => o.QueryName));

                List<string> strExternalLinks = _workbookstats.ExcelLinks();
                if (strExternalLinks.Count() > 0)
                {
                    TreeNode ExcelLinksNode = AuditCheckRoot.Nodes.Add("External Links", StaticCore.LanguageTextDefGet("ExternalLinks", "External Links"),3,3);
                    foreach (string strlink in strExternalLinks)
                    {
                        ExcelLinksNode.Nodes.Add(strlink, strlink, 3, 3);
                    }
                }

                // Get a list stored functions programmed in the COM components and Menus class - there are excluded from the list above, but cab be counted here

                List<MethodInfo> lstMethodInfoTemp = typeof(Functions).GetMethods().ToList();
                Type t = typeof(Commands);
                Type t2 = typeof(Menus);
                lstMethodInfoTemp.AddRange(t.GetMethods().ToList());
                lstMethodInfoTemp.AddRange(t2.GetMethods().ToList());


                // get a text string of all the possible commands

                List<string> allcommandsandfunctions = new List<string>();

                foreach (MethodInfo mi in lstMethodInfoTemp)
                {
                    Object[] attributes = mi.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false);
                    Object[] attributesmenu = mi.GetCustomAttributes(typeof(MenuFunctionAttribute), false);
                    if (attributes.Length > 0 || attributesmenu.Length > 0)
                    {
                        allcommandsandfunctions.Add(mi.Name.ToLower() + "(");


                    }
                }

                // Get the  workbook functions and buttons that are not contained in the

                List<mdAuditorRange> lstcomplexfunctions = new List<mdAuditorRange>();

                foreach (mdAuditorRange fn in allformulas.Where(o => !string.IsNullOrEmpty(o.formulaString)))
                {   
                    string trimformula = fn.formulaString.ToLower().Trim();

                    // check to see which formulae are not contained in the complete list

                    if (allcommandsandfunctions.Where(o => trimformula.Contains(o)).Where(o => trimformula.StartsWith("=" + o) && trimformula.EndsWith(")")).Count() == 0)
                    {
                        lstcomplexfunctions.Add(fn);
                    }
                }

                if (lstcomplexfunctions.Count() > 0)
                {
                    AuditTreeNodeAuto.AddChildren(AuditCheckRoot.Nodes, StaticCore.LanguageTextDefGet("FormulaComplex", "Complex Formula"),lstcomplexfunctions.GroupBy(o => o.Method != null ? o.Method.Name : ExcelFormulaDeParse.BreakupFormulaIntoParts(o.formulaString).First()));
                }

               var allHiddenSheetRanges = allformulas.Where(o => !string.IsNullOrEmpty(o.WorksheetName) && o.WorksheetHidden);

                var hiddenworksheets = allHiddenSheetRanges.GroupBy(o => o.WorksheetName);

                if (hiddenworksheets.Count() > 0)
                {
                    AuditTreeNodeAuto.AddChildren(AuditCheckRoot.Nodes, "Hidden Worksheets", hiddenworksheets);
                }

                if (AuditCheckRoot.Nodes.Count > 0)
                {
                    AuditCheckRoot.Text = StaticCore.LanguageTextDefGet("AuditPossibleIssues", "Possible Issues") + " : " + AuditCheckRoot.Nodes.Count; 
                    AuditCheckRoot.ForeColor = Color.Red;

                }

                this.tvAudit.BeforeExpand -= AuditTreeNodeAuto.TreeView_BeforeExpand;
                this.tvAudit.BeforeExpand += AuditTreeNodeAuto.TreeView_BeforeExpand;
                this.tvAudit.AfterSelect -= AuditTreeNodeAuto.TreeView_AfterSelect;
                this.tvAudit.AfterSelect += AuditTreeNodeAuto.TreeView_AfterSelect;

            }

            catch (Exception ex)
            { 
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

                
               

          
        }

       

        private void WorkbookAudit_Load(object sender, EventArgs e)
        {
            try
            {
                if (StaticCore.Gateway(false) != null)
                {
                    StaticCore.LanguageClassCheck();
                    // translate form
                    if (StaticCore._localization != null)
                    {
                        StaticCore._localization.TranslateWinForm(this, null);
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Delete the selected property.
        /// </summary>
        private void btnDeleteProperty_Click(object sender, EventArgs e)
        {
            if(tvAudit.SelectedNode.Tag is CustomProperty properties)
            {
                tvAudit.LabelEdit = true;

                CustomProperty p = tvAudit.SelectedNode.Tag as CustomProperty;
                p.worksheet.DeleteCustomProperty(p.key);
                tvAudit.SelectedNode.Remove();
            }

        }

        /// <summary>
        /// Edit the selected property.
        /// </summary>
        private void btnPropEdit_Click(object sender, EventArgs e)
        {
            if (tvAudit.SelectedNode.Tag is CustomProperty properties)
            {
                tvAudit.LabelEdit = true;

                CustomProperty p = tvAudit.SelectedNode.Tag as CustomProperty;
                tvAudit.SelectedNode.Text = p.value;
                tvAudit.Refresh();
              
                if (!tvAudit.SelectedNode.IsEditing)
                {
                    tvAudit.SelectedNode.BeginEdit();
                }
            }

        }

        /// <summary>
        /// Edit the selected property.
        /// </summary>
        private void tvAudit_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (!(e.Node.Tag is CustomProperty))
            {
                e.CancelEdit = true;
                return;
            }


            CustomProperty p = e.Node.Tag as CustomProperty;
            if (e.Node.Text == p.value)
                return;


            // Do not edit... override the label we have this for

            e.Node.Text = p.value;
            e.Node.EndEdit(false);
        }


        /// <summary>
        /// Edit the selected property and saves the new value.
        /// </summary>
        private void tvAudit_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (!(e.Node.Tag is CustomProperty))
            {
                return;
            }
            CustomProperty p = e.Node.Tag as CustomProperty;
            if (e.Label == null)
            {
                e.CancelEdit = true;
                e.Node.Text = p.ToString();
                return;
            }

            // Do not edit... override the label we have this for
            e.CancelEdit = true;



             p.worksheet.SetCustomProperty(p.key, e.Label);
             p.value = e.Label;
             e.Node.Text = p.ToString();

        }

    }
}
