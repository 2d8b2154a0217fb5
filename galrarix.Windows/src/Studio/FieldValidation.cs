/*
 * A modal dialog that edits a field item's filter validation. Display loads the current method
 * into a drop-down of the enum's names and the buffer into a text box. It writes both back to the
 * field's FilterBehaviour only on OK.
 */
#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Edits how a field's filter values are validated: the method and its buffer (list, expression or pattern).
    /// </summary>
    public class FieldValidation : Form
    {
        private ComboBox cbMethod;
        private TextBox txBuffer;
        private Button btOK;
        private Button btCancel;

        public FieldValidation()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.cbMethod = new ComboBox();
            this.txBuffer = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.cbMethod.Dock = DockStyle.Top;
            this.cbMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMethod.Items.AddRange(Enum.GetNames(typeof(galrarix.Schema.Field.FilterValidationMethod)));
            this.txBuffer.Dock = DockStyle.Fill;
            this.txBuffer.Multiline = true;
            this.txBuffer.ScrollBars = ScrollBars.Vertical;
            this.btOK.Text = "&OK";
            this.btOK.DialogResult = DialogResult.OK;
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(this.txBuffer);
            this.Controls.Add(this.cbMethod);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(460, 240);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Filter Validation";
        }

        /// <summary>Edits p.fieldItem's filter validation; OK answers true.</summary>
        public bool Display(Property.Grid.TypeEditorFieldValidationParms p)
        {
            galrarix.Schema.Field.FilterBehaviour filter = p.fieldItem.behaviour.filter;
            this.Text = "Filter Validation: " + p.fieldItem.code;
            // The drop-down holds exactly Enum.GetNames of the type, so the method's ToString form
            // matches one of its items.
            cbMethod.SelectedItem = filter.validationMethod.ToString();
            txBuffer.Text = filter.validationBuffer;
            if (this.ShowDialog() != DialogResult.OK) return false;
            // The chosen name is parsed back to the enum member it came from, so every selectable
            // item maps to a valid method.
            filter.validationMethod = (galrarix.Schema.Field.FilterValidationMethod)Enum.Parse(typeof(galrarix.Schema.Field.FilterValidationMethod), (string)cbMethod.SelectedItem);
            filter.validationBuffer = txBuffer.Text;
            return true;
        }
    }
}
