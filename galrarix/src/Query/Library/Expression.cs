/*
 * Rewrites expression text in three ways: it fills in system and user placeholders that start with
 * "{_", translates output-column references between their stored unique-code form and a form shown
 * to the user, and evaluates "_Expression(...)" text into a value. ResolveFilter first unpacks any
 * "_@x" encrypted blocks. It then runs named-filter tag resolution and hands the inner code to an
 * Eval.Evaluator that shares the query item and core through ProcessEvalSharedObjects. The display
 * methods are a pair: ParseBufferForDisplay turns "{uniqueCode}" tags into the tags built by
 * OutputDisplayTag, and ParseBufferFromDisplay maps them back. Most methods catch their own
 * exceptions and return an unchanged or fallback string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace galrarix.Query.Library
{
    /// <summary>
    /// Provides support for resolving @Expression tags.
    /// </summary>
    public static class Expression
    {
        /////////// ---------------------------------------------------------
        /// <summary>
        /// Resolves the special tags.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="passResolver">The pass resolver.</param>
        /// <param name="queryItem">The query item.</param>
        /// <param name="userSessionID">The user session ID.</param>
        /// <returns></returns>
        public static string ResolveSpecialTags(string expression, galrarix.Library.Resolver passResolver, galrarix.Query.Command.Item queryItem, Guid userSessionID)
        {
            // Every tag handled below starts with "{_", so any text without that marker is
            // returned untouched and no resolver or session is needed.
            if (expression.Contains("{_") == false)
            {
                return expression;
            }

            if (expression.Contains("{_System.Rest.") == true)
            {
                if (expression.Contains("{_System.Rest.URL}") == true)
                {
                    // The external REST URL is taken from the environment service only when that
                    // service is active and has a service item. An empty value falls through to
                    // the fixed local default below.
                    string restURL = "";

                    if (galrarix.Client.Settings.EnvironmentService.active == true && galrarix.Client.Settings.EnvironmentService.serviceItem != null)
                    {
                        restURL = galrarix.Client.Settings.EnvironmentService.serviceItem.restServiceExternalURL;
                    }
                    if (restURL.Length == 0)
                    {
                        restURL = "http://localhost/mdService1Rest/";
                    }

                    expression = expression.Replace("{_System.Rest.URL}", restURL);
                }
                // The session placeholder is filled from the userSessionID argument, not from a
                // resolver, so it works even when no query item or resolver is given.
                if (expression.Contains("{_System.Rest.Usid}") == true)
                {
                    expression = expression.Replace("{_System.Rest.Usid}", userSessionID.ToString());
                }
            }

            if (expression.Contains("{_User.") == true)
            {
                // Any exception in the user block ends it silently. Tags replaced before the
                // failure keep their values, because expression is reassigned after each step, and
                // the remaining "{_User." tags are left in the text.
                try
                {
                    galrarix.Library.Resolver resolver = null;

                    // A resolver built from the query item takes precedence; passResolver is used
                    // only when queryItem is null.
                    if (queryItem != null)
                    {
                        resolver = new galrarix.Library.Resolver(queryItem);
                    }
                    else
                    {
                        resolver = passResolver;
                    }

                    if (expression.Contains("{_User.Token}") == true)
                    {
                        expression = expression.Replace("{_User.Token}", galrarix.Server.User.List.UserTokenCreate(resolver._userSession, resolver._userSession.user.password, 2000));
                    }
                    if (expression.Contains("{_User.Language}") == true)
                    {
                        // An empty language code is replaced by "en", so the tag never resolves to
                        // an empty string.
                        expression = expression.Replace("{_User.Language}", resolver._userSession.language.code.Length == 0 ? "en" : resolver._userSession.language.code);
                    }
                    if (expression.Contains("{_User.Code}") == true)
                    {
                        expression = expression.Replace("{_User.Code}", resolver._userSession.user.code);
                    }
                    if (expression.Contains("{_User.Name}") == true)
                    {
                        expression = expression.Replace("{_User.Name}", resolver._userSession.user.code);
                    }
                    if (expression.Contains("{_User.Description}") == true)
                    {
                        expression = expression.Replace("{_User.Description}", resolver._userSession.user.description);
                    }
                    if (expression.Contains("{_User.Email}") == true)
                    {
                        expression = expression.Replace("{_User.Email}", resolver._userSession.user.email);
                    }

                    if (expression.Contains("{_User.Group.Email}") == true)
                    {
                        // A user without a group still has the tag removed, by replacing it with
                        // an empty string rather than leaving the raw placeholder behind.
                        if (resolver._userSession.user.group != null)
                        {
                            expression = expression.Replace("{_User.Group.Email}", resolver._userSession.user.group.email);
                        }
                        else
                        {
                            expression = expression.Replace("{_User.Group.Email}", "");
                        }
                    }
                }
                catch
                {

                }

            }


            return expression;
        }

        /////////// ---------------------------------------------------------
        /// <summary>
        /// Converts an 'output' item 'code' into an @Expression tag.
        /// </summary>
        /// <param name="queryItem">The query item.</param>
        /// <param name="outputItem">The output item.</param>
        /// <param name="previousRow">if set to <c>true</c> the tag refers to the previous row.</param>
        /// <param name="codePathModeOnly">if set to <c>true</c> [code path mode only].</param>
        /// <returns></returns>
        public static string OutputDisplayTag(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.OutputItem outputItem, bool previousRow, bool codePathModeOnly )
        {
            // Builds the tag that ParseBufferForDisplay and ParseBufferFromDisplay substitute for
            // output references. Code-path mode always uses the description from
            // Output.GetDescription. Otherwise a named output uses "{%name}", and an unnamed one
            // falls back to the description.
            try
            {
                if (codePathModeOnly == true)
                {
                    // A previous-row reference gets a "Previous:" prefix inside the braces. For
                    // example, a description D gives "{Previous:D}" rather than "{D}".
                    if (previousRow == true)
                    {
                        return "{Previous:" + Query.Library.Output.GetDescription(queryItem, outputItem, true) + "}";

                    }

                    return "{" + Query.Library.Output.GetDescription(queryItem, outputItem, true) + "}";
                }
                else
                {
                    if (previousRow == true)
                    {
                        // Named outputs get a "%" marker, so "{%Total}" and "{%Previous:Total}"
                        // are told apart from code-path tags such as "{D}".
                        if (outputItem.name.Length > 0)
                        {
                            return "{%Previous:" + outputItem.name + "}";
                        }
                        else
                        {
                            //use unique CODE PATH instead
                            return "{Previous:" + Query.Library.Output.GetDescription(queryItem, outputItem, true) + "}";
                        }
                    }

                    if (outputItem.name.Length > 0)
                    {
                        return "{%" + outputItem.name + "}";
                    }
                    else
                    {
                        //use unique CODE PATH instead
                        return "{" + Query.Library.Output.GetDescription(queryItem, outputItem, true) + "}";
                    }
                }
            }
            catch (Exception e1)
            {
                // On failure the error is logged and an empty tag is returned, so callers replace
                // with or search for "" instead of crashing.
                galrarix.Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, e1.Message);
                return "";
            }
        }


        /// <summary>
        /// Converts an expression buffer into a string that is formatted for displaying to the user.
        /// </summary>
        /// <param name="queryItem">The query item.</param>
        /// <param name="expressionItem">The buffer.</param>
        /// <returns></returns>
        public static string ParseBufferForDisplay(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Expression expressionItem)
        {
            // Output tags are swapped before line endings are normalised, so the tag text itself
            // is never affected by the newline rewriting.
            try
            {
                string buffer = expressionItem.buffer;

                foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items)
                {
                    // Once no "{" remains, no later output item can match, so the loop stops
                    // early.
                    if (buffer.Contains("{") == false)
                    {
                        break;
                    }


                    // GetUniqueCode gives the stored form of the reference. Both the current-row
                    // and "Previous:" forms are replaced with display tags built in code-path
                    // mode, with a null query item.
                    string uniqueIDString = Query.Library.Output.GetUniqueCode(outputItem, queryItem.output, false);

                    buffer = buffer.Replace("{" + uniqueIDString + "}", OutputDisplayTag(null, outputItem, false, true));
                    buffer = buffer.Replace("{Previous:" + uniqueIDString + "}", OutputDisplayTag(null, outputItem, true, true));

                }

                //Replace all return carriage style
                buffer = buffer.Replace("\r\n", "{_cr}");
                // Both two-character line endings are parked as a "{_cr}" marker first, so the
                // single-character replacements below do not split them. For example, "a\r\nb\nc"
                // becomes "a{_cr}b\nc", then "a{_cr}b\r\nc", then "a\r\nb\r\nc".
                buffer = buffer.Replace("\n\r", "{_cr}");
                buffer = buffer.Replace("\r", "\r\n");
                buffer = buffer.Replace("\n", "\r\n");
                buffer = buffer.Replace("{_cr}", "\r\n");

                return buffer.Trim();
            }
            catch (Exception e1)
            {
                galrarix.Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, e1.Message);
                // If anything fails, the stored buffer is shown unchanged rather than a partly
                // converted one.
                return expressionItem.buffer;
            }
        }

        /// <summary>
        /// Converts buffer string back from displaying.
        /// </summary>
        /// <param name="queryItem">The query item.</param>
        /// <param name="expressionItem">The expression item.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public static string ParseBufferFromDisplay(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Expression expressionItem, string buffer)
        {
            try
            {
                // This reverses ParseBufferForDisplay. It must build the display tags with the
                // same arguments, code-path mode and a null query item, so the strings match
                // exactly and turn back into "{uniqueCode}" and "{Previous:uniqueCode}".
                foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items)
                {
                    if (buffer.Contains("{") == false)
                    {
                        break;
                    }


                    string uniqueIDString = Query.Library.Output.GetUniqueCode(outputItem, queryItem.output, false);

                    buffer = buffer.Replace(OutputDisplayTag(null, outputItem, false, true), "{" + uniqueIDString + "}");
                    buffer = buffer.Replace(OutputDisplayTag(null, outputItem, true, true), "{Previous:" + uniqueIDString + "}");

                }
                return buffer.Trim();
            }
            catch (Exception e1)
            {
                galrarix.Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, e1.Message);
                // On failure it returns the stored buffer from the expression item, not the edited
                // buffer passed in, so a bad conversion leaves the saved value as it was.
                return expressionItem.buffer;
            }
        }

        /// <summary>
        /// Resolves the expression item.
        /// </summary>
        /// <param name="queryItem">The query item.</param>
        /// <param name="buffer">The expression item.</param>
        /// <returns></returns>
        public static string ResolveFilter(galrarix.Query.Command.Item queryItem, string buffer )
        {
            // Convenience overload that resolves without a core object. The shared evaluator
            // objects then carry a null core.
            return ResolveFilter(null, queryItem, buffer);
        } 

        /// <summary>
        /// Resolves the @Expression tag.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="queryItem">The query item.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public static string ResolveFilter(galrarix.Core core, galrarix.Query.Command.Item queryItem, string buffer)
        {
            // Null or empty input becomes an empty string, so callers can concatenate the result
            // without checks.
            if (buffer == null || buffer.Length == 0)
            {
                return "";
            }

            try
            {
                // Buffers of nine characters or fewer skip the encrypted-block search.
                if (buffer.Length > 9)
                {
                    if (buffer.Contains("_@x") == true)
                    {
                        try
                        {
                            // Each pass unpacks at most one block of each kind, and the loop is
                            // capped at 100 passes. It stops as soon as no "_@x" marker remains,
                            // including markers uncovered by a decrypted value.
                            for (int ii = 0; ii < 100; ii++)
                            {
                                //TDesP
                                if (galrarix.Library.Strings.FindBlock("_@xTDesP[", "]@", ref buffer, out string blockValue, out string inlineValue) == true)
                                {
                                    // A decrypted value that is itself an expression is resolved
                                    // recursively before being put back, so the outer buffer
                                    // receives the computed result.
                                    inlineValue = galrarix.Library.Data.DecryptPrivate_xTDesP((string)blockValue);

                                    if (inlineValue.StartsWith("_Expression(") == true)
                                    {
                                        inlineValue = ResolveFilter(core, queryItem, inlineValue);
                                    }

                                    buffer = buffer.Replace(blockValue, inlineValue);
                                }


                                //_@xEncS1[XXX]@ 
                                if (galrarix.Library.Strings.FindBlock("_@xEncS1[", "]@", ref buffer, out blockValue, out inlineValue) == true)
                                {
                                    // This block kind is decrypted with the current process ID,
                                    // unlike the one above.
                                    inlineValue = galrarix.Library.Data.DecryptPrivate_xEncS1((string)blockValue, galrarix.App.processID);

                                    if (inlineValue.StartsWith("_Expression(") == true)
                                    {
                                        inlineValue = ResolveFilter(core, queryItem, inlineValue);
                                    }

                                    buffer = buffer.Replace(blockValue, inlineValue);
                                }


                                if (buffer.Contains("_@x") == false)
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                }


                // Only text beginning with "_Expression(" is evaluated; anything else is returned
                // after block unpacking alone.
                if (buffer.StartsWith("_Expression(") == true)
                {
                    // Named filter tags of the form "{@...}" are resolved in place first, so the
                    // evaluator sees values rather than tags.
                    if (buffer.Contains("{@") == true && buffer.Contains("}") == true)
                    {
                        //try to resolve tags regardless
                        Query.Library.Filter.NamedFilterResolver(queryItem, ref buffer, true, true);
                    }

                    string parse = buffer.Trim();

                    // Since the buffer starts with the marker, exprPositionAt is 0 here. That
                    // makes expression the whole trimmed text and exprCode everything after
                    // "_Expression(".
                    int exprPositionAt = parse.IndexOf("_Expression(");
                    string expression = galrarix.Library.Strings.MidZ(parse, exprPositionAt, parse.Length).Trim();
                    string exprCode = galrarix.Library.Strings.MidZ(parse, exprPositionAt + "_Expression(".Length, parse.Length).Trim();


                    string optionalLeftovers = "";
                    //Pluck out leftover '.toString()' value
                    if (exprCode.EndsWith(")") == true)
                    {
                        exprCode = galrarix.Library.Strings.MidZ(exprCode, 0, exprCode.Length - 1);
                    }
                    else
                    {
                        int rPositionClose = exprCode.LastIndexOf(")");
                        if (rPositionClose > 0 )
                        {
                            optionalLeftovers = galrarix.Library.Strings.MidZ(exprCode, rPositionClose + 1, exprCode.Length);
                            exprCode = galrarix.Library.Strings.MidZ(exprCode, 0, rPositionClose);
                        }
                    }



                    // A new evaluator is built on every call. ProcessEvalSharedObjects passes the
                    // query item and core to the environment functions that expressions can call.
                    Eval.Evaluator eval = new Eval.Evaluator(galrarix.Eval.eParserSyntax.Legacy_mdDatagrid, false);

                    ProcessEvalSharedObjects processEval = new ProcessEvalSharedObjects();
                    processEval.queryItem = queryItem;
                    processEval.core = core;


                    eval.AddEnvironmentFunctions(processEval);

                    try
                    {
                        // When Filter.ExpressionAccessIsSafe rejects the code, the expression text
                        // is replaced by an access-denied message and is not evaluated.
                        if (Query.Library.Filter.ExpressionAccessIsSafe(exprCode) == false)
                        {
                            parse = parse.Replace(expression, "ERROR: Access denied to these functions");
                        }
                        else
                        {
                            Eval.Evaluator.Item result = eval.Parse(exprCode);

                            //Add back stripped of optional R or L text pieces.
                            string formattedValue = galrarix.Library.Strings.FormatObject(result.value, true) + optionalLeftovers;
                            // Because expression covers the whole trimmed text, the returned
                            // string is the formatted value followed by any leftovers, for example
                            // "3 kg".
                            parse = parse.Replace(expression, formattedValue);
                        }
                    }
                    catch
                    {
                        // An evaluation error returns the buffer after block unpacking and tag
                        // resolution, not the untouched input.
                        return buffer;
                    }

                    return parse;
                }
                else
                {
                    return buffer;
                }
            }
            catch
            {
                // Any other failure also returns the buffer in whatever state it had reached.
                return buffer;
            }
        }

       
    }
}
