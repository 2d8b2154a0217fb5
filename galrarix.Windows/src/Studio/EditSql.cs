/*
 * Shows a modal dialog where the user edits SQL or other script text and returns the edited text
 * to the caller. Callers go through a Display overload, which stores the text and options and then
 * shows the form. The Load handler picks the highlighting editor or, for very long text or when
 * forced, a plain multiline TextBox. OK copies the editor's text into a private buffer and clears
 * the cancelled flag, and Display then writes the chosen control's text into the parameter object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using galrarix.Library;

using galrarix.Windows.Lookup;
using galrarix.Windows.UserControls;
using galrarix.Windows.Property.Grid;

using galrarix.Eval;


namespace galrarix.Windows.Studio
{
    public class EditSql : Form
    {
        /// <summary>
        /// Set by Display before ShowDialog; Load and the Control Tags handler dereference it, so
        /// the form must be opened through Display.
        /// </summary>
        private TypeEditorSqlParms _editorSqlParms;
        /// <summary>
        /// Overwritten by Load each time the dialog opens; Display reads it afterwards to decide
        /// which control holds the result.
        /// </summary>
        public bool usePlainTextBox = false;
        public bool _showReferenceButton = false;
        public Localization _localization = null;
        /// <summary>
        /// When true, Load uses the plain TextBox whatever the text length; set it before calling
        /// Display.
        /// </summary>
        public bool forcePlainText = false;

        private IContainer components;
        private Button btOK;
        private Button btCancel;
        private galrarix.Windows.UserControls.EditSql editSqlContent;
        private TextBox txEditSqlContent;
        public Button btControlTags;

        /// <summary>
        /// Reset to true in Load, so closing the window any way but OK counts as a cancel; only
        /// btOK_Click clears it.
        /// </summary>
        public bool cancelled = true;
        /// <summary>
        /// Holds the incoming text, and after OK the highlighting editor's text.
        /// </summary>
        private string _buffer = "";

        public galrarix.Windows.UserControls.EditSql.Category _scriptCategory = galrarix.Windows.UserControls.EditSql.Category.Sql;
        private galrarix.Windows.Syntax.HighlightRichTextBox _highLighter = new galrarix.Windows.Syntax.HighlightRichTextBox();

        public EditSql()
        {
            this.InitializeComponent();
        }

        public EditSql(Localization localization)
        {
            this.InitializeComponent();
            _localization = localization;
        }


        /// <summary>
        /// Wraps the string in a parameter object, runs the main Display with the Sql category and
        /// copies sqlCommand back. The copy also happens on cancel, but then sqlCommand has not
        /// been touched.
        /// </summary>
        public bool Display(string title, ref string buffer)
        {
            TypeEditorSqlParms editorSqlParms = new TypeEditorSqlParms(buffer);

            var disp = Display(title, galrarix.Windows.UserControls.EditSql.Category.Sql, editorSqlParms);

            buffer = editorSqlParms.sqlCommand;

            return disp;
        }

        /// <summary>
        /// Same as the overload above but with a caller-chosen category.
        /// </summary>
        public bool Display(string title, galrarix.Windows.UserControls.EditSql.Category scriptCategory, ref string buffer)
        {
            TypeEditorSqlParms editorSqlParms = new TypeEditorSqlParms(buffer);

            var disp = Display(title, scriptCategory, editorSqlParms);

            buffer = editorSqlParms.sqlCommand;

            return disp;
        }

        /// <summary>
        /// Returns true after OK, with sqlCommand replaced by the edited text, and false after a
        /// cancel, leaving sqlCommand as it was.
        /// </summary>
        public bool Display(string title, galrarix.Windows.UserControls.EditSql.Category scriptCategory, TypeEditorSqlParms editorSqlParms)
        {
            try
            {
                this._editorSqlParms = editorSqlParms;

                this._buffer = editorSqlParms.sqlCommand;
                _scriptCategory = scriptCategory;

                Text = title;

                // Example: productItem set but showControlTagHelp and _showReferenceButton both
                // false leaves the button disabled.
                btControlTags.Enabled = (_editorSqlParms.productItem != null &&
                                         _editorSqlParms.showControlTagHelp) || _showReferenceButton;

                // Blocks until the form closes; Load runs inside this call, and the button
                // handlers set cancelled before it returns.
                ShowDialog();

                if (!cancelled)
                {

                    string buffer = "";

                    if (usePlainTextBox)
                    {
                        buffer = txEditSqlContent.Text;
                    }
                    else
                    { buffer = this._buffer; }

                    editorSqlParms.sqlCommand = buffer;

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);

                return true;
            }
        }

        private void EditSql_Load(object sender, EventArgs e)
        {
            try
            {
                cancelled = true;


                // Text over 120000 characters goes to the plain TextBox, which is resized to the
                // editor's area and shown in its place.
                if (_buffer.Length > 120000 || forcePlainText )
                {
                    txEditSqlContent.Text = this._buffer;
                    txEditSqlContent.Width = editSqlContent.Width;
                    txEditSqlContent.Height = editSqlContent.Height;
                    txEditSqlContent.ScrollBars = ScrollBars.Both;

                    editSqlContent.Visible = false;
                    txEditSqlContent.Visible = true;
                    usePlainTextBox = true;
                }
                else
                {
                    usePlainTextBox = false;
                    txEditSqlContent.Visible = false;

                    editSqlContent.scriptCategory = _scriptCategory;
                    editSqlContent.buffer = _buffer;
                    editSqlContent.Visible = true;
                    editSqlContent._localization = _localization;
                    
                }

                // Visibility depends on productItem alone, while Enabled was decided in Display.
                this.btControlTags.Visible = _editorSqlParms.productItem != null;

                // Translation failures are swallowed so the dialog still opens untranslated.
                try
                {
                    if (_localization != null)
                        _localization.TranslateWinForm(this, null);
                }
                catch { }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            this.cancelled = false;
            // Reads the highlighting editor even in plain-text mode, where Display takes the
            // TextBox text instead.
            this._buffer = this.editSqlContent.buffer;
            this.Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.cancelled = true;
            this.Close();
        }

        private void btControlTags_Click(object sender, EventArgs e)
        {
            try
            {
                // Display can enable the button through _showReferenceButton without a
                // productItem, so this stops the helper from opening then.
                if (_editorSqlParms.productItem == null)
                {
                    return;
                }

                ControlTagAssist dispTags = new ControlTagAssist(_editorSqlParms.productItem);

                if (dispTags.ShowDialog() == DialogResult.OK)
                {
                    // Replaces the editor's current selection, or inserts at the caret when
                    // nothing is selected.
                    editSqlContent.highLightContent.SelectedText = dispTags.result;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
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

        /// <summary>
        /// MaxLength 0 lifts the TextBox's default 32767-character limit, which the
        /// over-120000-character path needs; its small design size is replaced in Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditSql));
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();

            this.btControlTags = new System.Windows.Forms.Button();
            this.editSqlContent = new galrarix.Windows.UserControls.EditSql();

            this.txEditSqlContent = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btOK.Location = new System.Drawing.Point(690, 466);
            this.btOK.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(111, 29);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            //
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(809, 466);
            this.btCancel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(114, 29);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            //
            // btControlTags
            // 
            this.btControlTags.AccessibleDescription = "ControlTags";
            this.btControlTags.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.btControlTags.Location = new System.Drawing.Point(8, 466);
            this.btControlTags.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btControlTags.Name = "btControlTags";
            this.btControlTags.Size = new System.Drawing.Size(152, 29);
            this.btControlTags.TabIndex = 4;
            this.btControlTags.Text = "Control &Tags";
            this.btControlTags.UseVisualStyleBackColor = true;
            this.btControlTags.Click += new System.EventHandler(this.btControlTags_Click);
            // 
            // editSqlContent
            // 
            this.editSqlContent.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.editSqlContent.buffer = "";
            this.editSqlContent.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editSqlContent.Location = new System.Drawing.Point(8, 11);
            this.editSqlContent.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.editSqlContent.Name = "editSqlContent";
            this.editSqlContent.Size = new System.Drawing.Size(926, 448);
            this.editSqlContent.TabIndex = 3;
            // 
            // txEditSqlContent
            // 
            this.txEditSqlContent.AcceptsReturn = true;
            this.txEditSqlContent.AcceptsTab = true;
            this.txEditSqlContent.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.txEditSqlContent.Location = new System.Drawing.Point(8, 11);
            this.txEditSqlContent.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txEditSqlContent.MaxLength = 0;
            this.txEditSqlContent.Multiline = true;
            this.txEditSqlContent.Name = "txEditSqlContent";
            this.txEditSqlContent.Size = new System.Drawing.Size(262,154);
            this.txEditSqlContent.TabIndex = 5;
            // 
            // EditSql
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(935, 499);
            this.Controls.Add(this.txEditSqlContent);
            this.Controls.Add(this.btControlTags);
            this.Controls.Add(this.editSqlContent);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "EditSql";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit SQL";
            this.Load += new System.EventHandler(this.EditSql_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
