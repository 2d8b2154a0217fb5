/*
 * Static helpers that read and adjust query output columns (OutputItem entries in an OutputList).
 * They apply a compact column attribute string to column formats, fill in default widths, build
 * captions, headers and attribute summaries, turn named output references in expressions into
 * row-cell lookups, and answer type and capability questions. Most field lookups branch on whether
 * an item's details are Editor.ItemDetails or Command.Objects.ItemDetails and read the field from
 * whichever one is present. GetDataType and GetDataTypeBase supply the type answer that
 * formatting, width, sum, sort and filter checks build on. Caption methods go through
 * _GetDescription, which evaluates embedded _Expression(...) text, and then drop or split off a
 * leading "Group=" line.
 */
using System;
using System.Collections.Generic;
using galrarix.Library; // Data, Number, Strings, Visuals
using galrarix.Debug; // Log
using galrarix.Eval; // Evaluator
using galrarix.Schema; // Field types
using galrarix.Query.Command; 
using galrarix.Query.Command.Objects; 
using Field = galrarix.Schema.Field;

namespace galrarix.Query.Library {
	using Data = global::galrarix.Library.Data;
	/// <summary>
	/// Stateless; every member is static and works only on the objects passed in, though several of
	/// them write back into those objects' attributes.
	/// </summary>
	public static class Output {


		/// <summary>
		/// Reads entries of the form "column:attributes", separated by spaces, and applies a
		/// caption (text{...}), a format (fmt{...}), an alignment, a width and back and fore
		/// colours to every output matched by name, cleaned caption or visible position. For
		/// example "Amount:right|120|ffeeee 2..3:center" right-aligns Amount with width 120 and a
		/// pale back colour, then centres visible columns 2 and 3. Any exception ends parsing
		/// silently, so entries already applied stay applied.
		/// </summary>
		public static void UrlAttrSet(OutputList outputs, string tableColAttr) {
			// An empty attribute string changes nothing.
			if (tableColAttr.Length == 0) return;

			try {

				// Swap spaces outside of braces for '+' so the attributes can be split
				bool InCurl = false; string NewSplitter = "";
				// Turns spaces outside braces into '+' so the string can be split on '+'. Spaces
				// inside text{} or fmt{} survive, so "A:text{Net Sales} B:right" becomes
				// "A:text{Net Sales}+B:right". A literal '+' in the input also acts as a
				// separator.
				for (int i = 0; i < tableColAttr.Length; i++) {

					if (tableColAttr.Substring(i, 1).Equals("{")) InCurl = true;
					else if (tableColAttr.Substring(i, 1).Equals("}")) InCurl = false;

					if (!InCurl && tableColAttr.Substring(i, 1) == " ") NewSplitter += "+";
					else NewSplitter += tableColAttr.Substring(i, 1);
				}


				foreach (string scols in NewSplitter.Split('+')) {

					string cols = scols.Trim();
					// Entries without a colon are skipped.
					if (!cols.Contains(":") || cols.Length == 0) continue;

					// The column key is the text before the first colon, and the attributes are
					// everything after it, up to 1000 characters.
					string col = Strings.MidZ(cols, 0, cols.IndexOf(":")).Trim();
					string attr = Strings.MidZ(cols, cols.IndexOf(":") + 1, 1000).Trim();
					int setrange = -1; int setrange2 = -1;
					// "!!!" marks that no text{} block was given; the caption is only replaced
					// when this marker has changed.
					string text = "!!!";
					string fmt = "";
					string align = "";
					int width = -1;
					string backcolor = "";
					string forecolor = "";

					// "2..4" selects visible positions 2 to 4. A missing or non-positive upper
					// bound, as in "3..", selects position 3 alone. Any other key has dots,
					// dashes, slashes, plus signs and spaces removed so it compares with the
					// caption cleaned the same way further down.
					if (col.Contains("..")) {
						setrange = Data.ValInt(Strings.MidZ(col, 0, col.IndexOf("..")));
						setrange2 = Data.ValInt(Strings.MidZ(col, col.IndexOf("..") + 2, 5));
						if (setrange2 <= 0) setrange2 = setrange;
					} else col = col.Replace(".", "").Replace("-", "").Replace("/", "").Replace("\\", "").Replace("+", "").Replace(" ", "");

					// Pull sub sections of the column attributes - clear out after so the bits don't get parsed
					string textInner, textBlock;
					// The text block is removed before the attributes are lowercased, so the
					// caption keeps its case and words inside it cannot be read as alignment or
					// colour.
					if (attr.Contains("text{") && Strings.FindBlock("text{", "}", ref attr, out textBlock, out textInner)) {
						text = textInner;
						attr = attr.Replace(textBlock, "").Trim();
					}
					string fmtInner, fmtBlock;
					// The fmt block is removed the same way and for the same reason.
					if (attr.Contains("fmt{") && Strings.FindBlock("fmt{", "}", ref attr, out fmtBlock, out fmtInner)) {
						fmt = fmtInner;
						attr = attr.Replace(fmtBlock, "").Trim();
					}

					// Pull out alignment
					attr = attr.ToLower().Replace(" ", "");
					// center, centre and middle win over right, and right wins over left. All of
					// these words are stripped afterwards so only the width and colour parts
					// remain.
					if (attr.Contains("center") || attr.Contains("centre") || attr.Contains("middle")) align = "center";
					else if (attr.Contains("right")) align = "right";
					else if (attr.Contains("left")) align = "left";
					attr = attr.Replace("left", "").Replace("right", "").Replace("center", "").Replace("centre", "").Replace("middle", "");

					// Pull out width and colors
					if (attr.Contains("|")) {

						// In the pipe-separated parts, an integer below 1000 that does not start
						// with '#' is the width. The first other part is the back colour and the
						// next one is the fore colour, after which the loop ends. A colour that
						// ColorTranslator.FromHtml rejects is retried with a '#' prefix, and
						// cleared if that also fails. Because a cleared back colour is empty
						// again, the next part is tried as the back colour.
						string[] attrs = attr.Split('|');
						for (int i = 0; i < attrs.Length; i++) {
							if (attrs[i].Length > 0) {
								if (!attrs[i].StartsWith("#") && Data.IsInteger(attrs[i])
                                    && Data.ValInt(attrs[i]) < 1000) {
									width = Data.ValInt(attrs[i]);
								} else {
									if (backcolor.Length == 0) {
										backcolor = attrs[i];
										try {
											System.Drawing.ColorTranslator.FromHtml(backcolor);
											// A valid back colour moves on to the next part, which
											// may then become the fore colour.
											continue;
										} catch {
											try {
												System.Drawing.ColorTranslator.FromHtml("#" + backcolor);
												backcolor = "#" + backcolor;
											} catch {
												backcolor = "";
											}
											continue;
										}
									}
									forecolor = attrs[i];
									try {
										System.Drawing.ColorTranslator.FromHtml(forecolor);
										// Once a fore colour has been read, whether it was kept or
										// cleared, any later parts are ignored.
										break;
									} catch {
										try {
											System.Drawing.ColorTranslator.FromHtml("#" + forecolor);
											forecolor = "#" + forecolor;
										} catch {
											forecolor = "";
										}
										break;
									}
								}
							}
						}
					} else if (!attr.StartsWith("#") && Data.IsInteger(attr)) width = Data.ValInt(attr);
					 else {
						backcolor = attr;
						try {
							System.Drawing.ColorTranslator.FromHtml(backcolor);
						} catch {
							try {
								System.Drawing.ColorTranslator.FromHtml("#" + backcolor);
								backcolor = "#" + backcolor;
							} catch {
								backcolor = "";
							}
						}
					}

					// Apply the attributes to columns where they match
					string fmtAll = fmt; int widthAll = width; string alignAll = align, backAll = backcolor, foreAll = forecolor;
					// visibleCount is the 1-based position among visible outputs. A hidden output
					// keeps the count of the visible output before it, so with the range 2..3 a
					// hidden output right after the second visible column also matches. Hidden
					// outputs before the first visible one have 0 and never match a range.
					int visibleCount = 0;
					// visibleCount counts only visible columns, so range positions skip hidden outputs.
					for (int ci = 0; ci < outputs.items.Count; ci++) {
						OutputItem outputItem = outputs.items[ci];
						if (!outputItem.hidden) visibleCount++;

						// Check if matching
						bool doit = false;
						// The caption is cleaned like the column key, so "Net Sales", "net-sales"
						// and "NetSales" all match the key "NetSales". A range match is tested
						// before any name match.
						string colclean = outputItem.attributes.caption.ToLower().Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace(".", "").Replace("-", "").Replace("/", "").Replace("\\", "").Replace("+", "");
						if (setrange > 0 && visibleCount >= setrange && visibleCount <= setrange2) doit = true;
						else if (outputItem.name.Equals(col, System.StringComparison.OrdinalIgnoreCase) || colclean.Equals(col, System.StringComparison.OrdinalIgnoreCase)) doit = true;


						// Column matches - apply fmt / width / align
						if (doit) {

							fmt = fmtAll; width = widthAll; align = alignAll; backcolor = backAll; forecolor = foreAll;
							// The item's existing format object is changed in place, so format
							// parts that fmt does not name keep their values.
							OutputFormat f = outputItem.attributes.GetFormat();
							if (fmt.Length > 0) {

								// fmt is applied only to date, period and number outputs; for
								// other types it is ignored but width, alignment and colours are
								// still set.
								if (GetDataTypeBase(outputItem) == Field.CalDataTypeBase.Date) {

									if (f.fDate == null) f.fDate = new OutputFormatDate();
									f.fDate.format = fmt;

								} else if (GetDataType(outputItem) == Field.CalDataType.Period) {

									if (f.fPeriod == null) f.fPeriod = new OutputFormatPeriod();
									f.fPeriod.format = fmt;

								} else if (GetDataTypeBase(outputItem) == Field.CalDataTypeBase.Number) {

									if (f.fNumber == null) f.fNumber = new OutputFormatNumber();

									// Number markers are read and removed before separators are
									// parsed: "(" and ")" show negatives in brackets, ";red" shows
									// negatives in red, and ";0" hides zeros.
									if (fmt.Contains("(")) {
										fmt = fmt.Replace("(", "").Replace(")", "");
										f.fNumber.showNegBracket = true;
									}
									if (fmt.Contains(";red")) {
										fmt = fmt.Replace(";red", "");
										f.fNumber.showNegAsRed = true;
									}
									if (fmt.Contains(";0")) {
										fmt = fmt.Replace(";0", "");
										f.fNumber.showZeros = false;
									}
									string commaSep = ",";
									string decSep = ".";
									// A comma that comes after the dot means European style. For
									// "#.##0,00" the thousands separator becomes "." and the
									// decimal separator ",". For "#,##0.00" there is no swap.
									if (fmt.Contains(commaSep) && fmt.Contains(decSep) && fmt.IndexOf(commaSep) > fmt.IndexOf(decSep)) {
										commaSep = ".";
										decSep = ",";
									}
									if (fmt.Contains(commaSep)) f.fNumber.thoSep = commaSep;
									if (fmt.Contains(decSep)) {
										f.fNumber.decSep = decSep;

										// Decimal places are the count of zeros in up to 10
										// characters after the decimal separator, and other
										// characters there become a suffix. "0.0%" gives 1 decimal
										// place with suffix "%", and "#,##0.00" gives 2 with no
										// suffix.
										string trail = Strings.MidZ(fmt, fmt.IndexOf(decSep) + 1, 10).Trim();
										int d = trail.Length - trail.Replace("0", "").Length;
										f.fNumber.decPlaces = (short)d;
										if (trail.Replace("0", "").Trim().Length > 0) f.fNumber.suffix = trail.Replace("0", "").Trim();
									} else f.fNumber.decPlaces = 0;

									// The currency prefix is the text before the first '#', else
									// before the first '0', else before the first space. "$#,##0"
									// gives "$", while "#,##0" gives an empty prefix.
									if (fmt.Contains("#")) {
										string prefix = Strings.MidZ(fmt, 0, fmt.IndexOf("#")).Trim();
										f.fNumber.currency = prefix;
									} else if (fmt.Contains("0")) {
										string prefix = Strings.MidZ(fmt, 0, fmt.IndexOf("0")).Trim();
										f.fNumber.currency = prefix;
									} else if (fmt.Contains(" ")) {
										string prefix = Strings.MidZ(fmt, 0, fmt.IndexOf(" ")).Trim();
										f.fNumber.currency = prefix;
									}
								}
							}
							// Values the entry did not set fall back to the item's current ones,
							// so an entry that only sets alignment keeps the existing width and
							// colours.
							if (width < 0) width = outputItem.attributes.GetFormatWidth();
							if (align.Length == 0) align = outputItem.attributes.GetFormatColumnHeaderAlign();
							if (backcolor.Length == 0) backcolor = outputItem.attributes.GetFormatBackColor();
							if (forecolor.Length == 0) forecolor = outputItem.attributes.GetFormatForeColor();

							// The obscured state is passed through unchanged with the new format.
							bool locked = outputItem.IsObscured();
							outputItem.attributes.SetFormat(f, width, align, locked, backcolor, forecolor, "");

							// An empty text{} block sets the caption to an empty string; only a
							// missing block leaves it alone.
							if (!text.Equals("!!!")) outputItem.attributes.caption = text;
						}

					}

				}

			} catch { }
		}

		/// <summary>
		/// For each visible output without a positive width, appends "width=N" to its format
		/// string. N is chosen from the data type and, for text, from field comment tags and
		/// caption words. When mustHaveWidth is false, several cases choose 0, and that 0 is
		/// written as "width=0". When mustHaveWidth is true, a 0 becomes 100. Exceptions stop the
		/// pass silently, leaving earlier items updated.
		/// </summary>
		public static void WidthAutoCalc(OutputList outputs, bool mustHaveWidth) {

			// An empty list returns at once.
			if (outputs.items.Count == 0) return;

			try {

				for (int i = 0; i < outputs.items.Count; i++) {

					OutputItem outputItem = outputs.items[i];
					// Fills in a missing data type from GetDataType for every item with details,
					// hidden ones included, before the visibility check.
					if (outputItem.dataType == Field.CalDataType.None && outputItem.details != null)
						outputItem.dataType = GetDataType(outputItem);
					if (!outputItem.hidden) {

						int width = outputItem.attributes.GetFormatWidth();

						// Items that already have a positive width are left untouched.
						if (width <= 0) {

							// width of 70 for most things
							width = 70;
							// The default of 70 stays for any type not handled below, apart from
							// binary types.
							switch (outputItem.dataType) {
								case Field.CalDataType.Period: width = 70; break;
								case Field.CalDataType.Date:
									// Dates and date-times get a wider fixed width when a width is
									// required.
									if (mustHaveWidth) width = 90;
									else width = 70;
									break;
								case Field.CalDataType.DateTime:
								case Field.CalDataType.DateTimeUtc:
									if (mustHaveWidth) width = width = 145;
									else width = 125;
									break;
								case Field.CalDataType.Boolean: width = 50; break;
								case Field.CalDataType.Time: width = 60; break;
								case Field.CalDataType.Decimal: width = 80; break;
								case Field.CalDataType.Currency: width = 80; break;
								// A URL column takes its width from the expression text. It reads
								// up to 5 characters after "width=" or "width:", cuts them at &,
								// ;, a quote or a double quote, strips px and em, and adds 5. For
								// example "width:48px;" gives "48px" and then 53. A non-positive
								// result becomes 20.
								case Field.CalDataType.URL: // Width taken from the expression where it is given
									string b; // Base URL
									if (outputItem.expression != null && outputItem.expression.buffer.Length > 0) {
										if (outputItem.expression.buffer.Contains("width=")) {
											b = Strings.MidZ(outputItem.expression.buffer, outputItem.expression.buffer.IndexOf("width=") + "width=".Length, 5);
											if (b.Contains("&")) b = Strings.MidZ(b, 0, b.IndexOf("&")).Trim();
											if (b.Contains(";")) b = Strings.MidZ(b, 0, b.IndexOf(";")).Trim();
											if (b.Contains("'")) b = Strings.MidZ(b, 0, b.IndexOf("'")).Trim();
											if (b.Contains("\"")) b = Strings.MidZ(b, 0, b.IndexOf("\"")).Trim();
											width = Data.ValInt(b.Replace("px", "").Replace("em", ""));
											if (width <= 0) width = 20;
											else width = width + 5;
										} else if (outputItem.expression.buffer.Contains("width:")) {
											b = Strings.MidZ(outputItem.expression.buffer, outputItem.expression.buffer.IndexOf("width:") + "width:".Length, 5);
											if (b.Contains("&")) b = Strings.MidZ(b, 0, b.IndexOf("&")).Trim();
											if (b.Contains(";")) b = Strings.MidZ(b, 0, b.IndexOf(";")).Trim();
											if (b.Contains("'")) b = Strings.MidZ(b, 0, b.IndexOf("'")).Trim();
											if (b.Contains("\"")) b = Strings.MidZ(b, 0, b.IndexOf("\"")).Trim();
											width = Data.ValInt(b.Replace("px", "").Replace("em", ""));
											if (width <= 0) width = 20;
											else width = width + 5;
										} else if (outputItem.expression.buffer.Contains("Image") && outputItem.expression.buffer.Contains("icode=")) width = 20;
										else if (outputItem.expression.buffer.Contains("k-icon")) width = 20;
										else if (outputItem.expression.buffer.Contains("<img") && outputItem.expression.buffer.Contains("<a")) width = 20; // image url hyperlink
									} else if (mustHaveWidth) width = 100;
									else width = 0;
									break;
								// Text starts at 80. Field tags set the width first, and caption
								// keywords can then override it.
								case Field.CalDataType.String:

									// 80 default is for phones, emails, fax  etc.
									width = 80;
									string desc = outputItem.attributes.caption.ToLower();

									if (outputItem.details is ItemDetails) {
										// The try keeps a missing field, behaviour or comment from
										// ending the whole width pass; this item just keeps 80.
										try {
											ItemDetails deets = outputItem.details as ItemDetails;
											if (deets.field.behaviour.filter.validationMethod == Field.FilterValidationMethod.BooleanYesNo) {
												width = 55;
											} else if (deets.field.comment.Contains("<WritebackColorHtml")) {
												width = 40;
											} else if (deets.field.comment.Contains("<WritebackMultipleLine>")) {
												// A multi-line writeback field gets 250 and leaves
												// the case at once, so caption keywords cannot
												// override it.
												width = 250;
												break;
											} else if (deets.field.comment.Contains("<WritebackFilterDropdown>")) {
												width = 120;
											} else if (deets.field.sql.length > 100) {

												if (mustHaveWidth) width = 200;
												else width = 0;

											} else if (deets.field.sql.length == 0) {

												if (mustHaveWidth) width = 180;
												else width = 0;
											}
										} catch { }
									}

									// Caption keyword groups are tested in order and the first hit
									// wins. "Email Name" therefore gets the name width, not the
									// email one, and "Description" hits "desc" before "comment".
									if (desc.Contains("name") || desc.Contains("名")) {

										if (mustHaveWidth) width = 120;
										else width = 0;

									} else if (desc.Contains("enabled") || desc.Contains("active")
										|| desc.Contains("有効") || desc.Contains("アクティブ")) {

										if (mustHaveWidth) width = 55;
										else width = 0;

									} else if (desc.Contains("version") || desc.Contains("バージョン")) {

										if (mustHaveWidth) width = 55;
										else width = 0;

									} else if (desc.Contains("desc") || desc.Contains("label") || desc.Contains("caption")
										|| desc.Contains("title") || desc.Contains("タイトル") || desc.Contains("ラベル")) {

										if (mustHaveWidth) width = 200;
										else width = 0;
									} else if (desc.Contains("comment") || desc.Contains("remark") || desc.Contains("message")
										|| desc.Contains("note") || desc.Contains("annotation")
										|| desc.Contains("コメント") || desc.Contains("メッセージ")) {
										width = 200;
									} else if (desc.Contains("code") || desc.Contains("number") || desc.Contains("コード")) {
										width = 120;
									} else if (desc.Contains("address") || desc.Contains("アドレス")) {
										width = 120;
									} else if (desc.Contains("email") || desc.Contains("メール")) {
										width = 180;
									} else if (desc.Contains("user") || desc.Contains("author")
										|| desc.Contains("modified by") || desc.Contains("created by")
										|| desc.Contains("ユーザー") || desc.Contains("著者")) {
										width = 160;

									} else if (desc.Contains("phone") || desc.Contains("mobile")
										|| desc.Contains("電話") || desc.Contains("携帯")) {
										width = 100;
									}

									break;


								default:
									// Any type whose enum name starts with the Binary base name
									// gets 105.
									if (outputItem.dataType.ToString().StartsWith(Field.CalDataTypeBase.Binary.ToString())) width = 105;
									break;
							}

							// The format string is a '|'-separated list, so the new width is
							// joined with a separator when the string already has content.
							if (outputItem.attributes.format == null) outputItem.attributes.format = "";
							if (outputItem.attributes.format.Length > 0) outputItem.attributes.format += "|";

							// Both operands are bools, so & gives the same result as &&. A chosen
							// 0 becomes 100 only when a width is required.
							if (width == 0 & mustHaveWidth) width = 100;

							outputItem.attributes.format += "width=" + width;
						}
					}
				}

			} catch { }
		}

		/// <summary>
		/// Prepares a caption for display. It drops a leading "Group=" line or, with
		/// previewHeaerGroup, keeps the group text without its style on a line of its own. It can
		/// flatten whitespace, and unless HTML is allowed it unwraps a whole
		/// &lt;div&gt;...&lt;/div&gt; header to its inner text. An empty caption returns "".
		/// </summary>
		public static string CaptionGroom(string caption, bool allowWhiteSpace, bool allowHTLM, bool previewHeaerGroup) {

			//Col Headers:  <div style="line-height:11px"><img icon="Revenue_C1" width="24" align="center" text='<b>' title="Template"/></br>1,285,860&nbsp;</div>

			if (caption.Length == 0) return "";

			string c = caption;

			// CRLF is preferred as the group line break; otherwise whichever of LF or CR comes
			// first is used. With no line break at all the caption, including "Group=", passes
			// through unchanged.
			if (c.StartsWith("Group=")) {
				int crlfPos = c.IndexOf("\r\n");
				int lfPos = c.IndexOf("\n");
				int crPos = c.IndexOf("\r");

				if (previewHeaerGroup) {

					string group = c;
					if (crlfPos > 0) {

						group = Strings.ReplaceFirst(Strings.MidZ(c, 0, crlfPos), "Group=", "");
						c = Strings.MidZ(c, crlfPos + 2, 10000);

					} else {

						if (lfPos > 0) {
							if (lfPos < crPos || crPos <= 0) {

								group = Strings.ReplaceFirst(Strings.MidZ(c, 0, lfPos), "Group=", "");
								c = Strings.MidZ(c, lfPos + 1, 10000);
							}
						}
						if (crPos > 0) {
							if (crPos < lfPos || lfPos <= 0) {

								group = Strings.ReplaceFirst(Strings.MidZ(c, 0, crPos), "Group=", "");
								c = Strings.MidZ(c, crPos + 1, 10000);
							}
						}

					}

					// The group text is cut at "|Style=" or "| Style=", ignoring case.
					// "Group=Sales|Style=bold\r\nAmount" becomes "Sales\r\nAmount".
					if (group.ToLower().Contains("|Style=".ToLower())) {
						int i = group.ToLower().IndexOf("|Style=".ToLower());
						string style = Strings.MidZ(group, i + "|Style=".Length, 10000);
						group = Strings.MidZ(group, 0, i).TrimEnd();
					} else if (group.ToLower().Contains("| Style=".ToLower())) {
						int i = group.ToLower().IndexOf("| Style=".ToLower());
						string style = Strings.MidZ(group, i + "| Style=".Length, 10000);
						group = Strings.MidZ(group, 0, i).TrimEnd();
					}

					// The group is rejoined with CRLF whatever line break it originally used.
					c = group + "\r\n" + c;

				} else if (crlfPos > 0) c = Strings.MidZ(c, crlfPos + 2, 10000);
				else {
					if (lfPos > 0) {
						if (lfPos < crPos || crPos <= 0) {
							c = Strings.MidZ(c, lfPos + 1, 10000);
						}
					}
					if (crPos > 0) {
						if (crPos < lfPos || lfPos <= 0) {
							c = Strings.MidZ(c, crPos + 1, 10000);
						}
					}
				}
			}

			if (!allowWhiteSpace) {
				// Line breaks and tabs become single spaces. Pairs of spaces are then collapsed
				// once, so a run of four spaces becomes two.
				if (c.Contains("\n") || c.Contains("\r") || c.Contains("\t")) c = c.Replace("\n\r", " ").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ");
				c = c.Replace("  ", " ");
			}

			// Tag name/text?  
			if (!allowHTLM && c.StartsWith("<div") && c.Trim().EndsWith("</div>")) {
				string blank, tn;
				if (Strings.FindBlock("<div", "</div>", ref c, out blank, out tn) && tn.Contains(">")) {

					// Keeps what follows the '>' that closes the opening div tag, and then turns
					// br tags into CRLF.
					c = Strings.MidZ(tn, tn.IndexOf(">") + 1, tn.Length);
					if (c.Contains("br")) c = c.Replace("<br>", "\r\n").Replace("</br>", "\r\n").Replace("<br />", "\r\n");

					// Pull image out if there
					if (c.Contains("<img ") && c.Contains("text=")) {
						// An image with a text= attribute replaces the whole caption with that
						// value. The value is cut at the first & or, failing that, the first ',
						// and then passed through Strings.UrlDecode. "text=Sales&size=2" gives
						// "Sales".
						if (Strings.FindBlock("text=", ">", ref c, out blank, out tn)) {

							if (tn.Contains("&")) tn = Strings.MidZ(tn, 0, tn.IndexOf("&"));
							else if (tn.Contains("'")) tn = Strings.MidZ(tn, 0, tn.IndexOf("'"));

							c = Strings.UrlDecode(tn);
						}
					}
				}
				// Only this unwrapped branch collapses double spaces again.
				return c.Replace("  ", " ");
			}
			return c;
		}

		/// <summary>
		/// Summary without localization, in the fixed English wording, with every part included.
		/// </summary>
		public static string GetDisplayAttributes(OutputItem outputItem, QueryMode mode) { return GetDisplayAttributes(outputItem, mode, null, false); }

		public static string GetDisplayAttributes(OutputItem outputItem, QueryMode mode, Localization localization, bool basicsOnly) {
			return GetDisplayAttributes(outputItem, mode, localization, basicsOnly, "");
		}

		/// <summary>
		/// Builds a one-line summary of an output's settings in this order: calc function,
		/// aggregate, scale, sort, group, show nulls, filter links, hidden or obscured, filter
		/// mapping, fiscal period, then "%name" references. With localization each word comes from
		/// GetTextLang for langCode; without it fixed English text is used. basicsOnly leaves out
		/// sort, group, nulls and filter links. On an error it logs and returns the text built so
		/// far.
		/// </summary>
		public static string GetDisplayAttributes(OutputItem outputItem, QueryMode mode, Localization localization, bool basicsOnly, string langCode) {
			string c = "";
			try {
				#region " Calcs before (function) - Custom column filters "

				switch (outputItem.attributes.GetCalFunction()) {
					// A value-list column can say whether its code or its description is shown.
					case OutputCalcFunc.None: if (outputItem.attributes.calc.Length > 0 && GetValidationMethod(outputItem) == Field.FilterValidationMethod.ValueList) {
							if (outputItem.attributes.calc.Equals("ValueListCode")) c += (localization != null ? localization.GetTextLang("UseCode", langCode) : "UseCode()");
							if (outputItem.attributes.calc.Equals("ValueListDesc")) c += (localization != null ? localization.GetTextLang("UseDescription", langCode) : "UseDesc()");
						}
						break;
					case OutputCalcFunc.SubString: int start, chars; outputItem.attributes.GetCalFuncSubStringParms(out start, out chars);
						c = (localization != null ? (localization.GetTextLang("TextSegment", langCode) + "(" + start + "," + chars + ")") : c + "Segment(" + start + "," + chars + ")");
						break;
					case OutputCalcFunc.Rank: OutputRankLocation[] ranklocation; string[] files;
						// Ranking lists its linked filters, each prefixed by its location unless
						// that location is Default, for example "Rank(Top Region,Year)".
						// Parameters that cannot be read show "Rank(Error)".
						if (outputItem.attributes.GetCalFuncRankParms(out ranklocation, out files)) {
							c = (localization != null ? localization.GetTextLang("OutputRanking", langCode) + "(" : c + "Rank(");

							for (int i = 0; i < files.Length; i++) {
								if (i != 0) c += ",";

								if (ranklocation[i] == OutputRankLocation.Default) c += files[i];
								else c = c + ranklocation[i].ToString() + " " + files[i];
							}
							c += ")";
						} else c = (localization != null ? localization.GetTextLang("OutputRanking", langCode) + "(" + localization.GetTextLang("Error", langCode) + ")" : c + "Rank(Error)");
						break;
					case OutputCalcFunc.DateYear: c = localization != null ? (c + localization.GetTextLang("Year", langCode)) : (c + "Year()"); break;
					case OutputCalcFunc.DateYearQuarter: c = localization != null ? (c + localization.GetTextLang("YearQuarter", langCode)) : (c + "YearQuarter()"); break;
					case OutputCalcFunc.DateYearMonth: c = localization != null ? (c + localization.GetTextLang("YearMonth", langCode)) : (c + "YearMonth()"); break;
					case OutputCalcFunc.DateQuarter: c = localization != null ? (c + localization.GetTextLang("DateQuarter", langCode)) : (c + "Quarter()"); break;
					case OutputCalcFunc.DateMonth: c = localization != null ? (c + localization.GetTextLang("Month", langCode)) : (c + "Month()"); break;
					case OutputCalcFunc.DateWeek: c = localization != null ? (c + localization.GetTextLang("Week", langCode)) : (c + "Week()"); break;
					case OutputCalcFunc.DateWeekSunday: c = localization != null ? (c + localization.GetTextLang("WeekFrom1stSunday", langCode)) : (c + "WeekSunday()"); break;
					case OutputCalcFunc.DateWeekMonday: c = localization != null ? (c + localization.GetTextLang("WeekFrom1stMonday", langCode)) : (c + "WeekMonday()"); break;
					case OutputCalcFunc.DateWeekDay: c = localization != null ? (c + localization.GetTextLang("Weekday", langCode)) : (c + "WeekDay()"); break;
					case OutputCalcFunc.DateDay: c = localization != null ? (c + localization.GetTextLang("Day", langCode)) : (c + "Day()"); break;
					case OutputCalcFunc.DateDayOfYear: c = localization != null ? (c + localization.GetTextLang("DayOfYear", langCode)) : (c + "DayOfYear()"); break;
					case OutputCalcFunc.DateTime: c = localization != null ? (c + localization.GetTextLang("DateTime", langCode)) : (c + "DateTime()"); break;
					case OutputCalcFunc.DateTimeUtc: c = localization != null ? (c + localization.GetTextLang("DateTimeUtc", langCode)) : (c + "DateTimeUTC()"); break;
					case OutputCalcFunc.DatePart: c = localization != null ? (c + localization.GetTextLang("DatePart", langCode)) : (c + "DatePart()"); break;
					case OutputCalcFunc.TimePart: c = localization != null ? (c + localization.GetTextLang("TimePart", langCode)) : (c + "TimePart()"); break;
					case OutputCalcFunc.HourPart: c = localization != null ? (c + localization.GetTextLang("HourPart", langCode)) : (c + "HourPart()"); break;
				}
				// After each section the text is trimmed and given one trailing space, so parts
				// join with single spaces.
				if (c.Length > 0) c = c.Trim() + " ";

				#endregion

				#region " Function "

				switch (outputItem.function) {
					case OutputFunction.Sum: c = (localization != null) ? (c + localization.GetTextLang("DataSum", langCode)) : (c + "Sum"); break;
					case OutputFunction.Count: c = (localization != null) ? (c + localization.GetTextLang("DataCount", langCode)) : (c + "Count"); break;
					case OutputFunction.Average: c = (localization != null) ? (c + localization.GetTextLang("DataAverage", langCode)) : (c + "Average"); break;
					case OutputFunction.SumDistinct: c = (localization != null) ? (c + localization.GetTextLang("DataDistinctSum", langCode)) : (c + "Distinct Sum"); break;
					case OutputFunction.CountDistinct: c = (localization != null) ? (c + localization.GetTextLang("DataDistinctCount", langCode)) : (c + "Distinct Count"); break;
					case OutputFunction.AverageDistinct: c = (localization != null) ? (c + localization.GetTextLang("DataDistinctAverage", langCode)) : (c + "Distinct Average"); break;
					case OutputFunction.Minimum: c = (localization != null) ? (c + localization.GetTextLang("DataMinimum", langCode)) : (c + "Minimum"); break;
					case OutputFunction.Maximum: c = (localization != null) ? (c + localization.GetTextLang("DataMaximum", langCode)) : (c + "Maximum"); break;
					case OutputFunction.Expression: c = (localization != null) ? (c + localization.GetTextLang("QueryExpression", langCode)) : (c + "Expression"); break;
					case OutputFunction.LookupCode: c = (localization != null) ? (c + localization.GetTextLang("Code", langCode)) : (c + "Code Column"); break;
					case OutputFunction.LookupDesc: c = (localization != null) ? (c + localization.GetTextLang("Description", langCode)) : (c + "Description Column"); break;
					case OutputFunction.None: break;
				}

				if (c.Length > 0) c = c.Trim() + " ";

				#endregion

				#region " Calcs after (function)  "

				// A scale of -1 wraps the text as "- (...)", 1 as Abs(...), and any other value as
				// a product. "Sum " with scale 1000 becomes "(Sum * 1000)".
				if (outputItem.attributes.scale != 0) {
					if (outputItem.attributes.scale == -1) c = "- (" + c.Trim() + ")";
					else if (outputItem.attributes.scale == 1) c = (localization != null) ? (localization.GetTextLang("NumberAbsolute", langCode) + "(" + c.Trim() + ")") : ("Abs(" + c + ")");
					else c = "(" + c + "* " + outputItem.attributes.scale + ")";
				}

				if (c.Length > 0) c = c.Trim() + " ";

				if (!basicsOnly) {
					// Positive sort values are ascending order numbers. Negative ones use the
					// absolute value plus a descending word, so -2 gives "Sort 2 descending".
					if (outputItem.sort > 0) c = (localization != null) ? (c + localization.GetTextLang("DataSort", langCode) + " " + outputItem.sort) : (c + "Sort " + outputItem.sort);
					else if (outputItem.sort < 0) c = (localization != null) ? (c + localization.GetTextLang("DataSort", langCode) + " " + System.Math.Abs(outputItem.sort) + " " + localization.GetTextLang("DataSortDescending", langCode)) : (c + "Sort " + System.Math.Abs(outputItem.sort) + " descending");

					if (outputItem.attributes.group.Length > 0) {
						if (c.Length > 0) c = c.Trim() + " ";
						c += (localization != null ? localization.GetTextLang("Group", langCode) : "Group");
					}

					if (outputItem.attributes.nulls) {
						if (c.Length > 0) c = c.Trim() + " ";
						c += (localization != null ? localization.GetTextLang("DataNullValuesShow", langCode) : "Show Null Values");
					}

					if (outputItem.attributes.filterLink.Length > 0) {
						if (c.Length > 0) c = c.Trim() + " ";
						// Each filter link is prefixed with '@': "FY,Region" becomes
						// "@FY,@Region".
						c = c + "@" + outputItem.attributes.filterLink.Replace(",", ",@");
					}
				}

				if (outputItem.hidden) {
					if (c.Length > 0) c = c.Trim() + " ";
					// Without localization "Hidden" or "Obscured" is put in front of the text;
					// with localization the word is appended.
					c = (localization != null) ? c + localization.GetTextLang("ItemHidden", langCode) : "Hidden " + c;
				} else if (outputItem.IsObscured()) {
					if (c.Length > 0) c = c.Trim() + " ";
					c = (localization != null) ? c + localization.GetTextLang("OutputObscured", langCode) : "Obscured " + c;
				}

				if (c.Length > 0) c = c.Trim() + " ";
				// Filter mapping shows the map ID for FM targets or a custom-list label for CM
				// targets; other targets add nothing.
				if (outputItem.attributes.FilterMappingActive()) {
					string target, mapLinksRaw, mapID, mapItem;
					outputItem.attributes.FilterMappingGet(out target, out mapLinksRaw, out mapItem, out mapID);
					if (target.Equals("FM")) c = c + (localization != null ? localization.GetTextLang("ItemMapping", langCode) + "(" + mapID + ")" : "Mapping(" + mapID + ")");
					else if (target.Equals("CM")) c = c + (localization != null ? localization.GetTextLang("ItemMapping", langCode) + "(" + localization.GetTextLang("CustomList", langCode) + ")" : "Mapping(Custom List)");
					if (c.Length > 0) c = c.Trim() + " ";
				}

				if (outputItem.attributes.format != null && outputItem.attributes.format.Contains("prdS=")) {

					string periodValue; string d;
					// A '|' is appended so the last prdS= entry also has an end marker.
					// "width=90|prdS=2" adds " (FY:2)".
					string buff = outputItem.attributes.format + "|";
					if (Strings.FindBlock("prdS=", "|", ref buff, out d, out periodValue)) {
						c = c.Trim() + " (FY:" + periodValue + ")";
						if (c.Length > 0) c = c.Trim() + " ";
					}
				}

				// Only named outputs get a % reference, because the else belongs to the inner
				// subquery test. A drill output lists "%name.sub" for each named sub-query output
				// and falls back to "%name" when none is named.
				if (outputItem.name.Length > 0)
					if (outputItem.attributes != null &&
                        outputItem.attributes.subQuery != null) {
					bool found = false;
					foreach (OutputItem subOutput in outputItem.attributes.subQuery.queryItem.output.items)
						if (subOutput.name.Length > 0) {
							c = c.Trim() + " %" + outputItem.name + "." + subOutput.name;
							found = true;
						}
					if (!found) c = c.Trim() + " %" + outputItem.name;
				} else
						c = c.Trim() + " %" + outputItem.name;

				return c;

				#endregion

			} catch (Exception exc) {
				// The log entry names the output item's type and this method.
				Log.ShowError(outputItem.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exc.Message);
				return c;
			}
		}

		/// <summary>
		/// Same text as GetDescription, so any Group= line is removed.
		/// </summary>
		public static string GetCaption(Item queryItem, OutputItem outputItem) { return GetDescription(queryItem, outputItem, false); }
		public static string GetCaption(Item queryItem, OutputItem outputItem, bool fullPath) { return GetDescription(queryItem, outputItem, fullPath); }

		/// <summary>
		/// When a header attribute is set, returns it with {@...} named filters resolved and one
		/// _Expression(...) evaluated. If there is no query item, or it is not in resolve mode, the
		/// caption is returned instead of the header. Without a header, field-based outputs return
		/// their table's description and Expression or SubQuery outputs return "".
		/// </summary>
		public static string GetHeader(Item queryItem, OutputItem outputItem) {
			if (outputItem.attributes != null && outputItem.attributes.header.Length > 0) {
				if (queryItem == null) return outputItem.attributes.caption;
				if (!queryItem.resolve) return outputItem.attributes.caption;
				string headerGrabber = outputItem.attributes.header;

				if (queryItem != null && headerGrabber.Contains("{@"))
					Filter.NamedFilterResolver(queryItem, ref headerGrabber, true, true, false);

				if (headerGrabber.Contains("_Expression(")) {
					// The evaluator gets default shared objects, without the query item or column
					// indexes that _GetDescription supplies.
					Evaluator e = new Evaluator(eParserSyntax.JavaScript, false);
					e.AddEnvironmentFunctions(new ProcessEvalSharedObjects());

					// The expression runs from the first "_Expression(" to the end of the header.
					// A final ")" is stripped; if text follows the last ")", that tail is appended
					// to the result. "Total _Expression(1+2) USD" evaluates 1+2 and keeps " USD"
					// after the value.
					int p = headerGrabber.IndexOf("_Expression(");
					string headerGrabberExp = Strings.MidZ(headerGrabber, p, headerGrabber.Length).Trim();
					string headerGrabberExp2 = Strings.MidZ(headerGrabber, p + "_Expression(".Length, headerGrabber.Length).Trim();
					string headerFormatExp = "";
					if (headerGrabberExp2.EndsWith(")")) headerGrabberExp2 = Strings.MidZ(headerGrabberExp2, 0, headerGrabberExp2.Length - 1);
					else {
						int fc = headerGrabberExp2.LastIndexOf(")");
						if (fc > 0) {
							headerFormatExp = Strings.MidZ(headerGrabberExp2, fc + 1, headerGrabberExp2.Length);
							headerGrabberExp2 = Strings.MidZ(headerGrabberExp2, 0, fc);
						}
					}
					// When Filter.ExpressionAccessIsSafe returns false the expression is not run
					// and its text is replaced by an access-denied message. A parse or evaluation
					// failure becomes "!ERROR".
					try {
                        if (!Filter.ExpressionAccessIsSafe(headerGrabberExp2))
                            headerGrabber = headerGrabber.Replace(headerGrabberExp, "ERROR: Access denied to these functions");
						else {
							string expResult = Strings.FormatObject(e.Parse(headerGrabberExp2).value, true) + headerFormatExp;
							headerGrabber = headerGrabber.Replace(headerGrabberExp, expResult);
						}
					} catch { headerGrabber = headerGrabber.Replace(headerGrabberExp, "!ERROR"); }
				}
                return headerGrabber;
			} else {

				// Expression and SubQuery outputs have no table to describe.
				switch (outputItem.function) {
					case OutputFunction.Expression:
					case OutputFunction.SubQuery:

						break;
					default:
						if (outputItem.details is ItemDetails) {
							Schema.Table.Item t = (outputItem.details as ItemDetails).table;
							if (t == null) return "";
							return t.description.getText();
						} else if (outputItem.details is Editor.ItemDetails) {
							Types.Table.Item t = (outputItem.details as Editor.ItemDetails).table;
							if (t == null) return "";
							return t.description;
						}
						break;
				}
				return "";
			}
		}

		/// <summary>
		/// Returns the raw description, with any Group= line kept. If it contains an image tag with
		/// text=, only that value is returned, URL-decoded. With tagWithHints the tag's fRotate,
		/// fColor and bColor values are also appended to the item's format string, so this call can
		/// change the item.
		/// </summary>
		public static string GetDescriptionGroomed(Item queryItem, OutputItem outputItem, bool tagWithHints) {

			string d = _GetDescription(queryItem, outputItem, false, null);

			// Tag name/url <img icon="Revenue_C1" url="Template" />
			if (d.Contains("<img ") && d.Contains("text=")) {
				// The hints are read from this copy because d is replaced by the decoded caption.
				string preHintCheck = d;
				string separator, blockValue;
				if (Strings.FindBlock("text=", ">", ref d, out separator, out blockValue)) {
					// The text value is cut at the first &, else the first single quote, else the
					// first double quote.
					if (blockValue.Contains("&")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("&"));
					else if (blockValue.Contains("'")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("'"));
					else if (blockValue.Contains("\"")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("\""));

					d = Strings.UrlDecode(blockValue);

					// Carry the hints over to the output format
					if (tagWithHints) {
						if (Strings.FindBlock("fRotate=", ">", ref preHintCheck, out separator, out blockValue)) {
							if (blockValue.Contains("&")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("&"));
							if (blockValue.Contains("'")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("'"));
							// fRotate is appended on every call, while the colours are appended
							// only when the format has no fcolor or bcolor entry yet.
							outputItem.attributes.format += "|fRotate=" + blockValue;
						}
						if (Strings.FindBlock("fColor=", ">", ref preHintCheck, out separator, out blockValue)) {
							if (blockValue.Contains("&")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("&"));
							if (blockValue.Contains("'")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("'"));
							if (blockValue.Length > 0 && !outputItem.attributes.format.Contains("fcolor"))
								outputItem.attributes.format += "|fcolor=" + blockValue;
						}
						if (Strings.FindBlock("bColor=", ">", ref preHintCheck, out separator, out blockValue)) {
							if (blockValue.Contains("&")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("&"));
							if (blockValue.Contains("'")) blockValue = Strings.MidZ(blockValue, 0, blockValue.IndexOf("'"));
							if (blockValue.Length > 0 && !outputItem.attributes.format.Contains("bcolor"))
								outputItem.attributes.format += "|bcolor=" + blockValue;
						}
					}
				}

			}
			return d;
		}

		/// <summary>
		/// Returns the description and its group, with the style discarded.
		/// </summary>
		public static string GetDescription
			(Item queryItem, OutputItem outputItem, Resolver resolver, out string group) {
			string style = "";
			return GetDescription(queryItem, outputItem, false, resolver, out group, out style);
		}

		public static string GetDescription(Item queryItem, OutputItem outputItem) {
			return GetDescription(queryItem, outputItem, false);
		}

		/// <summary>
		/// Returns the description with a leading Group= line dropped. CRLF is preferred, else the
		/// earlier of LF or CR is used, and text with no line break is returned unchanged.
		/// </summary>
		public static string GetDescription(Item queryItem, OutputItem outputItem, bool fullPath) {

			string c = _GetDescription(queryItem, outputItem, fullPath, null);

			if (c == null) c = "";

			if (c.StartsWith("Group=")) {
				int crlfPos = c.IndexOf("\r\n");
				int lfPos = c.IndexOf("\n");
				int crPos = c.IndexOf("\r");
				if (crlfPos > 0) c = Strings.MidZ(c, crlfPos + 2, 10000);
				else {
					if (lfPos > 0) {
						if (lfPos < crPos || crPos <= 0) {
							c = Strings.MidZ(c, lfPos + 1, 10000);
						}
					}
					if (crPos > 0) {
						if (crPos < lfPos || lfPos <= 0) {
							c = Strings.MidZ(c, crPos + 1, 10000);
						}
					}
				}
			}
			return c;
		}

		/// <summary>
		/// Like the six-argument overload, but group and style are discarded.
		/// </summary>
		public static string GetDescription(Item queryItem, OutputItem outputItem, bool fullPath, Resolver resolver) {
			string group = ""; string style = "";
			return GetDescription(queryItem, outputItem, fullPath, resolver, out group, out style);
		}

		/// <summary>
		/// Splits a leading "Group=" line off the description into group and style. "Group=Sales|
		/// Style=color:red\nAmount" returns "Amount" with group "Sales" and style "color:red". If
		/// there is no line break, group receives the whole text, prefix included, and the text is
		/// returned unchanged.
		/// </summary>
		public static string GetDescription
			(Item queryItem, OutputItem outputItem, bool fullPath, Resolver resolver, out string group, out string style) {

			group = "";
			style = "";

			try {
				string c = _GetDescription(queryItem, outputItem, fullPath, resolver);
				if (c == null) c = "";

				if (c.StartsWith("Group=")) {
					int crlfPos = c.IndexOf("\r\n");
					int lfPos = c.IndexOf("\n");
					int crPos = c.IndexOf("\r");

					group = c;
					if (crlfPos > 0) {

						group = Strings.ReplaceFirst(Strings.MidZ(c, 0, crlfPos), "Group=", "");
						c = Strings.MidZ(c, crlfPos + 2, 10000);

					} else {

						if (lfPos > 0) {
							if (lfPos < crPos || crPos <= 0) {

								group = Strings.ReplaceFirst(Strings.MidZ(c, 0, lfPos), "Group=", "");
								c = Strings.MidZ(c, lfPos + 1, 10000);
							}
						}
						if (crPos > 0) {
							if (crPos < lfPos || lfPos <= 0) {

								group = Strings.ReplaceFirst(Strings.MidZ(c, 0, crPos), "Group=", "");
								c = Strings.MidZ(c, crPos + 1, 10000);
							}
						}

					}

					if (group.ToLower().Contains("|Style=".ToLower())) {
						int i = group.ToLower().IndexOf("|Style=".ToLower());
						style = Strings.MidZ(group, i + "|Style=".Length, 10000);
						group = Strings.MidZ(group, 0, i).TrimEnd();
					} else if (group.ToLower().Contains("| Style=".ToLower())) {
						int i = group.ToLower().IndexOf("| Style=".ToLower());
						style = Strings.MidZ(group, i + "| Style=".Length, 10000);
						group = Strings.MidZ(group, 0, i).TrimEnd();
					}
				}

				return c;

			} catch { return "??" + outputItem.codePath; }
		}

		/// <summary>
		/// Same as the four-argument overload with no resolver.
		/// </summary>
		public static string _GetDescription(Item queryItem, OutputItem outputItem, bool fullPath) { return _GetDescription(queryItem, outputItem, fullPath, null); }

		/// <summary>
		/// Central caption source. A set caption is returned raw when there is no query item or it
		/// is not resolving. Otherwise named filters, dynamic values, special tags and one
		/// _Expression(...) are resolved in it. With no caption, the text comes from a dynamic
		/// value, the field's full path caption, the output name or the code path, in that order of
		/// availability.
		/// </summary>
		public static string _GetDescription(Item queryItem, OutputItem outputItem, bool fullPath, Resolver resolver) {
			if (outputItem.attributes != null && outputItem.attributes.caption.Length > 0) {
				if (queryItem == null) return outputItem.attributes.caption;
				if (!queryItem.resolve) return outputItem.attributes.caption;
				string grabber = outputItem.attributes.caption;

				if (grabber.Contains("{@"))
					Filter.NamedFilterResolver(queryItem, ref grabber, true, true, false);

				if (grabber.Contains("_Expression(")) {

					// Inside an expression the dynamic value has double quotes swapped for single
					// quotes and goes through Data.QuoteProtect with a double quote before
					// replacing DynamicOutputValue() and {_Value}. {_Value!} is removed.
					if (outputItem.attributes.other.Length > 0) {
						string dynVal = outputItem.attributes.GetDynamicFilterValue();
						if (dynVal.Length > 0) {
							if (grabber.Contains("DynamicOutputValue()"))
								grabber = grabber.Replace("DynamicOutputValue()", Data.QuoteProtect(dynVal.Replace("\"", "'"), "\""));

							grabber = grabber.Replace("{_Value}", Data.QuoteProtect(dynVal.Replace("\"", "'"), "\""));
							grabber = grabber.Replace("{_Value!}", "");
						}
					}

					Evaluator e = new Evaluator(eParserSyntax.JavaScript, false);
					ProcessEvalSharedObjects sharedObjects = new ProcessEvalSharedObjects();
					sharedObjects.queryItem = queryItem;
					// _index is 1-based (GetUniqueCode numbers items from 1), so the current
					// output is passed as both a 0-based and a 1-based index.
					sharedObjects.outputCurrentIndex = outputItem._index - 1;
					sharedObjects.columnIndex = outputItem._index;
					e.AddEnvironmentFunctions(sharedObjects);

					// The expression text and the tail after its last ")" are split out the same
					// way as in GetHeader.
					int p = grabber.IndexOf("_Expression(");
					string grabberExp = Strings.MidZ(grabber, p, grabber.Length).Trim();
					string grabberExp2 = Strings.MidZ(grabber, p + "_Expression(".Length, grabber.Length).Trim();
					string grabberFormat = "";
					if (grabberExp2.EndsWith(")")) grabberExp2 = Strings.MidZ(grabberExp2, 0, grabberExp2.Length - 1);
					else {
						int fc = grabberExp2.LastIndexOf(")");
						if (fc > 0) {
							grabberFormat = Strings.MidZ(grabberExp2, fc + 1, grabberExp2.Length);
							grabberExp2 = Strings.MidZ(grabberExp2, 0, fc);
						}
					}
					try {
						// {_...} special tags are resolved before the access check and evaluation.
						if (grabberExp2.Contains("{_"))
							grabberExp2 = Expression.ResolveSpecialTags(grabberExp2, null, queryItem, Guid.Empty);

						if (!Filter.ExpressionAccessIsSafe(grabberExp2))
							grabber = grabber.Replace(grabberExp, "!ERROR: Access denied to these functions");
						else {
							string expResult = Strings.FormatObject(e.Parse(grabberExp2).value, true) + grabberFormat;
							grabber = grabber.Replace(grabberExp, expResult);
						}
					} catch {
						// If evaluation fails while a {_Value tag is still present, the expression
						// is left in place rather than replaced by "!ERROR".
						if (!grabber.Contains("{_Value")) grabber = grabber.Replace(grabberExp, "!ERROR");
					}
				}

				// Outside expressions the dynamic value is substituted as it is, with no quoting.
				if (outputItem.attributes.other.Length > 0 && grabber.Contains("{_Value")) {
					string dynVal = outputItem.attributes.GetDynamicFilterValue();
					if (dynVal.Length > 0) {
						grabber = grabber.Replace("{_Value}", dynVal);
						grabber = grabber.Replace("{_Value!}", "");
					}
				}

				return grabber;

			} else {

				// Computed outputs with no caption have no field text to fall back on.
				if (outputItem.function == OutputFunction.Expression || outputItem.function == OutputFunction.SubQuery ||
					outputItem.function == OutputFunction.DrillLink) return "";

				if (outputItem.attributes.other.Length > 0) {
					string dynVal = outputItem.attributes.GetDynamicFilterValue();
					// A dynamic output whose value is not set shows nothing; a set value becomes
					// the caption.
					if (dynVal.Length == 0 && outputItem.attributes.other != null && outputItem.attributes.other.Contains("<dynamic>"))
						return ""; // Dynamic output that is not set
					else if (dynVal.Length > 0) return dynVal;
				}


				// Field-based outputs use the field's full path caption; without a field, the name
				// is used, or the code path when the name is empty.
				if (outputItem.details is ItemDetails) {
					if ((outputItem.details as ItemDetails).field == null)
						return (outputItem.name.Length > 0 ? outputItem.name : outputItem.codePath);
					else return (outputItem.details as ItemDetails).field.GetFullPathCaption(outputItem.codePath, resolver);
				} else if (outputItem.details is Editor.ItemDetails) {
					if ((outputItem.details as Editor.ItemDetails).field == null)
						return (outputItem.name.Length > 0 ? outputItem.name : outputItem.codePath);
					else return (outputItem.details as Editor.ItemDetails).field.descriptionFullPath;
				} else
					return outputItem.codePath;
			}
		}

		/// <summary>
		/// Checks that every output has a non-empty caption that is unique ignoring case. Messages
		/// build up in message and the result is false when there is any. A duplicate pair with
		/// identical captions is reported once, because the second finding builds the same message
		/// text.
		/// </summary>
		public static bool FixedDescriptionsCheck(OutputList outputList, out string message) {
			message = "";
			for (int i = 0; i < outputList.items.Count; i++) {
				if (outputList.items[i].attributes.caption.Length == 0) message += "Please check the output description '" + outputList.items[i].attributes.caption + "' to ensure it is customized and unique.\r\n";
				else {
					for (int j = 0; j < outputList.items.Count; j++) {
						if (j != i) {
							if (outputList.items[i].attributes.caption.ToLower().Equals(outputList.items[j].attributes.caption.ToLower())) {
								string m = "Duplicate output descriptions can not be allowed.\r\nPlease change one of the descriptions '" + outputList.items[i].attributes.caption + "' to make them unique.\r\n";
								// Either way the inner loop stops at the first duplicate found for
								// item i.
								if (message.Contains(m)) break;
								else message += m;
								break;
							}
						}
					}
				}
			}
			if (message.Length > 0) return false;
			else return true;
		}


		/// <summary>
		/// True when the field's behaviour text contains the &lt;OutputShowNulls&gt; tag.
		/// Expressions, items without a field, and any error give false.
		/// </summary>
		public static bool IsShowNulls(OutputItem outputItem) {
			try {
				if (outputItem.function != OutputFunction.Expression) {

					if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
						if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field != null)
							if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field.behaviour.other.Contains("<OutputShowNulls>"))
								return true;

					} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
						if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field != null)
							if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.behaviour.other.Contains("<OutputShowNulls>"))
								return true;
					}
				}
			} catch { }
			return false;
		}

		/// <summary>
		/// Editor fields report uniqueness through attributes.isUnique and command fields through
		/// sql.isUnique. Expressions are never unique.
		/// </summary>
		public static bool IsUniquey(OutputItem outputItem) {

			if (outputItem.function != OutputFunction.Expression) {

				if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
					if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field != null)
						if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field.attributes.isUnique)
							return true;

				} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
					if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field != null)
						if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.sql.isUnique)
							return true;

				}
			}
			return false;

		}

		/// <summary>
		/// Only command fields report nullability, through sql.isNullable; editor fields and
		/// expressions give false.
		/// </summary>
		public static bool IsNullable(OutputItem outputItem) {

			if (outputItem.function != OutputFunction.Expression) {

				if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
					Types.Field.Item f = (outputItem.details as galrarix.Query.Editor.ItemDetails).field;

				} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
					if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field != null)
						if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.sql.isNullable)
							return true;

				}
			}
			return false;
		}

		/// <summary>
		/// Only command fields carry sql.isIdentity.
		/// </summary>
		public static bool IsIdentity(OutputItem outputItem) {

			if (outputItem.function != OutputFunction.Expression) {

				if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
					// An editor field carries no identity flag, and unique is not identity.

				} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
					if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field != null)
						if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.sql.isIdentity)
							return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the comment of a command field; every other case gives "".
		/// </summary>
		public static string GetComments(OutputItem outputItem) {

			if (outputItem.function != OutputFunction.Expression) {

				if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
					Types.Field.Item f = (outputItem.details as galrarix.Query.Editor.ItemDetails).field;

				} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
					if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field != null)
						return (outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.comment;
				}
			}
			return "";
		}

		public static bool IsSumPossible(OutputItem outputItem) { return IsSumPossible(outputItem, false); }

		/// <summary>
		/// Decides whether an output can be summed. Numeric outputs qualify unless they are
		/// boolean, value-list or date fields. A non-numeric output qualifies only if its field is
		/// a variant (editor icon key "Field_Variant" or SQL type "sql_variant"). An error is
		/// logged and the answer is true.
		/// </summary>
		public static bool IsSumPossible(OutputItem outputItem, bool queryBuilderMode) {
			try {
				if (IsNumber(outputItem)) {

					if (queryBuilderMode && outputItem.function != OutputFunction.None) {
						// GetDataType reports Count as Decimal, so in query builder mode a clone
						// with no function is judged instead. A Count over a text column then does
						// not count as summable, and the original item is not touched.
						OutputItem oi = outputItem.Clone(true);
						oi.function = OutputFunction.None;
						if (GetDataType(oi) == Field.CalDataType.Boolean) return false;
						else if (oi.details is Editor.ItemDetails) {
							if ((oi.details as Editor.ItemDetails).field.behaviour.filter.validationMethod == Field.FilterValidationMethod.ValueList) return false;
						} else if (oi.details is Command.Objects.ItemDetails) {
						if ((oi.details as Command.Objects.ItemDetails).field.behaviour.filter.validationMethod == Field.FilterValidationMethod.ValueList) return false;
						}
						return IsNumber(oi);
					} else {

					if (GetDataType(outputItem) == Field.CalDataType.Boolean) return false;

					if (outputItem.function != OutputFunction.Expression) {

						if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
							if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field != null) {
								if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field.behaviour.filter.validationMethod == Field.FilterValidationMethod.ValueList)
									return false;
								else if ((outputItem.details as Editor.ItemDetails).field.dataTypeBase == Field.CalDataTypeBase.Date) return false;
							}
						} else if (outputItem.details is Command.Objects.ItemDetails) {
							if ((outputItem.details as Command.Objects.ItemDetails).field != null) {
								if ((outputItem.details as Command.Objects.ItemDetails).field.behaviour.filter.validationMethod == Field.FilterValidationMethod.ValueList)
									return false;
								else if ((outputItem.details as Command.Objects.ItemDetails).field.dataTypeBase == Field.CalDataTypeBase.Date) return false;
							}
						}
					}
					return true;
				}
				} else {

					// The variant checks sit in their own try, so a missing field gives false here
					// rather than reaching the outer handler.
					try {
						if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
							if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field.iconKey.Equals("Field_Variant")) return true;

						} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
							if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.sql.dataType.Equals("sql_variant")) return true;
						}
					} catch { }

					return false;
				}
			} catch (Exception exc) { Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, exc.Message); return true; }
		}

		/// <summary>
		/// Replaces each {%name} block in buffer with an evaluator reference for the row being
		/// computed. A plain output becomes CurrentRow.cell(i).value and {%Previous:name} becomes
		/// PreviousRow.cell(i).value. A dynamic output becomes a nearby matching cell or a sum of
		/// its columns, and {%drill.sub} becomes a sub-query row cell. outputIndex is the output
		/// whose expression is resolved. An unknown name records an error on the query status and
		/// returns false.
		/// </summary>
		public static bool NamedOutputExpressionResolver(Item queryItem, ref string buffer, int outputIndex) {

			if (buffer.Contains("{%")) {

				// For a filter-linked output named like "Margin_DC3", the "_DC3" part (up to 10
				// characters from the last "_DC") is also tried on each reference. {%Sales} then
				// also matches "Sales_DC3", and {%Drill.Qty} also matches "Drill_DC3.Qty".
				bool filterLink = queryItem.output.items[outputIndex].attributes.filterLink.Length > 0;
				string dynamicColumnSuffix = "";
				if (filterLink && queryItem.output.items[outputIndex].name.Contains("_DC"))
					dynamicColumnSuffix = Strings.MidZ(queryItem.output.items[outputIndex].name, queryItem.output.items[outputIndex].name.LastIndexOf("_DC"), 10);

				// At most 100 blocks are handled per call. Each handled block is replaced wherever
				// it appears in buffer, because string.Replace replaces every copy.
				for (int di = 0; di < 100; di++) {
					if (!Strings.FindBlock("{%", "}", ref buffer, out string outputExpBlock, out string outputExpCall)) break;
					outputExpCall = outputExpCall.Trim();

					string outputExpCall2 = outputExpCall;
					if (dynamicColumnSuffix.Length > 0) {
						if (outputExpCall.Contains(".")) outputExpCall2 = Strings.ReplaceFirst(outputExpCall, ".", dynamicColumnSuffix + ".");
						else outputExpCall2 = outputExpCall + dynamicColumnSuffix;
					}

					int replaceIndex = -1;
					bool found = false;
					// Outputs are searched from last to first, so when names repeat the later
					// output wins. replaceIndex is the cell index written into the reference.
					for (int i = queryItem.output.items.Count - 1; i >= 0; i--) {

						OutputItem outputItem = queryItem.output.items[i];
						replaceIndex = i;

						if (outputItem.name.Equals(outputExpCall, StringComparison.OrdinalIgnoreCase) ||
							outputItem.name.Equals(outputExpCall2, StringComparison.OrdinalIgnoreCase)) {

							// A non-empty other attribute marks a dynamic output, which may repeat
							// across dynamic columns.
							if (outputItem.attributes.other.Length > 0) { // Dynamic output

                                // For a filtered output, the referenced column is looked for first
                                // among earlier outputs of the same dynamic group. The search
                                // stops at a command output that has no output filter, has a
                                // driver index other than 0, or has a different dynamic filter
                                // value. It also stops at another copy of the current output's
                                // code path.
                                if (filterLink) { // Filtered - find the matching dynamic column and use its value in the current row

									for (int otherIndex = outputIndex - 1; otherIndex >= 0; otherIndex--) { // Search the previous items

                                        OutputItem otherOutput = queryItem.output.items[otherIndex];

                                        if (otherOutput.details != null && otherOutput.details is Command.Objects.ItemDetails) {
                                            try {
                                                Command.Objects.ItemDetails deets = (otherOutput.details as Command.Objects.ItemDetails);
                                                if (deets.outputFilter == null) break;
                                                else if (deets.outputFilter.dynamicColumnDriverFilterIndex != 0) break;
                                                else if (otherOutput.attributes.GetDynamicFilterValue() != queryItem.output.items[outputIndex].attributes.GetDynamicFilterValue()) break;
                                            } catch { }
                                        }

										if (otherOutput.codePath.Equals(queryItem.output.items[outputIndex].codePath))
											break;

                                        // A match is the same code path, or a drill link whose
                                        // code path begins with the referenced one.
                                        if (otherOutput.codePath.Equals(outputItem.codePath)) { // Match 
											if (!buffer.Contains(outputExpBlock)) break;
											buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
											break;
										} else if (otherOutput.codePath.StartsWith(outputItem.codePath)
										 && otherOutput.function == OutputFunction.DrillLink) {
                                            if (!buffer.Contains(outputExpBlock)) break;
											buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
											break;
										}
									}

									// The following outputs are then searched with the same group
									// limits.
									if (buffer.Contains("{%")) {
										for (int otherIndex = outputIndex + 1; otherIndex < queryItem.output.items.Count; otherIndex++) { // Search the following items

                                            OutputItem otherOutput = queryItem.output.items[otherIndex];

                                            if (otherOutput.details != null && otherOutput.details is Command.Objects.ItemDetails) {
                                                try {
                                                    Command.Objects.ItemDetails deets = (otherOutput.details as Command.Objects.ItemDetails);
                                                    if (deets.outputFilter == null) break;
                                                    else if (deets.outputFilter.dynamicColumnDriverFilterIndex != 0) break;
                                                    else if (otherOutput.attributes.GetDynamicFilterValue() != queryItem.output.items[outputIndex].attributes.GetDynamicFilterValue()) break;
                                                } catch { }
                                            }

                                            if (otherOutput.codePath.Equals(queryItem.output.items[outputIndex].codePath))
												break;

                                            if (otherOutput.codePath.Equals(outputItem.codePath))  { // Match 
												if (!buffer.Contains(outputExpBlock)) break;
												buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
												break;
											} else if (otherOutput.codePath.StartsWith(outputItem.codePath)
											 && otherOutput.function == OutputFunction.DrillLink) {
                                                if (!buffer.Contains(outputExpBlock)) break;
												buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
												break;
											}
										}
									}
									// These passes ignore the group limits. The first requires the
									// same filter links; the last, below, accepts any copy to the
									// left.
									if (buffer.Contains(outputExpBlock)) { // No rightwards match found - search leftwards

										for (int otherIndex = outputIndex - 1; otherIndex >= 0; otherIndex--) {

                                            OutputItem otherOutput = queryItem.output.items[otherIndex];
											if (otherOutput.codePath.Equals(queryItem.output.items[outputIndex].codePath))
												break;

                                            if (otherOutput.codePath.Equals(outputItem.codePath) && buffer.Contains(outputExpBlock)
												&& otherOutput.attributes.filterLink.Equals(outputItem.attributes.filterLink)) { // Match 
												buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
												break;
											} else if (otherOutput.codePath.StartsWith(outputItem.codePath)
											 && otherOutput.function == OutputFunction.DrillLink) {
                                                if (!buffer.Contains(outputExpBlock) ||
												 !otherOutput.attributes.filterLink.Equals(outputItem.attributes.filterLink))
													break;
												buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
												break;
											}
										}
									}

									if (buffer.Contains(outputExpBlock)) {  // Still no match - search leftwards without the filter link check

										for (int otherIndex = outputIndex - 1; otherIndex >= 0; otherIndex--) {

                                            OutputItem otherOutput = queryItem.output.items[otherIndex];
											if (otherOutput.codePath.Equals(queryItem.output.items[outputIndex].codePath))
												break;

                                            if (otherOutput.codePath.Equals(outputItem.codePath) && buffer.Contains(outputExpBlock)) { // Match 
												buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
												break;
											} else if (otherOutput.codePath.StartsWith(outputItem.codePath)
											 && otherOutput.function == OutputFunction.DrillLink) {
                                                if (!buffer.Contains(outputExpBlock)) break;
												buffer = buffer.Replace(outputExpBlock, "(CurrentRow.cell(" + otherIndex + ").value)");
												break;
											}
										}
									}

								} else { // No filter - add up each matching dynamic column

									// With no filter link, the reference adds up the output of
									// that exact name and every output whose name before its last
									// "_DC" matches. Sales at 2, Sales_DC1 at 3 and Sales_DC2 at 4
									// give
									// "(CurrentRow.cell(2).value+CurrentRow.cell(3).value+CurrentRow.cell(4).value)".
									// A column whose header is <DC_SupressTotal> adds 0.0 instead.
									string vs = "";
									int oInd = -1;
									foreach (OutputItem outputItemA in queryItem.output.items) {
										oInd++;

										string firstName = outputItemA.name;
										if (firstName.Contains("_DC"))
											firstName = Strings.MidZ(firstName, 0, firstName.LastIndexOf("_DC"));

										if (outputItemA.name.Equals(outputExpCall, StringComparison.OrdinalIgnoreCase)) {
											if (vs.Length > 0) vs += "+";
											if (!string.IsNullOrEmpty(outputItemA.attributes.header) && outputItemA.attributes.header.Equals("<DC_SupressTotal>")) vs += " 0.0";
											else vs += "CurrentRow.cell(" + oInd + ").value";
										} else if (firstName.Equals(outputExpCall, StringComparison.OrdinalIgnoreCase)
											&& outputItemA.name.Contains("_DC")) {
											if (vs.Length > 0) vs += "+";
											if (!string.IsNullOrEmpty(outputItemA.attributes.header) && outputItemA.attributes.header.Equals("<DC_SupressTotal>")) vs += " 0.0";
											else vs += "CurrentRow.cell(" + oInd + ").value";
										}
									}
									buffer = buffer.Replace(outputExpBlock, "(" + vs + ")");

								}
							} else { // Not a dynamic output - replace the name with the row cell index
								// A plain output becomes a direct cell reference without brackets.
								buffer = buffer.Replace(outputExpBlock, "CurrentRow.cell(" + replaceIndex + ").value");

							}
                            found = true; break;

                        } else if (("Previous:" + outputItem.name).Equals(outputExpCall, StringComparison.OrdinalIgnoreCase)) { // prev row
                            buffer = buffer.Replace(outputExpBlock, "PreviousRow.cell(" + replaceIndex + ").value");
                            found = true; break;

                        } else if (outputItem.function == OutputFunction.DrillLink
							&& outputItem.attributes.subQuery != null && outputExpCall.Contains(".")) {

							int cellIndex = -1;
							foreach (OutputItem subOutput in outputItem.attributes.subQuery.queryItem.output.items) {
								cellIndex++;

								if ((outputItem.name + "." + subOutput.name).Equals(outputExpCall, StringComparison.OrdinalIgnoreCase) ||
									(outputItem.name + "." + subOutput.name).Equals(outputExpCall2, StringComparison.OrdinalIgnoreCase)) {

                                    if (outputItem.attributes.subQuery.details == null)
                                        buffer = buffer.Replace(outputExpBlock, "0");
                                    else {
                                        int subRowIndex = (outputItem.attributes.subQuery.details as Command.Objects.ItemDetailsSubQuery).evalRowIndex;
                                        buffer = buffer.Replace(outputExpBlock, "CurrentRowSubQuery(" + subRowIndex + ").cell(" + cellIndex + ").value");
									}
									found = true;
									break;
								} else if (("Previous:" + outputItem.name + "." + subOutput.name).Equals(outputExpCall, StringComparison.OrdinalIgnoreCase)) {

                                    if (outputItem.attributes.subQuery.details == null)
                                        buffer = buffer.Replace(outputExpBlock, "0");
                                    else {
                                        int subRowIndex = (outputItem.attributes.subQuery.details as Command.Objects.ItemDetailsSubQuery).evalRowIndex;
                                        buffer = buffer.Replace(outputExpBlock, "PreviousRowSubQuery(" + subRowIndex + ").cell(" + cellIndex + ").value");
									}
									found = true;
									break;
								}
							}
						}
					}
					// When the status is already an error it is replaced by a new error status
					// carrying only this message. Otherwise the message is appended, unless it is
					// already there.
					if (!found) {
						string message = "Named Output Reference can not be found '" + outputExpBlock + "'\r\n";
						if (queryItem.status.category == Status.Category.Error)
							queryItem.status = new Status.Item(Status.Category.Error, "", message, "Table " + queryItem.tableCode);
						else if (!queryItem.status.message.Contains(message))
							queryItem.status.message += "\r\n\r\n" + message;
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Only text outputs have a length: field.length for editor fields and sql.length for
		/// command fields. Everything else, and any error, gives 0.
		/// </summary>
		public static int GetDataLength(OutputItem outputItem) {
			try {
				if (GetDataType(outputItem) == Field.CalDataType.String) {
					if (outputItem.details is Editor.ItemDetails) return (outputItem.details as Editor.ItemDetails).field.length;
					else if (outputItem.details is Command.Objects.ItemDetails) return (outputItem.details as Command.Objects.ItemDetails).field.sql.length;
				}
				return 0;
			} catch (Exception e) { Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message); return 0; }
		}

		/// <summary>
		/// Reads the output restriction from the field behaviour; items without known details or
		/// without a field give None.
		/// </summary>
		public static Field.OutputRestrictions GetOutputRestrictions(OutputItem outputItem) {
			try {
				if (outputItem.details is galrarix.Query.Editor.ItemDetails)
					return (outputItem.details as galrarix.Query.Editor.ItemDetails).field.behaviour.output.restrict;
				else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails)
					return (outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.behaviour.output.restrict;
				else
					return Field.OutputRestrictions.None;
			} catch (Exception e) { Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message); return Field.OutputRestrictions.None; }
		}
		/// <summary>
		/// Same lookup for a filter item.
		/// </summary>
		public static Field.OutputRestrictions GetOutputRestrictions(FilterItem filterItem) {
			try {
				if (filterItem.details is galrarix.Query.Editor.ItemDetails)
					return (filterItem.details as galrarix.Query.Editor.ItemDetails).field.behaviour.output.restrict;
				else if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
					return (filterItem.details as galrarix.Query.Command.Objects.ItemDetails).field.behaviour.output.restrict;
				else
					return Field.OutputRestrictions.None;
			} catch (Exception e) { Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message); return Field.OutputRestrictions.None; }
		}

		/// <summary>
		/// Works out the display type of an output in two steps. The aggregate function is checked
		/// first: Expression, SubQuery and DrillLink use the stored type, Count gives Decimal, and
		/// Sum and Average keep Currency or Decimal and otherwise give Decimal. Minimum, Maximum,
		/// lookups and None fall through to the calc function, where None and Rank take the field's
		/// type and date functions give fixed types. Errors are logged and give None.
		/// </summary>
		public static Field.CalDataType GetDataType(OutputItem outputItem) {

			try {

				#region " By Output Function "
				switch (outputItem.function) {

					case OutputFunction.Expression:
					case OutputFunction.SubQuery:
					case OutputFunction.DrillLink:

						return outputItem.dataType;

					case OutputFunction.Count:
					case OutputFunction.CountDistinct: return Field.CalDataType.Decimal;

					case OutputFunction.Sum:
					case OutputFunction.Average:
					case OutputFunction.SumDistinct:
					// Decimal is kept when the details are of neither known kind. A Sum over a
					// Currency field stays Currency, while an Average over any other type, a
					// boolean included, gives Decimal.
					case OutputFunction.AverageDistinct: Field.CalDataType t = Field.CalDataType.Decimal;
						if (outputItem.details is galrarix.Query.Editor.ItemDetails)
							t = (outputItem.details as galrarix.Query.Editor.ItemDetails).field.dataType;
						else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails)
							t = (outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.dataType;

						switch (t) {
							case Field.CalDataType.Currency:
							case Field.CalDataType.Decimal: return t;
						}
						return Field.CalDataType.Decimal; // Should help graphs
				}
				#endregion

				#region " By Output Calc Function " 

				switch (outputItem.attributes.GetCalFunction()) {
					case OutputCalcFunc.None: // Use underlying column attributes (drop down lists etc)
					case OutputCalcFunc.Rank:

						Field.CalDataType d;
						if (outputItem.details is galrarix.Query.Editor.ItemDetails)
							d = (outputItem.details as galrarix.Query.Editor.ItemDetails).field.dataType;
						else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails)
							d = (outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.dataType;
						else
							d = Field.CalDataType.String;

						// Non-text fields shown as yes/no or as a value list report String, since
						// the displayed value is text. A numeric value-list field therefore gives
						// String here.
						if (d != Field.CalDataType.String)
						{ // Lists are shown as text
							Field.FilterValidationMethod t;
							if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
								t = (outputItem.details as galrarix.Query.Editor.ItemDetails).field.behaviour.filter.validationMethod;
								if (t == Field.FilterValidationMethod.BooleanYesNo || t == Field.FilterValidationMethod.ValueList)
									d = Field.CalDataType.String;
							} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
								t = (outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.behaviour.filter.validationMethod;
								if (t == Field.FilterValidationMethod.BooleanYesNo || t == Field.FilterValidationMethod.ValueList)
									d = Field.CalDataType.String;
							}
						}
						return d;

					// Calc functions that produce labels, such as year-quarter, year-month or hour
					// part, give String; numeric parts of a date give Decimal.
					case OutputCalcFunc.SubString: return Field.CalDataType.String;

					case OutputCalcFunc.DateYearQuarter:
					case OutputCalcFunc.DateYearMonth: return Field.CalDataType.String;

					case OutputCalcFunc.DateYear:
					case OutputCalcFunc.DateQuarter:
					case OutputCalcFunc.DateMonth:
					case OutputCalcFunc.DateWeek:
					case OutputCalcFunc.DateWeekSunday:
					case OutputCalcFunc.DateWeekMonday:
					case OutputCalcFunc.DateWeekDay:
					case OutputCalcFunc.DateDay:
					case OutputCalcFunc.DateDayOfYear: return Field.CalDataType.Decimal;

					case OutputCalcFunc.DateTime: return Field.CalDataType.DateTime;
					case OutputCalcFunc.DateTimeUtc: return Field.CalDataType.DateTimeUtc;

					case OutputCalcFunc.DatePart: return Field.CalDataType.Date;
					case OutputCalcFunc.TimePart: return Field.CalDataType.Time;
					case OutputCalcFunc.HourPart: return Field.CalDataType.String;
				}
				#endregion

				// Calc functions not listed above give None.
				return Field.CalDataType.None;
			} catch (Exception e) {
				Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
				return Field.CalDataType.None;
			}
		}

		public static Field.CalDataTypeBase GetDataTypeBase(OutputItem outputItem) {
			return GetDataTypeBase(outputItem, false);
		}

		/// <summary>
		/// Gives the broad type group. Aggregates other than Minimum and Maximum count as Number,
		/// and computed outputs map their stored type. When there is no calc function, or
		/// getTypeBeforeFunctionsApply is set, the field's own base is read directly. Unlike
		/// GetDataType, this skips the value-list rule, so a numeric value-list field is Number
		/// here but String through GetDataType.
		/// </summary>
		public static Field.CalDataTypeBase GetDataTypeBase(OutputItem outputItem, bool getTypeBeforeFunctionsApply) {
			try {

				switch (outputItem.function) {
					case OutputFunction.Expression:
					case OutputFunction.SubQuery:
					case OutputFunction.DrillLink: return galrarix.Library.Types.GetDataTypeBase(outputItem.dataType);
					case OutputFunction.Sum:
					case OutputFunction.Count:
					case OutputFunction.Average:
					case OutputFunction.SumDistinct:
					case OutputFunction.CountDistinct:
					case OutputFunction.AverageDistinct: return Field.CalDataTypeBase.Number;
				}

				if (outputItem.attributes.GetCalFunction() == OutputCalcFunc.None || getTypeBeforeFunctionsApply) {

					if (outputItem.details is ItemDetails) {
					if ((outputItem.details as ItemDetails).field == null) return Field.CalDataTypeBase.None;
						else return (outputItem.details as ItemDetails).field.dataTypeBase;

					} else if (outputItem.details is Editor.ItemDetails) {
					if ((outputItem.details as Editor.ItemDetails).field == null) return Field.CalDataTypeBase.None;
						else return (outputItem.details as Editor.ItemDetails).field.dataTypeBase;

					} else return Field.CalDataTypeBase.None;

				} else return galrarix.Library.Types.GetDataTypeBase(GetDataType(outputItem));

			} catch (Exception e) {
				Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
				return Field.CalDataTypeBase.None;
			}
		}
		/// <summary>
		/// Shows an output in a tree node: caption, the same icon for all three image keys, black
		/// text, and the item itself as the tag. A null node is ignored and errors are logged.
		/// </summary>
		public static void TreeNodeSet(Item queryItem, OutputItem outputItem, System.Windows.Forms.TreeNode node) {

			try {
				if (node == null) return;
				string iconKey = GetImageKey(outputItem);

				node.ForeColor = System.Drawing.Color.Black;
				node.Text = GetCaption(queryItem, outputItem);
				node.ImageKey = iconKey;
				node.SelectedImageKey = iconKey;
				node.StateImageKey = iconKey;
				node.Tag = outputItem;

			} catch (Exception exc) { Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, exc.Message); }
		}

		/// <summary>
		/// Builds a code that tells outputs apart. It is either the output name, when names are
		/// allowed, or the code path followed by calc, aggregate and scale suffixes, such as
		/// "Sales.Amount:DateYear:Sum:Rev". When the same field is used more than once with the
		/// same function and calc, ":#n" with the 1-based position is appended. Errors are logged
		/// and the code built so far is returned.
		/// </summary>
		public static string GetUniqueCode(OutputItem outputItem, OutputList outputList, bool allowOutputNames) {

			string c = outputItem.codePath;
			try
			{
				// Both operands are bools, so & gives the same result as &&.
				if (outputItem.name.Length > 0 & allowOutputNames) {
					c = outputItem.name;
				} else {
					switch (outputItem.attributes.GetCalFunction()) {
						case OutputCalcFunc.None: break;
	                    case OutputCalcFunc.SubString:
							int s, e;
							outputItem.attributes.GetCalFuncSubStringParms(out s, out e);
							c = c + ":Segment(" + s + "," + e + ")";
							break;
						case OutputCalcFunc.Rank: c += ":Rank(" + outputItem.attributes.filterLink + ")"; break;
						case OutputCalcFunc.DateYear: c += ":DateYear"; break;
						case OutputCalcFunc.DateYearQuarter: c += ":DateYearQuarter"; break;
						case OutputCalcFunc.DateYearMonth: c += ":DateYearMonth"; break;
						case OutputCalcFunc.DateQuarter: c += ":DateQuarter"; break;
						case OutputCalcFunc.DateMonth: c += ":DateMonth"; break;
						case OutputCalcFunc.DateWeek: c += ":DateWeek"; break;
						case OutputCalcFunc.DateWeekSunday: c += ":DateWeekSunday"; break;
						case OutputCalcFunc.DateWeekMonday: c += ":DateWeekMonday"; break;
						case OutputCalcFunc.DateWeekDay: c += ":DateWeekDay"; break;
						case OutputCalcFunc.DateDay: c += ":DateDay"; break;
						case OutputCalcFunc.DateDayOfYear: c += ":DateDayOfYear"; break;
						case OutputCalcFunc.DateTime: c += ":DateTime"; break;
						case OutputCalcFunc.DateTimeUtc: c += ":DateTimeUTC"; break;
						case OutputCalcFunc.DatePart: c += ":DatePart"; break;
						case OutputCalcFunc.TimePart: c += ":TimePart"; break;
						case OutputCalcFunc.HourPart: c += ":HourPart"; break;
					}
					switch (outputItem.function) {
						case OutputFunction.Sum: c += ":Sum"; break;
						case OutputFunction.Count: c += ":Cnt"; break;
						case OutputFunction.Average: c += ":Avg"; break;
						case OutputFunction.SumDistinct: c += ":SumDist"; break;
						case OutputFunction.CountDistinct: c += ":CntDist"; break;
						case OutputFunction.AverageDistinct: c += ":AvgDist"; break;
						case OutputFunction.Minimum: c += ":Min"; break;
						case OutputFunction.Maximum: c += ":Max"; break;
						// Computed outputs return their code path without the duplicate check.
						case OutputFunction.Expression: return c;
						case OutputFunction.SubQuery: return c;
						case OutputFunction.DrillLink: return c;
					}

					if (outputItem.attributes.scale != 0) { // Scale: is a number to multiply the data by - * by -1 will reverse the sign
						if (outputItem.attributes.scale == -1) {
							c += ":Rev";
						} else if (outputItem.attributes.scale == 1) {
							c += ":Abs";
						} else c += ":Sca";
					}
					// A single-output list cannot contain a duplicate, so it returns early.
					if (outputList.items.Count == 1) return c;
				}

				// Counts outputs that point at the same field ID with the same function and calc
				// string, comparing editor and command details in any combination. The item itself
				// is counted, so a field used twice gives 2.
				int cntItems = 0;
				if (outputItem.details != null) {
					for (int i = 0; i < outputList.items.Count; i++) {

						OutputFunction of = outputList.items[i].function;
						if (of != OutputFunction.Expression && of != OutputFunction.SubQuery &&
							of != OutputFunction.DrillLink) {

							if (outputList.items[i].details is galrarix.Query.Command.Objects.ItemDetails) {
								if ((outputList.items[i].details as galrarix.Query.Command.Objects.ItemDetails).field != null) {
									if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
										if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field != null &&
											(outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.ID.Equals(
											(outputList.items[i].details as galrarix.Query.Command.Objects.ItemDetails).field.ID) &&
											outputItem.function.Equals(outputList.items[i].function) &&
											outputItem.attributes.calc.Equals(outputList.items[i].attributes.calc)) cntItems++;
									} else if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
										if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field != null &&
											(outputItem.details as galrarix.Query.Editor.ItemDetails).field.ID.Equals(
											(outputList.items[i].details as galrarix.Query.Command.Objects.ItemDetails).field.ID) &&
											outputItem.function.Equals(outputList.items[i].function) &&
											outputItem.attributes.calc.Equals(outputList.items[i].attributes.calc)) cntItems++;
									}
								}
							} else if (outputList.items[i].details is galrarix.Query.Editor.ItemDetails) {
								if ((outputList.items[i].details as galrarix.Query.Editor.ItemDetails).field != null) {
									if (outputItem.details is galrarix.Query.Editor.ItemDetails) {
										if ((outputItem.details as galrarix.Query.Editor.ItemDetails).field != null &&
											(outputItem.details as galrarix.Query.Editor.ItemDetails).field.ID.Equals(
											(outputList.items[i].details as galrarix.Query.Editor.ItemDetails).field.ID) &&
											outputItem.function.Equals(outputList.items[i].function) &&
											outputItem.attributes.calc.Equals(outputList.items[i].attributes.calc)) cntItems++;
									} else if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails) {
										if ((outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field != null &&
											(outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.ID.Equals(
											(outputList.items[i].details as galrarix.Query.Editor.ItemDetails).field.ID) &&
											outputItem.function.Equals(outputList.items[i].function) &&
											outputItem.attributes.calc.Equals(outputList.items[i].attributes.calc)) cntItems++;
									}
								}
							}
						}
					}
				}

				// Same field used more than once - add the output index to keep the code unique
				if (cntItems > 1) {

					// Recreate indexes for unique name
					for (int i = 0; i < outputList.items.Count; i++)
						outputList.items[i]._index = i + 1;

					// Every item's _index is renumbered from 1 as a side effect. A dynamic output
					// with dynamic index 0 keeps its plain code; every other duplicate gets its
					// position, as in "Sales.Amount:Sum:#3".
					if (outputItem.attributes.other.Length > 0 && outputItem.attributes.GetDynamicIndex() == 0) return c;
					else c = c + ":#" + outputItem._index.ToString();
				}

			} catch (Exception exc) { Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, exc.Message + "\r\n\r\n" + c); }
			return c;
		}
		/// <summary>
		/// Expression, SubQuery and DrillLink have fixed keys; field outputs use the field's icon
		/// key, and anything else gives "".
		/// </summary>
		public static string GetImageKey(OutputItem outputItem) {

			switch (outputItem.function) {
				case OutputFunction.Expression: return "Expression";
				case OutputFunction.SubQuery: return "DrillLink";
				case OutputFunction.DrillLink: return "QueryBuilder";
				default:
					if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails)
						return (outputItem.details as galrarix.Query.Command.Objects.ItemDetails).field.GetIconKey();
					else if (outputItem.details is galrarix.Query.Editor.ItemDetails)
						return (outputItem.details as galrarix.Query.Editor.ItemDetails).field.iconKey;
					return "";
			}
		}

		/// <summary>
		/// True if any output other than a sub-query or drill link has a non-blank name.
		/// </summary>
		public static bool UniqueNamesExist(Item queryItem) {
			foreach (OutputItem o in queryItem.output.items)
				if (o.function != OutputFunction.SubQuery && o.function != OutputFunction.DrillLink)
					if (o.name.Trim().Length > 0) return true;
			return false;
		}
		/// <summary>
		/// True if any output other than a sub-query or drill link has a blank name.
		/// </summary>
		public static bool UniqueNamesSomeAreBlank(Item queryItem) {
			foreach (OutputItem o in queryItem.output.items)
				if (o.function != OutputFunction.SubQuery && o.function != OutputFunction.DrillLink)
					if (o.name.Trim().Length == 0) return true;
			return false;
		}
		/// <summary>
		/// Joins every non-empty output name in brackets, for example "[Sales][Qty]", for use as
		/// the list of names already taken. A null query item gives "".
		/// </summary>
		public static string UniqueNamesGetReservedCode(Item queryItem) { // The Taken ones
			if (queryItem == null) return "";
			string r = "";
			foreach (OutputItem o in queryItem.output.items)
				if (o.name.Length > 0) r += "[" + o.name + "]";
			return r;
		}
		// Helper to fill in blank output names
		public static void UniqueNamesAutoCreate(Item queryItem, bool onlyIfNoneAlreadyExist) {
			// Fills each blank output name in place. Nothing happens when no name is blank, or
			// when onlyIfNoneAlreadyExist is set and some name already exists.
			if (queryItem == null) return;
			if (queryItem.output == null) return;

			bool foundBlank = false;
			foreach (OutputItem o in queryItem.output.items) if (o.name.Length == 0) { foundBlank = true; break; };
			if (!foundBlank) return;

			string reserved = UniqueNamesGetReservedCode(queryItem);
			if (onlyIfNoneAlreadyExist && reserved.Length > 0) return;

			foreach (OutputItem o in queryItem.output.items)
				if (o.name.Length == 0) {
					// The name is made from the caption with "_Expression(" removed, or "OUT_F"
					// plus the list position when the caption is blank. It is then passed to
					// Strings.CodeCreateUnique with the names already taken, and the code path is
					// tried when that gives nothing.
					string n = GetCaption(queryItem, o).Replace("_Expression(", "");
					if (n.Trim().Length == 0) n = "OUT_F" + queryItem.output.items.IndexOf(o);
					o.name = Strings.CodeCreateUnique(reserved, n, 10);

					if (o.name.Length == 0 && o.codePath != null && o.codePath.Length > 0)
						o.name = Strings.CodeCreateUnique(reserved, o.codePath, 10);

					// Each new name is added to the taken list so later outputs in the same pass
					// cannot get the same name.
					reserved = reserved + "[" + o.name + "]";
				}
		}

        // Resolves the filter links of an output to filter indexes
        public static bool GetOutputFilters
            (Item queryItem, string fieldDescription, string filterLinks, bool setFilterFlags,
            out ItemDetailsOutputFilter outputFilterItem, out string errorMessage) {
          
			// Turns a comma-separated list of filter names into filter indexes in
			// outputFilterItem.linkIndex. Names are matched ignoring case, and a name in brackets
			// marks the dynamic column driver. With filters [Year, Region], "Region,(Year)" gives
			// linkIndex [1,0] and driver 1, the driver being the position in the link list, not
			// the filter index. Empty links give true and a null outputFilterItem.
			bool result = true;
			outputFilterItem = null;
			errorMessage = "";
			if (filterLinks.Length > 0) {

				outputFilterItem = new ItemDetailsOutputFilter(true);
				outputFilterItem.dynamicColumnDriverFilterIndex = -1; // Reset

				List<int> linkIndex = new List<int>();
				string[] linkFilters = filterLinks.Split(',');

				for (int j = 0; j < linkFilters.Length; j++) {

					string filterName = linkFilters[j].Trim().ToLower();
					// Blank entries, such as the one made by a trailing comma, are skipped.
					if (filterName.Length == 0) continue;
					if (filterName.StartsWith("(") && filterName.EndsWith(")"))
						filterName = Strings.MidZ(filterName, 1, filterName.Length - 2).Trim();

					bool found = false;
					for (int i = 0; i < queryItem.filter.items.Count; i++) {

						if (filterName.Equals(queryItem.filter.items[i].name, StringComparison.OrdinalIgnoreCase)) {
							// With setFilterFlags each matched filter gets a new output-filter
							// marker, and a driver match also flags dynamic outputs on the query.
							// Without it the query objects are left unchanged.
							if (setFilterFlags) {

								(queryItem.filter.items[i].details as ItemDetails).outputFilter = new ItemDetailsOutputFilter(true);
							}
							// Every filter with the matching name is added, so repeated filter
							// names produce repeated links.
							linkIndex.Add(i); // Pass filter index to row generation

							// Only the first bracketed link becomes the driver.
							if (outputFilterItem.dynamicColumnDriverFilterIndex == -1
								&& linkFilters[j].Trim().StartsWith("(") && linkFilters[j].Trim().EndsWith(")")) {
								outputFilterItem.dynamicColumnDriverFilterIndex = j;

								if (setFilterFlags) {
									(queryItem.details as MainDetails).dynamicOutputsActive = true; // Only flag as dynamic if it is
								}
							}

							found = true;
						}
					}
					// An unknown name makes the result false but does not stop the loop.
					// errorMessage keeps only the last unknown name.
					if (!found) {

						result = false;
						errorMessage = "Filtered Output Field '" + fieldDescription + "' has an invalid Filter Name reference '" + linkFilters[j]
							+ "'.  This can occur if the Filter Name was changed after the Output was linked to it.  Please relink the Output to the Filter in Output Attributes.";
					}
				}
				outputFilterItem.linkIndex = linkIndex.ToArray();
			}
			return result;

		}

		/// <summary>
		/// Finds the filter name for a ranking level by counting runs of equal consecutive names in
		/// the linked filters. With linked names [Year, Year, Region], level 0 is "Year" and level
		/// 1 is "Region". It returns false when the level does not exist or any lookup fails.
		/// </summary>
		public static bool GetRankingFilterName(Item queryItem, ItemDetailsOutputFilter outputFilter,
			int rankingTargetIndex, out string filterName) {
			filterName = "";
			try {
				int f = -1;
				string last = "!";
				for (int i = 0; i < outputFilter.linkIndex.Length; i++) {
					if (i == 0) f = 0;
					else if (!queryItem.filter.items[outputFilter.linkIndex[i]].name.Equals(last)) f++;

					if (f == rankingTargetIndex) {
						filterName = queryItem.filter.items[outputFilter.linkIndex[i]].name;
						break;
					}
					last = queryItem.filter.items[outputFilter.linkIndex[i]].name;
				}
				if (filterName.Equals("")) return false;
				else return true;

			} catch { return false; }
		}

		/// <summary>
		/// Gives the 1-based position of an output among visible outputs. With hidden flags [no,
		/// yes, no, no], index 2 gives 2. When the output itself is hidden, the count of visible
		/// outputs before it is returned, so index 1 gives 1.
		/// </summary>
		public static int GetHiddenAdjustedIndex(OutputList outputList, int currentIndex) {
			int outputColIndex = 0; // hidden outputs are not counted
			for (int i = 0; i < outputList.items.Count; i++) {
				if (outputList.items[i].hidden) { if (i < currentIndex) continue;
					else break;
				}
				outputColIndex++;
				if (i >= currentIndex) break;
			}
			return outputColIndex;
		}


		/// <summary>
		/// Same as GetHiddenAdjustedIndex except that the output at currentIndex is counted even
		/// when hidden, so index 1 in that example gives 2.
		/// </summary>
		public static int GetHiddenAdjustedIndexReportingRows(OutputList outputList, int currentIndex) {
			int outputColIndex = 0; // hidden outputs are not counted, except the current one
			for (int i = 0; i < outputList.items.Count; i++) {
                if (outputList.items[i].hidden && currentIndex != i) {
                    if (i < currentIndex) continue;
					else break;
				}
				outputColIndex++;
				if (i >= currentIndex) break;
			}
			return outputColIndex;
		}

		/// <summary>
		/// Expressions can be sorted only when they have an expression buffer, and sub-queries and
		/// drill links never. Outputs linked to a bracketed driver filter cannot be sorted.
		/// Otherwise the field type decides: text, HTML, binary and URL cannot be sorted, and every
		/// other type can.
		/// </summary>
		public static bool GetIsSortable(OutputItem outputItem) {
			switch (outputItem.function) {

				case OutputFunction.Expression:
					if (outputItem.expression != null && outputItem.expression.buffer != null)
						return true;
					return false;

				case OutputFunction.SubQuery: return false;

				case OutputFunction.DrillLink: return false;
			}
			
			if (outputItem.attributes.filterLink.Length > 0
				&& outputItem.attributes.filterLink.Contains("(")) return false;


			Field.CalDataType dt = Field.CalDataType.None;
			// Items without field details keep None and count as sortable.
			if (outputItem.details is Editor.ItemDetails) dt = (outputItem.details as Editor.ItemDetails).field.dataType;
			else if (outputItem.details is Command.Objects.ItemDetails) dt = (outputItem.details as Command.Objects.ItemDetails).field.dataType;

			switch (dt) {
				case Field.CalDataType.String:
				case Field.CalDataType.HTML:
				case Field.CalDataType.BinaryDocument:
				case Field.CalDataType.BinaryPicture:
				case Field.CalDataType.URL: return false;

				case Field.CalDataType.None:
				case Field.CalDataType.Decimal:
				case Field.CalDataType.Currency:
				case Field.CalDataType.Boolean:
				case Field.CalDataType.Date:
				case Field.CalDataType.DateTime:
				case Field.CalDataType.Time:
				case Field.CalDataType.Period:
				case Field.CalDataType.DateTimeUtc: return true;
			}

			return true;
		}

		/// <summary>
		/// Returns the text inside &lt;WritebackHintEnter: ... /&gt; from an editor field's
		/// behaviour text or a command field's comment. A null item, a missing tag, a missing field
		/// or an error gives "".
		/// </summary>
		public static string GetPlaceholder(OutputItem outputItem) {
            if (outputItem == null) return ""; 
            try {

                if (outputItem.details is Editor.ItemDetails) {
					if ((outputItem.details as Editor.ItemDetails).field != null) {
						Types.Field.Item f = (outputItem.details as Editor.ItemDetails).field;
						string tagBlock, wHintEnter;
						if (Strings.FindBlock("<WritebackHintEnter:", "/>", ref f.behaviour.other, out tagBlock, out wHintEnter))
							return wHintEnter;
					}
					return "";
				} else if (outputItem.details is Command.Objects.ItemDetails) {
					if ((outputItem.details as Command.Objects.ItemDetails).field != null) {
						Schema.Field.Item f = (outputItem.details as Command.Objects.ItemDetails).field;
						string tagBlock, wHintEnter;
						if (f.comment.Contains("<WritebackHintEnter:"))
							if (Strings.FindBlock("<WritebackHintEnter:", "/>", ref f.comment, out tagBlock, out wHintEnter))
								return wHintEnter;
					}
				}
				return "";
			} catch { return ""; }
		}

		/// <summary>
		/// Returns the field's filter validation method, with Auto for a null item, unknown details
		/// or a missing field. Errors are logged and give Auto.
		/// </summary>
		public static Field.FilterValidationMethod GetValidationMethod(OutputItem outputItem) {
			try {
                if (outputItem == null) return Field.FilterValidationMethod.Auto;
                if (outputItem.details is Editor.ItemDetails) {

					if ((outputItem.details as Editor.ItemDetails).field == null)
						return Field.FilterValidationMethod.Auto;
					else return (outputItem.details as Editor.ItemDetails).field.behaviour.filter.validationMethod;

				} else if (outputItem.details is Command.Objects.ItemDetails) {

					if ((outputItem.details as Command.Objects.ItemDetails).field == null)
						return Field.FilterValidationMethod.Auto;
					else return (outputItem.details as Command.Objects.ItemDetails).field.behaviour.filter.validationMethod;

				} else return Field.FilterValidationMethod.Auto;
			} catch (Exception e) { Log.ShowError(System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message); return Field.FilterValidationMethod.Auto; }
		}

		// ref GetDataType for proper types for query field
		public static OutputFunction GetFunctionDefault(OutputItem outputItem, QueryMode mode) {

			// Picks the default aggregate for a field in a query mode. Command details are copied
			// into an Editor.ItemDetails through Transfer so one set of rules covers both kinds.
			// Outputs without a field give None.
			Editor.ItemDetails fieldItem =
                outputItem.details as Editor.ItemDetails;
			if (fieldItem == null) {
				Command.Objects.ItemDetails fieldItem2 =
                    outputItem.details as Command.Objects.ItemDetails;
				if (fieldItem2 == null || fieldItem2.field == null)
                    return OutputFunction.None;

				galrarix.Types.Field.Item fieldItem3;
                fieldItem2.field.Transfer(null, out fieldItem3);
				fieldItem = new Editor.ItemDetails(null, fieldItem3);
			}

			switch (mode) {

				// Detail, Writeback and Reference queries never aggregate by default, and Lookup
				// defaults to the code column.
				case QueryMode.Detail: return OutputFunction.None;
				case QueryMode.Summary:

					// In Summary mode an explicit output mode on the field wins, an explicit None
					// included.
					if (fieldItem.field.behaviour.output.mode != Field.OutputMode.Auto) {
						switch (fieldItem.field.behaviour.output.mode) {
							case Field.OutputMode.None: return OutputFunction.None;
							case Field.OutputMode.Count: return OutputFunction.Count;
							case Field.OutputMode.Sum: return OutputFunction.Sum;
							case Field.OutputMode.Average: return OutputFunction.Average;
							case Field.OutputMode.CountDistinct: return OutputFunction.CountDistinct;
							case Field.OutputMode.SumDistinct: return OutputFunction.SumDistinct;
							case Field.OutputMode.AverageDistinct: return OutputFunction.AverageDistinct;
							case Field.OutputMode.Minimum: return OutputFunction.Minimum;
							case Field.OutputMode.Maximum: return OutputFunction.Maximum;
						}
					}

					if (fieldItem.field.dataType == Field.CalDataType.Boolean) return OutputFunction.None;
					// A missing type base is computed from the data type and stored on the field
					// itself.
					if (fieldItem.field.dataTypeBase == Field.CalDataTypeBase.None)
						fieldItem.field.dataTypeBase = galrarix.Library.Types.GetDataTypeBase(fieldItem.field.dataType);
					if (fieldItem.field.dataTypeBase == Field.CalDataTypeBase.Number) {
						if (fieldItem.field.behaviour.filter.validationMethod == Field.FilterValidationMethod.BooleanYesNo) return OutputFunction.None;
						if (fieldItem.field.behaviour.filter.validationMethod == Field.FilterValidationMethod.ValueList) return OutputFunction.None;
						// Yes/no, value-list and unique non-measure numbers are labels rather than
						// amounts, so they are not summed.
						if (fieldItem.field.attributes.isUnique && fieldItem.field.attributes.isMeasure == false) return OutputFunction.None;
						if (fieldItem.field.dataType == Field.CalDataType.Currency) return OutputFunction.Sum;
						// Description words that suggest rates, limits, identifiers or numbering
						// are checked before the amount words, so "Max Price" gives None although
						// "price" alone would give Sum.
						if (fieldItem.field.description.ToLower().Contains("%") || fieldItem.field.description.ToLower().Contains("rate") ||
							fieldItem.field.description.ToLower().Contains("limit") || fieldItem.field.description.ToLower().Contains("max") ||
							fieldItem.field.description.ToLower().Contains("min") || fieldItem.field.description.ToLower().Contains("sequ") || fieldItem.field.description.ToLower().Contains("frequ") ||
							fieldItem.field.description.ToLower().Contains("perc") || fieldItem.field.description.ToLower().Contains("grade") || fieldItem.field.description.ToLower().Contains("level") ||
							fieldItem.field.description.ToLower().Contains("uniqu") || fieldItem.field.description.ToLower().Equals("id") || fieldItem.field.description.ToLower().Contains(" id")
							|| fieldItem.field.description.ToLower().EndsWith("number") || fieldItem.field.description.ToLower().EndsWith(" no")
							)
							return OutputFunction.None;
                        // Description words that suggest amounts, money, counts of things or
                        // durations give Sum, for example "Unit Cost" or "Quantity". Numbers
                        // matching neither list are not aggregated.
                        if (fieldItem.field.description.ToLower().Contains("cost") || fieldItem.field.description.ToLower().Contains("price")
                              || fieldItem.field.description.ToLower().Contains("quantity") || fieldItem.field.description.ToLower().Contains("qty") || fieldItem.field.description.ToLower().Contains("$")
                              || fieldItem.field.description.ToLower().Contains("revenue") || fieldItem.field.description.ToLower().Contains("charge") || fieldItem.field.description.ToLower().Contains("discount")
                              || fieldItem.field.description.ToLower().Contains("paid") || fieldItem.field.description.ToLower().Contains("amount") || fieldItem.field.description.ToLower().Contains("amt")
                              || fieldItem.field.description.ToLower().Contains("cantidad") || fieldItem.field.description.ToLower().Contains("量") || fieldItem.field.description.ToLower().Contains("額") 
                              || fieldItem.field.description.ToLower().Equals("total") || fieldItem.field.description.ToLower().Equals("tax") || fieldItem.field.description.ToLower().Equals("freight")
                              || fieldItem.field.description.ToLower().Contains("value") || fieldItem.field.description.ToLower().Contains("credit") 
                              || fieldItem.field.description.ToLower().Contains("debit") || fieldItem.field.description.ToLower().Contains("balance") || fieldItem.field.description.ToLower().Contains("payment") 
							  || fieldItem.field.description.ToLower().Contains("number of") || fieldItem.field.description.ToLower().Contains("no. of") || fieldItem.field.description.ToLower().Contains("no of")
							  || fieldItem.field.description.ToLower().Contains("#") || fieldItem.field.description.ToLower().Contains("rooms") || fieldItem.field.description.ToLower().Contains("beds") 
							  || fieldItem.field.description.ToLower().Contains("nights") || fieldItem.field.description.ToLower().Contains("days") || fieldItem.field.description.ToLower().Contains("weeks") 
							  || fieldItem.field.description.ToLower().Contains("months") || fieldItem.field.description.ToLower().Contains("years") || fieldItem.field.description.ToLower().Contains("hr") 
							  || fieldItem.field.description.ToLower().Contains("hours") || fieldItem.field.description.ToLower().Contains("minutes") || fieldItem.field.description.ToLower().Contains("ml") 
							  || fieldItem.field.description.ToLower().Contains("lt") || fieldItem.field.description.ToLower().Contains("kg") || fieldItem.field.description.ToLower().Contains("tons")
							  )
							return OutputFunction.Sum;
						return OutputFunction.None;
					}
					// Non-numeric fields are not aggregated in Summary mode.
					return OutputFunction.None;

				case QueryMode.Aggregation:

					// In Aggregation mode an explicit None does not stop aggregation; it falls
					// through to the automatic rules below.
					if (fieldItem.field.behaviour.output.mode != Field.OutputMode.Auto) {
						switch (fieldItem.field.behaviour.output.mode) {
							case Field.OutputMode.None: break;
							case Field.OutputMode.Count: return OutputFunction.Count;
							case Field.OutputMode.Sum: return OutputFunction.Sum;
							case Field.OutputMode.Average: return OutputFunction.Average;
							case Field.OutputMode.CountDistinct: return OutputFunction.CountDistinct;
							case Field.OutputMode.SumDistinct: return OutputFunction.SumDistinct;
							case Field.OutputMode.AverageDistinct: return OutputFunction.AverageDistinct;
							case Field.OutputMode.Minimum: return OutputFunction.Minimum;
							case Field.OutputMode.Maximum: return OutputFunction.Maximum;
						}
					}

					// Every output must aggregate here. Booleans are counted and periods take the
					// latest value.
					if (fieldItem.field.dataType == Field.CalDataType.Boolean) return OutputFunction.Count;
					else if (fieldItem.field.dataType == Field.CalDataType.Period) return OutputFunction.Maximum;

					// The stored type base is used as it is, so a field with no base counts.
					// Numbers are summed unless they are yes/no, value-list or unique non-measure
					// fields, and dates take the maximum.
					switch (fieldItem.field.dataTypeBase) {
						case Field.CalDataTypeBase.None:
						case Field.CalDataTypeBase.String: return OutputFunction.Count;
						case Field.CalDataTypeBase.Number:
							if (fieldItem.field.behaviour.filter.validationMethod == Field.FilterValidationMethod.BooleanYesNo) return OutputFunction.Count;
							else if (fieldItem.field.behaviour.filter.validationMethod == Field.FilterValidationMethod.ValueList) return OutputFunction.Count;
							else if (fieldItem.field.attributes.isUnique && fieldItem.field.attributes.isMeasure == false) return OutputFunction.Count;
							else return OutputFunction.Sum;
						case Field.CalDataTypeBase.Date: return OutputFunction.Maximum;
					}
					return OutputFunction.Count;

				case QueryMode.Writeback: return OutputFunction.None;
				case QueryMode.Reference: return OutputFunction.None;

				case QueryMode.Lookup: return OutputFunction.LookupCode;
			}
			return OutputFunction.None;
		}

		/// <summary>
		/// Maps a filter calc function to the output calc function with the same enum member name,
		/// ignoring case, and gives None when there is no such member.
		/// </summary>
		public static OutputCalcFunc ConvertCalFunction(galrarix.Query.Command.FilterCalcFunc filterCalFunc) {
			if (filterCalFunc == galrarix.Query.Command.FilterCalcFunc.None)
                return OutputCalcFunc.None;
			foreach (OutputCalcFunc c in Enum.GetValues(typeof(OutputCalcFunc)))
				if (c.ToString().Equals(filterCalFunc.ToString(), StringComparison.OrdinalIgnoreCase))
					return c;
			return OutputCalcFunc.None;
		}

		/// <summary>
		/// Aggregated and computed outputs cannot be filtered. Plain, minimum and maximum outputs
		/// can, unless they are binary or their field suppresses filtering. Any other function,
		/// such as the lookup columns, gives false.
		/// </summary>
		public static bool IsPossibleToFilter(OutputItem outputItem) {

			switch (outputItem.function) {
				case OutputFunction.Count:
				case OutputFunction.Sum:
				case OutputFunction.Average:
				case OutputFunction.CountDistinct:
				case OutputFunction.SumDistinct:
				case OutputFunction.AverageDistinct:

				case OutputFunction.Expression:
				case OutputFunction.SubQuery:
				case OutputFunction.DrillLink: return false;
				case OutputFunction.None:
				case OutputFunction.Minimum:
				case OutputFunction.Maximum:
					if (IsBinary(outputItem)) return false;
					else if (outputItem.details is Command.Objects.ItemDetails) {
						Command.Objects.ItemDetails di = outputItem.details as Command.Objects.ItemDetails;
						// di is never null here because the type test has already passed.
						if (di != null && di.field.behaviour.filter.restrict == Field.FilterRestrictions.Suppress) return false;
					} else {
						Editor.ItemDetails di = outputItem.details as Editor.ItemDetails;
						if (di != null && di.field.behaviour.filter.restrict == Field.FilterRestrictions.Suppress) return false;
					}
					return true;
			}
			return false;
		}

		/// <summary>
		/// Expression and SubQuery outputs are never binary; other outputs use the base of
		/// GetDataType, so a drill link's stored type can count as binary.
		/// </summary>
		public static bool IsBinary(OutputItem outputItem) {

			switch (outputItem.function) {
				case OutputFunction.Expression:
				case OutputFunction.SubQuery: return false;
			}
			return galrarix.Library.Types.GetDataTypeBase(GetDataType(outputItem)) == Field.CalDataTypeBase.Binary;
		}

		/// <summary>
		/// Uses the displayed type, so a numeric value-list field, which GetDataType reports as
		/// String, is not a number here.
		/// </summary>
		public static bool IsNumber(OutputItem outputItem) {
			return galrarix.Library.Types.GetDataTypeBase(GetDataType(outputItem)) == Field.CalDataTypeBase.Number;
		}

		/// <summary>
		/// Date functions that return numbers or text, such as year or year-month, are not dates
		/// here.
		/// </summary>
		public static bool IsDate(OutputItem outputItem) {
			return galrarix.Library.Types.GetDataTypeBase(GetDataType(outputItem)) == Field.CalDataTypeBase.Date;
		}



	}
}
