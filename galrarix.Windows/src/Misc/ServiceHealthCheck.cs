/*
 * Starts a server through a new Core, asks for its ServiceHealthCheck text and shows that text. It
 * shows OK when the text is empty, or ERROR with the message when an exception is thrown. The
 * check runs once when the form is first shown and again on each Check click. A server that was
 * created is shut down after every run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Misc
{
    /// <summary>
    /// Service health check: starts the local server (galrarix.Server.Item) and shows what its
    /// ServiceHealthCheck reports (startup errors, product connections that fail, recompiles required).
    /// </summary>
    public class ServiceHealthCheck : System.Windows.Forms.Form
    {
        #region Fields

        private TextBox txResult;
        private Panel pnBottom;
        private Button btCheck;
        private Button btClose;

        #endregion Fields

        #region Constructors

        public ServiceHealthCheck()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.txResult = new TextBox();
            this.pnBottom = new Panel();
            this.btCheck = new Button();
            this.btClose = new Button();
            this.pnBottom.SuspendLayout();
            this.SuspendLayout();

            this.txResult.Dock = DockStyle.Fill;
            this.txResult.Multiline = true;
            this.txResult.ReadOnly = true;
            this.txResult.ScrollBars = ScrollBars.Both;
            this.btCheck.Text = "Check";
            this.btCheck.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCheck.Location = new Point(352, 8);
            this.btCheck.Click += new EventHandler(this.btCheck_Click);
            this.btClose.Text = "Close";
            this.btClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btClose.Location = new Point(433, 8);
            this.btClose.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Size = new Size(520, 40);
            this.pnBottom.Controls.Add(this.btCheck);
            this.pnBottom.Controls.Add(this.btClose);

            this.CancelButton = this.btClose;
            this.ClientSize = new Size(520, 300);
            this.Controls.Add(this.txResult);
            this.Controls.Add(this.pnBottom);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Service Health Check";
            this.Shown += new EventHandler(this.btCheck_Click);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void btCheck_Click(object sender, EventArgs e)
        {
            galrarix.Server.Item server = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                txResult.Text = "Checking...";
                Application.DoEvents();
                server = new galrarix.Core().server;
                string result = server.ServiceHealthCheck();
                // An empty result means nothing was reported, shown as OK.
                txResult.Text = result.Length == 0 ? "OK" : result;
            }
            catch (Exception ex)
            {
                txResult.Text = "ERROR: " + ex.Message;
            }
            finally
            {
                // The server is null when creating Core threw. A failing shutdown is ignored so
                // that it cannot replace the result already shown.
                try { if (server != null) server.Shutdown(); } catch { }
                this.Cursor = Cursors.Default;
            }
        }

        #endregion Methods
    }
}
