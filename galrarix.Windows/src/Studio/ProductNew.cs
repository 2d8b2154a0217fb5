/*
 * Dialog that builds a new product item, or in add-connection mode only picks connection templates
 * for it. The constructor creates the item and hands it out; Load fills the platform list from
 * that item's connection templates in their own order, and the OK handler later maps list rows
 * back to templates by the same index. Typing a description auto-generates the product code until
 * the user clicks the code box. On OK the item's code, description, extension settings and
 * template visibility are written, hidden templates are removed, and the dialog closes with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using galrarix.Schema.Product;

namespace galrarix.Windows.Studio
{
    public partial class ProductNew : Form
    {

        /// <summary>
        /// Item created in the constructor and edited in place by the OK handler.
        /// </summary>
        private galrarix.Schema.Product.Item _productItem;
        private bool _addConnectionMode = false;
        /// <summary>
        /// Set once the user clicks the code box; from then on description edits no longer
        /// overwrite the code. Nothing resets it.
        /// </summary>
        private bool _useSelectedCode = false;

        public ProductNew(out galrarix.Schema.Product.Item productItem, bool addConnectionMode)
        {
            InitializeComponent();

            // The item starts as code "New" with description "New Product"; Load lists its
            // connectionTemplate items as the platforms.
            productItem = new galrarix.Schema.Product.Item("New", "New Product");
            _productItem = productItem;
            _addConnectionMode = addConnectionMode;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (!_addConnectionMode)
                {
                    // The length check applies only when creating a product, since add-connection
                    // mode hides the code box. A trimmed "AB" is rejected; "ABC" passes.
                    if (txCode.Text.Trim().Length <= 2)
                    {
                        MessageBox.Show("Product Code is too short", "Invalid code", MessageBoxButtons.OK);
                        return;
                    }
                }

                // Platform selection is skipped for extensions, so template visible flags are left
                // as they were before the removal loop below.
                if (!ckExtension.Checked)
                {
                    int cnt = 0;
                    // Row i is assumed to be template i, which holds because Load adds one row per
                    // template in order. Every template is first hidden and disabled, then each
                    // checked row is made visible, and only the first checked one is enabled. With
                    // rows 1 and 3 checked, template 1 is visible and enabled, template 3 visible
                    // but disabled, the rest hidden.
                    for (int i = 0; i < lvPlatforms.Items.Count; i++)
                    {
                        _productItem.connectionTemplate.items[i].enabled = false;
                        _productItem.connectionTemplate.items[i].visible = false;

                        if (lvPlatforms.Items[i].Checked)
                        {
                            cnt = cnt + 1;
                            _productItem.connectionTemplate.items[i].visible = true;

                            if (cnt == 1)
                            {
                                _productItem.connectionTemplate.items[i].enabled = true;
                            }
                            else
                            {
                                _productItem.connectionTemplate.items[i].enabled = false;
                            }
                        }
                    }


                    if (cnt <= 0)
                    {
                        // Any answer other than Yes, including Cancel, returns and leaves the
                        // dialog open.
                        if (System.Windows.Forms.MessageBox.Show("If no Target Platforms are selected you will have to create your own Connection Templates.  Do you want to continue?", "Connection Templates", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }


                _productItem.code = txCode.Text.Trim();
                _productItem.description.xntext = TxProductDescription.Text.Trim();

                if (!_addConnectionMode)
                {
                    if (ckExtension.Checked)
                    {
     
                        InputPrompt getCode = new InputPrompt();
                        string dataModelCode = "ABC123";

                        // The prompt repeats while the entered code is still the placeholder
                        // "ABC123". If the prompt is dismissed, the loop breaks with
                        // extensionToProduct unset. Choosing Wrapper also marks the item through
                        // attribute3.
                        while(true)
                        {
                            string title = "Extension Datamodel";
                            if (opTypeWrapper.Checked)
                            {
                                title = "Wrapper Datamodel";
                            }

                            if (getCode.Display(title, "Enter the Product Code of the Master Datamodel.\r\n\r\nMake sure that this Master Datamodel is installed and enabled first.", ref dataModelCode, false))
                            {
                                if (dataModelCode.Equals("ABC123"))
                                {
                                    continue;
                                }

                                _productItem.extensionToProduct = dataModelCode.Trim();

                                if (opTypeWrapper.Checked)
                                {
                                    _productItem.attribute3 = "[IsWrapper]";
                                }
                            }

                            break;
                        }
                    
                        // The license note is shown whether or not a master code was entered.
                        System.Windows.Forms.MessageBox.Show("Note: The Product license type will need to match the Master datamodel", "License Type", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }

                // Each pass removes at most the first hidden template and then stops scanning, so
                // 50 passes remove up to 50 hidden templates; with 3 hidden, passes 4 onward find
                // nothing.
                for (int a = 0; a < 50; a++)
                {
                    for (int e1 = 0; e1 < _productItem.connectionTemplate.items.Count; e1++)
                    {
                        if (_productItem.connectionTemplate.items[e1].visible == false)
                        {
                            _productItem.connectionTemplate.items.RemoveAt(e1);
                            break;
                        }
                    }

                }


                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
                return;

            }
            catch (Exception ex)
            {
                // Errors are reported with the type and method name, and the dialog stays open.
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            // The Cancel button also carries DialogResult.Cancel and is the form's CancelButton,
            // so Escape ends here too.
            this.Close();
            return;
        }

        private void StudioProductNew_Load(object sender, EventArgs e)
        {
            try
            {
                // In add-connection mode only the platform group stays in use, moved to the
                // top-left.
                if (_addConnectionMode)
                {
                    TxProductDescription.Visible = false;
                    txCode.Visible = false;
                    TxProductDescription.Visible = false;
                    ckExtension.Visible = false;
                    gpTagetPlatforms.Top = 5;
                    gpTagetPlatforms.Left = 3;
                    this.Text = "Add Connection Template";
                    this.gpType.Visible = false;
                    this.ckExtension.Visible = false;
                }

                // Setting this raises TextChanged, which generates the initial code because the
                // code box has not been clicked yet.
                TxProductDescription.Text = "New Product";

                // Clear drops both rows and columns; a single 500-wide checkable Description
                // column is then rebuilt.
                lvPlatforms.Clear();
                lvPlatforms.CheckBoxes = true;
                lvPlatforms.Columns.Clear();
                lvPlatforms.Columns.Add("Description", 500);
                lvPlatforms.View = View.Details;
                lvPlatforms.FullRowSelect = true;
                lvPlatforms.HideSelection = false;


                for (int i = 0; i < _productItem.connectionTemplate.items.Count; i++)
                {
                    System.Windows.Forms.ListViewItem lv1 = this.lvPlatforms.Items.Add(_productItem.connectionTemplate.items[i].description.getText());

                    // Platforms of type None are pre-checked only when a new product is being
                    // created.
                    if (_addConnectionMode == false)
                    {
                        if (_productItem.connectionTemplate.items[i].platform == galrarix.Connection.Platform.None )
                        {
                            lv1.Checked = true;
                        }
                    }

                }
                
                // Icon loading failures are ignored so the dialog still opens without its images.
                try
                {
                    this.Icon = galrarix.Library.Icons.GetIcon("Product");
                    pictureBox1.Image = galrarix.Library.Resources.GetIconAsImage("Connection.ico");
                }
                catch
                {

                }     

                return;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        private void TxProductDescription_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_useSelectedCode)
                {
                    return;
                }
                else
                {
                    // An empty description clears the code instead of generating one.
                    if (TxProductDescription.Text.Trim().Length == 0)
                    {
                        txCode.Text = "";
                    }
                    else
                    {
                        string codeNew = galrarix.Library.Strings.CodeCreateUnique("", TxProductDescription.Text, 10);

                        // The description "adventureworks", compared after trimming and
                        // lowercasing, maps to the fixed code "ADVW".
                        if (TxProductDescription.Text.Trim().ToLower().Equals("adventureworks" ))
                        {
                            codeNew = "ADVW";
                        }


                        codeNew = galrarix.Library.Strings.CodeGroomForInvalidChars(codeNew);

                        // A code of "newpro" in any case is replaced by P plus the current time;
                        // at 14:05:09 it becomes "P140509".
                        if (codeNew.ToLower().Equals("newpro"))
                        {
                            codeNew = string.Format("P{0:HHmmss}", System.DateTime.Now);
                        }

                        // Setting the code box runs txCode_TextChanged, which grooms the value
                        // again.
                        txCode.Text = codeNew;

                    }
                }


                return;

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"."  + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        private void txCode_Click(object sender, EventArgs e)
        {
            // Only a mouse click locks the code; tabbing into the box does not.
            _useSelectedCode = true;
        }

        private void txCode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Every change, typed or generated, is groomed and trimmed before it stays in the
                // box.
                string codeNew = galrarix.Library.Strings.CodeGroomForInvalidChars(txCode.Text);
                txCode.Text = codeNew.Trim();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            // Opens the help topic for starting a new product.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "studiostartnewproduct");
        }

        private void ckExtension_CheckedChanged(object sender, EventArgs e)
        {
            // An extension takes no platforms from this list, so the list is disabled and the
            // Extension/Wrapper choice is shown instead.
            gpTagetPlatforms.Enabled = !ckExtension.Checked;
            gpType.Visible = ckExtension.Checked;
        }
    }


}
