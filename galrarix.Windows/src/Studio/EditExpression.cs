#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// The expression editor of the property grid: the highlighting expression control (UserControls.EditExpression)
    /// with OK and Cancel.
    /// </summary>
    public class EditExpression : Form
    {
        private UserControls.EditExpression editExpression;
        private Button btOK;
        private Button btCancel;

        public EditExpression()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.editExpression = new UserControls.EditExpression();
            this.btOK = new Button();
            this.btCancel = new Button();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.editExpression.Dock = DockStyle.Fill;
            this.btOK.Text = "&OK";
            this.btOK.DialogResult = DialogResult.OK;
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(this.editExpression);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(640, 420);
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>Edits p.buffer; OK answers true.</summary>
        public bool Display(string title, Property.Grid.TypeEditorExpressionParms p)
        {
            string buffer = p.buffer;
            if (!Display(title, ref buffer)) return false;
            p.buffer = buffer;
            return true;
        }

        /// <summary>Edits sourceCode; OK answers true.</summary>
        public bool Display(string title, ref string sourceCode)
        {
            this.Text = title;
            editExpression.buffer = sourceCode;
            if (this.ShowDialog() != DialogResult.OK) return false;
            sourceCode = editExpression.buffer;
            return true;
        }
    }
}
