using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    /// <summary>
    /// Script editor control: a highlighting rich text box (highLightContent) whose text is buffer; the
    /// script category picks the tokens it colours.
    /// </summary>
    public class EditSql : UserControl
    {
        public enum Category
        {
            None,
            Sql,
            JavaScript,
            PowerShell
        }

        public Localization _localization;
        public galrarix.Windows.Syntax.HighlightRichTextBox highLightContent;
        private Category _scriptCategory = Category.Sql;

        public EditSql()
        {
            this.highLightContent = new galrarix.Windows.Syntax.HighlightRichTextBox();
            this.SuspendLayout();
            this.highLightContent.Dock = DockStyle.Fill;
            this.highLightContent.AcceptsTab = true;
            this.highLightContent.WordWrap = false;
            this.highLightContent.DetectUrls = false;
            this.highLightContent.Name = "highLightContent";
            this.highLightContent.TextChanged += new EventHandler(this.highLightContent_TextChanged);
            this.Controls.Add(this.highLightContent);
            this.Name = "EditSql";
            this.Size = new Size(400, 200);
            this.ResumeLayout(false);
            scriptCategory = Category.Sql;
        }

        public Category scriptCategory
        {
            get { return _scriptCategory; }
            set
            {
                _scriptCategory = value;
                if (value == Category.None) return;
                highLightContent.SupportsBasicSeperators();
                highLightContent.SupportsExpressions();
                highLightContent.SupportsMetaDataMarkUpScript();
                highLightContent.Highlight();
            }
        }

        public string buffer
        {
            get { return highLightContent.Text; }
            set { highLightContent.Text = value ?? ""; }
        }

        public override string Text
        {
            get { return highLightContent.Text; }
            set { if (highLightContent != null) highLightContent.Text = value ?? ""; }
        }

        public override void ResetText()
        {
            highLightContent.ResetText();
        }

        private void highLightContent_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }
    }
}
