/*
 * Turns a query's serialized XML and a list of parameter values into the text of an Excel
 * worksheet formula that calls one of the add-in's md functions. buildTable first makes sure a
 * table name exists, generating one from the query name through ListObject when none is given, and
 * then hands over to build. build splits the XML into quoted chunks, renders each parameter as a
 * formula argument, wraps everything in the function named by the FormulaType and prefixes "=".
 * The argument separator is a comma unless the caller asks for the current culture's list
 * separator, and in that case numbers are also written in that culture.
 */
using System;
using System.Collections.Generic;
using galrarix.Query.Library;
using ExcelDna.Integration;
using System.Globalization;
using System.Threading;
namespace galrarix.XLAddin
{
    /// <summary>
    /// Utility to recompile excel formula to return xMDq Gateway objects
    /// </summary>
    internal class FormulaBuilder
    {
        /// <summary>
        /// Length of each XML piece written as its own string literal; at 200 each piece stays
        /// under Excel's 255-character limit on a single string constant in a formula. The field is
        /// static and writable, so changing it affects every later build call.
        /// </summary>
        internal static int _paramsize = 200;

        /// <summary>
        /// Formula Type for generating internal representations of xMDq queries
        /// </summary>
        public enum FormulaType { mdValue, mdTable, mdSetShapePicture, mdDrilldown, mdPivot, mdValueRTD, mdValueWB, mdSheet, mdSplitSheet, mdSplitRow, mdSplitColumn, mdSuppressRows, mdSuppressColumns, mdGetWorkbookDetails, mdCustomData, mdEmail, mdMessage, mdFilter, mdLookup, mdValueDL, mdTableDL, mdSheetDL, mdList, mdListDL, mdSum,mdSumDL,mdLocalDataset,mdLocalDatasetDL}

        /// <summary>
        /// Uses a plain comma separator; see the overload below.
        /// </summary>
        public static string buildTable(FormulaType formulaType, string QueryName, string NamedObject, string XMLBuffer, List<object> parameters, Worksheet wks)
        {
            return buildTable(formulaType, QueryName, NamedObject, XMLBuffer, parameters, wks, false);
        }

        public static string buildTable(FormulaType formulaType, string QueryName, string NamedObject, string XMLBuffer, List<object> parameters, Worksheet wks, bool UseRegsionalSeparator)
        {

            // With no table name given, one is generated from the query name; both paths
            // pass the regional separator on.
            if (NamedObject.Equals(""))
            {

                string onlist;
                // Asks ListObject for the next free table name based on QueryName on this sheet;
                // if none can be produced, the empty string is returned and no formula is built.
                if (ListObject.TryGetNextAvailableTableName(QueryName, out onlist, wks))
                {
                    return build(formulaType, QueryName, onlist, XMLBuffer, parameters, UseRegsionalSeparator);
                }
                else
                {
                    // The user has not supplied a tablename and we cannot autogenerate one
                    return "";
                }
            }
            else
            {
                return build(formulaType, QueryName, NamedObject, XMLBuffer, parameters, UseRegsionalSeparator);
            }

        }

        public static string build(FormulaType formulaType, string QueryName, string NamedObject, string XMLBuffer, List<object> parameters)
        {
            return build(formulaType, QueryName, NamedObject, XMLBuffer, parameters, false);
        }

        public static string build(FormulaType formulaType, string QueryName, string NamedObject, string XMLBuffer, List<object> parameters, Boolean UseRegsionalSeparator)
        {
            string result = "";
            string Separator = ",";
            if (UseRegsionalSeparator)
            {
                var cultureInfo = Thread.CurrentThread.CurrentCulture;
                Separator = cultureInfo.TextInfo.ListSeparator;
            }

            // Splits the XML into _paramsize pieces and joins them with quote-separator-quote, so
            // once the whole is wrapped in outer quotes each piece becomes its own string
            // argument; with 450 characters, pieces 0–199, 200–399 and 400–449 come out as
            // "p1","p2","p3".
            for (int i = 0; i < XMLBuffer.Length; i += _paramsize)
            {
                if (i + _paramsize < XMLBuffer.Length)
                {
                    result += XMLBuffer.Substring(i,_paramsize);
                    result += "\"" + Separator + "\"";
                }
                else
                    result += XMLBuffer.Substring(i);
            }

            string extraparams = "";
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Count; i++)
                {
                    // Parameter text starting with = is written without the = and without quotes,
                    // so it goes in as a reference or expression. Strings and DateTime values are
                    // quoted, the date in the current culture's default format. Anything else is
                    // written bare, in invariant culture unless regional separators are in use, so
                    // a decimal comma does not clash with a comma separator.
                    if (parameters[i].ToString().StartsWith("="))
                    extraparams += $"{Separator}{parameters[i].ToString().Substring(1)}";
                    else if (parameters[i] is string)
                        extraparams += $"{Separator}\"{parameters[i].ToString()}\"";
                    else if (parameters[i] is DateTime)
                        extraparams += $"{Separator}\"{parameters[i].ToString()}\"";
                    else
                        extraparams += $"{Separator}{(UseRegsionalSeparator ? parameters[i].ToString() : Convert.ToString(parameters[i], CultureInfo.InvariantCulture))}";
                }
            }

            switch (formulaType)
            {
                // With a QueryName the formula names the query; with none, it carries the chunked
                // XML itself as its first arguments instead.
                case FormulaType.mdValueWB:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdValueWB(\"{result}\"{extraparams})";
                    else
                        result = $"mdValueWB(\"{QueryName}\"{extraparams})";
                    break;
                case FormulaType.mdValue:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdValue(\"{result}\"{extraparams})";
                    else
                        result = $"mdValue(\"{QueryName}\"{extraparams})";
                    break;
                case FormulaType.mdValueDL:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdValueDL(\"{result}\"{extraparams})";
                    else
                        result = $"mdValueDL(\"{QueryName}\"{extraparams})";
                    break;
                case FormulaType.mdTable:
                    // Table formulas take the table name second; when the XML is inlined the first
                    // argument is left empty, giving for example mdTable(,"Table1","<xml…>").
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdTable({Separator}\"{NamedObject}\"{Separator}\"{result}\"{extraparams})";
                    else
                        result = $"mdTable(\"{QueryName}\"{Separator}\"{NamedObject}\"{extraparams})";
                    break;
                case FormulaType.mdTableDL:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdTableDL({Separator}\"{NamedObject}\"{Separator}\"{result}\"{extraparams})";
                    else
                        result = $"mdTableDL(\"{QueryName}\"{Separator}\"{NamedObject}\"{extraparams})";
                    break;
                case FormulaType.mdSheet:
                    // Sheet formulas carry only parameters, so the separator added before the
                    // first one is dropped; this removes one character, which matches a
                    // one-character separator.
                    if (extraparams.Length > 0)
                        extraparams = extraparams.Substring(1);
                    result = $"mdSheet({extraparams})";
                    break;
                case FormulaType.mdSheetDL:
                    if (extraparams.Length > 0)
                        extraparams = extraparams.Substring(1);
                    result = $"mdSheetDL({extraparams})";
                    break;
                case FormulaType.mdList:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdList(\"{result}\"{extraparams})";
                    else
                        result = $"mdList(\"{QueryName}\"{extraparams})";
                    break;
                case FormulaType.mdListDL:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdListDL(\"{result}\"{extraparams})";
                    else
                        result = $"mdListDL(\"{QueryName}\"{extraparams})";
                    break;

                case FormulaType.mdLocalDataset:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdLocalDataset(\"{result}\"{extraparams})";
                    else
                        result = $"mdLocalDataset(\"{QueryName}\"{extraparams})";
                    break;
                case FormulaType.mdLocalDatasetDL:
                    if (QueryName == null || QueryName == string.Empty)
                        result = $"mdLocalDatasetDL(\"{result}\"{extraparams})";
                    else
                        result = $"mdLocalDatasetDL(\"{QueryName}\"{extraparams})";
                    break;


                // Any other FormulaType yields an empty string, which the check below leaves
                // without the = prefix, so callers get "" for these types.
                default:
                    result = "";
                    break;
            }
            if (result.Length>0)
             result = "=" + result;

            return result;
        }
    }
}
