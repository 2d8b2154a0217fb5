/*
 * Copies every setting on the publish form into the in-memory publish item, then commits that item
 * through the gateway and, if the code changed, removes the entry stored under the old code.
 * SaveData reads the form in sections (general, cache, security, feed, chart, report, table,
 * pivot, Excel, icons), and each section writes into its own part of _publishItem. It stops early,
 * without committing, when the code is invalid or no query is defined, or when the user cancels or
 * chooses to edit the query. Fields such as _newMode, _orginalCode, _orginalGroup and
 * _orginalCodeUnique are shared with the rest of the form: they are read here to detect a rename
 * and reset after a successful commit so the next save compares against the stored code. Any
 * exception thrown along the way is logged by the outer catch, and the form stays open.
 */
namespace galrarix.Windows.Query
{
	using Jint;
	using System;
	using System.IO;
	using System.Linq;
	using System.Drawing;
	using System.Diagnostics;
	using System.Net.Sockets;
	using System.Net.Security;
	using System.DirectoryServices;
	using System.Diagnostics.Eventing;
	using System.Collections.Generic;
	using System.Threading;
	using System.Windows.Forms;

	using galrarix.Types;
	using galrarix.Library;
	using galrarix.Gateway;

	public partial class QueryPublish : System.Windows.Forms.Form
	{
		/// <summary>
		/// With applyMode true the item is committed and the form stays open; with false a
		/// successful save also sets DialogResult to OK and closes the form. Every early return
		/// leaves _publishItem partly updated but not committed.
		/// </summary>
		void SaveData(bool applyMode)
		{
			// Receives error text from gateway calls; only the commit and delete failures show it
			// to the user.
			string errText = null;
			try
			{
				//---VALIDATE-------------------------------------------------------------
				string codeValue = this.GetCode();
				// Two checks run in order: an empty code reports the field as blank, while a code
				// of one or two characters reports the minimum length of 3. For example, "AB"
				// fails the second check and "ABC" passes.
				if (codeValue.Length == 0)
				{
					MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", this.lbCode.Text), LanguageTextGet("DataInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				if (codeValue.Length < 3)
				{
					MessageBox.Show(LanguageTextGet("CodeLengthIsTooShortMinIs", "3"), LanguageTextGet("DataInvalid") + ": " + this.lbCode.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				// Values are copied from here onward, before the query check below can still
				// abandon the save, so an abandoned save can leave these fields changed in memory.
				_publishItem.enabled = this.ckEnabled.Checked;
				_publishItem.code = codeValue;
				_publishItem.group = this.GetGroup();
				_publishItem.title = this.txTitle.Text.Trim();
				_publishItem.titleReport = this.txTitleReport.Text.Trim();
				_publishItem.fileNameDefault = this.txDefaultSaveAsFileName.Text.Trim();
				_publishItem.metaCat = this.txCategory.Text.Trim();
				_publishItem.metaRef = this.txMetaRef.Text.Trim();
				_publishItem.metaOther = this.txMetaOther.Text.Trim();
				// Center is the default alignment. It is kept when the combo holds no item or an
				// item that is not an alignment, since the cast then throws and the catch sets
				// Center again.
				_publishItem.titleReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Center;
				try
				{
					_publishItem.titleReportFormat.align = (galrarix.Query.Publish.FormatText.Alignment)this.cbTitleAlign.SelectedItem;
				}
				catch
				{
					_publishItem.titleReportFormat.align = galrarix.Query.Publish.FormatText.Alignment.Center;
				}
				_publishItem.layout.splitBasedOnLookup = this.ckSplitFilterBasedOnLookup.Checked;
				_publishItem.description = this.txDescription.Text.Trim();
				_publishItem.author = this.txAuthor.Text.Trim();
				_publishItem.email = this.txEmail.Text.Trim();
				_publishItem.menuOptions = this.ckMenuOptionsShow.Checked;
				// Zoom is 1 unless zoom-all is ticked and the spinner is at least 0.3. For
				// example, 0.25 stays 1 and 0.5 becomes 0.5.
				_publishItem.zoom = 1;
				if (this.ckZoomAll.Checked && this.spZoomAll.Value >= (decimal)0.3)
				{
					_publishItem.zoom = Data.ValFloat(this.spZoomAll.Value);
				}
				_publishItem.stats = this.ckStatistics.Checked;
				_publishItem.link = this.txLink.Text.Trim();
				_publishItem.customHtmlEnabled = this.ckCustomHtmlEnable.Checked;
				_publishItem.customHtmlStyleEnabled = this.ckCustomHtmlCssStyle.Checked;
				_publishItem.customHtmlHeaderEnabled = this.ckCustomHtmlHeader.Checked;
				_publishItem.customHtmlFooterEnabled = this.ckCustomHtmlFooter.Checked;
				_publishItem.customHtmlColorsEnabled = this.ckCustomHtmlColours.Checked;
				_publishItem.customHtmlThemeEnabled = this.ckCustomTheme.Checked;
				_publishItem.customFont = this.cbCustomFont.Text.Trim();
				// An unticked custom-font option stores an empty font. A ticked one keeps the
				// combo text and gains a trailing "!" only while the exclude-data box is both
				// visible and ticked, so "Arial" is stored as "Arial!".
				if (!this.ckCustomFonts.Checked)
				{
					_publishItem.customFont = "";
				}
				else
				{
					if (this.ckCustomFontsExcludeData.Visible && this.ckCustomFontsExcludeData.Checked)
					{
						_publishItem.customFont += "!";
					}
				}
				// Only trailing whitespace is removed here, so leading characters of the parameter
				// string are kept as typed.
				_publishItem.urlParameters = this.txUrlParameters.Text.TrimEnd();
				_publishItem.layout.enable = this.ckLayoutEnable.Checked;
				// Each version part goes through ValInt, and lastModified uses local time, unlike
				// the expiry date below, which is stored in UTC.
				_publishItem.version.major = Data.ValInt(this.txVersionMajor.Text);
				_publishItem.version.minor = Data.ValInt(this.txVersionMinor.Text);
				_publishItem.version.build = Data.ValInt(this.txVersionRev.Text);
				_publishItem.version.lastModified = DateTime.Now;
				// A missing query item is replaced by an empty Reference-mode item so the option
				// and output checks below do not hit null.
				if (_publishItem.queryItem == null)
				{
					_publishItem.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "", "");
				}
				// Runtime tags are cleared only when options exist and at least one hint is
				// present.
				if (_publishItem.queryItem.options != null && _publishItem.queryItem.options.hints.Length > 0)
				{
				   _publishItem.queryItem.options.HintsClearRuntimeTags();
				}
				// An item with no query outputs is allowed only when Excel is enabled and is the
				// default content type. Any other case warns, opens the query editor and ends the
				// save.
				if (_publishItem.queryItem.output.items.Count == 0)
				{
					if (ckExcelEnabled.Checked && _publishItem.report.DefaultTypeIsExcel())
					{
						// If prompting is off, the Excel case continues without a query and
						// without asking.
						if (_publishItem.report.showPrompts)
						{
							var action = MessageBox.Show("Normally a Query is required when an Excel Workbook is being used as the main Content and Report Prompting is enabled.\r\n\r\nDo you want to define a Query now to feed the Prompts?\r\n\r\nIf you answer No Prompting will be disabled.", "Query required if Prompting enabled", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
							// Yes opens the query editor and ends the save. Cancel ends it with
							// nothing changed. No turns prompting off and lets the save continue.
							if (action== DialogResult.Yes)
							{
								btEditQuery_Click(null, null);
								return;
							}
							else
							{
								if (action == DialogResult.Cancel)
								{
									return;
								}
								else
								{
									// The checkbox is cleared as well as the field because the
									// REPORT section later reloads showPrompts from this checkbox.
									// Clearing only the field would be undone there.
									ckReportShowPrompts.Checked = false;
									_publishItem.report.showPrompts = false;
									MessageBox.Show("Turned off Prompting as no Query Defined to feed Prompting for Excel Workbook", "Prompting", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								}
                            }
                        }
					}
					else
					{
						//--Verify-------------------------------
						MessageBox.Show(LanguageTextGet("QueryBuilderNoQueryDefined"), LanguageTextGet("Incomplete"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						// The save ends after the editor call returns, so the user must save again
						// once a query exists.
						btEditQuery_Click(null, null);
						return;
					}
				}
				//---CACHE----------------------------------------------------------------
				_publishItem.cache.enabled = this.ckCacheResults.Checked;
				// The refresh interval is stored as four separate parts taken from the spinners,
				// with each decimal converted through ValInt.
				_publishItem.cache.refreshDays = Data.ValInt(this.spRefreshDays.Value);
				_publishItem.cache.refreshHours = Data.ValInt(this.spRefreshHours.Value);
				_publishItem.cache.refreshMinutes = Data.ValInt(this.spRefreshMinutes.Value);
				_publishItem.cache.refreshSeconds = Data.ValInt(this.spRefreshSeconds.Value);
				_publishItem.cache.securityMode = "";
				// The cache security mode is "group" or "user" when one of those options is
				// selected, and an empty string when neither is.
				if (opCacheSecurityLevelGroup.Checked == true)
				{
					_publishItem.cache.securityMode = "group";
				}
				else
				{
					if (opCacheSecurityLevelUser.Checked == true)
					{
						_publishItem.cache.securityMode = "user";
					}
				}
				//---SECURITY-------------------------------------------------------------
				_publishItem.security.requiresLogon = ckSecurityUserAuthenticationRequired.Checked;
				_publishItem.security.ownerLocked = ckOwnerLock.Checked;
				_publishItem.security.showInListings = ckShowInListings.Checked;
				_publishItem.security.accessCode = GetAccessCode();
				_publishItem.security.adminOnly = false;
				// Admin-only access is kept only when logon is required. Ticking admin-only
				// without requiring logon stores false.
				if (_publishItem.security.requiresLogon && ckSecurityAdminAccessOnly.Checked)
				{
					_publishItem.security.adminOnly = true;
				}
				// Index 1 of each combo adds a ":1" tag, index 2 adds ":0", and any other index
				// adds nothing. For example, publisher index 1 and query-builder index 2 give
				// "[_WebPub:1][_WebQB:0]".
				try
				{
					_publishItem.security.appAccess = "";
					if (cbSecruityAllowPublisher.SelectedIndex == 1) _publishItem.security.appAccess += "[_WebPub:1]";
					else if (cbSecruityAllowPublisher.SelectedIndex == 2) _publishItem.security.appAccess += "[_WebPub:0]";
					if (cbSecruityAllowQueryBuilder.SelectedIndex == 1) _publishItem.security.appAccess += "[_WebQB:1]";
					else if (cbSecruityAllowQueryBuilder.SelectedIndex == 2) _publishItem.security.appAccess += "[_WebQB:0]";
				}
				catch { }
				// The owning user is always rewritten from the current session, so saving someone
				// else's item records the saver.
				_publishItem.security.userName = _gateway.server.user.GetCurrentUserCode(_userSessionID);
				// The token is created only when the session is found and carries user details;
				// otherwise the token already on the item stays unchanged.
				galrarix.Gateway.Server.User.SessionItem se;
				_gateway.server.user.sessions.FindID(_userSessionID, out se);
				if (se != null && se.userDetails != null)
				{
					_publishItem.security.userToken = galrarix.Server.User.List.UserTokenCreate(se.userDetails, "!!!", 14398560);
				}
				// An unticked expiry box marks the item as never expiring and still stores a date
				// one year after now, in UTC.
				if (dtExpiriesOn.Checked)
				{
					_publishItem.security.neverExpires = false;
					_publishItem.security.expiresOn = dtExpiriesOn.Value.ToUniversalTime();
				}
				else
				{
					_publishItem.security.neverExpires = true;
					_publishItem.security.expiresOn = DateTime.Now.AddYears(1).ToUniversalTime();
				}
				// The restriction list is rebuilt only after the security user details have been
				// displayed; otherwise the stored list is kept as loaded. When logon is not
				// required the rebuilt list stays empty.
				if (_securityUserDetailsDisplayed)
				{
					_publishItem.security.restrictItems.Clear();
					if (_publishItem.security.requiresLogon)
					{
						foreach (ListViewItem vi in lvSecurityRestrict.Items)
						{
							// Only rows whose Tag holds a restriction item are copied, so rows
							// without one are skipped.
							galrarix.Query.Publish.SecurityRestrictItem lvI = (vi.Tag as galrarix.Query.Publish.SecurityRestrictItem);
							if (lvI != null)
							{
								_publishItem.security.restrictItems.Add(lvI);
							}
						}
					}
				}
				_publishItem.security.showInListingOnlyWhenMember = ckSecurityShowInListWhenMember.Checked;
				//---FEED-----------------------------------------------------------------
				_publishItem.feed.enable = ckFeedEnabled.Checked;
				_publishItem.feed.rowLimit = Data.ValInt(spFeedRowLimit.Value);
				// Feed mappings are rebuilt only when the list shows more than one row. Each query
				// output gets exactly one mapping, in output order. Its map type is copied from
				// the list row with the same code path and defaults to Content when no row
				// matches.
				if (lvFeedOutputs.Items.Count > 1)
				{
					_publishItem.feed.items.Clear();
					foreach (galrarix.Query.Command.OutputItem outputItmeX in _publishItem.queryItem.output.items)
					{
						// The code path comes from the output's unique code, so it must be
						// produced the same way as the paths stored in the list-view tags for the
						// match below to succeed.
						galrarix.Query.Publish.FeedMapItem feedMI = new galrarix.Query.Publish.FeedMapItem(galrarix.Query.Publish.FeedMapType.Content, galrarix.Query.Library.Output.GetUniqueCode(outputItmeX, _publishItem.queryItem.output, true));
						foreach (ListViewItem vI in lvFeedOutputs.Items)
						{
							galrarix.Query.Publish.FeedMapItem lvI = (vI.Tag as galrarix.Query.Publish.FeedMapItem);
							if (lvI != null && lvI.codePath.Equals(feedMI.codePath))
							{
								feedMI.mapType = lvI.mapType;
								break;
							}
						}
						_publishItem.feed.items.Add(feedMI);
					}
				}
				//---CHART----------------------------------------------------------------
				_publishItem.chart.enable = ckChartEnabled.Checked;
                _publishItem.chart.showPrompts = ckChartShowPrompts.Checked;
                _publishItem.chart.showTitle = ckChartShowTitle.Checked;
                _publishItem.chart.showDescription = ckChartShowDescription.Checked;
                _publishItem.chart.showLegend = ckChartShowLegend.Checked;
				_publishItem.chart.rowLimit = Data.ValInt(this.spChartRowLimit.Value);
				_publishItem.chart.colorsFlat = this.ckChartDataColorsFlat.Checked;
				// Zero means automatic size; a dimension is taken from its spinner only when its
				// auto box is unticked.
				_publishItem.chart.width = 0;
				_publishItem.chart.height = 0;
				if (!ckChartSizeWidthAuto.Checked)
				{
					_publishItem.chart.width = Data.ValInt(spChartSizeWidth.Value);
				}
				if (!ckChartSizeHeightAuto.Checked)
				{
					_publishItem.chart.height = Data.ValInt(spChartSizeHeight.Value);
				}
				_publishItem.chart.marginAuto = this.ckChartAutoMargins.Checked;
				// The four margins are read whether or not auto margins is on. If one read throws,
				// the margins after it keep their previous values.
				try
				{
					_publishItem.chart.marginTop = Data.ValInt(spChartMarginTop.Value);
					_publishItem.chart.marginBottom = Data.ValInt(spChartMarginBottom.Value);
					_publishItem.chart.marginLeft = Data.ValInt(spChartMarginLeft.Value);
					_publishItem.chart.marginRight = Data.ValInt(spChartMarginRight.Value);
				}
				catch { }
				// The handler for the auto-margin checkbox is invoked directly with null arguments
				// after the margins are stored.
				ckChartAutoMargins_CheckedChanged(null, null);
				_publishItem.chart.showDataTitle = this.ckChartDataShowTitle.Checked;
				_publishItem.chart.dataTitleOverride = this.txChartDataTitle.Text;
				_publishItem.chart.dataTitleRotation = Data.ValInt(this.spChartDataRotation.Value);
				_publishItem.chart.scaleDecPlaces = Data.ValInt(this.spChartScaleDecimal.Value);
				_publishItem.chart.showCategoryAxis = this.ckChartCategoryAxisShow.Checked;
				_publishItem.chart.showCategoryTitle = this.ckChartCategoryShowTitle.Checked;
				_publishItem.chart.categoryTitleOverride = this.txChartCategoryTitle.Text;
				_publishItem.chart.categoryTitleRotation = Data.ValInt(this.spChartCategoryRotation.Value);
				_publishItem.chart.showDataAxis = this.ckChartDataAxisShow.Checked;
				_publishItem.chart.addApiKey = this.txChartAdditionalApiKey.Text.Trim();
				_publishItem.chart.addZoom = Data.ValDouble(this.txChartAdditionalZoom.Text.Trim());
				_publishItem.chart.addCentre = this.txChartAdditionalCenterLatLng.Text.Trim();
				// The heat-map colour is either "Blue-Red" or an empty string. The optional label
				// size and offsets are 0 unless their boxes are ticked, and all of them are passed
				// to MapAttrSet together with the overlay URLs.
				string additionalHeatMapColor = "";
				if (opChartHeatMapColorBlueRed.Checked)
				{
					additionalHeatMapColor = "Blue-Red";
				}
				decimal additionalLabelFontSize = 0;
				if (ckChartAdditionalLabelFontSize.Checked)
				{
					additionalLabelFontSize = this.spChartAdditionalLabelFontSize.Value;
				}
				decimal additionalLabelOffsetX = 0;
				if (ckChartAdditionalLabelOffsetX.Checked)
				{
					additionalLabelOffsetX = this.spChartAdditionalLabelOffsetX.Value;
				}
				decimal additionalLabelOffsetY = 0;
				if (ckChartAdditionalLabelOffsetY.Checked)
				{
					additionalLabelOffsetY = this.spChartAdditionalLabelOffsetY.Value;
				}
				string additionalLabelHideFeature = this.cbChartAdditionalLabelHideFeature.Text.Trim();
				_publishItem.chart.MapAttrSet(this.txChartMapOverlayUrlKml1.Text, this.txChartMapOverlayUrlKml2.Text, this.txChartMapOverlayUrlGeoJson1.Text, this.txChartMapOverlayUrlGeoJson2.Text, additionalHeatMapColor, this.txChartHeatMapRadius.Text, this.txChartHeatMapOpacity.Text, additionalLabelFontSize, additionalLabelOffsetX, additionalLabelOffsetY, additionalLabelHideFeature);
				// Each font size below follows the same rule: 0 unless its checkbox is ticked,
				// otherwise the spinner value.
				_publishItem.chart.dataTitleSize = 0;
				if (this.ckChartDataTitleFontSize.Checked)
				{
					_publishItem.chart.dataTitleSize = Data.ValInt(this.spChartDataTitleFontSize.Value);
				}
				_publishItem.chart.dataValueSize = 0;
				if (this.ckChartDataAxisShowValuesFontSize.Checked)
				{
					_publishItem.chart.dataValueSize = Data.ValInt(this.spChartDataAxisShowValuesFontSize.Value);
				}
				_publishItem.chart.dataLabelSize = 0;
				if (this.ckChartDataLabelFontSize.Checked)
				{
					_publishItem.chart.dataLabelSize = Data.ValInt(this.spChartDataLabelFontSize.Value);
				}
				_publishItem.chart.categoryTitleSize = 0;
				if (this.ckChartCategoryTitleFontSize.Checked)
				{
					_publishItem.chart.categoryTitleSize = Data.ValInt(this.spChartCategoryTitleFontSize.Value);
				}
				_publishItem.chart.categoryLabelSize = 0;
				if (this.ckChartCategoryLabelFontSize.Checked)
				{
					_publishItem.chart.categoryLabelSize = Data.ValInt(this.spChartCategoryLabelFontSize.Value);
				}
				_publishItem.chart.legendFontSize = 0;
				if (this.ckChartShowLegendFontSize.Checked)
				{
					_publishItem.chart.legendFontSize = Data.ValInt(this.spChartShowLegendFontSize.Value);
				}
				// ChartTypeConvertFromCode returns the extended type and sets chartType through
				// the out argument. A null selected item throws here, which ends the save through
				// the outer catch.
				_publishItem.chart.chartTypeExt = _publishItem.chart.ChartTypeConvertFromCode(this.cbChartType.SelectedItem.ToString(), out _publishItem.chart.chartType);
				// Each colour below is preset to White and then cast from its combo. A null or
				// non-colour item throws in the cast, and the catch sets White again.
				_publishItem.chart.backColor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.chart.backColor = (galrarix.Query.Publish.Color)this.cbChartBackgroundColor.SelectedItem;
				}
				catch
				{
					_publishItem.chart.backColor = galrarix.Query.Publish.Color.White;
				}
				_publishItem.chart.legendFontColor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.chart.legendFontColor = (galrarix.Query.Publish.Color)this.cbChartLegendColor.SelectedItem;
				}
				catch
				{
					_publishItem.chart.legendFontColor = galrarix.Query.Publish.Color.White;
				}
				_publishItem.chart.categoryTitleColor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.chart.categoryTitleColor = (galrarix.Query.Publish.Color)this.cbChartCategoryTitleColor.SelectedItem;
				}
				catch
				{
					_publishItem.chart.categoryTitleColor = galrarix.Query.Publish.Color.White;
				}
				_publishItem.chart.categoryLabelColor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.chart.categoryLabelColor = (galrarix.Query.Publish.Color)this.cbChartCategoryLabelColor.SelectedItem;
				}
				catch
				{
					_publishItem.chart.categoryLabelColor = galrarix.Query.Publish.Color.White;
				}
				_publishItem.chart.dataStyle = "";
				// Index 1 stores "smooth", index 2 stores "stepped", and index 0 or any other
				// index stores an empty string.
				switch (cbChartDataLineStyle.SelectedIndex)
				{
					case 0:
						_publishItem.chart.dataStyle = "";
						break;
					case 1:
						_publishItem.chart.dataStyle = "smooth";
						break;
					case 2:
						_publishItem.chart.dataStyle = "stepped";
						break;
					default:
						_publishItem.chart.dataStyle = "";
						break;
				}
				_publishItem.chart.dataTitleColor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.chart.dataTitleColor = (galrarix.Query.Publish.Color)this.cbChartDataTitleColor.SelectedItem;
				}
				catch
				{
					_publishItem.chart.dataTitleColor = galrarix.Query.Publish.Color.White;
				}
				_publishItem.chart.dataLabelColor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.chart.dataLabelColor = (galrarix.Query.Publish.Color)this.cbChartDataLabelColor.SelectedItem;
				}
				catch
				{
					_publishItem.chart.dataLabelColor = galrarix.Query.Publish.Color.White;
				}
				_publishItem.chart.dataValueColor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.chart.dataValueColor = (galrarix.Query.Publish.Color)this.cbChartDataAxisShowValuesColor.SelectedItem;
				}
				catch
				{
					_publishItem.chart.dataValueColor = galrarix.Query.Publish.Color.White;
				}
				// The chart palette falls back to Default, and the legend position falls back to
				// Right below, when the cast fails.
				_publishItem.chart.dataColours = galrarix.Query.Publish.ChartDataColors.Default;
				try
				{
					_publishItem.chart.dataColours = (galrarix.Query.Publish.ChartDataColors)this.cbChartDataColors.SelectedItem;
				}
				catch
				{
					_publishItem.chart.dataColours = galrarix.Query.Publish.ChartDataColors.Default;
				}
				_publishItem.chart.customColorsEnabled = this.ckChartCustomizeColors.Checked;
				_publishItem.chart.legendPosition = galrarix.Query.Publish.ChartLegendPosition.Right;
				try
				{
					_publishItem.chart.legendPosition = (galrarix.Query.Publish.ChartLegendPosition)this.cbChartLegendPosition.SelectedItem;
				}
				catch
				{
					_publishItem.chart.legendPosition = galrarix.Query.Publish.ChartLegendPosition.Right;
				}
				_publishItem.chart.showCurrencySymbol = ckChartShowCurrencySymbol.Checked;
				_publishItem.chart.dataCurrencySymbol = this.cbChartCurrencySymbol.Text;
				// Bar width and line thickness are 0 unless their boxes are ticked.
				_publishItem.chart.dataWidth = 0;
				if (this.ckChartSetWidth.Checked)
				{
					_publishItem.chart.dataWidth = Data.ValInt(this.spChartDataWidth.Value);
				}
				_publishItem.chart.lineThick = 0;
				if (this.ckChartDataLineThicknessSet.Checked)
				{
					_publishItem.chart.lineThick = Data.ValInt(this.spChartDataLineThickness.Value);
				}
				_publishItem.chart.dataScaleOnMinValue = this.ckChartScaleOnMinValue.Checked;
				_publishItem.chart.refreshSeconds = Data.ValInt(this.spChartRefresh.Value);
				// A negative refresh interval is clamped to 0.
				if (_publishItem.chart.refreshSeconds < 0)
				{
					_publishItem.chart.refreshSeconds = 0;
				}
				_publishItem.chart.showAxisCatGridLines = this.ckChartCategoryAxisShowGridLines.Checked;
				_publishItem.chart.showAxisDataGridLines = this.ckChartDataAxisShowGridLines.Checked;
				_publishItem.chart.showAxisDataShowValues = this.ckChartDataAxisShowValues.Checked;
				//---REPORT---------------------------------------------------------------
				_publishItem.report.enable = this.ckReportEnabled.Checked;
				_publishItem.report.showPrompts = this.ckReportShowPrompts.Checked;
				_publishItem.report.showPromptTitle = this.ckPromptShowTitle.Checked;
				_publishItem.report.hidePromptOnSubmit = false;
				_publishItem.report.promptBehaviour = "";
				// Index 3 sets hide-on-submit with no behaviour tag, index 2 stores "[CAS]", index
				// 1 stores "[CD]", and index 0 leaves both off.
				if (cbReportPromptDisplay.SelectedIndex == 3)
				{
					_publishItem.report.hidePromptOnSubmit = true;
				}
				else
				{
					if (cbReportPromptDisplay.SelectedIndex == 2)
					{
						_publishItem.report.promptBehaviour = "[CAS]";
					}
					else
					{
						if (cbReportPromptDisplay.SelectedIndex == 1)
						{
							_publishItem.report.promptBehaviour = "[CD]";
						}
					}
				}
				_publishItem.report.promptOnly = ckPromptingOnly.Checked;
				_publishItem.report.submitByDefault = ckPromptingSubmitByDefault.Checked;
				_publishItem.report.useWin = ckPromptingUseWindow.Checked;
				_publishItem.report.promptRemovePadding = ckPromptRemovePadding.Checked;
				_publishItem.report.promptMultiLine = ckPromptMultiLine.Checked;
				_publishItem.report.promptToLabel = txPromptToLabel.Text;
				try
				{
					_publishItem.report.promptItemsPerRow = Data.ValInt(spStackFiltersItemsPerRow.Value);
				}
				catch { }
				try
				{
					// A ticked filter-options box stores the spinner value, but any value of 1 or
					// less becomes 0. For example, 1 gives 0 and 5 gives 5. An unticked box stores
					// 0.
					_publishItem.report.promptFilterOptions = 0;
					if (ckPromptFilterOptions.Checked) 
					{
					    _publishItem.report.promptFilterOptions = Data.ValInt(spPromptFilterOptions.Value);
						if (_publishItem.report.promptFilterOptions<=1)
						{
						    _publishItem.report.promptFilterOptions = 0;
						}
					}
				}
				catch { }
				_publishItem.report.fontSize = 0;
				// The prompt font size is taken from the spinner when the box is not ticked and
				// stays 0 otherwise.
				if (!this.ckPromptFontSize.Checked)
				{
					_publishItem.report.fontSize = Data.ValInt(this.spPromptFontSize.Value);
				}
				_publishItem.report.backcolor = galrarix.Query.Publish.Color.White;
				// Both prompt colours share one try block. If either cast fails, the catch sets
				// both back to White, including one that was already read.
				try
				{
					_publishItem.report.backcolor = (galrarix.Query.Publish.Color)this.cbReportPromptBackColor.SelectedItem;
					_publishItem.report.backcolorTitle = (galrarix.Query.Publish.Color)this.cbReportPromptTitleBackColor.SelectedItem;
				}
				catch
				{
					_publishItem.report.backcolor = galrarix.Query.Publish.Color.White;
					_publishItem.report.backcolorTitle = galrarix.Query.Publish.Color.White;
				}
				// A prompt width of 0 means automatic width.
				_publishItem.report.promptWidth = 0;
				if (!ckPromptAutoWidth.Checked)
				{
					_publishItem.report.promptWidth = galrarix.Library.Data.ValInt(this.spPromptSizeWidth.Value);
				}
				_publishItem.report.promptScrolling = galrarix.Query.Publish.Scrolling.No;
				try
				{
					_publishItem.report.promptScrolling = (galrarix.Query.Publish.Scrolling)this.cbReportPromptScrolBar.SelectedItem;
				}
				catch
				{
					_publishItem.report.promptScrolling = galrarix.Query.Publish.Scrolling.No;
				}
				//---PAGEDESIGNER---------------------------------------------------------
				if (_publishItem.pageDesigner == null)
				{
					_publishItem.pageDesigner = new galrarix.Query.Publish.PageDesigner();
				}
				_publishItem.pageDesigner.enable = this.ckPageEnabled.Checked;
				//---TABLE----------------------------------------------------------------
				_publishItem.table.enable = this.ckTableEnabled.Checked;
				_publishItem.table.rowLimit = Data.ValInt(this.spTableRowLimit.Value);
				_publishItem.table.pageSize = Data.ValInt(this.spTablePageSize.Value);
				_publishItem.table.alternatingRow = Data.ValInt(this.spTableAlternatingRows.Value);
				_publishItem.table.showTitle = this.ckTableShowTitle.Checked;
				_publishItem.table.showPrompts = this.ckTableShowPrompts.Checked;
				_publishItem.table.showDescription = this.ckTableShowDescription.Checked;
				_publishItem.table.showHeaderRow = this.ckTableShowHeader.Checked;
				_publishItem.table.freezeHeaderRow = this.ckTableFreezeHeader.Checked;
				_publishItem.table.showTableRowSelect = this.ckTableShowRowSelect.Checked;
				_publishItem.table.showTableBorder = this.ckTableShowBorder.Checked;
				_publishItem.table.showTableColumnBorder = this.ckTableShowColumnBorder.Checked;
				_publishItem.table.showTableColHeaderBorder = this.ckTableShowColumnHeaderBorder.Checked;
				if (this.ckTableDetailsReport.Checked)
				{
					_publishItem.table.detailsSubReport = this.txTableDetailsReport.Text.Trim();
				}
				else
				{
					_publishItem.table.detailsSubReport = "";
				}
				_publishItem.table.showTotalRow = this.ckTableShowTotalRow.Checked;
				_publishItem.table.showTotalCaption = this.txReportTotalCaption.Text;
				_publishItem.table.removePadding = this.ckTableRemovePadding.Checked;
				// Width, height and font size use 0 for automatic, while the margin width uses -1
				// for automatic.
				_publishItem.table.width = 0;
				_publishItem.table.height = 0;
				_publishItem.table.marginWidth = -1;
				_publishItem.table.fontSize = 0;
				if (!this.ckTableSizeWidthAuto.Checked)
				{
					_publishItem.table.width = Data.ValInt(this.spTableSizeWidth.Value);
				}
				if (!this.ckTableSizeHeightAuto.Checked)
				{
					_publishItem.table.height = Data.ValInt(this.spTableSizeHeight.Value);
				}
				if (!this.ckTableFontSizeAuto.Checked)
				{
					_publishItem.table.fontSize = Data.ValInt(this.spTableFontSize.Value);
				}
				if (!this.ckTableMarginWidthAuto.Checked)
				{
					_publishItem.table.marginWidth = Data.ValInt(this.spTableMarginWidth.Value);
				}
				_publishItem.table.scrollHorz = this.ckTableScrollHorz.Checked;
				_publishItem.table.scrollVert = this.ckTableScrollVert.Checked;
				_publishItem.table.alignContent = galrarix.Query.Publish.FormatText.Alignment.Left;
				try
				{
					_publishItem.table.alignContent = (galrarix.Query.Publish.FormatText.Alignment)this.cbTableAlignment.SelectedItem;
				}
				catch
				{
					_publishItem.table.alignContent = galrarix.Query.Publish.FormatText.Alignment.Center;
				}
				_publishItem.table.style = galrarix.Query.Publish.ReportStyle.Default;
				try
				{
					_publishItem.table.style = (galrarix.Query.Publish.ReportStyle)this.cbTableStyle.SelectedItem;
				}
				catch
				{
					_publishItem.table.style = galrarix.Query.Publish.ReportStyle.Default;
				}
				_publishItem.table.style2 = galrarix.Query.Publish.ReportStyle.Default;
				try
				{
					_publishItem.table.style2 = (galrarix.Query.Publish.ReportStyle)this.cbTableStyleNormal.SelectedItem;
				}
				catch
				{
					_publishItem.table.style2 = galrarix.Query.Publish.ReportStyle.Default;
				}
				// The table colours preset White and use empty catches, so a failed cast keeps
				// White.
				_publishItem.table.backcolor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.table.backcolor = (galrarix.Query.Publish.Color)this.cbTableBackgroundColor.SelectedItem;
				}
				catch { }
				_publishItem.table.headerRowBackcolor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.table.headerRowBackcolor = (galrarix.Query.Publish.Color)this.cbTableHeaderRowBackColor.SelectedItem;
				}
				catch { }
				_publishItem.table.totalRowBackcolor = galrarix.Query.Publish.Color.White;
				try
				{
					_publishItem.table.totalRowBackcolor = (galrarix.Query.Publish.Color)this.cbTableTotalRowBackColor.SelectedItem;
				}
				catch { }
				// The refresh value from the spinner is stored directly, without the negative
				// clamp used for charts.
				_publishItem.table.refreshSeconds = 0;
				_publishItem.table.refreshSeconds = Data.ValInt(this.spTableRefresh.Value);
				//---PIVOT----------------------------------------------------------------
				_publishItem.pivot.enable = this.ckPivotEnabled.Checked;
				_publishItem.pivot.showTitle = this.ckPivotShowTitle.Checked;
				_publishItem.pivot.showPrompts = this.ckPivotShowPrompts.Checked;
				_publishItem.pivot.showDescription = this.ckPivotShowDescription.Checked;
				_publishItem.pivot.showOptions = this.ckPivotShowOptions.Checked;
				_publishItem.pivot.showNavigation = this.ckPivotShowNavigation.Checked;
				_publishItem.pivot.clearRepeating = this.ckPivotReatingClear.Checked;
				_publishItem.pivot.pageRows = Data.ValInt(this.spPivotRowSize.Value);
				_publishItem.pivot.pageCols = Data.ValInt(this.spPivotColumnSize.Value);
				_publishItem.pivot.showTotalColumns = this.ckPivotColumnTotalsShow.Checked;
				_publishItem.pivot.showTotalRow = this.ckPivotRowTotalShow.Checked;
				_publishItem.pivot.showSubTotalLevel = 99;
				// A ticked sub-totals box stores the spinner's level; an unticked one stores 0.
				if (this.ckPivotSubTotalsShow.Checked)
				{
					_publishItem.pivot.showSubTotalLevel = Data.ValInt(this.spPivotRowSubTotalsShowUpTo.Value);
				}
				else
				{
					_publishItem.pivot.showSubTotalLevel = 0;
				}
				// Pivot defaults are rebuilt only when the list holds more than one row. Rows
				// whose path matches no current output are dropped, so defaults for removed
				// outputs disappear on save.
				if (this.lvPivotDefaults.Items.Count > 1)
				{
					_publishItem.pivot.items.Clear();
					foreach (ListViewItem vi in lvPivotDefaults.Items)
					{
						galrarix.Query.Publish.PivotMapItem lvI = (vi.Tag as galrarix.Query.Publish.PivotMapItem);
						if (lvI == null) continue;
						bool exact = false;
						foreach (galrarix.Query.Command.OutputItem outputItmeX in _publishItem.queryItem.output.items)
						{
							// An exact match compares the row path with the unique code of each
							// output. At most one add is made per row because of the break.
							if (lvI.codePath.Equals(galrarix.Query.Library.Output.GetUniqueCode(outputItmeX, _publishItem.queryItem.output, true)))
							{_publishItem.pivot.items.Add(lvI);
								exact = true;
								break;
							}
						}
						if (!exact)
						{
							// When there is no exact match, the path is cut at its first colon and
							// compared with each output's plain code path, so "Sales:Sum" is
							// compared as "Sales". A path with no colon, or with the colon first,
							// is compared whole.
							string ss = lvI.codePath;
							int i1 = ss.IndexOf(":");
							if (i1 > 0)
							{
								ss = Strings.MidZ(ss, 0, i1);
							}
							foreach (galrarix.Query.Command.OutputItem outputItmeX in _publishItem.queryItem.output.items)
							{
								if (ss.Equals(outputItmeX.codePath))
								{
									_publishItem.pivot.items.Add(lvI);
									break;
								}
							}
						}
					}
				}
				//---SILVERLIGHT----------------------------------------------------------
				_publishItem.silverLight.enable = this.ckSilverLightEnabled.Checked;
				_publishItem.silverLight.baseVersion = this.cbSilverLightMinVer.Text.Trim();
				_publishItem.silverLight.width = 0;
				_publishItem.silverLight.height = 0;
				// SilverLight width and height are 0 unless their auto boxes are unticked.
				if (!this.ckSilverLightWidthAuto.Checked)
				{
					_publishItem.silverLight.width = Data.ValInt(this.spSilverLightSizeWidth.Value);
				}
				if (!this.ckSilverLightHeightAuto.Checked)
				{
					_publishItem.silverLight.height = Data.ValInt(this.spSilverLightSizeHeight.Value);
				}
				_publishItem.silverLight.groupUpTo = Data.ValInt(this.spSilverLightGroupLevel.Value);
				_publishItem.silverLight.groupCollapse = this.ckSilverLightGroupCollapseAll.Checked;
				_publishItem.silverLight.iswindowless = ckSilverLightIsWindowLess.Checked;
				//---EXCEL----------------------------------------------------------------
				_publishItem.excel.enable = this.ckExcelEnabled.Checked;
				_publishItem.excel.isLegacy = this.ckExcelLegacy.Checked;
				_publishItem.excel.jalraNexAddin = this.ckExcelRequiresJalraNexAddin.Checked;
				_publishItem.excel.runAsService = this.ckExcelRunAsService.Checked;
				_publishItem.excel.width = 0;
				_publishItem.excel.height = 0;
				if (!this.ckExcelWidthAuto.Checked)
				{
					_publishItem.excel.width = Data.ValInt(this.spExcelSizeWidth.Value);
				}
				if (!this.ckExcelHeightAuto.Checked)
				{
					_publishItem.excel.height = Data.ValInt(this.spExcelSizeHeight.Value);
				}
				// The sheet name is the typed name, "ActiveSheet", or an empty string when all
				// sheets are shown or no option is selected.
				_publishItem.excel.sheetName = "";
				if (opExcelDisplaySpecifiedSheet.Checked)
				{
					_publishItem.excel.sheetName = this.txExcelDisplaySpecifiedSheetName.Text.Trim();
				}
				else
				{
					if (opExcelDisplayActiveSheet.Checked)
					{
						_publishItem.excel.sheetName = "ActiveSheet";
					}
					else
					{
						if (opExcelDisplayAllSheets.Checked)
						{
							_publishItem.excel.sheetName = "";
						}
					}
				}
				// HTML output stores an empty media value; PDF and XPS store "pdf" and "xps".
				_publishItem.excel.media = "";
				if (opExcelFormatHtml.Checked)
				{
					_publishItem.excel.media = "";
				}
				else
				{
					if (opExcelFormatPDF.Checked)
					{
						_publishItem.excel.media = "pdf";
					}
					else
					{
						if (opExcelFormatXPS.Checked)
						{
							_publishItem.excel.media = "xps";
						}
					}
				}
				// The options string is set to empty if null so the OptionsAdd calls below work on
				// a string.
				if (_publishItem.excel.options == null)
				{
					_publishItem.excel.options = "";
				}
				// Legacy workbooks skip the whole block. Their web options, background colour and
				// show flags keep whatever values were loaded earlier.
				if (!_publishItem.excel.isLegacy)
				{
					_publishItem.excel.OptionsAdd("RecalcOnLoad", ckExcelWebRecalcOnLoad.Checked);
					_publishItem.excel.OptionsAdd("RecalcRowEdit", ckExcelWebRecalcRowEdit.Checked);
					_publishItem.excel.OptionsAdd("SheetsBar", ckExcelWebShowSheetsBar.Checked);
					_publishItem.excel.OptionsAdd("SheetRemove", ckExcelWebShowSheetRemove.Checked);
					_publishItem.excel.OptionsAdd("FormulaBar", ckExcelWebShowFormulaBar.Checked);
					_publishItem.excel.OptionsAdd("NameManager", ckExcelWebShowNameManager.Checked);
					_publishItem.excel.OptionsAdd("ToolBar", ckExcelWebShowToolBar.Checked);
					_publishItem.excel.OptionsAdd("RowsAndColumns", ckExcelWebShowRowsAndColumns.Checked);
					_publishItem.excel.OptionsAdd("Recalulate", ckExcelWebShowRecalulate.Checked);
					_publishItem.excel.OptionsAdd("TableFilters", ckExcelWebShowTableFilters.Checked);
					_publishItem.excel.OptionsAdd("ListFilters", ckExcelWebShowListFilters.Checked);
					// The lock levels map to "0", "1", "2" and "9". The list passed with it names
					// "0" through "9" as the allowed values.
					string optParamValue = "0";
					if (opExcelWebLockUseDefaults.Checked)
					{
						optParamValue = "0";
					}
					else
					{
						if (opExcelWebLockFormula.Checked)
						{
							optParamValue = "1";
						}
						else
						{
							if (opExcelWebLockReportMode.Checked)
							{
								optParamValue = "2";
							}
							else
							{
								if (opExcelWebLockEverything.Checked)
								{
									optParamValue = "9";
								}
							}
						}
					}
					_publishItem.excel.OptionsAdd("Lock", optParamValue, new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" });
					_publishItem.excel.OptionsAdd("LockAllowCellSelect", opExcelWebLockAllowSelection.Checked.ToString());
					// This runs before the specified-name option is read below. With an empty name
					// the stored ActiveSheet value is an empty string whichever option ends up
					// checked.
					if (this.txExcelActiveSheetSpecifiedSheetName.Text.Trim().Length == 0)
					{
						opExcelActiveSheetUseDefaults.Checked = true;
					}
					optParamValue = "";
					if (this.opExcelActiveSheetSpecifiedSheetName.Checked)
					{
						optParamValue = this.txExcelActiveSheetSpecifiedSheetName.Text.Trim();
					}
					_publishItem.excel.OptionsAdd("ActiveSheet", optParamValue);
					_publishItem.excel.OptionsAdd("DownFilename", this.txExcelDownloadFilename.Text);
					_publishItem.excel.OptionsAdd("DownExcel", this.ckExcelDownloadExcel.Checked);
					_publishItem.excel.OptionsAdd("DownDetachFormula", this.ckExcelDownloadDetachFormulas.Checked);
					_publishItem.excel.OptionsAdd("DownLandscape", this.ckExcelDownloadLandscape.Checked);
					_publishItem.excel.OptionsAdd("DownGridLines", this.ckExcelDownloadGridlines.Checked);
					_publishItem.excel.OptionsAdd("DownUnicode", this.ckExcelDownloadUnicode.Checked);
					_publishItem.excel.OptionsAdd("DownTitle", this.txExcelDownloadTitle.Text);
					_publishItem.excel.OptionsAdd("DownPdf", this.ckExcelDownloadPdf.Checked);
					_publishItem.excel.OptionsAdd("DownFitToPage", this.ckExcelDownloadFitToPage.Checked);
					_publishItem.excel.OptionsAdd("DownPageSize", this.cbExcelDownloadPageSize.Text);
					_publishItem.excel.OptionsAdd("DownMargins", Strings.FormatObject(spExcelDownloadMargins.Value));
					_publishItem.excel.OptionsAdd("DownFitToPage", ckExcelDownloadFitToPage.Checked);
					optParamValue = "0";
					// Download output area indexes 0 to 3 map to "0" through "3" and index 4 maps
					// to "9". Any other index keeps the preset "0".
					if (cbExcelDownloadOutputArea.SelectedIndex == 0)
					{
						optParamValue = "0";
					}
					else
					{
						if (cbExcelDownloadOutputArea.SelectedIndex == 1)
						{
							optParamValue = "1";
						}
						else
						{
							if (cbExcelDownloadOutputArea.SelectedIndex == 2)
							{
								optParamValue = "2";
							}
							else
							{
								if (cbExcelDownloadOutputArea.SelectedIndex == 3)
								{
									optParamValue = "3";
								}
								else
								{
									if (cbExcelDownloadOutputArea.SelectedIndex == 4)
									{
										optParamValue = "9";
									}
								}
							}
						}
					}
					_publishItem.excel.OptionsAdd("DownOutputArea", optParamValue);
					optParamValue = "0";
					// Only indexes 0 and 1 of the XL output-area combo are recognised; anything
					// else stores "0".
					if (cbExcelDownloadOutputAreaXL.SelectedIndex == 0)
					{
						optParamValue = "0";
					}
					else
					{
						if (cbExcelDownloadOutputAreaXL.SelectedIndex == 1)
						{
							optParamValue = "1";
						}
					}
					_publishItem.excel.OptionsAdd("DownOutputAreaXL", optParamValue);
					_publishItem.excel.backcolor = galrarix.Query.Publish.Color.White;
					try
					{
						_publishItem.excel.backcolor = (galrarix.Query.Publish.Color)this.cbExcelWebBackgroundColor.SelectedItem;
					}
					catch { }
					_publishItem.excel.showPrompts = this.ckExcelWebShowPrompts.Checked;
					_publishItem.excel.showTitle = this.ckExcelWebShowTitle.Checked;
					_publishItem.excel.showDescription = this.ckExcelWebShowDescription.Checked;
				}
				//---RESOURCES------------------------------------------------------------
				if (_publishItem.resources == null)
				{
					_publishItem.resources = new galrarix.Query.Publish.ResourceList();
				}
				// A missing resource list is created before Sync so the call always has a list.
				_publishItem.resources.Sync("", false, true);
				//---CHART BANDS----------------------------------------------------------
				if (_publishItem.chart.bands == null)
				{
					_publishItem.chart.bands = new galrarix.Query.Publish.ChartBands();
				}
				// The full band list is cloned before CleanList runs. The cleaned list is what
				// gets committed, and the clone is restored afterwards whether the commit fails or
				// succeeds, so the form keeps working with the full list.
				galrarix.Query.Publish.ChartBands tempBands = _publishItem.chart.bands.Clone();
				_publishItem.chart.bands.CleanList();
				//---ICONS----------------------------------------------------------------
				_publishItem.report.icons = "";
				if (this.ckIconsPdf.Checked)
				{
					_publishItem.report.icons += "[PDF]";
				}
				if (this.ckIconsExcel.Checked)
				{
					_publishItem.report.icons += "[Excel]";
				}
				if (this.ckIconsExcelData.Checked)
				{
					_publishItem.report.icons += "[ExcelData]";
				}
				if (this.ckIconsAnnotations.Checked)
				{
					_publishItem.report.icons += "[Annotations]";
				}
				if (this.ckIconLogout.Checked)
				{
					_publishItem.report.icons += "[Logout]";
				}
				if (this.ckIconsPrint.Checked)
				{
					_publishItem.report.icons += "[Print]";
				}
				// A saved item whose unique code has changed is being renamed. Its annotations are
				// moved, stored paths are rewritten, and the entry under the old group and code is
				// deleted once the commit succeeds. New items skip all of this because nothing exists
				// under the old code yet.
				bool deleteOriginal = false;
				if (!_newMode && !_publishItem.codeUnique.Equals(_orginalCodeUnique))
				{
					try
					{
						// Annotations are renamed only when they are active and their own code is
						// empty. A failure in the rename is swallowed, and the save continues.
						if (_publishItem.queryItem.AnnotationsActive() && _publishItem.queryItem.AnnotationsGet().code.Length == 0)
						{
							_gateway.query.AnnotationsRename(_userSessionID, _serviceCode, _orginalCodeUnique, _publishItem.codeUnique, out errText);
							errText = "";
						}
					}
					catch
					{
					}
					try
					{
						// The query is serialized to text, every folder path under the old code is
						// replaced with the new code, and the text is read back. This happens only
						// when the old path appears in the text. For example, a code changing from
						// "A.X" to "A.Y" rewrites "/File/Publisher/A.X/" to
						// "/File/Publisher/A.Y/".
						string qp = _publishItem.queryItem.SerializeStringWrite();
						string opOld = "/File/Publisher/" + _orginalCodeUnique + "/";
						string opNew = "/File/Publisher/" + _publishItem.codeUnique + "/";
						if (qp.Contains(opOld))
						{
							qp = qp.Replace(opOld, opNew);
							_publishItem.queryItem = _publishItem.queryItem.SerializeStringRead(qp);
						}
					}
					catch 
					{
					}
					// A change of letter case alone is deleted before the commit, since a database that
					// ignores case would then delete the entry just committed.
					deleteOriginal = !_publishItem.codeUnique.Equals(_orginalCodeUnique, StringComparison.OrdinalIgnoreCase);
					if (!deleteOriginal) _gateway.query.PublishDelete(_userSessionID, _serviceCode, _orginalGroup, _orginalCode, out errText);
				}
				// On failure the full band list is restored and the rename state is left
				// untouched, so saving again still treats the item as renamed.
				if (!_gateway.query.PublishCommit(_userSessionID, _serviceCode, _publishItem, out errText))
				{
					System.Windows.Forms.MessageBox.Show("Failed to publish query\r\n\r\n" + errText, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					_publishItem.chart.bands = tempBands;
					return;
				}
				// A failed delete does not stop the save. The user is warned and the new code
				// is already committed, so the old entry can remain alongside the new one.
				if (deleteOriginal && !_gateway.query.PublishDelete(_userSessionID, _serviceCode, _orginalGroup, _orginalCode, out errText))
				{
					System.Windows.Forms.MessageBox.Show("Failed to delete old publish code\r\nWill add new code\r\n" + errText, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				// After a successful commit the stored code, group and unique code become the new
				// baseline, so a later Apply on the same form does not rename again.
				_newMode = false;
				_orginalCodeUnique = _publishItem.codeUnique;
				_orginalCode = _publishItem.code;
				_orginalGroup = _publishItem.group;
				DisplayVersion();
				_publishItem.chart.bands = tempBands;
				// In apply mode the form stays open after the save.
				if (!applyMode)
				{
					// The warning appears only when security was changed by a non-admin, logon is
					// required, at least one restriction exists and the item is listed only for
					// members. Any answer but Yes leaves the form open, although the item is
					// already committed.
					if (_securityChanged && !_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID) && _publishItem.security.requiresLogon && _publishItem.security.restrictItems.Count > 0 && _publishItem.security.showInListingOnlyWhenMember)
					{
						if (MessageBox.Show(LanguageTextGet("SecurityReportLockOutCheck") + "\r\n\r\n" + LanguageTextGet("ConfirmContinue"), LanguageTextGet("SecurityOptions"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) return;
					}
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
			}
			catch (Exception ex)
			{
				// The log entry is tagged with the form's full type name and this method's name,
				// and the form stays open with any values already copied.
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
	}
}
