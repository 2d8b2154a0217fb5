/*
 * Lets a user write, build or load a query as text and run it through the gateway, showing the
 * returned rows in a QueryPreview and the time the call took. The query text box holds the only
 * copy of the query. Build parses it for the QueryMain builder and writes the result back, Open
 * replaces it with a file's contents, and Run parses it and hands the query to the preview.
 * Captions stay English until Test_Load replaces them with localized text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Windows.UserControls;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Query tester: a query as text (built in the query builder, opened from a file or pasted) is run
    /// through the gateway and its rows shown with the time the run took.
    /// </summary>
    public class Test : Form
    {
        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        /// <summary>
        /// Created in Test_Load, so it is null until the form has loaded.
        /// </summary>
        private Localization _localization;

        private SplitContainer splitMain;
        private TextBox txQuery;
        private galrarix.Windows.UserControls.QueryPreview queryPreview1;
        private Panel pnBottom;
        private Button btBuild;
        private Button btOpen;
        private Button btRun;
        private Button btClose;
        private Label lbTime;

        public Test(galrarix.Gateway.Main gateway, Guid userSessionID)
        {
            // Controls are built before the session fields are set; nothing in InitializeComponent
            // reads those fields.
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
        }

        /// <summary>
        /// Builds a horizontal split with the query text on top (splitter at 200 pixels) and the
        /// preview below, plus a 40-pixel button strip docked at the bottom. Close carries
        /// DialogResult.Cancel and is set as the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitMain = new SplitContainer();
            this.txQuery = new TextBox();
            this.queryPreview1 = new galrarix.Windows.UserControls.QueryPreview();
            this.pnBottom = new Panel();
            this.btBuild = new Button();
            this.btOpen = new Button();
            this.btRun = new Button();
            this.btClose = new Button();
            this.lbTime = new Label();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(780, 40);
            this.SuspendLayout();

            this.splitMain.Dock = DockStyle.Fill;
            this.splitMain.Orientation = Orientation.Horizontal;
            this.splitMain.SplitterDistance = 200;
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.txQuery);
            this.splitMain.Panel2.Controls.Add(this.queryPreview1);

            this.txQuery.Dock = DockStyle.Fill;
            this.txQuery.Multiline = true;
            this.txQuery.ScrollBars = ScrollBars.Both;
            this.txQuery.WordWrap = false;
            this.txQuery.MaxLength = 0;
            this.txQuery.Font = new Font("Courier New", 9F);
            this.txQuery.Name = "txQuery";
            this.queryPreview1.Dock = DockStyle.Fill;
            this.queryPreview1.Name = "queryPreview1";

            this.btBuild.Text = "Build";
            this.btBuild.Location = new Point(8, 8);
            this.btBuild.Name = "btBuild";
            this.btBuild.Click += new EventHandler(this.btBuild_Click);
            this.btOpen.Text = "Open";
            this.btOpen.Location = new Point(88, 8);
            this.btOpen.Name = "btOpen";
            this.btOpen.Click += new EventHandler(this.btOpen_Click);
            this.btRun.Text = "Run";
            this.btRun.Location = new Point(168, 8);
            this.btRun.Name = "btRun";
            this.btRun.Click += new EventHandler(this.btRun_Click);
            this.lbTime.Location = new Point(256, 12);
            this.lbTime.AutoSize = true;
            this.lbTime.Name = "lbTime";
            this.btClose.Text = "Close";
            this.btClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btClose.Location = new Point(696, 8);
            this.btClose.Name = "btClose";
            this.btClose.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.AddRange(new Control[] { this.btBuild, this.btOpen, this.btRun, this.lbTime, this.btClose });

            this.CancelButton = this.btClose;
            this.ClientSize = new Size(780, 560);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.pnBottom);
            this.Name = "Test";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Query Tester";
            this.Load += new EventHandler(this.Test_Load);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void Test_Load(object sender, EventArgs e)
        {
            try
            {
                // Localization is built from the server's language data each time the form loads.
                // If that or any caption lookup throws, the remaining English captions from
                // InitializeComponent stay and the error is shown.
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                this.Icon = galrarix.Library.Icons.GetIcon("QueryBuilder");
                this.Text = _localization.GetText("QueryTester");
                btBuild.Text = _localization.GetText("QueryBuilder");
                btOpen.Text = _localization.GetText("Open");
                btRun.Text = _localization.GetText("Execute");
                btClose.Text = _localization.GetText("Close");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private galrarix.Query.Command.Item QueryGet()
        {
            // Blank or whitespace-only text gives null, which Run treats as nothing to do and
            // Build as a new, empty query.
            if (txQuery.Text.Trim().Length == 0) return null;
            // The raw text, not the trimmed one, is parsed; a parse error surfaces in the calling
            // handler's catch.
            return new galrarix.Query.Command.Item().SerializeStringRead(txQuery.Text, false, false);
        }

        private void btBuild_Click(object sender, EventArgs e)
        {
            try
            {
                // With no text to parse, the builder opens on a fresh, empty query.
                galrarix.Query.Command.Item queryItem = QueryGet() ?? new galrarix.Query.Command.Item();
                using (QueryMain builder = new QueryMain(_gateway, _userSessionID, queryItem))
                {
                    if (builder.ShowDialog(this) != DialogResult.OK) return;
                    // The text is replaced with the builder's query, serialized back to text, only
                    // on OK; a cancel keeps what was typed.
                    txQuery.Text = builder._queryItem.SerializeStringWrite();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Query (*.xml)|*.xml|All (*.*)|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // The file's text replaces the box as it is and is not parsed until Build or Run.
                txQuery.Text = System.IO.File.ReadAllText(dialog.FileName);
            }
        }

        private void btRun_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item queryItem = QueryGet();
                // An empty box leaves the preview and the time label unchanged.
                if (queryItem == null) return;
                // The stopwatch wraps only the DisplayStart call, so the label shows that call's
                // duration: for example, 1234 elapsed milliseconds shows as "1234 ms".
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                queryPreview1.DisplayStart(_gateway, _userSessionID, queryItem);
                watch.Stop();
                // If DisplayStart throws, this line is skipped and the label keeps the previous
                // run's time.
                lbTime.Text = watch.ElapsedMilliseconds.ToString() + " ms";
            }
            catch (Exception ex)
            {
                // Errors from parsing or running are reported with the class and handler name
                // instead of escaping the click.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
