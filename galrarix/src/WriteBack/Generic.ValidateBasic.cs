/*
 * Validates a batch of writeback rows and its option values before they are committed, collecting
 * every problem in the shared StatusList and returning true only when that list stays empty. It
 * checks security first, then opens the product's primary connection, which a pre-process event or
 * a ConnectionSwitch marker may replace, and builds a conditional record-lock expression from the
 * table comment. Option values are checked next; unless optionsOnly is set, each record's fields
 * are then defaulted, normalised and checked by data type, writeback tag and lookup query, with
 * lookup results cached on the display item. Header/line record sets are then folded into line
 * records, unmapped key columns are checked, and the connection is always closed in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using galrarix.Connection;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Query;
using galrarix.Schema;
using galrarix.Schema.Field;
using galrarix.Schema.Process;
using static galrarix.Schema.Process.Module;
using galrarix.Server;
using galrarix.Server.UserSession;
using galrarix.Types.Writeback;

namespace galrarix.WriteBack
{
    public partial class Generic
    {
        /// <summary>
        /// Returns true only when statusList holds no items at the end; every check appends to
        /// statusList rather than throwing, so one call can report many field errors across many
        /// records. optionsOnly stops after the option values, and ignoreRowsErrorsAndCommit is
        /// only passed on to _GeneralErrorMessageCheck. The method also rewrites field values in
        /// place and may replace dataList.records, so callers must read the data list after the
        /// call.
        /// </summary>
        public bool ValidateBasic(Guid userSessionID, Server.UserSession.Item userSessionItem, DataList dataList, Library.Resolver resolver, bool optionsOnly, ref StatusList statusList, bool ignoreRowsErrorsAndCommit)
        {
            // Holds the data-warehouse connection used for every lookup query; the finally block
            // closes whatever instance this variable refers to at the end, including one swapped
            // in by the pre-process event or the connection switch.
            var connDW = default(galrarix.Connection.ItemInstance);
            // Starts at -1 so the catch block, which prints recordIndex + 1, reports record 0 for
            // a failure before the record loop; inside the loop it is the zero-based position of
            // the current record.
            var recordIndex = -1;
            // Becomes true only when more than one record exists and all three column markers
            // (record type, header start, line start) are found; it switches on the header/line
            // handling in the field loop and the regrouping after it.
            bool hasRecordTypes = false;
            // isCommit and canCommit are set whenever the record-type column is processed and
            // carry over to the following columns, and also into the next record until its own
            // type column is reached.
            bool isCommit = false;
            bool canCommit = true;
            // Indexes of the record-type, header-start and line-start columns in
            // displayList.items; -1 means the marker was not found.
            int recTypeCol = -1;
            int headerStartCol = -1;
            int lineStartCol = -1;
            // Holds the SHA1 key of the last fully resolved lookup query when that query depends
            // on other fields of the row.
            string condValue = "";
            // Both timestamps are taken once, so every created/modified stamp written in this call
            // carries the same value for all records.
            DateTime currDateTimeUTC = DateTime.UtcNow;
            DateTime currDateTime = DateTime.Now;
            // Set when any field is unmapped, excluded from update or holds "<!!>"; triggers the
            // identity/unique-key check near the end.
            bool hasItemUnmapped = false;
            Query.Command.Item queryItem;
            DataFieldItem field;
            DisplayItem displayItem;
            Library.ResolverDates resolverDates;
            IDataReader data;
            Query.Command.Objects.MainDetails details;
            // hasHashSet means the table defines an active record-lock condition; hashSetPlain is
            // that condition text after admin and resolver substitution, still holding {/...}
            // field placeholders.
            bool hasHashSet;
            string hashSetPlain;
            // When true, a lookup query's first returned column replaces the field value and is
            // stored in the cache next to the checked value.
            bool resolveAllValidValues;
            string sqlResult;
            string intKey;
            string productSrc;
            Library.ResolverPeriods resolverPeriods;
            string scaleChar;
            Schema.Field.SqlDataType sqlDataType;

            // Any exception escaping the checks below is logged and turned into an InternalError
            // status, and the method returns false.
            try
            {
                // Both the query item and the display list come from the data list and are read
                // throughout; details below is taken from this query item.
                queryItem = dataList.displayList.queryItem;
                
                var displayList = dataList.displayList;
                // An empty batch is valid by definition: it returns before the security check, the
                // connection and even the option checks run.
                if (dataList.records.Count == 0) return true;


                // This shared date resolver is only used in the type checks of fields without a
                // lookup query; other places create a local resolver per call.
                resolverDates = new Library.ResolverDates();
                data = null;

                // A failed security check returns false immediately; _SecurityCheck receives
                // statusList and is expected to record the reason there.
                if (!_SecurityCheck(dataList, statusList, userSessionItem)) return false;

                // The query details are cast without a null check, so a query item whose details
                // are not MainDetails would throw here and end in the outer catch.
                details = queryItem.details as Query.Command.Objects.MainDetails;
                // The primary connection template of the product is stored on details so that
                // later code, including process events, sees the same connection details.
                details.connDetails = details.product.connection.GetPrimaryConnection(details.product.connectionTemplate);
                // CreateInstance gives the connection object that all lookup readers below use; it
                // is not opened explicitly here.
                connDW = details.connDetails.CreateInstance();

                // The table's pre-process event runs before any validation so it can replace the
                // connection; it is executed in test mode with a statement that carries the SQL
                // that would later be committed.
                if (details.table.processEvents.onTablePreProcess.Active())
                {
                    // A fresh statement is built for the event, holding either the delete SQL or
                    // the row-commit SQL depending on the delete mode, plus the current
                    // connection.
                    details.sqlStatement = new Query.Sql.Statement();
                    if (dataList.options.deleteMode)
                        details.sqlStatement.command = displayList.sqlDelete;
                    else
                        details.sqlStatement.command = displayList.sqlRowCommit;
                    details.sqlStatement.conn = connDW;
                    // processTestMode is set on the shared resolver and not reset in this method,
                    // so later Parse calls in this method run with it set.
                    resolver.processTestMode = true;
                    // The event receives the query item and resolver; it may rewrite
                    // details.sqlStatement, including its connection.
                    details.product.ProcessEventExecute(ModCategory.Custom, details.table.processEvents.onTablePreProcess, queryItem, resolver, true, false);
                    // Whatever connection the event left on the statement becomes the lookup
                    // connection, so an event that switches databases also switches validation
                    // lookups.
                    connDW = details.sqlStatement.conn;
                }

                // Record locking stays off unless a usable lock condition is found in the table
                // comment below.
                hasHashSet = false;
                hashSetPlain = "";
                // The lock condition is read from a <WritebackRecLock: ... /> tag inside the table
                // comment; without that tag no locking is checked.
                if (details.table.comment.Contains("<WritebackRecLock:"))
                {
                    // TagGet returns the text between the tag start and "/>".
                    hashSetPlain = details.table.TagGet("<WritebackRecLock:", "/>", true);
                    // UserIsAdmin() is rewritten to the resolver placeholder {_User.IsAdmin} so
                    // that the admin flag can be substituted as a number below.
                    if (hashSetPlain.Contains("UserIsAdmin("))
                    {
                        hashSetPlain = hashSetPlain.Replace("UserIsAdmin()", "{_User.IsAdmin}");
                    }
                    // Comparisons against False become comparisons against 0. For example
                    // "{_User.IsAdmin} = False" matches the " = False" replacement and becomes
                    // "{_User.IsAdmin}=0".
                    if (hashSetPlain.Contains("False"))
                    {
                        hashSetPlain = hashSetPlain.Replace("=False", "=0").Replace(" = False", "=0").Replace("= False", "=0");
                    }
                    // Removes the space between the admin placeholder and "=" so the written forms
                    // of the comparison end up the same.
                    if (hashSetPlain.Contains("{_User.IsAdmin} =") || hashSetPlain.Contains("{_User.IsAdmin}= "))
                    {
                        hashSetPlain = hashSetPlain.Replace("{_User.IsAdmin} =", "{_User.IsAdmin}=").Replace("{_User.IsAdmin}= 0", "{_User.IsAdmin}=0");
                    }
                    // A missing session or user counts as non-admin; the nested checks avoid a
                    // null reference here.
                    var isAdmin = false;
                    if (userSessionItem != null)
                    {
                        if (userSessionItem.user != null)
                        {
                            isAdmin = userSessionItem.user.adminRights;
                        }
                    }
                    // The admin placeholder is replaced by 1 or 0 directly, so the resolver never
                    // has to know the user's rights.
                    if (hashSetPlain.Contains("{_User.IsAdmin}"))
                    {
                        hashSetPlain = hashSetPlain.Replace("{_User.IsAdmin}", isAdmin ? "1" : "0");
                    }
                    // Resolver expressions are parsed only when the text holds both "{=" and "{_";
                    // placeholders of the form {/field} are left for per-record substitution.
                    if (hashSetPlain.Contains("{=") && hashSetPlain.Contains("{_"))
                    {
                        
                        // A parse failure is swallowed and the unparsed text is kept, so a bad
                        // expression does not stop validation.
                        try
                        {
                            resolver.Parse(ref hashSetPlain);
                        }
                        catch
                        {
                        }
                    }
                    // A lock is only active when the condition still refers to record fields
                    // through {/...} placeholders; without any the text is cleared and no lock is
                    // checked.
                    if (hashSetPlain.Contains("{/") && hashSetPlain.Contains("}"))
                    {
                        // A condition containing " AND 1=0" (checked case-insensitively) leaves
                        // hasHashSet false, so it is never evaluated per record.
                        if (!hashSetPlain.ToUpper().Contains(" AND 1=0"))
                        {
                            hasHashSet = true;
                        }
                    }
                    else
                    {
                        // Clearing the text here means hashSetPlain is non-empty only when it
                        // holds field placeholders.
                        hashSetPlain = "";
                    }
                }

                #region - switch wrhoUsage databases if defined -
                // Connection switching is best effort: any failure in this block is ignored and
                // validation continues on the current connection.
                try
                {
                    if (displayList.sqlTableName.Contains("/*ConnectionSwitch:"))
                    {
                        // ConnectionSwitch takes the table name by ref and yields intKey, a
                        // product code used to find the target product below.
                        productSrc = displayList.sqlTableName;
                        if (Query.Library.Product.ConnectionSwitch(_core, ref productSrc, out intKey))
                        {
                            // Only when a product matching intKey is found is the current
                            // connection closed and replaced by that product's primary connection;
                            // otherwise the original connection stays in use.
                            if(details.product.core.product.FindCodeFuzzy(intKey, out Schema.Product.Item productItem))
                            {
                                // The old instance is closed before connDW is overwritten, since
                                // finally only closes the last instance.
                                Access.ConnectionClose(connDW);
                                details.connDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
                                connDW = details.connDetails.CreateInstance();
                            }
                        }
                    }
                }
                catch
                {
                }
                #endregion

                // Validates option values first (displayList.options), before any record. A
                // failure here only returns early for a non-nullable option without default; other
                // errors are collected and the loop continues.
                foreach (DisplayItem disp in displayList.options)
                {
                    // An option with no value, or the literal "<null>", takes its default; if it
                    // has none and cannot be null, the whole validation stops with false.
                    if (disp.value == null || disp.value.Equals("<null>"))
                    {
                        if (disp.defaultValue.Length > 0)
                        {
                            disp.value = disp.defaultValue;
                        }
                        else if (!disp.isNullable)
                        {
                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " can not be Null");
                            return false;
                        }
                    }

                    // sqlValue is the string form of the option value and is what all checks below
                    // read and rewrite.
                    disp.sqlValue = Strings.FormatObject(disp.value);

                    // Values longer than 8 characters that contain ":" or "@" and either "_@x" or
                    // start with "SysProp:" or "AuthRef:" are special references; only those are
                    // passed to ValueSpecialRefResolve, and such an option is checked further only
                    // when that resolution succeeds.
                    if (!(disp.sqlValue.Length > 8 && ((disp.sqlValue.Contains(":") || disp.sqlValue.Contains("@")) && (disp.sqlValue.Contains("_@x") || disp.sqlValue.StartsWith("SysProp:") || disp.sqlValue.StartsWith("AuthRef:")))) || ValueSpecialRefResolve(ref disp.sqlValue, dataList, ref statusList, null, 0, 0))
                    {
                    
                        // Options with a validation buffer, and whose method is not Contains, are
                        // checked by _ValidationMethod instead of the type switch.
                        if (disp.validationMethod != FilterValidationMethod.Contains && disp.validationBuffer.Length > 0)
                        {
                            // A passing _ValidationMethod skips the lookup query below; a failing
                            // one is expected to have recorded its own error.
                            if (_ValidationMethod(ref disp.sqlValue, resolver, userSessionItem, disp, dataList, 0, 0, statusList))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // Type checks by base type; binary values are accepted unchanged.
                            switch (disp.dataTypeBase)
                            {
                                case Schema.Field.CalDataTypeBase.Binary:
                                    break;

                                case Schema.Field.CalDataTypeBase.String:
                                    // Period options may be given as a period value or as an
                                    // expression starting with "PERIOD"; anything else, except
                                    // "<null>", is reported as invalid.
                                    if (disp.dataType == CalDataType.Period)
                                    {
                                        // IsPeriod accepts values that are already periods, so
                                        // only other values reach the expression path.
                                        if (!(disp.sqlValue.Equals("<null>") || Data.IsPeriod(disp.sqlValue)))
                                        {
                                            if (disp.sqlValue.StartsWith("PERIOD", StringComparison.OrdinalIgnoreCase))
                                            {
                                                
                                                // The period resolver is built with the query's
                                                // localisation and language and with the product
                                                // overrides, so period expressions resolve the same
                                                // way as in queries.
                                                resolverPeriods = new galrarix.Library.ResolverPeriods(details.LocalizationGet(), details.LanguageCode());
                                                resolverPeriods.ProductOverridesSet(queryItem, details.product, resolver, disp);
                                                resolverPeriods.Calculate(disp.sqlValue, details.userSession.cultureCode);
                                                // The resolved period is formatted as seven digits
                                                // with leading zeros; for example a result of 123
                                                // becomes "0000123".
                                                disp.sqlValue = string.Format("{0:0000000}", resolverPeriods.result);
                                                // Any failure while converting to the SQL form is
                                                // swallowed and the seven-digit text is kept.
                                                try
                                                {
                                                    scaleChar = "";
                                                    // A non-zero scale is taken as the character code of
                                                    // a separator character, passed to ValPeriodSQL;
                                                    // zero means no separator.
                                                    if (disp.scale != 0)
                                                    {
                                                        try
                                                        {
                                                            scaleChar = ((char)disp.scale).ToString();
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    sqlDataType = disp.sqlDataType;
                                                    // An integer SQL column gets the numeric period
                                                    // form, any other column gets the text form with
                                                    // single quotes removed.
                                                    if (sqlDataType == SqlDataType.Integer || sqlDataType == SqlDataType.Integer || sqlDataType == SqlDataType.Integer)
                                                        disp.sqlValue = Data.ValPeriodSQL(false, Data.ValPeriod(disp.sqlValue).ToString(), disp.length, scaleChar);
                                                    else
                                                        disp.sqlValue = Data.ValPeriodSQL(true, disp.sqlValue, disp.length, scaleChar).Replace("'","");
                                                }
                                                catch
                                                {
                                                }

                                            }
                                            else
                                            {
                                                // The period error text joins the option
                                                // description, the translated PeriodInvalid text and
                                                // the rejected value.
                                                ValidationBasicError(dataList, disp, statusList, disp.description + " / " + LanguageTextGet("PeriodInvalid") + ": " + disp.sqlValue, -1, -1, null);
                                            }
                                        }
                                        // This break ends the Period case, so periods never reach
                                        // the string length check below.
                                        break;
                                    }
                                    else if (disp.length > 0 && disp.sqlValue.Length > disp.length && !disp.sqlValue.Equals("<blank>") && !disp.sqlValue.Equals("<null>"))
                                    {
                                        // The length check skips the "<blank>" and "<null>"
                                        // markers and options whose length is 0.
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DataValueExceedMaximumLength", disp.length.ToString()), -1, -1, null);
                                    }
                                    break;

                                // Number options: Boolean types are checked as yes/no and then
                                // normalised; other numbers must pass IsNumeric unless "<null>".
                                case Schema.Field.CalDataTypeBase.Number:
                                    // For Boolean, an invalid value is reported but still
                                    // normalised below, so sqlValue is always "1" or "0"
                                    // afterwards.
                                    if (disp.dataType == CalDataType.Boolean)
                                    {
                                        // "<null>" is exempt from the yes/no check, but the
                                        // normalisation below still turns it into "0".
                                        if (!disp.sqlValue.Equals("<null>") && !Data.IsYesNo(disp.sqlValue))
                                        {
                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DataValueIsInvalid", disp.sqlValue) + " " + LanguageTextGet("FilterValueInvalidYesNo"));
                                        }

                                        // Normalises to "1" when IsYes accepts the value,
                                        // otherwise "0".
                                        if (Data.IsYes(disp.sqlValue))
                                            disp.sqlValue = "1";
                                        else
                                            disp.sqlValue = "0";

                                    }
                                    else if (!disp.sqlValue.Equals("<null>") && !Data.IsNumeric(disp.sqlValue))
                                    {
                                        // Non-numeric values are reported with the rejected text
                                        // appended to the message.
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DataValueInvalidNumber") + ": " + disp.sqlValue);
                                    }
                                    break;

                                // A value starting with "DATE" (any case) is first resolved as a
                                // date expression; DateTime and DateTimeUtc types keep the time
                                // part and DateTimeUtc resolves as UTC.
                                case Schema.Field.CalDataTypeBase.Date:
                                    // When Calculate fails, the unresolved expression is left in
                                    // sqlValue and the IsDate check below reports it.
                                    if (disp.sqlValue.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                                    {
                                        var dates = new Library.ResolverDates();
                                        // The resolved date replaces sqlValue as formatted by
                                        // FormatObject, so the IsDate check sees a concrete date.
                                        if (dates.Calculate(disp.sqlValue, disp.dataType == CalDataType.DateTime || disp.dataType == CalDataType.DateTimeUtc, details.userSession.cultureCode, disp.dataType == CalDataType.DateTimeUtc))
                                            disp.sqlValue = Library.Strings.FormatObject(dates.result);
                                    }

                                    // A value is checked against the session culture, so the
                                    // accepted date formats depend on the user's culture code.
                                    if (!disp.sqlValue.Equals("<null>") && !Data.IsDate(disp.sqlValue, false, details.userSession.cultureCode))
                                    {
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DateInvalid") + ": " + disp.sqlValue);
                                    }
                                    break;

                                // Time options accept the same "DATE" expressions but always keep
                                // the time part.
                                case Schema.Field.CalDataTypeBase.Time:
                                    // Only values starting with "DATE" go through the resolver;
                                    // others are checked as written.
                                    if (disp.sqlValue.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                                    {
                                        var dates = new Library.ResolverDates();
                                        if (dates.Calculate(disp.sqlValue, true, details.userSession.cultureCode, disp.dataType == CalDataType.DateTimeUtc))
                                            disp.sqlValue = Library.Strings.FormatObject(dates.result);
                                    }

                                    // Non-null time values must pass both the date check and the
                                    // time check, each reporting its own error.
                                    if (!disp.sqlValue.Equals("<null>"))
                                    {
                                        if (!Data.IsDate(disp.sqlValue, false, details.userSession.cultureCode))
                                        {
                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DateInvalid") + ": " + disp.sqlValue);
                                        }

                                        // IsTime also uses the session culture.
                                        if (!Data.IsTime(disp.sqlValue, details.userSession.cultureCode))
                                        {
                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("TimeInvalid") + ": " + disp.sqlValue);
                                        }
                                    }
                                    break;

                            }

                            // An option with a valid-value query is checked against the database
                            // after the type checks; errors from both can be reported for the same
                            // option.
                            if (disp.sqlValidValueCheck.Length > 0)
                            {
                                // In the option query the table alias placeholder is always
                                // replaced by J1.
                                var sqlCheck = disp.sqlValidValueCheck.Replace("{_Table.Alias}", "J1");
                                // {_fieldValue} is renamed before resolver.Parse and restored
                                // after it, so the resolver cannot consume the placeholder that
                                // must receive the option value.
                                sqlCheck = sqlCheck.Replace("{_fieldValue}", "!!fieldValue}");
                                resolver.Parse(ref sqlCheck);
                                // After this line the query holds {_fieldValue} again, ready for
                                // the value substitution below.
                                sqlCheck = sqlCheck.Replace("!!fieldValue}", "{_fieldValue}");

                                var sv = disp.sqlValue;
                                // For nullable options an empty or "<null>" value turns
                                // "={_fieldValue}" or "= {_fieldValue}" into " is null ", since
                                // comparing with = would never match NULL.
                                if (disp.isNullable)
                                {
                                    if (sv.Length == 0 || sv.Equals("<null>"))
                                    {
                                        // Other spacings such as " = {_fieldValue}" contain "=
                                        // {_fieldValue}" and are rewritten too; a remaining
                                        // placeholder gets the quoted value below.
                                        sqlCheck = sqlCheck.Replace("={_fieldValue}", " is null ");
                                        sqlCheck = sqlCheck.Replace("= {_fieldValue}", " is null ");
                                    }
                                }
                                // QuoteProtect with a single quote wraps the value for the SQL
                                // text; a placeholder already turned into " is null " is
                                // unaffected.
                                sqlCheck = sqlCheck.Replace("{_fieldValue}", Data.QuoteProtect(sv, "'"));
                                try
                                {
                                    // The option is valid when the query returns at least one row;
                                    // the reader is closed on both the success and the failure
                                    // path.
                                    data = Access.DataReaderOpen(connDW, sqlCheck);
                                    // No row means the value is not in the valid set, reported
                                    // with the value itself.
                                    if (!data.Read())
                                    {
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DataValueIsInvalid", sv));
                                    }
                                    // Closing here, and again in the catch, keeps the shared
                                    // connection free for the next lookup.
                                    Access.DataReaderClose(connDW, data);
                                }
                                catch (Exception ex)
                                {
                                    // A query failure is reported as an invalid value carrying the
                                    // exception message.
                                    Access.DataReaderClose(connDW, data);
                                    // Only the PerformanceTester application also gets the failing
                                    // SQL text appended to the message.
                                    if (App.ID == App.AppID.PerformanceTester)
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DataValueIsInvalid", sv) + "\n" + ex.Message + "\n" + sqlCheck);
                                    else
                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, disp.description + " / " + LanguageTextGet("DataValueIsInvalid", sv) + "\n" + ex.Message);
                                }
                            }
                        }
                    }
                }

                // Options-only callers get their answer here; records are neither checked nor
                // changed.
                if (optionsOnly)
                {
                    return (statusList.items.Count == 0);
                }
                #region - check if record type avaiable in recordset definision -
                // Record types are only detected for batches of more than one record, looking at
                // the first record's columns.
                if (dataList.records.Count > 1)
                {
                    try
                    {
                        // The table is taken from the display list's query details so field
                        // catalog comments can be searched for writeback markers.
                        var tab = ((Query.Command.Objects.MainDetails)displayList.queryItem.details).table;
                        // Only the first record is scanned; the columns found apply to every
                        // record.
                        var recItem = dataList.records[0];
                        // recIdx doubles as the display item index, which assumes the record
                        // fields line up with displayList.items.
                        for (int recIdx = 0; recIdx < recItem.fields.Count; recIdx++)
                        {
                            field = recItem.fields[recIdx];
                            // displayItemIdx is always equal to recIdx here.
                            int displayItemIdx = recIdx;
                            displayItem = displayList.items[displayItemIdx];

                            try
                            {
                                // The display item's codePath is looked up without its first
                                // character; the marker is read from the catalog field comment,
                                // and the first column carrying each marker wins.
                                if(tab.field.FindCode(displayItem.codePath.MidZ(1, 1000), out Schema.Field.Item catalogField))
                                {
                                    // Only comments containing "<Writeback" are examined further.
                                    if (catalogField.comment.Contains("<Writeback"))
                                    {
                                        // A marker is accepted in both the open form and the
                                        // self-closing form, for example <WritebackRecordType> or
                                        // <WritebackRecordType/>.
                                        if ((catalogField.comment.Contains("<WritebackRecordType>") || catalogField.comment.Contains("<WritebackRecordType/>")) && recTypeCol < 0)
                                        {
                                            recTypeCol = displayItemIdx;
                                        }
                                        else if ((catalogField.comment.Contains("<WritebackHeaderStart>") || catalogField.comment.Contains("<WritebackHeaderStart/>")) && headerStartCol < 0)
                                        {
                                            headerStartCol = displayItemIdx;
                                        }
                                        else if ((catalogField.comment.Contains("<WritebackLineStart>") || catalogField.comment.Contains("<WritebackLineStart/>")) && lineStartCol < 0)
                                        {
                                            lineStartCol = displayItemIdx;
                                        }
                                    }
                                }
                                else if (displayItem.realFieldItem!=null && displayItem.realFieldItem.codePath.Length>0 && tab.field.FindCode(displayItem.realFieldItem.codePath.MidZ(1, 1000), out catalogField))
                                {
                                    // When the display item's own codePath is not a table field,
                                    // its real field item is tried with the same marker rules.
                                    if (catalogField.comment.Contains("<Writeback"))
                                    {
                                        if ((catalogField.comment.Contains("<WritebackRecordType>") || catalogField.comment.Contains("<WritebackRecordType/>")) && recTypeCol < 0)
                                        {
                                            recTypeCol = displayItemIdx;
                                        }
                                        else if ((catalogField.comment.Contains("<WritebackHeaderStart>") || catalogField.comment.Contains("<WritebackHeaderStart/>")) && headerStartCol < 0)
                                        {
                                            headerStartCol = displayItemIdx;
                                        }
                                        else if ((catalogField.comment.Contains("<WritebackLineStart>") || catalogField.comment.Contains("<WritebackLineStart/>")) && lineStartCol < 0)
                                        {
                                            lineStartCol = displayItemIdx;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Scanning stops once the line-start column is found, so markers in
                            // columns after it are never seen.
                            if (lineStartCol >= 0)
                                break;
                        }
                    }
                    catch
                    {
                    }
                    // All three markers are needed; if any is missing the records are processed as
                    // plain rows.
                    hasRecordTypes = recTypeCol >= 0 && headerStartCol >= 0 && lineStartCol >= 0;
                }
                #endregion
                // Reset so the first record processed below has index 0.
                recordIndex = -1;
                
                // Main record loop: checks the field count, resolves delete mappings, applies
                // header/line rules, validates each field and finally evaluates the record lock.
                foreach (DataRecordItem rec in dataList.records)
                {
                    recordIndex++;

                    #region - check for exact number of fields for each record -
                    // A record must carry exactly one field per display item, except in the delete
                    // modes checked below.
                    if (rec.fields.Count != displayList.items.Count)
                    {
                        // Delete by unique keys accepts records holding exactly uniqueKeyCount
                        // fields; delete by identity accepts any field count; any other delete
                        // mode requires the full field count.
                        if (dataList.options.deleteMode)
                        {
                            // With deleteBasedUniqueKeysOnly a record of uniqueKeyCount fields is
                            // accepted; any other short count ends validation.
                            if (dataList.options.deleteBasedUniqueKeysOnly)
                            {
                                // An empty branch means the count is accepted and processing
                                // continues.
                                if (rec.fields.Count == displayList.uniqueKeyCount)
                                {
                                }
                                else
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "The record item field count for unique key deleting does not match the required field count " + displayList.uniqueKeyCount.ToString(), recordIndex, -1, rec);
                                    return false;
                                }
                            }
                            else if (dataList.options.deleteBasedIdentityOnly)
                            {

                            }
                            else
                            {
                                // Plain delete with the wrong field count stops the whole
                                // validation with false.
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "The record item field count for deleting does not match the required field count " + displayList.items.Count.ToString(), recordIndex, -1, rec);
                                return false;
                            }

                        }
                        else
                        {
                            // For inserts and updates a field count mismatch stops the whole
                            // validation with false.
                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "The record item field count does not match the required field count " + displayList.items.Count.ToString(), recordIndex, -1, rec);
                            return false;
                        }
                    }
                    #endregion

                    // Maps the current record field to its display item; it equals the field index
                    // except in delete modes, where the key field may be elsewhere.
                    int displayItemIdxResolved = -1;
                    // Ensures ValidateBasicPopulateSqlValues runs at most once per record, the
                    // first time a lookup query needs other field values.
                    bool sqlValuesPopulated = false;

                    // fieldIdx may also be advanced inside the loop body when file columns are
                    // skipped as unmapped.
                    for (int fieldIdx = 0; fieldIdx < rec.fields.Count; fieldIdx++)
                    {
                        bool hasHashSetField;
                        string mapped;
                        string sqlValue;

                        field = rec.fields[fieldIdx];
                        // Outside delete mode the record field at fieldIdx belongs to the display
                        // item at the same index.
                        displayItemIdxResolved = fieldIdx;

                        #region - for delete, the rec uniquekey or id is in first item.  Get it's matching displayItem index-
                        // In delete mode only the key column of the record is looked at and mapped
                        // to the right display item.
                        if (dataList.options.deleteMode)
                        {
                            // Delete by a single unique key value given in the options: only the
                            // first field is processed and it receives deleteKeyOrId.
                            if (dataList.options.deleteBasedUniqueKeysOnly && dataList.options.deleteKeyOrId.Length > 0)
                            {
                                // Later fields are skipped because the key value is written into
                                // field 0.
                                if (fieldIdx > 0)
                                    break;
                                displayItemIdxResolved = -1;
                                // Counts the visible, unique, non-identity display items and
                                // remembers the first one.
                                var prosmatos = 0;
                                for (int checkIdx = 0; checkIdx < displayList.items.Count; checkIdx++)
                                {
                                    var item = displayList.items[checkIdx];
                                    // Identity columns are excluded, so a table whose only unique
                                    // column is the identity reaches the error below.
                                    if (item.isUnique && item.visible && !item.isIdentity)
                                    {
                                        prosmatos++;
                                        if (displayItemIdxResolved == -1)
                                            displayItemIdxResolved = checkIdx;
                                    }
                                }

                                // No usable unique column means there is no key to delete by.
                                if (displayItemIdxResolved == -1)
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Cannot delete based on unique key as there are none in the table " + displayList.tableCode, recordIndex, -1, rec);
                                    return false;
                                }
                                // With more than one such column a single key value would be
                                // ambiguous, so it is rejected; for example two unique code
                                // columns give prosmatos 2.
                                if (prosmatos > 1)
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Cannot delete based on unique key when there are multiple unique fields.  There are " + prosmatos.ToString() + " unique fields in the table " + displayList.tableCode, recordIndex, -1, rec);
                                    return false;
                                }
                                // The options key replaces the first record field's value, which
                                // is then validated against the resolved display item.
                                field.value = dataList.options.deleteKeyOrId;
                            }
                            else if ((dataList.options.deleteBasedUniqueKeysOnly) && (rec.fields.Count != displayList.items.Count))
                            {
                                // Delete by unique keys with a short record: record field n maps
                                // to the n-th visible unique display item, identity columns
                                // included.
                                displayItemIdxResolved = -1;
                                // Starts at -1 so the first unique item matches fieldIdx 0; for
                                // example unique items at display indexes 2 and 5 map record
                                // fields 0 and 1 to them.
                                int prosmatos = -1;
                                for (int checkIdx = 0; checkIdx < displayList.items.Count; checkIdx++)
                                {
                                    var item = displayList.items[checkIdx];
                                    if (item.isUnique && item.visible)
                                    {
                                        prosmatos++;
                                        // When no match is found displayItemIdxResolved stays -1
                                        // and the check below ends validation.
                                        if (prosmatos == fieldIdx)
                                        {
                                            displayItemIdxResolved = checkIdx;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (dataList.options.deleteBasedIdentityOnly && dataList.options.deleteKeyOrId.Length > 0)
                            {
                                // Delete by an identity value given in the options: only the first
                                // field is processed.
                                if (fieldIdx > 0)
                                    break;
                                displayItemIdxResolved = -1;
                                // The first identity display item is used, and the options key
                                // becomes the value of record field 0.
                                for (int checkIdx = 0; checkIdx < displayList.items.Count; checkIdx++)
                                {
                                    var item = displayList.items[checkIdx];
                                    if (item.isIdentity)
                                    {
                                        displayItemIdxResolved = checkIdx;
                                        field.value = dataList.options.deleteKeyOrId;
                                        break;
                                    }
                                }

                                // A table without an identity column cannot be deleted by
                                // identity.
                                if (displayItemIdxResolved == -1)
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Cannot delete based on Identity because there is no identity field in the table " + displayList.tableCode, recordIndex, -1, rec);
                                    return false;
                                }
                            }
                            else if (dataList.options.deleteBasedIdentityOnly)
                            {
                                // Delete by identity without an options key: the value is taken
                                // from the record's own identity column.
                                if (fieldIdx > 0)
                                    break;
                                displayItemIdxResolved = -1;
                                for (int checkIdx = 0; checkIdx < displayList.items.Count; checkIdx++)
                                {
                                    var item = displayList.items[checkIdx];
                                    if (item.isIdentity)
                                    {
                                        displayItemIdxResolved = checkIdx;
                                        // The identity column's value is copied into field 0 so
                                        // the identity check below runs on it.
                                        field.value = rec.fields[checkIdx].value;
                                        break;
                                    }
                                }

                                if (displayItemIdxResolved == -1)
                                {
                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "Cannot delete based on Identity because there is no identity field in the table " + displayList.tableCode, recordIndex, -1, rec);
                                    return false;
                                }
                            }
                        }

                        #endregion
                        // A resolved index below the field index, -1 included, means no display
                        // item could be matched, and validation stops with false.
                        if (displayItemIdxResolved < fieldIdx)
                        {
                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, "The record item field count for unique key deleting does not match the required field count " + displayList.uniqueKeyCount.ToString(), recordIndex, -1, rec);
                            return false;
                        }

                        // From here on the display item describes the resolved column, not
                        // necessarily the one at fieldIdx.
                        displayItem = displayList.items[displayItemIdxResolved];

                        // In a full-width delete by unique keys, non-unique columns are not
                        // validated; the flag skips all value checks for them.
                        hasHashSetField = dataList.options.deleteMode && dataList.options.deleteBasedUniqueKeysOnly && (rec.fields.Count == displayList.items.Count) && (!displayItem.isUnique);

                        // Header/line batches: the record-type column decides what the record is,
                        // and fields on the wrong side of lineStartCol are cleared.
                        if (hasRecordTypes)
                        {
                            // Evaluates the type column itself and rewrites it to a one-letter
                            // code used by the regrouping after the loop.
                            if (displayItemIdxResolved == recTypeCol)
                            {
                                // Both flags are reset before the type is decided, so they reflect
                                // this record from here on.
                                isCommit = false;
                                canCommit = false;
                                // The raw type value is upper-cased and trimmed; only its leading
                                // characters are compared below.
                                mapped = Library.Strings.FormatObject(field.value).ToUpper().Trim();
                                // A value starting with "C" is a commit record; the batch-size
                                // test can never be true here because record types need at least
                                // two records.
                                if (mapped.StartsWith("C") || dataList.records.Count == 1)
                                {
                                    isCommit = true;
                                    // The rewritten "C" is what the regrouping looks for to keep
                                    // the record as a standalone row.
                                    field.value = "C";
                                    continue;
                                }
                                else if (mapped.StartsWith("H") || mapped.StartsWith("Y") || Data.IsYes(mapped) || mapped.StartsWith("1") || mapped.StartsWith("-1"))
                                {
                                    // Values starting with H, Y, 1 or -1, or accepted by IsYes,
                                    // mark a header; for example "yes" and "1" both become "H".
                                    field.value = "H";
                                    canCommit = true;
                                    continue;
                                }
                                else
                                {
                                    // Any other value, including an empty one, marks a line
                                    // record.
                                    field.value = "L";
                                    canCommit = false;
                                    continue;
                                }
                            }
                            else if (!isCommit)
                            {
                                // For a header, fields before the line-start column are kept and
                                // validated, and fields from it onwards are set to null and
                                // skipped.
                                if (canCommit)
                                {
                                    if (displayItemIdxResolved < lineStartCol)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // Line columns of a header are cleared so they are not
                                        // validated.
                                        field.value = null;
                                        continue;
                                    }
                                }
                                else if (displayItemIdxResolved < lineStartCol)
                                {
                                    // For a line, header columns are cleared here; after the loop
                                    // they are refilled from the preceding header.
                                    field.value = null;
                                    continue;
                                }
                            }
                        }

                        // Empty or "<null>" values are filled, accepted or reported here, and most
                        // branches move on to the next field.
                        if (field.value == null || field.value.Equals("<null>"))
                        {
                            // A hidden column with a default gets that default; the default
                            // "<blank>" stands for an empty string.
                            if (!displayItem.visible && (displayItem.defaultValue.Length > 0))
                            {
                                field.value = displayItem.defaultValue;
                                // After taking the default, processing continues below with the
                                // filled value.
                                if (field.value.Equals("<blank>"))
                                {
                                    field.value = "";
                                }
                            }
                            else if (!displayItem.sqlFieldName.Contains("<WritebackCreatedDateTime") &&
                                     !displayItem.sqlFieldName.Contains("<WritebackModifiedDateTime") &&
                                     !displayItem.sqlFieldName.Contains("<WritebackUserModified"))
                            {
                                // Created/modified stamp and user-modified columns are exempt from
                                // the null rules here because they are filled later in the
                                // special-field section.
                                if (displayItem.isValueRequired)
                                {
                                    ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                    continue;
                                }
                                else if (displayItem.isNullable)
                                {
                                    // A nullable column may stay empty and needs no further
                                    // checks.
                                    continue;
                                }
                                else if (displayItem.isIdentity)
                                {
                                    // An empty identity gets "-1" and skips the remaining checks.
                                    field.value = "-1";
                                    continue;
                                }
                                else if (hasHashSetField)
                                {
                                    // Non-key columns of a full-width unique-key delete are
                                    // skipped as well.
                                    continue;
                                }
                                else
                                {
                                    // Hidden columns without a default are filled with a
                                    // type-based empty value, since the user cannot enter one.
                                    if (!displayItem.visible)
                                    {
                                        // Each branch below sets the value and skips the rest of
                                        // the checks for this field.
                                        if (displayItem.dataType == CalDataType.String)
                                        {
                                            field.value = "";
                                            continue;
                                        }
                                        else if (displayItem.dataType == CalDataType.Integer || displayItem.dataType == CalDataType.Currency || displayItem.dataType == CalDataType.Decimal || displayItem.dataType == CalDataType.Percentage)
                                        {
                                            // Numeric types get 0.
                                            field.value = 0;
                                            continue;
                                        }
                                        else if (displayItem.dataType == CalDataType.Boolean)
                                        {
                                            field.value = false;
                                            continue;
                                        }
                                        else if (displayItem.dataType == CalDataType.GUID)
                                        {
                                            // A GUID column gets the all-zero GUID text.
                                            field.value = Guid.Empty.ToString();
                                            continue;
                                        }
                                        else if (displayItem.dataType == CalDataType.Date || displayItem.dataType == CalDataType.DateTime || displayItem.dataType == CalDataType.DateTime)
                                        {
                                            // Date types get the first of January 1900 as a
                                            // DateTime object.
                                            field.value = new DateTime(1900, 1, 1);
                                            continue;
                                        }
                                        else if (displayItem.dataType == CalDataType.Time || displayItem.dataType == CalDataType.DateTime)
                                        {
                                            field.value = "";
                                            continue;
                                        }
                                        else if (displayItem.dataType == CalDataType.Period)
                                        {
                                            // A Period column gets "0000/000".
                                            field.value = "0000/000";
                                            continue;
                                        }
                                        else if (displayItem.dataType == CalDataType.String || displayItem.dataType == CalDataType.String || displayItem.dataType == CalDataType.String)
                                        {
                                            field.value = "";
                                            continue;
                                        }
                                        else
                                        {
                                            // Types without a fallback are reported; when
                                            // ValidationBasicError returns false the text is also
                                            // appended to the general error message.
                                            if (ValidationBasicError(dataList, displayItem, statusList, displayItem.description + " cannot be null. It requires a default value to be set in the Datamodel", recordIndex, fieldIdx, rec.tag))
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                // The general message receives the text on a new
                                                // line, so repeated failures accumulate.
                                                statusList.errorMessageGeneral += "\r\n" + displayItem.description + " cannot be null. It requires a default value to be set in the Datamodel";
                                            }
                                            continue;
                                        }
                                    }
                                    else if (displayItem.dataType == CalDataType.String)
                                    {
                                        // A visible string column becomes an empty string; unless
                                        // its validation method is Contains it falls through to
                                        // the checks below.
                                        field.value = "";
                                        // Contains-validated strings skip the remaining checks
                                        // once emptied.
                                        if (displayItem.validationMethod == FilterValidationMethod.Contains)
                                            continue;
                                    }
                                    else if (displayItem.validationMethod == FilterValidationMethod.Contains)
                                    {
                                        // Visible non-string columns without a value are reported
                                        // as mandatory.
                                        ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                        continue;
                                    }
                                    else
                                    {
                                        // The same mandatory error is reported for every other
                                        // visible type.
                                        ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                        continue;
                                    }
                                }
                            }
                        }

                        // sqlValue is the string form of the field value; the checks below read
                        // and may rewrite it and copy it back into field.value where the change
                        // must reach the commit.
                        sqlValue = Library.Strings.FormatObject(field.value);

                        // Everything below runs only for fields that are validated, that is not
                        // for non-key columns of a unique-key delete.
                        if (hasHashSetField == false)
                        {

                            // The same special-reference test as for options; a resolved value
                            // replaces the field value, a failed one skips the field.
                            if (sqlValue.Length > 8 && (sqlValue.Contains(":") || sqlValue.Contains("@")) && (sqlValue.Contains("_@x") || sqlValue.StartsWith("SysProp:") || sqlValue.StartsWith("AuthRef:")))
                            {
                                // ValueSpecialRefResolve gets the record and indexes so its errors
                                // point at this field.
                                if (ValueSpecialRefResolve(ref sqlValue, dataList, ref statusList, rec, fieldIdx, recordIndex))
                                {
                                    field.value = sqlValue;
                                }
                                else
                                {
                                    // Resolution failure skips all further checks of this field.
                                    continue;
                                }
                            }

                            // ignore the lookup
                            if (displayItem.isUnmapped || displayItem.isExcludeFromUpdate || sqlValue.Equals("<!!>"))
                            {
                                // Unmapped or excluded columns, or values equal to "<!!>", mark
                                // the display item itself as unmapped and excluded for the whole
                                // batch.
                                hasItemUnmapped = true;
                                displayItem.isUnmapped = true;
                                displayItem.isExcludeFromUpdate = true;
                                // A file-image column also marks the file name, type and size
                                // columns that directly follow it; the scan stops at the first
                                // other column.
                                if (displayItem.sqlFieldName.Contains("<WritebackFileImage>"))
                                {
                                    // Indexes displayList.items from fieldIdx + 1, so it relies on
                                    // fields and display items being aligned.
                                    for (int idx = fieldIdx + 1; idx < displayList.items.Count; idx++)
                                    {
                                        var itemdisp = displayList.items[idx].sqlFieldName;
                                        // Only columns tagged as file name, type or size continue
                                        // the run.
                                        if (!itemdisp.Contains("<WritebackFileName>") && !itemdisp.Contains("<WritebackFileType>") && !itemdisp.Contains("<WritebackFileSize>") && !itemdisp.Contains("<WritebackFileType>"))
                                        {
                                            break;
                                        }
                                        displayList.items[idx].isUnmapped = true;
                                        displayList.items[idx].isExcludeFromUpdate = true;
                                        // Advancing fieldIdx makes the outer loop skip the marked
                                        // file columns for this record.
                                        fieldIdx = idx;
                                    }
                                }

                                // The product and table are looked up again and _BuildSqlTemplates
                                // rebuilds the display list's SQL with the changed mapped state.
                                if(_core.product.FindCodeUnique(queryItem.productCode, out Schema.Product.Item productItem))
                                {
                                    if(productItem.table.FindCode(queryItem.tableCode, out Schema.Table.Item tableItem))
                                    {
                                        // The rebuild only happens when both the product and the
                                        // table are found.
                                        _BuildSqlTemplates(resolver, displayList, tableItem, true);
                                    }
                                }
                            }
                            else
                            {

                                // Values starting with "_Expression(" are resolved first; a failed
                                // resolution skips the field.
                                if (sqlValue.StartsWith("_Expression("))
                                {
                                    int countClose = 0;
                                    // countClose is an out counter required by _ResolveExpression
                                    // and is not used after the call.
                                    if (!_ResolveExpression(ref sqlValue, resolver, userSessionItem, dataList, recordIndex, fieldIdx, statusList, ref countClose))
                                    {
                                        continue;
                                    }
                                }

                                #region - special fields -
                                // Special writeback tags in the SQL field name change how a value
                                // is checked or filled.
                                if (displayItem.sqlFieldName.Contains("<Writeback"))
                                {
                                    // The text "edDateTime" matches both the Created and the
                                    // Modified stamp tags.
                                    if (displayItem.dataTypeBase == CalDataTypeBase.Date && displayItem.sqlFieldName.Contains("edDateTime"))
                                    {
                                        // Stamp columns are always overwritten with the time
                                        // captured at the start, in UTC or local time as the tag
                                        // says.
                                        if (displayItem.sqlFieldName.Contains("<WritebackCreatedDateTimeUTC>"))
                                        {
                                            // Both sqlValue and field.value are set so the lookup
                                            // checks and the commit see the stamp.
                                            sqlValue = Library.Strings.FormatObject(currDateTimeUTC);
                                            field.value = sqlValue;
                                        }
                                        else if (displayItem.sqlFieldName.Contains("<WritebackCreatedDateTime>"))
                                        {
                                            sqlValue = Library.Strings.FormatObject(currDateTime);
                                            field.value = sqlValue;
                                        }
                                        else if (displayItem.sqlFieldName.Contains("<WritebackModifiedDateTimeUTC>"))
                                        {
                                            sqlValue = Library.Strings.FormatObject(currDateTimeUTC);
                                            field.value = sqlValue;
                                        }
                                        else if (displayItem.sqlFieldName.Contains("<WritebackModifiedDateTime>"))
                                        {
                                            sqlValue = Library.Strings.FormatObject(currDateTime);
                                            field.value = sqlValue;
                                        }
                                    }

                                    // The tag checks below run only for display items whose base
                                    // type is Number.
                                    if (displayItem.dataTypeBase == CalDataTypeBase.Number)
                                    {
                                        // <WritebackAllowChars:.../> holds a named pattern or a
                                        // custom regular expression the value must match; empty
                                        // values are not checked.
                                        if (displayItem.sqlFieldName.Contains("<WritebackAllowChars:") && sqlValue.Length > 0)
                                        {
                                            string regEx = "";
                                            // FindBlock is handed the field name by ref and
                                            // returns the text between the tag start and "/>".
                                            if (Library.Strings.FindBlock("<WritebackAllowChars:", "/>", ref displayItem.sqlFieldName, out _, out string regExUI))
                                            {
                                                regEx = regExUI;
                                                // Named patterns map to fixed regular expressions;
                                                // any other text that does not start with "<REG="
                                                // leaves an empty pattern and no check is done.
                                                if (regEx.Equals("<EMAIL>"))
                                                    regEx = @"(@)(.+)$";
                                                else if (regEx.Equals("<PHONE>"))
                                                    regEx = @"^([\(\)\+0-9\s\-\#]+)$";
                                                else if (regEx.Equals("<ALPHA>"))
                                                    regEx = @"^[a-zA-Z]+$";
                                                else if (regEx.Equals("<ALPHANUMERIC>"))
                                                    regEx = @"^[a-zA-Z0-9]+$";
                                                else if(regEx.Equals("<NUMBERS>"))
                                                    regEx = @"^\d+$";
                                                else if (regEx.Equals("<CODE>"))
                                                    regEx = @"^[a-zA-Z0-9]+$";
                                                else if (regEx.Equals("<CODE_MINUS>"))
                                                    regEx = "^[a-zA-Z0-9---]+$";
                                                else if (regEx.Equals("<CODE_MINUS_UNDER>"))
                                                    regEx = "^[a-zA-Z0-9---_-_]+$";
                                                else if (regEx.StartsWith("<REG="))
                                                    regEx = regEx.ReplaceFirst("<REG=", "").ReplaceLast(">", "");
                                            }
                                            // A blank pattern means no restriction.
                                            if (regEx.Trim().Length > 0)
                                            {
                                                try
                                                {
                                                    // A pattern that fails to compile is reported the
                                                    // same way as a value that does not match.
                                                    Regex r = new System.Text.RegularExpressions.Regex(regEx);
                                                    if (!r.IsMatch(sqlValue))
                                                    {
                                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                                        continue;
                                                    }
                                                }
                                                catch
                                                {
                                                    // The catch covers regex construction and matching
                                                    // errors.
                                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                                    continue;
                                                }
                                            }
                                        }

                                        // Colour fields accept short "#" values as they are; other
                                        // values must be recognised by HtmlColor.
                                        if (displayItem.sqlFieldName.Contains("<WritebackColorHtml"))
                                        {
                                            // Only non-empty values that do not start with "#" or
                                            // are longer than 7 characters after trimming are
                                            // checked; for example "#ff0000" passes untouched.
                                            if (sqlValue.Length > 0 && (!sqlValue.StartsWith("#") || sqlValue.Trim().Length > 7))
                                            {
                                                // HtmlColor returning an empty string means the
                                                // colour is not recognised.
                                                if (Data.HtmlColor(sqlValue, "").Length == 0)
                                                {
                                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("ColourInvalid") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                    continue;
                                                }
                                                else
                                                {
                                                    field.value = sqlValue;
                                                }
                                            }
                                        }
                                        else if (displayItem.sqlFieldName.Contains("<WritebackGeo") && displayItem.sqlFieldName.Contains("Json>"))
                                        {
                                            // Geo values are trimmed and lower-cased first, so
                                            // "LAT:" and "lat:" are treated alike.
                                            sqlValue = sqlValue.Trim().ToLower();

                                            if (sqlValue.Length > 0)
                                            {
                                                #region - point -
                                                // A point is either "{ lat: a, lng: b }" with
                                                // exactly one comma and one pair of braces, or
                                                // "a,b", which is rebuilt into that form after a
                                                // range check.
                                                if (displayItem.sqlFieldName.Contains("<WritebackGeoPointJson>"))
                                                {
                                                    // The object form must contain "lat:", "lng:" and a
                                                    // comma.
                                                    if (sqlValue.Contains("lat:") && sqlValue.Contains("lng:") && sqlValue.Contains(","))
                                                    {
                                                        // Square brackets are rejected in a point.
                                                        if (sqlValue.Contains("[") || sqlValue.Contains("]"))
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue + "  / " + LanguageTextGet("FunctionBracketsClosing") + " [ ]", recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // A bare "lat: 1, lng: 2" is wrapped in braces; a
                                                        // value holding a brace in another position is
                                                        // rejected.
                                                        if (!(sqlValue.StartsWith("{") && sqlValue.EndsWith("}")))
                                                        {
                                                            if (sqlValue.Contains("{"))
                                                            {
                                                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue + "  / " + LanguageTextGet("FunctionBracketsClosing") + " { }", recordIndex, fieldIdx, rec.tag);
                                                                continue;
                                                            }
                                                            // The wrapped value is copied into field.value so
                                                            // the commit stores the braced form.
                                                            sqlValue = "{ " + sqlValue + " }";
                                                            field.value = sqlValue;
                                                        }
                                                        // Counts characters by length difference; "{ lat: 1,
                                                        // lng: 2 }" has one comma, one "{" and one "}" and
                                                        // passes, while two commas fail.
                                                        if (sqlValue.Length - sqlValue.Replace(",", "").Length == 1 && sqlValue.Length - sqlValue.Replace("{", "").Length == 1 && sqlValue.Length - sqlValue.Replace("}", "").Length == 1)
                                                        {
                                                        }
                                                        else
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                    }
                               
                                                    else if (sqlValue.Contains(",") && !sqlValue.Contains(":"))
                                                    {
                                                        // The plain form may not mention lat or lng and must
                                                        // split into exactly two terms.
                                                        if (sqlValue.Contains("lat") || sqlValue.Contains("lng"))
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // Split on commas; "10,20" gives the terms "10" and
                                                        // "20".
                                                        string[] terms = sqlValue.Split(',');
                                                        if(terms.Length!=2)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // The first term is latitude and the second
                                                        // longitude.
                                                        double val1 = Data.ValDouble(terms[0]);
                                                        double val2 = Data.ValDouble(terms[1]);
                                                        // Latitude must lie within -90..90 and longitude
                                                        // within -180..180; "95,20" is rejected for its
                                                        // latitude.
                                                        if (val2 < -180 || val2 > 180 || val1 < -90 || val1 > 90)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLngRange") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // The plain pair is rewritten as "{ lat: a, lng: b
                                                        // }" using FormatObject for each number.
                                                        sqlValue = "{ lat: " + Library.Strings.FormatObject(val1) + ", lng: " + Library.Strings.FormatObject(val2) + " }";
                                                        field.value = sqlValue;
                                                    }
                                                    else
                                                    {
                                                        // Values that match neither form are reported with
                                                        // the range message.
                                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLngRange") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                        continue;
                                                    }
                                                }
                                                #endregion
                                                #region - line -
                                                else if (displayItem.sqlFieldName.Contains("<WritebackGeoLineJson>"))
                                                {
                                                    // A line holds two points, either in bracketed
                                                    // object form or as four plain numbers.
                                                    if (sqlValue.Contains("lat:") && sqlValue.Contains("lng:") && sqlValue.Contains(",") && sqlValue.Contains("{") && sqlValue.Contains("}"))
                                                    {
                                                        // A missing outer bracket is added, but a value
                                                        // holding "[" in another position is rejected.
                                                        if (!(sqlValue.StartsWith("[") && sqlValue.EndsWith("]")))
                                                        {
                                                            if (sqlValue.Contains("["))
                                                            {
                                                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue + "  / " + LanguageTextGet("FunctionBracketsClosing") + " [ ]", recordIndex, fieldIdx, rec.tag);
                                                                continue;
                                                            }
                                                            // The wrapped text is stored back into the field.
                                                            sqlValue = "[ " + sqlValue + " ]";
                                                            field.value = sqlValue;
                                                        }

                                                        // A two-point line "[ { lat: a, lng: b }, { lat: c,
                                                        // lng: d } ]" has exactly three commas, two "{" and
                                                        // two "}"; anything else is rejected.
                                                        if (sqlValue.Length - sqlValue.Replace(",", "").Length == 3 && sqlValue.Length - sqlValue.Replace("{", "").Length == 2 && sqlValue.Length - sqlValue.Replace("}", "").Length == 2)
                                                        {
                                                        }
                                                        else
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                    }
                               
                                                    else if (sqlValue.Contains(",") && !sqlValue.Contains(":"))
                                                    {
                                                        // The plain form may not contain lat, lng, colons or
                                                        // braces.
                                                        if (sqlValue.Contains("lat") || sqlValue.Contains("lng") || sqlValue.Contains(":") || sqlValue.Contains("{") || sqlValue.Contains("}"))
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        string[] terms = sqlValue.Split(',');
                                                        // Exactly four numbers are required: latitude and
                                                        // longitude of the start, then of the end.
                                                        if (terms.Length != 4)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        double val1 = Data.ValDouble(terms[0]);
                                                        double val2 = Data.ValDouble(terms[1]);
                                                        double val3 = Data.ValDouble(terms[2]);
                                                        double val4 = Data.ValDouble(terms[3]);
                                                        // Each point must respect the same latitude and
                                                        // longitude ranges as a single point.
                                                        if (val2 < -180 || val2 > 180 || val1 < -90 || val1 > 90 || val4 < -180 || val4 > 180 || val3 < -90 || val3 > 90)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLngRange") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // The four numbers are rebuilt into the bracketed
                                                        // two-point form.
                                                        sqlValue = "[ { lat: " + Library.Strings.FormatObject(val1) + ", lng: " + Library.Strings.FormatObject(val2) + " }, { lat: " + Library.Strings.FormatObject(val3) + ", lng: " + Library.Strings.FormatObject(val4) + " } ]";
                                                        field.value = sqlValue;
                                                    }
                                                    else
                                                    {
                                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLngRange") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                        continue;
                                                    }
                                                }
                                                #endregion
                                                #region - polygon/polyline -
                                                else if (displayItem.sqlFieldName.Contains("<WritebackGeoPolygonJson>") || displayItem.sqlFieldName.Contains("<WritebackGeoPolylineJson>"))
                                                {
                                                    // Polygons and polylines accept the bracketed object
                                                    // form, checked only for balanced brackets and
                                                    // counts, or an even list of plain numbers.
                                                    if (sqlValue.Contains("lat:") && sqlValue.Contains("lng:") && sqlValue.Contains(",") && sqlValue.Contains("{") && sqlValue.Contains("}"))
                                                    {
                                                        // A missing outer bracket pair is added.
                                                        if (!(sqlValue.StartsWith("[") && sqlValue.EndsWith("]")))
                                                        {
                                                            sqlValue = "[ " + sqlValue + " ]";
                                                            field.value = sqlValue;
                                                        }
                                                        // Counts each bracket type and the commas by length
                                                        // difference, for example "[ {a}, {b} ]" has two
                                                        // curly pairs, one square pair and one comma.
                                                        int blockOpenCountCurly = sqlValue.Length - sqlValue.Replace("{", "").Length;
                                                        int blockCloseCountCurly = sqlValue.Length - sqlValue.Replace("}", "").Length;
                                                        int blockOpenCountSquare = sqlValue.Length - sqlValue.Replace("[", "").Length;
                                                        int blockCloseCountSquare = sqlValue.Length - sqlValue.Replace("]", "").Length;
                                                        int commaCount = sqlValue.Length - sqlValue.Replace(",", "").Length;
                                                        // Unbalanced curly or square brackets are reported
                                                        // separately.
                                                        if (blockOpenCountCurly != blockCloseCountCurly)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue + "  / " + LanguageTextGet("FunctionBracketsClosing") + " { }", recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        if (blockOpenCountSquare != blockCloseCountSquare)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue + "  / " + LanguageTextGet("FunctionBracketsClosing") + " [ ]", recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // There must be at least as many commas as closing
                                                        // square brackets.
                                                        if (commaCount < blockCloseCountSquare)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue + "  / " + LanguageTextGet("DataCount") + " ,", recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // More opening square brackets than closing curly
                                                        // braces means a list without enough points.
                                                        if (blockOpenCountSquare > blockCloseCountCurly)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue + "  / " + LanguageTextGet("DataCount") + " [ ]", recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                    }
                               
                                                    else if (sqlValue.Contains(",") && !sqlValue.Contains(":"))
                                                    {
                                                        // The plain list may not contain lat, lng, colons or
                                                        // braces.
                                                        if (sqlValue.Contains("lat") || sqlValue.Contains("lng") || sqlValue.Contains(":") || sqlValue.Contains("{") || sqlValue.Contains("}"))
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        string[] terms = sqlValue.Split(',');
                                                        // At least four numbers, that is two points, are
                                                        // required.
                                                        if (terms.Length < 4)
                                                        {
                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                            continue;
                                                        }
                                                        // sqlValue is rebuilt point by point from the pairs.
                                                        sqlValue = "";
                                                        string prevValue = "";
                                                        string firstValue = "";
                                                        // Steps through the numbers in pairs; "1,2,3,4,5,6"
                                                        // gives the points (1,2), (3,4) and (5,6).
                                                        for (int i = 0; i < terms.Length; i = i + 2)
                                                        {
                                                            // An empty term or an odd number of terms reports
                                                            // the point after the last valid one; that pair is
                                                            // then skipped.
                                                            if (terms[i].Trim().Length == 0 || i + 1 >= terms.Length)
                                                            {
                                                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLng") + ": " + prevValue + "..", recordIndex, fieldIdx, rec.tag);
                                                                continue;
                                                            }
                                                            double val1 = Data.ValDouble(terms[i]);
                                                            double val2 = Data.ValDouble(terms[i + 1]);
                                                            // Each pair is formatted as an object, and the first
                                                            // one is remembered for closing polygons.
                                                            prevValue = "{ lat: " + Library.Strings.FormatObject(val1) + ", lng: " + Library.Strings.FormatObject(val2) + " }";
                                                            if (firstValue.Length == 0)
                                                                firstValue = prevValue;
                                                            // Out-of-range points are reported and left out of
                                                            // the rebuilt value.
                                                            if (val2 < -180 || val2 > 180 || val1 < -90 || val1 > 90)
                                                            {
                                                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLngRange") + ": " + prevValue, recordIndex, fieldIdx, rec.tag);
                                                                continue;
                                                            }
                                                            else
                                                            {
                                                                // Valid points are joined with commas.
                                                                if (sqlValue.Length > 0)
                                                                    sqlValue += "," + prevValue;
                                                                else
                                                                    sqlValue = prevValue;
                                                            }
                                                            // On the last pair, a polygon whose last point
                                                            // differs from its first gets the first point
                                                            // appended, so "1,2,3,4,5,6" ends with (1,2) again;
                                                            // polylines stay open.
                                                            if (i >= terms.Length - 2 && displayItem.sqlFieldName.Contains("<WritebackGeoPolygonJson>") && !firstValue.Equals(prevValue))
                                                            {
                                                                sqlValue += "," + firstValue;
                                                            }
                                                        }
                                                        // Only field.value gets the bracketed list; sqlValue
                                                        // keeps the unbracketed points for the checks below.
                                                        field.value = "[ " + sqlValue + " ]";
                                                    }
                                                    else
                                                    {
                                                        // Values matching neither form are reported with the
                                                        // range message.
                                                        StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataInvalidGeoLatLngRange") + ": " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                        continue;
                                                    }
                                                }
                                                #endregion
                                            }
                                        }
                                        else if (displayItem.sqlFieldName.Contains("<WritebackUserModified>"))
                                        {
                                            // The user-modified column always receives the session
                                            // user's code; when there is no session or user the
                                            // exception is ignored and the entered value is kept.
                                            try
                                            {
                                                sqlValue = userSessionItem.user.code;
                                            }
                                            catch
                                            {
                                            }
                                            // The value is copied back so the commit writes the
                                            // user code.
                                            field.value = sqlValue;
                                        }
                                        else if (displayItem.sqlFieldName.Contains("<WritebackPassword"))
                                        {
                                            // Password columns tagged for hashing or encryption
                                            // get a minimum-length and complexity check unless
                                            // their tag ends in NoCheck.
                                            if (displayItem.sqlFieldName.Contains("<WritebackPasswordSHA256") || displayItem.sqlFieldName.Contains("<WritebackPasswordEncrypt"))
                                            {
                                                try
                                                {
                                                    if (sqlValue != null)
                                                    {
                                                        // The password is trimmed before all checks and
                                                        // stored trimmed.
                                                        sqlValue = sqlValue.Trim();
                                                        // NoCheck variants skip every rule below but still
                                                        // store the trimmed value.
                                                        if (!displayItem.sqlFieldName.Contains("<WritebackPasswordSHA256NoCheck>") && !displayItem.sqlFieldName.Contains("<WritebackPasswordEncryptNoCheck>"))
                                                        {
                                                            // An empty password is an error unless the Optional
                                                            // variant of the tag is used; either way the field
                                                            // is skipped.
                                                            if (sqlValue.Length == 0)
                                                            {
                                                                if (!displayItem.sqlFieldName.Contains("<WritebackPasswordSHA256Optional>") && !displayItem.sqlFieldName.Contains("<WritebackPasswordEncryptOptional>"))
                                                                {
                                                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("PasswordCannotBeBlank"), recordIndex, fieldIdx, rec.tag);
                                                                }
                                                                // Skipping here leaves field.value untouched, unlike
                                                                // the trimmed assignment at the end.
                                                                continue;
                                                            }
                                                            else
                                                            {
                                                                // Passwords shorter than 8 characters are rejected
                                                                // before the complexity check.
                                                                if (sqlValue.Length < 8)
                                                                {
                                                                    StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("PasswordMinLenTooShort", "8"), recordIndex, fieldIdx, rec.tag);
                                                                    continue;
                                                                }
                                                                // Each flag becomes 1 when at least one character of
                                                                // that class is present.
                                                                int hasNumbers = 0;
                                                                int hasSpecials = 0;
                                                                int hasAlpha = 0;

                                                                // Digits and the listed punctuation (space included)
                                                                // are classified; every other character counts as
                                                                // alpha. For example "abcdefg1" gives alpha and
                                                                // number, a sum of 2.
                                                                for (int i = 0; i < sqlValue.Length; i++)
                                                                {
                                                                    string c = sqlValue.MidZ(i, 1);
                                                                    if ("0123456789".Contains(c))
                                                                        hasNumbers = 1;
                                                                    else if ((@"!@#$%^&*()_+=-`~<>?:;'/.,{}[]|\ ").Contains(c))
                                                                        hasSpecials = 1;
                                                                    else
                                                                        hasAlpha = 1;
                                                                }
                                                                // Values longer than 40 characters in a SHA256
                                                                // column, and values starting with "__eb64:" in an
                                                                // Encrypt column, skip the complexity rule.
                                                                if (sqlValue.Length <= 40 || !displayItem.sqlFieldName.Contains("<WritebackPasswordSHA256"))
                                                                {
                                                                    // Both conditions of this and the enclosing if must
                                                                    // hold before complexity is enforced.
                                                                    if (!sqlValue.StartsWith("__eb64:") || !displayItem.sqlFieldName.Contains("<WritebackPasswordEncrypt"))
                                                                    {
                                                                        // At least two of the three classes are needed;
                                                                        // "abcdefgh" has only alpha and fails, "abcdefg1"
                                                                        // passes.
                                                                        if (hasNumbers + hasSpecials + hasAlpha < 2)
                                                                        {
                                                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("PasswordComplexityFail"), recordIndex, fieldIdx, rec.tag);
                                                                            continue;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                // The trimmed password is written back even when a
                                                // check in the try block threw.
                                                field.value = sqlValue;
                                            }
                                        }
                                    }
                                }
                                #endregion

                                // Date values starting with "DATE" are resolved; a failed
                                // resolution reports the resolver's own error text.
                                if (displayItem.dataTypeBase == Schema.Field.CalDataTypeBase.Date && sqlValue.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                                {
                                    var dates = new Library.ResolverDates();
                                    // The resolved date replaces sqlValue only; field.value keeps
                                    // the expression.
                                    if (dates.Calculate(sqlValue, displayItem.dataType == Schema.Field.CalDataType.DateTime || displayItem.dataType == Schema.Field.CalDataType.DateTime, details.userSession.cultureCode, displayItem.dataType == Schema.Field.CalDataType.DateTime))
                                        sqlValue = Library.Strings.FormatObject(dates.result);
                                    else
                                    {
                                        // The resolver's errorMessage becomes the field error.
                                        ValidationBasicError(dataList, displayItem, statusList, dates.errorMessage, recordIndex, fieldIdx, rec.tag);
                                        continue;
                                    }
                                }

                                // Mandatory columns with a blank value: a file image needs data in
                                // the next column, a nullable column becomes "<null>", anything
                                // else is an error.
                                if (displayItem.isMandatory)
                                {
                                    if (sqlValue.TrimEnd().Length == 0)
                                    {
                                        // For a file-image column the content is in the following
                                        // record field; an index past the end is ignored by the
                                        // catch.
                                        if (displayItem.sqlFieldName.Contains("/*<WritebackFileImage>*/"))
                                        {
                                            try
                                            {
                                                // The next field counts as empty when it is null,
                                                // empty or "<null>".
                                                if (rec.fields[fieldIdx + 1].value == null || rec.fields[fieldIdx + 1].value.ToString().Length == 0 || rec.fields[fieldIdx + 1].value.ToString().Equals("<null>"))
                                                {
                                                    ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("FileIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                                    continue;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (displayItem.isNullable)
                                        {
                                            // A blank mandatory but nullable value is treated as
                                            // null from here on.
                                            sqlValue = "<null>";
                                        }
                                        else
                                        {
                                            // A blank mandatory value that cannot be null stops
                                            // this field's checks.
                                            ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                            continue;
                                        }

                                    }
                                }

                                // Value-required columns repeat the blank check; a file-image
                                // column again looks at the next field.
                                if (displayItem.isValueRequired)
                                {
                                    if (displayItem.sqlFieldName.Contains("/*<WritebackFileImage>*/"))
                                    {
                                        try
                                        {
                                            if (rec.fields[fieldIdx + 1].value == null || rec.fields[fieldIdx + 1].value.ToString().Length == 0 || rec.fields[fieldIdx + 1].value.ToString().Equals("<null>"))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("FileIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                                continue;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else if (sqlValue.TrimEnd().Length == 0)
                                    {
                                        // Blank required values that are not file images are
                                        // reported.
                                        ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                        continue;
                                    }
                                }

                                // Display items whose validationMethod is not Contains and which
                                // have a validation buffer are checked by _ValidationMethod below.
                                if (displayItem.validationMethod != FilterValidationMethod.Contains)
                                {
                                    if (displayItem.validationMethod == FilterValidationMethod.Contains)
                                    {
                                        if (sqlValue.Trim().Length == 0 || sqlValue.Equals("<null>"))
                                        {
                                            if (displayItem.isNullable)
                                            {
                                                sqlValue = "<null>";
                                                continue;
                                            }
                                            ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), recordIndex, fieldIdx, rec.tag);
                                            continue;
                                        }
                                        else if (!Data.IsYesNo(sqlValue))
                                        {
                                            ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueIsInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            continue;
                                        }
                                        continue;
                                    }
                                    else if (displayItem.validationBuffer.Length > 0)
                                    {
                                        // Multi-checkbox columns hold a comma list; each trimmed
                                        // entry must pass _ValidationMethod, and the first failure
                                        // skips the field.
                                        if (sqlValue.Contains(",") && displayItem.sqlFieldName.Contains("/*<WritebackMultiCheckbox>*/"))
                                        {
                                            string[] values = sqlValue.Split(',');
                                            bool failed = false;
                                            foreach (string readValue in values)
                                            {
                                                string tryValue = readValue.Trim();
                                                // Each entry is validated on its own, so one bad
                                                // entry rejects the whole list.
                                                if (!_ValidationMethod(ref tryValue, resolver, userSessionItem, displayItem, dataList, recordIndex, fieldIdx, statusList))
                                                {
                                                    failed = true;
                                                    break;
                                                }
                                            }
                                            // On failure the field keeps its original value and no
                                            // normalisation happens.
                                            if (failed)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                // Spaces around commas are removed and the list
                                                // trimmed; for example " a , b," becomes "a,b," here
                                                // and "a,b" after the trailing comma is removed.
                                                if (sqlValue.Contains(" "))
                                                {
                                                    // The repeated replacements cover the spacing forms
                                                    // " , ", ", " and " ,".
                                                    sqlValue = sqlValue.Replace(" , ", ",").Replace(", ", ",").Replace(", ", ",").Replace(" ,", ",").Replace(" ,", ",").Trim();
                                                }
                                                // A leading or trailing comma left after trimming is
                                                // removed once.
                                                if (sqlValue.StartsWith(","))
                                                {
                                                    sqlValue = sqlValue.ReplaceFirst(",", "");
                                                }
                                                if (sqlValue.EndsWith(","))
                                                {
                                                    sqlValue = sqlValue.ReplaceLast(",", "");
                                                }
                                                // The normalised list replaces the field value.
                                                field.value = sqlValue;
                                            }
                                        }
                                        else
                                        {
                                            // A single value is checked by _ValidationMethod,
                                            // which may rewrite sqlValue; a failure skips the
                                            // field.
                                            if (!_ValidationMethod(ref sqlValue, resolver, userSessionItem, displayItem, dataList, recordIndex, fieldIdx, statusList))
                                            {
                                                continue;
                                            }
                                            // A null result is treated as the "<null>" marker.
                                            if (sqlValue == null)
                                                sqlValue = "<null>";
                                            // The rewritten value reaches the record only when the
                                            // validation buffer contains "<writebackUse".
                                            if (displayItem.validationBuffer.Contains("<writebackUse"))
                                                field.value = sqlValue;
                                        }
                                    }
                                }

                                // Both flags are reset per field: resolveAllValidValues now
                                // relates to the lookup query, hasHashSetField marks a query that
                                // depends on other fields of the row.
                                resolveAllValidValues = false;
                                // The earlier meaning of hasHashSetField (unique-key delete) no
                                // longer applies past this point.
                                hasHashSetField = false;

                                // Fields with a valid-value query are checked against the
                                // database, with results cached per display item in
                                // sqlValidValuesCache.
                                if (displayItem.sqlValidValueCheck.Length > 0)
                                {
                                    if (displayItem.sqlValidValueCheck.Contains("/*JalranexResolveValues*/"))
                                        resolveAllValidValues = true;

                                    // A query containing "{/" depends on other row fields, so a
                                    // cache hit can only be judged on the fully resolved SQL; the
                                    // plain-value cache test is skipped.
                                    if (displayItem.sqlValidValueCheck.Contains("{/"))
                                    { hasHashSetField = true; }
                                    else if (displayItem.sqlValidValuesCache.Length > 0 && displayItem.sqlValidValuesCache.Contains("\t" + sqlValue + "\t"))
                                    {
                                        // A cached value skips the query; with resolve-all, the
                                        // stored result follows it as "\tA\t[Alpha]\t", so value
                                        // "A" becomes "Alpha".
                                        if (resolveAllValidValues && Library.Strings.FindBlock("\t" + sqlValue + "\t[" , "]\t", ref displayItem.sqlValidValuesCache, out _, out sqlResult))
                                        {
                                            field.value = sqlResult;
                                        }
                                        // A cached value is accepted without querying again.
                                        continue;
                                    }

                                    string sqlCheck = "";
                                    // Builds the query text by base type; each branch substitutes
                                    // {_fieldValue} in its own way.
                                    switch (displayItem.dataTypeBase)
                                    {
                                        case Schema.Field.CalDataTypeBase.Number:
                                            // Boolean lookups compare with 0: the placeholder
                                            // becomes "0 " and, for yes values, "=0 " becomes "<>0
                                            // ".
                                            if (displayItem.dataType == CalDataType.Boolean)
                                            {
                                                // For example "Flag={_fieldValue}" becomes "Flag=0 "
                                                // and, when the value is yes, "Flag<>0 ".
                                                sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", "0 ");
                                                if (Data.IsYes(sqlValue))
                                                {
                                                    // Only the exact text "=0 " is flipped, so other
                                                    // spacings stay a comparison with 0.
                                                    sqlCheck = sqlCheck.Replace("=0 ", "<>0 ");
                                                }
                                            }
                                            else
                                            {
                                                // Other numbers are substituted unquoted after
                                                // SqlNumberGroom.
                                                sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", Library.Strings.SqlNumberGroom(sqlValue));
                                            }
                                            break;

                                        case Schema.Field.CalDataTypeBase.Date:
                                            // Date lookups first require a valid date in the
                                            // session culture; an invalid date is reported and
                                            // skips the field.
                                            if (!Data.IsDate(sqlValue, false, details.userSession.cultureCode))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DateInvalid") + " " + sqlValue, recordIndex, fieldIdx, rec.tag);
                                                continue;
                                            }
                                            switch (displayItem.dataType)
                                            {
                                                case CalDataType.Date:
                                                    // Date columns are substituted as a quoted formatted
                                                    // date.
                                                    sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", Data.QuoteProtect(Library.Strings.FormatObjectDate(Data.ValDate(sqlValue, false, details.userSession.cultureCode), false), "'"));
                                                    break;

                                                case CalDataType.DateTime:
                                                    // The DateTime is parsed in the session culture
                                                    // before formatting.
                                                    DateTime dt = Data.ValDateTime(sqlValue, false, details.userSession.cultureCode);
                                                    // On MsSQL and MySQL a value with milliseconds keeps
                                                    // them in a yyyy/MM/dd HH:mm:ss.fff literal so the
                                                    // comparison can match the stored value.
                                                    if (dt.Millisecond > 0 && (dataList.displayList.platform == Platform.MsSQL || dataList.displayList.platform == Platform.MySQL))
                                                    {
                                                        sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", Data.QuoteProtect(String.Format("{0:yyyy/MM/dd HH:mm:ss.fff}", dt), "'"));
                                                    }
                                                    else
                                                    {
                                                        sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", Data.QuoteProtect(Library.Strings.FormatObjectDate(dt, false), "'"));
                                                    }
                                                    break;

                                                default:
                                                    // Other date types are parsed as date-times and
                                                    // formatted as a date.
                                                    sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", Data.QuoteProtect(Library.Strings.FormatObjectDate(Data.ValDateTime(sqlValue, false, details.userSession.cultureCode), false), "'"));
                                                    break;
                                            }
                                            break;

                                        default:
                                            // Period columns are converted to their SQL form as in
                                            // the option checks; if the conversion throws, the
                                            // quoted raw value is used instead.
                                            if (displayItem.dataType == CalDataType.Period)
                                            {
                                                // Stays null when ValPeriodSQL throws, which selects
                                                // the quoted fallback below.
                                                string periodSqlValue = null;
                                                try
                                                {
                                                    scaleChar = "";
                                                    if (displayItem.scale != 0)
                                                    {
                                                        try
                                                        {
                                                            scaleChar = ((char)displayItem.scale).ToString();
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    sqlDataType = displayItem.sqlDataType;
                                                    // Integer period columns get the numeric form,
                                                    // others the text form produced by ValPeriodSQL.
                                                    if (sqlDataType == SqlDataType.Integer || sqlDataType == SqlDataType.Integer || sqlDataType == SqlDataType.Integer)
                                                        sqlValue = Data.ValPeriodSQL(false, Data.ValPeriod(sqlValue).ToString(), displayItem.length, scaleChar);
                                                    else
                                                        sqlValue = Data.ValPeriodSQL(true, sqlValue, displayItem.length, scaleChar);
                                                    periodSqlValue = sqlValue;
                                                }
                                                catch
                                                {
                                                }
                                                // The converted period is substituted as returned by
                                                // ValPeriodSQL, the fallback is quoted with single
                                                // quotes.
                                                sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", periodSqlValue ?? Data.QuoteProtect(sqlValue, "'")); 
                                            }
                                            else if (displayItem.realFieldItem != null && displayItem.realFieldItem.dataType == CalDataType.Period)
                                            {
                                                // Display items based on a Period real field use
                                                // that field's scale, SQL type and length for the
                                                // same conversion.
                                                string periodSqlValue = null;
                                                try
                                                {
                                                    scaleChar = "";
                                                    if (displayItem.realFieldItem.scale != 0)
                                                    {
                                                        try
                                                        {
                                                            scaleChar = ((char)displayItem.realFieldItem.scale).ToString();
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    sqlDataType = displayItem.realFieldItem.sqlDataType;
                                                    if (sqlDataType == SqlDataType.Integer || sqlDataType == SqlDataType.Integer || sqlDataType == SqlDataType.Integer)
                                                        sqlValue = Data.ValPeriodSQL(false, Data.ValPeriod(sqlValue).ToString(), displayItem.realFieldItem.length, scaleChar);
                                                    else
                                                        sqlValue = Data.ValPeriodSQL(true, sqlValue, displayItem.realFieldItem.length, scaleChar);
                                                    periodSqlValue = sqlValue;
                                                }
                                                catch
                                                {
                                                }
                                                // Same substitution rule as for direct period
                                                // columns.
                                                sqlCheck = displayItem.sqlValidValueCheck.Replace("{_fieldValue}", periodSqlValue ?? Data.QuoteProtect(sqlValue, "'"));
                                            }
                                            else
                                            {
                                                // Remaining types work on the query text directly,
                                                // with null, empty and nvarchar values handled
                                                // separately.
                                                sqlCheck = displayItem.sqlValidValueCheck;
                                                if (sqlValue == null)
                                                    sqlValue = "<null>";
                                                // Nullable columns with an empty or "<null>" value
                                                // are compared with " is null " instead of a value.
                                                if (displayItem.isNullable)
                                                {
                                                    if (sqlValue.Length == 0 || sqlValue.Equals("<null>"))
                                                    {
                                                        // Only the "={_fieldValue}" and "= {_fieldValue}"
                                                        // spellings are rewritten.
                                                        sqlCheck = sqlCheck.Replace("={_fieldValue}", " is null ");
                                                        sqlCheck = sqlCheck.Replace("= {_fieldValue}", " is null ");
                                                    }
                                                }
                                                // A remaining placeholder receives the value: an
                                                // empty value becomes '', other values are quoted
                                                // with single quotes.
                                                if (sqlCheck.Contains("{_fieldValue}"))
                                                {
                                                    // An empty value gives the literal '' rather than a
                                                    // quoted empty string from QuoteProtect.
                                                    if (sqlValue.Length == 0)
                                                    {
                                                        sqlCheck = sqlCheck.Replace("{_fieldValue}", "''");
                                                    }
                                                    else if (displayList.platform == Platform.MsSQL && displayItem.dataType == CalDataType.String && (displayItem.sqlDataTypeRaw.StartsWith("nvarchar", StringComparison.OrdinalIgnoreCase) || displayItem.sqlDataTypeRaw.StartsWith("nchar", StringComparison.OrdinalIgnoreCase)))
                                                    {
                                                        // On MsSQL, string columns whose raw SQL type starts
                                                        // with nvarchar or nchar get an N prefix on the
                                                        // literal.
                                                        sqlCheck = sqlCheck.Replace("{_fieldValue}", "N" + Data.QuoteProtect(sqlValue, "'"));
                                                    }
                                                    else
                                                    {
                                                        sqlCheck = sqlCheck.Replace("{_fieldValue}", Data.QuoteProtect(sqlValue, "'"));
                                                    }
                                                }

                                                // A query that names the field by its own codePath
                                                // placeholder, with no real field item, gets the
                                                // quoted value there too.
                                                if (sqlCheck.Contains("{" + displayItem.codePath + "}") && displayItem.realFieldItem == null)
                                                {
                                                    if (sqlValue.Equals("<null>"))
                                                    {
                                                        // For a null value the {/codePath} placeholder
                                                        // becomes NuLL before the quoted substitution.
                                                        sqlCheck = sqlCheck.Replace("{/" + displayItem.codePath + "}", "NuLL");
                                                    }
                                                    // The codePath placeholder is replaced by the
                                                    // single-quoted value.
                                                    sqlCheck = sqlCheck.Replace("{" + displayItem.codePath + "}", Data.QuoteProtect(sqlValue, "'"));
                                                    // The query now depends on other fields only if "{/"
                                                    // placeholders remain after this substitution.
                                                    hasHashSetField = sqlCheck.Contains("{/");
                                                    if (!hasHashSetField)
                                                    {
                                                        // Without such placeholders the plain-value cache
                                                        // can be used, exactly as in the earlier cache test.
                                                        if (displayItem.sqlValidValuesCache.Contains("\t" + sqlValue + "\t"))
                                                        {
                                                            if (resolveAllValidValues && Library.Strings.FindBlock("\t" + sqlValue + "\t[", "]\t", ref displayItem.sqlValidValuesCache, out _, out sqlResult))
                                                            {
                                                                field.value = sqlResult;
                                                            }
                                                            continue;
                                                        }
                                                    }
                                                }
                                            }
                                            // Queries still holding {/ or {_ placeholders need the
                                            // row's SQL values, which are populated once per
                                            // record and then resolved into the template.
                                            if (sqlCheck.Contains("{/") || sqlCheck.Contains("{_"))
                                            {
                                                // ValidateBasicPopulateSqlValues runs at most once
                                                // per record, guarded by sqlValuesPopulated.
                                                if (!sqlValuesPopulated)
                                                {
                                                    sqlValuesPopulated = true;
                                                    ValidateBasicPopulateSqlValues(userSessionID, recordIndex, details, rec, dataList, resolver, ref statusList);
                                                }
                                                // _ResolveTemplateBuffer replaces the remaining
                                                // placeholders in sqlCheck using the populated
                                                // values.
                                                _ResolveTemplateBuffer(ref sqlCheck, resolver, userSessionItem, displayList, dataList, recordIndex, statusList);
                                            }
                                            break;
                                    }

                                    // For the MsSQLMDF platform an empty-string comparison is
                                    // turned into a single-space comparison.
                                    if (dataList.displayList.platform == Platform.MsSQLMDF)
                                    {
                                        sqlCheck = sqlCheck.Replace("=''", "=' '");
                                    }

                                    // The valid-table name replaces {_Table.Alias}; a
                                    // parenthesised source gets a new line with "XXX" appended
                                    // after it.
                                    var decisionBasedOnTable = displayItem.sqlValidTableName;
                                    // GroomWhiteSpace is applied before testing the parentheses,
                                    // so surrounding white space does not matter.
                                    if (decisionBasedOnTable.GroomWhiteSpace().StartsWith("(") && decisionBasedOnTable.GroomWhiteSpace().EndsWith(")"))
                                    {
                                        decisionBasedOnTable += "\r\nXXX";
                                    }
                                    // The alias placeholder is only replaced when present.
                                    if (sqlCheck.Contains("{_Table.Alias}"))
                                        sqlCheck = sqlCheck.Replace("{_Table.Alias}", decisionBasedOnTable);

                                    // The query is parsed by the resolver before it runs;
                                    // placeholders it leaves behind are resolved below.
                                    resolver.Parse(ref sqlCheck);
                                    try
                                    {
                                        // A "select maX(" written with this exact casing is turned
                                        // into "select (", removing the aggregate.
                                        if (sqlCheck.Contains("select maX("))
                                        {
                                            sqlCheck = sqlCheck.Replace("select maX(", "select (");
                                        }
                                        // A second placeholder pass: placeholders left after Parse
                                        // are resolved from the row values, populating them first
                                        // if still needed.
                                        if (sqlCheck.Contains("{/") || sqlCheck.Contains("{_"))
                                        {
                                            if (!sqlValuesPopulated)
                                            {
                                                sqlValuesPopulated = true;
                                                ValidateBasicPopulateSqlValues(userSessionID, recordIndex, details, rec, dataList, resolver, ref statusList);
                                            }
                                            _ResolveTemplateBuffer(ref sqlCheck, resolver, userSessionItem, displayList, dataList, recordIndex, statusList);
                                            // Remaining {_...} placeholders are row number, row
                                            // count and writeback option values.
                                            if (sqlCheck.Contains("{_"))
                                            {
                                                // Row numbers are one-based, so the first record
                                                // (index 0) gives 1.
                                                if (sqlCheck.Contains("{_RowNumber}"))
                                                {
                                                    // The replacement is the string form of recordIndex
                                                    // + 1.
                                                    sqlCheck = sqlCheck.Replace("{_RowNumber}", (recordIndex + 1).ToString());
                                                }
                                                if (sqlCheck.Contains("{_RowCount}"))
                                                {
                                                    sqlCheck = sqlCheck.Replace("{_RowCount}", dataList.records.Count.ToString());
                                                }
                                                // {_Writeback. placeholders are filled from the data
                                                // list options by WritebackOptionsResolve.
                                                if (sqlCheck.Contains("{_Writeback."))
                                                {
                                                    WritebackOptionsResolve(dataList, dataList.displayList, ref sqlCheck);
                                                }
                                            }
                                        }

                                        #region - resolve cache hash for field -
                                        // For row-dependent queries the cache key is the SHA1 of
                                        // the final SQL, so identical resolved queries are run
                                        // only once per display item.
                                        if (hasHashSetField)
                                        {
                                            // condValue keeps the hash for both the lookup and the
                                            // cache entries added below.
                                            condValue = Data.HashSHA1(sqlCheck);
                                            if (displayItem.sqlValidValuesCache.Contains("\t" + condValue + "\t"))
                                            {
                                                // A cached hash skips the query; with resolve-all
                                                // the stored result is copied into the field.
                                                if (resolveAllValidValues)
                                                {
                                                    if (Library.Strings.FindBlock("\t" + condValue + "\t[", "]\t", ref displayItem.sqlValidValuesCache, out _, out sqlResult))
                                                    {
                                                        field.value = sqlResult;
                                                    }
                                                }
                                                // A cache hit ends this field's checks.
                                                continue;
                                            }
                                        }
                                        #endregion

                                        // An empty or null value in a column that may be null and
                                        // is not required, either on the item itself or on its
                                        // real field, is accepted without a query and cached.
                                        if (((sqlValue == null) || (sqlValue.Length == 0) || (sqlValue.Equals("<null>"))) && ((displayItem.isNullable && !displayItem.isValueRequired && displayItem.realFieldItem == null) || (displayItem.realFieldItem != null && displayItem.realFieldItem.isNullable && !displayItem.realFieldItem.isValueRequired)))
                                        {
                                            if (hasHashSetField)
                                            {
                                                displayItem.sqlValidValuesCache += "\t" + condValue + "\t";
                                            }
                                            else
                                            {
                                                if (sqlValue == null)
                                                    sqlValue = "<null>";
                                                displayItem.sqlValidValuesCache += "\t" + sqlValue + "\t";
                                            }
                                        }
                                        else
                                        {
                                            // The query runs on the lookup connection; at least
                                            // one row means the value is valid.
                                            data = Access.DataReaderOpen(connDW, sqlCheck);

                                            // No row is not always an error: nullable empty real
                                            // fields, Period zero values and calculated real
                                            // fields can be accepted.
                                            if (!data.Read())
                                            {
                                                // The error branch is entered unless the real field
                                                // is nullable and the value is blank or "<null>",
                                                // and a Period value of "0" is also excluded.
                                                if (displayItem.realFieldItem == null || !displayItem.realFieldItem.isNullable || (sqlValue.Trim().Length != 0 && !(sqlValue.Trim().Equals("<null>"))) && (displayItem.dataType != CalDataType.Period || !(sqlValue.Equals("0"))))
                                                {
                                                    if (displayItem.realFieldItem == null || !(displayItem.realFieldItem.sqlFieldName.Contains("/*<WritebackCalc>*/ ")) || displayItem.realFieldItem.isValueRequired)
                                                    {
                                                        // An empty, non-required value is only reported for
                                                        // a non-nullable integer real field whose SQL name
                                                        // contains "_ID]".
                                                        if (sqlValue.Length == 0 && !displayItem.isValueRequired)
                                                        {
                                                            // All three real-field conditions must hold for the
                                                            // empty value to be reported.
                                                            if (!displayItem.isNullable && displayItem.realFieldItem!=null && displayItem.realFieldItem.dataType == CalDataType.Integer && displayItem.realFieldItem.sqlFieldName.Contains("_ID]"))
                                                            {
                                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueIsInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueIsInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                                        }
                                                    }
                                                }
                                                // The checked value, or the hash of the query, is
                                                // cached even when no row was found, so later
                                                // records with the same value skip the query.
                                                if (hasHashSetField)
                                                {
                                                    displayItem.sqlValidValuesCache += "\t" + condValue + "\t";
                                                }
                                                else
                                                {
                                                    displayItem.sqlValidValuesCache += "\t" + sqlValue + "\t";
                                                }
                                            }
                                            else
                                            {
                                                // Successful values are cached the same way.
                                                if (hasHashSetField)
                                                {
                                                    displayItem.sqlValidValuesCache += "\t" + condValue + "\t";
                                                }
                                                else
                                                {
                                                    displayItem.sqlValidValuesCache += "\t" + sqlValue + "\t";
                                                }
                                                // With resolve-all, the first column of the returned
                                                // row is stored in brackets after the cached value
                                                // and becomes the field value.
                                                if (resolveAllValidValues)
                                                {
                                                    try
                                                    {
                                                        // Stored as "[result]\t" right after the "\tvalue\t"
                                                        // entry, which is the form FindBlock searches for.
                                                        displayItem.sqlValidValuesCache += "[" + Library.Strings.FormatObject(data.GetValue(0)) + "]\t";
                                                        field.value = Library.Strings.FormatObject(data.GetValue(0));
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            // The reader is closed after every query so the shared
                                            // connection can run the next lookup.
                                            Access.DataReaderClose(connDW, data);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failing query closes the reader and is reported as an
                                        // invalid value with the exception message.
                                        Access.DataReaderClose(connDW, data);

                                        // Only the PerformanceTester application also gets the
                                        // failing SQL text.
                                        if (App.ID == App.AppID.PerformanceTester)
                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sqlValue) + "\n" + ex.Message + "\n" + sqlCheck, recordIndex, fieldIdx, rec.tag);
                                        else
                                            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sqlValue) + "\n" + ex.Message, recordIndex, fieldIdx, rec.tag);
                                    }

                                    // In the PerformanceTester application, more than 200 status
                                    // items stop validation early with false after the general
                                    // message check.
                                    if (App.ID == App.AppID.PerformanceTester && (statusList != null))
                                    {
                                        // Checked after every lookup, so at most one more error is
                                        // added past the limit per field.
                                        if (statusList.items.Count > 200)
                                        {
                                            _GeneralErrorMessageCheck(displayList, statusList, ignoreRowsErrorsAndCommit);
                                            return false;
                                        }
                                    }
                                }
                                else if (!displayItem.isNullable || (sqlValue != null && !sqlValue.Equals("<null>")))
                                {
                                    // Fields without a lookup query are checked by data type,
                                    // except nullable fields whose value is null or "<null>".
                                    switch (displayItem.dataType)
                                    {
                                        case CalDataType.String:
                                            // Strings longer than the declared length are
                                            // reported; a length of 0 means no limit.
                                            if (displayItem.length > 0 && sqlValue.Length > displayItem.length)
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueExceedMaximumLength", displayItem.length.ToString()), recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;

                                        case CalDataType.Integer:
                                        case CalDataType.Currency:
                                        case CalDataType.Decimal:
                                            // Numbers pass when numeric, when an identity is blank
                                            // or "-1", or when a nullable value is blank.
                                            if ((displayItem.isIdentity && (sqlValue.Trim().Length == 0 || sqlValue.Trim().Equals("-1"))) || (displayItem.isNullable && sqlValue.Trim().Length == 0) || Data.IsNumeric(sqlValue))
                                            {
                                                break;
                                            }
                                            // A Field_YesNo icon switches the message to the
                                            // mandatory text.
                                            if (displayItem.iconKey != null && displayItem.iconKey.Equals("Field_YesNo"))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            else if (!displayItem.sqlFieldName.Contains("<WritebackCalc>") || displayItem.isWritebackField)
                                            {
                                                // Non-numeric values are reported unless the column
                                                // is a <WritebackCalc> column that is not itself a
                                                // writeback field.
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DataValueInvalidNumber", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;

                                        case CalDataType.Percentage:
                                            // Percentages and GUIDs must be valid unless nullable
                                            // and blank.
                                            if (!(displayItem.isNullable && sqlValue.Trim().Length == 0) && !Data.IsNumeric(sqlValue))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("FilterValueInvalidPercentage", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;

                                        case CalDataType.Boolean:
                                            // Boolean values must be accepted by IsYesNo unless
                                            // nullable and blank.
                                            if (!(displayItem.isNullable && sqlValue.Trim().Length == 0) && !Data.IsYesNo(sqlValue))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("FilterValueInvalidYesNo", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;

                                        case CalDataType.Date:
                                        case CalDataType.DateTime:
                                            // A blank nullable date needs no checks.
                                            if (displayItem.isNullable && sqlValue.Trim().Length == 0)
                                            {
                                                break;
                                            }
                                            // "DATE" expressions are checked through the shared
                                            // resolver; the resolved value is not stored.
                                            if (sqlValue.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
                                            {
                                                // DateTime columns keep the time part and resolve as
                                                // UTC, other date columns do not resolve as UTC.
                                                if (!resolverDates.Calculate(sqlValue, true, details.userSession.cultureCode, displayItem.dataType == CalDataType.DateTime))
                                                {
                                                    ValidationBasicError(dataList, displayItem, statusList, resolverDates.errorMessage, recordIndex, fieldIdx, rec.tag);
                                                }
                                            }
                                            else if (!Data.IsDate(sqlValue, false, details.userSession.cultureCode))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DateInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            // Date and range checks depend on the raw SQL type:
                                            // datetime2, datetimeoffset and date columns skip the
                                            // range check.
                                            if (displayItem.sqlDataTypeRaw.StartsWith("datetime2", StringComparison.OrdinalIgnoreCase) || displayItem.sqlDataTypeRaw.StartsWith("datetimeoffset", StringComparison.OrdinalIgnoreCase))
                                            {
                                                break;
                                            }
                                            // smalldatetime columns accept only years 1900 to
                                            // 2079.
                                            if (displayItem.sqlDataTypeRaw.StartsWith("smalldate", StringComparison.OrdinalIgnoreCase))
                                            {
                                                // This parse uses ValDateTime without the session
                                                // culture.
                                                DateTime smallDate = Data.ValDateTime(sqlValue);
                                                // For example year 2080 is reported with the range
                                                // "1900..2079" appended to the message.
                                                if (smallDate.Year < 1900 || smallDate.Year > 2079)
                                                {
                                                    ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DateInvalid", sqlValue) + " 1900..2079", recordIndex, fieldIdx, rec.tag);
                                                }
                                                break;
                                            }
                                            // A plain date column ends the checks here.
                                            if (displayItem.sqlDataTypeRaw.Equals("date", StringComparison.OrdinalIgnoreCase))
                                            {
                                                break;
                                            }
                                            // Other date columns are parsed in the session culture
                                            // and must fall within years 1753 to 9999.
                                            DateTime sqlDate = Data.ValDateTime(sqlValue, false, details.userSession.cultureCode);
                                            // For example year 1700 is reported with the range
                                            // "1753..9999".
                                            if (sqlDate.Year < 1753 || sqlDate.Year > 9999)
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("DateInvalid", sqlValue) + " 1753..9999", recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;

                                        case CalDataType.Time:
                                            // Times pass when nullable and blank, when they start
                                            // with "DATE", or when IsTime accepts them.
                                            if (!(displayItem.isNullable && sqlValue.Trim().Length == 0) && !sqlValue.StartsWith("DATE", StringComparison.OrdinalIgnoreCase) && !Data.IsTime(Library.Strings.FormatObject(sqlValue), details.userSession.cultureCode))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("TimeInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;

                                        case CalDataType.Period:
                                            // Periods pass when nullable and blank, when IsPeriod
                                            // accepts them, or when they are "PERIOD" expressions.
                                            if (!(displayItem.isNullable && sqlValue.Trim().Length == 0) && !Data.IsPeriod(sqlValue) && !sqlValue.StartsWith("PERIOD", StringComparison.OrdinalIgnoreCase))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("PeriodInvalid", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;

                                        case CalDataType.GUID:
                                            // GUIDs must be accepted by IsGuid unless nullable and
                                            // blank.
                                            if (!(displayItem.isNullable && sqlValue.Trim().Length == 0) && !Data.IsGuid(sqlValue))
                                            {
                                                ValidationBasicError(dataList, displayItem, statusList, LanguageTextGet("FilterValueInvalidGUID", sqlValue), recordIndex, fieldIdx, rec.tag);
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    // After all fields, the record lock condition is filled with this record's
                    // values and evaluated; a true result marks the record as locked.
                    if (hasHashSet)
                    {
                        // Each record starts from the same template, so substitutions never leak
                        // between records.
                        string recLockCond = hashSetPlain;
                        string lockItemCode = "";
                        try
                        {
                            // First pass: placeholders named by codePath; codePath starts with
                            // "/", so "/Status" fills "{/Status}".
                            for (int fieldIdx2 = 0; fieldIdx2 < rec.fields.Count; fieldIdx2++)
                            {
                                // Stops early once no "{/" placeholders remain.
                                if (!(recLockCond.Contains("{/")))
                                    break;
                                field = rec.fields[fieldIdx2];
                                int displayItemIdx = fieldIdx2;
                                displayItem = displayList.items[displayItemIdx];
                                // The placeholder text is "{" + codePath + "}".
                                lockItemCode = "{" + displayItem.codePath + "}";
                                if (recLockCond.Contains(lockItemCode))
                                {
                                    string value = Library.Strings.FormatObject(field.value);
                                    // A placeholder already inside double or single quotes, or
                                    // belonging to a number column, receives the raw value.
                                    if (recLockCond.Contains("\"" + lockItemCode + "\""))
                                    {
                                        recLockCond = recLockCond.Replace(lockItemCode, value);
                                    }
                                    else if (recLockCond.Contains("'" + lockItemCode + "'"))
                                    {
                                        recLockCond = recLockCond.Replace(lockItemCode, value);
                                    }
                                    else if (displayItem.dataTypeBase == CalDataTypeBase.Number)
                                    {
                                        recLockCond = recLockCond.Replace(lockItemCode, value);
                                    }
                                    else
                                    {
                                        // Other values are wrapped by QuoteProtect with a double
                                        // quote.
                                        recLockCond = recLockCond.Replace(lockItemCode, Data.QuoteProtect(value, "\""));
                                    }
                                }
                            }
                            // Second pass: placeholders that remain are matched by the trimmed
                            // display description, as "{/" + description + "}".
                            if (recLockCond.Contains("{/"))
                            {
                                for (int fieldIdx2 = 0; fieldIdx2 < rec.fields.Count; fieldIdx2++)
                                {
                                    if (!(recLockCond.Contains("{/")))
                                        break;
                                    field = rec.fields[fieldIdx2];
                                    int displayItemIdx = fieldIdx2;
                                    displayItem = displayList.items[displayItemIdx];
                                    // Same quoting rules as in the first pass.
                                    lockItemCode = "{/" + displayItem.description.Trim() + "}";
                                    if (recLockCond.Contains(lockItemCode))
                                    {
                                        string value = Library.Strings.FormatObject(field.value);
                                        if (recLockCond.Contains("\"" + lockItemCode + "\""))
                                        {
                                            recLockCond = recLockCond.Replace(lockItemCode, value);
                                        }
                                        else if (recLockCond.Contains("'" + lockItemCode + "'"))
                                        {
                                            recLockCond = recLockCond.Replace(lockItemCode, value);
                                        }
                                        else if (displayItem.dataTypeBase == CalDataTypeBase.Number)
                                        {
                                            recLockCond = recLockCond.Replace(lockItemCode, value);
                                        }
                                        else
                                        {
                                            recLockCond = recLockCond.Replace(lockItemCode, Data.QuoteProtect(value, "\""));
                                        }
                                    }
                                }
                            }

                            try
                            {
                                // A condition evaluating to true reports ItemLocked for the
                                // record; evaluation errors are reported as a datamodel error
                                // showing the condition.
                                if (resolver.ParseCondition(recLockCond))
                                {
                                    ValidationBasicError(dataList, null, statusList, LanguageTextGet("ItemLocked"), 0, 0, rec.tag);
                                }
                            }
                            catch
                            {
                                // The failing condition text is included to locate the datamodel
                                // problem.
                                ValidationBasicError(dataList, null, statusList, "Datamodel error resolving conditional record lock\r\n" + recLockCond, 0, 0, rec.tag);
                            }
                        }
                        catch
                        {
                        }
                    }
                    // With breakOnFirstRowError, processing stops after the first record that
                    // leaves any status item.
                    if (statusList.items.Count > 0 && dataList.options.breakOnFirstRowError)
                    {
                        break;
                    }
                }

                #region - resolve extra lines to header template -
                // Header/line batches are regrouped: header records are dropped, each line takes
                // the header columns of the header before it, and commit records are kept as they
                // are.
                if (hasRecordTypes)
                {

                    // The new list replaces dataList.records at the end, so callers see only
                    // commit and line records.
                    List<DataRecordItem> records = new List<DataRecordItem>();
                    DataRecordItem recordHeader;
                    DataRecordItem recordHeaderCheck = null;
                    // foundHeader is true only for the first line after a header.
                    bool foundHeader = false;
                    var recCount = dataList.records.Count;
                    for (int recIdx = 0; recIdx < recCount; recIdx++)
                    {
                        recordHeader = dataList.records[recIdx];
                        // Commit records are kept unchanged.
                        if (recordHeader.fields[recTypeCol].value.Equals("C"))
                        {
                            records.Add(recordHeader);
                        }
                        else if (recordHeader.fields[recTypeCol].value.Equals("H"))
                        {
                            // A header is only remembered, not added.
                            recordHeaderCheck = recordHeader;
                            foundHeader = true;
                        }
                        else
                        {
                            // A line before any header is reported and dropped.
                            if (recordHeaderCheck == null)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Check the header/line Record Type column.  Expecting a Header instead of a line at Record Index " + (recIdx + 1).ToString());
                                continue;
                            }

                            // Copies every column before lineStartCol, including the type column,
                            // from the header; for H, L, L, C the two lines get the header values
                            // and C stays.
                            for (int idx = 0; idx < lineStartCol; idx++)
                            {
                                recordHeader.fields[idx].value = recordHeaderCheck.fields[idx].value;
                            }
                            // Only the first line after a header keeps the copied type value;
                            // later lines get an empty type, so in H, L, L the second line's type
                            // is "".
                            if (!foundHeader)
                            {
                                recordHeader.fields[recTypeCol].value = "";
                            }
                            // Reset so that later lines of the same header are not treated as the
                            // first.
                            foundHeader = false;
                            records.Add(recordHeader);
                        }
                    }

                    // The regrouped list replaces the records of the data list.
                    dataList.records = records;
                }
                #endregion

                #region - mark item for unmapped columns -
                // When columns were unmapped, the table must still be identifiable by a mapped
                // identity or unique key.
                if (hasItemUnmapped==true)
                {
                    bool hasIdentity = false;
                    bool isIdentityUnmapped = false;
                    bool hasUnique = false;
                    bool isUniqueUnmapped = false;
                    // Flags tables of the System product whose code starts with FM; such a table's
                    // unmapped /SubCode column is not counted as an unmapped unique key.
                    var isReadOnlyTableSystemFmDemo = (displayList.queryItem != null) && displayList.queryItem.productCode.Equals("System") && displayList.tableCode.StartsWith("FM");
                    foreach (var disp2 in displayList.items)
                    {
                        // Records whether an identity exists and whether it is unmapped; unique
                        // columns are checked the same way.
                        if (disp2.isIdentity)
                        {
                            hasIdentity = true;
                            if (disp2.isUnmapped)
                            {
                                isIdentityUnmapped = true;
                            }
                        }
                        else if (disp2.isUnique)
                        {
                            hasUnique = true;
                            if (disp2.isUnmapped)
                            {
                                if (isReadOnlyTableSystemFmDemo && disp2.codePath.Equals("/SubCode"))
                                {
                                    // the table does not have unique fields except for subcode which is unmapped, ignore for demo version differances
                                }
                                else
                                {
                                    isUniqueUnmapped = true;
                                }
                            }
                        }
                        // A mapped identity is enough to identify records, so the scan stops
                        // there.
                        if (hasIdentity && !isIdentityUnmapped)
                        {
                            break;
                        }
                    }

                    // The key checks are skipped when the table has an active writeback pre- or
                    // post-process, which may handle the update itself.
                    if (details.table == null || details.table.writeback.onPreProcess==null || !details.table.writeback.onPreProcess.Active())
                    {
                        if (details.table == null || details.table.writeback.onPostProcess==null || !details.table.writeback.onPostProcess.Active())
                        {
                            // An error is added when both the identity and a unique key are
                            // unmapped, or when the table has neither.
                            if (isIdentityUnmapped & isUniqueUnmapped)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "When updating records either the unique fields or the identity must always be set", recordIndex, 0, null);
                            }
                            else if (!hasIdentity && !hasUnique)
                            {
                                StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Only tables with unique fields or an identity can be updated", recordIndex, 0, null);
                            }
                        }
                    }
                }
                #endregion

                // _GeneralErrorMessageCheck runs once on the final status list, with
                // ignoreRowsErrorsAndCommit.
                _GeneralErrorMessageCheck(displayList, statusList, ignoreRowsErrorsAndCommit);

                // The result is true only when no status items were recorded.
                return (statusList.items.Count == 0);
            }
            catch (Exception e)
            {
                // Unexpected errors are logged with the class and method name and the one-based
                // record index, then added as an InternalError status.
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\nRecord Index " + (recordIndex + 1).ToString());
                StatusErrorAdd(dataList, statusList, StatusItem.Category.InternalError, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " " + e.Message + "\r\nRecord Index " + (recordIndex + 1).ToString());
                return false;
            }
            finally
            {
                // The lookup connection is closed on every exit path, including the early returns.
                Access.ConnectionClose(connDW);
            }
        }
    }
}
