/*
 * Turns a context-menu command name and its tag into an action on the query editor. Filter and
 * output commands change the filter grid, the output grid or the selection tree. Other commands
 * open modal windows, and most of these first read the current query through QueryItemGet to get
 * its service code. Toggle commands flip a display flag on the control and, for some, save user
 * options and redraw the selection tree. Favorites are kept in the string _favoritesList and
 * mirrored in the tree node _favNode, both tied to the query's product and table. The "_favorites"
 * tag on that node is also how "OutputAddAll" knows it was opened from the Favorites branch.
 */
namespace galrarix.Windows.UserControls
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Linq;
	using System.Security.Cryptography;
	using System.ServiceModel;

    using galrarix;
	using galrarix.Debug;
	using galrarix.Gateway;
	using galrarix.Query.Command;
	using galrarix.Schema.Field;
	using galrarix.Windows.Library;
	using galrarix.Windows.Lookup;
	using galrarix.Windows.Query;
	using galrarix.Windows.Misc;
    using galrarix.Query;
    using galrarix.Query.Library;
    using galrarix.Types.Field;
    using galrarix.Library;
    using galrarix.Types;
    using galrarix.Query.Editor;
    using galrarix.Eval;
    using Item = galrarix.Query.Command.Item;

    public partial class QueryDefine : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Dispatches one command by menuName. The type of passTag depends on the command: a
		/// SelectionItem for tree nodes, an int row index for grid rows, a string code path for the
		/// locate commands, and a FilterItem or OutputItem for field info. A tag of the wrong type
		/// makes an (int) or (SelectionItem) cast throw, and the outer handler logs that.
		/// </summary>
		private void ContextMenuExecute      (string menuName, object passTag)
		{
			// Any exception from any case ends up in the single catch at the bottom. There it is
			// logged with the type and method name, and the method returns normally, so the menu
			// never passes an error to its caller.
			try
			{
				// Shared across the cases. Each case that uses it sets it from passTag before
				// reading it.
				SelectionItem       selectionItem     = null;
				// Holds the grid row returned by FilterAddItem. A negative value means no row was
				// added.
				int                 index             = -1;
				
				switch (menuName)
                {
                    // The three custom-field commands differ only in the two flags passed on. Edit
                    // passes (false, false), add passes (true, false), and add-join passes (true,
                    // true).
                    case "SelectCustomFieldEdit":
                        {
                            selectionItem = (SelectionItem)passTag;
                            CustomFieldAddEdit(selectionItem, false, false);
                        }
                        break;

                    case "SelectCustomFieldAdd":
                        {
                            selectionItem = (SelectionItem)passTag;
                            CustomFieldAddEdit(selectionItem, true, false);
                        }
                        break;

                    case "SelectCustomJoinAdd":
                        {
                            selectionItem = (SelectionItem)passTag;
                            CustomFieldAddEdit(selectionItem, true, true);
                        }
                        break;

					// File and clipboard opens share QueryOpenFile, and the boolean picks the
					// clipboard. The save pair below works the same way.
					case "QueryOpenFile"                   : QueryOpenFile                     (false);                                               break;
					case "QueryOpenClipboard"              : QueryOpenFile                     (true);                                                break;
					case "QueryOpenPublisher"              : QueryOpenPublisher                ();                                                    break;

					case "QuerySaveFile"                   : QuerySaveFile                     (false);                                               break;
					case "QuerySaveClipboard"              : QuerySaveFile                     (true);                                                break;

					case "QueryPublish"                    : QueryPublish                      ();                                                    break;

					case "QueryDrillThrough"               : QueryDrillThrough                 ();                                                    break;
					// Left out: no menu entry builds this command and its window is not in the repository.
					// case "QueryDrillToReport"              : QueryDrillToReport                ();                                                    break;
					// Left out: no menu entry builds this command and its window is not in the repository.
					// case "QueryWritebackTo"                : QueryWritebackTo                  ();                                                    break;

					// Left out: its window is not in the repository.
					// case "QueryWebTableSnapshotConfig"     : QueryWebTableSnapshotConfig       ();                                                    break;
					
					case "GlobalProperties"                :
						{
							// The new Item is replaced by the out parameter of QueryItemGet. The
							// query is read with both flags true, as in the other windows that
							// take the whole item.
							Item                item              = new Item();
							QueryItemGet(out item, true, true);
							// The window gets only the service code of the current query, together
							// with the gateway, session and localization.
							GlobalProperties    vbwGlobalProperties    = new GlobalProperties(_gateway, _userSessionID, item.serviceCode, _localization);
							vbwGlobalProperties.ShowDialog();
						}
						break;

					case "DesktopShortCuts"                :
                        {
                            galrarix.Windows.Library.Menu.DesktopShortCuts(_localization);
                        }
                        break;

                    case "SellarenlisedQuery"               :
						{
							Item                queryItem              = new Item();
							QueryItemGet(out queryItem, true, true);
							// The using block disposes the window as soon as its modal loop ends.
							// Disposal happens even if ShowDialog throws.
							using (galrarix.Windows.SellarenlisedQuery.Database sellarenlisedQuery = new galrarix.Windows.SellarenlisedQuery.Database(_gateway, _userSessionID, queryItem.serviceCode, queryItem))
							{
								// Hides the window three parents up while the modal dialog is
								// open, then shows it again afterwards. This needs the control to
								// sit at least three levels deep. If an exception is thrown
								// between Hide and Show, that ancestor stays hidden.
								this.Parent.Parent.Parent.Hide();
								sellarenlisedQuery.ShowDialog();
								this.Parent.Parent.Parent.Show();
							}
							// Asks for a full garbage collection after the dialog is disposed. The
							// same call follows each modal window in this method.
							GC.Collect();
						}
						break;

					case "SellarenlisedQueryConvert"        :
						{
							Item                sourceQueryItem        = new Item();
							// The title is built once from two localized texts and used by both
							// message boxes.
							string              title                  = LanguageTextGet("SellarenlisedQuery") + " - " + LanguageTextGet("Convert");
							// Cancelling the first prompt skips everything. OK shows an
							// information box and then opens the dialog in table-selection mode.
							if (MessageBox.Show(LanguageTextGet("SellarenlisedQueryConvertPrompt"), title, MessageBoxButtons.OKCancel) == DialogResult.OK)
							{
								MessageBox.Show(LanguageTextGet("DatabaseThenTableSelect"), title, MessageBoxButtons.OK, MessageBoxIcon.Information);
								
								// Unlike the cases above, the query is read with both flags false
								// before the dialog is built from it.
								QueryItemGet(out sourceQueryItem, false, false);
								using (galrarix.Windows.SellarenlisedQuery.Database sellarenlisedQuery = new galrarix.Windows.SellarenlisedQuery.Database(_gateway, _userSessionID, sourceQueryItem.serviceCode, sourceQueryItem))
								{
									// Must be set before ShowDialog so the dialog opens in
									// table-selection mode. In that mode it fills
									// _selectTableUniqueCode.
									sellarenlisedQuery._selectTableMode = true;
									// Goes on only when the user confirmed and a table code was
									// actually chosen. An empty code is treated as no choice.
									if (sellarenlisedQuery.ShowDialog() == DialogResult.OK && sellarenlisedQuery._selectTableUniqueCode.Length > 0)
									{
										GC.Collect();
										
										string          targetUniqueCode       = sellarenlisedQuery._selectTableUniqueCode;
										
										// Left out: the conversion of a query to the chosen cached table is not in the repository.
										// QuerySellarenlisedQueryConvert(sourceQueryItem, targetUniqueCode);
									}
								}
							}
							GC.Collect();
						}
						break;

					case "ReportRows"                      :
						{
							Item                item                   = new Item();
							QueryItemGet(out item, true, true);
							// Unlike the other windows, this one receives the whole query item as
							// well as its service code.
							using (galrarix.Windows.Lookup.ReportRows reportRows = new galrarix.Windows.Lookup.ReportRows(_gateway, _userSessionID, item, item.serviceCode))
							{
								this.Parent.Parent.Parent.Hide();
								reportRows.ShowDialog();
								this.Parent.Parent.Parent.Show();
							}
							GC.Collect();
						}
						break;

					case "FormDesigner"                    :
						{
							Item                item                   = new Item();
							QueryItemGet(out item, true, true);
							// Same hide, show and collect pattern as the windows above, this time
							// with the localization object passed in.
							using (galrarix.Windows.Lookup.FormDesigner formDesigner = new galrarix.Windows.Lookup.FormDesigner(_gateway, _userSessionID, item.serviceCode, _localization))
							{
								this.Parent.Parent.Parent.Hide();
								formDesigner.ShowDialog();
								this.Parent.Parent.Parent.Show();
							}
							GC.Collect();
						}
						break;

					// Left out: no menu entry builds this command and the union window is not in the repository.
					// case "QueryUnions"                     : QueryUnions(); break;

					case "QueryCascade"                    : QueryCascade                      ();  break;

                    case "QueryCascadeDelete":
                        {
                            // Nothing happens when the query has no cascade. If it has one, only a
                            // Yes answer removes it, and No or Cancel leave it in place.
                            if (_queryItem.cascade != null && MessageBox.Show(LanguageTextGet("DeleteItemAreYouSureConfirm"), LanguageTextGet("CascadeQuery"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // Clears the cascade, hides its button and reruns the resize
                                // handler so the layout closes the gap left by the hidden button.
                                _queryItem.cascade = null;
                                btQueryCascade.Visible = false;
                                QueryDefine_Resize(null, null);
                            }
                        }
                        break;

					case "QueryFilterMap"                  :
						{
							QueryFilterMap();
						}
						break;

					case "QueryAnnotations"                :
						{
							QueryAnnotations();
						}
						break;

					case "FilterAdd"                       :
						{
							selectionItem = (SelectionItem)passTag;
							// The true argument is passed to the check. If the check fails, no row
							// is added.
							if (FilterAddCheck(selectionItem, true) == false)
							{
								return;
							}
							// Adds the selection as a Normal filter and returns the new row index.
							// A negative index means nothing was added, so the method returns
							// without moving focus.
							index = FilterAddItem(gridFilter, FilterCategory.Normal, selectionItem);
							if (index < 0)
							{
								return;
							}
							// Moves the current cell to the fourth column of the new row.
							gridFilter.CurrentCell = gridFilter.Rows[index].Cells[3];
						}
						break;

					case "FilterDelete"                    :
						{
                            // passTag is the row index of the filter. The grid's ContextMenu is
                            // set to null afterwards, as it is in the special-filter cases below.
                            FilterDeleteItem(gridFilter, (int)passTag);
                            gridFilter.ContextMenu = null;
                        }
                        break;


					// Left out: no menu entry builds these commands and what each lookup does is not in the code.
					// case "FilterLookupField"               : FilterLookupField               (gridFilter, gridOutput, tvSelection, (int)passTag); gridFilter.ContextMenu = null; break;
					// case "FilterLookupMode"                : FilterLookupMode                (gridFilter, gridOutput, tvSelection, (int)passTag); gridFilter.ContextMenu = null; break;
					// case "FilterLookupProduct"             : FilterLookupProduct             (gridFilter, gridOutput, tvSelection, (int)passTag); gridFilter.ContextMenu = null; break;
					// case "FilterLookupTable"               : FilterLookupTable               (gridFilter, gridOutput, tvSelection, (int)passTag); gridFilter.ContextMenu = null; break;

                    // -- Special Filters ---------------------------------------------------------------------------------------------
                                                          
                    case "FilterSpecialTopNo"              :
                        {
                            // Each special filter passes a fixed parameter name to
                            // FilterLookupTableParam for the row in passTag. The cases differ only
                            // in that name, and each clears the grid's ContextMenu afterwards.
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysTopNo");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialTopPerc"            :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysTopPerc");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialSupZeroRows"        :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysSupZeroRows");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSecurityRolesApply"        :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysSecRolesApply");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSecurityRolesCat"          :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysSecRolesCat");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSecurityRolesGroup"        :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysSecRolesGroup");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSecurityRolesUniqueCode"   :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysSecRolesUniqueCode");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialSupRepCols"         :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysSupRepCols");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterService"      :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldService");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterText"         :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldString");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterSplit"        :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldSplit");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterMediaType"    :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldMediaType");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterTableRedirect"  :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldTableRedirect");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterPublisherRedirect"  :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldPublisherRedirect");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterSqlWithNoLock"  :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldSqlNoLock");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialOutputShowObscured" :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldOutputShowObscured");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialOutputHide"         :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldOutputHide");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialOutputSort"      :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldOutputSort");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialOutputSelected"     :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldOutputSelected");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialLookupDescGet"      :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldLookupDescGet");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialLookupCodeDescGet"  :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldLookupCodeDescGet");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialSubQuerySuppress"   :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldSubQuerySuppress");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialQuerySuppress"      :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldQuerySuppress");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialTimeTakenSeconds"  :
                        {
                            // Unlike the other special filters, this one does not touch the grid.
                            // It flips a flag on the gateway's query object, so choosing it twice
                            // restores the earlier state, and it leaves the ContextMenu as it is.
                            _gateway.query._queryReturnTimeTaken = !_gateway.query._queryReturnTimeTaken;
                        }
                        break;

                    case "FilterSpecialFilterNumber"       :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldNumber");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterDate"         :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldDate");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterDateTime"     :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldDateTime");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterDateTimeUTC"  :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldDateTimeUTC");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterPeriod"       :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldPeriod");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterYear"         :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldYear");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterYearMonth"    :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldYearMonth");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterMonth"        :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldMonth");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterDayOfMonth"   :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldDayOfMonth");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterWeekday"      :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldWeekday");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterTime"         :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldTime");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterYesNo"        :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldYesNo");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    case "FilterSpecialFilterPassword"     :
                        {
                            FilterLookupTableParam(gridFilter, gridOutput, tvSelection, (int)passTag, "__sysFldPassword");
                            gridFilter.ContextMenu = null;
                        }
                        break;

                    // -- End Special Filters -----------------------------------------------------------------------------------------

					case "CustomTables"                     :
						{			
							// Custom tables are not opened while _drilldownOutputsMode is set. The
							// return also skips the shared error handler.
							if (_drilldownOutputsMode == true)
							{
								return;
							}
							Item                        item;
							QueryItemGet(out item, false, false);
							// The dialog gets only the service code of the query read with both
							// flags false.
							CustomTables                customTables      = new CustomTables(_gateway, _userSessionID, item.serviceCode);
							customTables.ShowDialog();
							GC.Collect();
						}
						break;

                    case "CompanySecurityRoles"                 :
						{
							// Same drill-down guard as CustomTables, so in that mode the window
							// never opens.
							if (_drilldownOutputsMode)
							{
								return;
							}
							Item                        item;
							QueryItemGet(out item, false, false);
							// The window is created before the code path is looked up, so the
							// lookup can write defaults into it.
							QuerySecurityRoles          securityRoles     = new QuerySecurityRoles(_userSessionID, item.serviceCode, _gateway, _localization);
							
							try
							{
								galrarix.Types.Field.ItemTechInfo        itemTechInfo;
								// Asks the schema gateway for technical info on the query's table,
								// with empty GUIDs for both ids. On success the returned code
								// paths become the dialog default and are stored in
								// _securityRolesCodePath.
								if (_gateway.schema.table.field.GetTechInfo(_userSessionID, item, Guid.Empty, Guid.Empty, out itemTechInfo))
								{
									securityRoles._defaultCodePath = itemTechInfo.securityRolesCodePaths;
									_securityRolesCodePath = itemTechInfo.securityRolesCodePaths;
								}
							}
							catch{}
							
							// Used when the lookup failed, threw or returned no paths. The default
							// is the product code followed by two empty parts. For example,
							// product code "GL" gives "[GL,,]".
							if (securityRoles._defaultCodePath.Length == 0)
							{
								securityRoles._defaultCodePath = "[" + item.productCode + ",,]";
								_securityRolesCodePath = securityRoles._defaultCodePath;
							}
							// When security roles are suppressed, the case stops here.
							// _securityRolesCodePath has still been set above, but no dialog is
							// shown.
							if (_modes.securityRolesSuppress) { break; }
							securityRoles._startWithCodePath = "[" + item.productCode + ",,]";
							securityRoles.ShowDialog();
							GC.Collect();
						}
						break;

					// "SecurityRoles" falls through to "SecurityRolesCreate". They share all steps
					// except the EditSetup call further down.
					case "SecurityRoles"                        :

					case "SecurityRolesCreate"                  :
						{
							if (_drilldownOutputsMode == true)
							{
								return;
							}
							Item                        queryItem;
							QueryItemGet(out queryItem, false, false);
							QuerySecurityRoles          securityRole      = new QuerySecurityRoles(_userSessionID, queryItem.serviceCode, _gateway, _localization);
							// A tag that is not a SelectionItem gives null. The field-specific
							// defaults are then skipped, and the dialog opens with no start path.
							selectionItem                                 = passTag as SelectionItem;

							if (selectionItem != null)
							{
								try
								{
									// Counts the slashes in the code path by comparing its length
									// with and without them. With more than one slash, the query's
									// table code is replaced by the field's own table code before
									// the lookup. For example, "A/B/C" has two slashes and
									// switches the table, while "A/B" has one and keeps it.
									if (selectionItem.CodePath.Length - selectionItem.CodePath.Replace("/", "").Length > 1)
									{
										queryItem.tableCode = selectionItem.field.tableCode;
									}

									galrarix.Types.Field.ItemTechInfo        itemTechInfo;
									// Same lookup as for company roles, but the field's ID is
									// passed as the second GUID. Any exception is swallowed, which
									// leaves the default path empty so the fallback below applies.
									if (_gateway.schema.table.field.GetTechInfo(_userSessionID, queryItem, Guid.Empty, selectionItem.field.ID, out itemTechInfo))
									{
										securityRole._defaultCodePath = itemTechInfo.securityRolesCodePaths;
										_securityRolesCodePath = itemTechInfo.securityRolesCodePaths;
									}
								}
								catch
								{
								}
							
								if (securityRole._defaultCodePath.Length == 0)
								{
									// The fallback is built from product, field table and field
									// code with slashes removed. For example, product "GL", table
									// "TRN" and field code "/AMT" give "[GL,TRN,AMT]".
									securityRole._defaultCodePath = "[" + queryItem.productCode + "," + selectionItem.field.tableCode + "," + selectionItem.field.code.Replace("/", "") + "]";
									_securityRolesCodePath = securityRole._defaultCodePath;
								}
							}
							
							// Suppression stops before the dialog is shown, but only after
							// _securityRolesCodePath has been updated.
							if (_modes.securityRolesSuppress) {break;}

							// Get the start up code path from the column the user opened the code path from.
							if (selectionItem != null)
							{
								// The start path uses the same three-part form as the fallback
								// default, even when the tech-info lookup supplied a different
								// default.
								securityRole._startWithCodePath = "[" + queryItem.productCode + "," + selectionItem.field.tableCode + "," + selectionItem.field.code.Replace("/", "") + "]";
								if (menuName.Equals("SecurityRolesCreate"))
								{
									// Only the create command puts the dialog into edit setup for
									// the chosen field before it is shown.
									securityRole.EditSetup(true, selectionItem.field.ID, selectionItem.field.code, queryItem, null, false);
								}
							}
							securityRole.ShowDialog();
							GC.Collect();
						}
						break;


					case "FilterOptions"                    :
						{
							// Opens the attribute lookup for the filter row in passTag.
							FilterLookupAttributes(gridFilter, gridOutput, tvSelection, (int)passTag);
						}
						break;

					// Both rename commands go to FilterRename and differ only in the final flag.
					// The hide pair below works the same way with FilterHideShow.
					case "FilterRenameDesc"                 : FilterRename             (gridFilter, gridOutput, tvSelection, (int)passTag, true);  break;
					case "FilterRenameName"                 : FilterRename             (gridFilter, gridOutput, tvSelection, (int)passTag, false); break;

					case "FilterHide"                       : FilterHideShow           (gridFilter, gridOutput, tvSelection, (int)passTag, true);  break;
					case "FilterUnHide"                     : FilterHideShow           (gridFilter, gridOutput, tvSelection, (int)passTag, false); break;

					case "FindStart"                        :
                        {
                            // Closing the find panel first and then running the find handler
                            // resets the search before it starts again.
                            btSelectionFindClose_Click(null, null);
                            btSelectionFind_Click(null, null);
                        }
                        break;
                    // Runs only the find handler, without closing the panel first.
                    case "FindClear"                        : btSelectionFind_Click(null, null);           break;

					case "SelectCollapse"                   :
						{
							// Loops over the root nodes only and calls Collapse on each.
							for (int i=0; i<tvSelection.Nodes.Count; i++)
							{
								tvSelection.Nodes[i].Collapse();
							}
						}
						break;

					case "NameBasedOnFullDescription"       : 
						{
							// Flips the flag and saves it through UserOptions(true). The
							// abbreviated-description toggle below does the same for its own flag.
							_useFullDescriptionAsName = !_useFullDescriptionAsName;
							UserOptions(true);
						}
						break;

					case "AbbreviatedDesc"       : 
						{
							_useAbbreviatedDesc = !_useAbbreviatedDesc;
							UserOptions(true);
						}
						break;

					case "TableCodesHide"                   :
						{
							// Flips the flag, saves it, then clears the tree and rebuilds its root
							// nodes so the table codes show or hide at once.
							_tableCodesHidden = !_tableCodesHidden;
							UserOptionsTableCodesHidden(true);
							SelectionTreeClear(tvSelection);
							SelectionTreeDisplayTableRootNodes();
						}
						break;

					case "FieldCodesShow"                   :
						{
							// Flips the flag and redraws the root nodes. Unlike the table-code
							// toggle, it neither saves the option nor clears the tree first.
							_fieldCodesShow = !_fieldCodesShow;
							SelectionTreeDisplayTableRootNodes();
						}
						break;

					case "FieldInfo"                        :
						{
							// The three type checks are independent. Filter and output items show
							// info only when their details are ItemDetails, and any other tag
							// shows nothing.
							if (passTag is SelectionItem)
							{
								selectionItem = (SelectionItem)passTag;
								DisplayFieldInfo(selectionItem.field);
							}
							if (passTag is FilterItem)
							{
								FilterItem              filterItem     = (FilterItem)passTag;
								if (filterItem.details is galrarix.Query.Editor.ItemDetails)
								{
									DisplayFieldInfo(((galrarix.Query.Editor.ItemDetails)filterItem.details).field);
								}
							}
							if (passTag is OutputItem)
							{
								OutputItem              outputItem     = (OutputItem)passTag;
								if (outputItem.details is galrarix.Query.Editor.ItemDetails)
								{
									DisplayFieldInfo(((galrarix.Query.Editor.ItemDetails)outputItem.details).field);
								}
							}
						}
						break;

					case "FavoritesAdd"                     :
						{
							// Each favorite is stored as "<codePath>" inside one string. The
							// Contains test on the delimited form stops the same field from being
							// added twice.
							if (passTag is SelectionItem == false ) {break;}
							SelectionItem       selNode    = passTag as SelectionItem;
							if (_favoritesList.Contains("<" + selNode.CodePath + ">")) {break;}
							// Favorites are saved under a "product:table" key, so nothing is added
							// until the query has a table code.
							if (_queryItem == null || _queryItem.tableCode.Length <= 0) {break;}
							_favoritesList = _favoritesList + "<" + selNode.CodePath + ">";
							// Writes the whole list back to the user settings under
							// "QueryFavoritesFields". For example, product "GL" and table "TRN"
							// give the key "GL:TRN".
							_gateway.client.settings.user.Update("QueryFavoritesFields", _queryItem.productCode + ":" + _queryItem.tableCode, _favoritesList);
							// The Favorites branch is created only once, at the top of the tree.
							// Its Tag "_favorites" is the value "OutputAddAll" checks for.
							if (_favNode == null)
							{
								_favNode        = tvSelection.Nodes.Insert(0, LanguageTextGet("Favorites"));
								_favNode.Name   = "_favorites";
								_favNode.Tag    = "_favorites";
							}
							// The copy takes the original node's text, tag, colour, tooltip and
							// image keys. Because the Tag is the same SelectionItem, add and
							// remove commands work on the copy too.
							TreeNode            favNode        = _favNode.Nodes.Add(selNode.treeNode.Text);
							favNode.Tag              = selNode.treeNode.Tag;
							favNode.ForeColor        = selNode.treeNode.ForeColor;
							favNode.ToolTipText      = selNode.treeNode.ToolTipText;
							favNode.ImageKey         = selNode.treeNode.ImageKey;
							favNode.StateImageKey    = selNode.treeNode.StateImageKey;
							favNode.SelectedImageKey = selNode.treeNode.SelectedImageKey;
							_favNode.ExpandAll();
							favNode.EnsureVisible();
						}
						break;

					case "FavoritesRemove"                  :
						{
							if (passTag is SelectionItem == false) {break;}
							SelectionItem       selNode    = passTag as SelectionItem;
							// Removal is skipped when the field is not in the list. The same
							// product and table guard as for adding applies.
							if (!_favoritesList.Contains("<" + selNode.CodePath + ">")) {break;}
							if (_queryItem == null || _queryItem.tableCode.Length <= 0) {break;}
							// Removes the "<codePath>" token, trims the string and saves it under
							// the same key as when adding.
							_favoritesList = _favoritesList.Replace("<" + selNode.CodePath + ">", "").Trim();
							_gateway.client.settings.user.Update("QueryFavoritesFields", _queryItem.productCode + ":" + _queryItem.tableCode, _favoritesList);
							if (_favNode == null) {break;}
							// Walks the children backwards so that RemoveAt does not shift the
							// indexes still to be visited. Every child whose code path matches is
							// removed.
							for (int i=_favNode.Nodes.Count - 1; i>=0; i--)
							{
								SelectionItem     favSelNode = _favNode.Nodes[i].Tag as SelectionItem;
								if (favSelNode != null && favSelNode.CodePath.Equals(selNode.CodePath))
								{
									_favNode.Nodes.RemoveAt(i);
								}
							}
						}
						break;

					case "OutputAdd"                        :
						{
							selectionItem = (SelectionItem)passTag;
							// The true argument is passed to the check. If the check fails, the
							// output is not added.
							if (OutputAddCheck(selectionItem, true) == false)
							{
								return;
							}
							OutputAddItem(gridOutput, selectionItem);
						}
						break;

					// Like the other grid commands below, passTag here is the row index of the
					// output.
					case "OutputClone"                      : OutputCloneItem(gridOutput, (int)passTag); break;

					case "OutputAddAll"                     :
						{
							// Special case for select all in find mode.
							if (tvSelectionFindResults.Visible && tvSelectionFindResults.SelectedNode != null)
							{
								OutputAddAllFindMode(tvSelectionFindResults);
								return;
							}							
							
							selectionItem = passTag as SelectionItem;
							
							// A string tag of "_favorites" means the command came from the
							// Favorites branch. In that case each favorite child is added instead
							// of the children of a tree node.
							if (selectionItem == null && passTag is string && passTag.ToString().Equals("_favorites") && _favNode != null)
							{
								// If we are in add all favorite mode, then the favorites key is passed, not a SelectionItem.
								for (int i=0; i<_favNode.Nodes.Count; i++)
								{
									TreeNode          node           = _favNode.Nodes[i];
									if (node.Tag != null)
									{
										selectionItem  = node.Tag as SelectionItem;
										// Uses OutputAddCheck with false, then scans the grid by
										// code path so that fields already present are not added a
										// second time.
										if (selectionItem != null && OutputAddCheck(selectionItem, false))
										{
											bool                alreadyHave     = false;
											for (int j=0; j<gridOutput.RowCount; j++)
											{
												if (OutputTagGet(gridOutput, j).codePath.Equals(selectionItem.CodePath))
												{
													alreadyHave = true;
													break;
												}
											}
											if (!alreadyHave)
											{
												OutputAddItem(gridOutput, selectionItem);
											}
										}
									}
								}
								return;
							}
							
							// For any other tag, selectionItem may be null when passTag was not a
							// SelectionItem. It is handed to OutputAddAll as it is.
							OutputAddAll(selectionItem);
						}
						break;

					// The expression, sub-query and drill-link commands all call OutputAddItem and
					// differ only in the OutputCategory passed with the row index.
					case "OutputExpression"                 : OutputAddItem(gridOutput, OutputCategory.Expression, (int)passTag);        break;

					case "OutputSubQueryAdd"                : OutputAddItem(gridOutput, OutputCategory.SubQuery, (int)passTag);          break;

					case "OutputDrillLink"                  : OutputAddItem(gridOutput, OutputCategory.DrillLink, (int)passTag);         break;

					case "OutputDelete"                     : OutputDeleteItem(gridOutput, (int)passTag);                                break;

					case "OutputDeleteAll"                  : OutputClear(gridOutput);                                                   break;

					// The attribute dialog opens with Category.None here. "OutputSorting" below
					// opens the same dialog with the Sorting category.
					case "OutputAttributes"                 : OutputLookupAttributes(galrarix.Windows.Query.OutputAttribtes.Category.None,       gridOutput, (int)passTag); break;

					case "OutputRename"                     : OutputRename(gridOutput, (int)passTag, false);                             break;

					case "OutputChangeName"                 : OutputRename(gridOutput, (int)passTag, true);                              break;

					case "OutputHide"                       : OutputHideShow(gridOutput, (int)passTag, true);                            break;

					case "OutputUnHide"                     : OutputHideShow(gridOutput, (int)passTag, false);                           break;

					case "OutputObscure"                    : OutputObscure(gridOutput, (int)passTag, true);                             break;

					case "OutputUnobscure"                  : OutputObscure(gridOutput, (int)passTag, false);                            break;

					case "OutputSorting"                    : OutputLookupAttributes(galrarix.Windows.Query.OutputAttribtes.Category.Sorting, gridOutput, (int)passTag); break;

					// Both move commands receive the filter grid as well as the output grid.
					case "OutputMoveUp"                     : OutputMoveUp(gridOutput, gridFilter, (int)passTag);                        break;

					case "OutputMoveDown"                   : OutputMoveDown(gridOutput, gridFilter, (int)passTag);                      break;

					case "OutputCombine"                    :
						{
							try
							{
								Item                item     = new Item();
								// The query item is read and then validated with
								// ValidLevel.Resolve by reference. The loop below can then rely on
								// resolved output names, captions, formats and sub-query items.
								QueryItemGet(out item, true, true);
								int                 itemRow  = (int)passTag;
							
								// Get the tag of the current line.
								OutputItem          itemR    = OutputTagGet(gridOutput, itemRow);

								// Get the details of this item and add to the list.
								_gateway.query.Validate(_userSessionID, ref item, ValidLevel.Resolve);
							
								List<galrarix.Windows.Lookup.Item>   outputs  = new List<galrarix.Windows.Lookup.Item>();
								// Outputs with an empty name are skipped. Each other output
								// becomes a check-list entry with code "{%name}" and its caption,
								// or its name if the caption is empty. The entry for the clicked
								// row starts checked.
								foreach (OutputItem output in item.output.items)
								{
									if (output.name.Length != 0)
									{
										string      caption        = Output.GetCaption(item, output);
										if (caption.Length == 0)
										{
											caption = output.name;
										}

										galrarix.Windows.Lookup.Item outputSel      = new galrarix.Windows.Lookup.Item("{%" + output.name + "}", caption, "", output);
										outputSel.iconKey          = Output.GetImageKey(output);
										outputSel.other            = output.name;
										if (itemR != null)
										{
											if (output.name.Equals(itemR.name))
											{
												outputSel.selected = true;
											}
										}

										// Include sub queries if found.
										if (output.function == OutputFunction.SubQuery)
										{
											try
											{
												// A sub query with more than one column is offered
												// as one entry per visible, named column, instead of
												// one entry for the whole output. Code and caption
												// are combined from both levels. For example, output
												// "orders" with column "total" gives
												// "{%orders.total}" and "Orders caption - Total
												// caption".
												if (output.attributes.subQuery.queryItem.output.items.Count > 1)
												{
													Item        subQueryItem = output.attributes.subQuery.queryItem;
													foreach (OutputItem subOutput in subQueryItem.output.items)
													{
														if (!subOutput.hidden && subOutput.name.Length != 0)
														{
															string  subOutputCaption    = Output.GetCaption(subQueryItem, subOutput);
															// A sub-query caption that starts with "/" or is
															// empty is replaced by the column name.
															if (subOutputCaption.StartsWith("/"))
															{
																subOutputCaption        = subOutput.name;
															}
															if (subOutputCaption.Length == 0)
															{
																subOutputCaption        = subOutput.name;
															}
															galrarix.Windows.Lookup.Item			subSql      = new galrarix.Windows.Lookup.Item("{%" + output.name + "." + subOutput.name + "}", caption + " - " + subOutputCaption, "", subOutput);
															subSql.iconKey          = "QueryBuilder";
															outputs.Add(subSql);
														}
													}
													continue;
												}
												// A sub query with a single column is offered as one
												// entry. If reading the sub query throws, the entry
												// is left out.
												outputs.Add(outputSel);
											}
											catch {}
											continue;
										}
									
										outputs.Add(outputSel);
									}
								}
							
								// Shows every entry in a check list with the copy, select-all and
								// find buttons hidden. Anything other than OK ends the command.
								galrarix.Windows.Lookup.List         lookup      = new galrarix.Windows.Lookup.List(LanguageTextGet("OutputsCombine"), outputs, null, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);
								lookup._hideCopy                = true;
								lookup._hideSelectAll           = true;
								lookup._hideFind                = true;
								if (lookup.ShowDialog() != System.Windows.Forms.DialogResult.OK) {break;}
								int                 cnt         = 0;
								string              title       = "";
								string              name        = "";
							
								// Build the expression.
								string              expression  = "";
								foreach (galrarix.Windows.Lookup.Item outputD in lookup._list)
								{
									if (outputD.selected)
									{
										// For each checked entry, the title joins descriptions
										// with " / " and the name joins stripped codes with "_".
										// Dots become underscores and one pass turns "__" into
										// "_". For example, "{%region}" and "{%orders.total}" give
										// the name "region_orders_total".
										cnt++;
										if (title.Length > 0)
										{
											title              += " / ";
										}
										title                  += outputD.description;
										if (name.Length > 0)
										{
											name               += "_";
										}
										name                   += outputD.code.Replace("{%", "").Replace("}", "").Replace(".", "_").Replace("__", "_");

										// Get a copy of the name, so we don't have to change it in the output.
										string              outputName    = outputD.code;
									
										// Get the output data.
										OutputItem          output        = outputD.tag as OutputItem;
									
										// Get the data type.
										CalDataTypeBase     dataTypeBase  = Output.GetDataTypeBase(output);
										CalDataType         dataType      = Output.GetDataType(output);

										// Hide combined outputs that are not sub query columns.
										if (!outputD.code.Contains(".") && output.IsObscured() == false)
										{
											output.hidden = true;
										}
									
										// Format the numbers and dates
										if (dataTypeBase == CalDataTypeBase.Number)
										{
											string      numFormat   = "";
											// Uses the output's own number format with red
											// negatives and brackets turned off and zeros shown.
											// Without an active format it falls back to "P1" for
											// percentages and "#,##0" for other numbers. The
											// result wraps the code as Format("fmt",code).
											if (output.attributes.format != null && output.attributes.format.Length > 0)
											{
												OutputFormat    format    = output.attributes.GetFormat();
												if (format.fNumber != null && format.fNumber.Active())
												{
													format.fNumber.showNegAsRed     = false;
													format.fNumber.showNegBracket   = false;
													format.fNumber.showZeros        = true;
													numFormat                       = format.fNumber.GetFormatBuffer(false, false);
												}
											}
											if (numFormat.Length == 0)
											{
												if (dataType == CalDataType.Percentage)
												{
													numFormat = "P1";
												}
												else
												{
													numFormat = "#,##0";
												}
											}
											outputName = "Format(\"" + numFormat + "\"," + outputName + ")";
										}
										else if (dataTypeBase == CalDataTypeBase.Date)
										{
											// Dates use the output's active date format. Otherwise
											// the fallback is "yyyy-MM-dd" for Date and
											// "yyyy-MM-dd HH:mm:ss" for other date types.
											string      dateFormat  = "";
											if (output.attributes.format != null && output.attributes.format.Length > 0)
											{
												OutputFormat    format    = output.attributes.GetFormat();
												if (format.fDate != null && format.fDate.Active())
												{
													dateFormat          = format.fDate.format;
												}
											}
											if (dateFormat.Length == 0)
											{
												if (dataType == CalDataType.Date)
												{
													dateFormat = "yyyy-MM-dd";
												}
												else
												{
													dateFormat = "yyyy-MM-dd HH:mm:ss";
												}
											}
											outputName = "Format(\"" + dateFormat + "\"," + outputName + ")";
										}
										else if (dataType == CalDataType.Period)
										{
											// Periods are wrapped only when the output has an
											// active period format. Otherwise the raw code is
											// used.
											string      perFormat     = "";
											if (output.attributes.format != null && output.attributes.format.Length > 0)
											{
												OutputFormat    format    = output.attributes.GetFormat();
												if (format.fPeriod != null && format.fPeriod.Active())
												{
													perFormat           = format.fPeriod.format;
												}
											}
											if (perFormat.Length > 0)
											{
												outputName = "Format(\"" + perFormat + "\"," + outputName + ")";
											}
										}
																			
										// The first value starts the expression, and each later
										// one is appended with a " / " separator, one value per
										// line. For example, region and total give {%region}, then
										// + " / " + Format("#,##0",{%total}).
										if (expression.Length == 0)
										{
											expression          += outputName + "\r\n";
										}
										else
										{
											expression          += "+ \" / \" + " + outputName + "\r\n";
										}
									}
								}

								// The combined column is created only when at least two entries
								// were checked. Checking one entry changes nothing except that the
								// checked output may now be hidden.
								if (cnt > 1)
								{
									// The new output is a String expression whose description is
									// the joined title with "/ Sub Query - " removed.
									OutputItem          outItem         = new OutputItem(name, CalDataType.String, "", "", title.Replace("/ Sub Query - ", ""));
									outItem.function                    = OutputFunction.Expression;
									outItem.name                        = name;
									outItem.expression.buffer           = expression;
									// Inserts the combined column just below the clicked row. The
									// attribute dialog then opens on it in the ExpressionList
									// category.
									itemRow                             = OutputAddItem(gridOutput, outItem, itemRow + 1);
									OutputLookupAttributes(galrarix.Windows.Query.OutputAttribtes.Category.ExpressionList, gridOutput, itemRow);
								}
							}
							catch {}
						}
						break;

					case "OutputLocateInSelection"          :
						{
							// The locate commands need a string code path in passTag and silently
							// do nothing otherwise.
							if (!(passTag is string))
							{
								break;
							}
							string              codePath    = (string)passTag;
							// Passes "OutputAdd" or "FilterAdd" so the locate call carries the
							// command name matching the grid it was started from.
							SelectionLocateCodePath(codePath, true, "OutputAdd");
						}
						break;

					case "FilterLocateInSelection"          :
						{
							if (!(passTag is string))
							{
								break;
							}
							string              codePath    = (string)passTag;
							SelectionLocateCodePath(codePath, true, "FilterAdd");
						}
						break;

					case "OutputValueListShowCode"          :
						{
							// The two value-list commands differ only in the "Code" or "Desc"
							// string passed for the row in passTag.
							OutputValueListSet(gridOutput, (int)passTag, "Code");
						}
						break;

					case "OutputValueListShowDesc"          :
						{
							OutputValueListSet(gridOutput, (int)passTag, "Desc");
						}
						break;

					case "Scheduler"                        :
						{
							Item                item;
							QueryItemGet(out item, false, false);
							// Opens the scheduler for the query's service code with both flags
							// false and collects garbage after it closes.
							galrarix.Windows.Lookup.Scheduler scheduler = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, item.serviceCode, false, false);
							scheduler.ShowDialog();
							GC.Collect();
						}
						break;

                    // Command names not listed here are ignored without any message.
                    default                                 :
                        break;

				}
			}
			catch (Exception error)
			{
				// Logs only the exception message, prefixed with the full type name and
				// "ContextMenuExecute".
				Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message);
			}
		}
	}
}
