/*
 * Builds one report tab page and fills it with query results. AddNewTab builds the tab's content
 * as a Grid whose children are, in this order: header band, refresh panel, result grid and footer
 * band. The headerGrid, refreshPanel, dgx and footerGrid accessors depend on that order, so
 * AddNewTab must run before any of them are used. DisplayRefresh validates and executes a clone of
 * the query and fills the grid, or instead opens a split window of per-value pages when a split
 * filter is set. It then calls TitleRefresh, which fills the header and footer labels and ends in
 * Resize, which sets the grid margins from the visible bands.
 */
using galrarix.Wpf.Windows.TabControl;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Forms.Application;
using Brushes = System.Windows.Media.Brushes;
using FontFamily = System.Windows.Media.FontFamily;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using StackPanel = System.Windows.Controls.StackPanel;
using TextBlock = System.Windows.Controls.TextBlock;
using TextBox = System.Windows.Controls.TextBox;
using TextWrapping = System.Windows.TextWrapping;
using TextTrimming = System.Windows.TextTrimming;
using Window = System.Windows.Window;

namespace galrarix.Wpf.Windows.QueryReport {
	/// <summary>
	/// Bundles the five handlers that ReportPage.AddNewTab attaches to the controls it creates, so
	/// every split page built from one page shares the same handlers.
	/// </summary>
	public class ReportPageRoutedEventHandler {
		public RoutedEventHandler MenuContext_TabHeader_OnOpened;
		public RoutedEventHandler MenuContext_DataGrid_OnOpened;
		public RoutedEventHandler FilterButton_Click;
		public RoutedEventHandler RefreshButton_Click;
		public MouseButtonEventHandler Grid_MouseDoubleClick;

		public ReportPageRoutedEventHandler() {

		}
		/// <summary>
		/// Each handler is stored as given; a null entry is attached as null when AddNewTab
		/// subscribes it.
		/// </summary>
		public ReportPageRoutedEventHandler(RoutedEventHandler MenuContext_TabHeader_OnOpened, RoutedEventHandler MenuContext_DataGrid_OnOpened,RoutedEventHandler FilterButton_Click, 
		RoutedEventHandler RefreshButton_Click, MouseButtonEventHandler Grid_MouseDoubleClick) {
			this.MenuContext_TabHeader_OnOpened = MenuContext_TabHeader_OnOpened;
			this.MenuContext_DataGrid_OnOpened = MenuContext_DataGrid_OnOpened;
			this.FilterButton_Click = FilterButton_Click;
			this.RefreshButton_Click = RefreshButton_Click;
			this.Grid_MouseDoubleClick = Grid_MouseDoubleClick;
		}
	}
	/// <summary>
	/// Owns one tab page; the details object holds the report's state, and the tab's content
	/// controls are rebuilt by AddNewTab.
	/// </summary>
	public class ReportPage {
		//TOP ANCESTOR LEVEL = SPLIT SUPPORT
		public galrarix.Gateway.Main _gateway;
		/// <summary>
		/// Session used for every gateway call and handed to split pages; separate from the
		/// userSessionID property, which reads details instead.
		/// </summary>
		public Guid _userSessionID;
		public ReportPageRoutedEventHandler _eventHandler;
		private galrarix.Windows.Localization _localization;
		/// <summary>
		/// When true, DisplaySplitOnMain shows the split window modally; the value is copied to
		/// each split page.
		/// </summary>
		public bool _showDiaLog = false;

		//REPORT
		public ReportDetailsItem details;
		/// <summary>
		/// Set by TitleRefresh when a licence note is appended and never cleared in this class; it
		/// keeps the header visible in Resize and turns later refreshed labels red.
		/// </summary>
		private bool _licenseMessagePresent = false;
		public galrarix.Wpf.Windows.TabControl.TabItem tab = new galrarix.Wpf.Windows.TabControl.TabItem();
		public Button _refreshNowButton;
		public Button _filterButton;
		public Label _refreshPleaseWait;
		/// <summary>
		/// A main report's tab cannot be deleted unless details has a parent, and a main report's
		/// new-tab header gets no running number.
		/// </summary>
		public bool mainReport = true;
		/// <summary>
		/// Becomes true at the start of DisplayRefresh, before validation, so it marks an attempt,
		/// not a successful load.
		/// </summary>
		public bool extracted = false;

		public ReportPage() {

		}
		/// <summary>
		/// Requires a non-null gateway, because the localization is built from the gateway's server
		/// languages here.
		/// </summary>
		public ReportPage(galrarix.Gateway.Main gateway, Guid userSessionID, ReportDetailsItem details, ReportPageRoutedEventHandler eventHandler) {
			this._gateway = gateway;
			this._userSessionID = userSessionID;
			this.details = details;
			this._eventHandler = eventHandler;
			this._localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
		}
		private string LanguageTextGet(string text) {
			if(_localization == null) return text;
			return _localization.GetText(text);
		}
		/// <summary>
		/// Without localization the parameter is appended after a space, e.g. ("Row", "5") gives
		/// "Row 5", while an empty p1 trims to "" and leaves "Row".
		/// </summary>
		private string LanguageTextGet(string text, string p1) {
			if(_localization == null) return text + (" " + p1).TrimStart();
			return _localization.GetText(text, p1);
		}
		public Guid userSessionID {
			get { return this.details.userSessionID; }
			set { this.details.userSessionID = value; }
		}
		public string tabHeader {
			get { return this.details.tabHeader; }
			// Keeps the stored header and the visible one in step: the TextBlock built by
			// AddNewTab is edited in place, and any other header content is replaced by the plain
			// string.
			set {
				this.details.tabHeader = value;
				var headerText = tab.Header as TextBlock;
				if(headerText == null) {
					tab.Header = value;
				} else {
					headerText.Text = value;
				}
			}
		}
		public galrarix.Query.Command.Item queryItem {
			get { return this.details.queryItem; }
			set { this.details.queryItem = value; }
		}
		/// <summary>
		/// Index 0 of the tab's content Grid, as laid out by AddNewTab; before AddNewTab runs,
		/// tab.Content is not a Grid and this throws.
		/// </summary>
		public Grid headerGrid {
			get { return (tab.Content as Grid).Children[0] as Grid; }
		}
		/// <summary>
		/// Sets the menu on the band and on each of its children, casting each child to Label; the
		/// three labels are the only children AddNewTab adds.
		/// </summary>
		public void headerGridContextMenu(ContextMenu mn) {
			Grid hg = this.headerGrid;
			hg.ContextMenu = mn;
			for(int i = 0; i < hg.Children.Count; i++) {
				((Label)hg.Children[i]).ContextMenu = mn;
			}
		}
		public Grid footerGrid {
			get { return (tab.Content as Grid).Children[3] as Grid; }
		}
		public StackPanel refreshPanel {
			get { return (tab.Content as Grid).Children[1] as StackPanel; }
		}
		public DataGridControl dgx {
			get { return (tab.Content as Grid).Children[2] as DataGridControl; }
		}
		/// <summary>
		/// Pushes the grid clear of the overlaid header and footer bands: the top margin is the
		/// tallest header label and the bottom margin is the tallest footer label, or 0 for a
		/// hidden band. For example, header labels of 26 and 34 with no footer text give a margin
		/// of (0, 34, 0, 0).
		/// </summary>
		public void Resize() {
			try {
				Grid headerGrid = this.headerGrid;
				Grid footerGrid = this.footerGrid;

				double headerHeight = 0;
				for(int i = 0; i < headerGrid.Children.Count; i++) {
					Label lbl = ((Label)headerGrid.Children[i]);
					if(lbl.ActualHeight > 0 && lbl.ActualHeight > headerHeight) headerHeight = lbl.ActualHeight;
				}
				double footerHeight = 0;
				for(int i = 0; i < footerGrid.Children.Count; i++) {
					Label lbl = ((Label)footerGrid.Children[i]);
					if(lbl.ActualHeight > 0 && lbl.ActualHeight > footerHeight) footerHeight = lbl.ActualHeight;
				}

				bool hasHeader = false;
				bool hasFooter = false;
				// A title counts for a band only when it has text and its position name starts
				// with the prefix MidZ takes from Top_Center's or Bottom_Center's name.
				foreach(ReportDetailsTitleItem title in this.details.title.items) {
					if(title.position.ToString().StartsWith(Library.Strings.MidZ(ReportDetailsTitleItem.Position.Top_Center.ToString(), 0, 3))) {
						if(title.text.Length > 0) hasHeader = true;
					} else if(title.position.ToString().StartsWith(Library.Strings.MidZ(ReportDetailsTitleItem.Position.Bottom_Center.ToString(), 0, 3))) {
						if(title.text.Length > 0) hasFooter = true;
					}
				}
				// A licence note sits in the header label, so the header stays visible even when
				// all header titles are empty.
				if(this._licenseMessagePresent)hasHeader = true;
				if(!hasHeader) {
					headerHeight = 0;
					headerGrid.Visibility = Visibility.Hidden;
				} else {
					headerGrid.Visibility = Visibility.Visible;
				}
				if(!hasFooter) {
					footerHeight = 0;
					footerGrid.Visibility = Visibility.Hidden;
				} else {
					footerGrid.Visibility = Visibility.Visible;
				}

				dgx.Margin = new Thickness(0, headerHeight, 0, footerHeight);
			} catch(Exception ex) {
				Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Opens a new MainWindow holding one tab per value returned by the gateway's split of the
		/// query on splitOnFilterName. Each tab gets its own details built from the split item's
		/// query. Every clone's splitOnFilterName is cleared, so refreshing a split page runs the
		/// query instead of splitting again through DisplayRefresh.
		/// </summary>
		public void DisplaySplitOnMain(ReportPage reportPage, galrarix.Query.Command.Item parentQueryItem, string splitOnFilterName, string resolvedTitle) {
			MainWindow splitMain = new MainWindow(this._gateway, this._userSessionID, false);
			try {
				ReportDetailsItem detailsCloneForMainSplitWindow = new ReportDetailsItem(this._userSessionID, parentQueryItem, reportPage.details.Clone());
				detailsCloneForMainSplitWindow.settings = reportPage.details.settings.Clone();
				detailsCloneForMainSplitWindow.settings.splitOnFilterName = "";
				// Only the table view is kept for the window's details; any other view is reset to
				// Table with the default theme.
				if(detailsCloneForMainSplitWindow.settings.view != ReportDetailsSettings.View.Table) {
					detailsCloneForMainSplitWindow.settings.view = ReportDetailsSettings.View.Table;
					detailsCloneForMainSplitWindow.settings.theme = ReportDetailsSettings.Theme.Default;
				}
				reportPage.dgx.Cursor = Cursors.Wait;
				Mouse.OverrideCursor = Cursors.Wait;
				// Pumps pending messages so the wait cursor is drawn before the blocking split
				// call.
				Application.DoEvents();
				galrarix.Query.Command.DrillItem cmd = new galrarix.Query.Command.DrillItem();
				cmd._splitOnFilterName = splitOnFilterName;
				cmd.queryItem = parentQueryItem.Clone();
				ReportDetailsTitleItem titleOriginal = reportPage.details.title.Find(ReportDetailsTitleItem.Position.Top_Center);
				if(titleOriginal != null) cmd.titleReport = titleOriginal.text;
				galrarix.Query.Split.List resultantSplit = this._gateway.query.SplitListGet(this._userSessionID, reportPage.queryItem, cmd, resolvedTitle, "");

				ReportPage detcln = new ReportPage(this._gateway, this._userSessionID, detailsCloneForMainSplitWindow, this._eventHandler);
				detcln._showDiaLog = this._showDiaLog;
				bool firstTab = true;
				// Tab layout depends on the split count: four or fewer tabs dock at the top and
				// more dock left. A single tab extracts automatically, while several tabs wait for
				// a manual refresh.
				foreach(galrarix.Query.Split.Item splitItem in resultantSplit.items) {
					ReportDetailsItem detailsCloneForMainSplitTabPage = new ReportDetailsItem(this._userSessionID, splitItem.queryItem, reportPage.details);
					detailsCloneForMainSplitTabPage.settings = reportPage.details.settings.Clone();
					detailsCloneForMainSplitTabPage.settings.splitOnFilterName = "";
					Dock splitDock = Dock.Left;
					if(resultantSplit.items.Count <= 4) splitDock = Dock.Top;
					detailsCloneForMainSplitTabPage.settings.extractMode = ReportDetailsSettings.ExtractMode.Manual;
					if(resultantSplit.items.Count == 1) detailsCloneForMainSplitTabPage.settings.extractMode = ReportDetailsSettings.ExtractMode.Auto;
					detailsCloneForMainSplitTabPage.tabHeader = splitItem.header;
					// Headers are padded to at least two characters; an empty header shows "[ ]".
					if(detailsCloneForMainSplitTabPage.tabHeader.Length == 1) detailsCloneForMainSplitTabPage.tabHeader = detailsCloneForMainSplitTabPage.tabHeader + " ";
					if(detailsCloneForMainSplitTabPage.tabHeader.Length == 0) detailsCloneForMainSplitTabPage.tabHeader = "[ ]";

					ReportPage reportPageConfigured = new ReportPage(this._gateway, this._userSessionID, detailsCloneForMainSplitTabPage, this._eventHandler);
					reportPageConfigured._showDiaLog = this._showDiaLog;
					// The page keeps a reference to detailsCloneForMainSplitTabPage, so the title
					// changes made below are still seen by this page after it has been created.
					splitMain.SplitCreate(splitItem.queryItem, reportPageConfigured, splitDock, firstTab);
					if(firstTab) splitMain.Cursor = Cursors.Wait;
					firstTab = false;

					// A split item with its own title gets a copy of the source titles with that
					// title at Top_Center and every bottom title removed.
					if(splitItem.title.Length > 0) {
						detailsCloneForMainSplitTabPage.title = reportPage.details.title.Clone(detailsCloneForMainSplitTabPage);
						detailsCloneForMainSplitTabPage.title.Find(ReportDetailsTitleItem.Position.Top_Center).text = splitItem.title;
						// Each pass removes the first bottom title found and rescans, ending when
						// none remain or after 10 passes. For example, three bottom titles are
						// removed in three passes, and the fourth pass breaks.
						for(int t = 0; t < 10; t++) {
							bool foundBottom = false;
							for(int i = 0; i < detailsCloneForMainSplitTabPage.title.items.Count; i++) {
								switch(detailsCloneForMainSplitTabPage.title.items[i].position) {
									case ReportDetailsTitleItem.Position.Bottom_Left:
									case ReportDetailsTitleItem.Position.Bottom_Center:
									case ReportDetailsTitleItem.Position.Bottom_Right:
										foundBottom = true; break;
								}
								if(foundBottom) {
									detailsCloneForMainSplitTabPage.title.items.RemoveAt(i);
									break;
								}
							}
							if(!foundBottom) break;
						}
					}

				}
				this.dgx.Cursor = Cursors.Arrow;
				Mouse.OverrideCursor = null;
				splitMain.Show();
				splitMain.SplitDisplayFirstTab();
				// WPF refuses ShowDialog on a window that is already visible, so the window is
				// hidden before it is reopened modally.
				if(this._showDiaLog) {
					splitMain.Hide();
					splitMain.ShowDialog();
				}
			} catch(Exception ex) {
				this.dgx.Cursor = Cursors.Arrow;
				Mouse.OverrideCursor = null;
				Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Returns true when results or a split window were produced, and false on a validation,
		/// execution or unexpected error. parentActualWidth only affects the width of card views.
		/// </summary>
		public bool DisplayRefresh(double parentActualWidth) {
			// Records the step reached, so a logged exception names where it happened.
			string stage = "";
			try {
				Mouse.OverrideCursor = Cursors.Wait;
				Application.DoEvents();
				this.extracted = true;
				galrarix.Query.Command.Item requestItem;
				// Validation takes the request by ref, so it works on a clone and the stored
				// queryItem is left as it was.
				requestItem = this.details.queryItem.Clone();
				if(!this._gateway.query.Validate(this.details.userSessionID, ref requestItem, galrarix.Query.ValidLevel.DetailsOnly, galrarix.Query.ValidDetails.LocalChecksOnly)) {
					stage = "Validate";
					Mouse.OverrideCursor = Cursors.Arrow;
					MessageBox.Show(requestItem.status.message, this.LanguageTextGet("Error") + ": " + this.tabHeader, MessageBoxButton.OK, MessageBoxImage.Warning);
					this.dgx.View = null;
					this.dgx.Columns.Clear();
					this.dgx.ItemsSource = null;
					return false;
				}

				// With a split filter set, this page shows no data; it opens the split window and
				// leaves its refresh controls showing.
				if(details.settings.splitOnFilterName.Trim().Length > 0) {
					string parentFilterName = details.settings.splitOnFilterName;
					this.DisplaySplitOnMain(this, requestItem, parentFilterName, "");
					this.refreshPanel.Visibility = Visibility.Visible;
					this._refreshNowButton.Visibility = Visibility.Visible;
					this._refreshPleaseWait.Visibility = Visibility.Hidden;
					return true;
				}

				// A placeholder header is replaced by the table description. This assumes the
				// validated details are Editor.MainDetails; any other type makes mainDetails null
				// and the error is logged with this stage.
				if(this.tabHeader.Equals("New") || this.tabHeader.Equals(this.LanguageTextGet("ItemNew"))) {
					stage = "default tab header";
					galrarix.Query.Editor.MainDetails mainDetails = requestItem.details as galrarix.Query.Editor.MainDetails;
					this.tabHeader = mainDetails.table.description;
				}

				// Runs before the grid's columns are cleared below, so any settings it reads from
				// the grid come from the previous result.
				this.details.settings.columns.SaveSettings(this.dgx);

				// Totals are switched off for this request only, because it is a clone.
				if(requestItem.options != null) requestItem.options.calcTotals = false;

				// On success the result set goes straight into details.rs, and the grid is rebuilt
				// from an empty view, column list and source.
				if(this._gateway.query.Execute(this.details.userSessionID, requestItem, out this.details.rs)) {
					this.refreshPanel.Visibility = Visibility.Hidden;
					// AddNewTab creates the header at 0.3 opacity; it becomes fully opaque once
					// data has loaded.
					this.headerGrid.Opacity = 1;
					this.dgx.View = null; this.dgx.Columns.Clear(); this.dgx.ItemsSource = null;
					stage = "Details.settings.Set(dgx)";
					this.details.settings.Set(this.dgx);
					Mouse.OverrideCursor = Cursors.Wait;
					stage = "gridResult";
					// The last argument is false only for the 3D card view.
					QueryResultGrid gridResult = new QueryResultGrid(requestItem, this.details.rs, this.dgx, (this.details.settings.view != ReportDetailsSettings.View.Card_3D));
					stage = "DataGridCollectionView";
					DataGridCollectionView myDataGridCollectionView = this.dgx.ItemsSource as DataGridCollectionView;
					// Column auto-filtering can only be set when the grid's source is a
					// DataGridCollectionView; any other source keeps its defaults.
					if(myDataGridCollectionView != null) {
						if(this.details.settings.allowColumnFiltering)
							myDataGridCollectionView.AutoFilterMode = AutoFilterMode.And;
						else
							myDataGridCollectionView.AutoFilterMode = AutoFilterMode.None;
					}
					if(this.details.settings.columns == null) {
						this.details.settings.columns = new ReportDetailsSettingsColumnList();
					}
					this.details.settings.columns.SetSettings(this.dgx);
					this.dgx.Visibility = Visibility.Visible;
					this.details.settings.columns.SaveSettings(this.dgx);
				} else {
					stage = "Execute Error";
					Mouse.OverrideCursor = Cursors.Arrow;
					string msg = "";
					// The status may be missing after a failed execute, so an empty message is
					// shown instead.
					if(requestItem != null && requestItem.status != null) msg = requestItem.status.message;
					MessageBox.Show(msg, this.LanguageTextGet("Error") + ": " + this.tabHeader, MessageBoxButton.OK, MessageBoxImage.Warning);
					this.dgx.View = null;
					this.dgx.Columns.Clear();
					this.dgx.ItemsSource = null;
					return false;
				}
				stage = "TitleRefresh-DoEvents";
				try {
					Application.DoEvents();
					if(this.details.settings.view == ReportDetailsSettings.View.Card || this.details.settings.view == ReportDetailsSettings.View.Card_Compact) {
						// Card views get a fixed 780 width only when the parent width is
						// plausible, above 50 and below 2000; any error here is ignored.
						if(parentActualWidth > 50 && parentActualWidth < 2000) {
							this.dgx.Width = 780;
						}
					}
				} catch {
				}
				stage = "TitleRefresh";
				this.TitleRefresh();
				return true;
			} catch(Exception ex) {
				Mouse.OverrideCursor = Cursors.Arrow;
				Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nStage=" + stage);
				return false;
			} finally {
				// Clears the wait cursor override on every return path, including the early
				// returns inside the try.
				Mouse.OverrideCursor = null;
			}
		}
		/// <summary>
		/// Refreshes only the titles that matter and then resizes once. Titles with text are
		/// refreshed, and Top_Center is always refreshed so a licence note can appear on an empty
		/// header. Each call passes false, so Resize runs once at the end instead of once per
		/// title.
		/// </summary>
		public void TitleRefresh() {
			try {
				foreach(ReportDetailsTitleItem title in this.details.title.items) {
					if(title.text.Length > 0 || title.position == ReportDetailsTitleItem.Position.Top_Center) TitleRefresh(title, false);
				}
				try {
					// Errors from localizing the button captions are ignored, so the titles are
					// still resized.
					this._refreshNowButton.Content = this.LanguageTextGet("RefreshDisplay");
					this._refreshPleaseWait.Content = this.LanguageTextGet("LoadingDataDotDot") + "    " + this.LanguageTextGet("ProcessingPleaseWaitDotDot");
					this._filterButton.Content = this.LanguageTextGet("Filter");
				} catch {
				}
				this.Resize();
			} catch(Exception ex) {
				Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Writes one title into its label. Positions map to children 0, 1 and 2 of the header or
		/// footer band, in the order AddNewTab adds them. A position outside the six cases leaves
		/// lbl null, and the outer catch logs the resulting error.
		/// </summary>
		public void TitleRefresh(galrarix.Wpf.Windows.QueryReport.ReportDetailsTitleItem title, bool doResizeLogic) {
			try {
				Grid headerGrid = this.headerGrid;
				Grid footerGrid = this.footerGrid;

				Label lbl = null;
				switch(title.position) {
					case ReportDetailsTitleItem.Position.Top_Left: lbl = headerGrid.Children[0] as Label; break;
					case ReportDetailsTitleItem.Position.Top_Center: lbl = headerGrid.Children[1] as Label; break;
					case ReportDetailsTitleItem.Position.Top_Right: lbl = headerGrid.Children[2] as Label; break;
					case ReportDetailsTitleItem.Position.Bottom_Left: lbl = footerGrid.Children[0] as Label; break;
					case ReportDetailsTitleItem.Position.Bottom_Center: lbl = footerGrid.Children[1] as Label; break;
					case ReportDetailsTitleItem.Position.Bottom_Right: lbl = footerGrid.Children[2] as Label; break;
				}

				string resolvedTextToDisplay = title.TextResolved(this._gateway, this._userSessionID);
				lbl.Content = resolvedTextToDisplay;

				// Font size and colours are applied in their own try, so a missing font or brush
				// does not stop the text from showing.
				try {
					lbl.FontSize = title.font.size;
					lbl.Foreground = title.font.foreGround.colorBrush;
					lbl.Background = title.font.backGround.colorBrush;
				} catch {
				}
				//License Check returning invalid...display red warning
				if(title.position == ReportDetailsTitleItem.Position.Top_Center && this.details.queryItem != null && this.details.queryItem.details is galrarix.Query.Command.Objects.MainDetails) {
					galrarix.Query.Command.Objects.MainDetails mainDetails = this.details.queryItem.details as galrarix.Query.Command.Objects.MainDetails;
					if(mainDetails.product != null) {
						if(!mainDetails.product.IsSystem()) {
							if(!mainDetails.product.licence.isValid || mainDetails.product.licence.isExpired || mainDetails.product.licence.isLimited) {
								lbl.Content += " (" + mainDetails.product.licence.message + ")";
								this._licenseMessagePresent = true;
								doResizeLogic = true;
							}
						}
					}
				}
				try {
					lbl.FontFamily = new FontFamily(title.font.name);
					if(title.font.bold) lbl.FontWeight = FontWeights.Bold; else lbl.FontWeight = FontWeights.Normal;
					if(title.font.italic) lbl.FontStyle = FontStyles.Italic; else lbl.FontStyle = FontStyles.Normal;
					// The flag is page-wide, so once it is set every label refreshed afterwards
					// turns red, whatever its position.
					if(this._licenseMessagePresent) lbl.Foreground = Brushes.Red;
				} catch {
				}
				// The band takes the refreshed label's background and copies it to all three
				// labels, so the last title refreshed in a band sets that band's colour.
				try {
					if(title.position.ToString().StartsWith(Library.Strings.MidZ(ReportDetailsTitleItem.Position.Top_Center.ToString(), 0, 3))) {
						headerGrid.Background = lbl.Background;
						for(int i = 0; i < headerGrid.Children.Count; i++) {
							((Label)headerGrid.Children[i]).Background = lbl.Background;
						}
					} else if(title.position.ToString().StartsWith(Library.Strings.MidZ(ReportDetailsTitleItem.Position.Bottom_Center.ToString(), 0, 3))) {
						footerGrid.Background = lbl.Background;
						for(int i = 0; i < footerGrid.Children.Count; i++) {
							((Label)footerGrid.Children[i]).Background = lbl.Background;
						}
					}
				} catch(Exception ex) {
					Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				}
				if(doResizeLogic) this.Resize();
			} catch(Exception ex) {
				Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Creates content in this page's own tab and adds the tab to the control.
		/// </summary>
		public bool AddNewTab(galrarix.Wpf.Windows.TabControl.TabControl tabControl) {
			return AddNewTab(tabControl, null);
		}
		/// <summary>
		/// Builds the tab header and the four content children in the fixed order the accessors
		/// index, attaches the shared handlers, and selects the tab. Returns false, after logging,
		/// if any step throws.
		/// </summary>
		public bool AddNewTab(galrarix.Wpf.Windows.TabControl.TabControl tabControl, galrarix.Wpf.Windows.TabControl.TabItem newTabItem) {
			try {
				this.details.title.CreateDefaultsIfRequired();

				TextBlock headText = new TextBlock();
				if(this.details.tabHeader.Length == 0) {
					// An empty header gets the localized "ItemNew" text. For a non-main report the
					// next tab number is added, so a control that already holds two tabs gives
					// "ItemNew 3" in its localized form.
					if(!this.mainReport) headText.Text = this.LanguageTextGet("ItemNew") + " " + (tabControl.Items.Count + 1).ToString(); else headText.Text = this.LanguageTextGet("ItemNew");
					this.details.tabHeader = headText.Text;
				} else {
					headText.Text = this.details.tabHeader;
				}
				headText.Name = "headerText";
				headText.TextTrimming = TextTrimming.CharacterEllipsis;
				headText.TextWrapping = TextWrapping.NoWrap;
				headText.Padding = new Thickness(3, 0, 0, 0);
				this.tab.Header = headText;

				Grid stackContent = new Grid();
				stackContent.Name = "stackContent";
				stackContent.VerticalAlignment = VerticalAlignment.Top;

				Grid head = new Grid();
				head.Name = "header";
				head.HorizontalAlignment = HorizontalAlignment.Stretch;
				head.VerticalAlignment = VerticalAlignment.Top;

				Label headLeft = new Label();
				headLeft.Name = "headerLeft";
				headLeft.Content = "";
				headLeft.FontWeight = FontWeights.Bold;
				headLeft.FontSize = 10;
				headLeft.HorizontalAlignment = HorizontalAlignment.Left;
				headLeft.VerticalAlignment = VerticalAlignment.Top;
				head.Children.Add(headLeft);
				Label headCenter = new Label();
				headCenter.Name = "headerCenter";
				headCenter.Content = "";
				headCenter.FontWeight = FontWeights.Bold;
				headCenter.FontSize = 20;
				headCenter.HorizontalAlignment = HorizontalAlignment.Center;
				headCenter.VerticalAlignment = VerticalAlignment.Top;
				head.Children.Add(headCenter);
				Label headRight = new Label();
				headRight.Name = "headerRight";
				headRight.Content = "";
				headRight.FontWeight = FontWeights.Bold;
				headRight.FontSize = 10;
				headRight.HorizontalAlignment = HorizontalAlignment.Right;
				headRight.VerticalAlignment = VerticalAlignment.Top;
				head.Children.Add(headRight);
				// Dimmed until DisplayRefresh gets a successful result.
				head.Opacity = 0.3;

				StackPanel stack = new StackPanel();
				stack.Name = "stackRefresh";
				stack.HorizontalAlignment = HorizontalAlignment.Stretch;
				stack.Orientation = Orientation.Vertical;

				Button buttonFilter = new Button();
				buttonFilter.Name = "filterButton";
				buttonFilter.Content = "Filter";
				buttonFilter.Height = 30;
				buttonFilter.Width = 100;
				buttonFilter.HorizontalAlignment = HorizontalAlignment.Left;
				buttonFilter.Margin = new Thickness(10, 10, 0, 0);
				buttonFilter.Click += this._eventHandler.FilterButton_Click;
				_filterButton = buttonFilter;
				stack.Children.Add(buttonFilter);

				Button refreshNowButton = new Button();
				refreshNowButton.Name = "refreshNowButton";
				refreshNowButton.Content = "Refresh Now";
				refreshNowButton.Margin = new Thickness(10, 10, 0, 5);
				refreshNowButton.Height = 30;
				refreshNowButton.Width = 100;
				refreshNowButton.HorizontalAlignment = HorizontalAlignment.Left;
				refreshNowButton.Click += this._eventHandler.RefreshButton_Click;
				this._refreshNowButton = refreshNowButton;
				stack.Children.Add(refreshNowButton);

				this._refreshPleaseWait = new Label();
				this._refreshPleaseWait.Content = "Extracting Report, Please wait..";
				this._refreshPleaseWait.FontWeight = FontWeights.Bold;
				this._refreshPleaseWait.Visibility = Visibility.Hidden;
				stack.Children.Add(this._refreshPleaseWait);
				stack.Visibility = Visibility.Visible;

				DataGridControl dgx = new DataGridControl();
				dgx.Name = "dgx";
				dgx.ContextMenu = new ContextMenu();
				dgx.ContextMenu.Opened += this._eventHandler.MenuContext_DataGrid_OnOpened;
				// Hidden until DisplayRefresh has filled it.
				dgx.Visibility = Visibility.Hidden;
				dgx.MouseDoubleClick += this._eventHandler.Grid_MouseDoubleClick;

				Grid foot = new Grid();
				foot.Name = "footer";
				foot.HorizontalAlignment = HorizontalAlignment.Stretch;
				foot.VerticalAlignment = VerticalAlignment.Bottom;

				Label footLeft = new Label();
				footLeft.Name = "footerLeft";
				footLeft.Content = "";
				footLeft.FontWeight = FontWeights.Bold;
				footLeft.FontSize = 10;
				footLeft.HorizontalAlignment = HorizontalAlignment.Left;
				footLeft.VerticalAlignment = VerticalAlignment.Bottom;
				foot.Children.Add(footLeft);
				Label footCenter = new Label();
				footCenter.Name = "footerCenter";
				footCenter.Content = "";
				footCenter.FontWeight = FontWeights.Bold;
				footCenter.FontSize = 10;
				footCenter.HorizontalAlignment = HorizontalAlignment.Center;
				footCenter.VerticalAlignment = VerticalAlignment.Bottom;
				foot.Children.Add(footCenter);
				Label footRight = new Label();
				footRight.Name = "footerRight";
				footRight.Content = "";
				footRight.FontWeight = FontWeights.Bold;
				footRight.FontSize = 10;
				footRight.HorizontalAlignment = HorizontalAlignment.Right;
				footRight.VerticalAlignment = VerticalAlignment.Bottom;
				foot.Children.Add(footRight);

				stackContent.Children.Add(head);
				stackContent.Children.Add(stack);
				stackContent.Children.Add(dgx);
				stackContent.Children.Add(foot);

				// A supplied tab item replaces this page's tab and is not added to the control,
				// because the caller already places it.
				if(newTabItem != null) {
					tab = newTabItem;
				}
				this.tab.Content = stackContent;
				// The tab's Tag points back to this page, so tab-level handlers can find the page.
				this.tab.Tag = this;
				tab.AllowDelete = !this.mainReport;
				tab.ContextMenu = new ContextMenu();
				tab.ContextMenu.Opened += this._eventHandler.MenuContext_TabHeader_OnOpened;
				// The content area raises the same tab-header menu handler as the tab itself.
				stackContent.ContextMenu = new ContextMenu();
				stackContent.ContextMenu.Opened += this._eventHandler.MenuContext_TabHeader_OnOpened;
				if(newTabItem == null) tabControl.Items.Add(tab);

				this.TitleRefresh();

				((TabControl.TabControl)tabControl).SelectedItem = this.tab;
				// Pages that have a parent in their details stay deletable even when they are
				// marked as main.
				if(this.details.parent != null) {
					tab.AllowDelete = true;
				}
				return true;
			} catch(Exception ex) {
				Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
		}
	}
}
