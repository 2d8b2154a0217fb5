/*
 * Substitutes per-row field values into write-back SQL templates and expression text, and
 * evaluates values written as "_Expression(...)". _ResolveTemplateBuffer fills a SQL template from
 * each display item's sqlValue, evaluating any expression value first. _ResolveExpression strips
 * the wrapper and hands the inner text to _ResolveExpressionBuffer, which replaces value,
 * positional, code path and description tokens with current or previous row values. That step can
 * recurse back into _ResolveExpression for referenced fields. The text then goes through the
 * resolver and the shared evaluator, and the result is written back into the record field. A depth
 * counter passed by ref through this recursion stops it after four nested levels.
 */
using System;

using galrarix.Library;
using galrarix.Types;
using galrarix.Schema;
using galrarix.Eval;
using galrarix.Types.Writeback;
using galrarix.Connection;
using galrarix.Server;
using galrarix.Query.Library;
using galrarix.Query;
using Field = galrarix.Schema.Field;
using UserSession = galrarix.Server.UserSession;

namespace galrarix.WriteBack {
  public partial class Generic {

    /// <summary>
    /// Rewrites buffer in place and returns true, or records a status error and returns false when
    /// a field's sqlValue contains its own token or its expression fails. Tokens are handled in
    /// three passes: positional {_fN}, then {codePath}, then the codePath of realFieldItem for
    /// anything still unresolved.
    /// </summary>
    public bool _ResolveTemplateBuffer(ref string buffer, Resolver resolver, UserSession.Item userSessionItem, DisplayList displayList, DataList dataList, int rowIndex, StatusList statusList) {
      string         sValue = "";
      string         field = "";

      // Positional tokens are 1-based, so item 0 answers to {_f1}. For example, "SET a = {_f2}"
      // with items[1].sqlValue "'x'" becomes "SET a = 'x'".
      if (buffer.Contains("{_f")) {
        field = "";

        for (var fieldIndex = 0; fieldIndex < displayList.items.Count; fieldIndex++) {
          field = "{_f" + (fieldIndex + 1) + "}";
          if (buffer.Contains(field)) {
            sValue = displayList.items[fieldIndex].sqlValue;

            // A value containing its own token would put that token straight back into the buffer,
            // so this is reported as an error instead.
            if (sValue.Contains(field)) {
              StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "SQL template is recursive referencing itself " + sValue, rowIndex, fieldIndex, dataList.records[rowIndex].tag);
              return false;
            }

            if (sValue.StartsWith("_Expression(")) {
              // Each expression found in a template starts its own depth count at zero, so the
              // four-level limit applies per field value.
              var recursiveDepth = 0;
              if (!_ResolveExpression(ref sValue, resolver, userSessionItem, dataList, rowIndex, fieldIndex, statusList, ref recursiveDepth))
                return false;
            }

            // When the template already wraps the token in single quotes, the token and its quotes
            // are replaced together by the QuoteProtect output, so the quoting comes from
            // QuoteProtect and not from the template.
            if (buffer.Contains("'" + field + "'")) {
              buffer = Strings.RegExReplaceText(buffer, "'" + field + "'", Data.QuoteProtect(sValue, "'"));
            }
            // An empty string literal ('' or N'') is inserted unchanged. This is tested before the
            // next branch so that it never receives an extra N prefix.
            if (displayList.items[fieldIndex].dataType == Field.CalDataType.String && (sValue.Equals("''") || sValue.Equals("N''"))) {
              buffer = Strings.RegExReplaceText(buffer, field, sValue);
            } else if (displayList.items[fieldIndex].dataType == Field.CalDataType.String && sValue.StartsWith("'") && sValue.EndsWith("'") && displayList.platform == Platform.MsSQL && (displayList.items[fieldIndex].sqlDataTypeRaw.StartsWith("nvarchar", StringComparison.OrdinalIgnoreCase) || displayList.items[fieldIndex].sqlDataTypeRaw.StartsWith("nchar", StringComparison.OrdinalIgnoreCase))) {
              buffer = Strings.RegExReplaceText(buffer, field, "N" + sValue);
            } else {
              buffer = Strings.RegExReplaceText(buffer, field, sValue);
            }
            buffer = Strings.RegExReplaceText(buffer, field, sValue);
          }

          // Stops scanning display items as soon as no positional token remains.
          if (!buffer.Contains("{_f"))
            break;
        }
      }

      // Runs only while the buffer still holds a "{/"-style token. Each display item's codePath,
      // wrapped in braces, is the token searched for.
      if (buffer.Contains("{/")) {
        field = "";
        for (var fieldIndex = 0; fieldIndex < displayList.items.Count; fieldIndex++) {
          field = "{" + displayList.items[fieldIndex].codePath + "}";
          if (buffer.Contains(field)) {
            sValue = displayList.items[fieldIndex].sqlValue;
            if (sValue.Contains(field)) {
              StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "SQL template is recursive referencing itself " + sValue, rowIndex, fieldIndex, dataList.records[rowIndex].tag);
              return false;
            }
            if (sValue.StartsWith("_Expression(")) {
              var recursiveDepth = 0;
              if (!_ResolveExpression(ref sValue, resolver, userSessionItem, dataList, rowIndex, fieldIndex, statusList, ref recursiveDepth))
                return false;
            }
            // The marker value "<!!>" is written into SQL as the keyword null.
            if (sValue.Equals("<!!>"))
              sValue = "null";

            // Unlike the positional pass, the quoted and bare forms are alternatives here: a
            // quoted token gets QuoteProtect, and only otherwise do the empty-literal and N-prefix
            // rules apply.
            if (buffer.Contains("'" + field + "'")) {
              buffer = Strings.RegExReplaceText(buffer, "'" + field + "'", Data.QuoteProtect(sValue, "'"));
            } else {
              if (displayList.items[fieldIndex].dataType == Field.CalDataType.String && (sValue.Equals("''") || sValue.Equals("N''"))) {
                buffer = Strings.RegExReplaceText(buffer, field, sValue);
              } else if (displayList.items[fieldIndex].dataType == Field.CalDataType.String && sValue.StartsWith("'") && sValue.EndsWith("'") && displayList.platform == Platform.MsSQL && (displayList.items[fieldIndex].sqlDataTypeRaw.StartsWith("nvarchar", StringComparison.OrdinalIgnoreCase) || displayList.items[fieldIndex].sqlDataTypeRaw.StartsWith("nchar", StringComparison.OrdinalIgnoreCase))) {
                buffer = Strings.RegExReplaceText(buffer, field, "N" + sValue);
              } else {
                buffer = Strings.RegExReplaceText(buffer, field, sValue);
              }
            }
            // Exits the loop once every "{/" token has been consumed.
            if (!buffer.Contains("{/"))
              break;
          }
        }

        // Second chance for tokens left over after the codePath pass. Items whose realFieldItem is
        // null or has an empty codePath are skipped.
        if (buffer.Contains("{/")) {
          for (var fieldIndex = 0; fieldIndex < displayList.items.Count; fieldIndex++) {
            if (displayList.items[fieldIndex].realFieldItem != null && displayList.items[fieldIndex].realFieldItem.codePath.Length > 0) {
              field = "{" + displayList.items[fieldIndex].realFieldItem.codePath + "}";
              if (buffer.Contains(field)) {
                sValue = displayList.items[fieldIndex].sqlValue;
                if (sValue.Contains(field)) {
                  StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "SQL template is recursive referencing itself " + sValue, rowIndex, fieldIndex, dataList.records[rowIndex].tag);
                  return false;
                }
                if (sValue.StartsWith("_Expression(")) {
                  var recursiveDepth = 0;
                  if (!_ResolveExpression(ref sValue, resolver, userSessionItem, dataList, rowIndex, fieldIndex, statusList, ref recursiveDepth))
                    return false;
                }
                if (sValue.Equals("<!!>"))
                  sValue = "null";

                if (buffer.Contains("'" + field + "'")) {
                  buffer = Strings.RegExReplaceText(buffer, "'" + field + "'", Data.QuoteProtect(sValue, "'"));
                }
                if (displayList.items[fieldIndex].dataType == Field.CalDataType.String && (sValue.Equals("''") || sValue.Equals("N''"))) {
                  buffer = Strings.RegExReplaceText(buffer, field, sValue);
                } else if (displayList.items[fieldIndex].dataType == Field.CalDataType.String && sValue.StartsWith("'") && sValue.EndsWith("'") && displayList.platform == Platform.MsSQL && (displayList.items[fieldIndex].sqlDataTypeRaw.StartsWith("nvarchar", StringComparison.OrdinalIgnoreCase) || displayList.items[fieldIndex].sqlDataTypeRaw.StartsWith("nchar", StringComparison.OrdinalIgnoreCase))) {
                  buffer = Strings.RegExReplaceText(buffer, field, "N" + sValue);
                } else {
                  buffer = Strings.RegExReplaceText(buffer, field, sValue);
                }
                if (!buffer.Contains("{/"))
                  break;
              }
            }
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Normalises a raw field value before it is put into expression text. Dates that parse in the
    /// user's culture are re-emitted through FormatObject, and commas in numbers become dots.
    /// Values still holding a brace or starting with "_Expression" are left for later resolution.
    /// Any exception is swallowed, leaving value as it stood at that point.
    /// </summary>
    private void _ResolveExpressionValueDataTypeCheck(ref string value, UserSession.Item userSessionItem, DataList dataList, int colIndex) {
      try {
        if (value == null || value.Contains("{") || value.StartsWith("_Expression"))
          return;

        if (dataList.displayList.items[colIndex].dataTypeBase == Field.CalDataTypeBase.Date) {
          // Without a session or culture code, a date value is passed through untouched.
          if (userSessionItem == null || userSessionItem.cultureCode.Length == 0)
            return;
          // A date wrapped in double quotes is parsed without the quotes, then re-wrapped around
          // the reformatted text.
          if (value.StartsWith("\"")) {
            if (Data.IsDate(value.Replace("\"", ""), false, userSessionItem.cultureCode))
              value = "\"" + Strings.FormatObject(Data.ValDateTime(value.Replace("\"", ""), false, userSessionItem.cultureCode)) + "\"";
          } else if (Data.IsDate(value, false, userSessionItem.cultureCode))
            value = Strings.FormatObject(Data.ValDateTime(value, false, userSessionItem.cultureCode));
          return;
        }

        // Every comma is replaced, so "3,5" becomes "3.5" for the evaluator.
        if (dataList.displayList.items[colIndex].dataTypeBase == Field.CalDataTypeBase.Number && value.Contains(","))
          value = value.Replace(",", ".");
      }
      catch {
      }
    }
    /// <summary>
    /// Replaces tokens in the expression text held in buffer with record values. sValue is used
    /// only in error messages. Inserted text lands inside the evaluator's double-quoted string
    /// syntax, so embedded double quotes are rewritten as '" + Chr(34) + "', which closes and
    /// reopens the surrounding literal. With no dataList, nothing is substituted and true is
    /// returned.
    /// </summary>
    private bool _ResolveExpressionBuffer(ref string buffer, ref string sValue, Resolver resolver, UserSession.Item userSessionItem, DataList dataList, int rowIndex, int colIndex, StatusList statusList, ref int recursiveDepth) {
      string fieldValue;
      if (dataList == null) {
        return true;
      }
      // {Value} is the current cell at colIndex, and {Value.Previous} is the same column one row
      // earlier.
      if (buffer.Contains("{Value")) {
        if (buffer.Contains("{Value}")) {
          fieldValue = Strings.FormatObject(dataList.records[rowIndex].fields[colIndex].value);
          this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, colIndex);
          // A token already inside double quotes is replaced together with those quotes, so
          // QuoteProtect decides the quoting.
          buffer = buffer.Replace("\"{Value}\"", Data.QuoteProtect(fieldValue, "\"", true));
          if (buffer.Contains("{Value}")) {
            // A bare token gets a different QuoteProtect flag depending on whether the value is
            // numeric, so "42" and "abc" are inserted differently.
            if (Data.IsNumeric(fieldValue)) {
              buffer = buffer.Replace("{Value}", Data.QuoteProtect(fieldValue, "\"", false));
            } else {
              buffer = buffer.Replace("{Value}", Data.QuoteProtect(fieldValue, "\"", true));
            }
          }
        }
        if (buffer.Contains("{Value.Previous}")) {
          if (rowIndex != 0) {
            fieldValue = Strings.FormatObject(dataList.records[rowIndex - 1].fields[colIndex].value);
          } else {
            // On the first row there is no previous record, so the null default for the column's
            // data type is used instead.
            fieldValue = Strings.FormatObject(galrarix.Library.Types.GetNullDefaultValue(dataList.displayList.items[colIndex].dataType));
          }
          this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, colIndex);
          buffer = buffer.Replace("\"{Value.Previous}\"", Data.QuoteProtect(fieldValue, "\"", true));
          if (buffer.Contains("{Value.Previous}")) {
            if (Data.IsNumeric(fieldValue)) {
              buffer = buffer.Replace("{Value.Previous}", Data.QuoteProtect(fieldValue, "\"", false));
            } else {
              buffer = buffer.Replace("{Value.Previous}", Data.QuoteProtect(fieldValue, "\"", true));
            }
          }
        }
        // The "<null>" text is turned into the literal null for the evaluator.
        buffer = buffer.Replace("<null>", "null");
      }
      string fieldToken = "";
      // The loop runs over the record's fields, and index i is assumed to line up with displayList
      // item i, which is used for the data type checks.
      if (buffer.Contains("{_f")) {
        for (int i = 0; i < dataList.records[rowIndex].fields.Count; i++) {
          fieldToken = "{_f" + (i + 1) + "}";
          if (buffer.Contains(fieldToken)) {
            fieldValue = Strings.FormatObject(dataList.records[rowIndex].fields[i].value);
            if (fieldValue.Contains(fieldToken)) {
              this.StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Expression is recursive referencing itself '" + sValue + "'", rowIndex, colIndex, dataList.records[rowIndex].tag);
              return false;
            }
            // A referenced field that is itself an expression is evaluated first, using the same
            // depth counter. _ResolveExpression also stores its result in field i, so later
            // references read the evaluated value.
            if (fieldValue.StartsWith("_Expression(") && !this._ResolveExpression(ref fieldValue, resolver, userSessionItem, dataList, rowIndex, i, statusList, ref recursiveDepth)) {
              return false;
            }
            this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, i);
            if (fieldValue.Contains("\"")) {
              // For example, a value ab"c is inserted as ab" + Chr(34) + "c.
              buffer = buffer.Replace(fieldToken, fieldValue.Replace("\"", "\" + Chr(34) + \""));
            } else {
              buffer = buffer.Replace(fieldToken, fieldValue);
            }
          }
          // Previous-row form of the positional token, resolved in the same way but from record
          // rowIndex - 1.
          fieldToken = "{_f" + (i + 1) + ".Previous}";
          if (buffer.Contains(fieldToken)) {
            if (rowIndex != 0) {
              fieldValue = Strings.FormatObject(dataList.records[rowIndex - 1].fields[i].value);
            } else {
              fieldValue = Strings.FormatObject(galrarix.Library.Types.GetNullDefaultValue(dataList.displayList.items[i].dataType));
            }
            if (fieldValue.Contains(fieldToken)) {
              this.StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Expression is recursive referencing itself '" + sValue + "'", rowIndex, colIndex, dataList.records[rowIndex].tag);
              return false;
            }
            if (fieldValue.StartsWith("_Expression(") && !this._ResolveExpression(ref fieldValue, resolver, userSessionItem, dataList, rowIndex, i, statusList, ref recursiveDepth)) {
              return false;
            }
            this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, i);
            if (fieldValue.Contains("\"")) {
              buffer = buffer.Replace(fieldToken, fieldValue.Replace("\"", "\" + Chr(34) + \""));
            } else {
              buffer = buffer.Replace(fieldToken, fieldValue);
            }
          }
          if (!buffer.Contains("{_f")) {
            break;
          }
        }
        buffer = buffer.Replace("<null>", "null");
      }
      // An exact current-row {codePath} match wins. The .Previous form and the realFieldItem path
      // are tried only when that match is absent. The token is built without its closing brace so
      // that ".Previous}" can be appended.
      if (buffer.Contains("{/")) {
        for (int j = 0; j < dataList.records[rowIndex].fields.Count; j++) {
          string codePathToken = "{" + dataList.displayList.items[j].codePath;
          if (buffer.Contains(codePathToken + "}")) {
            fieldValue = Strings.FormatObject(dataList.records[rowIndex].fields[j].value);
            if (fieldValue.Contains(codePathToken + "}")) {
              this.StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Expression is recursive referencing itself '" + sValue + "'", rowIndex, colIndex, dataList.records[rowIndex].tag);
              return false;
            }
            if (fieldValue.StartsWith("_Expression(") && !this._ResolveExpression(ref fieldValue, resolver, userSessionItem, dataList, rowIndex, j, statusList, ref recursiveDepth)) {
              return false;
            }
            this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, j);
            if (fieldValue.Contains("\"")) {
              buffer = buffer.Replace(codePathToken + "}", fieldValue.Replace("\"", "\" + Chr(34) + \""));
            } else {
              buffer = buffer.Replace(codePathToken + "}", fieldValue);
            }
          } else {
            if (buffer.Contains(codePathToken + ".Previous}")) {
              if (rowIndex != 0) {
                fieldValue = Strings.FormatObject(dataList.records[rowIndex - 1].fields[j].value);
              } else {
                fieldValue = Strings.FormatObject(galrarix.Library.Types.GetNullDefaultValue(dataList.displayList.items[j].dataType));
              }
              if (fieldValue.Contains(codePathToken + ".Previous}")) {
                this.StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Expression is recursive referencing itself '" + sValue + "'", rowIndex, colIndex, dataList.records[rowIndex].tag);
                return false;
              }
              if (fieldValue.StartsWith("_Expression(") && !this._ResolveExpression(ref fieldValue, resolver, userSessionItem, dataList, rowIndex, j, statusList, ref recursiveDepth)) {
                return false;
              }
              this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, j);
              if (fieldValue.Contains("\"")) {
                buffer = buffer.Replace(codePathToken + ".Previous}", fieldValue.Replace("\"", "\" + Chr(34) + \""));
              } else {
                buffer = buffer.Replace(codePathToken + ".Previous}", fieldValue);
              }
            } else if (dataList.displayList.items[j].realFieldItem != null) {
              // From here codePathToken refers to the real field's path, not the display item's.
              codePathToken = "{" + dataList.displayList.items[j].realFieldItem.codePath;
              // The check omits the closing brace, so it also succeeds when only the .Previous
              // form is present. In that case the "}"-closed replacement simply finds nothing.
              if (buffer.Contains(codePathToken)) {
                fieldValue = Strings.FormatObject(dataList.records[rowIndex].fields[j].value);
                if (fieldValue.StartsWith("_Expression(") && !this._ResolveExpression(ref fieldValue, resolver, userSessionItem, dataList, rowIndex, j, statusList, ref recursiveDepth)) {
                  return false;
                }
                this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, j);
                if (fieldValue.Contains("\"")) {
                  buffer = buffer.Replace(codePathToken + "}", fieldValue.Replace("\"", "\" + Chr(34) + \""));
                } else {
                  buffer = buffer.Replace(codePathToken + "}", fieldValue);
                }
              }
              if (buffer.Contains(codePathToken + ".Previous}")) {
                if (rowIndex != 0) {
                  fieldValue = Strings.FormatObject(dataList.records[rowIndex - 1].fields[j].value);
                } else {
                  fieldValue = Strings.FormatObject(galrarix.Library.Types.GetNullDefaultValue(dataList.displayList.items[j].dataType));
                }
                if (fieldValue.StartsWith("_Expression(") && !this._ResolveExpression(ref fieldValue, resolver, userSessionItem, dataList, rowIndex, j, statusList, ref recursiveDepth)) {
                  return false;
                }
                this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, j);
                if (fieldValue.Contains("\"")) {
                  buffer = buffer.Replace(codePathToken + ".Previous}", fieldValue.Replace("\"", "\" + Chr(34) + \""));
                } else {
                  buffer = buffer.Replace(codePathToken + ".Previous}", fieldValue);
                }
              }
            }
          }
          // Stops once every "{/" token has been resolved.
          if (!buffer.Contains("{/")) {
            break;
          }
        }
        // Last fallback: tokens built from each item's trimmed description after
        // CodeGroomForInvalidChars, matched against current-row values only.
        if (buffer.Contains("{/")) {
          for (int k = 0; k < dataList.records[rowIndex].fields.Count; k++) {
            string descriptionToken = "{/" + Strings.CodeGroomForInvalidChars(dataList.displayList.items[k].description.Trim());
            if (buffer.Contains(descriptionToken + "}")) {
              fieldValue = Strings.FormatObject(dataList.records[rowIndex].fields[k].value);
              if (fieldValue.Contains(descriptionToken + "}")) {
                this.StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Expression is recursive referencing itself '" + sValue + "'", rowIndex, colIndex, dataList.records[rowIndex].tag);
                return false;
              }
              if (fieldValue.StartsWith("_Expression(") && !this._ResolveExpression(ref fieldValue, resolver, userSessionItem, dataList, rowIndex, k, statusList, ref recursiveDepth)) {
                return false;
              }
              this._ResolveExpressionValueDataTypeCheck(ref fieldValue, userSessionItem, dataList, k);
              if (fieldValue.Contains("\"")) {
                buffer = buffer.Replace(descriptionToken + "}", fieldValue.Replace("\"", "\" + Chr(34) + \""));
              } else {
                buffer = buffer.Replace(descriptionToken + "}", fieldValue);
              }
            }
          }
        }
        // Any remaining "{_" tags go to ResolveSpecialTags. This happens only inside this block,
        // so it runs only when the buffer held a "{/" token.
        if (buffer.Contains("{_")) {
          buffer = Query.Library.Expression.ResolveSpecialTags(buffer, resolver, null, Guid.Empty);
        }
        buffer = buffer.Replace("<null>", "null");
      }
      return true;
    }
    /// <summary>
    /// Evaluates an "_Expression(...)" value. It returns false on excess depth, a missing closing
    /// bracket, a substitution failure or an evaluator exception. Errors go to statusList when one
    /// is given; otherwise the message is written into sValue. On success sValue becomes the result
    /// plus any text after the closing bracket.
    /// </summary>
    private bool _ResolveExpression(ref string sValue, Resolver resolver, UserSession.Item userSessionItem, DataList dataList, int rowIndex, int colIndex, StatusList statusList, ref int recursiveDepth) {
      recursiveDepth++;
      // recursiveDepth is shared by ref across nested calls. A call from the template pass arrives
      // with 0 and runs at level 1, so the fifth nested level is refused.
      if (recursiveDepth > 4) {
        if (statusList != null) {
          StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Expression is recursive beyond 4 levels '" + sValue + "'", rowIndex, colIndex, dataList.records[rowIndex].tag);
        } else {
          sValue = "Recursive Expression '" + sValue + "' ";
        }
        recursiveDepth--;
        return false;
      }
      // Keeps the text after the "_Expression(" prefix. TrimEnd with an empty array removes
      // trailing whitespace.
      string expression = Strings.MidZ(sValue, "_Expression(".Length, sValue.Length).TrimEnd(new char[0]);
      string trailingText = "";
      if (expression.EndsWith(")")) {
        expression = Strings.MidZ(expression, 0, expression.Length - 1);
      } else {
        // For example, "_Expression(1+2) kg" leaves "1+2) kg". The last ")" is at index 3, so
        // expression becomes "1+2" and trailingText " kg" is appended to the result.
        int closeIndex = expression.LastIndexOf(")");
        // A ")" at index 0 is treated the same as having no closing bracket.
        if (closeIndex > 0) {
          trailingText = Strings.MidZ(expression, closeIndex + 1, expression.Length);
          expression = Strings.MidZ(expression, 0, closeIndex);
        } else {
          if (statusList != null) {
            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Invalid Expression missing closing bracket '" + sValue + "'", rowIndex, colIndex, dataList.records[rowIndex].tag);
          } else {
            sValue = "Invalid Expression missing closing bracket '" + sValue + "' ";
          }
          return false;
        }
      }
      // Token substitution runs only when a brace is present. A failure there has already been
      // reported, so this simply propagates false.
      if (expression.Contains("{") && !this._ResolveExpressionBuffer(ref expression, ref sValue, resolver, userSessionItem, dataList, rowIndex, colIndex, statusList, ref recursiveDepth)) {
        return false;
      }
      // When the filter rejects the text, sValue becomes an error message. The method still goes
      // on to store that message in the field and return true.
      if (!Filter.ExpressionAccessIsSafe(expression)) {
        sValue = "ERROR: Access denied to Expression function";
      } else {
        // The resolver rewrites the text first. Its query item is then handed to the evaluator
        // through _evalSharedObjects, and the previous result is cleared before parsing.
        resolver.Parse(ref expression);
        this._evalSharedObjects.queryItem = resolver._queryItem;
        this._evalSharedObjects.result = null;
        try {
          // _evalResult and _evaluator are instance fields, so each evaluation replaces the
          // previous result.
          this._evalResult = this._evaluator.Parse(expression);
        } catch (Exception exception) {
          if (statusList != null) {
            StatusErrorAdd(dataList, statusList, StatusItem.Category.InvalidValue, "Invalid Expression '" + sValue + "' " + exception.Message, rowIndex, colIndex, dataList.records[rowIndex].tag);
          } else {
            sValue = "Invalid Expression '" + sValue + "' " + exception.Message;
          }
          recursiveDepth--;
          return false;
        }
        sValue = Strings.FormatObject(this._evalResult.value) + trailingText;
      }
      // Writing the result back lets later references to this field read the value instead of the
      // expression text.
      if (dataList != null) {
        dataList.records[rowIndex].fields[colIndex].value = sValue;
      }
      recursiveDepth--;
      return true;
    }

    /// <summary>
    /// Returns true only when the query details are MainDetails whose connection code matches code,
    /// ignoring case. Any exception, such as a null queryItem, yields false.
    /// </summary>
    public bool IsPlatformCode(DisplayList displayList, string code) {
      try {
        if (displayList.queryItem.details != null && displayList.queryItem.details is Query.Command.Objects.MainDetails && ((Query.Command.Objects.MainDetails)displayList.queryItem.details).connDetails.code.Equals(code, StringComparison.OrdinalIgnoreCase)) {
          return true;
        }
        return false;
      }
      catch {
      }
      return false;
    }
  }
}
