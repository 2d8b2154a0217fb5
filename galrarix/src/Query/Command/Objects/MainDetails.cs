/*
 * Carries the per-query working state (product, main table, user session, SQL statement, totals
 * and option flags) and resolves slash-separated query field paths into table, join-path and field
 * details. Localized text comes through the LanguageTextGet overloads, which first build the
 * product core's localization from the System product's dictionary if needed, and otherwise fall
 * back to the raw code and parameters. FindCodePath sends "/__sys" paths to FindCodePathSpecial,
 * which makes up a pseudo field. Other paths are split into table segments, each join is checked
 * from the main table onward, and then the field is found and any explicit or inherited join is
 * appended.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.Common;
using Microsoft.VisualBasic;
using galrarix.Library;
using galrarix.Types;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Net.Mail;
using galrarix.Server;
using System.Web.UI.WebControls;
using System.Web;

using galrarix.Schema;
using galrarix.Query.Command.Objects;
using galrarix.Query.Sql;
using galrarix.Query.Status;
using galrarix.Connection;
using galrarix.Eval;

#endregion

namespace galrarix.Query.Command.Objects
{
    public class MainDetails
    {
        /// <summary>
        /// Result container created with each instance; Clone builds a new MainDetails, so a cloned
        /// item's details start with a fresh one.
        /// </summary>
        public galrarix.Query.Data.Results dataResults = new galrarix.Query.Data.Results();
        /// <summary>
        /// Product schema used for localization, for table lookup by code and for the product
        /// description in every error message FindCodePath builds, so it must be set before
        /// resolving paths.
        /// </summary>
        public Schema.Product.Item product;
        /// <summary>
        /// Main table: the table for "/Field" paths and the default for special fields, and the
        /// starting point when FindCodePath checks each join in a path.
        /// </summary>
        public Schema.Table.Item table;
        /// <summary>
        /// Supplies the language code for text lookups; the ID of the session on the MainDetails
        /// passed to FindCodePath is used when validating join tables that still need initialising.
        /// </summary>
        public galrarix.Server.UserSession.Item userSession;
        public galrarix.Server.UserSession.ProductItem userSessionProductItem;  // user session product item
        public galrarix.Library.Resolver resolver;

        public galrarix.Query.Sql.Statement sqlStatement;
        public galrarix.Connection.ItemDetails connDetails;

        public string productConnnectionRedirectTo;
        public bool subQueryFiltersActive;
        public bool dynamicOutputsActive;  // flag to indicate if dynamic outputs active
        public bool optionsActive;
        public bool expressionPostProcessActive;
        public RowTotals rowTotals;
        public List<RowTotals> rowSubTotals;
        public RowTotals rowClearRepeating;
        public bool calTotalsActive;
        public bool filterHavingPresent;
        public bool superFieldMuliplePresent;
        public bool tableAccessDenied;
        public string tableAccessDeniedList = "";
        public bool sqlWithNoLock;
        public bool subQuerySuppress;
        public bool querySuppress;

        public galrarix.Query.Command.Objects.UnionDetils union;
        public galrarix.Query.Command.Objects.SubQueriesDetails subQueries;

        public bool customTotalRowFormattingActive;
        public string customTotalRowFormattingData = "";

        /// <summary>
        /// Copies queryItem by writing it to its string serialization and reading it back, then
        /// gives the copy a new MainDetails that shares only this instance's product, table and
        /// user session. Every other member of the new details, including flags, totals, SQL
        /// statement and union or sub-query state, stays at its declared default, so callers that
        /// need them must set them again.
        /// </summary>
        public Item Clone(Item queryItem)
        {
            string strCloneItem = queryItem.SerializeStringWrite();
            Item cloneQueryItem = queryItem.SerializeStringRead(strCloneItem);  // for now we clone the original query item (not nec when doing multi product insert) 
            MainDetails mainDet;
            mainDet = new MainDetails();
            mainDet.product = this.product;
            mainDet.table = this.table;
            mainDet.userSession = this.userSession;
            // Replaces whatever details the deserialized item carried, so the clone's details hold
            // only the three references copied above.
            cloneQueryItem.details = mainDet;
            return cloneQueryItem;
        }

        public string LanguageTextGet(string dictCode)
        {
            return LanguageTextGet(dictCode, null, null, null);
        }

        /// <summary>
        /// Falls back to defText only when the lookup result starts with "!!". When localization
        /// cannot be initialized, LanguageTextGet returns dictCode itself, so defText is then used
        /// only if dictCode starts with "!!"; e.g. dictCode "Total" with no localization returns
        /// "Total", not defText.
        /// </summary>
        public string LanguageTextDefaultGet(string dictCode, string defText)
        {
            string txt;
            txt = LanguageTextGet(dictCode, null, null, null);
            if (txt.StartsWith("!!"))
            {
                return defText;
            }
            return txt;
        }

        public string LanguageTextGet(string dictCode, string param1)
        {
            return LanguageTextGet(dictCode, param1, null, null);
        }
        public string LanguageTextGet(string dictCode, string param1, string param2)
        {
            return LanguageTextGet(dictCode, param1, param2, null);
        }
        /// <summary>
        /// Resolves text in two modes. Without a localization it builds a plain string from the
        /// code and parameters. Otherwise the first null parameter decides which GetTextLang
        /// overload is used, so a param3 given after a null param2 is ignored.
        /// </summary>
        public string LanguageTextGet(string dictCode, string param1, string param2, string param3)
        {
            if (this.LanguageInitialize() == false)
            {
                // Fallback with two parameters: dictCode "Key", param1 "a", param2 "b" gives "Key
                // ", then FormatObject of "a", then " b". param3 is never included here, and
                // TrimEnd(null) strips trailing whitespace, such as the space left by an empty
                // param2.
                if (param2 != null)
                    return dictCode + (" " + galrarix.Library.Strings.FormatObject(param1) + " " + param2).TrimEnd(null);
                // One parameter: "Key" and "a" give "Key a"; an empty param1 leaves "Key ", which
                // TrimEnd reduces to "Key".
                if (param1 != null)
                    return dictCode + (" " + param1).TrimEnd(null);
                
                // No parameters and no localization: the dictionary code itself is the text.
                return dictCode;
            }

            // Localization is non-null from here on because LanguageInitialize has just found or
            // created it on the product core.
            if (param1 == null)
            {
                return product.core.localization.GetTextLang(dictCode, LanguageCode());
            }
            if (param2 == null)
            {
                return product.core.localization.GetTextLang(dictCode, LanguageCode(), param1);
            }
            if (param3 == null)
            {
                return product.core.localization.GetTextLang(dictCode, LanguageCode(), param1, param2);
            }
            return product.core.localization.GetTextLang(dictCode, LanguageCode(), param1, param2, param3);
        }

        /// <summary>
        /// Returns "" when there is no session or the session has no language; that value is passed
        /// straight to GetTextLang.
        /// </summary>
        public string LanguageCode()
        {
            if (this.userSession != null)
                if (this.userSession.language != null)
                    return this.userSession.language.code;
            return "";
        }

        /// <summary>
        /// Returns the product core's localization, creating it on first use the same way
        /// LanguageInitialize does. Returns null when the product, core, System product or its
        /// dictionary is missing; a change to one of these lazy-creation paths should be mirrored
        /// in the other.
        /// </summary>
        public galrarix.Localization LocalizationGet()
        {

            if (this.product == null)
                return null;

            if (this.product.core == null )
                return null;

            if (this.product.core.localization == null)
            {
                galrarix.Schema.Product.Item item;
                if (product.core.product.FindCode("System", out item)) // System product MUST always be present
                {
                    // A System product without a dictionary returns null and leaves localization
                    // unset, so the next call tries again.
                    if (item.dictionary == null)
                        return null;

                    // Stored on the product core, so every later caller reaching that core reuses
                    // this instance instead of building another.
                    product.core.localization = new galrarix.Localization(item.dictionary, "", false);
                    
                }
                else
                {
                    return null;
                }
            }

            return this.product.core.localization;

        }

        /// <summary>
        /// Reports whether text can be localized, building the core's localization from the System
        /// product's dictionary on the first successful call; false makes LanguageTextGet use its
        /// raw-code fallback. A missing product, core, System product or dictionary returns false
        /// without creating anything.
        /// </summary>
        public bool LanguageInitialize()
        {

            if (this.product == null)
                return false;

            if (this.product.core == null )
                return false;

            if (this.product.core.localization == null)
            {
                galrarix.Schema.Product.Item item;
                if (product.core.product.FindCode("System", out item)) // System product MUST always be present
                {
                    // As in LocalizationGet, a missing dictionary leaves localization unset so a
                    // later call retries.
                    if (item.dictionary == null)
                        return false;

                    product.core.localization = new galrarix.Localization(item.dictionary, "", false);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a pseudo field for a recognised "/__sys" code instead of reading one from the
        /// schema. A stub is prepared with restrictive defaults, then each matching code overrides
        /// its types and description and often its filter restriction and lookup. An unrecognised
        /// code yields an empty ItemDetails and false.
        /// </summary>
        private bool FindCodePathSpecial(string codePath, out ItemDetails itemDetails, Item queryItem, MainDetails queryItemMainDetails, galrarix.Query.Status.Item status, galrarix.Library.Resolver resolver)
        {

            itemDetails = new ItemDetails();
            itemDetails.table = table; // default table - override if required
            // The Decimal/Integer types passed to the constructor are overwritten two lines below,
            // so String/Char is the default for codes that do not set their own types.
            itemDetails.field = new galrarix.Schema.Field.Item(
                  Schema.Field.Category.Field
                , "_xxx"
                , "???"
                , ""
                , Schema.Field.CalDataType.Decimal
                , Schema.Field.SqlDataType.Integer
                , 0
                );
            // The stub's parent is the main table, which is also the default itemDetails.table set
            // above.
            itemDetails.field.parent = table;
            itemDetails.field.dataType = Schema.Field.CalDataType.String;
            itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
            itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.Suppress; // only custom values
            // These defaults keep the stub out of WHERE clauses, child levels and output. The
            // codes below reset only the filter restriction, so these other suppressions stay in
            // place for every special field.
            itemDetails.field.behaviour.filter.suppressWhereClause = true;
            itemDetails.field.behaviour.suppressAtChildLevel = true;
            itemDetails.field.behaviour.output.restrict = Schema.Field.OutputRestrictions.Suppress;
            itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.None;
            itemDetails.field.behaviour.allowWriteBack = false; // pseduo or real columns are not written back to the database   
            // Default width for the Char pseudo fields; Period (7), Year (4) and the other
            // date-part codes (20) set their own lengths.
            itemDetails.field.sql.length = 200;

            // For example "/__sysTopNo" becomes "__sysTopNo", and that compressed form is what
            // each matching branch stores as the field code.
            string fldPath = codePath.Replace("/__sys", "__sys"); // compress out the occurrence of slash-underscore-underscore as this not permitted in field code

            // TopNo, TopPerc and SupRepCols do not reset the filter restriction, so unlike the
            // other codes they keep the Suppress default from the stub.
            if (codePath.Equals("/__sysTopNo"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.dataType = Schema.Field.CalDataType.Decimal;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("RowDataSqlTopNumRows");
                return true;
            }

            if (codePath.Equals("/__sysTopPerc"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.dataType = Schema.Field.CalDataType.Decimal;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Decimal;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("RowDataSqlTopPercentage");
                return true;

            }

            // Switch-like fields such as this one have a Boolean calculation type but an Integer
            // SQL type, are validated with Contains and get an automatic lookup. The same pattern
            // repeats for SecRolesApply, YesNo, SqlNoLock and the two suppress codes.
            if (codePath.Equals("/__sysSupZeroRows")){
                itemDetails.field.code = fldPath;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("RowDataSuppressZeroRows");
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.dataType = Schema.Field.CalDataType.Boolean;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysSecRolesApply")) {
                itemDetails.field.code = fldPath;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("SecurityRoles");
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.dataType = Schema.Field.CalDataType.Boolean;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }
            // The security-role attribute fields are strings whose descriptions join the
            // SecurityRoles text and a second dictionary text with " - ".
            if (codePath.Equals("/__sysSecRolesCat")) {
                itemDetails.field.code = fldPath;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("SecurityRoles")+" - "+queryItemMainDetails.LanguageTextGet("Category");
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }
            if (codePath.Equals("/__sysSecRolesGroup")) {
                itemDetails.field.code = fldPath;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("SecurityRoles")+" - "+queryItemMainDetails.LanguageTextGet("Group");
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }
            if (codePath.Equals("/__sysSecRolesUniqueCode"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("SecurityRoles") + " - " + queryItemMainDetails.LanguageTextGet("UniqueCode");
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysSupRepCols"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.dataType = Schema.Field.CalDataType.Decimal;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("RowDataClearRepeatingUpToColumn");
                return true;

            }

            // The typed input fields that follow all clear the filter restriction so a value can
            // be entered. They differ in description and calculation/SQL types, and the date-like
            // ones also set a length and an automatic lookup.
            if (codePath.Equals("/__sysFldString"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Text");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldOutputShowObscured"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("ShowOutputs");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldOutputHide"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("HideOutputs");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldOutputSort"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("OutputsSort");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldOutputSelected"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("OutputsSelected");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldLookupDescGet"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("LookupDescrGet");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldLookupCodeDescGet"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("LookupCodeDescrGet");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldPassword"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Password");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldNumber"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Numbers");
                itemDetails.field.dataType = Schema.Field.CalDataType.Decimal;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Decimal;
                return true;
            }

            if (codePath.Equals("/__sysFldDate"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Date");
                itemDetails.field.dataType = Schema.Field.CalDataType.Date;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTimeSmall;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldDateTime"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("DateTime");
                itemDetails.field.dataType = Schema.Field.CalDataType.DateTime;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTime;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldDateTimeUTC"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("DateTimeUtc");
                itemDetails.field.dataType = Schema.Field.CalDataType.DateTimeUtc; // UTC time in database
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Date;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            // Period is stored as a 7-wide Integer; the cascade branch of FindCodePath gives
            // Period outputs the same length.
            if (codePath.Equals("/__sysFldPeriod"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Period");
                itemDetails.field.dataType = Schema.Field.CalDataType.Period;
                itemDetails.field.sql.length = 7;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            // Year uses a 4-wide DateTimeSmall column, while YearMonth, Month, DayOfMonth and
            // Weekday use width 20 over the same SQL type.
            if (codePath.Equals("/__sysFldYear"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Year");
                itemDetails.field.dataType = Schema.Field.CalDataType.Date;
                itemDetails.field.sql.length = 4;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTimeSmall;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldYearMonth"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("YearMonth");
                itemDetails.field.dataType = Schema.Field.CalDataType.Date;
                itemDetails.field.sql.length = 20;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTimeSmall;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldMonth"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Month");
                itemDetails.field.dataType = Schema.Field.CalDataType.Date;
                itemDetails.field.sql.length = 20;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTimeSmall;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldDayOfMonth"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("DayOfMonth");
                itemDetails.field.dataType = Schema.Field.CalDataType.Date;
                itemDetails.field.sql.length = 20;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTimeSmall;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldWeekday"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Weekday");
                itemDetails.field.dataType = Schema.Field.CalDataType.Date;
                itemDetails.field.sql.length = 20;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTimeSmall;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldTime"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Time");
                itemDetails.field.dataType = Schema.Field.CalDataType.Time;
                itemDetails.field.sql.length = 20;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.DateTime;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            // The description joins the ConfirmYes and ConfirmNo texts with " / ".
            if (codePath.Equals("/__sysFldYesNo"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("ConfirmYes") + " / " + queryItemMainDetails.LanguageTextGet("ConfirmNo");
                itemDetails.field.dataType = Schema.Field.CalDataType.Boolean;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldSqlNoLock"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("SqlWithNoLock");
                itemDetails.field.dataType = Schema.Field.CalDataType.Boolean;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldSubQuerySuppress"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("SubQuerySuppress");
                itemDetails.field.dataType = Schema.Field.CalDataType.Boolean;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            if (codePath.Equals("/__sysFldQuerySuppress"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("QuerySuppress");
                itemDetails.field.dataType = Schema.Field.CalDataType.Boolean;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Integer;
                itemDetails.field.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Contains;
                itemDetails.field.lookup.category = Schema.Field.ItemLookupCategory.Auto;
                return true;
            }

            // The Redirect suffix in this description and the next two comes from this instance's
            // LanguageTextGet, while the first part comes from queryItemMainDetails. The two
            // instances may carry different products or sessions.
            if (codePath.Equals("/__sysFldService"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("ServiceCode") + " - " + LanguageTextGet("Redirect");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldTableRedirect"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("TableCode") + " - " + LanguageTextGet("Redirect");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            if (codePath.Equals("/__sysFldPublisherRedirect"))
            {
                itemDetails.field.code = fldPath;
                itemDetails.field.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
                itemDetails.field.description.xntext = queryItemMainDetails.LanguageTextGet("Publisher") + " - " + LanguageTextGet("Redirect");
                itemDetails.field.dataType = Schema.Field.CalDataType.String;
                itemDetails.field.sql.dataType = Schema.Field.SqlDataType.Char;
                return true;
            }

            itemDetails.field.parent = table; // assign stub
            // Reached only for a code that matched none of the branches above; the message reads
            // product.description, so product must be set here.
            status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Special Query Field code '" + codePath + "' is invalid or requires higher version in Product " + product.description.getText(), "");
            itemDetails = new ItemDetails(); // null out results;
            return false;
        }

        /// <summary>
        /// Resolves a query field path into table, join path and field. "/Field" uses the main
        /// table; "/T1/T2*Cond/Field" names a chain of joined tables, each optionally followed by
        /// "*" and a join condition, with the field as the last segment. Each failure creates an
        /// error status and returns false; failures after the first two checks leave itemDetails
        /// partly filled.
        /// </summary>
        public bool FindCodePath(string codePath, out ItemDetails itemDetails, Item queryItem, MainDetails queryItemMainDetails, galrarix.Query.Status.Item status, galrarix.Library.Resolver resolver)
        {
            // An empty path is rejected before codePath[0] is read, which would otherwise throw.
            if (codePath.Length == 0)
            {
                status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Blank query Field code is invalid in Product " + product.description.getText(), "");
                itemDetails = new ItemDetails(); // null out results;
                return false;
            }
            // Every ordinary path must begin with '/'; the segment parsing below starts after that
            // character.
            if (codePath[0] != '/')
            {
                status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Query Field code '" + codePath + "' structure is invalid in Product " + product.description.getText(), "");
                itemDetails = new ItemDetails(); // null out results;
                return false;
            }
            // Special codes bypass table and join lookups entirely and are answered by
            // FindCodePathSpecial.
            if (galrarix.Query.Library.Filter.IsSpecialSysFilterCodePath(codePath))  // take a shortcut
            {
                return FindCodePathSpecial(codePath, out itemDetails, queryItem, queryItemMainDetails, status, resolver);
            }
            // found is shared by the join check and the field lookup below, so it is reset before
            // each use.
            bool found = false;
            int lastPos;
            // lastPos 0 means the only slash is the leading one, e.g. "/Amount", so the field
            // belongs to the main table and no join path is built.
            lastPos = codePath.LastIndexOf("/");
            if (lastPos == 0)
            {
                itemDetails = new ItemDetails(table);
            }
            else
            {

                string tableCode = "", tableJoinCondition = "";
                itemDetails = new ItemDetails();
                string tablePath;
                // Everything before the last slash lists the tables, e.g. "/Cust/Addr*Bill/City"
                // gives "/Cust/Addr*Bill".
                string tableSubPathsJoinItem = codePath.Substring(0, lastPos);

                // Parsing starts at index 1 to skip the leading slash.
                int tableSubPathsJoinLastPos = 1;

                bool tableSubPathsJoinLast = false;

                galrarix.Schema.Table.Item tableItemTemp;
                string tableSubPathsJoin = "";

                // Each pass extracts one table segment, up to 100 passes. Tracing
                // "/Cust/Addr*Bill": pass 0 finds the slash at 5, giving table "Cust" and sub-path
                // "/Cust". Pass 1 searches from 6 and finds none, so the segment is "Addr*Bill",
                // the sub-path is the whole string, and the loop ends after this pass.
                for (int j = 0; j < 100; j++)
                {
                    int tableSubPathsJoinNextPos;
                    tableSubPathsJoinNextPos = tableSubPathsJoinItem.IndexOf("/", tableSubPathsJoinLastPos);
                    // A search starting at index 1 or later can never return 0, so this branch
                    // means no further slash: the current segment is the last table.
                    if (tableSubPathsJoinNextPos <= 0)
                    {
                        tableSubPathsJoinLast = true;
                        tableSubPathsJoinNextPos = tableSubPathsJoinItem.LastIndexOf("/");
                        tableCode = tableSubPathsJoinItem.Substring(tableSubPathsJoinNextPos + 1, tableSubPathsJoinItem.Length - (tableSubPathsJoinNextPos + 1));
                        tableSubPathsJoin = tableSubPathsJoinItem;
                    }
                    else
                    {
                        // Middle segment: the text between the previous and next slash. The
                        // sub-path is cut at the next slash, so each join item records the
                        // cumulative path to its table.
                        tableCode = tableSubPathsJoinItem.Substring(tableSubPathsJoinLastPos, tableSubPathsJoinNextPos - tableSubPathsJoinLastPos);
                        tableSubPathsJoin = tableSubPathsJoinItem.Substring(0, tableSubPathsJoinNextPos);
                    }

                    // The condition is cleared for each segment so one table's condition never
                    // carries over to the next.
                    tableJoinCondition = "";
                    // Prase for join condition *

                    int starJoinPos = tableCode.LastIndexOf("*");
                    // Only the last '*' splits, and only when it is not the first character.
                    // "Addr*Bill" gives table "Addr" with the text after the star, "Bill", as
                    // condition; "A*B*C" gives table code "A*B" and condition "C".
                    if (starJoinPos > 0)
                    {
                        tableJoinCondition = galrarix.Library.Strings.MidZ(tableCode, starJoinPos + 1, 100);
                        tableCode = tableCode.Substring(0, starJoinPos);
                    }

                    // Each table code must exist in the product; an unknown one stops resolution
                    // here, with itemDetails holding only the join items added for earlier
                    // segments.
                    if (!product.table.FindCode(tableCode, out tableItemTemp))
                    {
                        status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid query Table code '" + tableCode + "' inside Field '" + codePath + "' in product " + product.description.getText(), "");
                        return false;
                    }

                    // Join items are appended in path order, which the validation loop below
                    // relies on to walk the chain outward from the main table.
                    itemDetails.tableJoinPath.Add(new ItemDetailsTableJoinPathItem(tableItemTemp, tableJoinCondition, tableSubPathsJoin));

                    if (tableSubPathsJoinLast)
                    {
                        // Only the last segment's table becomes the table the field is looked up
                        // in.
                        itemDetails.table = tableItemTemp;
                        break;
                    }
                    tableSubPathsJoinLastPos = tableSubPathsJoinNextPos + 1;
                }

                // Second pass: starting from the main table, each path table must be reached
                // through a Join-category field on the previous table whose code equals the path
                // item's code and whose linkID is the joined table's ID.
                galrarix.Schema.Table.Item tableItem = this.table; // start at main table
                found = false;

                for (int j = 0; j < itemDetails.tableJoinPath.items.Count; j++)
                {

                    // hack - for each new recognized table in the join path check that it is initialised - added on 2018-05-28
                    //
                    bool uninitialised = false;
                    bool initialisedUserMethod = false;
                    // A join table needs the validation run below if its global initialise has not
                    // been done, or if the global one is done and its per-user initialise is
                    // active. Either case runs a validation on that table before its join is
                    // checked.
                    if (itemDetails.tableJoinPath.items[j].tableItem.processEvents.onInitialiseGlobal.initializeDone == false)
                        uninitialised = true; // new for October 2018
                    else
                        if (itemDetails.tableJoinPath.items[j].tableItem.processEvents.onInitialiseUser.Active())
                            initialisedUserMethod = true;

                    if (uninitialised || initialisedUserMethod)  // any join table - added on 2018-05-28
                    {
                        galrarix.Schema.Table.Item tableItemInit;
                        tableItemInit = itemDetails.tableJoinPath.items[j].tableItem;
                        // The initialising query uses the caller's mode and product but targets
                        // the join table's code.
                        Query.Command.Item initQueryItem = new  galrarix.Query.Command.Item(queryItem.mode, queryItem.productCode, tableItemInit.code);
                        // transfer required filter
                        if (queryItem.filter != null && queryItem.filter.items.Count >= 1)
                        {
                            // Only filters whose code path contains no '/' are carried into the
                            // initialising query; all others are left out.
                            foreach (galrarix.Query.Command.FilterItem item in queryItem.filter.items)
                            {
                                if (!item.codePath.Contains("/")) // route
                                {
                                    initQueryItem.filter.Add(item);
                                }
                            }
                        }

                        galrarix.Query.Process queryProcess;
                        // The process is built on the core reached through the join table's parent
                        // chain. The result of Validate is not examined here.
                        queryProcess = new galrarix.Query.Process(tableItemInit.parent.parent.core);
                        queryProcess.Validate(queryItemMainDetails.userSession.ID, initQueryItem, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None);

                    }
                    // end of hack

                    found = false;

                    // tableItem moves to the joined table on each match, so segment j is always
                    // searched on the table reached by segment j-1, e.g. main table, then Cust,
                    // then Addr.
                    for (int i = 0; i < tableItem.field.items.Count; i++)
                    {
                        if (tableItem.field.items[i].category == galrarix.Schema.Field.Category.Join &&
                            tableItem.field.items[i].code.Equals(itemDetails.tableJoinPath.items[j].code) &&
                            tableItem.field.items[i].linkID.Equals(itemDetails.tableJoinPath.items[j].tableItem.ID))
                        {
                            found = true;
                            itemDetails.tableJoinPath.items[j].fieldItem = tableItem.field.items[i];
                            tableItem = itemDetails.tableJoinPath.items[j].tableItem;
                            break;
                        }
                    }
                    // The first segment with no matching join field ends resolution with an error.
                    if (!found)
                    {
                        status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid query field join when resolving field '" + codePath + "' in product " + product.description.getText(), "");
                        return false;
                    }

                }
            }

            //
            // looked for query field
            //

            string fieldCode;
            // The field code is the text after the last slash: "City" for "/Cust/Addr*Bill/City",
            // "Amount" for "/Amount".
            fieldCode = codePath.Substring(lastPos + 1, (codePath.Length - (lastPos + 1)));
            // Without a resolved table there is nowhere to look the field up; this exit returns
            // false without building a status.
            if (itemDetails.table == null)
            {
                return false;
            }

            found = false;
            // Only Field-category entries match, so a Join field with the same code is skipped;
            // the first match wins.
            for (int i = 0; i < itemDetails.table.field.items.Count; i++)
            {
                if (itemDetails.table.field.items[i].code.Equals(fieldCode) && itemDetails.table.field.items[i].category == galrarix.Schema.Field.Category.Field)
                {
                    found = true;
                    itemDetails.field = itemDetails.table.field.items[i];
                    break;
                }
            }
            if (!found)
            {
                // Fields of the System product's _QueryCascade table are made up when not in the
                // schema: a String/Char field with SQL text "[code]", then typed from the cascade
                // options query if there is one. When OptionsQueryCascadeGet returns null, the
                // untyped String/Char field is kept and resolution goes on to succeed.
                if (queryItem.productCode.Equals("System") && queryItem.tableCode.Equals("_QueryCascade"))  // hack to overide
                {
                    itemDetails.field = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, fieldCode, fieldCode, "[" + fieldCode + "]", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.Char, 0);
                    Item cascadeOptionQueryItem = queryItem.OptionsQueryCascadeGet();
                    if (cascadeOptionQueryItem != null)
                    {

                        bool found2 = false;
                        foreach (galrarix.Query.Command.OutputItem oi in cascadeOptionQueryItem.output.items)
                        {
                            // Only visible outputs count, and names are compared ignoring case, so
                            // "city" matches an output named "City".
                            if (!oi.hidden && oi.name.Equals(fieldCode, StringComparison.OrdinalIgnoreCase))
                            {
                                itemDetails.field.dataType = oi.dataType;
                                string sqldt = "";
                                // The SQL type is derived from the output's calculation type; the
                                // textual SQL type returned through sqldt is kept as the field's
                                // original type further down.
                                itemDetails.field.sql.dataType = itemDetails.field.sql.GetDataTypeSqlBasedOnCalDataType(oi.dataType, "", out sqldt);
                                itemDetails.field.parent = itemDetails.table;
                                if (oi.dataType == Schema.Field.CalDataType.Period)
                                {
                                    itemDetails.field.sql.length = 7;
                                }
                                if (oi.dataType == Schema.Field.CalDataType.Decimal)
                                {
                                    itemDetails.field.behaviour.output.mode = Schema.Field.OutputMode.None;
                                }

                                itemDetails.field.sql.orginal.dataType = sqldt;

                                found2 = true;
                                break;
                            }
                        }
                        // A cascade options query without a visible output of that name is an
                        // error, as for ordinary tables.
                        if (!found2)
                        {
                            status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Cascade Query Field '" + codePath + "' under Table " + table.code + " / " + table.description.getText() + " in Product " + product.description.getText(), "");
                            return false;
                        }
                    }
                }
                else
                {
                    status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Query Field '" + codePath + "' under Table " + table.code + " / " + table.description.getText() + " in Product " + product.description.getText(), "");
                    return false;
                }

            }
            // Adds one more join when the field needs it. A field with its own SQL join text adds
            // a join item with no table. Otherwise a non-empty linkID marks an inherited join,
            // which must resolve through a Join field on the same table.
            if (itemDetails.field != null)
                if (itemDetails.field.sql.join.Length > 0)
                {
                    itemDetails.tableJoinPath.Add(new ItemDetailsTableJoinPathItem(null, itemDetails.field, "", codePath));

                }
                else  // inherit join check

                if (!itemDetails.field.linkID.Equals(System.Guid.Empty))
                {
                    Schema.Field.Item fieldLink;
                    // The link must name a field on the field's own table; a missing field, or one
                    // that is not a Join field, is an error.
                    if (itemDetails.table.field.FindID(itemDetails.field.linkID, out fieldLink))
                    {
                        if (fieldLink.category != galrarix.Schema.Field.Category.Join)
                        {
                            status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Category on Inherit Table Join in query field '" + codePath + "' under Table " + table.code + " / " + table.description.getText() + " in product " + product.description.getText(), "");
                            return false;
                        }
                        galrarix.Schema.Table.Item tableJoin;

                        // The Join field's linkID must identify a table in the owning table's
                        // parent collection.
                        if (itemDetails.table.parent.FindID(fieldLink.linkID, out tableJoin))
                        {
                            // The new path swaps the field segment for the joined table: "/City"
                            // gives "/", then with link field code "Bill" and table "Addr" it
                            // becomes "/Addr*Bill", or "/Addr" when the link code is empty. Deeper
                            // paths keep their prefix up to the last slash.
                            string pathNew = codePath;
                            int lastPosInherit = codePath.LastIndexOf("/");
                            if (lastPosInherit <= 0)
                                pathNew = "/";
                            else
                                pathNew = galrarix.Library.Strings.MidZ(codePath, 0, lastPosInherit + 1);
                            if (fieldLink.code.Length > 0)
                                pathNew = pathNew + tableJoin.code + "*" + fieldLink.code;
                            else
                                pathNew += tableJoin.code;



                            // The inherited join is appended after any path joins, so it is the
                            // last item in tableJoinPath.
                            itemDetails.tableJoinPath.Add(new ItemDetailsTableJoinPathItem(tableJoin, fieldLink, fieldLink.code, pathNew));
                        }
                        else
                        {
                            status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Broken Inherit Table Join error on query field '" + codePath + "' under Table " + table.code + " / " + table.description.getText() + " in product " + product.description.getText(), "");
                            return false;
                        }
                    }
                    else
                    {
                        status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Broken Inherit Table Join error on query field '" + codePath + "' under Table " + table.code + " / " + table.description.getText() + " in product " + product.description.getText(), "");
                        return false;
                    }
                }
            // Reaching here means table and field were resolved and any required extra join was
            // added.
            return true;
        }


    }

    }
