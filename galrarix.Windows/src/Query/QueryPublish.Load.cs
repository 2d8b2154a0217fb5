/*
 * Drives a form for editing one published query item: the full constructor stores the gateway,
 * session, item and groups, the Load handler localizes the UI, assigns icons and removes tabs the
 * user may not see, and the Shown handler runs once to apply DPI scaling and call DisplayAll. The
 * permission checks share one product item held in _userPermissionsSystemProductTypeItem, which
 * the first check to run fetches and the later checks reuse. Load calls SecurityCheckAccess before
 * the tab checks, so the access check normally does that fetch. DisplayUrlLinks turns the groomed
 * code, group and access code into a hash, a URL for each output type, an optional user token
 * suffix and a QR code of the report link.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Windows.Library;

namespace galrarix.Windows.Query
{
    public partial class QueryPublish : System.Windows.Forms.Form
    {
        /// <summary>
        /// The item being edited; the full constructor replaces this default instance with the
        /// caller's item, so only the designer constructor leaves it as a fresh empty item.
        /// </summary>
        public galrarix.Query.Publish.Item _publishItem = new galrarix.Query.Publish.Item();
        public string _serviceCode = "";
        /// <summary>
        /// These three originals are captured only when an existing item is opened; in new mode
        /// they stay empty.
        /// </summary>
        private string _orginalCodeUnique = "";
        private string _orginalCode = "";
        private string _orginalGroup = "";

		/// <summary>
		/// Default HTML header/footer with two marker-delimited sections, one meant for when report
		/// prompts are present and one for when report content is present.
		/// </summary>
		public string _basicHeaderFooterTemplate = "<!--ReportPromptSectionBegin-->\r\n<div>Only display this when Report PROMPTS are present</div>\r\n<!--ReportPromptSectionEnd-->\r\n\r\n<!--ReportContentSectionBegin-->\r\n<div id='sectionFooter'>Only display this when Report CONTENT is present</div>\r\n<!--ReportContentSectionEnd-->";

		private string _userCode = "";
		private string _pageDesignerLastPrimaryQueryMatcher = "";
		private int _pageDesignerEditIndex = -1;
		/// <summary>
		/// Token that DisplayUrlLinks appends to every generated link and writes into the
		/// authorization header text; while it is empty, links carry no token and the secret button
		/// is not highlighted.
		/// </summary>
		private string _secretClientUseToken = "";


        /// <summary>
        /// Builds the controls only; the gateway, session and item fields that the Load and Shown
        /// handlers use are set by the other constructor.
        /// </summary>
        public QueryPublish()
        {
            InitializeComponent();
        }

        public QueryPublish(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.Publish.Item publishItem, System.Collections.Generic.List<string> groups, bool newMode)
        {
            InitializeComponent();
            System.Windows.Forms.Application.EnableVisualStyles();

            _gateway = gateway;
            _userSessionID = userSessionID;
            _publishItem = publishItem;
            _groups = groups;
            _serviceCode = serviceCode;
            _newMode = newMode;

            // Only for an existing item, so the originals can be compared with later edits to
            // code, unique code or group.
            if (!_newMode)
            {
                _orginalCodeUnique = _publishItem.codeUnique;
                _orginalCode = _publishItem.code;
                _orginalGroup = _publishItem.group;
            }
        }

        /// <summary>
        /// Everything up to the catch shares one try block, so an exception stops the remaining
        /// setup steps and is shown as an error, while the icon load in the second try still runs.
        /// </summary>
        private void QueryPublish_Load(object sender, EventArgs e)
        {
            try
            {
				// Language
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this, toolTip1);

				Windows.Library.ImageList.Load(imageListMain);

                tcMain.ImageList = imageListMain;
                tcMain.TabPages["tabReport"].ImageKey = "Document2";
                tcMain.TabPages["tabSecurity"].ImageKey = "Lock";
                tcMain.TabPages["tabCache"].ImageKey = "Clock";

                // Access
                SecurityCheckAccess();

                // Table Not Set Visible in design to check security
                tcMain.TabPages["tabTable"].ImageKey = "Table";
                // Removes the tab when the user lacks permission index 31 and is not an admin; the
                // product item is normally already cached by SecurityCheckAccess, and if its fetch
                // failed each of these calls tries again.
                SecurityCheckTabVisible("tabTable", 31);

				// Page Not Set Visible in design to check security
				tcMain.TabPages["tabPage"].ImageKey = "Window_Edit";
				SecurityCheckTabVisible("tabPage", 33);

                // Chart Not Set Visible in design to check security
				tcMain.TabPages["tabChart"].ImageKey = "Chart";
                SecurityCheckTabVisible("tabChart", 34);

                // Pivot Not Set Visible in design to check security
				tcMain.TabPages["tabPivot"].ImageKey = "Pivot";
                SecurityCheckTabVisible("tabPivot", 35);

                // Silverlight
				tcMain.TabPages["tabSilverLight"].ImageKey = "Form_Blue";
                SecurityCheckTabVisible("tabSilverLight", 36);

                // Feeds
				tcMain.TabPages["tabFeed"].ImageKey = "Feeds";
                SecurityCheckTabVisible("tabFeed", 37);

                // Excel
				tcMain.TabPages["tabExcel"].ImageKey = "Spreadsheet";
                SecurityCheckTabVisible("tabExcel", 38);

				// The Links tab has no permission check, so it is never removed here.
				tcMain.TabPages["tabLinks"].ImageKey = "Link";

                // Security
                tvSecurityList.ImageList = imageListMain;
                lvSecurityRestrict.SmallImageList = imageListMain;
                lvSecurityRestrict.LargeImageList = imageListMain;

				// Pivot
                cmPivotMoveUp.ImageList = imageListMain;
                cmPivotMoveUp.ImageKey = "Navigate_Up";

                cmPivotMoveDown.ImageList = imageListMain;
				cmPivotMoveDown.ImageKey = "Navigate_Down";

				// Button ImageList
				btCancel.ImageList = imageListMain;
				btCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
				btCancel.ImageKey = "Delete";

				// Page Designer Imagelist
				btPageDesignerEdit.ImageList = imageListMain;
				btPageDesignerEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
				btPageDesignerEdit.ImageKey = "Window_Edit";

				btPageDesignerClear.ImageList = imageListMain;
				btPageDesignerClear.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
				btPageDesignerClear.ImageKey = "Delete";

				// Templates
				btPageDesignerTemplateSideNew.ImageKey = "New";
				// These template and query side buttons get image keys here without an ImageList
				// being assigned in this method.
				btPageDesignerTemplateDelete.ImageKey = "Delete";
				btPageDesignerTemplateMoveUp.ImageKey = "Navigate_Up";
				btPageDesignerTemplateDown.ImageKey = "Navigate_Down";

				// Queries
				btPageDesignerQuerySideNew.ImageKey = "New";
				btPageDesignerQuerySideEdit.ImageKey = "QueryBuilder";
				btPageDesignerQuerySideDelete.ImageKey = "Delete";
				btPageDesignerQuerySideMoveUp.ImageKey = "Navigate_Up";
				btPageDesignerQuerySideMoveDown.ImageKey = "Navigate_Down";

				// When running in the browser we are not yet supporting access the current users security profile. So disable.
				if (App.ID == App.AppID.Service || App.ID == App.AppID.WebApp)
				{
					// For the Service and WebApp hosts the page designer template list and group
					// are disabled, and the group caption becomes the localized word followed by
					// the app ID.
					lvPageDesignTemplates.Enabled = false;
					gpPageDesigner.Enabled = false;
					gpPageDesigner.Text = LanguageTextGet("PageDesigner") + ":  Disabled when " + App.ID;
				}

				// Excel Options
				ckIconsExcelData.Text = LanguageTextGet("Excel") + " - " + LanguageTextGet("Data");
            }
            catch (Exception err)
            {
                // The error is reported with the full type name and method name so the failing
                // handler can be identified.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, err.Message);
            }

			// Kept in its own try so the icon is attempted even when setup above failed; any icon
			// failure is silently ignored.
			try
			{
				// Try and load the icon for display before taskbar appears.
				Icon = galrarix.Library.Icons.GetIcon("Global");
			}
			catch
			{
			}
        }

        private void QueryPublish_Shown(object sender, EventArgs e)
        {
            try
            {
                // Shown can be raised more than once; the flag makes the DPI fix and DisplayAll
                // run only on the first call.
                if (_shownDone)
                {
                    return;  // Processing takes place once only
                }
                _shownDone = true;

				// Keep up front for first few seconds
				// Capacitor Admin is coming up behind when run in health check programatically.
				if (App.ID == App.AppID.Explorer)
				{
					// Setting TopMost and then processing pending messages brings the window
					// forward before releasing TopMost, so it does not stay above other windows.
					TopMost = true;
					Application.DoEvents();
					TopMost = false;
				}

                // HiDPI Windows Higher % not supported by default
                galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btCancel, tcMain);

                // Called after the DPI fix so the displayed data lands in the already scaled
                // layout.
                DisplayAll();

            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, err.Message);
            }
        }

        private string GetCode()
        {
            // Trims the code box, runs the two grooming helpers, and then removes any single or
            // double quote that survives them.
            return galrarix.Library.Files.GroomInvalidFileNameChars(galrarix.Library.Strings.CodeGroomForInvalidChars(txCode.Text.Trim())).Replace("'", "").Replace("\"", "");
        }

        private string GetGroup()
        {
            // Same grooming as GetCode, applied to the group combo text.
            return galrarix.Library.Files.GroomInvalidFileNameChars(galrarix.Library.Strings.CodeGroomForInvalidChars(cbGroup.Text.Trim())).Replace("'", "").Replace("\"", "");
        }

		private string GetUniqueCode()
        {
            // Combines the groomed group and code through the library, so the unique code changes
            // whenever either box changes.
            return galrarix.Query.Library.Publish.GetUniqueCode(this.GetGroup(), this.GetCode());
        }

		private string GetAccessCode()
        {
            // Groomed like the code, but quotes are not stripped here.
            return galrarix.Library.Files.GroomInvalidFileNameChars(galrarix.Library.Strings.CodeGroomForInvalidChars(txAccessCode.Text.Trim()));
        }

        #region Security
		/// <summary>
		/// When permission 39 is not held, adds one restriction item for the current user per call;
		/// if the product item cannot be fetched nothing is added, and any exception is swallowed.
		/// </summary>
		private void SecurityCheckSecurityUserAccessRestrict()
		{
			try
			{
				// First need a SystemServiceProduct item
				if (_userPermissionsSystemProductTypeItem == null)
				{
					if (!_gateway.schema.product.GetItem(_userSessionID, _serviceCode, "System", out _userPermissionsSystemProductTypeItem))
					{
						return;
					}
				}

				// Security - Add current user as default restriction when permission 39 is not held
				if (!_userPermissionsSystemProductTypeItem.Permissions(39))
				{
					galrarix.Query.Publish.SecurityRestrictItem restrictItem = new galrarix.Query.Publish.SecurityRestrictItem("User", _gateway.server.user.GetCurrentUserID(_userSessionID));
					_publishItem.security.restrictItems.Add(restrictItem);
				}
			}
			catch
			{
			}
		}


        private void SecurityCheckTabVisible(string tabCode, Int32 index)
        {
            try
            {
                // First need a SystemServiceProduct item
                if (_userPermissionsSystemProductTypeItem == null)
                {
					if (!_gateway.schema.product.GetItem(_userSessionID, _serviceCode, "System", out _userPermissionsSystemProductTypeItem))
                    {
                        return;
                    }
                }

                bool isRemove = false;
                if (_userPermissionsSystemProductTypeItem == null) return;
                // An admin keeps the tab even without the permission index.
                if (!_userPermissionsSystemProductTypeItem.Permissions(index) && !_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
                {
                    isRemove = true;
                }

                // The SilverLight tab is dropped regardless of permission when the item has no
                // active Silverlight content and its default type is not SilverLight; the page is
                // first kept in _tabPreserveSilverlight, which still references it after removal.
                if (tabCode.Equals("tabSilverLight") && !_publishItem.silverLight.Active() && _publishItem.report.defaultType != galrarix.Query.Publish.Report.DefaultType.SilverLight)
                {
                    _tabPreserveSilverlight = tcMain.TabPages[tabCode];
                    isRemove = true;
                }

                if (isRemove)
                {
                    TabPage tPage = tcMain.TabPages[tabCode];
                    tcMain.TabPages.Remove(tPage);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Access and links

		/// <summary>
		/// Without permission 15 and without admin rights, Apply, Save, Edit Query and the whole
		/// tab control are disabled and a message is shown, but the form still opens; failures to
		/// fetch the product item leave everything enabled.
		/// </summary>
		private void SecurityCheckAccess()
		{
			try
			{
				// First need a SystemServiceProduct item
				if (_userPermissionsSystemProductTypeItem == null)
				{
					if (!_gateway.schema.product.GetItem(_userSessionID, _serviceCode, "System", out _userPermissionsSystemProductTypeItem))
					{
						return;
					}
				}

				// Check permissions
				if (_userPermissionsSystemProductTypeItem == null) return;
				if (!_userPermissionsSystemProductTypeItem.Permissions(15) && !_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
				{
					// Everything is disabled
					btApply.Enabled = false;
					btSave.Enabled = false;
					btEditQuery.Enabled = false;
					tcMain.Enabled = false;

					MessageBox.Show(LanguageTextGet("SecurityAccessDenied"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// Writes the groomed code and group back into their boxes first, so the visible values
        /// match the ones used in the hash and links.
        /// </summary>
        private void DisplayUrlLinks()
        {
            try
            {
                // Update code
                txCode.Text = this.GetCode();
                string code = this.GetCode();
                cbGroup.Text = this.GetGroup();
                string codeUnique = galrarix.Query.Library.Publish.GetUniqueCode(this.GetGroup(), code);
                string accessCode = this.GetAccessCode();

                // Update Hash
				txAccessKeyHash.Text = galrarix.Query.Library.Publish.AccessCodeHash(codeUnique, accessCode);

                // Links
                string externalRestUrl = "";
                // Target indexes -1 and -99 are both treated as no target; the external URL then
                // stays empty and every link is built from an empty base.
                int targetIndex = _gateway.getTarget(_serviceCode);
                if (targetIndex != -1 && targetIndex != -99)
                {
                    // External name
                    externalRestUrl = _gateway.coreRemote.items[targetIndex].externalRestUrl;
                }

                // Rss
                txFeedRssLink.Text = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl, galrarix.Query.Publish.OutputType.RSS, codeUnique, accessCode);
                // Basic
                txReportLink.Text = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl, galrarix.Query.Publish.OutputType.Report, codeUnique, accessCode);
				// Each view variant is the report link plus an rtype parameter, sharing its base,
				// unique code and access code; for example a report link U gives U&rtype=table.
				txTableLink.Text = txReportLink.Text + "&rtype=table";
                // With SilverLight as the default type the grid link and its label switch to
                // silverlight; otherwise they use tablegrid.
                if (_publishItem.report.defaultType == galrarix.Query.Publish.Report.DefaultType.SilverLight)
                {
                    lbLinkTableGrid.Text = LanguageTextGet("SilverLight");
                    txTableGridLink.Text = txReportLink.Text + "&rtype=silverlight";
                }
                else
                {
                    txTableGridLink.Text = txReportLink.Text + "&rtype=tablegrid";
                    lbLinkTableGrid.Text = LanguageTextGet("TableGrid");
                }
                txTableBasicLink.Text = txReportLink.Text + "&rtype=tablebasic";
                txChartLink.Text = txReportLink.Text + "&rtype=chart";
                txPivotLink.Text = txReportLink.Text + "&rtype=pivot";
                txPageHtmlLink.Text = txReportLink.Text + "&rtype=pagehtml";
                txPagePDFLink.Text = txReportLink.Text + "&rtype=pagepdf";
                // JSON and CSV links start from the Table output URL, replace a /Pivot/ path
                // segment with /DataSource/ where present, and add format parameters.
                txJsonLink.Text = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl, galrarix.Query.Publish.OutputType.Table, codeUnique, accessCode).Replace("/Pivot/", "/DataSource/") + "&dfmt=jsonarray&dcat=UseNames";
                txCSVLink.Text = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl, galrarix.Query.Publish.OutputType.Table, codeUnique, accessCode).Replace("/Pivot/", "/DataSource/") + "&dfmt=csv&dtitle=0";

				// PowerBi - facility base url
				txPowerBiLink.Text = galrarix.Query.Library.Publish.UrlBase(externalRestUrl) + "PowerBi";

				// List All
				txListAllLink.Text = galrarix.Query.Library.Publish.UrlBase(externalRestUrl) + "Index";

				// When there is a secret - we need to include it 
				HighlightButton(btRestApiClientSecret, (_secretClientUseToken.Length > 0));
				// Every per-query link already has parameters, so the token joins with &; the
				// PowerBi link has none added in this method, so it takes ?, e.g. base+PowerBi
				// becomes base+PowerBi?userToken=T.
				if (_secretClientUseToken.Length > 0)
				{
					txReportLink.Text += "&userToken=" + _secretClientUseToken;
					txFeedRssLink.Text += "&userToken=" + _secretClientUseToken;
					txCSVLink.Text += "&userToken=" + _secretClientUseToken;
					txJsonLink.Text += "&userToken=" + _secretClientUseToken;

					txTableLink.Text += "&userToken=" + _secretClientUseToken;
					txTableGridLink.Text += "&userToken=" + _secretClientUseToken;
					txTableBasicLink.Text += "&userToken=" + _secretClientUseToken;
					txChartLink.Text += "&userToken=" + _secretClientUseToken;
					txPivotLink.Text += "&userToken=" + _secretClientUseToken;
					txPageHtmlLink.Text += "&userToken=" + _secretClientUseToken;
					txPagePDFLink.Text += "&userToken=" + _secretClientUseToken;

					txPowerBiLink.Text += "?userToken=" + _secretClientUseToken;
				}

                // QR Code
                try
                {
                    // Encodes the report link after any token was appended, at the lowest error
                    // correction level, drawn 5 pixels per module in dark blue on white with a
                    // quiet zone; if this fails the previous image stays.
                    QRCoder.QRCodeGenerator.ECCLevel eccLevel = QRCoder.QRCodeGenerator.ECCLevel.L;
                    using (QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator())
                    {
                        string url = this.txReportLink.Text;
                        using (QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode(url, eccLevel, false))
                        {
                            using (QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData))
                            {
                                this.pcReportQR.BackgroundImage = qrCode.GetGraphic(5, Color.DarkBlue, Color.White, true);
                                // The box is sized to the image plus 5 pixels each way; QR images
                                // are square, so swapping height and width here gives the same
                                // size.
                                this.pcReportQR.Size = new Size(this.pcReportQR.BackgroundImage.Height + 5, this.pcReportQR.BackgroundImage.Width + 5);
                                this.pcReportQR.SizeMode = PictureBoxSizeMode.CenterImage;
                            }
                        }
                    }
                }
                catch
                {
                }

				// Rest Api authorization header
				txRestApiAuthHeaderLink.Text = "{ \"Authorization\": \"" + _secretClientUseToken + "\" }";
			}
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, err.Message);
            }
        }
        #endregion

        /// <summary>
        /// Returns the key itself when no localization exists, such as before the Load handler
        /// creates it.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }



        private string LanguageTextGet(string text, string p1)
        {
			if (_localization == null)
			{
				// Fallback joins the key and parameter with one space, and TrimStart drops that
				// space when p1 is empty or null: "Saved" and "x" give "Saved x", while "Saved"
				// and "" give "Saved".
				return text + (" " + p1).TrimStart();
			}
			return _localization.GetText(text, p1);
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            // Apply passes true and Save passes false; SaveData decides what that flag changes.
            SaveData(true);
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            SaveData(false);
        }
    }
}
