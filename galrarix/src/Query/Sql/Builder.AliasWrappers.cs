/*
 * Rewrites one SQL column expression in place through a ref string. Each method returns true when
 * it finishes, or false after storing an error status in _queryItem. BuildSqlFieldAlais swaps the
 * alias placeholders for the item's alias and hands any other brace tokens to _resolver. It then
 * puts the alias in front of anything that still looks like a bare column name.
 * BuildSqlFieldWrappers reads the field's filter validation method and wraps the expression in a
 * Yes/No CASE or a value-list CASE, turning it into switch() on MsAccess, or casts spatial binary
 * columns on MsSQL. Both read the shared builder state _platform, _sqlUnicodeN, _resolver and
 * _queryItem.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using galrarix.Library;
using galrarix.Types;
using galrarix.Query.Status;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Schema.Field;

namespace galrarix.Query.Sql
{
    public partial class Builder
    {
        /// <summary>
        /// Returns true on every path that does not throw. A plain column gets the alias in front:
        /// with alais "T1", "Amount" becomes "T1.Amount". Because fieldSQL is passed by ref, any
        /// substitution made before an exception stays in the caller's string when false is
        /// returned.
        /// </summary>
        public bool BuildSqlFieldAlais(ref string fieldSQL,galrarix.Query.Command.Objects.ItemDetails itemDetails)
        {// Free the code from {_Table.Alias} and {_Join.Alias} dependancies
            try
            {
                // Set once a table-alias placeholder has been filled. When it is set the method
                // returns before the prefixing step, because the expression already names its
                // alias.
                bool _linkFields = false;
                if (fieldSQL.Contains("{_Table.Alias}"))
                {//for planner rules & other embedding, linkID created fields need the alais2
                    // alais2 is used only for a Field-category field with a non-empty linkID and a
                    // non-empty alais2. Every other case gets alais.
                    if (itemDetails.field != null && itemDetails.field.category==galrarix.Schema.Field.Category.Field && !itemDetails.field.linkID.Equals(Guid.Empty) && itemDetails.sql.alais2 != null && itemDetails.sql.alais2.Length > 0)
                    {
                        fieldSQL = fieldSQL.Replace("{_Table.Alias}", itemDetails.sql.alais2);
                        _linkFields=true;
                    }
                    else
                    {
                        fieldSQL = fieldSQL.Replace("{_Table.Alias}", itemDetails.sql.alais);
                        _linkFields=true;
                    }
                    // Returns at once when no brace tokens remain; otherwise the join placeholder
                    // and the resolver still get their turn.
                    if (fieldSQL.Contains("{") == false)
                    {
                        return true;
                    }
                }
                if (fieldSQL.Contains("{_Join.Alias}"))
                {
                    // The join placeholder also takes alais. Unlike the table placeholder, it does
                    // not set _linkFields.
                    fieldSQL = fieldSQL.Replace("{_Join.Alias}", itemDetails.sql.alais);
                    if (fieldSQL.Contains("{") == false)
                    {
                        return true;
                    }
                }
                if (fieldSQL.Contains("{"))
                {
                    // Expressions holding "{?SQL.Contains" skip the resolver, but the alias
                    // placeholders below are still replaced.
                    if (!fieldSQL.Contains("{?SQL.Contains"))
                    {
                        // The resolver's field context is set to this field before Parse. Parse
                        // can emit alias placeholders, so they are replaced again below, this time
                        // always with alais and never alais2.
                        _resolver._fieldItem = itemDetails.field;
                        _resolver.Parse(ref fieldSQL);
                    }
                    if (fieldSQL.Contains("{_Table.Alias}"))
                    {
                        fieldSQL = fieldSQL.Replace("{_Table.Alias}", itemDetails.sql.alais);
                        _linkFields=true;
                    }
                    if (fieldSQL.Contains("{_Join.Alias}"))
                    {
                        fieldSQL = fieldSQL.Replace("{_Join.Alias}", itemDetails.sql.alais);
                        _linkFields=true;
                    }
                    // Trimming here matters because the literal checks below use StartsWith and
                    // EndsWith.
                    fieldSQL = fieldSQL.Trim();
                }
                if (_linkFields)
                {
                    return true;
                }
                // An SQL comment marker inside the expression is enough to stop the alias prefix.
                if (fieldSQL.Contains("/*Option.No.Alias*/"))
                {
                    return true;
                }
                // A dotted expression is kept as it is when it already holds "alias." or has both
                // parentheses. Any other dotted text goes on to the checks below, so "0.5" is then
                // caught by the leading-zero test.
                if (fieldSQL.Contains("."))
                {
                    if (fieldSQL.Contains(itemDetails.sql.alais + "."))
                    {
                        return true;
                    }
                    else if (fieldSQL.Contains("(") && fieldSQL.Contains(")"))
                    {
                        return true;
                    }
                }
                fieldSQL = fieldSQL.Trim();
                // A quoted literal, with or without the _sqlUnicodeN prefix, is kept only if it
                // also ends with a quote. A text that opens a quote but does not close it falls
                // through to be prefixed.
                if (fieldSQL.StartsWith("'") || fieldSQL.StartsWith(_sqlUnicodeN + "'"))
                {
                    if (fieldSQL.EndsWith("'"))
                    {
                        return true;
                    }
                }
                // These checks treat an expression starting with "7=7", "(", "substring(" (any
                // case) or "0", or equal to null, as something other than a column name, so no
                // alias is added.
                if (fieldSQL.StartsWith("7=7"))
                {
                    return true;
                }
                if (fieldSQL.StartsWith("("))
                {
                    return true;
                }
                if (fieldSQL.StartsWith("substring(", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (fieldSQL.StartsWith("0"))
                {
                    return true;
                }
                if (fieldSQL.Equals("null", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // In local-cache dataset mode an empty alias falls back to J001. Outside that mode
                // the alias is put in front as it stands.
                if (_localCacheDatasetMode == true)
                {
                    if (itemDetails.sql.alais.Length > 0)
                    {
                        fieldSQL = itemDetails.sql.alais + "." + fieldSQL;
                    }
                    else
                    {
                        fieldSQL = "J001." + fieldSQL;
                    }
                }
                else
                {
                    fieldSQL = itemDetails.sql.alais + "." + fieldSQL;
                }
                return true;
            }
            catch (Exception ex)
            {
                // The error status carries the exception message and this type's full name plus
                // the method name. The caller only sees false.
                _queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"",ex.Message,GetType().FullName+"."+MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }
        /// <summary>
        /// Picks a wrapper by itemDetails.field.behaviour.filter.validationMethod. That chain is
        /// read before any null check, so a null field lands in the catch and returns false.
        /// </summary>
        public bool BuildSqlFieldWrappers(ref string fieldSQL, galrarix.Query.Command.Objects.ItemDetails itemDetails,galrarix.Query.Command.OutputItem outputItem)
        {
            try
            {
                string _confirmSQL;
                FilterValidationMethod _validationMethod=itemDetails.field.behaviour.filter.validationMethod;
                switch (_validationMethod)
                {
                case galrarix.Schema.Field.FilterValidationMethod.BooleanYesNo:
                    // Base form for MsSQL and the platforms not handled below: 0 maps to No, 1
                    // maps to Yes, and any other value to null.
                    _confirmSQL = "case " + fieldSQL + " when 0 then 'No' when 1 then 'Yes' else null end";
                    // MsAccess uses switch() with a final true branch giving null. PostgreSQL
                    // picks literals by the original data type: an empty or boolean type compares
                    // with False/True, a bit type with B'0'/B'1', and any other type keeps the 0/1
                    // form. CDataOData and ApacheDrill use false/true.
                    if (_platform!=galrarix.Connection.Platform.MsSQL)
                    {
                        if (_platform==galrarix.Connection.Platform.MsAccess)
                        {
                            _confirmSQL = "switch( " + fieldSQL + " = 0,  'No' , " + fieldSQL + " = 1, 'Yes' ,true,null )";
                        }
                        else if (_platform==galrarix.Connection.Platform.Other)
                        {
                            if (IsPlatformCode("PostgreSQL"))
                            {
                                if (itemDetails.field.sql.orginal.dataType.Length == 0 || itemDetails.field.sql.orginal.dataType.ToLower().Contains("boolean"))
                                {
                                    _confirmSQL = "case " + fieldSQL + " when False then 'No' when True then 'Yes' else null end";
                                }
                                else if (itemDetails.field.sql.orginal.dataType.StartsWith("bit",StringComparison.OrdinalIgnoreCase))
                                {
                                    _confirmSQL = "case " + fieldSQL + " when B'0' then 'No' when B'1' then 'Yes' else null end";
                                }
                            }
                            else if (IsPlatformCode("CDataOData") || IsPlatformCode("ApacheDrill"))
                            {
                                _confirmSQL = "case " + fieldSQL + " when false then 'No' when true then 'Yes' else null end";
                            }
                        }
                    }
                    // The empty catch means a failed language lookup keeps the English No/Yes text
                    // built above.
                    try
                    {
                        // Translation happens only for a non-empty language code other than "en".
                        // The ConfirmNo and ConfirmYes texts are trimmed and passed through
                        // QuoteProtect before they go inside quotes.
                        if (!_queryMainDetails.LanguageCode().Equals("en") && _queryMainDetails.LanguageCode().Length > 0)
                        {
                            if (_platform==galrarix.Connection.Platform.MsSQL || _platform==galrarix.Connection.Platform.MsSQL)
                            {
                                // MsSQL puts the translated labels in N'' literals.
                                _confirmSQL = "case " + fieldSQL + " when 0 then N'" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmNo").Trim()) + "' when 1 then N'" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmYes").Trim()) + "' else null end";
                            }
                            else if (_platform==galrarix.Connection.Platform.Other && IsPlatformCode("PostgreSQL"))
                            {
                                if (itemDetails.field.sql.orginal.dataType.Length == 0 || itemDetails.field.sql.orginal.dataType.ToLower().Contains("boolean"))
                                {
                                    _confirmSQL = "case " + fieldSQL + " when False then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmNo").Trim()) + "' when True then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmYes").Trim()) + "' else null end";
                                }
                                else if (itemDetails.field.sql.orginal.dataType.StartsWith("bit",StringComparison.OrdinalIgnoreCase))
                                {
                                    _confirmSQL = "case " + fieldSQL + " when B'0' then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmNo").Trim()) + "' when B'1' then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmYes").Trim()) + "' else null end";
                                }
                                else
                                {
                                    // For a PostgreSQL type that is neither boolean nor bit, the
                                    // translated labels still compare against 0 and 1.
                                    _confirmSQL = "case " + fieldSQL + " when 0 then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmNo").Trim()) + "' when 1 then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmYes").Trim()) + "' else null end";
                                }
                            }
                            else if (_platform==galrarix.Connection.Platform.MsAccess)
                            {
                                // MsAccess does not rebuild its switch() text. It swaps the quoted
                                // 'No' and 'Yes' already in it, so only those exact literals are
                                // replaced.
                                _confirmSQL = _confirmSQL.Replace("'No'", "'" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmNo").Trim()) + "'").Replace("'Yes'", "'" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmYes").Trim()) + "'");
                            }
                            else if (_platform==galrarix.Connection.Platform.Other && (IsPlatformCode("CDataOData") || IsPlatformCode("ApacheDrill")))
                            {
                                _confirmSQL = "case " + fieldSQL + " when false then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmNo").Trim()) + "' when true then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmYes").Trim()) + "' else null end";
                            }
                            else
                            {
                                // Platforms that match no branch above get a 0/1 CASE with plain
                                // quoted labels.
                                _confirmSQL = "case " + fieldSQL + " when 0 then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmNo").Trim()) + "' when 1 then '" + galrarix.Library.Data.QuoteProtect(_queryMainDetails.LanguageTextGet("ConfirmYes").Trim()) + "' else null end";
                            }
                        }
                    }
                    catch
                    {
                    }
                    fieldSQL = _confirmSQL;
                    return true;
                case galrarix.Schema.Field.FilterValidationMethod.ValueList:
                    // A fresh list is filled from the field's validationBuffer for each call.
                    // Nothing is kept between fields.
                    galrarix.Schema.Field.ValueList.List _valueItems=new galrarix.Schema.Field.ValueList.List();
                    _resolver._fieldItem=null; //resest context otherwise the parse will use the context of the source field.
                    string _fieldSQLbeforeRuleSet = fieldSQL;// '4714
                    // A load failure throws with the field code and the loader's message. The
                    // catch below turns that into an error status and false.
                    if (!_valueItems.Load(itemDetails.field.behaviour.filter.validationBuffer,_resolver,false,out string errMessage))
                    {
                        throw new System.Exception("Filter Item " + itemDetails.field.code + " has a invalid Value List" + "\r\n" + errMessage);
                    }
                    // A calc attribute of ValueListCode or ValueListDesc decides whether the CASE
                    // outputs codes or descriptions. Any other value keeps the list's own setting.
                    if (outputItem !=null && outputItem.attributes !=null && outputItem.attributes.calc.Length > 0)
                    {
                        if (outputItem.attributes.calc.Equals("ValueListCode"))
                        {
                            _valueItems.outputCodes = true;
                        }
                        else if (outputItem.attributes.calc.Equals("ValueListDesc"))
                        {
                            _valueItems.outputCodes=false;
                        }
                    }
                    string _ruleCaseSQL = "";
                    // Builds one " when value then label" fragment per stored value. Items with an
                    // empty outputValue add nothing.
                    for (int k=0;k<_valueItems.items.Count;k++)
                    {
                        if (_valueItems.items[k].outputValue.Length>0)
                        {
                            string _ruleSQL=_valueItems.items[k].outputValue;
                            // A comma-separated outputValue gives one when clause per non-empty
                            // piece, all with the same label. With _sqlUnicodeN as N, a VarChar
                            // field, outputValue "A,B" and code X give " when N'A' then N'X' when
                            // N'B' then N'X'".
                            if (_ruleSQL.Contains(","))
                            {
                                foreach (string _valSplit in _ruleSQL.Split(','))
                                {
                                    _ruleSQL = _valSplit;
                                    if (_ruleSQL.Length==0)
                                    {
                                        continue;
                                    }
                                    if (_ruleSQL.Equals("<blank>"))
                                    {
                                        // <blank> becomes an empty string, and the quoting step
                                        // then turns it into an empty literal.
                                        _ruleSQL = "";
                                    }
                                    // Text columns need the stored value quoted unless it is null,
                                    // the <null> marker or already a literal; a piece with a comma
                                    // cannot itself be quoted here since the split happened first.
                                    if (_ruleSQL.ToLower().Equals("null") == false && _ruleSQL.Equals("<null>") == false && itemDetails.field.sql.dataType == galrarix.Schema.Field.SqlDataType.VarChar && _ruleSQL.StartsWith("'") == false && _ruleSQL.StartsWith(_sqlUnicodeN + "'") == false)
                                    {
                                        _ruleSQL = _sqlUnicodeN + "'" + _ruleSQL + "'";
                                    }
                                    if (_valueItems.outputCodes)
                                    {
                                        // The code or description is passed through QuoteProtect
                                        // and always written as a prefixed quoted literal,
                                        // whatever the column's type.
                                        _ruleCaseSQL = _ruleCaseSQL + " when " + _ruleSQL + " then " + _sqlUnicodeN + "'" + galrarix.Library.Data.QuoteProtect(_valueItems.items[k].code) + "'";
                                    }
                                    else
                                    {
                                        _ruleCaseSQL = _ruleCaseSQL + " when " + _ruleSQL + " then " + _sqlUnicodeN + "'" + galrarix.Library.Data.QuoteProtect(_valueItems.items[k].description) + "'";
                                    }
                                }
                            }
                            else
                            {
                                if (_ruleSQL.Length == 0)
                                {
                                    continue;
                                }
                                // A null entry is passed through unquoted, so it yields "when
                                // null", which never matches in a CASE; the <null> marker stays
                                // unquoted for the NULL mapping below.
                                if (_ruleSQL.ToLower().Equals("null") == false && _ruleSQL.Equals("<null>") == false)
                                {
                                    // In the single-value path the <blank> conversion and the
                                    // quoting apply only to entries that are not null or <null>.
                                    if (_ruleSQL.Equals("<blank>"))
                                    {
                                        _ruleSQL = "";
                                    }
                                    if (itemDetails.field.sql.dataType == galrarix.Schema.Field.SqlDataType.VarChar && _ruleSQL.StartsWith("'") == false && _ruleSQL.StartsWith(_sqlUnicodeN + "'") == false)
                                    {
                                        _ruleSQL = _sqlUnicodeN + "'" + _ruleSQL + "'";
                                    }
                                }
                                if (_valueItems.outputCodes)
                                {
                                    _ruleCaseSQL = _ruleCaseSQL + " when " + _ruleSQL + " then " + _sqlUnicodeN + "'" + galrarix.Library.Data.QuoteProtect(_valueItems.items[k].code) + "'";
                                }
                                else
                                {
                                    _ruleCaseSQL = _ruleCaseSQL + " when " + _ruleSQL + " then " + _sqlUnicodeN + "'" + galrarix.Library.Data.QuoteProtect(_valueItems.items[k].description) + "'";
                                }
                            }
                        }
                    }
                    // When no fragment was built, the ValueList branch returns fieldSQL unchanged.
                    if (_ruleCaseSQL.Length>0)
                    {
                        if (itemDetails.field.sql.dataType==galrarix.Schema.Field.SqlDataType.VarChar)
                        {
                            // On text columns a <null> entry is matched through the marker
                            // '<_is_null_>'. Both the column, through coalesce, and the when value
                            // take the marker, so a NULL column hits that branch.
                            if (_ruleCaseSQL.Contains(" when <null>"))
                            {
                                _ruleCaseSQL=_ruleCaseSQL.Replace(" when <null>"," when '<_is_null_>'");
                                fieldSQL="coalesce(" + fieldSQL + ",'<_is_null_>')";
                            }
                            if (_platform==galrarix.Connection.Platform.MsSQL)
                            {
                                // On MsSQL an unmatched value falls through to a cast as NCHAR.
                                // The coalesced expression appears both at the head of the CASE
                                // and inside that cast.
                                fieldSQL="case " + fieldSQL + _ruleCaseSQL + " else CAST( " + fieldSQL + " AS NCHAR ) end";
                                // When the original type is empty or not one of nchar, nvarchar,
                                // nclob or ntext, the cast becomes CHAR and the N prefixes on when
                                // and then literals are removed.
                                if (itemDetails.field.sql.orginal.dataType.Length==0 || (itemDetails.field.sql.orginal.dataType.Length>0 && itemDetails.field.sql.orginal.dataType.ToLower().Contains("nchar")==false && itemDetails.field.sql.orginal.dataType.ToLower().Contains("nvarchar")==false && itemDetails.field.sql.orginal.dataType.ToLower().Contains("nclob")==false && itemDetails.field.sql.orginal.dataType.ToLower().Contains("ntext")==false))
                                {
                                    fieldSQL = fieldSQL.Replace(" AS NCHAR", " AS CHAR").Replace("when N'", "when '").Replace("then N'", "then '");
                                }
                            }
                            else
                            {
                                // Other platforms return the column itself for unmatched values.
                                fieldSQL="case " + fieldSQL + _ruleCaseSQL + " else " + fieldSQL + " end";
                            }
                        }
                        else
                        {
                            // Non-text columns use the number -77077 as the marker, set both in
                            // coalesce and in the when clause, so a NULL column matches the <null>
                            // entry.
                            if (_ruleCaseSQL.Contains(" when <null>"))
                            {
                                _ruleCaseSQL=_ruleCaseSQL.Replace(" when <null>"," when -77077");
                                fieldSQL="coalesce(" + fieldSQL + ",-77077)";
                            }
                            fieldSQL="case " + fieldSQL + _ruleCaseSQL + " else cast(" + fieldSQL + " as char) end";
                            if (_platform==galrarix.Connection.Platform.MsSQL)
                            {
                                // On MsSQL an empty original type, or one starting with char,
                                // varchar, clob or text, loses the N prefixes. Any other type has
                                // its cast changed to nchar.
                                if (itemDetails.field.sql.orginal.dataType.Length==0 || (itemDetails.field.sql.orginal.dataType.Length>0 && (itemDetails.field.sql.orginal.dataType.ToLower().StartsWith("char") || itemDetails.field.sql.orginal.dataType.ToLower().StartsWith("varchar") || itemDetails.field.sql.orginal.dataType.ToLower().StartsWith("clob") || itemDetails.field.sql.orginal.dataType.ToLower().StartsWith("text"))))
                                {
                                    fieldSQL = fieldSQL.Replace("when N'", "when '").Replace("then N'", "then '");
                                }
                                else
                                {
                                    fieldSQL = fieldSQL.Replace(" as char", " as nchar");
                                }
                            }
                        }
                    }
                    // Runs only on the CASE text built above; when no rule produced one the
                    // bare column is kept as it is.
                    if (_platform==galrarix.Connection.Platform.MsAccess && _ruleCaseSQL.Length>0)
                    {
                        // Turns the CASE into a switch(). Tracing column c with one rule 1 to 'A':
                        // "case c when 1 then 'A' else cast(c as char) end" becomes "switch(  c =
                        // 1,'A', true, cast(c as char) )". The first copy of c is dropped, each
                        // when becomes ",c =", each then a comma, else becomes ", true,", and the
                        // last end becomes ")".
                        fieldSQL=galrarix.Library.Strings.ReplaceFirst(fieldSQL, "case ", "switch( ");
                        fieldSQL=galrarix.Library.Strings.ReplaceFirst(fieldSQL, _fieldSQLbeforeRuleSet, "");
                        fieldSQL=fieldSQL.Replace(" when ","," + _fieldSQLbeforeRuleSet + " = ").Replace(" then ",",");
                        fieldSQL=fieldSQL.Replace(" else ",", true, ");
                        fieldSQL=galrarix.Library.Strings.ReplaceLast(fieldSQL," end"," )");
                        // Only the first comma in the text is swapped for a space.
                        fieldSQL=galrarix.Library.Strings.ReplaceFirst(fieldSQL, ",", " "); // removed leading comma
                    }
                    return true;
                default:
                    // Every validation method other than the two above reaches here. Only binary
                    // geography or geometry columns on MsSQL are changed, and only in Detail mode
                    // or with a distinct filter. All other expressions come back unchanged.
                    if (itemDetails!=null && itemDetails.field!=null && itemDetails.field.sql.dataType==galrarix.Schema.Field.SqlDataType.Binary)
                    {
                        if (_platform==galrarix.Connection.Platform.MsSQL || _platform==galrarix.Connection.Platform.MsSQL)
                        {
                            if (_queryItem.mode ==galrarix.Query.QueryMode.Detail || _queryItem.mode ==galrarix.Query.QueryMode.Detail || _queryItem.filter.distinct == true)
                            {
                                if (itemDetails.field.sql.orginal.dataType.Equals("geography",StringComparison.OrdinalIgnoreCase) || itemDetails.field.sql.orginal.dataType.Equals("geometry",StringComparison.OrdinalIgnoreCase))
                                {
                                    // An expression that already contains "cast(" is left alone,
                                    // so it is not cast twice.
                                    if (fieldSQL.Contains("cast(") == false)
                                    {
                                        fieldSQL="cast( " + fieldSQL + " as varchar(max) )\r\n";
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            catch(Exception ex)
            {
                // Same error reporting as the alias method. fieldSQL may already hold part of a
                // wrapper when false is returned.
                _queryItem.status=new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"",ex.Message,GetType().FullName+"."+MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }
    }
}
