/*
 * Runs a Windows Forms window that starts the service client, lists its settings, URLs and enabled
 * products, and stays in the system tray. The constructor stores the silent flag, Load sets the
 * title, and Shown reads branding and service settings, starts the client, fills the details list
 * and the REST link, then runs the metadata compile check. Minimizing hides the window to the
 * tray, and double-clicking the tray icon brings it back. Closing the form asks the service API to
 * shut down.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Client;

namespace galrarix.Service
{
	/// <summary>
	/// Pairs a display text with a code. ToString returns the description, so a list control
	/// holding these objects shows that text while the code stays with the item.
	/// </summary>
	public class StartupMode
	{
		public string description = "";
		public string code = "";
		public StartupMode(string description, string code)
		{
			this.description = description;
			this.code = code;
		}
		public override string ToString()
		{
			return description;
		}
	}
    
	public class Main : System.Windows.Forms.Form
	{ 
		#region "Components"
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Button btStop;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.ListView lvDetails;
		private System.Windows.Forms.Label LbAddress;
		private System.Windows.Forms.Label lbComments;
		private System.Windows.Forms.LinkLabel lkRestURL;
		private System.Windows.Forms.PictureBox pcIcon;
		private System.Windows.Forms.ImageList imageListMain;
		#endregion

		
		#region "properties"		
		/// <summary>
		/// Filled in Main_Shown from EnvironmentService. MetadataCompileCheck and the closing
		/// handler both pass it to the service API.
		/// </summary>
		private galrarix.Client.Settings.Service.Item _serviceItem;
		
		/// <summary>
		/// Replaced in Main_Shown by the result of SerializeRead. Its name is used in the title and
		/// its icon in pcIcon.
		/// </summary>
		private galrarix.Client.Settings.App.Branding _branding = new galrarix.Client.Settings.App.Branding();
		
		private galrarix.Client.Main _client = new galrarix.Client.Main();

		/// <summary>
		/// True only while Main_Shown runs; the finally block resets it.
		/// </summary>
		private bool displayMode = false;

		/// <summary>
		/// The Windows Run key path, read under both the current-user and local-machine hives by
		/// StartupClear.
		/// </summary>
		private string StartupRegPath = @"Software\Microsoft\Windows\CurrentVersion\Run\";
		private string StartupRegKey = "JalraNexService";
		/// <summary>
		/// Set once by the constructor. When true, Load and Shown hide the window and Resize skips
		/// its hide-on-minimize step.
		/// </summary>
		private bool _silentMode;
		#endregion


		public Main(bool silentMode)
		{
			// The designer code builds the controls first, so the handlers it wires can reach
			// them.
			InitializeComponent();
			_silentMode = silentMode;
		}
		private void notifyIcon1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				this.Show();
				this.WindowState = FormWindowState.Normal;
			}
			catch(System.Exception err)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, err.Message);
			}
		}
		/// <summary>
		/// Minimizing, whether by the title bar or by btClose, hides the window so only the tray
		/// icon remains.
		/// </summary>
		private void Main_Resize(object sender, System.EventArgs e)
		{			
			if (_silentMode)
			{
				return;
			}
			if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
			{
				this.Hide();
			}
		}
		private void btHelp_Click(object sender, System.EventArgs e)
		{
			galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Service);
		}

		/// <summary>
		/// Does not close anything: it minimizes, and the Resize handler then hides the form to the
		/// tray.
		/// </summary>
		private void btClose_Click(object sender, System.EventArgs e)
		{
			try
			{				
				this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			}
			catch(System.Exception err)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, err.Message);
			}
		}
		private void DisplayRow(string description, string value)
		{
			lvDetails.Items.Add(description).SubItems.Add(value);
		}
		/// <summary>
		/// The code becomes the item key and image index 0 is set. The two-argument form sets
		/// neither.
		/// </summary>
		private void DisplayRow(string description, string value, string code)
		{
			lvDetails.Items.Add(code, description, 0).SubItems.Add(value);
		}
		
		/// <summary>
		/// The order is fixed: show a "Please wait" title, read branding and settings, start the
		/// client, fill the list, set the link and images, then run the compile check. The title
		/// and tray text are restored in finally, whether or not a step throws.
		/// </summary>
		private void Main_Shown(object sender, System.EventArgs e)
		{
			string origText = this.Text;
			
			try
			{
				displayMode = true;


				notifyIcon1.Text = "Loading";
				try
				{
					//icon
					this.Icon = galrarix.Library.Icons.GetIcon("Service");
					// Runs only if the icon load on the line before it did not throw.
					this.StartupClear();
				}
				catch
				{

				}
				try
				{
					notifyIcon1.Icon = Icons.GetIcon("Service");
				}
				catch
				{
					;
				}

				this.Text = "Please wait... Loading " + this.Text;

				lvDetails.View = System.Windows.Forms.View.Details;
				lvDetails.Columns.Clear();
				lvDetails.Columns.Add("Description", 150);
				lvDetails.Columns.Add("Value", 300);

				lvDetails.Items.Clear();
				// Lets the form repaint the new title and the empty list before the slower reads
				// and the client startup.
				System.Windows.Forms.Application.DoEvents();

				//_branding
				_branding = _branding.SerializeRead();
				_serviceItem = galrarix.Client.Settings.EnvironmentService.serviceItem;

				string res = "";
				// A failed startup is reported but does not stop the method, so the details are
				// still listed.
				if (!_client.Startup(out res))
				{
					MessageBox.Show("The Service can not be started.\r\n" + res, "Service Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				origText = "Service: " + _branding.name;
				origText = origText + App.instance.GetTitle();
					
				this.Text = "Please wait... Loading " + origText;
				// The tray tooltip is cut to 60 characters, since NotifyIcon rejects text past its
				// length limit.
				notifyIcon1.Text = Strings.MidZ(this.Text,0,60);


				DisplayRow("Service Code", _serviceItem.code);
				DisplayRow("Service Description", _serviceItem.description);
				DisplayRow("Service Name", _serviceItem.channel.serviceCode);
				DisplayRow("Password Protected", _serviceItem.channel.password.Length > 0 ? "Yes" : "No");

				
				DisplayRow("REST Service Authenication", _serviceItem.channel.authentication.ToString());
				
				string webSecurityLevelDescription = "";
				
				// Maps levels 0 to 3 to names; any other value is shown as its number.
				if (App.webSecurityLevel == 0)
				{
					webSecurityLevelDescription = "Normal";
				}
				else if (App.webSecurityLevel == 1)
				{
					webSecurityLevelDescription = "Medium";
				}
				else if (App.webSecurityLevel == 2)
				{
					webSecurityLevelDescription = "High";
				}
				else if (App.webSecurityLevel == 3)
				{
					webSecurityLevelDescription = "Very Strict";
				}
				else 
				{
					webSecurityLevelDescription = App.webSecurityLevel.ToString();
				}
				DisplayRow("Security Level", webSecurityLevelDescription);
				
				DisplayRow("Two-Factor Authenication", _serviceItem.allowTwoFactorAuth  ? "Yes" : "No");
				
				DisplayRow("Timeout", _serviceItem.channel.timeOutSeconds.ToString() + " seconds");
				DisplayRow("URL API Service Internal", _serviceItem.apiServiceURL);
				DisplayRow("URL API Service External", _serviceItem.apiServiceExternalURL);
				DisplayRow("URL REST Service", _serviceItem.restServiceExternalURL);
				string proxyUrl = "";
				// A proxy row is added only when a web channel proxy is configured, and then the
				// link uses the proxy address too.
				if (App.instance.webChannelProxy.Length > 0)
				{
					string restExternalUrl = _serviceItem.restServiceExternalURL;;
					string path = Strings.MidZ(restExternalUrl, 0,  restExternalUrl.IndexOf("/", 9));
					proxyUrl = restExternalUrl.Replace(path, App.instance.webChannelProxy);
					DisplayRow("URL REST Web Proxy", proxyUrl);
				}
				
				
				// For an external URL ending in "Rest/", this gives the same base ending in
				// "Webhook/Add".
				DisplayRow("URL Webhook Service", _serviceItem.restServiceExternalURL.Replace("Rest/", "Webhook/") + "Add");
				
				if (_serviceItem.activeDirectoryDomainDefault.Length > 0)
				{
					DisplayRow("Active Directory - Domain Default", _serviceItem.activeDirectoryDomainDefault);
				}
				DisplayRow("Allow Remote Site Setup", _serviceItem.allowRemoteSiteSetup ? "Yes" : "No");
				if (_serviceItem.allowRemoteSiteSetup)
				{
					DisplayRow("Allow Remote Site Setup - Settings", _serviceItem.allowRemoteSiteSetupSettings ? "Yes" : "No");
				}
				
				DisplayRow("Email Server", _serviceItem.email.host);

				DisplayRow("Time Started", System.DateTime.Now.ToString());
				DisplayRow("Current Domain Name", System.Environment.UserDomainName);


				DisplayRow("Version", _client.app.version.ToString());
				DisplayRow("Build Version", _client.app.versionBuild.ToString());

				DisplayRow("Build Date", _client.app.version.lastModified.ToString());

				
				
				//display 
				foreach ( galrarix.Client.Settings.Metadata.ProductItem itm in _client.settings.metadata.product.items )
				{
					// Only products whose connection template is enabled and that are not hidden
					// get a row. A wrapper check comes before the extension check, so a product
					// that passes both is labelled as a wrapper.
					if (itm.connectionTemplate.enabled && !itm.IsHidden())
					{
						string desc = "Version: " + itm.product.version + " Build Date: " + itm.product.version.lastModified;
						string product = itm.product.descriptionUnique;

						if (itm.product.IsExtensionWrapper())
						{
							product += " (Wrapper: " + itm.product.extensionToProduct + ")";
						}
						else if (itm.product.IsExtension())
						{
							product += " (Extension: " + itm.product.extensionToProduct + ")";
						}
						DisplayRow("Product:" + product, desc);
					}
				}
				
				if (proxyUrl.Length > 0)
				{
					lkRestURL.Text = proxyUrl + "Index";
				}
				else
				{
					lkRestURL.Text = _serviceItem.restServiceExternalURL + "Index";
				}
				lkRestURL.Links.Clear();
				// The whole text is one link whose LinkData is the URL, which
				// lkRestURL_LinkClicked opens.
				lkRestURL.Links.Add(0, lkRestURL.Text.Length, lkRestURL.Text);


				try
				{
					notifyIcon1.Icon = Icons.GetIcon("Service");

                    imageListMain.Images.Clear();
					imageListMain.ImageSize = new Size(32,32);
                    imageListMain.ColorDepth = ColorDepth.Depth32Bit;
                    //images
                    imageListMain.Images.Add("_branding", _branding.icon);
					
					// The branding icon is the only image added after the clear, so index 0 is
					// that icon.
					pcIcon.Image = imageListMain.Images[0];
                    pcIcon.SizeMode = PictureBoxSizeMode.AutoSize;
                }
				catch
				{
					;
				}
				
				System.Windows.Forms.Application.DoEvents();

				MetadataCompileCheck();

				this.Text = origText;
				
				// A "/hide" switch anywhere in the command line, in any case, sends the window to
				// the tray once loading is done.
				if (System.Environment.CommandLine.ToLower().Contains("/hide"))
				{
					btClose_Click(null, null);
				}
				if (_silentMode)
				{
					this.Hide();
					this.WindowState = FormWindowState.Minimized;
				}
			}
			catch(System.Exception err)
			{
				this.Text = origText + " :Error Occured";
				notifyIcon1.Text = Strings.MidZ(this.Text,0,60);
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, err.Message);
			}
			finally
			{
				displayMode = false;

				this.Text = origText;
				notifyIcon1.Text = Strings.MidZ(this.Text, 0, 60);

			}
		}
		
		/// <summary>
		/// Disables the form and shows the wait cursor. It launches the application with
		/// "/CompileCheck", waits 1.5 seconds, then touches the service API so it runs the check.
		/// The finally block always re-enables the form and restores the cursor.
		/// </summary>
		public void MetadataCompileCheck()
		{
			try
			{
				this.Enabled = false;
				Cursor.Current = Cursors.WaitCursor;

				galrarix.Library.Misc.ApplicationsLaunchWithArgs("/CompileCheck", true);
				
				System.Threading.Thread.Sleep(1500);

				//force metadata compile check
				galrarix.Service.Contract.Library.ServiceApiWakeupByTouching(_serviceItem);

				this.Enabled = true;
			}
			catch(System.Exception err)
			{
				// The log mode is switched to errorDisplay only for this one error, then set back
				// to popUp.
				galrarix.Debug.Log.mode = Mode.errorDisplay;
				Cursor.Current = Cursors.Default;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, err.Message);
				galrarix.Debug.Log.mode = Mode.popUp;
			}
			finally
			{
				this.Enabled = true;
				Cursor.Current = Cursors.Default;
			}
		}
		/// <summary>
		/// Closing the form raises FormClosing, which shuts down the service API.
		/// </summary>
		private void btStop_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch(System.Exception err)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, err.Message);
			}
		}
		#region "Menu"

		/// <summary>
		/// Removes the Run entry from the current-user hive and the local-machine hive. Each delete
		/// has its own try, so a missing entry or a denied hive does not stop the other.
		/// </summary>
		private void StartupClear()
		{
			try
			{
				//it was saved for this user, remove it.
				WinRegistry.RegDelete(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, StartupRegPath, StartupRegKey);
			}
			catch 
			{

			}
			try
			{
				//it is active for all users, remove it
				WinRegistry.RegDelete(galrarix.Library.WinRegistry.RegCatetory.LocalMachine, StartupRegPath, StartupRegKey);
			}
			catch
			{

			}
		}

		#endregion
		
		private void lvDetails_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{

		}

		public static ToolStripItem MenuItemAdd(ContextMenuStrip mn, string code, string description)
		{			
			return MenuItemAdd(mn, code, description, "", null);
		}
		/// <summary>
		/// A description of "--" adds a separator and returns null, so callers must allow for a
		/// null result. Otherwise the code becomes the item Name, which ContextMenuEditor switches
		/// on.
		/// </summary>
		public static ToolStripItem MenuItemAdd(ContextMenuStrip mn, string code, string description, string iconKey, object tag)
		{			
			if (description.Equals("--"))
			{
				//item seperator
				ToolStripSeparator ss = new ToolStripSeparator();
				mn.Items.Add(ss);
				return null;
			}
			else
			{
				ToolStripItem mnuItem = mn.Items.Add(description);
				
				mnuItem.Name = code;
				mnuItem.ImageKey = iconKey;
				mnuItem.Tag = tag;
				
				return mnuItem;
			}
		}
		private void ContextMenuEditor(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			try
			{
				// The Name carries the code given to MenuItemAdd. The menu is closed before the
				// code is switched on.
				string val = e.ClickedItem.Name;
				this.ContextMenuStrip.Close();
				
				switch (val)
				{
					case "Users":
						break;

					case "EditCut":
						break;
				}
			}
			catch(System.Exception err)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, err.Message);
			}
		}

		/// <summary>
		/// Appends the app title to the designer text before Shown runs. In silent mode the form is
		/// hidden at once; otherwise it gets the service icon.
		/// </summary>
		private void Main_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.Text = this.Text + App.instance.GetTitle();
				if (_silentMode)
				{
					this.Hide();
					this.WindowState = FormWindowState.Minimized;
				}
				else
				{
					this.Icon = galrarix.Library.Icons.GetIcon("Service");
				}
			}
			catch
			{
				;
			}
		}

		private void lkRestURL_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The link's LinkData, the full URL, is passed to Process.Start, and any failure
				// is ignored.
				System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo(e.Link.LinkData.ToString());
				System.Diagnostics.Process.Start(sInfo);
			}
			catch
			{
				;
			}
		}

		private void pcIcon_Click(object sender, EventArgs e)
		{
			btHelp_Click(null, null);
		}

		/// <summary>
		/// Errors from the shutdown call are swallowed, so the form still closes.
		/// </summary>
		private void Main_FormClosing(object sender, FormClosingEventArgs e)
		{

			try
			{
				galrarix.Service.Contract.Library.ServiceApiShutdown(this._serviceItem);
			}
			catch { }
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Disposes the designer container, and with it the tray icon and image list created on it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates the controls, lays them out, and wires the Load, Shown, Resize and FormClosing
		/// handlers plus each control's event.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.lvDetails = new System.Windows.Forms.ListView();
			this.btClose = new System.Windows.Forms.Button();
			this.imageListMain = new System.Windows.Forms.ImageList(this.components);
			this.btStop = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.LbAddress = new System.Windows.Forms.Label();
			this.lbComments = new System.Windows.Forms.Label();
			this.lkRestURL = new System.Windows.Forms.LinkLabel();
			this.pcIcon = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pcIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.Text = "notifyIcon1";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
			// 
			// lvDetails
			// 
			this.lvDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvDetails.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.lvDetails.FullRowSelect = true;
			this.lvDetails.Location = new System.Drawing.Point(16, 55);
			this.lvDetails.Margin = new System.Windows.Forms.Padding(4);
			this.lvDetails.Name = "lvDetails";
			this.lvDetails.Size = new System.Drawing.Size(616, 356);
			this.lvDetails.TabIndex = 0;
			this.lvDetails.UseCompatibleStateImageBehavior = false;
			this.lvDetails.View = System.Windows.Forms.View.List;
			this.lvDetails.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvDetails_MouseDown);
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btClose.ImageList = this.imageListMain;
			this.btClose.Location = new System.Drawing.Point(509, 479);
			this.btClose.Margin = new System.Windows.Forms.Padding(4);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(124, 33);
			this.btClose.TabIndex = 4;
			this.btClose.Text = "Hid&e";
			this.btClose.UseVisualStyleBackColor = true;
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// imageListMain
			// 
			this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btStop
			// 
			this.btStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btStop.BackColor = System.Drawing.Color.Firebrick;
			this.btStop.ForeColor = System.Drawing.Color.White;
			this.btStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btStop.ImageKey = "(none)";
			this.btStop.ImageList = this.imageListMain;
			this.btStop.Location = new System.Drawing.Point(337, 479);
			this.btStop.Margin = new System.Windows.Forms.Padding(4);
			this.btStop.Name = "btStop";
			this.btStop.Size = new System.Drawing.Size(147, 33);
			this.btStop.TabIndex = 10;
			this.btStop.Text = "&Stop Service";
			this.btStop.UseVisualStyleBackColor = false;
			this.btStop.Click += new System.EventHandler(this.btStop_Click);
			// 
			// btHelp
			// 
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btHelp.ImageList = this.imageListMain;
			this.btHelp.Location = new System.Drawing.Point(16, 479);
			this.btHelp.Margin = new System.Windows.Forms.Padding(4);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(119, 33);
			this.btHelp.TabIndex = 11;
			this.btHelp.Text = "&Help";
			this.btHelp.UseVisualStyleBackColor = true;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// LbAddress
			// 
			this.LbAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.LbAddress.AutoSize = true;
			this.LbAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LbAddress.Location = new System.Drawing.Point(95, 423);
			this.LbAddress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.LbAddress.Name = "LbAddress";
			this.LbAddress.Size = new System.Drawing.Size(225, 18);
			this.LbAddress.TabIndex = 12;
			this.LbAddress.Text = "Web Channel Main URL Address";
			// 
			// lbComments
			// 
			this.lbComments.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.lbComments.Location = new System.Drawing.Point(16, 14);
			this.lbComments.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lbComments.Name = "lbComments";
			this.lbComments.Size = new System.Drawing.Size(620, 38);
			this.lbComments.TabIndex = 23;
			this.lbComments.Text = "As long as this Service is visible or running in the Windows System Tray, Remote" +
    " Clients will be able to access it via the URL address displayed below.";
			// 
			// lkRestURL
			// 
			this.lkRestURL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lkRestURL.AutoSize = true;
            this.lkRestURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lkRestURL.Location = new System.Drawing.Point(95, 447);
			this.lkRestURL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lkRestURL.Name = "lkRestURL";
			this.lkRestURL.Size = new System.Drawing.Size(114, 20);
			this.lkRestURL.TabIndex = 26;
			this.lkRestURL.TabStop = true;
			this.lkRestURL.Text = "REST Service";
			this.lkRestURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkRestURL_LinkClicked);
			// 
			// pcIcon
			// 
			this.pcIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pcIcon.Location = new System.Drawing.Point(16, 423);
			this.pcIcon.Margin = new System.Windows.Forms.Padding(4);
			this.pcIcon.Name = "pcIcon";
			this.pcIcon.Size = new System.Drawing.Size(60, 48);
			this.pcIcon.TabIndex = 27;
			this.pcIcon.TabStop = false;
			this.pcIcon.Click += new System.EventHandler(this.pcIcon_Click);
			// 
			// Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(649, 514);
			this.Controls.Add(this.pcIcon);
            this.Controls.Add(this.lkRestURL);
			this.Controls.Add(this.lbComments);
			this.Controls.Add(this.LbAddress);
			this.Controls.Add(this.lvDetails);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.btStop);
			this.Controls.Add(this.btClose);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.Name = "Main";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Datamodel Service";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
			this.Load += new System.EventHandler(this.Main_Load);
			this.Shown += new System.EventHandler(this.Main_Shown);
			this.Resize += new System.EventHandler(this.Main_Resize);
			((System.ComponentModel.ISupportInitialize)(this.pcIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
