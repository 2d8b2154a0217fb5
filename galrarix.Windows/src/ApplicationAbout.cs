/*
 * Shows an About dialog with product branding, version and build details, and lets the user open
 * the listed site and mail addresses. A constructor stores the client core and an optional
 * localization. Load translates the form's texts, then the first Shown event calls Display, which
 * gets branding from the client or from a branding XML file in the temp folder and fills the
 * labels, splash picture and icons. Clicking the site, email, support or contact value opens it
 * through the shell, and mail links carry the product, version and build text in the subject.
 * Clicking the splash, any fun picture or the form background moves through a cycle of five
 * pictures. Most steps catch their own exceptions, so a failed step leaves the designer text or
 * the earlier image in place.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Client;
using galrarix.Client.Settings;
using galrarix.Client.Settings.App;
using galrarix.Library;
#endregion

namespace galrarix.Windows {
    /// <summary>
    /// Description of ApplicationAbout.
    /// </summary>
    public class ApplicationAbout : System.Windows.Forms.Form {
        /// <summary>
        /// Client core used for startup, branding and version data. It may be null, in which case
        /// Display reads the branding file and blanks the version fields.
        /// </summary>
        private Core _core;
        /// <summary>
        /// Set by two of the constructors, or built by LanguageTextGet on first use. Load only
        /// translates the form when a constructor has already set it.
        /// </summary>
        private Localization _localization;
        private bool _shownDone = false;

        /// <summary>
        /// Owns imageListMain, which is created with this container, so Dispose releases it along
        /// with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbProductName;
        private System.Windows.Forms.Label lbProductNameValue;
        private System.Windows.Forms.Label lbProductDescriptionValue;
        private System.Windows.Forms.Label lbProductDescription;
        private System.Windows.Forms.Label lbCompany;
        private System.Windows.Forms.Label lbCompanyValue;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.Label lbBuildDate;
        private System.Windows.Forms.Label lbVersionValue;
        private System.Windows.Forms.Label lbBuildDateValue;
        private System.Windows.Forms.Label lbInternetSite;
        private System.Windows.Forms.Label lbAgent;
        private System.Windows.Forms.Label lbEmail;
        private System.Windows.Forms.Label lbSupport;
        private System.Windows.Forms.Label lbContact;
        private System.Windows.Forms.Label lbAgentValue;
        private System.Windows.Forms.Label lbInternetSiteValue;
        private System.Windows.Forms.Label lbEmailValue;
        private System.Windows.Forms.Label lbSupportValue;
        /// <summary>
        /// Shows bit.contact next to the Contact caption, and a click on it opens a mail link to
        /// that text.
        /// </summary>
        private System.Windows.Forms.Label lbContractValue;
        /// <summary>
        /// Display replaces its image and recomputes its height from the image's ratio.
        /// RotatePictures hides and shows it in turn with the fun pictures.
        /// </summary>
        private System.Windows.Forms.PictureBox pcSplash;
        /// <summary>
        /// Receives the branding icon through imageListMain at 32x32.
        /// </summary>
        private System.Windows.Forms.PictureBox pcIcon;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.Label LbCopyRightValue;
        private System.Windows.Forms.Label lbBuildVersion;
        private System.Windows.Forms.Label lbBuildVersionValue;
        private System.Windows.Forms.Button btHelp;
        /// <summary>
        /// pcFun and pcFun2 to pcFun4 load their images from the form resources and start hidden
        /// until RotatePictures shows them.
        /// </summary>
        private System.Windows.Forms.PictureBox pcFun;
        private System.Windows.Forms.PictureBox pcFun2;
        private System.Windows.Forms.PictureBox pcFun3;
        private System.Windows.Forms.PictureBox pcFun4;

        /// <summary>
        /// With no localization, Load translates nothing, and LanguageTextGet builds one from the
        /// core when it is first called.
        /// </summary>
        public ApplicationAbout(Core core) {
            this.InitializeComponent();
            _core = core;
        }
        /// <summary>
        /// Uses the given WinForms localization directly, so Load translates the form with it. A
        /// null argument behaves like the one-argument constructor.
        /// </summary>
        public ApplicationAbout(Core core, galrarix.Windows.Localization localization) {
            this.InitializeComponent();
            _core = core;
            _localization = localization;
        }
        /// <summary>
        /// Wraps the library localization for WinForms use. A null argument leaves _localization
        /// unset, so LanguageTextGet builds one when it is first needed.
        /// </summary>
        public ApplicationAbout(Core core, galrarix.Localization localization) {
            this.InitializeComponent();
            _core = core;
            if (localization != null) {
                _localization = new galrarix.Windows.Localization(localization);
            }
        }
        /// <summary>
        /// On Demand Get Current Language Text 
        /// </summary>
        /// <param name="text">The Text to Get the Language Version Of</param>
        /// <returns>The Language Text Requested</returns>
        private string LanguageTextGet(string text) {

            // With no localization passed in, one is built on first use from the core.
            if (_localization == null) {
                _localization = new galrarix.Windows.Localization(_core, "", true);
            }
            if (_localization == null) {
                return text;
            }
            return _localization.GetText(text);
        }
        /// <summary>
        /// Runs once, from the first Shown event. Branding is resolved first, then the labels,
        /// version fields, splash and icon are filled, each later block in its own try so that one
        /// failure does not stop the rest. Any other exception is logged under this class and
        /// method name.
        /// </summary>
        private void Display() {
            try {
                try {
                    // A failure here is ignored; the branding icon set at the end of Display
                    // replaces this icon anyway.
                    Icon = galrarix.Library.Icons.GetIcon("JalraNex");
                } catch { }

                // Branding comes from the running client when it is initialized. If there is no
                // core, Startup fails, or anything throws, it is read from the branding XML in the
                // temp folder instead.
                galrarix.Client.Settings.App.Branding bit = new galrarix.Client.Settings.App.Branding();
                // Set when the branding must come from the XML file instead of the client.
                bool readIt = false;
                string errorMessage = "";
                if (_core != null) {                    
                    try {
                        // Startup is only tried when the client is not yet initialized. A failed
                        // startup fills errorMessage and switches to the file.
                        if (!_core.client.initialized) {
                            if (!_core.client.Startup(out errorMessage)) {
                                readIt = true;
                            }
                        }
                        if (!readIt) {
                            bit = _core.client.app.branding;
                            // A branding object that is not yet initialized is loaded through its
                            // own SerializeRead, and the result replaces bit.
                            if (!bit.initialized) {
                                bit = bit.SerializeRead();
                            }
                        }
                    } catch {
                        readIt = true;
                    }
                } else {
                    readIt = true;
                }
                if (readIt) {
                    try {
                        // The file name is joined onto the temp folder that TempFolderGet returns
                        // for App.instance.idNo.
                        string fileName = Files.TempFolderGet(App.instance.idNo, true, "") + "JalraNexXbapSandBoxBranding.xml";
                        // Reads through the current bit. That is either the fresh Branding or the
                        // object taken from the client before an exception set readIt.
                        bit = bit.SerializeRead(fileName);
                    } catch {
                        // errorMessage is only filled by Startup, so in the other fallback cases
                        // this message has no detail line.
                        MessageBox.Show("Failed to get client details\r\n" + errorMessage, "Branding", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // The guard covers SerializeRead returning null, so the label assignments below
                // always have an object to read.
                if (bit == null) {
                    bit = new galrarix.Client.Settings.App.Branding();
                }
                lbProductNameValue.Text = bit.name;
                lbProductDescriptionValue.Text = bit.description;
                lbAgentValue.Text = bit.agent;
                lbCompanyValue.Text = bit.company;
                lbInternetSiteValue.Text = bit.url;
                lbSupportValue.Text = bit.support;
                lbEmailValue.Text = bit.email;
                lbContractValue.Text = bit.contact;
                LbCopyRightValue.Text = bit.copyright;
                // Without a core there is no client to ask for version data, so these fields are
                // blanked instead of keeping the designer text.
                if (_core == null) {
                    lbVersionValue.Text = "";
                    lbBuildDateValue.Text = "";
                    lbBuildVersionValue.Text = "";
                } else {
                    // The version fields come from the client's app data. lastModified is
                    // formatted as year-month-day with 24-hour time, the same pattern used for the
                    // install date below.
                    lbVersionValue.Text = _core.client.app.version.ToString();
                    lbBuildDateValue.Text = string.Format("{0:yyyy-MM-dd HH:mm}",_core.client.app.version.lastModified);
                    lbBuildVersionValue.Text = _core.client.app.versionBuild.ToString();
                    try {
                        // When the application location's creation time can be read, it replaces
                        // the build date and the caption switches to the install-date text. The
                        // trailing "  <" marks the swap. If the read throws, the build date from
                        // lastModified stays.
                        DateTime dateTimeInstall = File.GetCreationTime(galrarix.Library.Misc.ApplicationsGetLocation());
                        lbBuildDateValue.Text = string.Format("{0:yyyy-MM-dd HH:mm}",dateTimeInstall) + "  <";
                        lbBuildDate.Text = this.LanguageTextGet("InstallDate");
                    } catch { }
                }
                //
                //  Load New Splash Screen
                //                
                try {
                    // AutoSize below resizes the box to the image's natural size so its aspect
                    // ratio can be read. The original width and position are saved first so the
                    // box can be put back in its designed slot.
                    int saveWidth = pcSplash.Width;
                    int saveLeft = pcSplash.Left;
                    int saveTop = pcSplash.Top;
                    pcSplash.SizeMode = PictureBoxSizeMode.AutoSize;
                    pcSplash.Image = galrarix.Library.Resources.GetIconAsImage("Product.ico");
                    if (bit.splashScreen == null) {
                        pcSplash.Image = galrarix.Library.Resources.GetImage("JalraNexSplash");
                    } else {
                        pcSplash.Image = bit.splashScreen;
                    }
                    // Keeps the saved width and sets the height from the image's ratio. For a
                    // 600x400 image, dScale is 400/600 ≈ 0.667, so with the 456 pixel width the
                    // height becomes 304.
                    if (pcSplash.Width >= 0) {
                        double dScale = Convert.ToDouble(pcSplash.Height) / Convert.ToDouble(pcSplash.Width);
                        pcSplash.SizeMode = PictureBoxSizeMode.StretchImage;
                        pcSplash.Width = saveWidth;
                        pcSplash.Top = saveTop;
                        pcSplash.Left = saveLeft;
                        pcSplash.Height = (int)(saveWidth * dScale);
                    }
                } catch { }
                try {
                    // Clears the list, then sets it to 32x32 and 32-bit before adding. The
                    // designer sets 16x16 at 24-bit, so the branding icon is scaled to 32x32. If
                    // bit.icon is null, Add throws and both pcIcon and the form icon keep their
                    // earlier images.
                    imageListMain.Images.Clear();
                    imageListMain.ImageSize = new Size(32, 32);
                    imageListMain.ColorDepth = ColorDepth.Depth32Bit;
                    imageListMain.Images.Add("_branding", bit.icon);
                    pcIcon.Image = imageListMain.Images[0];
                    pcIcon.SizeMode = PictureBoxSizeMode.AutoSize;
                    // The form icon changes only after the image list has accepted the icon.
                    Icon = bit.icon;
                } catch { }
            } catch(Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        void BtCloseClick(object sender, EventArgs e) {
            // Closes the dialog. Dispose then releases the components container.
            Close();
        }
        void LbInternetSiteValueClick(object sender, EventArgs e) {
            try {
                // An empty label means no site was branded, so the click does nothing.
                if (lbInternetSiteValue.Text.Length == 0) { return; }
                // Process.Start hands the text to the shell, so the branded URL opens in the
                // default handler. Any failure to start it is ignored.
                Process.Start(lbInternetSiteValue.Text);
            } catch { }
        }
        void LbEmailValueClick(object sender, EventArgs e) {
            try {
                // Follows the same empty check as the site label. The mail client is reached
                // through the shell with a mailto link.
                if (lbEmailValue.Text.Length == 0) { return; }
                Process process = new Process();
                // The subject is built from the label texts as shown, so it carries the install
                // date and "  <" whenever that replaced the build date.
                process.StartInfo.FileName = "mailto:" + lbEmailValue.Text + "?subject=" + lbProductNameValue.Text + " Version:" + lbVersionValue.Text + " Build:" + lbBuildDateValue.Text;
                process.Start();
            } catch { }
        }
        void LbSupportValueClick(object sender, EventArgs e) {
            try {
                if (lbSupportValue.Text.Length == 0) { return; }
                Process process = new Process();
                // Builds the same subject as the email link, but addresses it to the support text.
                process.StartInfo.FileName = "mailto:" + lbSupportValue.Text + "?subject=" + lbProductNameValue.Text + " Version:" + lbVersionValue.Text + " Build:" + lbBuildDateValue.Text;
                process.Start();
            } catch { }
        }
        /// <summary>
        /// Translation runs on Load, before Shown calls Display. Texts set in Display, such as the
        /// install-date caption, therefore override the translated ones.
        /// </summary>
        private void ApplicationAboutLoad(object sender, EventArgs e) {
            try {
                // At Load, LanguageTextGet has not run yet, so only a localization handed to a
                // constructor is present. Otherwise the designer texts stay as they are.
                if (_localization != null) {
                    _localization.TranslateWinForm(this, null);
                }
            } catch { }
        }
        void LbContractValueClick(object sender, EventArgs e) {
            try {
                if (lbContractValue.Text.Length == 0) { return; }
                Process process = new Process();
                // Uses the same mailto pattern, addressed to the text shown in lbContractValue.
                process.StartInfo.FileName = "mailto:" + lbContractValue.Text + "?subject=" + lbProductNameValue.Text + " Version:" + lbVersionValue.Text + " Build:" + lbBuildDateValue.Text;
                process.Start();
            } catch { }
        }
        private void BtHelpClick(object sender, EventArgs e) {
            // Opens the help topic "cover" in the Specify category. This handler has no try block
            // of its own.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "cover");
        }
        private void ApplicationAboutShown(object sender, EventArgs e) {
            try {
                // Shown can fire again for the same form. The flag makes Display, with its client
                // startup and file reads, run only once.
                if (_shownDone) { return; }
                // The flag is set before Display runs, so a Display that throws is still not
                // repeated on a later Shown.
                _shownDone = true;
                Display();
            } catch { }
        }
        private void PcSplashClick(object sender, EventArgs e) {
            // Clicking the splash, any fun picture or the form itself advances the same cycle.
            RotatePictures();
        }
        private void PcFunClick(object sender, EventArgs e) {
            RotatePictures();
        }
        /// <summary>
        /// Every fun picture is first moved onto pcFun's spot, because the designer places them
        /// elsewhere. The order is splash, then pcFun, pcFun2, pcFun3, pcFun4, and back to splash.
        /// If none of the five is visible, nothing changes.
        /// </summary>
        private void RotatePictures() {

            pcFun2.Top = pcFun.Top;
            pcFun2.Left = pcFun.Left;
            pcFun3.Top = pcFun.Top;
            pcFun3.Left = pcFun.Left;
            pcFun4.Top = pcFun.Top;
            pcFun4.Left = pcFun.Left;
            // The checks run from the splash to pcFun4, and the first visible picture decides the
            // next state. If several are visible, the earliest one wins, and the step leaves only
            // its successor shown.
            if (pcSplash.Visible) {
                pcSplash.Visible = false;
                pcFun.Visible = true;
                pcFun2.Visible = false;
                pcFun3.Visible = false;
                pcFun4.Visible = false;
                return;
            }
            if (pcFun.Visible) {
                pcSplash.Visible = false;
                pcFun.Visible = false;
                pcFun2.Visible = true;
                pcFun3.Visible = false;
                pcFun4.Visible = false;
                return;
            }
            if (pcFun2.Visible) {
                pcSplash.Visible = false;
                pcFun.Visible = false;
                pcFun2.Visible = false;
                pcFun3.Visible = true;
                pcFun4.Visible = false;
                return;
            }
            if (pcFun3.Visible) {
                pcSplash.Visible = false;
                pcFun.Visible = false;
                pcFun2.Visible = false;
                pcFun3.Visible = false;
                pcFun4.Visible = true;
                return;
            }
            // The last picture hands back to the splash, which closes the cycle.
            if (pcFun4.Visible) {
                pcSplash.Visible = true;
                pcFun.Visible = false;
                pcFun2.Visible = false;
                pcFun3.Visible = false;
                pcFun4.Visible = false;
                return;
            }
        }
        private void PcFun2Click(object sender, EventArgs e) {
            RotatePictures();
        }
        private void PcFun3Click(object sender, EventArgs e) {
            RotatePictures();
        }
        /// <summary>
        /// Clicking the form background also advances the picture cycle.
        /// </summary>
        private void ApplicationAboutClick(object sender, EventArgs e) {
            RotatePictures();
        }
        private void PcFun4Click(object sender, EventArgs e) {
            RotatePictures();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components is disposed only on an explicit Dispose, following the standard disposing
            // pattern.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            // The base Form then disposes its own controls and window handle.
            base.Dispose(disposing);
        }
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(galrarix.Windows.ApplicationAbout));
            this.lbProductName = new System.Windows.Forms.Label();
            this.lbProductNameValue = new System.Windows.Forms.Label();
            this.lbProductDescriptionValue = new System.Windows.Forms.Label();
            this.lbProductDescription = new System.Windows.Forms.Label();
            this.lbCompany = new System.Windows.Forms.Label();
            this.lbCompanyValue = new System.Windows.Forms.Label();
            this.lbVersion = new System.Windows.Forms.Label();
            this.lbBuildDate = new System.Windows.Forms.Label();
            this.lbVersionValue = new System.Windows.Forms.Label();
            this.lbBuildDateValue = new System.Windows.Forms.Label();
            this.lbInternetSite = new System.Windows.Forms.Label();
            this.lbAgent = new System.Windows.Forms.Label();
            this.lbEmail = new System.Windows.Forms.Label();
            this.lbSupport = new System.Windows.Forms.Label();
            this.lbContact = new System.Windows.Forms.Label();
            this.lbAgentValue = new System.Windows.Forms.Label();
            this.lbInternetSiteValue = new System.Windows.Forms.Label();
            this.lbEmailValue = new System.Windows.Forms.Label();
            this.lbSupportValue = new System.Windows.Forms.Label();
            this.lbContractValue = new System.Windows.Forms.Label();
            this.pcSplash = new System.Windows.Forms.PictureBox();
            this.pcIcon = new System.Windows.Forms.PictureBox();
            this.btClose = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.LbCopyRightValue = new System.Windows.Forms.Label();
            this.lbBuildVersion = new System.Windows.Forms.Label();
            this.lbBuildVersionValue = new System.Windows.Forms.Label();
            this.btHelp = new System.Windows.Forms.Button();
            this.pcFun = new System.Windows.Forms.PictureBox();
            this.pcFun2 = new System.Windows.Forms.PictureBox();
            this.pcFun3 = new System.Windows.Forms.PictureBox();
            this.pcFun4 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcSplash)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun4)).BeginInit();
            this.SuspendLayout();
            // 
            // lbProductName
            // 
            this.lbProductName.AccessibleDescription = "DataModelProduct";
            this.lbProductName.AutoSize = true;
            this.lbProductName.Location = new System.Drawing.Point(15, 11);
            this.lbProductName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbProductName.Name = "lbProductName";
            this.lbProductName.Size = new System.Drawing.Size(57, 17);
            this.lbProductName.TabIndex = 0;
            this.lbProductName.Text = "Product";
            // 
            // lbProductNameValue
            // 
            this.lbProductNameValue.AutoSize = true;
            this.lbProductNameValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbProductNameValue.Location = new System.Drawing.Point(111, 11);
            this.lbProductNameValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbProductNameValue.Name = "lbProductNameValue";
            this.lbProductNameValue.Size = new System.Drawing.Size(98, 17);
            this.lbProductNameValue.TabIndex = 1;
            this.lbProductNameValue.Text = "Product Name";
            // 
            // lbProductDescriptionValue
            // 
            this.lbProductDescriptionValue.AutoSize = true;
            this.lbProductDescriptionValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbProductDescriptionValue.Location = new System.Drawing.Point(111, 44);
            this.lbProductDescriptionValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbProductDescriptionValue.Name = "lbProductDescriptionValue";
            this.lbProductDescriptionValue.Size = new System.Drawing.Size(132, 17);
            this.lbProductDescriptionValue.TabIndex = 3;
            this.lbProductDescriptionValue.Text = "Product Description";
            // 
            // lbProductDescription
            // 
            this.lbProductDescription.AccessibleDescription = "Description";
            this.lbProductDescription.AutoSize = true;
            this.lbProductDescription.Location = new System.Drawing.Point(15, 44);
            this.lbProductDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbProductDescription.Name = "lbProductDescription";
            this.lbProductDescription.Size = new System.Drawing.Size(79, 17);
            this.lbProductDescription.TabIndex = 2;
            this.lbProductDescription.Text = "Description";
            // 
            // lbCompany
            // 
            this.lbCompany.AccessibleDescription = "Company";
            this.lbCompany.AutoSize = true;
            this.lbCompany.Location = new System.Drawing.Point(15, 76);
            this.lbCompany.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbCompany.Name = "lbCompany";
            this.lbCompany.Size = new System.Drawing.Size(67, 17);
            this.lbCompany.TabIndex = 4;
            this.lbCompany.Text = "Company";
            // 
            // lbCompanyValue
            // 
            this.lbCompanyValue.AutoSize = true;
            this.lbCompanyValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbCompanyValue.Location = new System.Drawing.Point(111, 76);
            this.lbCompanyValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbCompanyValue.Name = "lbCompanyValue";
            this.lbCompanyValue.Size = new System.Drawing.Size(67, 17);
            this.lbCompanyValue.TabIndex = 5;
            this.lbCompanyValue.Text = "Company";
            // 
            // lbVersion
            // 
            this.lbVersion.AccessibleDescription = "Version";
            this.lbVersion.AutoSize = true;
            this.lbVersion.Location = new System.Drawing.Point(15, 109);
            this.lbVersion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new System.Drawing.Size(56, 17);
            this.lbVersion.TabIndex = 6;
            this.lbVersion.Text = "Version";
            // 
            // lbBuildDate
            // 
            this.lbBuildDate.AccessibleDescription = "ApplicationBuildDate";
            this.lbBuildDate.AutoSize = true;
            this.lbBuildDate.Location = new System.Drawing.Point(15, 141);
            this.lbBuildDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbBuildDate.Name = "lbBuildDate";
            this.lbBuildDate.Size = new System.Drawing.Size(73, 17);
            this.lbBuildDate.TabIndex = 7;
            this.lbBuildDate.Text = "Build Date";
            // 
            // lbVersionValue
            // 
            this.lbVersionValue.AutoSize = true;
            this.lbVersionValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbVersionValue.Location = new System.Drawing.Point(111, 109);
            this.lbVersionValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbVersionValue.Name = "lbVersionValue";
            this.lbVersionValue.Size = new System.Drawing.Size(56, 17);
            this.lbVersionValue.TabIndex = 8;
            this.lbVersionValue.Text = "Version";
            // 
            // lbBuildDateValue
            // 
            this.lbBuildDateValue.AutoSize = true;
            this.lbBuildDateValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbBuildDateValue.Location = new System.Drawing.Point(111, 141);
            this.lbBuildDateValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbBuildDateValue.Name = "lbBuildDateValue";
            this.lbBuildDateValue.Size = new System.Drawing.Size(73, 17);
            this.lbBuildDateValue.TabIndex = 9;
            this.lbBuildDateValue.Text = "Build Date";
            // 
            // lbInternetSite
            // 
            this.lbInternetSite.AccessibleDescription = "WebSiteUrl";
            this.lbInternetSite.AutoSize = true;
            this.lbInternetSite.Location = new System.Drawing.Point(15, 239);
            this.lbInternetSite.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbInternetSite.Name = "lbInternetSite";
            this.lbInternetSite.Size = new System.Drawing.Size(65, 17);
            this.lbInternetSite.TabIndex = 10;
            this.lbInternetSite.Text = "Web Site";
            // 
            // lbAgent
            // 
            this.lbAgent.AccessibleDescription = "Agent";
            this.lbAgent.AutoSize = true;
            this.lbAgent.Location = new System.Drawing.Point(15, 206);
            this.lbAgent.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbAgent.Name = "lbAgent";
            this.lbAgent.Size = new System.Drawing.Size(45, 17);
            this.lbAgent.TabIndex = 11;
            this.lbAgent.Text = "Agent";
            // 
            // lbEmail
            // 
            this.lbEmail.AccessibleDescription = "Email";
            this.lbEmail.AutoSize = true;
            this.lbEmail.Location = new System.Drawing.Point(15, 271);
            this.lbEmail.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbEmail.Name = "lbEmail";
            this.lbEmail.Size = new System.Drawing.Size(42, 17);
            this.lbEmail.TabIndex = 12;
            this.lbEmail.Text = "Email";
            // 
            // lbSupport
            // 
            this.lbSupport.AccessibleDescription = "Support";
            this.lbSupport.AutoSize = true;
            this.lbSupport.Location = new System.Drawing.Point(15, 304);
            this.lbSupport.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbSupport.Name = "lbSupport";
            this.lbSupport.Size = new System.Drawing.Size(58, 17);
            this.lbSupport.TabIndex = 13;
            this.lbSupport.Text = "Support";
            // 
            // lbContact
            // 
            this.lbContact.AccessibleDescription = "Contact";
            this.lbContact.AutoSize = true;
            this.lbContact.Location = new System.Drawing.Point(15, 336);
            this.lbContact.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbContact.Name = "lbContact";
            this.lbContact.Size = new System.Drawing.Size(56, 17);
            this.lbContact.TabIndex = 14;
            this.lbContact.Text = "Contact";
            // 
            // lbAgentValue
            // 
            this.lbAgentValue.AutoSize = true;
            this.lbAgentValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbAgentValue.Location = new System.Drawing.Point(111, 206);
            this.lbAgentValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbAgentValue.Name = "lbAgentValue";
            this.lbAgentValue.Size = new System.Drawing.Size(45, 17);
            this.lbAgentValue.TabIndex = 15;
            this.lbAgentValue.Text = "Agent";
            // 
            // lbInternetSiteValue
            // 
            this.lbInternetSiteValue.AutoSize = true;
            this.lbInternetSiteValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbInternetSiteValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbInternetSiteValue.Location = new System.Drawing.Point(111, 239);
            this.lbInternetSiteValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbInternetSiteValue.Name = "lbInternetSiteValue";
            this.lbInternetSiteValue.Size = new System.Drawing.Size(84, 17);
            this.lbInternetSiteValue.TabIndex = 16;
            this.lbInternetSiteValue.Text = "Internet Site";
            this.lbInternetSiteValue.Click += new System.EventHandler(this.LbInternetSiteValueClick);
            // 
            // lbEmailValue
            // 
            this.lbEmailValue.AutoSize = true;
            this.lbEmailValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbEmailValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbEmailValue.Location = new System.Drawing.Point(111, 271);
            this.lbEmailValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbEmailValue.Name = "lbEmailValue";
            this.lbEmailValue.Size = new System.Drawing.Size(42, 17);
            this.lbEmailValue.TabIndex = 17;
            this.lbEmailValue.Text = "Email";
            this.lbEmailValue.Click += new System.EventHandler(this.LbEmailValueClick);
            // 
            // lbSupportValue
            // 
            this.lbSupportValue.AutoSize = true;
            this.lbSupportValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbSupportValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbSupportValue.Location = new System.Drawing.Point(111, 304);
            this.lbSupportValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbSupportValue.Name = "lbSupportValue";
            this.lbSupportValue.Size = new System.Drawing.Size(58, 17);
            this.lbSupportValue.TabIndex = 18;
            this.lbSupportValue.Text = "Support";
            this.lbSupportValue.Click += new System.EventHandler(this.LbSupportValueClick);
            // 
            // lbContractValue
            // 
            this.lbContractValue.AutoSize = true;
            this.lbContractValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbContractValue.Location = new System.Drawing.Point(111, 336);
            this.lbContractValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbContractValue.Name = "lbContractValue";
            this.lbContractValue.Size = new System.Drawing.Size(56, 17);
            this.lbContractValue.TabIndex = 19;
            this.lbContractValue.Text = "Contact";
            this.lbContractValue.Click += new System.EventHandler(this.LbContractValueClick);
            // 
            // pcSplash
            // 
            this.pcSplash.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcSplash.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pcSplash.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pcSplash.Location = new System.Drawing.Point(386, 15);
            this.pcSplash.Margin = new System.Windows.Forms.Padding(4);
            this.pcSplash.Name = "pcSplash";
            this.pcSplash.Size = new System.Drawing.Size(456, 389);
            this.pcSplash.TabIndex = 20;
            this.pcSplash.TabStop = false;
            this.pcSplash.Click += new System.EventHandler(this.PcSplashClick);
            // 
            // pcIcon
            // 
            this.pcIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pcIcon.Location = new System.Drawing.Point(15, 371);
            this.pcIcon.Margin = new System.Windows.Forms.Padding(4);
            this.pcIcon.Name = "pcIcon";
            this.pcIcon.Size = new System.Drawing.Size(56, 49);
            this.pcIcon.TabIndex = 21;
            this.pcIcon.TabStop = false;
            // 
            // btClose
            // 
            this.btClose.AccessibleDescription = "ButtonClose";
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(712, 411);
            this.btClose.Margin = new System.Windows.Forms.Padding(4);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(130, 32);
            this.btClose.TabIndex = 22;
            this.btClose.Text = "&Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.BtCloseClick);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // LbCopyRightValue
            // 
            this.LbCopyRightValue.AccessibleDescription = "Copyright";
            this.LbCopyRightValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LbCopyRightValue.AutoSize = true;
            this.LbCopyRightValue.Location = new System.Drawing.Point(11, 428);
            this.LbCopyRightValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LbCopyRightValue.Name = "LbCopyRightValue";
            this.LbCopyRightValue.Size = new System.Drawing.Size(68, 17);
            this.LbCopyRightValue.TabIndex = 23;
            this.LbCopyRightValue.Text = "Copyright";
            // 
            // lbBuildVersion
            // 
            this.lbBuildVersion.AccessibleDescription = "ApplicationBuildVersion";
            this.lbBuildVersion.AutoSize = true;
            this.lbBuildVersion.Location = new System.Drawing.Point(15, 174);
            this.lbBuildVersion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbBuildVersion.Name = "lbBuildVersion";
            this.lbBuildVersion.Size = new System.Drawing.Size(91, 17);
            this.lbBuildVersion.TabIndex = 24;
            this.lbBuildVersion.Text = "Build Version";
            // 
            // lbBuildVersionValue
            // 
            this.lbBuildVersionValue.AutoSize = true;
            this.lbBuildVersionValue.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbBuildVersionValue.Location = new System.Drawing.Point(111, 174);
            this.lbBuildVersionValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbBuildVersionValue.Name = "lbBuildVersionValue";
            this.lbBuildVersionValue.Size = new System.Drawing.Size(91, 17);
            this.lbBuildVersionValue.TabIndex = 25;
            this.lbBuildVersionValue.Text = "Build Version";
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btHelp.Location = new System.Drawing.Point(562, 411);
            this.btHelp.Margin = new System.Windows.Forms.Padding(4);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(130, 32);
            this.btHelp.TabIndex = 32;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.BtHelpClick);
            // 
            // pcFun
            // 
            this.pcFun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcFun.BackColor = System.Drawing.Color.Transparent;
            this.pcFun.Image = ((System.Drawing.Image)(resources.GetObject("pcFun.Image")));
            this.pcFun.InitialImage = null;
            this.pcFun.Location = new System.Drawing.Point(386, 15);
            this.pcFun.Margin = new System.Windows.Forms.Padding(4);
            this.pcFun.Name = "pcFun";
            this.pcFun.Size = new System.Drawing.Size(418, 389);
            this.pcFun.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pcFun.TabIndex = 33;
            this.pcFun.TabStop = false;
            this.pcFun.Visible = false;
            this.pcFun.Click += new System.EventHandler(this.PcFunClick);
            // 
            // pcFun2
            // 
            this.pcFun2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcFun2.BackColor = System.Drawing.Color.Transparent;
            this.pcFun2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pcFun2.ErrorImage = null;
            this.pcFun2.Image = ((System.Drawing.Image)(resources.GetObject("pcFun2.Image")));
            this.pcFun2.InitialImage = null;
            this.pcFun2.Location = new System.Drawing.Point(201, 32);
            this.pcFun2.Margin = new System.Windows.Forms.Padding(4);
            this.pcFun2.Name = "pcFun2";
            this.pcFun2.Size = new System.Drawing.Size(456, 389);
            this.pcFun2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pcFun2.TabIndex = 34;
            this.pcFun2.TabStop = false;
            this.pcFun2.Visible = false;
            this.pcFun2.Click += new System.EventHandler(this.PcFun2Click);
            // 
            // pcFun3
            // 
            this.pcFun3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcFun3.BackColor = System.Drawing.Color.Transparent;
            this.pcFun3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pcFun3.ErrorImage = null;
            this.pcFun3.Image = ((System.Drawing.Image)(resources.GetObject("pcFun3.Image")));
            this.pcFun3.InitialImage = null;
            this.pcFun3.Location = new System.Drawing.Point(251, 54);
            this.pcFun3.Margin = new System.Windows.Forms.Padding(4);
            this.pcFun3.Name = "pcFun3";
            this.pcFun3.Size = new System.Drawing.Size(456, 389);
            this.pcFun3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pcFun3.TabIndex = 35;
            this.pcFun3.TabStop = false;
            this.pcFun3.Visible = false;
            this.pcFun3.Click += new System.EventHandler(this.PcFun3Click);
            // 
            // pcFun4
            // 
            this.pcFun4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pcFun4.BackColor = System.Drawing.Color.Transparent;
            this.pcFun4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pcFun4.ErrorImage = null;
            this.pcFun4.Image = ((System.Drawing.Image)(resources.GetObject("pcFun4.Image")));
            this.pcFun4.InitialImage = null;
            this.pcFun4.Location = new System.Drawing.Point(374, -8);
            this.pcFun4.Margin = new System.Windows.Forms.Padding(4);
            this.pcFun4.Name = "pcFun4";
            this.pcFun4.Size = new System.Drawing.Size(456, 389);
            this.pcFun4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pcFun4.TabIndex = 36;
            this.pcFun4.TabStop = false;
            this.pcFun4.Visible = false;
            this.pcFun4.Click += new System.EventHandler(this.PcFun4Click);
            // 
            // ApplicationAbout
            // 
            this.AccessibleDescription = "ApplicationAbout";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(858, 452);
            this.Controls.Add(this.pcFun4);
            this.Controls.Add(this.pcFun3);
            this.Controls.Add(this.pcFun2);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.lbBuildVersionValue);
            this.Controls.Add(this.lbBuildVersion);
            this.Controls.Add(this.LbCopyRightValue);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.pcIcon);
            this.Controls.Add(this.lbContractValue);
            this.Controls.Add(this.lbSupportValue);
            this.Controls.Add(this.lbEmailValue);
            this.Controls.Add(this.lbInternetSiteValue);
            this.Controls.Add(this.lbAgentValue);
            this.Controls.Add(this.lbContact);
            this.Controls.Add(this.lbSupport);
            this.Controls.Add(this.lbEmail);
            this.Controls.Add(this.lbAgent);
            this.Controls.Add(this.lbInternetSite);
            this.Controls.Add(this.lbBuildDateValue);
            this.Controls.Add(this.lbVersionValue);
            this.Controls.Add(this.lbBuildDate);
            this.Controls.Add(this.lbVersion);
            this.Controls.Add(this.lbCompanyValue);
            this.Controls.Add(this.lbCompany);
            this.Controls.Add(this.lbProductDescriptionValue);
            this.Controls.Add(this.lbProductDescription);
            this.Controls.Add(this.lbProductNameValue);
            this.Controls.Add(this.lbProductName);
            this.Controls.Add(this.pcSplash);
            this.Controls.Add(this.pcFun);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplicationAbout";
            this.Padding = new System.Windows.Forms.Padding(11);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.Load += new System.EventHandler(this.ApplicationAboutLoad);
            this.Shown += new System.EventHandler(this.ApplicationAboutShown);
            this.Click += new System.EventHandler(this.ApplicationAboutClick);
            ((System.ComponentModel.ISupportInitialize)(this.pcSplash)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcFun4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
