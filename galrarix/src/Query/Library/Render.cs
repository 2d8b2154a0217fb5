/*
 * Renders one query result set into export formats: delimited or fixed-width text, a
 * pipe-separated schema line, several JSON shapes (column schema, record list, level hierarchy,
 * tree map, chart series), an xlsx workbook built with OfficeOpenXml, and HTML table or card
 * markup. Every renderer walks the column list in order and skips hidden columns, so the Nth
 * visible column becomes output field N while cell lookups keep using the full column index. Many
 * renderers write back into the shared Results object (hidden flags, attr markup, uniqueCode, cell
 * values), so a later renderer run on the same object sees those changes. Row category strings
 * drive the row handling: "colvisible[" entries switch columns on or off, and "{T:" or "{S:"
 * prefixes mark total and subtotal rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Style.XmlAccess;
using galrarix.Library;
using galrarix.Query.Data;

namespace galrarix.Query.Library
{
    using Library = galrarix.Library;

    /// <summary>
    /// Defines static methods for rendering data.
    /// </summary>
    public static class Render
    {

        /// <summary>
        /// Change values with a protected character (delimiter) for export processing later.\n
        /// New lines, carriage returns and tabs are converted to "[_EscNL]", "[_EscRT]" and "[_EscTAB]".
        /// </summary>
        public static string ChangeOutProtectChar(string value, string protectChar, string changeForChar)
        {
            // The protect character is replaced first, then line breaks and tabs are escaped, so a
            // literal "|" inside a value cannot split a "|"-separated record. Example with "|" and
            // "^": "a|b\nc" becomes "a^b[_EscNL]c". "\n" is replaced before "\r", so "\r\n"
            // becomes "[_EscRT][_EscNL]". A null value throws, because a method is called on it,
            // and an empty protectChar makes String.Replace throw ArgumentException.
            return value
                .Replace(protectChar, changeForChar)
                .Replace("\n", "[_EscNL]")
                .Replace("\r", "[_EscRT]")
                .Replace("\t", "[_EscTAB]");
        }

        /// <summary>
        /// Convert the column data list to a header section where labels and descriptions will be inserted first and column titles last with column data lengths
        /// </summary>
        public static string ConvertDataSourceToHeaderSectionOfCsv(Command.Item queryItem, Data.Results dataResults, string title, string description, string fieldDelim, string rowDelim, string quoteChar, bool doFilters)
        {
            // Builds the rows that sit above the data in a delimited export: a title row, a
            // description row, a blank spacer, one row per active filter, then another spacer.
            // Each of these rows has one field per visible column, so it lines up with the data
            // rows. The first field carries the text and the other fields are empty.
            StringBuilder value = new StringBuilder("", 2000);
            bool fieldStart = true;
            // Any non-empty quoteChar turns quoting on for every field, including the empty ones,
            // so the field count stays visible in the output. A null quoteChar throws here.
            bool useQuotes = quoteChar.Length > 0;

            // Only the keyword "tab" is translated. Any other value, such as "," or ";", is used
            // literally as the separator.
            if ((fieldDelim.Equals("tab", StringComparison.OrdinalIgnoreCase)))
            {
                fieldDelim = "\t";
            }

            // Any exception ends the build, and the catch returns whatever rows were finished up
            // to that point, so a caller gets a partial header instead of an error.
            try
            {
                fieldStart = true;
                string entry = "";
                bool isData = false;
                // The title row is written only when the title is non-blank after trimming.
                // Example with three visible columns, "," and no quotes: title "Sales" gives
                // "Sales,," and then rowDelim.
                if (title.Trim().Length > 0)
                {
                    // isData records that a title or description row was written, so that a blank
                    // spacer row is added after them.
                    isData = true;
                    foreach (ColumnItem column in dataResults.column.items)
                    {
                        if (!(column.hidden))
                        {
                            // fieldStart makes sure only the first visible column gets the title
                            // text. Every later visible column gets a delimiter and an empty
                            // entry, which keeps the field count equal to the number of visible
                            // columns.
                            if (fieldStart)
                            {
                                fieldStart = false;
                                entry = title;
                            }
                            else
                            {
                                value.Append(fieldDelim);
                                entry = "";
                            }

                            // QuoteProtect with quoteChar is applied to every field, empty ones
                            // included. Without quoting the entry is appended as it stands.
                            if (useQuotes)
                            {
                                value.Append(Library.Data.QuoteProtect(entry, quoteChar));
                            }
                            else
                            {
                                value.Append(entry);
                            }
                        }
                    }

                    // rowDelim is written literally. This method does not translate keywords such
                    // as "blank" for the row delimiter, unlike ConvertDataSourceToText.
                    value.Append(rowDelim);
                }

                // fieldStart and entry are reset so the description row starts again at the first
                // visible column.
                fieldStart = true;
                entry = "";
                // The description row follows the same one-text-field layout as the title row. A
                // whitespace-only description is skipped.
                if (description.Trim().Length > 0)
                {
                    isData = true;
                    foreach (ColumnItem column in dataResults.column.items)
                    {
                        if (!(column.hidden))
                        {
                            if (fieldStart)
                            {
                                fieldStart = false;
                                entry = description;
                            }
                            else
                            {
                                value.Append(fieldDelim);
                                entry = "";
                            }

                            if (useQuotes)
                            {
                                value.Append(Library.Data.QuoteProtect(entry, quoteChar));
                            }
                            else
                            {
                                value.Append(entry);
                            }
                        }
                    }

                    value.Append(rowDelim);
                }

                // The spacer row has the same number of fields as the visible columns, all empty.
                // With quoting each field is an empty quoted value, and without quoting the row is
                // just the delimiters.
                if (isData)
                {
                    fieldStart = true;
                    foreach (ColumnItem column in dataResults.column.items)
                    {
                        if (!(column.hidden))
                        {
                            if (fieldStart)
                            {
                                fieldStart = false;
                            }
                            else
                            {
                                value.Append(fieldDelim);
                            }

                            if (useQuotes)
                            {
                                value.Append(Library.Data.QuoteProtect("", quoteChar));
                            }
                            else
                            {
                                value.Append("");
                            }
                        }
                    }

                    value.Append(rowDelim);
                }

                // isData is reused here to record only whether a filter row was written. The
                // spacer after the filters depends on that alone, not on the title rows.
                isData = false;
                // Filter rows appear only when doFilters is set and a title or description exists.
                // Otherwise the filter block would stand alone with no heading.
                if (doFilters)
                {
                    if (title.Trim().Length > 0 || description.Trim().Length > 0)
                    {
                        // Filters are written in the order they appear in queryItem.filter.items,
                        // one output row per filter that qualifies.
                        foreach (Command.FilterItem filter in queryItem.filter.items)
                        {
                            // Filters whose behaviour is None, and filters with an empty name,
                            // produce no row.
                            if (filter.attributes.behaviour != Command.FilterBehaviour.None)
                            {
                                if (filter.name.Length > 0)
                                {
                                    isData = true;

                                    // Each filter row starts again at the first visible column.
                                    // showValue is what makes only the second visible column
                                    // receive the filter's resolved value.
                                    fieldStart = true;
                                    bool showValue = false;

                                    entry = "";
                                    foreach (ColumnItem column in dataResults.column.items)
                                    {
                                        if (!(column.hidden))
                                        {
                                            // The first visible column gets the filter
                                            // description. The next visible column gets the
                                            // resolved value, and any further columns stay empty.
                                            // Example with three visible columns: "Region,North,".
                                            // When only one column is visible, the value is never
                                            // written.
                                            if (fieldStart)
                                            {
                                                fieldStart = false;
                                                showValue = true;
                                                entry = galrarix.Query.Library.Filter.GetDescription(filter);
                                            }
                                            else
                                            {
                                                value.Append(fieldDelim);
                                                entry = "";

                                                // showValue is cleared after use, so the resolved
                                                // value lands only in the second visible column.
                                                if (showValue)
                                                {
                                                    showValue = false;
                                                    // The value text comes from
                                                    // Filter.GetDisplayWindowResolvedValues, using the
                                                    // query's current mode and a true flag.
                                                    entry = galrarix.Query.Library.Filter.GetDisplayWindowResolvedValues(queryItem, filter, queryItem.mode, true);
                                                }
                                            }

                                            if (useQuotes)
                                            {
                                                value.Append(Library.Data.QuoteProtect(entry, quoteChar));
                                            }
                                            else
                                            {
                                                value.Append(entry);
                                            }
                                        }
                                    }

                                    value.Append(rowDelim);
                                }
                            }
                        }
                    }
                }

                // A second spacer row separates the filter rows from whatever the caller appends
                // next, usually the column header and data from ConvertDataSourceToText.
                if (isData)
                {
                    fieldStart = true;
                    foreach (ColumnItem column in dataResults.column.items)
                    {
                        if (!(column.hidden))
                        {
                            if (fieldStart)
                            {
                                fieldStart = false;
                            }
                            else
                            {
                                value.Append(fieldDelim);
                            }

                            if (useQuotes)
                            {
                                value.Append(Library.Data.QuoteProtect("", quoteChar));
                            }
                            else
                            {
                                value.Append("");
                            }
                        }
                    }

                    value.Append(rowDelim);
                }

                // The returned text ends with rowDelim whenever at least one row was written. It
                // is empty when there is no title, no description and no filters.
                return value.ToString();
            }
            catch
            {
                // This is the partial result after an exception, as described above.
                return value.ToString();
            }
        }

        /// <summary>
        /// Convert the column data list to a comma (or defined delimiter) delimited list where the first row is a list of column data titles\n
        /// null or zero string results in no extra data char boundary "fixed" forces fixed width using attribute FIX
        /// </summary>
        public static string ConvertDataSourceToText(Data.Results dataResults, string fieldDelim, string rowDelim, string quoteChar, string csvDecSep, bool doHeader, bool doSchema, bool showTotals, bool addRowCatLogic, bool useLocalFormats)
        {
            // This overload keeps HTML conversion and the schema-extended header off, does not
            // hide obscured columns, and quotes numbers.
            return ConvertDataSourceToText(dataResults, fieldDelim, rowDelim, quoteChar, csvDecSep, doHeader, doSchema, showTotals, addRowCatLogic, useLocalFormats, false, false, false, true);
        }

        public static string ConvertDataSourceToText(Data.Results dataResults, string fieldDelim, string rowDelim, string quoteChar, string csvDecSep, bool doHeader, bool doSchema, bool showTotals, bool addRowCatLogic, bool useLocalFormats, bool convertHTML)
        {
            // Same as the short overload, with only convertHTML passed through.
            return ConvertDataSourceToText(dataResults, fieldDelim, rowDelim, quoteChar, csvDecSep, doHeader, doSchema, showTotals, addRowCatLogic, useLocalFormats, convertHTML, false, false, true);
        }

        public static string ConvertDataSourceToText(Data.Results dataResults, string fieldDelim, string rowDelim, string quoteChar, string csvDecSep, bool doHeader, bool doSchema, bool showTotals, bool addRowCatLogic, bool useLocalFormats, bool convertHTML, bool customCSVWithSchemaExt, bool hideObsured = false, bool quoteNumbers = true)
        {
            // The initial capacity estimate is 1000 characters plus 100 per row, then clamped in
            // bands. Examples: 50 rows gives 6000 and stays; 300 rows gives 31000, cut to 20000;
            // 1000 rows gives 101000, cut to 50000; 5000 rows gives 501000, cut to 100000; 10000
            // rows gives 1001000, capped at 1000000. The StringBuilder still grows past this size
            // when it needs to.
            int evalInitLength = 1000 + (dataResults.row.items.Count * 100);
            if (evalInitLength >= 1000000)
            {
                evalInitLength = 1000000;
            }
            else if (evalInitLength >= 500000)
            {
                evalInitLength = 100000;
            }
            else if (evalInitLength >= 100000)
            {
                evalInitLength = 50000;
            }
            else if (evalInitLength > 20000)
            {
                evalInitLength = 20000;
            }
            // One builder collects the optional header or schema line and every data row. Nothing
            // is written anywhere until the final ToString.
            StringBuilder value = new StringBuilder("", evalInitLength);
            bool fieldStart = true;
            bool useQuotes = quoteChar.Length > 0;
            // fixMode starts on only for a literal ",", and the keywords below also turn it on. In
            // fixMode, captions go through CaptionGroom, numbers follow the quoting and
            // decimal-separator rules, and "_icon:" text is converted. Other literal delimiters
            // such as ";" leave fixMode off and use the raw caption and locale number formats.
            bool fixMode = fieldDelim.Equals(",");
            bool fixBoundaries = false;
            int maxCutOff = 0;

            // Delimiter keywords are matched without regard to case. "fixed" sets an empty
            // delimiter plus fixBoundaries, so every field is padded or cut to a column width
            // instead of being separated. "blank" gives an empty delimiter without the padding.
            if ((fieldDelim.Equals("tab", StringComparison.OrdinalIgnoreCase)))
            {
                fieldDelim = "\t";
                fixMode = true;
            }
            else if ((fieldDelim.Equals("fixed", StringComparison.OrdinalIgnoreCase)))
            {
                fieldDelim = "";
                fixMode = true;
                fixBoundaries = true;
            }
            else if ((fieldDelim.Equals("space", StringComparison.OrdinalIgnoreCase)))
            {
                fieldDelim = " ";
                fixMode = true;
            }
            else if ((fieldDelim.Equals("comma", StringComparison.OrdinalIgnoreCase)))
            {
                fieldDelim = ",";
                fixMode = true;
            }
            else if ((fieldDelim.Equals("blank", StringComparison.OrdinalIgnoreCase)))
            {
                fieldDelim = "";
                fixMode = true;
            }

            bool swapNumPoint = false;
            // swapNumPoint is set when csvDecSep is given and is not ".". It applies only to
            // quoted fixMode numbers, where "." is replaced, so 12.5 with "," becomes 12,5.
            if ((csvDecSep != null && csvDecSep.Length > 0 && !(csvDecSep.Equals("."))))
            {
                swapNumPoint = true;
            }

            // The row delimiter understands only "blank" and "tab". Any other value, for example
            // "\r\n", is used literally, and a null rowDelim throws.
            if (rowDelim.Equals("blank", StringComparison.OrdinalIgnoreCase))
            {
                rowDelim = "";
            }
            else if (rowDelim.Equals("tab", StringComparison.OrdinalIgnoreCase))
            {
                rowDelim = "\t";
            }

            // The pre-pass runs only in fixMode. It applies column visibility instructions from
            // every row and hides script-bearing icon columns, based on the first row, before any
            // header or width is computed.
            if (fixMode)
            {
                bool firstRow = true;
                foreach (RowItem row in dataResults.row.items)
                {
                    // A row category containing "colvisible[" carries ColumnVisible items with a
                    // 1-based inclusive column range. Example: colIndex 2 and colIndex2 3 with
                    // state false hide items[1] and items[2]. Indexes outside 1..column count are
                    // ignored. Later rows override earlier ones, and the change stays on the
                    // shared column objects.
                    if (row.cat.Length > 0 && row.cat.Contains("colvisible["))
                    {
                        foreach (FormatItem format in row.GetFormatDetails(row.cat, row.cell.Count).items)
                        {
                            if (format.category == FormatItem.Category.ColumnVisible)
                            {
                                for (int ax = format.colIndex; ax <= format.colIndex2; ax++)
                                {
                                    if (ax >= 1 && ax <= dataResults.column.items.Count)
                                    {
                                        dataResults.column.items[ax - 1].hidden = !(format.state);
                                    }
                                }
                            }
                        }
                    }

                    // Only the first row is inspected. A visible Icon column whose first string
                    // value contains "onclick=" or "WinOverlayShow" is hidden for the whole
                    // export. Any exception, such as a row with fewer cells than columns, stops
                    // the scan silently.
                    if (firstRow)
                    {
                        firstRow = false;
                        try
                        {
                            int colIndex = -1;
                            foreach (ColumnItem column in dataResults.column.items)
                            {
                                colIndex++;
                                if (!(column.hidden))
                                {
                                    if (column.dataType == Schema.Field.CalDataType.Icon)
                                    {
                                        CellItem cell = row.cell[colIndex];
                                        if (!(cell.value == null))
                                        {
                                            if (cell.value is string)
                                            {
                                                if (cell.value.ToString().Contains("onclick=") || cell.value.ToString().Contains("WinOverlayShow"))
                                                {
                                                    column.hidden = true;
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

                // Fixed-width mode works out each visible column's width once and writes it into
                // column.attr as a plain number. This replaces the column's attr markup for the
                // rest of this call and on the shared object, which the header and data loops then
                // rely on.
                if (fixBoundaries)
                {
                    int colIndex = -1;
                    foreach (ColumnItem column in dataResults.column.items)
                    {
                        colIndex++;

                        if (!(column.hidden))
                        {
                            maxCutOff = 0;
                            // A "_FIX<n>" marker anywhere in uniqueCode, matched without regard to
                            // case, sets the width. Up to 10 characters after the marker are
                            // parsed by ValInt, so "Amount_FIX12" gives 12.
                            if (column.uniqueCode.ToUpper().Contains("_FIX"))
                            {
                                maxCutOff = Library.Data.ValInt(Library.Strings.MidZ(column.uniqueCode, column.uniqueCode.ToUpper().IndexOf("_FIX") + "_FIX".Length, 10));
                                // Widths below 0 or above 32000 are treated as unset and fall
                                // through to the type defaults.
                                if (maxCutOff < 0 || maxCutOff > 32000)
                                {
                                    maxCutOff = 0;
                                }
                            }

                            // Default widths by type when no marker applies: Integer and Date 10,
                            // Boolean 5, DateTime 25, Time 5, TimeSec 8, String 24. The first
                            // matching branch decides the width.
                            if (maxCutOff == 0)
                            {
                                if (column.dataType == Schema.Field.CalDataType.Integer)
                                {
                                    maxCutOff = 10;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.Date)
                                {
                                    maxCutOff = 10;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.Date)
                                {
                                    maxCutOff = 10;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.Boolean)
                                {
                                    maxCutOff = 5;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.DateTime || column.dataType == Schema.Field.CalDataType.DateTime)
                                {
                                    maxCutOff = 25;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.Integer)
                                {
                                    maxCutOff = 8;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.Time)
                                {
                                    maxCutOff = 5;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.TimeSec)
                                {
                                    maxCutOff = 8;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.Time)
                                {
                                    maxCutOff = 38;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.String)
                                {
                                    maxCutOff = 24;
                                }
                                else if (column.dataType == Schema.Field.CalDataType.String)
                                {
                                    maxCutOff = 24;
                                }

                                // Types without a default are sized to the longest FormatObject
                                // text found in any row of that column. Example: values "7" and
                                // "123" give width 3. With no rows the width stays 0.
                                if (maxCutOff == 0)
                                {
                                    int dataLen = 0;

                                    foreach (RowItem row in dataResults.row.items)
                                    {
                                        // Every row is expected to have a cell for every column
                                        // index, because the lookup uses the full column index.
                                        dataLen = Library.Strings.FormatObject(row.cell[colIndex].value).Length;
                                        if (dataLen > maxCutOff)
                                        {
                                            maxCutOff = dataLen;
                                        }
                                    }

                                    if (maxCutOff < 0)
                                    {
                                        maxCutOff = 10;
                                    }
                                }
                            }

                            // From here on, the number stored in attr is the width read back by
                            // ValInt in the header and data loops.
                            column.attr = maxCutOff.ToString();
                        }
                    }
                }
            }

            // hideObsured hides every visible column whose attr holds "<cObscured:1/>". In
            // fixed-width mode attr now holds only the width, so the marker is no longer there at
            // this point.
            if (hideObsured)
            {
                foreach (ColumnItem column in dataResults.column.items)
                {
                    if (!(column.hidden))
                    {
                        if (column.attr.Contains("<cObscured:1/>"))
                        {
                            column.hidden = true;
                        }
                    }
                }
            }

            // doSchema takes priority: when both flags are set, a schema line is written instead
            // of a caption header.
            if (doHeader && !(doSchema))
            {
                string entry = "";
                string subTypeBase;

                foreach (ColumnItem column in dataResults.column.items)
                {
                    if (!(column.hidden))
                    {
                        // Fixed-width headers are cut and then right-padded to the column width,
                        // with no delimiter between them. Example with width 10: "Customer Name"
                        // becomes "Customer N" and "Qty" becomes "Qty" followed by seven spaces.
                        if (fixBoundaries)
                        {
                            entry = column.CaptionGroom();

                            // The width is read back from attr, where the fixed-width pre-pass
                            // stored it.
                            maxCutOff = Library.Data.ValInt(column.attr);

                            // The schema extension appends "::" and the base type, for example
                            // "Amount::Number", before cutting, so a narrow column may lose the
                            // type suffix.
                            if (customCSVWithSchemaExt)
                            {
                                entry = column.CaptionGroom() + "::" + column.dataTypeBase.ToString();
                            }

                            entry = Library.Strings.MidZ(entry, 0, maxCutOff).PadRight(maxCutOff);
                            value.Append(entry);
                        }
                        else
                        {
                            // With addRowCatLogic an extra first field named "RowCat" is written,
                            // and every column is then preceded by a delimiter. Example with
                            // columns A and B and ",": "RowCat,A,B". The data rows put row.cat in
                            // the same first position.
                            if (addRowCatLogic)
                            {
                                if (fieldStart)
                                {
                                    value.Append("RowCat");
                                    fieldStart = false;
                                }

                                value.Append(fieldDelim);
                            }
                            else
                            {
                                // Without the RowCat field, a delimiter goes between fields only,
                                // never before the first one.
                                if (fieldStart)
                                {
                                    fieldStart = false;
                                }
                                else
                                {
                                    value.Append(fieldDelim);
                                }
                            }

                            // With quoting, the header text depends on mode. fixMode uses the
                            // groomed caption and other delimiters use the raw caption. The schema
                            // extension adds "::" plus the base type in both cases.
                            if (useQuotes)
                            {
                                // CaptionGroom is used in fixMode. Its exact cleaning is defined
                                // on ColumnItem, and the other branch keeps caption unchanged.
                                if (fixMode)
                                {
                                    if (customCSVWithSchemaExt)
                                    {
                                        subTypeBase = column.CaptionGroom() + "::" + column.dataTypeBase.ToString();
                                        value.Append(Library.Data.QuoteProtect(subTypeBase, quoteChar));
                                    }
                                    else
                                    {
                                        value.Append(Library.Data.QuoteProtect(column.CaptionGroom(), quoteChar));
                                    }
                                }
                                else
                                {
                                    // Raw captions are used outside fixMode, still passed through
                                    // QuoteProtect.
                                    if (customCSVWithSchemaExt)
                                    {
                                        subTypeBase = column.caption + "::" + column.dataTypeBase.ToString();
                                        value.Append(Library.Data.QuoteProtect(subTypeBase, quoteChar));
                                    }
                                    else
                                    {
                                        value.Append(Library.Data.QuoteProtect(column.caption, quoteChar));
                                    }
                                }
                            }
                            else
                            {
                                // The unquoted header variants mirror the quoted ones, so captions
                                // are written as they stand, even if they contain the delimiter.
                                if (fixMode)
                                {
                                    if (customCSVWithSchemaExt)
                                    {
                                        subTypeBase = column.CaptionGroom() + "::" + column.dataTypeBase.ToString();
                                        value.Append(subTypeBase);
                                    }
                                    else
                                    {
                                        value.Append(column.CaptionGroom());
                                    }
                                }
                                else
                                {
                                    if (customCSVWithSchemaExt)
                                    {
                                        subTypeBase = column.caption + "::" + column.dataTypeBase.ToString();
                                        value.Append(subTypeBase);
                                    }
                                    else
                                    {
                                        value.Append(column.caption);
                                    }
                                }
                            }
                        }
                    }
                }

                // The header row ends with rowDelim even in fixed-width mode, so the data starts
                // on its own line.
                value.Append(rowDelim);
            }
            else if (doSchema)
            {
                // The schema line has one field per visible column, and each field is a
                // "|"-separated key=value list: UniqueCode, DataTypeBase, DataType, ShowTotal,
                // ShowNulls, Group, Format, Other, Caption, Header. A reader can rebuild column
                // definitions by splitting each field on "|".
                foreach (ColumnItem column in dataResults.column.items)
                {
                    if (!(column.hidden))
                    {
                        // The optional RowCat pseudo-column gets its own schema entry with String
                        // types, no total and an empty format, so the fields line up with the
                        // RowCat values in the data rows.
                        if (addRowCatLogic)
                        {
                            if (fieldStart)
                            {
                                // The RowCat entry has no ShowNulls or Group keys, so readers must
                                // accept entries with fewer keys.
                                value.Append("UniqueCode=RowCat|DataTypeBase=" + Schema.Field.CalDataTypeBase.String.ToString() + "|DataType=" + Schema.Field.CalDataType.String.ToString() + "|ShowTotal=" + Schema.Field.OutputShowTotal.None.ToString() + "|Format=|Other=");
                                value.Append("|Caption=RowCat|Header=");
                                fieldStart = false;
                            }

                            value.Append(fieldDelim);
                        }
                        else
                        {
                            if (fieldStart)
                            {
                                fieldStart = false;
                            }
                            else
                            {
                                value.Append(fieldDelim);
                            }
                        }

                        // The format for date columns is a composite format string, for example
                        // "{0:yyyy-MM-dd}". For number columns it is the buffer from
                        // GetFormatBuffer(true, false). Other types keep an empty format.
                        string format = "";
                        string other = "";
                        if (!(column.format == null))
                        {
                            // Only active date and number formats contribute. A column with no
                            // format object produces empty Format and Other values.
                            switch (column.dataTypeBase)
                            {
                                case Schema.Field.CalDataTypeBase.Date:
                                    if (column.format.fDate.Active())
                                    {
                                        format = "{0:" + column.format.fDate.format + "}";
                                    }

                                    break;
                                case Schema.Field.CalDataTypeBase.Number:
                                    if (column.format.fNumber.Active())
                                    {
                                        // The number format flags go into Other as bracketed tags.
                                        // Example: red negatives plus hidden zeros gives
                                        // "[ShowNegAsRed],[HideZeros]".
                                        format = column.format.fNumber.GetFormatBuffer(true, false);
                                        // The comma is written only before "[HideZeros]".
                                        // "[NumSepDecReversed]" is appended with no separator, so
                                        // red negatives with reversed separators give
                                        // "[ShowNegAsRed][NumSepDecReversed]".
                                        if (column.format.fNumber.showNegAsRed)
                                        {
                                            other += "[ShowNegAsRed]";
                                        }

                                        if (!(column.format.fNumber.showZeros))
                                        {
                                            if (other.Length > 0)
                                            {
                                                other += ",";
                                            }

                                            other += "[HideZeros]";
                                        }

                                        // Separators count as reversed when the thousands
                                        // separator is "." or the decimal separator is ",", as in
                                        // 1.234,50.
                                        if (column.format.fNumber.thoSep.Equals(".") || column.format.fNumber.decSep.Equals(","))
                                        {
                                            other += "[NumSepDecReversed]";
                                        }
                                    }

                                    break;
                            }
                        }

                        // Column markers found in attr are copied into Other. For each marker, the
                        // first out value that FindBlock returns is the one appended.
                        if (column.attr.Length > 0)
                        {
                            string buf;
                            string headerAlign;
                            // The cObscured marker is passed on so that an importer can keep the
                            // column hidden.
                            if (column.attr.Contains("<cObscured:"))
                            {
                                if (Library.Strings.FindBlock("<cObscured:", "/>", ref column.attr, out headerAlign, out buf))
                                {
                                    other += headerAlign;
                                }
                            }
                            // The cWidth marker is passed on so that the column width survives the
                            // round trip.
                            if (column.attr.Contains("<cWidth:"))
                            {
                                if (Library.Strings.FindBlock("<cWidth:", "/>", ref column.attr, out buf, out headerAlign))
                                {
                                    other += buf;
                                }
                            }

                            // The cAlign marker is passed on so that the column alignment survives
                            // the round trip.
                            if (column.attr.Contains("<cAlign:"))
                            {
                                if (Library.Strings.FindBlock("<cAlign:", "/>", ref column.attr, out headerAlign, out buf))
                                {
                                    other += headerAlign;
                                }
                            }
                        }

                        // Every free-text value is passed through ChangeOutProtectChar with "|" to
                        // "^", so no value can add a stray key=value separator or a line break to
                        // the schema line.
                        value.Append("UniqueCode=" + ChangeOutProtectChar(column.uniqueCode, "|", "^") + "|DataTypeBase=" + column.dataTypeBase.ToString() + "|DataType=" + column.dataType.ToString() + "|ShowTotal=" + column.showTotal.ToString() + "|ShowNulls=" + column.showNulls.ToString() + "|Group=" + ChangeOutProtectChar(column.group, "|", "^") + "|Format=" + ChangeOutProtectChar(format, "|", "^") + "|Other=" + ChangeOutProtectChar(other, "|", "^"));

                        // A caption wrapped in a div keeps only the text after the first ">" of
                        // the block that FindBlock returns. Example: "<div class='h'>Total</div>"
                        // is written as "Total".
                        string caption = column.caption;
                        string div;
                        string divContents;
                        // All four tests must pass: the caption starts with "<div", ends with
                        // "</div>" after trimming, the block is found, and it contains ">".
                        // Otherwise the caption is kept unchanged.
                        if (caption.StartsWith("<div") && caption.Trim().EndsWith("</div>") && Library.Strings.FindBlock("<div", "</div>", ref caption, out divContents, out div) && div.Contains(">"))
                        {
                            caption = Library.Strings.MidZ(div, div.IndexOf(">") + 1, div.Length);
                        }

                        // Only Caption and Header are passed through QuoteProtect. The other keys
                        // are written bare, so quoting applies to the free-text parts of the
                        // entry.
                        if (useQuotes)
                        {
                            value.Append("|Caption=" + Library.Data.QuoteProtect(ChangeOutProtectChar(caption, "|", "^"), quoteChar) + "|Header=" + Library.Data.QuoteProtect(ChangeOutProtectChar(column.header, "|", "^"), quoteChar));
                        }
                        else
                        {
                            value.Append("|Caption=" + ChangeOutProtectChar(caption, "|", "^") + "|Header=" + ChangeOutProtectChar(column.header, "|", "^"));
                        }
                    }
                }

                // The schema line ends with rowDelim before the data rows.
                value.Append(rowDelim);
            }

            // containsIconImageData is set when any visible Icon column does not end in "_Raw"
            // (case is ignored). It enables HtmlTextLabelGet, which turns icon HTML into readable
            // label text in the data loop. Columns ending in "_Raw" keep their markup.
            bool containsIconImageData = false;
            foreach (ColumnItem column in dataResults.column.items)
            {
                if (!(column.hidden))
                {
                    if (column.dataType == Schema.Field.CalDataType.Icon && !(column.uniqueCode.EndsWith("_Raw", StringComparison.OrdinalIgnoreCase)))
                    {
                        containsIconImageData = true;
                        break;
                    }
                }
            }

            string dataEntry = "";
            // Each row becomes one output line. The delimiter logic restarts for every row, and i
            // walks every column so that row.cell[i] stays aligned with the column definition.
            foreach (RowItem row in dataResults.row.items)
            {
                // fieldStart is reset per row, so the first delimiter test and the RowCat
                // insertion repeat on each line.
                fieldStart = true;
                int i = -1;

                // When totals are not wanted, Total and SubTotal rows are skipped entirely,
                // including their rowDelim. The continue inside the switch applies to the row
                // loop.
                if (!(showTotals))
                {
                    switch (row.GetCategory(false))
                    {
                        case Data.RowCategory.Total:
                        case Data.RowCategory.SubTotal:
                            continue;
                        case Data.RowCategory.Format:
                        case Data.RowCategory.None:
                            break;
                    }
                }

                // i counts every column, hidden ones included, because cells are stored by column
                // position, not by visible position.
                foreach (ColumnItem column in dataResults.column.items)
                {
                    i++;
                    if (!(column.hidden))
                    {
                        // Fixed-width data uses the width stored in attr. Numbers are
                        // right-aligned and everything else is left-aligned. Fields are written
                        // back to back with no delimiter.
                        if (fixBoundaries)
                        {
                            // ValInt reads the width number that the fixed-width pre-pass left in
                            // attr.
                            maxCutOff = Library.Data.ValInt(column.attr);

                            // Number columns are right-aligned so the digits line up. A null
                            // number becomes blanks when showNulls is set, and a right-aligned "0"
                            // otherwise.
                            if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                            {
                                if (row.cell[i].value == null)
                                {
                                    if (column.showNulls)
                                    {
                                        dataEntry = "".PadLeft(maxCutOff);
                                    }
                                    else
                                    {
                                        dataEntry = "0".PadLeft(maxCutOff);
                                    }
                                }
                                else
                                {
                                    // With an active number format and decimal places, the value
                                    // is formatted with the standard "N" specifier in the current
                                    // culture. Example: 1234.5 with 2 places gives "1,234.50" in a
                                    // culture that uses comma grouping, padded to the left up to
                                    // the width.
                                    if ((column.format != null) && (column.format.fNumber != null) && column.format.fNumber.active && column.format.fNumber.decPlaces > 0)
                                    {
                                        dataEntry = Library.Strings.FormatObject(Library.Data.ValDecimal(row.cell[i].value).ToString("N" + column.format.fNumber.decPlaces.ToString()));
                                    }
                                    else
                                    {
                                        dataEntry = Library.Strings.FormatObject(row.cell[i].value);
                                    }
                                }

                                // Text longer than the width keeps its leftmost characters.
                                // Example with width 5: "123456" becomes "12345". Shorter text is
                                // padded on the left.
                                if (dataEntry.Length > maxCutOff)
                                {
                                    dataEntry = Library.Strings.MidZ(dataEntry, 0, maxCutOff);
                                }
                                else
                                {
                                    dataEntry = dataEntry.PadLeft(maxCutOff);
                                }

                                value.Append(dataEntry);
                            }
                            else
                            {
                                // Non-numeric values are padded on the right first and then cut,
                                // so every field comes out exactly maxCutOff characters long
                                // before any icon conversion.
                                if (row.cell[i].value == null)
                                {
                                    dataEntry = "".PadRight(maxCutOff);
                                }
                                else
                                {
                                    dataEntry = Library.Strings.FormatObject(row.cell[i].value).PadRight(maxCutOff);
                                }

                                // Cutting keeps the left part of long text, which matches how the
                                // header captions were cut.
                                if (dataEntry.Length > maxCutOff)
                                {
                                    dataEntry = Library.Strings.MidZ(dataEntry, 0, maxCutOff);
                                }

                                // Icon cells are turned into label text with HtmlTextLabelGet
                                // after the width has been applied.
                                if (containsIconImageData && column.dataType == Schema.Field.CalDataType.Icon && !(column.uniqueCode.EndsWith("_Raw", StringComparison.OrdinalIgnoreCase)))
                                {
                                    dataEntry = Library.Strings.HtmlTextLabelGet(dataEntry, true);
                                }
                                value.Append(dataEntry);
                            }
                        }
                        else
                        {
                            // In the delimited path, addRowCatLogic writes row.cat as the first
                            // field, then a delimiter before every column, which matches the
                            // "RowCat" header layout.
                            if (addRowCatLogic)
                            {
                                // Only the first visible column triggers the row.cat output, so
                                // the category appears once per line.
                                if (fieldStart)
                                {
                                    fieldStart = false;
                                    value.Append(row.cat);
                                }

                                value.Append(fieldDelim);
                            }
                            else
                            {
                                // Without RowCat, delimiters go between fields only.
                                if (fieldStart)
                                {
                                    fieldStart = false;
                                }
                                else
                                {
                                    value.Append(fieldDelim);
                                }
                            }

                            // The quoted path picks the rendering by base type: numbers, dates,
                            // and everything else.
                            if (useQuotes)
                            {
                                switch (column.dataTypeBase)
                                {
                                    // Number handling here depends on fixMode and on quoteNumbers.
                                    case Schema.Field.CalDataTypeBase.Number:
                                        // A null number in fixMode becomes an empty quoted value
                                        // when quoteNumbers is set, and nothing at all otherwise.
                                        // Outside fixMode it becomes an empty text when showNulls
                                        // is set, or "0" when it is not, unquoted in both cases.
                                        if (row.cell[i].value == null)
                                        {
                                            if (fixMode)
                                            {
                                                if (quoteNumbers)
                                                {
                                                    value.Append(Library.Data.QuoteProtect("", quoteChar));
                                                }
                                            }
                                            else
                                            {
                                                if (column.showNulls)
                                                {
                                                    value.Append("");
                                                }
                                                else
                                                {
                                                    value.Append("0");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A fixMode number uses the single-argument
                                            // FormatObject. The "." is swapped for csvDecSep when
                                            // one was given, so 12.5 with "," becomes "12,5". The
                                            // value is then quoted if quoteNumbers is set.
                                            if (fixMode)
                                            {
                                                // Only fixMode number output gets the
                                                // decimal-separator swap. Dates and text are left
                                                // unchanged.
                                                if (swapNumPoint)
                                                {
                                                    if (quoteNumbers)
                                                    {
                                                        value.Append(Library.Data.QuoteProtect(Library.Strings.FormatObject(row.cell[i].value).Replace(".", csvDecSep), quoteChar));
                                                    }
                                                    else
                                                    {
                                                        value.Append(Library.Strings.FormatObject(row.cell[i].value).Replace(".", csvDecSep));
                                                    }
                                                }
                                                else
                                                {
                                                    if (quoteNumbers)
                                                    {
                                                        value.Append(Library.Data.QuoteProtect(Library.Strings.FormatObject(row.cell[i].value), quoteChar));
                                                    }
                                                    else
                                                    {
                                                        value.Append(Library.Strings.FormatObject(row.cell[i].value));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Outside fixMode, numbers use FormatObject with
                                                // useLocalFormats and are never quoted, even though
                                                // quoting is on.
                                                value.Append(Library.Strings.FormatObject(row.cell[i].value, useLocalFormats));
                                            }
                                        }

                                        break;
                                    // Dates are always quoted in this path. A null date becomes an
                                    // empty quoted value. Otherwise FormatObjectDate is called
                                    // with useLocalFormats and true.
                                    case Schema.Field.CalDataTypeBase.Date:
                                        if (row.cell[i].value == null)
                                        {
                                            value.Append(Library.Data.QuoteProtect("", quoteChar));
                                        }
                                        else
                                        {
                                            value.Append(Library.Data.QuoteProtect(Library.Strings.FormatObjectDate(row.cell[i].value, useLocalFormats, true), quoteChar));
                                        }

                                        break;
                                    // Other types: a null value becomes "<null>" when showNulls is
                                    // set, and an empty quoted value otherwise.
                                    default:
                                        // The null marker is still quoted, so a reader can tell a
                                        // written "<null>" from a blank value.
                                        if (row.cell[i].value == null)
                                        {
                                            if (column.showNulls)
                                            {
                                                value.Append(Library.Data.QuoteProtect("<null>", quoteChar));
                                            }
                                            else
                                            {
                                                value.Append(Library.Data.QuoteProtect("", quoteChar));
                                            }
                                        }
                                        else
                                        {
                                            // In fixMode, or when convertHTML is set, string cells
                                            // starting with "_icon:" lose that prefix, and the
                                            // radio icon names become "No" and "Yes". Example:
                                            // "_icon:RadioOptionOn" becomes "Yes". The break
                                            // leaves the switch, so the generic output below is
                                            // skipped.
                                            if (fixMode | convertHTML)
                                            {
                                                if ((row.cell[i].value is string))
                                                {
                                                    // Only values that are actually strings are checked,
                                                    // because the value is read through ToString.
                                                    if (row.cell[i].value.ToString().StartsWith("_icon:"))
                                                    {
                                                        dataEntry = row.cell[i].value.ToString().Replace("_icon:", "");
                                                        dataEntry = dataEntry.Replace("RadioOptionOff", "No");
                                                        dataEntry = dataEntry.Replace("RadioOptionOn", "Yes");
                                                        value.Append(Library.Data.QuoteProtect(Library.Strings.FormatObject(dataEntry), quoteChar));
                                                        break;
                                                    }
                                                }
                                            }

                                            // In fixMode, HTML icon cells are reduced to their
                                            // label text before quoting. Outside fixMode the raw
                                            // value is quoted as it stands.
                                            if (((containsIconImageData && column.dataType == Schema.Field.CalDataType.Icon && !(column.uniqueCode.EndsWith("_Raw", StringComparison.OrdinalIgnoreCase)))) && fixMode)
                                            {
                                                value.Append(Library.Data.QuoteProtect(Library.Strings.HtmlTextLabelGet(Library.Strings.FormatObject(row.cell[i].value), true), quoteChar));
                                            }
                                            else
                                            {
                                                value.Append(Library.Data.QuoteProtect(Library.Strings.FormatObject(row.cell[i].value), quoteChar));
                                            }
                                        }

                                        break;
                                }
                            }
                            else
                            {
                                // The unquoted path handles nulls and special types itself,
                                // because nothing gets wrapped in quotes.
                                switch (column.dataTypeBase)
                                {
                                    // Number handling without quotes.
                                    case Schema.Field.CalDataTypeBase.Number:
                                        // A null number becomes "0" unless showNulls is set.
                                        // continue moves on to the next column, which is safe here
                                        // because the delimiter for this field has already been
                                        // written.
                                        if (row.cell[i].value == null && (!(column.showNulls)))
                                        {
                                            value.Append("0");
                                            continue;
                                        }
                                        else if ((row.cell[i].value is decimal) && (decimal)row.cell[i].value == 0)
                                        {
                                            // A decimal zero is always written as "0", whatever
                                            // formatting FormatObject would have applied.
                                            value.Append("0");
                                            continue;
                                        }
                                        value.Append(Library.Strings.FormatObject(row.cell[i].value, useLocalFormats));
                                        break;
                                    // Date handling without quotes. A null date first writes
                                    // "<null>" when showNulls is set, or an empty text otherwise.
                                    case Schema.Field.CalDataTypeBase.Date:
                                        if (row.cell[i].value == null)
                                        {
                                            if (column.showNulls)
                                            {
                                                value.Append("<null>");
                                            }
                                            else
                                            {
                                                value.Append("");
                                            }
                                        }
                                        // The FormatObjectDate result is appended after the null
                                        // marker for null values as well as for non-null ones.
                                        value.Append(Library.Strings.FormatObjectDate(row.cell[i].value, useLocalFormats, true));
                                        break;
                                    // Binary cells that are byte arrays are written as Base64.
                                    // Example: bytes 1, 2, 3 give "AQID". A null value or any
                                    // other value goes through FormatObject.
                                    case Schema.Field.CalDataTypeBase.Binary:
                                        if (row.cell[i].value == null)
                                        {
                                            value.Append(Library.Strings.FormatObject(row.cell[i].value));
                                            break;
                                        }
                                        else
                                        {
                                            // Only real byte arrays are encoded as Base64.
                                            // Anything else stored in a binary column is written
                                            // through FormatObject.
                                            if ((row.cell[i].value is byte[]))
                                            {
                                                // Base64 keeps the field free of delimiter and
                                                // line-break characters.
                                                dataEntry = Convert.ToBase64String((byte[])row.cell[i].value);
                                                value.Append(dataEntry);
                                                break;
                                            }

                                            dataEntry = Library.Strings.FormatObject(row.cell[i].value);
                                            value.Append(dataEntry);
                                            break;
                                        }
                                    // For all other types a null value without showNulls becomes
                                    // empty. Other values get cleaned so one value stays one field
                                    // on one line.
                                    default:
                                        // A null with showNulls set falls through to FormatObject,
                                        // which decides the text for null.
                                        if (row.cell[i].value == null && (!(column.showNulls)))
                                        {
                                            value.Append("");
                                        }
                                        else
                                        {
                                            dataEntry = Library.Strings.FormatObject(row.cell[i].value, useLocalFormats);
                                            // Time values of exactly 8 characters are cut to the
                                            // first 5. Example: "13:45:00" becomes "13:45".
                                            if (column.dataType == Schema.Field.CalDataType.Time && (dataEntry.Length == 8))
                                            {
                                                dataEntry = dataEntry.Substring(0, 5);
                                            }

                                            // Embedded "\r\n" and "\n" are both reduced to a
                                            // single "\r".
                                            if (dataEntry.Contains("\n"))
                                            {
                                                dataEntry = dataEntry.Replace("\r\n", "\r");
                                                dataEntry = dataEntry.Replace("\n", "\r");
                                            }

                                            // Icon HTML is reduced to label text only in fixMode.
                                            if (((containsIconImageData && column.dataType == Schema.Field.CalDataType.Icon && !(column.uniqueCode.EndsWith("_Raw", StringComparison.OrdinalIgnoreCase)))) && fixMode)
                                            {
                                                dataEntry = Library.Strings.HtmlTextLabelGet(dataEntry, true);
                                            }

                                            // The delimiter inside a value is replaced with a
                                            // space because there is no quoting to protect it.
                                            // Example with ",": "Smith, J" becomes "Smith  J".
                                            if (fieldDelim.Length > 0 && dataEntry.Contains(fieldDelim))
                                            {
                                                dataEntry = dataEntry.Replace(fieldDelim, " ");
                                            }

                                            value.Append(dataEntry);
                                        }

                                        break;
                                }
                            }
                        }
                    }
                }

                // rowDelim follows every written row, including the last one.
                value.Append(rowDelim);
            }

            // The result is the optional header or schema line followed by one line per row that
            // was not skipped.
            return value.ToString();
        }

        /// <summary>
        /// Convert the data schema to a JSON string and return it.
        /// </summary>
        public static string ConvertDataSourceToJsonColumns(Data.Results dataResults)
        {
            // Describes each visible column as a JSON object, with ids "f1", "f2" and so on in
            // visible order. These are the same keys that ConvertDataSourceToJson writes in
            // ColumnCodeMode.Default, so a client can match the values to their descriptions.
            // Format and option text follow the rules of the text schema line.
            string fieldData = "";
            int columnIndex = -1;
            int includedFieldCols = 0;
            // Hidden columns get no entry and no id number, so the ids count visible columns only.
            foreach (Data.ColumnItem col in dataResults.column.items)
            {
                columnIndex++;
                if (!(col.hidden))
                {
                    string format = "";
                    string other = "";

                    // A date format becomes a "{0:...}" composite string. A number format becomes
                    // GetFormatBuffer(true, false) plus bracketed flags, built the same way as in
                    // the delimited schema.
                    if (!(col.format == null))
                    {
                        switch (col.dataTypeBase)
                        {
                            case Schema.Field.CalDataTypeBase.Date:
                                if (col.format.fDate.Active())
                                {
                                    format = "{0:" + col.format.fDate.format + "}";
                                }

                                break;
                            case Schema.Field.CalDataTypeBase.Number:
                                if (col.format.fNumber.Active())
                                {
                                    format = col.format.fNumber.GetFormatBuffer(true, false);
                                    if (col.format.fNumber.showNegAsRed)
                                    {
                                        other += "[ShowNegAsRed]";
                                    }

                                    if (!(col.format.fNumber.showZeros))
                                    {
                                        if (other.Length > 0)
                                        {
                                            other += ",";
                                        }

                                        other += "[HideZeros]";
                                    }

                                    if (col.format.fNumber.thoSep.Equals(".") || col.format.fNumber.decSep.Equals(","))
                                    {
                                        other += "[NumSepDecReversed]";
                                    }
                                }

                                break;
                        }
                    }

                    // The id is assigned only after the hidden check, so a column hidden earlier
                    // by another renderer shifts every later id.
                    includedFieldCols++;
                    if (fieldData.Length > 0)
                    { fieldData += ","; }

                    // Each object after the first is preceded by a comma, and every object ends
                    // with "\r\n". Example with two columns: "[\r\n{...}\r\n,{...}\r\n]\r\n".
                    fieldData += "{ \"Id\":\"f" + includedFieldCols.ToString() + "\",";
                    fieldData += "\"DataTypeBase\":\"" + Library.Strings.JSONEncode(col.dataTypeBase.ToString()) + "\",";
                    fieldData += "\"DataType\":\"" + Library.Strings.JSONEncode(col.dataType.ToString()) + "\",";
                    fieldData += "\"Description\":\"" + Library.Strings.JSONEncode(col.caption) + "\",";
                    fieldData += "\"FormatMask\":\"" + Library.Strings.JSONEncode(format) + "\",";
                    fieldData += "\"FormatOptions\":\"" + Library.Strings.JSONEncode(other) + "\",";
                    // "Other" is written as an empty string.
                    fieldData += "\"Other\":\"" + Library.Strings.JSONEncode("") + "\" }\r\n";
                }
            }

            // With no visible columns the result is "[\r\n]\r\n", which is still a valid JSON
            // array.
            return "[\r\n" + fieldData + "]\r\n";
        }

        public static string ConvertDataSourceToJsonHierarchyRemoveLevelsInCode(string codeOrDesc)
        {
            // Removes underscores and every digit, so numbered level columns reduce to a shared
            // stem. Examples: "Level_1" becomes "Level" and "Node2_Code" becomes "NodeCode".
            string code = codeOrDesc.Replace("_", "");
            // The loop covers digits 0 through 9, so digits anywhere in the text are removed, not
            // only a trailing number.
            for (int i = 0; i <= 9; i++)
            {
                code = code.Replace(i.ToString(), "");
            }

            return code;
        }

        public static string ConvertDataSourceToJsonHierarchy(Data.Results dataResults, string fieldNode, string itemsName)
        {
            // A result with no row list returns the JSON literal null instead of an empty tree.
            if ((dataResults.row == null))
            {
                return "null";
            }
            else
            {
                // rootNode holds one blank-coded currentNode, and the first level's nodes are
                // attached under it. BuildJsonBuf later writes the tree from rootNode.
                Schema.GeneralList.HierarchyNode rootNode = new Schema.GeneralList.HierarchyNode();
                Schema.GeneralList.HierarchyNode currentNode = new Schema.GeneralList.HierarchyNode("", dataResults.column.items.Count + 5);

                // levels collects the leading columns that form the hierarchy, in order. data
                // collects the remaining visible columns, whose values are attached to nodes.
                Schema.GeneralList.List levels = new Schema.GeneralList.List();
                Schema.GeneralList.List data = new Schema.GeneralList.List();

                Schema.GeneralList.HierarchyNode parentNode = new Schema.GeneralList.HierarchyNode();
                string defaultNode = ""; //"uniquecode" level prefix to hunt for in lookup

                // Columns are sorted into levels and data in order. Once the first data column is
                // seen, dataFieldStarted sends every later visible column to data, so level
                // columns must come first.
                bool dataFieldStarted = false;
                int columnIndex = -1;
                foreach (ColumnItem column in dataResults.column.items)
                {
                    columnIndex++;

                    if (!(column.hidden))
                    {
                        // Level detection stops for good after the first data column.
                        if (!(dataFieldStarted))
                        {
                            // The first visible column becomes level 1 unless its code starts with
                            // "id" (case is ignored). Its stem becomes defaultNode. Example:
                            // "Region1" gives the stem "Region".
                            if (levels.items.Count == 0 && !(column.uniqueCode.StartsWith("id", StringComparison.OrdinalIgnoreCase)))
                            {
                                // defaultNode is set only once, so every level item is labelled
                                // with the first stem. The same JSON key is then used for every
                                // level's node value.
                                if (defaultNode.Length == 0)
                                {
                                    defaultNode = ConvertDataSourceToJsonHierarchyRemoveLevelsInCode(column.uniqueCode);
                                }
                                levels.Add(new Schema.GeneralList.Item(defaultNode, columnIndex, column));
                                continue;
                            }
                            else if (fieldNode.Length == 0)
                            {
                                // When no fieldNode is given, a later column becomes a level if
                                // its stem matches defaultNode or, before any stem is set, one of
                                // these generic label words. Example: with columns Region1,
                                // Region2, Sales, the two Region columns become levels and Sales
                                // becomes data.
                                string[] useAsNode = new string[] { "node", "descr", "caption", "level", "text", "item", "name", "label", "title" };
                                // Once a stem exists, only columns that share it can become
                                // further levels.
                                if (defaultNode.Length > 0)
                                {
                                    useAsNode = new string[] { defaultNode };
                                }

                                // The uniqueCode stem is tried first and the caption stem second,
                                // so a column with a generic code but a matching caption still
                                // counts as a level.
                                if (Library.Strings.MatchFoundInList(ConvertDataSourceToJsonHierarchyRemoveLevelsInCode(column.uniqueCode), true, useAsNode))
                                {
                                    if (defaultNode.Length == 0)
                                    {
                                        defaultNode = ConvertDataSourceToJsonHierarchyRemoveLevelsInCode(column.uniqueCode);
                                    }
                                    levels.Add(new Schema.GeneralList.Item(defaultNode, columnIndex, column));
                                    continue;
                                }
                                else if (Library.Strings.MatchFoundInList(ConvertDataSourceToJsonHierarchyRemoveLevelsInCode(column.caption), true, useAsNode))
                                {
                                    if (defaultNode.Length == 0)
                                    {
                                        defaultNode = ConvertDataSourceToJsonHierarchyRemoveLevelsInCode(column.caption);
                                    }
                                    levels.Add(new Schema.GeneralList.Item(defaultNode, columnIndex, column));
                                    continue;
                                }
                            }
                        }

                        // When a fieldNode is given, every column after the first level goes to
                        // data, because the name matching above runs only when fieldNode is empty.
                        dataFieldStarted = true;
                        data.Add(new Schema.GeneralList.Item(column.uniqueCode, columnIndex, column));
                    }
                }

                // The tree is built level by level. For each level every row is visited, and a
                // node is added each time the path from level 1 to this level changes between
                // rows.
                try
                {
                    // The blank top node is attached before any level nodes, so level 1 nodes hang
                    // below it.
                    rootNode.Add(currentNode);
                    // Parents must exist before their children, because a child finds its parent
                    // by path in the existing tree. That is why the outer loop is over levels.
                    for (int n = 0; n < levels.items.Count; n++)
                    {
                        Schema.GeneralList.Item currLvl = levels.items[n];
                        foreach (RowItem row in dataResults.row.items)
                        {
                            int rowCount = dataResults.row.items.Count;
                            int rowIndex = dataResults.row.items.IndexOf(row);
                            bool isLastLevel = n == levels.items.Count - 1;

                            // description holds this row's text for the current level and becomes
                            // the node's display value.
                            currLvl.description = Library.Strings.FormatObject(row.cell[currLvl.index].value);

                            // other2 is the full path of the row at this level and other3 is the
                            // parent path. Example: a row with North and Leeds gives "\North" at
                            // level 1, and "\North\Leeds" with parent "\North" at level 2.
                            currLvl.other2 = "";
                            for (int x = 0; x <= n; x++)
                            {
                                currLvl.other2 = currLvl.other2 + "\\" + Library.Strings.FormatObject(row.cell[levels.items[x].index].value);
                                if (x < n)
                                {
                                    currLvl.other3 = currLvl.other2;
                                }
                            }

                            // Below the first level, the node that receives new children is
                            // switched to the node whose code equals the parent path. If
                            // FindCodeRecurive finds nothing, the previous node stays current.
                            if ((n > 0 && (!(currentNode.code.Equals(currLvl.other3)))))
                            {
                                Schema.GeneralList.HierarchyNode nodeMatch = new Schema.GeneralList.HierarchyNode("", dataResults.column.items.Count + 5);
                                if ((rootNode.FindCodeRecurive(currLvl.other3, out nodeMatch)))
                                {
                                    currentNode = nodeMatch;
                                }
                            }

                            // A new node is created only when the path differs from the last path
                            // seen for this level. Rows must therefore arrive grouped by their
                            // level values, or repeated groups create duplicate nodes.
                            if (!(currLvl.other.Equals(currLvl.other2)))
                            {
                                parentNode = new Schema.GeneralList.HierarchyNode(currLvl.other2, currLvl.description, dataResults.column.items.Count + 5);
                                currentNode.Add(parentNode);
                                currLvl.other = currLvl.other2;

                                // The node's buffer starts as a JSON key/value pair: the level
                                // stem as key and the row's level text as value, both escaped with
                                // JavaScriptEncode.
                                parentNode.buf = "\"" + Library.Strings.JavaScriptEncode(currLvl.code, false) + "\":\"" + Library.Strings.JavaScriptEncode(currLvl.description, false) + "\"";

                                // Data values are attached to last-level nodes. A higher-level
                                // node also gets them when every deeper level cell in that row is
                                // null or empty. Example: a row with North, empty, 500 puts Sales
                                // 500 on the North node.
                                bool addAllChildDataCols = false;
                                if (!(isLastLevel))
                                {
                                    if (n < levels.items.Count - 1)
                                    {
                                        addAllChildDataCols = true;
                                        for (int j = n + 1; j < levels.items.Count; j++)
                                        {
                                            // Any non-empty deeper level value means the row
                                            // belongs to a lower node, so the higher node gets no
                                            // data values.
                                            if (!(row.cell[levels.items[j].index].value == null))
                                            {
                                                if (Library.Strings.FormatObject((row.cell[levels.items[j].index].value)).Length > 0)
                                                {
                                                    addAllChildDataCols = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        addAllChildDataCols = false;
                                    }
                                }

                                // The data values come from the row that created the node. Later
                                // rows with the same path add nothing.
                                if (isLastLevel | addAllChildDataCols)
                                {
                                    for (int d = 0; d < data.items.Count; d++)
                                    {
                                        Schema.GeneralList.Item currData = data.items[d];
                                        parentNode.buf = parentNode.buf + ", \"" + Library.Strings.JavaScriptEncode(currData.code, true) + "\":";

                                        // Number columns are written without quotes as
                                        // FormatObject text. Everything else is written as an
                                        // escaped, quoted string.
                                        if ((((ColumnItem)(currData.tag)).dataTypeBase == Schema.Field.CalDataTypeBase.Number))
                                        {
                                            parentNode.buf = parentNode.buf + Library.Strings.FormatObject(row.cell[currData.index].value);
                                        }
                                        else
                                        {
                                            parentNode.buf = parentNode.buf + "\"" + Library.Strings.JavaScriptEncode(Library.Strings.FormatObject(row.cell[currData.index].value), false) + "\"";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // The capacity estimate is 1000 plus 100 per row, capped at 30000. The builder
                // grows past this if needed.
                int mbLenInit = 1000 + (dataResults.row.items.Count * 100);
                if (mbLenInit > 30000)
                {
                    mbLenInit = 30000;
                }
                StringBuilder value = new StringBuilder("", mbLenInit);

                // BuildJsonBuf writes the node tree into value. itemsName is passed through as the
                // name used for child collections.
                rootNode.BuildJsonBuf(itemsName, ref value);

                return value.ToString();
            }
        }

        /// <summary>
        /// Convert the data to a JSON tree map grouped by the group fields, with attribute and value fields per group
        /// </summary>
        public static string ConvertDataSourceToJsonTreeMap(Data.Results dataResults, string fieldsGroup, string fieldsAttr, string fieldsValues, bool totalValues, string itemsName)
        {
            // Groups rows into a tree by the group columns and puts attribute and value columns on
            // the groups. When totalValues is set, node totals are worked out and written as well.
            // The tree is built one level at a time with the same path technique as the hierarchy
            // renderer.
            if ((dataResults.row == null))
            {
                return "null";
            }
            else
            {
                Schema.GeneralList.List groupItems = new Schema.GeneralList.List();
                Schema.GeneralList.List valueItems = new Schema.GeneralList.List();
                Schema.GeneralList.List attrItems = new Schema.GeneralList.List();

                // Each field list is lower-cased, stripped of spaces and wrapped in commas, so
                // membership is an exact token test. Example: "Region, Sales" becomes
                // ",region,sales,", which matches "sales" but not "sale".
                if (fieldsGroup.Length > 0)
                {
                    fieldsGroup = "," + fieldsGroup.ToLower().Replace(" ", "") + ",";
                }

                if (fieldsAttr.Length > 0)
                {
                    fieldsAttr = "," + fieldsAttr.ToLower().Replace(" ", "") + ",";
                }

                if (fieldsValues.Length > 0)
                {
                    fieldsValues = "," + fieldsValues.ToLower().Replace(" ", "") + ",";
                }

                int columnIndex = -1;
                // Each visible column goes into one bucket, checked in this order: listed group,
                // listed attribute, listed value. Without a group list, the first unlisted column
                // becomes the only group. After that, number columns become values when
                // totalValues is set, and everything else becomes an attribute.
                foreach (ColumnItem column in dataResults.column.items)
                {
                    columnIndex++;
                    if (!(column.hidden))
                    {
                        // Codes are lower-cased before the test, so the lists ignore case.
                        if (fieldsGroup.Length > 0 && fieldsGroup.Contains("," + column.uniqueCode.ToLower() + ","))
                        {
                            groupItems.Add(new Schema.GeneralList.Item(column.uniqueCode, columnIndex, column));
                        }
                        else if (fieldsAttr.Length > 0 && fieldsAttr.Contains("," + column.uniqueCode.ToLower() + ","))
                        {
                            attrItems.Add(new Schema.GeneralList.Item(column.uniqueCode, columnIndex, column));
                        }
                        else if (fieldsValues.Length > 0 && fieldsValues.Contains("," + column.uniqueCode.ToLower() + ","))
                        {
                            valueItems.Add(new Schema.GeneralList.Item(column.uniqueCode, columnIndex, column));
                        }
                        else if (fieldsGroup.Length == 0 && groupItems.items.Count == 0)
                        {
                            // The fallback group is taken only when no group list was given at
                            // all. A group list that matches nothing leaves the group bucket
                            // empty.
                            groupItems.Add(new Schema.GeneralList.Item(column.uniqueCode, columnIndex, column));
                        }
                        else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number && totalValues)
                        {
                            // Without totalValues, number columns that are not listed become
                            // attributes.
                            valueItems.Add(new Schema.GeneralList.Item(column.uniqueCode, columnIndex, column));
                        }
                        else
                        {
                            attrItems.Add(new Schema.GeneralList.Item(column.uniqueCode, columnIndex, column));
                        }
                    }
                }

                // Setting other to "!!!" makes the first row of each level always count as a new
                // group, because paths start with "\".
                foreach (Schema.GeneralList.Item item in groupItems.items)
                {
                    item.other = "!!!"; //To ensure it is different at first
                }

                Schema.GeneralList.HierarchyNode rootNode = new Schema.GeneralList.HierarchyNode();

                Schema.GeneralList.HierarchyNode currentNode = new Schema.GeneralList.HierarchyNode("", dataResults.column.items.Count + 5);
                // At least one group column is needed here, because the first group column labels
                // the top node.
                ColumnItem col = (ColumnItem)groupItems.items[0].tag;
                // The top node shows the first group column's code as key and its groomed caption
                // as value, which gives the tree a readable root label.
                currentNode.buf = "\"" + Library.Strings.JavaScriptEncode(col.uniqueCode, false) + "\":\"" + Library.Strings.JavaScriptEncode(col.CaptionGroom(), false) + "\"";
                rootNode.Add(currentNode);

                Schema.GeneralList.HierarchyNode currGroup = new Schema.GeneralList.HierarchyNode();

                // For each level every row is visited. Paths are built from the group values of
                // levels up to this one, so parents are always built before their children.
                for (int n = 0; n < groupItems.items.Count; n++)
                {
                    Schema.GeneralList.Item currLvl = groupItems.items[n];
                    foreach (RowItem row in dataResults.row.items)
                    {
                        int rowCount = dataResults.row.items.Count;
                        int rowIndex = dataResults.row.items.IndexOf(row);
                        bool isLastLevel = n == groupItems.items.Count - 1;

                        currLvl.description = Library.Strings.FormatObject(row.cell[currLvl.index].value);

                        // other2 is the row's path at this level and other3 the parent path, built
                        // as "\a\b" from the formatted group values.
                        currLvl.other2 = "";
                        for (int x = 0; x <= n; x++)
                        {
                            currLvl.other2 = currLvl.other2 + "\\" + Library.Strings.FormatObject(row.cell[groupItems.items[x].index].value);
                            if (x < n)
                            {
                                currLvl.other3 = currLvl.other2;
                            }
                        }

                        // Below the first level, currentNode is moved to the node whose code
                        // equals the parent path before new groups are added.
                        if ((n > 0 && (!(currentNode.code.Equals(currLvl.other3)))))
                        {
                            rootNode.FindCodeRecurive(currLvl.other3, out currentNode);
                        }

                        // A group node is created when the path changes from the previous row.
                        // Rows therefore need to be sorted by the group columns so that each group
                        // is one unbroken run.
                        if (!(currLvl.other.Equals(currLvl.other2)))
                        {
                            currGroup = new Schema.GeneralList.HierarchyNode(currLvl.other2, currLvl.description, dataResults.column.items.Count + 5);
                            currentNode.Add(currGroup);
                            currLvl.other = currLvl.other2;

                            // Attribute values come from the first row of the group. Numbers are
                            // written without quotes and other values as escaped strings.
                            currGroup.buf = "\"" + Library.Strings.JavaScriptEncode(currLvl.code, false) + "\":\"" + Library.Strings.JavaScriptEncode(currLvl.description, false) + "\"";
                            // Every attribute column is appended, in the order the columns were
                            // classified.
                            for (int d = 0; d < attrItems.items.Count; d++)
                            {
                                Schema.GeneralList.Item currAttr = attrItems.items[d];
                                currGroup.buf = currGroup.buf + ", \"" + Library.Strings.JavaScriptEncode(currAttr.code, true) + "\":";

                                if ((((ColumnItem)(currAttr.tag)).dataTypeBase == Schema.Field.CalDataTypeBase.Number))
                                {
                                    currGroup.buf = currGroup.buf + Library.Strings.FormatObject(row.cell[currAttr.index].value);
                                }
                                else
                                {
                                    currGroup.buf = currGroup.buf + "\"" + Library.Strings.JavaScriptEncode(Library.Strings.FormatObject(row.cell[currAttr.index].value), false) + "\"";
                                }

                            }
                        }

                        // At the last level the value columns are parsed with ValDecimal into the
                        // node's values array and written into its buffer. This runs for every row
                        // on that path, so rows sharing the last-level path each add their pairs
                        // to the same node.
                        if (isLastLevel)
                        {
                            for (int d = 0; d < valueItems.items.Count; d++)
                            {
                                // values is indexed by position in valueItems, which matches the
                                // list later passed to AddJsonTotalValuesToBuf.
                                currGroup.values[d] = Library.Data.ValDecimal(row.cell[valueItems.items[d].index].value);
                            }

                            // The value keys are written with JavaScriptEncode(code, false), while
                            // attribute keys use true.
                            for (int d = 0; d < valueItems.items.Count; d++)
                            {
                                currGroup.buf = currGroup.buf + ", \"" + Library.Strings.JavaScriptEncode(valueItems.items[d].code, false) + "\":" + Library.Strings.FormatObject(currGroup.values[d]);
                            }
                        }
                    }
                }

                // With totalValues, CalTotals runs over the tree, and AddJsonTotalValuesToBuf then
                // writes the value columns into the node buffers before the JSON is built.
                if (totalValues)
                {
                    rootNode.CalTotals();
                    rootNode.AddJsonTotalValuesToBuf(valueItems);
                }

                int mbLenInit = 1000 + (dataResults.row.items.Count * 100);
                if (mbLenInit > 30000)
                {
                    mbLenInit = 30000;
                }
                StringBuilder value = new StringBuilder("", mbLenInit);

                rootNode.BuildJsonBuf(itemsName, ref value);

                return value.ToString();
            }
        }

        /// <summary>
        /// Chooses the JSON key for each field in ConvertDataSourceToJson.
        /// </summary>
        public enum ColumnCodeMode
        {
            /// <summary>
            /// Keys are "f1", "f2" and so on by visible position, matching
            /// ConvertDataSourceToJsonColumns.
            /// </summary>
            Default,
            /// <summary>
            /// Keys are the column uniqueCode. Nested-output markers in the code are recognised in
            /// this mode.
            /// </summary>
            UseCodes,
            /// <summary>
            /// Keys are the groomed column caption, falling back to uniqueCode when the caption is
            /// empty or ".".
            /// </summary>
            UserDescriptions,
        }

        /// <summary>
        /// Convert the data to a JSON string and return it.
        /// </summary>
        public static string ConvertDataSourceToJson(Data.Results dataResults, bool inArraryFormat, ColumnCodeMode columnCodeMode, bool includeCategoryCol, string jsonDataFormat, bool groomUniqueCode = true)
        {
            // Shorthand without lookup mode, so no duplicate collapsing and no default entries.
            return ConvertDataSourceToJson(dataResults, inArraryFormat, columnCodeMode, includeCategoryCol, false, null, jsonDataFormat, groomUniqueCode);
        }

        /// <summary>
        /// Convert the data to a JSON string and return it.
        /// </summary>
        public static string ConvertDataSourceToJson(Data.Results dataResults, bool inArraryFormat, ColumnCodeMode columnCodeMode, bool includeCategoryCol, bool lookupMode, string lookupDefault, string jsonDataFormat, bool groomUniqueCode = true)
        {
            // A missing row list returns the JSON literal null.
            if ((dataResults.row == null))
            {
                return "null";
            }
            else
            {
                // The capacity estimate is 1000 plus 100 per row, capped at 30000.
                int mbLenInit = 1000 + (dataResults.row.items.Count * 100);
                if (mbLenInit > 30000)
                {
                    mbLenInit = 30000;
                }
                StringBuilder value = new StringBuilder("", mbLenInit);

                bool fieldStart = true;
                int rowIndex = 0;
                string valueParsed = "";
                bool closeJsonArray = false;
                bool startNestedArray = false;

                int colIndex = -1;
                int includedFieldCols = 0;

                // The first-row value can never equal this sentinel, so the first row is never
                // treated as a duplicate in lookup mode.
                string lookupLastCol1 = "<IMPOSSIBLE>";
                // lookupLastRowData marks a lookup row whose first value repeats the previous
                // row's. Such a row is left out completely, with no closing brace and no
                // separator.
                bool lookupLastRowData = false;
                bool useQuotes = false;

                bool jsonDataFormatSet = false;
                bool jsonDataFormatJs = false;
                bool jsonDataFormatIso8601 = false;
                bool jsonDataFormatJsUnix = false;
                bool jsonDataFormatRfc2822 = false;
                bool jsonDataFormatSimple = false;
                // lookupLastRowIsDupa is set when the lookup's first date value has been turned
                // into text. The date branch then writes it as a plain quoted string. It is
                // cleared again at the second column.
                bool lookupLastRowIsDupa = false;

                bool bigDataTypeJson = false;
                bool closeJsonObj = false;

                // The date style is normalised by removing spaces, hyphens and underscores and
                // lower-casing. Example: "JS_Unix" becomes "jsunix" and "ISO-8601m" becomes
                // "iso8601m". A non-empty value that matches no style still sets jsonDataFormatSet
                // and gets the fallback "s" plus "Z" output. A null value throws.
                if (jsonDataFormat.Length > 0)
                {
                    jsonDataFormatSet = true;
                    // "js" selects ValDateJavaScript output, "jsunix" or "unix" selects "new
                    // Date(...)", "iso8601m" or "ms" selects ISO with milliseconds, "rfc2822"
                    // selects the "r" pattern, and "simple" selects "yyyy-MM-dd HH:mm:ss".
                    jsonDataFormat = jsonDataFormat.Replace(" ", "").Replace("-", "").Replace("_", "").ToLower();
                    if (jsonDataFormat.Equals("js"))
                    {
                        jsonDataFormatJs = true;
                    }
                    else if (jsonDataFormat.Equals("jsunix") || jsonDataFormat.Equals("unix"))
                    {
                        jsonDataFormatJsUnix = true;
                    }
                    else if (jsonDataFormat.Equals("iso8601m") || jsonDataFormat.Equals("ms"))
                    {
                        jsonDataFormatIso8601 = true;
                    }
                    else if (jsonDataFormat.Equals("rfc2822"))
                    {
                        jsonDataFormatRfc2822 = true;
                    }
                    else if (jsonDataFormat.Equals("simple"))
                    {
                        jsonDataFormatSimple = true;
                    }
                }

                // In the code-keyed modes uniqueCode is cut at ":#", and this change stays on the
                // column. Example: "Amount:#2" becomes "Amount". Lookup mode or groomUniqueCode
                // false leaves the codes as they are.
                if (columnCodeMode == ColumnCodeMode.UseCodes || columnCodeMode == ColumnCodeMode.UserDescriptions)
                {
                    foreach (Data.ColumnItem column in dataResults.column.items)
                    {
                        // groomUniqueCode false keeps the ":#" part in codes and keys.
                        if ((column.uniqueCode.Contains(":#") && !(lookupMode)) && groomUniqueCode)
                        {
                            column.uniqueCode = Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.IndexOf(":#"));
                        }

                        // Any marker suffix in any column turns on nested-output handling, which
                        // reshapes keys and adds brackets or braces according to the column code.
                        if (column.uniqueCode.Contains("_JsonRaw") || column.uniqueCode.Contains("_JsonArray") || column.uniqueCode.Contains("_JsonObj") || column.uniqueCode.Contains("_ArrayStart") || column.uniqueCode.Contains("_ArrayMiddle") || column.uniqueCode.Contains("_ArrayEnd") || column.uniqueCode.Contains("_DataType_"))
                        {
                            bigDataTypeJson = true;
                        }
                    }
                }

                // Each row becomes one JSON object. rowIndex counts from 1 so it can be compared
                // with the row count when choosing the separator after the object.
                foreach (Data.RowItem row in dataResults.row.items)
                {
                    fieldStart = true;
                    colIndex = -1;
                    includedFieldCols = 0;
                    rowIndex = rowIndex + 1;

                    // With includeCategoryCol, the object opens with an "fcat" key holding
                    // row.cat, and the first column then starts with a comma.
                    if (includeCategoryCol)
                    {
                        value.Append("{");
                        fieldStart = false;
                        value.Append("\"fcat\":");
                        value.Append("\"" + Library.Strings.JSONEncode(Library.Strings.FormatObject(row.cat)) + "\"");
                    }

                    foreach (Data.ColumnItem column in dataResults.column.items)
                    {
                        colIndex = colIndex + 1;
                        if (!(column.hidden))
                        {
                            includedFieldCols = includedFieldCols + 1;
                            useQuotes = false;
                            // Lookup mode writes only the first two visible columns, the value and
                            // its label. A row whose first value repeats the previous row's,
                            // compared without regard to case, is skipped.
                            if (lookupMode)
                            {
                                // The comparison uses FormatObject with local formats off, so
                                // equality does not depend on locale.
                                if (includedFieldCols == 1)
                                {
                                    lookupLastRowData = false;
                                    string colValue = Library.Strings.FormatObject(row.cell[colIndex].value, false);
                                    // break ends the column loop for a duplicate row.
                                    // lookupLastRowData then keeps the row from being closed or
                                    // separated.
                                    if (lookupLastCol1.Equals(colValue, StringComparison.OrdinalIgnoreCase))
                                    {
                                        lookupLastRowData = true;
                                        break;
                                    }
                                    else
                                    {
                                        lookupLastCol1 = colValue;
                                        // The first lookup column, when it is a date, has its cell
                                        // value replaced by the date format's text. That change
                                        // stays in the shared cell.
                                        if (!(column.format == null) && column.dataTypeBase == Schema.Field.CalDataTypeBase.Date && !(column.format.fDate == null))
                                        {
                                            try
                                            {
                                                row.cell[colIndex].value = column.format.fDate.GetText(row.cell[colIndex].value);
                                                lookupLastRowIsDupa = true;

                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // From the third visible column on, lookup mode stops reading
                                    // the row.
                                    lookupLastRowIsDupa = false;
                                    if (includedFieldCols > 2)
                                    {
                                        break;
                                    }
                                }
                            }

                            // The first written field opens the object, and later fields are
                            // preceded by a comma.
                            if (fieldStart)
                            {
                                value.Append("{");
                                fieldStart = false;
                            }
                            else
                            {
                                value.Append(",");
                            }

                            // Key selection in the code-keyed modes. The marker suffixes in
                            // uniqueCode decide the key text and whether brackets or braces open
                            // or close around the value.
                            if (columnCodeMode == ColumnCodeMode.UseCodes || columnCodeMode == ColumnCodeMode.UserDescriptions)
                            {
                                closeJsonArray = false;
                                closeJsonObj = false;
                                string colCode = column.uniqueCode;

                                // In UserDescriptions mode the groomed caption has backslashes and
                                // double quotes escaped by hand so it can sit inside a JSON
                                // string.
                                if (columnCodeMode == ColumnCodeMode.UserDescriptions)
                                {
                                    colCode = column.CaptionGroom(false, false).Replace("\\", "\\\\").Replace("\"", "\\\"");
                                    // An empty or "." caption falls back to the column code so the
                                    // key is never blank.
                                    if (colCode.Length == 0 || colCode.Equals("."))
                                    {
                                        colCode = column.uniqueCode;
                                    }
                                }

                                // A "_JsonRaw" column writes its value as raw JSON under the code
                                // without the suffix. Example: a cell holding "[1,2]" gives
                                // "items":[1,2]. A blank or null value gives null.
                                if (bigDataTypeJson && column.uniqueCode.Contains("_JsonRaw"))
                                {
                                    if (columnCodeMode == ColumnCodeMode.UserDescriptions)
                                    {
                                        value.Append("\"" + colCode + "\":");
                                    }
                                    else
                                    {
                                        value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_JsonRaw".Length) + "\":");
                                    }

                                    // Blank text after trimming counts as null.
                                    if (row.cell[colIndex].value == null || row.cell[colIndex].value.ToString().Trim().Length == 0)
                                    {
                                        value.Append("null");
                                    }
                                    else
                                    {
                                        value.Append(row.cell[colIndex].value);
                                    }

                                    // continue skips the typed value rendering and the closing
                                    // brackets, because the raw value is written complete.
                                    continue;
                                }
                                else if (bigDataTypeJson && column.uniqueCode.Contains("_JsonObj"))
                                {
                                    // Any "_DataType_" part in the code turns on typed rendering
                                    // of the value (useQuotes).
                                    if (column.uniqueCode.Contains("_DataType_"))
                                    {
                                        useQuotes = true;
                                    }

                                    // "_JsonObjStart_X" opens an object named X, and the code
                                    // before the marker becomes its first key. Example:
                                    // "Addr_JsonObjStart_home" gives "home":{ "Addr": followed by
                                    // the value. Without "_X" the object is named "sub".
                                    if (column.uniqueCode.Contains("_JsonObjStart"))
                                    {
                                        string objName = column.uniqueCode;
                                        if (column.uniqueCode.Contains("_JsonObjStart_"))
                                        {
                                            objName = Library.Strings.MidZ(column.uniqueCode, column.uniqueCode.IndexOf("_JsonObjStart_") + "_JsonObjStart_".Length, 1000).Trim();
                                        }
                                        else
                                        {
                                            objName = "sub";
                                        }

                                        // The key inside the new object is the text before
                                        // "_JsonObjStart".
                                        string arrayName = Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.IndexOf("_JsonObjStart"));
                                        value.Append("\"" + objName + "\":{ \"" + arrayName + "\":");
                                    }
                                    else if (column.uniqueCode.EndsWith("_JsonObj", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // "_JsonObj" and "_JsonObjMiddle" write a key from the
                                        // code without the suffix, inside whatever object is open.
                                        value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_JsonObj".Length) + "\":");
                                    }
                                    else if (column.uniqueCode.EndsWith("_JsonObjMiddle", StringComparison.OrdinalIgnoreCase))
                                    {
                                        value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_JsonObjMiddle".Length) + "\":");
                                    }
                                    else if (column.uniqueCode.EndsWith("_JsonObjEnd", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // "_JsonObjEnd" writes its key and value and then closes
                                        // the open object with "}".
                                        value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_JsonObjEnd".Length) + "\":");
                                        closeJsonObj = true;
                                    }
                                    else
                                    {
                                        value.Append("\"" + column.uniqueCode + "\":");
                                    }
                                }
                                else if (bigDataTypeJson && column.uniqueCode.Contains("_JsonArray"))
                                {
                                    // Array columns: "_JsonArrayStart" opens "[",
                                    // "_JsonArrayMiddle" writes no key so its value becomes the
                                    // next element, and "_JsonArrayEnd" writes no key and closes
                                    // "]". Example: A_JsonArrayStart, B_JsonArrayMiddle,
                                    // C_JsonArrayEnd holding 1, 2, 3 give "A":[1,2,3].
                                    if (column.uniqueCode.Contains("_DataType_"))
                                    {
                                        useQuotes = true;
                                    }

                                    // A start column opens the array after a key taken from the
                                    // code.
                                    if (column.uniqueCode.EndsWith("_JsonArrayStart", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // When "_DataType_" comes before the array marker, the key
                                        // is cut at "_DataType". Example:
                                        // "Tags_DataType_String_JsonArrayStart" gives the key
                                        // "Tags".
                                        if (useQuotes && (column.uniqueCode.IndexOf("_DataType_") < column.uniqueCode.IndexOf("_JsonArray")))
                                        {
                                            value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.IndexOf("_DataType")) + "\":[");
                                        }
                                        else
                                        {
                                            value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_JsonArrayStart".Length) + "\":[");
                                        }
                                    }
                                    else if (column.uniqueCode.EndsWith("_JsonArray", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // "_JsonArray" writes a key and sets startNestedArray. The
                                        // flag is not cleared inside this method.
                                        value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_JsonArray".Length) + "\":");
                                        startNestedArray = true;
                                    }
                                    else if (column.uniqueCode.EndsWith("_JsonArrayMiddle", StringComparison.OrdinalIgnoreCase))
                                    {
                                    }
                                    else if (column.uniqueCode.EndsWith("_JsonArrayEnd", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The end column has no key, and its value closes the
                                        // array.
                                        closeJsonArray = true;
                                    }
                                    else
                                    {
                                        value.Append("\"" + column.uniqueCode + "\":");
                                    }
                                }
                                else if (bigDataTypeJson && column.uniqueCode.Contains("_Array"))
                                {
                                    // The "_Array" markers work like the "_JsonArray" ones, with
                                    // shorter suffixes.
                                    if (column.uniqueCode.Contains("_DataType_"))
                                    {
                                        useQuotes = true;
                                    }

                                    // "_ArrayStart" opens "[" after a key cut at "_DataType" when
                                    // typed, or after the code without the suffix otherwise.
                                    if (column.uniqueCode.EndsWith("_ArrayStart", StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (useQuotes && (column.uniqueCode.IndexOf("_DataType_") < column.uniqueCode.IndexOf("_Array")))
                                        {
                                            value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.IndexOf("_DataType")) + "\":[");
                                        }
                                        else
                                        {
                                            value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_ArrayStart".Length) + "\":[");
                                        }
                                    }
                                    else if (column.uniqueCode.EndsWith("_Array", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // An "_Array" column writes its key and sets
                                        // startNestedArray. Its value is then wrapped in "[...]"
                                        // by the default branch below.
                                        value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.Length - "_Array".Length) + "\":");
                                        startNestedArray = true;
                                    }
                                    else if (column.uniqueCode.EndsWith("_ArrayMiddle", StringComparison.OrdinalIgnoreCase))
                                    {
                                    }
                                    else if (column.uniqueCode.EndsWith("_ArrayEnd", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // "_ArrayEnd" writes no key, and its value closes the
                                        // array with "]".
                                        closeJsonArray = true;
                                    }
                                    else
                                    {
                                        value.Append("\"" + column.uniqueCode + "\":");
                                    }
                                }
                                else if (bigDataTypeJson && column.uniqueCode.Contains("_DataType_"))
                                {
                                    // A code with only a "_DataType_" marker has its key cut at
                                    // the marker, and the value is rendered according to the
                                    // marker. Example: "Created_DataType_DateTime_z" uses the key
                                    // "Created" with an ISO value ending in "Z".
                                    useQuotes = true;
                                    if (columnCodeMode == ColumnCodeMode.UserDescriptions)
                                    {
                                        value.Append("\"" + colCode + "\":");
                                    }
                                    else
                                    {
                                        // In UserDescriptions mode the caption key is used
                                        // instead, with the marker still deciding how the value is
                                        // rendered.
                                        value.Append("\"" + Library.Strings.MidZ(column.uniqueCode, 0, column.uniqueCode.IndexOf("_DataType_")) + "\":");
                                    }
                                }
                                else
                                {
                                    value.Append("\"" + colCode + "\":");
                                }
                            }
                            else
                            {
                                // Default mode numbers keys by visible position, so column
                                // metadata from ConvertDataSourceToJsonColumns matches them.
                                value.Append("\"f" + includedFieldCols.ToString() + "\":");
                            }

                            // Null cells become JSON null whatever their type.
                            if ((row.cell[colIndex].value == null))
                            {
                                value.Append("null");
                            }
                            else
                            {
                                // Values are rendered by base type. The default branch handles
                                // text, nested arrays and typed string conversions.
                                switch (column.dataTypeBase)
                                {
                                    case Schema.Field.CalDataTypeBase.Number:
                                        valueParsed = row.cell[colIndex].value.ToString();
                                        // Boolean number columns become true or false through
                                        // IsYes.
                                        if (column.dataType == Schema.Field.CalDataType.Boolean)
                                        {
                                            if (Library.Data.IsYes(valueParsed))
                                            {
                                                value.Append("true");
                                                break;
                                            }
                                            else
                                            {
                                                value.Append("false");
                                            }

                                            break;
                                        }

                                        // An empty text for a number becomes an empty JSON string.
                                        if (valueParsed.Length == 0)
                                        {
                                            value.Append("\"" + Library.Strings.JSONEncode(valueParsed) + "\"");
                                            break;
                                        }

                                        // A number whose text does not start with a digit, sign,
                                        // "." or "," is written as a quoted string. Example: "N/A"
                                        // becomes "N/A" in quotes, while "12.5" is written bare as
                                        // 12.5.
                                        if (!"-0123456789.,".Contains(valueParsed.Substring(0, 1)))
                                        {
                                            valueParsed = Library.Strings.FormatObject(row.cell[colIndex].value, false);
                                            value.Append("\"" + Library.Strings.JSONEncode(valueParsed) + "\"");
                                            break;
                                        }
                                        else
                                        {
                                            // Numeric text is written without quotes using
                                            // FormatObject's default formatting.
                                            value.Append(Library.Strings.FormatObject(row.cell[colIndex].value));
                                            break;
                                        }
                                    case Schema.Field.CalDataTypeBase.Date:
                                        // "<ALL>" placeholders and lookup date labels are written
                                        // as quoted text, because they are not real dates.
                                        if (row.cell[colIndex].value.ToString().Equals("<ALL>") || (lookupLastRowIsDupa && includedFieldCols == 1))
                                        {
                                            valueParsed = Library.Strings.FormatObject(row.cell[colIndex].value, false);
                                            value.Append("\"" + Library.Strings.JSONEncode(valueParsed) + "\"");
                                        }
                                        else if (useQuotes)
                                        {
                                            // Typed date markers are checked in order and the
                                            // first match wins. _z gives ISO "s" plus "Z", _s
                                            // gives ISO without a zone, _u gives the "u" universal
                                            // sortable pattern, and _r gives the "r" pattern.
                                            if (column.uniqueCode.Contains("_DataType_DateTime_z"))
                                            {
                                                value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("s") + "Z\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_s"))
                                            {
                                                value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("s") + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_u"))
                                            {
                                                value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("u") + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_r"))
                                            {
                                                value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("r")) + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_Date_js"))
                                            {
                                                // The _js markers write ValDateJavaScript output
                                                // without quotes.
                                                value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_js"))
                                            {
                                                value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_js_Unix"))
                                            {
                                                // The unix marker writes a "new Date(...)"
                                                // expression around ValDateUnix. That is JavaScript,
                                                // not strict JSON.
                                                value.Append("new Date(" + Library.Data.ValDateUnix(row.cell[colIndex].value) + ")");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime"))
                                            {
                                                // Plain "_DataType_DateTime" gives "yyyy-MM-dd
                                                // HH:mm:ss" and plain "_DataType_Date" gives
                                                // "yyyy-MM-dd".
                                                value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_Date"))
                                            {
                                                value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("yyyy-MM-dd") + "\"");
                                            }
                                            else if (jsonDataFormatSet)
                                            {
                                                // When no marker matches, the jsonDataFormat style
                                                // decides the date output.
                                                if (jsonDataFormatJs)
                                                {
                                                    value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                                }
                                                else if (jsonDataFormatJsUnix)
                                                {
                                                    // A unix style value is written as a JavaScript
                                                    // expression, not a JSON value.
                                                    value.Append("new Date(" + Library.Data.ValDateUnix(row.cell[colIndex].value) + ")");
                                                }
                                                else if (jsonDataFormatRfc2822)
                                                {
                                                    // The RFC style uses the "r" pattern, escaped for
                                                    // JSON.
                                                    value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("r")) + "\"");
                                                }
                                                else if (jsonDataFormatIso8601)
                                                {
                                                    // The ISO-with-milliseconds style pads whole seconds
                                                    // with ".000Z". Otherwise "FFF" writes the fraction
                                                    // without trailing zeros, so 120 ms gives ".12Z".
                                                    System.DateTime dt = Library.Data.ValDateTime(row.cell[colIndex].value);
                                                    if (dt.Millisecond == 0)
                                                    {
                                                        value.Append("\"" + dt.ToString("s") + ".000Z\"");
                                                    }
                                                    else
                                                    {
                                                        // The fraction is written separately because the "s"
                                                        // pattern stops at whole seconds.
                                                        value.Append("\"" + dt.ToString("s") + "." + dt.ToString("FFF") + "Z\"");
                                                    }
                                                }
                                                else if (jsonDataFormatSimple)
                                                {
                                                    // The simple style writes date and time with a space
                                                    // and no zone.
                                                    value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                                                }
                                                else
                                                {
                                                    // An unrecognised style falls back to ISO "s" plus
                                                    // "Z".
                                                    value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("s") + "Z\"");
                                                }
                                            }
                                            else
                                            {
                                                // With no style given, typed output uses
                                                // FormatObjectDate without local formats.
                                                value.Append("\"" + Library.Strings.FormatObjectDate(row.cell[colIndex].value, false, true) + "\"");
                                            }
                                        }
                                        else if (((column.dataType == Schema.Field.CalDataType.DateTime) || (column.dataType == Schema.Field.CalDataType.DateTime)))
                                        {
                                            // DateTime columns use the same style table as typed
                                            // values without a marker.
                                            if (jsonDataFormatSet)
                                            {
                                                if (jsonDataFormatJs)
                                                {
                                                    value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                                }
                                                else if (jsonDataFormatJsUnix)
                                                {
                                                    value.Append("new Date(" + Library.Data.ValDateUnix(row.cell[colIndex].value) + ")");
                                                }
                                                else if (jsonDataFormatRfc2822)
                                                {
                                                    value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("r")) + "\"");
                                                }
                                                else if (jsonDataFormatIso8601)
                                                {
                                                    System.DateTime dt = Library.Data.ValDateTime(row.cell[colIndex].value);
                                                    if (dt.Millisecond == 0)
                                                    {
                                                        value.Append("\"" + dt.ToString("s") + ".000Z\"");
                                                    }
                                                    else
                                                    {
                                                        value.Append("\"" + dt.ToString("s") + "." + dt.ToString("FFF") + "Z\"");
                                                    }
                                                }
                                                else if (jsonDataFormatSimple)
                                                {
                                                    value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                                                }
                                                else
                                                {
                                                    value.Append("\"" + Library.Data.ValDateTime(row.cell[colIndex].value).ToString("s") + "Z\"");
                                                }
                                            }
                                            else
                                            {
                                                value.Append("\"" + Library.Strings.FormatObjectDate(row.cell[colIndex].value, false, true) + "\"");
                                            }
                                        }
                                        else
                                        {
                                            // Date-only columns use ValDate, so time parts are
                                            // dropped. ISO output always ends in ".000Z", and the
                                            // simple style omits the time.
                                            if (jsonDataFormatSet)
                                            {
                                                if (jsonDataFormatJs)
                                                {
                                                    value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                                }
                                                else if (jsonDataFormatJsUnix)
                                                {
                                                    value.Append("new Date(" + Library.Data.ValDateUnix(row.cell[colIndex].value) + ")");
                                                }
                                                else if (jsonDataFormatRfc2822)
                                                {
                                                    value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDate(row.cell[colIndex].value).ToString("r")) + "\"");
                                                }
                                                else if (jsonDataFormatIso8601)
                                                {
                                                    // Milliseconds are not read for date-only values.
                                                    System.DateTime dt = Library.Data.ValDate(row.cell[colIndex].value);
                                                    value.Append("\"" + dt.ToString("s") + ".000Z\"");
                                                }
                                                else if (jsonDataFormatSimple)
                                                {
                                                    // The simple style gives "yyyy-MM-dd" for date-only
                                                    // columns.
                                                    value.Append("\"" + Library.Data.ValDate(row.cell[colIndex].value).ToString("yyyy-MM-dd") + "\"");
                                                }
                                                else
                                                {
                                                    value.Append("\"" + Library.Data.ValDate(row.cell[colIndex].value).ToString("s") + "Z\"");
                                                }
                                            }
                                            else
                                            {
                                                value.Append("\"" + Library.Strings.FormatObjectDate(row.cell[colIndex].value, false, true) + "\"");
                                            }
                                        }

                                        break;
                                    // Binary cells become quoted Base64 when they hold a byte
                                    // array, and quoted FormatObject text otherwise.
                                    case Schema.Field.CalDataTypeBase.Binary:
                                        if (row.cell[colIndex].value == null)
                                        {
                                            value.Append(Library.Strings.FormatObject(row.cell[colIndex].value));
                                        }
                                        else if ((row.cell[colIndex].value is byte[]))
                                        {
                                            // Base64 output only uses letters, digits, "+", "/"
                                            // and "=", so it needs no further escaping.
                                            valueParsed = Convert.ToBase64String((byte[])row.cell[colIndex].value);
                                            value.Append("\"" + Library.Strings.JSONEncode(valueParsed) + "\"");
                                        }
                                        else
                                        {
                                            valueParsed = Library.Strings.FormatObject(row.cell[colIndex].value);
                                            value.Append("\"" + Library.Strings.JSONEncode(valueParsed) + "\"");
                                        }
                                        break;
                                    default:
                                        // Text values are formatted with FormatObject before any
                                        // of the special cases below.
                                        valueParsed = Library.Strings.FormatObject(row.cell[colIndex].value);

                                        // Eight-character time text is shortened to hours and
                                        // minutes, as in the delimited export.
                                        if (column.dataType == Schema.Field.CalDataType.Time && (valueParsed.Length == 8))
                                        {
                                            valueParsed = valueParsed.Substring(0, 5);
                                        }

                                        // An "_Array" column with startNestedArray set writes its
                                        // value as a JSON array. Example: "1,2" becomes [1,2],
                                        // text already starting with "[" is kept, and blank text
                                        // becomes null.
                                        if (startNestedArray && column.uniqueCode.EndsWith("_Array"))
                                        {
                                            valueParsed = valueParsed.Trim();
                                            if (valueParsed.Length == 0)
                                            {
                                                value.Append("null");
                                            }
                                            else
                                            {
                                                // Only the opening bracket is checked. Text starting
                                                // with "[" is written as it stands.
                                                if (!valueParsed.StartsWith("["))
                                                {
                                                    valueParsed = "[" + valueParsed + "]";
                                                }
                                                value.Append(valueParsed);
                                            }
                                        }
                                        else if (useQuotes)
                                        {
                                            // Typed string columns convert the text with the same
                                            // marker table as dates. A "_DataType_Boolean" value
                                            // becomes true or false through IsYes.
                                            if (column.uniqueCode.Contains("_DataType_Boolean"))
                                            {
                                                if (Library.Data.IsYes(valueParsed))
                                                {
                                                    value.Append("true");
                                                }
                                                else
                                                {
                                                    value.Append("false");
                                                }
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_r"))
                                            {
                                                value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("r")) + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_s"))
                                            {
                                                value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("s")) + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_u"))
                                            {
                                                value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("u")) + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_Date_js"))
                                            {
                                                value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_js"))
                                            {
                                                value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime_js_Unix"))
                                            {
                                                value.Append("new Date(" + Library.Data.ValDateUnix(row.cell[colIndex].value) + ")");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_DateTime"))
                                            {
                                                value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("yyyy-MM-dd HH:mm:ss")) + "\"");
                                            }
                                            else if (column.uniqueCode.Contains("_DataType_Date"))
                                            {
                                                value.Append("\"" + Library.Strings.JSONEncode(Library.Data.ValDateTime(row.cell[colIndex].value).ToString("yyyy-MM-dd")) + "\"");
                                            }
                                            else
                                            {
                                                value.Append("\"" + Library.Strings.JSONEncode(valueParsed) + "\"");
                                            }
                                        }
                                        else
                                        {
                                            value.Append("\"" + Library.Strings.JSONEncode(valueParsed) + "\"");
                                        }
                                        break;
                                }
                            }

                            // closeJsonArray is set only by an end marker and is reset at the next
                            // code-keyed column, so each end column closes exactly one array.
                            if (closeJsonArray)
                            {
                                value.Append("]");
                            }

                            // closeJsonObj is set by "_JsonObjEnd", so the object is closed right
                            // after that column's value.
                            if (closeJsonObj)
                            {
                                value.Append("}");
                            }
                        }
                    }

                    // Only rows that were not skipped as lookup duplicates are closed and
                    // separated.
                    if (!(lookupLastRowData))
                    {
                        // A lookup row with only one visible column gets an empty "f2", so every
                        // lookup entry has both keys.
                        if (lookupMode && includedFieldCols < 2)
                        {
                            value.Append(",\"f2\":\"\"");
                        }

                        // The closing brace is added whenever anything has been written so far.
                        if (!(value.Length == 0))
                        {

                            value.Append("}");
                        }

                        // rows are separated by ",\r\n", and the last row gets "\r\n" only. The
                        // test compares the 1-based rowIndex with the total row count.
                        if (rowIndex < dataResults.row.items.Count)
                        { value.Append(",\r\n"); }
                        else
                        { value.Append("\r\n"); }
                    }
                }

                // inArraryFormat wraps the objects in "[...]". Otherwise the comma-separated
                // object text is returned bare, for a caller to embed.
                if (inArraryFormat)
                {
                    // In lookup mode, default entries can be put in front of the data, each shaped
                    // as {"f1":value,"f2":""}.
                    if (lookupMode)
                    {
                        string jsonData1 = value.ToString();
                        // "<!>" marks are removed before the default list is read, and a null
                        // lookupDefault throws here.
                        string defaultValues = lookupDefault.Replace("<!>", "");
                        // A "<<" prefix means a list of defaults, separated by "|", or by "," when
                        // no "|" is present. Example: "<<All,None" gives "All" and "None".
                        if (defaultValues.StartsWith("<<"))
                        {
                            defaultValues = Library.Strings.ReplaceFirst(defaultValues, "<<", "");
                            // Commas count as separators only when the list has no "|" at all.
                            if (!(defaultValues.Contains("|")))
                            {
                                defaultValues = defaultValues.Replace(",", "|");
                            }

                            // Each default entry is added only if the data does not already
                            // contain an entry that starts {"f1":"value". That prefix is found
                            // only in default-keyed output without a category key.
                            string[] defaultParts = defaultValues.Split(('|'));
                            string jsonFile1 = "";
                            foreach (string jd in defaultParts)
                            {
                                // JSONEncode escapes the default value so the prefix compares like
                                // for like with the data entries.
                                string jdm = "{\"f1\":\"" + Library.Strings.JSONEncode(jd.Replace("<!>", "")) + "\"";
                                // The existence test is a plain substring search in the data text
                                // already written.
                                if (!(jsonData1.Contains(jdm)))
                                {
                                    if (jsonFile1.Length > 0)
                                    {
                                        jsonFile1 += ",";
                                    }

                                    jsonFile1 = jsonFile1 + jdm + ",\"f2\":\"\"}\r\n";
                                }
                            }

                            // Defaults come before the data, joined by a comma when both parts
                            // exist.
                            if (jsonData1.Length > 0)
                            {
                                if (jsonFile1.Length > 0)
                                {
                                    jsonFile1 += ",";
                                    return "[" + jsonFile1 + jsonData1 + "]";
                                }
                                else
                                {
                                    return "[" + jsonData1 + "]";
                                }
                            }
                            else
                            {
                                return "[" + jsonFile1 + "]";
                            }
                        }
                        else if (!(defaultValues.Equals("!!")))
                        {
                            // A single default that is not "!!" is put in front unless it is
                            // already present. "!!" means no default entry at all.
                            string jdm = "{\"f1\":\"" + Library.Strings.JSONEncode(defaultValues) + "\"";
                            if (!(jsonData1.Contains(jdm)))
                            {
                                jdm = jdm + ",\"f2\":\"\"}\r\n";

                                if (jsonData1.Length > 0)
                                {
                                    jdm += ",";
                                    return "[" + jdm + jsonData1 + "]";
                                }
                                else
                                {
                                    return "[" + jdm + "]";
                                }
                            }
                            else
                            {
                                return "[" + jsonData1 + "]";
                            }
                        }
                        else
                        {
                            // "!!" leaves only the data in the array.
                            return "[" + jsonData1 + "]";
                        }
                    }
                    else
                    {
                        // Outside lookup mode the objects are simply wrapped in brackets.
                        return ("[" + value.ToString() + "]");
                    }
                }
                else
                {
                    // When no array is wanted, the comma-separated objects are returned without
                    // brackets.
                    return value.ToString();
                }
            }
        }

        /// <summary>
        /// Convert to a chart with category as first column
        /// </summary>
        public static string ConvertDataSourceToChartJSON(Data.Results dataResults, bool inArraryFormat, bool isGanttData, bool onlyIncludedMarkedColumns, int categoryFieldColumnIndex, List<int> categoryFieldMergeValuesListColIndex, out decimal minValue)
        {
            // Writes chart rows as JavaScript object literals with unquoted keys f1, f2 and so on.
            // The capacity estimate is 1000 plus 100 per row, capped at 10000. minValue reports
            // the smallest value seen in the marked series columns.
            int mbLenInit = 1000 + (dataResults.row.items.Count * 100);
            if (mbLenInit > 10000)
            {
                mbLenInit = 10000;
            }
            StringBuilder value = new StringBuilder("", mbLenInit);
            bool fieldStart = true;
            int rowIndex = 0;
            string valueParsed = "";

            // minValue starts at a large sentinel that real data should never reach. It is reset
            // to 0 at the end if no marked value lowered it.
            minValue = 9999999999999;
            decimal minValue2 = default(decimal);

            // Each row becomes one object literal, separated by ",\r\n" with no comma after the
            // last one.
            foreach (Data.RowItem row in dataResults.row.items)
            {
                fieldStart = true;
                int colIndex = -1;
                int includedFieldCols = 0;
                rowIndex = rowIndex + 1;

                foreach (Data.ColumnItem column in dataResults.column.items)
                {
                    colIndex = colIndex + 1;
                    if (!(column.hidden))
                    {
                        includedFieldCols = includedFieldCols + 1;
                        // Gantt data types each field for a Gantt widget: flags as booleans, dates
                        // as ValDateJavaScript output, numbers bare, and strings escaped and
                        // quoted.
                        if (isGanttData)
                        {
                            if (fieldStart)
                            {
                                value.Append("{");
                                fieldStart = false;
                            }
                            else
                            {
                                value.Append(",");
                            }

                            // Keys are unquoted, so the output is a JavaScript literal that
                            // JSON.parse would reject.
                            value.Append("f" + includedFieldCols.ToString() + ":");

                            // Boolean columns, and columns named "Summary" or "Expanded" by
                            // caption or code (case is ignored), become true or false through
                            // IsYes.
                            if (column.dataType == Schema.Field.CalDataType.Boolean || column.caption.Equals("Summary", StringComparison.OrdinalIgnoreCase) || column.uniqueCode.Equals("Summary", StringComparison.OrdinalIgnoreCase) || column.caption.Equals("Expanded", StringComparison.OrdinalIgnoreCase) || column.uniqueCode.Equals("Expanded", StringComparison.OrdinalIgnoreCase))
                            {
                                if (Library.Data.IsYes(row.cell[colIndex].value))
                                {
                                    value.Append("true");
                                }
                                else
                                {
                                    value.Append("false");
                                }
                            }
                            else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                            {
                                // A null date becomes null, and other dates use ValDateJavaScript.
                                if (row.cell[colIndex].value == null)
                                {
                                    value.Append("null");
                                }
                                else
                                {
                                    value.Append(Library.Data.ValDateJavaScript(row.cell[colIndex].value));
                                }
                            }
                            else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                            {
                                if (row.cell[colIndex].value == null)
                                {
                                    value.Append("null");
                                }
                                else if (column.caption.StartsWith("Parent", StringComparison.OrdinalIgnoreCase) && Library.Data.IsInteger(row.cell[colIndex].value) && Library.Data.ValInt(row.cell[colIndex].value) == 0)
                                {
                                    // A zero in a column whose caption starts with "Parent"
                                    // becomes null, so rows with no parent are written with a null
                                    // parent.
                                    value.Append("null");
                                }
                                else
                                {
                                    value.Append(Library.Strings.FormatObject(row.cell[colIndex].value));
                                }
                            }
                            else
                            {
                                // Strings are escaped with JavaScriptEncode and wrapped in double
                                // quotes by QuoteProtect.
                                if (row.cell[colIndex].value == null)
                                {
                                    value.Append("null");
                                }
                                else
                                {
                                    value.Append(Library.Data.QuoteProtect(Library.Strings.JavaScriptEncode(row.cell[colIndex].value.ToString(), false), "\""));
                                }
                            }
                        }
                        else
                        {
                            // With onlyIncludedMarkedColumns, columns with showTotal None are left
                            // out. The key number still advances, so leaving out the second
                            // visible column gives keys f1 and f3.
                            if (onlyIncludedMarkedColumns)
                            {
                                // continue comes after includedFieldCols has been incremented,
                                // which keeps each key tied to its visible column position.
                                if (column.showTotal == Schema.Field.OutputShowTotal.None)
                                {
                                    continue;
                                }
                                else if (column.showTotal == Schema.Field.OutputShowTotal.@true)
                                {
                                    // Only columns whose showTotal is true feed minValue, parsed
                                    // with ValDecimal. Null cells are ignored.
                                    if (!(row.cell[colIndex].value == null))
                                    {
                                        minValue2 = Library.Data.ValDecimal(row.cell[colIndex].value);
                                        if (minValue2 < minValue)
                                        {
                                            minValue = minValue2;
                                        }
                                    }
                                }
                            }

                            if (fieldStart)
                            {
                                value.Append("{");
                                fieldStart = false;
                            }
                            else
                            {
                                value.Append(",");
                            }

                            // Non-Gantt data also uses unquoted "f" keys by visible position.
                            value.Append("f" + includedFieldCols.ToString() + ":");
                            // When merge columns are given, the category column's text is joined
                            // with the formatted merge values by spaces. Example: "North" with
                            // merge value "Q1" gives "North Q1".
                            if (categoryFieldMergeValuesListColIndex.Count > 0 && categoryFieldColumnIndex == colIndex)
                            {
                                // The category text uses the column's active date or number format
                                // when there is one, and FormatObject with local formats
                                // otherwise.
                                valueParsed = Library.Strings.FormatObject(row.cell[colIndex].value, true);
                                if (!(column.format == null))
                                {
                                    switch (column.dataTypeBase)
                                    {
                                        case Schema.Field.CalDataTypeBase.Date:
                                            if (!(column.format == null) && !(column.format.fDate == null) && column.format.fDate.Active())
                                            {
                                                valueParsed = column.format.fDate.GetText(row.cell[colIndex].value);
                                            }

                                            break;
                                        case Schema.Field.CalDataTypeBase.Number:
                                            if (!(column.format == null) && !(column.format.fNumber == null) && column.format.fNumber.Active())
                                            {
                                                valueParsed = column.format.fNumber.GetText(row.cell[colIndex].value);
                                            }

                                            break;
                                    }
                                }

                                // Merge indexes are 0-based positions in the full column list, so
                                // hidden columns can be merged in.
                                foreach (int i in categoryFieldMergeValuesListColIndex)
                                {
                                    // Each merge value is formatted with that column's own active
                                    // format when present.
                                    string mergeValue = Library.Strings.FormatObject(row.cell[i].value, true);
                                    ColumnItem mergeField = (ColumnItem)dataResults.column.items[i];
                                    if (!(mergeField.format == null))
                                    {
                                        switch (mergeField.dataTypeBase)
                                        {
                                            case Schema.Field.CalDataTypeBase.Date:
                                                if (!(mergeField.format == null) && !(mergeField.format.fDate == null) && mergeField.format.fDate.Active())
                                                {
                                                    mergeValue = mergeField.format.fDate.GetText(row.cell[i].value);
                                                }

                                                break;
                                            case Schema.Field.CalDataTypeBase.Number:
                                                if (!(mergeField.format == null) && !(mergeField.format.fNumber == null) && mergeField.format.fNumber.Active())
                                                {
                                                    mergeValue = mergeField.format.fNumber.GetText(row.cell[i].value);
                                                }

                                                break;
                                        }
                                    }

                                    // Values are joined with one space each, in list order.
                                    valueParsed = valueParsed + " " + mergeValue;
                                }

                                // The merged label is escaped and double-quoted.
                                value.Append(Library.Data.QuoteProtect(Library.Strings.JavaScriptEncode(valueParsed, false), "\""));
                            }
                            else
                            {
                                // A null number becomes FormatObject(0), so a series never gets a
                                // null point.
                                if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                {
                                    if (row.cell[colIndex].value == null)
                                    {
                                        value.Append(Library.Strings.FormatObject(0));
                                    }
                                    else
                                    {
                                        value.Append(Library.Strings.FormatObject(row.cell[colIndex].value));
                                    }
                                }
                                else
                                {
                                    valueParsed = Library.Strings.FormatObject(row.cell[colIndex].value, true);
                                    // Empty text becomes "<blank>", so a category axis never gets
                                    // an empty label.
                                    if (valueParsed.Length == 0)
                                    {
                                        valueParsed = "<blank>";
                                    }

                                    value.Append("\"" + Library.Strings.JavaScriptEncode(valueParsed, false) + "\"");
                                }
                            }
                        }
                    }
                }

                // The closing brace is added whenever the buffer has content.
                if (!(value.Length == 0))
                { value.Append("}"); }

                // rowIndex counts from 1, so the last row gets no trailing comma.
                if (rowIndex < dataResults.row.items.Count)
                { value.Append(",\r\n"); }
                else
                { value.Append("\r\n"); }
            }

            // An untouched sentinel means no marked value was seen, and the caller gets 0.
            if (minValue == 9999999999999)
            {
                minValue = default(Decimal);
            }

            // Optionally wraps the rows in brackets to form an array literal.
            if (inArraryFormat)
            {
                return ("[" + value.ToString() + "]");
            }
            else
            {
                return (value.ToString());
            }
        }

        /// <summary>
        /// Defaults: new workbook, no theme colours, table and header borders on, column borders
        /// off, header row shown, no title styling, no keywords.
        /// </summary>
        public static bool ConvertDatasetToXlsx(Data.Results dataResults, string saveAsFile, string sheetName, string title, string description, string pwd, string author, bool applySytle, string baseURLAddress, string currentUserSessionID)
        {
            return ConvertDatasetToXlsx(dataResults, saveAsFile, false, sheetName, title, description, pwd, author, applySytle, baseURLAddress, currentUserSessionID, "", "", "", "", "", "", "", "", "", "", true, false, true, true, "", "", 0, 0, "", "", false);
        }

        /// <summary>
        /// Same defaults, with appendMode passed through so an existing file can get a new or
        /// replaced sheet.
        /// </summary>
        public static bool ConvertDatasetToXlsx(Data.Results dataResults, string saveAsFile, bool appendMode, string sheetName, string title, string description, string pwd, string author, bool applySytle, string baseURLAddress, string currentUserSessionID)
        {
            return ConvertDatasetToXlsx(dataResults, saveAsFile, appendMode, sheetName, title, description, pwd, author, applySytle, baseURLAddress, currentUserSessionID, "", "", "", "", "", "", "", "", "", "", true, false, true, true, "", "", 0, 0, "", "", false);
        }

        /// <summary>
        /// This colour overload turns all borders off while keeping the header row.
        /// </summary>
        public static bool ConvertDatasetToXlsx(Data.Results dataResults, string saveAsFile, string sheetName, string title, string description, string pwd, string author, bool applySytle, string baseURLAddress, string currentUserSessionID, string colorHeader, string colorTitle, string colorTotal, string colorAltRow1, string colorAltRow2, string colorSubTot1, string colorSubTot2, string colorSubTot3, string colorSubTot4, string colorSubTot5)
        {
            return ConvertDatasetToXlsx(dataResults, saveAsFile, false, sheetName, title, description, pwd, author, applySytle, baseURLAddress, currentUserSessionID, colorHeader, colorTitle, colorTotal, colorAltRow1, colorAltRow2, colorSubTot1, colorSubTot2, colorSubTot3, colorSubTot4, colorSubTot5, false, false, false, true, "", "", 0, 0, "", "", false);
        }

        /// <summary>
        /// Passes the border and title settings through, with default body font and no keywords.
        /// </summary>
        public static bool ConvertDatasetToXlsx(Data.Results dataResults, string saveAsFile, string sheetName, string title, string description, string pwd, string author, bool applySytle, string baseURLAddress, string currentUserSessionID, string colorHeader, string colorTitle, string colorTotal, string colorAltRow1, string colorAltRow2, string colorSubTot1, string colorSubTot2, string colorSubTot3, string colorSubTot4, string colorSubTot5, bool tableBorders, bool columnBorders, bool headerBorders, bool headerShow, string titleAlign, string titleFontColor, float titleFontSize)
        {
            return ConvertDatasetToXlsx(dataResults, saveAsFile, false, sheetName, title, description, pwd, author, applySytle, baseURLAddress, currentUserSessionID, colorHeader, colorTitle, colorTotal, colorAltRow1, colorAltRow2, colorSubTot1, colorSubTot2, colorSubTot3, colorSubTot4, colorSubTot5, tableBorders, columnBorders, headerBorders, headerShow, titleAlign, titleFontColor, titleFontSize, 0, "", "", false);
        }

        /// <summary>
        /// The only overload that passes keywords and formatAsData. Keywords starting with
        /// "&lt;&lt;" also add an information sheet.
        /// </summary>
        public static bool ConvertDatasetToXlsxWithKeywords(Data.Results dataResults, string saveAsFile, string sheetName, string title, string description, string pwd, string author, bool applySytle, string baseURLAddress, string currentUserSessionID, string colorHeader, string colorTitle, string colorTotal, string colorAltRow1, string colorAltRow2, string colorSubTot1, string colorSubTot2, string colorSubTot3, string colorSubTot4, string colorSubTot5, bool tableBorders, bool columnBorders, bool headerBorders, bool headerShow, string titleAlign, string titleFontColor, float titleFontSize, float bodyFontSize, string bodyFontName, string keywords, bool formatAsData)
        {
            return ConvertDatasetToXlsx(dataResults, saveAsFile, false, sheetName, title, description, pwd, author, applySytle, baseURLAddress, currentUserSessionID, colorHeader, colorTitle, colorTotal, colorAltRow1, colorAltRow2, colorSubTot1, colorSubTot2, colorSubTot3, colorSubTot4, colorSubTot5, tableBorders, columnBorders, headerBorders, headerShow, titleAlign, titleFontColor, titleFontSize, bodyFontSize, bodyFontName, keywords, formatAsData);
        }

        public static bool ConvertDatasetToXlsx(Data.Results dataResults, string saveAsFile, bool appendMode, string sheetName, string title, string description, string pwd, string author, bool applySytle, string baseURLAddress, string currentUserSessionID, string colorHeader, string colorTitle, string colorTotal, string colorAltRow1, string colorAltRow2, string colorSubTot1, string colorSubTot2, string colorSubTot3, string colorSubTot4, string colorSubTot5, bool tableBorders, bool columnBorders, bool headerBorders, bool headerShow, string titleAlign, string titleFontColor, float titleFontSize, float bodyFontSize = 0.0f, string bodyFontName = "", string keywords = "", bool formatAsData = false)
        {

            // Writes one worksheet into a new or existing xlsx file and saves it. Rows are built
            // top down: title, description, optional group header, column header, then data.
            // currentRowIndex is the 1-based sheet row most recently used. It returns false only
            // when no file name is given; the final save's exceptions are not caught.
            int initialRowIndex = 0;
            int lastColIndex = 0;
            int currentRowIndex = 1;
            int firstDataRowIndex = 0;
            int lastDataRowIndex = 0;
            int headerDataRowIndex = 0;
            int tableHeaderRowIndex = 0;
            bool isFormatAsData = formatAsData;

            int colIndex = 0;
            int rowIndex = 0;

            // A null font name becomes empty, and a named theme font is resolved to an actual font
            // name through ThemeFontGet.
            if (bodyFontName == null)
            {
                bodyFontName = "";
            }

            // ThemeFontGet overwrites bodyFontName with its resolved value.
            if (bodyFontName.Length > 0)
            {
                Query.Publish.Item.ThemeFontGet(bodyFontName, out bodyFontName);
            }

            // Sizes below 5 are ignored so a missing or zero size keeps the workbook default.
            if (bodyFontSize < 5)
            {
                bodyFontSize = 0;
            }

            string fontColor = "";
            string backColor = "";
            string buffer = "";

            System.Drawing.Color colorXlsx;
            // In these pairs the "bold" colour is the cell fill and the "fill" colour is the font
            // colour, as the header styling below shows. The total and subtotal defaults are fixed
            // fills with black text.
            System.Drawing.Color boldColor = System.Drawing.Color.LightGray;
            System.Drawing.Color fillColor = System.Drawing.Color.Black;
            //Add default colors

            //D1E6EC
            System.Drawing.Color boldColorTotal = System.Drawing.ColorTranslator.FromHtml("#D1E6EC");
            System.Drawing.Color fillColorTotal = System.Drawing.Color.Black;

            //FBEBDA
            System.Drawing.Color boldColorSubTot1 = System.Drawing.ColorTranslator.FromHtml("#FBEBDA");
            System.Drawing.Color fillColorSubTot1 = System.Drawing.Color.Black;

            //FFFFC4
            System.Drawing.Color boldColorSubTot2 = System.Drawing.ColorTranslator.FromHtml("#FFFFC4");
            System.Drawing.Color fillColorSubTot2 = System.Drawing.Color.Black;

            //C4FFFF
            System.Drawing.Color boldColorSubTot3 = System.Drawing.ColorTranslator.FromHtml("#C4FFFF");
            System.Drawing.Color fillColorSubTot3Color = System.Drawing.Color.Black;

            //AFFCCB
            System.Drawing.Color boldColorSubTot4 = System.Drawing.ColorTranslator.FromHtml("#AFFCCB");
            System.Drawing.Color fillColorSubTot4 = System.Drawing.Color.Black;

            //EFD7FD
            System.Drawing.Color boldColorSubTot5 = System.Drawing.ColorTranslator.FromHtml("#EFD7FD");
            System.Drawing.Color fillColorSubTot5Color = System.Drawing.Color.Black;

            //Odd row
            System.Drawing.Color boldColorRow1 = System.Drawing.Color.White;
            System.Drawing.Color fillColorRow1 = System.Drawing.Color.Black;

            //Even row
            System.Drawing.Color boldColorRow2 = System.Drawing.Color.White;
            System.Drawing.Color fillColorRow2 = System.Drawing.Color.Black;

            // Without a target file name nothing is built and false is returned.
            if ((saveAsFile == null) || saveAsFile.Trim().Length == 0)
            {
                return false;
            }

            //Add colors from theme colors
            if (!(colorHeader == null) && colorHeader.Length > 0)
            {
                // A theme name other than "Default" is resolved with GetColours. The first colour
                // becomes the fill and the second the font colour, and only when the first one is
                // non-empty. An unparsable colour throws out of this method.
                if (!(colorHeader.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    // fontColor and backColor are shared scratch variables, reused for every
                    // colour setting below.
                    Query.Publish.Item.GetColours(colorHeader, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColor = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColor = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }
            // Total, subtotal and alternate-row colours are overridden the same way, each one
            // independently.
            if (!(colorTotal == null) && colorTotal.Length > 0)
            {
                if (!(colorTotal.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorTotal, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorTotal = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorTotal = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }
            if (!(colorSubTot1 == null) && colorSubTot1.Length > 0)
            {
                if (!(colorSubTot1.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorSubTot1, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorSubTot1 = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorSubTot1 = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }

            if (!(colorSubTot2 == null) && colorSubTot2.Length > 0)
            {
                if (!(colorSubTot2.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorSubTot2, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorSubTot2 = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorSubTot2 = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }

            if (!(colorSubTot3 == null) && colorSubTot3.Length > 0)
            {
                if (!(colorSubTot3.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorSubTot3, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorSubTot3 = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorSubTot3Color = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }

            if (!(colorSubTot4 == null) && colorSubTot4.Length > 0)
            {
                if (!(colorSubTot4.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorSubTot4, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorSubTot4 = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorSubTot4 = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }

            if (!(colorSubTot5 == null) && colorSubTot5.Length > 0)
            {
                if (!(colorSubTot5.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorSubTot5, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorSubTot5 = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorSubTot5Color = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }

            // The alternate row fills are applied only when they are not White, so the default
            // White pair leaves data rows unfilled.
            if (!(colorAltRow1 == null) && colorAltRow1.Length > 0)
            {
                if (!(colorAltRow1.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorAltRow1, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorRow1 = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorRow1 = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }
            //Add colors from theme colors
            if (!(colorAltRow2 == null) && colorAltRow2.Length > 0)
            {
                if (!(colorAltRow2.Equals("Default", StringComparison.OrdinalIgnoreCase)))
                {
                    Query.Publish.Item.GetColours(colorAltRow2, false, out fontColor, out backColor);
                    if (fontColor.Length > 0)
                    {
                        boldColorRow2 = System.Drawing.ColorTranslator.FromHtml(fontColor);
                        fillColorRow2 = System.Drawing.ColorTranslator.FromHtml(backColor);
                    }
                }
            }

            // A blank package is created first and is replaced when appending to an existing file.
            ExcelPackage pk = new ExcelPackage();
            // Append mode loads the existing file, opening it with the password when one is given.
            if (appendMode)
            {
                if (File.Exists(saveAsFile))
                {
                    FileInfo existingFile4 = new FileInfo(saveAsFile);
                    // If opening fails, for example because of a wrong password, the file is
                    // opened again without one. A second failure propagates.
                    try
                    {
                        if (pwd.Length > 0)
                        {
                            pk = new ExcelPackage(existingFile4, pwd);
                        }
                        else
                        {
                            pk = new ExcelPackage(existingFile4);
                        }
                    }
                    catch
                    {
                        // Without a password this is the only open attempt.
                        pk = new ExcelPackage(existingFile4);
                    }
                }
                else
                {
                    //New package will need to be created
                    appendMode = false;
                }
            }

            //Adding worksheet to add table into (each must have a unique name
            if ((sheetName == null) || sheetName.Trim().Length == 0)
            {
                // A blank sheet name becomes "Sheet1". In append mode it becomes the first
                // "SheetN" for N from 1 to 999 not already present, compared without regard to
                // case.
                sheetName = "Sheet1";
                if (appendMode)
                {
                    // If all 999 names are taken, the last candidate, "Sheet999", is kept.
                    for (int i = 1; i < 1000; i++)
                    {
                        sheetName = ("Sheet" + i.ToString());
                        bool sheetExists = false;

                        foreach (ExcelWorksheet worksheet in pk.Workbook.Worksheets)
                        {
                            if (worksheet.Name.Equals(sheetName, StringComparison.OrdinalIgnoreCase))
                            {
                                sheetExists = true;
                                break;
                            }
                        }

                        if (sheetExists == false)
                        {
                            break;
                        }
                    }
                }
            }

            // Characters not allowed in sheet names are removed. Example: "Q1/Q2: Sales" becomes
            // "Q1Q2 Sales". A name left empty becomes "Sheet1".
            sheetName = sheetName.Replace("\\", "").Replace("/", "").Replace("?", "").Replace("*", "").Replace("[", "").Replace("]", "").Replace(":", "");
            if (sheetName.Trim().Length == 0)
            {
                sheetName = "Sheet1";
            }

            // In append mode a same-named sheet is found so it can be replaced at its old tab
            // position.
            ExcelWorksheet ws = null;
            int tabIndex = -1;
            if (appendMode)
            {
                foreach (ExcelWorksheet worksheet in pk.Workbook.Worksheets)
                {
                    if (worksheet.Name.Equals(sheetName, StringComparison.OrdinalIgnoreCase))
                    {
                        tabIndex = worksheet.Index;
                        break;
                    }
                }
            }

            // A new name simply adds a sheet at the end.
            if (tabIndex == -1)
            {
                ws = pk.Workbook.Worksheets.Add(sheetName);
            }
            else
            {
                // A same-named sheet is deleted and recreated empty, then moved back. Index 1 goes
                // to the start, and other positions are placed after the sheet that preceded it.
                // Example: the 3rd of 4 sheets is re-added at the end and moved after index 2. A
                // sheet that was last stays at the end.
                pk.Workbook.Worksheets.Delete(tabIndex);
                ws = pk.Workbook.Worksheets.Add(sheetName);
                // A sheet that was last already sits at the end after Add, so no move is needed.
                if (tabIndex == 1)
                {
                    pk.Workbook.Worksheets.MoveToStart(ws.Index);
                }
                else if (tabIndex < pk.Workbook.Worksheets.Count)
                {
                    pk.Workbook.Worksheets.MoveAfter(ws.Index, tabIndex - 1);
                }
            }

            // Print setup: landscape A3, fitted to one page wide with no height limit (FitToHeight
            // 0). Failures are ignored because printing is optional.
            try
            {
                ws.PrinterSettings.FitToPage = true;
                ws.PrinterSettings.PaperSize = ePaperSize.A3;
                ws.PrinterSettings.Orientation = eOrientation.Landscape;
                ws.PrinterSettings.FitToWidth = 1;
                ws.PrinterSettings.FitToHeight = 0;
            }
            catch { }

            // Workbook properties are set only for a new workbook, so appending keeps the existing
            // file's metadata.
            if (appendMode == false)
            {
                //Add core document properties
                pk.Workbook.Properties.Application = "Jalranex";
                pk.Workbook.Properties.Manager = "Jalranex";
                // Title, subject and author come from the caller. A null value is passed through
                // as it is.
                pk.Workbook.Properties.Title = title;
                pk.Workbook.Properties.Subject = description;
                pk.Workbook.Properties.Author = author;

                // A leading "<<...>>" block names the information sheet and is removed from the
                // Keywords property. The block text returned in fontColor is what gets removed.
                string keywords2 = keywords;
                // keywords must not be null here. The overloads pass an empty string.
                if (keywords2.StartsWith("<<") && Library.Strings.FindBlock("<<", ">>", ref keywords, out fontColor, out buffer))
                {
                    keywords2 = keywords2.Replace(fontColor, "");
                }
                pk.Workbook.Properties.Keywords = keywords2;
            }

            // value holds each cell's object while rows are written.
            firstDataRowIndex = 0;
            FormatList formatList = null;
            object value = 0;

            // The first column count covers visible, non-obscured columns, with a minimum of 2. It
            // sets how wide the merged title and description rows are.
            lastColIndex = 0;
            foreach (Data.ColumnItem column in dataResults.column.items)
            {
                if (!(column.hidden))
                {
                    // Obscured columns are left out of this first count only. The count is redone
                    // later including them.
                    if (!(column.attr.Length > 0 && column.attr.Contains("<cObscured:1/>")))
                    {
                        lastColIndex++;
                    }
                }
            }

            // With a minimum of two columns the merged title row always spans a range.
            if (lastColIndex < 2)
            {
                lastColIndex = 2;
            }

            // A body font or size changes the workbook's first named style and the first three
            // rows, which covers the title, description and header area.
            if (bodyFontName.Length > 0 || bodyFontSize > 5)
            {
                try
                {
                    // NamedStyles[0] is changed on the assumption that it is the default style.
                    // Any failure leaves the default font in place.
                    ExcelNamedStyleXml normalStyle = ws.Workbook.Styles.NamedStyles[0];
                    if (bodyFontName.Length > 0)
                    {
                        normalStyle.Style.Font.Name = bodyFontName;
                        ws.Cells[1, 1, 3, dataResults.column.items.Count + 1].Style.Font.Name = bodyFontName;
                    }

                    if (bodyFontSize > 0)
                    {
                        normalStyle.Style.Font.Size = bodyFontSize;
                        ws.Cells[1, 1, 3, dataResults.column.items.Count + 1].Style.Font.Size = bodyFontSize;
                    }
                }
                catch
                {
                }
            }

            // The title row is written only when the title is non-blank and formatAsData is off,
            // because data-only sheets start directly with the header.
            if ((title != null) && title.Trim().Length > 0 && !(isFormatAsData))
            {
                // A div-wrapped title keeps only the text after the first ">" of the block
                // FindBlock returns, trimmed.
                if (title.Trim().StartsWith("<div") && Library.Strings.FindBlock("<div", "</div>", ref title, out fontColor, out buffer) && buffer.Contains(">"))
                {
                    title = Library.Strings.MidZ(buffer, buffer.IndexOf(">") + 1, buffer.Length).Trim();
                }

                // The title is 14 pt, merged across the counted columns, and aligned "Center" or
                // "Right" when asked.
                ws.SetValue(currentRowIndex, 1, title);
                ws.Cells[currentRowIndex, 1].Style.Font.Size = 14;

                // The merge uses the first column count, which leaves out obscured columns.
                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Merge = true;

                if (titleAlign.Equals("Center", StringComparison.OrdinalIgnoreCase))
                {
                    ws.Cells[currentRowIndex, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                }
                else if (titleAlign.Equals("Right", StringComparison.OrdinalIgnoreCase))
                {
                    ws.Cells[currentRowIndex, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                }

                try
                {
                    // Black and White title colours are ignored, so the workbook default is kept
                    // for them. Other names must be valid HTML colours, and a failure is silently
                    // ignored.
                    if (titleFontColor.Length > 0 && !(titleFontColor.Equals("Black", StringComparison.OrdinalIgnoreCase)) && !(titleFontColor.Equals("White", StringComparison.OrdinalIgnoreCase)))
                    {
                        ws.Cells[currentRowIndex, 1].Style.Font.Color.SetColor(System.Drawing.ColorTranslator.FromHtml(titleFontColor));
                    }

                    // A title size above 5 replaces the 14 pt default.
                    if (titleFontSize > 5)
                    {
                        ws.Cells[currentRowIndex, 1].Style.Font.Size = titleFontSize;
                    }
                }
                catch
                {
                }

                if (bodyFontName.Length > 0)
                {
                    try
                    {
                        ws.Cells[currentRowIndex, 1].Style.Font.Name = bodyFontName;
                    }
                    catch
                    {
                    }
                }

                currentRowIndex = currentRowIndex + 1;
            }

            // The description row follows the same rules as the title. It is also skipped in
            // formatAsData.
            if ((description != null) && description.Trim().Length > 0 && !(isFormatAsData))
            {
                if (description.Trim().StartsWith("<div") && Library.Strings.FindBlock("<div", "</div>", ref description, out fontColor, out buffer) && buffer.Contains(">"))
                {
                    description = Library.Strings.MidZ(buffer, buffer.IndexOf(">") + 1, buffer.Length).Trim();
                }

                ws.SetValue(currentRowIndex, 1, description);
                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Merge = true;
                // Multi-line descriptions wrap, and the row height is multiplied by the line
                // count, at most 7.
                if (description.Contains("\r") || description.Contains("\n"))
                {
                    // The line count is the length after turning each break into "!" minus the
                    // length with breaks removed, plus one. Example: "a\r\nb\nc" gives 5 − 3 + 1 =
                    // 3.
                    int textRowCount = description.Replace("\r\n", "!").Replace("\n", "!").Replace("\r", "!").Length - description.Replace("\n", "").Replace("\r", "").Length + 1;

                    ws.Cells[currentRowIndex, 1].Style.WrapText = true;
                    // At most 7 lines are allowed so a long description cannot make the row too
                    // tall.
                    if (textRowCount > 7)
                    {
                        textRowCount = 7;
                    }

                    // The row's current height is multiplied by the line count.
                    ws.Row(currentRowIndex).Height = ws.Row(currentRowIndex).Height * textRowCount;
                }

                if (titleAlign.Equals("Center", StringComparison.OrdinalIgnoreCase))
                {
                    ws.Cells[currentRowIndex, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                }
                else if (titleAlign.Equals("Right", StringComparison.OrdinalIgnoreCase))
                {
                    ws.Cells[currentRowIndex, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                }

                try
                {
                    if (titleFontColor.Length > 0 && !(titleFontColor.Equals("Black", StringComparison.OrdinalIgnoreCase)) && !(titleFontColor.Equals("White", StringComparison.OrdinalIgnoreCase)))
                    {
                        ws.Cells[currentRowIndex, 1].Style.Font.Color.SetColor(System.Drawing.ColorTranslator.FromHtml(titleFontColor));
                    }

                    // Only description sizes between 6 and 10 are accepted, so the description
                    // does not get larger than the body text.
                    if (titleFontSize > 5 && titleFontSize < 11)
                    {
                        ws.Cells[currentRowIndex, 1].Style.Font.Size = titleFontSize;
                    }
                }
                catch
                {
                }

                if (bodyFontName.Length > 0)
                {
                    try
                    {
                        ws.Cells[currentRowIndex, 1].Style.Font.Name = bodyFontName;
                    }
                    catch
                    {
                    }
                }

                currentRowIndex = currentRowIndex + 1;
            }

            // The pre-pass applies colvisible instructions from every row and scans the first
            // row's icon cells. zebra here only marks the first row.
            bool zebra = true;
            bool fillFontFlag = false;
            foreach (Data.RowItem row in dataResults.row.items)
            {
                // Visibility ranges are 1-based and inclusive. Indexes out of range are ignored,
                // and the hidden flags stay on the shared columns.
                if (row.cat.Length > 0 && row.cat.Contains("colvisible["))
                {
                    formatList = row.GetFormatDetails(row.cat, row.cell.Count);
                    foreach (FormatItem format in formatList.items)
                    {
                        if (format.category == FormatItem.Category.ColumnVisible)
                        {
                            for (int ax = format.colIndex; ax <= format.colIndex2; ax++)
                            {
                                if (ax >= 1 && ax <= dataResults.column.items.Count)
                                {
                                    dataResults.column.items[ax - 1].hidden = !(format.state);
                                }
                            }
                        }
                    }
                }

                // Only the first row is checked for HTML icon content.
                if (zebra)
                {
                    zebra = false;
                    try
                    {
                        int colIndex2 = -1;
                        foreach (ColumnItem column in dataResults.column.items)
                        {
                            colIndex2++;
                            if (!(column.hidden))
                            {
                                if (column.dataType == Schema.Field.CalDataType.Icon)
                                {
                                    CellItem cell = row.cell[colIndex2];
                                    if (!(cell.value == null))
                                    {
                                        if (cell.value is string)
                                        {
                                            // Any string value in a visible Icon column sets
                                            // fillFontFlag. Icon HTML is then turned into label
                                            // text when the data rows are written.
                                            fillFontFlag = true;

                                            // Icon columns with script handlers are marked
                                            // obscured in attr instead of being hidden. Their
                                            // sheet column is hidden later, while its position is
                                            // kept.
                                            if (cell.value.ToString().Contains("onclick=") || cell.value.ToString().Contains("WinOverlayShow"))
                                            {
                                                if (column.attr == null)
                                                {
                                                    column.attr = "";
                                                }
                                                if (!(column.attr.Contains("<cObscured:1/>")))
                                                {
                                                    column.attr = column.attr + "<cObscured:1/>";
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

            // acceptColHeader is set when at least one visible, non-obscured column has a
            // "<cHrdGrp:" marker, which adds a group header row.
            bool acceptColHeader = false;


            // This recount includes obscured columns and replaces the earlier count without the
            // minimum of 2. It sets the range for styling, borders and autofit.
            colIndex = 0;
            foreach (Data.ColumnItem column in dataResults.column.items)
            {
                if (!(column.hidden))
                {
                    colIndex = colIndex + 1;
                    lastColIndex = colIndex;
                    // Obscured columns cannot start a group header.
                    if (column.attr.Length > 0 && !(column.attr.Contains("<cObscured:1/>")) && column.attr.Contains("<cHrdGrp:"))
                    {
                        acceptColHeader = true;
                    }
                }
            }

            // lastColIndex is never below 0 at this point, so this branch does not change it.
            if (lastColIndex < 0)
            {
                lastColIndex = 1;
            }

            // When headerShow is off, no header styling is done. The row at currentRowIndex is
            // still reserved for captions: formatAsData fills it, and otherwise it stays empty.
            if (headerShow)
            {
                headerDataRowIndex = currentRowIndex;
                // Group headers are skipped in formatAsData, where the group name is put in front
                // of each caption instead.
                if (acceptColHeader && (!(isFormatAsData)))
                {
                    if (colIndex > 0)
                    {
                        tableHeaderRowIndex = headerDataRowIndex + 1;
                        string lkeyValue = "!";
                        string groupText = "";
                        string cellAttributes = "";
                        string otherAttr = "";

                        // The whole group row gets the header colours: the "fill" colour for text
                        // and the "bold" colour for background.
                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColor);
                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColor);

                        // Columns are numbered again by visible position, and hrdCategoryStart
                        // remembers where the current group started.
                        colIndex = 0;
                        int hrdCategoryStart = 0;
                        foreach (Data.ColumnItem column in dataResults.column.items)
                        {
                            if (!(column.hidden))
                            {
                                colIndex = colIndex + 1;
                                groupText = "";
                                cellAttributes = "";
                                if (column.attr.Length > 0)
                                {
                                    // Obscured columns are skipped but still use up a column
                                    // number.
                                    if (column.attr.Contains("<cObscured:1/>"))
                                    {
                                        continue;
                                    }

                                    // The group text is the inner value of "<cHrdGrp:...>".
                                    // "<cHrdSty:...>" supplies CSS-like styles for that group.
                                    if (column.attr.Contains("<cHrdGrp:") && Library.Strings.FindBlock("<cHrdGrp:", "/>", ref column.attr, out buffer, out groupText))
                                    {
                                        Library.Strings.FindBlock("<cHrdSty:", "/>", ref column.attr, out buffer, out cellAttributes);
                                    }
                                }

                                // A change of group text starts a new group: a thin gray left
                                // border, the group text, and the group's style. Example: groups
                                // A, A, B give columns 1-2 merged as "A" and column 3 as "B".
                                if (!(groupText.Equals(lkeyValue)))
                                {
                                    ws.Cells[currentRowIndex, colIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                    ws.Cells[currentRowIndex, colIndex].Style.Border.Left.Color.SetColor(System.Drawing.Color.Gray);
                                    hrdCategoryStart = colIndex;
                                    ws.SetValue(currentRowIndex, colIndex, groupText);

                                    if (cellAttributes.Trim().Length == 0)
                                    {
                                        otherAttr = "";
                                    }
                                    else
                                    {
                                        otherAttr = ";" + cellAttributes.Replace(" ", "") + ";";
                                    }
                                }

                                // Each column in a running non-empty group merges the range from
                                // the group start up to itself. Empty group texts are never
                                // merged.
                                if (groupText.Length > 0 && colIndex > 1 && colIndex > hrdCategoryStart)
                                {
                                    ws.Cells[currentRowIndex, hrdCategoryStart, currentRowIndex, colIndex].Merge = true;
                                }

                                // otherAttr stays set for the whole group, so every column in the
                                // group gets its styles.
                                if (otherAttr.Trim().Length > 0)
                                {
                                    // Wrapping in ";" lets ";color:" and "background-color:" match
                                    // wherever they appear, since the style string starts and ends
                                    // with a separator.
                                    otherAttr = ";" + otherAttr.Replace(" ", "") + ";";

                                    // background-color and color are resolved through GetColours.
                                    // The first returned colour is used in both cases.
                                    if (Library.Strings.FindBlock("background-color:", ";", ref otherAttr, out fontColor, out buffer))
                                    {
                                        Query.Publish.Item.GetColours(buffer, false, out fontColor, out backColor);
                                        if (fontColor.Length > 0)
                                        {
                                            colorXlsx = System.Drawing.ColorTranslator.FromHtml(fontColor);
                                            ws.Cells[currentRowIndex, colIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            ws.Cells[currentRowIndex, colIndex].Style.Fill.BackgroundColor.SetColor(colorXlsx);
                                        }
                                    }
                                    // The leading ";" stops this match from picking up the tail of
                                    // "background-color:".
                                    if (Library.Strings.FindBlock(";color:", ";", ref otherAttr, out fontColor, out buffer))
                                    {
                                        Query.Publish.Item.GetColours(buffer, false, out fontColor, out backColor);
                                        if (fontColor.Length > 0)
                                        {
                                            colorXlsx = System.Drawing.ColorTranslator.FromHtml(fontColor);
                                            ws.Cells[currentRowIndex, colIndex].Style.Font.Color.SetColor(colorXlsx);
                                        }
                                    }

                                    // Alignment is recognised only when written with no space
                                    // before the value and a trailing ";", for example
                                    // "text-align:right;", in the raw style.
                                    if (cellAttributes.ToLower().Contains("text-align:right;"))
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                                    }
                                    else if (cellAttributes.ToLower().Contains("text-align:left;"))
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                                    }
                                    else if (cellAttributes.ToLower().Contains("text-align:center;"))
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                                    }

                                    if (cellAttributes.ToLower().Contains("vertical-align:top;"))
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.VerticalAlignment = ExcelVerticalAlignment.Top;
                                    }
                                    else if (cellAttributes.ToLower().Contains("vertical-align:center;"))
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                                    }
                                    else if (cellAttributes.ToLower().Contains("vertical-align:bottom;"))
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.VerticalAlignment = ExcelVerticalAlignment.Bottom;
                                    }

                                    // Font size accepts px or em values, with the unit removed,
                                    // and is applied only between 5 and 40, exclusive.
                                    if (Library.Strings.FindBlock(";font-size:", ";", ref otherAttr, out fontColor, out buffer))
                                    {
                                        float fontSize = Library.Data.ValFloat(buffer.Replace("px", "").Replace("em", ""));
                                        if (fontSize > 5 && fontSize < 40)
                                        {
                                            ws.Cells[currentRowIndex, colIndex].Style.Font.Size = fontSize;
                                        }
                                    }
                                }

                                // lkeyValue keeps the previous group text so the next column can
                                // tell whether its group continues.
                                lkeyValue = groupText;
                            }
                        }

                        // The group header row takes its own sheet row, so the caption row moves
                        // down.
                        currentRowIndex = currentRowIndex + 1;
                    }
                }

                // The caption row gets the header colours across all counted columns.
                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColor);
                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColor);
                tableHeaderRowIndex = currentRowIndex;

                // headerBorders adds a thin gray left border to every caption cell, separating the
                // columns.
                if (headerBorders)
                {
                    try
                    {
                        for (int i = 1; i <= lastColIndex; i++)
                        {
                            ws.Cells[tableHeaderRowIndex, i, tableHeaderRowIndex, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                            ws.Cells[tableHeaderRowIndex, i, tableHeaderRowIndex, i].Style.Border.Left.Color.SetColor(System.Drawing.Color.Gray);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Data starts on the row after the caption row. Example: title in row 1, description
            // in row 2 and captions in row 3 put 10 data rows in rows 4 to 13.
            firstDataRowIndex = currentRowIndex + 1;
            lastDataRowIndex = firstDataRowIndex + dataResults.row.items.Count - 1;
            // An empty result still gives a one-row data range, so the range-based styling has a
            // valid target.
            if (lastDataRowIndex < firstDataRowIndex)
            {
                lastDataRowIndex = firstDataRowIndex;
            }

            // setToManualSizeCols records "[n]" for each column given an explicit width, so
            // autofit leaves it alone.
            string setToManualSizeCols = "";

            // The body font covers the data range plus one extra row and column.
            if (bodyFontName.Length > 0 || bodyFontSize > 5)
            {
                try
                {
                    if (bodyFontName.Length > 0)
                    {
                        // The range is one row and one column larger than the data.
                        ws.Cells[firstDataRowIndex, 1, lastDataRowIndex + 1, dataResults.column.items.Count + 1].Style.Font.Name = bodyFontName;
                    }

                    if (bodyFontSize > 0)
                    {
                        ws.Cells[firstDataRowIndex, 1, lastDataRowIndex + 1, dataResults.column.items.Count + 1].Style.Font.Size = bodyFontSize;
                    }
                }
                catch
                {
                }
            }

            // Per-column setup: the caption cell, width, alignment, header colours and number or
            // date formats for the whole data range.
            colIndex = 0;
            foreach (Data.ColumnItem column in dataResults.column.items)
            {
                if (!(column.hidden))
                {
                    colIndex = colIndex + 1;
                    // Captions are written when the header is shown or when formatAsData is set. A
                    // data-only sheet always has a caption row.
                    if (headerShow || isFormatAsData)
                    {
                        string columnHeader = column.CaptionGroom();

                        // In formatAsData an empty caption falls back to the code, and a group
                        // name is put in front. Example: group "Sales" and caption "Q1" give
                        // "Sales - Q1".
                        if (isFormatAsData)
                        {
                            if (columnHeader.Length == 0)
                            {
                                columnHeader = column.uniqueCode;
                            }
                            else
                            {
                                // FindBlock returns the group name in fontColor. Only a non-empty
                                // name is put in front.
                                if (column.attr.Length > 0 && column.attr.Contains("<cHrdGrp:") && Library.Strings.FindBlock("<cHrdGrp:", "/>", ref column.attr, out buffer, out fontColor) && fontColor.Length > 0)
                                {
                                    columnHeader = fontColor + " - " + columnHeader;
                                }
                            }
                        }

                        // Captions wrap so long headers do not widen their columns.
                        ws.SetValue(currentRowIndex, colIndex, columnHeader);
                        ws.Cells[currentRowIndex, colIndex].Style.WrapText = true;
                        string colDescr = column.caption;
                        // A caption that is an image-text link carrying a rotation parameter
                        // rotates the caption cell: 45 degrees for "&fRotate=45", and 180 for any
                        // other value.
                        if (colDescr.Contains("img") && colDescr.Contains("ImageText") && colDescr.Contains("text=") && colDescr.Contains("&fRotate="))
                        {
                            if (colDescr.Contains("&fRotate=45"))
                            {
                                ws.Cells[currentRowIndex, colIndex].Style.TextRotation = 45;
                            }
                            else
                            {
                                ws.Cells[currentRowIndex, colIndex].Style.TextRotation = 180;
                            }
                        }
                    }

                    // cWidth holds a pixel-like width, which is converted to Excel width units.
                    // Values above 10 gain 5, then are divided by 5 up to 100, by 6 up to 200, and
                    // by 7.5 above. Examples: 80 gives 85/5 = 17, and 150 gives 155/6 ≈ 25.8.
                    if (column.attr.Contains("<cWidth:"))
                    {
                        if (Library.Strings.FindBlock("<cWidth:", "/>", ref column.attr, out buffer, out fontColor))
                        {
                            double colWidth = Library.Data.ValDouble(fontColor);
                            if (fontColor.Trim().Length > 0 && colWidth >= 0)
                            {
                                // The 5 is added before the divisor is chosen, so 98 becomes 103
                                // and is divided by 6.
                                if (colWidth > 10)
                                {
                                    colWidth = colWidth + 5;
                                }

                                // 7.5 is the divisor for widths above 200. Example: 300 gives
                                // 305/7.5 ≈ 40.7.
                                double manualWidth = colWidth / 7.5;
                                if (colWidth <= 100)
                                {
                                    manualWidth = colWidth / 5;
                                }
                                else if (colWidth <= 200)
                                {
                                    manualWidth = colWidth / 6;
                                }

                                ws.Column(colIndex).Width = manualWidth;
                                // The column is recorded so the autofit pass keeps this width.
                                setToManualSizeCols = setToManualSizeCols + "[" + colIndex.ToString() + "]";
                            }
                        }
                    }
                    else
                    {
                        // Without cWidth, a width is set from the type: Date 11, DateTime 18,
                        // picture, icon, boolean, integer and time 10, other numbers 13, text 15.
                        // The autofit pass later resizes these columns.
                        if (column.dataType == Schema.Field.CalDataType.Date)
                        {
                            ws.Column(colIndex).Width = 11;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.DateTime || column.dataType == Schema.Field.CalDataType.DateTime)
                        {
                            ws.Column(colIndex).Width = 18;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.BinaryPicture)
                        {
                            ws.Column(colIndex).Width = 10;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.Icon)
                        {
                            ws.Column(colIndex).Width = 10;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.Boolean)
                        {
                            ws.Column(colIndex).Width = 10;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.Integer)
                        {
                            ws.Column(colIndex).Width = 10;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.Time || column.dataType == Schema.Field.CalDataType.TimeSec)
                        {
                            ws.Column(colIndex).Width = 10;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.Integer)
                        {
                            ws.Column(colIndex).Width = 10;
                        }
                        else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                        {
                            // Number columns that are not integers get a fixed 13.
                            ws.Column(colIndex).Width = 13;
                        }
                        else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.String)
                        {
                            //default for most wider column text cols
                            ws.Column(colIndex).Width = 15;

                            //apply special label settings
                            if (column.caption.ToLower().Contains("name") || column.caption.ToLower().Contains("desc") || column.caption.ToLower().Contains("label") || column.caption.ToLower().Contains("comment") || column.caption.ToLower().Contains("notes") || column.caption.ToLower().Contains("address") || column.caption.ToLower().Contains("refer") || column.caption.ToLower().Contains("email"))
                            {
                                // Text columns whose caption suggests long content, such as names,
                                // descriptions or addresses, start at 30.
                                ws.Column(colIndex).Width = 30;
                            }
                        }
                    }

                    // Obscured columns are hidden here and hidden again after autofit, which may
                    // reset widths.
                    if (column.attr.Length > 0 && column.attr.Contains("<cObscured:1/>"))
                    {
                        ws.Column(colIndex).Hidden = true;
                    }

                    // cAlign is matched without regard to case and applied to the caption cell and
                    // the whole data column. "cen" is enough to match center.
                    if (column.attr.Length > 0 && column.attr.Contains("<cAlign:"))
                    {
                        if (column.attr.ToLower().Contains("<cAlign:right".ToLower()))
                        {
                            ws.Cells[currentRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                        }
                        else if (column.attr.ToLower().Contains("<cAlign:left".ToLower()))
                        {
                            ws.Cells[currentRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                        }
                        else if (column.attr.ToLower().Contains("<cAlign:cen".ToLower()))
                        {
                            ws.Cells[currentRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                        }
                    }

                    // Header colours from cBColor and cFColor apply only when the header is shown.
                    // A cheap "Color:" test skips columns with neither marker.
                    if (headerShow)
                    {
                        if (column.attr.Contains("Color:"))
                        {
                            try
                            {
                                string attrFontColor = "";
                                // cBColor fills the caption cell with the first GetColours colour.
                                // If the second colour is white, the caption text is set to white.
                                if (column.attr.Contains("<cBColor:") && Library.Strings.FindBlock("<cBColor:", "/>", ref column.attr, out buffer, out attrFontColor))
                                {
                                    Query.Publish.Item.GetColours(attrFontColor, false, out fontColor, out backColor);
                                    if (fontColor.Length > 0)
                                    {
                                        colorXlsx = System.Drawing.ColorTranslator.FromHtml(fontColor);
                                        ws.Cells[currentRowIndex, colIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                        ws.Cells[currentRowIndex, colIndex].Style.Fill.BackgroundColor.SetColor(colorXlsx);
                                        // The backColor test uses the second colour that
                                        // GetColours returned.
                                        if (backColor.Equals("#FFFFFF", StringComparison.OrdinalIgnoreCase))
                                        {
                                            ws.Cells[currentRowIndex, colIndex].Style.Font.Color.SetColor(System.Drawing.Color.White);
                                        }
                                    }
                                }

                                // cFColor sets the caption text colour, replacing the white set
                                // just before.
                                if (column.attr.Contains("<cFColor:"))
                                {
                                    if (Library.Strings.FindBlock("<cFColor:", "/>", ref column.attr, out buffer, out attrFontColor))
                                    {
                                        Query.Publish.Item.GetColours(attrFontColor, false, out fontColor, out backColor);
                                        if (fontColor.Length > 0)
                                        {
                                            colorXlsx = System.Drawing.ColorTranslator.FromHtml(fontColor);
                                            ws.Cells[currentRowIndex, colIndex].Style.Font.Color.SetColor(colorXlsx);
                                        }
                                    }
                                }
                                else if (backColor.Equals("#FFFFFF", StringComparison.OrdinalIgnoreCase))
                                {
                                    ws.Cells[currentRowIndex, colIndex].Style.Font.Color.SetColor(System.Drawing.Color.White);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Number columns get a number format for the whole data range. An active
                    // column format is used except in formatAsData, which keeps the plain
                    // defaults.
                    if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                    {
                        // GetFormatBuffer(false, false) gives the Excel form of the column format.
                        if (!(column.format == null) && !(column.format.fNumber == null) && column.format.fNumber.Active() && !(isFormatAsData))
                        {
                            string nFormat = column.format.fNumber.GetFormatBuffer(false, false);
                            // Red negatives insert "[Red]" after each ";", so the negative section
                            // shows in red.
                            if (column.format.fNumber.showNegAsRed)
                            {
                                nFormat = nFormat.Replace(";", ";[Red]");
                            }

                            // Hidden zeros extend the format with more sections and always end it
                            // with ";@".
                            if (!(column.format.fNumber.showZeros))
                            {
                                if (nFormat.Length - nFormat.Replace(";", "").Length == 1)
                                {
                                    nFormat = nFormat.Trim() + "-" + nFormat.Trim();
                                    if (column.format.fNumber.showNegAsRed && Library.Strings.ReplaceLast(nFormat, "[Red]", "").Contains("[Red]"))
                                    {
                                        nFormat = Library.Strings.ReplaceLast(nFormat, "[Red]", "");
                                    }
                                }

                                nFormat = nFormat + ";@";
                            }

                            // An invalid format is replaced by an empty one, leaving the cells in
                            // General format.
                            try
                            {
                                ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = nFormat;
                                continue;
                            }
                            catch
                            {
                                ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = "";
                            }
                        }
                        else if (column.dataType == Schema.Field.CalDataType.Integer)
                        {
                            // Integer columns without a format show whole numbers with a leading
                            // minus and no grouping.
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = "###0;-###0";
                        }
                        else
                        {
                            // Other number columns default to two decimals with grouping. Example:
                            // 1234.5 shows as 1,234.50.
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = "#,##0.00;-#,##0.00";
                        }
                    }
                    else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                    {
                        // Date columns default to ISO order. DateTime adds the time with the
                        // pattern noted below.
                        string df = "yyyy-mm-dd";
                        if (column.dataType == Schema.Field.CalDataType.DateTime || column.dataType == Schema.Field.CalDataType.DateTime)
                        {
                            df = "yyyy-mm-dd hh:MM:ss"; //Very Excel specific
                        }

                        // An active date format replaces the default, except in formatAsData,
                        // which keeps the defaults.
                        if (!(column.format == null) && !(column.format.fDate == null) && column.format.fDate.Active() && !(isFormatAsData))
                        {
                            df = column.format.fDate.format;
                            // "tt" is rewritten to "AM/PM", Excel's marker for a 12-hour clock.
                            df = df.Replace("tt", "AM/PM");
                        }

                        // A date format Excel rejects falls back to "yyyy-mm-dd".
                        try
                        {
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = df;
                            continue;
                        }
                        catch
                        {
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = "yyyy-mm-dd";
                        }
                    }
                    else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Time)
                    {
                        // A time column uses its own date format only if that format contains an
                        // hour part. Otherwise TimeSec gets "HH:mm:ss" and other time columns get
                        // "HH:mm".
                        if (!(column.format == null) && !(column.format.fDate == null) && column.format.fDate.Active() && column.format.fDate.format.ToLower().Contains("h"))
                        {
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = column.format.fDate.format;
                        }
                        else if (column.dataType == Schema.Field.CalDataType.TimeSec)
                        {
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = "HH:mm:ss";
                        }
                        else
                        {
                            ws.Cells[firstDataRowIndex, colIndex, lastDataRowIndex, colIndex].Style.Numberformat.Format = "HH:mm";
                        }
                    }
                }
            }

            // Data rows are written from the row after the captions. Each row moves
            // currentRowIndex down one, and striping alternates between the two row colours.
            rowIndex = 0;
            bool zebraLine = true;
            foreach (Data.RowItem row in dataResults.row.items)
            {
                currentRowIndex = currentRowIndex + 1;
                // zebraLine starts true and is flipped before use, so the first data row uses the
                // Row2 colours and the second uses Row1.
                zebraLine = !(zebraLine);
                colIndex = 0;
                rowIndex = -1;

                // In formatAsData, total and subtotal rows are not written. currentRowIndex has
                // already moved on, so their sheet row stays empty.
                if (!(isFormatAsData) || !((row.cat != null) && row.cat.StartsWith("{") && (row.cat.StartsWith("{T:") || row.cat.StartsWith("{S:"))))
                {
                    foreach (Data.ColumnItem column in dataResults.column.items)
                    {
                        // rowIndex here counts every column and indexes row.cell. colIndex counts
                        // visible columns and picks the sheet column.
                        rowIndex = rowIndex + 1;
                        if (!(column.hidden))
                        {
                            colIndex = colIndex + 1;
                            // Row striping is applied once per row, at its first visible column,
                            // across all counted columns. White colours mean no fill.
                            if (colIndex == 1)
                            {
                                if (zebraLine)
                                {
                                    // A White fill is taken as "no stripe", so the default pair
                                    // leaves rows unformatted.
                                    if (boldColorRow1 != System.Drawing.Color.White)
                                    {
                                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorRow1);
                                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorRow1);
                                    }
                                }
                                else
                                {
                                    if (boldColorRow2 != System.Drawing.Color.White)
                                    {
                                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorRow2);
                                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                        ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorRow2);
                                    }
                                }
                            }

                            try
                            {
                                // DBNull is treated like null. Null cells are skipped with
                                // continue, so no Boolean or Icon handling runs for them.
                                value = row.cell[rowIndex].value;
                                // DBNull.Value is a single shared instance, so a reference
                                // comparison is enough here.
                                if (value == DBNull.Value)
                                {
                                    value = null;
                                }

                                // The sheet cell stays empty for a null value, and the column
                                // format applied earlier still covers it.
                                if (value == null)
                                {
                                    continue;
                                }

                                // When the first row had string icon values, icon HTML in
                                // non-"_Raw" columns is turned into label text before writing.
                                if (fillFontFlag && column.dataType == Schema.Field.CalDataType.Icon && !(column.uniqueCode.EndsWith("_Raw", StringComparison.OrdinalIgnoreCase)))
                                {
                                    value = Library.Strings.HtmlTextLabelGet(value.ToString(), true);
                                }
                                // SetValue stores the object itself, so numbers and dates keep
                                // their type and the column formats apply to them. Any failure
                                // here is ignored.
                                ws.SetValue(currentRowIndex, colIndex, value);
                            }
                            catch
                            {
                            }

                            // Boolean cells holding "_icon:" names are replaced by a single
                            // coloured character, taken from the character code chosen below. The
                            // HTML view writes the same codes as character references.
                            if (column.dataType == Schema.Field.CalDataType.Boolean)
                            {
                                if (value is string)
                                {
                                    string fchar = value.ToString();

                                    int fOption = 0;
                                    colorXlsx = System.Drawing.Color.Black;

                                    // Names are matched by prefix in this order. Unknown names
                                    // leave fOption at 0, and the written text is then kept.
                                    if (fchar.StartsWith("_icon:RadioOptionOff"))
                                    {
                                        fOption = 0x2716;
                                        colorXlsx = System.Drawing.Color.Red;
                                    }
                                    else if (fchar.StartsWith("_icon:RadioOptionOn"))
                                    {
                                        fOption = 0x2714;
                                        colorXlsx = System.Drawing.Color.Green;
                                    }
                                    else if (fchar.StartsWith("_icon:StatusBlue"))
                                    {
                                        fOption = 9830;
                                        colorXlsx = System.Drawing.Color.Blue;
                                    }
                                    else if (fchar.StartsWith("_icon:StatusGreen"))
                                    {
                                        fOption = 9830;
                                        colorXlsx = System.Drawing.Color.Green;
                                    }
                                    else if (fchar.StartsWith("_icon:StatusYellow"))
                                    {
                                        fOption = 9830;
                                        colorXlsx = System.Drawing.Color.Yellow;
                                    }
                                    else if (fchar.StartsWith("_icon:StatusOrange"))
                                    {
                                        fOption = 9830;
                                        colorXlsx = System.Drawing.Color.Orange;
                                    }
                                    else if (fchar.StartsWith("_icon:StatusRed"))
                                    {
                                        fOption = 9830;
                                        colorXlsx = System.Drawing.Color.Red;
                                    }
                                    else if (fchar.StartsWith("_icon:StatusBrown"))
                                    {
                                        fOption = 9830;
                                        colorXlsx = System.Drawing.Color.Brown;
                                    }
                                    else if (fchar.StartsWith("_icon:StatusGrey"))
                                    {
                                        fOption = 9830;
                                        colorXlsx = System.Drawing.Color.Gray;
                                    }
                                    else if (fchar.StartsWith("_icon:TriangleUp"))
                                    {
                                        fOption = 9650;
                                        colorXlsx = System.Drawing.Color.Green;
                                    }
                                    else if (fchar.StartsWith("_icon:TriangleDown"))
                                    {
                                        fOption = 9660;
                                        colorXlsx = System.Drawing.Color.Red;
                                    }
                                    else if (fchar.StartsWith("_icon:ArrowUpGreen"))
                                    {
                                        fOption = 9650;
                                        colorXlsx = System.Drawing.Color.Green;
                                    }
                                    else if (fchar.StartsWith("_icon:ArrowDownRed"))
                                    {
                                        fOption = 9660;
                                        colorXlsx = System.Drawing.Color.Red;
                                    }

                                    // Only a known icon replaces the text, and the font colour is
                                    // set to match it.
                                    if (fOption > 0)
                                    {
                                        string uniCodeCharacter = Convert.ToChar(fOption).ToString();

                                        ws.SetValue(currentRowIndex, colIndex, uniCodeCharacter);
                                        ws.Cells[currentRowIndex, colIndex].Style.Font.Color.SetColor(colorXlsx);
                                    }
                                }
                            }
                            else if (column.dataType == Schema.Field.CalDataType.Icon)
                            {
                                // Icon columns holding annotation markup become a mark character:
                                // one for "sl-ann-on-rec", another for "sl-ann-on", and an empty
                                // value for any other annotation state.
                                if (value is string)
                                {
                                    string stringValue = value.ToString();
                                    // "sl-ann-on-rec" is tested before "sl-ann-on" because the
                                    // longer name contains the shorter one.
                                    if (stringValue.Contains("class='sl-ann-"))
                                    {
                                        if (stringValue.Contains("sl-ann-on-rec"))
                                        {
                                            value = "✅";
                                        }
                                        else if (stringValue.Contains("sl-ann-on"))
                                        {
                                            value = "✔";
                                        }
                                        else
                                        {
                                            value = "";
                                        }
                                    }
                                }

                                // Icon cells are always written again as text, replacing the
                                // object written earlier.
                                ws.SetValue(currentRowIndex, colIndex, value.ToString());
                            }
                            else if (column.dataTypeBase != Schema.Field.CalDataTypeBase.Date)
                            {
                                // DateTime values in non-date columns get a format per cell: with
                                // time when any hour, minute or second is set, date only at
                                // midnight.
                                if (value is System.DateTime)
                                {
                                    System.DateTime valueDateF = (System.DateTime)value;
                                    // The test looks at hours, minutes and seconds only, so
                                    // sub-second values at midnight still show as date only.
                                    if (valueDateF.Hour != 0 || valueDateF.Minute != 0 || valueDateF.Second != 0)
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.Numberformat.Format = "yyyy-mm-dd HH:mm:ss";
                                    }
                                    else
                                    {
                                        ws.Cells[currentRowIndex, colIndex].Style.Numberformat.Format = "yyyy-mm-dd";
                                    }
                                }
                            }
                        }
                    }

                    // Format rows are read with the sheet column count, so FormatItem ranges
                    // address sheet columns 1..lastColIndex.
                    if (row.GetCategory(true) == Data.RowCategory.Format)
                    {
                        formatList = row.GetFormatDetails(row.cat, lastColIndex);
                    }
                    else
                    {
                        formatList = null;
                    }

                    // Format instructions and total styling apply only to rows with a category
                    // string.
                    if (row.cat.Length > 0)
                    {
                        if (!(formatList == null))
                        {
                            foreach (FormatItem format in formatList.items)
                            {
                                switch (format.category)
                                {
                                    // Category None uses foreColor as a keyword: fsize sets the
                                    // size in pt, fweight bold makes text bold, fstyle italic,
                                    // colalign right, left or center, and lstyle sets borders.
                                    case FormatItem.Category.None:
                                        if (format.foreColor.Length > 0)
                                        {
                                            // "pt" is stripped before ValFloat parses the size.
                                            // Example: "12pt" gives 12.
                                            if ((format.foreColor.Equals("fsize")))
                                            {
                                                ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Font.Size = Library.Data.ValFloat(format.value.Replace("pt", ""));
                                            }
                                            else if ((format.foreColor.Equals("fweight")))
                                            {
                                                if ((format.value.Equals("bold", StringComparison.OrdinalIgnoreCase)))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Font.Bold = true;
                                                }
                                            }
                                            else if ((format.foreColor.Equals("fstyle")))
                                            {
                                                if ((format.value.Equals("italic", StringComparison.OrdinalIgnoreCase)))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Font.Italic = true;
                                                }
                                            }
                                            else if ((format.foreColor.Equals("colalign")))
                                            {
                                                // Any colalign value other than right or left
                                                // centres the cells.
                                                if ((format.value.Equals("right", StringComparison.OrdinalIgnoreCase)))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
                                                }
                                                else if ((format.value.Equals("left", StringComparison.OrdinalIgnoreCase)))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                                                }
                                                else
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                                                }
                                            }
                                            else if ((format.foreColor.Equals("lstyle")))
                                            {
                                                // Line styles: "line", "line1" and "line_b1" give a
                                                // thin bottom border, "line2" and "line_b2" a double
                                                // bottom, "_t" variants the top border, and "_tb"
                                                // variants both.
                                                if ((format.value.Equals("line") || format.value.Equals("line1")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                                }
                                                else if ((format.value.Equals("line2")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Double;
                                                }
                                                else if ((format.value.Equals("line_t1")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                                }
                                                else if ((format.value.Equals("line_t2")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Top.Style = ExcelBorderStyle.Double;
                                                }
                                                else if ((format.value.Equals("line_b1")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                                }
                                                else if ((format.value.Equals("line_b2")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Double;
                                                }
                                                else if ((format.value.Equals("line_tb1")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                                }
                                                else if ((format.value.Equals("line_tb2")))
                                                {
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Top.Style = ExcelBorderStyle.Double;
                                                    ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Double;
                                                }
                                            }
                                        }
                                        break;
                                    // Clear blanks the cells in the range by writing empty strings
                                    // over the values.
                                    case FormatItem.Category.Clear:
                                        for (int n = format.colIndex; n <= format.colIndex2; n++)
                                        {
                                            ws.SetValue(currentRowIndex, n, "");
                                        }
                                        break;
                                    // BackColor fills the range with the first colour GetColours
                                    // returns for the name.
                                    case FormatItem.Category.BackColor:
                                        if (format.backColor.Length > 0)
                                        {
                                            Query.Publish.Item.GetColours(format.backColor, false, out fontColor, out backColor);
                                            colorXlsx = System.Drawing.ColorTranslator.FromHtml(fontColor);

                                            ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Fill.BackgroundColor.SetColor(colorXlsx);
                                        }
                                        break;
                                    // ForeColor colours the text, and a "darkgray" background name
                                    // forces a fixed dark font colour.
                                    case FormatItem.Category.ForeColor:
                                        if ((format.backColor.Equals("darkgray")))
                                        {
                                            format.foreColor = "#424242";
                                        }

                                        if (format.foreColor.Length > 0)
                                        {
                                            Query.Publish.Item.GetColours(format.foreColor, false, out fontColor, out backColor);
                                            colorXlsx = System.Drawing.ColorTranslator.FromHtml(fontColor);
                                            ws.Cells[currentRowIndex, format.colIndex, currentRowIndex, format.colIndex2].Style.Font.Color.SetColor(colorXlsx);
                                        }
                                        break;
                                    // A hidden row moves currentRowIndex back one, so the next
                                    // data row writes into the same sheet row. The row at the
                                    // adjusted index is blanked and restyled, and the striping is
                                    // flipped back.
                                    case FormatItem.Category.RowVisible:
                                        if (!(format.state))
                                        {
                                            // The index never goes above the first data row, so a
                                            // hidden first row cannot move output into the header.
                                            currentRowIndex = currentRowIndex - 1;
                                            if (currentRowIndex < firstDataRowIndex)
                                            {
                                                currentRowIndex = firstDataRowIndex;
                                            }

                                            // Every counted column in the row is blanked.
                                            for (int n = 1; n <= lastColIndex; n++)
                                            {
                                                ws.SetValue(currentRowIndex, n, "");
                                            }

                                            ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(System.Drawing.Color.Transparent);
                                            ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = false;
                                            ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(System.Drawing.Color.Black);
                                            // The striping is flipped back so the hidden row does
                                            // not break the alternation.
                                            zebraLine = !(zebraLine);
                                        }
                                        break;
                                    // ColumnText writes fixed text from the format instruction
                                    // into every cell of the range.
                                    case FormatItem.Category.ColumnText:
                                        for (int n = format.colIndex; n <= format.colIndex2; n++)
                                        {
                                            ws.SetValue(currentRowIndex, n, format.value);
                                        }
                                        break;
                                }
                            }
                        }

                        // Total rows ("{T:}") get the total colours, bold text, a double top
                        // border and a thin bottom border. Subtotal levels 1 to 5 use their own
                        // colours, and deeper levels get a neutral fill. All are bold.
                        if (row.cat.Contains("{"))
                        {
                            // The total prefix must be exactly "{T:}" to match.
                            if (row.cat.StartsWith("{T:}"))
                            {
                                //Total line
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorTotal);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorTotal);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = true;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Top.Style = ExcelBorderStyle.Double;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);

                            }
                            else if (row.cat.StartsWith("{S:1}"))
                            {
                                //Sub Total 1
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorSubTot1);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorSubTot1);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = true;
                            }
                            else if (row.cat.StartsWith("{S:2}"))
                            {
                                //Sub Total 2
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorSubTot2);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorSubTot2);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = true;
                            }
                            else if (row.cat.StartsWith("{S:3}"))
                            {
                                //Sub Total 3
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorSubTot3Color);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorSubTot3);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = true;
                            }
                            else if (row.cat.StartsWith("{S:4}"))
                            {
                                //Sub Total 4
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorSubTot4);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorSubTot4);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = true;
                            }
                            else if (row.cat.StartsWith("{S:5}"))
                            {
                                //Sub Total 5
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(fillColorSubTot5Color);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(boldColorSubTot5);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = true;
                            }
                            else if (row.cat.Length > 0 && row.cat.StartsWith("{S:"))
                            {
                                //Sub Total Unknown
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Color.SetColor(System.Drawing.Color.Black);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.WhiteSmoke);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Font.Bold = true;
                            }

                            // Every subtotal level also gets thin top and bottom borders across
                            // the row.
                            if ((row.cat.StartsWith("{S:")))
                            {
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                ws.Cells[currentRowIndex, 1, currentRowIndex, lastColIndex].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);
                            }
                        }
                    }
                }
            }

            // Autofit covers the captions and data from the caption row down, or from the first
            // data row when no header exists. Columns with a manual width are skipped.
            try
            {
                // tableHeaderRowIndex stays 0 without a header, so the data start is used instead.
                int dataStartIndex = tableHeaderRowIndex;
                if (dataStartIndex <= 0)
                {
                    dataStartIndex = firstDataRowIndex;
                }

                // Columns are numbered again up to lastColIndex, which includes obscured columns.
                for (int colIndex3 = 1; colIndex3 <= lastColIndex; colIndex3++)
                {
                    // The "[n]" markers written with manual widths stop autofit from overriding
                    // them.
                    if (!(setToManualSizeCols.Length > 0 && setToManualSizeCols.Contains("[" + colIndex3.ToString() + "]")))
                    {
                        ws.Cells[dataStartIndex, colIndex3, lastDataRowIndex, colIndex3].AutoFitColumns();

                        double colWidth2 = ws.Column(colIndex3).Width;
                        // Autofit widths are capped at 60. Widths above 2 get one extra unit of
                        // padding. Example: 12 becomes 13, and 75 becomes 60.
                        if (colWidth2 > 60)
                        {
                            colWidth2 = 60;
                            ws.Column(colIndex3).Width = 60;
                        }
                        else if (colWidth2 > 2)
                        {
                            // Widths of 2 or less are left as they are.
                            colWidth2 = colWidth2 + 1;
                            ws.Column(colIndex3).Width = colWidth2;
                        }
                    }
                }
            }
            catch
            {
            }

            //set the hide column
            colIndex = 0;
            // Obscured columns are hidden again after autofit, because resizing can change the
            // column settings.
            foreach (Data.ColumnItem column in dataResults.column.items)
            {
                if (!(column.hidden))
                {
                    colIndex = colIndex + 1;
                    if (column.attr.Length > 0 && column.attr.Contains("<cObscured:1/>"))
                    {
                        ws.Column(colIndex).Hidden = true;
                    }
                }
            }

            // columnBorders adds thin gray left borders down the data range only.
            if (columnBorders)
            {
                try
                {
                    for (int i = 1; i <= lastColIndex; i++)
                    {
                        ws.Cells[firstDataRowIndex, i, lastDataRowIndex, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                        ws.Cells[firstDataRowIndex, i, lastDataRowIndex, i].Style.Border.Left.Color.SetColor(System.Drawing.Color.Gray);
                    }
                }
                catch
                {
                }
            }

            // tableBorders draws boxes around the header block and the data block. The header box
            // is skipped when the header is not shown.
            if (tableBorders)
            {
                try
                {
                    // headerDataRowIndex is set only when headerShow is true. The box runs from
                    // there to the caption row, covering the group header when there is one.
                    if (headerDataRowIndex > 0)
                    {
                        ws.Cells[headerDataRowIndex, 1, tableHeaderRowIndex, lastColIndex].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                    }
                    ws.Cells[firstDataRowIndex, 1, lastDataRowIndex, lastColIndex].Style.Border.BorderAround(ExcelBorderStyle.Thin, System.Drawing.Color.Black);
                }
                catch
                {
                }
            }

            // Keywords starting with "<<Name>>" add an information sheet named Name, or
            // "Information" if no name is given. It shows the title, the description, and one
            // key/value pair per ";"-separated entry. Any failure, such as a duplicate sheet name,
            // abandons the sheet quietly.
            if (keywords != null && keywords.Length > 0 && keywords.StartsWith("<<"))
            {
                try
                {
                    //Add worksheet or update
                    sheetName = "Information";
                    // FindBlock returns the whole block in buffer and the name in fontColor. The
                    // block is removed so the rest splits into entries.
                    if (Library.Strings.FindBlock("<<", ">>", ref keywords, out buffer, out fontColor))
                    {
                        sheetName = fontColor;
                        keywords = keywords.Replace(buffer, "");
                    }

                    // The sheet is always added as new. A name that already exists makes Add fail,
                    // which the catch swallows.
                    ws = pk.Workbook.Worksheets.Add(sheetName);
                    currentRowIndex = 1;

                    if (bodyFontName.Length > 0)
                    {
                        try
                        {
                            ws.Cells[1, 1, 100, 10].Style.Font.Name = bodyFontName;
                        }
                        catch
                        {
                        }
                    }

                    // Column A is 40 wide for keys and column B is 80 wide for values.
                    ws.Column(1).Width = 40;
                    ws.Column(2).Width = 80;

                    // The title is 14 pt and merged across both columns, as on the main sheet.
                    if ((title != null) && title.Trim().Length > 0)
                    {
                        ws.SetValue(currentRowIndex, 1, title);
                        ws.Cells[currentRowIndex, 1].Style.Font.Size = 14;
                        ws.Cells[currentRowIndex, 1, currentRowIndex, 2].Merge = true;
                        currentRowIndex = currentRowIndex + 1;
                    }

                    // The description is 10 pt, wrapped, vertically centred and 50 high.
                    if ((description != null) && description.Trim().Length > 0)
                    {
                        ws.SetValue(currentRowIndex, 1, description);
                        ws.Cells[currentRowIndex, 1, currentRowIndex, 2].Merge = true;
                        ws.Cells[currentRowIndex, 1].Style.Font.Size = 10;
                        ws.Cells[currentRowIndex, 1, currentRowIndex, 2].Style.WrapText = true;
                        ws.Cells[currentRowIndex, 1, currentRowIndex, 2].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                        ws.Row(currentRowIndex).Height = 50;
                        currentRowIndex = currentRowIndex + 1;
                    }

                    // A blank row separates the heading from the pairs.
                    currentRowIndex = currentRowIndex + 1;
                    // Each entry is split at the first ": ". Example: "<<About>>Owner:
                    // Finance;Region: North" gives the sheet "About" with the rows Owner/Finance
                    // and Region/North. An entry without ": " goes entirely into column A.
                    foreach (string keyValue in keywords.Split((';')))
                    {
                        if (keyValue.Length > 0)
                        {
                            string key = keyValue;
                            string pairValue = "";
                            // Keys are trimmed on both sides, and values on the right only.
                            if (key.Contains(": "))
                            {
                                pairValue = Library.Strings.MidZ(key, key.IndexOf(": ") + 2, 10000).TrimEnd();
                                key = Library.Strings.MidZ(key, 0, key.IndexOf(": ")).Trim();
                            }

                            ws.SetValue(currentRowIndex, 1, key);
                            ws.SetValue(currentRowIndex, 2, pairValue);

                            currentRowIndex = currentRowIndex + 1;
                        }
                    }
                }
                catch
                {
                }
            }

            // An existing target file is deleted first so SaveAs writes a fresh file. In append
            // mode its contents are already in memory. A failed delete is ignored.
            FileInfo excelFile = new FileInfo(saveAsFile);
            try
            {
                // Only the delete is inside the try, so save errors still propagate.
                if (File.Exists(saveAsFile))
                {
                    File.Delete(saveAsFile);
                }
            }
            catch
            {
            }

            // A non-empty password encrypts the saved file.
            if (pwd != null && pwd.Length > 0)
            {
                pk.SaveAs(excelFile, pwd);
            }
            else
            {
                pk.SaveAs(excelFile);
            }

            // true is returned only after a save that did not throw.
            return true;
        }

        /// <summary>
        /// Convert the data to an HTML table
        /// </summary>
        public static string ConvertDatasetToHtmlTableView(Data.Results dataResults, bool applySytle)
        {
            // Shorthand: header shown, not PDF mode, no base URL and no session id.
            return ConvertDatasetToHtmlTableView(dataResults, applySytle, true, false, "", "");
        }

        public static string ConvertDatasetToHtmlTableView(Data.Results dataResults, bool applySytle, bool showHeader, bool pdfMode, string baseURLAddress, string currentUserSessionID)
        {
            // A null result gives an empty string. A result without a row list is not handled and
            // throws inside the try.
            if (dataResults == null)
            {
                return "";
            }

            // The capacity estimate is 1000 plus 100 per row, capped at 10000.
            int tableBufferInit = 1000 + (dataResults.row.items.Count * 100);
            if (tableBufferInit > 10000)
            {
                tableBufferInit = 10000;
            }

            StringBuilder html = new StringBuilder("", tableBufferInit);
            FormatList formatList = null;

            try
            {
                // applySytle embeds a style block defining the classes used below: Row and RowAlt
                // stripes, Total and SubTot1 to SubTot5 rows, Num and NRed numeric cells, and icon
                // colour classes. The table is wrapped in a centred div that is closed at the end.
                if (applySytle)
                {
                    html.Append("<style type=\"text/css\">\r\n");

                    //Header end
                    html.Append("thead     { color:#000000; background-color: #E7E7E7; font-family: Arial; font-size:10px; text-align:center; }\r\n");
                    html.Append("th        { border-width:0px 0px 0px 1px;	border-style:solid; border-color:#C0C0C0; border-bottom-style: solid;border-bottom-color: #303030;	border-bottom-width: thin; margin:0; }\r\n");

                    //Table outer border 
                    html.Append("table     { font-family: Arial; font-size:10px; color:black; background-color:white; text-align: left; border-width:1px 1px 1px 1px; border-style:solid; border-color:#C0C0C0; }\r\n");

                    //Row
                    html.Append("tr.Row    { font-family: Arial; font-size:10px; background-color:#FFFFFF; border-width:0px 0px 0px 1px ;border-style:none; }\r\n");
                    html.Append("tr.RowAlt { font-family: Arial; font-size:10px; background-color:#e5e5e5; border-style:none; }\r\n");

                    //Color schemes
                    html.Append("tr.Total  { font-family: Arial; font-size:10px; font-weight:bold; background-color:#D1E6EC; }\r\n");
                    html.Append("tr.SubTot1 { font-family: Arial; font-size:10px;font-weight:bold; background-color:#FBEBDA; }\r\n");
                    html.Append("tr.SubTot2 { font-family: Arial; font-size:10px;font-weight:bold; background-color:#FFFFC4; }\r\n");
                    html.Append("tr.SubTot3 { font-family: Arial; font-size:10px;font-weight:bold; background-color:#C4FFFF; }\r\n");
                    html.Append("tr.SubTot4 { font-family: Arial; font-size:10px;font-weight:bold; background-color:#AFFCCB; }\r\n");
                    html.Append("tr.SubTot5 { font-family: Arial; font-size:10px;font-weight:bold; background-color:#EFD7FD; }\r\n");
                    html.Append("tr.SubTot  { font-family: Arial; font-size:10px;font-weight:bold; background-color:#F4F4CF; }\r\n");

                    //Cell	
                    html.Append("td         { border-width:0px 0px 0px 1px; border-style:solid; margin:0; border-color:#C0C0C0; }\r\n");
                    html.Append("td.Num     { text-align:right; }\r\n");
                    html.Append("td.NRed    { text-align:right;color:Red; }\r\n");
                    html.Append("td.NumTotal { text-align: right; border-top-style: solid;border-top-color: #303030;border-top-width: thin;border-bottom-style: solid;border-bottom-color: #303030;	border-bottom-width: thin; }\r\n");
                    html.Append("td.Total    { border-top-style: solid;border-top-color: #303030;border-top-width: thin;border-bottom-style: solid;border-bottom-color: #303030;	border-bottom-width: thin; }\r\n");
                    //Cell: icons and statuses
                    html.Append("td.IconOn { font-size:1.3em;color:Green;text-align:center; }\r\n");
                    html.Append("td.IconOff{ font-size:1.3em;color:Red;text-align:center; }\r\n");
                    html.Append("td.IconStatusBlue   { font-size:1.3em;color:Blue;text-align:center; }\r\n");
                    html.Append("td.IconStatusGreen  { font-size:1.3em;color:Green;text-align:center; }\r\n");
                    html.Append("td.IconStatusYellow { font-size:1.3em;color:Yellow;text-align:center; }\r\n");
                    html.Append("td.IconStatusRed    { font-size:1.3em;color:Red;text-align:center; }\r\n");
                    html.Append("td.IconStatusGrey   { font-size:1.3em;color:Grey;text-align:center; }\r\n");
                    html.Append("table { margin-left:auto; margin-right:auto; background-color: transparent;}\r\n");

                    html.Append("</style>\r\n");  //*** Close ***

                    html.Append("<div class=\"contentAlignCenter\">\r\n");
                }

                //Build the table contents
                StringBuilder innerTable = new StringBuilder("", 6000);  //buffers
                // innerTable collects the opening tag and header, and is then appended to html
                // ahead of the body rows.
                innerTable.Append("<table id='dataSet' cellspacing=\"0\" cellpadding=\"4\" border=\"0\" >");


                bool firstRow = true;
                // The pre-pass applies colvisible instructions from every row and checks the first
                // row's icon cells. Errors on a row are ignored.
                foreach (Data.RowItem row in dataResults.row.items)
                {
                    try
                    {
                        // Visibility ranges are 1-based and inclusive, use the row's cell count,
                        // and the hidden flags stay on the shared columns.
                        if (row.cat.Length > 0 && row.cat.Contains("colvisible["))
                        {
                            formatList = row.GetFormatDetails(row.cat, row.cell.Count);
                            foreach (FormatItem format in formatList.items)
                            {
                                if (format.category == FormatItem.Category.ColumnVisible)
                                {
                                    for (int ax = format.colIndex; ax <= format.colIndex2; ax++)
                                    {
                                        if (ax >= 1 && ax <= dataResults.column.items.Count)
                                        {
                                            dataResults.column.items[ax - 1].hidden = !(format.state);
                                        }
                                    }
                                }
                            }
                        }

                        // Only the first row's cells are checked, by cell position, assuming cells
                        // line up with the column list.
                        if (firstRow)
                        {
                            firstRow = false;
                            for (int ax = 0; ax < row.cell.Count; ax++)
                            {
                                if (!(row.cell[ax].value == null))
                                {
                                    if (row.cell[ax].value is string && dataResults.column.items[ax].dataType == Schema.Field.CalDataType.Icon)
                                    {
                                        string valueLocal = row.cell[ax].value.ToString();
                                        // The first icon column whose value contains a script
                                        // handler is hidden, and the scan then stops.
                                        if (valueLocal.Contains("onclick=") || valueLocal.Contains("WinOverlayShow("))
                                        {
                                            dataResults.column.items[ax].hidden = true;
                                            break;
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

                // headerRow builds the header markup and is reused later as the buffer for each
                // body row.
                StringBuilder headerRow = new StringBuilder("", 6000);
                // With showHeader off there is no thead at all, only body rows.
                if (showHeader)
                {
                    headerRow.Append("<thead>\r\n");
                    bool isHeaderGroup = false;
                    //Group headings
                    foreach (Data.ColumnItem column in dataResults.column.items)
                    {
                        if (!(column.hidden))
                        {
                            if (column.attr.Length > 0 && !(column.attr.Contains("<cObscured:1/>")) && column.attr.Contains("<cHrdGrp:"))
                            {
                                isHeaderGroup = true;
                                break;
                            }
                        }
                    }

                    // The group header row spans consecutive columns that share the same
                    // "<cHrdGrp:" text, using colspan. Example: groups A, A, B give A with colspan
                    // 2 and B with colspan 1. Each span uses the style of its first column.
                    if (isHeaderGroup)
                    {
                        string lKeyValue2 = "";
                        string lCharAttr2 = "";


                        int colSpan = 0;
                        int headerSize = 0;

                        headerRow.Append("<tr id=\"section_headerGroup\">\r\n");
                        // Obscured columns are skipped and do not count towards any span.
                        foreach (Data.ColumnItem column in dataResults.column.items)
                        {
                            if (!(column.hidden))
                            {
                                string attrFontColorG = "";
                                string bufferG;
                                string charAttrG = "";
                                if (column.attr.Length > 0)
                                {
                                    if (column.attr.Contains("<cObscured:1/>"))
                                    {
                                        continue;
                                    }

                                    // The second FindBlock output is the group text. Its cHrdSty
                                    // block is written as raw inline style.
                                    if (column.attr.Contains("<cHrdGrp:") && Library.Strings.FindBlock("<cHrdGrp:", "/>", ref column.attr, out bufferG, out attrFontColorG))
                                    {
                                        Library.Strings.FindBlock("<cHrdSty:", "/>", ref column.attr, out bufferG, out charAttrG);
                                    }
                                }

                                // headerSize counts the visible, non-obscured columns processed,
                                // and tells the first column apart from a real change of group.
                                headerSize=headerSize + 1;
                                // A matching group widens the current span. A change emits the
                                // previous span and starts a new one.
                                if (attrFontColorG.Equals(lKeyValue2))
                                {
                                    colSpan=colSpan + 1;
                                }
                                else
                                {
                                    // The first column only starts a span. There is nothing to
                                    // emit before it.
                                    if ((headerSize == 1))
                                    {
                                        lKeyValue2 = attrFontColorG;
                                        lCharAttr2 = charAttrG;
                                        colSpan = 1;
                                    }
                                    else
                                    {
                                        // Group text is HTML-encoded, but the style text is
                                        // inserted as it is.
                                        headerRow.Append("<th colspan='" + colSpan.ToString() + "' style='" + lCharAttr2 + "' >" + Library.Strings.HtmlEncode(lKeyValue2) + "</th>\r\n");
                                        lKeyValue2 = attrFontColorG;
                                        lCharAttr2 = charAttrG;
                                        colSpan = 1;
                                    }
                                }
                            }
                        }

                        // The last span is emitted after the loop, because no change of group
                        // follows it.
                        headerRow.Append("<th colspan='" + colSpan.ToString() + "' style='" + lCharAttr2 + "' >" + Library.Strings.HtmlEncode(lKeyValue2) + "</th>\r\n");
                        headerRow.Append("</tr>\r\n");
                    }

                    // The caption row: each visible, non-obscured column gets a th whose inline
                    // style is built from the attr markers.
                    headerRow.Append("<tr id=\"section_header\">\r\n");

                    foreach (Data.ColumnItem column in dataResults.column.items)
                    {
                        if (!(column.hidden))
                        {
                            string charAttr = "";
                            if (column.attr.Length > 0)
                            {
                                if (column.attr.Contains("<cObscured:1/>"))
                                {
                                    continue;
                                }

                                string buffer;
                                string attrValue;

                                // cWidth becomes a pixel width.
                                if (column.attr.Contains("<cWidth:") && Library.Strings.FindBlock("<cWidth:", "/>", ref column.attr, out buffer, out attrValue))
                                {
                                    charAttr += "width:" + attrValue + "px;";
                                }


                                // cAlign becomes text-align. Without it, left alignment is added
                                // below.
                                if (column.attr.Contains("<cAlign:") && Library.Strings.FindBlock("<cAlign:", "/>", ref column.attr, out buffer, out attrValue))
                                {
                                    charAttr += "text-align:" + attrValue + ";";
                                }

                                // Header colours use the first colour GetColours returns: cBColor
                                // for the background, cFColor for the text. Without cFColor, white
                                // is used for the text only when the second colour of the
                                // background lookup is white.
                                if (column.attr.Contains("Color:"))
                                {
                                    string backColor = "";
                                    string fontColor = "";

                                    if (column.attr.Contains("<cBColor:") && Library.Strings.FindBlock("<cBColor:", "/>", ref column.attr, out buffer, out attrValue))
                                    {
                                        Query.Publish.Item.GetColours(attrValue, false, out backColor, out fontColor);
                                        if (backColor.Length > 0)
                                        {
                                            charAttr += "background-color:" + backColor + ";";
                                        }
                                    }

                                    if (column.attr.Contains("<cFColor:"))
                                    {
                                        if (Library.Strings.FindBlock("<cFColor:", "/>", ref column.attr, out buffer, out attrValue))
                                        {
                                            Query.Publish.Item.GetColours(attrValue, false, out backColor, out fontColor);
                                            charAttr += "color:" + backColor + ";";
                                        }
                                    }
                                    else if (fontColor.Equals("#FFFFFF", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // This else uses the second value from the cBColor lookup.
                                        // It stays empty when there was none.
                                        charAttr += "color:" + fontColor + ";";
                                    }
                                }
                            }

                            // Captions are inserted without encoding, so markup in a caption is
                            // rendered as HTML.
                            string cell = column.CaptionGroom(true, true);
                            // Line breaks become "<br/>" only in captions without markup, so
                            // embedded HTML is not disturbed.
                            if (cell.Contains("\n") || cell.Contains("\r"))
                            {
                                if (!(cell.Contains("<div")) && !(cell.Contains("</")) && !(cell.Contains("/>")))
                                {
                                    cell = cell.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace("\n", "<br/>");
                                }
                            }

                            // Captions default to left alignment.
                            if (!charAttr.Contains("text-align:"))
                            {
                                charAttr += "text-align:left;";
                            }

                            if (charAttr.Length > 0)
                            {
                                charAttr = " style='" + charAttr + "' ";
                            }

                            headerRow.Append("<th" + charAttr + ">" + cell + "</th>");
                        }
                    }

                    headerRow.Append("</tr>\r\n");
                    // The finished header is copied into innerTable. headerRow is then cleared and
                    // reused per row.
                    innerTable.Append(headerRow);
                    innerTable.Append("</thead>\r\n");
                }

                // The table opening and header go out before any body row.
                html.Append(innerTable);

                int rowIndex = -1;
                bool zebra = true;
                int colIndex2 = 0;
                string valueParsed = "";
                string cellAttributes = "";
                string cellStyle = "";
                bool ignoreRow = false;
                bool hasRowAttribute = false;

                // Each row becomes one tr. The class comes from the category prefix or from
                // striping, and the cell classes and styles are built from the column type and the
                // row's format instructions.
                foreach (Data.RowItem row in dataResults.row.items)
                {
                    rowIndex = rowIndex + 1;
                    // zebra starts true and is flipped first, so the first row gets "Row" and the
                    // second "RowAlt".
                    zebra = !(zebra);

                    hasRowAttribute = false;
                    ignoreRow = false;

                    // The reused builder is cleared so each row starts empty.
                    headerRow.Remove(0, headerRow.Length);
                    // Category prefixes pick the total and subtotal classes. Other rows alternate
                    // between Row and RowAlt.
                    if (row.cat.Length > 0 && row.cat.StartsWith("{T:}"))
                    {
                        headerRow.Append("<tr class='Total'>\r\n");
                        hasRowAttribute = true;
                    }
                    else if (row.cat.Length > 0 && row.cat.StartsWith("{S:1}"))
                    {
                        headerRow.Append("<tr class='SubTot1'>\r\n");
                        hasRowAttribute = true;
                    }
                    else if (row.cat.Length > 0 && row.cat.StartsWith("{S:2}"))
                    {
                        headerRow.Append("<tr class='SubTot2'>\r\n");
                        hasRowAttribute = true;
                    }
                    else if (row.cat.Length > 0 && row.cat.StartsWith("{S:3}"))
                    {
                        headerRow.Append("<tr class='SubTot3'>\r\n");
                        hasRowAttribute = true;
                    }
                    else if (row.cat.Length > 0 && row.cat.StartsWith("{S:4}"))
                    {
                        headerRow.Append("<tr class='SubTot4'>\r\n");
                        hasRowAttribute = true;
                    }
                    else if (row.cat.Length > 0 && row.cat.StartsWith("{S:5}"))
                    {
                        headerRow.Append("<tr class='SubTot5'>\r\n");
                        hasRowAttribute = true;
                    }
                    else if ((row.cat.Length > 0 && row.cat.StartsWith("{S:")))
                    {
                        headerRow.Append("<tr class='SubTot'>\r\n");
                        hasRowAttribute = true;
                    }
                    else if (zebra)
                    {
                        // Striping applies only to rows that are not totals.
                        headerRow.Append("<tr class='RowAlt'>\r\n");
                    }
                    else
                    {
                        headerRow.Append("<tr class='Row'>\r\n");
                    }

                    // Format rows are read with the row's cell count. FormatItem ranges address
                    // visible column positions 1..n.
                    if (row.GetCategory(true) == Data.RowCategory.Format)
                    {
                        formatList = row.GetFormatDetails(row.cat, row.cell.Count);
                    }
                    else
                    {
                        formatList = null;
                    }

                    colIndex2 = -1;
                    // includedFieldCols is the 0-based visible position, and format ranges are
                    // compared with includedFieldCols + 1. Obscured columns still count towards
                    // the position.
                    int includedFieldCols = -1;
                    foreach (Data.ColumnItem column in dataResults.column.items)
                    {
                        colIndex2 = colIndex2 + 1;
                        if (!(column.hidden))
                        {
                            includedFieldCols = includedFieldCols + 1;

                            cellStyle = "";

                            // Obscured columns are left out of the body, just as they are left out
                            // of the header.
                            if (!(column.attr.Length > 0) || !(column.attr.Contains("<cObscured:1/>")))
                            {
                                // Null numbers become empty with showNulls, or a formatted zero
                                // otherwise. Null strings become "<null>" with showNulls, and
                                // other null types become empty.
                                if (row.cell[colIndex2].value == null)
                                {
                                    if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                    {
                                        if (column.showNulls)
                                        {
                                            valueParsed = "";
                                        }
                                        else
                                        {
                                            valueParsed = column.FormatCellValue(0);
                                        }
                                    }
                                    else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.String)
                                    {
                                        if (column.showNulls)
                                        {
                                            valueParsed = "<null>";
                                        }
                                        else
                                        {
                                            valueParsed = "";
                                        }
                                    }
                                    else
                                    {
                                        valueParsed = "";
                                    }
                                }
                                else
                                {
                                    valueParsed = column.FormatCellValue(row.cell[colIndex2].value);
                                }

                                // Non-boolean numbers get the Num class for right alignment.
                                if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number && (!(column.dataType == Schema.Field.CalDataType.Boolean)))
                                {
                                    cellAttributes = "Num";
                                }
                                else
                                {
                                    cellAttributes = "";
                                }

                                // In total and subtotal rows " Total" is added. Example: "Num
                                // Total" gets the class rules for both Num and Total.
                                if (hasRowAttribute)
                                {
                                    cellAttributes = cellAttributes + " Total";
                                }

                                // An active number format replaces the text. Negative values with
                                // showNegAsRed add NRed. Example: −5 gives the class "Num NRed".
                                if (!(column.format == null) && !(column.format.fNumber == null) && column.format.fNumber.Active() && column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                {
                                    valueParsed = column.format.fNumber.GetText(row.cell[colIndex2].value);
                                    if (column.format.fNumber.showNegAsRed && Library.Data.ValDouble(row.cell[colIndex2].value) < 0)
                                    {
                                        cellAttributes = cellAttributes + " NRed";
                                    }
                                }

                                // An active date format replaces the text with its own GetText
                                // output.
                                if (!(column.format == null) && !(column.format.fDate == null) && column.format.fDate.Active() && column.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                                {
                                    valueParsed = column.format.fDate.GetText(row.cell[colIndex2].value);
                                }

                                // cAlign is turned into a colalign format item for this column's
                                // visible position, so it goes through the same styling path as
                                // row format instructions.
                                if (column.attr.Length > 0 && column.attr.Contains("<cAlign"))
                                {
                                    if (formatList == null)
                                    {
                                        formatList = new FormatList();
                                    }
                                    // The item's range is this single visible column.
                                    FormatItem cellAttributeX = new FormatItem();
                                    cellAttributeX.colIndex = includedFieldCols + 1;
                                    cellAttributeX.colIndex2 = includedFieldCols + 1;
                                    cellAttributeX.foreColor = "colalign";

                                    if (column.attr.Contains("<cAlign:right"))
                                    {
                                        cellAttributeX.value = "right";
                                        formatList.Add(cellAttributeX);
                                    }
                                    else if (column.attr.Contains("<cAlign:left"))
                                    {
                                        cellAttributeX.value = "left";
                                        formatList.Add(cellAttributeX);
                                    }
                                    else if (column.attr.Contains("<cAlign:center"))
                                    {
                                        cellAttributeX.value = "center";
                                        formatList.Add(cellAttributeX);
                                    }
                                }

                                // Each format instruction is applied only when its range covers
                                // this cell's visible position. Style fragments are joined with
                                // ";".
                                if (formatList != null)
                                {
                                    foreach (FormatItem format in formatList.items)
                                    {
                                        switch (format.category)
                                        {
                                            // Category None uses foreColor as a keyword: colalign,
                                            // fsize, fweight, fstyle or lstyle, each becoming a
                                            // CSS property.
                                            case FormatItem.Category.None:
                                                if (format.foreColor.Length > 0)
                                                {
                                                    if ((format.foreColor.Equals("colalign")))
                                                    {
                                                        // The loop stops at the first index that matches, so
                                                        // each instruction adds its fragment once.
                                                        for (int x = format.colIndex; x <= format.colIndex2; x++)
                                                        {
                                                            if (x == (includedFieldCols + 1))
                                                            {
                                                                if (cellStyle.Length > 0)
                                                                {
                                                                    cellStyle += ";";
                                                                }
                                                                cellStyle = cellStyle + "text-align:" + format.value;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if ((format.foreColor.Equals("fsize")))
                                                    {
                                                        for (int x = format.colIndex; x <= format.colIndex2; x++)
                                                        {
                                                            if (x == (includedFieldCols + 1))
                                                            {
                                                                if (cellStyle.Length > 0)
                                                                {
                                                                    cellStyle += ";";
                                                                }
                                                                cellStyle = cellStyle + "font-size:" + format.value;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if ((format.foreColor.Equals("fweight")))
                                                    {
                                                        for (int x = format.colIndex; x <= format.colIndex2; x++)
                                                        {
                                                            if (x == (includedFieldCols + 1))
                                                            {
                                                                if (cellStyle.Length > 0)
                                                                {
                                                                    cellStyle += ";";
                                                                }
                                                                cellStyle = cellStyle + "font-weight:" + format.value;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if ((format.foreColor.Equals("fstyle")))
                                                    {
                                                        for (int x = format.colIndex; x <= format.colIndex2; x++)
                                                        {
                                                            if (x == (includedFieldCols + 1))
                                                            {
                                                                if (cellStyle.Length > 0)
                                                                {
                                                                    cellStyle += ";";
                                                                }
                                                                cellStyle = cellStyle + "font-style:" + format.value;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else if ((format.foreColor.Equals("lstyle")))
                                                    {
                                                        for (int x = format.colIndex; x <= format.colIndex2; x++)
                                                        {
                                                            if (x == (includedFieldCols + 1))
                                                            {
                                                                if (cellStyle.Length > 0)
                                                                {
                                                                    cellStyle += ";";
                                                                }

                                                                // Line styles map to CSS borders:
                                                                // "line"/"line1"/"line_b1" give a thin bottom,
                                                                // "line2"/"line_b2" a double bottom, "_t" variants
                                                                // the top, and "_tb" variants both.
                                                                if ((format.value.Equals("line") || format.value.Equals("line1")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Bottom:thin solid";
                                                                    break;
                                                                }
                                                                else if ((format.value.Equals("line2")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Bottom:double";
                                                                    break;
                                                                }
                                                                else if ((format.value.Equals("line_t1")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Top:thin solid";
                                                                    break;
                                                                }
                                                                else if ((format.value.Equals("line_t2")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Top:double";
                                                                    break;
                                                                }
                                                                else if ((format.value.Equals("line_b1")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Bottom:thin solid";
                                                                    break;
                                                                }
                                                                else if ((format.value.Equals("line_b2")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Bottom:double";
                                                                    break;
                                                                }
                                                                else if ((format.value.Equals("line_tb1")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Bottom:thin solid";
                                                                    cellStyle = cellStyle + ";border-Top:thin solid";
                                                                    break;
                                                                }
                                                                else if ((format.value.Equals("line_tb2")))
                                                                {
                                                                    cellStyle = cellStyle + "border-Bottom:double";
                                                                    cellStyle = cellStyle + ";border-Top:double";
                                                                    break;
                                                                }
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }

                                                break;
                                            // Clear empties this cell's text.
                                            case FormatItem.Category.Clear:
                                                for (int n = format.colIndex; n <= format.colIndex2; n++)
                                                {
                                                    if (n == (includedFieldCols + 1))
                                                    {
                                                        valueParsed = "";
                                                        break;
                                                    }
                                                }

                                                break;
                                            // BackColor maps the named light shades to fixed hex
                                            // fills. Any other name is used directly as a CSS
                                            // colour.
                                            case FormatItem.Category.BackColor:
                                                for (int n = format.colIndex; n <= format.colIndex2; n++)
                                                {
                                                    if (n == (includedFieldCols + 1))
                                                    {
                                                        if (cellStyle.Length > 0)
                                                        {
                                                            cellStyle += ";";
                                                        }
                                                        // The names are compared with their case intact, so
                                                        // "LightRed" falls through to the raw CSS value.
                                                        if (format.backColor.Equals("darkgray"))
                                                        {
                                                            cellStyle += "background-color:#424242";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightred"))
                                                        {
                                                            cellStyle += "background-color:#F8DADA";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightblue"))
                                                        {
                                                            cellStyle += "background-color:#CBE3FF";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightpurple"))
                                                        {
                                                            cellStyle += "background-color:#D9C1E1";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightyellow"))
                                                        {
                                                            cellStyle += "background-color:#FFF6B0";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightcyan") || format.backColor.Equals("lightsky"))
                                                        {
                                                            cellStyle += "background-color:#B5F5F5";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightgreen"))
                                                        {
                                                            cellStyle += "background-color:#D5E9D5";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightpink"))
                                                        {
                                                            cellStyle += "background-color:#F8DADA";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightorange"))
                                                        {
                                                            cellStyle += "background-color:#FFDDC8";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightbrown"))
                                                        {
                                                            cellStyle += "background-color:#EBDDE2";
                                                            break;
                                                        }
                                                        else if (format.backColor.Equals("lightgray") || format.backColor.Equals("lightgrey"))
                                                        {
                                                            cellStyle += "background-color:#EEEEEE";
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // Unmapped names are passed through, so any CSS
                                                            // colour works.
                                                            cellStyle = cellStyle + "background-color:" + format.backColor;
                                                            break;
                                                        }
                                                    }
                                                }

                                                break;
                                            // ForeColor sets the text colour, and a "darkgray"
                                            // background name forces a fixed dark text colour.
                                            case FormatItem.Category.ForeColor:
                                                for (int n = format.colIndex; n <= format.colIndex2; n++)
                                                {
                                                    if (n == (includedFieldCols + 1))
                                                    {
                                                        if (cellStyle.Length > 0)
                                                        {
                                                            cellStyle += ";";
                                                        }
                                                        if (format.backColor.Equals("darkgray"))
                                                        {
                                                            cellStyle += "color:#424242";
                                                            break;
                                                        }
                                                        cellStyle = cellStyle + "color:" + format.foreColor;
                                                        break;
                                                    }
                                                }
                                                break;
                                            // A hidden row is built but not appended, and the
                                            // striping is flipped back. This is checked per
                                            // visible cell.
                                            case FormatItem.Category.RowVisible:
                                                if (!(format.state))
                                                {
                                                    ignoreRow = true;
                                                    zebra = !(zebra);
                                                }
                                                break;
                                            // ColumnText replaces the cell text with fixed text.
                                            case FormatItem.Category.ColumnText:
                                                for (int n = format.colIndex; n <= format.colIndex2; n++)
                                                {
                                                    if (n == (includedFieldCols + 1))
                                                    {
                                                        valueParsed = format.value;
                                                        break;
                                                    }
                                                }

                                                break;
                                        }
                                    }
                                }

                                // The text is encoded or turned into markup only when non-empty.
                                if (!(valueParsed.Length == 0))
                                {
                                    // Text starting with "http" becomes a link labelled "...",
                                    // with the URL encoded in the href.
                                    if (valueParsed.StartsWith("http"))
                                    {
                                        valueParsed = "<a href=\"{link}\">...</a>".Replace("{link}", Library.Strings.HtmlEncode(valueParsed));
                                    }
                                    else if (column.dataType == Schema.Field.CalDataType.Boolean)
                                    {
                                        // In PDF mode with a base URL, boolean icons become image
                                        // tags pointing at the server's image endpoint, named
                                        // after the icon with "_icon:" removed.
                                        if (pdfMode && baseURLAddress.Length > 0)
                                        {
                                            // The icon name is used in the image query after
                                            // "_icon:" is removed and the text is trimmed.
                                            string yNo = valueParsed.Replace("_icon:", "").Trim();
                                            valueParsed = "<div style='text-align:center'>"
                                            + "<IMG SRC=\"" + baseURLAddress + "/Image/?icode=" + yNo + "\" alt='' align='middle' width='16' height='16' />"
                                            + "</div>";
                                        }
                                        else if (valueParsed.StartsWith("_icon:RadioOptionOff"))
                                        {
                                            // Icon names become character references with a colour
                                            // class. The Excel export writes the same codes as
                                            // characters. Names not in the list are HTML-encoded.
                                            valueParsed = "&#x2716;";
                                            cellAttributes = cellAttributes + " IconOff";
                                        }
                                        else if (valueParsed.StartsWith("_icon:RadioOptionOn"))
                                        {
                                            valueParsed = "&#x2714;";
                                            cellAttributes = cellAttributes + " IconOn";
                                        }
                                        else if (valueParsed.StartsWith("_icon:StatusBlue"))
                                        {
                                            valueParsed = "&#9830;";
                                            cellAttributes = cellAttributes + " IconStatusBlue";
                                        }
                                        else if (valueParsed.StartsWith("_icon:StatusGreen"))
                                        {
                                            valueParsed = "&#9830;";
                                            cellAttributes += " IconStatusGreen";
                                        }
                                        else if (valueParsed.StartsWith("_icon:StatusYellow"))
                                        {
                                            valueParsed = "&#9830;";
                                            cellAttributes += " IconStatusYellow";
                                        }
                                        else if (valueParsed.StartsWith("_icon:StatusOrange"))
                                        {
                                            valueParsed = "&#9830;";
                                            cellAttributes += " IconStatusOrange";
                                        }
                                        else if (valueParsed.StartsWith("_icon:StatusRed"))
                                        {
                                            valueParsed = "&#9830;";
                                            cellAttributes += " IconStatusRed";
                                        }
                                        else if (valueParsed.StartsWith("_icon:StatusBrown"))
                                        {
                                            valueParsed = "&#9830;";
                                            cellAttributes += " IconStatusBrown";
                                        }
                                        else if (valueParsed.StartsWith("_icon:StatusGrey"))
                                        {
                                            valueParsed = "&#9830;";
                                            cellAttributes += " IconStatusGrey";
                                        }
                                        else if (valueParsed.StartsWith("_icon:TriangleUp"))
                                        {
                                            valueParsed = "&#x25b2;";
                                            cellAttributes += " IconStatusGreen";
                                        }
                                        else if (valueParsed.StartsWith("_icon:TriangleDown"))
                                        {
                                            valueParsed = "&#x25BC;";
                                            cellAttributes += " IconStatusRed";
                                        }
                                        else if (valueParsed.StartsWith("_icon:ArrowUpGreen"))
                                        {
                                            valueParsed = "&#x25b2;";
                                            cellAttributes += " IconStatusGreen";
                                        }
                                        else if (valueParsed.StartsWith("_icon:ArrowDownRed"))
                                        {
                                            valueParsed = "&#x25BC;";
                                            cellAttributes += " IconStatusRed";
                                        }
                                        else
                                        {
                                            // Unknown boolean text is encoded so it cannot add
                                            // markup.
                                            valueParsed = Library.Strings.HtmlEncode(valueParsed);
                                        }
                                    }
                                    else if (column.dataType == Schema.Field.CalDataType.Icon)
                                    {
                                        //Handle img/href replacement
                                        if (valueParsed.Contains("<iframe"))
                                        {
                                            // Icon cells with iframes have each frame replaced by
                                            // the fetched page content from
                                            // ConvertDatasetToHtmlFrameSection. The loop handles
                                            // at most 100 frames per cell.
                                            string valueLocal = valueParsed;
                                            string buffer;
                                            string buffer2;
                                            // valueLocal is a working copy. Each processed frame
                                            // is removed from it so FindBlock moves on to the next
                                            // one.
                                            for (int ix = 0; ix < 100; ix++)
                                            {
                                                // Both full "<iframe ...></iframe>" and self-closing
                                                // "<iframe .../>" forms are handled.
                                                if (Library.Strings.FindBlock("<iframe", "</iframe>", ref valueLocal, out buffer, out buffer2))
                                                {
                                                    string frameSection = buffer;
                                                    ConvertDatasetToHtmlFrameSection(ref frameSection, currentUserSessionID);
                                                    valueParsed = valueParsed.Replace(buffer, frameSection);
                                                    valueLocal = valueLocal.Replace(buffer, "");
                                                }
                                                else if (Library.Strings.FindBlock("<iframe", "/>", ref valueLocal, out buffer, out buffer2))
                                                {
                                                    // Self-closing frames are given a closing tag before
                                                    // processing so the rewrite sees a normal element.
                                                    string frameSection = buffer.Replace("/>", "></iframe>");
                                                    ConvertDatasetToHtmlFrameSection(ref frameSection, currentUserSessionID);
                                                    valueParsed = valueParsed.Replace(buffer, frameSection);
                                                    valueLocal = valueLocal.Replace(buffer, "");
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        else if (valueParsed.Contains("class='sl-ann-"))
                                        {
                                            // Annotation markup becomes a mark character: "on-rec"
                                            // is checked before "on", and any other state becomes
                                            // empty. Other icon HTML is kept as it is.
                                            if (valueParsed.Contains("sl-ann-on-rec"))
                                            {
                                                valueParsed = "✅";
                                            }
                                            else if (valueParsed.Contains("sl-ann-on"))
                                            {
                                                valueParsed = "✔";
                                            }
                                            else
                                            {
                                                valueParsed = "";
                                            }
                                        }
                                    }
                                    else if (valueParsed.StartsWith("<") && (column.dataType == Schema.Field.CalDataType.HTML || column.dataType == Schema.Field.CalDataType.URL))
                                    {
                                        // HTML and URL cells starting with "<" are kept as markup
                                        // only when they contain a table, image, div, inline style
                                        // or anchor. Anything else is encoded.
                                        if (!(valueParsed.Contains("<table")) && !(valueParsed.Contains("<img")) && !(valueParsed.StartsWith("<div")) && !(valueParsed.Contains("style=")) && !(valueParsed.Contains("<a ")))
                                        {
                                            valueParsed = Library.Strings.HtmlEncode(valueParsed);
                                        }
                                    }
                                    else
                                    {
                                        // All other text is HTML-encoded.
                                        valueParsed = Library.Strings.HtmlEncode(valueParsed);
                                    }
                                }

                                // The td gets a class attribute, a style attribute, both or
                                // neither. The style always ends with ";".
                                if (cellAttributes.Length > 0)
                                {
                                    if (cellStyle.Length > 0)
                                    {
                                        if (!(cellStyle.EndsWith(";")))
                                        {
                                            cellStyle = cellStyle + ";";
                                        }
                                        headerRow.Append("<td class='" + cellAttributes + "' style='" + cellStyle + "'>" + valueParsed + "</td>");
                                    }
                                    else
                                    {
                                        headerRow.Append("<td class='" + cellAttributes + "'>" + valueParsed + "</td>");
                                    }
                                }
                                else if (cellStyle.Length > 0)
                                {
                                    if (!(cellStyle.EndsWith(";")))
                                    {
                                        cellStyle = cellStyle + ";";
                                    }
                                    headerRow.Append("<td style='" + cellStyle + "'>" + valueParsed + "</td>");
                                }
                                else
                                {
                                    headerRow.Append("<td>" + valueParsed + "</td>");
                                }
                            }
                        }
                    }

                    // The row is closed even when hidden, but it is written out only when visible.
                    headerRow.Append("</tr>\r\n");
                    // Hidden rows are dropped here, after their cells were built.
                    if (!(ignoreRow))
                    {
                        html.Append(headerRow);
                    }
                }
                // The table is closed after the last row, even when the result has no rows.
                html.Append("</table>\r\n");

                if (applySytle)
                {
                    html.Append("</div>\r\n");
                }

                return html.ToString();
            }
            catch (Exception exc)
            {
                // Any failure is rethrown as a plain Exception carrying only the message, so the
                // original type and stack trace are lost.
                throw new Exception(exc.Message);
            }
        }

        public static void ConvertDatasetToHtmlFrameSection(ref string valueLocal, string currentUserSessionID)
        {
            // Only iframes whose URL points at "Rest/" table or report pages are changed. The src
            // is rewritten to the basic table view, or for reports to a PDF render with prompts
            // suppressed. The current session is added, the page is fetched, and the iframe
            // snippet is replaced with the returned content.
            if (valueLocal.Contains("Rest/"))
            {
                // Other iframe targets are left as they are.
                if (valueLocal.Contains("/Table/?") || valueLocal.Contains("/Report/?") || valueLocal.Contains("/TableSilverlight/?"))
                {
                    string html;
                    string srcValue;
                    // The inner value between "src='" and "'" is the URL being rewritten.
                    // Double-quoted src attributes are not matched.
                    if (Library.Strings.FindBlock("src='", "'", ref valueLocal, out srcValue, out html))
                    {
                        // Both table variants are pointed at the basic table view.
                        html = html.Replace("/Table/", "/TableBasic/");
                        html = html.Replace("/TableSilverlight/", "/TableBasic/");
                        // Reports get "&prepareAs=PDF" and "&promptSuppress=1" unless the URL
                        // already has them.
                        if (html.Contains("/Report/?"))
                        {
                            if (!(html.Contains("&prepareAs=")))
                            {
                                html = html + "&prepareAs=PDF";
                            }

                            if (!(html.Contains("&promptSuppress=1") || html.Contains("&promptSuppress=Y")))
                            {
                                html = html + "&promptSuppress=1";
                            }
                        }
                        else
                        {
                            html = html.Replace("/Report/", "/TableBasic/");
                        }

                        // With a session id, any existing usid parameter is removed and the
                        // current session text is appended. The session text is expected to carry
                        // its own "name=value" form.
                        if (currentUserSessionID.Length > 0)
                        {
                            // The test looks for "usid=" anywhere, but removal works only on
                            // "&usid=". A usid placed right after "?" stays in the URL.
                            if (html.Contains("usid="))
                            {
                                string usidSessionRefPage;
                                string usidRest;

                                // A middle parameter such as "?a=1&usid=x&b=2" has "&usid=x&"
                                // replaced by "&", giving "?a=1&b=2".
                                if (Library.Strings.FindBlock("&usid=", "&", ref html, out usidSessionRefPage, out usidRest))
                                {
                                    html = html.Replace(usidSessionRefPage, "&");
                                }
                                else
                                {
                                    // A trailing usid is removed by cutting the URL at "&usid=".
                                    int iUsid = html.IndexOf("&usid=");
                                    if (iUsid > 0)
                                    {
                                        html = Library.Strings.MidZ(html, 0, iUsid);
                                    }
                                }
                            }

                            // The session text is appended with its own "&".
                            html = html + "&" + currentUserSessionID;
                        }

                        // The page is fetched over HTTP while the table is being rendered, so each
                        // frame adds a request.
                        string valueLocal2 = Library.Misc.WebPageGet(html);
                        // A short response mentioning "(401)" is fetched again with a Windows
                        // authentication token, and that result replaces the frame as it is.
                        if (valueLocal2.Length < 100 && valueLocal2.Contains("(401)"))
                        {
                            valueLocal = Library.Misc.WebPageGetWithWinAuthToken(html);
                            return;
                        }

                        // Other non-empty responses replace the frame unless they contain the
                        // logon page marker, so a login page is never embedded. Otherwise the
                        // original snippet is kept.
                        if (!(valueLocal2 == null) && valueLocal2.Length > 0 && (!(valueLocal2.Contains("JalraNex.Logon"))))
                        {
                            valueLocal = valueLocal2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convert to a card layout where each visible column is a row with its caption on the left and its value on the right.\r\n
        /// An image column turns the column before it into a link using the image column value.
        /// </summary>
        public static void ConvertDatasetToHtmlCardView(Data.Results dataResults, out string dynTable)
        {
            // Builds a table of caption/value rows for each result row. A picture column makes the
            // column before it a link, whose href comes from the picture's cell. The uniqueCode of
            // every column is cleared and reused as the link flag, and that change stays on the
            // shared columns.
            dynTable = "";
            try
            {
                // This first pass runs before any row is rendered, so the link flags are in place
                // for every row.
                for (int i = 0; i < dataResults.column.items.Count; i++)
                {
                    Data.ColumnItem col = (Data.ColumnItem)dataResults.column.items[i];
                    // uniqueCode is cleared for every column, hidden ones too. Only "Link" is set
                    // again below.
                    col.uniqueCode = "";
                    if (!(col.hidden))
                    {
                        // A visible picture column after the first column flags the column before
                        // it as a link and hides itself. The picture value is then used only as
                        // the link target.
                        if (col.dataType == Schema.Field.CalDataType.BinaryPicture)
                        {
                            // A picture in the first column has no column before it and stays
                            // visible.
                            if (i > 0)
                            {
                                ((Data.ColumnItem)dataResults.column.items[i - 1]).uniqueCode = "Link";
                                col.hidden = true;
                            }
                        }
                    }
                }

                //table
                dynTable = dynTable + "<table id='dataSet' cellspacing=\"0\" cellpadding=\"2\" border=\"1\"  width=\"100%\">";


                //header
                string html = "";
                // alt is shared across all rows, so striping runs across row boundaries instead of
                // restarting per record.
                int rowIndex = -1;
                bool alt = true;
                // Each row produces its own thead, holding the first visible column's value,
                // followed by one tr per visible column.
                foreach (Data.RowItem row in dataResults.row.items)
                {
                    rowIndex = rowIndex + 1;
                    int colIndex = -1;
                    bool isFirst = true;
                    foreach (Data.ColumnItem column in dataResults.column.items)
                    {
                        colIndex = colIndex + 1;
                        if (!(column.hidden))
                        {
                            // Values come from FormatCellValue. Icon values stay raw HTML, and all
                            // other values are encoded.
                            string value = column.FormatCellValue(row.cell[colIndex].value);
                            // Icon values are not encoded so their markup is rendered.
                            string text = column.dataType == Schema.Field.CalDataType.Icon ? value : Library.Strings.HtmlEncode(value);
                            html = "";
                            // The first visible column's value becomes the heading for this row's
                            // card, spanning both columns. That column is also listed again as a
                            // normal row below.
                            if (isFirst)
                            {
                                html = html + "<thead><tr id=\"section_header\">";
                                html = html + "<th colspan=2 >" + text + "</th>";
                                html = html + "</tr>";
                                html = html + "</thead>\r\n";
                                isFirst = false;
                            }

                            // Striping flips on every caption/value row.
                            alt = !(alt);
                            if (alt)
                            {
                                html = html + "<tr class=\"RowAlt\" >\r\n";
                            }
                            else
                            {
                                html = html + "<tr>";
                            }

                            //column
                            html = html + "<td>" + column.CaptionGroom() + "</td>\r\n";
                            // Values starting with "http" become a link labelled "Link text".
                            if (value.StartsWith("http"))
                            {
                                html += "<td>" + "<a href=\"{link}\"}>Link text</a>".Replace("{link}", Library.Strings.HtmlEncode(value)) + "</td>";
                            }
                            else
                            {
                                // A column flagged as a link wraps its text in an anchor. The href
                                // is the next column's cell, formatted with this column's
                                // FormatCellValue and encoded.
                                if (column.uniqueCode.Length > 0)
                                {
                                    // Number links are right-aligned, like plain number cells.
                                    if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                    {
                                        html += "<td style=\"text-align:right\" >" + ("<a href=\"{link}\"}>" + text + "</a>").Replace("{link}", Library.Strings.HtmlEncode(column.FormatCellValue(row.cell[colIndex + 1].value))) + "</td>";
                                    }
                                    else
                                    {
                                        html += "<td>" + ("<a href=\"{link}\"}>" + text + "</a>").Replace("{link}", Library.Strings.HtmlEncode(column.FormatCellValue(row.cell[colIndex + 1].value))) + "</td>";
                                    }
                                }
                                else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                                {
                                    // Plain numbers are right-aligned and other values use the
                                    // default alignment.
                                    html = html + "<td style=\"text-align:right\">" + text + "</td>";
                                }
                                else
                                {
                                    html = html + "<td>" + text + "</td>";
                                }
                            }

                            // Each caption/value pair is closed and added to the output
                            // immediately.
                            html = html + "</tr>\r\n";
                            dynTable = dynTable + html;
                        }
                    }
                }

                // A result with no rows produces only the empty table element.
                dynTable = dynTable + "</table>";
            }
            catch (Exception e)
            {
                // Errors are rethrown as a plain Exception with only the message, and the original
                // stack trace is lost.
                throw new Exception(e.Message);
            }
        }
    }
}
