namespace galrarix.Query
{
    using System;

    public partial class Process
    {
		/// <summary>
		/// Adds filters to lookupQueryItem built from a hierarchy filterItem. Unless lookupLazyLoad
		/// is set, it then validates and builds the lookup's SQL in a child Process and stores that
		/// SQL, wrapped in parentheses, as filterItem.items[0].unresolvedValue. It returns false
		/// with errorMessage set when the filter has no values, a path has more levels than
		/// hierarchyColumnCount allows, validation or the SQL build fails, or any exception is
		/// thrown. The lookup is expected to have its code path column as output.items[0] and its
		/// label as output.items[1].
		/// </summary>
		public bool ValidateFilterValueHierarchy(System.Guid userSessionId, galrarix.Query.Command.Item lookupQueryItem, int hierarchyColumnsStartAtIndex, int hierarchyColumnCount, galrarix.Query.Command.FilterItem filterItem, string fieldDesc, bool lookupLazyLoad, out string errorMessage)
        {
            try
            {
                // Assigned at the start because this is an out parameter and the success paths
                // return without setting it.
                errorMessage = "";
                string filterForValue = "";
                string lookupParmList = "";
                // Taken before the filters are rewritten, so the child Process and the builder's
                // resolver can be told which field this lookup serves.
                string currentFieldCodePath = filterItem.codePath;

                try
                {
                    // The cast or any member in this chain can fail when details is not
                    // ItemDetails or carries no lookup; the empty catch then leaves the parameter
                    // list as an empty string, and the lookup is still built.
                    lookupParmList = ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.lookup.parmList;
                } catch { }

                // -------------------------------------------
                // Error if we don't have any values to test
                if (filterItem.items.Count == 0)
                {
                    // An empty value list stops here, before items[0] is read further down, so the
                    // later code may assume at least one value.
                    errorMessage = "Hierarchy filter is blank on field '" + fieldDesc + "'\r\n";
                    return false;
                }
                // -------------------------------------------


                // -------------------------------------------
                // Single Value
                if (filterItem.items.Count == 1)
                {
                    // With a single value that value is the search text, whatever the operator.
                    // With two or more values, the block below picks items[1] when items[0] is an
                    // operator token, and items[0] otherwise.
                    filterForValue = filterItem.items[0].value;
                }
                // -------------------------------------------


                // -------------------------------------------
                // Multiple values....
                else
                {
                    // IN list
                    if (filterItem.op == galrarix.Query.Command.FilterOperator.In)
                    {
                        foreach (galrarix.Query.Command.FilterValue f in filterItem.items)
                        {
                            if (filterForValue.Length > 0)
                            {
                                filterForValue += "|" + f.value;
                            }
                            else
                            {
                                filterForValue = f.value;
                            }
                        }
                    }
                    
                    // Discover filter value
                    if (galrarix.Query.Library.Filter.GetOperator(filterItem.items[0].value) != galrarix.Query.Command.FilterOperator.None)
                    {
                        // Adhoc search
                        filterForValue = filterItem.items[1].value;
                    }
                    else
                    {
                        // Path is being used as the filter value
                        filterForValue = filterItem.items[0].value;
                    }
                }
                // -------------------------------------------


                // -------------------------------------------
                // Hierarchy should be a safe place to say that this has to be a path, so apply a fencepost
                string codepath = lookupQueryItem.output.items[0].codePath;
                // fi is an Equal filter on the lookup's first output column (the code path). Each
                // branch below sets its operator and values and decides whether to add it to the
                // lookup.
                galrarix.Query.Command.FilterItem fi = new galrarix.Query.Command.FilterItem(codepath , galrarix.Query.Command.FilterOperator.Equal);
                // Becomes true only when the lookup table's SQL name, after placeholder
                // resolution, contains the IncludeParentNodes marker. It switches on the extra \%
                // handling in the In and IsLike branches.
                bool isDataTypeHierarchyFromConfig = false;
                

                galrarix.Schema.Product.Item mp;
                galrarix.Schema.Table.Item mt;
                // The product is matched fuzzily and the table by exact code. If either is not
                // found, the flag stays false and the filter rewrite goes on without the extra \%
                // filters.
                if (_core.product.FindCodeFuzzy(lookupQueryItem.productCode, out mp))
                {
                    if (mp.table.FindCode(lookupQueryItem.tableCode, out mt))
                    {
                        string tmpsql = mt.sql.name;

                        // Brace placeholders are resolved only when a resolver exists, so the
                        // marker test also sees text that resolution inserts into the table SQL
                        // name.
                        if (tmpsql.Contains("{") && _resolver != null)
                        {
                            _resolver.Parse(ref tmpsql);
                        }

                        if (tmpsql.Contains("/*JalraNex:IncludeParentNodes*/"))
                        {
                            isDataTypeHierarchyFromConfig = true;
                        }
                    }
                }
                // -------------------------------------------


                // -------------------------------------------
                // Multiple Values!
                if (filterItem.op == galrarix.Query.Command.FilterOperator.In)
                {
                    // For In, every value is checked for depth. Values ending in % each get their
                    // own IsLike filter, and the remaining values are collected into fi as a
                    // single In filter.
                    fi.op = galrarix.Query.Command.FilterOperator.In;
                    int t=0;

                    foreach (galrarix.Query.Command.FilterValue f in filterItem.items)
                    {
                        t++;

                        // Make sure we have enough hierarchy columns supporting the data
                        if (galrarix.Query.Library.Hierarchy.GetLevelValueArray(f.value).Length - 1 > hierarchyColumnCount)
                        {
                            // Depth rule: the number of elements that GetLevelValueArray returns
                            // for the path, minus one, must not exceed hierarchyColumnCount. With
                            // 3 columns, a path giving 4 elements passes (3 > 3 is false) and one
                            // giving 5 fails (4 > 3).
                            errorMessage = "Hierarchy code path is deeper than supported by the defined structure on field '" + fieldDesc + "'\r\n" + f.value + "\r\n";
                            return false;
                        }

                        // A trailing % marks a pattern search, which cannot sit in an In list, so
                        // it goes to its own IsLike filter on the code path column.
                        if (f.value.EndsWith("%"))
                        {
                            galrarix.Query.Command.FilterItem fi2 = new galrarix.Query.Command.FilterItem(codepath, galrarix.Query.Command.FilterOperator.IsLike);
                            fi2.items.Add(new galrarix.Query.Command.FilterValue(f.value));
                            // With lazy load the IsLike filter is built but not added to the
                            // lookup, and in the else branch no values go into fi.
                            if (lookupLazyLoad == false)
                            {
                                lookupQueryItem.filter.Add(fi2);
                            }
                        }
                        else
                        {
                            if (lookupLazyLoad == false)
                            {
                                fi.items.Add(new galrarix.Query.Command.FilterValue(f.value));
                            }
                        }
                        
                    }

                    // fi is added only if at least one value without a trailing % was collected. A
                    // list made only of % values therefore yields only IsLike filters, and a
                    // lazy-load call adds no In filter.
                    if (fi.items.Count > 0)
                    {
                        lookupQueryItem.filter.Add(fi);
                    }


                    // -------------------------
                    // most likely will not be used for a while
                    if (isDataTypeHierarchyFromConfig)
                    {
                        // With the marker present, each value ending in \% also adds an Equal
                        // filter on the code path column for the value with \% removed, using Or
                        // logic. The first of these opens a bracket and the last one closes it, so
                        // they group together. For example, values "North\%" and "South\%" add
                        // Equal "North" (bracketOpen 1) and Equal "South" (bracketClose 1). These
                        // are added even under lazy load.
                        galrarix.Query.Command.FilterItem fi2 = null;

                        // Perform an extra pass to pick up \% filter values
                        int bracketOpenLogicCount = 0;
                        foreach (galrarix.Query.Command.FilterValue f in filterItem.items)
                        {
                            if (f.value.EndsWith("\\%"))
                            {
                                bracketOpenLogicCount++;

                                // Add items.
                                fi2 = filterItem.Clone(false);
                                // The clone starts from filterItem's settings but is pointed at
                                // the lookup's code path column held by fi, so it filters the
                                // lookup rather than the original field.
                                if (fi != null) { fi2.codePath = fi.codePath; }
                                fi2.items.Clear();
                                fi2.items.Add(new galrarix.Query.Command.FilterValue(f.value.Replace("\\%", "")));
                                fi2.op = galrarix.Query.Command.FilterOperator.Equal;
                                // Only the first \% value opens the bracket. Every later one keeps
                                // Or logic with bracketOpen 0, so all of them sit inside the same
                                // group.
                                if (bracketOpenLogicCount == 1)
                                {
                                    fi2.attributes.logic = galrarix.Query.Command.Logic.Or;
                                    fi2.attributes.bracketOpen = 1;
                                }
                                else
                                {
                                    fi2.attributes.logic = galrarix.Query.Command.Logic.Or;
                                    fi2.attributes.bracketOpen = 0;
                                }
                                lookupQueryItem.filter.Add(fi2);
                            }
                        }

                        // BracketClose logic!!!
                        if (bracketOpenLogicCount >= 1)
                        {
                            // fi2 still refers to the last \% filter added in the loop, so the
                            // bracket closes after it. A count of at least one guarantees that fi2
                            // was assigned.
                            fi2.attributes.bracketClose = 1;
                        }
                    }
                    // -------------------------
                }
                // -------------------------------------------


                // -------------------------------------------
                // Wildcard or range search, its an automatic new Lookup!
                else if (filterItem.op == galrarix.Query.Command.FilterOperator.IsLike || (filterForValue.EndsWith("\\%") && filterItem.op == galrarix.Query.Command.FilterOperator.Equal) || filterItem.op == galrarix.Query.Command.FilterOperator.Between)
                {
                    // IsLike, Between, or Equal on a value ending in \% all become one IsLike
                    // filter on the code path column that uses filterForValue. For Between, only
                    // the single value chosen above is kept, not a range.
                    fi.op = galrarix.Query.Command.FilterOperator.IsLike;
                    fi.items.Add(new galrarix.Query.Command.FilterValue(filterForValue));
                    // Lazy load skips adding the IsLike filter, but the depth check below still
                    // runs.
                    if (lookupLazyLoad == false)
                    {
                        lookupQueryItem.filter.Add(fi);
                    }


                    // -------------------------
                    // most likely will not be used for a while
                    if (isDataTypeHierarchyFromConfig)
                    {
                        // Might as well check and add in the \% too!
                        if (filterForValue.EndsWith("\\%"))
                        {
                            // A clone of fi is turned into an Equal filter on the text with \%
                            // removed; for example, "North\%" gives Equal "North". It is added
                            // without regard to lazy load.
                            galrarix.Query.Command.FilterItem fi2 = fi.Clone(false);
                            fi2.items.Clear();
                            fi2.items.Add(new galrarix.Query.Command.FilterValue(filterForValue.Replace("\\%", "")));
                            fi2.op = galrarix.Query.Command.FilterOperator.Equal;
                            lookupQueryItem.filter.Add(fi2);
                        }
                    }
                    // -------------------------

                    // Make sure we have enough hierarchy columns supporting the data
                    if (galrarix.Query.Library.Hierarchy.GetLevelValueArray(filterForValue).Length -1 > hierarchyColumnCount)
                    {
                        // This depth check runs after the filters were added, so when it fails the
                        // lookup already carries them.
                        errorMessage = "Hierarchy code path is deeper than supported by the defined structure on field '" + fieldDesc + "'\r\n" + filterForValue + "\r\n";
                        return false;
                    }

                }
                // -------------------------------------------


                // -------------------------------------------
                // Pass through
                else
                {
                    // Any other operator is passed through: the operator and every value are
                    // copied unchanged into fi, which is added even under lazy load.
                    fi.op = filterItem.op;
                    for (int t = 0; t < filterItem.items.Count; t++ )
                    {
                        fi.items.Add(new galrarix.Query.Command.FilterValue(filterItem.items[t].value));
                    }
                    lookupQueryItem.filter.Add(fi);
                }
                // -------------------------------------------


                // -------------------------------------------
                // Ok test this bad boy
                if (lookupLazyLoad)
                {
                    // Lazy load ends here, after the filters are attached, without validating the
                    // lookup or building its SQL, so unresolvedValue is not set.
                    return true;
                }
                else
                {
                    // Assign the hierarchy Label as the singular output!
                    galrarix.Query.Command.OutputItem oi = lookupQueryItem.output.items[1].Clone(false);
                    // The second output was cloned before Clear so it survives, and the lookup
                    // then returns that one column. output.items[1] must exist, or the exception
                    // lands in the outer catch.
                    lookupQueryItem.output.Clear();
                    lookupQueryItem.output.Add(oi);

                    // Test it out and use it!
                    galrarix.Query.Process t = new Process(_core);
                    // The child Process shares _core and the writeback mode, and gets the lookup
                    // parameter list and field code path so lookup placeholders resolve for this
                    // field.
                    t.writebackMode = writebackMode;
                    t._lookupParmList = lookupParmList;
                    t._lookupCodePath = currentFieldCodePath;

                    // Set debug
                    lookupQueryItem.debug = true;

                    // Test it out!
                    if (!t.Validate(userSessionId, lookupQueryItem, galrarix.Query.ValidLevel.Table, galrarix.Query.ValidDetails.SetTypeDetails))
                    {
                        // Validation runs at table level and fills in type details. On failure,
                        // the lookup's status message carries the reason into errorMessage.
                        errorMessage = "Hierarchy Lookup failed on field '" + fieldDesc + "'\r\n" + lookupQueryItem.status.message + "\r\n";
                        return false;
                    }

                    // Build it
                    galrarix.Query.Sql.Builder b = new galrarix.Query.Sql.Builder(_core, lookupQueryItem);
                    // The builder takes this Process's cache mode and evaluator state, so
                    // expressions in the lookup are evaluated with the same shared objects as the
                    // parent query.
                    b._writebackMode = writebackMode;
                    b._localCacheDatasetMode = _localCacheDatasetMode;
                    b._evaluator = _evaluator;
                    b._evalResult = _evalResult;
                    b._evalSharedObjects = _evalSharedObjects;
                    b.subSelectMode = true; // Turn off session id filtering and a few other things for lookups
                    // The builder's resolver gets the same lookup context the child Process
                    // received and is switched into lookup mode.
                    b._resolver._lookupParmList = lookupParmList;
                    b._resolver._lookupCodePath = currentFieldCodePath;
                    b._resolver._lookupMode = true;
                    b._resolver._writebackMode = writebackMode;


                    // Since we are going down a layer we want to assume we are in main output mode for perfomance reasons
                    if (lookupQueryItem.details is galrarix.Query.Command.Objects.MainDetails)
                    {
                        // Adjust connection
                        galrarix.Query.Command.Objects.MainDetails md2 = (galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details;
                        // For MainDetails, a primary connection is taken from the product's
                        // connection template, a new statement is attached with a connection
                        // instance, and the result is handed to the builder as its main details.
                        md2.connDetails = md2.product.connection.GetPrimaryConnection(md2.product.connectionTemplate);
                        md2.sqlStatement = new galrarix.Query.Sql.Statement();
                        md2.sqlStatement.conn = md2.connDetails.CreateInstance();
                        b._queryMainDetails = md2;
                    }



                    galrarix.Query.Sql.Statement st;
                    // A build failure reports the lookup status message with a note that it
                    // happened while building the SQL.
                    if (!b.Build(out st))
                    {
                        errorMessage = "Hierarchy Lookup failed on field '" + fieldDesc + "'\r\nDuring SQL build process\r\n" + lookupQueryItem.status.message + "\r\n";
                        return false;
                    }
                    // The built SQL is wrapped, so "SELECT a FROM b" is stored as "(\r\nSELECT a
                    // FROM b)\r\n". It goes into the first value's unresolvedValue; in a two-value
                    // adhoc search, that first value is the operator token's slot.
                    filterItem.items[0].unresolvedValue = "(\r\n" + st.command + ")\r\n";

                    // Return it!
                    return true;
                }
                // -------------------------


            }
            catch (Exception ex)
            {
                // Any exception becomes a false return, with the type and method name, the
                // exception message and the field description in errorMessage.
                errorMessage = this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message + "\r\n" + fieldDesc;
                return false;
            }
        }





        /// <summary>
        /// Number filter check. An operator token in the first value and a field comparison both
        /// pass. LIKE and NOT LIKE values must be integers once "%" is removed. Any other value
        /// passes only if it is "&lt;ALL&gt;", as the callers send only values that failed their
        /// number test.
        /// </summary>
        public bool ValidateFilterValueNumber(galrarix.Query.Command.Objects.MainDetails queryMainDetails, galrarix.Query.Command.FilterItem filterItem, int valueIndex, string value, galrarix.Schema.Field.FilterValidationMethod validationMethod, string expectingType, ref string errorMessage)
        {
            // ---------------------------------------
            // NUMBER
            if (valueIndex == 0 && galrarix.Query.Library.Filter.GetOperator(value) != galrarix.Query.Command.FilterOperator.None)
            {
                // Only the first value is tested for an operator token, so a token in a later slot
                // is judged like any other value.
                return true;
            }

            if (
                filterItem.op == galrarix.Query.Command.FilterOperator.IsLike
                || filterItem.op == galrarix.Query.Command.FilterOperator.NotIsLike
            )
            {
                // Every % is removed before the integer test; for example, "%12%" is tested as
                // "12".
                if (!galrarix.Library.Data.IsInteger(value.Replace("%", "")))
                {
                    // Both failure paths build their message through ValidateFilterError with the
                    // same arguments, so LIKE failures and other failures read alike.
                    errorMessage = ValidateFilterError(queryMainDetails, value, expectingType, true);
                    return false;
                }
            }
            else
            {
                // Test if its a FilterFieldComparison
                // IE:  :path:field:fieldcodepath
                if (galrarix.Query.Library.Filter.IsFilterFieldComparison(value))
                {
                    // A field comparison value is accepted before the <ALL> test, so it is never
                    // reported as a bad number.
                    return true;
                }


                // This is an exact, case-sensitive match; "<all>" fails.
                if (!value.Equals("<ALL>"))
                {
                    errorMessage = ValidateFilterError(queryMainDetails, value, expectingType, true);
                    return false;
                }
            }

            // LIKE and NOT LIKE values that pass the integer test also end here.
            return true;
        }

        public void ValidateFilterResolveSubQueryValues(galrarix.Query.Command.Item parentQueryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails, galrarix.Query.Command.Item subQueryItem)
        {
            // Shared by both passes; it holds the text of the current value while placeholders are
            // replaced, and is written back to the value at the end.
            string searchForValue = "";


            // --- Feed the subquery's filter field and filter values with parent aggregation of values, else all subquery values stay unresolved
            foreach (galrarix.Query.Command.FilterItem parentFilterItem in parentQueryItem.filter.items)
            {
                // Unnamed parent filters are skipped, so a blank name can never match a
                // placeholder.
                if (parentFilterItem.name.Trim().Length > 0)
                {
                    foreach (galrarix.Query.Command.FilterItem sqFilterItem in subQueryItem.filter.items)
                    {
                        // valIndex is the value's position in the sub filter, where 0 is first.
                        // resetOp records that a changed first value is now an operator token, so
                        // the operator is recomputed once all the values are done.
                        int valIndex = -1;
                        bool resetOp = false;
                        foreach (galrarix.Query.Command.FilterValue sqFilterValue in sqFilterItem.items)
                        {
                            valIndex++;
                            // Only values containing @ can hold placeholders; the others are left
                            // untouched.
                            if (sqFilterValue.value.Contains("@"))
                            {
                                searchForValue = sqFilterValue.value;
                                // Each round replaces at most one {@...} block. Ten rounds cap the
                                // work when a replacement brings back the same placeholder, or
                                // when the name appears in the value but FindBlock's block belongs
                                // to another filter.
                                for (int i = 0; i < 10; i++) // Safety loop
                                {
                                    // The rounds stop as soon as the value lacks the parent
                                    // filter's name or any {@ at all; the name test is a plain
                                    // substring check.
                                    if (!(searchForValue.Contains(parentFilterItem.name) && searchForValue.Contains("{@")))
                                    {
                                        break;
                                    }

                                    string valueToReplace, valueToReplaceInternalBlock;

                                    // valueToReplace is the full block text that gets replaced,
                                    // and valueToReplaceInternalBlock is the text compared with
                                    // the filter name and with the name plus "2".
                                    if (galrarix.Library.Strings.FindBlock("{@", "}", ref searchForValue, out valueToReplace, out valueToReplaceInternalBlock))
                                    {
                                        if (valueToReplaceInternalBlock.Equals(parentFilterItem.name))
                                        {
                                            string val = "";
                                            string val2 = "";
                                            
                                            // val and val2 receive the parent filter's from and to
                                            // values for the parent query's mode.
                                            galrarix.Query.Library.Filter.NamedFilterResolverFromToLogic(parentFilterItem, parentQueryItem.mode, ref val, ref val2);


                                            // If there are nested filters to resolve
                                            if (val.Contains("{@") && val.Contains("}"))
                                            {
                                                // Nested placeholders left in the resolved values
                                                // are run through NamedFilterResolver against the
                                                // parent query. When it succeeds, the result is also
                                                // stored as unresolvedValue on the sub filter's
                                                // first or second value, if that value exists.
                                                if (sqFilterItem.items.Count >= 1)
                                                {
                                                    if (galrarix.Query.Library.Filter.NamedFilterResolver(parentQueryItem, sqFilterItem, ref val , true, false, false))
                                                    {
                                                        sqFilterItem.items[0].unresolvedValue = val;
                                                    }
                                                }
                                            }
                                            if (sqFilterItem.items.Count >= 2)
                                            {
                                                if (val2.Contains("{@") && val2.Contains("}"))
                                                {
                                                    if (galrarix.Query.Library.Filter.NamedFilterResolver(parentQueryItem, sqFilterItem, ref val2, true, false, false))
                                                    {
                                                        sqFilterItem.items[1].unresolvedValue = val2;
                                                    }
                                                }
                                            }


                                            // Mode replace
                                            // Treat BETWEEN/< >/or manual | based list different then normal
                                            if (valIndex == 1 && sqFilterItem.items[0].value.Equals("<in>"))
                                            {
                                                searchForValue = searchForValue.Replace(valueToReplace, val2);
                                            }
                                            else if (val.Equals("<in>"))
                                            {
                                                if (!parentFilterItem.codePath.Contains("/"))
                                                {
                                                    searchForValue = searchForValue.Replace(valueToReplace, val2);
                                                }
                                                else
                                                {
                                                    // The << prefix is added only when it is not already
                                                    // there, so it never doubles.
                                                    if (!val2.StartsWith("<<")){val2 = "<<" + val2;}
                                                    searchForValue = searchForValue.Replace(valueToReplace, val2);
                                                }
                                            }
                                            else
                                            {
                                                searchForValue = searchForValue.Replace(valueToReplace, val);
                                            }
                                        }
                                        else if (valueToReplaceInternalBlock.Equals(parentFilterItem.name + "2"))
                                        {
                                            string val = "";
                                            string val2 = "";
                                            // {@name2} always takes the to value. Nested
                                            // placeholders in it are resolved first, and unlike
                                            // above no unresolvedValue is stored.
                                            galrarix.Query.Library.Filter.NamedFilterResolverFromToLogic(parentFilterItem, parentQueryItem.mode, ref val, ref val2);
                                            // If there are nested filters to resolve
                                            if (val2.Contains("{@") && val2.Contains("}"))
                                            {
                                                galrarix.Query.Library.Filter.NamedFilterResolver(parentQueryItem, sqFilterItem, ref val2, true, false, false);
                                            }
                                            searchForValue = searchForValue.Replace(valueToReplace, val2);
                                        }
                                    }
                                }

                                // Some things to tidy up if we have resolved something and are bold enough to make decisions for logic or alert the end user...
                                if (!sqFilterValue.value.Equals(searchForValue))
                                {
                                    // This tidy-up runs only when substitution changed the value.
                                    // A sub filter with no operator that now holds something other
                                    // than empty or <ALL> gets Equal when it has one value. With
                                    // several values it gets the operator token found in this
                                    // value, or Between when there is none.
                                    if (sqFilterItem.op == galrarix.Query.Command.FilterOperator.None && searchForValue.Equals("<ALL>") == false && searchForValue.Length > 0)
                                    {
                                        if (sqFilterItem.items.Count == 1)
                                        {
                                            sqFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                        }
                                        else
                                        {
                                            // More to the top and the 'in' in 'between'
                                            galrarix.Query.Command.FilterOperator op = galrarix.Query.Library.Filter.GetOperator(searchForValue);
                                            if (op == galrarix.Query.Command.FilterOperator.None)
                                            {
                                                sqFilterItem.op = galrarix.Query.Command.FilterOperator.Between;
                                            }
                                            else
                                            {
                                                sqFilterItem.op = op;
                                            }
                                        }
                                    }
                                    else if (valIndex == 0 && galrarix.Query.Library.Filter.GetOperator(searchForValue) != galrarix.Query.Command.FilterOperator.None)
                                    {
                                        // When the operator is already set and the first value now
                                        // resolves to an operator token such as <in>, the operator
                                        // is recomputed after the loop instead of here.
                                        resetOp = true;
                                    }
                                }

                                // Assign the final value
                                sqFilterValue.value = searchForValue;
                            }
                        } 

                        // Reset Op based on use of IN/< > symbols
                        if (resetOp)
                        {
                            // AutoAdjustOperatorBasedOnValues runs only when the sub filter has
                            // details; otherwise the operator stays as it was.
                            if (sqFilterItem.details != null)
                            {
                                galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(sqFilterItem, subQueryItem.mode);
                            }
                        }

                    } // sqFilter loop
                }
            } // parentFilter loop
            // ---


            // ---
            // Second pass across the subquery's own filters
            // Feed the subquery's filter field and filter values with its own named filter values, else all subquery values stay unresolved
            foreach (galrarix.Query.Command.FilterItem sqFilterItem in subQueryItem.filter.items)
            {
                // Second pass: the sources are the sub query's own filters, so a sub query can
                // refer to its own named filters. Operators and unresolved values are not changed
                // here.
                int valIndex = -1;
                foreach (galrarix.Query.Command.FilterValue sqFilterValue in sqFilterItem.items)
                {
                    valIndex++;
                    if (sqFilterValue.value.Contains("@"))
                    {
                        searchForValue = sqFilterValue.value;
                        foreach (galrarix.Query.Command.FilterItem parentFilterItem in subQueryItem.filter.items)
                        {
                            // Own filters are tried in order, and the scan stops at the first one
                            // whose name does not follow an @ in the value. Each filter that is
                            // reached replaces at most one block.
                            if (!searchForValue.Contains("@" + parentFilterItem.name))
                            {
                                break;
                            }

                            string valueToReplace, valueToReplaceInternalBlock;

                            if (galrarix.Library.Strings.FindBlock("{@", "}", ref searchForValue, out valueToReplace, out valueToReplaceInternalBlock))
                            {
                                if (valueToReplaceInternalBlock.Equals(parentFilterItem.name))
                                {
                                    string val = "";
                                    string val2 = "";
                                    
                                    galrarix.Query.Library.Filter.NamedFilterResolverFromToLogic(parentFilterItem, subQueryItem.mode, ref val, ref val2);

                                    // Mode replace
                                    // Treat BETWEEN/< >/or manual | based list different then normal
                                    if (valIndex == 1 && parentFilterItem.items[0].value.Equals("<in>"))
                                    {
                                        searchForValue = searchForValue.Replace(valueToReplace, val2);
                                    }
                                    else
                                    {
                                        searchForValue = searchForValue.Replace(valueToReplace, val);
                                    }
                                }
                                else if (valueToReplaceInternalBlock.Equals(parentFilterItem.name + "2"))
                                {
                                    string val = "";
                                    string val2 = "";
                                    galrarix.Query.Library.Filter.NamedFilterResolverFromToLogic(parentFilterItem, subQueryItem.mode, ref val, ref val2);
                                    searchForValue = searchForValue.Replace(valueToReplace, val2);
                                }
                            }
                        }

                        // Assign the final value
                        sqFilterValue.value = searchForValue;
                    }
                }
            } // sqFilter loop
        }
        

        /// <summary>
        /// Runs the sub query attached to parentFilterItem. With mustBeInValidListMode, it checks
        /// that each parent value appears in the sub query's rows; otherwise it replaces the parent
        /// filter's operator and values with the rows. It returns false, with
        /// parentQueryItem.status set, when the sub query fails without error suppression, when a
        /// value is not found, or when an exception is thrown. With suppression, a failed run goes
        /// on with an empty row list.
        /// </summary>
        public bool ValidateFilterSubQueryValues(galrarix.Query.Command.Item parentQueryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails, galrarix.Query.Command.FilterItem parentFilterItem, bool mustBeInValidListMode = false)
        {
            // Local Vars
            galrarix.Query.Command.Item subQueryItem;
            galrarix.Query.Process subQuery;
            galrarix.Query.Data.Results subQueryDataResults;
            string valueList;
            bool passed;
            Guid userSessionId;
            bool lastDataResultsUsed;

            try
            {
                // Resolve PARENT filter shortcuts (IN >< <<,, >> PASTQTR PASTDAILY)
                if (parentFilterItem.items.Count >= 1 && parentFilterItem.items[0].value != null && parentFilterItem.items[0].value.Length > 0)
                {
                    // 1st Resolve any References
                    if (parentFilterItem.items[0].value.Contains("{@") && parentFilterItem.items[0].value.Contains("}"))
                    {
                        // A {@...} reference in the first value is resolved against the parent
                        // query and stored as unresolvedValue. The marker tests below still read
                        // value itself.
                        string o = parentFilterItem.items[0].value;
                        if (galrarix.Query.Library.Filter.NamedFilterResolver(parentQueryItem, parentFilterItem, ref o , true, false, false))
                        {
                            parentFilterItem.items[0].unresolvedValue = o;
                        }
                    }

                    // 2nd deteremine if its in or not in mode
                    if (parentFilterItem.items[0].value.Equals("!<in>"))
                    {
                        // The !<in> and <in> markers in the first value set NotIn or In; any other
                        // first value keeps the current operator.
                        parentFilterItem.op = galrarix.Query.Command.FilterOperator.NotIn;
                    }
                    else if (parentFilterItem.items[0].value.Equals("<in>"))
                    {
                        parentFilterItem.op = galrarix.Query.Command.FilterOperator.In;
                    }
                }


                // Placeholders are filled in on this clone. The stored definition stays as it was
                // and is what the cache compares and clones later.
                subQueryItem = parentFilterItem.attributes.subQuery.queryItem.Clone();
                subQuery = new Process(_core);
                subQuery.writebackMode = writebackMode;

                valueList = "";
                passed = true;
                

                // Filling the placeholders must come before both the cache check and the run,
                // since both read the substituted query.
                ValidateFilterResolveSubQueryValues(parentQueryItem, queryMainDetails, subQueryItem);


                // Execute Sub Query needs to run in the same session as the parent QueryItem
                userSessionId = queryMainDetails.userSession.ID;
                

                // Set a special flag for Client/Server mode
                // Where this can help the server perform a finger print hash to not repeat work on the boost pass
                queryMainDetails.subQueryFiltersActive = true;
                // The parent's debug flag is copied here, but both execution paths below set debug
                // to true before running.
                subQueryItem.debug = parentQueryItem.debug;


                // --------------
                // Load LocalCache!
                lastDataResultsUsed = false;
                // The cache can be reused only if all of these hold: an earlier cached run in the
                // same, non-empty session; at least one cached row; a cache no older than three
                // minutes; and a stored definition whose ToString matches. The substituted query
                // is then run in test mode, and its normalised SQL must equal the cached SQL.
                if (_cacheSubQueryItem != null && _subQueryDataResutls != null && _subQuerySessionId != Guid.Empty && _subQuerySessionId.Equals(userSessionId))
                {
                    DateTime dt = System.DateTime.Now;
                    // dt is now minus three minutes, and CompareTo <= 0 means the cache time is at
                    // or after that point. A cache written two minutes ago passes; one written
                    // four minutes ago fails.
                    dt = dt.AddMinutes(-3); // 3 minute window is the max we will allow caching to take
                    if (dt.CompareTo(_cacheSubQueryLastUpdated) <= 0 && _subQueryDataResutls.row != null && _subQueryDataResutls.row.items.Count > 0)
                    {
                        // Major performance improvment: See if our last SQL statement still matches this one
                        if (_cacheSubQueryItem.ToString().Equals(parentFilterItem.attributes.subQuery.queryItem.ToString()))
                        {
                            // When the test run produced no statement, the query's ToString is
                            // compared instead of SQL, matching how the cache stores it.
                            string _checksql = "";

                            subQueryItem.debug = true;
                            subQuery.testMode = true;
                            if (subQuery.Execute(userSessionId, subQueryItem, true, out subQueryDataResults) && subQueryItem.details is galrarix.Query.Command.Objects.MainDetails)
                            {
                                if (((galrarix.Query.Command.Objects.MainDetails)subQueryItem.details).sqlStatement == null)
                                {
                                    _checksql = subQueryItem.ToString();
                                }
                                else
                                {
                                    // Removes the listed fragments, all line breaks and all
                                    // spaces, so only the remaining text is compared. The cache
                                    // stores its SQL through the same chain.
                                    _checksql = ((galrarix.Query.Command.Objects.MainDetails)subQueryItem.details).sqlStatement.command
                                                    .Replace("AND 1=4", "")
                                                    .Replace("1=4", "")
                                                    .Replace("\n", "")
                                                    .Replace("\r", "")
                                                    .Replace(" ", "");
                                }

                                // SQL  check
                                if (_checksql.Equals(_cacheSubQuerySqlCmd))
                                {
                                    // A test run that fails, or SQL that differs, leaves this
                                    // false, and the sub query is run for real below.
                                    lastDataResultsUsed = true;
                                }
                            }
                        }
                    }
                }

                
                if (lastDataResultsUsed)
                {
                    // The cached results object itself is used, not a copy.
                    subQueryDataResults = _subQueryDataResutls;
                }
                else
                {
                    // --------------

                    // Execute the sub query
                    subQueryItem.debug = true;
                    // The real run shares this Process's error suppression setting, and test mode
                    // is turned off so rows come back.
                    subQuery._suppressAllErrorLogic = this._suppressAllErrorLogic;
                    subQuery.testMode = false; // We need data in this process!
                    if (!subQuery.Execute(userSessionId, subQueryItem, true, out subQueryDataResults))
                    {
                        // Blank out subquery cache
                        _cacheSubQueryItem = null;
                        // A failed run clears the cache, so a later call cannot reuse rows from
                        // before the failure.
                        _subQueryDataResutls = null;
                        _cacheSubQuerySqlCmd = "";

                        // Return Status as original parent as this will add a FilterItem attribute to the end
                        if (_suppressAllErrorLogic)
                        {
                            // If suppress, ignore the fact and just pass back blank data lists
                            subQueryDataResults.row = new galrarix.Query.Data.RowList();
                        }
                        else
                        {
                            // The sub query's status object replaces the parent's status, and its
                            // message gets a prefix that marks it as a sub query error.
                            parentQueryItem.status = subQueryItem.status;
                            parentQueryItem.status.message = "Filter Sub Query Error\r\n" + parentQueryItem.status.message;
                            return false;
                        }
                    }
                }
                // --------------

                
                // -----------------------------------------------------
                // Replace Filter codePath with sub query output and values!
                // -----------------------------------------------------


                // Determine Filter Type
                int valPosition = 0;
                DateTime tempDate;

                // Find field index for single field queries!
                valPosition = 0;
                // valPosition becomes the index of the first visible column; hidden, hidden,
                // visible gives 2. If every column is hidden it falls back to 0, and with no rows
                // it stays 0.
                if (subQueryDataResults.row.items.Count >= 1)
                {
                    bool hiddenColumnTest = false;
                    foreach (galrarix.Query.Data.ColumnItem col in subQueryDataResults.column.items)
                    {
                        if (!col.hidden)
                        {
                            hiddenColumnTest = true;
                            break;
                        }
                        else
                        {
                            valPosition++;
                        }
                    }

                    if (!hiddenColumnTest)
                    {
                        valPosition = 0;
                    }
                }
                

                // ------------------------
                // WHAT WE CAN DETERMINE BY LOOKING AT OUR PARENT ITEM
                // ------------------------
                if (mustBeInValidListMode)
                {
                    // Now inspect the filter lists to see if they are valid for the new list...
                    string filterValue = "";
                    // Each parent value must match the visible column of some row. The first value
                    // that does not match sets an InvalidFilterValue status and stops the check.
                    for (int lop = 0; lop < parentFilterItem.items.Count; lop++)
                    {
                        // 0 is our magic word protection!
                        filterValue = galrarix.Query.Library.Filter.GetFilterValue(parentFilterItem, lop);

                        // A resolved reference is stored as unresolvedValue, and the resolved text
                        // is what gets compared with the rows.
                        if (filterValue.Contains("{@") && filterValue.Contains("}"))
                        {
                            if (galrarix.Query.Library.Filter.NamedFilterResolver(parentQueryItem, parentFilterItem, ref filterValue , true, false, false))
                            {
                                try
                                {
                                    parentFilterItem.items[lop].unresolvedValue = filterValue;
                                } catch  { }
                            }
                        }


                        // Check to see if this value
                        bool validValue = false;
                        // <in> in the first slot is a marker, not data, so it passes without a row
                        // match.
                        if (lop == 0 && filterValue.Equals("<in>"))
                        {
                            validValue = true;
                        }
                        else
                        {
                            foreach (galrarix.Query.Data.RowItem item in subQueryDataResults.row.items)
                            {
                                // Values are first compared as formatted text. For types other
                                // than String, Period, Date and DateTime values are also compared
                                // after parsing both sides, so two spellings that parse to the
                                // same value match.
                                if (galrarix.Library.Strings.FormatObject(item.cell[valPosition].value).Equals(filterValue))
                                {
                                    validValue = true;
                                    break;
                                }
                                else if (filterValue.Length > 0 && parentFilterItem._dataType != galrarix.Schema.Field.CalDataType.String)
                                {
                                    if (parentFilterItem._dataType == galrarix.Schema.Field.CalDataType.Period)
                                    {
                                        int tempInt = galrarix.Library.Data.ValPeriod(galrarix.Library.Strings.FormatObject(item.cell[valPosition].value));
                                        if (tempInt.Equals(galrarix.Library.Data.ValPeriod(filterValue)))
                                        {
                                            validValue = true;
                                            break;
                                        }
                                    }
                                    else if (parentFilterItem._dataType == galrarix.Schema.Field.CalDataType.Date)
                                    {
                                        tempDate = galrarix.Library.Data.ValDate(item.cell[valPosition].value);
                                        if (tempDate.Equals(galrarix.Library.Data.ValDate(filterValue)))
                                        {
                                            validValue = true;
                                            break;
                                        }
                                    }
                                    else if (parentFilterItem._dataType == galrarix.Schema.Field.CalDataType.DateTime || parentFilterItem._dataType == galrarix.Schema.Field.CalDataType.DateTime)
                                    {
                                        tempDate = galrarix.Library.Data.ValDateTime(item.cell[valPosition].value);
                                        if (tempDate.Equals(galrarix.Library.Data.ValDateTime(filterValue)))
                                        {
                                            validValue = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }


                        // Fail if not valid
                        // Spit out a special E  :P
                        if (validValue == false)
                        {
                            // Last minute check
                            if (filterValue.StartsWith("<<") && filterValue.Length >= 3)
                            {
                                // Simulate an 'in' operator by stripping out any valid values and seeing if we pass this test!
                                string tempList = filterValue.Replace("<<", "|");
                                // Fallback for a << list. The << becomes a separator, and when the
                                // value has no '|', commas become separators too. Each row value
                                // found between separators is blanked out, and the value passes
                                // when only separators remain. For example, "<<A,B" becomes
                                // "|A|B|"; rows A and B reduce it to "|||", which is empty once
                                // the '|' characters are removed.
                                if (!filterValue.Contains("|"))
                                {
                                    tempList = tempList.Replace(",", "|");
                                }
                                tempList = tempList + "|";
                                foreach (galrarix.Query.Data.RowItem item in subQueryDataResults.row.items)
                                {
                                    if (tempList.Contains("|" + galrarix.Library.Strings.FormatObject(item.cell[valPosition].value) + "|"))
                                    {
                                        tempList = tempList.Replace("|" + galrarix.Library.Strings.FormatObject(item.cell[valPosition].value) + "|", "||");
                                    }
                                }

                                if (tempList.Replace("|", "").Length == 0)
                                {
                                    validValue = true;
                                    // This break leaves the value loop, so once a << list passes,
                                    // the parent values after it are not checked.
                                    break;
                                }
                            }


                            if (!validValue)
                            {
                                // Did not find parent's filter value in subquery : Path is not valid
                                parentQueryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue
                                    , parentFilterItem.codePath
                                    , galrarix.Query.Library.Filter.GetDescription(parentFilterItem) + ": " + queryMainDetails.LanguageTextGet("FilterValueInvalidParam", filterValue) + "\r\n" + queryMainDetails.LanguageTextDefaultGet("FilterValidValuesInLookup", "Valid values are listed in the Lookup")
                                    , "");
                                // With passed set to false, the rows and parent filter are still
                                // cached below, and the method returns false with the status set
                                // above.
                                passed = false;
                                break;
                            }
                        }
                    }
                }
                // ------------------------
                // AUTOMATICALLY UPDATE LISTS
                // ------------------------
                else
                {
                    // AutoOptimizeIn everything into 1 of 3 options
                    // Multple results for a value then build an IN statement
                    // Only one result then just feed it to the EQ
                    // Nothing then return an EQ with an invalid value!
                    if (subQueryDataResults.row.items.Count == 1)
                    {
                        // With exactly one row, its visible value decides the rewrite. A '|' list
                        // becomes a two-value <in> or !<in> filter. A << value containing ..
                        // becomes Between or NotBetween. Anything else becomes a one-value In or
                        // NotIn.
                        valueList = galrarix.Library.Strings.FormatObject(subQueryDataResults.row.items[0].cell[valPosition].value);
                        if (valueList.Length > 1 && valueList.Contains("|"))
                        {
                            // Shortcut if it out out a | piped list
                            parentFilterItem.items.Clear();
                            if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.NotIn)
                            {
                                parentFilterItem.op = galrarix.Query.Command.FilterOperator.NotIn;
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!<in>"));
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(valueList));
                            }
                            else
                            {
                                parentFilterItem.op = galrarix.Query.Command.FilterOperator.In;
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("<in>"));
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(valueList));
                            }
                        }
                        else if (valueList.StartsWith("<<") && valueList.Contains("..") && (!valueList.Contains(",") || !valueList.Contains("|")))
                        {
                            // Shortcut if it out out a between list
                            // Safety: Contains ".." but not a , | list
                            // Does not condense into a real list
                            parentFilterItem.items.Clear();

                            // The start is the text before .. with the first << removed, and the
                            // end is the text after ... For example, "<<5..9" gives "5" and "9"
                            // with Between, and "<<!5..9" gives NotBetween from "5" to "9".
                            string filterValueBetween1 = galrarix.Library.Strings.ReplaceFirst(galrarix.Library.Strings.MidZ(valueList, 0, valueList.IndexOf("..")), "<<", "");
                            string filterValueBetween2 = galrarix.Library.Strings.MidZ(valueList, valueList.IndexOf("..") + 2, 1000);
                            
                            if (filterValueBetween1.StartsWith("!"))
                            {
                                parentFilterItem.op = galrarix.Query.Command.FilterOperator.NotBetween;

                                // Replace
                                filterValueBetween1 = galrarix.Library.Strings.ReplaceFirst(filterValueBetween1, "!", "");
                            }
                            else
                            {
                                parentFilterItem.op = galrarix.Query.Command.FilterOperator.Between;
                            }

                            parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(filterValueBetween1));
                            parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(filterValueBetween2));
                        }
                        else
                        {
                            // Shortcut if it out out a single piece of data
                            parentFilterItem.items.Clear();

                            // A single value keeps NotIn when the parent had it; every other
                            // operator becomes In.
                            if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.NotIn)
                            {
                                parentFilterItem.op = galrarix.Query.Command.FilterOperator.NotIn;
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(valueList));
                            }
                            else
                            {
                                parentFilterItem.op = galrarix.Query.Command.FilterOperator.In;
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(valueList));
                            }
                        }
                    }
                    else if (subQueryDataResults.row.items.Count == 0)
                    {
                        // Special logic to deal with datatypes that have + and -
                        // The comparison may need to be a < and not a =
                        // Pad out non proper dates!!
                        // If an in or < >, then convert to a between statement alert!
                        // We don't want to change the operator selector!
                        if (parentFilterItem.op != galrarix.Query.Command.FilterOperator.NotIn)
                        {
                            // With no rows, every operator except NotIn becomes In. The values are
                            // then chosen by base data type, and the branches below may turn In
                            // into Between or Equal.
                            parentFilterItem.op = galrarix.Query.Command.FilterOperator.In;
                        }
                        parentFilterItem.items.Clear();

                        // Set a generic valid value in the correct data type, so we use the correct operator!
                        switch (galrarix.Query.Library.Filter.GetDataTypeBase(parentFilterItem))
                        {
                            case galrarix.Schema.Field.CalDataTypeBase.String:
                                if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.NotIn)
                                {
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!<in>"));
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!!!"));
                                }
                                else
                                {
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("<in>"));
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!!!"));
                                }
                                break;

                            case galrarix.Schema.Field.CalDataTypeBase.Number:
                                if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.NotIn)
                                {
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!<in>"));
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!!!"));
                                }
                                else
                                {
                                    parentFilterItem.op = galrarix.Query.Command.FilterOperator.Between;
                                    // Between is paired with the reversed bounds 2 and 1 here,
                                    // instead of the <in> marker used for strings.
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("2")); // An empty range, so nothing matches
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("1"));
                                }
                                break;

                            case galrarix.Schema.Field.CalDataTypeBase.Date:
                                if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.NotIn)
                                {
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!<in>"));
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!!!"));
                                }
                                else
                                {
                                    // Dates get a single Equal value instead of an In list.
                                    parentFilterItem.op = galrarix.Query.Command.FilterOperator.Equal;
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!!!"));
                                }
                                break;

                            default:
                                if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.NotIn)
                                {
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!<in>"));
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!!!"));
                                }
                                else
                                {
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("<in>"));
                                    // Other types get the <null> marker in place of the value used
                                    // for strings.
                                    parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("<null>"));
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Turns out there are multiple values, rebuild the filter object to use an IN command!!!
                        int sbStartSize = (subQueryDataResults.row.items.Count * 15);
                        // The builder is pre-sized at 15 characters per row, capped at 300000. For
                        // example, 100 rows reserve 1500 characters, and 50000 rows hit the cap.
                        if (sbStartSize > 300000)
                        {
                            sbStartSize = 300000;
                        }
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(sbStartSize);

                        // Ok, we didn't find a clean path solution, so we will just brute-force the values only...
                        bool dedupeMode = !parentFilterItem.codePath.Contains("/");
                        string dedupeDS = "";


                        foreach (galrarix.Query.Data.RowItem item in subQueryDataResults.row.items)
                        {
                            if (dedupeMode)
                            {
                                string dsVal = "\t" + galrarix.Library.Strings.FormatObject(item.cell[valPosition].value) + "\t";
                                if (dedupeDS.Contains(dsVal))
                                {
                                    // A repeated value is skipped before it reaches the piped
                                    // list.
                                    continue;
                                }
                                dedupeDS += dsVal;
                            }

                            // The values are joined with '|', so rows A, B and C give "A|B|C".
                            if (sb.Length == 0)
                            {
                                sb.Append(galrarix.Library.Strings.FormatObject(item.cell[valPosition].value));
                            }
                            else
                            {
                                sb.Append("|" + galrarix.Library.Strings.FormatObject(item.cell[valPosition].value));
                            }
                        }

                        // For In with deduplication, each non-empty value becomes its own filter
                        // value. For In on a code path containing '/', the filter gets a <in>
                        // marker followed by the whole piped list.
                        if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.In)
                        {
                            parentFilterItem.items.Clear();
                            if (dedupeMode)
                            {
                                // Split into individual search values
                                string[] dsl = sb.ToString().Split('|');
                                foreach (string dsVal in dsl)
                                {
                                    if (dsVal.Length!=0)
                                    {
                                        parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(dsVal));
                                    }
                                }
                            }
                            else
                            {
                                // Feedback your super list
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("<in>"));
                                parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(sb.ToString()));
                            }
                        }
                        else if (parentFilterItem.op == galrarix.Query.Command.FilterOperator.NotIn)
                        {
                            // NotIn always gets the !<in> marker followed by the piped list, even
                            // in dedupe mode.
                            parentFilterItem.items.Clear();
                            parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("!<in>"));
                            parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(sb.ToString()));
                        }
                        else
                        {
                            // Any other operator is turned into In with the <in> marker and the
                            // piped list.
                            parentFilterItem.op = galrarix.Query.Command.FilterOperator.In;
                            parentFilterItem.items.Clear();
                            parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue("<in>"));
                            parentFilterItem.items.Add(new galrarix.Query.Command.FilterValue(sb.ToString()));
                        }
                    }
                }
                // ------------------------
                // ------------------------


                // update lastUpdated timer
                // Keep a cached copy of this nugget around for others to access if needed during the same Process instance
                if (lastDataResultsUsed == false && subQueryDataResults != null && subQueryDataResults.row != null && subQueryDataResults.row.items != null && subQueryDataResults.row.items.Count > 0)
                {
                    // Only a fresh run that returned rows refreshes the cache. Reused or empty
                    // results leave the cached entry as it was, including its time.
                    _subQuerySessionId = userSessionId;
                    _subQueryDataResutls = subQueryDataResults;
                    _cacheSubQueryLastUpdated = System.DateTime.Now;
                    // The cache keeps a clone of the unsubstituted definition, which is what the
                    // next call compares by ToString.
                    _cacheSubQueryItem = parentFilterItem.attributes.subQuery.queryItem.Clone();
                    _cacheSubQuerySqlCmd = "";
                    if (subQueryItem.details is galrarix.Query.Command.Objects.MainDetails)
                    {
                        try
                        {
                            // SQL is normalised the same way as in the reuse check above, so the
                            // two sides can be compared. A query without a statement stores its
                            // ToString instead.
                            if (((galrarix.Query.Command.Objects.MainDetails)subQueryItem.details).sqlStatement == null)
                            {
                                _cacheSubQuerySqlCmd = subQueryItem.ToString();
                            }
                            else
                            {
                                _cacheSubQuerySqlCmd = ((galrarix.Query.Command.Objects.MainDetails)subQueryItem.details).sqlStatement.command
                                                        .Replace("AND 1=4", "")
                                                        .Replace("1=4", "")
                                                        .Replace("\n", "")
                                                        .Replace("\r", "")
                                                        .Replace(" ", "");
                            }
                        }
                        catch
                        {
                            // If reading the statement fails, the cached SQL stays empty.
                            _cacheSubQuerySqlCmd = "";
                        }
                    }
                }


                // -----------------------------------------------------
                // -----------------------------------------------------

                return passed;
            }
            catch (Exception ex)
            {
                // Any exception becomes an Error status on the parent query, naming this type and
                // method.
                parentQueryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }






        /// <summary>
        /// Runs the query without a user session and without preloading the results.
        /// </summary>
        public bool Execute(galrarix.Query.Command.Item queryItem, out galrarix.Query.Data.Results dataResults) { try { return Execute(System.Guid.Empty, queryItem, false, out dataResults); } catch (Exception ex) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name); dataResults = null; return false; } }


        /// <summary>
        /// Runs the query in the given user session without preloading the results.
        /// </summary>
        public bool Execute(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Query.Data.Results dataResults) { try { return Execute(userSessionID, queryItem, false, out dataResults); } catch (Exception ex) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name); dataResults = null; return false; } }

        /// <summary>
        /// Runs the query without a user session.
        /// </summary>
        public bool Execute(galrarix.Query.Command.Item queryItem, bool preLoadResults, out galrarix.Query.Data.Results dataResults) { try { return Execute(System.Guid.Empty, queryItem, preLoadResults, out dataResults); } catch (Exception ex) { queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name); dataResults = null; return false; } }
    }
}
