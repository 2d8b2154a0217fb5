/*
 * Converts a query's filter and output items from schema-level field details into editor-level
 * details, and evaluates "_Expression(...)" filter text. ValidateSetTypes builds one
 * Editor.MainDetails, attaches it to the query item, and then fills it in. Each qualifying filter
 * or output item has its details replaced with an Editor.ItemDetails pairing a transferred table
 * with a transferred field, and an outer try turns any failure into an error status on the query
 * item. FilterExpressionResolve removes the "_Expression(" wrapper, resolves placeholders, and
 * parses the text with the shared evaluator. If parsing fails it can retry once, and every error
 * message is built through ValidateFilterError.
 */
namespace galrarix.Query
{
    using Command;
    using Command.Objects;
    using Editor;
    using Eval;
    using galrarix.Library;
    using Schema;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Query
    /// </summary>
    public partial class Process
    {
        #region " Validate, Set Types "

        /// <summary>
        /// Returns true when all conversions finish. On any exception that escapes the inner steps,
        /// it writes an Error status to queryItem.status and returns false, leaving the items
        /// converted up to that point as they are.
        /// </summary>
        public bool ValidateSetTypes(Guid userSessionID, galrarix.Query.Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
        {
            try
            {
                Editor.MainDetails editorDetails = new Editor.MainDetails();

                // The empty editor details are attached before they are filled, so queryItem
                // always refers to the same object the later steps complete, and it still holds
                // that partly filled object if an exception stops the method part way.
                queryItem.details = editorDetails;

                if (queryMainDetails.product != null)
                {
                    // The product is transferred only when present; otherwise
                    // editorDetails.product keeps whatever the new Editor.MainDetails starts with.
                    queryMainDetails.product.Transfer(userSessionID, _resolver, false, out editorDetails.product);
                }

                if (queryMainDetails.table != null)
                {
                    queryMainDetails.table.Transfer(_resolver, out editorDetails.table);
                    // The access-denied flag comes from the query's main details, not from the
                    // transferred table, so it is copied over explicitly after the transfer.
                    editorDetails.table.accessDenied = queryMainDetails.tableAccessDenied;

                    // This variable is shared by every filter and output iteration; a filter item
                    // whose own table is null reuses the table left by an earlier item, or null if
                    // there was none.
                    galrarix.Types.Table.Item table = null;

                    //ItemDetails
                    galrarix.Query.Editor.ItemDetails queryItemDetails;

                    if (queryItem.filter.items != null)
                    {
                        for (int i = 0; i < queryItem.filter.items.Count; i++)
                        {
                            // Only items still holding Command.Objects.ItemDetails are converted;
                            // items whose details are null or of any other type are left
                            // untouched.
                            if (queryItem.filter.items[i].details != null && queryItem.filter.items[i].details is Command.Objects.ItemDetails)
                            {
                                galrarix.Schema.Table.Item fieldTable = ((Command.Objects.ItemDetails)queryItem.filter.items[i].details).table;

                                if (fieldTable != null)
                                {
                                    fieldTable.Transfer(_resolver, out table);
                                }

                                galrarix.Schema.Field.Item field = ((Command.Objects.ItemDetails)queryItem.filter.items[i].details).field;

                                // A field with no parent is given its own table as parent before
                                // the transfer, so the transfer can see which table the field
                                // belongs to; an existing parent is never replaced.
                                if (field.parent == null)
                                {
                                    if (fieldTable != null)
                                    {
                                        field.parent = fieldTable;
                                    }
                                }

                                galrarix.Types.Field.Item typeField;
                                field.Transfer(_resolver, queryItem.filter.items[i].codePath, out typeField);
                                // When the code path has a slash after its leading character, the
                                // path up to and including the last slash is turned into a
                                // backslash prefix for the description. For example,
                                // "/_Delivery/_Tasks" has its last slash at index 10, so
                                // "\_Delivery\" is placed in front of the field's description.
                                if (galrarix.Library.Strings.MidZ(queryItem.filter.items[i].codePath, 1, 1000).Contains("/"))
                                {
                                    int xLastPathIndex = queryItem.filter.items[i].codePath.LastIndexOf("/");
                                    string xParentPath = galrarix.Library.Strings.MidZ(queryItem.filter.items[i].codePath, 0, xLastPathIndex + 1).Replace("/", @"\");
                                    typeField.descriptionFullPath = xParentPath + typeField.descriptionFullPath;
                                }
                                queryItemDetails = new Editor.ItemDetails(table, typeField);
                                queryItem.filter.items[i].details = queryItemDetails;
                            }
                        }
                    }

                    // The output section's own details are cleared; only the individual output
                    // items get new details below.
                    queryItem.output.details = null;

                    if (queryItem.output.items != null)
                    {
                        for (int i = 0; i < queryItem.output.items.Count; i++)
                        {
                            // Expression outputs are computed rather than bound to a field, so any
                            // field details they carry are dropped.
                            if (queryItem.output.items[i].function == OutputFunction.Expression)
                            {
                                if (queryItem.output.items[i].details != null)
                                {
                                    queryItem.output.items[i].details = null;
                                }
                            }
                            else if (queryItem.output.items[i].details != null)
                            {
                                if (queryItem.output.items[i].details is Command.Objects.ItemDetails)
                                {
                                    ((Command.Objects.ItemDetails)queryItem.output.items[i].details).table.Transfer(_resolver, out table);

                                    galrarix.Schema.Field.Item field = ((Command.Objects.ItemDetails)queryItem.output.items[i].details).field;

                                    if (field.parent == null)
                                    {
                                        // A parentless output field is attached to the main table
                                        // only when the query's table code is "_QueryCascade";
                                        // otherwise its parent stays null for the transfer.
                                        if (queryItem.tableCode.Equals("_QueryCascade"))
                                        {
                                            field.parent = queryMainDetails.table;
                                        }
                                    }

                                    galrarix.Types.Field.Item typeField;
                                    field.Transfer(_resolver, queryItem.output.items[i].codePath, out typeField);

                                    // typeField is the same object passed into these details, so
                                    // the path prefix applied just after still shows up in the
                                    // stored item details.
                                    queryItemDetails = new Editor.ItemDetails(table, typeField);
                                    if (galrarix.Library.Strings.MidZ(queryItem.output.items[i].codePath, 1, 1000).Contains("/"))
                                    {
                                        int xLastPathIndex = queryItem.output.items[i].codePath.LastIndexOf("/");
                                        string xParentPath = galrarix.Library.Strings.MidZ(queryItem.output.items[i].codePath, 0, xLastPathIndex + 1).Replace("/", @"\");
                                        typeField.descriptionFullPath = xParentPath + typeField.descriptionFullPath;
                                    }
                                    queryItem.output.items[i].details = queryItemDetails;
                                }
                            }
                            else if (queryItem.output.items[i].details == null && queryItem.output.items[i].codePath.StartsWith("/"))
                            {
                                try
                                {
                                    string rootField = galrarix.Library.Strings.MidZ(queryItem.output.items[i].codePath, 1, 1000);
                                    // A path with only one segment, such as "/_Name", is looked up
                                    // directly among the main table's fields. A deeper path, such
                                    // as "/_Delivery/_Tasks", goes through FindCodePath instead.
                                    if (!rootField.Contains("/"))
                                    {
                                        //Root fields
                                        if (queryMainDetails.table.field.FindCode(rootField, out galrarix.Schema.Field.Item schemaField))
                                        {
                                            // The main table is transferred only after the field
                                            // is found, so a miss leaves the shared table variable
                                            // unchanged.
                                            queryMainDetails.table.Transfer(_resolver, out table);
                                            schemaField.Transfer(_resolver, queryItem.output.items[i].codePath, out galrarix.Types.Field.Item typeField);

                                            queryItemDetails = new galrarix.Query.Editor.ItemDetails(table, typeField);
                                            if (galrarix.Library.Strings.MidZ(queryItem.output.items[i].codePath, 1, 1000).Contains("/"))
                                            {
                                                int xLastPathIndex = queryItem.output.items[i].codePath.LastIndexOf("/");
                                                string xParentPath = galrarix.Library.Strings.MidZ(queryItem.output.items[i].codePath, 0, xLastPathIndex + 1).Replace("/", @"\");
                                                typeField.descriptionFullPath = xParentPath + typeField.descriptionFullPath;
                                            }
                                            queryItem.output.items[i].details = queryItemDetails;
                                        }
                                    }
                                    else
                                    {
                                        // FindCodePath walks a path with several segments and,
                                        // when it succeeds, returns the schema table and field at
                                        // its end. If it fails, the item keeps null details.
                                        if (queryMainDetails.FindCodePath(queryItem.output.items[i].codePath,
                                            out Command.Objects.ItemDetails queryPathItemDetails,
                                            queryItem, queryMainDetails, queryItem.status, _resolver))
                                        {
                                            queryPathItemDetails.table.Transfer(_resolver, out table);
                                            queryPathItemDetails.field.Transfer(_resolver, queryItem.output.items[i].codePath, out galrarix.Types.Field.Item typeField);

                                            queryItemDetails = new galrarix.Query.Editor.ItemDetails(table, typeField);
                                            if (galrarix.Library.Strings.MidZ(queryItem.output.items[i].codePath, 1, 1000).Contains("/"))
                                            {
                                                int xLastPathIndex = queryItem.output.items[i].codePath.LastIndexOf("/");
                                                string xParentPath = galrarix.Library.Strings.MidZ(queryItem.output.items[i].codePath, 0, xLastPathIndex + 1).Replace("/", @"\");
                                                // The same backslash prefix as in the filter loop is
                                                // applied to fields reached through a path with
                                                // several segments, so each description shows where
                                                // the field sits in the path.
                                                typeField.descriptionFullPath = xParentPath + typeField.descriptionFullPath;
                                            }
                                            queryItem.output.items[i].details = queryItemDetails;
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                else if (queryItem.filter.items != null)
                {
                    //Special query without main table
                    for (int i = 0; i < queryItem.filter.items.Count; i++)
                    {
                        if (queryItem.filter.items[i].details != null && queryItem.filter.items[i].details is Command.Objects.ItemDetails)
                        {
                            ((Command.Objects.ItemDetails)queryItem.filter.items[i].details).field.Transfer(_resolver, out galrarix.Types.Field.Item typeField);

                            var queryItemDetails = new Editor.ItemDetails(null, typeField);
                            queryItem.filter.items[i].details = queryItemDetails;
                        }
                    }
                }

                // The session ID is always recorded, but the language and culture codes are set
                // only when the main details carry a user session.
                editorDetails.userSessionID = userSessionID;
                if (queryMainDetails.userSession != null)
                {
                    editorDetails.languageCode = queryMainDetails.userSession.language.code;
                    editorDetails.cultureCode = queryMainDetails.userSession.cultureCode;
                }

                return true;
            }
            catch (System.Exception e)
            {
                // The status text is the class's full name, a dot, the method name, a line break,
                // and then the exception message.
                queryItem.status = new Status.Item(Status.Category.Error, "", this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + e.Message, "");
                return false;
            }
        }
        #endregion

        #region " Methods "

        /// <summary>
        /// Builds the message for an invalid filter from the "FilterValueInvalidParam" language
        /// text applied to value, followed by a space and then the message. When
        /// messageIsDictionKey is true the message is treated as a key and looked up as language
        /// text; otherwise it is appended as given.
        /// </summary>
        public string ValidateFilterError(Command.Objects.MainDetails queryMainDetails, string value, string message, bool messageIsDictionKey = false)
        {
            string xResult = queryMainDetails.LanguageTextGet("FilterValueInvalidParam", value);
            if (messageIsDictionKey)
            {
                xResult += " " + queryMainDetails.LanguageTextGet(message);
            }
            else
            {
                xResult += " " + message;
            }
            return xResult;
        }

        /// <summary>
        /// Evaluates an expression.
        /// </summary>
        /// <example>_Expression(If({@/_Delivery/_Tasks/_Options/_ID} > 0, {%/_Delivery/_Tasks/_Options/_OptionText}, ""))</example>
        public bool FilterExpressionResolve(Command.Item queryItem, Command.Objects.MainDetails queryMainDetails, string filterExpression, out string result, out string errorMessage)
        {
            // Both out values are set here so that every return path, including the early
            // failures, hands back defined strings.
            result = string.Empty;
            errorMessage = string.Empty;

            //Skip first left bracket
            int jLeftPosition = filterExpression.IndexOf("(");
            // The position of the first "(" must be greater than zero, so text with no bracket, or
            // text that starts with one, is rejected. For example, in "_Expression(1+2)" the
            // bracket sits at index 11.
            if (jLeftPosition <= 0)
            {
                errorMessage = "Missing _Expression( ) prefix";
                return false;
            }

            try
            {
                //Remove _Expression(
                string xValue = Strings.MidZ(filterExpression, jLeftPosition + 1, filterExpression.Length).TrimEnd();

                //Remove rest
                string xRest = "";

                // For "_Expression(If(a, b, c))" the remaining text is "If(a, b, c))", so dropping
                // the final character leaves "If(a, b, c)".
                if (xValue.EndsWith(")"))
                {
                    //Only brackets
                    xValue = xValue.Substring(0, xValue.Length - 1);
                }
                else
                {
                    //Is there more than one remaining expression expression?
                    //_Expression(asdfasdf) asdfasdf asdfasdf
                    int jJumpToPosition = xValue.LastIndexOf(")");
                    // With "_Expression(x) tail" the remaining text is "x) tail" and the last ")"
                    // is at index 1. That gives xRest = " tail" and xValue = "x", and the rest is
                    // later appended to the result unevaluated. An index of zero or less is
                    // reported as a missing closing bracket.
                    if (jJumpToPosition <= 0)
                    {
                        errorMessage = ValidateFilterError(queryMainDetails, filterExpression, "Expression is missing closing bracket", false);
                        return false;
                    }
                    xRest = Strings.MidZ(xValue, jJumpToPosition + 1, xValue.Length);
                    xValue = Strings.MidZ(xValue, 0, jJumpToPosition);
                }

                // The text is kept as it was before placeholder resolution, because the cast retry
                // rebuilds it from this original instead of from the resolved value.
                string jOriginalValue = xValue;
                //If contains note
                if (xValue.Contains("{@") && xValue.Contains("}"))
                {
                    // xValue is passed by reference so the resolver can rewrite the "{@...}"
                    // placeholders in place before parsing.
                    galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, ref xValue, true, true);
                    // When the resolved text is a quoted "{=...}" block, any double quotes inside
                    // the block are removed while the surrounding quotes stay.
                    if (xValue.StartsWith("\"{=") && xValue.EndsWith("}\"") && galrarix.Library.Strings.FindBlock("{=", "}", ref xValue, out string jMiddleValue, out string jRestValue))
                    {
                        if (jMiddleValue.Contains("\""))
                        {
                            var jNewStr = jMiddleValue.Replace("\"", "");
                            xValue = xValue.Replace(jMiddleValue, jNewStr);
                        }
                    }
                }
                // The trailing text is resolved only for "{%...}" placeholders, and it is never
                // parsed by the evaluator.
                if (xRest.Contains("{%") && xRest.Contains("}"))
                {
                    galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, ref xRest, true, false);
                }

                // This check runs on the text after resolution, so the functions named in
                // substituted values are checked as well. A failure returns the access-denied
                // message without evaluating anything.
                if (!Library.Filter.ExpressionAccessIsSafe(xValue))
                {
                    errorMessage = ValidateFilterError(queryMainDetails, filterExpression, "ERROR: Access denied to these functions", false);
                    return false;
                }

                // The shared evaluation objects carry the current query item into this parse, and
                // their result is cleared first so no value from an earlier call carries over.
                _evalSharedObjects.queryItem = queryItem;
                _evalSharedObjects.result = null;

                try
                {
                    _evalResult = _evaluator.Parse(xValue);
                    // The evaluated value is formatted as a string and the unevaluated trailing
                    // text is appended unchanged.
                    result = Strings.FormatObject(_evalResult.value) + xRest;
                }
                catch (Exception e)
                {
                    // A literal <null> is quoted and parsed again. Any doubled quotes created by
                    // the replace are collapsed first.
                    if (xValue.Contains("<null>"))
                    {
                        xValue = xValue.Replace("<null>", "\"<null>\"").Replace("\"\"<null>\"\"", "\"<null>\"");
                        // For example, "If(x = <null>, 1, 2)" becomes "If(x = "<null>", 1, 2)"
                        // before this second parse. An exception from this parse goes to the outer
                        // handler.
                        _evalResult = _evaluator.Parse(xValue);
                        result = Strings.FormatObject(_evalResult.value) + xRest;
                        return true;
                    }

                    // For cast or String/Number errors, each "{@...}" placeholder is wrapped as
                    // Val("{@...}") so it is treated as a number, and the text is resolved again.
                    // If this retry throws, the outer handler reports it. If the error matches
                    // neither the <null> branch nor this one, an error is reported.
                    if (e.Message.Contains("cast object") || e.Message.ToLower().Contains("String and Number".ToLower()))
                    {
                        // For example, "{@/_A} > 0" becomes "Val("{@/_A}") > 0". The later
                        // replacements remove quotes that end up doubled when a placeholder was
                        // already quoted. Note that every "}" in the text is rewritten, not only
                        // the ones that close placeholders.
                        var jMasterTemp = jOriginalValue.Replace("{@", "Val(\"{@").Replace("}", "}\")").Replace("\"Val(\"{", "Val(\"{").Replace("\"\"{", "\"{").Replace("}\"\")", "}\")").Replace("}\"\"", "}\"");
                        // The rebuilt text is resolved again, because it comes from the original
                        // that was kept before the first resolution.
                        galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, ref jMasterTemp, true, true);

                        // The trailing text is resolved a second time here, so any "{%...}"
                        // placeholders that the first pass left in it are handled.
                        if (xRest.Contains("{%") && xRest.Contains("}"))
                        {
                            galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, ref xRest, true, false);
                        }

                        _evalResult = _evaluator.Parse(jMasterTemp);
                        var jTemp = Strings.FormatObject(_evalResult.value);

                        xValue = jMasterTemp;
                        result = jTemp + xRest;
                    }
                    else
                    {
                        // Errors that fit neither retry case are reported with the evaluator's
                        // message appended after "Expression error: ".
                        errorMessage = ValidateFilterError(queryMainDetails, filterExpression, "Expression error: " + e.Message, false);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // This catches failures from the text handling, the resolvers, and both retry
                // parses, and reports them in the same form as the inner error.
                errorMessage = ValidateFilterError(queryMainDetails, filterExpression, "Expression error: " + e.Message, false);
                return false;
            }
        }
        #endregion
    }
}
