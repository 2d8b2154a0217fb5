/*
 * Shows the enabled entries of the shared email register as checkable rows with address, calling
 * cell, subject and content, and sends the checked rows. The constructor subscribes to the
 * register's Changed event, so UpdateList rebuilds the rows after each change, and the Clear
 * button empties the register and redraws the list. Sending calls Send on each row's Tag, unchecks
 * the rows that succeeded and prepends a timestamped count to the log box. A column click sets the
 * sort column and direction and passes them to the nested comparer, and Load translates the
 * control and resizes its list columns.
 */
using ExcelDna.Integration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    /// <summary>
    /// Makes the control's public members visible to COM.
    /// </summary>
    [ComVisible(true)]
    public class Send : UserControl
    {
        private IContainer components;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnSelectAll;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Details view with checkboxes, and the checked rows are the ones that Send acts on.
        /// </summary>
        private ListView lvSend;
        private ColumnHeader Address;
        private ColumnHeader CellReference;
        private ColumnHeader Subject;
        private ColumnHeader ContentReference;
        private TextBox txtLog;
        private System.Windows.Forms.Button btnClear;

        /// <summary>
        /// -1 means no column is sorted yet, so the first click on any column sorts ascending.
        /// </summary>
        private int sortColumn = -1;

        public Send()
        {
            InitializeComponent();
            // This is a static register event, so every register change rebuilds the list.
            StaticCore.mdEmailsRegister.Changed += new EventHandler(mdEmailsRegister_Changed);
        }

        private void mdEmailsRegister_Changed(object sender, EventArgs e)
        {
            UpdateList();
        }

        /// <summary>
        /// Rebuilds from scratch with enabled entries only, which also drops the designer's
        /// placeholder row. Each row's Tag holds its mdEmail for sending.
        /// </summary>
        public void UpdateList()
        {
            // Clearing first stops repeated Changed events from adding duplicate rows.
            lvSend.Items.Clear();

            foreach (mdEmail i in StaticCore.mdEmailsRegister)
            {
                if (i.Enable == true)
                {
                    var lvi = new System.Windows.Forms.ListViewItem(i.Address);
                    lvi.SubItems.Add(i.Caller.Parent.Name + ":" + i.Caller._Address);
                    lvi.SubItems.Add(i.Subject);

                    // A reference shows as sheet:address of the converted range, and a string
                    // shows as its text. Any other Message type adds no fourth cell.
                    if (i.Message is ExcelReference)
                    {
                        // The conversion also takes the caller, so the sheet and address shown
                        // come from the converted range and not from the raw reference.
                        var test = SuppressRowColumns.ConvertExcelReferenceToRange(i.Caller, i.Message as ExcelReference);

                        lvi.SubItems.Add(test.Parent.Name + ":" + test._Address);
                    }
                    else if (i.Message is string)
                    {
                        lvi.SubItems.Add(i.Message.ToString());
                    }

                    // button1_Click reads this Tag back to call Send, so each row must keep its
                    // mdEmail here.
                    lvi.Tag = i;
                    lvSend.Items.Add(lvi);
                }
            }
        }

        /// <summary>
        /// Handles the Send button by trying every checked row in turn, and one failed send does
        /// not stop the rest.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Counted before sending, so the log reports the checked items including failures. A
            // failed item stays checked and shows its error as the tooltip.
            int SendCount = lvSend.CheckedItems.Count;

            foreach (System.Windows.Forms.ListViewItem q in lvSend.CheckedItems)
            {
                try
                {
                    (q.Tag as mdEmail).Send();
                    // Unchecking marks a row as sent, so pressing Send again retries only the rows
                    // that failed.
                    q.Checked = false;
                }
                catch (Exception ex)
                {
                    q.ToolTipText = ex.Message;
                }
            }

            // Log lines are prepended, so the newest entry is on top.
            if (SendCount == 0)
            {
                // Each log line starts with the local time from DateTime.Now.ToString(), in the
                // current culture's format.
                txtLog.Text = System.DateTime.Now.ToString() + " " + StaticCore.LanguageTextDefGet("SelectedNothing", "No Emails Selected") + "\r\n" + txtLog.Text;
                return;
            }

            if (SendCount == 1)
            {
                txtLog.Text = System.DateTime.Now.ToString() + " " + SendCount.ToString() + " " + StaticCore.LanguageTextDefGet("EmailSent", "Email Sent") + "\r\n" + txtLog.Text;
                return;
            }

            txtLog.Text = System.DateTime.Now.ToString() + " " + SendCount.ToString() + " " + StaticCore.LanguageTextDefGet("EmailSent", "Email Sent") + "\r\n" + txtLog.Text;
        }

        /// <summary>
        /// Checks every row in the list, and the list holds only the enabled register entries.
        /// </summary>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            foreach (System.Windows.Forms.ListViewItem i in lvSend.Items)
            {
                i.Checked = true;
            }
        }

        /// <summary>
        /// For example, clicking column 2 sets sortColumn to 2 with ascending order, clicking it
        /// again flips the order to descending, and then clicking column 0 resets to ascending.
        /// Assigning ListViewItemSorter at the end makes the ListView sort again, so the final
        /// order comes from the new comparer.
        /// </summary>
        private void lvSend_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if the clicked column is already the column that is
            // being sorted.
            if (e.Column == sortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvSend.Sorting == SortOrder.Ascending)
                {
                    lvSend.Sorting = SortOrder.Descending;
                }
                else
                {
                    lvSend.Sorting = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                sortColumn = e.Column;
                lvSend.Sorting = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            lvSend.Sort();
            // The comparer orders cell text with the culture-sensitive string.Compare, and
            // descending order negates the result.
            this.lvSend.ListViewItemSorter = new ListViewItemComparer(e.Column, lvSend.Sorting);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors are swallowed, and the list is redrawn only if Clear succeeds.
                StaticCore.mdEmailsRegister.Clear();
                UpdateList();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Orders rows by the text of one column, and a row with fewer cells counts as empty text
        /// there. So in column 3, a row whose Message was neither a reference nor a string sorts
        /// first when ascending.
        /// </summary>
        private class ListViewItemComparer : IComparer
        {
            private int col;
            private SortOrder order;

            /// <summary>
            /// Defaults to the first column in ascending order.
            /// </summary>
            public ListViewItemComparer()
            {
                col = 0;
                order = SortOrder.Ascending;
            }

            public ListViewItemComparer(int column, SortOrder order)
            {
                col = column;
                this.order = order;
            }

            public int Compare(object x, object y)
            {
                int returnVal = -1;
                // Descending order negates the result: "a" against "b" gives a negative number
                // when ascending and a positive one when descending.
                returnVal = string.Compare(CellText((ListViewItem)x), CellText((ListViewItem)y));

                if (order == SortOrder.Descending)
                {
                    returnVal *= -1;
                }

                return returnVal;
            }

            private string CellText(ListViewItem item)
            {
                return col < item.SubItems.Count ? item.SubItems[col].Text : string.Empty;
            }
        }

        private void Send_Load(object sender, EventArgs e)
        {
            try
            {
                // Translation runs only when a gateway is available. Column resizing runs either
                // way, and errors are swallowed so the pane still loads.
                if (StaticCore.Gateway(false) != null)
                {
                    StaticCore.LanguageClassCheck();

                    if (StaticCore._localization != null)
                    {
                        StaticCore._localization.TranslateWinForm(this, null);
                    }
                }
                galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvSend);
            }
            catch
            {

            }
        }

        /// <summary>
        /// This is the standard dispose pattern. The components container is released only on
        /// explicit disposal, and then the base class disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Puts the buttons in a row at the top, with a horizontal split below that holds the
        /// checkbox list above the log box. The split is anchored on all four sides, so both panes
        /// resize with the control.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("abc123");
            this.button1 = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lvSend = new System.Windows.Forms.ListView();
            this.Address = new System.Windows.Forms.ColumnHeader();
            this.CellReference = new System.Windows.Forms.ColumnHeader();
            this.Subject = new System.Windows.Forms.ColumnHeader();
            this.ContentReference = new System.Windows.Forms.ColumnHeader();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnClear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.AccessibleDescription = "Send";
            this.button1.Location = new System.Drawing.Point(4, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(64, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Send";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.AccessibleDescription = "ItemSelectAll";
            this.btnSelectAll.Location = new System.Drawing.Point(74, 3);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.Text = "Select all";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(4, 32);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.lvSend);
            this.splitContainer1.Panel2.Controls.Add(this.txtLog);
            this.splitContainer1.Size = new System.Drawing.Size(317, 414);
            this.splitContainer1.SplitterDistance = 300;
            this.splitContainer1.TabIndex = 4;
            // 
            // lvSend
            // 
            this.lvSend.AccessibleDescription = "Address|CellReference|Subject|ContentReference";
            this.lvSend.CheckBoxes = true;
            this.lvSend.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Address,
            this.CellReference,
            this.Subject,
            this.ContentReference});
            this.lvSend.Dock = System.Windows.Forms.DockStyle.Fill;
            listViewItem1.StateImageIndex = 0;
            this.lvSend.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvSend.Location = new System.Drawing.Point(0, 0);
            this.lvSend.Name = "lvSend";
            this.lvSend.Size = new System.Drawing.Size(317, 300);
            this.lvSend.TabIndex = 1;
            this.lvSend.UseCompatibleStateImageBehavior = false;
            this.lvSend.View = System.Windows.Forms.View.Details;
            // 
            // Address
            // 
            this.Address.Text = "Address";
            this.Address.Width = 200;
            // 
            // CellReference
            // 
            this.CellReference.Text = "Cell Reference";
            this.CellReference.Width = 50;
            // 
            // Subject
            // 
            this.Subject.Text = "Subject";
            this.Subject.Width = 100;
            // 
            // ContentReference
            // 
            this.ContentReference.Text = "Content Reference";
            this.ContentReference.Width = 100;
            // 
            // txtLog
            // 
            this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLog.Location = new System.Drawing.Point(0, 0);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(317, 110);
            this.txtLog.TabIndex = 4;
            // 
            // btnClear
            // 
            this.btnClear.AccessibleDescription = "DataClear";
            this.btnClear.Location = new System.Drawing.Point(155, 3);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(61, 23);
            this.btnClear.TabIndex = 5;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // Send
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.button1);
            this.Name = "Send";
            this.Size = new System.Drawing.Size(324, 449);
            this.Load += new System.EventHandler(this.Send_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
