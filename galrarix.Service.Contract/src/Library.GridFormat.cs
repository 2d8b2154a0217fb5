/*
 * Turns a query's publish settings and output columns into client-side strings for a grid. It
 * resolves cell colours through theme overrides, and appends Kendo aggregate and footer
 * definitions per column. It also emits YAHOO cell-formatter functions, flattens prompt filters
 * into name=value lists, and formats column header members. BuildGridAggr writes into caller-owned
 * strings passed by ref (column definitions, data-source aggregates, extra JavaScript functions)
 * plus a shared flag. The caller must call it once per column, in display order, so that only the
 * first visible column gets the total label. The other methods are standalone and return their
 * result.
 */
using System;
using System.Collections.Generic;

using galrarix.AR.Library;

using galrarix.Cube;

using galrarix.Engine;
using galrarix.Eval;

using galrarix.Library;
using galrarix.Schema.Field;

using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Query.Library;


namespace galrarix.Service.Contract {
  public partial class Library {

    public static bool ColoursGet(galrarix.Query.Publish.Color color, out string backColor, out string foreColor) {
      // Convenience overload for callers without query details: builds a RestQueryDetails from
      // null and looks up colours by the enum value's name.
      return ColoursGet(new RestQueryDetails(null), color.ToString(), out backColor, out foreColor);
    }
    public static bool ColoursGet(RestQueryDetails qdt, galrarix.Query.Publish.Color color, out string backColor, out string foreColor) {
      return ColoursGet(qdt, color.ToString(), out backColor, out foreColor);
    }
    /// <summary>
    /// Looks up the colours for the possibly overridden colour name. It returns true only when an
    /// override changed the name, and false when the requested colour was used as is.
    /// </summary>
    public static bool ColoursGet(RestQueryDetails qdt, string colorEnumName, out string backColor, out string foreColor) {
      // When the item has no custom colours of its own and a general theme colour string exists,
      // the theme is copied onto the publish item. This change persists on qdt for later calls.
      if( qdt.publishItem.customHtmlColorsEnabled==false && App.publisherThemeColorGeneral.Length>0 ) {
        qdt.publishItem.customHtmlColorsEnabled = true;
        qdt.publishItem.customHtmlColors = App.publisherThemeColorGeneral;
      }
      string newColorEnumName = galrarix.Query.Publish.Item.GetColourOverride(colorEnumName, qdt.publishItem.customHtmlColors, qdt.publishItem.customHtmlColorsEnabled);
      galrarix.Query.Publish.Item.GetColours(newColorEnumName, out backColor, out foreColor);
      // No override applied, so both colours already come from the requested name.
      if( colorEnumName.Equals(newColorEnumName) ) {return false; }
      // On an override, the colours are re-read for the original name, but only the fore colour is
      // kept. The result is the back colour from the override and the fore colour from the
      // original name.
      string backColor1 = ""; galrarix.Query.Publish.Item.GetColours(colorEnumName, out backColor1, out foreColor);
      return true;
    }

    //----------------------------------------------------------

    public static void BuildGridAggr(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.OutputItem oi, string colKey, string format, string totalLabel, bool showTotalRow, string colAlignOverride, ref bool firstVisibleColFound, ref string columnDefs, ref string aggreDefs, ref string groupFunc) {
      // '#' starts code in Kendo templates, so it is escaped to \\# inside the generated
      // JavaScript string literal. This lets the label show literally in footers.
      totalLabel = galrarix.Library.Strings.JavaScriptEncode(totalLabel, false).Replace("#", "\\\\#");
      // Only left, right and center (any case) map to a CSS class. Any other value leaves cssAlgn
      // empty, and each case's own default alignment applies.
      string cssAlgn = ""; if( colAlignOverride.Length>0 ) {
        if( colAlignOverride.Equals("left",StringComparison.OrdinalIgnoreCase) ) { cssAlgn = "slLeft";
        } else if( colAlignOverride.Equals("right",StringComparison.OrdinalIgnoreCase) ) { cssAlgn = "slRight";
        } else if( colAlignOverride.Equals("center",StringComparison.OrdinalIgnoreCase) ) { cssAlgn = "slCenter";
        }
      }

      CalDataType dataType = galrarix.Query.Library.Output.GetDataType(oi);
      CalDataTypeBase dataTypeBase = galrarix.Query.Library.Output.GetDataTypeBase(oi);
      OutputFormat fmt = null; if( oi.attributes!=null ) { fmt = oi.attributes.GetFormat(); }
      // The format is escaped the same way because it is embedded in kendo.format template text
      // below.
      string format2 = Strings.JavaScriptEncode(format, false).Replace("#", "\\\\#");
      // A trailing "; " (an empty negative section) is cut to a single space.
      if( format2.EndsWith("; ") ) { format2 = format2.MidZ(0, format2.Length-2)+" "; }
      // A format such as "#,###,##0; " ends up as exactly this escaped text and is swapped for
      // Kendo's "n0".
      if( !format2.Contains("0.0") && format2.Equals("\\\\#,\\\\#\\\\#\\\\#,\\\\#\\\\#0 ") ) { format2 = "n0";  }

      OutputShowTotal showTotalItem = oi.showTotal;

      // Obscured or hidden columns never take the total label, so it moves on to the next visible
      // column.
      bool skipCol = oi.IsObscured() || oi.hidden;

      // For non-numeric columns, Auto, true and Average become Sum. Sum has no case in the switch
      // below, so no aggregate is emitted for them, while Count, Min and Max still apply.
      if( dataTypeBase!=CalDataTypeBase.Number ) {
        if( (showTotalItem==OutputShowTotal.Auto) || (showTotalItem==OutputShowTotal.@true) || (showTotalItem==OutputShowTotal.Average) || (showTotalItem==OutputShowTotal.Auto) ) {
          showTotalItem = OutputShowTotal.Sum;
        }
      } else {
        // A currency column left on Auto is averaged rather than summed.
        if( (dataType==CalDataType.Currency) && (oi.showTotal==OutputShowTotal.Auto) && (showTotalItem==OutputShowTotal.Auto) ) {
          showTotalItem = OutputShowTotal.Average;
        }
        try {
          // Numeric Auto columns whose caption ends in " ID", " No.", " No", "Price" or "%" become
          // Sum, so they get no footer aggregate. For example, "Order ID" is not totalled. Any
          // exception while reading the caption is swallowed and leaves Auto in place.
          if( showTotalItem==OutputShowTotal.Auto ) {
            string coldisplayname = galrarix.Query.Library.Output.GetCaption(queryItem, oi);
            if( coldisplayname.Length>0 ) {
              if( coldisplayname.EndsWith(" ID", StringComparison.OrdinalIgnoreCase) || coldisplayname.EndsWith(" No.", StringComparison.OrdinalIgnoreCase) || coldisplayname.EndsWith(" No", StringComparison.OrdinalIgnoreCase) || coldisplayname.EndsWith("Price", StringComparison.OrdinalIgnoreCase) || coldisplayname.EndsWith("%", StringComparison.OrdinalIgnoreCase) ) {
                showTotalItem = OutputShowTotal.Sum;
              }
            }
          }
        } catch {}
      }

      string aggf = "";
      // Each case appends the group aggregate and group footer to columnDefs. When showTotalRow is
      // set it also adds a grand-total footer, and it always adds a data-source aggregate entry to
      // aggreDefs. Values without a case add nothing.
      switch( showTotalItem ) {
        case OutputShowTotal.Count:
          // Count works for any data type, so it needs no number format.
          columnDefs = columnDefs+",aggregates:[\"count\"],groupFooterTemplate: \"#=count#\"";
          if( showTotalRow ) {
            // The first visible column takes the total label in front of its value and sets the
            // shared flag, so later columns show only the value.
            if( firstVisibleColFound==false && skipCol==false ) { firstVisibleColFound = true;
              columnDefs = columnDefs+",footerTemplate: \""+totalLabel+"  #=count#\"";
            } else {
              columnDefs = columnDefs+",footerTemplate: \"#=count#\"";
            }
            if( cssAlgn.Length>0 ) {
              columnDefs = columnDefs+",footerAttributes: {\"class\": \"table-footer-cell "+cssAlgn+"\"}";
            } else {
              columnDefs = columnDefs+",footerAttributes: {\"class\": \"table-footer-cell slRight\"}";
            }
          }
          // aggreDefs is a comma-separated list of Kendo aggregate objects, one per totalled
          // column.
          if( aggreDefs.Length>0 ) { aggreDefs = aggreDefs+","; }
          aggreDefs = aggreDefs+"{ field:\""+colKey+"\", aggregate: \"count\" }";
          break;

        case OutputShowTotal.Auto: case OutputShowTotal.@true: 
          // Auto and true both sum; the group footer formats the sum with the column's format.
          aggf = ",aggregates:[\"sum\"],groupFooterTemplate: \"#:kendo.format('{0:"+format2+"}', sum)#\"";
          if( cssAlgn.Length>0 ) {
            aggf += ",footerAttributes: {\"class\": \"table-footer-cell "+cssAlgn+"\"}";
          } else {
            aggf += ",footerAttributes: {\"class\": \"table-footer-cell slRight\"}";
          }
          // When the number format hides zeros or shows negatives in red, kendo.format is swapped
          // for FormatNumCustom. Its booleans are lower-cased so they are JavaScript literals. The
          // Replace only matches because its search text is identical to the template built just
          // above.
          if( fmt!=null && fmt.fNumber!=null  && fmt.fNumber.Active() ) {
            if( !fmt.fNumber.showZeros || fmt.fNumber.showNegAsRed ) {
              aggf = aggf.Replace("#:kendo.format('{0:"+format2+"}', sum)", "#=FormatNumCustom(sum,'"+format2+"',"+fmt.fNumber.showNegAsRed.ToString().ToLower()+","+fmt.fNumber.showZeros.ToString().ToLower()+")");
            }
          }
          columnDefs = columnDefs+aggf;

          // The grand-total footer is built separately from the group footer, with the same
          // FormatNumCustom swap.
          if( showTotalRow ) {
            if( firstVisibleColFound==false && skipCol==false ) { firstVisibleColFound = true;
              aggf = ",footerTemplate: \""+totalLabel+" #:kendo.format('{0:"+format2+"}', sum)#\"";
            } else {
              aggf = ",footerTemplate: \"#:kendo.format('{0:"+format2+"}', sum)#\"";
            }
            if( fmt!=null && fmt.fNumber!=null  && fmt.fNumber.Active() ) {
              if( !fmt.fNumber.showZeros || fmt.fNumber.showNegAsRed ) {
                aggf = aggf.Replace("#:kendo.format('{0:"+format2+"}', sum)", "#=FormatNumCustom(sum,'"+format2+"',"+fmt.fNumber.showNegAsRed.ToString().ToLower()+","+fmt.fNumber.showZeros.ToString().ToLower()+")");
              }
            }
            columnDefs = columnDefs+aggf;
          }
          if( aggreDefs.Length>0 ) { aggreDefs = aggreDefs+","; }
          aggreDefs = aggreDefs+"{ field:\""+colKey+"\", aggregate: \"sum\" }";
          break;

        case OutputShowTotal.Min: case OutputShowTotal.Max:
          // Min and Max share one path; minMax is both the Kendo aggregate name and the template
          // variable.
          string minMax = "min"; if( showTotalItem==OutputShowTotal.Max ) { minMax = "max"; }
          // Numbers default to right alignment and can use FormatNumCustom. Dates default to left
          // with plain kendo.format, and other types emit nothing for Min/Max.
          if( dataTypeBase==CalDataTypeBase.Number ) {
            aggf = ",aggregates:[\""+minMax+"\"],groupFooterTemplate: \"#:kendo.format('{0:"+format2+"}', "+minMax+")#\"";
            if( cssAlgn.Length>0 ) {
              aggf += ",footerAttributes: {\"class\": \"table-footer-cell "+cssAlgn+"\"}";
            } else {
              aggf += ",footerAttributes: {\"class\": \"table-footer-cell slRight\"}";
            }
            if( fmt!=null && fmt.fNumber!=null && fmt.fNumber.Active() ) {
              if( !fmt.fNumber.showZeros || fmt.fNumber.showNegAsRed ) {
                aggf = aggf.Replace("#:kendo.format('{0:"+format2+"}', "+minMax+")", "#=FormatNumCustom("+minMax+",'"+format2+"',"+fmt.fNumber.showNegAsRed.ToString().ToLower()+","+fmt.fNumber.showZeros.ToString().ToLower()+")");
              }
            }
            columnDefs = columnDefs+aggf;
            if( showTotalRow ) {
              if( firstVisibleColFound==false && skipCol==false ) { firstVisibleColFound = true;
                aggf = ",footerTemplate: \""+totalLabel+" #:kendo.format('{0:"+format2+"}', "+minMax+")#\"";
              } else {
                aggf = ",footerTemplate: \"#:kendo.format('{0:"+format2+"}', "+minMax+")#\"";
              }
              if( fmt!=null && fmt.fNumber!=null && fmt.fNumber.Active() ) {
                if( !fmt.fNumber.showZeros || fmt.fNumber.showNegAsRed ) {
                  aggf = aggf.Replace("#:kendo.format('{0:"+format2+"}', "+minMax+")", "#=FormatNumCustom("+minMax+",'"+format2+"',"+fmt.fNumber.showNegAsRed.ToString().ToLower()+","+fmt.fNumber.showZeros.ToString().ToLower()+")");
                }
              }
              columnDefs = columnDefs+aggf;
            }
            if( aggreDefs.Length>0 ) { aggreDefs = aggreDefs+","; }
            aggreDefs = aggreDefs+"{ field:\""+colKey+"\", aggregate: \""+minMax+"\" }";
          } else if( dataTypeBase==CalDataTypeBase.Date ) {
            aggf = ",aggregates:[\""+minMax+"\"],groupFooterTemplate: \"#:kendo.format('{0:"+format2+"}', "+minMax+")#\"";
            if( cssAlgn.Length>0 ) {
              aggf += ",footerAttributes: {\"class\": \"table-footer-cell "+cssAlgn+"\"}";
            } else {
              aggf += ",footerAttributes: {\"class\": \"table-footer-cell slLeft\"}";
            }
            columnDefs = columnDefs+aggf;
            if( showTotalRow ) {
              if( firstVisibleColFound==false && skipCol==false ) { firstVisibleColFound = true;
                aggf = ",footerTemplate: \""+totalLabel+" #:kendo.format('{0:"+format2+"}', "+minMax+")#\"";
              } else {
                aggf = ",footerTemplate: \"#:kendo.format('{0:"+format2+"}', "+minMax+")#\"";
              }
              columnDefs = columnDefs+aggf;
            }
            if( aggreDefs.Length>0 ) { aggreDefs = aggreDefs+","; }
            aggreDefs = aggreDefs+"{ field:\""+colKey+"\", aggregate: \""+minMax+"\" }";
          }
          break;

        case OutputShowTotal.Average:
          // Averages start as Kendo's plain average; the block below may replace this with a ratio
          // of two column sums.
          aggf = ",aggregates:[\"average\"],groupFooterTemplate: \"#:kendo.format('{0:"+format2+"}', average)#\"";
          if( cssAlgn.Length>0 ) {
            aggf += ",footerAttributes: {\"class\": \"table-footer-cell "+cssAlgn+"\"}";
          } else {
            aggf += ",footerAttributes: {\"class\": \"table-footer-cell slRight\"}";
          }
          if( fmt!=null && fmt.fNumber!=null  && fmt.fNumber.Active() ) {
            if( !fmt.fNumber.showZeros || fmt.fNumber.showNegAsRed ) {
              aggf = aggf.Replace("#:kendo.format('{0:"+format2+"}', average)", "#=FormatNumCustom(average,'"+format2+"',"+fmt.fNumber.showNegAsRed.ToString().ToLower()+","+fmt.fNumber.showZeros.ToString().ToLower()+")");
            }
          }
          string averageBespokeJS = "";
          // An expression column that uses both DivSafe( and IncludeTotalRows( is matched
          // case-insensitively. Its footer shows sum(first argument) / sum(second argument)
          // instead of the mean of the row ratios.
          if( oi.function==OutputFunction.Expression && oi.expression.buffer.ToLower().Contains("DivSafe(".ToLower()) && oi.expression.buffer.ToLower().Contains("IncludeTotalRows(".ToLower()) ) {
            // Takes up to 1000 characters starting at DivSafe.
            string rem = oi.expression.buffer.MidZ( oi.expression.buffer.ToLower().IndexOf("DivSafe(".ToLower()), 1000);
            string f1, emv;
            // When FindBlock finds the bracketed block, rem becomes its out value emv, which the
            // split below treats as the argument list.
            if( Strings.FindBlock("(", ")", ref rem, out f1, out emv) ) { rem = emv; }
            string f1Name = "";
            string f2Name = "";
            // Splits at the first comma, so "{Revenue}, {Units}" gives Revenue and Units. An
            // argument without braces is blanked, and the second name keeps everything after the
            // first comma.
            if( rem.Contains(",") ) {
              f1Name = rem.MidZ(0, rem.IndexOf(",")).Trim();
              f2Name = rem.MidZ(rem.IndexOf(",")+1, 1000).Trim();
              if( f1Name.Contains("{") ) { f1Name = f1Name.Replace("{%","").Replace("{","").Replace("}","").Trim();
              } else { f1Name=""; }
              if( f2Name.Contains("{") ) { f2Name = f2Name.Replace("{%","").Replace("{","").Replace("}","").Trim();
              } else { f2Name=""; }
            }
            bool foundf1 = false; bool foundf2 = false;
            if( f1Name.Length>0 && f2Name.Length>0 ) {
              // Field references are "f" plus the 1-based position among visible columns. With
              // visible columns Revenue and Units, the names become f1 and f2.
              int visPeerItemIndex = 0;
              foreach( galrarix.Query.Command.OutputItem peerOutputItem in queryItem.output.items ) { if( !peerOutputItem.hidden ) { visPeerItemIndex++;
                if( foundf1==false && peerOutputItem.name.Equals(f1Name,StringComparison.OrdinalIgnoreCase) ) { f1Name = "f"+visPeerItemIndex.ToString(); foundf1 = true; }
                if( foundf2==false && peerOutputItem.name.Equals(f2Name,StringComparison.OrdinalIgnoreCase) ) { f2Name = "f"+visPeerItemIndex.ToString(); foundf2 = true; }
              } }
              // A second pass matches by caption for any argument that was not found by output
              // name.
              visPeerItemIndex = 0;
              foreach( galrarix.Query.Command.OutputItem peerOutputItem in queryItem.output.items ) { if( !peerOutputItem.hidden ) { visPeerItemIndex++;
                if( foundf1==false && peerOutputItem.attributes.caption.Equals(f1Name,StringComparison.OrdinalIgnoreCase) ) { f1Name = "f"+visPeerItemIndex.ToString(); foundf1 = true; }
                if( foundf2==false && peerOutputItem.attributes.caption.Equals(f2Name,StringComparison.OrdinalIgnoreCase) ) { f2Name = "f"+visPeerItemIndex.ToString(); foundf2 = true; }
              } }
            }
            if( foundf1 && foundf2 ) {
              // Each column gets its own JavaScript function. If a function of that name is
              // already in groupFunc, the column's _index is used instead, so the name is not
              // defined twice.
              string aggAverageBespokeJS = "SlDivSafe"+oi.name+"(data)";
              if( groupFunc.Contains(aggAverageBespokeJS) ) { aggAverageBespokeJS = "SlDivSafe"+oi._index.ToString()+"(data)"; }
              // The generated function returns 0.0 when the divisor sum is zero, otherwise the
              // ratio, for example 500 / 20 gives 25. Errors are swallowed, and it then returns
              // undefined.
              groupFunc += "\r\nfunction "+aggAverageBespokeJS+" {\r\n  try {\r\n    if( data."+f2Name+".sum==0 ) {return 0.0;}\r\n   return data."+f1Name+".sum / data."+f2Name+".sum;\r\n  } catch (err)  {}\r\n}\r\n";
              averageBespokeJS = aggAverageBespokeJS;
              // Points both the plain and the FormatNumCustom group footer at the generated
              // function instead of Kendo's average.
              aggf = aggf.Replace("average)", averageBespokeJS+")");
              aggf = aggf.Replace("FormatNumCustom(average,", "FormatNumCustom("+averageBespokeJS+",");
            }
          }
          columnDefs = columnDefs+aggf;
          if( showTotalRow ) {
            if( firstVisibleColFound==false && skipCol==false ) { firstVisibleColFound = true;
              // In the first visible column, the label and the value sit in inline divs with the
              // value floated right.
              aggf = ",footerTemplate: \"<div style='display:inline;'>"+totalLabel+" <div style='display:inline;float:right;'>#:kendo.format('{0:"+format2+"}', average)#</div></div>\"";
            } else {
              aggf = ",footerTemplate: \"#:kendo.format('{0:"+format2+"}', average)#\"";
            }
            if( fmt!=null && fmt.fNumber!=null && fmt.fNumber.Active() ) {
              if( !fmt.fNumber.showZeros || fmt.fNumber.showNegAsRed ) {
                aggf = aggf.Replace("#:kendo.format('{0:"+format2+"}', average)", "#=FormatNumCustom(average,'"+format2+"',"+fmt.fNumber.showNegAsRed.ToString().ToLower()+","+fmt.fNumber.showZeros.ToString().ToLower()+")");
              }
            }
            // Replaces every "average" in the footer, which covers both the kendo.format and the
            // FormatNumCustom forms.
            if( averageBespokeJS.Length>0 ) { aggf = aggf.Replace("average", averageBespokeJS); }
            columnDefs = columnDefs+aggf;
          }
          if( aggreDefs.Length>0 ) { aggreDefs = aggreDefs+","; }
          aggreDefs = aggreDefs+"{ field:\""+colKey+"\", aggregate: \"average\" }";
          break;
      }

      // Columns that emitted no aggregate still take the total label if they are the first visible
      // one, so the label always appears somewhere.
      if( firstVisibleColFound==false && skipCol==false ) { firstVisibleColFound = true;
        if( showTotalRow ) { columnDefs = columnDefs+",footerTemplate: \""+totalLabel+"\""; }
      }

    }

    /// <summary>
    /// Builds the JavaScript for one YAHOO DataTable cell formatter named myCellFormaterF plus
    /// fIndex. It returns an empty string when the column has no format text or no active number or
    /// date format for its type.
    /// </summary>
    public static string BuildCustomFormatterItem(galrarix.Query.Command.OutputItem outputItem, int fIndex) {
      string js = "";
      if( outputItem.attributes.format.Length>0 ) {
        galrarix.Query.Command.OutputFormat fmt = outputItem.attributes.GetFormat();
        if( galrarix.Query.Library.Output.GetDataTypeBase(outputItem)==CalDataTypeBase.Number ) { if( fmt.fNumber!=null && fmt.fNumber.Active() ) {
          js = "var myCellFormaterF"+fIndex.ToString()+"= function(elCell, oRecord, oColumn, sData) {\r\n";
          // The generated function shows empty cells as blank and shows text ending in a tab
          // without the tab. Non-numeric text is shown unformatted.
          js += "    if(sData==null || sData.length==0 ) {elCell.innerHTML=\"\";return;}\r\n";
          js += "    if( sData.length>1 && sData.endsWith('\t') ) {elCell.innerHTML = sData.substr(0,sData.length-1);return;}\r\n";
          js += "    if(isNaN(sData)) {elCell.innerHTML=sData;return;}\r\n";
          // With showZeros off, a zero value renders as an empty cell.
          if( fmt.fNumber.showZeros==false ) { js += "    if( sData==0 ) { elCell.innerHTML=\"\"; return; }\r\n"; }

          string strSuf1 = ""; string strSuf2 = ""; string strPre1 = "";  string strPre2 = ""; string strPre = ""; string strSuf = "";
          // strJS is left open on purpose; each branch adds options and then closes it with " }
          // );".
          string strJS = "YAHOO.util.Number.format(sData,{decimalPlaces:"+fmt.fNumber.decPlaces.ToString();
          // A "%" suffix scales the value, so 0.125 with one decimal place shows as 12.5%.
          if( fmt.fNumber.suffix.Trim().Equals("%") ) { strJS = "YAHOO.util.Number.format(sData*100,{decimalPlaces:"+fmt.fNumber.decPlaces.ToString(); }
          // A currency or suffix of the form "neg;pos" is split in two. The text before ';' is
          // used for negatives and the text after it for positives.
          if( fmt.fNumber.currency.Length>0 ) {
            if( fmt.fNumber.currency.Contains(";") ) {
              strPre1 += EncJS(fmt.fNumber.currency.MidZ(0,fmt.fNumber.currency.IndexOf(";")));
              strPre2 += EncJS(fmt.fNumber.currency.MidZ(fmt.fNumber.currency.IndexOf(";")+1,100));
            } else {
              strPre += EncJS(fmt.fNumber.currency);
            }
          }
          if( fmt.fNumber.suffix.Length>0 ) {
            if( fmt.fNumber.suffix.Contains(";") ) {
              strSuf1 += EncJS(fmt.fNumber.suffix.MidZ(0,fmt.fNumber.suffix.IndexOf(";")));
              strSuf2 += EncJS(fmt.fNumber.suffix.MidZ(fmt.fNumber.suffix.IndexOf(";")+1,100));
            } else {
              strSuf += EncJS(fmt.fNumber.suffix);
            }
          }
          string strDecSep = EncJS(fmt.fNumber.decSep); string strThoSep = EncJS(fmt.fNumber.thoSep);
          // With split signs the function branches on sign, choosing the positive or negative
          // prefix and suffix.
          if( strPre1.Length>0 || strPre2.Length>0 || strSuf1.Length>0 || strSuf2.Length>0 ) {
            string strJSPos = strJS;
            if( (strPre2+strPre).Length>0 ) { strJSPos += ",prefix:\""+strPre2+strPre+"\""; }
            if( (strSuf2+strSuf).Length>0 ) { strJSPos += ",suffix:\""+strSuf2+strSuf+"\""; }
            if( fmt.fNumber.decSep.Length>0 ) { strJSPos += ",decimalSeparator:\""+strDecSep+"\""; }
            if( fmt.fNumber.thoSep.Length>0 ) { strJSPos += ",thousandsSeparator:\""+strThoSep+"\""; }
            js += "    if( sData>=0 ) { elCell.innerHTML="+strJSPos+" } ); }\r\n";
            // The negative branch formats -sData, the absolute value, so the sign comes only from
            // the prefix, suffix or brackets. For example, -12.5 with one place, currency "$" and
            // brackets shows ($12.5).
            strJS = strJS.Replace("(sData","(-sData");
            if( fmt.fNumber.showNegBracket ) {
              strJS += ",prefix:\"("+strPre1+strPre+"\"";
              strJS += ",suffix:\""+strSuf1+strSuf+")\"";
            } else {
              strJS += ",prefix:\""+strPre1+strPre+"\"";
              strJS += ",suffix:\""+strSuf1+strSuf+"\"";
            }
            if( fmt.fNumber.decSep.Length>0 ) { strJS += ",decimalSeparator:\""+strDecSep+"\""; }
            if( fmt.fNumber.thoSep.Length>0 ) { strJS += ",thousandsSeparator:\""+strThoSep+"\""; }
            js += "    else { elCell.innerHTML="+strJS+" } ); }\r\n";
          } else if( fmt.fNumber.showNegBracket ) {
            string strJSPos = strJS;
            if( strPre.Length>0 ) { strJSPos += ",prefix:\""+strPre+"\""; }
            if( strSuf.Length>0 ) { strJSPos += ",suffix:\""+strSuf+"\""; }
            if( fmt.fNumber.decSep.Length>0 ) { strJSPos += ",decimalSeparator:\""+strDecSep+"\""; }
            if( fmt.fNumber.thoSep.Length>0 ) { strJSPos += ",thousandsSeparator:\""+strThoSep+"\""; }
            js += "    if( sData>=0 ) { elCell.innerHTML="+strJSPos+" } ); }\r\n";
            strJS = strJS.Replace("(sData","(-sData");
            strJS += ",prefix:\"("+strPre+"\"";
            strJS += ",suffix:\""+strSuf+")\"";
            if( fmt.fNumber.decSep.Length>0 ) { strJS += ",decimalSeparator:\""+strDecSep+"\""; }
            if( fmt.fNumber.thoSep.Length>0 ) { strJS += ",thousandsSeparator:\""+strThoSep+"\""; }
            js += "    else { elCell.innerHTML="+strJS+" } ); }\r\n";
          } else {
            if( strPre.Length>0 ) { strJS += ",prefix:\""+strPre+"\""; }
            if( strSuf.Length>0 ) { strJS += ",suffix:\""+strSuf+"\""; }
            if( fmt.fNumber.decSep.Length>0 ) { strJS += ",decimalSeparator:\""+strDecSep+"\""; }
            if( fmt.fNumber.thoSep.Length>0 ) { strJS += ",thousandsSeparator:\""+strThoSep+"\""; }
            js += "   elCell.innerHTML="+strJS;
            js += " } );\r\n";
          }
          // Red is added after the value is written, whichever branch ran.
          if( fmt.fNumber.showNegAsRed ) { js += "    if( sData<0 ) { elCell.style.color=\"#dd0033\";}\r\n"; }
          js += "};\r\n";
        } }
        // Date columns replace the whole script with a date formatter. Values starting with "<"
        // show blank, and unparseable or failing values show the raw text.
        if( galrarix.Query.Library.Output.GetDataTypeBase(outputItem)==CalDataTypeBase.Date ) { if( fmt.fDate!=null && fmt.fDate.Active() ) {
          js = "var myCellFormaterF"+fIndex.ToString()+"= function(elCell, oRecord, oColumn, sData) {\r\n    try {\r\n    if(sData==null || sData.substr(0,1)==\"<\") {elCell.innerHTML = \"\";return;}\r\n    var d=new Date(sData);\r\n    if( d==null || isNaN(d) ) {elCell.innerHTML=sData;return;}\r\n    elCell.innerHTML=YAHOO.util.Date.format(d,{format:\""+fmt.fDate.ConvertToYahooFormat()+"\" });\r\n    } catch(err) {elCell.innerHTML=sData;}\r\n};\r\n";
        } }
      }
      return js;
    }

    public static string BuildCustomFormatter(galrarix.Query.Command.Item queryItem) {
      // fIndex counts only visible columns from 0, so formatter names follow visible column
      // positions.
      string js = ""; int fIndex = 0;
      foreach( galrarix.Query.Command.OutputItem outputItem in queryItem.output.items ) {
        if( outputItem.hidden==false ) { js += BuildCustomFormatterItem(outputItem, fIndex); fIndex++; }
      }
      return js;
    }

    void BuildColumnDefinitions(List<TupleColumns> TupleColumns, int Level, int ColumnCount) {
      List<TupleColumns> lCols = new List<TupleColumns>();
      for(int i = 0; i < TupleColumns.Count - 1; i++) { if(TupleColumns[i].tuple.Members[Level] == TupleColumns[i + 1].tuple.Members[Level]) { lCols.Add(TupleColumns[i]); }
      }
    }

    private static string PromptFiltersGroomValue(galrarix.Query.Command.FilterItem fi, int index, string fNo) {
      // Returns "name+fNo=value". A 7-character period value not starting with PERIOD is split
      // after four characters, so 1234567 becomes 1234/567.
      string fiValue = galrarix.Query.Library.Filter.GetFilterValue(fi, index, false);
      if( fi._dataType==CalDataType.Period && fiValue.Length==7 && fiValue.StartsWith("PERIOD",StringComparison.OrdinalIgnoreCase)==false ) {
        return fi.name+fNo+"="+fiValue.Substring(0,4)+"/"+fiValue.Substring(4,3);
      }
      return fi.name+fNo+"="+fiValue;
    }

    public static string[] PromptFiltersToNamedList(RestQueryDetails qdt) {
      // Prompt lines go into a fixed buffer of 1200 entries and are copied out at the end. The
      // result is null when no line was written.
      string[] prom = new string[1200]; int cnt = 0;
      int filterIdx = -1;
      foreach( galrarix.Query.Command.FilterItem fi in qdt.publishItem.queryItem.filter.items ) {
        filterIdx += 1;

        // Unnamed filters contribute nothing, though filterIdx still counts them.
        if( fi.name.Length==0 ) { continue; }
        // Without an operator, values are written as name=, name2=, name3= and so on. With an
        // operator, name= holds the operator code or the first bound, and values start at name2.
        bool useModel = true; if( fi.op==FilterOperator.None ) { useModel = false; }

        for(int i=0; i<fi.items.Count; i++) {
          string i2 = "";
          if( useModel ) {
            if( i==0 ) {
              // For In, the first item writes name=<ALL> and an empty name2. Later items fall
              // through to the generic path, so item 1 becomes name3.
              if( fi.op==FilterOperator.In ) {
                prom[cnt] = fi.name+"=<ALL>";     cnt++;
                prom[cnt] = fi.name+"2=";         cnt++;
                continue;
              } else if( fi.op==FilterOperator.Between ) {
                prom[cnt] = PromptFiltersGroomValue(fi, i, "");   cnt++;
                prom[cnt] = PromptFiltersGroomValue(fi, i, "2");  cnt++;
                continue;
              } else if( fi.op==FilterOperator.GreaterEqual && galrarix.Query.Library.Filter.GetFilterValue(fi,i,false).Length>0 ) {
                prom[cnt] = PromptFiltersGroomValue(fi, i, "");   cnt++;
                prom[cnt] = fi.name+"2=";  cnt++;
                continue;
              } else if( fi.op==FilterOperator.LessEqual && galrarix.Query.Library.Filter.GetFilterValue(fi, i, false).Length>0 ) {
                prom[cnt] = fi.name+"=";  cnt++;
                prom[cnt] = PromptFiltersGroomValue(fi, i, "2");  cnt++;
                continue;
              } else if( fi.op==FilterOperator.IsLike || fi.op==FilterOperator.NotIsLike ) {
                // When the operator auto-adjusts, all values are joined into one line. Several
                // values get a "<<" or "<<!" prefix and are comma-joined unless a value contains a
                // comma, so a and b give name=<<a,b. The break ends this filter.
                if( galrarix.Query.Library.Filter.AutoAdjustOperatorBasedOnValues(fi, qdt.publishItem.queryItem.mode) ) {
                  string f = ""; for(int i3=0; i3<fi.items.Count; i3++) {
                    if( f.Length>0 ) { f += "|"; }
                    f += galrarix.Query.Library.Filter.GetFilterValue(fi,i3,false);
                  }
                  if( f.Contains("|") ) {
                    if( f.Contains(",")==false ) { f=f.Replace("|", ","); }
                    string op = "<<"; if( fi.op==FilterOperator.NotIsLike ) { op = "<<!"; }
                    prom[cnt] = fi.name+"="+op+f; cnt++;
                    prom[cnt] = fi.name+"2="; cnt++;
                  } else {
                    prom[cnt] = fi.name+"="+f; cnt++;
                    prom[cnt] = fi.name+"2="; cnt++;
                  }
                  break;
                } else {
                  // Otherwise the operator code goes in name, and all values go in name2,
                  // comma-joined unless a value already contains a comma.
                  prom[cnt] = fi.name+"="+galrarix.Query.Library.Filter.GetOperatorCode(fi.op); cnt++;
                  string f = ""; for(int i3=0; i3<fi.items.Count; i3++) {
                    if( f.Length>0 ) { f += "|"; }
                    f += galrarix.Query.Library.Filter.GetFilterValue(fi,i3,false);
                  }
                  if( f.Contains(",")==false ) { f=f.Replace("|", ","); }
                  prom[cnt] = fi.name+"2="+f; cnt++;
                }
                continue;
              } else {
                // Other operators write their code here, and the value is then written as name2
                // below.
                prom[cnt] = fi.name+"="+galrarix.Query.Library.Filter.GetOperatorCode(fi.op); cnt++;
              }
            }
            // Values under an operator are offset by two, so item 0 is name2 and item 1 is name3.
            int n = i+2; i2=n.ToString().Trim();
            prom[cnt] = fi.name+i2+"="+galrarix.Query.Library.Filter.GetFilterValue(fi,i,false); cnt++;
          } else {
            if( i>0 ) { int n = i+1; i2=n.ToString().Trim(); }
            prom[cnt] = PromptFiltersGroomValue(fi, i, i2); cnt++;
          }

          // At most 102 items of one filter are written.
          if( i>100 ) { break; }
        }

        // Stops reading further filters once more than 1090 entries are used, keeping 110 slots
        // spare.
        if( cnt>(1200-110) ) { break; }
      }
      try {
        if( cnt==0 ) { return null; }
        string[] rprom = new string[cnt];
        for(int i=0; i<cnt; i++) { rprom[i]=prom[i]; }
        return rprom;
      } catch { return null; }
    }

    public static string FormatColumnHeaderMember(galrarix.Cube.Member m) {
      // Members without a dimension column are shown with their default text.
      if( m.Dimension==null || m.Dimension.ColumnItem==null ) { return m.ToString(); }
      ColumnItem col = m.Dimension.ColumnItem;

      galrarix.Query.Command.OutputItem oi = m.Dimension.QueryOutputItem;
      galrarix.Schema.Field.CalDataType calType = m.Dimension.ColumnItem.dataType;
      switch( calType ) {
        case CalDataType.Period:
          if( col.format!=null && col.format.fPeriod!=null && col.format.fPeriod.Active() ) {
            // String members that are not valid periods, such as labels, bypass the period format.
            if( m.MemberValue is string && Data.IsPeriod(m.MemberValue)==false ) { return Strings.FormatObject(m.MemberValue); }
            return col.format.fPeriod.GetText(m.MemberValue);
          }
          break;

        case CalDataType.Date: case CalDataType.DateTime: case CalDataType.Time:
          if( col.format!=null && col.format.fDate!=null && col.format.fDate.Active() ) {
            // Likewise, string members that do not parse as dates are shown unformatted.
            if( m.MemberValue is string && Data.IsDate(m.MemberValue,false)==false ) { return Strings.FormatObject(m.MemberValue); }
            return col.format.fDate.GetText(m.MemberValue);
          }
          break;

        case CalDataType.Integer: case CalDataType.Decimal: case CalDataType.Currency:
          if( col.format!=null && col.format.fNumber!=null && col.format.fNumber.Active() ) {
            // Numeric strings with a leading zero, such as 0123, are returned as is so the zeros
            // survive. A value like 0.5 does not match these prefixes and is formatted.
            if( m.MemberValue is string ) { string v = m.MemberValue.ToString();
              if( Data.IsNumeric(v)==false ) { return v; }
              if( v.StartsWith("00") || v.StartsWith("01") || v.StartsWith("02") || v.StartsWith("03") || v.StartsWith("04")
              || v.StartsWith("05") || v.StartsWith("06") || v.StartsWith("07") || v.StartsWith("08") || v.StartsWith("09") ) { return v; }
            }
            return col.format.fNumber.GetText(m.MemberValue);
          }
          break;

        case CalDataType.BinaryPicture:
          // Expression columns producing "_icon:name" become a 16x16 image. The name is
          // HTML-encoded and appended to the {_imageUrl} placeholder text.
          if( oi!=null && oi.function==OutputFunction.Expression && m.ToString().StartsWith("_icon:") ) {
            string iconName = m.ToString().Substring(6);
            return "<img src='{_imageUrl}"+System.Net.WebUtility.HtmlEncode(iconName)+"' alt='' width='16' height='16' />";
          }
          break;
      }

      return m.ToString();
    }

  }
}
