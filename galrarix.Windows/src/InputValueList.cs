/*
 * Lets the user view and edit the rows of a Results object in a grid, then writes the edited rows
 * back into that same object on OK. The Shown handler builds the columns and rows from _rs and
 * tags the first row "HEADER". The KeyDown handler adds spreadsheet-style pasting of tab- and
 * line-separated text, which grows columns and rows as needed, and makes Delete clear the selected
 * cells. btOK_Click clears _rs.row and refills it from the grid, so the caller sees the edits
 * through the Results reference it passed in. The constructor flags decide whether rows can be
 * added or deleted.
 */
namespace galrarix.Windows
{
    using galrarix.Debug;
    using galrarix.Library;
    using galrarix.Query.Data;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public class InputValueList : Form
    {
        private bool _allowAdd;
        private bool _allowDelete;
        private Localization _localization;
        private Results _rs;
        private Button btCancell;
        private Button btOK;
        private IContainer components = null;
        private DataGridView dgList;
        private ImageList imageListMain;

        public InputValueList()
        {
            this.InitializeComponent();
        }

        public InputValueList(string title, Results rs, bool allowAdd, bool allowDelete, Localization localization)
        {
            this.InitializeComponent();
            this._localization = localization;
            this._rs = rs;
            this._allowDelete = allowDelete;
            this._allowAdd = allowAdd;
            base.Text = title;
            this.dgList.Columns.Clear();
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Existing rows are discarded and rebuilt from the grid, so rows removed in the
                // grid disappear from _rs and the row order follows the grid.
                this._rs.row.items.Clear();
                if (this._allowAdd)
                {
                    // The rightmost column holding a value in any row sets how many cells every
                    // saved row gets, so trailing columns that are null everywhere are dropped.
                    // Example: five columns with values only up to index 2 give three cells per
                    // row.
                    int lastUsedColumn = -1;
                    foreach (DataGridViewRow row in this.dgList.Rows)
                    {
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            if ((row.Cells[cellIndex].Value != null) && (cellIndex > lastUsedColumn))
                            {
                                lastUsedColumn = cellIndex;
                            }
                        }
                    }
                    // An entirely empty grid still yields one cell per saved row.
                    if (lastUsedColumn < 0)
                    {
                        lastUsedColumn = 0;
                    }
                    foreach (DataGridViewRow row2 in this.dgList.Rows)
                    {
                        // Skips the editing placeholder row that exists while AllowUserToAddRows
                        // is on.
                        if (row2.IsNewRow)
                        {
                            continue;
                        }
                        RowItem rowI = new RowItem();
                        for (int i = 0; i <= lastUsedColumn; i++)
                        {
                            rowI.cell.Add(new CellItem(row2.Cells[i].Value));
                        }
                        // The HEADER tag set by Shown or by a paste becomes the row's cat, so the
                        // caller can tell the header row apart.
                        if ((row2.Tag != null) && row2.Tag.ToString().Equals("HEADER"))
                        {
                            rowI.cat = "HEADER";
                        }
                        this._rs.row.Add(rowI);
                    }
                }
                else
                {
                    // Without adding, every cell of every row is copied, including trailing empty
                    // ones, and no row gets the HEADER cat.
                    foreach (DataGridViewRow row3 in this.dgList.Rows)
                    {
                        RowItem rowItem = new RowItem();
                        for (int j = 0; j < row3.Cells.Count; j++)
                        {
                            rowItem.cell.Add(new CellItem(row3.Cells[j].Value));
                        }
                        this._rs.row.Add(rowItem);
                    }
                }
                this.DialogResult = DialogResult.OK;
                base.Close();
            }
            catch (Exception exception)
            {
                // On error the dialog stays open and shows the message instead of closing with OK.
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        private void dgList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dgList_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control && (e.KeyCode == Keys.V))
                {
                    try
                    {
                        // Pasting starts at the current cell, or at the top-left cell when there
                        // is none.
                        int rowIndex = 0;
                        int columnIndex = 0;
                        if (this.dgList.CurrentCell != null)
                        {
                            rowIndex = this.dgList.CurrentCell.RowIndex;
                            columnIndex = this.dgList.CurrentCell.ColumnIndex;
                        }
                        if (rowIndex < 0)
                        {
                            rowIndex = 0;
                        }
                        if (columnIndex < 0)
                        {
                            columnIndex = 0;
                        }
                        IDataObject dataObject = Clipboard.GetDataObject();
                        if (dataObject.GetDataPresent(DataFormats.Text))
                        {
                            string text = dataObject.GetData(DataFormats.Text).ToString();
                            // Text containing a tab or CRLF is treated as a block of rows and
                            // columns; anything else goes into the current cell only.
                            if (text.Contains("\t") || text.Contains("\r\n"))
                            {
                                // Trailing line breaks are trimmed first, so a final CRLF does not
                                // create an empty extra row.
                                string[] lines = Regex.Split(dataObject.GetData(DataFormats.Text).ToString().TrimEnd(new char[] { '\r', '\n' }), "\r\n");
                                int lineNumber = 0;
                                // Stops the grid from also handling the Ctrl+V keystroke itself
                                // once the block is being placed.
                                e.SuppressKeyPress = true;
                                Application.DoEvents();
                                foreach (string line in lines)
                                {
                                    string[] cells = line.Split(new char[] { '\t' });
                                    // Columns are added so the line fits from columnIndex onward.
                                    // Example: with 2 columns, pasting 3 cells at column 1 adds
                                    // 1+3-2 = 2 columns named "col 3" and "col 4". When the sum
                                    // equals ColumnCount, missingColumns is 0 and nothing is
                                    // added.
                                    if ((columnIndex + cells.Length) >= this.dgList.ColumnCount)
                                    {
                                        int missingColumns = (columnIndex + cells.Length) - this.dgList.ColumnCount;
                                        try
                                        {
                                            for (int k = 1; k <= missingColumns; k++)
                                            {
                                                this.dgList.Columns.Add("col " + (this.dgList.ColumnCount + 1).ToString(), "col " + (this.dgList.ColumnCount + 1).ToString());
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    int targetRow = rowIndex + lineNumber;
                                    // Reaching the last row index adds a row. With
                                    // AllowUserToAddRows on, that last row is the placeholder, and
                                    // Rows.Add inserts the new row before it.
                                    if (targetRow >= (this.dgList.RowCount - 1))
                                    {
                                        this.dgList.Rows.Add();
                                        // In a grid that was empty, the first pasted row is marked
                                        // as the header.
                                        if (targetRow == 0)
                                        {
                                            this.dgList.Rows[targetRow].Tag = "HEADER";
                                        }
                                        Application.DoEvents();
                                    }
                                    // A failure on one line is swallowed, so the remaining lines
                                    // are still pasted.
                                    try
                                    {
                                        for (int m = 0; m < cells.Length; m++)
                                        {
                                            this.dgList.Rows[targetRow].Cells[m + columnIndex].Value = cells[m];
                                        }
                                        // Writing a row clears any tag except HEADER on row 0, so
                                        // only the first row keeps the header mark.
                                        if (this.dgList.Rows[targetRow].Tag != null)
                                        {
                                            this.dgList.Rows[targetRow].Tag = null;
                                            if (targetRow == 0)
                                            {
                                                this.dgList.Rows[targetRow].Tag = "HEADER";
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    lineNumber++;
                                }
                            }
                            else
                            {
                                // A single value without tabs or line breaks replaces only the
                                // current cell.
                                this.dgList.Rows[rowIndex].Cells[columnIndex].Value = text;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (e.KeyCode == Keys.Delete)
                {
                    try
                    {
                        foreach (DataGridViewCell cell2 in this.dgList.SelectedCells)
                        {
                            int rowIndex = cell2.RowIndex;
                            int columnIndex = cell2.ColumnIndex;
                            // Cleared cells hold an empty string, not null, so btOK_Click still
                            // counts them when finding the last used column.
                            this.dgList.Rows[rowIndex].Cells[columnIndex].Value = "";
                        }
                        e.SuppressKeyPress = true;
                        Application.DoEvents();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.btCancell = new Button();
            this.btOK = new Button();
            this.imageListMain = new ImageList(this.components);
            this.dgList = new DataGridView();
            ((ISupportInitialize) this.dgList).BeginInit();
            base.SuspendLayout();
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btCancell.DialogResult = DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(0x25D, 0x1B5);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(0x5d, 0x1c);
            this.btCancell.TabIndex = 4;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new EventHandler(this.btCancell_Click);
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(0x1FA, 0x1B5);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(0x5d, 0x1c);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.imageListMain.ColorDepth = ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(0x10, 0x10);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            this.dgList.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top;
            this.dgList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgList.Location = new System.Drawing.Point(3, 1);
            this.dgList.Name = "dgList";
            this.dgList.Size = new System.Drawing.Size(0x2c0, 430);
            this.dgList.TabIndex = 5;
            this.dgList.CellContentClick += new DataGridViewCellEventHandler(this.dgList_CellContentClick);
            this.dgList.KeyDown += new KeyEventHandler(this.dgList_KeyDown);
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(710, 0x1D4);
            base.Controls.Add(this.dgList);
            base.Controls.Add(this.btCancell);
            base.Controls.Add(this.btOK);
            base.Name = "InputValueList";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "InputPrompt";
            base.Load += new EventHandler(this.InputPrompt_Load);
            base.Shown += new EventHandler(this.InputPrompt_Shown);
            ((ISupportInitialize) this.dgList).EndInit();
            base.ResumeLayout(false);
        }

        private void InputPrompt_Load(object sender, EventArgs e)
        {
        }

        private void InputPrompt_Shown(object sender, EventArgs e)
        {
            try
            {
                if (this._localization != null)
                {
                    this._localization.TranslateWinForm(this, null);
                }
                // The grid is rebuilt here when the form is first shown, after translation has
                // run, so it mirrors _rs as it stands at that moment.
                this.dgList.AllowUserToAddRows = this._allowAdd;
                this.dgList.AllowUserToDeleteRows = this._allowDelete;
                this.dgList.Columns.Clear();
                this.dgList.Rows.Clear();
                foreach (ColumnItem item in this._rs.column.items)
                {
                    this.dgList.Columns.Add(item.uniqueCode, item.caption);
                    // Columns flagged hidden stay visible in the grid but are made read-only.
                    if (item.hidden)
                    {
                        try
                        {
                            this.dgList.Columns[this.dgList.Columns.Count - 1].ReadOnly = true;
                        }
                        catch
                        {
                        }
                    }
                }
                foreach (RowItem rowItem in this._rs.row.items)
                {
                    // Each row is sized to the column count. Cells beyond that count throw inside
                    // the try and are dropped, and missing cells are padded with "". Example:
                    // three columns and a one-cell row give [value, "", ""].
                    object[] values = new object[this._rs.column.items.Count];
                    for (int i = 0; i < rowItem.cell.Count; i++)
                    {
                        try
                        {
                            values[i] = rowItem.cell[i].value;
                        }
                        catch
                        {
                        }
                    }
                    if (rowItem.cell.Count < this._rs.column.items.Count)
                    {
                        for (int j = rowItem.cell.Count; j < this._rs.column.items.Count; j++)
                        {
                            values[j] = "";
                        }
                    }
                    this.dgList.Rows.Add(values);
                }
                if (this.dgList.Rows.Count >= 1)
                {
                    // The first loaded row is marked as the header; when adding is allowed,
                    // btOK_Click copies this mark into the row's cat.
                    this.dgList.Rows[0].Tag = "HEADER";
                }
            }
            catch (Exception exception)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }
    }
}
