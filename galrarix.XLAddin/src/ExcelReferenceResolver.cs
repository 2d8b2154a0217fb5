/*
 * Replaces Excel references in query command text with values from the active cell's worksheet. A
 * value starting with "=" is evaluated whole, one starting with "'=" only loses the apostrophe and
 * stays literal, and any other text has each embedded "{=...}" token replaced by its result.
 * Evaluation goes through Worksheet.Evaluate and PrepareValue, which turns arrays, Excel errors
 * and null into strings. FindFilterIndex and GetUniqueParameters walk a command's filter values
 * and collect each distinct reference once, in first-seen order.
 */
using ExcelDna.Integration;
using galrarix.Query.Command;
using galrarix.Types.Query.Resolver;
using static galrarix.Windows.Lookup.Generic;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace galrarix.XLAddin
{
    /// <summary>
    ///     Resolves an Command.Item with Excel references.  Replaces the =Cell or =Rng values with values from the spreadsheet.
    /// </summary>
    class ExcelReferenceResolver
    {
        #region Methods (8) 

        /// <summary>
        ///     Resoves all = references in an Command.Item. Is usually called prior to execution of an MDQL in a Function or Button Callback.
        /// </summary>
        internal static void ResolveFilterExcelReferences(ref galrarix.Query.Command.Item command)
        {
            // Uses extended matching, so sheet-qualified tokens and ranges such as {='Sheet
            // 1'!$A$1:$B$2} are resolved; the third argument here is extended, not
            // IsCustomDataSet.
            foreach (FilterItem filterItem in command.filter.items)
            {
                foreach (FilterValue filterValue in filterItem.items)
                {
                    filterValue.value = ResolveReference(StaticCore.Excel.ActiveCell.Parent, filterValue.value, true);
                }
            }
        }

        internal static bool ResolveValues(Sender sender, ref string ResolvedThisValue)
        {
            string ValOriginal = ResolvedThisValue;
            // Empty input is left as is and reported as unchanged.
            if (ResolvedThisValue.Length == 0)
            {
                return false;
            }

            // Filter values from the "/DataSet_Text" path are passed through
            // Functions.mdCustomData instead of being converted directly.
            bool IsCustomDataSet = (sender.codePath == "/DataSet_Text");

            // Filter values go through ResolveReference with the normal token pattern; output
            // captions, headers and expressions only have their {=...} tokens replaced, so a
            // leading = there is not evaluated. Other categories pass through unchanged.
            switch (sender.category)
            {
                case Sender.Category.Filter:
                    ResolvedThisValue = ResolveReference(StaticCore.Excel.ActiveCell.Parent, ResolvedThisValue, IsCustomDataSet, false);
                    break;
                case Sender.Category.OutputExpression:
                case Sender.Category.OutputHeader:
                case Sender.Category.OutputCaption:
                    foreach (Match m in GetReferenceMatches(ResolvedThisValue))
                    {
                        ResolvedThisValue = ResolvedThisValue.Replace(m.Value, EvaluateReference(StaticCore.Excel.ActiveCell.Parent, m.Value.Substring(1, m.Value.Length - 2)));
                    }
                    break;
            }
            // True only when the text differs, so a reference that evaluates to its own text
            // counts as unchanged.
            return !ValOriginal.Equals(ResolvedThisValue);
        }

        internal static MatchCollection GetReferenceMatches(string expression)
        {
            return GetReferenceMatches(expression, false);
        }

        /// <summary>
        /// Normal pattern: "{=" then letters, digits or $ then "}", as in {=A1}, {=$B$2} or
        /// {=ContactID}. The extended pattern adds an optional sheet name, quoted or not, with "!"
        /// and an optional ":" range end, but must end in column letters and row digits, so a plain
        /// name like {=ContactID} does not match it.
        /// </summary>
        internal static MatchCollection GetReferenceMatches(string expression, bool extended) {
            string pattern = @"\{='?([a-zA-Z0-9\-_\s\[\]\.])*'?!?\$?[a-zA-Z]+\$?[0-9]+(:\$?[a-zA-Z]+\$?[0-9]+)?\}";

            Regex r = null;

            if (extended)
            {
                r = new Regex(pattern);
            }
            else
            {
                r = new Regex(@"(\{=[0-9a-zA-Z\$]+\})");      //This is the normal pattern
            }

            return r.Matches(expression);
        }

        internal static string ResolveReference(Worksheet wks, string expression)
        {
            return ResolveReference(wks, expression, false, false);
        }
        internal static string ResolveReference(Worksheet wks, string expression, bool extended)
        {
            return ResolveReference(wks, expression, false, extended);
        }

        internal static string ResolveReference(Worksheet wks, string expression, bool IsCustomDataSet, bool extended)
        {
            // The "'=" escape: "'=A1" returns the literal text "=A1" with no evaluation.
            string rtn = expression;

            if (expression.StartsWith("'="))
            {
                rtn = expression.Substring(1);
            }
            else if (expression.StartsWith("="))
            {
                rtn = EvaluateReference(wks, expression, IsCustomDataSet);
            }
            else
            {
                // Each token has its braces stripped before evaluation: "{=B2}" is evaluated as
                // "=B2" and every occurrence of that token is replaced by the result.
                foreach (Match m in GetReferenceMatches(expression, extended))
                {
                    rtn = rtn.Replace(m.Value, EvaluateReference(wks, m.Value.Substring(1, m.Value.Length - 2), IsCustomDataSet));
                }
            }
            return rtn;
        }
        #endregion Methods 

        #region Methods (8) 

        private static string EvaluateReference(Worksheet wks, string expression)
        {
            return EvaluateReference(wks, expression, false);
        }
        /// <summary>
        /// Evaluates in the context of the given sheet, so an unqualified reference such as A1
        /// refers to that sheet.
        /// </summary>
        private static string EvaluateReference(Worksheet wks, string expression, bool IsCustomDataSet)
        {
            return PrepareValue(wks.Evaluate(expression), expression, IsCustomDataSet);
        }

        internal static string PrepareValue(object rtn, string expression)
        {
            return PrepareValue(rtn, expression, false);
        }
        internal static string PrepareValue(object rtn, string expression, bool IsCustomDataSet)
        {
            string run_within_excel_parameter = "";
            if (IsCustomDataSet)
            {
                // Custom-dataset values go whole to mdCustomData, skipping the array and error
                // handling below.
                return Functions.mdCustomData(rtn, (object)false).ToString();
            }
            else if (rtn is object[,])
            {
                // Multi-cell results are flattened row by row into a "|"-separated string,
                // skipping null and empty cells: a range holding 1, an empty cell and "x" gives
                // "1|x", and an all-empty range gives "".
                StringBuilder val = new StringBuilder();
                foreach (object v in (object[,])rtn)
                {
                    if (v != null && v.GetType() != typeof(ExcelEmpty))
                    {
                        val.Append($"{v}|");
                    }
                }
                if (val.Length > 0) run_within_excel_parameter = val.ToString().Substring(0, val.Length - 1);
            }
            else if (rtn is ExcelError)
            {
                // Excel errors become readable messages, some carrying the expression; an error
                // code not listed gives "".
                switch ((ExcelError)rtn) {
                    case ExcelError.ExcelErrorDiv0:
                        run_within_excel_parameter = "Divide by Zero error";
                        break;
                    case ExcelError.ExcelErrorNA:
                        run_within_excel_parameter = "NA";
                        break;
                    case ExcelError.ExcelErrorName:
                        run_within_excel_parameter = "Invalid name : " + expression;
                        break;
                    case ExcelError.ExcelErrorNull:
                        run_within_excel_parameter = "Null";
                        break;
                    case ExcelError.ExcelErrorNum:
                        run_within_excel_parameter = "Invalid number : " + expression; ;
                        break;
                    case ExcelError.ExcelErrorRef:
                        run_within_excel_parameter = "Invalid reference : " + expression;
                        break;
                    case ExcelError.ExcelErrorValue:
                        run_within_excel_parameter = string.Format("Invalid Name : {0}", expression);
                        break;
                    default:
                        break;
                }   
            } else if (rtn == null) {
                run_within_excel_parameter = "";
            } else
            {
                run_within_excel_parameter = rtn.ToString();
            }
            return run_within_excel_parameter;
        }
        #endregion Methods 

        #region Methods (8) 

        public ExcelReferenceResolver() { }

        /// <summary>
        /// Sets FilterIndex to the filter item holding the reference at position
        /// UniqueParameterIndex among distinct references in first-seen order, or -1 if there are
        /// fewer; dynamicListMode is changed only on a hit. Only the first two values of each
        /// filter item are examined.
        /// </summary>
        internal static void FindFilterIndex(galrarix.Query.Command.Item command, int UniqueParameterIndex, ref int FilterIndex, ref galrarix.Windows.Lookup.Generic.DisplayMode dynamicListMode)
        {
            List<string> values = new List<string>();
            FilterIndex = -1;
            for (int filterItemCounter = 0; filterItemCounter < command.filter.items.Count; filterItemCounter++)
            {
                FilterItem filterItem = command.filter.items[filterItemCounter];
                for (int valueCounter = 0; valueCounter < 2; valueCounter++)
                {
                    if (valueCounter <= filterItem.items.Count - 1)
                    {
                        FilterValue filterValue = filterItem.items[valueCounter];
                        // A whole value "=A1" and a token "{=A1}" both yield the key "=A1", so
                        // they count as one reference. With item 0 holding "=A1" and "{=B1}" and
                        // item 1 holding "=A1", indexes 0 and 1 both give FilterIndex 0 and index
                        // 2 gives -1.
                        if (filterValue.value.StartsWith("="))
                        {
                            if (!values.Contains(filterValue.value))
                            {
                                values.Add(filterValue.value);
                                if (UniqueParameterIndex == values.Count - 1)
                                {
                                    FilterIndex = filterItemCounter;
                                    // The lookup window takes the filter's own operator, whichever
                                    // value of the item (from or to, filter or output field) it is.
                                    dynamicListMode = DisplayMode.Auto;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            foreach (Match m in GetReferenceMatches(filterValue.value))
                            {
                                string val = m.Value.Substring(1, m.Value.Length - 2);  //Remove the curly braces  {}
                                if (!values.Contains(val))
                                {
                                    values.Add(val);
                                    if (UniqueParameterIndex == values.Count - 1)
                                    {
                                        FilterIndex = filterItemCounter;
                                        dynamicListMode = DisplayMode.Auto;
                                        return;
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects each distinct reference once across all filter values, then across the caption,
        /// header and, for expression outputs, the expression of every output item. parameterValues
        /// keeps first-seen order; PersistParameterValues holds the same strings keyed by
        /// themselves and serves as the duplicate check.
        /// </summary>
        internal static void GetUniqueParameters(galrarix.Query.Command.Item command, out List<object> parameterValues, out Dictionary<string, object> PersistParameterValues)
        {
            parameterValues = new List<object>();
            PersistParameterValues = new Dictionary<string, object>();
            //PersistParameterValues - always add any excel references to this collection to preserve the value across updates and pass to things that can deal with excel references. 
            //all calls to parameterValues.add() should add to this list.
            foreach (FilterItem filterItem in command.filter.items)
            {
                foreach (FilterValue filterValue in filterItem.items)
                {
                    if (filterValue.value.StartsWith("="))
                    {
                        if (!PersistParameterValues.ContainsKey(filterValue.value))
                        {
                            parameterValues.Add(filterValue.value);
                            PersistParameterValues.Add(filterValue.value, filterValue.value);
                        }
                    }
                    else
                    {
                        foreach (Match m in GetReferenceMatches(filterValue.value))
                        {
                            string val = m.Value.Substring(1, m.Value.Length - 2);  //Remove the curly braces  {}
                            if (!PersistParameterValues.ContainsKey(val))
                            {
                                parameterValues.Add(val);
                                PersistParameterValues.Add(val, val);
                            }
                        }
                    }
                }
            }

            foreach (OutputItem output in command.output.items)
            {
                // Output fields are scanned only for {=...} tokens; a non-expression output
                // contributes an empty string, which yields no matches.
                foreach (string expression in new string[] { output.attributes.caption, output.attributes.header, (output.function == OutputFunction.Expression)?output.expression.buffer:"" })
                {
                    foreach (Match m in GetReferenceMatches(expression))
                    {
                        string val = m.Value.Substring(1, m.Value.Length - 2);  //Remove the curly braces  {}
                        if (!PersistParameterValues.ContainsKey(val))
                        {
                            parameterValues.Add(val);
                            PersistParameterValues.Add(val, val);
                        }
                    }
                }
            }
        }
        #endregion Methods 
    }
}
