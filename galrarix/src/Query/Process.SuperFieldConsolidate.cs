/*
 * Builds one SQL statement for a query filtered on the product's super field by generating a
 * separate subselect for each distinct super-field value and joining them with UNION ALL. Each
 * subselect comes from a working clone of the query whose super-field filter is narrowed to that
 * single value, then validated and built by a shared Sql.Builder. When every value's SQL holds a
 * marked super-field block and several blocks share the same surrounding SQL, those subselects are
 * merged into one, with the conditions joined into an IN list or OR-ed together. An outer SELECT
 * built in alias mode, with COUNT turned into SUM, is wrapped around the union, and the text is
 * stored in queryMainDetails.sqlStatement.command. The distinct values, joined by '|', are handed
 * to this Process's resolver.
 */
using System;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;

namespace galrarix.Query {
  public partial class Process {

    /// <summary>
    /// Returns true with the combined SQL in queryMainDetails.sqlStatement.command, or false after
    /// setting queryItem.status, except for a failed validation, which returns false without
    /// setting it here; the connection created below is closed before each later return.
    /// </summary>
    public bool ExecuteSuperFieldConsolidate(System.Guid userSessionID, Command.Item queryItem, bool preLoadResults, MainDetails queryMainDetails) {
      try {
        bool allSimpleSuperFields = true;
        // Working copy whose super-field filter is rewritten on each pass, so queryItem keeps its
        // full value list and outputs for the loop and for re-cloning outputs.
        Command.Item preProcessQueryItem = queryItem.Clone(true);

        FilterItem superFilterItem = null;
        // Ends as the position of the first filter item whose codePath matches the super field's
        // code; the working clone is indexed with it, so it depends on the clone keeping filter
        // order.
        int tmpIndex = -1;
        foreach (FilterItem tmpSuperFieldFilterItem in queryItem.filter.items) {
          tmpIndex++;
          if (tmpSuperFieldFilterItem.codePath.Equals(queryMainDetails.product.superField.item.code))  {
            superFilterItem = tmpSuperFieldFilterItem.Clone(true);
            break;
          }
        }

        if (superFilterItem == null) {
          queryItem.status = new Status.Item(
            Status.Category.Error,
            "",
            "Super field not found",
            GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name
          );
          return false;
        }

        string allSuperFieldValuesSql = "";

        // Inner builds share this Process's evaluator, lookup and writeback state and use
        // ApplyAlais select mode; the outer build near the end switches to UseAlais.
        Sql.Builder qbQ = new Sql.Builder(_core, queryItem);
        qbQ._evaluator = _evaluator;
        qbQ._evalResult = _evalResult;
        qbQ._evalSharedObjects = _evalSharedObjects;
        qbQ._resolver._lookupParmList = _lookupParmList;
        qbQ._resolver._lookupCodePath = _lookupCodePath;
        qbQ._resolver._lookupMode = lookupMode;
        qbQ._resolver._writebackMode = writebackMode;
        qbQ._writebackMode = writebackMode;
        qbQ._localCacheDatasetMode = _localCacheDatasetMode;
        qbQ.testMode = testMode;
        qbQ._selectModeOverride = Sql.Builder.SelectMode.ApplyAlais;
        qbQ._resolver.superFieldValueList = "";

        // A connection instance is created from the product's primary connection; every return
        // from here on closes it.
        queryMainDetails.connDetails = queryMainDetails.product.connection.GetPrimaryConnection(queryMainDetails.product.connectionTemplate);
        queryMainDetails.sqlStatement = new Sql.Statement();
        queryMainDetails.sqlStatement.conn = queryMainDetails.connDetails.CreateInstance();

        // Tab-wrapped keys of values already seen: for values A, B, A the list becomes
        // "\tA\t\tB\t" and the second A is skipped.
        string processedSuperFieldsValueKeyList = "";


        int valueIndex = -1;
        Schema.GeneralList.List processedCombinedSQLList = new galrarix.Schema.GeneralList.List();
        int processedCount = 0;
        // Distinct values joined by '|', e.g. "A|B", published to the resolver at the end.
        string superFieldValueList = "";

        foreach (Command.FilterValue tmpSuperFieldValue in superFilterItem.items) {
          valueIndex++;
          if (processedSuperFieldsValueKeyList.Length <= 0 || !processedSuperFieldsValueKeyList.Contains("\t" + tmpSuperFieldValue.value + "\t")) {
            processedCount++;
            processedSuperFieldsValueKeyList = processedSuperFieldsValueKeyList + "\t" + tmpSuperFieldValue.value + "\t";
            if (superFieldValueList.Length > 0) {
              superFieldValueList = superFieldValueList + "|" + tmpSuperFieldValue.value;
            }
            else {
              superFieldValueList = tmpSuperFieldValue.value;
            }

            // Narrows the working super-field filter to just this value and drops any sub-query
            // that would otherwise supply its values.
            FilterItem tmpSuperFilterItem = preProcessQueryItem.filter.items[tmpIndex];
            tmpSuperFilterItem.items.Clear();
            tmpSuperFilterItem.attributes.subQuery = null;
            tmpSuperFilterItem.items.Add(new FilterValue(tmpSuperFieldValue.value));
            ValidateOptions tmpValidateOptions = new ValidateOptions();
            tmpValidateOptions.setDynamicOutputs = true;
            tmpValidateOptions.details = ValidDetails.None;
            tmpValidateOptions.level = ValidLevel.All;
            // Validation runs per value with dynamic outputs enabled and no detail output; a
            // failure aborts the whole consolidation.
            if (!Validate(userSessionID, preProcessQueryItem, tmpValidateOptions)) {
              galrarix.Access.ConnectionClose(queryMainDetails.sqlStatement.conn);
              return false;
            }

            if (preProcessQueryItem.details == null) {
              preProcessQueryItem.details = queryMainDetails;
            }
            else  if (preProcessQueryItem.details is MainDetails) {
              MainDetails itemDetails = preProcessQueryItem.details as MainDetails;
              // Lets the regenerated item share the connection details resolved above.
              itemDetails.connDetails = queryMainDetails.connDetails; // Apply the DSN override on the pre-process item so the regenerated item uses the same connection
            }

            // The builder and its resolver are rebound to the working item on every pass, since
            // both hold their own reference.
            qbQ._queryItem = preProcessQueryItem;
            qbQ._queryMainDetails = queryMainDetails;
            if (qbQ._resolver != null) {
              qbQ._resolver._queryItem = preProcessQueryItem;
            }

            // An inner ORDER BY is kept only when a positive top limit is set, where row order
            // decides which rows the limit keeps.
            if (preProcessQueryItem.filter.top > 0) {
              qbQ._suppressOrderBy = false;
            }
            else {
              qbQ._suppressOrderBy = true;
            }

            // Outputs are re-cloned from the untouched original each pass because the
            // dynamic-column handling below rewrites output indexes and output filters.
            preProcessQueryItem.output = queryItem.Clone(true).output;


            galrarix.Query.Sql.Statement processedSql;
            if (qbQ._queryMainDetails.dynamicOutputsActive) {
              string processedLinkIndexList = "";
              foreach (Command.OutputItem tmpDynamicOutputItem in preProcessQueryItem.output.items) {
                ItemDetails dynamicColumnOutputItemDetails = tmpDynamicOutputItem.details as ItemDetails;
                if (dynamicColumnOutputItemDetails != null && dynamicColumnOutputItemDetails.outputFilter != null && dynamicColumnOutputItemDetails.IsOutputFilter()) {
                  string outputItemName = tmpDynamicOutputItem.name;
                  if (outputItemName.Length == 0) {
                    outputItemName = tmpDynamicOutputItem.codePath;
                  }
                  int dynamicColumnValueIndex = 0;
                  // Names ending in _DC plus a number pick the dynamic column slot: "Amount_DC2"
                  // reads up to six characters after the last _DC, gives 2, so slot 1.
                  if (outputItemName.Contains("_DC")) {
                    int dynamicColumnValueIndexRef = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(outputItemName, outputItemName.LastIndexOf("_DC") + 3, 6).Trim());
                    if (dynamicColumnValueIndexRef > 0) { // Supported case is           _DC($)XXXXXX
                      dynamicColumnValueIndex = dynamicColumnValueIndexRef - 1;
                    }
                  }
                  else {
                    try {
                      // Otherwise the first linked filter drives the column; it is processed once
                      // per pass, skipped if it is the super field itself or out of range.
                      int driverFilterIndex = dynamicColumnOutputItemDetails.outputFilter.linkIndex[0];
                      if ((driverFilterIndex != tmpIndex && driverFilterIndex < queryItem.filter.items.Count) && !processedLinkIndexList.Contains("[" + driverFilterIndex.ToString() + "]")) {
                        processedLinkIndexList = processedLinkIndexList + "[" + driverFilterIndex.ToString() + "]";
                        preProcessQueryItem.filter.items[driverFilterIndex].items.Clear();
                        // Copies the original values into the working filter, dropping only
                        // repeats adjacent to each other (A, A, B gives A, B); the sentinel just
                        // differs from the first value.
                        string lastFilterValue = "<~~~>";
                        foreach (Command.FilterValue tmpFilterValue in queryItem.filter.items[driverFilterIndex].items) {
                          if (!lastFilterValue.Equals(tmpFilterValue.value)) {
                            preProcessQueryItem.filter.items[driverFilterIndex].items.Add(new Command.FilterValue(tmpFilterValue.value));
                            lastFilterValue = tmpFilterValue.value;
                          }
                        }
                      }
                    }
                    catch {
                    }
                  }
                  // Slot 0 maps to -10000, slot 1 to -10001, and so on.
                  tmpDynamicOutputItem._index = -10000 - dynamicColumnValueIndex;
                  // A fresh output filter keeps the active flag and linkIndex but resets the
                  // driver and current value indexes to -1.
                  ItemDetailsOutputFilter tmpOutputItemFilter = new ItemDetailsOutputFilter(dynamicColumnOutputItemDetails.outputFilter.active);
                  tmpOutputItemFilter.dynamicColumnDriverFilterIndex = -1;
                  tmpOutputItemFilter.dynamicColumnCurrentFilterValueIndex = -1;
                  tmpOutputItemFilter.linkIndex = dynamicColumnOutputItemDetails.outputFilter.linkIndex;
                  dynamicColumnOutputItemDetails.outputFilter = tmpOutputItemFilter;
                }
              }
            }

            if (!qbQ.Build(out processedSql)) {
              // The failure message names the value and appends the working item's status message
              // if one exists.
              string debugSql = "Failed to build SQL for super field value '" + tmpSuperFieldValue.value + "'";
              if (preProcessQueryItem.status != null) {
                debugSql = debugSql + System.Environment.NewLine + preProcessQueryItem.status.message;
              }
              queryItem.status = new Status.Item(Status.Category.Error, "", debugSql, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
              galrarix.Access.ConnectionClose(queryMainDetails.sqlStatement.conn);
              return false;
            }

            string selectSql = processedSql.command;

            string tmpAddedComment, tmpRemovedComment;
            // The marked block splits the SQL into a per-value condition and a shared template;
            // the removed text is kept so it can be swapped out later.
            if (selectSql.Contains("/*JalraNexSuperFieldStart*/")) {
              if (galrarix.Library.Strings.FindBlock("/*JalraNexSuperFieldStart*/", "/*JalraNexSuperFieldEnd*/", ref selectSql, out tmpRemovedComment, out tmpAddedComment)) {
                galrarix.Schema.GeneralList.Item subSuperFieldProcessItem = new galrarix.Schema.GeneralList.Item();
                // Hash of the SQL with the block removed, so values that differ only inside the
                // block get equal hashes; code is prefixed with it so entries of one template
                // share a prefix.
                subSuperFieldProcessItem.other = galrarix.Library.Data.HashSHA1(selectSql.Replace(tmpRemovedComment, ""));
                subSuperFieldProcessItem.code = subSuperFieldProcessItem.other + ":" + tmpSuperFieldValue.value;
                subSuperFieldProcessItem.description = tmpSuperFieldValue.value;
                subSuperFieldProcessItem.other2 = selectSql;
                subSuperFieldProcessItem.other3 = tmpRemovedComment;
                subSuperFieldProcessItem.other4 = tmpAddedComment;
                // Normalised copy used only for the test below; other4 keeps the original
                // condition text.
                tmpAddedComment = tmpAddedComment.ToLower().Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Replace(" or ", "!_or_!").Replace(" and ", "!_and_!").Replace(" ", "");
                // One non-simple condition (an IN, an OR, an AND, or no '=') clears the flag for
                // all values, forcing OR-joining instead of IN lists.
                if (tmpAddedComment.Contains("in(") || tmpAddedComment.Contains("!_or_!") || tmpAddedComment.Contains("!_and_!") || !tmpAddedComment.Contains("=")) { // Filters must be AND-ed together else we have to treat the super fields are separate queries
                  allSimpleSuperFields = false;
                }

                processedCombinedSQLList.Add(subSuperFieldProcessItem);
              }
            }

            // StripCommentMarkers stops a value from closing the SQL comment early.
            selectSql = "/* Super Field: " + StripCommentMarkers(tmpSuperFieldValue.value) + " */\r\n select * from (\r\n" + selectSql + "\r\n) XX\r\n";

            if (allSuperFieldValuesSql.Length > 0) {
              allSuperFieldValuesSql = allSuperFieldValuesSql + "union all" + System.Environment.NewLine;
            }
            allSuperFieldValuesSql = allSuperFieldValuesSql + selectSql;
          }
        }

        // Merging happens only when there are at least two entries and every distinct value
        // produced a marked block.
        if (processedCombinedSQLList.items.Count > 1 && processedCount == processedCombinedSQLList.items.Count) {
          processedCombinedSQLList.items.Sort(); // Keeps most matching clumped
          bool hasChanges = false;
          for (int i = 0; i < processedCombinedSQLList.items.Count; i++) {
            // other5 marks entries already absorbed into an earlier entry with the same hash.
            if (processedCombinedSQLList[i].other5 == false) {
              for (int j = i + 1; j < processedCombinedSQLList.items.Count; j++) {
                if (processedCombinedSQLList[i].other.Equals(processedCombinedSQLList[j].other)) { // Same template definition with conditions remapped to super field replacement code tag
                  processedCombinedSQLList[j].other5 = true;
                  processedCombinedSQLList[i].description = processedCombinedSQLList[i].description + ", " + processedCombinedSQLList[j].description; // Combined for better reporting (which super field simple filter VALUES were replaced)
                  if (allSimpleSuperFields) {
                    if (processedCombinedSQLList[i].other4.Contains("=")) {
                      // Replaces every '=' in the first entry's condition, e.g. "region = 'N'"
                      // becomes "region  in(  'N'"; later merges find no '=' there and only
                      // append.
                      processedCombinedSQLList[i].other4 = processedCombinedSQLList[i].other4.Replace("=", " in( ");
                    }

                    int posEquals = processedCombinedSQLList[j].other4.IndexOf("=");
                    if (posEquals > 0) {
                      // Appends the text after the partner's first '=': adding "region = 'S'"
                      // gives "region  in(  'N', 'S'".
                      processedCombinedSQLList[i].other4 = processedCombinedSQLList[i].other4 + ", " + galrarix.Library.Strings.MidZ(processedCombinedSQLList[j].other4, posEquals + 1, 10000).Trim(); // Concatenates the value for the comparison "in"
                    }
                  }
                  else {
                    // Non-simple conditions are OR-ed whole, e.g. "a=1 and b=2 OR a=3 and b=4",
                    // wrapped in parentheses when rebuilt.
                    processedCombinedSQLList[i].other4 = processedCombinedSQLList[i].other4 + " OR " + processedCombinedSQLList[j].other4;
                  }
                  hasChanges = true;
                }
              }
            }
          }
          if (hasChanges) {
            // The per-value union is discarded and rebuilt only from surviving entries; the
            // last-hash check also skips any adjacent entry repeating the previous hash.
            allSuperFieldValuesSql = "";
            string lastProcessedSqlHash = "!";
            for (int i = 0; i < processedCombinedSQLList.items.Count; i++) {
              Schema.GeneralList.Item tmpSqlCombineProcessItem = processedCombinedSQLList.items[i];
              if (tmpSqlCombineProcessItem.other5 == false && !lastProcessedSqlHash.Equals(tmpSqlCombineProcessItem.other)) { // A valid unique item
                lastProcessedSqlHash = tmpSqlCombineProcessItem.other;
                string comboProcessSql = tmpSqlCombineProcessItem.other2.Replace(tmpSqlCombineProcessItem.other3, "( " + tmpSqlCombineProcessItem.other4 + ")");
                if (allSimpleSuperFields && tmpSqlCombineProcessItem.other4.Contains(" in( ")) {
                  // The extra closing parenthesis closes the "in(" added during merging, giving "(
                  // region  in(  'N', 'S') )".
                  comboProcessSql = tmpSqlCombineProcessItem.other2.Replace(tmpSqlCombineProcessItem.other3, "( " + tmpSqlCombineProcessItem.other4 + ") )");
                }
                string comboSelectSql = "/* Super Fields: " + StripCommentMarkers(tmpSqlCombineProcessItem.description) + " */\r\n select * from (\r\n" + comboProcessSql + "\r\n) XX\r\n";
                if (allSuperFieldValuesSql.Length > 0) {
                  allSuperFieldValuesSql = allSuperFieldValuesSql + "union all" + System.Environment.NewLine;
                }
                allSuperFieldValuesSql = allSuperFieldValuesSql + comboSelectSql;
              }
            }
          }
        }

        // The outer build reuses the builder as the loop left it, now selecting through aliases
        // with ORDER BY enabled.
        qbQ._selectModeOverride = Sql.Builder.SelectMode.UseAlais;
        qbQ._suppressOrderBy = false;

      if (!qbQ.Build(out Sql.Statement sql)) {
          queryItem.status = new Status.Item(
            Status.Category.Error,
            "",
            "Failed to build outer SQL for super field consolidation",
            GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name
          );
          galrarix.Access.ConnectionClose(queryMainDetails.sqlStatement.conn);
          return false;
        }

      // The outer query aggregates the per-value subresults, so counts become sums: inner counts 5
      // and 7 give 12. DISTINCT COUNT is replaced first, else it would become DISTINCT SUM.
      sql.select = sql.select.Replace("DISTINCT COUNT(", "SUM(").Replace("COUNT(", "SUM(");

        int outputIndex = -1;
        foreach (Command.OutputItem tmpOutputItem in queryItem.output.items) {
          outputIndex++;
          Command.OutputFunction tmpOutputItemFunction = tmpOutputItem.function;
          if (tmpOutputItemFunction == Command.OutputFunction.Count || tmpOutputItemFunction == Command.OutputFunction.CountDistinct || tmpOutputItemFunction == Command.OutputFunction.Sum) {
            // A Sum whose expression carries an SQL override is left as built.
            if (tmpOutputItem.function == Command.OutputFunction.Sum && tmpOutputItem.expression != null && tmpOutputItem.expression.ContainsSqlOverride()) { // We only replace the simplest case (1 assigned as default), sql override is compatible with super field case though
              // nothing - we sum up our sub-fields (that's the deal)
            }
            else { // We replace the 1 count, the sub-field sum results now represent count(*) results (that's the deal)
              if (outputIndex == 0) {
                // A select line holding only the alias F{n} (",F{n}" after the first column)
                // becomes "1 AS F{n}".
                sql.select = sql.select.Replace(System.Environment.NewLine + "F" + outputIndex.ToString() + System.Environment.NewLine, System.Environment.NewLine + "1 AS F" + outputIndex.ToString() + System.Environment.NewLine);
              }
              else {
                sql.select = sql.select.Replace(System.Environment.NewLine + ",F" + outputIndex.ToString() + System.Environment.NewLine, System.Environment.NewLine + ",1 AS F" + outputIndex.ToString() + System.Environment.NewLine);
              }
            }
          }
        }

        // Final shape: outer select, then the union as derived table ZZ, then the outer GROUP BY
        // and ORDER BY.
        string sqlCombined = sql.select + "from" + System.Environment.NewLine + "(" + System.Environment.NewLine + allSuperFieldValuesSql + System.Environment.NewLine + ") ZZ" + System.Environment.NewLine + sql.groupBy + sql.orderBy;
        queryMainDetails.sqlStatement.command = sqlCombined;
        // Set on this Process's resolver, not the builder's, whose list was reset to empty above.
        if (_resolver != null) {
          _resolver.superFieldValueList = superFieldValueList;
        }

        galrarix.Access.ConnectionClose(queryMainDetails.sqlStatement.conn);
        return true;
      }
      catch (System.Exception ex) {
        // Any exception becomes an error status carrying its message, and the connection is
        // closed.
        queryItem.status = new Status.Item(
          Status.Category.Error,
          "",
          ex.Message,
          GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name
        );
        galrarix.Access.ConnectionClose(queryMainDetails.sqlStatement.conn);
        return false;
      }
    }

    private static string StripCommentMarkers(string value) {
      string result = value;
      while (result.Contains("/*") || result.Contains("*/")) {
        result = result.Replace("/*", "").Replace("*/", "");
      }
      return result;
    }

  }
}
