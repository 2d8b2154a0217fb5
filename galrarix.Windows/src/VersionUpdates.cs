/*
 * Shows a dialog listing installed products with their version and date. It then fetches a version
 * sheet through a reference query and fills in each product's released version, date, status and
 * download link. The form works against either a gateway or a core object, chosen by constructor;
 * Display and GetUpdateInfo read from whichever one is set. Display runs from the Shown event,
 * disables the form and shows a wait panel while loading, and its finally block restores both.
 * Double-clicking a row or pressing the download button opens that row's link; the general button
 * opens a site taken from the sheet's ALL row.
 */
namespace galrarix.Windows
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public partial class VersionUpdates : Form
	{
		/// <summary>
		/// Set only by the gateway constructor; the core constructor leaves it null.
		/// </summary>
		private galrarix.Gateway.Main _gateway;
		/// <summary>
		/// Set only by the core constructor. Where both are checked, the core branches run last, so
		/// core values would win.
		/// </summary>
		private galrarix.Core _core;

		/// <summary>
		/// Replaced with localized text in Display when localization exists, and written back as
		/// the caption when Display ends.
		/// </summary>
		public string _title = "Check for Updates";

		private Guid   _userSessionID;

		private Localization _localization;
		/// <summary>
		/// Filled from the ALL row of the update data. If it is still empty, button1 falls back to
		/// a fixed address.
		/// </summary>
		private string _dataModelDownloadSite = "";


		public VersionUpdates(galrarix.Core core, Guid userSessionID, galrarix.Windows.Localization localization)
		{
			InitializeComponent();

			_core = core;
			_userSessionID = userSessionID;
			_localization = localization;
		}

		/// <summary>
		/// Builds its own localization from the gateway server's languages, so on this path
		/// _localization is never null.
		/// </summary>
		public VersionUpdates(galrarix.Gateway.Main gateway, Guid userSessionID)
		{
			InitializeComponent();

			_gateway       = gateway;
			_userSessionID = userSessionID;

			_localization  = new Localization(_gateway.server.languages.LocalizationCreate());
		}

		/// <summary>
		/// Without localization the key itself is returned as the display text.
		/// </summary>
		private string LanguageTextGet(string text)
		{
		// ----------------------------------------------------------
		// NOTES  : Function to get the Languages Text
		// ----------------------------------------------------------

			// Check
			if(_localization == null)
			{
				return text;
			}

			return _localization.GetText(text);
		}

		private string LanguageTextGet(string text, string p1)
		{
		// ----------------------------------------------------------
		// NOTES  : Function to get the Languages Text
		// ----------------------------------------------------------

			// Check
			if(_localization == null)
			{
				return text + (" " + p1).TrimStart();
			}

			return _localization.GetText(text, p1);
		}

		/// <summary>
		/// The default is used only when localization is absent, and an empty default falls back to
		/// the key. With localization, the key is translated and the default is ignored.
		/// </summary>
		private string LanguageTextDefaultGet(string text, string defaultValue)
		{
		// ----------------------------------------------------------
		// NOTES  : Function to get the Languages Text
		// ----------------------------------------------------------

			// Check
			if(_localization == null)
			{
				if(defaultValue.Length == 0)
				{
					return text;
				}
				return defaultValue;
			}

			return _localization.GetText(text);
		}

		/// <summary>
		/// Lists current versions first, then overlays the update data row by row. An exception
		/// shows an error, and the finally block always hides the panel and resets the cursor,
		/// caption and enabled state.
		/// </summary>
		private void Display()
		{
			try
			{
				// ----------
				if(_localization != null)
				{
					_localization.TranslateWinForm(this, null);
				}

				this.Cursor = Cursors.WaitCursor;
				// Lets the wait cursor and translated text paint before the slow work starts.
				System.Windows.Forms.Application.DoEvents();

				// ----------
				if(_localization == null)
				{
					this.Text = _title + "   ( Please wait, downloading details ... )";
				}
				else
				{
					_title = LanguageTextGet("ApplicationCheckForUpdates");
					lbBuilding.Text = LanguageTextGet("ProcessingPleaseWaitDotDot") + "  " + LanguageTextGet("UrlDownloadingDotDot");
					this.Text = _title + "  " + lbBuilding.Text;
				}

				try
				{
					galrarix.Windows.Library.ImageList.Load(imageList1);
					btDownload.ImageKey  = "Import";
					btDownload.ImageAlign = ContentAlignment.MiddleRight;
				}
				catch
				{
				}

				// ----------
				gpPleaseWait.Visible = true;
				// Disabled while loading so no button or double-click acts on a half-filled list;
				// finally re-enables it.
				this.Enabled = false;
				this.Cursor = Cursors.WaitCursor;

				System.Windows.Forms.Application.DoEvents();

				// ----------
				lvItems.Clear();
				lvItems.View = View.Details;
				lvItems.FullRowSelect = true;
				lvItems.HideSelection = false;
				lvItems.ShowItemToolTips = true;
				lvItems.LargeImageList = this.imageListMain;
				lvItems.SmallImageList = this.imageListMain;
				
				lvItems.Sorting = System.Windows.Forms.SortOrder.None;

				lvItems.Columns.Clear();
				lvItems.Columns.Add(LanguageTextDefaultGet("Description",        "Description"),    230);
				lvItems.Columns.Add(LanguageTextDefaultGet("Version",            "Version"),         80);
				lvItems.Columns.Add(LanguageTextDefaultGet("Date",               "Date"),            80);
				lvItems.Columns.Add(LanguageTextDefaultGet("Status",             "Status"),         100);
				lvItems.Columns.Add(LanguageTextDefaultGet("VersionReleased",    "Released Version"), 100);
				lvItems.Columns.Add(LanguageTextDefaultGet("Date",               "Date"),            80);
				// A zero-width column holds each row's download link without showing it; the
				// handlers read it as sub-item 6.
				lvItems.Columns.Add(LanguageTextDefaultGet("UrlDownload",        "Download"),         0);


				galrarix.Library.DpiScaling.ResizeListViewColumns(this, this.lvItems);


				// ---------- Get "Current" Versions
				lvItems.Items.Clear();

				galrarix.Types.Product.List productTypeList;

				// Default version used if neither a gateway nor a core is set.
				galrarix.Schema.Version currentVersion = new Schema.Version();
				galrarix.Client.Settings.App.Branding branding  = null;

				if(_gateway != null)
				{
					currentVersion = _gateway.coreLocal.client.app.version;
					branding       = _gateway.coreLocal.client.app.branding;
				}

				// Runs after the gateway branch, so with both present the core's version and
				// branding are used.
				if(_core != null)
				{
					currentVersion = _core.client.app.version;
					branding       = _core.client.app.branding;
				}

				if(_gateway != null)
				{
					galrarix.Types.Service.List serviceTypeList;
					_gateway.schema.product.GetList(_userSessionID, out serviceTypeList, true);

					foreach(galrarix.Types.Service.Item serviceTypeItem in serviceTypeList.items)
					{
						foreach(galrarix.Types.Product.Item productTypeItem in serviceTypeItem.product.items)
						{
							// Groom
							SystemProductGroom(productTypeItem, branding, currentVersion);

							// Sub-items follow column order: version, date, Current status, then
							// placeholders for released version and date, and an empty link filled
							// in later.
							ListViewItem detailView = this.lvItems.Items.Add(productTypeItem.description);
							try
							{
								// The image key is the product code prefixed with an underscore. A
								// duplicate key or unusable icon throws here, and the row is
								// simply left without an image.
								imageListMain.Images.Add("_" + productTypeItem.code, productTypeItem.branding.icon);
								detailView.ImageKey = "_" + productTypeItem.code;
							}
							catch
							{
							}
							// The product item is kept in Tag so the update pass can match rows by
							// product code.
							detailView.Tag = productTypeItem;

							detailView.SubItems.Add(productTypeItem.version.ToString());
							detailView.SubItems.Add(productTypeItem.version.lastModified.ToString("yyyy-MM-dd"));
							detailView.SubItems.Add(LanguageTextDefaultGet("ItemCurrent",   "Current"));
							detailView.SubItems.Add("-");
							detailView.SubItems.Add("-");
							detailView.SubItems.Add("");
						}
					}
				}

				if(_core != null)
				{
					_core.product.Transfer(_userSessionID, out productTypeList, false);
					foreach(galrarix.Types.Product.Item productTypeItem in productTypeList.items)
					{
						// Groom
						SystemProductGroom(productTypeItem, branding, currentVersion);

						ListViewItem detailView = this.lvItems.Items.Add(productTypeItem.description);
						try
						{
							imageListMain.Images.Add("_" + productTypeItem.code, productTypeItem.branding.icon);
							detailView.ImageKey = "_" + productTypeItem.code;
						}
						catch
						{
						}
						detailView.Tag = productTypeItem;

						detailView.SubItems.Add(productTypeItem.version.ToString());
						detailView.SubItems.Add(productTypeItem.version.lastModified.ToString("yyyy-MM-dd"));
						detailView.SubItems.Add(LanguageTextDefaultGet("ItemCurrent",   "Current"));
						detailView.SubItems.Add("-");
						detailView.SubItems.Add("-");
						detailView.SubItems.Add("");
					}
				}


				// ---------- Get "Update" Info
				galrarix.Query.Data.Results ds;
				// On failure the current-version rows stay as listed and only a message is shown.
				if(GetUpdateInfo(out ds) == false)
				{
					gpPleaseWait.Visible = false;
					this.Cursor = Cursors.Default;
					MessageBox.Show("Sorry, but the Product update details could not be downloaded over the Internet.  Check that you can access the Internet and try again.", LanguageTextDefaultGet("Failed", "Failed"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}


				// Set "Update" Versions
				foreach(ListViewItem detailView in this.lvItems.Items)
				{
					galrarix.Types.Product.Item productTypeItem = (galrarix.Types.Product.Item)detailView.Tag;
					if(productTypeItem != null)
					{
						foreach(galrarix.Query.Data.RowItem row in ds.row.items)
						{
							// A row whose first cell is ALL describes no product: its fifth cell
							// gives the general download site and it is skipped for matching.
							// Other rows use cell 0 as the code, 2 as released version, 3 as date
							// and 4 as link.
							if(row.cell[0].value.ToString().Equals("ALL", StringComparison.OrdinalIgnoreCase))
							{
								_dataModelDownloadSite = row.cell[4].value.ToString();
								continue;
							}


							if(row.cell[0].value.ToString().Equals(productTypeItem.code, StringComparison.OrdinalIgnoreCase))
							{
								DateTime lastModified = galrarix.Library.Data.ValDateTime(row.cell[3].value);

								detailView.SubItems[4].Text = row.cell[2].value.ToString();
								detailView.SubItems[5].Text = lastModified.ToString("yyyy-MM-dd");
								detailView.SubItems[6].Text = row.cell[4].value.ToString();

								// The System product is compared by version number, since
								// SystemProductGroom gave it the application's version, and its
								// date column is blanked. A version string that fails to parse
								// leaves the status unchanged.
								if(productTypeItem.code.Equals("System", StringComparison.OrdinalIgnoreCase))
								{
									detailView.SubItems[2].Text = "";

									try
									{
										galrarix.Schema.Version version = new Schema.Version(row.cell[2].value.ToString());

										// A positive comparison result marks the row as a new
										// version.
										if(currentVersion.CompareTo(version, false) > 0)
										{
											detailView.SubItems[3].Text = LanguageTextDefaultGet("VersionNew",     "New Version");
											detailView.BackColor = Color.FromArgb(250,220,220);
										}
										else
										{
											detailView.SubItems[3].Text = LanguageTextDefaultGet("ItemCurrent",   "Current");
										}
									}
									catch
									{
									}
									continue;
								}

								// Other products are compared by date only: a sheet date later
								// than the installed lastModified marks the row in light red.
								if(lastModified.CompareTo(productTypeItem.version.lastModified) > 0)
								{
									detailView.SubItems[3].Text = LanguageTextDefaultGet("VersionNew",     "New Version");
									detailView.BackColor = Color.FromArgb(250,200,200);
								}
								else
								{
									detailView.SubItems[3].Text = LanguageTextDefaultGet("ItemCurrent",   "Current");
								}
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				gpPleaseWait.Visible = false;
				this.Cursor = Cursors.Default;
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				return;
			}
			finally
			{
				gpPleaseWait.Visible = false;
				this.Cursor = Cursors.Default;
				this.Text = _title;
				this.Enabled = true;
			}
		}

		/// <summary>
		/// Changes only the System product. Its description becomes the branding name, or a fixed
		/// name when that is blank, and its version becomes the application's. Branding must be
		/// non-null for that product, otherwise the exception lands in Display's catch.
		/// </summary>
		private void SystemProductGroom(galrarix.Types.Product.Item productItem, galrarix.Client.Settings.App.Branding branding, galrarix.Schema.Version appVersion)
		{
			if(productItem.code.Equals("System", StringComparison.OrdinalIgnoreCase))
			{
				productItem.description = branding.name;
				if(productItem.description.Trim().Length == 0)
				{
					productItem.description = "JalraNex";
				}
				productItem.version     = appVersion;
			}
		}

		/// <summary>
		/// Builds a reference query on the System service's sheet table, asking for columns A to G
		/// of the Versions sheet. It runs the query through the gateway, or through a new query
		/// process on the core. Returns false only if the executing call fails; with neither object
		/// set it returns true and ds stays null.
		/// </summary>
		private bool GetUpdateInfo(out galrarix.Query.Data.Results ds)
		{
			// Variables
			ds = null;

			galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "System", "GoogleSheetTable");

			queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/Key",   galrarix.Query.Command.FilterOperator.None, "YOUR_GOOGLE_SHEET_KEY"));
			queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/Sheet", galrarix.Query.Command.FilterOperator.None, "Versions"));

			queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ColA"));
			queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ColB"));
			queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ColC"));
			queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ColD"));
			queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ColE"));
			queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ColF"));
			queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ColG"));

			queryItem.debug = true;

			if(_gateway != null)
			{
				if(_gateway.query.Execute(_userSessionID, queryItem, out ds) == false)
				{
					return false;
				}
			}

			if(_core != null)
			{
				galrarix.Query.Process query = new global::galrarix.Query.Process(_core);
				if(query.Execute(_userSessionID, queryItem, out ds) == false)
				{
					return false;
				}
			}


			return true;
		}

		#region Windows Form Methods
		private void VersionUpdates_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Display is called here, after the form is on screen, so the wait panel and caption stay
		/// visible during loading.
		/// </summary>
		private void VersionUpdates_Shown(object sender, System.EventArgs e)
		{
			try
			{
				this.Icon = galrarix.Library.Icons.GetIcon("JalraNex");
			}
			catch 
			{
			}

			// ----------
			galrarix.Windows.Library.ImageList.Load(this.imageListMain);

			// ----------
			this.Display();
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void lvItems_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Opens the selected row's hidden link column through the shell, using a fixed address
		/// when the link is empty. Nothing happens when no row is selected.
		/// </summary>
		private void lvItems_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if(lvItems.SelectedItems.Count > 0)
				{
					string url = lvItems.SelectedItems[0].SubItems[6].Text;
					if(url.Length == 0)
					{
						url = "https://downloads.example/released-datamodels";
					}
					System.Diagnostics.Process.Start(url);
				}
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
			}
		}

		private void btDownload_Click(object sender, System.EventArgs e)
		{
			// Reuses the double-click handler, which ignores its arguments, so null is passed.
			lvItems_MouseDoubleClick(null, null);
		}
		private void button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Falls back to a fixed address if no ALL row was read.
				if(_dataModelDownloadSite.Length == 0)
				{
					_dataModelDownloadSite = "https://downloads.example/";
				}

				System.Diagnostics.Process.Start(_dataModelDownloadSite);
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
			}
		}
		#endregion
	}
}
