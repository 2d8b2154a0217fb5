/*
 * Shows a window listing the annotations for the Excel table row under the current selection, and
 * lets the user post a new one. RefreshAnnotions runs on load, on show, on selection change and
 * after refresh or send. It asks GetAnnotations for a CommandCacheItem built from
 * GetAnnotationsCommand, which maps the table's own query command onto filter criteria for a
 * System/PublAnnotations query. LayoutMessages draws one AnnotationItem per result row, and the
 * same criteria are copied into _newAnnotationAction so btnSend_Click can commit a comment under
 * them. GetAnnotationsCommand sets the shared command field that RefreshAnnotions reads
 * afterwards, so the two must run in that order.
 */
using ExcelDna.Integration;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace galrarix.XLAddin.Forms
{
    public class Annotationstions : Form, IDisposable
    {
        /// <summary>
        /// Column indexes into each result row, matching the order of the output items added at the
        /// end of GetAnnotationsCommand: /Author 1, /Comments 2, /Status 3, /AlignRight 4.
        /// </summary>
        private const int Authorfield = 1;
        private const int CommentField = 2;
        private const int StatusField = 3;
        private const int AlignRight = 4;

        /// <summary>
        /// Excel application event sink, created in Notifications_Load to forward selection changes
        /// and released by DisposeSink.
        /// </summary>
        private GenericAppEvents_Helper sink;

        /// <summary>
        /// Index 0 of each result row holds /DateTime, the first output item added.
        /// </summary>
        private int DateTimeField = 0;

        /// <summary>
        /// The selected table's query command, replaced by each GetAnnotationsCommand call;
        /// RefreshAnnotions reads its annotation code for new comments.
        /// </summary>
        private galrarix.Query.Command.Item command = new galrarix.Query.Command.Item();

        /// <summary>
        /// Template for the next comment: RefreshAnnotions fills its code, criteria, author and
        /// timestamps, and btnSend_Click adds the text before committing it.
        /// </summary>
        private galrarix.Types.JSON.AnnotationAction _newAnnotationAction = new galrarix.Types.JSON.AnnotationAction();

        /// <summary>
        /// Cache for the current row's annotation query; null when the selection is outside a
        /// table.
        /// </summary>
        private CommandCacheItem _currentCommandCache = null;

        private BackgroundWorker bwt = new BackgroundWorker();

        /// <summary>
        /// Blocks Sink__SheetSelectionChange from starting a second refresh while one is running.
        /// </summary>
        private bool _alreadyRefreshing = false;

        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel;
        private Panel panelSend;
        private TextBox textBox1;
        private SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnRefresh;
        private ToolTip toolTip1;

        public Annotationstions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops the worker, releases the Excel event sink and then disposes the form.
        /// </summary>
        void IDisposable.Dispose()
        {
            bwt.CancelAsync();
            bwt.Dispose();
            DisposeSink();
            base.Dispose();
        }

        /// <summary>
        /// Called from both Dispose and FormClosing; the null check and reset make a second call do
        /// nothing.
        /// </summary>
        private void DisposeSink()
        {
            if (sink != null)
            {
                sink.Dispose();
                sink = null;
            }
        }

        /// <summary>
        /// Builds the annotation query for the active table row. Returns null when the selection is
        /// not in a table; if a step inside the try throws, the error is shown and the command
        /// built so far is returned.
        /// </summary>
        private galrarix.Query.Command.Item GetAnnotationsCommand()
        {
            var Selection = new galrarix.XLAddin.Range(StaticCore.Excel.Selection);

            if (Selection.ListObject == null)
            {
                return null;
            }

            var tableName = Selection.ListObject.Name;

            var tableObject = Selection.ListObject;

            var activeRow = StaticCore.Excel.ActiveCell.Row;

            var m_bool = false;

            command = TableQueryResolve.GetCommandFromTable(tableName, ref m_bool);

            // Build annotation filter
            var annotationCommand = new galrarix.Query.Command.Item();

            try
            {
                // build annotation command from row (selection) in table
                var critName = new string[] { "/FilterCrit1", "/FilterCrit2", "/FilterCrit3", "/FilterCritX", "/FilterCritX", "/FilterCritX", "/FilterCritX", "/FilterCritX", "/FilterCritX" };
                var critU = 0;

                galrarix.Query.Command.Annotation annotation = command.AnnotationsGet();

                annotationCommand = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "PublAnnotations");
                annotationCommand.filter.Add(new galrarix.Query.Command.FilterItem("/Category", galrarix.Query.Command.FilterOperator.Equal, "PUB"));
                annotationCommand.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.Equal, annotation.code));

                // Only Selected and AllFilters add criteria; other modes filter on category and
                // code alone. Selected splits the annotation's comma-separated list, while
                // AllFilters takes the name of every filter in the table command.
                if (annotation.mode == galrarix.Query.Command.Annotation.Mode.Selected || annotation.mode == galrarix.Query.Command.Annotation.Mode.AllFilters)
                {
                    var s = annotation.list.Split(',');
                    if (annotation.mode == galrarix.Query.Command.Annotation.Mode.AllFilters)
                    {
                        s = command.filter.items.Select(o => o.name).ToArray();
                    }

                    foreach (var i in s)
                    {
                        var xf = critName[critU];
                        var xv = "";
                        // A '%' name takes its value from the active row. The value comes from the
                        // column whose header-row cell has a validation error message equal both
                        // to the name after '%' and to a visible output item's name.
                        if (i.StartsWith("%"))
                        {
                            foreach (galrarix.Query.Command.OutputItem o2 in command.output.items)
                            {
                                if (!o2.hidden)
                                {
                                    o2.tag = "";

                                    for (int col = 0; col < tableObject.ListColumns.Count; col++)
                                    {
                                        int headerRow = tableObject.DataBodyRange.Row;
                                        galrarix.XLAddin.Range rangeToCheck = tableObject.DataBodyRange.Parent.Range(headerRow - 1, col + tableObject.Range.Column - 1);

                                        // Reading validation may throw for a column; the empty
                                        // catch moves on to the next column.
                                        try
                                        {
                                            if (o2.name.Equals(rangeToCheck.Validation.ErrorMessage) && i.Substring(1) == rangeToCheck.Validation.ErrorMessage)
                                            {
                                                xv = galrarix.Library.Strings.FormatObject(tableObject.DataBodyRange.Parent.Range(activeRow - 1, col + tableObject.Range.Column - 1).Value);
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                        else if (i.StartsWith("@"))
                        {
                            // An '@' name matches a table filter by name. A Between filter yields
                            // 'low...high', so 1 and 10 give '1...10'; any other filter gives its
                            // first value.
                            var v = command.filter.items.Where(o => "@" + o.name == i).FirstOrDefault();

                            if (v != null)
                            {
                                if (v.op == galrarix.Query.Command.FilterOperator.Between)
                                    xv = v.items[0].value + "..." + v.items[1].value;
                                else
                                    xv = v.items[0].value;
                            }
                        }
                        else
                        {
                            // A plain name takes the first value of the filter with that exact
                            // name; no match leaves the value empty.
                            var v = command.filter.items.Where(o => o.name == i).FirstOrDefault();
                            if (v != null)
                            {
                                xv = v.items[0].value;
                            }
                        }
                        // Empty values add no filter, but critU still advances below, so each slot
                        // stays tied to its name's position.
                        if (xv != "")
                        {
                            // From the fourth entry on, every value goes into /FilterCritX and
                            // carries its name without its "%" or "@" prefix. For example
                            // "%Region" with "North" gives "outRegion=North", and a second such
                            // value is joined as "outRegion=North|outYear=2020".
                            if (critU >= 3)
                            {
                                xv = "out" + i.TrimStart('%', '@') + "=" + xv;
                            }

                            // Several names share /FilterCritX, so later values are appended to
                            // the existing filter with '|' instead of adding a second filter.
                            galrarix.Query.Command.FilterItem existing;
                            if (annotationCommand.filter.FindCodePath(xf, out existing))
                            {
                                existing.items[0].value += "|" + xv;
                            }
                            else
                            {
                                annotationCommand.filter.Add(new galrarix.Query.Command.FilterItem(xf, galrarix.Query.Command.FilterOperator.Equal, xv));
                            }
                        }
                        critU++;
                    }
                }

                // The order of these outputs fixes the column indexes used by LayoutMessages.
                annotationCommand.output.Add(new galrarix.Query.Command.OutputItem("/DateTime"));
                annotationCommand.output.Add(new galrarix.Query.Command.OutputItem("/Author"));
                annotationCommand.output.Add(new galrarix.Query.Command.OutputItem("/Comments"));
                annotationCommand.output.Add(new galrarix.Query.Command.OutputItem("/Status"));
                // /AlignRight is computed per row as true when the author is not the current user;
                // LayoutMessages passes it to AnnotationItem.
                annotationCommand.output.Add(new galrarix.Query.Command.OutputItem("/AlignRight", galrarix.Schema.Field.CalDataType.Boolean, "UserName() != {/Author}", "Align Right", "Align Right"));
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return annotationCommand;
        }

        /// <summary>
        /// Loads the first annotations, then subscribes to Excel selection changes so the list
        /// follows the active row.
        /// </summary>
        private void Notifications_Load(object sender, EventArgs e)
        {
            RefreshAnnotions();

            sink = new GenericAppEvents_Helper(ExcelDnaUtil.Application);
            sink._SheetSelectionChange += new System.EventHandler(Sink__SheetSelectionChange);
        }

        /// <summary>
        /// Redraws the list from the cache's stored results; does nothing when no cache is current.
        /// </summary>
        private void _currentCommandCache_DataCHanged(object sender, EventArgs e)
        {
            if (_currentCommandCache == null)
            {
                return;
            }
            LayoutMessages(_currentCommandCache.results);
        }

        /// <summary>
        /// Refreshes the current cache in an endless loop; CommandCacheItem.refresh returns early
        /// until its RefreshAfter time, so most passes run no query.
        /// </summary>
        private void Bwt_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                Thread.Sleep(1);
                _currentCommandCache.refresh();
            }
        }

        /// <summary>
        /// Rebuilds the cache for the current row and draws it. The criteria copied here are the
        /// built command's filter values, blank for unfilled slots, so a sent comment is stored
        /// under the same criteria the list was queried with.
        /// </summary>
        private void RefreshAnnotions()
        {
            _currentCommandCache = GetAnnotations();
            galrarix.Query.Data.Results results = null;

            if (_currentCommandCache != null)
            {
                // GetAnnotations has already refreshed this cache and pushed RefreshAfter ahead,
                // so this call normally returns at once. It queries again only if the first
                // execution failed and left RefreshAfter unset.
                _currentCommandCache.refresh();
                results = _currentCommandCache.results;

                _newAnnotationAction.action = "add";
                _newAnnotationAction.code = command.AnnotationsGet().code;
                _newAnnotationAction.criteria1 = _currentCommandCache.Command.filter.items.Where(o => o.codePath == "/FilterCrit1").Select(o => o.items[0].value).FirstOrDefault() ?? "";
                _newAnnotationAction.criteria2 = _currentCommandCache.Command.filter.items.Where(o => o.codePath == "/FilterCrit2").Select(o => o.items[0].value).FirstOrDefault() ?? "";
                _newAnnotationAction.criteria3 = _currentCommandCache.Command.filter.items.Where(o => o.codePath == "/FilterCrit3").Select(o => o.items[0].value).FirstOrDefault() ?? "";
                _newAnnotationAction.criteriaX = _currentCommandCache.Command.filter.items.Where(o => o.codePath == "/FilterCritX").Select(o => o.items[0].value).FirstOrDefault() ?? "";
                _newAnnotationAction.createdDateTimeUtc = DateTime.UtcNow;
                _newAnnotationAction.modifiedDateTimeUtc = DateTime.UtcNow;
                // The author is the current user's code from the gateway, and the same code is
                // recorded as the modifier.
                _newAnnotationAction.author = StaticCore.Gateway(true).server.user.GetCurrentUserCode(StaticCore.UserSessionID);
                _newAnnotationAction.modifiedByUser = _newAnnotationAction.author;
            }

            LayoutMessages(results);
        }

        /// <summary>
        /// Replaces every message control with one AnnotationItem per result row, with layout
        /// suspended so the panel is rebuilt once. A null result leaves the list empty and the
        /// refresh tooltip blank.
        /// </summary>
        private void LayoutMessages(galrarix.Query.Data.Results results)
        {
            this.SuspendLayout();
            flowLayoutPanel.SuspendLayout();
            toolTip1.SetToolTip(btnRefresh, "");
            flowLayoutPanel.Controls.Clear();

            if (results == null)
            {
                flowLayoutPanel.ResumeLayout();
                this.ResumeLayout();
                return;
            }

            Control last = null;

            foreach (galrarix.Query.Data.RowItem i in results.row.items)
            {
                bool align = Convert.ToBoolean(i.cell[AlignRight].value);
                // The stored time is converted to local time for display.
                last = new AnnotationItem(i.cell[CommentField].value.ToString(), Convert.ToDateTime(i.cell[DateTimeField].value).ToLocalTime(), i.cell[Authorfield].value.ToString(), align);
                flowLayoutPanel.Controls.Add(last);
            }

            // The refresh button's tooltip lists the annotation code and the four criteria, one
            // per line: the keys for the list and for any new comment.
            var metatip =
                _newAnnotationAction.code + "\n" +
                _newAnnotationAction.criteria1 + "\n" +
                _newAnnotationAction.criteria2 + "\n" +
                _newAnnotationAction.criteria3 + "\n" +
                _newAnnotationAction.criteriaX;

            toolTip1.SetToolTip(btnRefresh, metatip);

            flowLayoutPanel.ResumeLayout();
            this.ResumeLayout();

            // Scrolls to the last item added, at the bottom of the top-down list.
            if (last != null)
            {
                flowLayoutPanel.ScrollControlIntoView(last);
            }
        }

        /// <summary>
        /// Wraps the annotation command in a new CommandCacheItem and runs its first query. The key
        /// joins table name and row, so row 12 of table Sales gives 'Sales:12:'. Returns null when
        /// the selection is outside a table.
        /// </summary>
        private CommandCacheItem GetAnnotations()
        {
            var key = "";

            var Selection = new galrarix.XLAddin.Range(StaticCore.Excel.Selection);

            if (Selection.ListObject == null)
            {
                return null;
            }

            key = Selection.ListObject.Name + ":" + StaticCore.Excel.ActiveCell.Row.ToString() + ":";

            var command = GetAnnotationsCommand();

            if (command == null)
            {
                return null;
            }

            var results = new CommandCacheItem(key, command);
            results.refresh();
            _ = results.results;

            return results;
        }

        // Excel Event Handlers

        private void Sink__SheetSelectionChange(object sender, EventArgs e)
        {
            if (_alreadyRefreshing)
            {
                return;
            }
            // The flag is cleared in finally, so a refresh that throws does not block later
            // selection changes.
            _alreadyRefreshing = true;
            try
            {
                RefreshAnnotions();
            }
            finally
            {
                _alreadyRefreshing = false;
            }
        }

        private void Annotationstions_FormClosing(object sender, FormClosingEventArgs e)
        {
            DisposeSink();
        }

        /// <summary>
        /// Commits the text box as a new comment with fresh timestamps, using the code and criteria
        /// from the last RefreshAnnotions. It then clears the box and reloads the list so the entry
        /// appears.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            _newAnnotationAction.comments = textBox1.Text;
            _newAnnotationAction.createdDateTimeUtc = DateTime.UtcNow;
            _newAnnotationAction.modifiedDateTimeUtc = DateTime.UtcNow;

            var o = "";
            textBox1.Text = "";
            StaticCore.Gateway(true).query.AnnotationsCommit(StaticCore.UserSessionID, "", _newAnnotationAction, out o);
            RefreshAnnotions();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshAnnotions();
        }

        private void Annotationstions_Shown(object sender, EventArgs e)
        {
            RefreshAnnotions();
        }

        /// <summary>
        /// Disposes the component container, which owns the tooltip, before the base form.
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
        /// Builds a fixed horizontal split: the scrolling message list on top, and below it the
        /// text box with the send and refresh buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Annotationstions));
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelSend = new System.Windows.Forms.Panel();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelSend.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoScroll = true;
            this.flowLayoutPanel.BackColor = System.Drawing.SystemColors.Window;
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(557, 444);
            this.flowLayoutPanel.TabIndex = 0;
            this.flowLayoutPanel.WrapContents = false;
            // 
            // panelSend
            // 
            this.panelSend.Controls.Add(this.btnRefresh);
            this.panelSend.Controls.Add(this.btnSend);
            this.panelSend.Controls.Add(this.textBox1);
            this.panelSend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSend.Location = new System.Drawing.Point(0, 0);
            this.panelSend.Name = "panelSend";
            this.panelSend.Size = new System.Drawing.Size(557, 62);
            this.panelSend.TabIndex = 1;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
            this.btnRefresh.Location = new System.Drawing.Point(529, 31);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(25, 25);
            this.btnRefresh.TabIndex = 2;
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnSend
            // 
            this.btnSend.Image = ((System.Drawing.Image)(resources.GetObject("btnSend.Image")));
            this.btnSend.Location = new System.Drawing.Point(529, 4);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(25, 25);
            this.btnSend.TabIndex = 1;
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(4, 4);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(519, 52);
            this.textBox1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanel);
            this.splitContainer1.Panel2.Controls.Add(this.panelSend);
            this.splitContainer1.Size = new System.Drawing.Size(557, 510);
            this.splitContainer1.SplitterDistance = 444;
            this.splitContainer1.TabIndex = 2;
            // 
            // Annotationstions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(557, 510);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Annotationstions";
            this.Text = "Annotations";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Annotationstions_FormClosing);
            this.Load += new System.EventHandler(this.Notifications_Load);
            this.Shown += new System.EventHandler(this.Annotationstions_Shown);
            this.panelSend.ResumeLayout(false);
            this.panelSend.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
