/*
 * Answers questions about a single filter item by reading the schema field behind it, for a query
 * engine's filter handling. Most methods check which of two detail types the item carries (the
 * editor's or the command objects') and read the same setting from that type's field. Any other
 * detail type, a missing field or a caught exception yields a fixed fallback, so callers always
 * get a value instead of an exception. The larger routines build on those readers: one turns the
 * filter parameters of a URL into readable "name: value" text, and two resolve tag expressions and
 * relative date text in a filter value before display.
 */
using System;
using System.Linq;
using galrarix.Library;
using galrarix.Types;
using galrarix.Query;

namespace galrarix.Query.Library
{
    public static partial class Filter
    {
        /// <summary>
        /// Overload that always applies the item's own behaviour attributes before falling back to
        /// the field setting.
        /// </summary>
        public static System.Boolean SingleValuesOnly(galrarix.Query.Command.FilterItem filterItem, galrarix.Query.QueryMode queryMode)
        {
            return SingleValuesOnly(filterItem, queryMode, false);
        }
        /// <summary>
        /// Item attributes are checked first and can force true before the field is read; passing
        /// ignoreBehaviour as true skips them, so only the field's filter behaviour for the given
        /// query mode decides. A null filterItem throws inside the try and ends as a logged false.
        /// </summary>
        public static System.Boolean SingleValuesOnly(galrarix.Query.Command.FilterItem filterItem, galrarix.Query.QueryMode queryMode, System.Boolean ignoreBehaviour)
        {
            try
            {
                if (ignoreBehaviour == false)
                {
                    if (filterItem.attributes != null)
                    {
                        // A hidden filter counts as single-value whatever the field says.
                        if (filterItem.attributes.behaviour == Command.FilterBehaviour.Hide)
                            return true;
                        // With behaviour None, the "[_HideSingle]" option marker alone makes the
                        // item single-value; the length test avoids searching empty options.
                        if (filterItem.attributes.behaviour == Command.FilterBehaviour.None)
                            if ((filterItem.attributes.options != null) && (filterItem.attributes.options.Length > 0))
                                if (filterItem.attributes.options.Contains("[_HideSingle]"))
                                    return true;
                    }
                }

                // Editor-side details: the field's filter behaviour decides, per query mode.
                if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    if (((galrarix.Query.Editor.ItemDetails)filterItem.details).field == null)
                        return false;
                    return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.behaviour.filter.IsSingleValuesOnly(queryMode);
                }
                else if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    Schema.Field.Item item = ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field;
                    if (item == null)
                        return false;
                    return item.behaviour.filter.IsSingleValuesOnly(queryMode);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under this method's name and read as "not single-value
                // only".
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            // Reached when details is null or of another type, since "is" is false for null.
            return false;
        }
        /// <summary>
        /// Returns whether a value must be supplied for the filter in the given query mode. A null
        /// item is never mandatory, and an item whose codePath has no "/" is always mandatory
        /// without looking at the field.
        /// </summary>
        public static System.Boolean IsMandatory(galrarix.Query.QueryMode mode, galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem == null)
                    return false;
                if (filterItem.codePath.Contains("/") == false)
                    return true;
                // The field's mandatory setting is mapped to a yes or no per mode: Never and
                // Writeback give false, Always gives true, and Detail, Reference and Aggregation
                // give true only when the mode has the same name. Example: setting Reference with
                // mode Detail returns false.
                switch (GetMandatoryEnum(filterItem))
                {
                    case Schema.Field.FilterMandatory.Never:
                        return false;
                    case Schema.Field.FilterMandatory.Always:
                        return true;
                    case Schema.Field.FilterMandatory.Detail:
                        if (mode == galrarix.Query.QueryMode.Detail)
                            return true;
                        return false;
                    case Schema.Field.FilterMandatory.Reference:
                        if (mode == galrarix.Query.QueryMode.Reference)
                            return true;
                        return false;
                    case Schema.Field.FilterMandatory.Aggregation:
                        if (mode == galrarix.Query.QueryMode.Aggregation)
                            return true;
                        return false;
                    // Summary answers true for the Detail mode only.
                    case Schema.Field.FilterMandatory.Summary:
                        if (mode == galrarix.Query.QueryMode.Detail)
                            return true;
                        return false;
                    case Schema.Field.FilterMandatory.Writeback:
                        return false;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            // Reached for a setting value not listed in the switch.
            return false;
        }
        /// <summary>
        /// Reads the field's mandatory setting for IsMandatory; Never is the fallback for a missing
        /// field, an unknown details type or an exception, so such items are treated as optional.
        /// </summary>
        public static galrarix.Schema.Field.FilterMandatory GetMandatoryEnum(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    if (((galrarix.Query.Editor.ItemDetails)filterItem.details).field == null)
                        return Schema.Field.FilterMandatory.Never;
                    return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.behaviour.filter.mandatory;
                }
                else if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    if (((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field == null)
                        return Schema.Field.FilterMandatory.Never;
                    return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.behaviour.filter.mandatory;
                }
                return Schema.Field.FilterMandatory.Never;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return Schema.Field.FilterMandatory.Never;
            }
        }

        /// <summary>
        /// Returns the field's default filter text: getToValue picks defaultValue2, otherwise
        /// defaultValue1. An empty string is returned when the field or a known details type is
        /// missing, or after a logged exception.
        /// </summary>
        public static System.String GetDefaultValue(galrarix.Query.Command.FilterItem filterItem, System.Boolean getToValue)
        {
            try
            {
                if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    if (((galrarix.Query.Editor.ItemDetails)filterItem.details).field == null)
                        return "";
                    if (getToValue)
                        return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.behaviour.filter.defaultValue2;
                    return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.behaviour.filter.defaultValue1;
                }
                else if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    if (((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field == null)
                        return "";
                    if (getToValue)
                        return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.behaviour.filter.defaultValue2;
                    return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.behaviour.filter.defaultValue1;
                }
                return "";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Decides whether the filter offers a lookup list. An active sub-query on the item's
        /// attributes wins before the details are examined; editor-side details never report a
        /// lookup of their own.
        /// </summary>
        public static System.Boolean HasLookup(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem == null)
                    return false;
                if ((filterItem.attributes != null) && (filterItem.attributes.SubQueryActive()))
                    return true;
                if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    return false;
                }
                else if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    // Command-side fields have a lookup unless the lookup category is Auto; a
                    // missing field means no lookup.
                    if (((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field == null)
                        return false;
                    if (((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.lookup.category == Schema.Field.ItemLookupCategory.Auto) // NO lookup on data
                        return false;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns the field's filter validation method, with Auto as the value for a null item, a
        /// missing field, an unknown details type and any logged exception.
        /// </summary>
        public static galrarix.Schema.Field.FilterValidationMethod GetValidationMethod(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem == null)
                    return Schema.Field.FilterValidationMethod.Auto;

                if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    if (((galrarix.Query.Editor.ItemDetails)filterItem.details).field == null)
                        return Schema.Field.FilterValidationMethod.Auto;
                    return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.behaviour.filter.validationMethod;
                }
                else if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    if (((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field == null)
                        return Schema.Field.FilterValidationMethod.Auto;
                    return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.behaviour.filter.validationMethod;
                }
                return Schema.Field.FilterValidationMethod.Auto;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return Schema.Field.FilterValidationMethod.Auto;
            }
        }
        /// <summary>
        /// The field's data type is returned only while no calculation function is set on the
        /// attributes; any function gives None. Null attributes or a null field throw and end as a
        /// logged None.
        /// </summary>
        public static galrarix.Schema.Field.CalDataType GetDataType(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                switch (filterItem.attributes.GetCalFunction())
                {
                    case Command.FilterCalcFunc.None:
                        if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                            return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.dataType;
                        else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                            return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.dataType;
                        return Schema.Field.CalDataType.None;
                    default:
                        return Schema.Field.CalDataType.None;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return Schema.Field.CalDataType.None;
            }
        }
        /// <summary>
        /// Builds a readable summary of the filter parameters in a URL, such as "Region: North;
        /// Year: 2..5 - Description", joining entries with newLineSep. Returns "" when the URL has
        /// no "&amp;flt" part and keeps whatever was built if an exception is swallowed.
        /// </summary>
        public static System.String UrlFltAsKeywordListGet(galrarix.Query.Command.Item qi, System.String url, System.String newLineSep = "; ")
        {
            if (!url.Contains("&flt"))
                return "";

            System.String buffer = "";
            // A trailing "&" is appended so that the last parameter ends with a separator like all
            // the others.
            url += "&";
            try
            {
                System.String cmd, flt;
                // Each pass consumes one "&flt...=" parameter, up to 99 passes; the loop stops
                // early once FindBlock finds no further block.
                for (System.Int32 i = 1; i < 100; i++)
                {
                    if (galrarix.Library.Strings.FindBlock("&flt", "=", ref url, out flt, out cmd) == false)
                        break;

                    // cmd is the text after "flt" in the parameter name; it is used both to
                    // rebuild the URL parameter names and as the filter name to look up in the
                    // query.
                    System.String fltName = "flt" + cmd;
                    // "<!!!>" is passed in as the value for a missing parameter; for the second
                    // value it is caught below and replaced by the first value.
                    System.String fltVal1 = galrarix.Library.Data.UrlDecode(galrarix.Library.Data.UrlParamGetValue(url, fltName, "<!!!>"));
                    System.String fltVal2 = galrarix.Library.Data.UrlDecode(galrarix.Library.Data.UrlParamGetValue(url, fltName + "_2", "<!!!>"));

                    // The handled names are replaced in the URL so the next FindBlock call moves
                    // on to a different parameter rather than returning this one again.
                    url = url.Replace(fltName, "_DEL_").Replace(fltName + "_2", "_DEL2_");

                    // Parameters whose name contains "password" or "pwd", in any case, are left
                    // out of the summary.
                    if (fltName.ToLower().Contains("password") || fltName.ToLower().Contains("pwd"))
                    {
                        continue; // When writing password do not put into log
                    }

                    // A value of "<ALL>", ignoring case and surrounding spaces, is left out of the
                    // summary.
                    if (fltVal1.Trim().Equals("<ALL>", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // A missing second value, or one given as "<same_as>", turns the entry into a
                    // single value, so it prints as "key: v" rather than a range.
                    if (fltVal2.Equals("<!!!>") || fltVal2.Equals("<same_as>"))
                        fltVal2 = fltVal1;
                    // Only parameters matching a filter in the query, with a behaviour other than
                    // None, that are neither hidden-single nor locked, are listed.
                    Command.FilterItem fi = qi.filter.FindName(cmd);
                    if (fi == null)
                        continue;
                    if (fi.attributes.behaviour == Command.FilterBehaviour.None)
                        continue;
                    if (fi.IsHiddenSingle())
                        continue;
                    if (fi.IsLocked())
                        continue;

                    // Entries with both values empty add nothing.
                    if (fltVal1.Length == 0 && fltVal2.Length == 0)
                        continue;

                    // Values still holding unresolved tags or expression, encoded or marker text
                    // are skipped, so raw markup never reaches the summary.
                    if (fltVal1.Contains("{@"))
                        continue;
                    if (fltVal2.Contains("{@"))
                        continue;
                    if (fltVal1.Contains("_Expression("))
                        continue;
                    if (fltVal1.Contains("DES0x"))
                        continue;
                    if (fltVal1.Contains("_@x"))
                        continue;
                    if (fltVal2.Contains("_Expression("))
                        continue;
                    if (fltVal2.Contains("DES0x"))
                        continue;
                    if (fltVal2.Contains("_@x"))
                        continue;

                    // The label is the filter description with line breaks and HTML breaks turned
                    // into spaces. The two double-space replacements shrink a run of four spaces
                    // to one: "a    b" becomes "a  b", then "a b".
                    System.String key = GetDescription(fi).Replace("<br>", " ").Replace(" </br>", " ").Replace("<br />", " ").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace(System.String.Empty.PadLeft(2), " ").Replace(System.String.Empty.PadLeft(2), " ").Trim();
                    // An empty label, or one still holding "???" or an expression, falls back to
                    // the raw parameter name cmd.
                    if (key.Length == 0 || key.Contains("???") || key.Contains("_Expression("))
                        key = cmd;

                    // System output filters and checkbox filters whose options contain "@" are
                    // excluded, after the label has been built.
                    if (fi.codePath.StartsWith("/__sysFldOutput"))
                        continue;
                    if (fi.IsCheckbox() && fi.attributes != null && fi.attributes.options != null && fi.attributes.options.Contains("@"))
                        continue;
                    if (buffer.Length > 0)
                        buffer += newLineSep;
                    // A value starting with "<<" is printed as given, with only the first "<<"
                    // removed, and never as a range.
                    if (fltVal1.StartsWith("<<"))
                        buffer += key + ": " + galrarix.Library.Strings.ReplaceFirst(fltVal1, "<<", "");
                    else
                    {
                        // Equal values print once; otherwise the entry prints as a range, e.g.
                        // "Year: 2..5".
                        if (fltVal2.Equals(fltVal1))
                            buffer += key + ": " + fltVal1;
                        else
                            buffer += key + ": " + fltVal1 + ".." + fltVal2;
                    }
                    // A companion filter named cmd + "_Desc", or else cmd + "_CodeDesc", supplies
                    // a description that is appended as " - text".
                    fi = qi.filter.FindName(cmd + "_Desc");
                    if (fi == null)
                        fi = qi.filter.FindName(cmd + "_CodeDesc");
                    if (fi != null)
                    {
                        fltVal1 = Filter.GetFilterValue(fi, false).TrimEnd();
                        // When the companion holds exactly two items with the same value and its
                        // text contains a comma, only that one value is shown.
                        if (fltVal1.Contains(",") && fi.items.Count == 2)
                            if (fi.items[0].value.Equals(fi.items[1].value))
                                fltVal1 = fi.items[0].value;
                        if (fltVal1.Length > 0)
                            buffer += " - " + fltVal1;
                    }
                }
            }
            catch
            {
            }
            // Returns everything built so far, even when the loop broke off because of an
            // exception.
            return buffer;
        }

        /// <summary>
        /// Returns true if the lookup allows a wildcard search by default.
        /// </summary>
        /// <param name="filterItem"></param>
        /// <returns></returns>
        public static System.Boolean LookupAllowWildCardSearchByDefault(galrarix.Query.Command.FilterItem filterItem)
        {
            // The filter's own wildcard setting is checked first; without it, the field comment
            // must contain the "<LookupWildCard>" marker. A null field or comment throws and ends
            // as a logged false.
            try
            {
                if (filterItem.IsWildCardSearch())
                {
                    return true;
                }
                if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    return ((Command.Objects.ItemDetails)filterItem.details).field.comment.Contains("<LookupWildCard>");
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    return ((Editor.ItemDetails)filterItem.details).field.comment.Contains("<LookupWildCard>");
                }
                return false;
            }
            catch (Exception ex )
            {
                Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Overload that respects any calculation function set on the item.
        /// </summary>
        public static galrarix.Schema.Field.CalDataTypeBase GetDataTypeBase(galrarix.Query.Command.FilterItem filterItem)
        {
            return GetDataTypeBase(filterItem, false);
        }
        /// <summary>
        /// With no calculation function, or when getTypeBeforeFunctionsApply is true, the field's
        /// stored base type is returned. Otherwise, or for an unknown details type, the base type
        /// is derived from GetDataType, which gives None whenever a function is set, so the result
        /// is the base type Types.GetDataTypeBase maps None to.
        /// </summary>
        public static galrarix.Schema.Field.CalDataTypeBase GetDataTypeBase(galrarix.Query.Command.FilterItem filterItem, System.Boolean getTypeBeforeFunctionsApply)
        {
            try
            {
                if (filterItem.attributes.GetCalFunction() == Command.FilterCalcFunc.None || getTypeBeforeFunctionsApply)
                {
                    if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                        return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.dataTypeBase;
                    else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                        return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.dataTypeBase;
                }
                return galrarix.Library.Types.GetDataTypeBase(Filter.GetDataType(filterItem));
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return Schema.Field.CalDataTypeBase.None;
            }
        }
        /// <summary>
        /// Returns the schema field's ID, or Guid.Empty for an unknown details type or after a
        /// logged exception such as a null field.
        /// </summary>
        public static System.Guid GetID(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.ID;
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.ID;
                }
                return System.Guid.Empty;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return System.Guid.Empty;
            }
        }


        /// <summary>
        /// Operators are turned off only when the field restricts the filter to SingleValues or
        /// AllowRange. Every other case answers true, including unknown details types and
        /// exceptions.
        /// </summary>
        public static System.Boolean GetOperatorsAllowed(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    var restrictions = ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.behaviour.filter.restrict;
                    if ((restrictions == Schema.Field.FilterRestrictions.SingleValues) || (restrictions == Schema.Field.FilterRestrictions.AllowRange))
                        return false;
                    return true;
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    var restrictions = ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.behaviour.filter.restrict;
                    if ((restrictions == Schema.Field.FilterRestrictions.SingleValues) || (restrictions == Schema.Field.FilterRestrictions.AllowRange))
                        return false;
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return true;
            }
        }
      
        /// <summary>
        /// Command-side fields compute their icon key through a method, while editor-side fields
        /// store it directly. Exceptions are swallowed without logging and give an empty key.
        /// </summary>
        public static System.String GetIconKey(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    return ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.GetIconKey();
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    return ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.iconKey;
                }
                return System.String.Empty;
            }
            catch
            {
                return System.String.Empty;
            }
        }
        /// <summary>
        /// Returns a marker describing special input for the filter: "__sysSecRolesApply" when the
        /// field's code or code path contains it, otherwise a writeback colour tag found in the
        /// field's "other" behaviour text, or "".
        /// </summary>
        public static System.String GetDataTypeExtended(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                System.String extended = "";
                if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    Schema.Field.Item field = ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field;
                    if ((field.behaviour.other != null) && (field.behaviour.other.Contains("<")))
                        extended = field.behaviour.other;
                    // The security roles check returns straight away, so it takes precedence over
                    // any writeback tag read just before it.
                    if (field.code.Contains("__sysSecRolesApply"))
                        return "__sysSecRolesApply";
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    Types.Field.Item field = ((galrarix.Query.Editor.ItemDetails)filterItem.details).field;
                    if ((field.behaviour.other != null) && (field.behaviour.other.Contains("<")))
                        extended = field.behaviour.other;
                    if (field.codePath.Contains("__sysSecRolesApply"))
                        return "__sysSecRolesApply";
                }
                // Only "other" text containing "<" is considered. If both tags are present, the
                // Basic variant wins because it is tested first.
                if (extended.Length> 0)
                { 
                    if (extended.Contains("<WritebackColorHtmlBasic>"))
                        return "<WritebackColorHtmlBasic>";
                    if (extended.Contains("<WritebackColorHtml>"))
                        return "<WritebackColorHtml>";
                }
                return "";
            }
            catch
            {
                return System.String.Empty;
            }
        }

        /// <summary>
        /// A lookup counts as static when the field validates against a value list or a hierarchy.
        /// Any other method, an unknown details type or an exception gives false.
        /// </summary>
        public static System.Boolean GetLookupStatic(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    Schema.Field.Item field = ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field;
                    if (field.behaviour.filter.validationMethod == Schema.Field.FilterValidationMethod.ValueList)
                        return true;
                    if (field.behaviour.filter.validationMethod == Schema.Field.FilterValidationMethod.Hierarchy)
                        return true;
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    Types.Field.Item field = ((galrarix.Query.Editor.ItemDetails)filterItem.details).field;
                    if (field.behaviour.filter.validationMethod == Schema.Field.FilterValidationMethod.ValueList)
                        return true;
                    if (field.behaviour.filter.validationMethod == Schema.Field.FilterValidationMethod.Hierarchy)
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Hint text comes from the field comment on the command side but from the "other"
        /// behaviour text on the editor side; null becomes "" and exceptions are swallowed.
        /// </summary>
        public static System.String GetHints(galrarix.Query.Command.FilterItem filterItem)
        {
            try
            {
                if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
                {
                    System.String hints = ((galrarix.Query.Command.Objects.ItemDetails)filterItem.details).field.comment;
                    if (hints == null)
                        return "";
                    return hints;
                }
                else if (filterItem.details is galrarix.Query.Editor.ItemDetails)
                {
                    System.String hints = ((galrarix.Query.Editor.ItemDetails)filterItem.details).field.behaviour.other;
                    if (hints == null)
                        return "";
                    return hints;
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Resolves tag expressions in a filter value and returns the rewritten text. Any exception
        /// in a stage leaves the buffer as that stage left it, so partly resolved text can come
        /// back.
        /// </summary>
        public static System.String ResolveControlTag(galrarix.Core core, galrarix.Query.Command.Item qi, galrarix.Query.Command.FilterItem filterItem, System.String buffer)
        {
            try
            {
                // A value that is wholly one "{=...}" tag is resolved here only for filters whose
                // codePath has no "/".
                if (buffer.StartsWith("{=") && buffer.EndsWith("}"))
                {
                    if (filterItem.codePath.Contains("/") == false)
                    {
                        //  normal filter has to be resolved in refresh time
                        galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(qi);
                        // The resolver needs the product item, found by a fuzzy match on the
                        // query's product code when the resolver has none. When the query has
                        // editor main details, the user session's product item is also attached,
                        // matched by the product's mount ID.
                        if (resolver._productItem == null)
                            core.product.FindCodeFuzzy(qi.productCode, out resolver._productItem);
                        if ((resolver._userSessionProductItem == null) && (resolver._productItem != null))
                        {
                            // Failures while looking up the user session are ignored, and parsing
                            // goes ahead without it.
                            try
                            {
                                if (qi.details is galrarix.Query.Editor.MainDetails)
                                {
                                    var usid = ((Query.Editor.MainDetails)qi.details).userSessionID;
                                    Server.UserSession.Item item;
                                    Server.UserSession.ProductItem productItem;
                                    if (core.server.userSession.FindID(usid, out item))
                                    {
                                        if (item.product.FindMountID(resolver._productItem.mountID, out productItem))
                                            resolver._userSessionProductItem = productItem;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        resolver.Parse(ref buffer);
                    }
                }
            }
            catch
            {
            }
            try
            {
                // Second pass for any remaining "{=", "{?" or "{_" tags anywhere in the text, with
                // the same product and user session set-up.
                if (buffer.Contains("{") && buffer.Contains("}"))
                {
                    if (buffer.Contains("{=")
                        || buffer.Contains("{?")
                        | buffer.Contains("{_")
                        )
                    {
                        galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(qi);
                        if (resolver._productItem == null)
                            core.product.FindCodeFuzzy(qi.productCode, out resolver._productItem);
                        if ((resolver._userSessionProductItem == null)&& (resolver._productItem != null) )
                        {
                            try
                            {
                                if (qi.details is galrarix.Query.Editor.MainDetails)
                                {
                                    var usid = ((Query.Editor.MainDetails)qi.details).userSessionID;
                                    Server.UserSession.Item item;
                                    Server.UserSession.ProductItem productItem;
                                    if (core.server.userSession.FindID(usid, out item))
                                    {
                                        if (item.product.FindMountID(resolver._productItem.mountID, out productItem))
                                            resolver._userSessionProductItem = productItem;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        resolver.Parse(ref buffer);
                    }
                }
                // Conditional "##IF(" ... "##END" blocks are parsed last, with only the product
                // item set on the resolver, after the brace tags above have been replaced.
                if (buffer.Contains("##IF(") && buffer.Contains("##END"))
                {
                    galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(qi);
                    if (resolver._productItem == null)
                        core.product.FindCodeFuzzy(qi.productCode, out resolver._productItem);
                    resolver.Parse(ref buffer);
                }
            }
            catch          {            }
            return buffer;
        }
        /// <summary>
        /// Turns relative date text into a formatted date for date-based filters, formatted with
        /// cultureCode when one is given. Empty input and any text that cannot be resolved are
        /// returned unchanged.
        /// </summary>
        public static System.String ResolveRelativeDatesAndPeriods(galrarix.Query.Command.FilterItem filterItem, System.String buffer, System.String cultureCode)
        {
            if (buffer.Length == 0)
                return buffer;

            try
            {
                // Only text starting with "DATE" (ignoring case) or containing a space is treated
                // as a candidate expression, and only for filters whose base type is Date.
                if ((buffer.StartsWith("DATE", StringComparison.OrdinalIgnoreCase)) || (buffer.Contains(" ")))
                {
                    if (Filter.GetDataTypeBase(filterItem) == Schema.Field.CalDataTypeBase.Date)
                    {
                        galrarix.Library.ResolverDates resolver = new galrarix.Library.ResolverDates();
                        // When the resolver cannot calculate the text, the original text is kept.
                        if (resolver.Calculate(buffer, true, cultureCode, false) == false)
                            return buffer;

                        // Date-only types are passed through Data.ValDate, while Time and DateTime
                        // types keep resolver.result as it was computed.
                        System.DateTime _dateTime = galrarix.Library.Data.ValDate(resolver.result);
                        var _DataType = Filter.GetDataType(filterItem);
                        var _timeFormat = (_DataType == galrarix.Schema.Field.CalDataType.Time || _DataType == galrarix.Schema.Field.CalDataType.DateTime);

                        if (_timeFormat)
                        {
                            _dateTime = resolver.result;
                        }
                        if (string.IsNullOrEmpty(cultureCode) == false)
                        {
                            try
                            {
                                // The culture's short date pattern ("d") is used, followed by a
                                // space and the short time pattern ("t") for time types. If the
                                // culture cannot be created, the default DateTime.ToString()
                                // output of the current culture is used instead.
                                var _cultureInfo = new System.Globalization.CultureInfo(galrarix.Library.Data.CultureAdjust(cultureCode));
                                if (_timeFormat)
                                {
                                    return _dateTime.ToString("d", _cultureInfo) + " " + _dateTime.ToString("t", _cultureInfo);
                                }

                                return _dateTime.ToString("d", _cultureInfo);
                            }
                            catch
                            {
                                return _dateTime.ToString();
                            }
                        }
                        else
                        {
                            return _dateTime.ToString();
                        }
                    }
                }
            }
            catch
            {
            }
            // When no date is resolved, or an error occurs, the original buffer is returned and
            // not a formatted date.
            return buffer;
        }
    }
}
