/*
 * A modal picker that lists the user mappings of one product item and hands back the first-column
 * value of the row the user confirms. The constructor picks one of two sources: direct mode asks
 * the product item itself through a Core object, and gateway mode asks the gateway's site setup
 * using a service code and the item's code. Display stores the caller's current user, translates
 * the form, sets the caption and shows the dialog. The Shown handler then fills the list and
 * preselects the matching row. OK or a double-click copies the chosen row's Tag into _currentUser,
 * which Display writes back to the caller only after an OK result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    public partial class UserMapping : System.Windows.Forms.Form
    {
        #region Fields (9) 

        private Core _core;
        private galrarix.Schema.Product.Item _productItem;
        private galrarix.Types.Product.Item _productItemGateway;
        private galrarix.Gateway.Main _gateway;
        /// <summary>
        /// Set only by the gateway constructor. It decides which item field and which data source
        /// are used, and the other item field stays null.
        /// </summary>
        private bool _gatewayMode;
        private System.String _serviceCode = "";
        /// <summary>
        /// Seeded from Display's ref argument and compared with each row's first cell to preselect
        /// it; btOK_Click overwrites it with the confirmed value.
        /// </summary>
        private System.String _currentUser = "";
        private System.Guid _userSessionID;
        private Localization _localization;

        #endregion Fields 

        #region Constructors (3) 

        /// <summary>
        /// Builds only the designer layout; every data field, including _localization, stays unset.
        /// </summary>
        public UserMapping()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Direct mode: DisplayUserMapping later calls _productItem.UserMappingListGet with this
        /// core and session.
        /// </summary>
        public UserMapping(System.Guid userSessionID, Core core, galrarix.Schema.Product.Item productItem, Localization localization)
        {
            InitializeComponent();
            _core = core;
            _userSessionID = userSessionID;
            _productItem = productItem;
            _localization = localization;
        }

        /// <summary>
        /// Gateway mode: the list is fetched through _gateway.server.siteSetup with the service
        /// code and _productItemGateway.code.
        /// </summary>
        public UserMapping(galrarix.Gateway.Main gateway, System.Guid userSessionID, string serviceCode, galrarix.Types.Product.Item productItemGateway, Localization localization)
        {
            InitializeComponent();
            _gatewayMode = true;
            _gateway = gateway;
            _serviceCode = serviceCode;
            _userSessionID = userSessionID;
            _productItemGateway = productItemGateway;
            _localization = localization;
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (1) 

        public bool Display(string title, ref string currentUser)
        {
            // Returns true and overwrites currentUser only when the dialog closes with OK. Cancel,
            // closing the window or any exception leave currentUser untouched and return false.
            try
            {
                _currentUser = currentUser;

                try
                {
                    // A translation failure is swallowed, so the dialog still opens with its
                    // designer texts.
                    _localization.TranslateWinForm(this , null);
                }
                catch {}

                // A non-empty title replaces the caption outright. Otherwise the item description
                // is appended, so the caption "User Mapping" with the description "Widget" becomes
                // "User Mapping: Widget".
                if (title.Length > 0)
                {
                    Text = title;
                }
                else
                {
                    if (_gatewayMode)
                        Text = Text + ": " + _productItemGateway.description;
                    else
                        Text = Text + ": " + _productItem.description.getText();
                }
                
                // Blocks until the dialog closes. The list is filled during this call by
                // UserMapping_Shown, not beforehand.
                if (ShowDialog() == DialogResult.OK)
                {
                    currentUser = _currentUser;
                    return true;
                }
                return false;
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
                return false;
            }
        }

        private void UserMapping_Shown(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // A missing icon is ignored and the default icon stays.
                    Icon = galrarix.Library.Icons.GetIcon("User");
                }
                catch { }

                // Loading here means the query runs once the form is already visible.
                DisplayUserMapping();
            }
            catch (Exception err) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message); }
        }


        #endregion Methods 
        private void DisplayUserMapping()
        {
            try
            {
                lvItems.Clear();
                lvItems.View = System.Windows.Forms.View.Details;
                lvItems.FullRowSelect = true;
                lvItems.HideSelection = false;
                lvItems.Sorting = SortOrder.None;
                lvItems.Columns.Clear();

                galrarix.Query.Data.Results pResults = null;
                System.String pMessage = "";

                
                // If the fetch fails, its message is shown and the list is left with no columns or
                // rows. A successful call that returns null results also leaves the list empty.
                if (_gatewayMode)
                {
                    if (!_gateway.server.siteSetup.ProductUserMappingListGet(_userSessionID, _serviceCode, _productItemGateway.code, out pResults, out pMessage, ""))
                    {
                        MessageBox.Show(pMessage, _localization.GetText("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    if (!_productItem.UserMappingListGet(_core, _userSessionID, out pResults, out pMessage))
                    {
                        MessageBox.Show(pMessage, _localization.GetText("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                if (pResults == null)
                    return;

                // Adds one 200-pixel column per result column. The captions User and Description,
                // matched ignoring case, are replaced by localized text, and any other caption is
                // shown as returned.
                for (int i = 0; i < pResults.column.items.Count; i++)
                {
                    System.String pCaption = pResults.column.items[i].caption;

                    if (pCaption.Equals("User", StringComparison.OrdinalIgnoreCase))
                        pCaption = _localization.GetText("User");
                    else if (pCaption.Equals("Description", StringComparison.OrdinalIgnoreCase))
                        pCaption = _localization.GetText("Description");

                    lvItems.Columns.Add(pCaption, 200);
                }

                System.Windows.Forms.ListViewItem pItemLv = null;

                // Each row becomes one list item. Cell 0 supplies both the text and the Tag that
                // OK returns, and cells 1 to n-1 become subitems in column order.
                foreach (galrarix.Query.Data.RowItem pRow in pResults.row.items)
                {
                    for (int i = 0; i < pResults.column.items.Count; i++)
                    {
                        if (i == 0)
                        {
                            pItemLv = lvItems.Items.Add(galrarix.Library.Strings.FormatObject(pRow.cell[i].value));
                            pItemLv.Tag = galrarix.Library.Strings.FormatObject(pRow.cell[i].value);

                            // This is an exact, case-sensitive match. If several rows match, all
                            // of them are selected, and OK takes the first one in SelectedItems.
                            if (pItemLv.Text.Equals(_currentUser))
                            {
                                pItemLv.Selected = true;
                            }
                        }
                        else
                        {
                            pItemLv.SubItems.Add(galrarix.Library.Strings.FormatObject(pRow.cell[i].value));
                        }
                    }
                }

            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // With nothing selected the click does nothing and the dialog stays open.
                if (lvItems.SelectedItems.Count <= 0) return;

                // The Tag holds the same formatted first-cell string that is shown as the item
                // text.
                _currentUser = lvItems.SelectedItems[0].Tag.ToString();

                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();

            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void lvItems_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Confirms only when the double-click left a row selected, then reuses the OK
                // path.
                if (lvItems.SelectedItems.Count <= 0) return;
                btOK_Click(sender,e);
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        



    }
}
