using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    /// <summary>
    /// Shows the rows of a query: runs it through the gateway (or takes cached results when
    /// _dataResultsUseCached is set) and fills a grid with its columns and rows.
    /// </summary>
    public class QueryPreview : System.Windows.Forms.UserControl
    {
        #region Fields

        public galrarix.Query.Command.Item queryItem;
        public galrarix.Query.Data.Results _dataResults;
        public bool _dataResultsUseCached;
        public bool _explorerMode;
        public string _title = "";
        public galrarix.Windows.Query.QueryPreviewSplit _previewSplitParent;
        public DataGridView gridPreview;
        private Label lbStatus;

        #endregion Fields

        #region Constructors

        public QueryPreview()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.gridPreview = new DataGridView();
            this.lbStatus = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).BeginInit();
            this.SuspendLayout();
            this.gridPreview.AllowUserToAddRows = false;
            this.gridPreview.AllowUserToDeleteRows = false;
            this.gridPreview.ReadOnly = true;
            this.gridPreview.BackgroundColor = SystemColors.Window;
            this.gridPreview.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridPreview.Dock = DockStyle.Fill;
            this.gridPreview.Name = "gridPreview";
            this.lbStatus.Dock = DockStyle.Bottom;
            this.lbStatus.Height = 18;
            this.lbStatus.Name = "lbStatus";
            this.Controls.Add(this.gridPreview);
            this.Controls.Add(this.lbStatus);
            this.Name = "QueryPreview";
            this.Size = new Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs the query (unless cached results are to be shown) and displays the results.
        /// </summary>
        public void DisplayStart(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item item)
        {
            try
            {
                queryItem = item;
                if (!(_dataResultsUseCached && _dataResults != null))
                {
                    if (item == null) return;
                    Cursor = Cursors.WaitCursor;
                    galrarix.Query.Data.Results results;
                    if (!gateway.query.Execute(userSessionID, item, true, out results))
                    {
                        lbStatus.Text = item.status != null ? item.status.message : "";
                        return;
                    }
                    _dataResults = results;
                }
                DisplayResults();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void DisplayResults()
        {
            gridPreview.SuspendLayout();
            gridPreview.Rows.Clear();
            gridPreview.Columns.Clear();
            foreach (galrarix.Query.Data.ColumnItem column in _dataResults.column.items)
            {
                int index = gridPreview.Columns.Add("c" + gridPreview.Columns.Count, column.caption.Length > 0 ? column.caption : column.header);
                gridPreview.Columns[index].Visible = !column.hidden;
            }
            int rows = 0;
            if (_dataResults.row != null)
            {
                foreach (galrarix.Query.Data.RowItem rowItem in _dataResults.row.items)
                {
                    object[] values = new object[gridPreview.Columns.Count];
                    for (int i = 0; i < values.Length && i < rowItem.cell.Count; i++)
                    {
                        values[i] = rowItem.cell[i].value;
                    }
                    gridPreview.Rows.Add(values);
                    rows++;
                }
            }
            gridPreview.ResumeLayout();
            lbStatus.Text = (_title.Length > 0 ? _title + ": " : "") + rows.ToString() + " rows";
        }

        #endregion Methods
    }
}
