using System.Windows.Forms;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Lists the named queries stored in the active workbook.
    /// </summary>
    public class QueryManager : Form
    {
        private ListBox lstQueries;

        public QueryManager()
        {
            lstQueries = new ListBox { Dock = DockStyle.Fill };
            Controls.Add(lstQueries);
            Name = "QueryManager";
            Text = StaticCore.LanguageTextDefGet("QueryManager", "Query Manager");
            PopulateStoredQueries();
        }

        public void PopulateStoredQueries()
        {
            lstQueries.Items.Clear();
            Workbook workbook = StaticCore.Excel.ActiveWorkbook;
            if (workbook == null)
                return;
            foreach (string name in workbook.Storage.GetStorageNames(StorageType.QueryCommand))
                lstQueries.Items.Add(name);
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
