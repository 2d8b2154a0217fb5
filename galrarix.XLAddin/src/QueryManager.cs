using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Manages the query templates stored in the open workbooks: a tree of the open workbooks and the queries stored
    /// in each, which can be renamed, deleted, cloned and deployed to the current worksheet. The list beside it holds
    /// the named queries stored in the active workbook.
    /// </summary>
    public class QueryManager : Form
    {
        private ListBox lstQueries;
        private TreeView tvQueries;
        private TextBox txtName;
        private ComboBox cmbFormulaType;
        private Label lblStatus;

        public QueryManager()
        {
            lstQueries = new ListBox { Dock = DockStyle.Right, Width = 160 };
            tvQueries = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Name = "tvQueries" };
            // A query's name is offered for its rename or clone; a workbook has none.
            tvQueries.AfterSelect += (sender, e) => txtName.Text = e.Node.Parent == null ? "" : e.Node.Text;
            txtName = new TextBox { Name = "txtName", Width = 160 };
            // The formula a query is deployed with; the ribbon's delayed setting chooses its DL variant, as the builders do.
            cmbFormulaType = new ComboBox { Name = "cmbFormulaType", DropDownStyle = ComboBoxStyle.DropDownList, Width = 90 };
            cmbFormulaType.Items.AddRange(new object[] { FormulaBuilder.FormulaType.mdValue, FormulaBuilder.FormulaType.mdTable, FormulaBuilder.FormulaType.mdList });
            cmbFormulaType.SelectedIndex = 0;
            lblStatus = new Label { Name = "lblStatus", Dock = DockStyle.Bottom, Height = 20 };
            FlowLayoutPanel pnlActions = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            pnlActions.Controls.Add(txtName);
            pnlActions.Controls.Add(ActionButton("btnRename", "Rename", RenameQuery));
            pnlActions.Controls.Add(ActionButton("btnClone", "Clone", CloneQuery));
            pnlActions.Controls.Add(ActionButton("btnDelete", "Delete", DeleteQuery));
            pnlActions.Controls.Add(cmbFormulaType);
            pnlActions.Controls.Add(ActionButton("btnDeploy", "Deploy", DeployQuery));
            Controls.Add(tvQueries);
            Controls.Add(lstQueries);
            Controls.Add(pnlActions);
            Controls.Add(lblStatus);
            Name = "QueryManager";
            Text = StaticCore.LanguageTextDefGet("QueryManager", "Query Manager");
            Width = 640;
            Height = 420;
            // A closed window is disposed: the ribbon's next click makes a new one.
            FormClosed += (sender, e) => StaticCore.QueryManagerForm = null;
            PopulateStoredQueries();
        }

        private System.Windows.Forms.Button ActionButton(string name, string text, System.EventHandler click)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button { Name = name, Text = StaticCore.LanguageTextDefGet(text, text), AutoSize = true };
            button.Click += click;
            return button;
        }

        public void PopulateStoredQueries()
        {
            tvQueries.Nodes.Clear();
            System.Collections.IEnumerator workbooks = StaticCore.Excel.Workbooks();
            while (workbooks != null && workbooks.MoveNext())
            {
                Workbook book = new Workbook(workbooks.Current);
                TreeNode bookNode = tvQueries.Nodes.Add(book.Name);
                bookNode.Tag = book;
                foreach (string name in book.Storage.GetStorageNames(StorageType.QueryCommand))
                    bookNode.Nodes.Add(name);
            }
            tvQueries.ExpandAll();

            lstQueries.Items.Clear();
            Workbook workbook = StaticCore.Excel.ActiveWorkbook;
            if (workbook == null)
                return;
            foreach (string name in workbook.Storage.GetStorageNames(StorageType.QueryCommand))
                lstQueries.Items.Add(name);
        }

        /// <summary>
        /// The query selected in the tree and the workbook that stores it.
        /// </summary>
        private bool SelectedQuery(out Workbook workbook, out string name)
        {
            lblStatus.Text = "";
            workbook = null;
            name = null;
            TreeNode node = tvQueries.SelectedNode;
            if (node == null || node.Parent == null)
                return false;
            workbook = (Workbook)node.Parent.Tag;
            name = node.Text;
            return true;
        }

        /// <summary>
        /// The name typed for a rename or clone: not empty and not yet stored in the workbook.
        /// </summary>
        private bool NewName(Workbook workbook, out string newName)
        {
            newName = txtName.Text.Trim();
            if (newName.Length == 0)
                lblStatus.Text = StaticCore.LanguageTextDefGet("QueryNameRequired", "Enter a query name.");
            else if (workbook.Storage.GetStorageNames(StorageType.QueryCommand).Contains(newName))
                lblStatus.Text = string.Format("{0} already exists.", newName);
            else
                return true;
            return false;
        }

        private void QueriesChanged()
        {
            // Formulas read their named queries again from the workbooks' storage.
            StaticCore.NamedCommands.Clear();
            PopulateStoredQueries();
        }

        private void RenameQuery(object sender, System.EventArgs e)
        {
            Workbook workbook;
            string name, newName, errorMessage = "";
            if (!SelectedQuery(out workbook, out name) || !NewName(workbook, out newName))
                return;
            if (!workbook.Storage.Rename(StorageType.QueryCommand, name, newName, ref errorMessage))
                lblStatus.Text = errorMessage;
            QueriesChanged();
        }

        private void CloneQuery(object sender, System.EventArgs e)
        {
            Workbook workbook;
            string name, newName, command;
            if (!SelectedQuery(out workbook, out name) || !NewName(workbook, out newName))
                return;
            if (workbook.Storage.TryGetValue(name, StorageType.QueryCommand, out command))
                workbook.Storage.SetValue(newName, command, false, StorageType.QueryCommand);
            QueriesChanged();
        }

        private void DeleteQuery(object sender, System.EventArgs e)
        {
            Workbook workbook;
            string name;
            if (!SelectedQuery(out workbook, out name))
                return;
            workbook.Storage.Delete(name, StorageType.QueryCommand);
            QueriesChanged();
        }

        /// <summary>
        /// Writes the query's formula into the active cell; a query of another workbook is copied into the active
        /// workbook's storage first, where the formula finds it.
        /// </summary>
        private void DeployQuery(object sender, System.EventArgs e)
        {
            Workbook workbook;
            string name, command;
            Range cell = StaticCore.Excel.ActiveCell;
            if (!SelectedQuery(out workbook, out name) || cell == null)
                return;
            Workbook target = cell.Parent.Parent;
            if (target.FullName != workbook.FullName)
                Storage.CopyBetweenWorkbookStorage(workbook.Storage, target.Storage, name, StorageType.QueryCommand);
            workbook.Storage.TryGetValue(name, StorageType.QueryCommand, out command);
            List<object> parameters;
            Dictionary<string, object> namedParameters;
            ExcelReferenceResolver.GetUniqueParameters(new galrarix.Query.Command.Item().SerializeStringRead(command), out parameters, out namedParameters);

            FormulaBuilder.FormulaType formulaType = (FormulaBuilder.FormulaType)cmbFormulaType.SelectedItem;
            bool delayed = MyRibbon.GetDelayed();
            if (delayed)
                formulaType = (FormulaBuilder.FormulaType)System.Enum.Parse(typeof(FormulaBuilder.FormulaType), formulaType + "DL");
            if (formulaType == FormulaBuilder.FormulaType.mdTable || formulaType == FormulaBuilder.FormulaType.mdTableDL)
                cell.Formula = FormulaBuilder.buildTable(formulaType, name, "", "", parameters, cell.Parent);
            else
                cell.Formula = FormulaBuilder.build(formulaType, name, "", "", parameters);
            if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual || delayed)
                Menus._mdRecalcSelectionRange(cell);
            QueriesChanged();
        }

        /// <summary>
        /// Parses the active cell's add-in formula (which also fills the lookup window's command
        /// while it is being shown) and gives the query name it names.
        /// </summary>
        public static string getActiveCellQueryName()
        {
            Drilldown.GetCommandFromRange(StaticCore.Excel.ActiveCell);
            return QueryDialogueStatic.QueryName;
        }
    }
}
