/*
 * A WinForms user control that edits a company's name, address, phone, fax, email and web site.
 * The constructor loads the company record from one of two sources, chosen by the gateway flag:
 * the gateway's site-setup call or the core's company item. Display translates the form and copies
 * the record into the text boxes. SaveValues copies the boxes back and writes the record to the
 * same source it came from. A save also runs when focus leaves the control or a child control is
 * removed. The second class carries the product, licence, tree node and session id for editing a
 * licence, in either a db-side or a host-side form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

using galrarix.Types;
using galrarix.Engine;
using galrarix.Gateway;
using galrarix.Schema;

namespace galrarix.Windows.UserControls
{
    public class EditCompany : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The record that both Display and SaveValues work on. Core-mode saving calls Save with no
        /// arguments, so this value is never handed back in that mode.
        /// </summary>
        Schema.Company.Item _company;
        private Core _core;
        private Main _gateway;
        private Localization _localization;
        /// <summary>
        /// Chooses the source for every read and write. True uses _gateway together with the
        /// session id and service code; false uses _core only.
        /// </summary>
        private bool _gatewayMode;
        private Guid _userSessionId;

        #region "Controls"
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Sent with the session id on both the get and the set gateway calls.
        /// </summary>
        private string _serviceCode = "";
        private System.Windows.Forms.GroupBox gpDetails;
        private System.Windows.Forms.TextBox txCompanyName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txState;
        private System.Windows.Forms.Label lbState;
        private System.Windows.Forms.TextBox txPostCode;
        private System.Windows.Forms.Label lbPostCode;
        private System.Windows.Forms.TextBox txCity;
        private System.Windows.Forms.Label lbCity;
        private System.Windows.Forms.TextBox txAddress2;
        private System.Windows.Forms.Label lbAddress2;
        private System.Windows.Forms.TextBox txAddress1;
        private System.Windows.Forms.Label lbAddress;
        private System.Windows.Forms.TextBox txCountry;
        private System.Windows.Forms.Label lbCountry;
        private System.Windows.Forms.TextBox txFax;
        private System.Windows.Forms.Label lbFax;
        private System.Windows.Forms.TextBox txPhone;
        private System.Windows.Forms.Label lbPhone;
        private System.Windows.Forms.TextBox txWebSite;
        private System.Windows.Forms.Label lbWebSite;
        private System.Windows.Forms.TextBox txEmail;
        private System.Windows.Forms.Label lbEmail;
#endregion

        public EditCompany(Guid userSessionId, string serviceCode, Core core, Main gateway, bool gatewayMode, Localization localization)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Add any initialization after the InitializeComponent() call
            _core = core;
            _gateway = gateway;
            _gatewayMode = gatewayMode;
            _localization = localization;
            _userSessionId = userSessionId;
            _serviceCode = serviceCode;
            // get the company details from the framework host
            if (_gatewayMode)
            {
                // The out parameter fills _company once, here. Display later shows the data as it
                // stood at construction, not a fresh read.
                _gateway.server.siteSetup.CompanyDetailsGet(_userSessionId, _serviceCode, out _company);
            }
            else
            {
                _company = _core.server.company.item;
            }
        }

        /// <summary>
        /// Falls back to the untranslated text when no localization object was given.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
                return text;
            return _localization.GetText(text);
        }

        private string LanguageTextGet(string text, string p1)
        {
            // Fallback example: "Save" with p1 "x" gives "Save x". With p1 empty or null, the " "
            // is trimmed away, so the result is just "Save" with no trailing space.
            if (_localization == null)
                return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }

        public void Display()
        {
            try
            {
                // repaint the form
                _localization.TranslateWinForm(this, null);
                // display the data
                txCompanyName.Text = _company.companyName;
                txAddress1.Text = _company.address1;
                txAddress2.Text = _company.address2;
                txCity.Text = _company.city;
                txPostCode.Text = _company.postCode;
                txState.Text = _company.state;
                txCountry.Text = _company.country;

                txPhone.Text = _company.phone;
                txFax.Text = _company.fax;
                txEmail.Text = _company.email;
                txWebSite.Text = _company.webSite;

            }
            catch (System.Exception error)
            {
                // Shows the error under the type and method name, e.g.
                // "galrarix.Windows.UserControls.EditCompany.Display". Nothing is rethrown, so the
                // caller cannot tell that the call failed.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Copies every box back into the record, then writes it. The designer gives the boxes no
        /// text, so a save before Display replaces every field with an empty string.
        /// </summary>
        public void SaveValues()
        {
            try
            {
                _company.companyName = txCompanyName.Text;
                _company.address1 = txAddress1.Text;
                _company.address2 = txAddress2.Text;
                _company.city = txCity.Text;
                _company.postCode = txPostCode.Text;
                _company.state = txState.Text;
                _company.country = txCountry.Text;

                _company.phone = txPhone.Text;
                _company.fax = txFax.Text;
                _company.email = txEmail.Text;
                _company.webSite = txWebSite.Text;

                // save changes
                if (_gatewayMode)
                {
                    // Sends the whole record back under the same session id and service code that
                    // were used to fetch it.
                    _gateway.server.siteSetup.CompanyDetailsSet(_userSessionId, _serviceCode, _company);
                }
                else
                {
                    _core.server.company.Save();
                }
            }
            catch (System.Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The standard designer pattern: owned components are released only on an explicit
            // dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.txWebSite = new System.Windows.Forms.TextBox();
            this.lbWebSite = new System.Windows.Forms.Label();
            this.txEmail = new System.Windows.Forms.TextBox();
            this.lbEmail = new System.Windows.Forms.Label();
            this.txFax = new System.Windows.Forms.TextBox();
            this.lbFax = new System.Windows.Forms.Label();
            this.txPhone = new System.Windows.Forms.TextBox();
            this.lbPhone = new System.Windows.Forms.Label();
            this.txCountry = new System.Windows.Forms.TextBox();
            this.lbCountry = new System.Windows.Forms.Label();
            this.txState = new System.Windows.Forms.TextBox();
            this.lbState = new System.Windows.Forms.Label();
            this.txPostCode = new System.Windows.Forms.TextBox();
            this.lbPostCode = new System.Windows.Forms.Label();
            this.txCity = new System.Windows.Forms.TextBox();
            this.lbCity = new System.Windows.Forms.Label();
            this.txAddress2 = new System.Windows.Forms.TextBox();
            this.lbAddress2 = new System.Windows.Forms.Label();
            this.txAddress1 = new System.Windows.Forms.TextBox();
            this.lbAddress = new System.Windows.Forms.Label();
            this.txCompanyName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gpDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "CompanyDetails";
            this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetails.Controls.Add(this.txWebSite);
            this.gpDetails.Controls.Add(this.lbWebSite);
            this.gpDetails.Controls.Add(this.txEmail);
            this.gpDetails.Controls.Add(this.lbEmail);
            this.gpDetails.Controls.Add(this.txFax);
            this.gpDetails.Controls.Add(this.lbFax);
            this.gpDetails.Controls.Add(this.txPhone);
            this.gpDetails.Controls.Add(this.lbPhone);
            this.gpDetails.Controls.Add(this.txCountry);
            this.gpDetails.Controls.Add(this.lbCountry);
            this.gpDetails.Controls.Add(this.txState);
            this.gpDetails.Controls.Add(this.lbState);
            this.gpDetails.Controls.Add(this.txPostCode);
            this.gpDetails.Controls.Add(this.lbPostCode);
            this.gpDetails.Controls.Add(this.txCity);
            this.gpDetails.Controls.Add(this.lbCity);
            this.gpDetails.Controls.Add(this.txAddress2);
            this.gpDetails.Controls.Add(this.lbAddress2);
            this.gpDetails.Controls.Add(this.txAddress1);
            this.gpDetails.Controls.Add(this.lbAddress);
            this.gpDetails.Controls.Add(this.txCompanyName);
            this.gpDetails.Controls.Add(this.label1);
            this.gpDetails.Location = new System.Drawing.Point(10, 15);
            this.gpDetails.Margin = new System.Windows.Forms.Padding(4);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Padding = new System.Windows.Forms.Padding(4);
            this.gpDetails.Size = new System.Drawing.Size(625, 371);
            this.gpDetails.TabIndex = 0;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Company Details";
            // 
            // txWebSite
            // 
            this.txWebSite.Location = new System.Drawing.Point(345, 308);
            this.txWebSite.Margin = new System.Windows.Forms.Padding(4);
            this.txWebSite.Name = "txWebSite";
            this.txWebSite.Size = new System.Drawing.Size(268, 22);
            this.txWebSite.TabIndex = 25;
            // 
            // lbWebSite
            // 
            this.lbWebSite.AccessibleDescription = "WebSiteUrl";
            this.lbWebSite.AutoSize = true;
            this.lbWebSite.Location = new System.Drawing.Point(341, 288);
            this.lbWebSite.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbWebSite.Name = "lbWebSite";
            this.lbWebSite.Size = new System.Drawing.Size(65, 17);
            this.lbWebSite.TabIndex = 24;
            this.lbWebSite.Text = "Web Site";
            // 
            // txEmail
            // 
            this.txEmail.Location = new System.Drawing.Point(20, 308);
            this.txEmail.Margin = new System.Windows.Forms.Padding(4);
            this.txEmail.Name = "txEmail";
            this.txEmail.Size = new System.Drawing.Size(310, 22);
            this.txEmail.TabIndex = 23;
            // 
            // lbEmail
            // 
            this.lbEmail.AccessibleDescription = "Email";
            this.lbEmail.AutoSize = true;
            this.lbEmail.Location = new System.Drawing.Point(16, 288);
            this.lbEmail.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbEmail.Name = "lbEmail";
            this.lbEmail.Size = new System.Drawing.Size(42, 17);
            this.lbEmail.TabIndex = 22;
            this.lbEmail.Text = "Email";
            // 
            // txFax
            // 
            this.txFax.Location = new System.Drawing.Point(188, 259);
            this.txFax.Margin = new System.Windows.Forms.Padding(4);
            this.txFax.Name = "txFax";
            this.txFax.Size = new System.Drawing.Size(143, 22);
            this.txFax.TabIndex = 21;
            // 
            // lbFax
            // 
            this.lbFax.AccessibleDescription = "Fax";
            this.lbFax.AutoSize = true;
            this.lbFax.Location = new System.Drawing.Point(184, 239);
            this.lbFax.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFax.Name = "lbFax";
            this.lbFax.Size = new System.Drawing.Size(30, 17);
            this.lbFax.TabIndex = 20;
            this.lbFax.Text = "Fax";
            // 
            // txPhone
            // 
            this.txPhone.Location = new System.Drawing.Point(20, 258);
            this.txPhone.Margin = new System.Windows.Forms.Padding(4);
            this.txPhone.Name = "txPhone";
            this.txPhone.Size = new System.Drawing.Size(159, 22);
            this.txPhone.TabIndex = 19;
            // 
            // lbPhone
            // 
            this.lbPhone.AccessibleDescription = "PhoneNumber";
            this.lbPhone.AutoSize = true;
            this.lbPhone.Location = new System.Drawing.Point(16, 238);
            this.lbPhone.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbPhone.Name = "lbPhone";
            this.lbPhone.Size = new System.Drawing.Size(49, 17);
            this.lbPhone.TabIndex = 18;
            this.lbPhone.Text = "Phone";
            // 
            // txCountry
            // 
            this.txCountry.Location = new System.Drawing.Point(444, 210);
            this.txCountry.Margin = new System.Windows.Forms.Padding(4);
            this.txCountry.Name = "txCountry";
            this.txCountry.Size = new System.Drawing.Size(169, 22);
            this.txCountry.TabIndex = 17;
            // 
            // lbCountry
            // 
            this.lbCountry.AccessibleDescription = "Country";
            this.lbCountry.AutoSize = true;
            this.lbCountry.Location = new System.Drawing.Point(440, 190);
            this.lbCountry.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbCountry.Name = "lbCountry";
            this.lbCountry.Size = new System.Drawing.Size(57, 17);
            this.lbCountry.TabIndex = 16;
            this.lbCountry.Text = "Country";
            // 
            // txState
            // 
            this.txState.Location = new System.Drawing.Point(342, 210);
            this.txState.Margin = new System.Windows.Forms.Padding(4);
            this.txState.Name = "txState";
            this.txState.Size = new System.Drawing.Size(90, 22);
            this.txState.TabIndex = 15;
            // 
            // lbState
            // 
            this.lbState.AccessibleDescription = "AddressState";
            this.lbState.AutoSize = true;
            this.lbState.Location = new System.Drawing.Point(339, 190);
            this.lbState.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbState.Name = "lbState";
            this.lbState.Size = new System.Drawing.Size(41, 17);
            this.lbState.TabIndex = 14;
            this.lbState.Text = "State";
            // 
            // txPostCode
            // 
            this.txPostCode.Location = new System.Drawing.Point(188, 210);
            this.txPostCode.Margin = new System.Windows.Forms.Padding(4);
            this.txPostCode.Name = "txPostCode";
            this.txPostCode.Size = new System.Drawing.Size(143, 22);
            this.txPostCode.TabIndex = 13;
            // 
            // lbPostCode
            // 
            this.lbPostCode.AccessibleDescription = "AddressPostCode";
            this.lbPostCode.AutoSize = true;
            this.lbPostCode.Location = new System.Drawing.Point(184, 190);
            this.lbPostCode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbPostCode.Name = "lbPostCode";
            this.lbPostCode.Size = new System.Drawing.Size(73, 17);
            this.lbPostCode.TabIndex = 12;
            this.lbPostCode.Text = "Post Code";
            // 
            // txCity
            // 
            this.txCity.Location = new System.Drawing.Point(20, 210);
            this.txCity.Margin = new System.Windows.Forms.Padding(4);
            this.txCity.Name = "txCity";
            this.txCity.Size = new System.Drawing.Size(159, 22);
            this.txCity.TabIndex = 11;
            // 
            // lbCity
            // 
            this.lbCity.AccessibleDescription = "AddressCity";
            this.lbCity.AutoSize = true;
            this.lbCity.Location = new System.Drawing.Point(16, 190);
            this.lbCity.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbCity.Name = "lbCity";
            this.lbCity.Size = new System.Drawing.Size(31, 17);
            this.lbCity.TabIndex = 10;
            this.lbCity.Text = "City";
            // 
            // txAddress2
            // 
            this.txAddress2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txAddress2.Location = new System.Drawing.Point(20, 160);
            this.txAddress2.Margin = new System.Windows.Forms.Padding(4);
            this.txAddress2.Name = "txAddress2";
            this.txAddress2.Size = new System.Drawing.Size(593, 22);
            this.txAddress2.TabIndex = 9;
            // 
            // lbAddress2
            // 
            this.lbAddress2.AccessibleDescription = "Address2";
            this.lbAddress2.AutoSize = true;
            this.lbAddress2.Location = new System.Drawing.Point(16, 140);
            this.lbAddress2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbAddress2.Name = "lbAddress2";
            this.lbAddress2.Size = new System.Drawing.Size(72, 17);
            this.lbAddress2.TabIndex = 8;
            this.lbAddress2.Text = "Address 2";
            // 
            // txAddress1
            // 
            this.txAddress1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txAddress1.Location = new System.Drawing.Point(20, 110);
            this.txAddress1.Margin = new System.Windows.Forms.Padding(4);
            this.txAddress1.Name = "txAddress1";
            this.txAddress1.Size = new System.Drawing.Size(593, 22);
            this.txAddress1.TabIndex = 7;
            // 
            // lbAddress
            // 
            this.lbAddress.AccessibleDescription = "Address1";
            this.lbAddress.AutoSize = true;
            this.lbAddress.Location = new System.Drawing.Point(16, 90);
            this.lbAddress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbAddress.Name = "lbAddress";
            this.lbAddress.Size = new System.Drawing.Size(72, 17);
            this.lbAddress.TabIndex = 6;
            this.lbAddress.Text = "Address 1";
            // 
            // txCompanyName
            // 
            this.txCompanyName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txCompanyName.Location = new System.Drawing.Point(20, 50);
            this.txCompanyName.Margin = new System.Windows.Forms.Padding(4);
            this.txCompanyName.Name = "txCompanyName";
            this.txCompanyName.Size = new System.Drawing.Size(593, 22);
            this.txCompanyName.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "CompanyName";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 30);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Company Name";
            // 
            // EditCompany
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gpDetails);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "EditCompany";
            this.Size = new System.Drawing.Size(651, 432);
            this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.EditCompany_ControlRemoved);
            this.Leave += new System.EventHandler(this.EditCompany_Leave);
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Saves whenever focus leaves the control, so edits are kept without a separate save
        /// action.
        /// </summary>
        private void EditCompany_Leave(object sender, System.EventArgs e)
        {
            try
            {
                SaveValues();
            }
            catch (System.Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }

        /// <summary>
        /// Also saves when a control is removed from this control's own collection, so edits are
        /// written before the panel is torn down.
        /// </summary>
        private void EditCompany_ControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e)
        {
            try
            {
                SaveValues();
            }
            catch (System.Exception error)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }
    }

    /// <summary>
    /// Carries the details for a licence edit. Each constructor fills only one pair of product and
    /// licence fields, the Schema pair or the Types pair; the other pair stays null.
    /// </summary>
    public class EditLicencePassDetails
    {
        public Guid userSessionID;
        public TreeNode node;
        public Schema.Product.Item productItem;
        public Schema.Product.Licence licence;

        public galrarix.Types.Product.Item productItemGateway;
        public galrarix.Types.Product.Licence licenceGateway;

        //Processed by db server
        public EditLicencePassDetails(Schema.Product.Item productItem, Guid userSessionID, Schema.Product.Licence licence, TreeNode node)
        {
            this.productItem = productItem;
            this.licence = licence;
            this.node = node;

            this.userSessionID = userSessionID;
        }
        //Processed by host server
        public EditLicencePassDetails(galrarix.Types.Product.Item productItem, Guid userSessionID, galrarix.Types.Product.Licence licence, bool syncProductID, TreeNode node)
        {
            this.productItemGateway = productItem;
            this.licenceGateway = licence;

            // Attaches the licence to the item. When syncProductID is set, the item's ID is also
            // overwritten with the licence's productID.
            productItemGateway.licence = licence;
            if (syncProductID) 
            {
                productItemGateway.ID = licence.productID;            
            }

            this.node = node;

            this.userSessionID = userSessionID;
        }
    }
}
