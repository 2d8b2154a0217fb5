/*
 * A Windows Forms dialog for editing the list of drill-through entries attached to a parent query
 * item. The list view is rebuilt from `_parentQueryItem.drill.items`, and each row's Tag holds its
 * DrillItem. Selecting a row makes that entry `_drillItemEdit` and fills the detail controls
 * through ItemEdit and DetailsDisplay. Change handlers write edits straight into `_drillItemEdit`
 * and patch the visible row, and `_displayMode` stops them from echoing back while code fills the
 * controls. New, clone, delete and reorder change the drill list and then call DisplayAll.
 * Query-type entries are edited in a nested QueryMain dialog that resolves parent placeholders
 * through QueryResolveValues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
	// Choose if the user want a dedicated Drill Through or a Hyperlinked column for the specific row
	public partial class QueryDrillThrough : Form
	{
		// build outside - in
		public galrarix.Gateway.Main _gateway;
		/// <summary>
		/// The query whose drill collection is edited in place. The constructor makes sure its
		/// drill is not null, and btOK_Click sets it back to null when no entries are left.
		/// </summary>
		public galrarix.Query.Command.Item _parentQueryItem;
		/// <summary>
		/// Passed on unchanged to QueryMain when a drill-through query is opened for editing.
		/// </summary>
		public Guid _userSessionID;

		// updated inside - out
		public galrarix.Query.Command.DrillItem _drillItemEdit;

		/// <summary>
		/// Set to true while code fills controls. Most change handlers return at once while it is
		/// set, so filling a box does not write the shown value back into `_drillItemEdit`.
		/// cbType_SelectedIndexChanged has no such check and runs during filling too.
		/// </summary>
		public bool _displayMode;
		/// <summary>
		/// Stays null until the Load handler creates it, so both LanguageTextGet overloads return
		/// the untranslated key before then.
		/// </summary>
		Localization _localization;

		/// <summary>
		/// The form is built with the gateway, session and parent query. Nothing is shown until
		/// Load runs, which fills the image list and localization and then lists the entries.
		/// </summary>
		public QueryDrillThrough(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item parentQueryItem)
		{
			InitializeComponent();
			_userSessionID = userSessionID;
			_gateway = gateway;

			_parentQueryItem = parentQueryItem;
			// Creating an empty Drill here lets every later method enumerate `drill.items` without
			// testing drill for null.
			if (parentQueryItem.drill == null) parentQueryItem.drill = new galrarix.Query.Command.Drill();

		}

		private void btOK_Click(object sender, EventArgs e)
		{
			try
			{
				// An empty drill collection is replaced by null before closing, so the parent
				// query does not keep an empty drill block.
				if (_parentQueryItem.drill.items.Count <= 0) _parentQueryItem.drill = null;

				Close();
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
		}

		/// <summary>
		/// Returns the key itself when no localization object exists yet, which is the case before
		/// Load.
		/// </summary>
		private string LanguageTextGet(string text)
		{
			//
			// Get the localized text
			//
			if (_localization == null) return text;
			return _localization.GetText(text);

		}

		private string LanguageTextGet(string text, string p1)
		{
			//
			// Get the localized text but set a place holder value
			//
			if (_localization == null) return text + (" " + p1).TrimStart();
			return _localization.GetText(text, p1);

		}

		private void QueryDrillThrough_Load(object sender, EventArgs e)
		{
			try
			{
				// The images are loaded before any row or button asks for an ImageKey, so keys
				// such as "DrillThrough" resolve.
				galrarix.Windows.Library.ImageList.Load(imageListMain);
				lvDrillList.SmallImageList = imageListMain;

				// This must come before DisplayAll, which builds its detail text through
				// LanguageTextGet. Before this, the keys themselves are shown.
				_localization = new Localization(_gateway.server.languages.LocalizationCreate()); // Derive a client language object from the global one
																								  // Call recursive method to translate as much as possible
				_localization.TranslateWinForm(this, toolTip1);

				// An empty code selects no row, so the details group starts disabled until the
				// user picks an entry.
				DisplayAll("");
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}

			//
			// Miscellaneous
			//
			try
			{
				// This block only sets icons and image keys. Its empty catch means a missing icon
				// or key fails silently without stopping the form from opening.
				this.Icon = galrarix.Library.Icons.GetIcon("DrillThrough");

				btEditQuery.ImageList = imageListMain;
				btEditQuery.ImageKey = "QueryBuilder";

				btNew.ImageList = imageListMain;
				btNew.ImageAlign = ContentAlignment.MiddleRight;
				btNew.ImageKey = "New";

				// Side buttons
				btSideClone.ImageList = imageListMain;
				btSideClone.ImageKey = "Copy";

				// The other side buttons already got imageListMain in InitializeComponent, so only
				// their keys are set here.
				btSideNew.ImageKey = "New";
				btSideDelete.ImageKey = "Delete";
				btSideMoveUp.ImageKey = "Navigate_Up";
				btSideMoveDown.ImageKey = "Navigate_Down";
			}
			catch { }
		}

		/// <summary>
		/// Rebuilds every row from the parent's drill list, in list order. New and Close stay
		/// disabled while this runs. When currentCode matches an entry's code, that row is selected
		/// and the details are shown. Callers pass the code of the entry they just added or moved
		/// so it stays selected after the rebuild.
		/// </summary>
		private void DisplayAll(string currentCode)
		{
			try
			{
				_displayMode = true;
				btNew.Enabled = false;
				btOK.Enabled = false;
				gpDetails.Enabled = false;

				lvDrillList.Items.Clear();
				foreach (galrarix.Query.Command.DrillItem drillItem in _parentQueryItem.drill.items)
				{
					// This overload takes the code as the row text and an empty image key. The
					// image key is chosen from the content type further down.
					var newLv = lvDrillList.Items.Add(drillItem.code, "");
					// Entries without an ID get a new Guid here, so each listed entry has a
					// non-empty ID after its first display.
					if (drillItem.ID.Equals(Guid.Empty)) drillItem.ID = Guid.NewGuid();
					// The Tag holds the DrillItem reference itself. Handlers that read Tag
					// therefore change the entry inside the parent's drill list directly.
					newLv.Tag = drillItem;
					newLv.SubItems.Add(drillItem.title);
					if (drillItem.contentType == galrarix.Query.Command.DrillItem.ContentType.Link)
					{
						newLv.SubItems.Add(drillItem.linkUrlBase);
					}
					else
					{
						// For query entries the details column joins the split filter and the
						// parameters. For example, split "Region" and params "&x=1" give
						// "<SplitQueryBasedOnFilters>: Region <DataParameters>: &x=1". The final
						// Trim removes the leading space when there is no split filter.
						string detailInfo = "";
						if (drillItem.SplitOnFilterNameGet().Length > 0)
							detailInfo = LanguageTextGet("SplitQueryBasedOnFilters") + ": " + drillItem.SplitOnFilterNameGet();

						if (drillItem.linkUrlParams.Length > 0)
							detailInfo = detailInfo + " " + LanguageTextGet("DataParameters") + ": " + drillItem.linkUrlParams;

						newLv.SubItems.Add(detailInfo.Trim());
					}

					// Set the image
					switch (drillItem.contentType)
					{
						case galrarix.Query.Command.DrillItem.ContentType.Query:
							newLv.ImageKey = "DrillThrough";
							break;
						case galrarix.Query.Command.DrillItem.ContentType.Link:
							newLv.ImageKey = "DrillThroughLink";
							break;
						default:
							newLv.ImageKey = "DrillThrough";
							break;
					}

					// The code match is case-sensitive, and an empty currentCode never selects a
					// row.
					if (currentCode.Length > 0 && drillItem.code.Equals(currentCode))
					{
						newLv.Selected = true;
						// DetailsDisplay shows whatever `_drillItemEdit` holds. DisplayAll does
						// not set that field itself, so the caller or the selection handler must
						// have set it.
						DetailsDisplay();
					}

				}

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				// The return still passes through finally, so New and Close are enabled again even
				// after an error.
				return;
			}
			finally
			{
				// gpDetails is not enabled again here. It becomes enabled only when DetailsDisplay
				// runs or btNew_Click enables it.
				_displayMode = false;
				btNew.Enabled = true;
				btOK.Enabled = true;
			}
		}

		/// <summary>
		/// Clears only the code and title boxes, with `_displayMode` set so their handlers do not
		/// store the empty text. On exit it sets `_displayMode` back to false, even when its caller
		/// had set it.
		/// </summary>
		private void DetailsClear()
		{
			try
			{
				_displayMode = true;
				txCode.Text = "";
				txTitle.Text = "";
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); return; }
			finally { _displayMode = false; }

		}

		/// <summary>
		/// Loads every detail control from `_drillItemEdit`. It sets `_displayMode` first so the
		/// change handlers do not write the loaded values back.
		/// </summary>
		private void DetailsDisplay()
		{
			try
			{
				_displayMode = true;

				// With nothing to edit, the code and title boxes are blanked. The finally block
				// below still runs on this return.
				if (_drillItemEdit == null)
				{
					gpDetails.Enabled = false;
					DetailsClear();
					return;
				}


				// Common Details
				txCode.Text = _drillItemEdit.code;
				txTitle.Text = _drillItemEdit.title;
				txReportTitle.Text = _drillItemEdit.titleReport;

				// The type list is rebuilt each time with localized names. Index 0 is Query and
				// index 1 is Link, the same mapping cbType_SelectedIndexChanged uses.
				cbType.Items.Clear();
				cbType.Items.Add(LanguageTextGet("Query"));
				cbType.Items.Add(LanguageTextGet("Link"));

				switch (_drillItemEdit.contentType)
				{
					case galrarix.Query.Command.DrillItem.ContentType.Query:
						cbType.SelectedIndex = 0;
						break;
					case galrarix.Query.Command.DrillItem.ContentType.Link:
						cbType.SelectedIndex = 1;
						break;
					default: cbType.SelectedIndex = 0;
						break;

				}

				// Called directly so the panel visibility and the row image match the entry's
				// content type. That handler also writes contentType back, since it has no
				// `_displayMode` check.
				cbType_SelectedIndexChanged(null, null);

				// Query Details
				gpDetails.Enabled = true;

				// Build the selection of Drill Through display modes
				cbOpenAs.Items.Clear();
				cbOpenAs.Items.Add(LanguageTextGet("WindowInOverlay"));
				cbOpenAs.Items.Add(LanguageTextGet("BrowserTabNew"));
				cbOpenAs.Items.Add(LanguageTextGet("BrowserTabSame"));
				// Any stored value other than Overlay, NewTab or SameTab, including an empty one,
				// shows index 1. Because `_displayMode` is set, this does not change the stored
				// openAs value.
				cbOpenAs.SelectedIndex = 0;
				if (_drillItemEdit.openAs.Equals("Overlay")) cbOpenAs.SelectedIndex = 0;
				else if (_drillItemEdit.openAs.Equals("NewTab")) cbOpenAs.SelectedIndex = 1;
				else if (_drillItemEdit.openAs.Equals("SameTab")) cbOpenAs.SelectedIndex = 2;
				else cbOpenAs.SelectedIndex = 1; // New is default

				txLinkUrl.Text = _drillItemEdit.linkUrlBase;
				txLinkUrlParam.Text = _drillItemEdit.linkUrlParams;
				// The link panel and the query options panel both show the same linkUrlParams
				// field. txLinkUrlParam stores it untrimmed, while txQueryParams stores it with
				// TrimEnd.
				txQueryParams.Text = _drillItemEdit.linkUrlParams;


				cbMedia.Items.Clear();
				foreach (string mediaItem in _drillItemEdit.MediaListGet()) cbMedia.Items.Add(mediaItem);
				cbMedia.SelectedItem = _drillItemEdit.MediaGet(true);  // true will convert Identical to Portrait or Landscape as no such value

				// Build the select of filters....single values only
				cbSplitFilter.Items.Clear();
				cbSplitFilter.Items.Add("<none>");
				if (_drillItemEdit.queryItem != null)
				{
					foreach (galrarix.Query.Command.FilterItem filterItem in _drillItemEdit.queryItem.filter.items)
					{
						if (filterItem.name.Length != 0) cbSplitFilter.Items.Add(filterItem.name);
					}
					cbSplitFilter.SelectedItem = cbSplitFilter.Items[0];
					if (_drillItemEdit.SplitOnFilterNameGet().Length > 0)
					{
						foreach (var cbItem in cbSplitFilter.Items)
						{
							if (cbItem.ToString().Equals(_drillItemEdit.SplitOnFilterNameGet(), StringComparison.OrdinalIgnoreCase))
							{
								cbSplitFilter.SelectedItem = cbItem;
								break;
							}
						}
					}

				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return;
			}
			finally
			{
				_displayMode = false;
				// Runs on every exit, including the null-entry path and after an error, so the
				// details group always ends up enabled.
				gpDetails.Enabled = true;
			}
		}

		/// <summary>
		/// Works only when exactly one row is selected. It copies that entry, appends it to the
		/// list and opens the copy in the details panel.
		/// </summary>
		private void btSideClone_Click(object sender, EventArgs e)
		{
			// Copy an existing item
			try
			{
				if (lvDrillList.Items.Count <= 0 || lvDrillList.SelectedItems.Count != 1) return;
				var dItem = lvDrillList.SelectedItems[0].Tag as galrarix.Query.Command.DrillItem;

				_drillItemEdit = dItem.Clone();
				// The copy gets its own ID so it is not matched by ID with the entry it came from.
				_drillItemEdit.ID = Guid.NewGuid();
				string code = "";
				// Finds the first code from D1 to D999 that no entry uses, compared without regard
				// to case. For example, with D1, d2 and D4 taken, the result is D3.
				for (int j = 1; j < 1000; j++)
				{
					code = "D" + j.ToString();
					bool ex = false;
					foreach (galrarix.Query.Command.DrillItem ddItem in _parentQueryItem.drill.items)
					{
						if (ddItem.code.ToLower().Equals(code.ToLower()))
						{
							ex = true;
							break;
						}
					}
					if (ex == false) break; // Found a free code
				}

				_drillItemEdit.code = code;
				// The suffix is appended with no space, so a title "Sales" becomes "Sales(" plus
				// the localized DataCopy text plus ")".
				_drillItemEdit.title = _drillItemEdit.title + "(" + LanguageTextGet("DataCopy") + ")";

				_parentQueryItem.drill.Add(_drillItemEdit);
				// The list is rebuilt and the copy's new code selects its row.
				DisplayAll(_drillItemEdit.code);

				// Edit it straight away
				ItemEdit(_drillItemEdit);
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return;
			}
		}

		/// <summary>
		/// Adds a query-type entry whose query starts as a copy of the parent query. That copy's
		/// top-level filter is rewired to take the parent's value, and the list is then rebuilt
		/// with the new entry selected.
		/// </summary>
		private void btNew_Click(object sender, EventArgs e)
		{
			try
			{
				gpDetails.Enabled = true;
				DetailsClear();

				//
				// Add a new DrillThrough item
				//
				string code = "";
				// Uses the same first-free D1 to D999 code search as the clone paths.
				for (int j = 1; j < 1000; j++)
				{
					code = "D" + j.ToString();
					bool ex = false;
					foreach (galrarix.Query.Command.DrillItem ddItem in _parentQueryItem.drill.items)
					{
						if (ddItem.code.ToLower().Equals(code.ToLower()))
						{
							ex = true;
							break;
						}
					}
					if (ex == false) break; // Found a free code
				}

				// The entry gets a clone of the parent query, category BindToRow, type Query, the
				// free code and a localized default title. The clone is taken before any filter is
				// named below.
				var dItem = new galrarix.Query.Command.DrillItem(_parentQueryItem.Clone(), galrarix.Query.Command.DrillItem.Category.BindToRow, galrarix.Query.Command.DrillItem.ContentType.Query, code, LanguageTextGet("ButtonNew") + " - " + LanguageTextGet("QueryDrillThrough"));
				// New entries open as an overlay by default.
				dItem.openAs = "Overlay";

				// Any of the listed modes is forced to Aggregation. Modes not listed keep the
				// value copied from the parent.
				if (dItem.queryItem.mode == galrarix.Query.QueryMode.Detail || dItem.queryItem.mode == galrarix.Query.QueryMode.Aggregation || dItem.queryItem.mode == galrarix.Query.QueryMode.Detail || dItem.queryItem.mode == galrarix.Query.QueryMode.Reference)
				{
					dItem.queryItem.mode = galrarix.Query.QueryMode.Aggregation; // Change to something else than pivot
				}


				dItem.queryItem.drill = null; // Remove Drill Throughs from the base

				// The entry is added before the filter rewiring below, which changes it through
				// the reference held by the list.
				_parentQueryItem.drill.Add(dItem);

				//
				// Now edit...
				//

				galrarix.Windows.UserControls.QueryDefineAdditionalModes modesWin = new galrarix.Windows.UserControls.QueryDefineAdditionalModes();

				// This modesWin is not shown as a dialog in this method. It is used only to reach
				// its resolver delegate, which is built from QueryResolveValues.
				modesWin.drillThroughMode = true;

				// Still need samples here for the resolver...what filter ect
				modesWin.resolverDelegate = new galrarix.Types.Query.Resolver.Delegate(QueryResolveValues, "{", "'{", "{");

				//
				// There is almost always a major filter that needs to pass forward

				galrarix.Query.Command.FilterItem superFilterItem = null;
				// modifyIndex counts every parent filter, but only top-level filters (codePath
				// without "/") are kept. The last one wins. For example, with "Region" at 0, "A/B"
				// at 1 and "Year" at 2, the result is Year with modifyIndex 2.
				int modifyIndex = -1;
				int zIndex = -1;
				foreach (galrarix.Query.Command.FilterItem parentFilterItem in _parentQueryItem.filter.items)
				{
					zIndex++;

					if (parentFilterItem.codePath.Contains("/")) continue;
					superFilterItem = parentFilterItem;
					modifyIndex = zIndex;

					if (parentFilterItem.name.Length == 0)
					{
						galrarix.Types.Query.Resolver.Sender supersender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.OutputExpression);
						string superstr = "{_AssignFilterNameToSuperField}";
						// QueryResolveValues names every unnamed top-level parent filter as a side
						// effect. The check on the next line therefore assigns superstr only if
						// this filter is still unnamed.
						modesWin.resolverDelegate.valueDelegate(supersender, ref superstr); // evaluate the {_AssignFilterNameToSuperField} via the resolver
						if (parentFilterItem.name.Length == 0) parentFilterItem.name = superstr;
					}
				}


				if (superFilterItem != null)
				{
					// The same index is used in the cloned query's filter list, which depends on
					// the clone keeping the parent's filter order. The clone was taken before
					// naming, so the name is copied across as well.
					var newfilteritemClone = dItem.queryItem.filter.items[modifyIndex];
					newfilteritemClone.items.Clear();
					// The filter's values are replaced by one placeholder. A filter named Year
					// gets "{@Year}", so the drill-through receives the parent's filter value.
					newfilteritemClone.items.Add(new galrarix.Query.Command.FilterValue("{@" + superFilterItem.name + "}"));
					newfilteritemClone.name = superFilterItem.name;
				}

				DisplayAll(dItem.code);
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryDrillThrough, "querybuilderdrillthrough");
		}

		/// <summary>
		/// Pre-resolves the parent's named filter and output placeholders, and answers the
		/// "{_AssignFilterNameToSuperField}" request by naming unnamed top-level filters. It
		/// returns true when the value comes back unchanged and false when it was replaced.
		/// </summary>
		public bool QueryResolveValues(galrarix.Types.Query.Resolver.Sender sender, ref string resolveThisValue)
		{
			// Resolve any Filter Object forms {@ or % before the resolver gets it....
			// Would normally do this in a call back but the {% are a problem

			string sentWasIs = resolveThisValue;
			if (resolveThisValue.Contains("{@") || resolveThisValue.Contains("{%"))
			{
				// Filter forms go first. The output resolver runs only if "{%" is still in the
				// text afterwards.
				galrarix.Query.Library.Filter.NamedFilterResolver(_parentQueryItem, null, ref resolveThisValue, true, false, false, false);
				if (resolveThisValue.Contains("{%")) galrarix.Query.Library.Filter.NamedOutputResolver(_parentQueryItem, ref resolveThisValue, null, true, true);
			}

			// Now see if there is one returned because we need to assign it's unique Output Name
			if (resolveThisValue.StartsWith("{_AssignFilterNameToSuperField}"))
			{
				// Every unnamed top-level filter gets a name, and the value becomes the last name
				// assigned.
				foreach (galrarix.Query.Command.FilterItem parentFilterItem in _parentQueryItem.filter.items)
				{
					if (!parentFilterItem.codePath.Contains("/") && parentFilterItem.name.Trim().Length == 0)
					{
						// The name comes from the filter description with invalid characters
						// groomed out and spaces removed. For example, "Sales Region" gives
						// "SalesRegion".
						parentFilterItem.name = galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Query.Library.Filter.GetDescription(parentFilterItem)).Replace(" ", "");
						foreach (galrarix.Query.Command.FilterItem searchItem in _parentQueryItem.filter.items)
						{
							// Each other filter already holding the same name, ignoring case, adds
							// one "2". For example, "SalesRegion" clashing with "salesregion"
							// becomes "SalesRegion2".
							if (!searchItem.codePath.Equals(parentFilterItem.codePath) && searchItem.name.Equals(parentFilterItem.name, StringComparison.OrdinalIgnoreCase))
							{
								parentFilterItem.name = parentFilterItem.name + "2";
							}
						}
						resolveThisValue = parentFilterItem.name;
					}
				}
			}
			// An unchanged value returns true, and any value replaced above returns false.
			return (sentWasIs.Equals(resolveThisValue));
		}

		/// <summary>
		/// Opens the query builder for the current entry, with the parent's filters and outputs
		/// offered as placeholders. It replaces the entry's query when the dialog returns OK, then
		/// rebuilds the split filter list and warns about hidden outputs.
		/// </summary>
		private void btEditQuery_Click(object sender, EventArgs e)
		{
			try
			{
				if (_drillItemEdit == null) return;
				// An entry with no query gets a clone of the parent query with its drill-throughs
				// removed.
				if (_drillItemEdit.queryItem == null)
				{
					_drillItemEdit.queryItem = _parentQueryItem.Clone();
					_drillItemEdit.queryItem.drill = null;
				}

				// Drill Throughs need to have the ability to resolve certain objects form the parent query.  i.e. {@Filters}
				galrarix.Windows.UserControls.QueryDefineAdditionalModes modesWin = new galrarix.Windows.UserControls.QueryDefineAdditionalModes();
				modesWin.drillThroughMode = true;
				modesWin.resolverDelegate = new galrarix.Types.Query.Resolver.Delegate(QueryResolveValues, "{", "'{", "{");
				modesWin.parentQueryItem = _parentQueryItem;

				// Add the Filters from the top level
				foreach (galrarix.Query.Command.FilterItem filterItem in _parentQueryItem.filter.items)
				{
					if (!filterItem.codePath.Contains("/") && filterItem.name.Length == 0)
					{
						galrarix.Types.Query.Resolver.Sender supersender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.OutputExpression);
						string superstr = "{_AssignFilterNameToSuperField}";
						modesWin.resolverDelegate.valueDelegate(supersender, ref superstr); // evaluate the {_AssignFilterNameToSuperField} via the resolver
						if (filterItem.name.Length == 0) filterItem.name = superstr;
					}

					if (filterItem.name.Length > 0)
					{
						modesWin.filterDropDown.Add(new galrarix.Windows.UserControls.QueryDefineFilterDropDownItem("{@" + filterItem.name + "}", galrarix.Query.Library.Filter.GetDescription(filterItem)));
						if (galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, _parentQueryItem.mode) == false)
						{
							modesWin.filterDropDown.Add(new galrarix.Windows.UserControls.QueryDefineFilterDropDownItem("{@" + filterItem.name + "2}", galrarix.Query.Library.Filter.GetDescription(filterItem))); // Allow a Range resolver to be used
						}
					}
				}

				// Add the outputs from the top level....these are named %
				foreach (galrarix.Query.Command.OutputItem outputItem in _parentQueryItem.output.items)
				{
					if (outputItem.hidden == false && outputItem.name.Length > 0)
					{
						modesWin.filterDropDown.Add(new galrarix.Windows.UserControls.QueryDefineFilterDropDownItem("{%" + outputItem.name + "}", galrarix.Query.Library.Output.GetCaption(_parentQueryItem, outputItem)));
					}
				}

				// This gives a title like "<QueryBuilder>: <QueryDrillThrough> D3 / Sales", with "
				// / title" added only when the entry has a title.
				modesWin.title = this.LanguageTextGet("QueryBuilder") + ": " + this.LanguageTextGet("QueryDrillThrough") + " " + _drillItemEdit.code;
				if (_drillItemEdit.title.Length > 0) modesWin.title = modesWin.title + " / " + _drillItemEdit.title;



				using (var dlg = new QueryMain(_gateway, _userSessionID, _drillItemEdit.queryItem, modesWin))
				{
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// The edited query replaces the entry's query only when the dialog returns
						// OK. Cancel leaves the old one in place.
						_drillItemEdit.queryItem = dlg._queryItem;
						// The current split filter text is captured before the combo is cleared so
						// it can be reselected by name.
						string previousSplitFilter = cbSplitFilter.Text;
						cbSplitFilter.Items.Clear();
						cbSplitFilter.Items.Add("<none>");
						foreach (galrarix.Query.Command.FilterItem filterItem in _drillItemEdit.queryItem.filter.items)
						{
							// Unlike DetailsDisplay, this rebuild leaves out filters of type Line.
							if (filterItem.type != galrarix.Query.Command.FilterType.Line && filterItem.name.Length != 0) cbSplitFilter.Items.Add(filterItem.name);
						}
						// `_displayMode` is false here, so selecting an item runs
						// cbSplitFilter_SelectedIndexChanged and stores the split name in the
						// entry. A split filter that no longer exists ends up stored as empty.
						cbSplitFilter.SelectedItem = cbSplitFilter.Items[0];
						foreach (var cbName in cbSplitFilter.Items)
						{
							if (cbName.ToString().Equals(previousSplitFilter, StringComparison.OrdinalIgnoreCase))
							{
								cbSplitFilter.SelectedItem = cbName;
								break;
							}
						}

						{ // Checks for incomplete Drill Through definition

							// Collects the parent outputs that a drill filter value refers to as
							// "{%Name}" but that may not be available at runtime.
							string filterNameString = "";
							foreach (galrarix.Query.Command.FilterItem filterItem in _drillItemEdit.queryItem.filter.items)
							{
								// ind is the 1-based position of the parent output, restarted for
								// each drill filter.
								int ind = 0;
								foreach (galrarix.Query.Command.OutputItem outputItem in _parentQueryItem.output.items)
								{
									if (_parentQueryItem.options != null)
									{
										// must consider suppressed (gags) like the hidden items so default to allowing for %XXX
										if (_parentQueryItem.options.clearRepeatingUpTo > 0)
										{
											ind++;
											// When clearRepeatingUpTo is set, outputs within the
											// first clearRepeatingUpTo are always checked, and
											// later ones only if hidden. For example, with 2,
											// outputs 1 and 2 are checked and output 3 only if
											// hidden.
											if (ind > _parentQueryItem.options.clearRepeatingUpTo && outputItem.hidden == false)
											{
												// Neither suppressed nor hidden
												continue;
											}
										}
										else
										{
											if (outputItem.hidden == false) continue;
										}
									}
									else
									{
										if (outputItem.hidden == false) continue;
									}

									//
									// All filter hidden items are subject to this requirement
									//

									foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
									{
										// Names are stored padded with spaces, and the Contains
										// test on " Name " skips repeats. For example, Region and
										// then Year give " Region , Year ".
										if (filterValue.value != null && filterValue.value.Contains("{%" + outputItem.name + "}") && !(filterNameString.Contains(" " + outputItem.name + " ")))
										{
											if (filterNameString.Length > 0) filterNameString = filterNameString + ",";
											filterNameString = filterNameString + " " + outputItem.name + " ";
										}
									}
								}
							}



							// This runs whether or not a warning follows, so the parent query may
							// gain a new Options object after any OK.
							if (_parentQueryItem.options == null) _parentQueryItem.options = new galrarix.Query.Command.Options();

							if (filterNameString.Length > 0)
							{
								// The wording depends on whether repeating values are suppressed
								// in the parent.
								if (_parentQueryItem.options.clearRepeatingUpTo > 0)
								{
									MessageBox.Show("Some Drill Through filters are referencing hidden or suppressed outputs of the parent query.  These may not function correctly as the parent output values are not always available at runtime to pass into the Drill Through filters.  Please use Obscure instead of Hide or created a separate Obscured output for these outputs names: " + filterNameString.Replace("  ", " "), "Filters reference hidden or suppressed outputs!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								}
								else
								{
									MessageBox.Show("Some Drill Through filters are referencing hidden outputs of the parent query.  These may not function correctly as the parent output values are not always available at runtime to pass into the Drill Through filters.  Please use Obscure instead of Hide on these outputs names: " + filterNameString.Replace("  ", " "), "Filters reference hidden outputs!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								}

							}

						}
					}
				}
				GC.Collect(); // Get rid of this window

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}

		}

		/// <summary>
		/// The stored code is trimmed and groomed of invalid characters, and the row text follows
		/// it. The text box itself keeps what the user typed.
		/// </summary>
		private void txCode_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) return;
				_drillItemEdit.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txCode.Text.Trim());
				if (lvDrillList.SelectedItems.Count > 0) lvDrillList.SelectedItems[0].Text = _drillItemEdit.code;

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void txTitle_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) return;
				// The title is trimmed at both ends and shown in the row's second column.
				_drillItemEdit.title = txTitle.Text.Trim();
				if (lvDrillList.SelectedItems.Count > 0) lvDrillList.SelectedItems[0].SubItems[1].Text = _drillItemEdit.title;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Maps index 0, 1 and 2 to "Overlay", "NewTab" and "SameTab". No selection (index -1)
		/// stores an empty string.
		/// </summary>
		private void cbOpenAs_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) _drillItemEdit = new galrarix.Query.Command.DrillItem();

				switch (cbOpenAs.SelectedIndex)
				{
					case 0: _drillItemEdit.openAs = "Overlay"; break;
					case 1: _drillItemEdit.openAs = "NewTab"; break;
					case 2: _drillItemEdit.openAs = "SameTab"; break;
					default: _drillItemEdit.openAs = ""; break;
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}

		}

		/// <summary>
		/// Shows the query options or the link panel to match the chosen type and writes
		/// contentType. It also resets the selected row's image. DetailsDisplay calls it directly,
		/// and it has no `_displayMode` check.
		/// </summary>
		private void cbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (_drillItemEdit == null) _drillItemEdit = new galrarix.Query.Command.DrillItem();

				switch (cbType.SelectedIndex)
				{
					case 0:
						btEditQuery.Visible = true;
						gpLinkURL.Visible = false;
						grDetailQueryOptions.Visible = true;
						_drillItemEdit.contentType = galrarix.Query.Command.DrillItem.ContentType.Query;
						break;
					case 1:
						btEditQuery.Visible = false;
						gpLinkURL.Visible = true;
						// The link group sits elsewhere in the designer layout, so it is moved
						// onto the options group's position.
						gpLinkURL.Top = grDetailQueryOptions.Top;
						gpLinkURL.Left = grDetailQueryOptions.Left;
						grDetailQueryOptions.Visible = false;
						_drillItemEdit.contentType = galrarix.Query.Command.DrillItem.ContentType.Link;

						// URL....might as well give some hints
						if (_drillItemEdit.linkUrlBase.Trim().Length == 0 && _drillItemEdit.linkUrlParams.Trim().Length == 0)
						{
							// new
							txLinkUrl.Text = "http://www.google.com/search";
							txLinkUrlParam.Text = "?q=jalraNex&fieldcode={%outputName}";
						}

						break;
					default:
						btEditQuery.Visible = true;
						gpLinkURL.Visible = false;
						_drillItemEdit.contentType = galrarix.Query.Command.DrillItem.ContentType.Query;
						break;
				}


				// Set it
				if (lvDrillList.SelectedItems.Count > 0)
				{
					// The image key is cleared first and then set from the content type, as in
					// DisplayAll.
					lvDrillList.SelectedItems[0].ImageKey = "";
					switch (_drillItemEdit.contentType)
					{
						case galrarix.Query.Command.DrillItem.ContentType.Query:
							lvDrillList.SelectedItems[0].ImageKey = "DrillThrough";
							break;
						case galrarix.Query.Command.DrillItem.ContentType.Link:
							lvDrillList.SelectedItems[0].ImageKey = "DrillThroughLink";
							break;
						default:
							lvDrillList.SelectedItems[0].ImageKey = "DrillThrough";
							break;
					}
				}




			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void txLinkURL_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) return;
				// The base URL is stored untrimmed and shown in the row's details column, where
				// link entries show their URL.
				_drillItemEdit.linkUrlBase = txLinkUrl.Text;
				if (lvDrillList.SelectedItems.Count > 0) lvDrillList.SelectedItems[0].SubItems[2].Text = _drillItemEdit.linkUrlBase;

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void txLinkUrlParam_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) return;
				// The parameters are stored untrimmed, and the row is not updated because link
				// rows show only the base URL.
				_drillItemEdit.linkUrlParams = txLinkUrlParam.Text;
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void lvDrillList_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{


				// `_drillItemEdit` is cleared first, so with no selected row nothing stays in edit
				// and the details are blanked.
				_drillItemEdit = null;
				if (lvDrillList.SelectedItems.Count > 0)
				{
					_drillItemEdit = lvDrillList.SelectedItems[0].Tag as galrarix.Query.Command.DrillItem;
					ItemEdit(_drillItemEdit);
				}
				else DetailsClear();
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Swaps the selected entry with the one above. The clones replace the original objects in
		/// the list, and the rebuild points the rows' Tags at the clones. For example, with
		/// selection 2, entries 1 and 2 swap, and the moved entry stays selected by its code.
		/// </summary>
		private void ItemMoveUp()
		{
			//exists same....make copy
			if (lvDrillList.SelectedItems.Count == 1)
			{
				int sel = lvDrillList.SelectedItems[0].Index;
				// The first row cannot move up.
				if (sel <= 0) return;
				var cloneItema = _parentQueryItem.drill.items[sel - 1].Clone();
				var cloneItemb = _parentQueryItem.drill.items[sel].Clone();
				_parentQueryItem.drill.items[sel - 1] = cloneItemb;
				_parentQueryItem.drill.items[sel] = cloneItema;
				DisplayAll(cloneItemb.code);
			}
		}

		private void ItemMoveDown()
		{
			//exists same....make copy
			if (lvDrillList.SelectedItems.Count == 1)
			{
				int sel = lvDrillList.SelectedItems[0].Index;
				// The last row cannot move down.
				if (sel >= _parentQueryItem.drill.items.Count - 1) return;
				var cloneItema = _parentQueryItem.drill.items[sel + 1].Clone();
				var cloneItemb = _parentQueryItem.drill.items[sel].Clone();
				_parentQueryItem.drill.items[sel + 1] = cloneItemb;
				_parentQueryItem.drill.items[sel] = cloneItema;
				DisplayAll(cloneItemb.code);
			}
		}

		/// <summary>
		/// Makes the given entry the one being edited and fills the details. A null entry is
		/// ignored.
		/// </summary>
		private void ItemEdit(galrarix.Query.Command.DrillItem drillItem)
		{
			try
			{
				if (drillItem == null) return;
				_drillItemEdit = drillItem;
				DetailsDisplay();
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void ItemDelete(galrarix.Query.Command.DrillItem drillItem)
		{
			try
			{
				if (drillItem == null) return;
				// Only Yes deletes. No and Cancel both leave the entry in place.
				if (MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", drillItem.code), LanguageTextGet("Delete"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
				_parentQueryItem.drill.Remove(drillItem);
				_drillItemEdit = null;
				DetailsClear();
				DisplayAll("");

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Handles the list view's context menu by the clicked item's Name, using the single
		/// selected row's entry where one is needed.
		/// </summary>
		private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Handle Context Menu for the list view
			try
			{
				string name = e.ClickedItem.Name;
				((ContextMenuStrip)sender).Close();
				Application.DoEvents();  // Force the Close...

				galrarix.Query.Command.DrillItem dItem = null;
				if (lvDrillList.Items.Count > 0 && lvDrillList.SelectedItems.Count == 1)
				{
					dItem = lvDrillList.SelectedItems[0].Tag as galrarix.Query.Command.DrillItem;
				}


				switch (name)
				{
					case "ItemNew":
						btNew_Click(null, null);
						break;
					case "ItemDelete":
						ItemDelete(dItem);
						break;
					case "ItemEdit":
						ItemEdit(dItem);
						// Opens the query builder for the entry whatever its type, since
						// btEditQuery_Click checks only for a missing entry.
						btEditQuery_Click(null, null);
						break;
					case "ItemClone":
						// Unlike btSideClone_Click, this copy is not opened for editing, and its
						// title suffix has a space before the bracket.
						var cloneItem = dItem.Clone();
						cloneItem.ID = Guid.NewGuid();

						DetailsClear();

						string code = "";
						for (int j = 1; j < 1000; j++)
						{
							code = "D" + j.ToString();
							bool ex = false;
							foreach (galrarix.Query.Command.DrillItem ddItem in _parentQueryItem.drill.items)
							{
								if (ddItem.code.ToLower().Equals(code.ToLower()))
								{
									ex = true;
									break;
								}
							}
							if (ex == false) break; // Found a free code
						}

						cloneItem.code = code;
						cloneItem.title = cloneItem.title + " (" + LanguageTextGet("DataCopy") + ")";
						_parentQueryItem.drill.Add(cloneItem);
						DisplayAll(cloneItem.code);
						break;
					case "ItemMoveUp":
						ItemMoveUp();
						break;
					case "ItemMoveDown":
						ItemMoveDown();
						break;

				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Builds a new context menu on every mouse-up and assigns it to the list view. New is
		/// always offered. Edit, Clone and Delete appear only with exactly one row selected, and
		/// the move items only when more than one row exists.
		/// </summary>
		private void lvDrillList_MouseUp(object sender, MouseEventArgs e)
		{
			// Context menu
			try
			{
				ContextMenuStrip myContextMenu = lvDrillList.ContextMenuStrip;
				myContextMenu = new ContextMenuStrip();
				myContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenu_ItemClicked);
				lvDrillList.ContextMenuStrip = myContextMenu;

				myContextMenu.Items.Clear();

				galrarix.Library.DpiScaling.ResizeMenu(this, myContextMenu);

				myContextMenu.ImageList = imageListMain;
				galrarix.Windows.Library.Menu.ItemAdd(myContextMenu, "ItemNew", LanguageTextGet("ItemNew"), "New");

				if (lvDrillList.Items.Count > 0 && lvDrillList.SelectedItems.Count == 1)
				{
					galrarix.Windows.Library.Menu.ItemAdd(myContextMenu, "ItemEdit", LanguageTextGet("Edit"), "Window_Edit");
					galrarix.Windows.Library.Menu.ItemAdd(myContextMenu, "ItemClone", LanguageTextGet("ItemClone"), "Copy");
					galrarix.Windows.Library.Menu.ItemAdd(myContextMenu, "", "--"); // Separator
					galrarix.Windows.Library.Menu.ItemAdd(myContextMenu, "ItemDelete", LanguageTextGet("Delete"), "Delete");
					if (lvDrillList.Items.Count > 1)
					{
						galrarix.Windows.Library.Menu.ItemAdd(myContextMenu, "ItemMoveUp", LanguageTextGet("ItemMoveUp"), "Navigate_Up");
						galrarix.Windows.Library.Menu.ItemAdd(myContextMenu, "ItemMoveDown", LanguageTextGet("ItemMoveDown"), "Navigate_Down");
					}
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Builds a list of placeholders the user can insert into the target box. The chosen tag
		/// replaces the box's current selection, or is inserted at the caret. titleMode hides the
		/// REST address entry.
		/// </summary>
		private void ReferenceLookup(TextBox target, bool titleMode)
		{
			try
			{
				// Because the reference could be on another tab we need to handle generically so look for common objects

				var items = new List<galrarix.Windows.Lookup.Item>();

				if (titleMode == false)
				{
					items.Add(new galrarix.Windows.Lookup.Item("", "REST Service Base URL Address", "Service", "{*Service.Rest.Address}"));
				}

				// Holds every parent filter placeholder joined into one string. The drill query's
				// filters are checked against it by substring so the same placeholder is not
				// listed twice. For example, a parent Year adds "{@Year}", and a drill filter
				// named Year is then skipped.
				string filterCheck = "";
				if (_parentQueryItem != null)
				{
					foreach (galrarix.Query.Command.OutputItem outputItem in _parentQueryItem.output.items)
					{
						if (outputItem.name.Length > 0)
						{
							string lookupItem = "{%" + outputItem.name + "}";
							items.Add(new galrarix.Windows.Lookup.Item("", galrarix.Query.Library.Output.GetCaption(_parentQueryItem, outputItem) + " " + lookupItem, "Attribute", lookupItem));
						}
					}

					foreach (galrarix.Query.Command.FilterItem filterItem in _parentQueryItem.filter.items)
					{
						if (filterItem.name.Length > 0)
						{
							string lookupItem = "{@" + filterItem.name + "}";
							filterCheck = filterCheck + lookupItem;
							items.Add(new galrarix.Windows.Lookup.Item("", galrarix.Query.Library.Filter.GetDescription(filterItem, false) + " " + lookupItem, "Filter", lookupItem));

							if (galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, _parentQueryItem.mode) == false)
							{
								lookupItem = "{@" + filterItem.name + "2}";
								filterCheck = filterCheck + lookupItem;
								items.Add(new galrarix.Windows.Lookup.Item("", galrarix.Query.Library.Filter.GetDescription(filterItem, false) + " to value " + lookupItem, "Filter", lookupItem));
							}


						}
					}
				}
				if (_drillItemEdit != null && _drillItemEdit.queryItem != null)
				{
					foreach (galrarix.Query.Command.FilterItem filterItem in _drillItemEdit.queryItem.filter.items)
					{
						if (filterItem.name.Length > 0)
						{
							// Check for duplicates...might occur
							string lookupItem = "{@" + filterItem.name + "}";
							if (!filterCheck.Contains(lookupItem))
							{
								items.Add(new galrarix.Windows.Lookup.Item("", galrarix.Query.Library.Filter.GetDescription(filterItem, false) + " " + lookupItem, "Filter", lookupItem));
								// Whether a range form is offered is decided with the parent
								// query's mode, even for the drill query's filters.
								if (galrarix.Query.Library.Filter.SingleValuesOnly(filterItem, _parentQueryItem.mode) == false)
								{
									lookupItem = "{@" + filterItem.name + "2}";
									items.Add(new galrarix.Windows.Lookup.Item("", galrarix.Query.Library.Filter.GetDescription(filterItem, false) + " to value " + lookupItem, "Filter", lookupItem));
								}
							}
						}
					}
				}

				var lookupWin = new galrarix.Windows.Lookup.List(LanguageTextGet("LinkReferences"), items, null, _localization);
				if (lookupWin.ShowDialog() == DialogResult.OK)
				{
					// The selected item's tag, such as "{@Year}", replaces the selected text in
					// the target box.
					target.SelectedText = lookupWin._currentItem.tag.ToString();
				}

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btLinkUrlLookup_Click(object sender, EventArgs e)
		{
			try
			{
				ReferenceLookup(txLinkUrl, false);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }

		}

		private void btLinkUrlParamLookup_Click(object sender, EventArgs e)
		{
			try
			{
				ReferenceLookup(txLinkUrlParam, false);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }

		}

		/// <summary>
		/// The menu title lookup uses titleMode, so the REST address is not offered.
		/// </summary>
		private void btTitle_Click(object sender, EventArgs e)
		{

			try
			{
				ReferenceLookup(txTitle, true);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }

		}

		private void txReportTitle_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) return;
				// The report title is trimmed only at the end before it is stored.
				_drillItemEdit.titleReport = txReportTitle.Text.TrimEnd();

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btReportTitle_Click(object sender, EventArgs e)
		{
			try
			{
				ReferenceLookup(txReportTitle, true);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
		}

		private void btQueryParams_Click(object sender, EventArgs e)
		{

			try
			{
				// Uses titleMode, so the REST address entry is not offered for query parameters.
				ReferenceLookup(txQueryParams, true);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
		}

		private void txQueryParams_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Query Parameters
				if (_displayMode) return;
				if (_drillItemEdit == null) return;
				// Stores the parameters trimmed at the end, then rebuilds the row's details text
				// with the same split and parameter parts used in DisplayAll.
				_drillItemEdit.linkUrlParams = txQueryParams.Text.TrimEnd();
				if (lvDrillList.SelectedItems.Count > 0)
				{
					string detailInfo = "";
					if (_drillItemEdit.SplitOnFilterNameGet().Length > 0)
						detailInfo = LanguageTextGet("SplitQueryBasedOnFilters") + ": " + _drillItemEdit.SplitOnFilterNameGet();

					if (_drillItemEdit.linkUrlParams.Length > 0)
						detailInfo = detailInfo + " " + LanguageTextGet("DataParameters") + ": " + _drillItemEdit.linkUrlParams;


					lvDrillList.SelectedItems[0].SubItems[2].Text = detailInfo;
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void cbMedia_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) return;

				// Media is reset to Default first. If MediaSet throws, for example on a null
				// selection, the entry stays at Default.
				_drillItemEdit.media = galrarix.Query.Command.DrillItem.Media.Default;
				try
				{
					_drillItemEdit.MediaSet(cbMedia.SelectedItem.ToString());

				}
				catch
				{
					_drillItemEdit.media = galrarix.Query.Command.DrillItem.Media.Default;
				}


			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void cbSplitFilter_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (_displayMode) return;
				if (_drillItemEdit == null) return;

				_drillItemEdit._splitOnFilterName = "";
				try { _drillItemEdit._splitOnFilterName = cbSplitFilter.SelectedItem.ToString().Replace("<none>", ""); }
				catch { _drillItemEdit._splitOnFilterName = ""; }

				if (lvDrillList.SelectedItems.Count > 0)
				{
					string detailInfo = "";
					if (_drillItemEdit.SplitOnFilterNameGet().Length > 0)
						detailInfo = LanguageTextGet("SplitQueryBasedOnFilters") + ": " + _drillItemEdit.SplitOnFilterNameGet();

					if (_drillItemEdit.linkUrlParams.Length > 0)
						detailInfo = detailInfo + " " + LanguageTextGet("DataParameters") + ": " + _drillItemEdit.linkUrlParams;


					lvDrillList.SelectedItems[0].SubItems[2].Text = detailInfo;
				}

			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btSideNew_Click(object sender, EventArgs e)
		{
			// The side button runs the same path as the New button.
			btNew_Click(null, null);
		}

		private void btSideDelete_Click(object sender, EventArgs e)
		{
			// Delete what is selected....
			try
			{
				galrarix.Query.Command.DrillItem dItem = null;
				if (lvDrillList.Items.Count > 0 && lvDrillList.SelectedItems.Count == 1)
				{
					dItem = lvDrillList.SelectedItems[0].Tag as galrarix.Query.Command.DrillItem;
				}
				else
				{
					return;
				}
				ItemDelete(dItem);
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btSideMoveUp_Click(object sender, EventArgs e)
		{
			try
			{
				ItemMoveUp();
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void btSideMoveDown_Click(object sender, EventArgs e)
		{
			try
			{
				ItemMoveDown();
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Lets the Shown handler apply its DPI fix only once.
		/// </summary>
		bool _displayDone = false;
		//***** Repeated from Main.cs...since other windows have been opened, the page might need to be refreshed
		private void QueryDrillThrough_Shown(object sender, EventArgs e)
		{
			// Call only once
			if (_displayDone == true) return;
			_displayDone = true;

			// Applies the DPI scaling fix once, with btOK and gpDetails passed to the helper.
			galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btOK, gpDetails); // Somehow the OK Button needs chaining as the other one is dynamically sized?
		}

		private void lvDrillList_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				// A double-click opens the query builder only when an entry is being edited and it
				// is of type Query. Link entries are ignored.
				if (lvDrillList.SelectedItems.Count > 0 && _drillItemEdit != null && _drillItemEdit.contentType == galrarix.Query.Command.DrillItem.ContentType.Query)
				{
					btEditQuery_Click(null, null);
				}
			}
			catch (Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
	}
}
