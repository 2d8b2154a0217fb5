/*
 * Copies every setting of the publish item held in _publishItem into the controls of the
 * publishing form, one output section after another: common details, HTML, security, cache, chart,
 * report, page, table, pivot, feed, product, Silverlight, native Excel and toolbar icons.
 * DisplayAll fills each list from an enum or a fixed set of captions and then picks the entry
 * whose name matches the stored value, falling back to a default when nothing matches. It also
 * writes to the item as it reads it: legacy annotations move into the query item, null sub-objects
 * and strings are replaced, and chart bands are padded to ten. _displayMode is raised for the
 * whole load and lowered in the finally block. Many spinner assignments have their own try/catch
 * so one bad value does not stop the later sections.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Query.Publish;

namespace galrarix.Windows.Query
{
	public partial class QueryPublish : Form
	{

		/// <summary>
		/// Fills the whole form from _publishItem. _groups, _newMode, _gateway, _userSessionID and
		/// _serviceCode are also read, so all of them must be set before this is called. Any
		/// exception not caught by a local try/catch ends the load at that point and is logged, so
		/// the sections after it keep whatever the controls held before.
		/// </summary>
		private void DisplayAll()
		{
			try
			{
				// The ImageList has to be in place before ImageKey, because the key is looked up
				// in that list.
				btEditQuery.ImageList = imageListMain;
				btEditQuery.ImageKey = "QueryBuilder";

				// Stays true while the controls are being filled. The finally block resets it even
				// when loading fails part way.
				_displayMode = true;

				// --- common ---
				ckEnabled.Checked = _publishItem.enabled;
				txCode.Text = _publishItem.code;
				// The items are cleared and Text is set before the list is refilled. The stored
				// group therefore shows even when it is not one of the _groups entries. When
				// _groups is null the drop-down stays empty.
				cbGroup.Items.Clear();
				cbGroup.Text = _publishItem.group;
				if (_groups != null)
				{
					foreach (string item in _groups)
					{
						cbGroup.Items.Add(item);
					}
				}
				txTitle.Text = _publishItem.title;
				txTitleReport.Text = _publishItem.titleReport;
				txCategory.Text = _publishItem.metaCat;
				txMetaRef.Text = _publishItem.metaRef;
				txMetaOther.Text = _publishItem.metaOther;
				txDefaultSaveAsFileName.Text = _publishItem.fileNameDefault;

				// --- Excel ---
				lbExcelRequiresConfiguration.Text = LanguageTextGet("Note") + ": Excel " + LanguageTextGet("RequiresConfiguration");
				// enumGenHorz is reused below for several different enums. Each reuse reassigns it
				// before the loops that read it.
				Array enumGenHorz = Enum.GetValues(typeof(FormatText.Alignment));
				cbTitleAlign.Items.Clear();
				foreach (FormatText.Alignment alignment in enumGenHorz)
				{
					cbTitleAlign.Items.Add(alignment);
				}
				// Center is the fallback. The loop below replaces it only when an enum name equals
				// the stored alignment, ignoring case.
				cbTitleAlign.SelectedItem = FormatText.Alignment.Center;
				foreach (FormatText.Alignment alignment in enumGenHorz)
				{
					if (alignment.ToString().Equals(_publishItem.titleReportFormat.align.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTitleAlign.SelectedItem = alignment;
					}
				}
				txDescription.Text = Strings.GroomCrLfForTextBox(_publishItem.description);
				txAuthor.Text = _publishItem.author;
				txEmail.Text = _publishItem.email;
				txLink.Text = _publishItem.link;
				ckMenuOptionsShow.Checked = _publishItem.menuOptions;
				ckSplitFilterBasedOnLookup.Checked = _publishItem.layout.splitBasedOnLookup;

				spZoomAll.Value = 1m;
				spZoomAll.Enabled = false;
				ckZoomAll.Checked = false;
				// A zoom of exactly 1 and any zoom below 0.3 both count as "no zoom": the box
				// stays unticked and the spinner stays at 1. For example, a zoom of 0.25 leaves
				// the spinner at 1, while 1.5 ticks the box and shows 1.5.
				if ((_publishItem.zoom != 1) && (_publishItem.zoom >= 0.3))
				{
					ckZoomAll.Checked = true;
					spZoomAll.Enabled = true;
					spZoomAll.Value = Data.ValDecimal(_publishItem.zoom);
				}

				//remove any old annotation settings and move into the queryItem
				if ((_publishItem.annotations != null) && (_publishItem.annotations.Length > 0) && (_publishItem.queryItem != null))
				{
					// The old annotation text is handed to the query item and then emptied, so the
					// transfer happens at most once for this item.
					_publishItem.queryItem.AnnotationTransferFromOldPublisherVersion(_publishItem.annotations);
					_publishItem.annotations = "";
				}

				// From here on the annotation settings are always read from the query item. This
				// covers both items that were just transferred and items that already kept their
				// annotations there.
				galrarix.Query.Command.Annotation annotation = _publishItem.queryItem.AnnotationsGet();
				string anntoolTip = "";
				// The tooltip shows a bracketed localized caption for the report-level and
				// all-filters modes, and the raw selected list for Selected mode. Any other mode
				// leaves the tooltip empty.
				if (annotation.mode == galrarix.Query.Command.Annotation.Mode.ReportLevel)
				{
					anntoolTip = "<" + LanguageTextGet("ReportLevel") + ">";
				}
				if (annotation.mode == galrarix.Query.Command.Annotation.Mode.AllFilters)
				{
					anntoolTip = "<" + LanguageTextGet("FilterAll") + ">";
				}
				if (annotation.mode == galrarix.Query.Command.Annotation.Mode.Selected)
				{
					anntoolTip = annotation.list;
				}
				toolTip1.SetToolTip(btAnnotationsFilters, anntoolTip);

				ckStatistics.Checked = _publishItem.stats;


				// ========================== HTML (Web)  =========================

				// --- common ---
				ckCustomHtmlEnable.Checked = _publishItem.customHtmlEnabled;
				// Assigning Checked raises CheckedChanged only when the value actually changes.
				// Calling the handler directly makes the dependent controls follow the loaded
				// value even when the box already held it. The same pattern is used for the other
				// HTML sections below.
				ckCustomHtmlEnable_CheckedChanged(null, null);	
				
				// --- style/css ---
				ckCustomHtmlCssStyle.Checked = _publishItem.customHtmlStyleEnabled;
				ckCustomHtmlCssStyle_CheckedChanged(null, null);	
				
				// --- headers ---
				ckCustomHtmlHeader.Checked = _publishItem.customHtmlHeaderEnabled;
				ckCustomHtmlHeader_CheckedChanged(null, null);	

				// --- footer ---
				ckCustomHtmlFooter.Checked = _publishItem.customHtmlFooterEnabled;
				ckCustomHtmlFooter_CheckedChanged(null, null);	
				
				// --- colours ---
				ckCustomHtmlColours.Checked = _publishItem.customHtmlColorsEnabled;
				ckCustomHtmlColours_CheckedChanged(null, null);	

				// --- costom font ---
				if (_publishItem.customFont.Length > 0)
				{
					ckCustomFonts.Checked = true;
					cbCustomFont.Text = _publishItem.customFont.Replace("!","");
					cbCustomFont.Enabled = true;
					ckCustomFontsExcludeData.Enabled = true;
					ckCustomFontsExcludeData.Visible = true;
					ckCustomFontsExcludeData.Checked = _publishItem.customFont.Contains("!");
				}
				else
				{
					cbCustomFont.Enabled = false;
					ckCustomFontsExcludeData.Enabled = false;
					ckCustomFontsExcludeData.Visible = false;
				}
			
				// --- themes ---
				ckCustomTheme.Checked = _publishItem.customHtmlThemeEnabled;
				ckCustomTheme_CheckedChanged(null, null);	

				// --- Url parameters ---
				txUrlParameters.Text = _publishItem.urlParameters;

				// --- layout ---
				ckLayoutEnable.Checked = _publishItem.layout.enable;
				// The layout edit button can only be used while layout is enabled in the stored
				// item.
				btLayoutEdit.Enabled = _publishItem.layout.enable;
				
				DisplayVersion();

				// --- SECURITY ---
				tvSecurityList.Nodes.Clear();
				ckSecurityUserAuthenticationRequired.Checked = _publishItem.security.requiresLogon;
				txAccessCode.Text = _publishItem.security.accessCode;

				// --- TWO FACTOR AUTH ---
				btSecurityTwoFactorActivate.Enabled = (_publishItem.security.twoFactorSecretKey.Length == 0);

				// --- ADMIN ACCESS ONLY ---
				ckSecurityAdminAccessOnly.Checked = false;
				// Admin-only shows as ticked only when logon is also required. An adminOnly flag
				// without requiresLogon is displayed as unticked.
				if ((_publishItem.security.requiresLogon == true) && (_publishItem.security.adminOnly == true))
				{
					ckSecurityAdminAccessOnly.Checked = true;
				}

				// --- PERIOD OF TIME ---
				spSecurityPeriodOfTimeSecs.Enabled = false;
				lbSecurityPeriodOfTimeSeconds.Enabled = false;
				spSecurityPeriodOfTimeSecs.Value = 0;
				if (_publishItem.security.twoFASec > 0)
				{
					try
					{
						ckSecurityPeriodOfTime.Checked = true;
						spSecurityPeriodOfTimeSecs.Value = _publishItem.security.twoFASec;
					}
					catch
					{
					}
				}


				btSecurityTwoFactorDeactivate.Enabled = !btSecurityTwoFactorActivate.Enabled;
				// The user-access restriction check runs only when the form was opened for a new
				// item.
				if (_newMode)
				{
					this.SecurityCheckSecurityUserAccessRestrict();
				}

				// --- GATEWAY APPS PERMISSIONS ---
				try
				{
					cbSecruityAllowPublisher.Items.Clear();
					cbSecruityAllowPublisher.Items.Add(LanguageTextGet("Default"));	//0
					cbSecruityAllowPublisher.Items.Add(LanguageTextGet("ConfirmYes"));	//1
					cbSecruityAllowPublisher.Items.Add(LanguageTextGet("ConfirmNo"));	//2
					// A null appAccess is replaced by an empty string on the item itself, so the
					// Contains checks below cannot fail and later code sees an empty string.
					if (_publishItem.security.appAccess == null)
					{
						_publishItem.security.appAccess = "";
					}
					// The list index follows the order the items were added: 0 Default, 1 Yes, 2
					// No. The ":1" token is tested first, so if both tokens are present the
					// display shows Yes.
					if (_publishItem.security.appAccess.Contains("[_WebPub:1]"))
					{
						cbSecruityAllowPublisher.SelectedIndex = 1;
					}
					else if (_publishItem.security.appAccess.Contains("[_WebPub:0]"))
					{
						cbSecruityAllowPublisher.SelectedIndex = 2;
					}
					else
					{
						cbSecruityAllowPublisher.SelectedIndex = 0;
					}

					cbSecruityAllowQueryBuilder.Items.Clear();
					cbSecruityAllowQueryBuilder.Items.Add(LanguageTextGet("Default"));	//0
					cbSecruityAllowQueryBuilder.Items.Add(LanguageTextGet("ConfirmYes"));	//1
					cbSecruityAllowQueryBuilder.Items.Add(LanguageTextGet("ConfirmNo"));	//2
					// This is the same token scheme as the publisher entry above, applied to the
					// query builder tag.
					if (_publishItem.security.appAccess.Contains("[_WebQB:1]"))
					{
						cbSecruityAllowQueryBuilder.SelectedIndex = 1;
					}
					else if (_publishItem.security.appAccess.Contains("[_WebQB:0]"))
					{
						cbSecruityAllowQueryBuilder.SelectedIndex = 2;
					}
					else
					{
						cbSecruityAllowQueryBuilder.SelectedIndex = 0;
					}
				}

				catch
				{
				}

				ckOwnerLock.Checked = _publishItem.security.ownerLocked;
				ckShowInListings.Checked = _publishItem.security.showInListings;

				// --- PUBLISH EXPIRES / EXPIRY ---
				dtExpiriesOn.Checked = false;
				// When the item never expires, the picker is left unticked but given a date one
				// year ahead. Ticking it later then starts from that date rather than from an old
				// stored value.
				if (_publishItem.security.neverExpires)
				{
					dtExpiriesOn.Value = DateTime.Now.AddYears(1);
					dtExpiriesOn.Checked = false;
				}
				else
				{
					dtExpiriesOn.Checked = true;
					// The stored expiry is converted with ToLocalTime before it is shown, so the
					// picker displays local time.
					dtExpiriesOn.Value = _publishItem.security.expiresOn.ToLocalTime();
				}

				// --- PUBLISH LISTING IN ---
				ckSecurityShowInListWhenMember.Checked = _publishItem.security.showInListingOnlyWhenMember;

				// --- PUBLISH CACHED DATA ---
				ckCacheResults.Checked = _publishItem.cache.enabled;
				// Unlike the chart and table spinners, these four assignments have no local catch.
				// A value outside a spinner's range throws to the outer handler, and the rest of
				// the load is skipped.
				spRefreshDays.Value = _publishItem.cache.refreshDays;
				spRefreshHours.Value = _publishItem.cache.refreshHours;
				spRefreshMinutes.Value = _publishItem.cache.refreshMinutes;
				spRefreshSeconds.Value = _publishItem.cache.refreshSeconds;
				grCacheRefresh.Enabled = _publishItem.cache.enabled;

				// Surrounding spaces and letter case are ignored. " Group " selects the group
				// option, and any value other than group or user selects the default option.
				if (_publishItem.cache.securityMode.Trim().Equals("group", StringComparison.OrdinalIgnoreCase) == true)
				{
					opCacheSecurityLevelGroup.Checked = true;
				}
				else if (_publishItem.cache.securityMode.Trim().Equals("user", StringComparison.OrdinalIgnoreCase) == true)
				{
					opCacheSecurityLevelUser.Checked = true;
				}
				else
				{
					opCacheSecurityLevelDefault.Checked = true;
				}

				// --- URL LINKS ---
				DisplayUrlLinks();


				// ========================== CHARTS (combination) =========================

				ckChartEnabled.Checked = _publishItem.chart.enable;

				// --- Prompts ---
				ckChartShowPrompts.Checked = _publishItem.chart.showPrompts;

				// --- Title/Description ---
				ckChartShowTitle.Checked = _publishItem.chart.showTitle;
				ckChartShowDescription.Checked = _publishItem.chart.showDescription;

				// --- Legend ---
				ckChartShowLegend.Checked = _publishItem.chart.showLegend;

				// --- Data Colours ---
				ckChartDataColorsFlat.Checked = _publishItem.chart.colorsFlat;

				// --- Rows ---
				try
				{
					// NumericUpDown throws when Value falls outside Minimum..Maximum. The empty
					// catch leaves the spinner at its previous value, and the same pattern is
					// repeated for the other guarded spinners in this method.
					spChartRowLimit.Value = _publishItem.chart.rowLimit;
				}
				catch
				{}

				// --- Currency Symbols ---
				ckChartShowCurrencySymbol.Checked = _publishItem.chart.showCurrencySymbol;
				cbChartCurrencySymbol.Items.Clear();
				cbChartCurrencySymbol.Items.Add("$");
				cbChartCurrencySymbol.Items.Add("%");
				cbChartCurrencySymbol.Items.Add("€");
				cbChartCurrencySymbol.Items.Add("£");
				cbChartCurrencySymbol.Items.Add("¥");
				cbChartCurrencySymbol.Items.Add("₤");
				cbChartCurrencySymbol.Items.Add("¢");
				cbChartCurrencySymbol.Items.Add("฿");
				// The stored symbol is assigned through Text, so a symbol that is not in the list
				// above is still shown as typed.
				cbChartCurrencySymbol.Text = _publishItem.chart.dataCurrencySymbol;
				cbChartCurrencySymbol.Enabled = _publishItem.chart.showCurrencySymbol;

				// --- Size Of Chart ---
				if (_publishItem.chart.width > 0)
				{
					ckChartSizeWidthAuto.Checked = false;
					try
					{
						spChartSizeWidth.Value = _publishItem.chart.width;
					}
					catch
					{}
				}
				else
				{
					ckChartSizeWidthAuto.Checked = true;
					spChartSizeWidth.Value = 0;
				}
				if (_publishItem.chart.height > 0)
				{
					ckChartSizeHeightAuto.Checked = false;
					try
					{
						spChartSizeHeight.Value = _publishItem.chart.height;
					}
					catch
					{}
				}
				else
				{
					ckChartSizeHeightAuto.Checked = true;
					// When the height is automatic, the spinner gets 380 so that unticking Auto
					// starts from a usable height.
					spChartSizeHeight.Value = 380;
				}

				// --- Size If Inside Table---
				ckChartAutoMargins.Checked = _publishItem.chart.marginAuto;
				try
				{
					spChartMarginTop.Value = _publishItem.chart.marginTop;
					spChartMarginBottom.Value = _publishItem.chart.marginBottom;
					spChartMarginLeft.Value = _publishItem.chart.marginLeft;
					spChartMarginRight.Value = _publishItem.chart.marginRight;
				}
				catch
				{}
				// The margin spinners are loaded before the handler runs, so the handler can
				// enable or disable them against the values just loaded.
				ckChartAutoMargins_CheckedChanged(null, null);

				// --- Data Axis ---
				ckChartDataShowTitle.Checked = _publishItem.chart.showDataTitle;
				txChartDataTitle.Text = _publishItem.chart.dataTitleOverride;
				ckChartDataShowTitle_CheckedChanged(null, null);

				try
				{
					spChartDataRotation.Value = _publishItem.chart.dataTitleRotation;
				}
				catch
				{}

				try
				{
					spChartScaleDecimal.Value = _publishItem.chart.scaleDecPlaces;
				}
				catch
				{ }

				try
				{
					// A stored width of 0 or less leaves the box unticked, and the spinner then
					// falls back to 40 as a starting value. The line thickness below works the
					// same way, with a fallback of 2.
					ckChartSetWidth.Checked = (_publishItem.chart.dataWidth > 0);
					spChartDataWidth.Enabled = ckChartSetWidth.Checked;
					spChartDataWidth.Value = _publishItem.chart.dataWidth;
					if (spChartDataWidth.Value <= 0)
					{
						spChartDataWidth.Value = 40;
					}
				}
				catch
				{
				}

				try
				{
					ckChartDataLineThicknessSet.Checked = (_publishItem.chart.lineThick > 0);
					spChartDataLineThickness.Enabled = ckChartDataLineThicknessSet.Checked;
					spChartDataLineThickness.Value = _publishItem.chart.lineThick;
					if (spChartDataLineThickness.Value <= 0)
					{
						spChartDataLineThickness.Value = 2;
					}
				}
				catch
				{}

				// --- Category Axis ---
				ckChartCategoryAxisShow.Checked = _publishItem.chart.showCategoryAxis;
				ckChartCategoryShowTitle.Checked = _publishItem.chart.showCategoryTitle;
				txChartCategoryTitle.Text = _publishItem.chart.categoryTitleOverride;
				ckChartCategoryShowTitle_CheckedChanged(null, null);

				try
				{
					spChartCategoryRotation.Value = _publishItem.chart.categoryTitleRotation;
				}
				catch
				{}

				// --- Data Axis ---
				ckChartDataAxisShow.Checked = _publishItem.chart.showDataAxis;

				txChartAdditionalApiKey.Text = _publishItem.chart.addApiKey;


				// A zoom of 0 or less is shown as an empty box rather than as a number.
				if (_publishItem.chart.addZoom <= 0)
				{
					txChartAdditionalZoom.Text = "";
				}
				else
				{
					txChartAdditionalZoom.Text = _publishItem.chart.addZoom.ToString();
				}
				txChartAdditionalCenterLatLng.Text = _publishItem.chart.addCentre;
				// Each map overlay and label option is read by key from the chart's map attributes
				// with MapAttrGet.
				txChartMapOverlayUrlKml1.Text = _publishItem.chart.MapAttrGet("UrlKml1");
				txChartMapOverlayUrlKml2.Text = _publishItem.chart.MapAttrGet("UrlKml2");
				txChartMapOverlayUrlGeoJson1.Text = _publishItem.chart.MapAttrGet("UrlGeoJson1");
				txChartMapOverlayUrlGeoJson2.Text = _publishItem.chart.MapAttrGet("UrlGeoJson2");
				cbChartAdditionalLabelHideFeature.Text = _publishItem.chart.MapAttrGet("FeatureTypeHide");

				// Green-Red is selected unless the stored heat-map colour equals "Blue-Red",
				// ignoring case.
				opChartHeatMapColorGreenRed.Checked = true;
				if (_publishItem.chart.MapAttrGet("HeatMapColor").Equals("Blue-Red", StringComparison.OrdinalIgnoreCase))
				{
					opChartHeatMapColorBlueRed.Checked = true;
				}
				txChartHeatMapRadius.Text = _publishItem.chart.MapAttrGet("HeatMapRadius");
				txChartHeatMapOpacity.Text = _publishItem.chart.MapAttrGet("HeatMapOpacity");
				try
				{
					// A label font size of 0 leaves the box unticked and puts 10 in the spinner as
					// a starting value. The offsets count as set when they are non-zero, so -5
					// ticks the X box and shows -5. All three share one try, so a failure here
					// skips the later offsets.
					decimal labelFontSize = Data.ValDecimal(_publishItem.chart.MapAttrGet("LabelFontSize"));
					ckChartAdditionalLabelFontSize.Checked = (labelFontSize > 0m);
					spChartAdditionalLabelFontSize.Enabled = (ckChartAdditionalLabelFontSize.Checked);
					if (labelFontSize == 0m)
					{
						spChartAdditionalLabelFontSize.Value = 10;
					}
					else
					{
						spChartAdditionalLabelFontSize.Value = labelFontSize;
					}

					decimal offsetX = Data.ValDecimal(_publishItem.chart.MapAttrGet("LabelOffsetX"));
					ckChartAdditionalLabelOffsetX.Checked = (offsetX != 0m);
					spChartAdditionalLabelOffsetX.Enabled = (ckChartAdditionalLabelOffsetX.Checked);
					spChartAdditionalLabelOffsetX.Value = offsetX;

					int offsetY = Data.ValInt(_publishItem.chart.MapAttrGet("LabelOffsetY"));
					ckChartAdditionalLabelOffsetY.Checked = (offsetY != 0);
					spChartAdditionalLabelOffsetY.Enabled = (ckChartAdditionalLabelOffsetY.Checked);
					spChartAdditionalLabelOffsetY.Value = offsetY;
				}
				catch 
				{}

				// --- Chart Type ---
				cbChartType.Items.Clear();
				// The trailing numbers are one-based positions. The matching index in the list is
				// one less; for example, "Motion" is at index 47.
				cbChartType.Items.Add("Column");			//1
				cbChartType.Items.Add("Column Stacked");	//2
				cbChartType.Items.Add("Column Range");		//3
				cbChartType.Items.Add("Bar");				//4
				cbChartType.Items.Add("Bar Stacked");		//5
				cbChartType.Items.Add("Line");				//6
				cbChartType.Items.Add("Line Stacked");		//7
				cbChartType.Items.Add("Area");				//8
				cbChartType.Items.Add("Area Stacked");		//9
				cbChartType.Items.Add("Funnel");			//10
				cbChartType.Items.Add("Radar");				//11
				cbChartType.Items.Add("Radar Area");		//12
				cbChartType.Items.Add("Pie");				//13
				cbChartType.Items.Add("Pie Half");			//14
				cbChartType.Items.Add("Donut");				//15
				cbChartType.Items.Add("Donut Half");		//16
				cbChartType.Items.Add("Waterfall");			//17
				cbChartType.Items.Add("Waterfall Horizontal");	//18
				cbChartType.Items.Add("Bubble");			//19
				cbChartType.Items.Add("Scatter");			//20
				cbChartType.Items.Add("Scatter Line");		//21
				cbChartType.Items.Add("Polar");				//22
				cbChartType.Items.Add("Polar Line");		//23
				cbChartType.Items.Add("Polar Area");		//24
				cbChartType.Items.Add("Timeline");			//25
				cbChartType.Items.Add("Calendar");			//26
				cbChartType.Items.Add("Dateline");			//27
				cbChartType.Items.Add("Gantt");				//28
				cbChartType.Items.Add("Treemap");			//29
				cbChartType.Items.Add("Layer Map Road");			//30
				cbChartType.Items.Add("Layer Map Terrain");			//31
				cbChartType.Items.Add("Layer Map Satellite");		//32
				cbChartType.Items.Add("Layer Map Hybrid");			//33
				cbChartType.Items.Add("Map Normal");			//34
				cbChartType.Items.Add("Map Terrain");			//35
				cbChartType.Items.Add("Map Satellite");		//36
				cbChartType.Items.Add("Map Hybrid");			//37
				cbChartType.Items.Add("Heatmap Road");			//38
				cbChartType.Items.Add("Heatmap Terrain");			//39
				cbChartType.Items.Add("Heatmap Satellite");		//40
				cbChartType.Items.Add("Heatmap Hybrid");			//41
				cbChartType.Items.Add("Column 2");			//42
				cbChartType.Items.Add("Bar 2 Stacked");		//43
				cbChartType.Items.Add("Line 2");				//44
				cbChartType.Items.Add("Area 2");				//45
				cbChartType.Items.Add("Pie 2");				//46
				cbChartType.Items.Add("Treemap 2");			//47
				cbChartType.Items.Add("Motion");			//48

				// The stored type is turned into a code, its hyphens are removed, and two
				// horizontal variants are renamed to the list's wording. As an example, a code of
				// "column-stacked" becomes "columnstacked", which matches "Column Stacked" once
				// that item's spaces are removed and it is lowercased. Only the item text is
				// lowercased here, so the code side has to be lowercase already to match.
				string chartType = _publishItem.chart.ChartTypeConvertToCode(_publishItem.chart.chartType, _publishItem.chart.chartTypeExt).Replace("-", "");
				chartType = chartType.Replace("barhorz", "bar");
				chartType = chartType.Replace("waterfallhorz", "waterfallhorizontal");

				foreach (var item in cbChartType.Items)
				{
					if (item.ToString().Replace(" ", "").ToLower().Equals(chartType))
					{
						cbChartType.SelectedItem = item;
						break;
					}
				}
				// When no list entry matches the stored type, the first entry, Column, is
				// selected, and the handler below is then run against it.
				if (cbChartType.SelectedItem == null)
				{
					cbChartType.SelectedItem = cbChartType.Items[0];
				}
				cbChartType_SelectedIndexChanged(null, null);

				// - background color -
				enumGenHorz = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
				cbChartBackgroundColor.Items.Clear();
				cbChartLegendColor.Items.Clear();
				cbChartDataTitleColor.Items.Clear();
				cbChartDataAxisShowValuesColor.Items.Clear();
				cbChartLegendColor.Items.Clear();
				cbChartBandColor.Items.Clear();
				// Every colour list gets every value of the Color enum and starts on Default. The
				// second loop moves each list to the enum value whose name equals the stored
				// colour for that list, ignoring case.
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					cbChartBackgroundColor.Items.Add(item);
					cbChartLegendColor.Items.Add(item);
					cbChartCategoryTitleColor.Items.Add(item);
					cbChartDataTitleColor.Items.Add(item);
					cbChartDataAxisShowValuesColor.Items.Add(item);
					cbChartCategoryLabelColor.Items.Add(item);
					cbChartDataLabelColor.Items.Add(item);
					cbChartBandColor.Items.Add(item);
				}
				cbChartBackgroundColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbChartLegendColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbChartCategoryTitleColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbChartDataTitleColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbChartDataAxisShowValuesColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbChartCategoryLabelColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbChartDataLabelColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbChartBandColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.chart.backColor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartBackgroundColor.SelectedItem = item;
					}
					if (item.ToString().Equals(_publishItem.chart.categoryTitleColor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartCategoryTitleColor.SelectedItem = item;
					}
					if (item.ToString().Equals(_publishItem.chart.dataTitleColor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartDataTitleColor.SelectedItem = item;
					}
					if (item.ToString().Equals(_publishItem.chart.dataValueColor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartDataAxisShowValuesColor.SelectedItem = item;
					}
					if (item.ToString().Equals(_publishItem.chart.categoryLabelColor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartCategoryLabelColor.SelectedItem = item;
					}
					if (item.ToString().Equals(_publishItem.chart.dataLabelColor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartDataLabelColor.SelectedItem = item;
					}
					if (item.ToString().Equals(_publishItem.chart.legendFontColor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartLegendColor.SelectedItem = item;
					}
				}

				//data style
				cbChartDataLineStyle.Items.Clear();
				cbChartDataLineStyle.Items.Add(LanguageTextGet("StyleNormal"));
				cbChartDataLineStyle.Items.Add(LanguageTextGet("StyleSmooth"));
				cbChartDataLineStyle.Items.Add(LanguageTextGet("StyleStepped"));

				// The checks are case-sensitive substring tests. "smooth" is tested before
				// "stepped", and any other text selects Normal.
				if (_publishItem.chart.dataStyle.Contains("smooth"))
				{
					cbChartDataLineStyle.SelectedIndex = 1;
				}
				else if (_publishItem.chart.dataStyle.Contains("stepped"))
				{
					cbChartDataLineStyle.SelectedIndex = 2;
				}
				else
				{
					cbChartDataLineStyle.SelectedIndex = 0;
				}

				//background colour bands
				cbChartBandColorSelector.Items.Clear();
				// A null band set is created on the item. The loop then pads it to at least ten
				// band items, so a stored set with 3 bands gets 7 empty ones. The selector always
				// lists ten ranges, and the first one is displayed.
				if (_publishItem.chart.bands == null)
				{
					_publishItem.chart.bands = new ChartBands();
				}
				for (int i = 1; i <= 10; ++i)
				{
					cbChartBandColorSelector.Items.Add(LanguageTextGet("BandRange") + " " + i.ToString());
					if (_publishItem.chart.bands.items.Count < i)
					{
						_publishItem.chart.bands.items.Add(new ChartBandItem());
					}
				}
				DisplayBandItem(0);

				//data colours
				Array enumGen = System.Enum.GetValues(typeof(galrarix.Query.Publish.ChartDataColors));
				cbChartDataColors.Items.Clear();
				foreach (galrarix.Query.Publish.ChartDataColors item in enumGen)
				{
					cbChartDataColors.Items.Add(item);
				}
				// Default is the fallback. A stored data-colour name that matches no enum value
				// keeps Default.
				cbChartDataColors.SelectedItem = galrarix.Query.Publish.ChartDataColors.Default;
				foreach (galrarix.Query.Publish.ChartDataColors item in enumGen)
				{
					if (item.ToString().Equals(_publishItem.chart.dataColours.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartDataColors.SelectedItem = item;
					}
				}
				ckChartCustomizeColors.Checked = _publishItem.chart.customColorsEnabled;
				btChartCustomizeColors.Enabled = ckChartCustomizeColors.Checked;
				ckChartScaleOnMinValue.Checked = _publishItem.chart.dataScaleOnMinValue;

				// - LEGEND -
				enumGen = System.Enum.GetValues(typeof(galrarix.Query.Publish.ChartLegendPosition));
				cbChartLegendPosition.Items.Clear();
				foreach (galrarix.Query.Publish.ChartLegendPosition item in enumGen)
				{
					cbChartLegendPosition.Items.Add(item);
				}
				// Right is the fallback legend position when the stored value names no enum
				// member.
				cbChartLegendPosition.SelectedItem = galrarix.Query.Publish.ChartLegendPosition.Right;
				foreach (galrarix.Query.Publish.ChartLegendPosition item in enumGen)
				{
					if (item.ToString().Equals(_publishItem.chart.legendPosition.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbChartLegendPosition.SelectedItem = item;
					}
				}

				// - Legend Font Size -
				if (_publishItem.chart.legendFontSize > 3)
				{
					ckChartShowLegendFontSize.Checked = true;
					spChartShowLegendFontSize.Value = _publishItem.chart.legendFontSize;
				}
				else
				{
					ckChartShowLegendFontSize.Checked = false;
				}
				// The handler is called directly so the spinner's enabled state follows the loaded
				// box even when Checked did not change.
				ckChartShowLegendFontSize_CheckedChanged(null, null);

				// - Axis Title (Data) Font Size -
				if (_publishItem.chart.dataTitleSize > 3)
				{
					ckChartDataTitleFontSize.Checked = true;
					spChartDataTitleFontSize.Value = _publishItem.chart.dataTitleSize;
				}
				else
				{
					ckChartDataTitleFontSize.Checked = false;
				}
				ckChartDataTitleFontSize_CheckedChanged(null, null);

				// - Values (Data) Font Size -
				if (_publishItem.chart.dataValueSize > 3)
				{
					ckChartDataAxisShowValuesFontSize.Checked = true;
					spChartDataAxisShowValuesFontSize.Value = _publishItem.chart.dataValueSize;
				}
				else
				{
					ckChartDataAxisShowValuesFontSize.Checked = false;
				}
				ckChartDataAxisShowValuesFontSize_CheckedChanged(null, null);

				// - Data Label Font Size -
				if (_publishItem.chart.dataLabelSize > 3)
				{
					ckChartDataLabelFontSize.Checked = true;
					spChartDataLabelFontSize.Value = _publishItem.chart.dataLabelSize;
				}
				else
				{
					ckChartDataLabelFontSize.Checked = false;
				}
				ckChartDataLabelFontSize_CheckedChanged(null, null);

				// - Category Title Font Size -
				if (_publishItem.chart.categoryTitleSize > 3)
				{
					ckChartCategoryTitleFontSize.Checked = true;
					spChartCategoryTitleFontSize.Value = _publishItem.chart.categoryTitleSize;
				}
				else
				{
					ckChartCategoryTitleFontSize.Checked = false;
				}
				ckChartCategoryTitleFontSize_CheckedChanged(null, null);

				// - Category Label Font Size -
				if (_publishItem.chart.categoryLabelSize > 3)
				{
					ckChartCategoryLabelFontSize.Checked = true;
					spChartCategoryLabelFontSize.Value = _publishItem.chart.categoryLabelSize;
				}
				else
				{
					ckChartCategoryLabelFontSize.Checked = false;
				}
				ckChartCategoryLabelFontSize_CheckedChanged(null, null);

				try
				{
					spChartRefresh.Value = _publishItem.chart.refreshSeconds;
				}
				catch
				{}

				// --- Category Axis Show Grid Lines ---
				ckChartCategoryAxisShowGridLines.Checked = _publishItem.chart.showAxisCatGridLines;

				// --- Data Axis Show Grid Lines ---
				ckChartDataAxisShowGridLines.Checked = _publishItem.chart.showAxisDataGridLines;

				// --- Data Axis Show Values ---
				ckChartDataAxisShowValues.Checked = _publishItem.chart.showAxisDataShowValues;



				// ========================== REPORT =========================

				// --- enabled ---
				ckReportEnabled.Checked = _publishItem.report.enable;

				// - Prompts -
				ckReportShowPrompts.Checked = _publishItem.report.showPrompts;

				// - Title -
				ckPromptShowTitle.Checked = _publishItem.report.showPromptTitle;

				// - No Padding -
				ckPromptRemovePadding.Checked = _publishItem.report.promptRemovePadding;

				// - prompt collapse after run -
				cbReportPromptDisplay.Items.Add(LanguageTextGet("ContentDisplay"));
				cbReportPromptDisplay.Items.Add(LanguageTextGet("DisplayTreeCollapse"));
				cbReportPromptDisplay.Items.Add(LanguageTextGet("PromptCollapseAfterSubmit"));
				cbReportPromptDisplay.Items.Add(LanguageTextGet("PromptHideAfterSubmit"));
				// Hiding on submit takes priority over both tokens, and "[CAS]" over "[CD]". When
				// none of them applies, the existing comment's content display is kept.
				cbReportPromptDisplay.SelectedIndex = 0;	//content display
				if (_publishItem.report.hidePromptOnSubmit == true)
				{
					cbReportPromptDisplay.SelectedIndex = 3;
				}
				else if (_publishItem.report.promptBehaviour.Contains("[CAS]"))
				{
					cbReportPromptDisplay.SelectedIndex = 2;
				}
				else if (_publishItem.report.promptBehaviour.Contains("[CD]"))
				{
					cbReportPromptDisplay.SelectedIndex = 1;
				}

				// - Display Prompts Page Only -
				ckPromptingOnly.Checked = _publishItem.report.promptOnly;
				ckPromptingSubmitByDefault.Checked = _publishItem.report.submitByDefault;

				// - Open in new window -
				ckPromptingUseWindow.Checked = _publishItem.report.useWin;

				// - Stack Prompts -
				ckPromptMultiLine.Checked = _publishItem.report.promptMultiLine;

				// - To Label -
				txPromptToLabel.Text = _publishItem.report.promptToLabel;

				// - Items Per Row -
				try
				{
					gpStackFilters.Enabled = _publishItem.report.promptMultiLine;
					lbFilterStackItemsPerRow.Enabled = _publishItem.report.promptMultiLine;
					spStackFiltersItemsPerRow.Value = _publishItem.report.promptItemsPerRow;

					// A value of 1 or less means filter options are off. In that case the spinner
					// shows 2 and is disabled, and 2 is the lowest value that would count as set.
					if (_publishItem.report.promptFilterOptions > 1)
					{
						ckPromptFilterOptions.Checked = true;
						spPromptFilterOptions.Value = _publishItem.report.promptFilterOptions;
						spPromptFilterOptions.Enabled = true;
					}
					else
					{
						ckPromptFilterOptions.Checked = false;
						spPromptFilterOptions.Value = 2;
						spPromptFilterOptions.Enabled = false;
					}
				}
				catch
				{}

				// - document display/fonts -
				if (_publishItem.report.fontSize >= 5)
				{
					ckPromptFontSize.Checked = false;
					spPromptFontSize.Enabled = true;
					try
					{
						spPromptFontSize.Value = _publishItem.report.fontSize;
					}
					catch
					{
					}
				}
				else
				{
					ckPromptFontSize.Checked = true;
					spPromptFontSize.Enabled = false;
					spPromptFontSize.Value = 12;
				}

				// - default summary view -
				List<string> reportDefaultType = _publishItem.report.DefaultTypeGetList(true);
				cbReportDefaultType.Items.Clear();
				foreach (string item in reportDefaultType)
				{
					cbReportDefaultType.Items.Add(item);
				}
				cbReportDefaultType.SelectedItem = default(Report.DefaultType).ToString();	//pick first item
				foreach (string item in reportDefaultType)
				{
					if (item.Equals(_publishItem.report.DefaultTypeGetCurrent(true), StringComparison.OrdinalIgnoreCase))
					{
						cbReportDefaultType.SelectedItem = item;
					}
				}

				// - Background Color -
				enumGenHorz = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
				cbReportPromptBackColor.Items.Clear();
				cbReportPromptTitleBackColor.Items.Clear();
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					cbReportPromptBackColor.Items.Add(item);
					cbReportPromptTitleBackColor.Items.Add(item);
				}
				cbReportPromptBackColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				cbReportPromptTitleBackColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.report.backcolor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbReportPromptBackColor.SelectedItem = item;
					}
					if (item.ToString().Equals(_publishItem.report.backcolorTitle.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbReportPromptTitleBackColor.SelectedItem = item;
					}
				}

				// - Size -
				if (_publishItem.report.promptWidth > 0)
				{
					ckPromptAutoWidth.Checked = false;
					try
					{
						spPromptSizeWidth.Value = _publishItem.report.promptWidth;
					}
					catch
					{
					}
				}
				else
				{
					ckPromptAutoWidth.Checked = true;
					spPromptSizeWidth.Value = 0;
				}

				// - Scroll Bar -
				Array enumGenScroll = Enum.GetValues(typeof(Scrolling));
				cbReportPromptScrolBar.Items.Clear();
				foreach (Scrolling item in enumGenScroll)
				{
					cbReportPromptScrolBar.Items.Add(item);
				}
				// Auto is the fallback when the stored scrolling value names no Scrolling member.
				cbReportPromptScrolBar.SelectedItem = Scrolling.Auto;
				foreach (Scrolling item in enumGenScroll)
				{
					if (item.ToString().Equals(_publishItem.report.promptScrolling.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbReportPromptScrolBar.SelectedItem = item;
					}
				}

				// - Split Filter -
				DisplaySplitFilter();

				// ========================== PAGE =========================

				ckPageEnabled.Checked = _publishItem.pageDesigner.enable;
				try
				{
					// 20000 is shown when the stored preview limit is negative. A stored 0 is kept
					// as 0.
					spPageDesignPreviewRowLimit.Value = 20000;
					if (_publishItem.pageDesigner.previewRowLimit >= 0)
					{
						spPageDesignPreviewRowLimit.Value = _publishItem.pageDesigner.previewRowLimit;
					}
				}
				catch
				{
				}


				// ========================== TABLE =========================

				// --- enabled ---
				ckTableEnabled.Checked = _publishItem.table.enable;

				// - Rows -
				spTableRowLimit.Maximum = 9999999;
				try
				{
					spTableRowLimit.Value = _publishItem.table.rowLimit;
				}
				catch
				{}

				// - Page Size -
				spTablePageSize.Maximum = 9999999;
				try
				{
					spTablePageSize.Value = _publishItem.table.pageSize;
				}
				catch
				{}

				// - Alternating Rows -
				spTableAlternatingRows.Value = _publishItem.table.alternatingRow;

				// - Show Title Row -
				ckTableShowTitle.Checked = _publishItem.table.showTitle;

				// - Show Prompts Row -
				ckTableShowPrompts.Checked = _publishItem.table.showPrompts;

				// - Show Description Row -
				ckTableShowDescription.Checked = _publishItem.table.showDescription;

				// - Show Column Headers Row -
				ckTableShowHeader.Checked = _publishItem.table.showHeaderRow;

				// - Freeze Column Headers Row -
				ckTableFreezeHeader.Checked = _publishItem.table.freezeHeaderRow;

				// - Show Row Select -
				ckTableShowRowSelect.Checked = _publishItem.table.showTableRowSelect;

				// - Table Border -
				ckTableShowBorder.Checked = _publishItem.table.showTableBorder;

				// - Column Border -
				ckTableShowColumnBorder.Checked = _publishItem.table.showTableColumnBorder;

				// - Column Header Border -
				ckTableShowColumnHeaderBorder.Checked = _publishItem.table.showTableColHeaderBorder;

				// - Show Total Row -
				ckTableShowTotalRow.Checked = _publishItem.table.showTotalRow;
				txReportTotalCaption.Text = _publishItem.table.showTotalCaption;

				// - Details -
				txTableDetailsReport.Text = _publishItem.table.detailsSubReport;
				// The details box and its lookup button are enabled exactly when a sub-report name
				// is stored.
				if (_publishItem.table.detailsSubReport.Length > 0)
				{
					ckTableDetailsReport.Checked = true;
				}
				else
				{
					ckTableDetailsReport.Checked = false;
				}
				txTableDetailsReport.Enabled = ckTableDetailsReport.Checked;
				btTableDetailsReportLookup.Enabled = ckTableDetailsReport.Checked;

				// - Remove Margins -
				ckTableRemovePadding.Checked = _publishItem.table.removePadding;

				// - Size Of Table -
				if (_publishItem.table.width > 0)
				{
					ckTableSizeWidthAuto.Checked = false;
					try
					{
						spTableSizeWidth.Value = _publishItem.table.width;
					}
					catch
					{}
				}
				else
				{
					ckTableSizeWidthAuto.Checked = true;
					spTableSizeWidth.Value = 0;
				}
				if (_publishItem.table.height > 0)
				{
					ckTableSizeHeightAuto.Checked = false;
					try
					{
						spTableSizeHeight.Value = _publishItem.table.height;
					}
					catch
					{}
				}
				else
				{
					// When the table height is automatic, the spinner gets 800 as the value to
					// start from if the user unticks Auto.
					ckTableSizeHeightAuto.Checked = true;
					spTableSizeHeight.Value = 800;
				}

				// - Document Size/Fonts -
				if (_publishItem.table.fontSize >= 5)
				{
					ckTableFontSizeAuto.Checked = false;
					spTableFontSize.Enabled = true;
					try
					{
						spTableFontSize.Value = _publishItem.table.fontSize;
					}
					catch
					{}
				}
				else
				{
					ckTableFontSizeAuto.Checked = true;
					spTableFontSize.Enabled = false;
					spTableFontSize.Value = 12;
				}

				// - Row Margin Width -
				if (_publishItem.table.marginWidth >= 0)
				{
					ckTableMarginWidthAuto.Checked = false;
					spTableMarginWidth.Enabled = true;
					try
					{
						spTableMarginWidth.Value = _publishItem.table.marginWidth;
					}
					catch
					{}
				}
				else
				{
					ckTableMarginWidthAuto.Checked = true;
					spTableMarginWidth.Enabled = false;
					spTableMarginWidth.Value = 0;
				}

				// - Scroll Horizontal/Vertical -
				ckTableScrollHorz.Checked = _publishItem.table.scrollHorz;
				ckTableScrollVert.Checked = _publishItem.table.scrollVert;

				// - Horizontal Alignment -
				enumGenHorz = Enum.GetValues(typeof(FormatText.Alignment));
				cbTableAlignment.Items.Clear();
				foreach (FormatText.Alignment item in enumGenHorz)
				{
					cbTableAlignment.Items.Add(item);
				}
				cbTableAlignment.SelectedItem = FormatText.Alignment.Left;
				foreach (FormatText.Alignment item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.table.alignContent.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTableAlignment.SelectedItem = item;
					}
				}

				// - style -
				Array enumStyle = Enum.GetValues(typeof(ReportStyle));

				// Both style lists are filled from the same ReportStyle enum. The first follows
				// table.style and the second follows table.style2, and each starts at Default.
				cbTableStyle.Items.Clear();
				cbTableStyleNormal.Items.Clear();
				foreach (ReportStyle item in enumStyle)
				{
					cbTableStyle.Items.Add(item);
					cbTableStyleNormal.Items.Add(item);
				}

				cbTableStyle.SelectedItem = ReportStyle.Default;
				foreach (ReportStyle item in enumStyle)
				{
					if (item.ToString().Equals(_publishItem.table.style.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTableStyle.SelectedItem = item;
					}
				}

				cbTableStyleNormal.SelectedItem = ReportStyle.Default;
				foreach (ReportStyle item in enumStyle)
				{
					if (item.ToString().Equals(_publishItem.table.style2.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTableStyleNormal.SelectedItem = item;
					}
				}

				// - backgorund color -
				enumGenHorz = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
				// The four table colour lists below each refill from the Color enum and match
				// their stored colour by name. Each one falls back to Default.
				cbTableBackgroundColor.Items.Clear();
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					cbTableBackgroundColor.Items.Add(item);
				}
				cbTableBackgroundColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.table.backcolor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTableBackgroundColor.SelectedItem = item;
					}
				}

				// - header row backgorund color -
				enumGenHorz = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
				cbTableHeaderRowBackColor.Items.Clear();
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					cbTableHeaderRowBackColor.Items.Add(item);
				}
				cbTableHeaderRowBackColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.table.headerRowBackcolor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTableHeaderRowBackColor.SelectedItem = item;
					}
				}

				// - total row backgorund color -
				enumGenHorz = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
				cbTableTotalRowBackColor.Items.Clear();
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					cbTableTotalRowBackColor.Items.Add(item);
				}
				cbTableTotalRowBackColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.table.totalRowBackcolor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTableTotalRowBackColor.SelectedItem = item;
					}
				}

				// - sub total row backgorund color -
				enumGenHorz = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
				cbTableSubTotalRowBackColor.Items.Clear();
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					cbTableSubTotalRowBackColor.Items.Add(item);
				}
				cbTableSubTotalRowBackColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.table.subTotRowBc1.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbTableSubTotalRowBackColor.SelectedItem = item;
					}
				}

				try
				{
					spTableRefresh.Value = _publishItem.table.refreshSeconds;
				}
				catch
				{}


				// ========================== PIVOT =========================

				if (_publishItem.pivot == null)
				{
					// A null pivot is replaced by a new Pivot on the item itself, so the lines
					// below can read its fields.
					_publishItem.pivot = new Pivot();
				}

				// --- enabled ---
				ckPivotEnabled.Checked = _publishItem.pivot.enable;

				// --- title ---
				ckPivotShowTitle.Checked = _publishItem.pivot.showTitle;
				ckPivotShowPrompts.Checked = _publishItem.pivot.showPrompts;
				ckPivotShowDescription.Checked = _publishItem.pivot.showDescription;
				ckPivotShowOptions.Checked = _publishItem.pivot.showOptions;
				ckPivotShowNavigation.Checked = _publishItem.pivot.showNavigation;
				ckPivotReatingClear.Checked = _publishItem.pivot.clearRepeating;

				// --- pivot size ---
				try
				{
					// Unlike most spinners here, a rejected page size falls back to a fixed value:
					// 20 rows, or 10 columns below.
					spPivotRowSize.Value = _publishItem.pivot.pageRows;
				}
				catch
				{
					spPivotRowSize.Value = 20;
				}
				try
				{
					spPivotColumnSize.Value = _publishItem.pivot.pageCols;
				}
				catch
				{
					spPivotColumnSize.Value = 10;
				}


				// - show totals -
				ckPivotColumnTotalsShow.Checked = _publishItem.pivot.showTotalColumns;
				ckPivotRowTotalShow.Checked = _publishItem.pivot.showTotalRow;
				// A subtotal level of 0 or less means no subtotals, and the level group is
				// disabled. A positive level ticks the box and loads the level into the spinner.
				if (_publishItem.pivot.showSubTotalLevel <= 0)
				{
					ckPivotSubTotalsShow.Checked = false;
				}
				else
				{
					ckPivotSubTotalsShow.Checked = true;
					try
					{
						spPivotRowSubTotalsShowUpTo.Value = _publishItem.pivot.showSubTotalLevel;
					}
					catch
					{
					}
				}
				gpPivotShowRowSubTotalUpTo.Enabled = ckPivotSubTotalsShow.Checked;
				// The pivot defaults are loaded by their own display helper once the pivot exists.
				DisplayPivotDefaults();

				// ========================== FEED =========================

				// --- enabled ---
				ckFeedEnabled.Checked = _publishItem.feed.enable;

				// - Rows -
				spFeedRowLimit.Maximum = 9999;
				try
				{
					spFeedRowLimit.Value = _publishItem.feed.rowLimit;
				}
				catch
				{}


				// ========================== PRODUCT (product) ==============

				if (_publishItem.category == Category.ProductOwner)
				{
					ProductOwnedStandardReportEnable(false);
					ckProductOwnedUnlock.Visible = true;
					ckProductOwnedUnlock.Enabled = true;
				}
				else
				{
					ckProductOwnedUnlock.Visible = false;
					ckProductOwnedUnlock.Enabled = false;
				}

				// ========================== SILVERLIGHT (application) ======

				// - MicroSoft Silver Light - 
				if (_publishItem.silverLight == null)
				{
					// A null Silverlight section is created on the item so its fields can be read.
					_publishItem.silverLight = new SilverLight();
				}

				// --- enabled ---
				ckSilverLightEnabled.Checked = _publishItem.silverLight.enable;

				// - MinVer -
				cbSilverLightMinVer.Text = _publishItem.silverLight.baseVersion;
				cbSilverLightMinVer.Items.Add("3.0.40818.0");
				cbSilverLightMinVer.Items.Add("4.0.50826.0");
				cbSilverLightMinVer.Items.Add("5.0.61118.0");

				// - Size Of Silverlight -
				if (_publishItem.silverLight.width > 0)
				{
					ckSilverLightWidthAuto.Checked = false;
					try
					{
						spSilverLightSizeWidth.Value = _publishItem.silverLight.width;
					}
					catch
					{}
				}
				else
				{
					ckSilverLightWidthAuto.Checked = true;
					spSilverLightSizeWidth.Value = 0;
				}
				if (_publishItem.silverLight.height > 0)
				{
					ckSilverLightHeightAuto.Checked = false;
					try
					{
						spSilverLightSizeHeight.Value = _publishItem.silverLight.height;
					}
					catch
					{}
				}
				else
				{
					ckSilverLightHeightAuto.Checked = true;
					spSilverLightSizeHeight.Value = 0;
				}

				// - isWindowLess -
				ckSilverLightIsWindowLess.Checked = _publishItem.silverLight.iswindowless;

				// - group -
				try
				{
					spSilverLightGroupLevel.Value = _publishItem.silverLight.groupUpTo;
					ckSilverLightGroupCollapseAll.Checked = _publishItem.silverLight.groupCollapse;
				}
				catch
				{}


				DisplaySilverLightFileSize();


// ========================== EXCEL (native) ================

				if (_publishItem.excel == null)
				{
					// A newly created Excel section is always non-legacy. An existing section that
					// is not active is also switched to non-legacy before it is displayed.
					_publishItem.excel = new Excel();
					_publishItem.excel.isLegacy = false;
				}
				else
				{
					if (_publishItem.excel.Active() == false)
					{
						_publishItem.excel.isLegacy = false;
					}
				}

				// --- enabled ---
				ckExcelEnabled.Checked = _publishItem.excel.enable;
				ckExcelLegacy.Checked = _publishItem.excel.isLegacy;

				// move options to same lower section as new approach
				gpExcelLegacyOptions.Top = gpExcelOptions.Top;
				gpExcelLegacyOptions.Left = gpExcelOptions.Left;
				gpExcelLegacyOptions.Height = gpExcelOptions.Height;
				gpExcelLegacyOptions.Width = gpExcelOptions.Width;

				gpExcelLegacyMedia.Top = gpExcelWebLock.Top;
				gpExcelLegacyMedia.Left = gpExcelWebLock.Left;
				gpExcelLegacyMedia.Height = gpExcelWebLock.Height;
				gpExcelLegacyMedia.Width = gpExcelWebLock.Width;

				// --- requires jalranex addin ---
				ckExcelRequiresJalraNexAddin.Checked = _publishItem.excel.jalraNexAddin;

				// --- run as service ---
				ckExcelRunAsService.Checked = _publishItem.excel.runAsService;
				txExcelRunAsServiceUser.Text = "";
				string serverName = "";
				string serverKey = "";
				// The run-as-service account name is fetched from the gateway server settings
				// using the current session and service code. Only the returned name is displayed.
				_gateway.server.settings.OfficeAsServiceGet(_userSessionID, _serviceCode, "Pub", out serverName, out serverKey);
				txExcelRunAsServiceUser.Text = serverName;

				DisplayExcelFileSize();

				// For non-legacy Excel the three sheet-display options lose their tooltips.
				if (_publishItem.excel.isLegacy == false)
				{
					toolTip1.SetToolTip(opExcelDisplayActiveSheet, "");
					toolTip1.SetToolTip(opExcelDisplayAllSheets, "");
					toolTip1.SetToolTip(opExcelDisplaySpecifiedSheet, "");
				}

				// This handler runs after the groups are positioned and the tooltips are set, and
				// before the sheet, media and option values below are loaded.
				ckExcelLegacy_CheckedChanged(null, null);

				txExcelDisplaySpecifiedSheetName.Enabled = true;
				// "ActiveSheet", in any case, selects the active-sheet option. Any other non-empty
				// name selects a specified sheet and fills the name box. An empty name selects all
				// sheets.
				if (_publishItem.excel.sheetName.Equals("ActiveSheet", StringComparison.OrdinalIgnoreCase))
				{
					opExcelDisplayActiveSheet.Checked = true;
				}
				else if (_publishItem.excel.sheetName.Length > 0)
				{
					opExcelDisplaySpecifiedSheet.Checked = true;
					txExcelDisplaySpecifiedSheetName.Text = _publishItem.excel.sheetName;
					txExcelDisplaySpecifiedSheetName.Enabled = true;
				}
				else
				{
					opExcelDisplayAllSheets.Checked = true;
				}

				// An empty media value and any unrecognized value both fall back to HTML. Only
				// "pdf" and "xps", ignoring case, select the other formats.
				if ((_publishItem.excel.media.Length == 0) || _publishItem.excel.media.Equals("html", StringComparison.OrdinalIgnoreCase))
				{
					opExcelFormatHtml.Checked = true;
				}
				else if (_publishItem.excel.media.Equals("pdf", StringComparison.OrdinalIgnoreCase))
				{
					opExcelFormatPDF.Checked = true;
				}
				else if (_publishItem.excel.media.Equals("xps", StringComparison.OrdinalIgnoreCase))
				{
					opExcelFormatXPS.Checked = true;
				}
				else
				{
					opExcelFormatHtml.Checked = true;
				}

				// - Size Of Image -
				if (_publishItem.excel.width > 0)
				{
					ckExcelWidthAuto.Checked = false;
					try
					{
						spExcelSizeWidth.Value = _publishItem.excel.width;
					}
					catch
					{}
				}
				else
				{
					ckExcelWidthAuto.Checked = true;
					spExcelSizeWidth.Value = 0;
				}
				if (_publishItem.excel.height > 0)
				{
					ckExcelHeightAuto.Checked = false;
					try
					{
						spExcelSizeHeight.Value = _publishItem.excel.height;
					}
					catch
					{}
				}
				else
				{
					ckExcelHeightAuto.Checked = true;
					spExcelSizeHeight.Value = 0;
				}

				if (_publishItem.excel.options == null)
				{
					// A null options string is replaced by an empty string on the item before any
					// OptionsGet call reads it.
					_publishItem.excel.options = "";
				}

				cbExcelDownloadOutputArea.Items.Clear();
				cbExcelDownloadOutputArea.Items.Add(LanguageTextGet("Everything"));			//0
				cbExcelDownloadOutputArea.Items.Add(LanguageTextGet("ExcelActiveSheet"));	//1
				cbExcelDownloadOutputArea.Items.Add(LanguageTextGet("QueryBuilderSelectionList"));	//2
				cbExcelDownloadOutputArea.Items.Add(LanguageTextGet("PrintAreaOnly"));		//3
				// The trailing numbers are list indexes. The stored value "9" maps to index 4 when
				// loaded below, so stored codes and indexes are not the same number.
				cbExcelDownloadOutputArea.Items.Add(LanguageTextGet("NamedRange") + " (PDF)");	//4

				cbExcelDownloadOutputAreaXL.Items.Clear();
				cbExcelDownloadOutputAreaXL.Items.Add(LanguageTextGet("Everything"));			//0
				cbExcelDownloadOutputAreaXL.Items.Add(LanguageTextGet("ExcelActiveSheet"));	//1

				ckExcelWebShowPrompts.Checked = _publishItem.excel.showPrompts;
				ckExcelWebShowTitle.Checked = _publishItem.excel.showTitle;
				ckExcelWebShowDescription.Checked = _publishItem.excel.showDescription;

				// The web and download options are read only for non-legacy Excel. For a legacy
				// item these controls keep their previous values.
				if (_publishItem.excel.isLegacy == false)
				{
					// Each OptionsGet call reads a named option and supplies the default to use
					// when it is absent. For example, RecalcOnLoad reads as true unless it is
					// stored otherwise.
					ckExcelWebRecalcOnLoad.Checked = _publishItem.excel.OptionsGet("RecalcOnLoad", true);
					ckExcelWebRecalcRowEdit.Checked = _publishItem.excel.OptionsGet("RecalcRowEdit", false);
					ckExcelWebShowSheetsBar.Checked = _publishItem.excel.OptionsGet("SheetsBar", true);
					ckExcelWebShowSheetRemove.Checked = _publishItem.excel.OptionsGet("SheetRemove", false);
					ckExcelWebShowFormulaBar.Checked = _publishItem.excel.OptionsGet("FormulaBar", true);
					ckExcelWebShowNameManager.Checked = _publishItem.excel.OptionsGet("NameManager", true);
					ckExcelWebShowToolBar.Checked = _publishItem.excel.OptionsGet("ToolBar", true);
					ckExcelWebShowRowsAndColumns.Checked = _publishItem.excel.OptionsGet("RowsAndColumns", true);
					ckExcelWebShowRecalulate.Checked = _publishItem.excel.OptionsGet("Recalulate", true);
					ckExcelWebShowTableFilters.Checked = _publishItem.excel.OptionsGet("TableFilters", false);
					ckExcelWebShowListFilters.Checked = _publishItem.excel.OptionsGet("ListFilters", false);
					ckExcelDownloadDetachFormulas.Checked = _publishItem.excel.OptionsGet("DownDetachFormula", true);
					ckExcelDownloadLandscape.Checked = _publishItem.excel.OptionsGet("DownLandscape", true);
					ckExcelDownloadGridlines.Checked = _publishItem.excel.OptionsGet("DownGridLines", false);
					ckExcelDownloadUnicode.Checked = _publishItem.excel.OptionsGet("DownUnicode", true);
					// Lock codes 0, 1, 2 and 9 select their option. Any other code shows the
					// defaults option.
					string lockState = _publishItem.excel.OptionsGet("Lock", "0");
					if (lockState.Equals("0")) { opExcelWebLockUseDefaults.Checked = true; }
					else if (lockState.Equals("1")) { opExcelWebLockFormula.Checked = true; }
					else if (lockState.Equals("2")) { opExcelWebLockReportMode.Checked = true; }
					else if (lockState.Equals("9")) { opExcelWebLockEverything.Checked = true; }
					else { opExcelWebLockUseDefaults.Checked = true; }
					lockState = _publishItem.excel.OptionsGet("LockAllowCellSelect", "N");
					// A missing LockAllowCellSelect reads as "N", and Data.IsYes then decides
					// whether the box is ticked.
					opExcelWebLockAllowSelection.Checked = Data.IsYes(lockState);

					lockState = _publishItem.excel.OptionsGet("ActiveSheet", "");
					// A non-empty ActiveSheet option selects the named-sheet choice and shows the
					// name. An empty one selects the defaults choice, and the handler then updates
					// the related controls.
					if (lockState.Length > 0)
					{
						opExcelActiveSheetSpecifiedSheetName.Checked = true;
						txExcelActiveSheetSpecifiedSheetName.Text = lockState;
					}
					else
					{
						opExcelActiveSheetUseDefaults.Checked = true;
					}
					opExcelActiveSheetUseDefaults_CheckedChanged(null, null);


					txExcelDownloadFilename.Text = _publishItem.excel.OptionsGet("DownFilename", "");
					ckExcelDownloadExcel.Checked = _publishItem.excel.OptionsGet("DownExcel", true);
					// Each download box is followed by a direct call to its handler, so the
					// related controls match the loaded value.
					ckExcelDownloadExcel_CheckedChanged(null, null);
					ckExcelDownloadPdf.Checked = _publishItem.excel.OptionsGet("DownPdf", true);
					ckExcelDownloadPdf_CheckedChanged(null, null);
					txExcelDownloadTitle.Text = _publishItem.excel.OptionsGet("DownTitle", "");
					ckExcelDownloadGridlines.Checked = _publishItem.excel.OptionsGet("DownGridLines", true);
					ckExcelDownloadUnicode.Checked = _publishItem.excel.OptionsGet("DownUnicode", true);
					try
					{
						// A stored page size is shown as text, with A3 as the default. If the text
						// ends up empty, or the assignment throws, index 2 is selected, which the
						// existing comment calls A3.
						cbExcelDownloadPageSize.Text = _publishItem.excel.OptionsGet("DownPageSize", "A3");
						if (cbExcelDownloadPageSize.Text.Length == 0)
						{
							cbExcelDownloadPageSize.SelectedIndex = 2; //A3
						}
					}
					catch
					{
						cbExcelDownloadPageSize.SelectedIndex = 2; //A3
					}

					ckExcelDownloadFitToPage.Checked = _publishItem.excel.OptionsGet("DownFitToPage", true);
					try
					{
						// The margin text is parsed to a decimal with 0.8 as the default. A parse
						// or range failure also falls back to 0.8.
						spExcelDownloadMargins.Value = Data.ValDecimal(_publishItem.excel.OptionsGet("DownMargins", "0.8"));
					}
					catch
					{
						spExcelDownloadMargins.Value = 0.8m;
					}


					// Codes 0 to 3 map to the same index, and "9" maps to index 4, the named-range
					// PDF entry. Any other code selects index 0.
					lockState = _publishItem.excel.OptionsGet("DownOutputArea", "0");
					if (lockState.Equals("0")) { cbExcelDownloadOutputArea.SelectedIndex = 0; }
					else if (lockState.Equals("1")) { cbExcelDownloadOutputArea.SelectedIndex = 1; }
					else if (lockState.Equals("2")) { cbExcelDownloadOutputArea.SelectedIndex = 2; }
					else if (lockState.Equals("3")) { cbExcelDownloadOutputArea.SelectedIndex = 3; }
					else if (lockState.Equals("9")) { cbExcelDownloadOutputArea.SelectedIndex = 4; }
					else { cbExcelDownloadOutputArea.SelectedIndex = 0; }

					// The XL list has only two entries, so only codes 0 and 1 are recognized. Any
					// other code leaves it without a selection.
					lockState = _publishItem.excel.OptionsGet("DownOutputAreaXL", "0");
					if (lockState.Equals("0")) { cbExcelDownloadOutputAreaXL.SelectedIndex = 0; }
					else if (lockState.Equals("1")) { cbExcelDownloadOutputAreaXL.SelectedIndex = 1; }
				}

				// - Background Color -
				enumGenHorz = Enum.GetValues(typeof(galrarix.Query.Publish.Color));
				cbExcelWebBackgroundColor.Items.Clear();
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					cbExcelWebBackgroundColor.Items.Add(item);
				}
				// Default is the fallback colour for the Excel web view when the stored name
				// matches no Color member.
				cbExcelWebBackgroundColor.SelectedItem = galrarix.Query.Publish.Color.Default;
				foreach (galrarix.Query.Publish.Color item in enumGenHorz)
				{
					if (item.ToString().Equals(_publishItem.excel.backcolor.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						cbExcelWebBackgroundColor.SelectedItem = item;
					}
				}


				// ========================== Buttons =========================

				ckIconsPdf.Checked = (_publishItem.report.icons.Contains("[PDF]"));
				ckIconsExcel.Checked = (_publishItem.report.icons.Contains("[Excel]"));
				ckIconsExcelData.Checked = (_publishItem.report.icons.Contains("[ExcelData]"));
				ckIconsAnnotations.Checked = (_publishItem.report.icons.Contains("[Annotations]"));
				ckIconLogout.Checked = (_publishItem.report.icons.Contains("[Logout]"));
				ckIconsPrint.Checked = _publishItem.report.icons.Contains("[Print]");


				HighlightButtonDisplay();
			}
			catch (System.Exception ex)
			{
				// The error is logged under this class and method name. Every section after the
				// failing statement is left unloaded.
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
			finally
			{
				// The flag is lowered before the default-type handler runs, so that handler always
				// runs with the form out of display mode, including after a failed load.
				_displayMode = false;

				cbReportDefaultType_SelectedIndexChanged(null, null);
			}
		}


	}
}
