using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Text;

namespace galrarix.WriteBack
{
    /// <summary>
    /// Functions which support the writing and transfer data to third party applications.
    /// </summary>
    public partial class Generic
    {
        /// <summary>
        /// Resolves a field's configured default value into the text shown in the edit form. An
        /// empty input returns an empty string, and the resolver is not called for it.
        /// </summary>
        public string _DisplayFieldDefaltValueResolve(string defaultValue, bool visible, galrarix.Library.Resolver resolver)
        {
            if (defaultValue.Length == 0)
            {
                 return "";
            }

            // Only values holding a brace or "##" go through the resolver, so plain literal
            // defaults come back unchanged apart from the expression step below.
            if (defaultValue.Contains("{") || defaultValue.Contains("##"))
            {
                // The "{_f" and "{/" sequences are swapped for "~" before parsing so the resolver
                // leaves them alone. They are swapped back after parsing, so these two forms reach
                // the form with their brace intact.
                defaultValue = defaultValue.Replace("{_f", "~_f");
                defaultValue = defaultValue.Replace("{/", "~/");

                resolver.Parse(ref defaultValue);
                // Whitespace is groomed and trimmed after parsing, because tags that resolve to
                // nothing can leave runs of blanks or leading and trailing spaces.
                defaultValue = galrarix.Library.Strings.GroomWhiteSpace(defaultValue,true).Trim();

                // The swap back must come after GroomWhiteSpace and Trim, so it sees the same text
                // those calls produced.
                defaultValue = defaultValue.Replace("~_f", "{_f");
                defaultValue = defaultValue.Replace("~/", "{/");
            }

            /**
             * WL-* 69852 SQL Display Field - FieldDefaultDisplayParam 
             */
            if ((visible) && (defaultValue.Trim().StartsWith("_Expression(")))
            {
                // Expressions are evaluated only for visible fields. A hidden field keeps the raw
                // "_Expression(" text as its default.
                string expression = defaultValue.Trim();
                int row = 0;

                // There is no data list, status list, row or column here, so nulls and zeros are
                // passed. The row counter is a throwaway local.
                _ResolveExpression(ref expression, resolver, null, null, 0, 0, null, ref row);

                defaultValue = expression;
            }

            return defaultValue;
        }

        /// <summary>
        /// Copies a schema field into the display item used by the write-back form. This sets its
        /// type information, mandatory flag, visibility, default value, SQL naming, validation
        /// rule, lookup list and read-only state. Later steps read values set by earlier ones, so
        /// the order of the blocks matters.
        /// </summary>
        public void _DisplayFieldTransfer(galrarix.Library.Resolver resolver, ref galrarix.Types.Writeback.DisplayItem displayItem, galrarix.Schema.Field.Item fieldItem)
        {
            galrarix.Types.Field.Item transferItem;
            /**
             * WB column format before Q3 2023
             */
            fieldItem.Transfer(resolver, out transferItem, true);
            // Identity, description and type information come from the transferred copy rather
            // than from fieldItem itself.
            displayItem.category = galrarix.Types.Writeback.DisplayItem.Category.Field;
            displayItem.ID = transferItem.ID;
            displayItem.codePath = transferItem.codePath;
            displayItem.description = transferItem.description;
            displayItem.descriptionExt = transferItem.descriptionExt;
            displayItem.dataType = transferItem.dataType;
            displayItem.dataTypeBase = transferItem.dataTypeBase;
            /**
             * Data Write back column "isNullable" returns Boolean for True If the SQL for the field is Null or Nullable and False otherwise "isMandatory" returns Boolean for True or False if the Behaviour/Filter/Mandatory is True or False Respectivly.
             * 
             * Bug Fix: The Writeback Table parameter excludes Manadory fields without a default value from the insert SQL, and passes the value as <NONE>.
             */
            displayItem.isMandatory = (transferItem.behaviour.filter.mandatory == galrarix.Schema.Field.FilterMandatory.Always | transferItem.behaviour.filter.mandatory == galrarix.Schema.Field.FilterMandatory.AlwaysWithValidation);

            // Any null product, table or code in this check throws. The empty catch then leaves
            // isMandatory as it was computed above.
            try
            {
                // A mandatory "Q" field is made optional only when its SQL column is nullable and
                // it belongs to an "FM" table of the "System" product. The product code is
                // compared without regard to case, but the "FM" and "Q" prefixes are
                // case-sensitive.
                if ( ((displayItem.isMandatory) && (fieldItem.code.StartsWith("Q"))) && ((fieldItem.sql.isNullable & (resolver._productItem.code.Equals("System", StringComparison.OrdinalIgnoreCase) & resolver._tableItem.code.StartsWith("FM")))))
                {
                    displayItem.isMandatory = false;
                }
            }
            catch
            {
            }

            /**
             * Data Write back "defaultValue" column can return (as a Default Value)
             *     1] Field/Behaviour/Filter value, 
             *     2] <alias>* filter value
             *     3] "Default Value"
             *     4] <NONE>. 
             *     NOTE: prior to 24Q3 <alias>* was not defined hence asterix case statements "*isMandatory" and "*defaultValue" functionality does not exist.
             */
            displayItem.visible = fieldItem.visible;
            // An empty suppress condition leaves the schema's visible flag unchanged.
            if (fieldItem.behaviour.suppressCondition.Length > 0)
            {
                // If the condition fails to parse, a warning is logged and visibility keeps
                // whatever value it had before.
                try
                {
                    /**
                     * "{?Filter.Mode}=""Writeback""" mean that the Filter.Mode would =="Writeback"
                     * "{?Filter.Mode}=""<>Writeback""" mean that the Filter.Mode would <>"Writeback", that means false. Data Write has already been put into writeback mode so this statement becomes redundant
                     */
                    if (fieldItem.behaviour.suppressCondition.Equals("{?Filter.Mode}=\"Writeback\""))
                    {
                        displayItem.visible = false;
                    }
                    else if (fieldItem.behaviour.suppressCondition.Equals("{?Filter.Mode}<>\"Writeback\""))
                    {
                        displayItem.visible = true;
                    }
                    else
                    {
                        // Any other condition is parsed as a whole. A true result hides the field,
                        // and a false result never makes a schema-hidden field visible.
                        string condition = fieldItem.behaviour.suppressCondition;
                        // "{+" state blocks are expanded only when a web channel URL is set.
                        // Without one, the condition goes to ParseCondition with those blocks
                        // still in it.
                        if (resolver.webChannelUrl != null && resolver.webChannelUrl.Length > 0 && condition.Contains("{+"))
                        {
                            resolver.ParseStateValueBlock(ref condition, false);
                        }
                        if (resolver.ParseCondition(condition))
                        {
                            displayItem.visible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The code path is logged so the faulty suppress condition can be traced back
                    // to its field.
                    galrarix.Debug.Log.Warning(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Code Path:" + displayItem.codePath + "\r\n" + ex.Message);
                }
            }
            /**
             * WL-63477 - Field made UI only in WB column output mode 2.
             */
            bool identityPlaceholder = false;
            if ((displayItem.visible == false) && (fieldItem.sql.isIdentity == true) && (transferItem.behaviour.filter.defaultValue1.Length == 0) && displayItem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
            {
                // This "-1" placeholder for hidden numeric identity fields is kept, and the
                // default value assignment below is skipped for it.
                displayItem.defaultValue = "-1";
                identityPlaceholder = true;
            }

            /**
            * Bug fix: set the default value last to allow expressions __Platform **
            * Integration error
            */
            if (!identityPlaceholder)
            {
                displayItem.defaultValue = transferItem.behaviour.filter.defaultValue1;
            }

            //code for processing the displayItem.defaultValue is in _DisplayFieldDefaltValueResolve()
            if (displayItem.defaultValue.Length > 0)
            {
                // "<ALL>" is a filter wildcard and not a usable value, so it becomes an empty
                // default. Only trailing spaces are ignored in this comparison.
                if (displayItem.defaultValue.TrimEnd().Equals("<ALL>"))
                {
                    displayItem.defaultValue = "";
                }
                else
                {
                    // Visibility has already been settled at this point, and the resolver uses it
                    // to decide whether to evaluate an _Expression default.
                    displayItem.defaultValue = _DisplayFieldDefaltValueResolve(displayItem.defaultValue, displayItem.visible, resolver);
                }
            }

            displayItem.iconKey = transferItem.iconKey;
            displayItem.length = fieldItem.sql.length;
            displayItem.scale = fieldItem.sql.scale;
            // The scale is forced to 0 for DateTime. When the schema comment is exactly one
            // character, that digit's value is used as the scale instead. For example,
            // a comment of "3" gives a scale of 3.
            if (displayItem.dataType == galrarix.Schema.Field.CalDataType.DateTime)
            {
                //force scale to 0, times will cause overfetching of result set as the decimal point does not get tranferred to it (DateTime and Date columns alwasy have a scale of zero otherwise)
                displayItem.scale = 0;
                //enable use of scale to spectify thre date time format
                if (fieldItem.comment.Length == 1)
                {
                    displayItem.scale = fieldItem.comment[0] - '0';
                }
            }
            // isIdentity is assigned here. The identity check above reads fieldItem.sql directly.
            displayItem.isNullable = fieldItem.sql.isNullable;
            displayItem.isUnique = fieldItem.isUnique;
            displayItem.isIdentity = fieldItem.sql.isIdentity;
            displayItem.isWritebackField = fieldItem.behaviour.allowWriteBack;
            displayItem.ordinal = fieldItem.sql.orginal.ordinal;
            displayItem.sqlDataType = fieldItem.sql.dataType;
            displayItem.sqlDataTypeRaw = fieldItem.sql.orginal.dataType.Trim();
            displayItem.sqlFieldName = fieldItem.sql.name;

            // Only SQL names that still contain "{?" tags get the fixed substitutions below. Any
            // other tags are left for resolver.Parse further down.
            if (displayItem.sqlFieldName.Contains("{?"))
            {
                /** 
                 * This only affects query fields which are not saved with *.q4 schema filled in, its a last saved code. 
                 */
                if (displayItem.sqlFieldName.Contains("{?SQL."))
                {
                    // The name is resolved as if it were in the write-back section: the Writeback
                    // flag becomes 1, and the Select, Where, GroupBy and TestMode flags become 0.
                    displayItem.sqlFieldName = displayItem.sqlFieldName.Replace("{?SQL.Section.Writeback}", "1");
                    displayItem.sqlFieldName = displayItem.sqlFieldName.Replace("{?SQL.Section.Select}", "0");
                    displayItem.sqlFieldName = displayItem.sqlFieldName.Replace("{?SQL.Section.Where}", "0");
                    displayItem.sqlFieldName = displayItem.sqlFieldName.Replace("{?SQL.Section.GroupBy}", "0");
                    displayItem.sqlFieldName = displayItem.sqlFieldName.Replace("{?SQL.TestMode}", "0");
                }
                if (displayItem.sqlFieldName.Contains("{?Output."))
                {
                    // The output mode is set to the quoted literal "None" so that conditions
                    // comparing against a string still form valid expressions.
                    displayItem.sqlFieldName = displayItem.sqlFieldName.Replace("{?Output.Mode}", "\"None\"");
                }
            }
            /**
             * q4 schema filled in schema but field name contains {_Table.Alias}., just remove it. 
             */
            if (displayItem.sqlFieldName.Contains("{_Table.Alias}."))
            {
                // The table alias prefix is removed, so the write-back name is a bare column name.
                displayItem.sqlFieldName = displayItem.sqlFieldName.Replace("{_Table.Alias}.", "");
            }

            // The resolver runs after the fixed substitutions, so it never sees the SQL section
            // tags that were replaced above.
            resolver.Parse(ref displayItem.sqlFieldName);
            displayItem.validationMethod = fieldItem.behaviour.filter.validationMethod;
            // The buffer is trimmed before it is parsed. An empty or whitespace-only buffer skips
            // the resolver entirely.
            displayItem.validationBuffer = fieldItem.behaviour.filter.validationBuffer.Trim();

            if (displayItem.validationBuffer.Length > 0)
            {
                resolver.Parse(ref displayItem.validationBuffer);
            }

            // The lookup list is built from the raw filter buffer, not from the resolved
            // displayItem.validationBuffer. The load result and errorText are ignored, so a failed
            // load gives a partial or empty list.
            if (fieldItem.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.ValueList)
            {
                galrarix.Schema.Field.ValueList.List list = new galrarix.Schema.Field.ValueList.List();//valuelist
                string errorText;
                list.Load(fieldItem.behaviour.filter.validationBuffer, resolver, true, out errorText);

                /**
                 * Data WB format: Pipe delimited string of valid input values. - Code & description are the same.
                 * Allow for the the defaultValue not being in the valuelist yet still be valid
                 */
                bool isInList = false;
                // isInList does not stop the loop early. Every item is still added to the lookup
                // list.
                foreach (galrarix.Schema.Field.ValueList.Item item in list.items)
                {
                    // The default counts as present if it matches either the code or the
                    // description, ignoring case and surrounding spaces.
                    if (displayItem.defaultValue.Trim().Equals(item.code, StringComparison.OrdinalIgnoreCase) || displayItem.defaultValue.Trim().Equals(item.description, StringComparison.OrdinalIgnoreCase))
                    {
                        isInList = true;
                    }

                    /** 
                     * WL-59916 
                     * Result VIEW SQL data set is SELECT <_code> column tag code <all to all value list (via resolver) to allow for inserts into the result view is <ALL>
                     */
                    try
                    {
                        // In result-view queries the "<ALL>" entry is left out of the drop-down.
                        // If _queryItem is null, the exception is swallowed and the item is kept.
                        if ((item.code.Equals("<ALL>")) && (resolver._queryItem.mode == galrarix.Query.QueryMode.Detail))
                        {
                            continue;
                        }
                    }
                    catch
                    {
                    }

                    displayItem.lookupValueList.Add(new galrarix.Types.Writeback.LookupValueItem(item.code, item.description));
                }
                // A visible field whose default is not in the list gets that default appended as
                // an extra entry, with the same code and description, so the form can still show
                // it.
                if ((displayItem.visible) && (!isInList) && (displayItem.defaultValue.Length > 0))
                {
                    displayItem.lookupValueList.Add(new galrarix.Types.Writeback.LookupValueItem(displayItem.defaultValue, displayItem.defaultValue));
                }
            }
            else if (fieldItem.behaviour.filter.validationMethod == galrarix.Schema.Field.FilterValidationMethod.BooleanYesNo)
            {
                // Yes/No fields always get the two fixed choices Y and N.
                displayItem.lookupValueList.Add(new galrarix.Types.Writeback.LookupValueItem("Y", "Yes"));
                displayItem.lookupValueList.Add(new galrarix.Types.Writeback.LookupValueItem("N", "No"));
            }

            //Hide Lookup buttons:
            if ((fieldItem.lookup.category == galrarix.Schema.Field.ItemLookupCategory.FieldList) || (fieldItem.comment.Contains("<WritebackHideLookup>")))
            {
                // Local custom forms, and fields tagged "<WritebackHideLookup>", never show a
                // lookup button.
                displayItem.hasLookup = false;
            }
            else
            {
                displayItem.hasLookup = true;
                // An external lookup is offered only for non-binary types. Among numeric types, it
                // is kept only for Boolean.
                if (fieldItem.lookup.category == galrarix.Schema.Field.ItemLookupCategory.Lookup)
                {
                    if (fieldItem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Binary)
                    {
                        displayItem.hasLookup = false;
                    }
                    else if ((fieldItem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number) && (fieldItem.dataType != galrarix.Schema.Field.CalDataType.Boolean))
                    {
                        /**
                         * only allow external lookup in writeback as a Boolean, not other number types.
                         * not returned from WB client
                         */
                        displayItem.hasLookup = false;
                    }
                }
            }

            /**
             * FIX to clean out *_lookupParams
             */
            displayItem.lookupParams = "";
            // A field's own parameter list replaces any earlier value. lookupParams was reset to
            // empty just above, so params from a previous field never carry over.
            if ((displayItem.hasLookup) && (fieldItem.lookup != null) && (fieldItem.lookup.parmList != null) && (fieldItem.lookup.parmList.Length > 0))
            {
                //field lookup param list overrides any field or table lookup params
                displayItem.lookupParams = fieldItem.lookup.parmList;
            }

            // A failure in the SQL validation setup is swallowed, so the field is still shown
            // without that check.
            try
            {
                /**
                 * WL-62072 - Client Side Validation of WB fields using an SQL query
                 * The input field that has been edited by the user is submitted via tag Filter.*.SingleValue 
                 * and if the data validation code not null, the a prototype SQL query is connected to the database and run in WriteBack.GenerateValueInputFieldItems()
                 */
                if (fieldItem.comment.Contains("<WritebackFieldValidate"))
                {
                    CustomValidateSQLCheck(fieldItem, resolver, ref displayItem.sqlValidValueCheck);
                }
            }
            catch
            {
            }

            // This try also covers the read-only condition block below. An exception from the
            // lookup query therefore skips the read-only check as well.
            try
            {
                /**
                 * WL-62148 - LookupQueryWriteback
                 * WL-59916 - Data Java Service - WC - Data passing Named List Parameter
                 * WL-73349 -- WB &LookupQueryWriteback does not support Named List Param values for table tags etc.
                 * Allow drop downs in Writeback having SQL query VIEW lookups enabled. 
                 */
                if ((fieldItem.comment.Contains("<LookupQuery:_base64:")) && (fieldItem.comment.Contains("<LookupQueryWriteback>")) && (fieldItem.lookup.category != galrarix.Schema.Field.ItemLookupCategory.FieldList))
                {
                    // The lookup query applies only when both tags are present and the lookup is
                    // not Local. It is stored serialized inside the field comment.
                    galrarix.Query.Command.Item lookupQuereyItem = null;
                    string remainder, sBlock;
                    if (galrarix.Library.Strings.FindBlock("<LookupQuery:_base64:", "/>", ref fieldItem.comment, out remainder, out sBlock))
                    {
                        try
                        {
                            // A block that cannot be decoded or deserialized sets the item to
                            // null, and no lookup list is built from it.
                            lookupQuereyItem = new galrarix.Query.Command.Item().SerializeStringRead(galrarix.Library.Data.DecryptBase64(sBlock));
                        }
                        catch
                        {
                            lookupQuereyItem = null;
                        }

                        /**
                         * WL-66452 - Limtation - WB down down having a query lookup which cannot use {_AllMe}
                         * Contains WB list keys... 
                         */
                        if ((lookupQuereyItem != null) && (lookupQuereyItem.filter.SerializeStringWrite().Contains("{%")))
                        {
                            foreach (galrarix.Query.Command.FilterItem filterItem in lookupQuereyItem.filter.items)
                            {
                                foreach (galrarix.Query.Command.FilterValue filterValue in filterItem.items)
                                {
                                    if ((filterValue.value.Contains("{%")))
                                    {
                                        filterValue.value = "<ALL>";
                                    }
                                }
                            }
                        }
                    }

                    // The query runs only if it names a product and a table and has at least one
                    // output column.
                    if ( ((lookupQuereyItem != null) && (lookupQuereyItem.productCode.Length > 0) && (lookupQuereyItem.tableCode.Length > 0) && (lookupQuereyItem.output.items.Count > 0)))
                    {
                        galrarix.Query.Data.Results results;

                        /**
                         * Excecute the query and setup the value list
                         */
                        Query.Process queryProcess = new Query.Process(_core);
                        // The query runs under the current user's session ID. A failed run or an
                        // empty result leaves the earlier validation settings unchanged.
                        if (queryProcess.Execute(resolver._userSession.ID, lookupQuereyItem, true, out results))
                        {
                            if ((results.row.items.Count > 0))
                            {
                                /**
                                 * WL-61306 If the query returns a valuelist with the specified options "<WritebackRadioList>" or "<WritebackMultiCheckbox>" 
                                 * so that the target of the lookup returns a list of descriptions codes from the query results... 
                                 */
                                if ((fieldItem.comment.Contains("<WritebackRadioList>") | (fieldItem.comment.Contains("<WritebackMultiCheckbox>"))))
                                {
                                    string code = "";
                                    string description = "";
                                    // With "<WritebackUseCode>", the description shown is always
                                    // the code itself.
                                    bool useCode = fieldItem.comment.Contains("<WritebackUseCode>");

                                    displayItem.lookupValueList.Clear();

                                    foreach (galrarix.Query.Data.RowItem row in results.row.items)
                                    {
                                        // Column 0 is always read as the code, and column 1 as the
                                        // description when the result has more than one column.
                                        code = galrarix.Library.Strings.FormatObject(row.cell[0].value).Trim();

                                        //WL-74698 exclude <ALL> BUG
                                        if (!code.Equals("<ALL>"))
                                        {
                                            //Display description is code if key description cell is not specified. 
                                            if (results.column.items.Count > 1)
                                            {
                                                description = galrarix.Library.Strings.FormatObject(row.cell[1].value).Trim();
                                                // An empty description falls back to the code, so no
                                                // entry shows a blank label.
                                                if (description.Length == 0)
                                                {
                                                    description = code;
                                                }
                                            }
                                            else
                                            {
                                                description = code;
                                            }
                                            /**
                                             * If WritebackUseCode specified, use the Key Code as the Description as well. 
                                             * WritebackUseDescription is ignored in favour of
                                             */
                                            if (useCode)
                                            {
                                                description = code;
                                            }
                                            displayItem.lookupValueList.Add(new galrarix.Types.Writeback.LookupValueItem(code, description));
                                        }
                                    }
                                }
                                /**
                                 * Value list is created by piping results values, Validation method will be 1/ PipeList.   
                                 * WL-60623 - with Column Code Expression Support
                                 * Regex to resolve =expression results** later on..
                                 */
                                else
                                {
                                    // Otherwise the results are turned into a pipe list of codes
                                    // and descriptions. For example, rows ("A","Apple") and
                                    // ("B","") give "|A|Apple|B".
                                    StringBuilder pipes = new StringBuilder(5000);  /** pipes **/
                                    string code = "";                               /** key **/
                                    string description = "";                        /** value **/

                                    foreach (galrarix.Query.Data.RowItem row in results.row.items)
                                    {
                                        code = galrarix.Library.Strings.FormatObject(row.cell[0].value).Trim();

                                        //WL-74698 exclude <ALL> BUG
                                        if (!code.Equals("<ALL>"))
                                        {
                                            // Empty codes and empty descriptions are skipped, so
                                            // the pipe list never has an empty token between two
                                            // pipes.
                                            if (code.Length > 0)
                                            {
                                                pipes.Append("|" + code);
                                            }
                                            if (results.column.items.Count > 1)
                                            {
                                                description = galrarix.Library.Strings.FormatObject(row.cell[1].value).Trim();
                                                if (description.Length > 0)
                                                {
                                                    pipes.Append("|" + description);
                                                }
                                            }
                                        }
                                    }

                                    // The validation method switches to PipeList only when at
                                    // least one value was collected. Otherwise the original method
                                    // and buffer stay in place.
                                    if (pipes.Length > 0)
                                    {
                                        displayItem.validationMethod = galrarix.Schema.Field.FilterValidationMethod.PipeList;
                                        displayItem.validationBuffer = pipes.ToString();
                                    }
                                }
                            }
                        }
                    }
                }

                /**
                 * WL-66503 - WB form fields hidden based on a condition not hidden if field added to a Writeback column
                 * Check if the WB column read only condition applies, if so, set the Display Item read only value to true.
                 * */
                if (fieldItem.comment.Contains("<WritebackReadOnlyCond:"))
                {
                    // The read-only flag is changed only for a non-empty condition that parses. A
                    // parse error leaves the flag as it was.
                    string condition = fieldItem.TagGet("<WritebackReadOnlyCond:", "/>", true);
                    if ((condition.Length > 0))
                    {
                        try
                        {
                            if (resolver.ParseCondition(condition))
                            {
                                displayItem.isReadyOnly = true;
                            }
                            else
                            {
                                displayItem.isReadyOnly = false;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Validates one submitted cell against the field's validation method and rewrites sValue
        /// in place to the value that will be stored. It returns false after adding a status error,
        /// and true when the value is accepted or the error is ignored because the row is being
        /// deleted.
        /// </summary>
        private bool _ValidationMethod(ref string sValue, galrarix.Library.Resolver resolver, galrarix.Server.UserSession.Item userSessionItem, galrarix.Types.Writeback.DisplayItem displayItem, galrarix.Types.Writeback.DataList dataList, int rowIndex, int colIndex, galrarix.Types.Writeback.StatusList statusList)
        {
            /**
             * _CreateRecord EMPTY record insertion passnthrough
             */
            if ((sValue != null) && (sValue.Equals("<!!>")))
            {
                return true;
            }

            string errorText;

            object writebackTag = null;
            if (dataList != null)
            {
                // The record tag is attached to every status error, so errors can be traced back
                // to their record. It is read only when a data list is supplied.
                writebackTag = dataList.records[rowIndex].tag;
            }
            switch (displayItem.validationMethod)
            {
                /**
                * 1: 
                * 7/12/11 WL-15659*
                * Data Write back PipeList - This is a pipe delimited string of valid input values. e.g. "1|2|3|4|5". *
                */
                case galrarix.Schema.Field.FilterValidationMethod.PipeList:
                    // For nullable fields, null, empty and "<null>" all map to a SQL Null before
                    // the list is checked.
                    if (displayItem.isNullable)
                    {
                        /**
                         * WL-61794 "<null>" passed when the display item is nullable, will set the SQL value to a SQL Null
                         */
                        if ((sValue == null) || (sValue.Length == 0) || (sValue.Equals("<null>")))
                        {
                            sValue = null;
                            return true;
                        }
                    }

                    string validationList = displayItem.validationBuffer;
                    // An empty or whitespace-only list accepts any value.
                    if (validationList.Trim().Length == 0)
                    {
                        return true;
                    }
                    // Pipes take priority as the separator. Commas split the list only when no
                    // pipe is present, so a pipe list may contain commas inside its values.
                    if (validationList.Contains("|"))
                    {
                        validationList = validationList.Replace("|", "\t");
                    }
                    else
                    {
                        validationList = validationList.Replace(",", "\t");
                    }
                    // Wrapping the list in tabs forces whole-token matches, and the match is
                    // case-sensitive. For example, "1|12" becomes "\t1\t12\t", which accepts "12"
                    // but not "2".
                    if (("\t" + validationList + "\t").Contains("\t" + sValue + "\t"))
                    {
                        return true;
                    }
                    // The list is shortened to 50 characters plus ".." before the message is
                    // built. This means the 1000-character cap further down never applies to a
                    // tab-derived list.
                    if (validationList.Length > 50)
                    {
                        validationList = galrarix.Library.Strings.MidZ(validationList, 0, 50) + "..";
                    }

                    //charcode 9 delimits fields in a record string.
                    string valueList = validationList.Replace("\t", ",");
                    if (valueList.StartsWith(","))
                    {
                        // A leading pipe turns into a leading comma, and that comma is dropped.
                        // For example, "|A|B" is shown as "A,B".
                        valueList = galrarix.Library.Strings.ReplaceFirst(valueList, ",", "");
                    }
                    if (valueList.Length > 1000)
                    {
                        valueList = galrarix.Library.Strings.MidZ(valueList, 0, 1000) + "..";
                    }

                    // During a delete, validation errors are ignored so that an invalid stored
                    // value cannot block removing the row.
                    if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                    {
                        return true;
                    }
                    // A null sValue reaches this check only on a non-nullable field, where the
                    // Length call throws.
                    if (sValue.Length == 0)
                    {
                        StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory") + " " + LanguageTextGet("DataValidValuesAre", valueList), rowIndex, colIndex, writebackTag);
                    }
                    else
                    {
                        StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sValue) + " " + LanguageTextGet("DataValidValuesAre", valueList), rowIndex, colIndex, writebackTag);
                    }
                    return false;
                /**
                 * 2: 
                 * 7/12/11 WL-15659
                 * Data Write back Expression - This is an expression that will return true or false. If false "the data value is invalid" message will be returned. e.g. 
                 * Data Code if(value<=5)return 1
                 * */
                case galrarix.Schema.Field.FilterValidationMethod.Expression:
                    string expression = displayItem.validationBuffer;

                    if (displayItem.isNullable)
                    {
                        /**
                         * WL-61794 "<null>" passed when the display item is nullable, will set the SQL value to a SQL Null
                         */
                        if ((sValue == null) || (sValue.Length == 0) || (sValue.Equals("<null>")))
                        {
                            // The null is written back through the ref parameter even when
                            // validation continues below.
                            sValue = null;         //accepts the case when the display data value for an nullable field is not null, but the passes empty values result as NULL
                            /**
                             * default value is Null, always resolve "Value" encapsualted in double/single quotes for a Null
                             */
                            if (expression.Length > 0)
                            {
                                string testIsNull = expression.ToLower();
                                // Only null-aware expressions are evaluated for an empty value.
                                // {Value} is swapped for Null(), with its quotes removed, so the
                                // test sees a real null. Any other expression accepts the empty
                                // value directly.
                                if ((testIsNull.Contains("isnull(")) || (testIsNull.Contains("isnullorblank(")) || (testIsNull.Contains("ifnull(")))
                                {
                                    expression = expression.Replace("\"{Value}\"", "Null()").Replace("'{Value}'", "Null()").Replace("{Value}", "Null()");
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }

                    // Expressions are also accepted when they are empty.
                    if (expression.Length == 0)
                    {
                        return true;
                    }

                    /**
                     * Data WB Validation Matrix can now hook in Expression/PipeList and Lookups Value Lists.
                     */
                    if (expression.Contains("{"))
                    {
                        int row = 0;
                        // Placeholders are resolved against the current row and session. A failed
                        // resolution has already recorded its own error, so this code just returns
                        // false.
                        if (!_ResolveExpressionBuffer(ref expression, ref sValue, resolver, userSessionItem, dataList, rowIndex, colIndex, statusList, ref row))
                        {
                            return false;
                        }
                    }

                    try
                    {
                        _evalResult = _evaluator.Parse(expression);
                        object obj = _evalResult.value;

                        /**
                         *  "" is returned in good and bad validation situations in Embeded Expressions - the first case is disregarded.
                         */
                        if (obj is string)
                        {
                            if (obj.ToString().Trim().Length > 0)
                            {
                                if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                                {
                                    return true;
                                }
                                StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, obj.ToString().Trim(), rowIndex, colIndex, writebackTag);
                                return false;
                            }
                        }
                        else
                        {
                            // For any result other than a string, zero means invalid. This is
                            // converted with ValInt, so values such as false or 0 fail.
                            if (galrarix.Library.Data.ValInt(obj) == 0)
                            {
                                if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                                {
                                    return true;
                                }

                                if (sValue.Length == 0)
                                {
                                    StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), rowIndex, colIndex, writebackTag);
                                }
                                else
                                {
                                    StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sValue), rowIndex, colIndex, writebackTag);
                                }
                                return false;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The raw value and the expression both appear in the message, so a broken
                        // validation rule can be diagnosed from the status list.
                        StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, "Validate Expression error '" + sValue + "'  " + expression + " " + e.Message, rowIndex, colIndex, writebackTag);
                        return false;
                    }

                    return true;
                /**
                * 3: 
                * 7/12/11 WL-15659
                * Data Write back Regular Expression - This is a regular expression that will return true or false. Where value is passed for the cell value. If false "the data value is invalid" message will be returned. e.g. 
                * Data Code ^[a-Z0-9]+$ 
                */
                case galrarix.Schema.Field.FilterValidationMethod.RegularExpression:
                    // Here too, a nullable field maps empty values to SQL Null before the regular
                    // expression is applied.
                    if (displayItem.isNullable)
                    {
                        /**
                         * WL-61794 "<null>" passed when the display item is nullable, will set the SQL value to a SQL Null
                         */
                        if ((sValue == null) || (sValue.Length == 0) || (sValue.Equals("<null>")))
                        {
                            sValue = null;
                            return true;
                        }
                    }

                    if (displayItem.validationBuffer.Length == 0)
                    {
                        return true;
                    }
                    // The pattern is compiled on every call. An invalid pattern throws out of this
                    // method, because it is not caught here.
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(displayItem.validationBuffer);
                    {
                        if (!reg.IsMatch(sValue))
                        {
                            if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                            {
                                return true;
                            }
                            StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sValue), rowIndex, colIndex, writebackTag);
                            return false;
                        }
                    }
                    return true;
                /**
                * 4: 
                * 7/12/11, 
                * WL-15659
                * 
                * Data Write back YesOrNo - This will have yes or no passed in the value, and should be converted to 1 or 0 with null and space values treated as errors e.g. 
                */
                case galrarix.Schema.Field.FilterValidationMethod.BooleanYesNo:
                    // Empty values in nullable Yes/No fields become the "<null>" marker, not a
                    // real null, unlike the other methods.
                    if ((sValue == null) || (sValue.Equals("<null>")) || (sValue.Trim().Length == 0))
                    {
                        if (displayItem.isNullable)
                        {
                            /**
                             * Allow nullable fileds to be set to Null.
                             */
                            sValue = "<null>";        //accepts the case when the display data value for an boolean field is not a boolean, but the passes empty values result as NULL
                            return true;
                        }
                        else
                        {
                            // When deleting, a blank Boolean is replaced with a false value so
                            // that the delete statement still has a valid literal.
                            if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                            {
                                /**
                                 * WL-35099 Data WB: Boolean field in AM causing record deletion to fail
                                 */
                                sValue = "0";

                                /**
                                 * p-19219
                                 */
                                if (IsPlatformCode(dataList.displayList, "PostgreSQL"))
                                {
                                    if (displayItem.sqlDataTypeRaw.Equals("boolean", StringComparison.OrdinalIgnoreCase))
                                    {
                                        sValue = "False";
                                    }
                                    else if ((displayItem.sqlDataTypeRaw.StartsWith("bit", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        sValue = "B'0'";
                                    }
                                }
                                return true;
                            }
                            StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), rowIndex, colIndex, writebackTag);
                            return false;
                        }
                    }

                    // Values that are not recognised as yes or no are rejected, except during a
                    // delete, where they are stored as "0".
                    if (!(galrarix.Library.Data.IsYesNo(sValue)))
                    {
                        //WL-47217 - Boolean false returns errror - Unable to save undo recocord
                        if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                        {
                            /**
                             * WL-35099
                             */
                            sValue = "0";
                            return true;
                        }
                        StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, LanguageTextGet("DataValueIsInvalid", sValue), rowIndex, colIndex, writebackTag);
                        return false;
                    }

                    // Yes maps to "1", with the PostgreSQL boolean and bit forms "True" and
                    // "B'1'". Everything else maps to the matching false value.
                    if (galrarix.Library.Data.IsYes(sValue))
                    {
                        sValue = "1";
                        /**
                         * p-19219
                         */
                        if (IsPlatformCode(dataList.displayList, "PostgreSQL"))
                        {
                            if (displayItem.sqlDataTypeRaw.Equals("boolean", StringComparison.OrdinalIgnoreCase))
                            {
                                sValue = "True";
                            }
                            else if ((displayItem.sqlDataTypeRaw.StartsWith("bit", StringComparison.OrdinalIgnoreCase)))
                            {
                                sValue = "B'1'";
                            }
                        }
                    }
                    else
                    {
                        sValue = "0";
                        /**
                         * p-19219
                         */
                        if (IsPlatformCode(dataList.displayList, "PostgreSQL"))
                        {
                            if (displayItem.sqlDataTypeRaw.Equals("boolean", StringComparison.OrdinalIgnoreCase))
                            {
                                sValue = "False";
                            }
                            else if ((displayItem.sqlDataTypeRaw.StartsWith("bit", StringComparison.OrdinalIgnoreCase)))
                            {
                                sValue = "B'0'";
                            }
                        }
                    }
                    return true;
                /**
                * 5: 
                * 7/12/11 WL-15659
                * Data Write back ValueList - This returns key:value pairs for list box data or drop downs where they key is stored and the value is displayed. e.g. 1:First Value|2:Second Value|3:Third Value 
                * 
                * Modified 8/3/13 WL-22879 - sValue calculates in at Web.WriteBack.BackEngine().ValueListGet() and the acutal database value to be used is determined by a sValue match comparsion.
                */
                case galrarix.Schema.Field.FilterValidationMethod.ValueList:
                    galrarix.Schema.Field.ValueList.List list = new galrarix.Schema.Field.ValueList.List();//output valuelist from resolver.
                    // A failed list load records its error but still goes on to match against
                    // whatever items were loaded.
                    if (!list.Load(displayItem.validationBuffer, resolver, false, out errorText))
                    {
                        if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                        {
                            return true; /* 04-Jan-13: WL-11614 Need to be able to delete a single item from a list where the list isn't complete yet */
                        }
                        StatusErrorAdd(dataList, statusList, galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorText, rowIndex, colIndex, writebackTag); /* 23-Jul-12 added ,rowIndex,colIndex */
                    }

                    bool codeValue = false;
                    foreach (galrarix.Schema.Field.ValueList.Item item in list.items)
                    {
                        /**
                        * WL-73180 - WB Drop Down List value <blank> submitted against null SQL Fields
                        */
                        if ((item.code.Equals(sValue, StringComparison.OrdinalIgnoreCase)) || (item.description.Equals(sValue, StringComparison.OrdinalIgnoreCase)) || ((item.code.Length == 0) && (sValue.Equals("<blank>")) && (item.description.Length > 0)))
                        {
                            /**
                             * A. WL-45335 Need Query DATA WB Drop down expander with nested Value Lists (where source value depnedent on parent key value)
                             * B. WL-73180 visible field nullability to resolve to "" from _code or passed code/description.
                             * <outputValue> string replace shared/common shortcut tags to SQL Null: "<null>", "<blank>".
                             */
                            if (item.outputValue.Length > 0)
                            {
                                if (item.outputValue.Equals("<blank>"))
                                {
                                    sValue = "";
                                }
                                else if (item.outputValue.Equals("<null>"))
                                {
                                    sValue = null;
                                }
                                else
                                {
                                    sValue = item.outputValue;
                                }
                            }
                            else if ((item.code.Length == 0) && (sValue.Equals("<blank>")))
                            {
                                sValue = "";
                            }

                            /**
                             * WL-63225 We want WL-22879 but also want to be able to select by append " Code" or " Description"
                             * The validationBuffer does contain <WritebackUseCode> or <WritebackUseDescription>" does allow for item.code or item.description to be returned to the output file. 
                             */
                            if (displayItem.validationBuffer.Contains("<writebackUse"))
                            {
                                if (displayItem.validationBuffer.Contains("<writebackUseCode>"))
                                {
                                    if (item.code.Equals("<blank>"))
                                    {
                                        sValue = "";
                                    }
                                    else if (item.code.Equals("<null>"))
                                    {
                                        sValue = null;
                                    }
                                    else
                                    {
                                        sValue = item.code;
                                    }
                                }
                                else if (displayItem.validationBuffer.Contains("<writebackUseDescription>"))
                                {
                                    if (item.description.Equals("<blank>"))
                                    {
                                        sValue = "";
                                    }
                                    else if (item.description.Equals("<null>"))
                                    {
                                        sValue = null;
                                    }
                                    else
                                    {
                                        sValue = item.description;
                                    }
                                }
                            }

                            return true;
                        }
                        else
                        {
                            /**
                             * WL-54085 .outputValue is UK date, sValue US date
                             * 
                             * WL-58268 - Support ValueList match on "CODE" or "Output Value" (item.outputValue) where output values covers multiple single claims e.g. SQL BIT returned as tinyint
                             * 
                             * It is useful to have ValueList matching as the description label maybe alpanumeric for multiple value lists, but the writeback vauleist refers to something else
                             */
                            codeValue = item.outputValue.Length >= 3 && item.outputValue.Contains(",") && !item.outputValue.StartsWith(",") && ("," + item.outputValue + ",").Contains("," + sValue + ",");
                            if ((item.outputValue.Length > 0 && ((item.outputValue.Equals(sValue, StringComparison.OrdinalIgnoreCase)) | codeValue)))
                            {
                                // WL-66239- Bug - Accuracy - 'DEL' and 'N' WB ValueLists 
                                if (item.outputValue.Length > 0)
                                {
                                    if (item.outputValue.Equals("<blank>"))
                                    {
                                        sValue = "";
                                    }
                                    else if (item.outputValue.Equals("<null>"))
                                    {
                                        sValue = null;
                                    }
                                    else
                                    {
                                        sValue = item.outputValue;
                                    }

                                    /**
                                     * Number values are most likley Boolean codes values /On/Off/1/0/ ect to be returned in output file.
                                     */
                                    if ((codeValue) && (sValue.Contains(",")))
                                    {
                                        // Only the first token of a comma output value is stored.
                                        sValue = galrarix.Library.Strings.MidZ(sValue, 0, sValue.IndexOf(","));
                                    }
                                }

                                /**
                                 * WL-58268 - fix Update - could have <outputValue>0,on,off</outputValue> - and a user could be trying to udpate wiht 0, on , off
                                 */
                                if (displayItem.validationBuffer.Contains("<writebackUse"))
                                {
                                    if (displayItem.validationBuffer.Contains("<writebackUseCode>"))
                                    {
                                        if (item.code.Equals("<blank>"))
                                        {
                                            sValue = "";
                                        }
                                        else if (item.code.Equals("<null>"))
                                        {
                                            sValue = null;
                                        }
                                        else
                                        {
                                            sValue = item.code;
                                        }
                                    }
                                    else if (displayItem.validationBuffer.Contains("<writebackUseDescription>"))
                                    {
                                        if (item.description.Equals("<blank>"))
                                        {
                                            sValue = "";
                                        }
                                        else if (item.description.Equals("<null>"))
                                        {
                                            sValue = null;
                                        }
                                        else
                                        {
                                            sValue = item.description;
                                        }
                                    }
                                }

                                return true;
                            }
                        }
                    }


                    // The nullable check comes after the list search, so a list item can map an
                    // empty or "<null>" value to its own output first.
                    if (displayItem.isNullable)
                    {
                        /**
                         * WL-61794 "<null>" passed when the display item is nullable, will set the SQL value to a SQL Null
                         */
                        if ((sValue == null) || (sValue.Length == 0) || (sValue.Equals("<null>")))
                        {
                            sValue = null;
                            return true;
                        }
                    }

                    /**
                     * WL-61820 - Data WB: data updated via web services with unknown boolean as "N".
                     * If the display item is a boolean display type, and the value is not in the valuelist, insert the only valid string which is No or Yes export values. 
                     * Data has no concept of "tinyint" - it is always a true/false or "Y"/"N" so just salvage the data from destruction.   
                     */
                    if ((sValue.Equals("No", StringComparison.OrdinalIgnoreCase)) && (displayItem.validationBuffer.Contains("<code>N<")))
                    {
                        string sNO = LanguageTextGet("ConfirmNo");
                        if (displayItem.validationBuffer.Contains("<description>" + sNO + "<"))
                        {
                            sValue = "N";
                            return true;
                        }
                    }
                    if ((sValue.Equals("Yes", StringComparison.OrdinalIgnoreCase)) && (displayItem.validationBuffer.Contains("<code>Y<")))
                    {

                        string sYES = LanguageTextGet("ConfirmYes");
                        if (displayItem.validationBuffer.Contains("<description>" + sYES + "<"))
                        {
                            sValue = "Y";
                            return true;
                        }
                    }

                    /**
                     * Sometimes valuelist are dependant on values in the database which havent been aded by the end user ect, allow for ignroing the value constraint. 
                     */
                    if (displayItem.validationBuffer.Contains("<ignore>"))
                    {
                        return true;
                    }


                    if (StatusErrorIgnorAsDeleteMode(dataList, displayItem))
                    {
                        //WL-47217 - Boolean false returns errror - Unable to save undo recocord
                        return true;
                    }


                    /**
                     * Error handling for invalid data - Generate the trimmed value list based on the identified lookup list
                    //WL-54783 - <ALL> is creating a valid error message in Data WB for Unapproved Claims - drop <ALL> from listing
                     */
                    string pipedList = "";
                    foreach (galrarix.Schema.Field.ValueList.Item item in list.items)
                    {
                        // "<ALL>" is left out of the valid-values text in the error message. Items
                        // whose code and description are equal, ignoring case, are listed only
                        // once.
                        if (!item.code.Equals("<ALL>"))
                        {
                            //NO CODE DESCRIPTION     
                            if (item.code.Equals(item.description, StringComparison.OrdinalIgnoreCase))
                            {
                                if (pipedList.Length == 0)
                                {
                                    pipedList = item.code;
                                }
                                else
                                {
                                    pipedList = pipedList + ", " + item.code;
                                }
                                //CODE  DESCRIPTION
                            }
                            else if (pipedList.Length == 0)
                            {
                                pipedList = item.code + ", " + item.description;
                            }
                            else
                            {
                                pipedList = pipedList + ", " + item.code + ", " + item.description;
                            }
                        }
                    }

                    //Generate the error message to display in table 
                    string errorMessage = "";
                    // sValue is null here if the list rewrote it to null, and the Length call then
                    // throws.
                    if ((sValue.Length == 0) || (sValue.Equals("<null>")))
                    {
                        errorMessage = displayItem.description + ": " + LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory");
                    }
                    else
                    {
                        errorMessage = displayItem.description + ": " + LanguageTextGet("DataValueIsInvalid", sValue);
                    }
                    errorMessage = errorMessage + " " + LanguageTextGet("DataValidValuesAre", pipedList);

                    //Add teh error message
                    if (ValidationBasicError(dataList, displayItem, statusList, errorMessage, rowIndex, colIndex, writebackTag))
                    {
                        return true;
                    }
                    return false;
                case galrarix.Schema.Field.FilterValidationMethod.Auto:
                default:
                    // Fields with no validation method, or an unknown one, accept the value
                    // unchanged.
                    break;
            }
            return true;
        }
    }
}
