/*
 * Builds an HTML motion chart page from query results by filling two placeholders in a template
 * with JavaScript. The query is cloned and its output codes regenerated so each result column can
 * be matched to its output item. Three passes over the columns then choose one string column as
 * the entity, one calculated-date column as the date driver, and every remaining numeric column as
 * a value series. Each pass marks chosen columns with the header "<<]" so later passes skip them.
 * The chosen columns become addColumn calls and each result row becomes an array literal; any
 * exception is returned as an error stream.
 */
using galrarix.Engine;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Web;
using System.ServiceModel.Syndication;
using System.Linq;
using System.Text;
using System.IO;

namespace galrarix.Service.Contract
{
	public partial class HostRest : IDisposable
	{
		#region Chart

		/// <summary>
		/// Takes the query details and the page template, and returns the template with its
		/// addColumn and row sections filled in; the cell values come from qdt.dataResults.
		/// </summary>
		private Stream ChartGoogleMotion(RestQueryDetails qdt, string chartHtmlTemplate)
		{
			try
			{
				// Build columnItems that are appropriate for Google Charts
				galrarix.Schema.GeneralList.List columnItems = new galrarix.Schema.GeneralList.List();
				// qdt.publishItem.queryItem is pointed at the object returned by Clone, so the
				// codePath rewrites below and every later FindCodePath lookup work on that object.
				qdt.publishItem.queryItem = qdt.publishItem.queryItem.Clone(true);
				// Build uniqueCodes for Output items
				foreach (galrarix.Query.Command.OutputItem o in qdt.publishItem.queryItem.output.items)
				{
					// Regenerated codePath values let FindCodePath(c.uniqueCode, ...) match each
					// result column back to its output item and that item's calculation
					// attributes.
					o.codePath = galrarix.Query.Library.Output.GetUniqueCode(o, qdt.publishItem.queryItem.output, true);
				}
				// Ignore date columns in headers
				foreach (galrarix.Query.Data.ColumnItem c in qdt.dataResults.column.items)
				{
					// Columns with no type or a Date/DateTime type, and any column whose base type
					// is Date, are hidden before selection, so none of the passes below will pick
					// them.
					switch (c.dataType)
					{
						case Schema.Field.CalDataType.None:
						case Schema.Field.CalDataType.Date:
						case Schema.Field.CalDataType.DateTime:
							c.hidden = true;
							break;
					}
					if (c.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
						c.hidden = true;
				}
				// Categories
				int cnt = -1;
				// Entity pass: cnt follows each column's position in column.items and is stored as
				// the item's index, which later selects r.cell[cnt]; the break keeps only the
				// first qualifying string column.
				foreach (galrarix.Query.Data.ColumnItem c in qdt.dataResults.column.items)
				{
					cnt = cnt + 1;
					if (!c.hidden)
						if (c.uniqueCode == null || !c.uniqueCode.EndsWith("_None"))
							if (c.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.String)
							{
								// If it is a calculated date...
								galrarix.Query.Command.OutputItem output;
								qdt.publishItem.queryItem.output.FindCodePath(c.uniqueCode, out output);
								if (output != null && output.attributes != null)
									switch(output.attributes.GetCalFunction())
									{
										case galrarix.Query.Command.OutputCalcFunc.DateYear:
										case galrarix.Query.Command.OutputCalcFunc.DateYearMonth:
										case galrarix.Query.Command.OutputCalcFunc.DateYearQuarter:
										case galrarix.Query.Command.OutputCalcFunc.DateWeek:   
										case galrarix.Query.Command.OutputCalcFunc.DateWeekMonday:
											// Inside the switch, continue moves the foreach on to
											// the next column, so string columns that hold a
											// calculated date are left for the date pass.
											continue;
									}
								// Name the first entity field the x axis
								c.header = "<<]";
								columnItems.Add(new galrarix.Schema.GeneralList.Item("entity", c.CaptionGroom(), c) { index = cnt });
								break;
							}
				}
				// Dates
				cnt = -1;
				// Date pass: only the first visible, unclaimed column whose output item carries a
				// date calculation is chosen, and the break stops the scan there.
				foreach (galrarix.Query.Data.ColumnItem c in qdt.dataResults.column.items)
				{
					cnt = cnt + 1;
					if (!c.hidden)
						if (c.uniqueCode == null || !c.uniqueCode.EndsWith("_None"))
							if (!c.header.StartsWith("<<]"))
							{
								galrarix.Query.Command.OutputItem output;
								qdt.publishItem.queryItem.output.FindCodePath(c.uniqueCode, out output);
								// build date drivers from requirements = input calculations
								if (c.dataTypeBase != Schema.Field.CalDataTypeBase.Date)
								{
									// is it a calculated date, add it to the driver
									if (output == null || output.attributes == null)
										continue;
									if (output != null && output.attributes != null)
										switch(output.attributes.GetCalFunction())
										{
											// These are calculated date fields, add to the driver
											case galrarix.Query.Command.OutputCalcFunc.DateYear:
												// DateYear keeps its current base type, while the
												// other date functions below switch the column's
												// base type to Date, which changes how its header
												// and cells are written later.
												break;
											case galrarix.Query.Command.OutputCalcFunc.DateYearMonth:
												c.dataTypeBase = Schema.Field.CalDataTypeBase.Date;
												break;
											case galrarix.Query.Command.OutputCalcFunc.DateYearQuarter:
												c.dataTypeBase = Schema.Field.CalDataTypeBase.Date;
												break;
												c.dataTypeBase = Schema.Field.CalDataTypeBase.Date;
												break;
											case galrarix.Query.Command.OutputCalcFunc.DateWeek:
												c.dataTypeBase = Schema.Field.CalDataTypeBase.Date;
												break;
											case galrarix.Query.Command.OutputCalcFunc.DateWeekMonday:
												c.dataTypeBase = Schema.Field.CalDataTypeBase.Date;
												break;
											default:
												// Any other calculation function leaves this column
												// unclaimed and available to the numeric pass.
												continue;
										}
									c.header = "<<]";
									galrarix.Query.Data.ColumnItem c2 = c;
									// attr records the calculation function's name on the column,
									// for example "DateYearMonth".
									c2.attr = output.attributes.GetCalFunction().ToString();

									columnItems.Add(new galrarix.Schema.GeneralList.Item("dateDriver", c.CaptionGroom(), c) { index = cnt });
									break;
								}
								if (c.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
								{
									c.header = "<<]";
									columnItems.Add(new galrarix.Schema.GeneralList.Item("date", c.CaptionGroom(), c) { index = cnt });
									break;
								}
							}
				}
				// Bars 
				cnt = -1;
				// Numeric pass: every remaining visible, unclaimed Number column becomes a value
				// series; any other unclaimed visible column is hidden, so the later loops ignore
				// it.
				foreach (galrarix.Query.Data.ColumnItem c in qdt.dataResults.column.items)
				{
					cnt = cnt + 1;
					if (!c.hidden)
						if (c.uniqueCode == null || !c.uniqueCode.EndsWith("_None"))
							if (!c.header.StartsWith("<<]"))
								switch (c.dataTypeBase)
								{
									case galrarix.Schema.Field.CalDataTypeBase.Number:
										columnItems.Add(new galrarix.Schema.GeneralList.Item("", c.CaptionGroom(), c) { index = cnt });
										continue;
									default:
										c.hidden = true;
										break;
								}
				}

				// Load the javascript arrays
				string addColumnList = "";
				// Column declarations follow columnItems order: entity, then date driver, then
				// numbers. For example, a string Region entity, a DateYearMonth driver and a
				// numeric Sales column give string, string, number.
				foreach (galrarix.Schema.GeneralList.Item i in columnItems.items)
				{
					galrarix.Query.Data.ColumnItem c = (galrarix.Query.Data.ColumnItem)i.tag;
					if (!c.hidden)
						if (c.uniqueCode == null || !c.uniqueCode.EndsWith("_None"))
						{
							switch (c.dataType)
							{
								case Schema.Field.CalDataType.None:
								case Schema.Field.CalDataType.Date:
								case Schema.Field.CalDataType.DateTime:
									c.hidden = true;
									continue;
							}
							// The escaped caption fills %%2 first; the switch then fills %%1 with
							// the JavaScript type name.
							string s = "data.addColumn(\"%%1\",\"%%2\");\r\n".Replace("%%2", EncJS(c.CaptionGroom()));
							switch (c.dataTypeBase)
							{
								case galrarix.Schema.Field.CalDataTypeBase.String:
								case galrarix.Schema.Field.CalDataTypeBase.Date:
									addColumnList = addColumnList + s.Replace("%%1", "string");
									continue;
								case galrarix.Schema.Field.CalDataTypeBase.Number:
									addColumnList = addColumnList + s.Replace("%%1", "number");
									continue;
									addColumnList = addColumnList + s.Replace("%%1", "date");
									continue;
									addColumnList = addColumnList + s.Replace("%%1", "string");
									continue;
							}
							// Reached only for base types not handled by the switch; hiding the
							// column keeps it out of the row arrays too, so headers and cells stay
							// aligned.
							c.hidden = true;
						}
				}

				chartHtmlTemplate = chartHtmlTemplate.Replace("/*_addColumnSection*/", addColumnList);

				// Each row becomes a JavaScript array of its cells in columnItems order, with
				// i.index picking the cell from the original column position; rows are joined with
				// commas.
				System.Text.StringBuilder tmpHTML = new System.Text.StringBuilder(10000);
				DateTime td = System.DateTime.Now;
				foreach (galrarix.Query.Data.RowItem r in qdt.dataResults.row.items)
				{
					System.Text.StringBuilder tmpLine = new System.Text.StringBuilder(1000);
					foreach (galrarix.Schema.GeneralList.Item i in columnItems.items)
					{
						galrarix.Query.Data.ColumnItem c = (galrarix.Query.Data.ColumnItem)i.tag;
						if (!c.hidden)
							if (c.uniqueCode == null || !c.uniqueCode.EndsWith("_None"))
							{
								cnt = i.index;
								switch (c.dataTypeBase)
								{
									case galrarix.Schema.Field.CalDataTypeBase.String:
										// The comma is added only when the line already holds a
										// cell, so the first cell has no leading separator.
										if (tmpLine.Length > 0) tmpLine.Append(",");
										// String cells are quoted and passed through EncJS, while
										// number cells are written unquoted as FormatObject
										// returns them.
										tmpLine.Append("\"" + EncJS(galrarix.Library.Strings.FormatObject(r.cell[cnt].value)) + "\"");
										continue;
									case galrarix.Schema.Field.CalDataTypeBase.Number:
										if (tmpLine.Length > 0) tmpLine.Append(",");
										tmpLine.Append(galrarix.Library.Strings.FormatObject(r.cell[cnt].value));
										continue;
									case galrarix.Schema.Field.CalDataTypeBase.Date:
										if (tmpLine.Length > 0) tmpLine.Append(",");
										// A null date is written as new Date(1900,1,1), which
										// JavaScript reads as 1 February 1900 because its months
										// are counted from zero.
										if (r.cell[cnt].value == null)
										{
											tmpLine.Append("new Date(1900,1,1)");
											continue;
										}
										td = galrarix.Library.Data.ValDateTime(r.cell[cnt].value);
										// Month is passed one lower, so a value in month 3 is written
										// as new Date(y,2,d); JavaScript counts months from zero.
										tmpLine.Append("new Date(" + td.Year.ToString() + "," + (td.Month - 1).ToString() + "," + td.Day.ToString() + ")");
										continue;
										if (tmpLine.Length > 0) tmpLine.Append(",");
										if (c.attr.Length == 0)
										{
											if (r.cell[cnt].value == null)
											{
												tmpLine.Append("new Date(1900,1,1)");
												continue;
											}
											td = galrarix.Library.Data.ValDateTime(r.cell[cnt].value);
											tmpLine.Append("new Date(" + td.Year.ToString() + "," + (td.Month - 1).ToString() + "," + td.Day.ToString() + ")");
											continue;
										}
										// for calced dates, just make a string b/c the columns are not in an order appropriate for the driver
										if (c.attr.Equals(galrarix.Query.Command.OutputCalcFunc.DateYear.ToString()))
										{
											tmpLine.Append("\"" + EncJS(r.cell[cnt].value.ToString()) + "\"");
											continue;
										}
										if (c.attr.Equals(galrarix.Query.Command.OutputCalcFunc.DateYearMonth.ToString()))
										{
											tmpLine.Append("\"" + EncJS(r.cell[cnt].value.ToString().Replace("/", "Q")) + "\"");
											continue;
										}
										if (c.attr.Equals(galrarix.Query.Command.OutputCalcFunc.DateWeek.ToString()))
										{
											tmpLine.Append("\"" + EncJS("1900W" + string.Format("{0:00}", r.cell[cnt].value)) + "\"");
											continue;
										}
										if (c.attr.Equals(galrarix.Query.Command.OutputCalcFunc.DateWeek.ToString()))
										{
											tmpLine.Append("\"" + EncJS("1900W" + string.Format("{0:00}", r.cell[cnt].value)) + "\"");
											continue;
										}
										if (c.attr.Equals(galrarix.Query.Command.OutputCalcFunc.DateWeek.ToString()))
										{
											tmpLine.Append("\"" + EncJS("1900W" + string.Format("{0:00}", r.cell[cnt].value)) + "\"");
											continue;
										}
										if (c.attr.Equals(galrarix.Query.Command.OutputCalcFunc.DateYearQuarter.ToString()))
										{
											tmpLine.Append("\"" + EncJS("0000Q" + r.cell[cnt].value) + "\"");
											continue;
										}
										else
											continue;
										if (tmpLine.Length > 0) tmpLine.Append(",");
										tmpLine.Append(galrarix.Library.Strings.FormatObject(r.cell[cnt].value));
										continue;
								}
							}
					}
					// A row with no written cells adds nothing, which also keeps an empty pair of
					// brackets out of the output.
					if (tmpLine.Length > 0)
					{
						if (tmpHTML.Length > 0) tmpHTML.Append(",");
						tmpHTML.Append("[" + tmpLine.ToString() + "]\r\n");
					}
				}
				chartHtmlTemplate = chartHtmlTemplate.Replace("/*_addRowsSection*/", tmpHTML.ToString());

				// ResourceRedirect receives the finished page by reference, so any change it makes
				// is part of what gets streamed.
				Library.ResourceRedirect(ref chartHtmlTemplate);
				return WebPageConvertToStream(chartHtmlTemplate);
			}
			catch (Exception ex)
			{
				// The message combines the query code with the exception text and goes into
				// qdt.errorMessage before being returned as an error stream.
				qdt.errorMessage = "Error occurred during Motion Chart get of Query=" + qdt.queryCode + " " + ex.Message;
				return MessageError(qdt.errorMessage, string.Empty);
			}
		}

		/// <summary>
		/// Passes the posted stream unchanged to ChartPost.
		/// </summary>
		public Stream ChartPost2(Stream postData)
		{
			return ChartPost(postData);
		}

		/// <summary>
		/// The posted data is first converted with _core through ConvertPostDataToURLParms, and
		/// only then is the page built by Chart.
		/// </summary>
		public Stream ChartPost(Stream postData)
		{
			Library.ConvertPostDataToURLParms(_core, postData);
			return this.Chart();
		}

		/// <summary>
		/// Returns whatever Chart returns, with no further handling.
		/// </summary>
		public Stream Chart2()
		{
			return Chart();
		}

		#endregion
	}
}
