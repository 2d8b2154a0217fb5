/*
 * A dialog that runs four administration actions against the service named by a service code,
 * using a gateway and a user session ID passed in by the caller. The constructor stores these
 * values after the designer builds the controls. Load then disables the restart and upload buttons
 * when the gateway reports no active remote, assigns icons and translated captions, and extends
 * the title. Restart and upload check that the code is not local, ask for confirmation and call
 * the gateway server. Defragment and shrink load an embedded SQL script, confirm, and run it
 * through the gateway query object while a wait cursor shows. Every handler except Load sends
 * exceptions to Debug.Log.ShowError.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using galrarix;

namespace galrarix.Windows.Misc
{
    /// <summary>
    /// Dialog for four administration actions. Restart and upload need a remote service code, while
    /// defragment and shrink run against whatever service code was given.
    /// </summary>
    public class Administration : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared by every handler: Load reads remoteIsActive, restart and upload call server
        /// methods, and the database buttons call query.SqlExecute. It is never null-checked.
        /// </summary>
        private galrarix.Gateway.Main _gateway;
        /// <summary>
        /// Passed unchanged as the first argument of every gateway call, so each action runs under
        /// the caller's session.
        /// </summary>
        private System.Guid _userSessionID;
        /// <summary>
        /// LanguageTextGet falls back to the raw key when this is null.
        /// </summary>
        private galrarix.Windows.Localization _localization;
        /// <summary>
        /// Owns imageListMain and toolTip1, which are created with it and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btResetService;
        private System.Windows.Forms.Button btUploadDataModel;
        private System.Windows.Forms.ImageList imageListMain;
        /// <summary>
        /// The upload handler reuses this single dialog and resets its title, file name, filter and
        /// start folder on each click, so the designer's FileName value is never shown.
        /// </summary>
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button btDatabaseDefragment;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btDatabaseShrink;
        /// <summary>
        /// Tested by the restart and upload handlers, where an empty code or "localhost" means a
        /// local connection. The constructor replaces this initial empty string.
        /// </summary>
        private string _serviceCode = "";

        /// <summary>
        /// serviceCode must not be null. The click handlers read its Length, and a null code ends
        /// up in the catch as a logged error.
        /// </summary>
        public Administration(galrarix.Gateway.Main gateway, string serviceCode, System.Guid userSessionID, galrarix.Windows.Localization localization)
        {
            // Event handlers are attached here, before the fields below are set. Load does not
            // fire until the form is shown, so the fields are filled by then.
            this.InitializeComponent();
            this._gateway = gateway;
            this._userSessionID = userSessionID;
            this._localization = localization;
            this._serviceCode = serviceCode;
        }

        //======================================================= METHODS.START
        private void btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The empty catch discards any exception. Steps after a failing line, such as translation
        /// or the title, are then skipped with no message.
        /// </summary>
        private void Administration_Load(object sender, EventArgs e)
        {
            try
            {
                // Only restart and upload are disabled when the remote is inactive. Defragment and
                // shrink stay enabled.
                if (_gateway.remoteIsActive == false)
                {
                    btResetService.Enabled = false;
                    btUploadDataModel.Enabled = false;
                }

                this.Icon = galrarix.Library.Icons.GetIcon("Window_Dialog");
                // Fills imageListMain. The image keys assigned below must match keys it loads, or
                // the buttons show no image.
                galrarix.Windows.Library.ImageList.Load(this.imageListMain);
                btUploadDataModel.ImageKey = "Product";
                btResetService.ImageKey = "Service";
                btDatabaseDefragment.ImageKey = "Database";
                btDatabaseShrink.ImageKey = "Database";

                // Runs before the upload caption is set on the next line, so the combined caption
                // is the final text whatever translation assigned.
                _localization.TranslateWinForm(this, this.toolTip1);
                btUploadDataModel.Text = this.LanguageTextGet("DataUpdate") + " - " + this.LanguageTextGet("DataModel");

                // Appends to the designer text "Administration". Load runs once per form instance,
                // so the title is added only once.
                this.Text = this.Text + App.instance.GetTitle();
            }
            catch
            {
            }
        }

        private string LanguageTextGet(string text)
        {
            // Without a localization object, the key itself is returned as the display text.
            if (_localization == null)
            {
                return text;
            }

            return _localization.GetText(text);
        }

        /// <summary>
        /// Fallback example: text "Rows" with p1 "5" gives "Rows 5". With an empty or null p1, " "
        /// + p1 trims to "", giving just "Rows".
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                return text + (" " + p1).TrimStart();
            }

            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// The service code is checked before any prompt, so a local connection never reaches the
        /// confirmation dialogs.
        /// </summary>
        private void btResetService_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty code or exactly "localhost" counts as local. The comparison is
                // case-sensitive, so "LocalHost" is treated as remote.
                if (_serviceCode.Length == 0 || _serviceCode.Equals("localhost", StringComparison.InvariantCulture))
                {
                    // The caption uses the button's current text, which Load may already have
                    // translated.
                    MessageBox.Show("Only a Remote Connection to a Services can be restarted.", this.LanguageTextGet("ConnectionsRemote") + ": " + btResetService.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Any answer other than Yes, including Cancel or closing the box, leaves the
                // service untouched.
                if (MessageBox.Show("Are you sure you want to restart Windows Service '" + _serviceCode + "'?" + "\r\n\r\n" + "All active User Sessions will be terminated and users will have to login again.", "Restart Service", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;

                // This second prompt never aborts. No, Cancel and closing the box all mean a plain
                // restart, and only Yes selects the command line restart.
                bool commandLineReset = (MessageBox.Show("Do you want to do a command line Windows Service Restart?", "Restart Service", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes);
                string messages;
                // ServiceRestart returns success and fills messages. A false result shows messages
                // in an error box, but the wording still tells the user the service was reset.
                if (_gateway.server.ServiceRestart(_userSessionID, _serviceCode, commandLineReset, out messages) == false)
                {
                    MessageBox.Show("Restarted Service but an error message was returned.  This can be ignored because the Service was reset\r\n\r\nError: " + messages, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("Service '" + _serviceCode + "' has been restarted." + "\r\n\r\n" + "All Users will have to login again." + "\r\n" + "Please give the Service about 2 minutes to start up again before trying to use it.", "Service Restarted", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // The log source is the full type name plus the method name, for example
                // "galrarix.Windows.Misc.Administration.btResetService_Click".
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The order is pick a file, check its extension, check for a remote code, then confirm.
        /// With a local code, the user learns upload is unavailable only after choosing a file.
        /// </summary>
        private void btUploadDataModel_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Title = "Select the Datamodel file";
                this.openFileDialog.FileName = "";
                this.openFileDialog.Filter = "Datamodel files (*.meta)|*.meta|All files (*.*)|*.*";
                // Opens in the metadata folder given by Core.environment.directory.metaData.
                this.openFileDialog.InitialDirectory = Core.environment.directory.metaData;
                if (this.openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                // Trimming removes surrounding whitespace so it cannot defeat the extension test
                // below.
                string fileName = this.openFileDialog.FileName.Trim();
                // The "All files" filter lets any file be picked, so the extension is checked
                // here. ".META" passes because the match ignores case.
                if (fileName.EndsWith(".meta", StringComparison.InvariantCultureIgnoreCase) == false)
                {
                    MessageBox.Show("Not a metadata file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (_serviceCode.Length == 0 || _serviceCode.Equals("localhost", StringComparison.InvariantCulture))
                {
                    MessageBox.Show("A Remote Connection to a Services is required.", this.LanguageTextGet("ConnectionsRemote") + ": " + btResetService.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (MessageBox.Show("Are you sure you want to upload this Datamodel to Service '" + _serviceCode + "'?.", "Update DataMode", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;

                string messages;
                // The trimmed local path is passed as chosen. A false result shows "failed to
                // update." followed by the returned messages.
                if (_gateway.server.ServiceDataModelUpload(_userSessionID, _serviceCode, fileName, out messages) == false)
                {
                    MessageBox.Show("failed to update. " + messages, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("You will need to restart the Service for the Datamodel to be loaded into memory.", "Compelete", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Flow: build the title, load the embedded script, confirm, show the wait cursor, execute,
        /// then report a timeout, an error or completion.
        /// </summary>
        private void btDatabaseDefragment_Click(object sender, EventArgs e)
        {
            // Built outside the try so the catch can append it to the log. An exception while
            // building it is not caught here.
            string PromptTitle = "Jalranex " + LanguageTextGet("Database") + " - " + this.btDatabaseDefragment.Text;
            try
            {
                // The SQL text comes from an embedded resource and is sent unchanged as the
                // command. Failure to load it lands in the catch below.
                string commandStr = galrarix.Library.Resources.GetText("SystemDatabaseDefragment.sql");

                // Initialised although the out argument of SqlExecute overwrites it.
                string messages = "";
                if (MessageBox.Show(LanguageTextGet("ProcessWantTo"), PromptTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;

                // DoEvents lets the wait cursor paint before the blocking SqlExecute call holds
                // the UI thread.
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                // No remote check guards this call, so it also runs when the service code is empty
                // or "localhost", unlike restart and upload.
                if (_gateway.query.SqlExecute(_userSessionID, _serviceCode, "System", commandStr, "", out messages) == false)
                {
                    // The cursor is reset before each message box so the user does not see a wait
                    // cursor while reading. The finally block covers the early returns and
                    // exceptions.
                    this.Cursor = Cursors.Default;
                    // A timeout is found by a case-insensitive substring match on the returned
                    // messages. It is shown as information with the ErrorCanBeIgnore text, not as
                    // an error.
                    if (messages.ToLower().Contains("timeout"))
                    {
                        MessageBox.Show(LanguageTextGet("ConnectionTimeout") + "\r\n\r\n" + LanguageTextGet("ErrorCanBeIgnore") + "\r\n\r\n" + messages, PromptTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // The process marker is removed from the server text before display.
                        MessageBox.Show(messages.Replace("/*_Jalranex_Process_*/", ""), PromptTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }

                this.Cursor = Cursors.Default;
                MessageBox.Show(LanguageTextGet("TaskCompleted"), PromptTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + PromptTitle);
            }
            finally
            {
                // Restores the cursor on every exit path, including a thrown exception.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same flow as defragment. Only the embedded script and the button used for the title
        /// differ.
        /// </summary>
        private void btDatabaseShrink_Click(object sender, EventArgs e)
        {
            string PromptTitle = "Jalranex " + LanguageTextGet("Database") + " - " + this.btDatabaseShrink.Text;
            try
            {
                string commandStr = galrarix.Library.Resources.GetText("SystemDatabaseShrink.sql");

                string messages = "";
                if (MessageBox.Show(LanguageTextGet("ProcessWantTo"), PromptTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;

                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                // Example: messages "Execution Timeout Expired" contains "timeout" after
                // lowercasing, so it is shown as information with the can-be-ignored text. "Login
                // failed" is shown as an error box instead.
                if (_gateway.query.SqlExecute(_userSessionID, _serviceCode, "System", commandStr, "", out messages) == false)
                {
                    this.Cursor = Cursors.Default;
                    if (messages.ToLower().Contains("timeout"))
                    {
                        MessageBox.Show(LanguageTextGet("ConnectionTimeout") + "\r\n\r\n" + LanguageTextGet("ErrorCanBeIgnore") + "\r\n\r\n" + messages, PromptTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(messages.Replace("/*_Jalranex_Process_*/", ""), PromptTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }

                this.Cursor = Cursors.Default;
                MessageBox.Show(LanguageTextGet("TaskCompleted"), PromptTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + PromptTitle);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        //======================================================= METHODS.END

        protected override void Dispose(bool disposing)
        {
            // components is null only if InitializeComponent did not run. When disposing is false,
            // as from a finalizer, managed components are left alone.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the four action buttons stacked at x=29 and Close anchored bottom-right.
        /// Defragment and shrink get their tooltip text from the form's resources. With
        /// AutoScaleMode Dpi and a 120 DPI base, sizes and positions scale relative to 120 DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(galrarix.Windows.Misc.Administration));
            this.btClose = new System.Windows.Forms.Button();
            this.btResetService = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btUploadDataModel = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.btDatabaseDefragment = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btDatabaseShrink = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.AccessibleDescription = "ButtonClose";
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(172, 235);
            this.btClose.Margin = new System.Windows.Forms.Padding(4);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(134, 32);
            this.btClose.TabIndex = 11;
            this.btClose.Text = "&Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btResetService
            // 
            this.btResetService.AccessibleDescription = "ServiceRestart";
            this.btResetService.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btResetService.ImageList = this.imageListMain;
            this.btResetService.Location = new System.Drawing.Point(29, 80);
            this.btResetService.Margin = new System.Windows.Forms.Padding(4);
            this.btResetService.Name = "btResetService";
            this.btResetService.Size = new System.Drawing.Size(251, 29);
            this.btResetService.TabIndex = 12;
            this.btResetService.Text = "Restart Service";
            this.btResetService.UseVisualStyleBackColor = true;
            this.btResetService.Click += new System.EventHandler(this.btResetService_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btUploadDataModel
            // 
            this.btUploadDataModel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btUploadDataModel.ImageList = this.imageListMain;
            this.btUploadDataModel.Location = new System.Drawing.Point(29, 31);
            this.btUploadDataModel.Margin = new System.Windows.Forms.Padding(4);
            this.btUploadDataModel.Name = "btUploadDataModel";
            this.btUploadDataModel.Size = new System.Drawing.Size(251, 29);
            this.btUploadDataModel.TabIndex = 13;
            this.btUploadDataModel.Text = "Updata Datamodel";
            this.btUploadDataModel.UseVisualStyleBackColor = true;
            this.btUploadDataModel.Click += new System.EventHandler(this.btUploadDataModel_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // btDatabaseDefragment
            // 
            this.btDatabaseDefragment.AccessibleDescription = "Defragment";
            this.btDatabaseDefragment.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btDatabaseDefragment.ImageList = this.imageListMain;
            this.btDatabaseDefragment.Location = new System.Drawing.Point(29, 138);
            this.btDatabaseDefragment.Margin = new System.Windows.Forms.Padding(4);
            this.btDatabaseDefragment.Name = "btDatabaseDefragment";
            this.btDatabaseDefragment.Size = new System.Drawing.Size(251, 29);
            this.btDatabaseDefragment.TabIndex = 14;
            this.btDatabaseDefragment.Text = "Defragment";
            this.toolTip1.SetToolTip(this.btDatabaseDefragment, ((string)(resources.GetObject("btDatabaseDefragment.ToolTip"))));
            this.btDatabaseDefragment.UseVisualStyleBackColor = true;
            this.btDatabaseDefragment.Click += new System.EventHandler(this.btDatabaseDefragment_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // btDatabaseShrink
            // 
            this.btDatabaseShrink.AccessibleDescription = "Shrink";
            this.btDatabaseShrink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btDatabaseShrink.ImageList = this.imageListMain;
            this.btDatabaseShrink.Location = new System.Drawing.Point(29, 175);
            this.btDatabaseShrink.Margin = new System.Windows.Forms.Padding(4);
            this.btDatabaseShrink.Name = "btDatabaseShrink";
            this.btDatabaseShrink.Size = new System.Drawing.Size(251, 29);
            this.btDatabaseShrink.TabIndex = 15;
            this.btDatabaseShrink.Text = "Shrink";
            this.toolTip1.SetToolTip(this.btDatabaseShrink, ((string)(resources.GetObject("btDatabaseShrink.ToolTip"))));
            this.btDatabaseShrink.UseVisualStyleBackColor = true;
            this.btDatabaseShrink.Click += new System.EventHandler(this.btDatabaseShrink_Click);
            // 
            // Administration
            // 
            this.AccessibleDescription = "Administration";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(321, 282);
            this.Controls.Add(this.btDatabaseShrink);
            this.Controls.Add(this.btDatabaseDefragment);
            this.Controls.Add(this.btUploadDataModel);
            this.Controls.Add(this.btResetService);
            this.Controls.Add(this.btClose);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "Administration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Administration";
            this.Load += new System.EventHandler(this.Administration_Load);
            this.ResumeLayout(false);
        }
    }
}
