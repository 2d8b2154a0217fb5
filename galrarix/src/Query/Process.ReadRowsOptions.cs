/*
 * Finishes a read by adding subtotal and grand total rows to the result list, dropping rows
 * according to shared skip settings, and optionally adding colour formatting to those total rows.
 * _ReadRowsOptionsClose drives the pass: it calls _ReadRowsOptionsTotalCreateRow once per entry in
 * queryMainDetails.rowSubTotals and then once for the grand total, and only after that filters
 * rows and injects formatting. Each total row is built from a RowTotals accumulator whose cells
 * are indexed by output position, hidden outputs included, while the format entries appended to
 * the row's cat string address columns by 1-based visible position. Row kinds are told apart by
 * cat prefixes: "{S:n" for a subtotal at level n, "{T:" for the grand total, and "{H:" for a
 * further kind used when placing subtotals. Settings in _evalSharedObjects decide which total and
 * data rows survive.
 */
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Query.Library;
using galrarix.Schema.Field;
using System;

namespace galrarix.Query
{
    public partial class Process
    {
        /// <summary>
        /// Runs after the data rows are in rowList. Total rows are created first so the skip filter
        /// below sees them, and formatting comes last so it also reaches the rows just added.
        /// </summary>
        private void _ReadRowsOptionsClose(Command.Item queryItem, MainDetails queryMainDetails, RowList rowList)
        {
            //include totals rows

            if (queryItem.options == null)
            {
                // Later steps read calcTotals, hints and totalCaption from the options, so a
                // default Options object is attached to the query item itself.
                queryItem.options = new Command.Options();
            }
            // Totals need both the query's request and the run's state. Subtotals are handled
            // before the grand total, so when rows are appended the grand total follows them.
            if (queryItem.options.calcTotals && queryMainDetails.calTotalsActive)
            {
                if (queryMainDetails.rowSubTotals != null)
                {
                    for (int i = 0; i < queryMainDetails.rowSubTotals.Count; i++)
                    {
                        _ReadRowsOptionsTotalCreateRow(queryItem, queryMainDetails, rowList, queryMainDetails.rowSubTotals[i]);
                    }
                }
                // rowTotals may be null; the called method then returns without adding a row.
                _ReadRowsOptionsTotalCreateRow(queryItem, queryMainDetails, rowList, queryMainDetails.rowTotals);
            }

            // Any positive value keeps only subtotal and grand total rows; values 2 to 4 also kept
            // some total rows out earlier, inside _ReadRowsOptionsTotalCreateRow.
            if (_evalSharedObjects._rowSkipExceptForTotals > 0)
            {
                // Walking from the end keeps the indices of rows not yet visited valid after
                // RemoveAt.
                for (int r = rowList.items.Count - 1; r >= 0; r--)
                {
                    if (!rowList.items[r].cat.StartsWith("{S:") && !rowList.items[r].cat.StartsWith("{T:"))
                    {
                        rowList.items.RemoveAt(r);
                    }
                }
            }

            // Formatting is opt-in through the "<InjectFormatting/>" hint.
            if (queryItem.options != null && queryItem.options.hints.Length > 0 && queryItem.options.hints.Contains("<InjectFormatting/>"))
            {
                // Any exception ends the formatting pass without error; rows processed before it
                // keep the text already appended to them.
                try
                {
                    for (int r = 0; r < rowList.items.Count; r++)
                    {
                        // Rows with an empty cat are never formatted.
                        if (rowList.items[r].cat.Length != 0)
                        {
                            // Levels 1 to 4 each get their own background. In every branch a row
                            // whose cat already has a "bcolor[" entry, set here or elsewhere, is
                            // left unchanged.
                            if (rowList.items[r].cat.StartsWith("{S:1"))
                            {
                                if (!rowList.items[r].cat.Contains("bcolor["))
                                {
                                    // "_format:" is added only when missing, so the "|"-separated
                                    // entries join any format list the row already has.
                                    if (!rowList.items[r].cat.Contains("_format:"))
                                    {
                                        rowList.items[r].cat += "_format:";
                                    }
                                    // Every branch uses bold black text; only the background
                                    // differs between row kinds.
                                    rowList.items[r].cat += "|fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#FBEBDA";
                                }
                            }
                            else
                            if (rowList.items[r].cat.StartsWith("{S:2"))
                            {
                                if (!rowList.items[r].cat.Contains("bcolor["))
                                {
                                    if (!rowList.items[r].cat.Contains("_format:"))
                                    {
                                        rowList.items[r].cat += "_format:";
                                    }
                                    rowList.items[r].cat += "|fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#FFFFC4";
                                }
                            }
                            else
                            if (rowList.items[r].cat.StartsWith("{S:3"))
                            {
                                if (!rowList.items[r].cat.Contains("bcolor["))
                                {
                                    if (!rowList.items[r].cat.Contains("_format:"))
                                    {
                                        rowList.items[r].cat += "_format:";
                                    }
                                    rowList.items[r].cat += "|fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#C4FFFF";
                                }
                            }
                            else
                            if (rowList.items[r].cat.StartsWith("{S:4"))
                            {
                                if (!rowList.items[r].cat.Contains("bcolor["))
                                {
                                    if (!rowList.items[r].cat.Contains("_format:"))
                                    {
                                        rowList.items[r].cat += "_format:";
                                    }
                                    rowList.items[r].cat += "|fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#AFFCCB";
                                }
                            }
                            else
                            if (rowList.items[r].cat.StartsWith("{S:"))
                            {
                                // Subtotal rows that match none of the four level prefixes above
                                // share this background.
                                if (!rowList.items[r].cat.Contains("bcolor["))
                                {
                                    if (!rowList.items[r].cat.Contains("_format:"))
                                    {
                                        rowList.items[r].cat += "_format:";
                                    }
                                    rowList.items[r].cat += "|fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#EFD7FD";
                                }
                            }
                            else
                            if (rowList.items[r].cat.StartsWith("{T:"))
                            {
                                // The grand total row gets its own background and may also receive
                                // a caption in a cell.
                                if (!rowList.items[r].cat.Contains("bcolor["))
                                {
                                    if (!rowList.items[r].cat.Contains("_format:"))
                                    {
                                        rowList.items[r].cat += "_format:";
                                    }
                                    rowList.items[r].cat += "|fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#D1E6EC";
                                    // A caption is written into a cell value only when no coltext
                                    // entry already labels a column on this row.
                                    if (!rowList.items[r].cat.Contains("coltext["))
                                    {
                                        // At most the first three cells are scanned, and the
                                        // caption goes into the first one whose value is null or
                                        // formats to an empty string; if all three hold text, no
                                        // caption is written.
                                        for (int rr = 0; rr < rowList.items[r].cell.Count; rr++)
                                        {
                                            if (rr >= 3)
                                            {
                                                break;
                                            }
                                            if (rowList.items[r].cell[rr].value == null || galrarix.Library.Strings.FormatObject(rowList.items[r].cell[rr].value).Length == 0)
                                            {
                                                // The caption falls back in order: the query's
                                                // totalCaption, the localized "TableTotal" text for
                                                // the session language, then the literal "Total".
                                                string totalCaption = queryItem.options.totalCaption;
                                                if (totalCaption.Length == 0)
                                                {
                                                    totalCaption = _core.localization.GetTextLang("TableTotal", queryMainDetails.userSession.language.code);
                                                    if (totalCaption.Length == 0)
                                                    {
                                                        totalCaption = "Total";
                                                    }
                                                }
                                                // The "<blank>" marker is stripped, so a caption
                                                // made only of that marker writes an empty string.
                                                rowList.items[r].cell[rr].value = totalCaption.Replace("<blank>", "");
                                                break;
                                            }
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
            }
        }

        /// <summary>
        /// Builds one total row from an accumulator and either inserts it before trailing rows or
        /// appends it to rowList. It rewrites totalItem.rowItem in place (averages, counts,
        /// captions, nulled cells) before copying the values into a new RowItem, so calling it
        /// twice for the same accumulator would divide an average twice.
        /// </summary>
        private void _ReadRowsOptionsTotalCreateRow(Command.Item queryItem, MainDetails queryMainDetails, RowList rowList, RowTotals totalItem)
        {
            // A missing accumulator adds nothing.
            if (totalItem == null)
            {
                return;
            }

            // The new row starts with the accumulator's cat; format entries are added to it
            // through tf as columns are processed.
            RowItem resItem = new RowItem();
            resItem.cat = totalItem.rowItem.cat;

            // s counts every output item, hidden ones included, so it matches cell positions in
            // totalItem.rowItem and in the result column list.
            int s = -1;
            decimal d;

            //totals
            bool first = true;
            // uu counts only visible outputs, starting at 1, and is the column number written into
            // entries such as clear[uu,uu]. Example: outputs A, hidden B, C give C the values s=2
            // and uu=2.
            int uu = 0;

            // tf collects the cat text plus format entries; each copy back into resItem.cat
            // carries every entry added so far.
            string tf = totalItem.rowItem.cat;
            // tfShow decides per column whether the cell value is set to null once its case is
            // handled.
            bool tfShow = true;//supress when field is text

            // For the grand total a clone of its cells is kept in
            // queryMainDetails.rowTotals.rowItemBeforeAverage; the cases below keep it holding
            // sums before averaging, counts, and nulls where the shown row is blanked.
            bool initialValue = totalItem.rowItem.cat.StartsWith("{T:");
            if (initialValue)
            {
                queryMainDetails.rowTotals.rowItemBeforeAverage = totalItem.rowItem.Clone();
            }

            foreach (OutputItem output in queryItem.output.items)
            {
                s++;
                // Hidden outputs advance s but not uu, keeping cell alignment without taking a
                // visible column number.
                if (output.hidden)
                {
                    continue;
                }
                uu++;

                // Outputs with no matching result column are left as the accumulator holds them.
                if (s > queryMainDetails.dataResults.column.items.Count - 1)
                {
                    continue;
                }
                // The total mode comes from the result column, not from the output item.
                switch (queryMainDetails.dataResults.column.items[s].showTotal)
                {
                    // A column found in the weighted average list keeps the accumulator's value
                    // and is skipped here.
                    case OutputShowTotal.Average:
                        bool dd = false;

                        // An exception while scanning the list is ignored, leaving dd as found up
                        // to that point.
                        if (_evalSharedObjects != null && _evalSharedObjects._weightAverageList != null)
                        {
                            try
                            {
                                for (int i = 0; i < _evalSharedObjects._weightAverageList.item.Count; i++)
                                {
                                    if (_evalSharedObjects._weightAverageList.item[i].outputIndex == s)
                                    {
                                        dd = true;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        if (dd)
                        {
                            continue;
                        }

                        // The accumulated sum is read first; for the grand total it is stored
                        // unaveraged in the snapshot, as an integer for Integer columns.
                        d = totalItem.rowItem.cell[s].value.ValDecimal();
                        if (initialValue)
                        {
                            if (output.dataType == CalDataType.Integer)
                            {
                                queryMainDetails.rowTotals.rowItemBeforeAverage.cell[s].value = d.ValInt();
                            }
                            else
                            {
                                queryMainDetails.rowTotals.rowItemBeforeAverage.cell[s].value = d;
                            }
                        }
                        // Divides by the column's count from rowItemCount, and a count of zero or
                        // less yields 0; if that count cannot be read, the group's rowCount is
                        // used instead. Example: a sum of 30 with a count of 4 gives 7.5, which an
                        // Integer column then stores through ValInt.
                        if (totalItem.rowCount != 0)
                        {
                            try
                            {
                                decimal count = totalItem.rowItemCount.cell[s].value.ValDecimal();
                                if (count > 0)
                                {
                                    d /= count;
                                }
                                else
                                {
                                    d = 0;
                                }
                            }
                            catch
                            {
                                d /= (decimal)totalItem.rowCount;
                            }
                        }
                        else
                        {
                            // A group with no rows averages to 0.
                            d = 0;
                        }
                        if (output.dataType == CalDataType.Integer)
                        {
                            totalItem.rowItem.cell[s].value = d.ValInt();
                        }
                        else
                        {
                            totalItem.rowItem.cell[s].value = d;
                        }
                        continue;
                    // The column shows its count from rowItemCount, as an int or decimal by data
                    // type; if that cannot be read, the group's rowCount is used.
                    case OutputShowTotal.Count:
                        try
                        {
                            if (output.dataType == CalDataType.Integer)
                            {
                                totalItem.rowItem.cell[s].value = totalItem.rowItemCount.cell[s].value.ValInt();
                            }
                            else
                            {
                                totalItem.rowItem.cell[s].value = totalItem.rowItemCount.cell[s].value.ValDecimal();
                            }
                        }
                        catch
                        {
                            if (output.dataType == CalDataType.Integer)
                            {
                                totalItem.rowItem.cell[s].value = totalItem.rowCount;
                            }
                            else
                            {
                                totalItem.rowItem.cell[s].value = ((object)totalItem.rowCount).ValDecimal();
                            }
                        }
                        // The grand total snapshot receives the same count.
                        if (initialValue)
                        {
                            queryMainDetails.rowTotals.rowItemBeforeAverage.cell[s].value = totalItem.rowItem.cell[s].value;
                        }
                        continue;
                    // Columns without a total only carry labels: a caption or clear entry on the
                    // grand total row, an empty coltext entry on subtotal rows, or the kept group
                    // column value on a subtotal row.
                    case OutputShowTotal.None:
                        tfShow = true;
                        if (uu < 0)
                        {
                            continue;
                        }
                        // Rows of other kinds get no format entry, but their value is still set to
                        // null below.
                        if (!totalItem.rowItem.cat.StartsWith("{T:") && !totalItem.rowItem.cat.StartsWith("{S:"))
                        {
                            //do nothing
                        }
                        else
                        if (totalItem.rowItem.cat.StartsWith("{T:"))
                        {
                            // On the grand total row, only the first column without a total
                            // may carry the caption. It gets coltext with the caption, or clear
                            // when no caption is set. Later ones are cleared.
                            if (first)
                            {
                                first = false;
                                // With no caption configured, the first such column is only
                                // cleared.
                                if (queryItem.options.totalCaption.Length == 0)
                                {
                                    if (!tf.Contains("_format:"))
                                    {
                                        tf += "_format:clear[" + uu.ToString() + "," + uu.ToString() + "]";
                                    }
                                    else
                                    {
                                        tf += "|clear[" + uu.ToString() + "," + uu.ToString() + "]";
                                    }
                                }
                                else
                                {
                                    // Outside Excel the caption stays in the cell. In Excel it
                                    // stays only if the cell already holds a string or the column
                                    // is String typed; otherwise tfShow remains true and the value
                                    // is nulled after being set, leaving the caption only in the
                                    // coltext entry.
                                    if (galrarix.App.ID == App.AppID.Excel)
                                    {
                                        if (totalItem.rowItem.cell[s].value is string || output.dataType == CalDataType.String)
                                        {
                                            tfShow = false;
                                        }
                                    }
                                    else
                                    {
                                        tfShow = false;
                                    }

                                    totalItem.rowItem.cell[s].value = queryItem.options.totalCaption.Replace("<blank>", "");
                                    if (!tf.Contains("_format:"))
                                    {
                                        // Example: with totalCaption "Sum of all" at visible
                                        // column 1 and no earlier entries, tf gains
                                        // "_format:coltext[1,1]=Sum of all"; a later column at uu
                                        // 3 then adds "|clear[3,3]".
                                        tf += "_format:coltext[" + uu.ToString() + "," + uu.ToString() + "]=" + queryItem.options.totalCaption.Replace("<blank>", "");
                                    }
                                    else
                                    {
                                        tf += "|coltext[" + uu.ToString() + "," + uu.ToString() + "]=" + queryItem.options.totalCaption.Replace("<blank>", "");
                                    }
                                }
                            }
                            else
                            {
                                if (!tf.Contains("_format:"))
                                {
                                    tf += "_format:clear[" + uu.ToString() + "," + uu.ToString() + "]";
                                }
                                else
                                {
                                    tf += "|clear[" + uu.ToString() + "," + uu.ToString() + "]";
                                }
                            }
                        }
                        else
                        if (totalItem.rowItem.cat.StartsWith("{S:"))
                        {
                            // For a grouped output, the column the subtotal is keyed on, taken as
                            // the last entry of outputListIndex, keeps its value; every other
                            // column without a total gets an empty coltext entry and is nulled.
                            if (output.attributes.group.Length > 0)
                            {
                                int gourpColumn = totalItem.outputListIndex[totalItem.outputListIndex.Count - 1];
                                if (s == gourpColumn)
                                {
                                    tfShow = false;
                                }
                                else
                                {
                                    if (!tf.Contains("_format:"))
                                    {
                                        tf += "_format:coltext[" + uu.ToString() + "," + uu.ToString() + "]=";
                                    }
                                    else
                                    {
                                        tf += "|coltext[" + uu.ToString() + "," + uu.ToString() + "]=";
                                    }
                                }
                            }
                            else
                            {
                                if (!tf.Contains("_format:"))
                                {
                                    tf += "_format:coltext[" + uu.ToString() + "," + uu.ToString() + "]=";
                                }
                                else
                                {
                                    tf += "|coltext[" + uu.ToString() + "," + uu.ToString() + "]=";
                                }
                            }
                        }
                        // When tfShow stays true, the value of a column without a total is nulled and only
                        // the format entries remain.
                        resItem.cat = tf;
                        if (tfShow)
                        {
                            totalItem.rowItem.cell[s].value = null;
                        }
                        continue;
                    // Group columns repeat the group's key on its subtotal row; the grand total
                    // row and rows with no visible column before this one are skipped.
                    case OutputShowTotal.Group:
                        {
                            if (uu <= 0 || resItem.cat.Contains("{T:"))
                            {
                                continue;
                            }
                            // The level is read from the cat prefix; anything other than levels 2
                            // to 4 is treated as level 1.
                            int groupLevelMain = 1;
                            if (resItem.cat.Contains("{S:1"))
                            {
                                groupLevelMain = 1;
                            }
                            else if (resItem.cat.Contains("{S:2"))
                            {
                                groupLevelMain = 2;
                            }
                            else if (resItem.cat.Contains("{S:3"))
                            {
                                groupLevelMain = 3;
                            }
                            else if (resItem.cat.Contains("{S:4"))
                            {
                                groupLevelMain = 4;
                            }

                            // Scans visible outputs by 0-based position, using the absolute sort
                            // value as a group level. fourLevel4AtBaseColumn becomes the position
                            // of a column sorted at this row's level, fourLevelBaseColumn the
                            // position of the first column sorted deeper, and the scan stops once
                            // both are set.
                            int fourLevelBaseColumn = -1;
                            int fourLevel4AtBaseColumn = -1;
                            int fourLevel4AtBaseColumnIndex = -1;
                            //4 level for complex scenarios
                            int fourLevelBaseColumnIndex = -1;
                            foreach (OutputItem outputItem in queryItem.output.items)
                            {
                                if (!outputItem.hidden)
                                {
                                    fourLevelBaseColumnIndex++;
                                    if (outputItem.sort != 0)
                                    {
                                        if (groupLevelMain == System.Math.Abs(outputItem.sort))
                                        {
                                            fourLevel4AtBaseColumn = fourLevelBaseColumnIndex;
                                            fourLevel4AtBaseColumnIndex = System.Math.Abs(outputItem.sort);
                                        }
                                        if (System.Math.Abs(outputItem.sort) > groupLevelMain)
                                        {
                                            //Higher level on
                                            if (System.Math.Abs(outputItem.sort) > fourLevel4AtBaseColumnIndex && fourLevelBaseColumn == -1)
                                            {
                                                fourLevelBaseColumn = fourLevelBaseColumnIndex;
                                            }
                                        }
                                    }

                                    if (fourLevel4AtBaseColumn != -1 && fourLevelBaseColumn != -1)
                                    {
                                        break;
                                    }
                                }
                            }

                            // Only columns left of that deeper column, or every column when there
                            // is none, receive the key. Example: visible Region sorted 1, City
                            // sorted 2, Amount; for a level 1 subtotal fourLevelBaseColumn is 1,
                            // so Region (uu-1 = 0) gets the key and City (uu-1 = 1) does not.
                            if (uu - 1 < fourLevelBaseColumn || fourLevelBaseColumn == -1)
                            {
                                //Higher level on
                                object previous = rowList.items[rowList.items.Count - 1].cell[s].value;
                                // The key comes from the last row in the list. When that value is
                                // empty and the last row is the next deeper subtotal, the search
                                // steps back over earlier rows, taking a value only from a row
                                // that is neither subtotal nor grand total.
                                if (previous == null || previous is string && previous.ToString().Length == 0)
                                {
                                    if (resItem.cat.Contains("{S:1") && rowList.items[rowList.items.Count - 1].cat.Contains("{S:2"))
                                    {
                                        if (rowList.items.Count > 1)
                                        {
                                            RowItem dest = rowList.items[rowList.items.Count - 2];
                                            if (!dest.cat.Contains("{S:") && !dest.cat.Contains("{T:"))
                                            {
                                                previous = dest.cell[s].value;
                                            }
                                            // Since && binds tighter than ||, a null value moves
                                            // the search one row further back while rows remain,
                                            // but an empty string does so only when the row just
                                            // checked is a level 3 subtotal.
                                            if ((previous == null || previous is string && previous.ToString().Length == 0 && dest.cat.Contains("{S:3")) && rowList.items.Count > 2)
                                            {
                                                dest = rowList.items[rowList.items.Count - 3];
                                                if (!dest.cat.Contains("{S:") && !dest.cat.Contains("{T:"))
                                                {
                                                    previous = dest.cell[s].value;
                                                }
                                                // The same rule with a level 4 subtotal allows one
                                                // more step back, at most three rows behind the
                                                // last.
                                                if ((previous == null || previous is string && previous.ToString().Length == 0 && dest.cat.Contains("{S:4")) && rowList.items.Count > 3)
                                                {
                                                    dest = rowList.items[rowList.items.Count - 4];
                                                    if (!dest.cat.Contains("{S:") && !dest.cat.Contains("{T:"))
                                                    {
                                                        previous = dest.cell[s].value;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (resItem.cat.Contains("{S:2") && rowList.items[rowList.items.Count - 1].cat.Contains("{S:3"))
                                    {
                                        // A level 2 subtotal following a level 3 one looks back at
                                        // most two rows.
                                        if (rowList.items.Count > 1)
                                        {
                                            RowItem dest = rowList.items[rowList.items.Count - 2];
                                            if (!dest.cat.Contains("{S:") && !dest.cat.Contains("{T:"))
                                            {
                                                previous = rowList.items[rowList.items.Count - 2].cell[s].value;
                                            }
                                            if ((previous == null || previous is string && previous.ToString().Length == 0 && dest.cat.Contains("{S:4")) && rowList.items.Count > 2)
                                            {
                                                dest = rowList.items[rowList.items.Count - 3];
                                                if (!dest.cat.Contains("{S:") && !dest.cat.Contains("{T:"))
                                                {
                                                    previous = dest.cell[s].value;
                                                }
                                            }
                                        }
                                    }
                                    else if (resItem.cat.Contains("{S:3") && rowList.items[rowList.items.Count - 1].cat.Contains("{S:4") && rowList.items.Count > 1)
                                    {
                                        // A level 3 subtotal following a level 4 one looks back a
                                        // single row.
                                        RowItem dest = rowList.items[rowList.items.Count - 2];
                                        if (!dest.cat.Contains("{S:") && !dest.cat.Contains("{T:"))
                                        {
                                            previous = dest.cell[s].value;
                                        }
                                    }
                                }

                                // Dates and numbers go into the cell as they are; anything else
                                // becomes text in a coltext entry for this visible column, with
                                // null giving an empty label.
                                if (previous is DateTime)
                                {
                                    totalItem.rowItem.cell[s].value = previous;
                                }
                                else if (previous is decimal || previous is int || previous is long || previous is double)
                                {
                                    totalItem.rowItem.cell[s].value = previous;
                                }
                                else
                                {
                                    string ss = "";
                                    if (previous == null)
                                    {
                                        ss = "";
                                    }
                                    else
                                    {
                                        ss = previous.FormatObject();
                                    }

                                    if (!tf.Contains("_format:"))
                                    {
                                        tf += "_format:coltext[" + uu.ToString() + "," + uu.ToString() + "]=";
                                    }
                                    else
                                    {
                                        tf += "|coltext[" + uu.ToString() + "," + uu.ToString() + "]=";
                                    }

                                    tf += ss;
                                    resItem.cat = tf;
                                }
                                tfShow = false;
                            }
                        }
                        continue;
                    // Sum columns leave the switch and are handled after it.
                    case OutputShowTotal.Sum:
                        break;
                    // Other total modes keep the accumulator's value unchanged.
                    default:
                        continue;
                }

                // Reached only for columns whose total mode is Sum. Columns that can be summed
                // keep their value. Others are blanked, except non-empty text on subtotal rows,
                // which is kept.
                tfShow = false;
                if (!galrarix.Query.Library.Output.IsSumPossible(output, false))
                {
                    //if not numeric or string blank if total set
                    if (totalItem.rowItem.cat.StartsWith("{S:") && totalItem.rowItem.cell[s].value != null && totalItem.rowItem.cell[s].value is string && totalItem.rowItem.cell[s].value.ToString().Length > 0)
                    {
                        // Non-empty text on a subtotal row is kept and does not use up the first
                        // flag.
                        continue;
                    }
                    tfShow = true;
                    if (uu >= 0)
                    {
                        // first is shared with the None case, so at most one caption is placed per
                        // row, in the first untotalled column that reaches either branch.
                        if (first)
                        {
                            first = false;
                            if (queryItem.options.totalCaption.Length == 0)
                            {
                                if (!tf.Contains("_format:"))
                                {
                                    tf += "_format:clear[" + uu.ToString() + "," + uu.ToString() + "]";
                                }
                                else
                                {
                                    tf += "|clear[" + uu.ToString() + "," + uu.ToString() + "]";
                                }
                            }
                            else
                            {
                                // The caption is written to the cell too, but tfShow is true here,
                                // so the value is nulled below and only the coltext entry keeps
                                // it.
                                totalItem.rowItem.cell[s].value = queryItem.options.totalCaption.Replace("<blank>", "");
                                if (!tf.Contains("_format:"))
                                {
                                    tf += "_format:coltext[" + uu.ToString() + "," + uu.ToString() + "]=" + queryItem.options.totalCaption.Replace("<blank>", "");
                                }
                                else
                                {
                                    tf += "|coltext[" + uu.ToString() + "," + uu.ToString() + "]=" + queryItem.options.totalCaption.Replace("<blank>", "");
                                }
                            }
                        }
                        else
                        {
                            if (!tf.Contains("_format:"))
                            {
                                tf += "_format:clear[" + uu.ToString() + "," + uu.ToString() + "]";
                            }
                            else
                            {
                                tf += "|clear[" + uu.ToString() + "," + uu.ToString() + "]";
                            }
                        }
                        resItem.cat = tf;
                    }
                }

                // The grand total snapshot is cleared as well, so it matches the blanked cell.
                if (tfShow)
                {
                    totalItem.rowItem.cell[s].value = null;
                    if (initialValue)
                    {
                        queryMainDetails.rowTotals.rowItemBeforeAverage.cell[s].value = null;
                    }
                }
            }

            // Cell values are copied into the new row in output order, after all in-place changes.
            foreach (CellItem cell in totalItem.rowItem.cell)
            {
                resItem.Add(cell.value);
            }

            try
            {
                // When the output has evaluated expressions they are computed on the new row; any
                // failure, including details not being OutputListDetails, leaves the row as built.
                if (((OutputListDetails)queryItem.output.details).evalExpressionPresent)
                {
                    _ReadRowsExpression(queryItem, queryMainDetails, resItem, true, false);
                }
            }
            catch
            { }

            // true means the row is appended at the end after the skip checks; an insertion below
            // sets it to false.
            bool totOpToFront = true;
            //Subtotal row should be placed to front of lesser 2 levels
            //if row none then it will add
            if (resItem.cat.StartsWith("{S:") && rowList.items.Count > 1)
            {
                int insertRowIndex = -1;
                // Scans back from the last row down to index 1, passing over subtotal rows and
                // recording each "{H:" row until another kind is met; the insert point is the
                // earliest of those. Example: rows [data, data, {S:2, {H:, {H:] give index 3,
                // placing the new subtotal after the level 2 subtotal and before both "{H:" rows.
                for (int b = rowList.items.Count - 1; b > 0; b--)
                {
                    if (rowList.items[b].cat.StartsWith("{S:"))
                    {
                        continue;
                    }
                    if (!rowList.items[b].cat.StartsWith("{H:"))
                    {
                        break;
                    }
                    insertRowIndex = b;
                    totOpToFront = false;
                }
                // An inserted row is not appended again, and the skip rules below no longer remove
                // it.
                if (insertRowIndex >= 0)
                {
                    rowList.items.Insert(insertRowIndex, resItem);
                }
            }

            // Applies to groups of exactly one row. A negative setting drops the row whatever its
            // kind; a positive value n drops subtotals whose cat starts with "{S:n}" through
            // "{S:n+5}", so 2 drops levels 2 to 7.
            if (_evalSharedObjects._rowSkipWhereSubTotalsOverOneRow != 0 && totalItem.rowCount == 1)
            {
                if (_evalSharedObjects._rowSkipWhereSubTotalsOverOneRow < 0)
                {
                    return;
                }

                for (int b = _evalSharedObjects._rowSkipWhereSubTotalsOverOneRow; b <= _evalSharedObjects._rowSkipWhereSubTotalsOverOneRow + 5; b++)
                {
                    if (resItem.cat.StartsWith("{S:" + b.ToString() + "}"))
                    {
                        return;
                    }
                }
            }

            if (totOpToFront)
            {
                // Value 2 drops the grand total, 3 also level 1 subtotals, 4 also level 2
                // subtotals; any positive value also makes _ReadRowsOptionsClose remove the
                // non-total rows.
                if (_evalSharedObjects._rowSkipExceptForTotals == 2)
                {
                    if (resItem.cat.StartsWith("{T:"))
                    {
                        return;
                    }
                }
                if (_evalSharedObjects._rowSkipExceptForTotals == 3)
                {
                    if (resItem.cat.StartsWith("{T:") || resItem.cat.StartsWith("{S:1"))
                    {
                        return;
                    }
                }
                if (_evalSharedObjects._rowSkipExceptForTotals == 4)
                {
                    if (resItem.cat.StartsWith("{T:") || resItem.cat.StartsWith("{S:1") || resItem.cat.StartsWith("{S:2"))
                    {
                        return;
                    }
                }

                // A "rowvisible=false" entry in the cat keeps the row out of the list.
                if (resItem.cat.Length > 0 && resItem.cat.Contains("rowvisible=false"))
                {
                    return;
                }

                // Appended after every row already present.
                rowList.Add(resItem);
            }
        }
    }
}
