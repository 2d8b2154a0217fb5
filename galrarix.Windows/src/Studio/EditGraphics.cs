/*
 * A modal dialog that previews and replaces the graphic held in a TypeEditorGraphicsParms. Display
 * records the category, shows the current buffer, and copies the working buffer back to p only on
 * OK. Load and Clear both go through _Show, which keeps _buffer and the preview in step. The
 * category decides both the file filter and whether a loaded file becomes an Icon or an Image.
 */
#nullable disable
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Picks the icon or image of a property: shows the current one, loads another from a file or clears it.
    /// </summary>
    public class EditGraphics : Form
    {
        private PictureBox pcImage;
        private Button btLoad;
        private Button btClear;
        private Button btOK;
        private Button btCancel;
        private OpenFileDialog openFileDialog;
        private Property.Grid.TypeEditorGraphicsParms.Category _category;
        /// <summary>
        /// Working value, which is an Icon, an Image or null. p.buffer changes only when the dialog
        /// ends with OK.
        /// </summary>
        private object _buffer;

        public EditGraphics()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pcImage = new PictureBox();
            this.btLoad = new Button();
            this.btClear = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.openFileDialog = new OpenFileDialog();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.pcImage.Dock = DockStyle.Fill;
            this.pcImage.SizeMode = PictureBoxSizeMode.CenterImage;
            this.btLoad.Text = "&Load...";
            this.btLoad.Click += new EventHandler(this.btLoad_Click);
            this.btClear.Text = "C&lear";
            this.btClear.Click += new EventHandler(this.btClear_Click);
            this.btOK.Text = "&OK";
            this.btOK.DialogResult = DialogResult.OK;
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.AddRange(new Control[] { this.btCancel, this.btOK, this.btClear, this.btLoad });
            this.Controls.Add(this.pcImage);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(400, 260);
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>Edits p.buffer (an Icon or an Image, by p.category); OK answers true.</summary>
        public bool Display(string title, Property.Grid.TypeEditorGraphicsParms p)
        {
            // An empty title falls back to the category's enum name.
            this.Text = title.Length > 0 ? title : p.category.ToString();
            _category = p.category;
            _Show(p.buffer);
            if (this.ShowDialog() != DialogResult.OK) return false;
            p.buffer = _buffer;
            return true;
        }

        private void _Show(object buffer)
        {
            _buffer = buffer;
            // A PictureBox shows only Images, so an Icon is converted to a bitmap. A null buffer,
            // or anything that is neither, clears the preview.
            pcImage.Image = buffer is Icon ? ((Icon)buffer).ToBitmap() : buffer as Image;
        }

        private void btLoad_Click(object sender, EventArgs e)
        {
            openFileDialog.Filter = _category == Property.Grid.TypeEditorGraphicsParms.Category.Icon ? "Icon (*.ico)|*.ico" : "Image (*.png;*.jpg;*.gif;*.bmp)|*.png;*.jpg;*.gif;*.bmp";
            if (openFileDialog.ShowDialog() != DialogResult.OK) return;
            // The same category test as the filter picks the constructor, so an icon category
            // always loads an Icon and any other category loads an Image.
            _Show(_category == Property.Grid.TypeEditorGraphicsParms.Category.Icon ? (object)new Icon(openFileDialog.FileName) : Image.FromFile(openFileDialog.FileName));
        }

        private void btClear_Click(object sender, EventArgs e)
        {
            _Show(null);
        }
    }
}
