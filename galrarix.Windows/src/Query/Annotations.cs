/*
 * Edits the annotation settings of one query item in a fixed-size dialog. The constructor reads
 * the current settings from the query item, and the controls are then filled in from them. Picking
 * a mode enables the filter list only for Selected. OK copies every control back and rebuilds the
 * query's annotate buffer, while Cancel assigns nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Annotation settings of a published report: off, on the whole report, on every filter or on the
    /// filters ticked, with the days after which annotations are cleared and a row limit. OK writes them
    /// into the query's annotate buffer; _annotation holds them.
    /// </summary>
    public class Annotations : Form
    {
        public galrarix.Query.Command.Annotation _annotation;
        private galrarix.Query.Command.Item _queryItem;
        private string _uniqueCode;
        private Localization _localization;

        private ComboBox cbMode;
        private CheckedListBox clFilters;
        private NumericUpDown spClearDays;
        private NumericUpDown spRowLimit;
        private Button btOK;
        private Button btCancel;

        public Annotations(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.Command.Item queryItem, string uniqueCode, Localization localization)
        {
            _queryItem = queryItem;
            _uniqueCode = uniqueCode;
            _localization = localization;
            // This must run before InitializeComponent, because InitializeComponent reads
            // _annotation to prefill the controls.
            _annotation = queryItem.AnnotationsGet();
            InitializeComponent();
        }

        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        private void InitializeComponent()
        {
            this.cbMode = new ComboBox();
            this.clFilters = new CheckedListBox();
            this.spClearDays = new NumericUpDown();
            this.spRowLimit = new NumericUpDown();
            this.btOK = new Button();
            this.btCancel = new Button();

            this.cbMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMode.Location = new Point(140, 8);
            this.cbMode.Width = 220;
            foreach (galrarix.Query.Command.Annotation.Mode mode in Enum.GetValues(typeof(galrarix.Query.Command.Annotation.Mode)))
                this.cbMode.Items.Add(mode);
            this.cbMode.SelectedItem = _annotation.mode;
            this.cbMode.SelectedIndexChanged += new EventHandler(this.cbMode_SelectedIndexChanged);

            this.clFilters.Location = new Point(8, 40);
            this.clFilters.Size = new Size(352, 200);
            this.clFilters.CheckOnClick = true;
            string list = "," + _annotation.list.Replace(" ", "") + ",";
            foreach (galrarix.Query.Command.FilterItem filterItem in _queryItem.filter.items)
            {
                this.clFilters.Items.Add(filterItem.codePath, list.Contains("," + filterItem.codePath + ",") || list.Contains(",@" + filterItem.codePath + ","));
            }

            this.spClearDays.Location = new Point(140, 250);
            this.spClearDays.Maximum = 100000;
            this.spClearDays.Value = (decimal)Math.Max(0, _annotation.clearDays);
            this.spRowLimit.Location = new Point(140, 280);
            this.spRowLimit.Maximum = 100000000;
            this.spRowLimit.Value = Math.Max(0, _annotation.rowLimit);

            this.btOK.Text = "OK";
            this.btOK.Location = new Point(204, 314);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Location = new Point(284, 314);
            this.btCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] {
                new Label { Text = LanguageTextGet("Mode"), Location = new Point(8, 12), AutoSize = true }, this.cbMode, this.clFilters,
                new Label { Text = LanguageTextGet("ClearDays"), Location = new Point(8, 254), AutoSize = true }, this.spClearDays,
                new Label { Text = LanguageTextGet("RowLimit"), Location = new Point(8, 284), AutoSize = true }, this.spRowLimit,
                this.btOK, this.btCancel });
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(368, 348);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = LanguageTextGet("Annotations");
            cbMode_SelectedIndexChanged(null, null);
        }

        private void cbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            clFilters.Enabled = (galrarix.Query.Command.Annotation.Mode)cbMode.SelectedItem == galrarix.Query.Command.Annotation.Mode.Selected;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            _annotation.mode = (galrarix.Query.Command.Annotation.Mode)cbMode.SelectedItem;
            string list = "";
            // The ticked code paths are joined with commas and without any @ prefix, for example
            // "a,b".
            foreach (object item in clFilters.CheckedItems) list += (list.Length > 0 ? "," : "") + item.ToString();
            _annotation.list = list;
            _annotation.code = _uniqueCode;
            _annotation.clearDays = (double)spClearDays.Value;
            _annotation.rowLimit = (int)spRowLimit.Value;
            _queryItem.annotate = _queryItem.AnnotationsBuildMetaBuffer(_annotation);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
