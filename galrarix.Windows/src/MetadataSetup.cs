/*
 * Installs the data models when Install is pressed. It disables the button, shows progress, cleans
 * the compiled folders first when forceRecompile was passed, then runs CompileCheck and shows
 * whether it succeeded. The closing button always returns DialogResult.OK, labelled Next when
 * showAsNextButton is set. A caller therefore gets OK whether or not Install ran or succeeded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// Data model installer: optionally clears the compiled metadata folders (force recompile), then compiles
    /// the products with a trial start of the local server (Studio.DataModel.CompileCheck). With
    /// showAsNextButton the closing button reads "Next", as one step of the set-up sequence.
    /// </summary>
    public class MetadataSetup : System.Windows.Forms.Form
    {
        #region Fields

        private bool _forceRecompile;
        private bool _showAsNextButton;

        private Label lbStatus;
        private Button btInstall;
        private Button btClose;

        #endregion Fields

        #region Constructors

        public MetadataSetup(bool forceRecompile, bool showAsNextButton)
        {
            InitializeComponent();
            _forceRecompile = forceRecompile;
            _showAsNextButton = showAsNextButton;
            // Only the caption changes; the button still returns OK.
            if (_showAsNextButton) btClose.Text = "Next";
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.lbStatus = new Label();
            this.btInstall = new Button();
            this.btClose = new Button();
            this.SuspendLayout();

            this.lbStatus.Location = new Point(12, 12);
            this.lbStatus.Size = new Size(376, 60);
            this.lbStatus.Text = "Compile the data models of the installed products.";
            this.btInstall.Text = "Install";
            this.btInstall.Location = new Point(232, 84);
            this.btInstall.Click += new EventHandler(this.btInstall_Click);
            this.btClose.Text = "Close";
            this.btClose.Location = new Point(313, 84);
            this.btClose.DialogResult = DialogResult.OK;

            this.AcceptButton = this.btInstall;
            this.CancelButton = this.btClose;
            this.ClientSize = new Size(400, 118);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.btInstall);
            this.Controls.Add(this.btClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Data Model Installer";
            this.ResumeLayout(false);
        }

        private void btInstall_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                btInstall.Enabled = false;
                lbStatus.Text = "Compiling...";
                // Lets the new label text and cursor repaint before the long compile blocks the UI
                // thread.
                Application.DoEvents();
                Studio.DataModel dataModel = new Studio.DataModel(null);
                if (_forceRecompile) dataModel.CleanEveryThingFolder(false);
                // If CleanEveryThingFolder or CompileCheck throws, the error is shown and the
                // label keeps reading Compiling.
                lbStatus.Text = dataModel.CompileCheck() ? "The data models are installed." : "The data models could not be compiled.";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // Runs after success or failure, so Install can always be pressed again.
                btInstall.Enabled = true;
                this.Cursor = Cursors.Default;
            }
        }

        #endregion Methods
    }
}
