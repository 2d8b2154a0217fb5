/*
 * Loads rows from one source (a CSV or fixed-width text file, an Excel sheet, a JSON file or task
 * parameter, a SQL recordset, or a saved query) into one writeback table and commits them.
 * ExecuteWriteback reads every setting from the action's parameters, fetches the table's display
 * list and turns the stored mapping into a runtime mapping. Every source branch then runs the same
 * row pipeline. A record is seeded with defaults, filled from mapped or positional values, passed
 * through optional mapping expressions and a row filter, and appended to one shared DataList.
 * ExecuteWritebackCommit runs each time pending rows reach the block size and once more at the
 * end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Mail;
using System.ServiceModel;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using galrarix.Eval;
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Schema;
using galrarix.Types;
using galrarix.Types.Scheduler;
using galrarix.Types.Writeback;
using Newtonsoft.Json;
using File = System.IO.File;
using QueryItem = galrarix.Query.Command.Item;

namespace galrarix.Scheduler;

public partial class TaskExecute
{
    /// <summary>
    /// Runs one writeback step: reads rows from CSV, fixed-width, Excel, JSON, SQL or a saved
    /// query, maps them onto the table's display columns and commits them. Returns false with
    /// errorMessage set on any failure; most failures are also written to the status file or task
    /// parameter.
    /// </summary>
    public bool ExecuteWriteback(TaskExecuteState state, out string errorMessage)
    {
        // Cleared first because an out parameter must be set on every path. Several later error
        // paths append to errorMessage rather than replace it. PrepareHeaderMapping also receives
        // it by ref, so any text it leaves there is carried into those appended messages.
        errorMessage = "";

        // The status settings are read before anything else so that every later failure can be
        // reported through them. A blank status path means no status file is used. The task
        // parameter name travels with the path into every error and commit call.
        string WritebackFileStatus = state.actionItem.parameters.FindValue("_WritebackFileStatus", "").Trim();
        var WritebackFileStatusAppend = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackFileStatusAppend", "N"));
        var WritebackStatusToTaskParam = state.actionItem.parameters.FindValue("_WritebackStatusToTaskParam", "").Trim();

        // Only a non-blank status path is resolved. When resolution fails, the step stops before
        // any source is opened. The error goes back through errorMessage only, because the status
        // target itself could not be resolved.
        if (WritebackFileStatus.Length > 0)
        {
            if (!ResolveFilePath(state, "", ref WritebackFileStatus, out errorMessage))
            {
                errorMessage = "Writeback status file " + WritebackFileStatus + "\r\n" + errorMessage;
                return false;
            }

            // Trimmed again after resolution so the existence check, the delete and every later
            // status write all use the same text.
            WritebackFileStatus = WritebackFileStatus.Trim();
            try
            {
                // Without append mode, the status file from an earlier run is deleted so this
                // run's results start fresh. A delete that fails is ignored, and the run goes on.
                if (!WritebackFileStatusAppend)
                {
                    if (File.Exists(WritebackFileStatus))
                        File.Delete(WritebackFileStatus);
                }
            }
            catch
            {
            }
        }

        // A blank product code ends the step as a success with nothing loaded. The status file has
        // already been cleared by this point.
        string WritebackProductCode = state.actionItem.parameters.FindValue("_WritebackProductCode", "").Trim();
        if (WritebackProductCode.Length == 0)
            return true;

        string _WritebackSuperField = state.actionItem.parameters.FindValue("_WritebackSuperField", "");
        string WritebackTableCode = state.actionItem.parameters.FindValue("_WritebackTableCode", "").Trim();
        // The table code is required, but this check runs after the product check, so a blank
        // product still returns success first. This failure is not written to the status file or
        // task parameter; it returns through errorMessage only.
        if (WritebackTableCode.Length == 0)
        {
            errorMessage = "Writeback Table Code cannot be blank";
            return false;
        }

        // Header detection defaults to on, while fixed width and trimming default to off. These
        // flags are read once here. The fixed-width flag is also handed to PrepareHeaderMapping
        // when CSV and Excel headers are mapped, and trimming is applied in every branch that
        // fills CurrentRow or loads by position.
        var WritebackHasHeader = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackHasHeader", "Y"));
        var WritebackIsFixedWidth = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackIsFixedWidth", "N"));
        var WritebackMappingTrim = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackMappingTrim", "N"));

        // Auto mapping is read once and fed to Sync, PrepareRuntime, Active and every
        // PrepareHeaderMapping call. Changing it therefore changes how source headers are matched
        // for every source type, not just one.
        var WritebackMappingAuto = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackMappingAuto", "N"));
        // Auto-map error mode. When "raise error" is on (the default), the mode is NameDesc. When
        // it is off, the mode is IgnoreErrors only if the mode text holds the [IgnoreErrors] tag;
        // otherwise it is Default.
        var WritebackMappingAutoRaiseError = WritebackMapMode.Default;
        if (Data.IsYes(state.actionItem.parameters.FindValue("_WritebackMappingAutoRaiseError", "Y")))
        {
            WritebackMappingAutoRaiseError = WritebackMapMode.NameDesc;
        }
        else
        {
            if (state.actionItem.parameters.FindValue("_WritebackMappingAutoMode", "").Contains("[IgnoreErrors]"))
            {
                WritebackMappingAutoRaiseError = WritebackMapMode.IgnoreErrors;
            }
        }

        // The row filter text is only handed to PrepareHeaderMapping. After that, each branch
        // checks the runtime's expressionRowFilterPresent and expressionRowFilter for every row,
        // so a filter takes effect only once header mapping has been prepared.
        var WritebackMappingRowFilter = state.actionItem.parameters.FindValue("_WritebackMappingRowFilter", "");

        // The block size is compared with dataList.records.Count right after each appended row.
        // For example, with a size of 500 a block commit is attempted as soon as the 500th pending
        // row is added. The ignore-errors flag is passed to ExecuteWritebackCommit unchanged on
        // every call.
        var WritebackBlockSizeRowCount = Data.ValInt(state.actionItem.parameters.FindValue("_WritebackBlockSizeRowCount", "0"));
        var WritebackBlockSizeIgnoreErrors = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackBlockSizeIgnoreErrors", "N"));
        // A negative block size is treated as 0. Zero means no block commits, so all rows are
        // committed once by the final call at the end.
        if (WritebackBlockSizeRowCount < 0)
            WritebackBlockSizeRowCount = 0;
        // Counts the block commits made so far. It is passed by ref to every
        // ExecuteWritebackCommit call so the running total carries over from block to block.
        int WritebackBlockCommit = 0;

        // The delimiter is trimmed before the names are matched, so a literal single space typed
        // as the value becomes blank and falls back to a comma. A space delimiter must be given by
        // name. The encoding is shared by the fixed-width StreamReader and the TextFieldParser;
        // the JSON file read does not use it.
        string WritebackFileDelimiter = state.actionItem.parameters.FindValue("_WritebackFileDelimiter", "").Trim();
        Encoding WritebackFileEncoding = Strings.EncodingGet(state.actionItem.parameters.FindValue("_WritebackFileEncoding", ""));
        // Delimiter names are matched by prefix and case-insensitively. "enter char" and a blank
        // value both fall back to a comma.
        if (WritebackFileDelimiter.ToLower().StartsWith("comma"))
            WritebackFileDelimiter = ",";
        else if (WritebackFileDelimiter.ToLower().StartsWith("tab"))
            WritebackFileDelimiter = "\t";
        else if (WritebackFileDelimiter.ToLower().StartsWith("space"))
            WritebackFileDelimiter = " ";
        else if (WritebackFileDelimiter.ToLower().StartsWith("semicolon"))
            WritebackFileDelimiter = ";";
        else if (WritebackFileDelimiter.ToLower().StartsWith("enter char"))
            WritebackFileDelimiter = ",";
        if (WritebackFileDelimiter.Length == 0)
            WritebackFileDelimiter = ",";

        // Trimmed like the delimiter, so a blank value leaves no comment marker at all. Text that
        // matches none of the names, such as a hash sign, is used as the comment token exactly as
        // given.
        string WritebackFileComments = state.actionItem.parameters.FindValue("_WritebackFileComments", "").Trim();
        // The comment marker takes the same names as the delimiter. "enter char" here means no
        // comment token, and an empty token is never set on the parser.
        if (WritebackFileComments.ToLower().StartsWith("comma"))
            WritebackFileComments = ",";
        else if (WritebackFileComments.ToLower().StartsWith("tab"))
            WritebackFileComments = "\t";
        else if (WritebackFileComments.ToLower().StartsWith("space"))
            WritebackFileComments = " ";
        else if (WritebackFileComments.ToLower().StartsWith("semicolon"))
            WritebackFileComments = ";";
        else if (WritebackFileComments.ToLower().StartsWith("enter char"))
            WritebackFileComments = "";

        // Defaults to CSV when the parameter is missing. Only the names tested below are
        // recognised, and each is compared without regard to case.
        string WritebackSource = state.actionItem.parameters.FindValue("_WritebackSource", "CSV");
        // For CSV, fixed-width and query sources, the path comes from the action's target code.
        // The JSON file source replaces it with its own parameter.
        string WritebackCsvFile = state.actionItem.targetCode;
        // Exactly one source family is chosen here. The JSON sources set _SourceJson plus one
        // specific flag. Once parsed, they are also marked as a query source so their rows go
        // through the query pipeline.
        bool _SourceQuery = false;
        bool _SourceExcel = false;
        bool _SourceSql = false;
        bool _SourceJson = false;
        bool _SourceJsonFile = false;
        bool _SourceJsonTaskParam = false;
        string _WritebackJsonTaskParamName = "";

        // Holds the columns and rows for the query branch. It is filled either by the JSON parser
        // below or by running the action's saved query.
        galrarix.Query.Data.Results _queryResult = null;
        // Start position, expand fields and select fields are used only by the JSON sources. They
        // stay blank for every other source.
        string _WritebackJsonStartPos = "";
        string _WritebackJsonExpandFields = "";
        string _WritebackJsonSelectFields = "";


        // Any source name not matched below is handled as a delimited or fixed-width text file.
        if (WritebackSource.Equals("Query", StringComparison.OrdinalIgnoreCase))
        {
            _SourceQuery = true;
        }
        else if (WritebackSource.Equals("Excel", StringComparison.OrdinalIgnoreCase))
        {
            _SourceExcel = true;
        }
        else if (WritebackSource.Equals("SQL", StringComparison.OrdinalIgnoreCase))
        {
            _SourceSql = true;
        }
        else if (WritebackSource.Equals("JsonFile", StringComparison.OrdinalIgnoreCase))
        {
            _SourceJson = true;
            _SourceJsonFile = true;
            // From here on WritebackCsvFile holds the JSON path rather than the target code. Later
            // expression and filter error messages append this variable, so for JSON sources they
            // name the JSON file.
            WritebackCsvFile = state.actionItem.parameters.FindValue("_WritebackJsonFile", "");
            _WritebackJsonStartPos = state.actionItem.parameters.FindValue("_WritebackJsonStartPos", "");
            _WritebackJsonExpandFields = state.actionItem.parameters.FindValue("_WritebackJsonExpandFields", "").Trim();
            _WritebackJsonSelectFields = state.actionItem.parameters.FindValue("_WritebackJsonSelectFields", "").Trim();

            // A blank JSON parameter is an error here. In the text file branch, by contrast, a
            // target that resolves to blank ends the step as a success.
            if (WritebackCsvFile.Trim().Length == 0)
            {
                errorMessage = "Writeback missing JSON file";
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            // The "json" argument goes to ResolveFilePath together with the path, which is
            // rewritten in place. A false return stops the step with the resolver's message behind
            // a fixed prefix.
            if (!ResolveFilePath(state, "json", ref WritebackCsvFile, out errorMessage))
            {
                errorMessage = "Writeback Invalid parameters:" + errorMessage;
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            WritebackCsvFile = WritebackCsvFile.Trim();
            // A path that resolves to blank ends the step as a success with nothing loaded.
            if (WritebackCsvFile.Trim().Length == 0)
                return true;
        }
        else if (WritebackSource.Equals("JsonTaskParam", StringComparison.OrdinalIgnoreCase))
        {
            _SourceJson = true;
            _SourceJsonTaskParam = true;
            // The task-parameter variant reads its start position, expand setting and select
            // setting from its own parameter names. Its expand setting is used as read, while the
            // JSON file variant trims it.
            _WritebackJsonTaskParamName = state.actionItem.parameters.FindValue("_WritebackJsonTaskParamName", "").Trim();
            _WritebackJsonStartPos = state.actionItem.parameters.FindValue("_WritebackJsonTaskParamStartPos", "");
            _WritebackJsonExpandFields = state.actionItem.parameters.FindValue("_WritebackJsonTaskParamExpandField", "");
            _WritebackJsonSelectFields = state.actionItem.parameters.FindValue("_WritebackJsonTaskParamSelectFields", "").Trim();

            // Only the parameter name is checked at this point. Whether the task parameter exists
            // and holds content is checked after the display list has been fetched.
            if (_WritebackJsonTaskParamName.Length == 0)
            {
                errorMessage = "Writeback JSON Task Parameter Name is blank!";
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }
        }
        else
        {
            // Covers CSV and any unrecognised source name. The target code is resolved with "csv"
            // passed to ResolveFilePath. Excel does not pass through here; it resolves its own
            // file parameter in its branch.
            if (!ResolveFilePath(state, "csv", ref WritebackCsvFile, out errorMessage))
            {
                errorMessage = "Writeback Invalid parameters:" + errorMessage;
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }
            WritebackCsvFile = WritebackCsvFile.Trim();
            if (WritebackCsvFile.Trim().Length == 0)
                return true;
        }


        // Only a structure query is built here. It is used to fetch the table's display list and
        // is handed to expressions through the shared evaluator objects.
        var queryItem = new QueryItem(QueryMode.Reference, _serviceCode, WritebackProductCode, WritebackTableCode);
        // The super field value is not trimmed, so any non-blank text, even spaces alone, triggers
        // the product lookup and appears in the error message.
        if (_WritebackSuperField.Length > 0)
        {
            // The super-field filter is added only when the product has an active super field;
            // otherwise the setting has no effect.
            _gateway.schema.product.GetItem(state.userSessionID, _serviceCode, WritebackProductCode, out var ppItem);
            if (ppItem.superField.active)
                queryItem.filter.Add(new FilterItem(ppItem.superField.field.code, FilterOperator.Equal, _WritebackSuperField));
        }

        // The display list defines the destination. Every DataRecordItem built below gets one
        // field per display item, in the same order, so a display index and a field index point at
        // the same column throughout this method.
        if (!_gateway.writeback.GetDisplayList(state.userSessionID, queryItem, out var displayList))
        {
            errorMessage = "Writeback Invalid parameter details Product: " + WritebackProductCode + " Table: " + WritebackTableCode;
            if (_WritebackSuperField.Length > 0)
                errorMessage = errorMessage + "Super Field: " + _WritebackSuperField;
            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
            return false;
        }

        var displayCount = 0;
        foreach (var item in displayList.items)
        {
            if ((!item.isHidden) && item.visible)
                displayCount++;
        }

        //add options
        if (displayList.options != null && displayList.options.Count > 0)
        {
            // Option codes are pipe-separated and matched to option code paths case-insensitively.
            // Each value is read from a parameter named "_WritebackOpt-" plus the code.
            var codes = state.actionItem.parameters.FindValue("_WritebackOptList", "");
            // A blank option list leaves every option at the value the display list came with.
            if (codes.Length > 0)
            {
                // Each pipe-separated code is tested against every option, so a code listed twice
                // sets its option twice. Blank pieces, as in A||B, are skipped.
                foreach (var code in codes.Split('|'))
                {
                    if (code.Trim().Length == 0)
                        continue;
                    foreach (var item in displayList.options)
                    {
                        // The code is compared as split, without trimming. For example, the list
                        // A| B yields the pieces A and " B", and the second matches only a code
                        // path that has the leading space.
                        if (item.codePath.Equals(code, StringComparison.OrdinalIgnoreCase))
                        {
                            // The "!!!!!" sentinel tells a missing parameter apart from one set to
                            // blank. A blank value still overwrites the option, but a missing one
                            // leaves it untouched.
                            var tVal = state.actionItem.parameters.FindValue("_WritebackOpt-" + code, "!!!!!");
                            if (!tVal.Equals("!!!!!"))
                            {
                                if (item.dataType == galrarix.Schema.Field.CalDataType.DateTime)
                                {
                                    // Text starting with DATE is kept as text, so a date
                                    // expression passes through as written instead of being parsed
                                    // into a fixed date.
                                    if (tVal.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase))
                                        item.value = tVal;
                                    else
                                        item.value = Data.ValDate(tVal);
                                }
                                else if (item.dataType == galrarix.Schema.Field.CalDataType.DateTime ||
                                         item.dataType == galrarix.Schema.Field.CalDataType.DateTime)
                                {
                                    if (tVal.StartsWith("DATE", StringComparison.CurrentCultureIgnoreCase))
                                        item.value = tVal;
                                    else
                                        item.value = Data.ValDateTime(tVal);
                                }
                                else if (item.dataType == galrarix.Schema.Field.CalDataType.Period)
                                {
                                    // Text starting with PERIOD is likewise passed through
                                    // unparsed.
                                    if (tVal.StartsWith("PERIOD", StringComparison.CurrentCultureIgnoreCase))
                                        item.value = tVal;
                                    else
                                        item.value = Data.ValPeriod(tVal);
                                }
                                else if (item.dataType == galrarix.Schema.Field.CalDataType.Integer)
                                    item.value = Data.ValInt(tVal);
                                else if (item.dataType == galrarix.Schema.Field.CalDataType.Decimal || item.dataType == galrarix.Schema.Field.CalDataType.Currency)
                                    item.value = Data.ValDecimal(tVal);
                                else if (item.dataType == galrarix.Schema.Field.CalDataType.Boolean)
                                    item.value = Data.IsYes(tVal);
                                else if (item.dataType == galrarix.Schema.Field.CalDataType.GUID)
                                    item.value = Data.ValGuid(tVal);
                                else item.value = tVal;
                            }
                        }
                    }
                }
            }
        }

        // The stored mapping comes from the _WritebackMapping parameter text. The object created
        // here is replaced by the one SerializeStringRead returns.
        var wbMapping = new TaskWritebackMapList();
        try
        {
            // Mapping text that cannot be read falls back to an empty mapping, which means
            // positional loading.
            wbMapping = wbMapping.SerializeStringRead(state.actionItem.parameters.FindValue("_WritebackMapping", ""));
        }
        catch
        {
            wbMapping = new TaskWritebackMapList();
        }
        // When the first sync against the display list reports false, it is repeated only if auto
        // mapping is on.
        if (!wbMapping.Sync(displayList))
        {
            if (WritebackMappingAuto)
                wbMapping.Sync(displayList);
        }
        // PrepareRuntime is called once, after the sync and before Active is asked whether the
        // mapping is in use. runtimeActive then selects mapped loading in every branch. When it is
        // false, source columns fill the visible, non-hidden display columns in order.
        wbMapping.PrepareRuntime(WritebackMappingAuto);
        var runtimeActive = wbMapping.Active(WritebackMappingAuto);
        // The evaluator, its last opcode and the shared objects start null. The evaluator and
        // shared objects are created together the first time a mapping expression or row filter is
        // needed and then reused for every later row. This method never resets CurrentRow or
        // result between rows.
        var evaluator = (Evaluator)null;
        var opcode = (galrarix.Eval.opCode)null;
        var evalSharedObjects = (ProcessEvalSharedObjects)null;

        // halt starts false and is checked just before the final commit. A true value ends the
        // step with false and skips the final commit.
        var halt = false;
        // The DataList is built over the display list and gathers pending rows in records. Its
        // options, set below, travel with it into every commit.
        var dataList = new DataList(displayList);
        // row is given a fresh record for each source row, so a record already appended is not
        // touched again by later rows.
        var row = (DataRecordItem)null;
        // A boxed null used as the starting value of every destination field.
        object emptyy = (int?)null;
        // Reusable buffer of source values for the current row, with room for 1000 source columns.
        // It is not cleared between rows, so a slot the current row does not fill keeps the
        // previous row's value.
        var _dr = new object[1000];

        // The three delete flags default to off. Delete mode itself is set independently of the
        // two flags that narrow what a delete matches.
        dataList.options.deleteMode = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackModeDelete", "N"));
        dataList.options.deleteBasedUniqueKeysOnly = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackModeDeleteUnique", "N"));
        dataList.options.deleteBasedIdentityOnly = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackModeDeleteIdentity", "N"));
        // Delete width target: 0 for a normal delete, 1 for unique keys only, 2 for identity only.
        // Unique keys win when both flags are set.
        int _deleteWidthTarget = 0;
        if (dataList.options.deleteBasedUniqueKeysOnly)
            _deleteWidthTarget = 1;
        else if (dataList.options.deleteBasedIdentityOnly)
            _deleteWidthTarget = 2;

        // Validate-only defaults to off and break-on-first-error defaults to on. Both reach the
        // commit through dataList.options rather than as arguments.
        dataList.options.validateOnly = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackModeValidate", "N"));
        dataList.options.breakOnFirstRowError = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackModeBreakOnFirst", "Y"));
        if (Data.IsYes(state.actionItem.parameters.FindValue("_WritebackModeSkipErrorsAndCommit", "N")))
            dataList.options.other = dataList.options.other + "<SkipErrorsAndCommit/>";
        // The ErrorFieldDesc tag is appended at most once, so repeated runs on the same options do
        // not stack it.
        if (!dataList.options.other.Contains("<ErrorFieldDesc/>"))
            dataList.options.other = dataList.options.other + "<ErrorFieldDesc/>";

        string jsonFileContent = "";
        // The JSON path was resolved earlier, but its existence is checked only now. A blank or
        // missing file stops the step.
        if (_SourceJsonFile)
        {
            if (WritebackCsvFile.Length == 0 || !File.Exists(WritebackCsvFile))
            {
                errorMessage = "JSON file does not exist or permissions prevent access to the Service Account: " + WritebackCsvFile;
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }
            // File.ReadAllText is used without an encoding argument, so the configured file
            // encoding does not apply to JSON files.
            jsonFileContent = File.ReadAllText(WritebackCsvFile);
        }
        else if (_SourceJsonTaskParam)
        {
            // "!!" marks a missing task parameter. A parameter that is missing or only whitespace
            // stops the step.
            jsonFileContent = state.taskParams.FindValue(_WritebackJsonTaskParamName, "!!");
            if (jsonFileContent.Equals("!!") || jsonFileContent.GroomWhiteSpace().Length == 0)
            {
                errorMessage = "Writeback JSON Task Parameter Name " + _WritebackJsonTaskParamName + "' was not found or it's content is blank!";
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }
        }

        if (_SourceJson)
        {
            // The Process object is built with null only so a ProcessSystem can be built from it
            // for the JSON parse. jsonQueryItem is an empty query item handed to the same call.
            var sr = new galrarix.Query.Process(null);
            var jsonQueryItem = new QueryItem();

            // Quick shape check on the first and last 300 characters before the full parse.
            // Content without a brace and colon at the start, or without a closing brace at the
            // end, is rejected with a 400-character preview.
            var _checkHeader = jsonFileContent.MidZ(0, 300).GroomWhiteSpace();
            // The checks look for characters anywhere in the groomed head and tail. A bare JSON
            // array such as [1,2] fails because its head has no brace or colon.
            var _checkTrailer = jsonFileContent.Right(300).GroomWhiteSpace();
            if (!_checkHeader.Contains("{") || !_checkHeader.Contains(":") || !_checkTrailer.Contains("}"))
            {
                errorMessage = "JSON error: The content does not look like valid JSON missing {  }\r\n" + jsonFileContent.MidZ(0, 400).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ") + "..";
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            // The result and its row list are created before the call so the parser can fill them.
            // The start position, the select and expand fields, and the groomed head and tail are
            // all passed along.
            _queryResult = new galrarix.Query.Data.Results();
            _queryResult.row = new galrarix.Query.Data.RowList();
            if (!new ProcessSystem(sr)._SystemWebPageListExecuteJSON(jsonFileContent, jsonQueryItem, _WritebackJsonStartPos, _checkHeader, _checkTrailer, _WritebackJsonSelectFields, _WritebackJsonExpandFields, _queryResult, out errorMessage))
            {
                errorMessage = "JSON format error: " + errorMessage;
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }
            // Cleared after a successful parse so that text the parser left in its out parameter
            // does not leak into later messages that append to errorMessage.
            errorMessage = "";
            // JSON results are fed through the query branch. Because _SourceJson is set, no saved
            // query is executed there.
            _SourceQuery = true;
        }

        if (_SourceSql)
        {
            // The connection code, description and template pick the connection. The statement and
            // the optional batch separator pick what runs.
            string _WritebackSqlConnCode = state.actionItem.parameters.FindValue("_WritebackSqlConnCode", "");
            string _WritebackSqlConnDescription = state.actionItem.parameters.FindValue("_WritebackSqlConnDescription", "");
            string _WritebackSqlConnTemplate = state.actionItem.parameters.FindValue("_WritebackSqlConnTemplate", "");

            string _WritebackSqlStatement = state.actionItem.parameters.FindValue("_WritebackSqlStatement", "");
            string _WritebackSqlBatchSep = state.actionItem.parameters.FindValue("_WritebackSqlBatchSep", "");

            string product = "";
            var productAllowSql = false;

            // The "[product]..." form borrows a product's connection. The product must be in the
            // SQL-allowed list, and an empty list allows every product.
            if (_WritebackSqlConnCode.StartsWith("[") && _WritebackSqlConnCode.Contains("]"))
            {
                // The allowed list is a comma-separated set of product codes for this session. It
                // is read before the product list so each product can be tested against it.
                var _list = _gateway.server.scheduler.UserAllowSqlAccessToProductList(state.userSessionID, _serviceCode);
                galrarix.Types.Product.List pList = null;
                // If the product list cannot be read, no product is accepted, and the step fails
                // with the access-denied message below.
                if (_gateway.schema.product.GetList(state.userSessionID, _serviceCode, out pList, true))
                {
                    foreach (var item in pList.items)
                    {
                        // The list and the code are wrapped in commas so only whole codes match.
                        // For example, ",ab,cd," contains ",cd," but not ",c,".
                        if (_list.Length == 0 || ("," + _list.ToLower() + ",").Contains("," + item.code.ToLower() + ","))
                        {
                            // Only products that pass the allowed-list test are tried, and the
                            // first whose bracketed code starts the connection code wins. For
                            // example, a connection code beginning [sales] matches product code
                            // Sales, because the prefix test ignores case.
                            if (_WritebackSqlConnCode.StartsWith("[" + item.code + "]", StringComparison.OrdinalIgnoreCase))
                            {
                                productAllowSql = true;
                                product = item.code;
                                break;
                            }
                        }
                    }
                }

                if (!productAllowSql)
                {
                    errorMessage = "Writeback based on SQL, access denied to product " + _WritebackSqlConnCode + " In Site Setup System Product Settings";
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }
            }
            else
            {
                // Without brackets, both the connection code and the template must be non-blank.
                // The description is optional and is used only by the second matching tier.
                if (_WritebackSqlConnCode.Trim().Length == 0 || _WritebackSqlConnTemplate.Trim().Length == 0)
                {
                    errorMessage = "Writeback SQL connection type not defined!";
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }
            }
            // A statement that is blank after whitespace grooming stops the step before any
            // connection is made.
            if (_WritebackSqlStatement.GroomWhiteSpace().Length == 0)
            {
                errorMessage = "Writeback SQL statement defined!";
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            // sqlCT ends up as either the product's primary connection template or a standard
            // template with parameter overrides applied.
            Connection.Template.Item sqlCT = null;
            // Product connections are only available through the local gateway. A remote gateway
            // leaves sqlCT null, and the step fails.
            if (product.Length > 0)
            {
                galrarix.Schema.Product.Item tppItem = null;
                // The product is looked up by code in the local core schema, and
                // GetPrimaryConnection supplies the template for the connection.
                if (_gateway.localIsActive && _gateway.coreLocal.product.FindCode(product, out tppItem))
                {
                    sqlCT = tppItem.connectionTemplate.GetPrimaryConnection();
                }

                if (sqlCT == null)
                {
                    errorMessage = "Writeback SQL based on SQL Trusted Connections '" + product + "' can only be supported over Client Setup / Local Connections not Remote Connections";
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }

            }
            else
            {
                // Standard templates are matched by code and connection template first, then by
                // code and description, and last by code alone.
                var cList = new Connection.Template.List();
                // CreateStandardDefaults fills a list built fresh for this run. The overrides
                // below write into the matched item of this list.
                cList.CreateStandardDefaults();
                foreach (var citem in cList.items)
                {
                    if (_WritebackSqlConnCode.Equals(citem.code, StringComparison.OrdinalIgnoreCase) && _WritebackSqlConnTemplate.Equals(citem.connectionStringTemplate, StringComparison.OrdinalIgnoreCase))
                    {
                        sqlCT = citem;
                        productAllowSql = true;
                        break;
                    }
                }
                if (!productAllowSql)
                {
                    foreach (var citem in cList.items)
                    {
                        if (_WritebackSqlConnCode.Equals(citem.code, StringComparison.OrdinalIgnoreCase) && _WritebackSqlConnDescription.Equals(citem.description.xntext, StringComparison.OrdinalIgnoreCase))
                        {
                            sqlCT = citem;
                            productAllowSql = true;
                            break;
                        }
                    }
                }
                if (!productAllowSql)
                {
                    foreach (var citem in cList.items)
                    {
                        if (_WritebackSqlConnCode.Equals(citem.code, StringComparison.OrdinalIgnoreCase))
                        {
                            sqlCT = citem;
                            productAllowSql = true;
                            break;
                        }
                    }
                }

                // An action parameter whose "other" value names a connection property overrides
                // that property. The value is converted to the property's type. Text values also
                // go through authentication reference resolution, and a failure there stops the
                // step.
                foreach (var parameter in state.actionItem.parameters.items)
                {
                    // For each action parameter, the first connection property whose code equals
                    // the parameter's other value is set, and the inner loop stops. A later
                    // parameter naming the same property overwrites it, because parameters are
                    // walked in list order.
                    foreach (var connProperty in sqlCT.property.items)
                    {
                        if (parameter.other.Equals(connProperty.code, StringComparison.OrdinalIgnoreCase))
                        {
                            if (connProperty.dataType == galrarix.Schema.Property.DataType.Boolean)
                            {
                                connProperty.value = Data.IsYes(parameter.value);
                                break;
                            }
                            if (connProperty.dataType == galrarix.Schema.Property.DataType.Integer)
                            {
                                connProperty.value = Data.ValInt(parameter.value);
                                break;
                            }
                            if (connProperty.dataType == galrarix.Schema.Property.DataType.Decimal)
                            {
                                connProperty.value = Data.ValDecimal(parameter.value);
                                break;
                            }
                            if (connProperty.dataType == galrarix.Schema.Property.DataType.Date)
                            {
                                connProperty.value = Data.ValDate(parameter.value);
                                break;
                            }
                            if (connProperty.dataType == galrarix.Schema.Property.DataType.DateTime)
                            {
                                connProperty.value = Data.ValDateTime(parameter.value);
                                break;
                            }

                            // Any other property type is stored as text. For example, a Boolean
                            // property set from Y becomes true through Data.IsYes, while a text
                            // property keeps Y as typed and then goes through the reference check.
                            connProperty.value = Strings.FormatObject(parameter.value);
                            // Only text properties reach _ExecuteAuthenticationSqlPropAuthRef,
                            // which is given the property and the parameter. A true return keeps
                            // the value; a false return reports its errorMessage and ends the
                            // step.
                            if (_ExecuteAuthenticationSqlPropAuthRef(state, connProperty, parameter, out errorMessage))
                            {
                                break;
                            }
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }
                    }
                }
                // The connection string is rebuilt after the overrides so they take effect.
                sqlCT.MakeConnectionString();
            }

            // The connection details wrap the chosen template. CreateInstance gives the connection
            // instance that every Access call below uses and closes.
            var sqlConn = new Connection.ItemDetails(sqlCT);
            var sqlConnIns = sqlConn.CreateInstance();
            // Declared outside the try so the catch can close it. It stays null when a failure
            // comes before the reader opens.
            IDataReader sqlRead = null;
            try
            {
                // A failed resource link resolution stops the step. An exception thrown during it
                // is swallowed, and the statement is used unchanged.
                if (!state.taskItem.resources.ResolveResourceLinks(ref _WritebackSqlStatement, out errorMessage))
                {
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }
            }
            catch
            {
            }
            if (_WritebackSqlStatement.Contains("<file="))
            {
                string _fileBlock;
                string _fileOrg;
                string _filePath;
                // At most 100 blocks are handled, and the loop stops early once FindBlock finds no
                // further block. Replace swaps every occurrence of a block's text, so a file
                // referenced twice with the same text is inserted at both places in one pass.
                for (int i = 0; i < 100; i++)
                {
                    if (!Strings.FindBlock("<file=", ">", ref _WritebackSqlStatement, out _fileBlock, out _fileOrg))
                    {
                        break;
                    }

                    _filePath = _fileOrg.Trim();
                    if (!ResolveFilePath(state, "", ref _filePath, out errorMessage))
                    {
                        errorMessage = "Invalid file path reference in SQL body " + _filePath + "\r\n" + errorMessage;
                        _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                        return false;
                    }
                    // A path that resolves to blank removes its block from the statement instead
                    // of failing the step.
                    if (_filePath.Trim().Length == 0)
                    {
                        _WritebackSqlStatement = _WritebackSqlStatement.Replace(_fileBlock, "");
                        continue;
                    }

                    try
                    {
                        // The existence check sits inside the try, so any exception while
                        // checking, reading or resolving parameters is reported with the file
                        // path.
                        if (!File.Exists(_filePath))
                        {
                            errorMessage = "SQL body file path not found " + _filePath;
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }

                        var _fileContent = File.ReadAllText(_filePath);
                        if (!state.ResolveParmComb(ref _fileContent, false, out errorMessage))
                        {
                            errorMessage = "Invalid parameter in SQL body in file " + _filePath + "\r\n" + errorMessage;
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }

                        _WritebackSqlStatement = _WritebackSqlStatement.Replace(_fileBlock, _fileContent);

                    }
                    catch (Exception ex)
                    {
                        errorMessage = "Failed to read SQL body external file " + _filePath + " Error:" + ex.Message;
                        _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                        return false;
                    }
                }
            }



            // Counts batch sections, blank ones included, so an exception can report which section
            // failed; 0 means no batch split was made.
            var errorStmt = 0;
            try
            {
                // recordset holds the SQL opened as a reader. stmtList, hasMore and stmtIndex
                // track the batch sections that still have to run after it.
                var recordset = "";
                ArrayList stmtList = null;
                var hasMore = false;
                int stmtIndex = -1;

                // Batch mode: the section holding the Use_This_SQL_As_Recordset marker is read as
                // the rows. Sections before it run as commands first, and sections after it run
                // once the reader is closed. Without the marker, the last section is the
                // recordset.
                if (_WritebackSqlBatchSep.Length > 0)
                {
                    // SqlSplit divides the statement on the separator. Sections are processed in
                    // order: blank ones are counted and skipped, and the others before the
                    // recordset run at once as commands.
                    stmtList = _WritebackSqlStatement.SqlSplit(_WritebackSqlBatchSep);
                    for (var ei = 0; ei < stmtList.Count; ei++)
                    {
                        var stmtItem = stmtList[ei].ToString();
                        errorStmt++;
                        if (stmtItem.GroomWhiteSpace().Length == 0)
                            continue;

                        if (stmtItem.Contains("/*Use_This_SQL_As_Recordset*/"))
                        {
                            recordset = stmtItem;
                            // hasMore is true only when the marked section is not the last one.
                            // For example, with sections A, B (marked) and C, A runs now, B is
                            // read as rows, and C runs after the reader closes.
                            hasMore = (ei != (stmtList.Count - 1));
                            // The index of the first section to run after the reader is closed.
                            stmtIndex = ei + 1;
                            break;
                        }

                        if (ei == (stmtList.Count - 1))
                        {
                            recordset = stmtItem;
                            hasMore = false;
                        }
                        else
                        {
                            Access.ExecuteCommand(sqlConnIns, stmtItem);
                        }
                    }
                }
                else
                {
                    // Without a separator the whole statement, with its file blocks already
                    // inlined, is read as one recordset.
                    recordset = _WritebackSqlStatement;
                }

                // The reader is opened on the same connection instance that ran the earlier
                // sections, so their effects are visible to it.
                sqlRead = Access.DataReaderOpen(sqlConnIns, recordset);
                // This flag makes header mapping run exactly once, inside the first successful
                // Read.
                var chkFirstRowMapping = true;
                while (sqlRead.Read())
                {
                    // Header mapping is prepared from the first row's column names, coded C1, C2
                    // and so on. If the recordset returns no rows, it is never prepared.
                    if (chkFirstRowMapping)
                    {
                        chkFirstRowMapping = false;

                        // With an active mapping, the reader's column names are matched against
                        // the mapping. Without one, the mapping is still prepared, with no header,
                        // so later steps can use the same runtime state.
                        if (runtimeActive)
                        {
                            var sqlMapHeader = new HeaderRuntimeList();
                            for (var ci = 0; ci < sqlRead.FieldCount; ci++)
                            {
                                // Each column gets a code by ordinal and the reader's column name
                                // as its caption. For example, SELECT id, name gives C1 with
                                // caption id and C2 with caption name.
                                sqlMapHeader.items.Add(new HeaderRuntimeItem("C" + (ci + 1).ToString(), Strings.FormatObject(sqlRead.GetName(ci)), 0, 0));
                            }
                            if (!wbMapping.PrepareHeaderMapping(sqlMapHeader, WritebackMappingRowFilter, false, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                            {
                                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                return false;
                            }
                        }
                        else
                        {
                            if (!wbMapping.PrepareHeaderMapping(null, WritebackMappingRowFilter, false, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                            {
                                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                return false;
                            }
                        }
                    }

                    // Every row starts with all display fields empty, then gets each field's
                    // default value, which mapped source values may overwrite.
                    row = new DataRecordItem();
                    // The record has one field per display item, in display order, so field
                    // indexes used below line up with display indexes.
                    for (var ci = 0; ci < dataList.displayList.items.Count; ci++)
                    {
                        row.Add(emptyy);
                        if (dataList.displayList.items[ci].defaultValue.Length > 0)
                            row.fields[ci].value = dataList.displayList.items[ci].defaultValue;
                    }
                    // Each value is stored at its reader ordinal, so _dr[0] holds the first SQL
                    // column. Only slots below FieldCount are written for each row.
                    for (var ci = 0; ci < sqlRead.FieldCount; ci++)
                    {
                        // DBNull is stored as null so mapping and expressions see a plain null.
                        if (sqlRead.GetValue(ci) == null || sqlRead.GetValue(ci) == DBNull.Value)
                            _dr[ci] = null;
                        else
                            _dr[ci] = sqlRead.GetValue(ci);
                    }

                    if (runtimeActive)
                    {
                        // ProcessRowValues moves values from the source buffer into the row's
                        // fields according to the runtime mapping. Expression mappings are then
                        // evaluated separately below.
                        wbMapping.ProcessRowValues(row, _dr);
                        if (wbMapping.runtime.expressionPresent)
                        {
                            if (evaluator == null)
                            {
                                evaluator = new Evaluator(eParserSyntax.Extendend, false);
                                evalSharedObjects = new ProcessEvalSharedObjects();
                                evalSharedObjects.queryItem = queryItem;
                                evaluator.AddEnvironmentFunctions(evalSharedObjects);
                            }

                            // Expression mappings run in runtime item order, and CurrentRow is
                            // rebuilt before each one that uses it when the width flags are set.
                            // An expression can therefore read destination fields already written
                            // by an earlier expression in the same row.
                            foreach (var mapItem in wbMapping.runtime.items)
                            {
                                if (mapItem.mapType == TaskWritebackMapItem.MapType.Expression)
                                {
                                    // CurrentRow is rebuilt only when the expression uses
                                    // CurrentRow.cell(. It holds the source cells first and then
                                    // the destination fields, so a destination field's cell index
                                    // is the source column count plus its own index. With trimming
                                    // on, the text values are trimmed in place too.
                                    if (wbMapping.runtime.expressionWidthSourceRef || wbMapping.runtime.expressionWidthDestRef)
                                    {
                                        if (mapItem.mapItem.expression.Contains("CurrentRow.cell("))
                                        {
                                            evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                            for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                            {
                                                if ((WritebackMappingTrim) && (_dr[ci] is string))
                                                    _dr[ci] = _dr[ci].ToString().Trim();
                                                evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                            }
                                            for (var ci = 0; ci < row.fields.Count; ci++)
                                            {
                                                if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                                    row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                                evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                            }
                                        }
                                    }

                                    try
                                    {
                                        // Each expression is parsed again for every row, and the
                                        // value of the returned opcode is the candidate result.
                                        opcode = evaluator.Parse(mapItem.mapItem.expression);
                                        var evalResult = opcode.value;
                                        // A result set through the shared objects takes precedence
                                        // over the expression's own value.
                                        if (evalSharedObjects.result != null)
                                            evalResult = evalSharedObjects.result;
                                        // mapToWbIndex is the display index of the destination, so
                                        // the result lands in the field that the display list
                                        // defines for that column.
                                        row.fields[mapItem.mapToWbIndex].value = evalResult;

                                    }
                                    catch (Exception exs)
                                    {
                                        errorMessage = errorMessage + "Writeback expression mapping for column: " + mapItem.mapItem.code + " error " + exs.Message;
                                        // The reader and connection are closed before returning so
                                        // that an expression failure does not leave them open. The
                                        // same close pair appears on every early exit inside this
                                        // read loop.
                                        Access.DataReaderClose(sqlConnIns, sqlRead);
                                        Access.ConnectionClose(sqlConnIns);
                                        _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without an active mapping, source column n goes to the n-th visible,
                        // non-hidden display column.
                        for (var ci = 0; ci < sqlRead.FieldCount; ci++)
                        {
                            var countVisible = -1;
                            for (var di = 0; di < dataList.displayList.items.Count; di++)
                            {
                                if (((!dataList.displayList.items[di].isHidden) && (dataList.displayList.items[di].visible)))
                                {
                                    countVisible++;
                                    if (countVisible >= ci)
                                    {
                                        row.fields[di].value = _dr[ci];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The row filter runs after values and expressions are in place, so it can
                    // test final destination values. A dropped row is never appended and does not
                    // count toward the block size.
                    if (wbMapping.runtime.expressionRowFilterPresent)
                    {
                        if (evaluator == null)
                        {
                            evaluator = new Evaluator(eParserSyntax.Extendend, false);
                            evalSharedObjects = new ProcessEvalSharedObjects();
                            evalSharedObjects.queryItem = queryItem;
                            evaluator.AddEnvironmentFunctions(evalSharedObjects);
                        }

                        try
                        {
                            if (wbMapping.runtime.expressionRowFilter.Contains("CurrentRow.cell("))
                            {
                                evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (_dr[ci] is string))
                                        _dr[ci] = _dr[ci].ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                }
                                for (var ci = 0; ci < row.fields.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                        row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                }
                            }

                            // For example, a filter returning false or N drops the row, one
                            // returning true or Y keeps it, and one returning null also keeps it.
                            opcode = evaluator.Parse(wbMapping.runtime.expressionRowFilter);
                            // A null filter result keeps the row; only a non-null value that is
                            // not "yes" drops it.
                            if (opcode.value != null && !Data.IsYes(opcode.value))
                                continue;
                        }
                        catch (Exception exs)
                        {
                            errorMessage = errorMessage + "Writeback row filter expression error " + exs.Message;
                            Access.DataReaderClose(sqlConnIns, sqlRead);
                            Access.ConnectionClose(sqlConnIns);
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }
                    }

                    // Only rows that passed the filter join the pending records that the next
                    // commit receives.
                    dataList.records.Add(row);
                    // Rows are committed in blocks once the pending count reaches the block size.
                    // False marks these as intermediate commits, not the final one.
                    if (WritebackBlockSizeRowCount > 0)
                    {
                        if (dataList.records.Count >= WritebackBlockSizeRowCount)
                        {
                            // WritebackBlockCommit is passed by ref so the commit can advance it.
                            // A failed intermediate commit closes the reader and connection,
                            // reports the error and ends the step.
                            if (!ExecuteWritebackCommit(state, dataList, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, false, WritebackBlockSizeRowCount, WritebackBlockSizeIgnoreErrors, ref WritebackBlockCommit, out errorMessage))
                            {
                                Access.DataReaderClose(sqlConnIns, sqlRead);
                                Access.ConnectionClose(sqlConnIns);
                                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                return false;
                            }
                        }
                    }
                }

                // The reader is closed before any trailing sections run, so they execute on the
                // connection with no reader open.
                Access.DataReaderClose(sqlConnIns, sqlRead);
                if (hasMore && stmtIndex != -1)
                {
                    // Trailing sections run in order from stmtIndex, skipping blank ones. Each one
                    // still advances errorStmt so that a failure names its section number.
                    for (var ei = stmtIndex; ei < stmtList.Count; ei++)
                    {
                        var stmtItem = stmtList[ei].ToString();
                        errorStmt++;
                        if (stmtItem.GroomWhiteSpace().Length == 0)
                            continue;
                        Access.ExecuteCommand(sqlConnIns, stmtItem);
                    }
                }

                Access.ConnectionClose(sqlConnIns);

            }
            catch (Exception ex)
            {
                // errorStmt is the number of sections counted so far. For example, with sections
                // A, B (marked) and C, a failure while reading B reports section 2, and a failure
                // in C reports section 3.
                if (errorStmt > 0)
                    errorMessage = "SQL Batch Section " + errorStmt.ToString() + " Error: " + ex.Message;
                else
                    errorMessage = "SQL Error: " + ex.Message;
                Access.DataReaderClose(sqlConnIns, sqlRead);
                Access.ConnectionClose(sqlConnIns);
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }
            Access.ConnectionClose(sqlConnIns);
        }
        else if (_SourceQuery)
        {
            var _FieldCount = 0;
            // For JSON sources _queryResult is already filled, so only a real query source runs
            // the action's saved query.
            if (!_SourceJson)
            {
                var queryItemForWriteback = state.actionItem.queryItem;
                // The saved query must exist and must have at least one output column.
                if (queryItemForWriteback == null || queryItemForWriteback.output == null || queryItemForWriteback.output.items.Count == 0)
                {
                    errorMessage = "Writeback Query not defined!";
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }
                // The _WritebackQueryParams text is handed to ResolveQueryFilters together with
                // the saved query before it runs. A false return stops the step with that message;
                // the separate errors output is not used here.
                var _queryParams = state.actionItem.parameters.FindValue("_WritebackQueryParams", "");
                var errors = "";
                if (!ResolveQueryFilters(state, _queryParams, queryItemForWriteback, out errors, out errorMessage))
                {
                    errorMessage = "Writeback Query parameter errors: " + errorMessage;
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }
                _queryResult = new galrarix.Query.Data.Results();
                // The query runs for this session. On failure the message is taken from the query
                // item's status and prefixed with the task and action codes.
                if (!_gateway.query.Execute(state.userSessionID, queryItemForWriteback, true, out _queryResult))
                {
                    errorMessage = state.taskItem.codeUnique + ":" + state.actionItem.code + ": Writeback Query error " + queryItemForWriteback.status.message;
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }
            }
            if (runtimeActive)
            {
                var tqrMapHeader = new HeaderRuntimeList();
                // Header codes use each column's raw index, and hidden columns get no entry. For
                // example, with column 2 hidden, the header holds C1 and C3, and captions come
                // from CaptionGroom.
                for (var ci = 0; ci < _queryResult.column.items.Count; ci++)
                {
                    if (!_queryResult.column.items[ci].hidden)
                        tqrMapHeader.items.Add(new HeaderRuntimeItem("C" + (ci + 1).ToString(), _queryResult.column.items[ci].CaptionGroom(), 0, 0));
                }
                if (!wbMapping.PrepareHeaderMapping(tqrMapHeader, WritebackMappingRowFilter, false, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                {
                    // A mapping failure is ignored when the query returned no rows, so an empty
                    // result still completes.
                    if (_queryResult.row.items.Count != 0)
                    {
                        _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                        return false;
                    }
                }


                // Each result row becomes one record. The steps mirror the SQL branch, with
                // trimming, expressions and the row filter applied the same way.
                foreach (var item in _queryResult.row.items)
                {
                    row = new DataRecordItem();
                    for (var ci = 0; ci < dataList.displayList.items.Count; ci++)
                    {
                        row.Add(emptyy);
                        if (dataList.displayList.items[ci].defaultValue.Length > 0)
                            row.fields[ci].value = dataList.displayList.items[ci].defaultValue;
                    }
                    // Hidden query columns are skipped, so _dr holds only the visible cells,
                    // packed from index 0.
                    _FieldCount = 0;
                    // Cells beyond the last defined column have no column to test for hidden, so
                    // they are always copied.
                    for (var ci = 0; ci < item.cell.Count; ci++)
                    {
                        if (ci < _queryResult.column.items.Count)
                        {
                            if (_queryResult.column.items[ci].hidden)
                                continue;
                        }
                        _dr[_FieldCount] = item.cell[ci].value;
                        _FieldCount++;
                    }

                    wbMapping.ProcessRowValues(row, _dr);
                    if (wbMapping.runtime.expressionPresent)
                    {
                        if (evaluator == null)
                        {
                            evaluator = new Evaluator(eParserSyntax.Extendend, false);
                            evalSharedObjects = new ProcessEvalSharedObjects();
                            evalSharedObjects.queryItem = queryItem;
                            evaluator.AddEnvironmentFunctions(evalSharedObjects);
                        }

                        foreach (var mapItem in wbMapping.runtime.items)
                        {
                            if (mapItem.mapType == TaskWritebackMapItem.MapType.Expression)
                            {
                                if (wbMapping.runtime.expressionWidthSourceRef || wbMapping.runtime.expressionWidthDestRef)
                                {
                                    if (mapItem.mapItem.expression.Contains("CurrentRow.cell("))
                                    {
                                        evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                        for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                        {
                                            if ((WritebackMappingTrim) && (_dr[ci] is string))
                                                _dr[ci] = _dr[ci].ToString().Trim();
                                            evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                        }
                                        for (var ci = 0; ci < row.fields.Count; ci++)
                                        {
                                            if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                                row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                            evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                        }
                                    }
                                }

                                try
                                {
                                    opcode = evaluator.Parse(mapItem.mapItem.expression);
                                    var evalResult = opcode.value;
                                    if (evalSharedObjects.result != null)
                                        evalResult = evalSharedObjects.result;
                                    row.fields[mapItem.mapToWbIndex].value = evalResult;

                                }
                                catch (Exception exs)
                                {
                                    // The appended file name is WritebackCsvFile. For a saved
                                    // query that is the action's target code, and for JSON it is
                                    // the JSON path.
                                    errorMessage = errorMessage + "Writeback expression mapping for column: " + mapItem.mapItem.code + " error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                    return false;
                                }
                            }
                        }
                    }

                    if (wbMapping.runtime.expressionRowFilterPresent)
                    {
                        if (evaluator == null)
                        {
                            evaluator = new Evaluator(eParserSyntax.Extendend, false);
                            evalSharedObjects = new ProcessEvalSharedObjects();
                            evalSharedObjects.queryItem = queryItem;
                            evaluator.AddEnvironmentFunctions(evalSharedObjects);
                        }

                        try
                        {
                            if (wbMapping.runtime.expressionRowFilter.Contains("CurrentRow.cell("))
                            {
                                evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (_dr[ci] is string))
                                        _dr[ci] = _dr[ci].ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                }
                                for (var ci = 0; ci < row.fields.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                        row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                }
                            }

                            opcode = evaluator.Parse(wbMapping.runtime.expressionRowFilter);
                            if (opcode.value != null && !Data.IsYes(opcode.value))
                                continue;
                        }
                        catch (Exception exs)
                        {
                            errorMessage = errorMessage + "Writeback row filter expression error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }
                    }

                    // Only rows that pass the filter are appended and counted toward the next
                    // block commit.
                    dataList.records.Add(row);
                    if (WritebackBlockSizeRowCount > 0)
                    {
                        if (dataList.records.Count >= WritebackBlockSizeRowCount)
                        {
                            // A failed block commit here returns with the commit's errorMessage
                            // without a further call to the general status error.
                            if (!ExecuteWritebackCommit(state, dataList, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, false, WritebackBlockSizeRowCount, WritebackBlockSizeIgnoreErrors, ref WritebackBlockCommit, out errorMessage))
                            {
                                return false;
                            }
                        }
                    }
                }

            }
            else
            {
                // Maps each display column to a query column index. -2 means unmapped, and only
                // unmapped visible columns get their default value.
                int[] colPosToColumn = new int[dataList.displayList.items.Count];
                for (var ci = 0; ci < colPosToColumn.Length; ci++)
                    colPosToColumn[ci] = -2;

                // With no runtime mapping, PrepareHeaderMapping is called once with no header
                // before any row is read. An error stops the step even when the result is empty.
                if (!wbMapping.PrepareHeaderMapping(null, WritebackMappingRowFilter, false, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                {
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }

                // countQRcol counts visible query columns from 0, and colPosToColumn stores the
                // raw column index. For example, with column 1 hidden, columns 0 and 2 go to the
                // first and second visible display columns.
                var countQRcol = -1;
                for (var ci = 0; ci < _queryResult.column.items.Count; ci++)
                {
                    if (_queryResult.column.items[ci].hidden)
                        continue;
                    countQRcol++;
                    if (countQRcol > colPosToColumn.Length)
                        break;
                    var countVisible = -1;
                    for (var di = 0; di < dataList.displayList.items.Count; di++)
                    {
                        if (((dataList.displayList.items[di].visible) && (!dataList.displayList.items[di].isHidden)))
                        {
                            // For an identity-only delete from a one-column result, that column
                            // goes to the identity field.
                            if (dataList.options.deleteBasedIdentityOnly && _queryResult.column.items.Count == 1)
                            {
                                // Non-identity columns are skipped without advancing countVisible,
                                // so the single column goes to the first visible identity field.
                                if (!dataList.displayList.items[di].isIdentity)
                                    continue;
                                colPosToColumn[di] = ci;
                                break;
                            }
                            countVisible++;
                            if (countVisible >= countQRcol)
                            {
                                colPosToColumn[di] = ci;
                                break;
                            }
                        }
                    }
                }




                // Rows here are built from colPosToColumn alone; no mapping expressions run in
                // this branch, only the row filter.
                foreach (var item in _queryResult.row.items)
                {
                    row = new DataRecordItem();
                    // Every display column starts empty. Only unmapped columns that are visible
                    // and not hidden then receive their default, so a mapped column whose cell is
                    // missing stays empty rather than taking a default.
                    for (var ci = 0; ci < colPosToColumn.Length; ci++)
                        row.Add(emptyy);
                    for (var di = 0; di < colPosToColumn.Length; di++)
                    {
                        if (colPosToColumn[di] < 0)
                        {
                            if (dataList.displayList.items[di].visible)
                            {
                                if (!dataList.displayList.items[di].isHidden)
                                {
                                    if (dataList.displayList.items[di].defaultValue.Length > 0)
                                        row.fields[di].value = dataList.displayList.items[di].defaultValue;
                                }
                            }
                        }
                        else
                        {
                            // Rows with fewer cells than the mapped index leave the field empty.
                            if (colPosToColumn[di] <= item.cell.Count - 1)
                                row.fields[di].value = item.cell[colPosToColumn[di]].value;
                        }
                    }



                    if (wbMapping.runtime.expressionRowFilterPresent)
                    {
                        if (evaluator == null)
                        {
                            evaluator = new Evaluator(eParserSyntax.Extendend, false);
                            evalSharedObjects = new ProcessEvalSharedObjects();
                            evalSharedObjects.queryItem = queryItem;
                            evaluator.AddEnvironmentFunctions(evalSharedObjects);
                        }

                        try
                        {
                            if (wbMapping.runtime.expressionRowFilter.Contains("CurrentRow.cell("))
                            {
                                evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (_dr[ci] is string))
                                        _dr[ci] = _dr[ci].ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                }
                                for (var ci = 0; ci < row.fields.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                        row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                }
                            }

                            opcode = evaluator.Parse(wbMapping.runtime.expressionRowFilter);
                            if (opcode.value != null && !Data.IsYes(opcode.value))
                                continue;
                        }
                        catch (Exception exs)
                        {
                            errorMessage = errorMessage + "Writeback row filter expression error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }
                    }

                    // Only rows that pass the filter are appended and counted toward the next
                    // block commit.
                    dataList.records.Add(row);
                    if (WritebackBlockSizeRowCount > 0)
                    {
                        if (dataList.records.Count >= WritebackBlockSizeRowCount)
                        {
                            if (!ExecuteWritebackCommit(state, dataList, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, false, WritebackBlockSizeRowCount, WritebackBlockSizeIgnoreErrors, ref WritebackBlockCommit, out errorMessage))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

        }
        else if (_SourceExcel)
        {
            // The Excel settings are a file, a sheet or range name, a start cell or row, and a
            // driver column. None of them use the action's target code.
            string _WritebackExcelFile = state.actionItem.parameters.FindValue("_WritebackExcelFile", "").Trim();
            string _WritebackExcelFileSheetName = state.actionItem.parameters.FindValue("_WritebackExcelFileSheetName", "").Trim();
            string _WritebackExcelFileCellOffset = state.actionItem.parameters.FindValue("_WritebackExcelFileCellOffset", "").Trim();
            string _WritebackExcelFileDriver = state.actionItem.parameters.FindValue("_WritebackExcelFileDriver", "").Trim();

            var _WritebackExcelFileHasHeader = Data.IsYes(state.actionItem.parameters.FindValue("_WritebackExcelFileHasHeader", "Y"));
            // This check runs before the file is resolved, so it fails even when the file would be
            // missing.
            if (!_WritebackExcelFileHasHeader && runtimeActive && wbMapping.ActiveColumnNames())
            {
                errorMessage = "Writeback Excel input file " + _WritebackExcelFile + "\r\nMapping is using Column Names which requires Headers to be turned on. Currently it is off";
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            if (!ResolveFilePath(state, "", ref _WritebackExcelFile, out errorMessage))
            {
                errorMessage = "Writeback Excel input file " + _WritebackExcelFile + "\r\n" + errorMessage;
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            if (_WritebackExcelFile.Length == 0 || !File.Exists(_WritebackExcelFile))
            {
                errorMessage = "Writeback Excel input file does not exist or permissions prevent access to the Service Account: " + _WritebackExcelFile;
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            // The workbook is opened with EPPlus from the resolved path and disposed when the
            // using block ends, including on the early returns inside it.
            using (var excel = new OfficeOpenXml.ExcelPackage(new FileInfo(_WritebackExcelFile)))
            {
                var foundSheetStartRow = 0;
                var foundSheetStartCol = 0;
                var foundSheetEndRow = 0;
                var foundSheetEndCol = 0;
                var foundSheet = (OfficeOpenXml.ExcelWorksheet)null;

                // Sheet lookup ignores spaces and case. With no name given, the first visible
                // sheet is used. A name not found as a sheet is then tried as a named range, then
                // as a table ("Table" or "Sheet!Table"), and last as a "Sheet!A1:B2" address.
                foreach (var sheet in excel.Workbook.Worksheets)
                {
                    // With a name given, only a sheet whose name matches wins, whatever its
                    // visibility. The visibility test below is reached only when no name was
                    // given.
                    if (_WritebackExcelFileSheetName.Length > 0)
                    {
                        if (!_WritebackExcelFileSheetName.Replace(" ", "").Equals(sheet.Name.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        foundSheet = sheet;
                        break;
                    }
                    if (sheet.Hidden == OfficeOpenXml.eWorkSheetHidden.Visible)
                    {
                        foundSheet = sheet;
                        break;
                    }
                }

                if (foundSheet == null && _WritebackExcelFileSheetName.Length > 0)
                {
                    try
                    {
                        // Named ranges are searched next. Any exception while walking them is
                        // swallowed, and the lookup moves on to tables.
                        foreach (var nr in excel.Workbook.Names)
                        {
                            if (_WritebackExcelFileSheetName.Replace(" ", "").Equals(nr.Name.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                // A matching name sets both the sheet and its exact start and end
                                // cells, so reading stays inside the range.
                                foundSheet = ((OfficeOpenXml.ExcelRangeBase)nr).Worksheet;
                                foundSheetStartRow = ((OfficeOpenXml.ExcelAddressBase)nr).Start.Row;
                                foundSheetStartCol = ((OfficeOpenXml.ExcelAddressBase)nr).Start.Column;
                                foundSheetEndRow = ((OfficeOpenXml.ExcelAddressBase)nr).End.Row;
                                foundSheetEndCol = ((OfficeOpenXml.ExcelAddressBase)nr).End.Column;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (foundSheet == null && _WritebackExcelFileSheetName.Length > 0)
                {
                    foreach (var sheet in excel.Workbook.Worksheets)
                    {
                        try
                        {
                            // A table name matches alone or with its sheet in front, as in Orders
                            // or Data!Orders. Spaces are ignored on both sides.
                            foreach (var ctbl in sheet.Tables)
                            {
                                if (_WritebackExcelFileSheetName.Replace(" ", "").Equals(ctbl.Name.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase)
                                    || _WritebackExcelFileSheetName.Replace(" ", "").Equals((sheet.Name + "!" + ctbl.Name).Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase)
                                   )
                                {
                                    foundSheet = sheet;
                                    foundSheetStartRow = ((OfficeOpenXml.ExcelAddressBase)ctbl.Address).Start.Row;
                                    foundSheetStartCol = ((OfficeOpenXml.ExcelAddressBase)ctbl.Address).Start.Column;
                                    foundSheetEndRow = ((OfficeOpenXml.ExcelAddressBase)ctbl.Address).End.Row;
                                    foundSheetEndCol = ((OfficeOpenXml.ExcelAddressBase)ctbl.Address).End.Column;
                                    break;
                                }
                            }
                        }
                        catch { }
                    }
                }

                if (foundSheet == null && _WritebackExcelFileSheetName.Contains(":") && _WritebackExcelFileSheetName.Contains("!"))
                {
                    // The text before the exclamation mark is the sheet name, and up to 100
                    // characters after it are the address. For example, Data!B3:F200 reads rows 3
                    // to 200 and columns 2 to 6 of sheet Data.
                    var sheetName = _WritebackExcelFileSheetName.MidZ(0, _WritebackExcelFileSheetName.IndexOf("!")).Trim();
                    var sheetCellref = _WritebackExcelFileSheetName.MidZ(_WritebackExcelFileSheetName.IndexOf("!") + 1, 100).Trim();
                    foreach (var sheet in excel.Workbook.Worksheets)
                    {
                        if (sheetName.Replace(" ", "").Equals(sheet.Name.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            foundSheet = sheet;
                            break;
                        }
                    }
                    if (foundSheet != null)
                    {
                        try
                        {
                            var range = foundSheet.Cells[sheetCellref];
                            foundSheetStartRow = ((OfficeOpenXml.ExcelAddressBase)range).Start.Row;
                            foundSheetStartCol = ((OfficeOpenXml.ExcelAddressBase)range).Start.Column;
                            if (sheetCellref.Contains(":"))
                            {
                                foundSheetEndRow = ((OfficeOpenXml.ExcelAddressBase)range).End.Row;
                                foundSheetEndCol = ((OfficeOpenXml.ExcelAddressBase)range).End.Column;
                            }
                        }
                        catch { }
                    }
                }

                // Every lookup has been tried at this point. A null sheet means the name matched
                // no sheet, named range, table or address.
                if (foundSheet == null)
                {
                    errorMessage = "Writeback did not find worksheet '" + _WritebackExcelFileSheetName + " in Excel input file " + _WritebackExcelFile;
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }

                // iColOffset holds the driver column number; 0 means no driver column.
                int iColOffset = 0;
                try
                {
                    // AUTO or blank: the start cell is the first non-blank cell in rows 1 to 50
                    // and columns 1 to 15, skipping hidden rows and columns. Setting ii to 10000
                    // ends the outer loop.
                    if (_WritebackExcelFileCellOffset.Trim().Equals("AUTO", StringComparison.OrdinalIgnoreCase) || _WritebackExcelFileCellOffset.Length == 0)
                    {
                        // For example, if rows 1 to 3 are blank in columns 1 to 15 and the first
                        // filled cell of row 4 is C4, the start becomes row 4, column 3. A cell
                        // holding only spaces counts as blank, so the scan moves on.
                        for (var ii = 1; ii <= 50; ii++)
                        {
                            if (!foundSheet.Row(ii).Hidden)
                            {
                                for (var ci = 1; ci <= 15; ci++)
                                {
                                    if (!foundSheet.Column(ci).Hidden)
                                    {
                                        var iVal = ((OfficeOpenXml.ExcelRangeBase)foundSheet.Cells[ii, ci]).Value;
                                        if (iVal != null)
                                        {
                                            if (iVal is string)
                                            {
                                                if (iVal.ToString().Trim().Length == 0)
                                                    continue;
                                            }
                                            foundSheetStartRow = ii;
                                            foundSheetStartCol = ci;

                                            ii = 10000;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An explicit offset such as B5 sets both the start row and the start
                        // column from that address.
                        var _xref = foundSheet.Cells[_WritebackExcelFileCellOffset];
                        foundSheetStartRow = ((OfficeOpenXml.ExcelAddressBase)_xref).Start.Row;
                        foundSheetStartCol = ((OfficeOpenXml.ExcelAddressBase)_xref).Start.Column;
                    }
                }
                catch
                {
                    // An offset that is not a cell address but is a positive integer is taken as
                    // the start row.
                    if (_WritebackExcelFileCellOffset.IsInteger() && _WritebackExcelFileCellOffset.ValInt() > 0)
                        foundSheetStartRow = _WritebackExcelFileCellOffset.ValInt();
                }

                // Driver column: a row whose driver cell is empty is skipped. The third empty
                // driver cell in a row ends the read.
                if (_WritebackExcelFileDriver.Length > 0)
                {
                    try
                    {
                        // The driver is looked up as a cell address. If that lookup throws, it is
                        // retried with 1 appended and the column of that address is used; for
                        // example, C becomes C1, column 3.
                        if (_WritebackExcelFileDriver.IsInteger() && _WritebackExcelFileDriver.ValInt() > 0)
                            iColOffset = _WritebackExcelFileDriver.ValInt();
                        iColOffset = ((OfficeOpenXml.ExcelAddressBase)foundSheet.Cells[_WritebackExcelFileDriver]).Start.Column;
                    }
                    catch
                    {
                        try
                        {
                            iColOffset = ((OfficeOpenXml.ExcelAddressBase)foundSheet.Cells[_WritebackExcelFileDriver + "1"]).Start.Column;
                        }
                        catch { }
                    }
                }

                // Start values left unset or invalid default to row 1 and column 1.
                if (foundSheetStartCol <= 0)
                    foundSheetStartCol = 1;
                if (foundSheetStartRow <= 0)
                    foundSheetStartRow = 1;
                // Any end row or column not set by a range or table comes from the sheet's used
                // dimension.
                int iColMax = foundSheetStartCol + foundSheet.Dimension.Columns - 1;
                // The end row adds the dimension's row count to the start row. For example, a
                // start row of 4 with a 100-row dimension ends at row 103.
                if (foundSheetEndRow <= 0)
                    foundSheetEndRow = foundSheetStartRow + foundSheet.Dimension.Rows - 1;
                if (foundSheetEndCol <= 0)
                    foundSheetEndCol = iColMax;
                // A driver column beyond the last column read is switched off, and blank-row
                // detection is used instead.
                if (iColOffset > foundSheetEndCol)
                    iColOffset = 0;

                // iRowsRead counts rows that reach the header check. _driverEmpties counts
                // consecutive empty driver cells or blank rows, and skipAndCont marks the current
                // row to be skipped.
                int iRowsRead = 0;
                int _driverEmpties = 0;
                bool _driverExit = false;
                bool skipAndCont = false;
                // When the end column came from the dimension, reading is capped at the display
                // column count plus 100. For example, 20 fields starting at column 1 on a
                // 500-column sheet stop at column 121.
                int tColEnd = (foundSheetEndCol - foundSheetStartCol);
                // The cap is tested only when the end column equals iColMax, as it does when it
                // came from the dimension. A range or table end is otherwise used as given.
                if (foundSheetEndCol == iColMax)
                {
                    if (tColEnd > dataList.displayList.items.Count + 100)
                    {
                        foundSheetEndCol = foundSheetStartCol + dataList.displayList.items.Count + 100;
                    }
                }

                var colData = new List<object>();
                object colItem = null;
                // Rows are read top to bottom, and hidden rows are skipped without touching any
                // counter.
                for (var ri = foundSheetStartRow; ri <= foundSheetEndRow; ri++)
                {
                    if (foundSheet.Row(ri).Hidden)
                        continue;
                    skipAndCont = false;
                    colData.Clear();

                    // Hidden columns are skipped, so colData holds only visible cells, packed from
                    // index 0. The first visible column is therefore C1 in header mapping.
                    for (var ci = foundSheetStartCol; ci <= foundSheetEndCol; ci++)
                    {
                        if (foundSheet.Column(ci).Hidden)
                            continue;
                        colItem = ((OfficeOpenXml.ExcelRangeBase)foundSheet.Cells[ri, ci]).Value;
                        // The driver check runs as the driver column is reached, so a row with an
                        // empty driver cell is abandoned before its remaining columns are read.
                        if (ci == iColOffset)
                        {
                            if (colItem == null || colItem.FormatObject().Trim().Length == 0)
                            {
                                _driverEmpties++;
                                if (_driverEmpties >= 3)
                                {
                                    _driverExit = true;
                                    break;
                                }
                                skipAndCont = true;
                                break;
                            }
                            _driverEmpties = 0;
                        }

                        // Strings, doubles, decimals, ints and DateTimes are kept as they are,
                        // other cell types become text, and empty cells become "".
                        if (colItem == null)
                            colData.Add("");
                        else if ((colItem is string) || (colItem is double) || (colItem is decimal) || (colItem is int) || (colItem is DateTime))
                            colData.Add(colItem);
                        else
                            colData.Add(colItem.FormatObject());
                    }

                    iRowsRead++;
                    // Only rows that are not hidden and were not cut short by the driver check
                    // count here. The first of them is the header when headers are on.
                    if (_WritebackExcelFileHasHeader && iRowsRead == 1)
                    {
                        if (runtimeActive)
                        {
                            var excelMapHeader = new HeaderRuntimeList();
                            for (var ci = 0; ci < colData.Count; ci++)
                            {
                                // Header captions are the formatted cell values, coded C1, C2 and
                                // so on by position in colData.
                                excelMapHeader.items.Add(new HeaderRuntimeItem("C" + (ci + 1).ToString(), colData[ci].FormatObject(), 0, 0));
                            }
                            if (!wbMapping.PrepareHeaderMapping(excelMapHeader, WritebackMappingRowFilter, WritebackIsFixedWidth, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                            {
                                errorMessage = errorMessage + "\r\nFile  " + _WritebackExcelFile;
                                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                return false;
                            }
                        }
                        // The header row is marked to skip, so it is never loaded as data.
                        skipAndCont = true;
                    }
                    else if (iRowsRead == 1)
                    {
                        // Without headers, the first counted row triggers a one-time
                        // PrepareHeaderMapping with no header and is then loaded as data.
                        if (!wbMapping.PrepareHeaderMapping(null, WritebackMappingRowFilter, false, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                        {
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }
                    }

                    if (_driverExit)
                        break;

                    if (skipAndCont)
                        continue;


                    // Without a driver column, a fully blank row is skipped. The third blank row
                    // in a row ends the read.
                    if (iColOffset < 1)
                    {
                        // A value counts as present when its formatted text is non-empty, so a
                        // cell holding only spaces keeps the row. This uses the same counter as
                        // the driver check.
                        var doEmptyCont = false;
                        foreach (var item in colData)
                        {
                            if (item != null && item.FormatObject().Length > 0)
                            {
                                _driverEmpties = 0;
                                doEmptyCont = true;
                                break;
                            }
                        }
                        if (!doEmptyCont)
                        {
                            _driverEmpties++;
                            if (_driverEmpties < 3)
                                continue;
                            //done - break
                            break;
                        }
                    }

                    if (skipAndCont)
                        continue;
                    if (_driverExit)
                        break;

                    // The record has one field per display item, seeded with each item's default
                    // value where one is set.
                    row = new DataRecordItem();
                    for (var ci = 0; ci < dataList.displayList.items.Count; ci++)
                    {
                        row.Add(emptyy);
                        if (dataList.displayList.items[ci].defaultValue.Length > 0)
                            row.fields[ci].value = dataList.displayList.items[ci].defaultValue;
                    }

                    if (runtimeActive)
                    {
                        // colData is copied into _dr by position, so C1 is _dr[0].
                        for (var ci = 0; ci < colData.Count; ci++)
                        {
                            _dr[ci] = colData[ci];
                        }

                        wbMapping.ProcessRowValues(row, _dr);
                        if (wbMapping.runtime.expressionPresent)
                        {
                            if (evaluator == null)
                            {
                                evaluator = new Evaluator(eParserSyntax.Extendend, false);
                                evalSharedObjects = new ProcessEvalSharedObjects();
                                evalSharedObjects.queryItem = queryItem;
                                evaluator.AddEnvironmentFunctions(evalSharedObjects);
                            }

                            foreach (var mapItem in wbMapping.runtime.items)
                            {
                                if (mapItem.mapType == TaskWritebackMapItem.MapType.Expression)
                                {
                                    if (wbMapping.runtime.expressionWidthSourceRef || wbMapping.runtime.expressionWidthDestRef)
                                    {
                                        if (mapItem.mapItem.expression.Contains("CurrentRow.cell("))
                                        {
                                            evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                            for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                            {
                                                if ((WritebackMappingTrim) && (_dr[ci] is string))
                                                    _dr[ci] = _dr[ci].ToString().Trim();
                                                evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                            }
                                            for (var ci = 0; ci < row.fields.Count; ci++)
                                            {
                                                if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                                    row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                                evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                            }
                                        }
                                    }

                                    try
                                    {
                                        opcode = evaluator.Parse(mapItem.mapItem.expression);
                                        var evalResult = opcode.value;
                                        if (evalSharedObjects.result != null)
                                            evalResult = evalSharedObjects.result;
                                        row.fields[mapItem.mapToWbIndex].value = evalResult;

                                    }
                                    catch (Exception exs)
                                    {
                                        errorMessage = errorMessage + "Writeback expression mapping for column: " + mapItem.mapItem.code + " error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                                        _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Positional loading also applies the trim setting, trimming colData in
                        // place before the value is stored.
                        for (var ci = 0; ci < colData.Count; ci++)
                        {
                            var countVisible = -1;
                            for (var di = 0; di < dataList.displayList.items.Count; di++)
                            {
                                if (((!dataList.displayList.items[di].isHidden) && (dataList.displayList.items[di].visible)))
                                {
                                    countVisible++;
                                    if (countVisible >= ci)
                                    {
                                        if ((WritebackMappingTrim) && (colData[ci] is string))
                                            colData[ci] = colData[ci].ToString().Trim();
                                        row.fields[di].value = colData[ci];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (wbMapping.runtime.expressionRowFilterPresent)
                    {
                        if (evaluator == null)
                        {
                            evaluator = new Evaluator(eParserSyntax.Extendend, false);
                            evalSharedObjects = new ProcessEvalSharedObjects();
                            evalSharedObjects.queryItem = queryItem;
                            evaluator.AddEnvironmentFunctions(evalSharedObjects);
                        }

                        try
                        {
                            if (wbMapping.runtime.expressionRowFilter.Contains("CurrentRow.cell("))
                            {
                                evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (_dr[ci] is string))
                                        _dr[ci] = _dr[ci].ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                }
                                for (var ci = 0; ci < row.fields.Count; ci++)
                                {
                                    if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                        row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                    evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                }
                            }

                            opcode = evaluator.Parse(wbMapping.runtime.expressionRowFilter);
                            if (opcode.value != null && !Data.IsYes(opcode.value))
                                continue;
                        }
                        catch (Exception exs)
                        {
                            errorMessage = errorMessage + "Writeback row filter expression error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }
                    }

                    // Numeric values in DateTime display columns are converted with
                    // Data.ValDateTime. Any exception during this pass is ignored, and the row is
                    // kept as read.
                    try
                    {
                        var countVisible = -1;
                        for (var di = 0; di < dataList.displayList.items.Count; di++)
                        {
                            if ((!dataList.displayList.items[di].isHidden))
                            {
                                countVisible++;
                                if (dataList.displayList.items[di].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                                {
                                    if (countVisible < row.fields.Count)
                                    {
                                        if ((row.fields[countVisible].value is double) || (row.fields[countVisible].value is decimal))
                                            row.fields[countVisible].value = Data.ValDateTime(row.fields[countVisible].value, true);
                                    }

                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Only rows that pass the filter are appended and counted toward the next
                    // block commit.
                    dataList.records.Add(row);
                    if (WritebackBlockSizeRowCount > 0)
                    {
                        if (dataList.records.Count >= WritebackBlockSizeRowCount)
                        {
                            if (!ExecuteWritebackCommit(state, dataList, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, false, WritebackBlockSizeRowCount, WritebackBlockSizeIgnoreErrors, ref WritebackBlockCommit, out errorMessage))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

        }
        else
        {
            // The text file must exist. Its target was already resolved, and a blank target
            // already ended the step above.
            if (!File.Exists(WritebackCsvFile))
            {
                errorMessage = "Writeback CSV input file does not exist or permissions prevent access to the Service Account: " + WritebackCsvFile;
                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                return false;
            }

            var _csvRows = 0;

            var isAutoDetFixedWidth = false;

            // Fixed-width reading is switched on by the mapping itself when it defines widths,
            // even with the fixed-width flag off. Invalid or missing widths stop the step.
            if (runtimeActive && wbMapping.ActiveFixedWidth())
            {
                // ActiveFixedWidthError receives the fixed-width flag. The message differs
                // depending on whether fixed width was switched on explicitly or detected from the
                // mapping.
                if (wbMapping.ActiveFixedWidthError(WritebackIsFixedWidth))
                {
                    if (WritebackIsFixedWidth)
                        errorMessage = "Writeback check the fixed width mapping settings as one of the widths is invalid or set to zero in file  " + WritebackCsvFile;
                    else
                        errorMessage = "Writeback fixed width mapping has not been set for all columns which are not calculated.  This means the CSV column positions and widths cannot be processed correctly in file  " + WritebackCsvFile;
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }
                isAutoDetFixedWidth = true;
            }

            // Either the flag or detection from the mapping sends the file through the line-based
            // fixed-width reader; otherwise it is parsed as delimited text.
            if ((WritebackIsFixedWidth) | (isAutoDetFixedWidth))
            {
                string lineIn;
                var _csvRow = 0;
                // The reader is closed explicitly on the error returns below and after the last
                // line, not by a using block.
                var _fileReader = new StreamReader(WritebackCsvFile, WritebackFileEncoding);
                var _headers = new HeaderRuntimeList();
                var _isFWSep = false;
                var _fwHeaders = "";
                while ((lineIn = _fileReader.ReadLine()) != null)
                {
                    _csvRow++;
                    // The first line is the header and sets the column positions. When it contains
                    // the delimiter, only the delimiter separates columns; otherwise a run of
                    // spaces ends a column and the next non-space character starts a new one.
                    if (_csvRow == 1)
                    {
                        var _headerOn = true;
                        var _inSep = false;
                        var _tstart = 0;
                        var _tcount = 0;
                        // _isFWSep is decided once from the header line. For data lines it also
                        // forces full trimming of positional values.
                        _isFWSep = lineIn.Contains(WritebackFileDelimiter);
                        // The loop runs one step past the last character so the end of the line
                        // closes the final column. For example, the header ID,NAME with a comma
                        // delimiter gives F1 at start 0 width 2 and F2 at start 3 width 4.
                        for (var ii = 0; ii <= lineIn.Length; ii++)
                        {
                            var _letter = lineIn.MidZ(ii, 1);
                            if (_headerOn)
                            {
                                _tstart++;
                                if ((_letter.Equals(" ")) && (!_isFWSep))
                                {
                                    _tcount++;
                                    _inSep = true;
                                    _headerOn = false;
                                }
                                else if ((_letter.Equals(WritebackFileDelimiter)) || (ii == lineIn.Length))
                                {
                                    _tcount++;
                                    _inSep = false;
                                    _tstart--;
                                    _headers.items.Add(new HeaderRuntimeItem("F" + _tcount.ToString(), _fwHeaders.Trim(), ii - _tstart, _tstart));
                                    _tstart = 0;
                                    _headerOn = true;
                                    _fwHeaders = "";
                                }
                                else
                                {
                                    _fwHeaders += _letter;
                                }
                            }
                            else if (_inSep)
                            {
                                if (!_letter.Equals(" "))
                                {
                                    var x = ii - (_tstart + 1);
                                    if (x < 0) x = 0;
                                    _headers.items.Add(new HeaderRuntimeItem("F" + _tcount.ToString(), _fwHeaders.Trim(), x, _tstart));
                                    _tstart = 0;
                                    _headerOn = true;
                                    _inSep = false;
                                    _fwHeaders = _letter;
                                }
                                else
                                {
                                    _tstart++;
                                }
                            }
                        }
                        // The header positions and captions go to PrepareHeaderMapping with the
                        // fixed-width flag. A failure names the file and stops before any data
                        // line is read.
                        if (!wbMapping.PrepareHeaderMapping(_headers, WritebackMappingRowFilter, WritebackIsFixedWidth, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                        {
                            errorMessage = errorMessage + "\r\nFile  " + WritebackCsvFile;
                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                            return false;
                        }
                    }
                    else
                    {
                        // Every line after the first is a data line; this branch has no mode
                        // without a header line.
                        row = new DataRecordItem();
                        for (var ci = 0; ci < dataList.displayList.items.Count; ci++)
                        {
                            row.Add(emptyy);
                            if (dataList.displayList.items[ci].defaultValue.Length > 0)
                                row.fields[ci].value = dataList.displayList.items[ci].defaultValue;
                        }

                        var _val = "";
                        if (runtimeActive)
                        {
                            foreach (var item in wbMapping.runtime.items)
                            {
                                // Mapped slices are taken at each mapping's start position and
                                // width. Numeric destinations are fully trimmed; other
                                // destinations lose only trailing spaces unless trimming is on.
                                if (item.fixedWidth > 0 && item.mapToWbIndex != -1)
                                {
                                    // For example, a numeric field sliced as "  42  " becomes 42,
                                    // while a text field sliced as "  Bob  " keeps its leading
                                    // spaces unless trimming is on.
                                    if (dataList.displayList.items[item.mapToWbIndex].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                                    {
                                        _val = lineIn.MidZ(item.fixedStartPos, item.fixedWidth).Trim();
                                    }
                                    else
                                    {
                                        if (WritebackMappingTrim)
                                        {
                                            _val = lineIn.MidZ(item.fixedStartPos, item.fixedWidth).Trim();
                                        }
                                        else
                                        {
                                            _val = lineIn.MidZ(item.fixedStartPos, item.fixedWidth).TrimEnd();
                                        }
                                    }
                                    // The slice is stored at the mapping's source column index,
                                    // which is where ProcessRowValues reads it from.
                                    _dr[item.sourceColumnIndex] = _val;
                                }
                            }
                            wbMapping.ProcessRowValues(row, _dr);
                            if (wbMapping.runtime.expressionPresent)
                            {
                                if (evaluator == null)
                                {
                                    evaluator = new Evaluator(eParserSyntax.Extendend, false);
                                    evalSharedObjects = new ProcessEvalSharedObjects();
                                    evalSharedObjects.queryItem = queryItem;
                                    evaluator.AddEnvironmentFunctions(evalSharedObjects);
                                }

                                foreach (var mapItem in wbMapping.runtime.items)
                                {
                                    if (mapItem.mapType == TaskWritebackMapItem.MapType.Expression)
                                    {
                                        if (wbMapping.runtime.expressionWidthSourceRef || wbMapping.runtime.expressionWidthDestRef)
                                        {
                                            if (mapItem.mapItem.expression.Contains("CurrentRow.cell("))
                                            {
                                                evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                                for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                                {
                                                    if ((WritebackMappingTrim) && (_dr[ci] is string))
                                                        _dr[ci] = _dr[ci].ToString().Trim();
                                                    evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                                }
                                                for (var ci = 0; ci < row.fields.Count; ci++)
                                                {
                                                    if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                                        row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                                    evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                                }
                                            }
                                        }

                                        try
                                        {
                                            opcode = evaluator.Parse(mapItem.mapItem.expression);
                                            var evalResult = opcode.value;
                                            if (evalSharedObjects.result != null)
                                                evalResult = evalSharedObjects.result;
                                            row.fields[mapItem.mapToWbIndex].value = evalResult;

                                        }
                                        catch (Exception exs)
                                        {
                                            errorMessage = errorMessage + "Writeback expression mapping for column: " + mapItem.mapItem.code + " error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                                            _fileReader.Close();
                                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Positional fixed-width loading pairs header column n with the n-th
                            // visible display column, using that header's start and width.
                            for (var ci = 0; ci < _headers.items.Count; ci++)
                            {
                                var countVisible = -1;
                                for (var di = 0; di < dataList.displayList.items.Count; di++)
                                {
                                    if (((!dataList.displayList.items[di].isHidden) && (dataList.displayList.items[di].visible)))
                                    {
                                        countVisible++;
                                        if (countVisible >= ci)
                                        {
                                            // Without a mapping, slices follow the header
                                            // positions, and delimiter-separated headers always
                                            // get fully trimmed values.
                                            if (dataList.displayList.items[di].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number || _isFWSep)
                                                _val = lineIn.MidZ(_headers.items[ci].fixedPosStart, _headers.items[ci].fixedWidth).Trim();
                                            else if (WritebackMappingTrim)
                                                _val = lineIn.MidZ(_headers.items[ci].fixedPosStart, _headers.items[ci].fixedWidth).Trim();
                                            else
                                                _val = lineIn.MidZ(_headers.items[ci].fixedPosStart, _headers.items[ci].fixedWidth).TrimEnd();
                                            row.fields[di].value = _val;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (wbMapping.runtime.expressionRowFilterPresent)
                        {
                            if (evaluator == null)
                            {
                                evaluator = new Evaluator(eParserSyntax.Extendend, false);
                                evalSharedObjects = new ProcessEvalSharedObjects();
                                evalSharedObjects.queryItem = queryItem;
                                evaluator.AddEnvironmentFunctions(evalSharedObjects);
                            }

                            try
                            {
                                if (wbMapping.runtime.expressionRowFilter.Contains("CurrentRow.cell("))
                                {
                                    evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                    for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                    {
                                        if ((WritebackMappingTrim) && (_dr[ci] is string))
                                            _dr[ci] = _dr[ci].ToString().Trim();
                                        evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                    }
                                    for (var ci = 0; ci < row.fields.Count; ci++)
                                    {
                                        if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                            row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                        evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                    }
                                }

                                opcode = evaluator.Parse(wbMapping.runtime.expressionRowFilter);
                                if (opcode.value != null && !Data.IsYes(opcode.value))
                                    continue;
                            }
                            catch (Exception exs)
                            {
                                errorMessage = errorMessage + "Writeback row filter expression error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                                _fileReader.Close();
                                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                return false;
                            }
                        }

                        // Only rows that pass the filter are appended and counted toward the next
                        // block commit.
                        dataList.records.Add(row);
                        if (WritebackBlockSizeRowCount > 0)
                        {
                            if (dataList.records.Count >= WritebackBlockSizeRowCount)
                            {
                                if (!ExecuteWritebackCommit(state, dataList, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, false, WritebackBlockSizeRowCount, WritebackBlockSizeIgnoreErrors, ref WritebackBlockCommit, out errorMessage))
                                {
                                    _fileReader.Close();
                                    return false;
                                }
                            }
                        }
                    }

                }
                // Reached only after the last line has been read; the error returns above close
                // the reader themselves.
                _fileReader.Close();
            }
            else
            {
                // Mapping by column name needs a header row to match against.
                if (!WritebackHasHeader && runtimeActive && wbMapping.ActiveColumnNames())
                {
                    errorMessage = "Writeback CSV input file " + WritebackCsvFile + "\r\nMapping is using Column Names which requires Headers to be turned on. Currently it is off";
                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                    return false;
                }

                // The parser is a using declaration, so it is disposed when the method returns,
                // including from the early returns inside the loop.
                using var parser = new TextFieldParser(WritebackCsvFile, WritebackFileEncoding);
                {
                    parser.TextFieldType = FieldType.Delimited;
                    // TextFieldParser handles quoted fields. TrimWhiteSpace is off, so values are
                    // trimmed only by the mapping trim setting.
                    parser.SetDelimiters(WritebackFileDelimiter);
                    if (WritebackFileComments.Length > 0)
                    {
                        // A comment token the parser rejects is ignored, and no comment handling
                        // is used.
                        try
                        {
                            parser.CommentTokens = new string[] { WritebackFileComments };
                        }
                        catch
                        {
                        }
                    }
                    // Fields are read exactly as they appear between delimiters. Leading and
                    // trailing spaces survive unless the mapping trim setting removes them.
                    parser.TrimWhiteSpace = false;

                    while (!parser.EndOfData)
                    {
                        // Quoted fields are honoured, so a line such as a,"b,c" yields the two
                        // fields a and b,c.
                        string[] fields = parser.ReadFields();
                        _csvRows++;
                        // With headers on, the first record is used only to build the mapping and
                        // is never loaded. When the mapping is inactive, it is discarded without
                        // being matched.
                        if (WritebackHasHeader && _csvRows == 1)
                        {
                            if (runtimeActive)
                            {
                                var csvMapHeader = new HeaderRuntimeList();
                                for (var ci = 0; ci < fields.Length; ci++)
                                {
                                    // Header codes follow field position, C1 for the first field.
                                    // Captions are the raw field text, untrimmed.
                                    csvMapHeader.items.Add(new HeaderRuntimeItem("C" + (ci + 1).ToString(), fields[ci], 0, 0));
                                }
                                if (!wbMapping.PrepareHeaderMapping(csvMapHeader, WritebackMappingRowFilter, WritebackIsFixedWidth, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                                {
                                    errorMessage = errorMessage + "\r\nFile  " + WritebackCsvFile;
                                    _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                    return false;
                                }
                            }
                            continue;
                        }
                        else if (_csvRows == 1)
                        {
                            if (!wbMapping.PrepareHeaderMapping(null, WritebackMappingRowFilter, false, WritebackMappingAuto, WritebackMappingAutoRaiseError.ToString(), _deleteWidthTarget, ref errorMessage))
                            {
                                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                return false;
                            }
                        }

                        row = new DataRecordItem();
                        for (var ci = 0; ci < dataList.displayList.items.Count; ci++)
                        {
                            row.Add(emptyy);
                            if (dataList.displayList.items[ci].defaultValue.Length > 0)
                                row.fields[ci].value = dataList.displayList.items[ci].defaultValue;
                        }

                        if (runtimeActive)
                        {
                            // Fields are copied into _dr by position, so C1 is _dr[0].
                            for (var ci = 0; ci < fields.Length; ci++)
                            {
                                _dr[ci] = fields[ci];
                            }

                            wbMapping.ProcessRowValues(row, _dr);
                            if (wbMapping.runtime.expressionPresent)
                            {
                                if (evaluator == null)
                                {
                                    evaluator = new Evaluator(eParserSyntax.Extendend, false);
                                    evalSharedObjects = new ProcessEvalSharedObjects();
                                    evalSharedObjects.queryItem = queryItem;
                                    evaluator.AddEnvironmentFunctions(evalSharedObjects);
                                }

                                foreach (var mapItem in wbMapping.runtime.items)
                                {
                                    if (mapItem.mapType == TaskWritebackMapItem.MapType.Expression)
                                    {
                                        if (wbMapping.runtime.expressionWidthSourceRef || wbMapping.runtime.expressionWidthDestRef)
                                        {
                                            if (mapItem.mapItem.expression.Contains("CurrentRow.cell("))
                                            {
                                                evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                                for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                                {
                                                    if ((WritebackMappingTrim) && (_dr[ci] is string))
                                                        _dr[ci] = _dr[ci].ToString().Trim();
                                                    evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                                }
                                                for (var ci = 0; ci < row.fields.Count; ci++)
                                                {
                                                    if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                                        row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                                    evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                                }
                                            }
                                        }

                                        try
                                        {
                                            opcode = evaluator.Parse(mapItem.mapItem.expression);
                                            var evalResult = opcode.value;
                                            if (evalSharedObjects.result != null)
                                                evalResult = evalSharedObjects.result;
                                            row.fields[mapItem.mapToWbIndex].value = evalResult;

                                        }
                                        catch (Exception exs)
                                        {
                                            errorMessage = errorMessage + "Writeback expression mapping for column: " + mapItem.mapItem.code + " error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                                            _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (var ci = 0; ci < fields.Length; ci++)
                            {
                                var countVisible = -1;
                                for (var di = 0; di < dataList.displayList.items.Count; di++)
                                {
                                    if (((!dataList.displayList.items[di].isHidden) && (dataList.displayList.items[di].visible)))
                                    {
                                        countVisible++;
                                        if (countVisible >= ci)
                                        {
                                            // Trimming changes the fields array itself before the
                                            // value is stored.
                                            if ((WritebackMappingTrim) && (fields[ci] != null))
                                                fields[ci] = fields[ci].Trim();
                                            row.fields[di].value = fields[ci];
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (wbMapping.runtime.expressionRowFilterPresent)
                        {
                            if (evaluator == null)
                            {
                                evaluator = new Evaluator(eParserSyntax.Extendend, false);
                                evalSharedObjects = new ProcessEvalSharedObjects();
                                evalSharedObjects.queryItem = queryItem;
                                evaluator.AddEnvironmentFunctions(evalSharedObjects);
                            }

                            try
                            {
                                if (wbMapping.runtime.expressionRowFilter.Contains("CurrentRow.cell("))
                                {
                                    evalSharedObjects.CurrentRow = new galrarix.Query.Data.RowItem();
                                    for (var ci = 0; ci < wbMapping.runtime.headerlist.items.Count; ci++)
                                    {
                                        if ((WritebackMappingTrim) && (_dr[ci] is string))
                                            _dr[ci] = _dr[ci].ToString().Trim();
                                        evalSharedObjects.CurrentRow.Add(_dr[ci]);
                                    }
                                    for (var ci = 0; ci < row.fields.Count; ci++)
                                    {
                                        if ((WritebackMappingTrim) && (row.fields[ci].value is string))
                                            row.fields[ci].value = row.fields[ci].value.ToString().Trim();
                                        evalSharedObjects.CurrentRow.Add(row.fields[ci].value);
                                    }
                                }

                                opcode = evaluator.Parse(wbMapping.runtime.expressionRowFilter);
                                if (opcode.value != null && !Data.IsYes(opcode.value))
                                    continue;
                            }
                            catch (Exception exs)
                            {
                                errorMessage = errorMessage + "Writeback row filter expression error " + exs.Message + "\r\nFile  " + WritebackCsvFile;
                                _ExecuteWritebackStatusGeneralError(state, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, errorMessage);
                                return false;
                            }
                        }

                        // Only rows that pass the filter are appended and counted toward the next
                        // block commit.
                        dataList.records.Add(row);
                        if (WritebackBlockSizeRowCount > 0)
                        {
                            if (dataList.records.Count >= WritebackBlockSizeRowCount)
                            {
                                if (!ExecuteWritebackCommit(state, dataList, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, false, WritebackBlockSizeRowCount, WritebackBlockSizeIgnoreErrors, ref WritebackBlockCommit, out errorMessage))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
        }
        // halt is never set to true in this method's own code, so this branch returns false only
        // when that changes.
        if (halt)
            return false;

        // The final commit (final = true) writes any rows still pending, even with block commits
        // on, along with the run's status.
        return ExecuteWritebackCommit(state, dataList, WritebackFileStatus, WritebackFileStatusAppend, WritebackStatusToTaskParam, true, WritebackBlockSizeRowCount, WritebackBlockSizeIgnoreErrors, ref WritebackBlockCommit, out errorMessage);

    }
}
