using System;
using System.Linq;

using galrarix.Library;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {

        #region Standard SQL Build Functions 


        /// <summary>
        /// Appends the join clause of one table to sqlFrom at most once. Both the exact text
        /// already in _sql.from and the normalised keys in joinAlreadyDoneHashBuffer are checked,
        /// so the same join reached through several outputs is written a single time.
        /// joinAlreadyDoneHashBuffer and joinBracketsCount are ref values the caller carries across
        /// calls. The first gains one key per line for each new join. The second counts the ')'
        /// characters appended while joinBracketsRequired is true.
        /// </summary>
        public void BuildSqlSectionFromTableJoin(TableItem sqlTableItem, ref string sqlFrom, ref string joinAlreadyDoneHashBuffer, ref int joinBracketsCount, bool joinBracketsRequired)
        {

            // A table without details, or whose join template is empty, adds nothing and leaves
            // every ref value unchanged.
            if (sqlTableItem.tableItem == null || sqlTableItem.tableItem.sql.join.Length == 0)
            {
                return;
            }

            // The alias token is substituted before the resolver runs. With alias J002,
            // '{_Table.Alias}.ID' reaches Parse as 'J002.ID'.
            string joinBuffer = sqlTableItem.tableItem.sql.join.Replace("{_Table.Alias}", sqlTableItem.alais);

            // The shared resolver is pointed at this table before Parse, and the field still
            // points at this table after the method returns.
            _resolver._tableItem = sqlTableItem.tableItem;

            // Only a template that still holds a '{' goes through the resolver, so plain join text
            // skips parsing.
            if (joinBuffer.Contains("{")==true)
            {
                _resolver.Parse(ref joinBuffer);

                // Any '{_' tokens still present after Parse are filled from the table item. Both
                // the 'Orginal' and the 'Original' spellings are accepted for name and schema.
                if (joinBuffer.Contains("{_")==true)
                {
                    joinBuffer = joinBuffer.Replace("{_Table.Alias}", sqlTableItem.alais);
                    joinBuffer = joinBuffer.Replace("{_Table.SQL.Name}", sqlTableItem.tableItem.sql.name);
                    joinBuffer = joinBuffer.Replace("{_Table.SQL.Orginal.Name}", sqlTableItem.tableItem.sql.orginal.name);
                    joinBuffer = joinBuffer.Replace("{_Table.SQL.Original.Name}", sqlTableItem.tableItem.sql.orginal.name);
                    joinBuffer = joinBuffer.Replace("{_Table.SQL.Orginal.Schema}", sqlTableItem.tableItem.sql.orginal.schema);
                    joinBuffer = joinBuffer.Replace("{_Table.SQL.Original.Schema}", sqlTableItem.tableItem.sql.orginal.schema);
                }
            }

            // A join whose exact text is already in _sql.from is skipped. The check reads the
            // Builder's FROM buffer, not the sqlFrom argument.
            if (_sql.from.Contains(joinBuffer) == false)
            {
                // The key is the join text after GroomWhiteSpace, lower-cased, so two templates
                // that differ only in capitalisation give the same key.
                string joinTidyHash = galrarix.Library.Strings.GroomWhiteSpace(joinBuffer).ToLower();

                // The buffer holds one key per line, and the test is a substring search over the
                // whole buffer.
                if (joinAlreadyDoneHashBuffer.Contains(joinTidyHash) == false)
                {
                    joinAlreadyDoneHashBuffer = joinAlreadyDoneHashBuffer + joinTidyHash + Environment.NewLine;

                    // In bracketed mode each new join is closed with ')' and counted. After n new
                    // joins, sqlFrom carries n more closing brackets and joinBracketsCount has
                    // risen by n.
                    if (joinBracketsRequired == true)
                    {
                        joinBracketsCount = joinBracketsCount + 1;

                        // A newline goes first only when sqlFrom does not already end in a line
                        // break. Each join then starts on its own line with no blank line before
                        // it.
                        if (sqlFrom.EndsWith("\n") || sqlFrom.EndsWith("\r"))
                        {
                            sqlFrom = sqlFrom + joinBuffer + ")" + Environment.NewLine;
                        }
                        else
                        {
                            sqlFrom = sqlFrom + Environment.NewLine + joinBuffer + ")" + Environment.NewLine;
                        }
                    }
                    else
                    {

                        // In unbracketed mode the join text itself gets a trailing line break, so
                        // the next appended join also starts on a new line.
                        if (joinBuffer.EndsWith("\r") == false && joinBuffer.EndsWith("\n") == false)
                        {
                            joinBuffer = joinBuffer + Environment.NewLine;
                        }

                        if (sqlFrom.EndsWith("\n") || sqlFrom.EndsWith("\r"))
                        {
                            sqlFrom = sqlFrom + joinBuffer;
                        }
                        else
                        {
                            sqlFrom = sqlFrom + Environment.NewLine + joinBuffer;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Turns an output's SQL-override expression into SQL column text. Output references in
        /// braces are replaced by the quoted SQL names of the referenced fields. The result is run
        /// through the galrarix evaluator in Table syntax, and a bare name is then qualified with
        /// J001. Any exception inside the try gives the SQL literal 'Error' and sets no status.
        /// </summary>
        public string BuildSqlSectionSelectExpession(string expression, int outputIndex)
        {
            // Each call builds its own evaluator and shared-objects instance. The query item and
            // outputIndex given to the environment functions therefore belong to this output only.
            galrarix.Eval.Evaluator evaluator = new galrarix.Eval.Evaluator(Eval.eParserSyntax.Table, false);

            ProcessEvalSharedObjects new_paresEnv = new ProcessEvalSharedObjects();
            string columnAlias = "";

            try
            {
                new_paresEnv.queryItem = _queryItem;
                new_paresEnv.outputIndex = outputIndex;

                evaluator.AddEnvironmentFunctions(new_paresEnv);

                // Only an expression holding '{' is scanned for output references. The loop also
                // stops once the substitutions have removed every '{'.
                if (expression.Contains("{") == true)
                {
                    int outputIndex2 = -1;
                    foreach (galrarix.Query.Command.OutputItem outputItem2 in _queryItem.output.items)
                    {
                        if (expression.Contains("{") == false)
                        {
                            break;
                        }

                        outputIndex2++;
                        // Each output can be named by two codes, GetUniqueCode with true and with
                        // false, and either form in braces is replaced.
                        string outputCode1 = "{" + galrarix.Query.Library.Output.GetUniqueCode(outputItem2, _queryItem.output, true) + "}";
                        string outputCode2 = "{" + galrarix.Query.Library.Output.GetUniqueCode(outputItem2, _queryItem.output, false) + "}";

                        if (expression.Contains(outputCode1) == true || expression.Contains(outputCode2) == true)
                        {
                            galrarix.Query.Command.Objects.ItemDetails outputItemDetails = outputItem2.details as galrarix.Query.Command.Objects.ItemDetails;

                            // The replacement starts from the referenced field's SQL name. If the
                            // details are not ItemDetails, the 'as' cast yields null, this line
                            // throws, and the result is 'Error'.
                            columnAlias = outputItemDetails.field.sql.name;

                            // A field with no SQL name that is the product's active super field
                            // takes its current value from the query filter instead. That value is
                            // passed through QuoteProtect and prefixed with _sqlUnicodeN, so it
                            // becomes a string literal.
                            if (columnAlias.Length == 0 && _queryMainDetails.product.superField.active == true && outputItemDetails.field.code.Equals(_queryMainDetails.product.superField.item.code) == true)
                            {
                                columnAlias = _queryItem.filter.FindCodePathValue(_queryMainDetails.product.superField.item.code, 0, 0, "");
                                columnAlias = _sqlUnicodeN + galrarix.Library.Data.QuoteProtect(columnAlias, "'");
                            }

                            // BuildSqlFieldAlais rewrites the name in place from the field's
                            // details.
                            BuildSqlFieldAlais(ref columnAlias, outputItemDetails);

                            // Line breaks become spaces because the name is about to be embedded
                            // in a one-line string literal of the evaluator expression.
                            columnAlias = columnAlias.Replace("\n", " ").Replace("\r", " ");

                            // An embedded double quote would end the evaluator string early, so
                            // each one is spliced out as '" + Chr(34) + "'. Once wrapped in quotes
                            // below, a name a"b becomes "a" + Chr(34) + "b".
                            if (columnAlias.Contains("\"") == true)
                            {
                                columnAlias = columnAlias.Replace("\"", "\" + Chr(34) + \"");
                            }

                            // Both code forms are replaced by the quoted name, so the evaluator
                            // sees the referenced column as a string value instead of a brace
                            // token.
                            expression = expression.Replace(outputCode1, "\"" + columnAlias + "\"");
                            expression = expression.Replace(outputCode2, "\"" + columnAlias + "\"");
                        }
                    }
                }

                // The evaluator's result is formatted back into text, and that text is the SQL for
                // the column.
                columnAlias = galrarix.Library.Strings.FormatObject(evaluator.Parse(expression).value, true);

                // A leftover alias token is bound to J001, the same alias used to qualify bare
                // names below.
                if (columnAlias.Contains("{_") == true)
                {
                    columnAlias = columnAlias.Replace("{_Table.Alias}", "J001");
                }

                // Text with no '(' and no '.', and not starting with a quote, an _sqlUnicodeN
                // quote or '0', is treated as a bare column name. 'Amount' becomes 'J001.Amount'.
                // 'SUM(x)', 'T.Amount', a quoted literal and '0' pass through unchanged.
                if (columnAlias.Contains("(") == false && columnAlias.Contains(".") == false && columnAlias.StartsWith("'") == false && columnAlias.StartsWith(_sqlUnicodeN+"'") == false && columnAlias.StartsWith("0") == false)
                {
                    columnAlias = "J001." + columnAlias;
                }
            }
            catch
            {
                // A failure in substitution or evaluation shows up inside the SQL as the string
                // literal 'Error'. The query item's status is not touched.
                columnAlias = "'Error'";
            }

            return columnAlias;

        }

        /// <summary>
        /// Rebuilds _sql.select for the current query item and reports success. selectMode picks
        /// the column form: full expressions, expressions with ' AS F&lt;n&gt;' (ApplyAlais), or
        /// bare F&lt;n&gt; names (UseAlais). The method also writes back into output items and
        /// their details (data type, sql.field, rank CASE text, dynamic filter index) and, in
        /// series mode, into _sql.from. An exception is recorded in _queryItem.status. A false from
        /// a helper is passed on without setting a status here.
        /// </summary>
        public bool BuildSqlSectionSelect(SelectMode selectMode)
        {
            try
            {

                string outputTextBuffer;

                // Resetting the buffer makes a repeated call replace the previous SELECT text
                // rather than extend it. Every later piece is appended as its own line.
                _sql.select = "SELECT" + Environment.NewLine;

                // The keyword order is SELECT, then SelectDistinct, then TOP, then
                // SelectDistinct2. Each piece comes from BuildSyntax and is written only when it
                // returns non-empty text.
                if (_queryItem.filter.distinct == true)
                {

                    outputTextBuffer = "";

                    if (_platform == Connection.Platform.Other)
                    {
                        // On Teradata and CDataOData, DISTINCT together with a TOP limit is not
                        // written as a keyword. A Detail query is switched to Summary mode
                        // instead, and that change stays on _queryItem after this method.
                        if (IsPlatformCode("Teradata") == true)
                        {
                            if (_queryItem.filter.top > 0)
                            {
                                if (_queryItem.mode == galrarix.Query.QueryMode.Detail || _queryItem.mode == galrarix.Query.QueryMode.Detail)
                                {
                                    _queryItem.mode = galrarix.Query.QueryMode.Summary;
                                }
                            }
                            else
                            {
                                BuildSyntax(Builder.Syntax.SelectDistinct, ref outputTextBuffer, 0, 0);

                                if (outputTextBuffer.Length > 0)
                                {
                                    _sql.select = _sql.select + outputTextBuffer + Environment.NewLine;
                                }
                            }
                        }
                        else if (IsPlatformCode("CDataOData") == true)
                        {
                            if (_queryItem.filter.top > 0)
                            {
                                if (_queryItem.mode == galrarix.Query.QueryMode.Detail || _queryItem.mode == galrarix.Query.QueryMode.Detail)
                                {
                                    _queryItem.mode = galrarix.Query.QueryMode.Summary;
                                }
                            }
                            else
                            {
                                BuildSyntax(Builder.Syntax.SelectDistinct, ref outputTextBuffer, 0, 0);

                                if (outputTextBuffer.Length > 0)
                                {
                                    _sql.select = _sql.select + outputTextBuffer + Environment.NewLine;
                                }
                            }
                        }
                        else
                        {
                            // Every other Other platform code, and every named platform, writes
                            // SelectDistinct whenever distinct is set.
                            BuildSyntax(Builder.Syntax.SelectDistinct, ref outputTextBuffer, 0, 0);

                            if (outputTextBuffer.Length > 0)
                            {
                                _sql.select = _sql.select + outputTextBuffer + Environment.NewLine;
                            }
                        }
                    }
                    else
                    {
                        BuildSyntax(Builder.Syntax.SelectDistinct, ref outputTextBuffer, 0, 0);

                        if (outputTextBuffer.Length > 0)
                        {
                            _sql.select = _sql.select + outputTextBuffer + Environment.NewLine;
                        }
                    }
                }

                // _suppressTop drops the limit from this section even when the filter sets one.
                // The limit is passed to BuildSyntax as its numeric argument, and topPercent picks
                // the percentage template.
                if (_suppressTop == false && _queryItem.filter.top > 0)
                {
                    //Standard Limit

                    outputTextBuffer = "";

                    if (_queryItem.filter.topPercent == true)
                    {
                        BuildSyntax(Builder.Syntax.TopPercentSelect, ref outputTextBuffer, _queryItem.filter.top, 0);
                    }
                    else
                    {
                        BuildSyntax(Builder.Syntax.TopSelect, ref outputTextBuffer, _queryItem.filter.top, 0);
                    }

                    if (outputTextBuffer.Length > 0)
                    {
                        _sql.select = _sql.select + outputTextBuffer + Environment.NewLine;
                    }
                }

                // SelectDistinct2 is a second distinct slot, written after the TOP text.
                if (_queryItem.filter.distinct == true)
                {
                    outputTextBuffer = "";
                    BuildSyntax(Builder.Syntax.SelectDistinct2, ref outputTextBuffer, 0, 0);

                    if (outputTextBuffer.Length > 0)
                    {
                        _sql.select = _sql.select + outputTextBuffer + Environment.NewLine;
                    }
                }

                // One buffer is reused for every column, and each branch below assigns it before
                // it is appended.
                string columnAliasBuffer = "";


                bool forceColumnAlias = false;
                // && binds tighter than ||, so this reads: Oracle, or Other with a Kognitio or
                // Domo code.
                if (_platform == Connection.Platform.Oracle || _platform == Connection.Platform.Other && (IsPlatformCode("Kognitio") || IsPlatformCode("Domo")))
                {
                    forceColumnAlias = true;
                }

                bool applyKinnyMode = false;
                // Kinny mode adds ' AS FF<n>' to columns in the branches where ApplyAlais is not
                // in effect. It applies only on forced-alias platforms with a TOP limit and
                // connection details whose syntexTopSelect is not '!'. For example, Oracle with
                // top 10 and syntexTopSelect 'X' gives output 3 as '<expr> AS FF3' in the default
                // mode.
                if (forceColumnAlias == true && _queryItem.filter.top > 0 && _queryMainDetails.connDetails != null && _queryMainDetails.connDetails.sqlAttributes.syntexTopSelect.Equals("!") == false)
                {
                    applyKinnyMode = true;
                }

                for (int outputIndex = 0; outputIndex < _queryItem.output.items.Count; outputIndex++)
                {
                    galrarix.Query.Command.OutputItem outputItem = _queryItem.output.items[outputIndex];

                    // Expression, DrillLink and SubQuery outputs (no field of their own; _ReadRow
                    // fills them later) select a constant 1, and an output with a SQL override
                    // selects its expression. They still take a column slot, so the F<n> and FF<n>
                    // numbering stays matched to output indexes. A plain column takes the field
                    // section below.
                    if (outputItem.function == Command.OutputFunction.Expression || outputItem.function == Command.OutputFunction.DrillLink || outputItem.function == Command.OutputFunction.SubQuery || (outputItem.function == Command.OutputFunction.None && outputItem.expression != null && outputItem.expression.ContainsSqlOverride() == true))
                    {
                        // An output with a SQL override selects its evaluated expression, or only
                        // F<n> in UseAlais mode, where the expression is not evaluated. DrillLink
                        // and SubQuery outputs, and Expression outputs without an override, go to
                        // the constant branch.
                        if ((outputItem.function == Command.OutputFunction.Expression || outputItem.function == Command.OutputFunction.None) && outputItem.expression != null && outputItem.expression.ContainsSqlOverride() == true)
                        {
                            if (selectMode == SelectMode.UseAlais)
                            {
                                columnAliasBuffer = "F" + outputIndex.ToString();
                            }
                            else
                            {
                                columnAliasBuffer = BuildSqlSectionSelectExpession(outputItem.expression.buffer, outputIndex);

                                if (selectMode == SelectMode.ApplyAlais)
                                {
                                    columnAliasBuffer = columnAliasBuffer + " AS F" + outputIndex.ToString();
                                }
                                else if (applyKinnyMode == true)
                                {
                                    columnAliasBuffer = columnAliasBuffer + " AS FF" + outputIndex.ToString();
                                }
                            }
                        }
                        else
                        {
                            // This is a placeholder column. For output index 4 it reads '1 AS F4'
                            // in ApplyAlais mode, 'F4' in UseAlais mode, '1 AS FF4' under kinny
                            // mode, and '1' otherwise.
                            if (selectMode == SelectMode.ApplyAlais)
                            {
                                columnAliasBuffer = "1 AS F" + outputIndex.ToString();
                            }
                            else if (selectMode == SelectMode.UseAlais)
                            {
                                columnAliasBuffer = "F" + outputIndex.ToString();
                            }
                            else 
                            {
                                if (applyKinnyMode == true)
                                {
                                    columnAliasBuffer = "1 AS FF" + outputIndex.ToString();
                                }
                                else
                                {
                                    columnAliasBuffer = "1";
                                }
                            }

                            // A SubQuery output with output-filter details gets its dynamic filter
                            // value index from its _index as |_index| - 10000. An _index of -10003
                            // gives 3.
                            if (outputItem.function == Command.OutputFunction.SubQuery && outputItem.details != null)
                            {
                                galrarix.Query.Command.Objects.ItemDetails filterItemDetails = outputItem.details as galrarix.Query.Command.Objects.ItemDetails;

                                if (filterItemDetails != null && filterItemDetails.IsOutputFilter() == true)
                                {
                                    filterItemDetails.outputFilter.dynamicColumnCurrentFilterValueIndex = Math.Abs(outputItem._index) - 10000;
                                }
                            }
                        }
                    }
                    else
                    {

                        // Unlike the 'as' casts elsewhere, this is a direct cast. Details of
                        // another type throw, and the whole select build returns false through the
                        // outer catch.
                        galrarix.Query.Command.Objects.ItemDetails outputItemDetails = (galrarix.Query.Command.Objects.ItemDetails)outputItem.details;
                        // The output item takes the field's schema data type here, before any
                        // wrapping is applied.
                        outputItem.dataType = outputItemDetails.field.dataType;

                        // In UseAlais mode the column is just F<n>. The name, placeholder, series,
                        // wrapper and output-filter steps are skipped, and only the output
                        // function, [_SO], rank and alias steps further down apply.
                        if (selectMode == SelectMode.UseAlais)
                        {
                            columnAliasBuffer = "F" + outputIndex.ToString();
                        }
                        else
                        {
                            columnAliasBuffer = outputItemDetails.field.sql.name;

                            // In local cache dataset mode a column is read by its code path in
                            // square brackets, after ReplaceFirst removes a '/', instead of by the
                            // field's SQL name.
                            if (_localCacheDatasetMode == true)
                            {
                                if (outputItem.codePath.StartsWith("/")==true)
                                {
                                    columnAliasBuffer = "[" + galrarix.Library.Strings.ReplaceFirst(outputItem.codePath, "/", "") + "]";
                                }
                                else
                                {
                                    // The try guards the table.parent.parent chain: a null link
                                    // throws and the bracketed code path is used. When that
                                    // product's super field is active, the column becomes the
                                    // quoted placeholder '{?Filter[1].<code>}' instead.
                                    try
                                    {
                                        if (outputItemDetails != null && outputItemDetails.table != null &&
                                            outputItemDetails.table.parent.parent.superField != null && 
                                            outputItemDetails.table.parent.parent.superField.active == true)
                                        {
                                            galrarix.Schema.Product.SuperField superField = outputItemDetails.table.parent.parent.superField;
                                            columnAliasBuffer = "'{?Filter[1]." + superField.item.code +"}'";
                                        }
                                        else
                                        {
                                            columnAliasBuffer = "[" + galrarix.Library.Strings.ReplaceFirst(outputItem.codePath, "/", "") + "]";
                                        }
                                    }
                                    catch
                                    {
                                        columnAliasBuffer = "[" + galrarix.Library.Strings.ReplaceFirst(outputItem.codePath, "/", "") + "]";
                                    }
                                }
                            }

                            // This is the same super-field rule as in
                            // BuildSqlSectionSelectExpession. An empty name on the active super
                            // field becomes its first filter value, quoted and prefixed with
                            // _sqlUnicodeN.
                            if (columnAliasBuffer.Length == 0 && _queryMainDetails.product.superField.active == true && outputItemDetails.field.code.Equals(_queryMainDetails.product.superField.item.code) == true)
                            {
                                columnAliasBuffer = _queryItem.filter.FindCodePathValue(_queryMainDetails.product.superField.item.code, 0, 0, "");
                                columnAliasBuffer = _sqlUnicodeN + galrarix.Library.Data.QuoteProtect(columnAliasBuffer, "'");
                            }

                            // '{?' placeholders in field SQL are resolved for the select context.
                            // Select is 1, and Where, GroupBy and Writeback are 0, so a field's
                            // SQL can test which section it is in. TestMode follows this.testMode,
                            // and Output.Mode becomes the function name in double quotes, such as
                            // "Sum".
                            if (columnAliasBuffer.Contains("{?") == true)
                            {
                                if (columnAliasBuffer.Contains("{?SQL.") == true)
                                {
                                    columnAliasBuffer = columnAliasBuffer.Replace("{?SQL.Section.Select}", "1");
                                    columnAliasBuffer = columnAliasBuffer.Replace("{?SQL.Section.Where}", "0");
                                    columnAliasBuffer = columnAliasBuffer.Replace("{?SQL.Section.GroupBy}", "0");
                                    columnAliasBuffer = columnAliasBuffer.Replace("{?SQL.Section.Writeback}", "0");

                                    if (this.testMode == true)
                                    {
                                        columnAliasBuffer = columnAliasBuffer.Replace("{?SQL.TestMode}", "1");
                                    }
                                    else
                                    {
                                        columnAliasBuffer = columnAliasBuffer.Replace("{?SQL.TestMode}", "0");
                                    }
                                }

                                if (columnAliasBuffer.Contains("{?Output.") == true)
                                {
                                    columnAliasBuffer = columnAliasBuffer.Replace("{?Output.Mode}", "\"" + outputItem.function.ToString() + "\"");
                                }

                            }

                            // A failed alias stops the whole build, and the partly built
                            // _sql.select is left as it is.
                            if (this.BuildSqlFieldAlais(ref columnAliasBuffer, outputItemDetails) == false)
                            {
                                return false;
                            }

                            if (_seriesMode == true)
                            {
                                if (_seriesOutputIndex == outputIndex || (_seriesOutputIndex == -1 && outputIndex == 0 ))
                                {
                                    string seriesField = columnAliasBuffer;
                                    // With no series output chosen, the series field is taken from
                                    // _seriesFieldItemDetails, aliased, instead of from this
                                    // column.
                                    if (_seriesOutputIndex == -1)
                                    {
                                        seriesField = _seriesFieldItemDetails.field.sql.name;
                                        BuildSqlFieldAlais(ref seriesField, _seriesFieldItemDetails);
                                    }

                                    string seriesFieldBuffer = seriesField;
                                    // A date output without its own calc attribute borrows the
                                    // series field's calc when both are dates. The borrowed calc
                                    // stays on outputItem.attributes and is used by
                                    // BuildSqlOutputFunction below.
                                    if (outputItem.attributes.calc.Length == 0 && _seriesFieldItem != null && _seriesFieldItem.attributes.calc.Length > 0)
                                    {
                                        if (_seriesFieldItemDetails.field.dataTypeBase == Schema.Field.CalDataTypeBase.Date && galrarix.Query.Library.Output.GetDataTypeBase(outputItem) == Schema.Field.CalDataTypeBase.Date)
                                        {
                                            outputItem.attributes.calc = _seriesFieldItem.attributes.calc;
                                        }
                                    }

                                    // The output function is applied with SelectMode.None to a
                                    // copy of the series field. seriesField itself keeps the
                                    // unwrapped text for the FROM search below.
                                    BuildSqlOutputFunction(ref seriesFieldBuffer, outputItem, Builder.SelectMode.None);

                                    // A series field not qualified with 'J001.' is looked up in
                                    // the FROM text to find the J001 column it is joined on. The
                                    // FROM text is first made one line, with tabs and line breaks
                                    // turned into spaces and space runs reduced.
                                    if (seriesField.Contains("J001.") == false)
                                    {
                                        string eval = _sql.from.Replace("\n", " ");
                                        eval = eval.Replace("\r", " ");
                                        eval = eval.Replace("\t", " ");
                                        eval = eval.Replace("   ", " ");
                                        eval = eval.Replace("  ", " ");

                                        // The search ignores case. A match at position 0 counts
                                        // the same as no match and sets _seriesOutputUseWhere.
                                        int ptr3 = eval.ToLower().IndexOf(seriesField.Trim().ToLower());
                                        if (ptr3 > 0)
                                        {
                                            // MidZ cuts a window starting 70 characters before the
                                            // match and 300 characters long. If ' on ' occurs
                                            // before the field inside that window, the window is
                                            // trimmed to start at the last such ' on ', so the
                                            // J001 search begins in the ON clause that mentions
                                            // the field.
                                            string searchLeft = galrarix.Library.Strings.MidZ(eval, ptr3 - 70, 300);

                                            int searchPtr = searchLeft.ToLower().IndexOf(seriesField.Trim().ToLower());

                                            int startOfJoinField = galrarix.Library.Strings.MidZ(searchLeft, 0, searchPtr).ToLower().LastIndexOf(" on ");
                                            if (startOfJoinField > 0)
                                            {
                                                searchLeft = galrarix.Library.Strings.MidZ(searchLeft, startOfJoinField, 1000);
                                            }

                                            string ee4;
                                            string eval2;
                                            // When FindBlock reports a match between 'J001.' and a
                                            // space, its first out value becomes the marker text.
                                            bool eval3 = galrarix.Library.Strings.FindBlock("J001.", " ", ref searchLeft, out eval2, out ee4);
                                            if (eval3 == true)
                                            {
                                                seriesFieldBuffer = eval2;
                                            }
                                            else
                                            {
                                                // If no block after 'J001.' is found, one after
                                                // 'J001' without the dot is tried. With neither,
                                                // seriesFieldBuffer keeps the function-applied
                                                // field.
                                                string eval4;
                                                string eval5;
                                                bool eval6 = galrarix.Library.Strings.FindBlock("J001", " ", ref searchLeft, out eval5, out eval4);
                                                if (eval6 == true)
                                                {
                                                    seriesFieldBuffer = eval5;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A series field that cannot be located in FROM sets
                                            // _seriesOutputUseWhere, and the marker is still
                                            // replaced with the field text.
                                            _seriesOutputUseWhere = true;
                                        }
                                    }

                                    // string.Replace substitutes every marker occurrence in
                                    // _sql.from.
                                    _sql.from = _sql.from.Replace("/*_RootSeriesField_*/", seriesFieldBuffer);
                                }
                                // For the series output itself, the same FROM search runs on this
                                // column's text, with no plain 'J001' fallback. The column is then
                                // read from J00X.SC1.
                                if (_seriesOutputIndex == outputIndex)
                                {

                                    string replaceWith = columnAliasBuffer;

                                    if (columnAliasBuffer.Contains("J001.") == false)
                                    {
                                        string eval = _sql.from.Replace("\n", " ");
                                        eval = eval.Replace("\r", " ");
                                        eval = eval.Replace("\t", " ");
                                        eval = eval.Replace("   ", " ");
                                        eval = eval.Replace("  ", " ");

                                        int ptr3 = eval.ToLower().IndexOf(columnAliasBuffer.Trim().ToLower());
                                        if (ptr3 > 0)
                                        {
                                            string searchLeft = galrarix.Library.Strings.MidZ(eval, ptr3 - 70, 300);

                                            int searchPtr = searchLeft.ToLower().IndexOf(columnAliasBuffer.Trim().ToLower());

                                            int startOfJoinField = galrarix.Library.Strings.MidZ(searchLeft, 0, searchPtr).ToLower().LastIndexOf(" on ");
                                            if (startOfJoinField > 0)
                                            {
                                                searchLeft = galrarix.Library.Strings.MidZ(searchLeft, startOfJoinField, 1000);
                                            }

                                            string ee4;
                                            string eval2;
                                            bool eval3 = galrarix.Library.Strings.FindBlock("J001.", " ", ref searchLeft, out eval2, out ee4);
                                            if (eval3 == true)
                                            {
                                                replaceWith = eval2;
                                            }
                                        }
                                        else
                                        {
                                            _seriesOutputUseWhere = true;
                                        }
                                    }
                                    // Any marker still in _sql.from is replaced with the located
                                    // J001 column, or with the column text.
                                    _sql.from = _sql.from.Replace("/*_RootSeriesField_*/", replaceWith);

                                    // A date output keeps its own value and falls back to J00X.SC1
                                    // when it is NULL, using each platform's null function. MsSQL,
                                    // MariaDB and HANA use ISNull, MySQL uses IFNull, Oracle and
                                    // Kognitio use NVL, and Access uses an IIF form. Other
                                    // platforms and non-date outputs read J00X.SC1 directly.
                                    galrarix.Schema.Field.CalDataType dataType = galrarix.Query.Library.Output.GetDataType(outputItem);

                                    if (dataType == Schema.Field.CalDataType.Date || dataType == Schema.Field.CalDataType.Date)
                                    {
                                        if (_platform == Connection.Platform.MsSQL || _platform == Connection.Platform.Other && IsPlatformCode("MariaDB"))
                                        {
                                            columnAliasBuffer = "ISNull(" + columnAliasBuffer + ",J00X.SC1 )";
                                        }
                                        else if (_platform == Connection.Platform.MsAccess)
                                        {
                                            columnAliasBuffer = "IIF(ISNull(" + columnAliasBuffer + "),J00X.SC1 )";
                                        }
                                        else if (_platform == Connection.Platform.MySQL)
                                        {
                                            columnAliasBuffer = "IFNull(" + columnAliasBuffer + ",J00X.SC1 )";
                                        }
                                        else if (_platform == Connection.Platform.Oracle || _platform == Connection.Platform.Other && IsPlatformCode("Kognitio"))
                                        {
                                            columnAliasBuffer = "NVL(" + columnAliasBuffer + ",J00X.SC1 )";
                                        }
                                        else if (_platform == Connection.Platform.Other && IsPlatformCode("HANA") == true)
                                        {
                                            columnAliasBuffer = "ISNull(" + columnAliasBuffer + ",J00X.SC1 )";
                                        }
                                        else
                                        {
                                            columnAliasBuffer = "J00X.SC1";
                                        }
                                    }
                                    else
                                    {
                                        columnAliasBuffer = "J00X.SC1";
                                    }

                                }
                                else if (_seriesOutput2Index == outputIndex)
                                {
                                    columnAliasBuffer = "J00X.SC2";
                                }
                                else if (_seriesOutput3Index == outputIndex)
                                {
                                    columnAliasBuffer = "J00X.SC3";
                                }

                            }

                            // Field wrappers are skipped for text starting with '0', for exactly
                            // 'null', and for the J00X.SC series columns.
                            if (columnAliasBuffer.StartsWith("0") == false && columnAliasBuffer.Equals("null") == false && columnAliasBuffer.StartsWith("J00X.SC") == false)
                            {
                                if (this.BuildSqlFieldWrappers(ref columnAliasBuffer, outputItemDetails, outputItem) == false)
                                {
                                    return false;
                                }
                            }
    
                            // A non-rank output-filter column is made conditional. The column
                            // value is shown only where the output's own filter holds, built as
                            // CASE WHEN or IIF below.
                            if(outputItemDetails.IsOutputFilter() == true && outputItemDetails.IsRank() == false)
                            {
                                string rankingOutputFilter = "";

                                // An _index at or below -10000 marks a dynamic column. An _index
                                // of -10002 selects filter value index 2 before the filter SQL is
                                // built.
                                if(outputItem._index <= -10000)
                                {
                                    if (outputItemDetails.outputFilter != null)
                                    {
                                        outputItemDetails.outputFilter.dynamicColumnCurrentFilterValueIndex = Math.Abs(outputItem._index) - 10000;
                                    }
                                }

                                // The output filter's WHERE text is built into
                                // rankingOutputFilter, and the remaining steps only reshape that
                                // text.
                                this.BuildSqlSectionWhereBasedOnFilters(ref rankingOutputFilter, outputItemDetails.outputFilter, "", false, true);

                                // A filter on the super field arrives as 'J001.=<value>' because
                                // the super field has no column. The 'J001.=' part is removed and
                                // replaced by the super field's current value for this dynamic
                                // index, quoted and prefixed with _sqlUnicodeN, followed by '='.
                                // The test then compares two literals, and '!!' is the value
                                // passed when none is found.
                                if (rankingOutputFilter.StartsWith("J001.=") == true && _queryMainDetails.product.superField.active==true)
                                {
                                    rankingOutputFilter = rankingOutputFilter.Replace("J001.=", "");

                                    string superFieldCode = _queryMainDetails.product.superField.item.code;

                                    rankingOutputFilter = _sqlUnicodeN + galrarix.Library.Data.QuoteProtect(_queryItem.filter.FindCodePathValue(_queryMainDetails.product.superField.item.code, -1, outputItemDetails.outputFilter.dynamicColumnCurrentFilterValueIndex, "!!"), "'") + "=" + rankingOutputFilter;
                                }

                                // An empty filter is replaced by a constant predicate. Given a
                                // first filter value v and a product code other than System, the
                                // column is on ('5=5') when attributes.other contains 'value=v<'
                                // or 'value=v|', and off ('5=1') otherwise. Without such a value,
                                // the output whose _index equals _superFieldActiveOutputIndex is
                                // on ('3=3') and every other output is off ('3=1').
                                if (rankingOutputFilter.Length == 0)
                                {
                                    string singleSuperFieldValue = "";
                                    if (_queryItem.filter.items.Count >= 1 && _queryItem.productCode.Equals("System") == false)
                                    {
                                        singleSuperFieldValue = _queryItem.filter.items[0].items[0].value.ToString();
                                    }

                                    if (singleSuperFieldValue.Length > 0)
                                    {
                                        if (outputItem.attributes.other.Contains("value=" + singleSuperFieldValue + "<") == true || outputItem.attributes.other.Contains("value=" + singleSuperFieldValue + "|") == true)
                                        {
                                            rankingOutputFilter = "5=5";
                                        }
                                        else
                                        {
                                            rankingOutputFilter = "5=1";
                                        }
                                    }
                                    else if (outputItem._index == _superFieldActiveOutputIndex)
                                    {
                                        rankingOutputFilter = "3=3";
                                    }
                                    else
                                    {
                                        rankingOutputFilter = "3=1";
                                    }
                                }

                                // Sum, Average, Minimum and Maximum get NULL outside the filter,
                                // and SQL aggregates ignore NULL. MsAccess, Excel, CSV and FoxPro
                                // use IIF, and every other platform uses CASE WHEN. A
                                // whitespace-only filter turns the column into the constant 0.
                                switch (outputItem.function)
                                {
                                    case galrarix.Query.Command.OutputFunction.Sum:
                                    case galrarix.Query.Command.OutputFunction.Average:
                                    case galrarix.Query.Command.OutputFunction.Minimum:
                                    case galrarix.Query.Command.OutputFunction.Maximum:

                                        if (galrarix.Library.Strings.GroomWhiteSpace(rankingOutputFilter).Length == 0)
                                        {
                                            columnAliasBuffer = "0";
                                        }
                                        else
                                        {

                                            if (_platform == galrarix.Connection.Platform.MsSQL)
                                            {
                                                columnAliasBuffer = " CASE WHEN (" + rankingOutputFilter + ") THEN " + columnAliasBuffer + " ELSE NULL END ";
                                            }
                                            else if (_platform == Connection.Platform.MsAccess || IsPlatformCode("Excel") == true || IsPlatformCode("CSV") == true || IsPlatformCode("FoxPro") == true)
                                            {
                                                columnAliasBuffer = " IIF((" + rankingOutputFilter + ") , " + columnAliasBuffer + " , NULL ) ";
                                            }
                                            else
                                            {
                                                columnAliasBuffer  = " CASE WHEN (" + rankingOutputFilter + ") THEN " + columnAliasBuffer + " ELSE NULL END ";
                                            }

                                        }

                                        break;
                                    // For other functions in Detail mode, the fallback is NULL, or
                                    // 0 for a numeric field whose filter validation method is not
                                    // Auto. In any other mode the fallback is 0. On MsSQL in
                                    // Summary mode, filter F gives 'CASE WHEN (F) THEN col ELSE 0
                                    // END'.
                                    default:

                                        if (_queryItem.mode == galrarix.Query.QueryMode.Detail)
                                        {

                                            if (galrarix.Library.Strings.GroomWhiteSpace(rankingOutputFilter).Length == 0)
                                            {
                                                columnAliasBuffer = "NULL";
                                            }
                                            else
                                            {
                                                string actingAsZeroValue = "NULL";
                                                if (outputItemDetails.field.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number && outputItemDetails.field.behaviour.filter.validationMethod != Schema.Field.FilterValidationMethod.Auto && outputItemDetails.field.behaviour.filter.validationMethod != Schema.Field.FilterValidationMethod.Auto)
                                                {
                                                    actingAsZeroValue = "0";
                                                }

                                                if (_platform == galrarix.Connection.Platform.MsSQL)
                                                {
                                                    columnAliasBuffer = " CASE WHEN (" + rankingOutputFilter + ") THEN " + columnAliasBuffer + " ELSE " + actingAsZeroValue + " END ";
                                                }
                                                else if (_platform == Connection.Platform.MsAccess || IsPlatformCode("Excel") == true || IsPlatformCode("CSV") == true || IsPlatformCode("FoxPro") == true)
                                                {
                                                    columnAliasBuffer = " IIF((" + rankingOutputFilter + ") , " + columnAliasBuffer + " , " + actingAsZeroValue + " ) ";
                                                }
                                                else
                                                {
                                                    columnAliasBuffer = " CASE WHEN (" + rankingOutputFilter + ") THEN " + columnAliasBuffer + " ELSE " + actingAsZeroValue + " END ";
                                                }
                                            }
                                        }
                                        else
                                        {

                                            if (galrarix.Library.Strings.GroomWhiteSpace(rankingOutputFilter).Length == 0)
                                            {
                                                columnAliasBuffer = "0";
                                            }
                                            else
                                            {

                                                if (_platform == galrarix.Connection.Platform.MsSQL)
                                                {
                                                    columnAliasBuffer = " CASE WHEN (" + rankingOutputFilter + ") THEN " + columnAliasBuffer + " ELSE 0 END ";
                                                }
                                                else if (_platform == Connection.Platform.MsAccess || IsPlatformCode("Excel") == true || IsPlatformCode("CSV") == true || IsPlatformCode("FoxPro") == true)
                                                {
                                                    columnAliasBuffer = " IIF((" + rankingOutputFilter + ") , " + columnAliasBuffer + " , 0 ) ";
                                                }
                                                else
                                                {
                                                    columnAliasBuffer = " CASE WHEN (" + rankingOutputFilter + ") THEN " + columnAliasBuffer + " ELSE 0 END ";
                                                }
                                            }
                                        }

                                        break;
                                }
                            }
                        }

                        // BuildSqlOutputFunction rewrites the column for this output and select
                        // mode, and its failure stops the build.
                        if (this.BuildSqlOutputFunction(ref columnAliasBuffer, outputItem, selectMode) == false)
                        {
                            return false;
                        }

                        // sql.field keeps the column expression as it stands before the [_SO],
                        // rank CASE and alias steps below.
                        outputItemDetails.sql.field = columnAliasBuffer;

                        if (outputItem.attributes != null)
                        {
                            if (outputItem.attributes.other.Length > 0)
                            {
                                // An output flagged '[_SO]' in attributes.other selects the
                                // constant 1, while sql.field still holds the real expression.
                                if (outputItem.attributes.other.Contains("[_SO]") == true)
                                {
                                    columnAliasBuffer = "1";
                                }
                            }
                        }

                        // For a rank output, the column becomes a CASE that maps each rank filter
                        // to its description, with the plain column as the ELSE. A parallel
                        // sorting CASE is kept only if some rank position is Top or Bottom.
                        if (_rankingPresent == true && selectMode != SelectMode.UseAlais && outputItemDetails.IsRank() == true)
                        {
                            outputItemDetails.rank.sqlSorting = "CASE";
                            outputItemDetails.rank.sqlDescription = "CASE";

                            bool extraOrderField = false;
                            for (int rankingOutputOrder = 0; rankingOutputOrder < outputItemDetails.rank.description.Length; rankingOutputOrder++)
                            {
                                string sortingOrder = "";
                                // Sort keys are set per position. Default uses the description
                                // itself. Top uses three spaces plus the position, such as '
                                // 002', which sorts before digits and letters in code-point order.
                                // Bottom uses 'ÿÿz' plus the position, and ÿ (U+00FF) is above
                                // every ASCII letter.
                                switch (outputItemDetails.rank.location[rankingOutputOrder])
                                {
                                    case Command.OutputRankLocation.Default:
                                        sortingOrder = outputItemDetails.rank.description[rankingOutputOrder];
                                        break;
                                    case Command.OutputRankLocation.Top:
                                        sortingOrder = "   " + string.Format("{0:000}", rankingOutputOrder);
                                        extraOrderField = true;
                                        break;
                                    case Command.OutputRankLocation.Bottom:
                                        sortingOrder = "ÿÿz" + string.Format("{0:000}", rankingOutputOrder);
                                        extraOrderField = true;
                                        break;
                                    
                                }

                                string rankField = "";
                                string outputFilterName = "";
                                // Each rank position uses the filter named by GetRankingFilterName
                                // for that position. An empty filter becomes '1=1', which matches
                                // every row, and because CASE takes the first matching WHEN, no
                                // later position can apply.
                                galrarix.Query.Library.Output.GetRankingFilterName(_queryItem, outputItemDetails.outputFilter, rankingOutputOrder, out outputFilterName);
                                this.BuildSqlSectionWhereBasedOnFilters(ref rankField, outputItemDetails.outputFilter, outputFilterName, false, true);

                                if (rankField.Length == 0)
                                {
                                    rankField = "1=1";
                                }

                                // Descriptions and sort keys are inserted as literals through
                                // QuoteProtect with the _sqlUnicodeN prefix.
                                outputItemDetails.rank.sqlDescription = outputItemDetails.rank.sqlDescription + "\r\n  WHEN " + rankField + "  THEN " + _sqlUnicodeN + galrarix.Library.Data.QuoteProtect(outputItemDetails.rank.description[rankingOutputOrder], "'") + "";
                                outputItemDetails.rank.sqlSorting = outputItemDetails.rank.sqlSorting + "\r\n  WHEN " + rankField + "  THEN " + _sqlUnicodeN + galrarix.Library.Data.QuoteProtect(sortingOrder, "'") + "";

                            }


                            outputItemDetails.rank.sqlDescription = outputItemDetails.rank.sqlDescription + "\r\n  ELSE " + columnAliasBuffer + "\r\nEND ";
                            
                            // An empty sqlSorting tells the FRK pass after the loop to skip this
                            // output.
                            if (extraOrderField == true)
                            {
                                outputItemDetails.rank.sqlSorting = outputItemDetails.rank.sqlSorting + "\r\n  ELSE " + columnAliasBuffer + "\r\nEND ";
                            }
                            else
                            {
                                outputItemDetails.rank.sqlSorting = "";
                            }
                            
                            columnAliasBuffer = outputItemDetails.rank.sqlDescription;
                        }




                        if (selectMode == SelectMode.ApplyAlais)
                        {

                            bool rcDone = false;
                            if (_platform == galrarix.Connection.Platform.MsSQL)
                            {
                                if (outputItemDetails.field.dataType == galrarix.Schema.Field.CalDataType.String)
                                {
                                    if (outputItemDetails.field.sql.dataType == galrarix.Schema.Field.SqlDataType.VarChar)
                                    {
                                        columnAliasBuffer = "/*_FCollate_S*/ " + columnAliasBuffer + " /*_FCollate_E*/ AS F" + outputIndex.ToString();
                                        rcDone = true;
                                    }
                                }
                            }

                            if (rcDone == false)
                            {
                                columnAliasBuffer = columnAliasBuffer + " AS F" + outputIndex.ToString();
                            }
                        }
                        else if (applyKinnyMode == true)
                        {
                            columnAliasBuffer = columnAliasBuffer + " AS FF" + outputIndex.ToString();
                        }
                        else if (_rankingPresent == true && selectMode == SelectMode.UseAlais && columnAliasBuffer.Contains("(") == true)
                        {
                            columnAliasBuffer = columnAliasBuffer + " AS F" + outputIndex.ToString();
                        }

                    }

                    //HANA and long column aliases dosn't seem to agree with each other
                    if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("HANA") == true)
                    {
                        // On HANA, column text longer than 40 characters or containing a space
                        // gets ' AS FH<n>', unless it already ends in an F, FF or FH alias for
                        // this index. 'SUM(J001.Amount)' is left alone. 'J001.A + J001.B' at index
                        // 1 becomes 'J001.A + J001.B AS FH1'.
                        if (columnAliasBuffer.Length > 40 || columnAliasBuffer.Contains(" "))
                        {
                            if (columnAliasBuffer.EndsWith(" AS F" + outputIndex.ToString() ) == false &&
                                columnAliasBuffer.EndsWith(" AS FF" + outputIndex.ToString()) == false &&
                                columnAliasBuffer.EndsWith(" AS FH" + outputIndex.ToString()) == false)
                            {
                                columnAliasBuffer = columnAliasBuffer + " AS FH" + outputIndex.ToString();
                            }
                        }
                    }

                    // The first column has no leading comma and each later one starts with ',', so
                    // the list reads one column per line.
                    if (outputIndex > 0)
                    {
                        columnAliasBuffer = "," + columnAliasBuffer + Environment.NewLine;
                    }
                    else
                    {
                        columnAliasBuffer = columnAliasBuffer + Environment.NewLine;
                    }

                    _sql.select = _sql.select + columnAliasBuffer;

                }


                // Each rank output with a sorting CASE gets an extra column after all outputs.
                // sqlSortIndex records that column's 1-based position in the list: with 5 outputs,
                // the first such column is 6 and the next is 7.
                if (_rankingPresent == true)
                {
                    int sqlSortField = _queryItem.output.items.Count;

                    for (int outputIndex = 0; outputIndex < _queryItem.output.items.Count; outputIndex++)
                    {
                        galrarix.Query.Command.OutputItem outputItem = _queryItem.output.items[outputIndex];

                        // Expression, DrillLink and SubQuery outputs carry no rank and are passed
                        // over.
                        if (outputItem.function == Command.OutputFunction.Expression || outputItem.function == Command.OutputFunction.DrillLink || outputItem.function == Command.OutputFunction.SubQuery)
                        {
                        }
                        else
                        {
                            galrarix.Query.Command.Objects.ItemDetails outputItemDetails = (galrarix.Query.Command.Objects.ItemDetails)outputItem.details;
                            if (outputItemDetails.IsRank() == true)
                            {
                                if (outputItemDetails.rank.sqlSorting.Length > 0)
                                {
                                    sqlSortField++;

                                    if (selectMode == SelectMode.UseAlais)
                                    {
                                        // In UseAlais mode only the FRK<n> name is selected and
                                        // sqlSortIndex is not set, though the position counter
                                        // still advances.
                                        columnAliasBuffer = " FRK" + outputIndex.ToString();
                                    }
                                    else
                                    {
                                        // The sorting CASE is aliased FRK<n> with a space, without
                                        // AS.
                                        columnAliasBuffer = outputItemDetails.rank.sqlSorting + " FRK" + outputIndex.ToString();
                                        outputItemDetails.rank.sqlSortIndex = sqlSortField;
                                    }

                                    _sql.select = _sql.select + "," + columnAliasBuffer + Environment.NewLine;
                                }
                            }
                        }
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                // Any exception stops the build with false and an Error status naming this method.
                // _sql.select keeps whatever had been appended.
                _queryItem.status = new Status.Item(Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }

        }

        #endregion Standard SQL Build Functions 

    }
}
