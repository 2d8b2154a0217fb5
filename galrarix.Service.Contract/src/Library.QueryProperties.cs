/*
 * Builds the property tables that a report client fetches for a published query, each returned as
 * a galrarix.Query.Data.Results with named columns and string rows. Every public method first
 * calls QueryPropsPrepareValidateGet to get the query command (and its result set) from the core,
 * query process and RestQueryDetails, and returns false at once if that fails.
 * PublishPropertiesGet flattens publish, report, prompt, table and chart settings into code/value
 * rows. The other three methods produce one row per drill-through item, per visible output column,
 * or per shown filter. Each method catches every exception and reports it as false, so callers
 * must treat false as meaning rs is not usable.
 */
using galrarix.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Security;

namespace galrarix.Service.Contract
{
	public partial class Library
	{

		/// <summary>
		/// Produces a two-column code/value table of settings for the published report in
		/// qdt.publishItem, plus a few facts read from the query command: culture, drill-throughs,
		/// filters and the clear-repeating column. Values are added in a fixed order, with boolean
		/// and enum settings turned to text by ToString. Returns false if validation fails or if
		/// any step outside the local try blocks throws; in that case rs may already hold some
		/// rows.
		/// </summary>
		public static bool PublishPropertiesGet( Core core, galrarix.Query.Process queryProcess, RestQueryDetails qdt, out galrarix.Query.Data.Results rs )
		{
			// rs is assigned before the try so the out parameter is set on every path, including
			// the early false returns.
			rs = new galrarix.Query.Data.Results();

			try
			{
				// Get details on the query
				galrarix.Query.Command.Item queryCommand;
				galrarix.Query.Data.Results queryResults;
				// queryCommand is needed below for the culture, drill, filter and option lookups;
				// when validation fails, nothing has been added to rs yet.
				if ( !QueryPropsPrepareValidateGet( core, queryProcess, qdt, out queryCommand, out queryResults ) )
					return false;

				rs.row = new galrarix.Query.Data.RowList();
				string sUrlBaseTable = RedirectBaseURL( qdt.baseURL, "Table", "query=" + galrarix.Library.Strings.UrlEncode( qdt.queryCode ) + "&qmode=lookup&usid=" + qdt.security.userSessionId, true );				// Base result table
				string sUrlBaseDataSource = RedirectBaseURL( sUrlBaseTable, "DataSource", "" );																							// Base result table data source

				// Column format
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "code", "code" ) );
				// The _DataResultAddProp calls below fill this code/value layout, one setting per
				// call; the code strings appear in the output as given, so renaming one changes
				// what callers receive.
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "value", "value" ) );

				// Publish Details
				_DataResultAddProp( rs, "reporCodeUnique", qdt.publishItem.codeUnique );
				_DataResultAddProp( rs, "reporCode", qdt.publishItem.code );
				_DataResultAddProp( rs, "reporGroup", qdt.publishItem.group );

				// Report Format
				_DataResultAddProp( rs, "reportEnabled", qdt.publishItem.report.enable.ToString() );
				_DataResultAddProp( rs, "reportDefaultType", qdt.publishItem.report.defaultType.ToString() );
				_DataResultAddProp( rs, "reportLanguageCode", qdt.languageCode );
				string _CultureCode = "";
				try
				{
					// GetCultureCode may throw for this command; the empty catch leaves the
					// culture code as an empty string instead of failing the whole property set.
					_CultureCode = galrarix.Query.Library.Filter.GetCultureCode( queryCommand );
				}
				catch
				{

				}
				_DataResultAddProp( rs, "reportCultureCode", _CultureCode);
				
				_DataResultAddProp( rs, "reportTitleMenu", qdt.publishItem.title );
				// The report title and the description go through _GroomHtmlDelayedTags before
				// output, while the menu title is passed on as stored.
				_DataResultAddProp( rs, "reportTitleReport", _GroomHtmlDelayedTags(qdt.publishItem.titleReport));
				_DataResultAddProp( rs, "reportTitleAlign", qdt.publishItem.titleReportFormat.align.ToString() );
				_DataResultAddProp( rs, "reportTitleFontSize", qdt.publishItem.titleReportFormat.fontSize );
				_DataResultAddProp( rs, "reportTitleFontName", qdt.publishItem.titleReportFormat.fontName );

				// Black is the value used when no title colour is set or it cannot be parsed.
				string _colorHtml = "#000000";
				try
				{
					if ( qdt.publishItem.titleReportFormat.foreColor.Length > 0)
					{
						// ColorTranslator.FromHtml reads HTML colour text such as "#FF0000" or a
						// colour name. ToArgb packs alpha, red, green and blue into one int, which
						// {0:X} writes as hex (opaque red gives "FFFF0000"). MidZ then takes six
						// characters from position 2 of that text. Any parse error is swallowed
						// and the earlier value is kept.
						System.Drawing.Color _transColor = System.Drawing.ColorTranslator.FromHtml( qdt.publishItem.titleReportFormat.foreColor );
						int _BGR = _transColor.ToArgb();
						_colorHtml = "#" + galrarix.Library.Strings.MidZ( string.Format( "{0:X}", _BGR ), 2, 6 );
					}
				}
				catch
				{ }
				_DataResultAddProp( rs, "reportTitleForeColor", _colorHtml );
				
				_DataResultAddProp( rs, "reportDescFontSize", qdt.publishItem.descReportFormat.fontSize );
				_DataResultAddProp( rs, "reportDescFontName", qdt.publishItem.descReportFormat.fontName );
				try
				{
					if ( qdt.publishItem.descReportFormat.foreColor.Length > 0 )
					{
						// Same conversion as for the title colour above.
						System.Drawing.Color _transColor = System.Drawing.ColorTranslator.FromHtml( qdt.publishItem.descReportFormat.foreColor );
						int _BGR = _transColor.ToArgb();
						_colorHtml = "#" + galrarix.Library.Strings.MidZ( string.Format( "{0:X}", _BGR ), 2, 6 );
					}
				}
				catch
				{ }
				_DataResultAddProp( rs, "reportDescForeColor", _colorHtml );
				_DataResultAddProp( rs, "reportDescription", _GroomHtmlDelayedTags( qdt.publishItem.description ) );
				_DataResultAddProp( rs, "reportMenuOptionsShow", qdt.publishItem.menuOptions.ToString() );

				// Email, Author, Version etc.
				_DataResultAddProp( rs, "reportEmail", qdt.publishItem.email );
				_DataResultAddProp( rs, "reportAuthor", qdt.publishItem.author );
				_DataResultAddProp( rs, "reportLinkURL", qdt.publishItem.link.ToString() );
				_DataResultAddProp( rs, "reportHistory", qdt.publishItem.history );
				_DataResultAddProp( rs, "reportVersion", qdt.publishItem.version.ToString() );
				_DataResultAddProp( rs, "reportModified", qdt.publishItem.version.lastModified );

				// Custom Html etc.
				_DataResultAddProp( rs, "reportCustomCSSEnabled", qdt.publishItem.customHtmlStyleEnabled );
				_DataResultAddProp( rs, "reportCustomCSS", qdt.publishItem.customHtmlStyle );
				_DataResultAddProp( rs, "reportCustomFooterEnabled", qdt.publishItem.customHtmlFooterEnabled );
				_DataResultAddProp( rs, "reportCustomFooter", qdt.publishItem.customHtmlFooter );
				_DataResultAddProp( rs, "reportCustomHeaderEnabled", qdt.publishItem.customHtmlHeaderEnabled );
				_DataResultAddProp( rs, "reportCustomHeader", qdt.publishItem.customHtmlHeader );

				// URL - Parameters
				_DataResultAddProp( rs, "reportParametersURL", qdt.publishItem.urlParameters );

				// Layout
				_DataResultAddProp( rs, "reportSplitOnQueryFilterName", qdt.publishItem.layout.splitOnFilterName );

				// Additional details from the query
				// Extended Tabs
				bool _drillsPresent = false;
				try
				{
					// Reading queryCommand.drill.items can throw, for example if the drill section
					// is null; the catch leaves the flag false.
					_drillsPresent = ( queryCommand.drill.items.Count > 0 );
				}
				catch
				{

				}
				_DataResultAddProp( rs, "reportDrillThroughsPresent", _drillsPresent.ToString() );
				// reportFiltersPresent becomes true as soon as one filter passes the same
				// visibility tests that QueryPropFilterDetailsGet uses to emit filter rows. If an
				// exception occurs while scanning, the flag is set to true instead.
				bool _filtsPresent = false;
				try
				{
					// Check that there are some filters before we enable the tab
					foreach ( galrarix.Query.Command.FilterItem _filtItem in queryCommand.filter.items )
					{
						// Filters whose behaviour is Hide never count.
						if ( _filtItem.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Hide) // Skip mandatory hidden filters
						{
							// A nameless filter only counts in lookup mode. Its name is then taken
							// from the lookupcode URL parameter with every "flt" removed; for
							// example, lookupcode=fltRegion gives "Region". The name is written
							// onto the filter item held by queryCommand.
							if ( _filtItem.name.Length == 0)
							{
								// Occurs when a method does not provide a filter name
								if ( qdt.qmode != RestQueryDetails.QMode.Lookup)
									continue;
								
								// However it may be a non-existent lookup being passed to _FilterGet (for which we need to assume the filtname is there)
								string _lookupCode = UrlParamValueGet("lookupcode", "");
								_filtItem.name = _lookupCode.Replace("flt","");
							}
							if ( _filtItem.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Hide)
							{
								// A filter counts when it has no active subquery, or when its
								// subquery serves lookups or restricts lookup values; the loop
								// stops at the first such filter.
								if ( !_filtItem.attributes.SubQueryActive() || _filtItem.attributes.SubQueryIsForLookup( ) || _filtItem.attributes.SubQueryIsRestrictsLookupValues() ) // Skip filters with a subquery that is only for data lookup
								{
									_filtsPresent = true;
									break;
								}
							}
						}
					}
				}
				catch
				{
					// Any failure while walking the filters, such as a null filter section,
					// reports filters as present.
					_filtsPresent = true;
				}
				_DataResultAddProp( rs, "reportFiltersPresent", _filtsPresent.ToString() );

				// URLS
				string _urlDataSource = RedirectBaseURL( qdt.baseURL, "DataSource", "query=" + galrarix.Library.Strings.UrlEncode( qdt.queryCode ) + "&usid=" + qdt.security.userSessionId, true );
				string _urlQueryResult_JsonArray = RedirectBaseURL( _urlDataSource, "DataSource", "&dfmt=jsonarray");
				string _urlQueryFilters_JsonArray = RedirectBaseURL( _urlDataSource, "DataSource", "&dfmt=jsonarray&dcat=QueryFilters" );
				string _urlQueryOutputs_JsonArray = RedirectBaseURL( _urlDataSource, "DataSource", "&dfmt=jsonarray&dcat=QueryOutputs" );
				string _urlQueryDrillThroughs_JsonArray = RedirectBaseURL( _urlDataSource, "DataSource", "&dfmt=jsonarray&dcat=QueryDrillThroughs" );
				// urlLookups ends in "lookupcode=flt", the prefix of the filter parameter names
				// built in QueryPropFilterDetailsGet (fltName), so appending a filter name gives
				// that filter's lookup code.
				string _urlLookups = RedirectBaseURL( _urlDataSource, "Table", "&qmode=lookup&lookupcode=flt" );

				_DataResultAddProp( rs, "urlDataSourceBase", _urlDataSource );
				_DataResultAddProp( rs, "urlQueryResultsJsonArray", _urlQueryResult_JsonArray );
				_DataResultAddProp( rs, "urlQueryFiltersJsonArray", _urlQueryFilters_JsonArray );
				_DataResultAddProp( rs, "urlQueryOutputsJsonArray", _urlQueryOutputs_JsonArray );
				_DataResultAddProp( rs, "urlQueryDrillThroughsJsonArray", _urlQueryDrillThroughs_JsonArray );
				_DataResultAddProp( rs, "urlLookups", _urlLookups );

				// Security
				_DataResultAddProp( rs, "securitySignOnRequired", qdt.publishItem.security.requiresLogon.ToString() );
				_DataResultAddProp( rs, "securityAdminOnly", qdt.publishItem.security.adminOnly.ToString() );
				// Only whether an access code or a two-factor key is configured is emitted, as
				// "True" or "False"; the code and key themselves are not written to rs.
				_DataResultAddProp( rs, "securityAccessCodeRequired", (qdt.publishItem.security.accessCode.Length > 0).ToString() );
				_DataResultAddProp( rs, "securityTwoFactorRequired", ( qdt.publishItem.security.twoFactorSecretKey.Length > 0 ).ToString() );
				_DataResultAddProp( rs, "securityShowInListing", qdt.publishItem.security.showInListings.ToString() );
				_DataResultAddProp( rs, "securityContentNeverExpires", qdt.publishItem.security.neverExpires.ToString() );
				_DataResultAddProp( rs, "securityContentExpires", qdt.publishItem.security.expiresOn );
				_DataResultAddProp( rs, "securityUserSessionId", qdt.security.userSessionId );

				// Prompts
				_DataResultAddProp( rs, "promptEnable", qdt.publishItem.report.showPrompts.ToString() );
				_DataResultAddProp( rs, "promptTitleShow", qdt.publishItem.report.showPromptTitle.ToString() );
				_DataResultAddProp( rs, "promptTitle", qdt.publishItem.title );
				_DataResultAddProp( rs, "promptHideOnSubmit", qdt.publishItem.report.hidePromptOnSubmit.ToString() );
				_DataResultAddProp( rs, "promptSubmitByDefault", qdt.publishItem.report.submitByDefault.ToString() );
				_DataResultAddProp( rs, "promptUseWindows", qdt.publishItem.report.useWin.ToString() );
				_DataResultAddProp( rs, "promptStackEnabled", qdt.publishItem.report.promptMultiLine.ToString() );
				_DataResultAddProp( rs, "promptStackItemsPerRow", qdt.publishItem.report.promptItemsPerRow );
				_DataResultAddProp( rs, "promptToLabel", qdt.publishItem.report.promptToLabel );
				_DataResultAddProp( rs, "promptWidth", qdt.publishItem.report.promptWidth );
				_DataResultAddProp( rs, "promptFontSize", qdt.publishItem.report.fontSize );
				// _DataResultAddPropColor is given qdt, a prefix such as "prompt", "table" or
				// "chart", and the colour setting for that part of the report.
				_DataResultAddPropColor( qdt, rs, "prompt", qdt.publishItem.report.backcolor );

				// Table
				_DataResultAddProp( rs, "tableEnabled", qdt.publishItem.table.enable.ToString() );
				_DataResultAddProp( rs, "tableRowLimit", qdt.publishItem.table.rowLimit );
				_DataResultAddProp( rs, "tablePageSize", qdt.publishItem.table.pageSize );
				_DataResultAddProp( rs, "tableTitleShow", qdt.publishItem.table.showTitle.ToString() );
				_DataResultAddProp( rs, "tableDescriptionShow", qdt.publishItem.table.showDescription.ToString() );
				_DataResultAddPropColor( qdt, rs, "table", qdt.publishItem.table.backcolor );
				_DataResultAddPropColor( qdt, rs, "tableAlternatingRow", qdt.publishItem.table.style );
				_DataResultAddProp( rs, "tableHeaderShow", qdt.publishItem.table.showHeaderRow.ToString() );
				_DataResultAddProp( rs, "tableAlternatingRowCount", qdt.publishItem.table.alternatingRow );
				_DataResultAddPropColor( qdt, rs, "tableHeader", qdt.publishItem.table.headerRowBackcolor );
				int _clrRepDataUpToCol = 0;
				// clearRepeatingUpTo falls back to 0 when the options section cannot be read.
				try { _clrRepDataUpToCol = queryCommand.options.clearRepeatingUpTo; }
				catch {}
				_DataResultAddProp( rs, "tableClearReportingDataUpToColumn", _clrRepDataUpToCol);
				_DataResultAddProp( rs, "tableAlignContent", qdt.publishItem.table.alignContent.ToString());
				_DataResultAddProp( rs, "tablefontSize", qdt.publishItem.table.fontSize );
				_DataResultAddProp( rs, "tableHeight", qdt.publishItem.table.height );
				_DataResultAddProp( rs, "tableWidth", qdt.publishItem.table.width );
				_DataResultAddProp( rs, "tableWidthMargin", qdt.publishItem.table.marginWidth );
				_DataResultAddProp( rs, "tableRefreshSeconds", qdt.publishItem.table.refreshSeconds );
				_DataResultAddProp( rs, "tableRemovePadding", qdt.publishItem.table.removePadding.ToString() );
				_DataResultAddProp( rs, "tableBorderShow", qdt.publishItem.table.showTableBorder.ToString() );
				_DataResultAddProp( rs, "tableColumnBorderShow", qdt.publishItem.table.showTableColumnBorder.ToString() );
				_DataResultAddProp( rs, "tableRowSelectShow", qdt.publishItem.table.showTableRowSelect );
				_DataResultAddProp( rs, "tableTotalRowShow", qdt.publishItem.table.showTotalRow.ToString() );
				_DataResultAddProp( rs, "tableTotalRowCaption", qdt.publishItem.table.showTotalCaption.ToString() );
				_DataResultAddPropColor( qdt, rs, "tableTotalRow", qdt.publishItem.table.totalRowBackcolor );
				_DataResultAddPropColor( qdt, rs, "tableSubtotal1Row", qdt.publishItem.table.subTotRowBc1 );
				_DataResultAddPropColor( qdt, rs, "tableSubtotal2Row", qdt.publishItem.table.subTotRowBc2 );
				_DataResultAddPropColor( qdt, rs, "tableSubtotal3Row", qdt.publishItem.table.subTotRowBc3);
				_DataResultAddPropColor( qdt, rs, "tableSubtotal4Row", qdt.publishItem.table.subTotRowBc4 );
				_DataResultAddPropColor( qdt, rs, "tableSubtotal5Row", qdt.publishItem.table.subTotRowBc5 );

				// Chart
				_DataResultAddProp( rs, "chartEnabled", qdt.publishItem.chart.enable.ToString() );
				_DataResultAddProp( rs, "chartType", qdt.publishItem.chart.chartType.ToString());
				_DataResultAddProp( rs, "chartRowLimit", qdt.publishItem.chart.rowLimit );
				_DataResultAddProp( rs, "chartRefreshSeconds", qdt.publishItem.chart.refreshSeconds );
				_DataResultAddProp( rs, "chartTitleShow", qdt.publishItem.chart.showTitle.ToString() );
				_DataResultAddProp( rs, "chartDescriptionShow", qdt.publishItem.chart.showDescription.ToString() );
				_DataResultAddProp( rs, "charteHeight", qdt.publishItem.chart.height );
				_DataResultAddProp( rs, "chartWidth", qdt.publishItem.chart.width );
				_DataResultAddPropColor( qdt, rs, "chart", qdt.publishItem.chart.backColor );

				// Legend
				_DataResultAddProp( rs, "chartLegendShow", qdt.publishItem.chart.showLegend.ToString() );
				_DataResultAddProp( rs, "chartLegendPosition", qdt.publishItem.chart.legendPosition.ToString() );

				// Data axis
				_DataResultAddProp( rs, "chartDataCurrencySymbolShow", qdt.publishItem.chart.showCurrencySymbol.ToString() );
				_DataResultAddProp( rs, "chartDataCurrencySymbol", qdt.publishItem.chart.dataCurrencySymbol );
				_DataResultAddProp( rs, "chartDataScaleOnMinValue", qdt.publishItem.chart.dataScaleOnMinValue.ToString() );
				_DataResultAddProp( rs, "chartDataTitleShow", qdt.publishItem.chart.showDataTitle.ToString() );
				_DataResultAddProp( rs, "chartDataTitle", qdt.publishItem.chart.dataTitleOverride.ToString() );
				_DataResultAddProp( rs, "chartDataTitleRotationDeg", qdt.publishItem.chart.dataTitleRotation );
				_DataResultAddProp( rs, "chartDataWidth", qdt.publishItem.chart.width );

				_DataResultAddProp( rs, "chartDataGridLinesShow", qdt.publishItem.chart.showAxisDataGridLines.ToString() );
				_DataResultAddProp( rs, "chartDataColorTheme", qdt.publishItem.chart.dataColours.ToString() ); 
				_DataResultAddProp( rs, "chartDataColorIsCustom", qdt.publishItem.chart.customColorsEnabled.ToString() ); 
				string sColors = "";
				// Colours for series positions 1 to 100 are requested from ChartColourGet, passing
				// the theme, the custom-colour switch and list, and "#". Empty results are skipped
				// and the rest are joined with commas, for example "#112233,#445566".
				for (int iClr = 1; iClr <= 100; iClr++)
				{
					string clr = ChartColourGet( qdt.publishItem.chart.dataColours, qdt.publishItem.chart.customColorsEnabled, qdt.publishItem.chart.customColors, iClr, "#" );
					if ( clr.Length > 0 )
					{
						if ( sColors.Length > 0 )
							sColors = sColors + "," + clr; 
						else
							sColors += clr;
					}
				}
				_DataResultAddProp( rs, "chartDataColorSeries", sColors );
				
				// Category Axis
				_DataResultAddProp( rs, "chartCategoryTitleShow", qdt.publishItem.chart.showCategoryTitle.ToString() );
				_DataResultAddProp( rs, "chartCategoryTitle", qdt.publishItem.chart.categoryTitleOverride );
				_DataResultAddProp( rs, "chartCategoryTitleRotationDeg", qdt.publishItem.chart.categoryTitleRotation );
				_DataResultAddProp( rs, "chartCategoryGridLinesShow", qdt.publishItem.chart.showAxisCatGridLines.ToString() );

				// true is reached only after every row above has been added.
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Lists the query's drill-through items, one row per entry in queryCommand.drill.items,
		/// with the values added in the same order as the ten columns declared below. An empty
		/// drill list gives a table with columns but no rows, and true. Any exception, such as a
		/// null drill section, is reported as false.
		/// </summary>
		public static bool QueryPropDrillThroughsGet( Core core, galrarix.Query.Process queryProcess, RestQueryDetails qdt, out galrarix.Query.Data.Results rs )
		{
			rs = new galrarix.Query.Data.Results();

			try
			{
				// Get details on the query
				galrarix.Query.Command.Item queryCommand;
				galrarix.Query.Data.Results queryResults;
				if ( !QueryPropsPrepareValidateGet( core, queryProcess, qdt, out queryCommand, out queryResults ) )
					return false;

				rs.row = new galrarix.Query.Data.RowList();

				// Base URL's
				string sUrlBaseTable = RedirectBaseURL( qdt.baseURL, "Table", "query=" + galrarix.Library.Strings.UrlEncode( qdt.queryCode ) + "&qmode=lookup&usid=" + qdt.security.userSessionId, true );				// Base result table
				string sUrlBaseDataSource = RedirectBaseURL( sUrlBaseTable, "DataSource", "" );																							// Base result table data source
				string sUrlBaseDataSourceJSON = RedirectBaseURL( sUrlBaseTable, "DataSource", "&dfmt=jsonarray" );																							// Base result table data source - json


				// Column format
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "category", "category" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "ID", "ID" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "code", "code" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "titleMenu", "titleMenu" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "titleReport", "titleReport" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "contentType", "contentType" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "media", "media" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "urlLinkBase", "urlLinkBase" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "urlLinkParams", "urlLinkParams" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "splitOnQueryFilterName", "splitOnQueryFilterName" ) );

				foreach ( galrarix.Query.Command.DrillItem _drillItem in queryCommand.drill.items)
				{
					galrarix.Query.Data.RowItem _row = new galrarix.Query.Data.RowItem();
					// Each row is built value by value, so the Add order must match the column
					// order; category, ID and media are converted with ToString.
					_row.Add( _drillItem.category.ToString() );
					_row.Add( _drillItem.ID.ToString() );
					_row.Add( _drillItem.code );
					_row.Add( _drillItem.title );
					_row.Add( _drillItem.titleReport );
					_row.Add( _drillItem.contentType );
					_row.Add( _drillItem.media.ToString() );
					_row.Add( _drillItem.linkUrlBase );
					_row.Add( _drillItem.linkUrlParams );
					_row.Add( _drillItem._splitOnFilterName );
					rs.row.Add( _row );
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Describes the visible output columns of the query, one row per result column that is not
		/// hidden. Each row gives a sequential field code, type information, caption and header,
		/// and number-format hints. It reads queryResults from QueryPropsPrepareValidateGet rather
		/// than the command, so captions and formats are the ones attached to the result columns.
		/// </summary>
		public static bool QueryPropOutputsGet( Core core, galrarix.Query.Process queryProcess, RestQueryDetails qdt, out galrarix.Query.Data.Results rs )
		{
			rs = new galrarix.Query.Data.Results();

			try
			{
				// Get details on the query
				galrarix.Query.Command.Item queryCommand;
				galrarix.Query.Data.Results queryResults;
				if ( !QueryPropsPrepareValidateGet( core, queryProcess, qdt, out queryCommand, out queryResults ) )
					return false;

				rs.row = new galrarix.Query.Data.RowList();
				// Thirteen columns; each row below adds its thirteen values in this order.
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "Id", "Id" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "code", "code" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "dataTypeBase", "dataTypeBase" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "dataType", "dataType" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "description", "description" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "header", "header" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "group", "group" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "showNulls", "showNulls" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "showTotals", "showTotals" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "format", "format" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "formatOptons", "formatOptons" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "attributes", "attributes" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "other", "other" ) );

				int fldsOrderIdx = -1;
				int FldNo = 0;
				foreach ( galrarix.Query.Data.ColumnItem _column in queryResults.column.items )
				{
					fldsOrderIdx += 1;
					// Hidden columns produce no row and do not use up a field number.
					if ( !_column.hidden)
					{
						galrarix.Query.Data.RowItem _row = new galrarix.Query.Data.RowItem();

						// Formatting
						string _ND_NumFormat = "";
						string _NDSpecial = "";
						// Format hints are built only when a format exists and the column is not
						// Currency; the String, Date and None base types leave both hints empty.
						if ( _column.format != null && _column.dataType != galrarix.Schema.Field.CalDataType.Currency ) 
						{
							switch ( _column.dataTypeBase )
							{
								case galrarix.Schema.Field.CalDataTypeBase.String:
								case galrarix.Schema.Field.CalDataTypeBase.Date:
								case galrarix.Schema.Field.CalDataTypeBase.None:
									break;
								case galrarix.Schema.Field.CalDataTypeBase.Number:
									// For an active number format, _ND_NumFormat is the buffer
									// from GetFormatBuffer(true). _NDSpecial collects flags:
									// "[ShowNegAsRed]" and "[HideZeros]" are joined by a comma,
									// giving "[ShowNegAsRed],[HideZeros]". "[NumSepDecReversed]"
									// is added when the thousands separator is "." or the decimal
									// separator is ",".
									if ( _column.format.fNumber.Active() )
									{
										_ND_NumFormat = _column.format.fNumber.GetFormatBuffer( true );
										if ( _column.format.fNumber.showNegAsRed )
											_NDSpecial += "[ShowNegAsRed]";
										if ( !_column.format.fNumber.showZeros)
										{
											if ( _NDSpecial.Length > 0)
												_NDSpecial += ",";
											_NDSpecial += "[HideZeros]";
										}
										if (_column.format.fNumber.thoSep.Equals(".") || _column.format.fNumber.decSep.Equals(","))
										{
											_NDSpecial += "[NumSepDecReversed]";
										}
									}
									break;
									if ( _column.format.fDate.Active() )
									{
										_ND_NumFormat = "{0:" + _column.format.fDate.format + "}";   // Will get auto converted
									}
									break;
							}
						}
						// FldNo advances only for visible columns, so codes run f1, f2, f3 without
						// gaps even when hidden columns sit between them.
						FldNo += 1;
						_row.Add( "f" + FldNo.ToString() );		// field code (always in sequence)
						_row.Add( _column.uniqueCode );
						_row.Add( _column.dataTypeBase.ToString() );
						_row.Add( _column.dataType.ToString() );

						// Caption, removing [_MetaOther and [_MetaHeader portions]
						string _capt = _column.caption;
						string _other = "";
						string _hdr = _column.header;
						// Captions can embed metadata blocks written as "<[_MetaOther:...]>" and
						// "<[_MetaHeader:...]>". Line breaks just before a block start or just
						// after a block end are removed first. For each block that FindBlock
						// reports, its inner text goes to _other or replaces the column header,
						// and the matched marker text is cut from the caption.
						if (_capt.Contains("<[_Meta"))
						{
							_capt = _capt.Replace( "\n<[_Meta", "<[_Meta" ).Replace( "\r<[_Meta", "<[_Meta" ).Replace( "\n<[_Meta", "<[_Meta" ).Replace( "\r<[_Meta", "<[_Meta" );
							_capt = _capt.Replace( "_]>\n", "_]>" ).Replace( "_]>\r", "_]>" ).Replace( "_]>\n", "_]>" ).Replace( "_]>\r", "_]>" );
                            string _meta;
							string _block;
							if ( galrarix.Library.Strings.FindBlock( "<[_MetaOther:", "_]>", ref _capt, out _meta, out _block) )
							{
								_other = _block;
								_capt = _capt.Replace( _meta, "" );
							}
							if ( galrarix.Library.Strings.FindBlock( "<[_MetaHeader:", "_]>", ref _capt, out _meta, out _block ) )
							{
								_hdr = _block;
								_capt = _capt.Replace( _meta, "" );
							}
						}
						// Processing for a group title column
						if ( _capt.StartsWith( "Group=" ) )
						{
							// For a group title caption, CaptionGroom(true, true) builds the text
							// when the caption contains "|style=" in any case. Otherwise the
							// "Group=" prefix is dropped and each CRLF becomes " - ", so
							// "Group=Region\r\nNorth" gives "Region - North".
							if ( _column.caption.ToLower().Contains( "|style=" ) )
							{
								_capt = _column.CaptionGroom(true, true);
							}
							else
							{
								_capt = _column.caption.Replace( "Group=", "" ).Replace( "\r\n", " - " );
							}
						}
						
						_row.Add( _capt );   // Caption/Header of column
						_row.Add(_hdr);		// Hidden header of column
						// The group value is "true" when the column's group text contains "[_On]"
						// and "false" otherwise; showNulls is also written in lower case.
						_row.Add( _column.group.Contains("[_On]").ToString().ToLower() );
						_row.Add( _column.showNulls.ToString().ToLower() );
						_row.Add( _column.showTotal.ToString() );
						_row.Add( _ND_NumFormat );
						_row.Add( _NDSpecial );
						_row.Add( _column.attr );
						_row.Add( _other ); // Field format other metadata
						rs.row.Add( _row );
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Lists the filters a report prompt should show: one row per filter that is not hidden and
		/// passes the subquery test. Each row carries type flags, the from and to values after
		/// defaults, date resolution and URL overrides, and three lookup URLs. It uses the same
		/// skip rules as the reportFiltersPresent check in PublishPropertiesGet. In lookup mode it
		/// can narrow the values to one requested value.
		/// </summary>
		public static bool QueryPropFilterDetailsGet( Core core, galrarix.Query.Process queryProcess, RestQueryDetails qdt, out galrarix.Query.Data.Results rs )
		{
			rs = new galrarix.Query.Data.Results();

			try
			{
				// Get details on the query
				galrarix.Query.Command.Item queryCommand;
				// QueryPropsPrepareValidateGet writes the query results into rs through its out
				// parameter, so rs is replaced by a fresh Results straight after; only
				// queryCommand is needed here.
				if ( !QueryPropsPrepareValidateGet( core, queryProcess, qdt, out queryCommand, out rs ) )
					return false;

				rs = new galrarix.Query.Data.Results();
				rs.row = new galrarix.Query.Data.RowList();
				// The table URL carries the encoded query code, lookup mode and session id. The
				// data source and JSON variants are derived from it, and each filter row appends
				// its own lookupcode to all three.
				string sUrlBaseTable = RedirectBaseURL( qdt.baseURL, "Table", "query=" + galrarix.Library.Strings.UrlEncode( qdt.queryCode ) + "&qmode=lookup&usid=" + qdt.security.userSessionId, true );				// Base result table
				string sUrlBaseDataSource = RedirectBaseURL( sUrlBaseTable, "DataSource", "" );																							// Base result table data source
				string sUrlBaseDataSourceJSON = RedirectBaseURL( sUrlBaseTable, "DataSource", "&dfmt=jsonarray" );																							// Base result table data source - json

				// Fourteen columns, filled in this order for each row; defaultValueFrom and
				// defaultValueTo hold the values after URL overrides and lookup narrowing.
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "codePath", "codePath" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "name", "name" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "description", "description" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "dataTypeBase", "dataTypeBase" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "dataType", "dataType" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "isSingleValuesOnly", "isSingleValuesOnly" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "isMandatory", "isMandatory" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "isPassword", "isPassword" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "cultureCode", "cultureCode" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "defaultValueFrom", "defaultValueFrom" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "defaultValueTo", "defaultValueTo" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "urlLookup", "urlLookup" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "urlLookupDataSource", "urlLookupDataSource" ) );
				rs.column.Add( new galrarix.Query.Data.ColumnItem( "urlLookupDataSourceJsonArray", "urlLookupDataSourceJsonArray" ) );
				foreach ( galrarix.Query.Command.FilterItem _filter in queryCommand.filter.items )
				{
					if ( _filter.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Hide )
					{
						// A nameless filter is skipped unless the mode is lookup. In lookup mode
						// its name comes from the lookupcode URL parameter with every "flt"
						// removed (fltRegion gives Region), and that name is written back onto the
						// filter item.
						if (_filter.name.Length == 0)
						{
							// Occurs when a method does not provide a filter name
							if ( qdt.qmode != RestQueryDetails.QMode.Lookup )
								continue;

							// However it may be a non-existent lookup being passed to _FilterGet (for which we need to assume the filtname is there)
							string _lookupCode = UrlParamValueGet( "lookupcode", "" );
							_filter.name = _lookupCode.Replace( "flt", "" );
						}
						if ( _filter.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Hide)
						{
							// A filter whose subquery is active, but neither serves lookups nor
							// restricts lookup values, produces no row.
							if ( !_filter.attributes.SubQueryActive() || _filter.attributes.SubQueryIsForLookup() || _filter.attributes.SubQueryIsRestrictsLookupValues() ) // Skip filters with a subquery that is only for data lookup
							{
								galrarix.Query.Data.RowItem _row = new galrarix.Query.Data.RowItem();
								_row.Add( _filter.codePath );
								_row.Add( _filter.name );
								_row.Add( galrarix.Query.Library.Filter.GetDescription( _filter ) );
								_row.Add( galrarix.Query.Library.Filter.GetDataTypeBase( _filter ) );
								_row.Add( galrarix.Query.Library.Filter.GetDataType( _filter ) );

								// SingleValuesOnly depends on the command mode as well as on the
								// filter.
								_row.Add( galrarix.Query.Library.Filter.SingleValuesOnly( _filter, queryCommand.mode ).ToString() );
								_row.Add( _filter.IsMandatory().ToString() );
								bool _isPassword = false;
								// A filter is flagged as a password when its codePath starts with
								// /Pwd, /Password or /UserPwd, when its codePath ends with
								// Password, or when its name is Password, all ignoring case; for
								// example, codePath "/UserPwdHash" is flagged.
								if ( _filter.codePath.StartsWith( "/Pwd", System.StringComparison.OrdinalIgnoreCase ) || _filter.codePath.StartsWith( "/Password", System.StringComparison.OrdinalIgnoreCase ) || _filter.name.Equals( "Password", System.StringComparison.OrdinalIgnoreCase ) || _filter.codePath.StartsWith( "/UserPwd", System.StringComparison.OrdinalIgnoreCase ) || _filter.codePath.EndsWith( "Password", System.StringComparison.OrdinalIgnoreCase ) )
								{
									_isPassword = true;
								}
								_row.Add( _isPassword.ToString() );
								_row.Add( galrarix.Query.Library.Filter.GetCultureCode( queryCommand ) );

								string sOperator = "";
								string sValue1Disp = "";
								string sValue1 = "";
								string sValue2 = "";
								// For a filter named Region, the from value is read from the URL
								// parameter fltRegion and the to value from fltRegion_2.
								string sValue1ParamName = "flt" + _filter.name;				// For report parameters
								string sValue2ParamName = "flt" + _filter.name + "_2";      // For report parameters
								// GetDisplayWindowValues supplies the operator, display value and
								// from/to values for the filter in this command mode; only sValue1
								// and sValue2 are used further.
								galrarix.Query.Library.Filter.GetDisplayWindowValues( _filter, queryCommand.mode, out sOperator, out sValue1Disp, out sValue1, out sValue2 );

								// Resolve dynamic dates and periods in the filter before checking parameter values from the URL
								if ( qdt.security == null )
								{
									sValue1 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods( _filter, sValue1, "" );
									sValue2 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods( _filter, sValue2, "" );
								}
								else
								{
									sValue1 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods( _filter, sValue1, qdt.security.cultureCode );
									sValue2 = galrarix.Query.Library.Filter.ResolveRelativeDatesAndPeriods( _filter, sValue2, qdt.security.cultureCode );
								}
								// UrlParamValueGet returns the URL value when one is present and
								// the resolved default otherwise; the result is then passed
								// through Expression.ResolveFilter with the core and the command.
								sValue1 = galrarix.Query.Library.Expression.ResolveFilter( core, queryCommand, UrlParamValueGet( sValue1ParamName, sValue1 ) );		// Check to see if a parameter value has been passed from the URL
								sValue2 = galrarix.Query.Library.Expression.ResolveFilter( core, queryCommand, UrlParamValueGet( sValue2ParamName, sValue2 ) );


								// The operator is adjusted from the final pair of values, after
								// the URL overrides, so it matches what the request actually
								// supplied.
								galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues( _filter, queryCommand.mode, sValue1, sValue2 );


								if ( qdt.qmode == RestQueryDetails.QMode.Lookup)
								{
									// If a specific values is requested for a lookup, return that specific value.
									string _lookupValue = UrlParamValueGet( "lookupvalue", "!!" );
									if ( !_lookupValue.Equals( "!!" ) )
									{
										sValue1 = _lookupValue;
										sValue2 = "";
									}
								}
								_row.Add( sValue1 );
								_row.Add( sValue2 );
								// Each lookup URL appends lookupcode with the encoded parameter
								// name, for example lookupcode=fltRegion.
								string sLookup = sUrlBaseTable + "&lookupcode=" + EncUrl( sValue1ParamName );
								string sLookupDataSource = sUrlBaseDataSource + "&lookupcode=" + EncUrl( sValue1ParamName );
								string sLookupDataSourceJson = sUrlBaseDataSourceJSON + "&lookupcode=" + EncUrl( sValue1ParamName );
								// For Date and DateTime filters the table lookup URL is redirected
								// to LookupDate; the two data source URLs stay as built.
								switch ( galrarix.Query.Library.Filter.GetDataType( _filter ) )
								{
									case galrarix.Schema.Field.CalDataType.Date:
										sLookup = RedirectBaseURL( sLookup, "LookupDate" );					// same as usual lookup but with a date calendar as the default
										break;
									case galrarix.Schema.Field.CalDataType.DateTime:
										sLookup = RedirectBaseURL( sLookup, "LookupDate" );				    // same as usual lookup but with a date calendar as the default
										break;
								}
								_row.Add( sLookup );
								_row.Add( sLookupDataSource );
								_row.Add( sLookupDataSourceJson );
								rs.row.Add( _row );
							}
						}
					}
				}
				// true is also returned when no filter qualifies, leaving a table with columns but
				// no rows.
				return true;
			}
			catch
			{
				// Any exception, including one from the date, expression or URL helpers, fails the
				// whole list rather than dropping only the affected filter.
				return false;
			}
		}
	}
}
