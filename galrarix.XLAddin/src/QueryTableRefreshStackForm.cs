/*
 * Lists the query tables waiting in StaticCore.QueryTableRegister and lets the user act on them.
 * Load, the three buttons and the register's Changed event all end in RefreshDetails, which
 * rebuilds the list from the register. Load subscribes to Changed after the first fill, and
 * FormClosed removes that handler and clears StaticCore.QueryTableCalcStackForm, so the form is
 * wired to the register only between those two events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Dialog over StaticCore.QueryTableRegister. It lists each pending table with its caller
    /// address, and can rebuild the list, empty the register or run the refresh.
    /// </summary>
    public class QueryTableRefreshStackForm : Form
    {
        private IContainer components;

        private SplitContainer _splitcontainer;
        private ListView _listview;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnRefresh;
        private ColumnHeader chTableName;
        private ColumnHeader chAddress;
        private System.Windows.Forms.Button btnExecute;

        /// <summary>
        /// Only builds the controls; the register is first read in the Load handler.
        /// </summary>
        public QueryTableRefreshStackForm()
        {
            InitializeComponent();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Empties the shared register itself, not just this view, so the change reaches past
            // this form.
            StaticCore.QueryTableRegister.Clear();
            RefreshDetails();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshDetails();
        }

        private void RefreshDetails()
        {
            // Cleared first so each rebuild shows the register as it is now, with no duplicate
            // rows.
            _listview.Items.Clear();
            // Rows follow the register's enumeration order; an empty register leaves the list
            // empty.
            foreach (QueryTable qt in StaticCore.QueryTableRegister)
            {
                ListViewItem lvi = new ListViewItem(qt.TableName);
                lvi.SubItems.Add(qt.Caller.Address(true, true, true));
                _listview.Items.Add(lvi);
            }
        }

        private void QueryTableRefreshStackForm_Load(object sender, EventArgs e)
        {
            RefreshDetails();
            // Subscribed only after the first fill. FormClosed removes this handler, so the
            // register stops calling into a closed form.
            StaticCore.QueryTableRegister.Changed += QueryTableRegister_Changed;
        }

        private void QueryTableRegister_Changed(object sender, EventArgs e)
        {
            RefreshDetails();
        }

        private void btnExecute_Click(object sender, EventArgs e)
        {
            // Refreshes only the tables of the sheet holding the active cell. The rebuild
            // afterwards shows what is still pending.
            galrarix.XLAddin.Commands.mdRefreshTables(StaticCore.Excel.ActiveCell.Parent);
            RefreshDetails();
        }

        private void _listview_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void QueryTableRefreshStackForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            StaticCore.QueryTableRegister.Changed -= QueryTableRegister_Changed;
            // Paired with the unsubscribe above, so the shared field no longer points at a closed
            // form.
            StaticCore.QueryTableCalcStackForm = null;
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only when it exists and the call comes from Dispose, not from
            // a finalizer.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The list fills the top panel of a horizontal split whose splitter is fixed at 190 of 225
        /// pixels, leaving the strip below for the buttons anchored top-right.
        /// </summary>
        private void InitializeComponent()
        {
            this._splitcontainer = new System.Windows.Forms.SplitContainer();
            this._listview = new System.Windows.Forms.ListView();
            this.chTableName = new System.Windows.Forms.ColumnHeader();
            this.chAddress = new System.Windows.Forms.ColumnHeader();
            this.btnExecute = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this._splitcontainer.Panel1.SuspendLayout();
            this._splitcontainer.Panel2.SuspendLayout();
            this._splitcontainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitcontainer
            // 
            this._splitcontainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitcontainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._splitcontainer.IsSplitterFixed = true;
            this._splitcontainer.Location = new System.Drawing.Point(0, 0);
            this._splitcontainer.Margin = new System.Windows.Forms.Padding(0);
            this._splitcontainer.Name = "_splitcontainer";
            this._splitcontainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitcontainer.Panel1
            // 
            this._splitcontainer.Panel1.Controls.Add(this._listview);
            // 
            // _splitcontainer.Panel2
            // 
            this._splitcontainer.Panel2.Controls.Add(this.btnExecute);
            this._splitcontainer.Panel2.Controls.Add(this.btnRefresh);
            this._splitcontainer.Panel2.Controls.Add(this.btnClear);
            this._splitcontainer.Size = new System.Drawing.Size(345, 225);
            this._splitcontainer.SplitterDistance = 190;
            this._splitcontainer.TabIndex = 1;
            // 
            // _listview
            // 
            this._listview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._listview.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chTableName,
            this.chAddress});
            this._listview.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listview.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._listview.Location = new System.Drawing.Point(0, 0);
            this._listview.Name = "_listview";
            this._listview.Size = new System.Drawing.Size(345, 190);
            this._listview.TabIndex = 1;
            this._listview.UseCompatibleStateImageBehavior = false;
            this._listview.View = System.Windows.Forms.View.Details;
            this._listview.SelectedIndexChanged += new System.EventHandler(this._listview_SelectedIndexChanged);
            // 
            // chTableName
            // 
            this.chTableName.Text = "Table Name";
            this.chTableName.Width = 81;
            // 
            // chAddress
            // 
            this.chAddress.Text = "Address";
            this.chAddress.Width = 200;
            // 
            // btnExecute
            // 
            this.btnExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExecute.Location = new System.Drawing.Point(138, 1);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(64, 25);
            this.btnExecute.TabIndex = 3;
            this.btnExecute.Text = "Execute";
            this.btnExecute.UseVisualStyleBackColor = true;
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(208, 1);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(64, 25);
            this.btnRefresh.TabIndex = 2;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.Location = new System.Drawing.Point(278, 1);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(64, 25);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // QueryTableRefreshStackForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(345, 225);
            this.Controls.Add(this._splitcontainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QueryTableRefreshStackForm";
            this.Text = "Query Table Refresh";
            this.Load += new System.EventHandler(this.QueryTableRefreshStackForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.QueryTableRefreshStackForm_FormClosed);
            this._splitcontainer.Panel1.ResumeLayout(false);
            this._splitcontainer.Panel2.ResumeLayout(false);
            this._splitcontainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
