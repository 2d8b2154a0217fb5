/*
 * A dialog that edits the advanced settings of one form designer field and writes them back only
 * when OK is pressed. The constructor adds one row per setting to a two-column table, with the
 * translated caption on the left and an editor on the right. Each text box or check box is stored
 * beside a setter lambda that closes over the field item. While the dialog is open, nothing is
 * written to the field. On OK every stored setter runs in the order its row was added, then the
 * column position is copied, and the dialog closes with DialogResult.OK; Cancel leaves the field
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// The advanced settings of one Form Designer field: header and footer, value and array lists,
    /// lookup method and filter defaults, tab and frame, collapse, visible and read-only conditions,
    /// calculation (formula, colour, JavaScript, writeback), change script and column position.
    /// OK writes them to the field.
    /// </summary>
    public class FormDesignerAdvanced : Form
    {
        /// <summary>
        /// Used directly only for the column position. Every other setting reaches the field
        /// through the setter lambdas, which capture the same item.
        /// </summary>
        private readonly galrarix.FormDesigner.FieldItem _fieldItem;
        private readonly Localization _localization;
        /// <summary>
        /// Each text box is paired with the lambda that writes its text back. The list keeps row
        /// order, and the OK handler replays it in that order.
        /// </summary>
        private readonly List<KeyValuePair<TextBox, Action<string>>> _texts = new List<KeyValuePair<TextBox, Action<string>>>();
        private readonly List<KeyValuePair<CheckBox, Action<bool>>> _checks = new List<KeyValuePair<CheckBox, Action<bool>>>();
        private TableLayoutPanel tlFields;
        private NumericUpDown spColumnPos;
        private Button btOK;
        private Button btCancel;

        public FormDesignerAdvanced(Guid userSessionID, string serviceCode, galrarix.Gateway.Main gateway, galrarix.FormDesigner.FormItem formItem,
            galrarix.FormDesigner.FieldItem fieldItem, FormDesigner formDesigner, Localization localization)
        {
            _fieldItem = fieldItem;
            _localization = localization;
            // This must run before any TextAdd, CheckAdd or RowAdd call, because those add rows to
            // tlFields and spColumnPos, which are created here.
            InitializeComponent();
            Text = LanguageTextGet("Advanced") + " - " + fieldItem.code;
            var f = fieldItem;
            TextAdd("Header", f.header, v => f.header = v, true);
            TextAdd("Footer", f.footer, v => f.footer = v, true);
            TextAdd("ValueList", f.lookup.valueList, v => f.lookup.valueList = v, true);
            TextAdd("ArrayList", f.array.list, v => f.array.list = v, true);
            TextAdd("Method", f.lookup.method, v => f.lookup.method = v, false);
            CheckAdd("FilterByDefault", f.lookup.filterByDefault, v => f.lookup.filterByDefault = v);
            CheckAdd("FilterSingleValuesOnly", f.lookup.filterIsSingle, v => f.lookup.filterIsSingle = v);
            CheckAdd("WildCardSearch", f.lookup.wildCardSearch, v => f.lookup.wildCardSearch = v);
            TextAdd("FilterDefaultFrom", f.lookup.filterDefaultFrom, v => f.lookup.filterDefaultFrom = v, false);
            TextAdd("FilterDefaultTo", f.lookup.filterDefaultTo, v => f.lookup.filterDefaultTo = v, false);
            TextAdd("FormTab", f.attr.groupTab, v => f.attr.groupTab = v, false);
            TextAdd("FormFrame", f.attr.groupFrame, v => f.attr.groupFrame = v, false);
            TextAdd("Collapse", f.attr.collapseDisplay, v => f.attr.collapseDisplay = v, false);
            TextAdd("ConditionVisible", f.attr.conditionVisible, v => f.attr.conditionVisible = v, false);
            TextAdd("ConditionReadOnly", f.attr.conditionReadonly, v => f.attr.conditionReadonly = v, false);
            TextAdd("FieldIsCalculated", f.attr.calculated, v => f.attr.calculated = v, true);
            CheckAdd("Writeback", f.attr.calculatedWriteback, v => f.attr.calculatedWriteback = v);
            TextAdd("Color", f.attr.calculatedColor, v => f.attr.calculatedColor = v, false);
            TextAdd("JavaScript", f.attr.calculatedJavaScript, v => f.attr.calculatedJavaScript = v, true);
            TextAdd("OnChange", f.attr.jsOnChange, v => f.attr.jsOnChange = v, true);
            // NumericUpDown throws when Value is outside Minimum and Maximum, so the stored
            // position is clamped to 0..999 first. For example, 1200 shows as 999 and -3 shows as
            // 0. Pressing OK then writes the clamped number back.
            spColumnPos.Value = Math.Max(0, Math.Min(999, f.attr.columnPos));
            RowAdd("ColumnData", spColumnPos);
        }

        private void InitializeComponent()
        {
            this.tlFields = new TableLayoutPanel();
            this.spColumnPos = new NumericUpDown();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            // 
            // tlFields
            // 
            this.tlFields.AutoScroll = true;
            this.tlFields.ColumnCount = 2;
            this.tlFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170F));
            this.tlFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tlFields.Location = new Point(8, 8);
            this.tlFields.Name = "tlFields";
            this.tlFields.Size = new Size(664, 590);
            // 
            // spColumnPos
            // 
            this.spColumnPos.Maximum = new decimal(999);
            this.spColumnPos.Name = "spColumnPos";
            this.spColumnPos.Size = new Size(80, 22);
            // 
            // btOK
            // 
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.Location = new Point(506, 608);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(80, 28);
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(592, 608);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(80, 28);
            this.btCancel.Text = "Cancel";
            // 
            // FormDesignerAdvanced
            // 
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(680, 644);
            this.Controls.Add(this.tlFields);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.MinimizeBox = false;
            this.Name = "FormDesignerAdvanced";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        private string LanguageTextGet(string text)
        {
            // With no localization object the caption key itself is shown. For example, "Header"
            // stays "Header".
            return _localization == null ? text : _localization.GetText(text);
        }

        private void RowAdd(string caption, Control control)
        {
            var label = new Label { Text = LanguageTextGet(caption), AutoSize = true, Anchor = AnchorStyles.Left };
            // The row count is raised before adding, so RowCount - 1 is the new row. On the first
            // call RowCount goes from 0 to 1, and the label and editor go into row 0.
            tlFields.RowCount++;
            tlFields.Controls.Add(label, 0, tlFields.RowCount - 1);
            tlFields.Controls.Add(control, 1, tlFields.RowCount - 1);
        }

        private void TextAdd(string caption, string value, Action<string> set, bool multiLine)
        {
            // The stored value goes through GroomCrLfForTextBox before display. The editor fills
            // its cell so it widens with the dialog.
            var text = new TextBox { Text = galrarix.Library.Strings.GroomCrLfForTextBox(value), Multiline = multiLine, Dock = DockStyle.Fill };
            // Multi-line boxes get a fixed 48-pixel height and a vertical scroll bar. Single-line
            // boxes keep the default height.
            if (multiLine) { text.Height = 48; text.ScrollBars = ScrollBars.Vertical; }
            _texts.Add(new KeyValuePair<TextBox, Action<string>>(text, set));
            RowAdd(caption, text);
        }

        private void CheckAdd(string caption, bool value, Action<bool> set)
        {
            var check = new CheckBox { Checked = value, AutoSize = true };
            _checks.Add(new KeyValuePair<CheckBox, Action<bool>>(check, set));
            RowAdd(caption, check);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Multi-line text is written exactly as typed. Single-line text is trimmed, so " Items
            // " in Method is stored as "Items".
            foreach (var t in _texts) t.Value(t.Key.Multiline ? t.Key.Text : t.Key.Text.Trim());
            foreach (var c in _checks) c.Value(c.Key.Checked);
            // The spinner has no decimal places, so the cast keeps the whole number shown.
            _fieldItem.attr.columnPos = (int)spColumnPos.Value;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
