/*
 * Compares recorded license usage with installed product licenses over a chosen date range, marks
 * time slots where usage exceeds what is available, and builds a per-product list of recommended
 * actions. Start runs two queries, through the gateway when one is held and otherwise through a
 * local Query.Process on the core: the first returns installed products and seeds
 * _checkList.recommend, applying site-license overrides, and the second returns full and web usage
 * counts per product and time slot. Each usage row updates its matching recommend item, then
 * CheckListDisplay merges Custom items and writes recommended actions into the lower list. Export
 * saves _checkList and a copy of the visible grid to a zip file, and Import reads such a zip back.
 * Drilldown queries detailed usage within five minutes of the selected row's time, creating a
 * local gateway on first use; closing the form shuts down whichever gateway is held.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace galrarix.Windows.Misc
{
    using Query = galrarix.Query;

    /// <summary>
    /// Dialog whose fields link the Start, Export, Import and Drilldown handlers. _checkList,
    /// _productData and _licenseData carry results from one step to the next, so Export writes
    /// whatever the last Start or Import left in them.
    /// </summary>
    public class LicenseCheck : Form
    {
        /// <summary>
        /// Query route used by Start when non-null. It is set by the gateway constructor or created
        /// lazily by Drilldown, and FormClosing shuts down its server whichever way it was
        /// obtained.
        /// </summary>
        private Gateway.Main _gateway = null;
        /// <summary>
        /// Session id written only by UserSecurityGatewayStartup when Drilldown creates its own
        /// gateway, and passed to the drilldown preview. It is a different field from
        /// _userSessionID, which holds the caller's session.
        /// </summary>
        private Guid _userSessionId = Guid.Empty;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btStart;
        /// <summary>
        /// Upper grid with one row per product and time slot. Its column positions are relied on by
        /// the status and marker code in Start, by Export, and by Drilldown, which reads the time
        /// text from column 1.
        /// </summary>
        private System.Windows.Forms.ListView lvLicenseCheck;
        private System.Windows.Forms.Label lbDetails;
        /// <summary>
        /// Starts checked in the designer, so by default Start lists only the slots that exceed a
        /// license count.
        /// </summary>
        private System.Windows.Forms.CheckBox ckShowExceptionsOnly;
        /// <summary>
        /// Lower grid of recommendations. CheckListDisplay adds columns to it without clearing them
        /// first, so each caller clears it beforehand.
        /// </summary>
        private System.Windows.Forms.ListView lvRecommend;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Button btSaveAsFile;
        /// <summary>
        /// Together with dtTo, gives the date range for the usage query. Load defaults the range to
        /// the year up to now.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dtFrom;
        private System.Windows.Forms.DateTimePicker dtTo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btImportFile;
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btDrilldown;

        /// <summary>
        /// Local core. Start queries through it when no gateway is held, and it also serves product
        /// lookups, the site-license test and the named-user count. The first constructor sets it
        /// and the gateway constructor leaves it null.
        /// </summary>
        public Core _core = null;
        public Gateway.Main gateway = null;
        /// <summary>
        /// Caller's session id, passed to every query in Start and used by
        /// UserSecurityGatewayStartup to find the admin session in the core.
        /// </summary>
        public Guid _userSessionID = Guid.Empty;
        /// <summary>
        /// Usage query results. Start rewrites cells 3 and 4 of each row to hold the available full
        /// and web counts, then stores the results on _checkList for export.
        /// </summary>
        public Query.Data.Results _licenseData = null;
        /// <summary>
        /// Installed-product query results. Cells 6 to 8 may be overwritten with site-license count
        /// and expiry, so the exported data shows the values that were actually used.
        /// </summary>
        public Query.Data.Results _productData = null;
        /// <summary>
        /// Optional site license. When it is present with a positive user count, its count and
        /// expiry can replace a product's own license values in Start.
        /// </summary>
        public Schema.Product.Licence _licenceSite = null;
        /// <summary>
        /// Replaced at the start of every Start run and by Import. Its recommend list is the input
        /// that CheckListDisplay reads and changes.
        /// </summary>
        public LicenseCheckList _checkList = new LicenseCheckList();
        /// <summary>
        /// Optional. When null, LanguageTextGet returns translation keys unchanged and Load skips
        /// translating the form's controls.
        /// </summary>
        public Localization _localization = null;

        /// <summary>
        /// Builds the controls only. _core, _gateway and the sessions stay empty, so a caller must
        /// set _core before Start has a query source.
        /// </summary>
        public LicenseCheck()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Local-core variant. _gateway stays null, so Start runs its queries through Query.Process
        /// on this core. An exception is logged and not rethrown, which can leave the form partly
        /// built.
        /// </summary>
        public LicenseCheck(Core core, Schema.Product.Licence licenceSite, Guid userSessionID, Localization localization)
        {
            try
            {
                InitializeComponent();

                _core = core;
                _userSessionID = userSessionID;
                _licenceSite = licenceSite;
                _localization = localization;
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Gateway variant. _core stays null, so Start's demo checks take the gateway schema
        /// branch. Drilldown reuses this gateway instead of starting its own.
        /// </summary>
        public LicenseCheck(Gateway.Main gateway, Schema.Product.Licence licenceSite, Guid userSessionID, Localization localization)
        {
            try
            {
                InitializeComponent();

                _gateway = gateway;
                _userSessionID = userSessionID;
                _licenceSite = licenceSite;
                _localization = localization;
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns the key itself when there is no localization object, so captions show raw keys
        /// such as "Status".
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            else
            {
                return _localization.GetText(text);
            }
        }
        /// <summary>
        /// Without localization, the space added before p1 is removed again by TrimStart, so p1 is
        /// joined straight onto the text. For example "Key" and "5" give "Key5", and an empty or
        /// null p1 leaves the text unchanged.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                return text + (" " + p1).TrimStart();
            }
            else
            {
                return _localization.GetText(text, p1);
            }
        }

        /// <summary>
        /// Sets the default date range and translates the controls. Any exception is swallowed, so
        /// a failed translation still lets the form open.
        /// </summary>
        private void LicenseCheck_Load(object sender, System.EventArgs e)
        {
            try
            {
                dtFrom.Value = DateTime.Now.AddYears(-1);
                dtTo.Value = DateTime.Now;

                if (_localization != null)
                {
                    _localization.TranslateWinForm(this, null);
                }
            }
            catch { }
        }

        /// <summary>
        /// Closing the form raises FormClosing, which shuts down any held gateway.
        /// </summary>
        private void btOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs the full check. It queries installed products, builds recommend items, queries
        /// usage per slot, flags rows where usage exceeds the available count, and finally fills
        /// the recommendations grid. The finally block restores cursors and enables Drilldown on
        /// every exit, including the early returns.
        /// </summary>
        private void btStart_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Only Yes continues. No and Cancel both return, and the finally block still runs.
                if (MessageBox.Show(LanguageTextGet("ProcessMayTakeSomeTimeConfirm"), Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                // Keeps Drilldown off while the grid is rebuilt so it cannot read a half-filled
                // row.
                btDrilldown.Enabled = false;
                int licenseUsage = 0;
                int licenseUsageWeb = 0;
                int licenseAvailable = 0;
                int licenseAvailableWeb = 0;
                bool fail = false;
                bool fail2 = false;
                DateTime expiryDate;
                string desc = "";
                string dt;
                Guid productID = Guid.Empty;
                string lcType = "";
                string lcCategory = "";

                // Columns are cleared as well as items because the columns are added again later
                // in this method and by CheckListDisplay.
                lvLicenseCheck.Columns.Clear();
                lvLicenseCheck.Items.Clear();
                lvLicenseCheck.FullRowSelect = true;

                lvRecommend.Columns.Clear();
                lvRecommend.Items.Clear();
                lvRecommend.FullRowSelect = true;

                // DoEvents lets the wait cursor and the cleared lists paint before the query
                // blocks the UI thread.
                Cursor.Current = Cursors.WaitCursor;
                lvLicenseCheck.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                // Each result row describes one installed product license. The order of the
                // outputs fixes the cell indexes read in the loop below: 0 code, 1 description, 2
                // id, 4 type, 5 category, 6 UserCount, 7 UserCount2 and 8 expiry.
                Query.Command.Item commandLicenseUsageSummary = new Query.Command.Item(Query.QueryMode.Reference, "System", "LicenseProd");
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/ProductCode", Query.Command.OutputFunction.None, 1));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/ProductDescription"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/ProductId"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/Version", Query.Command.OutputFunction.None, -2));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/LicenseType"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/LicenseCategory"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/UserCount"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/UserCount2"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/ExpiryDate", Query.Command.OutputFunction.None, -3));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/SiteCode"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/Key"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/FeaturesKey"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/CompanyName"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/VendorCode"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/VendorEmail"));
                commandLicenseUsageSummary.output.Add(new Query.Command.OutputItem("/VendorContact"));
                commandLicenseUsageSummary.debug = true;

                // The gateway route is taken whenever a gateway is held; otherwise the query runs
                // locally on _core.
                if (_gateway != null)
                {
                    _gateway.query.Execute(_userSessionID, commandLicenseUsageSummary, true, out _productData);
                }
                else
                {
                    // Before a local run, a ConnectTimeout of 15 or less on the System product's
                    // primary connection is set to 0 and the connection string rebuilt. For
                    // example, 10 becomes 0 while 20 is left unchanged.
                    if (_core.product.FindCode("System", out Schema.Product.Item productItem))
                    {
                        Connection.Template.Item connectionTemplate = productItem.connectionTemplate.GetPrimaryConnection();
                        if (connectionTemplate.property.FindCode("ConnectTimeout", out Schema.Property.Item propertyItem))
                        {
                            if (global::galrarix.Library.Data.ValInt(propertyItem.value) <= 15)
                            {
                                propertyItem.value = 0;
                                connectionTemplate.MakeConnectionString();
                            }
                        }
                    }

                    Query.Process process = new Query.Process(_core);
                    process.Execute(_userSessionID, commandLicenseUsageSummary, true, out _productData);
                }

                // A failed product query ends the run with a fixed English message, and the
                // finally block restores the UI.
                if (commandLicenseUsageSummary.status.category != Query.Status.Category.OK)
                {
                    MessageBox.Show("Sorry but an error occurred, please try increasing the time out on the System Connection in Client Setup", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Load Recommendations:
                _checkList = new LicenseCheckList();      // Start Fresh
                // Only the first row for a product code creates a recommend item, because FindCode
                // skips codes that are already present. The cells are still read for every row.
                foreach (Query.Data.RowItem rw in _productData.row.items)
                {
                    dt = rw.cell[0].value.ToString();
                    desc = rw.cell[1].value.ToString();
                    productID = global::galrarix.Library.Data.ValGuid(rw.cell[2].value);
                    lcType = (rw.cell[4].value).ToString();
                    lcCategory = (rw.cell[5].value).ToString();
                    licenseAvailable = global::galrarix.Library.Data.ValInt(rw.cell[6].value);
                    licenseAvailableWeb = global::galrarix.Library.Data.ValInt(rw.cell[7].value);
                    expiryDate = global::galrarix.Library.Data.ValDate(rw.cell[8].value);

                    // Stays false unless the site license is held but does not apply to this
                    // product. The usage loop later overwrites it.
                    bool isDemo = false;
                    if (_checkList.recommend.FindCode(dt) == false)
                    {
                        if (_licenceSite != null)
                        {
                            // The site license is considered only when the product has no count of
                            // its own or its own expiry has not yet passed. An expired product
                            // license with a positive count keeps its own values.
                            if ((licenseAvailable == 0) || (expiryDate.CompareTo(DateTime.Now) >= 0))
                            {
                                // We have an active site license so if the user is setup on that site then use that license rather than a product license
                                if (_licenceSite.userCount > 0)
                                {
                                    // A product found locally can opt out through
                                    // SiteLicenseExclude. A product not found locally takes the
                                    // site values without further tests.
                                    if (_core.product.FindID(productID, out Schema.Product.Item pitem))
                                    {
                                        if (pitem.licence.SiteLicenseExclude() == false)
                                        {
                                            if (pitem.licence.SiteLicenseApply(_licenceSite))
                                            {
                                                // Yes! So use the Site License rather than the product License:
                                                licenseAvailable = _licenceSite.userCount;
                                                // The values are written back into the row so the
                                                // stored product data matches the recommend item.
                                                // The web cell is rewritten with its own unchanged
                                                // value.
                                                expiryDate = _licenceSite.expiryDate;
                                                rw.cell[6].value = licenseAvailable;
                                                rw.cell[7].value = licenseAvailableWeb;
                                                rw.cell[8].value = expiryDate;
                                            }
                                            else
                                            {
                                                // The site license is held but does not apply to
                                                // this product, so the item is marked as demo or
                                                // system.
                                                isDemo = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        licenseAvailable = _licenceSite.userCount;
                                        expiryDate = _licenceSite.expiryDate;
                                        rw.cell[6].value = licenseAvailable;
                                        rw.cell[7].value = licenseAvailableWeb;
                                        rw.cell[8].value = expiryDate;
                                    }
                                }
                            }
                        }

                        // Built from the possibly overridden count and expiry. Usage is filled in
                        // later by the usage loop.
                        LicenseCheckRecommendItem rec = new LicenseCheckRecommendItem(productID, dt, desc, lcType, lcCategory, licenseAvailable, licenseAvailableWeb, expiryDate);
                        rec.isDemoOrSystem = isDemo;
                        _checkList.recommend.Add(rec);
                    }
                }


                // Aggregate query over the selected days. From 00:00:00 on the first date to
                // 23:59:58 on the last covers both end dates.
                Query.Command.Item commandLicenseUsage = new Query.Command.Item(Query.QueryMode.Reference, "System", "LicenseUsage");
                Query.Command.FilterItem filterItem;

                // Select the values based on the specified selected time slots.
                filterItem = new Query.Command.FilterItem("/TimeSlot", Query.Command.FilterOperator.Between, dtFrom.Value.ToString("yyyy/MM/dd 00:00:00"), global::galrarix.Library.Strings.FormatObject(dtTo.Value.ToString("yyyy/MM/dd 23:59:58")));
                commandLicenseUsage.filter.items.Add(filterItem);

                // The two named filters split rows on /App against the literal "Web Channel". The
                // two Count outputs below refer to them by name through filterLink, so one query
                // returns both the full and the web count for each slot and product.
                filterItem = new Query.Command.FilterItem("/App", Query.Command.FilterOperator.NotEqual, "Web Channel", "");
                filterItem.name = "NotWeb";
                commandLicenseUsage.filter.items.Add(filterItem);
                filterItem = new Query.Command.FilterItem("/App", Query.Command.FilterOperator.Equal, "Web Channel", "");
                filterItem.name = "Web";
                commandLicenseUsage.filter.items.Add(filterItem);

                // Outputs:
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/TimeSlot", Query.Command.OutputFunction.None, -1));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/ProductCode", Query.Command.OutputFunction.None, 2));

                Query.Command.OutputItem outputItem;

                outputItem = new Query.Command.OutputItem("/TimeSlot", Query.Command.OutputFunction.Count, 0, "", "License Count");
                outputItem.attributes.filterLink = "NotWeb";
                commandLicenseUsage.output.Add(outputItem);

                outputItem = new Query.Command.OutputItem("/TimeSlot", Query.Command.OutputFunction.Count, 0, "", "License Web Count");
                outputItem.attributes.filterLink = "Web";
                commandLicenseUsage.output.Add(outputItem);

                commandLicenseUsage.debug = true;

                if (_gateway != null)
                {
                    _gateway.query.Execute(_userSessionID, commandLicenseUsage, true, out _licenseData);
                }
                else
                {
                    Query.Process process = new Query.Process(_core);
                    process.Execute(_userSessionID, commandLicenseUsage, true, out _licenseData);
                }

                // The error message shows at most 200 characters of the query status message.
                if (commandLicenseUsage.status.category != Query.Status.Category.OK)
                {
                    MessageBox.Show("Sorry but an error occurred, please try increasing the time out on the System Connection in Client Setup" + "\r\n" + "\r\n" + global::galrarix.Library.Strings.MidZ(commandLicenseUsage.status.message, 0, 200) + "..", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                lvLicenseCheck.FullRowSelect = true;
                lvLicenseCheck.BeginUpdate();

                // The seven columns line up with the sub-item indexes used below: 2 full usage, 4
                // web usage and 6 status. Export copies these captions as its column list.
                lvLicenseCheck.Columns.Add(LanguageTextGet("DataModelProduct"), 145);
                lvLicenseCheck.Columns.Add(LanguageTextGet("DateTime"), 120);
                lvLicenseCheck.Columns.Add(LanguageTextGet("LicenseTypeFull") + " - " + LanguageTextGet("Utilisation"), 105, HorizontalAlignment.Right);
                lvLicenseCheck.Columns.Add(LanguageTextGet("LicenseTypeFull") + " - " + LanguageTextGet("Available"), 120, HorizontalAlignment.Right);
                lvLicenseCheck.Columns.Add(LanguageTextGet("LicenseTypeWeb") + " - " + LanguageTextGet("Utilisation"), 110, HorizontalAlignment.Right);
                lvLicenseCheck.Columns.Add(LanguageTextGet("LicenseTypeWeb") + " - " + LanguageTextGet("Available"), 130, HorizontalAlignment.Right);
                // Wider due to size of WEB license numbers
                lvLicenseCheck.Columns.Add(LanguageTextGet("Status"), 180);

                Application.DoEvents();

                System.Windows.Forms.ListViewItem newItem = new System.Windows.Forms.ListViewItem();

                LicenseCheckRecommendItem recommendItem = null;
                // Each row is one product in one time slot.
                foreach (Query.Data.RowItem rw in _licenseData.row.items)
                {
                    DateTime dtSlot = global::galrarix.Library.Data.ValDateTime(rw.cell[0].value);
                    dt = global::galrarix.Library.Strings.FormatObject(rw.cell[1].value);
                    licenseUsage = global::galrarix.Library.Data.ValInt(rw.cell[2].value);
                    licenseUsageWeb = global::galrarix.Library.Data.ValInt(rw.cell[3].value);
                    // Reset for every row, so a product with no recommend item counts as 0
                    // available and shows its code as the description.
                    licenseAvailable = 0;
                    licenseAvailableWeb = 0;

                    recommendItem = null;
                    desc = dt;
                    // Get licences:
                    foreach (LicenseCheckRecommendItem r in _checkList.recommend.items)
                    {
                        if (r.code.Equals(dt))
                        {
                            recommendItem = r;
                            desc = r.description;
                            licenseAvailable = r.licenseAvailable;
                            licenseAvailableWeb = r.licenseAvailableWeb;
                            // Take account of site licenses overrides
                            if (licenseUsage > r.licenseUsage)
                            {
                                recommendItem.licenseUsage = licenseUsage;
                            }
                            if (licenseUsageWeb > r.licenseUsageWeb)
                            {
                                recommendItem.licenseUsageWeb = licenseUsageWeb;
                            }
                            break;
                        }
                    }

                    bool commerce = false;

                    // For example, 12 in use against 10 available sets fail and an excess of 2.
                    fail = licenseUsage > licenseAvailable;
                    int licenseExceededBy = licenseUsage - licenseAvailable;
                    // An excess on a product whose license type is Demo is cleared and marks the
                    // row as commerce. The lookup uses the core when there is one and otherwise
                    // the gateway schema.
                    if (fail)
                    {
                        if (_core != null)
                        {
                            if (_core.product.FindCode(dt, out Schema.Product.Item p) && ((int)p.licenceType == (int)(Schema.Product.Item.LicenceTypeInternal.Demo) || (int)p.licenceType == (int)(Schema.Product.Item.LicenceTypeInternal.Demo)))
                            {
                                fail = false;
                                licenseExceededBy = 0;
                                commerce = true;
                            }
                        }
                        else
                        {
                            if (_gateway.schema.product.GetItem(_userSessionID, "", dt, out Types.Product.Item productItem) && (productItem.licence.licenceType == Schema.Product.Item.LicenceTypeInternal.Demo.ToString() || productItem.licence.licenceType == Schema.Product.Item.LicenceTypeInternal.Demo.ToString()))
                            {
                                fail = false;
                                licenseExceededBy = 0;
                                commerce = true;
                            }
                        }
                    }

                    fail2 = licenseUsageWeb > licenseAvailableWeb;
                    int licenseExceededByWeb = licenseUsageWeb - licenseAvailableWeb;
                    // A web excess is cleared outright when the full check has already marked the
                    // product as commerce, and otherwise goes through the same Demo test.
                    if (fail2)
                    {
                        if (commerce == true)
                        {
                            fail2 = false;
                            licenseExceededByWeb = 0;
                        }
                        else
                        {
                            if (_core != null)
                            {
                                if (_core.product.FindCode(dt, out Schema.Product.Item p) && ((int)p.licenceType == (int)(Schema.Product.Item.LicenceTypeInternal.Demo) || (int)p.licenceType == (int)(Schema.Product.Item.LicenceTypeInternal.Demo)))
                                {
                                    fail2 = false;
                                    licenseExceededByWeb = 0;
                                    commerce = true;
                                }
                            }
                            else
                            {
                                if (_gateway.schema.product.GetItem(_userSessionID, "", dt, out Types.Product.Item productItem) && (productItem.licence.licenceType == Schema.Product.Item.LicenceTypeInternal.Demo.ToString() || productItem.licence.licenceType == Schema.Product.Item.LicenceTypeInternal.Demo.ToString()))
                                {
                                    fail2 = false;
                                    licenseExceededByWeb = 0;
                                    commerce = true;
                                }
                            }
                        }

                        // For example, with 10 full, 0 web, 6 full users and 3 web users, the
                        // total of 9 fits and the web flag clears. With 6 and 6 and no full
                        // excess, the web excess becomes 12 − 10 = 2. If the full count already
                        // fails, the web excess stays at the web usage.
                        if (licenseAvailableWeb == 0)
                        {
                            // We use the logic here that no defined Web licences means that any number of
                            // User with Web Channel Access has access to the product as a web user
                            // so count Web users + Full users Jointly against the licences we have
                            if (licenseUsage + licenseUsageWeb <= licenseAvailable)
                            {
                                fail2 = false;
                                licenseExceededByWeb = 0;
                            }
                            else if (licenseAvailable > 0 && fail == false)
                            {
                                // If using the combined value then the over is the difference using combined values:
                                licenseExceededByWeb = (licenseUsage + licenseUsageWeb) - licenseAvailable;
                            }
                        }
                    }

                    // The excess is stored only on failing slots, so the item keeps the value from
                    // the last failing slot in row order, not the largest one.
                    if (fail)
                    {
                        if (recommendItem != null)
                        {
                            recommendItem.licenseExceededBy = licenseExceededBy;
                        }
                    }
                    if (fail2)
                    {
                        if (recommendItem != null)
                        {
                            recommendItem.licenseExceededByWeb = licenseExceededByWeb;
                        }
                    }

                    // Replaces the demo flag set during the site-license step with this row's
                    // result. A commerce row also zeroes both stored excess values.
                    if (recommendItem != null)
                    {
                        recommendItem.isDemoOrSystem = commerce;
                        if (commerce)
                        {
                            recommendItem.licenseExceededBy = 0;
                            recommendItem.licenseExceededByWeb = 0;
                        }
                    }

                    // When the exceptions box is unchecked every row is listed; when it is checked
                    // only failing rows are.
                    if (ckShowExceptionsOnly.Checked == false || (fail || fail2))
                    {
                        newItem = new System.Windows.Forms.ListViewItem(desc);
                        newItem.SubItems.Add(global::galrarix.Library.Strings.FormatObject(dtSlot));
                        newItem.SubItems.Add(licenseUsage.ToString());
                        newItem.SubItems.Add(licenseAvailable.ToString());
                        newItem.SubItems.Add(licenseUsageWeb.ToString());
                        newItem.SubItems.Add(licenseAvailableWeb.ToString());
                        newItem.SubItems.Add("");
                        // Rows for this code are built but not added to the grid. Their usage and
                        // recommend item are still updated.
                        if (dt.Equals("MQSYSDM") == false)
                        {
                            lvLicenseCheck.Items.Add(newItem);
                        }
                        if (fail)
                        {
                            // The item was added to the grid before these edits, so the " **"
                            // markers and the status text still appear on the row shown.
                            newItem.SubItems[2].Text = newItem.SubItems[2].Text + " **";
                        }
                        if (fail2)
                        {
                            newItem.SubItems[4].Text = newItem.SubItems[4].Text + " **";
                        }
                        if (fail || fail2)
                        {
                            newItem.BackColor = System.Drawing.Color.PeachPuff;
                        }
                        if (fail && fail2)
                        {
                            // For example, "Over by 2 Full 3 Web".
                            newItem.SubItems[6].Text = "Over by " + licenseExceededBy + " Full " + licenseExceededByWeb + " Web";
                        }
                        else if (fail)
                        {
                            newItem.SubItems[6].Text = "Over by " + licenseExceededBy + " Full";
                        }
                        else if (fail2)
                        {
                            newItem.SubItems[6].Text = "Over by " + licenseExceededByWeb + " Web";
                        }
                    }
                    // When the query returns its four cells, no cell is added at this step. The
                    // next step appends one for available web, then cell 3 (web usage) is
                    // overwritten with available full. The row ends up as time, code, full usage,
                    // available full and available web, which is the layout Import's legacy path
                    // reads.
                    if (rw.cell.Count < 4)
                    {
                        rw.cell.Add(new Query.Data.CellItem(licenseAvailable));
                    }
                    if (rw.cell.Count < 5)
                    {
                        rw.cell.Add(new Query.Data.CellItem(licenseAvailableWeb));
                    }
                    rw.cell[3].value = licenseAvailable; // Used in Export/Import
                    rw.cell[4].value = licenseAvailableWeb; // Used in Export/Import
                }

                lvLicenseCheck.EndUpdate();

                // Create a Recomendation processing list:
                CheckListDisplay();

                // Stores both result sets on the checklist so Export can write them to the file.
                _checkList.installProducts = _productData;
                _checkList.licenseUsage = _licenseData;

                MessageBox.Show(LanguageTextGet("Recommendations"), LanguageTextGet("TaskCompleted"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                Cursor.Current = Cursors.Default;
            }
            catch (System.Exception ex)
            {
                // The finally block repeats this cursor and list cleanup.
                lvLicenseCheck.Cursor = Cursors.Default;
                Cursor.Current = Cursors.Default;
                lvLicenseCheck.EndUpdate();

                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                lvLicenseCheck.Cursor = Cursors.Default;
                Cursor.Current = Cursors.Default;
                btDrilldown.Enabled = true;
                lvLicenseCheck.EndUpdate();
            }
        }


        /// <summary>
        /// Merges all Custom-type items into one aggregate, then recomputes excess values where
        /// none are recorded and writes a recommended action and a grid row for every item. Start
        /// and both Import paths call it after clearing lvRecommend.
        /// </summary>
        private void CheckListDisplay()
        {
            System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();

            lvRecommend.Columns.Add(LanguageTextGet("DataModelProduct"), 220);
            lvRecommend.Columns.Add(LanguageTextGet("RecommendedAction"), 500);
            lvRecommend.Columns.Add(LanguageTextGet("ExpiryDate"), 80);
            lvRecommend.Columns.Add(LanguageTextGet("Category"), 120);

            // Custom calculations
            LicenseCheckRecommendItem customR = new LicenseCheckRecommendItem(Guid.Empty, "Custom", "Application/Custom Licenses", "Custom", "", 0, 0, new DateTime(1990, 1, 1));
            foreach (LicenseCheckRecommendItem r in _checkList.recommend.items)
            {
                // While the aggregate's available count is still 0, each Custom item copies its
                // counts, category and expiry into it, so the first item with a non-zero count
                // fixes them. Usage is replaced whenever an item's usage exceeds the aggregate's
                // available count; for example, with 5 available, items using 7 and then 6 leave
                // usage at 6.
                if (r.licenseType.Equals("Custom", StringComparison.OrdinalIgnoreCase))
                {
                    r.licenseType = "!";    // So it will remove at the end
                    if (customR.licenseAvailable == 0)
                    {
                        // Set the Custom License to Available = atr least what we got now
                        customR.licenseAvailable = r.licenseAvailable;
                        customR.licenseAvailableWeb = r.licenseAvailableWeb;
                        customR.licenseCategory = r.licenseCategory;
                        customR.expiryDate = r.expiryDate;
                    }
                    // Update what is used within the Custom List used
                    if (r.licenseUsage > customR.licenseAvailable)
                    {
                        customR.licenseUsage = r.licenseUsage;
                    }
                    if (r.licenseUsageWeb > customR.licenseAvailableWeb)
                    {
                        customR.licenseUsageWeb = r.licenseUsageWeb;
                    }

                }
            }
            // Added even when no Custom item exists, in which case it keeps zero counts and the
            // 1990 expiry.
            _checkList.recommend.items.Add(customR);
            // Delete any used to store values using a !
            for (int n = _checkList.recommend.items.Count - 1; n >= 0; n--)
            {
                if (_checkList.recommend.items[n].licenseType.Equals("!"))
                {
                    _checkList.recommend.items.RemoveAt(n);
                }
            }

            _checkList.recommend.items.ForEach(delegate (LicenseCheckRecommendItem recommendItem)
            {
                // Excess is recomputed from peak usage only for items with no recorded excess that
                // are not demo. A web excess is ignored when the full count is positive and the
                // combined usage stays below it; for example, 4 full plus 5 web against 10
                // available gives no web excess.
                if (recommendItem.isDemoOrSystem == false && recommendItem.licenseExceededBy == 0 && recommendItem.licenseExceededByWeb == 0)
                {
                    // Only set these as sometime they can be over by other events such as Site License overrides
                    if (recommendItem.licenseUsage > recommendItem.licenseAvailable)
                    {
                        recommendItem.licenseExceededBy = recommendItem.licenseUsage - recommendItem.licenseAvailable;
                    }
                    if (recommendItem.licenseUsageWeb > recommendItem.licenseAvailableWeb)
                    {
                        if (recommendItem.licenseAvailable > 0 && recommendItem.licenseUsage + recommendItem.licenseUsageWeb < recommendItem.licenseAvailable)
                        {
                            recommendItem.licenseExceededByWeb = 0;
                        }
                        else
                        {
                            recommendItem.licenseExceededByWeb = (recommendItem.licenseUsageWeb - recommendItem.licenseAvailableWeb);
                        }
                    }
                }

                if (recommendItem.isDemoOrSystem == true)
                {
                    recommendItem.recommendAction = "Demo Datamodel no license required";
                }
                else if ((recommendItem.licenseExceededBy > 0) || (recommendItem.licenseExceededByWeb > 0))
                {
                    // Work on the new recomended license allowence:
                    int lu = recommendItem.licenseUsage;
                    int le = recommendItem.licenseExceededBy;
                    if (recommendItem.licenseUsage < 5)
                    {
                        lu = recommendItem.licenseUsage + 2;
                    }
                    else if (recommendItem.licenseUsage < 10)
                    {
                        if (recommendItem.licenseUsage + 2 > 10)
                        {
                            lu = 15;
                        }
                        else
                        {
                            lu = 10;
                        }
                    }
                    else if (recommendItem.licenseUsage < 15)
                    {
                        if (recommendItem.licenseUsage + 2 > 15)
                        {
                            lu = 20;
                        }
                        else
                        {
                            lu = 15;
                        }
                    }
                    else if (recommendItem.licenseUsage < 20)
                    {
                        if (recommendItem.licenseUsage + 2 > 20)
                        {
                            lu = 25;
                        }
                        else
                        {
                            lu = 20;
                        }
                    }
                    else if (recommendItem.licenseUsage < 30)
                    {
                        if (recommendItem.licenseUsage + 2 > 30)
                        {
                            lu = 35;
                        }
                        else
                        {
                            lu = 30;
                        }
                    }
                    else
                    {
                        lu = recommendItem.licenseUsage + 10;
                    }

                    // The same rounding bands as above, applied to peak web usage.
                    int luw = recommendItem.licenseUsageWeb;
                    int euw = recommendItem.licenseExceededByWeb;
                    if (recommendItem.licenseUsageWeb < 5)
                    {
                        luw = recommendItem.licenseUsageWeb + 2;
                    }
                    else if (recommendItem.licenseUsageWeb < 10)
                    {
                        if (recommendItem.licenseUsageWeb + 2 > 10)
                        {
                            luw = 15;
                        }
                        else
                        {
                            luw = 10;
                        }
                    }
                    else if (recommendItem.licenseUsageWeb < 15)
                    {
                        if (recommendItem.licenseUsageWeb + 2 > 15)
                        {
                            luw = 20;
                        }
                        else
                        {
                            luw = 15;
                        }
                    }
                    else if (recommendItem.licenseUsageWeb < 20)
                    {
                        if (recommendItem.licenseUsageWeb + 2 > 20)
                        {
                            luw = 25;
                        }
                        else
                        {
                            luw = 20;
                        }
                    }
                    else if (recommendItem.licenseUsageWeb < 30)
                    {
                        if (recommendItem.licenseUsageWeb + 2 > 30)
                        {
                            luw = 35;
                        }
                        else
                        {
                            luw = 30;
                        }
                    }
                    else
                    {
                        luw = recommendItem.licenseUsageWeb + 10;
                    }

                    // An expiry at or before the current time counts as expired and changes the
                    // wording of each message.
                    if (recommendItem.expiryDate.CompareTo(DateTime.Now) <= 0)
                    {
                        if (recommendItem.licenseExceededBy > 0 && recommendItem.licenseExceededByWeb > 0)
                        {
                            recommendItem.recommendAction = "License expired and counts exceeded by " + le + " (Full) and " + euw + " (Web). Recommend " + lu + " Full and " + luw + " Web User licenses";
                        }
                        else if (recommendItem.licenseExceededBy > 0)
                        {
                            recommendItem.recommendAction = "Expired and Full License count exceeded by " + le + ". Recommend " + lu + " Full User licenses";
                        }
                        else if (recommendItem.licenseExceededByWeb > 0)
                        {
                            recommendItem.recommendAction = "Expired and Web License count exceeded by " + euw + ". Recommend " + luw + " Web User licenses";
                        }
                        else
                        {
                            recommendItem.recommendAction = "Expired and License count exceeded by " + le + ". Recommend " + lu + " licenses";
                        }

                    }
                    else
                    {
                        if (recommendItem.licenseExceededBy > 0 && recommendItem.licenseExceededByWeb > 0)
                        {
                            recommendItem.recommendAction = "License counts exceeded by " + le + " (Full) and " + euw + " (Web). Recommend " + lu + " Full and " + luw + " Web User licenses";
                        }
                        else if (recommendItem.licenseExceededBy > 0)
                        {
                            recommendItem.recommendAction = "Full License count exceeded by " + le + ". Recommend " + lu + " Full User licenses";
                        }
                        else if (recommendItem.licenseExceededByWeb > 0)
                        {
                            recommendItem.recommendAction = "Web License count exceeded by " + euw + ". Recommend " + luw + " Web User licenses";
                        }
                        else
                        {
                            recommendItem.recommendAction = "License count exceeded by " + le + ". Recommend " + lu + " licenses";
                        }

                    }
                }
                else
                {
                    // For Named_Users categories, counts admin users, whether disabled or not,
                    // plus enabled users whose runtime settings grant access to this product id.
                    // Any exception while counting is swallowed and the count reached so far is
                    // used.
                    int namedUserCount = 0;

                    if (recommendItem.licenseCategory.Contains("Named_Users"))
                    {
                        try
                        {
                            _core.server.user.items.ForEach(delegate (Server.User.Item userItem)
                            {
                                if (userItem.adminRights == true)
                                {
                                    namedUserCount += 1;
                                }
                                else if (userItem.disabled == false)
                                {
                                    if (_core.server.user.GetFullDetails(userItem.ID, out Server.User.Item u) && u.productSettings != null && u.productSettings.runtime != null && u.productSettings.runtime.items != null)
                                    {
                                        foreach (Server.ProductSettings.Item psItem in u.productSettings.runtime.items)
                                        {
                                            if (psItem.productID.Equals(recommendItem.ID))
                                            {
                                                if (psItem.accessGranted == true)
                                                {
                                                    namedUserCount += 1;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                            });
                        }
                        catch { }
                    }

                    // A positive named-user count above the available count takes priority over
                    // the plain expiry message.
                    if (namedUserCount > 0 && namedUserCount > recommendItem.licenseAvailable)
                    {
                        if (recommendItem.expiryDate.CompareTo(DateTime.Now) <= 0)
                        {
                            recommendItem.recommendAction = "License has expired and Named Users exceeded. Please deallocate users or obtain at least " + namedUserCount + " licenses";
                        }
                        else
                        {
                            recommendItem.recommendAction = "Named Users exceeded. Please deallocate users or obtain at least " + namedUserCount + " licenses";
                        }
                    }
                    else if (recommendItem.expiryDate.CompareTo(DateTime.Now) <= 0)
                    {
                        recommendItem.recommendAction = "License has expired. Please renew";
                    }
                    else
                    {
                        recommendItem.recommendAction = "OK";
                    }
                }

                // The category is shown with underscores replaced by spaces.
                item = new System.Windows.Forms.ListViewItem(recommendItem.description);
                item.SubItems.Add(recommendItem.recommendAction);
                item.SubItems.Add(recommendItem.expiryDate.ToShortDateString());
                item.SubItems.Add(recommendItem.licenseCategory.Replace("_", " "));
                lvRecommend.Items.Add(item);
            });
        }


        /// <summary>
        /// Writes LicenseCheck.xml into a temporary folder, zips that folder to the chosen file,
        /// and removes the folder. Besides the checklist, it saves a copy of the visible grid in
        /// licenseUsage2.
        /// </summary>
        private void btSaveAsFile_Click(object sender, System.EventArgs e)
        {
            try
            {
                saveFileDialog.DefaultExt = "zip";
                saveFileDialog.Filter = "License Check (*.zip)|*.zip|All files (*.*)|*.*";
                saveFileDialog.Title = "Export License Check";
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                saveFileDialog.FileName = "JalraNexLicenseCheckV2.zip";

                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                string dn = saveFileDialog.FileName;
                string folderExtract = global::galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "SL_License");
                string path = folderExtract + @"LicenseCheck.xml";
                // Clears any XML left from an earlier export so it is not zipped again. Failures
                // here are ignored.
                try
                {
                    global::galrarix.Library.Files.FolderEnsureExists(folderExtract, true);
                    System.IO.File.Delete(path);
                }
                catch { }

                try
                {
                    // Built from what the grid shows, so it holds only the rows passing the
                    // exceptions filter and includes the " **" markers and status text. Any error
                    // while building it is swallowed, and the export goes on with what was built.
                    _checkList.licenseUsage2 = new Query.Data.Results();
                    _checkList.licenseUsage2.column = new Query.Data.ColumnList();
                    _checkList.licenseUsage2.row = new Query.Data.RowList();

                    foreach (System.Windows.Forms.ColumnHeader col in lvLicenseCheck.Columns)
                    {
                        _checkList.licenseUsage2.column.Add(new Query.Data.ColumnItem(col.Text, global::galrarix.Library.Strings.CodeCreateUnique(col.Text, "", 15)));
                    }

                    foreach (System.Windows.Forms.ListViewItem li in lvLicenseCheck.Items)
                    {
                        Query.Data.RowItem row = new Query.Data.RowItem();
                        // Sub-items are normally ListViewSubItem. The else branch stores any other
                        // object's ToString text.
                        foreach (object oli in li.SubItems as System.Windows.Forms.ListViewItem.ListViewSubItemCollection)
                        {
                            if (oli is System.Windows.Forms.ListViewItem.ListViewSubItem)
                            {
                                row.Add(((System.Windows.Forms.ListViewItem.ListViewSubItem)oli).Text);
                            }
                            else
                            {   // default for Xml
                                row.Add(oli.ToString());
                            }
                        }
                        _checkList.licenseUsage2.row.items.Add(row);
                    }
                }
                catch
                {
                }

                // Serializes the whole checklist, including installProducts, licenseUsage and
                // recommend, so Import can rebuild both grids from the file.
                global::galrarix.Library.Serialize.XmlFileWrite(path, _checkList);
                global::galrarix.Library.Zip.CompressFolder(folderExtract, dn, "", "");
                try
                {
                    global::galrarix.Library.Files.FolderDelete(folderExtract, true);
                }
                catch { }
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Extracts the chosen zip into a fixed SL_License folder under the system temp path, reads
        /// LicenseCheck.xml back into _checkList, and rebuilds both grids. A file without
        /// licenseUsage2 is read through the older four-column layout.
        /// </summary>
        private void btImportFile_Click(object sender, System.EventArgs e)
        {
            try
            {
                openFileDialog.DefaultExt = "zip";
                openFileDialog.Filter = "License Check (*.zip)|*.zip|All files (*.*)|*.*";
                openFileDialog.Title = "Import License Check";
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                openFileDialog.FileName = "JalraNexLicenseCheck.zip";

                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                string dn = openFileDialog.FileName;
                string folderExtract = System.IO.Path.GetTempPath() + @"SL_License\";
                global::galrarix.Library.Zip.DecompressFolder(dn, folderExtract, "", true, true);
                string path = folderExtract + @"LicenseCheck.xml";

                LicenseCheckList obj = new LicenseCheckList();
                // The result is cast with "as", so a file that does not hold a LicenseCheckList
                // leaves _checkList null and the next access throws into the outer catch.
                _checkList = global::galrarix.Library.Serialize.XmlFileRead(path, obj.GetType()) as LicenseCheckList;

                System.Text.StringBuilder copyStr = new System.Text.StringBuilder(10000);

                // Clear removes both the items and the columns.
                lvLicenseCheck.Clear();
                lvLicenseCheck.Columns.Clear();

                if (_checkList.licenseUsage2 == null)
                {
                    // Legacy format
                    lvLicenseCheck.Columns.Add("Product", 180);
                    lvLicenseCheck.Columns.Add("Date Time", 140);
                    lvLicenseCheck.Columns.Add("License Usage", 100, HorizontalAlignment.Right);
                    lvLicenseCheck.Columns.Add("Available Licenses", 100, HorizontalAlignment.Right);

                    global::galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvLicenseCheck);

                    lvLicenseCheck.BeginUpdate();
                    lvRecommend.Clear();
                    // Recommendations are recomputed from the imported items. Named-user counts
                    // come from this machine's core, not from the file.
                    CheckListDisplay();

                    Application.DoEvents();

                    try
                    {
                        // Alongside the grid, the first three cells of each row are copied as
                        // comma-separated lines under this header and placed on the clipboard.
                        copyStr.Append("Date,Product,Licenses" + "\r\n");
                        System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
                        foreach (Query.Data.RowItem rw in _checkList.licenseUsage.row.items)
                        {
                            DateTime dt = global::galrarix.Library.Data.ValDateTime(rw.cell[0].value);
                            string dtprod = (rw.cell[1].value).ToString();
                            int cnt = global::galrarix.Library.Data.ValInt(rw.cell[2].value);
                            int cnt2 = 0;
                            try
                            {
                                if (rw.cell.Count > 3)
                                {
                                    cnt2 = global::galrarix.Library.Data.ValInt(rw.cell[3].value);
                                }
                            }
                            catch { }

                            item = new System.Windows.Forms.ListViewItem(dtprod);
                            item.SubItems.Add(global::galrarix.Library.Strings.FormatObject(dt));
                            item.SubItems.Add(cnt.ToString());
                            // A zero or missing available count is shown as an empty cell.
                            if (cnt2 > 0)
                            {
                                item.SubItems.Add(cnt2.ToString());
                            }
                            else
                            {
                                item.SubItems.Add("");
                            }
                            lvLicenseCheck.Items.Add(item);

                            copyStr.Append(global::galrarix.Library.Strings.FormatObject(rw.cell[0].value) + "," + (rw.cell[1].value).ToString() + "," + rw.cell[2].value.ToString() + "\r\n");
                        }
                        global::galrarix.Library.Misc.ClipBoard(copyStr.ToString());
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Rebuilds the saved columns. The first two columns and any caption containing
                    // "status" are left-aligned at width 130; the rest are right-aligned at width
                    // 120.
                    int qq = 0;
                    foreach (Query.Data.ColumnItem ci in _checkList.licenseUsage2.column.items)
                    {
                        qq++;
                        if (qq <= 2 || ci.caption.ToLower().Contains("status"))
                        {
                            lvLicenseCheck.Columns.Add(ci.caption, 130);
                        }
                        else
                        {
                            lvLicenseCheck.Columns.Add(ci.caption, 120, HorizontalAlignment.Right);
                        }
                    }

                    lvLicenseCheck.BeginUpdate();
                    lvRecommend.Clear();
                    CheckListDisplay();

                    Application.DoEvents();

                    try
                    {
                        copyStr.Append("Date,Product,Licenses" + "\r\n");
                        System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
                        foreach (Query.Data.RowItem rw in _checkList.licenseUsage2.row.items)
                        {
                            // The first cell of each row becomes the item text and every later
                            // cell a sub-item, matching the saved grid column by column.
                            item = null;
                            foreach (Query.Data.CellItem ce in rw.cell)
                            {
                                if (item == null)
                                {
                                    item = new System.Windows.Forms.ListViewItem(global::galrarix.Library.Strings.FormatObject(ce.value));
                                }
                                else
                                {
                                    item.SubItems.Add(global::galrarix.Library.Strings.FormatObject(global::galrarix.Library.Strings.FormatObject(ce.value)));
                                }
                            }

                            lvLicenseCheck.Items.Add(item);

                            copyStr.Append(global::galrarix.Library.Strings.FormatObject(rw.cell[0].value) + "," + (rw.cell[1].value).ToString() + "," + rw.cell[2].value.ToString() + "\r\n");
                        }
                        global::galrarix.Library.Misc.ClipBoard(copyStr.ToString());
                    }
                    catch
                    {
                    }

                }
                lvLicenseCheck.EndUpdate();
                // Imported rows carry no live data source, so Drilldown stays off until the next
                // Start.
                btDrilldown.Enabled = false;
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                lvLicenseCheck.EndUpdate();
            }

        }



        /// <summary>
        /// Toggles the sort direction per column through its Tag. The first click sets "R" and
        /// sorts with reverseSort false, the next click clears the Tag and sorts reversed, and so
        /// on.
        /// </summary>
        private void lvLicenseCheck_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                bool reverseSort = false;
                if (lvLicenseCheck.Columns[e.Column].Tag != null)
                {
                    reverseSort = true;
                    lvLicenseCheck.Columns[e.Column].Tag = null;
                }
                else
                {
                    lvLicenseCheck.Columns[e.Column].Tag = "R";
                }

                // Set the ListViewItemSorter property to a new ListViewItemComparer 
                // object.
                lvLicenseCheck.ListViewItemSorter = new ListViewItemComparer(e.Column, reverseSort);
                // Call the sort method to manually sort.
                lvLicenseCheck.Sort();
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Starts a new local-connections-only gateway and opens a session in it from a token built
        /// on the caller's admin session in _core. On any failure it shuts the new server down and
        /// returns null. On success the caller owns the running server.
        /// </summary>
        private Gateway.Main UserSecurityGatewayStartup(out Guid userSessionID)
        {
            Gateway.Main returnObj = new Gateway.Main();
            userSessionID = Guid.Empty;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                returnObj.server._localConnectionsOnly = true;
                if (returnObj.server.Startup(false, out string message) == false)
                {
                    MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                // The caller's session must still exist in the core; otherwise there is nothing to
                // build a token from.
                Guid id = _userSessionID;
                if (_core.server.userSession.FindID(id, out Server.UserSession.Item userSessionItem) == false)
                {
                    MessageBox.Show("Admin Session is now invalid!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    returnObj.server.Shutdown();
                    return null;
                }
                string token = Server.User.List.UserTokenCreate(userSessionItem, 1000);
                if (returnObj.server.user.SessionCreate(token, null, 0.0, out userSessionID) == false)
                {
                    returnObj.server.Shutdown();
                    MessageBox.Show("Admin Session is now invalid!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                return returnObj;
            }
            catch (System.Exception ex)
            {
                Cursor = Cursors.Default;
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                try
                {
                    returnObj.server.Shutdown();
                }
                catch { }
                return null;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows per-user usage detail around the selected row's time. The gateway is created on
        /// first use and reused on later clicks.
        /// </summary>
        private void btDrilldown_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Also guards the double-click path, which calls this handler directly even while
                // the button is disabled.
                if (btDrilldown.Enabled == false)
                {
                    return;
                }
                if (lvLicenseCheck.SelectedItems.Count <= 0)
                {
                    MessageBox.Show(LanguageTextGet("DrilldownSelectRowFirst"));
                    return;
                }
                btDrilldown.Enabled = false;
                Application.DoEvents();

                // When startup fails it returns null and this handler ends; the finally block
                // re-enables the button.
                if (_gateway == null)
                {
                    _gateway = UserSecurityGatewayStartup(out _userSessionId);
                    if (_gateway == null)
                    {
                        return;
                    }
                }

                // The time text in column 1 is parsed back into a DateTime. For example, a slot at
                // 10:30 gives a window from 10:25 to 10:35.
                string dts = lvLicenseCheck.SelectedItems[0].SubItems[1].Text;
                DateTime dt = global::galrarix.Library.Data.ValDateTime(dts).AddMinutes(-5);
                DateTime dt5 = global::galrarix.Library.Data.ValDateTime(dts).AddMinutes(5);

                Query.Command.Item commandLicenseUsage = new Query.Command.Item(Query.QueryMode.Detail, "System", "LicenseUsage");
                commandLicenseUsage.filter.Add(new Query.Command.FilterItem("/TimeSlot", Query.Command.FilterOperator.Between, global::galrarix.Library.Strings.FormatObject(dt, false), global::galrarix.Library.Strings.FormatObject(dt5, false)));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/TimeSlot", Query.Command.OutputFunction.None));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/App", Query.Command.OutputFunction.None));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/ProductCode", Query.Command.OutputFunction.None));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/UserId", Query.Command.OutputFunction.None));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/UserAcc/UseDes", Query.Command.OutputFunction.None, 0, "", "User"));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/Account", Query.Command.OutputFunction.None));
                commandLicenseUsage.output.Add(new Query.Command.OutputItem("/MachineName", Query.Command.OutputFunction.None));

                Windows.Query.QueryPreview query = new Windows.Query.QueryPreview(_gateway, _userSessionId, commandLicenseUsage, false, dts);
                query.ShowDialog();
                btDrilldown.Enabled = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                btDrilldown.Enabled = true;
            }
        }

        /// <summary>
        /// Shuts down the held gateway, whether it was passed in or created by Drilldown, and
        /// clears the field. Errors are ignored so closing is never blocked.
        /// </summary>
        private void LicenseCheck_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                if (_gateway != null)
                {
                    _gateway.server.Shutdown();
                    _gateway = null;
                }
            }
            catch { }
        }

        private void lvLicenseCheck_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Passes null arguments, which btDrilldown_Click does not read.
        /// </summary>
        private void lvLicenseCheck_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                btDrilldown_Click(null, null);
            }
            catch { }
        }

        /// <summary>
        /// Runs after the form is first shown, once its controls have their final layout.
        /// </summary>
        private void LicenseCheck_Shown(object sender, EventArgs e)
        {
            global::galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btOK, lvRecommend);
        }

        /// <summary>
        /// Disposes the designer container, which holds the tooltip, before the base Form disposes
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btOK = new System.Windows.Forms.Button();
            this.btStart = new System.Windows.Forms.Button();
            this.lvLicenseCheck = new System.Windows.Forms.ListView();
            this.lbDetails = new System.Windows.Forms.Label();
            this.ckShowExceptionsOnly = new System.Windows.Forms.CheckBox();
            this.lvRecommend = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.btSaveAsFile = new System.Windows.Forms.Button();
            this.dtFrom = new System.Windows.Forms.DateTimePicker();
            this.dtTo = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btImportFile = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btDrilldown = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonClose";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(953, 593);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(117, 30);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "&Close";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btStart
            // 
            this.btStart.AccessibleDescription = "ProcessStart";
            this.btStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btStart.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.btStart.Location = new System.Drawing.Point(902, 15);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(168, 47);
            this.btStart.TabIndex = 3;
            this.btStart.Text = "&Start";
            this.btStart.UseVisualStyleBackColor = false;
            this.btStart.Click += new System.EventHandler(this.btStart_Click);
            // 
            // lvLicenseCheck
            // 
            this.lvLicenseCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvLicenseCheck.Location = new System.Drawing.Point(17, 70);
            this.lvLicenseCheck.Name = "lvLicenseCheck";
            this.lvLicenseCheck.Size = new System.Drawing.Size(1054, 267);
            this.lvLicenseCheck.TabIndex = 4;
            this.lvLicenseCheck.UseCompatibleStateImageBehavior = false;
            this.lvLicenseCheck.View = System.Windows.Forms.View.Details;
            this.lvLicenseCheck.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvLicenseCheck_ColumnClick);
            this.lvLicenseCheck.SelectedIndexChanged += new System.EventHandler(this.lvLicenseCheck_SelectedIndexChanged);
            this.lvLicenseCheck.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvLicenseCheck_MouseDoubleClick);
            // 
            // lbDetails
            // 
            this.lbDetails.AccessibleDescription = "LicenseUsageSummary";
            this.lbDetails.AutoSize = true;
            this.lbDetails.Location = new System.Drawing.Point(17, 50);
            this.lbDetails.Name = "lbDetails";
            this.lbDetails.Size = new System.Drawing.Size(165, 17);
            this.lbDetails.TabIndex = 5;
            this.lbDetails.Text = "License Usage Summary";
            // 
            // ckShowExceptionsOnly
            // 
            this.ckShowExceptionsOnly.AccessibleDescription = "ExceptionsShowOnly";
            this.ckShowExceptionsOnly.AutoSize = true;
            this.ckShowExceptionsOnly.Checked = true;
            this.ckShowExceptionsOnly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckShowExceptionsOnly.Location = new System.Drawing.Point(20, 17);
            this.ckShowExceptionsOnly.Name = "ckShowExceptionsOnly";
            this.ckShowExceptionsOnly.Size = new System.Drawing.Size(166, 21);
            this.ckShowExceptionsOnly.TabIndex = 6;
            this.ckShowExceptionsOnly.Text = "Only show exceptions";
            this.ckShowExceptionsOnly.UseVisualStyleBackColor = true;
            // 
            // lvRecommend
            // 
            this.lvRecommend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvRecommend.Location = new System.Drawing.Point(15, 408);
            this.lvRecommend.Name = "lvRecommend";
            this.lvRecommend.Size = new System.Drawing.Size(1056, 176);
            this.lvRecommend.TabIndex = 7;
            this.toolTip1.SetToolTip(this.lvRecommend, "Please note that these are just recommendations.\r\nIf you wish to see more details " +
                    "for a specified date and time please create a report using System License Usage" +
                    "");
            this.lvRecommend.UseCompatibleStateImageBehavior = false;
            this.lvRecommend.View = System.Windows.Forms.View.Details;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Recommendations";
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 388);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(125, 17);
            this.label1.TabIndex = 8;
            this.label1.Text = "Recommendations";
            // 
            // btSaveAsFile
            // 
            this.btSaveAsFile.AccessibleDescription = "DataExport";
            this.btSaveAsFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSaveAsFile.Location = new System.Drawing.Point(785, 593);
            this.btSaveAsFile.Name = "btSaveAsFile";
            this.btSaveAsFile.Size = new System.Drawing.Size(120, 30);
            this.btSaveAsFile.TabIndex = 9;
            this.btSaveAsFile.Text = "&Export";
            this.btSaveAsFile.UseVisualStyleBackColor = true;
            this.btSaveAsFile.Click += new System.EventHandler(this.btSaveAsFile_Click);
            // 
            // dtFrom
            // 
            this.dtFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtFrom.Location = new System.Drawing.Point(242, 37);
            this.dtFrom.Name = "dtFrom";
            this.dtFrom.Size = new System.Drawing.Size(169, 22);
            this.dtFrom.TabIndex = 10;
            // 
            // dtTo
            // 
            this.dtTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtTo.Location = new System.Drawing.Point(498, 37);
            this.dtTo.Name = "dtTo";
            this.dtTo.Size = new System.Drawing.Size(161, 22);
            this.dtTo.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "FilterFrom";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(237, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 17);
            this.label2.TabIndex = 12;
            this.label2.Text = "From";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = "FilterTo";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(495, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(25, 17);
            this.label3.TabIndex = 13;
            this.label3.Text = "To";
            // 
            // btImportFile
            // 
            this.btImportFile.AccessibleDescription = "DataImport";
            this.btImportFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btImportFile.Location = new System.Drawing.Point(657, 593);
            this.btImportFile.Name = "btImportFile";
            this.btImportFile.Size = new System.Drawing.Size(120, 30);
            this.btImportFile.TabIndex = 14;
            this.btImportFile.Text = "&Import";
            this.btImportFile.UseVisualStyleBackColor = true;
            this.btImportFile.Click += new System.EventHandler(this.btImportFile_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9900;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // btDrilldown
            // 
            this.btDrilldown.AccessibleDescription = "Drilldown";
            this.btDrilldown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btDrilldown.Enabled = false;
            this.btDrilldown.Location = new System.Drawing.Point(15, 347);
            this.btDrilldown.Name = "btDrilldown";
            this.btDrilldown.Size = new System.Drawing.Size(142, 30);
            this.btDrilldown.TabIndex = 15;
            this.btDrilldown.Text = "Drilldown";
            this.btDrilldown.UseVisualStyleBackColor = true;
            this.btDrilldown.Click += new System.EventHandler(this.btDrilldown_Click);
            // 
            // LicenseCheck
            // 
            this.AccessibleDescription = "LicensesCheck";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1087, 625);
            this.Controls.Add(this.btImportFile);
            this.Controls.Add(this.btSaveAsFile);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btDrilldown);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dtTo);
            this.Controls.Add(this.dtFrom);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lvRecommend);
            this.Controls.Add(this.ckShowExceptionsOnly);
            this.Controls.Add(this.lbDetails);
            this.Controls.Add(this.lvLicenseCheck);
            this.Controls.Add(this.btStart);
            this.Name = "LicenseCheck";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Check Licenses";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LicenseCheck_FormClosing);
            this.Load += new System.EventHandler(this.LicenseCheck_Load);
            this.Shown += new System.EventHandler(this.LicenseCheck_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
