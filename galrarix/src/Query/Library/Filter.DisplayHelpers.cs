/*
 * Builds the substitution and display text for query filters. ReplaceFilterValRef puts a resolved
 * reference value into a filter string. Before that, it evaluates a leading _Expression( call,
 * after ExpressionAccessIsSafe has passed its text. The In-operator helpers convert between one
 * delimited string and the filter's list of FilterValue items, and
 * GetDisplayValueAdjustedForFunction reduces a date value to the part that a calculation function
 * selects. Annotations are built in two steps: AnnotationsListInitialize replaces filter markers
 * with display text and output markers with <!_oix index markers once per query, and
 * AnnotationsListRowResolve fills those index markers from each row's cells. The short
 * GetDisplayWindowResolvedValues overloads fill in a null parent, null localization or false title
 * mode and forward to the full version.
 */
using System;

namespace galrarix.Query.Library {
	/// <summary>Filter Item and Filter Value Library</summary>
	public static partial class Filter {

		/// <summary>Standard First Filter Resolver</summary>
		public static string ReplaceFilterValRef(Query.Command.Item queryItem, string filterValue, string namedFilterRefWithTag, string itemValue, bool quoteProtect, bool isExpression, ref int depthProtection) {
			// depthProtection is passed by reference into NamedFilterResolverWithDepth, so
			// references resolved inside expressions all draw on one shared budget. Past 20, the
			// method returns the item value as it stands rather than the filter value.
			if(depthProtection > 20) {
				return itemValue;
			}
			
			// Only an item value that begins with _Expression( is evaluated here. The result
			// replaces the text from the call to the end of the value, and the substitution below
			// then works with that evaluated item value.
			if(itemValue.StartsWith("_Expression(")) {
				try {
					string workingCopy = itemValue;
					galrarix.Eval.Evaluator parser = new galrarix.Eval.Evaluator(galrarix.Eval.eParserSyntax.VB, false);

					parser.AddEnvironmentFunctions(new ProcessEvalSharedObjects());

					// Worked example: for "_Expression(1+2) kg", exprResultReplaceId is the whole
					// string and exprEvalWorking starts as "1+2) kg". That text does not end in
					// ")", so " kg" becomes the trailer and "1+2" is evaluated, which turns the
					// item value into "3 kg".
					int exprStartPoint = workingCopy.IndexOf("_Expression(");
					string exprResultReplaceId = galrarix.Library.Strings.MidZ(workingCopy, exprStartPoint, workingCopy.Length).Trim();
					string exprEvalWorking = galrarix.Library.Strings.MidZ(workingCopy, exprStartPoint + "_Expression(".Length, workingCopy.Length).Trim();
					string exprOutsideTrailer = "";

					// Check for final closing ")" character
					if(exprEvalWorking.EndsWith(")")) {
						exprEvalWorking = galrarix.Library.Strings.MidZ(exprEvalWorking, 0, exprEvalWorking.Length - 1);
					}
					else {
						// Catch for data after the Expression()
						int finalIndexOfClosing = exprEvalWorking.LastIndexOf(")");

						// When nothing follows a final ")", only that character is stripped.
						// Otherwise a ")" at index 0, or no ")" at all, leaves the text whole with
						// no trailer.
						if(finalIndexOfClosing > 0) {
							exprOutsideTrailer = galrarix.Library.Strings.MidZ(exprEvalWorking, finalIndexOfClosing + 1, exprEvalWorking.Length);
							exprEvalWorking = galrarix.Library.Strings.MidZ(exprEvalWorking, 0, finalIndexOfClosing);
						}
					}

					// Filter references nested in the expression are resolved before it is checked
					// and evaluated. The loop runs at most 100 times, and ends early once
					// FindBlock reports no further "{@" block.
					if(exprEvalWorking.Contains("{@") && exprEvalWorking.Contains("}")) {
						// Find any more filter parms to replace on the expression itself, recursive for more refreneces
						for(int x = 0; x < 100; x++) {
							// Search for first filter reference
							if(galrarix.Library.Strings.FindBlock("{@", "}", ref exprEvalWorking, out string found, out string newval) == false) {
								break;
							}

							// NamedFilterResolverWithDepth rewrites exprEvalWorking in place and
							// advances the shared depth counter. The block that FindBlock found is
							// used here only as the stop test.
							NamedFilterResolverWithDepth(queryItem, ref exprEvalWorking, true, false, true, ref depthProtection);
						}
					}

					// The check runs on the text after the nested references have been
					// substituted, so functions that enter through a reference are tested too. A
					// denial returns the message in place of the filter value.
					if(ExpressionAccessIsSafe(exprEvalWorking) == false) {
						return "ERROR: Access denied to these types of functions";
					}

					try {
						// FormatObject turns the evaluator's result into text, and the trailer
						// from outside the closing bracket is appended to it unchanged.
						string result = galrarix.Library.Strings.FormatObject(parser.Parse(exprEvalWorking).value, true) + exprOutsideTrailer;

						itemValue = workingCopy.Replace(exprResultReplaceId, result);
					}
					catch {
						workingCopy = workingCopy.Replace(exprResultReplaceId, "!ERROR");
					}
				}
				catch {
				}
			}

			// With quoteProtect, the item value must end up as one quoted string. Each branch
			// below deals with one way the reference may already be wrapped in filterValue, and
			// only the first matching branch is used.
			if(quoteProtect == true) {
				if(isExpression == true) {
					// When the reference is already inside quotes, an item value that is itself
					// quoted replaces the quotes and the reference together. Any other item value
					// gets its quotes from QuoteProtect.
					if(filterValue.Contains("\"" + namedFilterRefWithTag + "\"")) {
						if(itemValue.StartsWith("\"") && itemValue.EndsWith("\"")) {
							filterValue = filterValue.Replace("\"" + namedFilterRefWithTag + "\"", itemValue);
						}
						else {
							filterValue = filterValue.Replace("\"" + namedFilterRefWithTag + "\"", galrarix.Library.Data.QuoteProtect(itemValue, "\""));
						}
					}
					else if(filterValue.Contains(namedFilterRefWithTag + "\"")) {
						if(itemValue.StartsWith("\"") && itemValue.EndsWith("\"")) {
							filterValue = filterValue.Replace(namedFilterRefWithTag + "\"", galrarix.Library.Strings.ReplaceFirst(itemValue, "\"", ""));
						}
						else {
							filterValue = filterValue.Replace(namedFilterRefWithTag + "\"", galrarix.Library.Strings.ReplaceFirst(galrarix.Library.Data.QuoteProtect(itemValue, "\""), "\"", ""));
						}
					}
					else if(filterValue.Contains("\"" + namedFilterRefWithTag)) {
						if(itemValue.StartsWith("\"") && itemValue.EndsWith("\"")) {
							filterValue = filterValue.Replace("\"" + namedFilterRefWithTag, galrarix.Library.Strings.ReplaceLast(itemValue, "\"", ""));
						}
						else {
							filterValue = filterValue.Replace("\"" + namedFilterRefWithTag, galrarix.Library.Strings.ReplaceLast(galrarix.Library.Data.QuoteProtect(itemValue, "\""), "\"", ""));
						}
					}
					else if(filterValue.Contains("^" + namedFilterRefWithTag + "^")) {
						filterValue = filterValue.Replace("^" + namedFilterRefWithTag + "^", itemValue);
					}
					else if(filterValue.Contains("[" + namedFilterRefWithTag + "]")) {
						filterValue = filterValue.Replace("[" + namedFilterRefWithTag + "]", "[" + itemValue + "]");
					}

					// Every occurrence still left, including references with no wrapping, is
					// replaced with a quote-protected value.
					return filterValue.Replace(namedFilterRefWithTag, galrarix.Library.Data.QuoteProtect(itemValue, "\""));
				}
				else {
					// Outside expressions, a quoted reference is replaced by the raw value
					// together with its quotes, so the value carries no added quotes.
					if(filterValue.Contains("\"" + namedFilterRefWithTag + "\"")) {
						filterValue = filterValue.Replace("\"" + namedFilterRefWithTag + "\"", itemValue);
					}
					else if(filterValue.Contains("^" + namedFilterRefWithTag + "^")) {
						filterValue = filterValue.Replace("^" + namedFilterRefWithTag + "^", itemValue);
					}
					else if(filterValue.Contains("[" + namedFilterRefWithTag + "]")) {
						filterValue = filterValue.Replace("[" + namedFilterRefWithTag + "]", "[" + itemValue + "]");
					}

					return filterValue.Replace(namedFilterRefWithTag, galrarix.Library.Data.QuoteProtect(itemValue, "\""));
				}
			}
			else {
				// Without quote protection, a quoted reference inside an _Expression( call keeps
				// the value as a single string literal. Each quote in the value is split out as a
				// ChQuote() call, for example a"b becomes "a"+ChQuote()+"b".
				if(filterValue.Contains("_Expression(") && filterValue.Contains("\"" + namedFilterRefWithTag + "\"")) {
					filterValue = filterValue.Replace("\"" + namedFilterRefWithTag + "\"", "\"" + itemValue.Replace("\"", "{Qt}+ChQuote()+{Qt}").Replace("{Qt}", "\"") + "\"");
				}

				// Every remaining occurrence of the reference becomes the raw item value.
				return filterValue.Replace(namedFilterRefWithTag, itemValue);
			}
		}


		/// <summary>Returns the resolved values using the In operator</summary>
		public static string _InOperatorDisplay(Query.Command.FilterItem filterItem) {
			string result = "";
			string delimeter = ",";

			// A sub query that is used neither for lookup nor to restrict lookup values shows only
			// the label, and no values.
			if(filterItem.attributes.SubQueryActive() == true && filterItem.attributes.SubQueryIsForLookup() == false && filterItem.attributes.SubQueryIsRestrictsLookupValues() == false) {
				return "Sub Query";
			}

			// Determine delimiter
			for(int i = 0; i < filterItem.items.Count; i++) {
				// A value holding an expression is returned on its own, in place of the joined
				// list. The scan stops at the first value that contains a comma, so an expression
				// after that value is not caught here.
				if(filterItem.items[i].value.Contains("_Expression(") == true) {
					return filterItem.items[i].value;
				}
				
				// A comma inside any value switches the join delimiter to '|', which is the
				// delimiter InOperatorDisplayToArray picks whenever it finds one.
				if(filterItem.items[i].value.Contains(",") == true) {
					delimeter = "|";
					break;
				}
			}

			for(int i = 0; i < filterItem.items.Count; i++) {
				// With exactly two items and an empty second one, the empty value is skipped, so
				// "A" and "" display as "A" and not "A,".
				if(i == filterItem.items.Count - 1 && filterItem.items.Count == 2 && filterItem.items[i].value.Length == 0) {
					continue;
				}

				if(i == 0) {
					result += filterItem.items[i].value;
				}
				else {
					result += delimeter + filterItem.items[i].value;
				}
			}

			return result;
		}


		/// <summary>
		/// Uses the defaults: at least two items are required and duplicates are kept.
		/// </summary>
		public static void InOperatorDisplayToArray(Query.Command.FilterItem filterItem) {
			InOperatorDisplayToArray(filterItem, true, false);
		}


		/// <summary>
		/// Rewrites filterItem.items in place, from one delimited string into one FilterValue per
		/// entry. The operator may also be set from a "&lt;&lt;" prefix.
		/// </summary>
		public static void InOperatorDisplayToArray(Query.Command.FilterItem filterItem, bool requiredTwoItemsOrMore, bool removeDuplicates) {
			string parseValue = "";

			if(requiredTwoItemsOrMore == true) {
				// With fewer than two items, a lone value that does not start with "<<" is not
				// treated as a list. <ALL> is left untouched, and anything else is cleared down to
				// one empty value.
				if(filterItem.items.Count < 2) {
					if(filterItem.items[0].value.StartsWith("<<") == false) {
						if(filterItem.items[0].value.Equals("<ALL>") == true) {
							// Special case for <All> (Don't clear out any data)
							return;
						}
						
						filterItem.items.Clear();
						filterItem.items.Add(new Query.Command.FilterValue(""));
						return;
					}
					
					parseValue = filterItem.items[0].value;
				}
				else {
					// Note: the 0 item will be <in>
					parseValue = filterItem.items[1].value;
				}
			}
			else {
				// Without the two-item rule, the first value is parsed. When it is the <in> or
				// !<in> marker and a second value follows, the second value is parsed instead.
				parseValue = filterItem.items[0].value;

				if(filterItem.items.Count > 1) {
					if(parseValue.Equals("<in>") || parseValue.Equals("!<in>")) {
						parseValue = filterItem.items[1].value;
					}
				}
			}

			// An expression is kept whole as the only item and is never split on its commas.
			if(parseValue.StartsWith("_Expression(")) {
				filterItem.items.Clear();
				filterItem.items.Add(new Query.Command.FilterValue(parseValue));
				return;
			}

			char delimiter = ',';

			// A '|' anywhere in the string makes it the delimiter, so commas then stay inside
			// values.
			if(parseValue.Contains("|")) {
				delimiter = '|';
			}

			// A "<<!" prefix sets NotIn and a "<<" prefix sets In, and the prefix is removed
			// before splitting. For example, "<<!a,b" gives NotIn with the items a and b.
			if(parseValue.StartsWith("<<")) {
				if(parseValue.StartsWith("<<!")) {
					filterItem.op = Query.Command.FilterOperator.NotIn;
					parseValue = galrarix.Library.Strings.ReplaceFirst(parseValue, "<<!", "");
				}
				else {
					filterItem.op = Query.Command.FilterOperator.In;
					parseValue = galrarix.Library.Strings.ReplaceFirst(parseValue, "<<", "");
				}
			}

			// Incoming array of In values
			string[] inValues = parseValue.Split(delimiter);

			// The old items are cleared only here, after parseValue has been taken from them.
			filterItem.items.Clear();
			// substringTracker records each kept value between tab characters. Matching on "\t" +
			// value + "\t" stops "a" from counting as a duplicate of "ab".
			string substringTracker = "";

			for(int f = 0; f < inValues.Length; f++) {
				// In comma lists, one leading space is removed from a value longer than one
				// character, so "a, b" yields "b". A value made only of one space is kept, and
				// values in '|' lists keep their spaces.
				if(inValues[f].StartsWith(" ") == true && delimiter.Equals(',') == true && inValues[f].Length > 1) {
					if(removeDuplicates) {
						string workingSubstring = galrarix.Library.Strings.MidZ(inValues[f], 1, inValues[f].Length);

						// The duplicate check compares values after their leading space is
						// removed, so "a,a" and "a, a" both end up as a single item.
						if(substringTracker.Contains("\t" + workingSubstring + "\t") == false) {
							substringTracker = substringTracker + "\t" + workingSubstring + "\t";
							filterItem.items.Add(new Query.Command.FilterValue(workingSubstring));
						}
					}
					else {
						filterItem.items.Add(new Query.Command.FilterValue(galrarix.Library.Strings.MidZ(inValues[f], 1, inValues[f].Length)));
					}
				}
				else {
					if(removeDuplicates) {
						if(substringTracker.Contains("\t" + inValues[f] + "\t") == false) {
							substringTracker = substringTracker + "\t" + inValues[f] + "\t";
							filterItem.items.Add(new Query.Command.FilterValue(inValues[f]));
						}
					}
					else {
						filterItem.items.Add(new Query.Command.FilterValue(inValues[f]));
					}
				}
			}
		}


		/// <summary>Returns the Culture Code</summary>
		public static string GetCultureCode(Query.Command.Item queryItem) {
			// A missing query item gives an empty culture code, and so does details of any other
			// type.
			if(queryItem == null) {
				return "";
			}

			// Editor details hold the culture code directly, while command details take it from
			// the user session.
			if(queryItem.details != null) {
				if(queryItem.details is Query.Editor.MainDetails) {
					return ((Query.Editor.MainDetails)queryItem.details).cultureCode;
				}
				else if(queryItem.details is Query.Command.Objects.MainDetails) {
					return ((Query.Command.Objects.MainDetails)queryItem.details).userSession.cultureCode;
				}
			}

			return "";
		}


		/// <summary>Function to calculate value, for instance, getting month from date value</summary>
		public static string GetDisplayValueAdjustedForFunction(Query.Command.Item queryItem, Query.Command.FilterItem filterItem, Query.QueryMode queryMode, string value, galrarix.Schema.Field.CalDataTypeBase dataTypeBase, galrarix.Schema.Field.CalDataType dataType) {
			// Null and empty values are returned as they came, so callers can pass an unset second
			// value without a check.
			if(value == null || value.Length == 0) {
				return value;
			}

			// A filter with no operator shows its values unconverted.
			if(filterItem.op == Query.Command.FilterOperator.None) {
				return value;
			}

			// resolveAs is set only when the value is recognised as a date that can be reduced.
			// For any base type other than Date it stays false, and the value comes back
			// unchanged.
			bool resolveAs = false;

			// A Date value is converted when it is a DATE expression or a date string. That means
			// length 10 with a dash, or at least 6 characters with a slash or dash. For example,
			// "2024-03-05" qualifies and "7" does not. DateYear also accepts values that pass the
			// looser date check.
			if(dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date) {
				if(value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase)) {
					resolveAs = true;
				}
				if(galrarix.Library.Data.IsDate(value, false) == true) {
					if(value.Length == ("2012-01-01").Length && value.Contains("-") == true ||
						value.Length >= ("12/1/1").Length && (value.Contains("/") == true || value.Contains("-") == true)) {
						resolveAs = true;
					}
				}
				if(filterItem.attributes.GetCalFunction() == Query.Command.FilterCalcFunc.DateYear &&
					galrarix.Library.Data.IsDate(value, true)) {
					resolveAs = true;
				}
			}
			else if(dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date) {
				if(filterItem.attributes.GetCalFunction() != Query.Command.FilterCalcFunc.None &&
					filterItem.attributes.GetCalFunction() != Query.Command.FilterCalcFunc.None) {
					if(value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase)) {
						resolveAs = true;
					}
					if(galrarix.Library.Data.IsDate(value, false) == true) {
						if(value.Length == ("2012-01-01").Length && value.Contains("-") == true ||
							value.Length >= ("12/1/1").Length && (value.Contains("/") == true || value.Contains("-") == true)) {
							resolveAs = true;
						}
					}
					if(filterItem.attributes.GetCalFunction() == Query.Command.FilterCalcFunc.DateYearMonth &&
						galrarix.Library.Data.IsDate(value, true)) {
						resolveAs = true;
					}
				}
			}

			if(resolveAs == false) {
				return value;
			}

			string cultureCode = GetCultureCode(queryItem);
			galrarix.Library.ResolverDates resolver = new galrarix.Library.ResolverDates();

			// A DATE(...) expression is first resolved to a real date and formatted, so the
			// part-extraction functions below receive an ordinary date string.
			if(value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase) == true) {
				// Make sure to resolve all values inside of DATE(...) into real date
				resolver.Calculate(value, true, cultureCode, false);

				value = galrarix.Library.Strings.FormatObjectDate(resolver.result, true, false);
			}

			galrarix.Library.Data.ValDate(value);

			// Each date function reduces the date to a single number with the culture code. For
			// example, DateYear on a March 2024 date gives "2024".
			switch(filterItem.attributes.GetCalFunction()) {
				case Query.Command.FilterCalcFunc.DateYear:
					value = galrarix.Library.Data.ValYear(value, true, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateYearQuarter:
					value = galrarix.Library.Data.ValYearQuarter(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateYearMonth:
					value = galrarix.Library.Data.ValYearMonth(value, true, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateQuarter:
					value = galrarix.Library.Data.ValQuarter(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateMonth:
					value = galrarix.Library.Data.ValMonth(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateWeek:
					value = galrarix.Library.Data.ValWeek(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateWeekSunday:
					value = galrarix.Library.Data.ValWeek(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateWeekMonday:
					value = galrarix.Library.Data.ValWeek(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateWeekDay:
					value = galrarix.Library.Data.ValDayOfWeek(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateDay:
					value = galrarix.Library.Data.ValDayOfMonth(value, cultureCode).ToString();
					break;
				case Query.Command.FilterCalcFunc.DateDayOfYear:
					value = galrarix.Library.Data.ValDayOfYear(value, cultureCode).ToString();
					break;

				// A value of at most two characters is taken as an hour number, zero-padded and
				// wrapped in single quotes, so "7" becomes '07'. Longer values are parsed as a
				// date-time and reduced to their two-digit hour.
				case Query.Command.FilterCalcFunc.HourPart:
					if(value.Trim().Length <= 2) {
						// Resolve as a time
						return galrarix.Library.Data.QuoteProtect(string.Format("{0:00}", galrarix.Library.Data.ValInt(value)), "'");
					}

					if(value.StartsWith("DATE", StringComparison.OrdinalIgnoreCase)) {
						resolver.Calculate(value, true, cultureCode, false);
					}
					else {
						resolver.result = galrarix.Library.Data.ValDateTime(value, true, cultureCode);
					}

					value = string.Format("{0:HH}", resolver.result);

					break;

				case Query.Command.FilterCalcFunc.None:
					break;
			}

			return value;
		}


		/// <summary>Parses string list into array of strings for each set of data</summary>
		public static string[] AnnotationsListInitialize(Query.Command.Item queryItem, string listParsed, bool expressionMode) {
			string[] result = null;

			// Split Prefix, Metadata, and Suffix
			// Metadata = <!_flt^AssetType^>&<!_out^Asset^>

			queryItem.AnnotationsParse(listParsed,
				out string prefix,
				out string metaData,
				out string options,
				out string suffix);

			// The parts keep their order: prefix, metadata, options and suffix. Index 3, the
			// suffix, is treated below as a query-string position.
			result = new string[] { prefix, metaData, options, suffix };

			// Resolve Filters with metadata
			for(int i = 0; i < result.Length; i++) {
				// Each filter marker is "<!_flt" with the upper-cased filter name and ">". For
				// example, a filter named Region is matched as "<!_fltREGION>" and replaced with
				// its title-mode display text.
				if(result[i].Contains("<!_flt") == true) {
					foreach(Query.Command.FilterItem parseFilter in queryItem.filter.items) {
						// Substitute
						if(parseFilter.name.Length != 0) {
							string findFilter = "<!_flt" + parseFilter.name.ToUpper() + ">";

							if(result[i].Equals("<ALL>") == true || result[i].Contains(findFilter)) {
								string replaceVal = "";

								// Title mode is used, so the value carries no operator wording and
								// no decorations.
								replaceVal = Query.Library.Filter.GetDisplayWindowResolvedValues(queryItem, parseFilter, queryItem.mode, true);
								
								// Adjust for single options value
								if(i == result.Length - 1 && result[i].StartsWith(findFilter) == false) {
									// final location
									replaceVal = "&flt" + parseFilter.name + "=" + replaceVal;
								}

								// An empty display becomes the <blank> placeholder, which lets the
								// second pass below find and remove parameters that have no value.
								if(replaceVal.Length == 0) {
									replaceVal = "<blank>";
								}

								result[i] = result[i].Replace(findFilter, replaceVal);
							}
						}
					}
				}

				// Output markers become <!_oix index markers. These are filled from each row's
				// cells by AnnotationsListRowResolve.
				if(result[i].Contains("<!_out") == true) {
					int outIndex = -1;

					// In expression mode every output advances the index, and otherwise only
					// visible ones do. Hidden outputs are never substituted. For outputs A, hidden
					// B and C, C gets index 2 in expression mode and 1 otherwise.
					foreach(var queryItemOutput in queryItem.output.items) {
						if(expressionMode) {
							outIndex += 1;
						}

						if(queryItemOutput.hidden == false) {
							if(expressionMode == false) {
								outIndex += 1;
							}

							if(queryItemOutput.name.Length != 0) {
								string findOutput = "<!_out" + queryItemOutput.name.ToUpper() + ">";

								if(result[i].Contains(findOutput)) {
									string replaceOutput = "<!_oix" + outIndex.ToString() + ">";

									// In the suffix, the marker becomes a query parameter: "&out"
									// with the name is prefixed in mid-string, and "out" with the
									// name when the marker starts the suffix.
									if(i == result.Length - 1) {
										if(result[i].StartsWith(findOutput) == false) {
											replaceOutput = "&out" + queryItemOutput.name + "=" + replaceOutput;
										}
										else {
											replaceOutput = "out" + queryItemOutput.name + "=" + replaceOutput;
										}
									}

									result[i] = result[i].Replace(findOutput, replaceOutput);

									// The loop stops as soon as a part has no output markers left.
									if(result[i].Contains("<!_out") == false) {
										break;
									}
								}
							}
						}
					}
				}
			}

			// Find Blank filters
			for(int i = 0; i < result.Length; i++) {
				// The second pass removes filter parameters whose value resolved to <blank> or
				// <ALL>. The value and its "_2" companion are matched together, so "A=x&B=y" style
				// strings lose whole parameters.
				string work = result[i];

				foreach(Query.Command.FilterItem queryItemFilter in queryItem.filter.items) {
					// For a filter named A, the patterns are "fltA=<blank>" and "fltA_2=<blank>".
					// The first is then switched to the <ALL> form. For example,
					// "fltA=<ALL>&fltB=5" reduces to "&fltB=5".
					string matchRaw = "flt" + queryItemFilter.name + "=<blank>";
					string matchRaw_Alt1 = "flt" + queryItemFilter.name + "_2=<blank>";

					// &fltFilterName1=<blank>&fltFilterName1_2=<blank>
					work = work.Replace("&" + matchRaw + "&" + matchRaw_Alt1, "");
					// fltFilterName1=<blank>&fltFilterName1_2=<blank>&
					work = work.Replace(matchRaw + "&" + matchRaw_Alt1, "");

					// &fltFilterName1=<ALL>&fltFilterName1_2=<blank>
					matchRaw = matchRaw.Replace("<blank>", "<ALL>");
					work = work.Replace("&" + matchRaw + "&" + matchRaw_Alt1, "");
					// fltFilterName1=<ALL>&fltFilterName1_2=<blank>&
					work = work.Replace(matchRaw + "&" + matchRaw_Alt1, "");
					// &fltFilterName1=<ALL>
					work = work.Replace("&" + matchRaw, "");
					// fltFilterName1=<ALL>
					work = work.Replace(matchRaw, "");

					// When no more items in string then match <blank>
					if(work.Length == 0 || work.Trim().Equals("<ALL>") == true) {
						// A part reduced to nothing, or to just <ALL>, becomes <blank> and then
						// ends up empty after the final replacement.
						work = "<blank>";
					}
				}

				// Any <blank> placeholders still left, including ones that were not in a matched
				// parameter, are removed here.
				result[i] = work.Replace("<blank>", "");
			}

			return result;
		}


		/// <summary>Parses string list into array of strings for each set of data</summary>
		public static string[] AnnotationsListRowResolve(string[] resolveList, galrarix.Query.Data.RowItem currentRow) {
			string[] result = new string[resolveList.Length];

			// The resolved values go into a copy, so the list from AnnotationsListInitialize stays
			// intact and can be reused for each row.
			resolveList.CopyTo(result, 0);

			string found, newval;
			int index = 0;

			// Annotations
			for(int i = 0; i < result.Length; i++) {
				if(result[i].Contains("<!_oix")) {
					// At most 199 markers are filled in each part.
					for(int safety = 1; safety < 200; safety++) {
						// The first out value is the whole marker and the second is its inner
						// text, so newval receives something like "<!_oix2>" and found receives
						// "2".
						if(galrarix.Library.Strings.FindBlock("<!_oix", ">", ref result[i], out newval, out found) == false) {
							break;
						}

						// A non-numeric index leaves index at 0, so the first cell is used.
						Int32.TryParse(found, out index);

						string replaceVal = galrarix.Library.Strings.FormatObject(currentRow.cell[index].value);

						// Date cells have their dashes turned into slashes, so "2024-03-05" shows
						// as "2024/03/05".
						if(currentRow.cell[index].value is DateTime) {
							if(currentRow.cell[index].value != null) {
								replaceVal = replaceVal.Replace("-", "/");
							}
						}

						// Every copy of the same marker in the part is replaced at once.
						result[i] = result[i].Replace(newval, replaceVal);

						if(result[i].Contains("<!_oix") == false) {
							break;
						}
					}
				}
			}

			return result;
		}


		/// <summary>Determine permissions by checking query expression on Url, File, Email, MQTT, etc side-effect functions.
		/// On positive denial, the entire expression is invalidated</summary>
		public static bool ExpressionAccessIsSafe(string expression) {
			// Expressions of two characters or fewer are allowed without any further check.
			if(expression.Length <= 2) {
				return true;
			}

			// All whitespace is removed and the text is lower-cased, so spaced variants such as
			// "File Delete (" are compared as "filedelete(".
			expression = new string(Array.FindAll(expression.ToCharArray(), c => char.IsWhiteSpace(c) == false)).ToLower();

			// The function-list checks apply only when the expression contains "(". Each group is
			// first gated by a plain substring test on the lower-cased text.
			if(expression.Contains("(")) {
				if(expression.Contains("file")) {
					// File Operations
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] {
						"FileDelete(",
						"FileExists(",
						"FileSize(",
						"FileTextRead(",
						"FileBinaryRead(",
						"FileTextReadRaw(",
						"FileTextAppend(",
						"FileTextWrite(",
						"FileBinaryWrite(",
						"FilePath(",
						"FileLastAccessTime(",
						"FileCreationTime(",
						"FileLastWriteTime(",
						"FileDataModelVersionGet(",
						"FilePdfPropertiesGet(",
						"FileZipCommentsGet(",
						"FileFolderList(",
						"FileFolderCount(" }, true)) {
						return false;
					}
				}

				if(expression.Contains("url")) {
					// URL Operations
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] {
						"UrlContentGet(",
						"UrlContentWinAuthGet(",
						"UrlContentExtendedGet(",
						"UrlContentCacheClear(",
						"UrlContentPost(",
						"UrlRegisterId(",
						"UrlFileGet(" }, true)) {
						return false;
					}
				}

				if(expression.Contains("email")) {
					// Email Operations
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] {
						"EmailReport(",
						"EmailInternetSend(" }, true)) {
						return false;
					}
					else if(expression.Replace(" ", "").StartsWith("email(")) {
						return false;
					}
				}

				if(expression.Contains("event")) {
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] {
						"EventLog(" }, true)) {
						// Event Log
						return false;
					}
				}

				if(expression.Contains("system")) {
					// System Properties
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] {
						"SystemPropertyDelete(" }, true)) {
						return false;
					}
				}

				if(expression.Contains("mqtt")) {
					// MQTT Bus
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] {
						"MqttSend(" }, true)) {
						return false;
					}
				}

				if(expression.Contains("expression")) {
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] { "ExpressionEval(" }, true)) {
						// Safety against recursive evaluation
						return false;
					}
				}

				if(expression.Contains("message")) {
					if(galrarix.Library.Strings.MatchFoundInList(expression.Replace(" ", ""), true, new string[] {
						"MessageQueueSend(",
						"MessageQueueCreate(",
						"MessageQueueReceive(",
						"MessageQueueReceiveById(",
						"MessageQueuePurge(",
						"MessageQueuePeek(",
						"MessageQueuePeekById(",
						"MsTeamsCreateMessage(",
						"MsTeamsCreateMessagePostDataWithWebhook(",
						"MsTeamsCreateMessagePostData"
						}, true)) {
						// Network Utilities
						return false;
					}
				}
			}

			// The Azure, expression-value and two-factor checks run whether or not the text
			// contains "(".
			if(expression.Contains("azure")) {
				// Azure Proxies
				if(expression.Contains("azuregraphaccesstoken")) {
					return false;
				}

				if(expression.Contains("azuregraphcontent")) {
					return false;
				}

				if(expression.Contains("azuregraphuser")) {
					return false;
				}
			}

			if(expression.Contains("</expressvalue>")) {
				// Main EditExpressionPopup - Final value set
				return false;
			}

			// Eval functions (Library)
			if(expression.Contains("twofactorvalidate")) {
				return false;
			}

			// Anything that none of the checks above denies is allowed.
			return true;
		}


		/// <summary>
		/// Forwards with no parent query, title mode off and no localization.
		/// </summary>
		public static string GetDisplayWindowResolvedValues(Query.Command.Item queryItem, Query.Command.FilterItem filterItem, Query.QueryMode queryMode) {
			return GetDisplayWindowResolvedValues(queryItem, null, filterItem, queryMode, false);
		}


		/// <summary>
		/// Forwards with no parent query and title mode off, keeping the given localization.
		/// </summary>
		public static string GetDisplayWindowResolvedValues(Query.Command.Item queryItem, Query.Command.FilterItem filterItem, Query.QueryMode queryMode, galrarix.Localization localization) {
			return GetDisplayWindowResolvedValues(queryItem, null, filterItem, queryMode, false, localization);
		}


		/// <summary>
		/// Forwards with no parent query and no localization, keeping the title mode.
		/// </summary>
		public static string GetDisplayWindowResolvedValues(Query.Command.Item queryItem, Query.Command.FilterItem filterItem, Query.QueryMode queryMode, bool titleMode) {
			return GetDisplayWindowResolvedValues(queryItem, null, filterItem, queryMode, titleMode);
		}


		/// <summary>
		/// Forwards with no parent query and the given title mode and localization.
		/// </summary>
		public static string GetDisplayWindowResolvedValues(Query.Command.Item queryItem, Query.Command.FilterItem filterItem, Query.QueryMode queryMode, bool titleMode, galrarix.Localization localization) {
			return GetDisplayWindowResolvedValues(queryItem, null, filterItem, queryMode, titleMode, localization);
		}


		/// <summary>
		/// Forwards to the full version with localization null, which gives the fixed English
		/// wording.
		/// </summary>
		public static string GetDisplayWindowResolvedValues(Query.Command.Item queryItem, Query.Command.Item queryItemParent, Query.Command.FilterItem filterItem, Query.QueryMode queryMode, bool titleMode) {
			return GetDisplayWindowResolvedValues(queryItem, queryItemParent, filterItem, queryMode, titleMode, null);
		}
	}
}
