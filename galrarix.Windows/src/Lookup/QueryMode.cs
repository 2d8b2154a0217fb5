/*
 * Shows a dialog where the user picks one of five query modes: summary, detail, aggregation,
 * reference or lookup. Each choice shows a preview picture, an icon and a localized hint. The mode
 * in qeryMode can be set before the form is shown. On Shown, the radio button for that mode is
 * checked, and OK writes the checked choice back into qeryMode. Load must build _localization
 * before Shown and the radio handlers run, because each handler reads its hint text from it.
 */
using System;
using System.Windows.Forms;
using galrarix.Debug;

namespace galrarix.Windows.Lookup
{
    public partial class QueryMode : Form
    {
        private Core                         _core;
        /// <summary>
        /// Load reads the languages from this gateway, and only the two constructors that take an
        /// argument set it.
        /// </summary>
        private galrarix.Gateway.Main              _gateway        = null;
        private Windows.Localization         _localization   = null;
        /// <summary>
        /// If no mode is set before showing, Shown starts the dialog on Summary.
        /// </summary>
        private galrarix.Query.QueryMode   _qeryMode       = galrarix.Query.QueryMode.Summary;

        /// <summary>
        /// When true, Shown disables the aggregation, reference and lookup options, so only summary
        /// and detail can be picked.
        /// </summary>
        public bool _localQueryDatasetMode;

        public QueryMode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a gateway of its own over the given core and marks it as local. Any exception is
        /// logged through Log.ShowError rather than thrown, so the form can come out only partly
        /// set up.
        /// </summary>
        public QueryMode(Core core)
        {
            try
            {
                InitializeComponent();
                System.Windows.Forms.Application.EnableVisualStyles();
                _core = core;
                _gateway = new galrarix.Gateway.Main();
                _gateway.coreLocal = core;
                _gateway.localIsActive = true;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Uses the caller's gateway as it is. Its server languages feed the localization in Load.
        /// </summary>
        public QueryMode(galrarix.Gateway.Main gateway)
        {
            try
            {
                InitializeComponent();
                System.Windows.Forms.Application.EnableVisualStyles();
                _gateway = gateway;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Read after the dialog closes to get the chosen mode. It changes only when OK is clicked.
        /// </summary>
        public galrarix.Query.QueryMode qeryMode
        {
            get { return _qeryMode; }
            set { _qeryMode = value; }
        }

        #region Methods
        private void QueryMode_Load(object sender, EventArgs e)
        {
            if (_localization == null)
            {
                // The localization comes from the gateway, the one given to the gateway constructor or
                // the one the core constructor builds over its core. It is built only once, so a
                // repeated Load keeps the first translation.
                _localization = new Windows.Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this, null);
            }
        }

        private void LookupMode_Shown(object sender, EventArgs e)
        {
            try
            {
                // Fills imageListMain at 48 pixels, which matches its ImageSize. This must come
                // before the switch, because the handlers look up their icons in this list by key.
                Windows.Library.ImageList.Load(imageListMain, 48);

                // Hides every preview and stacks them all at one spot before a single preview is
                // shown.
                SetPreview(false);

                if (_localQueryDatasetMode)
                {
                    opAggregations.Enabled = false;
                    opReferences.Enabled = false;
                    opLookups.Enabled = false;
                }

                // Setting Checked raises CheckedChanged only if the state actually changes, so
                // each case also calls its handler directly to make sure the preview and hint
                // appear. No default case exists, so a mode not listed leaves no option checked
                // and no preview shown.
                switch (_qeryMode)
                {
                    // Detailed report mode
                    case galrarix.Query.QueryMode.Detail:
                        this.opDetailedReport.Checked = true;
                        opDetailedReport_CheckedChanged(null, null);
                        break;

                    // Summary report mode
                    case galrarix.Query.QueryMode.Summary:
                        this.opSummaryReport.Checked = true;
                        opSummaryReport_CheckedChanged(null, null);
                        break;

                    // Aggregations mode
                    case galrarix.Query.QueryMode.Aggregation:
                        this.opAggregations.Checked = true;
                        opAggregations_CheckedChanged(null, null);
                        break;

                    // References mode
                    case galrarix.Query.QueryMode.Reference:
                        this.opReferences.Checked = true;
                        opReferences_CheckedChanged(null, null);
                        break;

                    // Lookups mode
                    case galrarix.Query.QueryMode.Lookup:
                        this.opLookups.Checked = true;
                        opLookups_CheckedChanged(null, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The radio buttons share one container, so at most one is checked. If none is checked,
        /// _qeryMode keeps its earlier value. The designer gives this button DialogResult.OK, which
        /// becomes the result of ShowDialog.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            if (this.opDetailedReport.Checked) _qeryMode = galrarix.Query.QueryMode.Detail;
            if (this.opSummaryReport.Checked) _qeryMode = galrarix.Query.QueryMode.Summary;
            if (this.opAggregations.Checked) _qeryMode = galrarix.Query.QueryMode.Aggregation;
            if (this.opReferences.Checked) _qeryMode = galrarix.Query.QueryMode.Reference;
            if (this.opLookups.Checked) _qeryMode = galrarix.Query.QueryMode.Lookup;
            this.Close();
        }

        /// <summary>
        /// Closes without touching _qeryMode, so qeryMode still returns the value it had before the
        /// dialog opened.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Util methods
        /// <summary>
        /// Moves every preview picture to the summary picture's Top and Left so they overlap in one
        /// place, and brings the mode icon to the front so it is drawn above them. Each handler
        /// calls this with false and then shows only its own picture.
        /// </summary>
        private void SetPreview(bool visible)
        {
            this.pcModeIcon.BringToFront();
            this.pcAggregation.Visible = visible;
            this.pcSummaryReport.Visible = visible;
            this.pcDetailedReport.Visible = visible;
            this.pcReference.Visible = visible;
            this.pcLookup.Visible = visible;

            this.pcAggregation.Top = this.pcSummaryReport.Top;
            this.pcAggregation.Left = this.pcSummaryReport.Left;

            this.pcDetailedReport.Top = this.pcSummaryReport.Top;
            this.pcDetailedReport.Left = this.pcSummaryReport.Left;

            this.pcReference.Top = this.pcSummaryReport.Top;
            this.pcReference.Left = this.pcSummaryReport.Left;

            this.pcLookup.Top = this.pcSummaryReport.Top;
            this.pcLookup.Left = this.pcSummaryReport.Left;
        }

        /// <summary>
        /// All five mode handlers follow the same steps: hide the previews, show their own picture,
        /// set the icon by key and show the hint. None of them tests Checked, so a run always shows
        /// that handler's mode, whichever way the button changed.
        /// </summary>
        private void opSummaryReport_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetPreview(false);
                this.pcSummaryReport.Visible = true;
                this.pcModeIcon.Image = imageListMain.Images["QueryModeSummaryReport"];
                this.LbComments.Visible = true;
                // The hint key differs from the image key used above it, and both must exist, one
                // in the localization and one in the image list.
                this.LbComments.Text = _localization.GetText("QueryModeSummaryReportHint");
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opDetailedReport_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetPreview(false);
                this.pcDetailedReport.Visible = true;
                this.pcModeIcon.Image = imageListMain.Images["QueryModeDetailedReport"];
                this.LbComments.Visible = true;
                this.LbComments.Text = _localization.GetText("QueryModeDetailedReportHint");
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opAggregations_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetPreview(false);
                this.pcAggregation.Visible = true;
                this.pcModeIcon.Image = imageListMain.Images["QueryModeAggregation"];
                this.LbComments.Visible = true;
                // The hint key uses the plural Aggregations, while the image key uses Aggregation.
                this.LbComments.Text = _localization.GetText("QueryModeAggregationsHint");
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opReferences_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetPreview(false);
                this.pcReference.Visible = true;
                this.pcModeIcon.Image = imageListMain.Images["QueryModeReference"];
                this.LbComments.Visible = true;
                this.LbComments.Text = _localization.GetText("QueryModeReferencesHint");
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opLookups_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetPreview(false);
                this.pcLookup.Visible = true;
                this.pcModeIcon.Image = imageListMain.Images["QueryModeLookup"];
                this.LbComments.Visible = true;
                // A failed lookup in this try block is logged, and the form stays in the state it
                // reached before the failure.
                this.LbComments.Text = _localization.GetText("QueryModeLookupsHint");
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the QueryBuilder help category at the modefilter topic. No other state on the form
        /// changes.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryBuilder, "modefilter");
        }
        #endregion
    }
}
