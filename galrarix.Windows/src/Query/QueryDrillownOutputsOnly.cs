/*
 * Hosts a QueryDefine control in drill-down outputs mode so that only the output columns of a
 * query are edited. Load hands the item to the control, sets its mode flag, hides the filter pane,
 * sets the caption and translates the form. Shown then adjusts the query's mode and column
 * functions and only afterwards calls DisplayStart. Finish builds a fresh item from the control
 * into the public _queryItem, which the caller reads after an OK result. The filter pane stays
 * hidden until ckFiltersShow toggles it.
 */
using galrarix.Debug;
using galrarix.Library;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query {
    /// <summary>
    /// Dialog that edits only the output columns of a drill-down query.
    /// </summary>
    public class QueryDrillownOutputsOnly : Form {
        /// <summary>
        /// Holds both input and output: the constructor stores the caller's item, Shown sets its
        /// mode and may clear column functions, and Finish replaces it with the item QueryItemGet
        /// builds.
        /// </summary>
        public galrarix.Query.Command.Item _queryItem;

        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionId;
        private Localization _localization;
        private string _title = "";
        private bool _detailMode = false;
        private bool _showFilters = false;
        private IContainer components;
        private UserControls.QueryDefine queryDefine1;
        private Button btCancel;
        private Button btFinish;
        private CheckBox ckFiltersShow;

        /// <summary>
        /// Builds only the controls; every field keeps its default, and _queryItem is the only one
        /// a caller can still set from outside.
        /// </summary>
        public QueryDrillownOutputsOnly() {
            InitializeComponent();
        }

        /// <summary>
        /// detailMode chooses what Shown does to the query: true switches it to Detail and clears
        /// summary functions, and false forces Summary. A non-empty title replaces the Drilldown
        /// caption.
        /// </summary>
        public QueryDrillownOutputsOnly(galrarix.Gateway.Main gateway, Guid userSessionId, Localization localization, galrarix.Query.Command.Item queryItem, string title, bool detailMode) {
            this.InitializeComponent();

            this._gateway = gateway;
            this._queryItem = queryItem;
            this._userSessionId = userSessionId;
            this._localization = localization;
            this._title = title;
            this._detailMode = detailMode;
        }

        private void QueryDrillownOutputsOnly_Load(object sender, EventArgs e) {
            try {
                this.Icon = Icons.GetIcon("Explorer");

                // Falls back to a localization from the gateway; a failure here is swallowed, so
                // the translate call below can fail and be logged instead.
                if (this._localization == null) {
                    this._localization = new Localization(this._gateway.server.languages.LocalizationCreate());
                }

            }
            catch {
            }

            try {

                // This is the same item that Shown later adjusts and passes to DisplayStart.
                queryDefine1._queryItem = this._queryItem;
                queryDefine1._drilldownOutputsMode = true;
                // The filter pane starts hidden and collapsed so the dialog opens on the outputs
                // only; ckFiltersShow brings it back.
                queryDefine1.splitContainer1.Panel1.Hide();
                queryDefine1.splitContainer1.Panel1Collapsed = true;
                queryDefine1.splitContainer1.Panel1.Refresh();

                // An empty title keeps the default "Drilldown" caption.
                if (_title.Length > 0) {
                    this.Text = _title;
                }

                this._localization.TranslateWinForm(this, null);

            }
            catch (Exception ex) {
                // The error source is the full type name plus the method name, for example
                // galrarix.Windows.Query.QueryDrillownOutputsOnly.QueryDrillownOutputsOnly_Load.
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }


        }

        private void QueryDrillownOutputsOnly_Shown(object sender, EventArgs e) {

            // Set again before DisplayStart so the control is in drill-down outputs mode when it
            // loads the item.
            this.queryDefine1._drilldownOutputsMode = true;

            // Example: output columns with functions Sum, None and Minimum all end up as None, and
            // the query mode becomes Detail.
            if (this._detailMode) {
                this._queryItem.mode = galrarix.Query.QueryMode.Detail;
                // The output items are changed in place on _queryItem, so the change stays in the
                // item even if the dialog is cancelled.
                foreach (galrarix.Query.Command.OutputItem item in this._queryItem.output.items) {
                    if (item.function != galrarix.Query.Command.OutputFunction.None) {
                        // Only these summary functions are cleared in detail mode; any other
                        // non-none function is kept on its column.
                        if (item.function == galrarix.Query.Command.OutputFunction.Sum ||
                            item.function == galrarix.Query.Command.OutputFunction.Average ||
                            item.function == galrarix.Query.Command.OutputFunction.Maximum ||
                            item.function == galrarix.Query.Command.OutputFunction.Minimum ||
                            item.function == galrarix.Query.Command.OutputFunction.Average ||
                            item.function == galrarix.Query.Command.OutputFunction.Average ||
                            item.function == galrarix.Query.Command.OutputFunction.Average ||
                            item.function == galrarix.Query.Command.OutputFunction.Average
                           ) {
                            item.function = galrarix.Query.Command.OutputFunction.None;
                        }
                    }
                }
            }
            else {
                // Any other mode, including Detail left on the item by an earlier detail-mode run,
                // becomes Summary; column functions are not touched on this path.
                if (this._queryItem.mode != galrarix.Query.QueryMode.Summary) {
                    this._queryItem.mode = galrarix.Query.QueryMode.Summary;
                }
            }

            // Runs after the mode and function changes so the control displays the adjusted query.
            this.queryDefine1.DisplayStart(this._gateway, this._userSessionId, this._queryItem);
        }

        /// <summary>
        /// btCancel also carries DialogResult.Cancel, which alone closes a modal dialog; Close
        /// makes the button work when the form is shown with Show too.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btFinish_Click(object sender, EventArgs e) {
            try {

                // The caller reads the edited query from the public _queryItem, which is replaced
                // by the item QueryItemGet builds from the control.
                this.DialogResult = DialogResult.OK;
                galrarix.Query.Command.Item queryItem;
                // Uses the same two false arguments as the OK button in QueryMain and produces a
                // new item built from the control's current state.
                this.queryDefine1.QueryItemGet(out queryItem, false, false);
                this._queryItem = queryItem;
                this.Close();

            }
            catch (System.Exception ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void queryDefine1_Load(object sender, EventArgs e) {

        }

        private void ckFiltersShow_CheckedChanged(object sender, EventArgs e) {
            try {
                // The flag is flipped rather than read from ckFiltersShow.Checked, so it matches
                // the box only while every CheckedChanged toggles it exactly once; it starts false
                // to match the unchecked box and the pane collapsed in Load.
                this._showFilters = !this._showFilters;
                if (this._showFilters == true) {
                    // Show and Panel1Collapsed are always changed together, both here and in Load,
                    // so the pane is either visible and expanded or hidden and collapsed.
                    this.queryDefine1.splitContainer1.Panel1.Show();
                    this.queryDefine1.splitContainer1.Panel1Collapsed = false;
                    // Processes pending messages so the collapse change is laid out before the
                    // panel repaints.
                    Application.DoEvents();
                    this.queryDefine1.splitContainer1.Panel1.Refresh();
                }
                else {
                    this.queryDefine1.splitContainer1.Panel1.Hide();
                    this.queryDefine1.splitContainer1.Panel1Collapsed = true;
                    Application.DoEvents();
                    this.queryDefine1.splitContainer1.Panel1.Refresh();
                }
            }
            catch (System.Exception ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btFinish has no DialogResult of its own, so btFinish_Click sets it. Load and Shown are
        /// wired here, and they start the Load-then-Shown sequence that prepares the control before
        /// DisplayStart.
        /// </summary>
        private void InitializeComponent() {
            this.btCancel = new Button();
            this.btFinish = new Button();
            this.ckFiltersShow = new CheckBox();
            this.queryDefine1 = new UserControls.QueryDefine();
            this.SuspendLayout();

            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.ImageAlign = ContentAlignment.MiddleRight;
            this.btCancel.Location = new Point(912, 427);
            this.btCancel.Margin = new Padding(4);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(115, 32);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);

            this.btFinish.AccessibleDescription = "ButtonOK";
            this.btFinish.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btFinish.ImageAlign = ContentAlignment.MiddleRight;
            this.btFinish.Location = new Point(790, 427);
            this.btFinish.Margin = new Padding(4);
            this.btFinish.Name = "btFinish";
            this.btFinish.Size = new Size(115, 32);
            this.btFinish.TabIndex = 5;
            this.btFinish.Text = "&OK";
            this.btFinish.UseVisualStyleBackColor = true;
            this.btFinish.Click += new EventHandler(this.btFinish_Click);

            this.ckFiltersShow.AccessibleDescription = "FiltersShow";
            this.ckFiltersShow.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ckFiltersShow.AutoSize = true;
            this.ckFiltersShow.Location = new Point(12, 434);
            this.ckFiltersShow.Name = "ckFiltersShow";
            this.ckFiltersShow.Size = new Size(106, 21);
            this.ckFiltersShow.TabIndex = 7;
            this.ckFiltersShow.Text = "Show Filters";
            this.ckFiltersShow.UseVisualStyleBackColor = true;
            this.ckFiltersShow.CheckedChanged += new EventHandler(this.ckFiltersShow_CheckedChanged);

            this.queryDefine1.AccessibleDescription = "";
            this.queryDefine1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.queryDefine1.BackColor = SystemColors.ButtonFace;
            this.queryDefine1.BackgroundImageLayout = ImageLayout.Center;
            this.queryDefine1.Location = new Point(0, 0);
            this.queryDefine1.Margin = new Padding(0);
            this.queryDefine1.Name = "queryDefine1";
            this.queryDefine1.Size = new Size(1042, 424);
            this.queryDefine1.TabIndex = 1;

            this.AccessibleDescription = "Drilldown";
            this.AutoScaleDimensions = new SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(1042, 461);
            this.Controls.Add(this.ckFiltersShow);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btFinish);
            this.Controls.Add(this.queryDefine1);
            this.Margin = new Padding(4);
            this.Name = "QueryDrillownOutputsOnly";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Drilldown";
            this.Load += new EventHandler(this.QueryDrillownOutputsOnly_Load);
            this.Shown += new EventHandler(this.QueryDrillownOutputsOnly_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
