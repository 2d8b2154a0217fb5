/*
 * Holds the per-instance state for building Excel output and gives four kinds of helpers: turning
 * name=value override strings into an array literal for script, looking up table style colors,
 * finding the Kendo Excel resource folder and its main HTML page, and copying cache settings from
 * a publish item. The style lookup table is built on the first call to TableStyleResolve and kept
 * in _tableSytles for later calls on the same instance. ProcessHtmlMainGet builds its path from
 * ProcessResourceFolderGet, so both depend on the same resources directory. CacheSet writes only
 * into the shared _cache state, which none of the other shown methods read.
 */
using System;
using System.IO;

namespace galrarix.Library
{
    public partial class KendoExcelLib
    {
        /// <summary>
        /// Core object of the host application, kept alongside the EPPlus (OfficeOpenXml) package,
        /// worksheet and workbook declared below.
        /// </summary>
        private galrarix.Core _core;
        /// <summary>
        /// EPPlus package object; _ws and _wb below hold a worksheet and the workbook as EPPlus
        /// types.
        /// </summary>
        private OfficeOpenXml.ExcelPackage _excel;
        private OfficeOpenXml.ExcelWorksheet _ws;
        private OfficeOpenXml.ExcelWorkbook _wb;
        /// <summary>
        /// Default font and fill records, typed as EPPlus style XML objects.
        /// </summary>
        private OfficeOpenXml.Style.XmlAccess.ExcelFontXml _fontDefault;
        private OfficeOpenXml.Style.XmlAccess.ExcelFillXml _fillDefault;
        private string _usid;

        /// <summary>
        /// Lists of common formats, colors and messages, plus the storage, workbook meta, image,
        /// named range, table, writeback, formula reference and chart lists, each held as its own
        /// typed field.
        /// </summary>
        private ExcelKendoUiCommonFormatList _commonFormat;
        private ExcelKendoUiCommonColorList _commonColor;
        private ExcelKendoUiCommonMessageList _commonMessage;
        private ExcelKendoUiStorageList _storage;
        private ExcelKendoUiWorkbookMetaMain _bookMeta;
        private ExcelKendoUiImageList _images;
        private ExcelKendoUiNamedRangeList _namedRanges;
        private ExcelKendoUiTableList _tables;
        private ExcelKendoUiWritebackList _writebacks;
        private ExcelKendoUiFormulaRefList _formulaRef;
        private ExcelKendoUiChartList _charts;
        /// <summary>
        /// Lazily built lookup table for TableStyleResolve. Each row is { style code, category,
        /// first value, second value }, and rows whose style code is empty form the default group.
        /// It stays null until the first call to TableStyleResolve.
        /// </summary>
        private string[][] _tableSytles;

        #region js calls to library

        /// <summary>
        /// Converts a string array of name=value overrides into a JSON array
        /// of objects: [{ code:"named_range_name", value:"override_value" }, ...]
        /// Items without a name before "=" are skipped.
        /// </summary>
        public string PromptsOverrideNamedRangeJson(string[] overrideNamedRanges)
        {
            // A null or empty array gives the literal text "null", not an empty array, so the
            // script side gets the same value whether there were no items or every item was
            // skipped.
            if (overrideNamedRanges == null || overrideNamedRanges.Length == 0) return "null";

            string json = "";
            foreach (string item in overrideNamedRanges)
            {
                // The whole item starts as the key and the value as empty. Both are only used when
                // an "=" is found past the first character. Each element must be non-null, because
                // IndexOf is called on it directly.
                string key = item;
                string val = "";
                // Only the first "=" splits the item. For "c=d=e" the key is "c" and the value is
                // "d=e". pos is -1 when there is no "=" and 0 for an item like "=x", and both
                // cases fail the pos > 0 test, so the item adds nothing.
                int pos = key.IndexOf("=");
                if (pos > 0)
                {
                    key = key.Substring(0, pos);
                    // The value is cut from the original item, not from the shortened key. An item
                    // like "a=" gives key "a" and an empty value, and it is still emitted.
                    val = item.Substring(pos + 1);

                    // The separator goes before each new entry, after the previous entry's
                    // newline. Two entries come out as "\t\t{...}\n,\t\t{...}\n", and no comma
                    // trails the last one.
                    if (json.Length > 0) json += ",";
                    // Key and value are escaped with Strings.JSONEncode before being put in
                    // quotes. The property names code and value are written without quotes, as in
                    // a JavaScript object literal.
                    json += "\t\t{ code:\"" + Strings.JSONEncode(key) + "\", value:\"" + Strings.JSONEncode(val) + "\" }\n";
                }
            }

            // If every item was skipped, json is still empty and the result is "null" again. For
            // {"a=1","b","c=d=e"} the result is "[" plus entries for a/"1" and c/"d=e", then "]".
            return (json.Length > 0) ? "[\n" + json + "]" : "null";
        }

		/// <summary>
		/// Resolves an Excel table style color from the built-in table style list.
		/// </summary>
		public string TableStyleResolve(string code, string catetory, int index)
		{
			// The table is built once per instance and reused by every later call. The lookup
			// below scans it in order, and the first matching row wins.
			if (_tableSytles == null)
			{
				// Columns are style code, category, then two values chosen by index. For the line
				// category the values are returned as plain text flags (H, V, HV or empty). For
				// the other categories they are six-digit hex colors, and an empty entry means no
				// color. Style codes and categories are matched without regard to case, so rows
				// spelled "Line" are still found.
				_tableSytles = new string[][]
				{
					new string[] { "", "border", "FFFFFF", "000000" },
					new string[] { "", "header", "FFFFFF", "000000" },
					new string[] { "", "line", "", "" },
					new string[] { "", "row1", "FFFFFF", "000000" },
					new string[] { "", "row2", "FFFFFF", "000000" },
					new string[] { "", "total", "FFFFFF", "000000" },

					new string[] { "DARK1", "border", "FFFFFF", "" },
					new string[] { "DARK1", "header", "000000", "FFFFFF" },
					new string[] { "DARK1", "line", "H", "" },
					new string[] { "DARK1", "row1", "404040", "FFFFFF" },
					new string[] { "DARK1", "row2", "737373", "FFFFFF" },
					new string[] { "DARK1", "total", "000000", "FFFFFF" },

					new string[] { "DARK10", "border", "000000", "" },
					new string[] { "DARK10", "header", "FFC000", "FFFFFF" },
					new string[] { "DARK10", "line", "H", "" },
					new string[] { "DARK10", "row1", "DBDBDB", "000000" },
					new string[] { "DARK10", "row2", "EDEDED", "000000" },
					new string[] { "DARK10", "total", "EDEDED", "000000" },

					new string[] { "DARK11", "border", "000000", "" },
					new string[] { "DARK11", "header", "70AD47", "FFFFFF" },
					new string[] { "DARK11", "line", "H", "" },
					new string[] { "DARK11", "row1", "BDD7EE", "000000" },
					new string[] { "DARK11", "row2", "DDEBF7", "000000" },
					new string[] { "DARK11", "total", "DDEBF7", "000000" },

					new string[] { "DARK2", "border", "FFFFFF", "" },
					new string[] { "DARK2", "header", "000000", "FFFFFF" },
					new string[] { "DARK2", "line", "H", "" },
					new string[] { "DARK2", "row1", "305496", "FFFFFF" },
					new string[] { "DARK2", "row2", "4472C4", "FFFFFF" },
					new string[] { "DARK2", "total", "203764", "FFFFFF" },

					new string[] { "DARK3", "border", "FFFFFF", "" },
					new string[] { "DARK3", "header", "000000", "FFFFFF" },
					new string[] { "DARK3", "line", "H", "" },
					new string[] { "DARK3", "row1", "C65911", "FFFFFF" },
					new string[] { "DARK3", "row2", "ED7D31", "FFFFFF" },
					new string[] { "DARK3", "total", "833C0C", "FFFFFF" },

					new string[] { "DARK4", "border", "FFFFFF", "" },
					new string[] { "DARK4", "header", "000000", "FFFFFF" },
					new string[] { "DARK4", "line", "H", "" },
					new string[] { "DARK4", "row1", "7B7B7B", "FFFFFF" },
					new string[] { "DARK4", "row2", "A5A5A5", "FFFFFF" },
					new string[] { "DARK4", "total", "525252", "FFFFFF" },

					new string[] { "DARK5", "border", "FFFFFF", "" },
					new string[] { "DARK5", "header", "000000", "FFFFFF" },
					new string[] { "DARK5", "line", "H", "" },
					new string[] { "DARK5", "row1", "BF8F00", "FFFFFF" },
					new string[] { "DARK5", "row2", "FFC000", "FFFFFF" },
					new string[] { "DARK5", "total", "806000", "FFFFFF" },

					new string[] { "DARK6", "border", "FFFFFF", "" },
					new string[] { "DARK6", "header", "000000", "FFFFFF" },
					new string[] { "DARK6", "line", "H", "" },
					new string[] { "DARK6", "row1", "2F75B5", "FFFFFF" },
					new string[] { "DARK6", "row2", "5B9BD5", "FFFFFF" },
					new string[] { "DARK6", "total", "1F4E78", "FFFFFF" },

					new string[] { "DARK7", "border", "FFFFFF", "" },
					new string[] { "DARK7", "header", "000000", "FFFFFF" },
					new string[] { "DARK7", "line", "H", "" },
					new string[] { "DARK7", "row1", "2F75B5", "FFFFFF" },
					new string[] { "DARK7", "row2", "70AD47", "FFFFFF" },
					new string[] { "DARK7", "total", "375623", "FFFFFF" },

					new string[] { "DARK8", "border", "000000", "" },
					new string[] { "DARK8", "header", "000000", "FFFFFF" },
					new string[] { "DARK8", "line", "H", "" },
					new string[] { "DARK8", "row1", "548235", "FFFFFF" },
					new string[] { "DARK8", "row2", "D9D9D9", "000000" },
					new string[] { "DARK8", "total", "D9D9D9", "000000" },

					new string[] { "DARK9", "border", "000000", "" },
					new string[] { "DARK9", "header", "ED7D31", "FFFFFF" },
					new string[] { "DARK9", "line", "H", "" },
					new string[] { "DARK9", "row1", "B4C6E7", "000000" },
					new string[] { "DARK9", "row2", "D9E1F2", "000000" },
					new string[] { "DARK9", "total", "D9E1F2", "000000" },

					new string[] { "LIGHT1", "border", "000000", "" },
					new string[] { "LIGHT1", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT1", "line", "H", "" },
					new string[] { "LIGHT1", "row1", "D9D9D9", "000000" },
					new string[] { "LIGHT1", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT1", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT10", "border", "ED7D31", "ED7D31" },
					new string[] { "LIGHT10", "header", "ED7D31", "FFFFFF" },
					new string[] { "LIGHT10", "line", "H", "HV" },
					new string[] { "LIGHT10", "row1", "FFFFFF", "000000" },
					new string[] { "LIGHT10", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT10", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT11", "border", "A5A5A5", "A5A5A5" },
					new string[] { "LIGHT11", "header", "A5A5A5", "FFFFFF" },
					new string[] { "LIGHT11", "line", "H", "HV" },
					new string[] { "LIGHT11", "row1", "FFFFFF", "000000" },
					new string[] { "LIGHT11", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT11", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT12", "border", "FFC000", "FFC000" },
					new string[] { "LIGHT12", "header", "FFC000", "FFFFFF" },
					new string[] { "LIGHT12", "line", "H", "HV" },
					new string[] { "LIGHT12", "row1", "FFFFFF", "000000" },
					new string[] { "LIGHT12", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT12", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT13", "border", "5B9BD5", "5B9BD5" },
					new string[] { "LIGHT13", "header", "5B9BD5", "FFFFFF" },
					new string[] { "LIGHT13", "line", "H", "HV" },
					new string[] { "LIGHT13", "row1", "FFFFFF", "000000" },
					new string[] { "LIGHT13", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT13", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT14", "border", "70AD47", "70AD47" },
					new string[] { "LIGHT14", "header", "70AD47", "FFFFFF" },
					new string[] { "LIGHT14", "line", "H", "HV" },
					new string[] { "LIGHT14", "row1", "FFFFFF", "000000" },
					new string[] { "LIGHT14", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT14", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT15", "border", "000000", "000000" },
					new string[] { "LIGHT15", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT15", "line", "HV", "HV" },
					new string[] { "LIGHT15", "row1", "D9D9D9", "000000" },
					new string[] { "LIGHT15", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT15", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT16", "border", "4472C4", "4472C4" },
					new string[] { "LIGHT16", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT16", "line", "HV", "HV" },
					new string[] { "LIGHT16", "row1", "D9E1F2", "000000" },
					new string[] { "LIGHT16", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT16", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT17", "border", "ED7D31", "ED7D31" },
					new string[] { "LIGHT17", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT17", "line", "HV", "HV" },
					new string[] { "LIGHT17", "row1", "FCE4D6", "000000" },
					new string[] { "LIGHT17", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT17", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT18", "border", "EDEDED", "EDEDED" },
					new string[] { "LIGHT18", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT18", "line", "HV", "HV" },
					new string[] { "LIGHT18", "row1", "EDEDED", "000000" },
					new string[] { "LIGHT18", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT18", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT19", "border", "FFC000", "FFC000" },
					new string[] { "LIGHT19", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT19", "line", "HV", "HV" },
					new string[] { "LIGHT19", "row1", "FFF2CC", "000000" },
					new string[] { "LIGHT19", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT19", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT2", "border", "3083D3", "" },
					new string[] { "LIGHT2", "header", "FFFFFF", "3083D3" },
					new string[] { "LIGHT2", "Line", "H", "" },
					new string[] { "LIGHT2", "row1", "D9E1F2", "3083D3" },
					new string[] { "LIGHT2", "row2", "FFFFFF", "3083D3" },
					new string[] { "LIGHT2", "total", "FFFFFF", "3083D3" },

					new string[] { "LIGHT20", "border", "5B9BD5", "5B9BD5" },
					new string[] { "LIGHT20", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT20", "line", "HV", "HV" },
					new string[] { "LIGHT20", "row1", "DDEBF7", "000000" },
					new string[] { "LIGHT20", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT20", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT21", "border", "E2EFDA", "E2EFDA" },
					new string[] { "LIGHT21", "header", "FFFFFF", "000000" },
					new string[] { "LIGHT21", "line", "HV", "HV" },
					new string[] { "LIGHT21", "row1", "E2EFDA", "000000" },
					new string[] { "LIGHT21", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT21", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT3", "border", "C65911", "" },
					new string[] { "LIGHT3", "header", "FFFFFF", "C65911" },
					new string[] { "LIGHT3", "Line", "H", "" },
					new string[] { "LIGHT3", "row1", "FCE4D6", "C65911" },
					new string[] { "LIGHT3", "row2", "FFFFFF", "C65911" },
					new string[] { "LIGHT3", "total", "FFFFFF", "C65911" },

					new string[] { "LIGHT4", "border", "7B7B7B", "" },
					new string[] { "LIGHT4", "header", "FFFFFF", "7B7B7B" },
					new string[] { "LIGHT4", "Line", "H", "" },
					new string[] { "LIGHT4", "row1", "EDEDED", "7B7B7B" },
					new string[] { "LIGHT4", "row2", "FFFFFF", "7B7B7B" },
					new string[] { "LIGHT4", "total", "FFFFFF", "7B7B7B" },

					new string[] { "LIGHT5", "border", "BF8F00", "" },
					new string[] { "LIGHT5", "header", "FFFFFF", "BF8F00" },
					new string[] { "LIGHT5", "Line", "H", "" },
					new string[] { "LIGHT5", "row1", "FFF2CC", "BF8F00" },
					new string[] { "LIGHT5", "row2", "FFFFFF", "BF8F00" },
					new string[] { "LIGHT5", "total", "FFFFFF", "BF8F00" },

					new string[] { "LIGHT6", "border", "2F75B5", "" },
					new string[] { "LIGHT6", "header", "FFFFFF", "2F75B5" },
					new string[] { "LIGHT6", "Line", "H", "" },
					new string[] { "LIGHT6", "row1", "DDEBF7", "2F75B5" },
					new string[] { "LIGHT6", "row2", "FFFFFF", "2F75B5" },
					new string[] { "LIGHT6", "total", "FFFFFF", "2F75B5" },

					new string[] { "LIGHT7", "border", "548278", "" },
					new string[] { "LIGHT7", "header", "FFFFFF", "548278" },
					new string[] { "LIGHT7", "line", "H", "" },
					new string[] { "LIGHT7", "row1", "E2EFDA", "548278" },
					new string[] { "LIGHT7", "row2", "FFFFFF", "548278" },
					new string[] { "LIGHT7", "total", "FFFFFF", "548278" },

					new string[] { "LIGHT8", "border", "000000", "000000" },
					new string[] { "LIGHT8", "header", "000000", "FFFFFF" },
					new string[] { "LIGHT8", "line", "H", "HV" },
					new string[] { "LIGHT8", "row1", "FFFFFF", "000000" },
					new string[] { "LIGHT8", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT8", "total", "FFFFFF", "000000" },

					new string[] { "LIGHT9", "border", "4472C4", "4472C4" },
					new string[] { "LIGHT9", "header", "4472C4", "FFFFFF" },
					new string[] { "LIGHT9", "line", "H", "HV" },
					new string[] { "LIGHT9", "row1", "FFFFFF", "000000" },
					new string[] { "LIGHT9", "row2", "FFFFFF", "000000" },
					new string[] { "LIGHT9", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM1", "border", "000000", "000000" },
					new string[] { "MEDIUM1", "header", "000000", "FFFFFF" },
					new string[] { "MEDIUM1", "line", "H", "V" },
					new string[] { "MEDIUM1", "row1", "D9D9D9", "000000" },
					new string[] { "MEDIUM1", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM1", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM10", "border", "FFFFFF", "FFFFFF" },
					new string[] { "MEDIUM10", "header", "ED7D31", "FFFFFF" },
					new string[] { "MEDIUM10", "line", "HV", "" },
					new string[] { "MEDIUM10", "row1", "F8CBAD", "000000" },
					new string[] { "MEDIUM10", "row2", "FCE4D6", "000000" },
					new string[] { "MEDIUM10", "total", "ED7D31", "FFFFFF" },

					new string[] { "MEDIUM11", "border", "FFFFFF", "FFFFFF" },
					new string[] { "MEDIUM11", "header", "A5A5A5", "FFFFFF" },
					new string[] { "MEDIUM11", "line", "HV", "" },
					new string[] { "MEDIUM11", "row1", "DBDBDB", "000000" },
					new string[] { "MEDIUM11", "row2", "EDEDED", "000000" },
					new string[] { "MEDIUM11", "total", "A5A5A5", "FFFFFF" },

					new string[] { "MEDIUM12", "border", "FFFFFF", "FFFFFF" },
					new string[] { "MEDIUM12", "header", "FFC000", "FFFFFF" },
					new string[] { "MEDIUM12", "line", "HV", "" },
					new string[] { "MEDIUM12", "row1", "FFE699", "000000" },
					new string[] { "MEDIUM12", "row2", "FFF2CC", "000000" },
					new string[] { "MEDIUM12", "total", "FFC000", "FFFFFF" },

					new string[] { "MEDIUM13", "border", "FFFFFF", "FFFFFF" },
					new string[] { "MEDIUM13", "header", "5B9BD5", "FFFFFF" },
					new string[] { "MEDIUM13", "line", "HV", "" },
					new string[] { "MEDIUM13", "row1", "BDD7EE", "000000" },
					new string[] { "MEDIUM13", "row2", "DDEBF7", "000000" },
					new string[] { "MEDIUM13", "total", "5B9BD5", "FFFFFF" },

					new string[] { "MEDIUM14", "border", "FFFFFF", "FFFFFF" },
					new string[] { "MEDIUM14", "header", "70AD47", "FFFFFF" },
					new string[] { "MEDIUM14", "line", "HV", "" },
					new string[] { "MEDIUM14", "row1", "C6E0B4", "000000" },
					new string[] { "MEDIUM14", "row2", "E2EFDA", "000000" },
					new string[] { "MEDIUM14", "total", "70AD47", "FFFFFF" },

					new string[] { "MEDIUM15", "border", "000000", "000000" },
					new string[] { "MEDIUM15", "header", "000000", "FFFFFF" },
					new string[] { "MEDIUM15", "line", "HV", "HV" },
					new string[] { "MEDIUM15", "row1", "D9D9D9", "000000" },
					new string[] { "MEDIUM15", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM15", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM16", "border", "000000", "" },
					new string[] { "MEDIUM16", "header", "4472C4", "FFFFFF" },
					new string[] { "MEDIUM16", "line", "H", "" },
					new string[] { "MEDIUM16", "row1", "D9D9D9", "000000" },
					new string[] { "MEDIUM16", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM16", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM17", "border", "000000", "" },
					new string[] { "MEDIUM17", "header", "ED7D31", "FFFFFF" },
					new string[] { "MEDIUM17", "line", "H", "" },
					new string[] { "MEDIUM17", "row1", "D9D9D9", "000000" },
					new string[] { "MEDIUM17", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM17", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM18", "border", "000000", "" },
					new string[] { "MEDIUM18", "header", "A5A5A5", "FFFFFF" },
					new string[] { "MEDIUM18", "line", "H", "" },
					new string[] { "MEDIUM18", "row1", "D9D9D9", "000000" },
					new string[] { "MEDIUM18", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM18", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM19", "border", "000000", "" },
					new string[] { "MEDIUM19", "header", "FFC000", "FFFFFF" },
					new string[] { "MEDIUM19", "line", "H", "" },
					new string[] { "MEDIUM19", "row1", "D9D9D9", "000000" },
					new string[] { "MEDIUM19", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM19", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM2", "border", "4472C4", "4472C4" },
					new string[] { "MEDIUM2", "header", "4472C4", "FFFFFF" },
					new string[] { "MEDIUM2", "line", "H", "V" },
					new string[] { "MEDIUM2", "row1", "D9E1F2", "000000" },
					new string[] { "MEDIUM2", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM2", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM20", "border", "000000", "" },
					new string[] { "MEDIUM20", "header", "5B9BD5", "FFFFFF" },
					new string[] { "MEDIUM20", "line", "H", "" },
					new string[] { "MEDIUM20", "row1", "D9D9D9", "000000" },
					new string[] { "MEDIUM20", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM20", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM21", "border", "000000", "" },
					new string[] { "MEDIUM21", "header", "70AD47", "FFFFFF" },
					new string[] { "MEDIUM21", "line", "H", "" },
					new string[] { "MEDIUM21", "row1", "C6E0B4", "000000" },
					new string[] { "MEDIUM21", "row2", "70AD47", "000000" },
					new string[] { "MEDIUM21", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM22", "border", "000000", "000000" },
					new string[] { "MEDIUM22", "header", "D9D9D9", "000000" },
					new string[] { "MEDIUM22", "line", "HV", "HV" },
					new string[] { "MEDIUM22", "row1", "A6A6A6", "000000" },
					new string[] { "MEDIUM22", "row2", "D9D9D9", "000000" },
					new string[] { "MEDIUM22", "total", "D9D9D9", "000000" },

					new string[] { "MEDIUM23", "border", "4472C4", "" },
					new string[] { "MEDIUM23", "header", "D9E1F2", "000000" },
					new string[] { "MEDIUM23", "line", "HV", "HV" },
					new string[] { "MEDIUM23", "row1", "B4C6E7", "000000" },
					new string[] { "MEDIUM23", "row2", "D9E1F2", "000000" },
					new string[] { "MEDIUM23", "total", "D9E1F2", "000000" },

					new string[] { "MEDIUM24", "border", "ED7D31", "" },
					new string[] { "MEDIUM24", "header", "FCE4D6", "000000" },
					new string[] { "MEDIUM24", "line", "HV", "HV" },
					new string[] { "MEDIUM24", "row1", "F8CBAD", "000000" },
					new string[] { "MEDIUM24", "row2", "FCE4D6", "000000" },
					new string[] { "MEDIUM24", "total", "FCE4D6", "000000" },

					new string[] { "MEDIUM25", "border", "A5A5A5", "" },
					new string[] { "MEDIUM25", "header", "EDEDED", "000000" },
					new string[] { "MEDIUM25", "line", "HV", "HV" },
					new string[] { "MEDIUM25", "row1", "DBDBDB", "000000" },
					new string[] { "MEDIUM25", "row2", "EDEDED", "000000" },
					new string[] { "MEDIUM25", "total", "EDEDED", "000000" },

					new string[] { "MEDIUM26", "border", "FFC000", "" },
					new string[] { "MEDIUM26", "header", "FFF2CC", "000000" },
					new string[] { "MEDIUM26", "line", "HV", "HV" },
					new string[] { "MEDIUM26", "row1", "FFE699", "000000" },
					new string[] { "MEDIUM26", "row2", "FFF2CC", "000000" },
					new string[] { "MEDIUM26", "total", "FFF2CC", "000000" },

					new string[] { "MEDIUM27", "border", "5B9BD5", "" },
					new string[] { "MEDIUM27", "header", "DDEBF7", "000000" },
					new string[] { "MEDIUM27", "line", "HV", "HV" },
					new string[] { "MEDIUM27", "row1", "BDD7EE", "000000" },
					new string[] { "MEDIUM27", "row2", "DDEBF7", "000000" },
					new string[] { "MEDIUM27", "total", "DDEBF7", "000000" },

					new string[] { "MEDIUM28", "border", "E2EFDA", "" },
					new string[] { "MEDIUM28", "header", "E2EFDA", "000000" },
					new string[] { "MEDIUM28", "line", "HV", "HV" },
					new string[] { "MEDIUM28", "row1", "C6E0B4", "000000" },
					new string[] { "MEDIUM28", "row2", "E2EFDA", "000000" },
					new string[] { "MEDIUM28", "total", "E2EFDA", "000000" },

					new string[] { "MEDIUM3", "border", "ED7D31", "ED7D31" },
					new string[] { "MEDIUM3", "header", "ED7D31", "FFFFFF" },
					new string[] { "MEDIUM3", "line", "H", "V" },
					new string[] { "MEDIUM3", "row1", "FCE4D6", "000000" },
					new string[] { "MEDIUM3", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM3", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM4", "border", "A5A5A5", "A5A5A5" },
					new string[] { "MEDIUM4", "header", "A5A5A5", "FFFFFF" },
					new string[] { "MEDIUM4", "line", "H", "V" },
					new string[] { "MEDIUM4", "row1", "EDEDED", "000000" },
					new string[] { "MEDIUM4", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM4", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM5", "border", "FFC000", "FFC000" },
					new string[] { "MEDIUM5", "header", "FFC000", "FFFFFF" },
					new string[] { "MEDIUM5", "line", "H", "V" },
					new string[] { "MEDIUM5", "row1", "FFF2CC", "000000" },
					new string[] { "MEDIUM5", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM5", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM6", "border", "5B9BD5", "5B9BD5" },
					new string[] { "MEDIUM6", "header", "5B9BD5", "FFFFFF" },
					new string[] { "MEDIUM6", "line", "H", "V" },
					new string[] { "MEDIUM6", "row1", "DDEBF7", "000000" },
					new string[] { "MEDIUM6", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM6", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM7", "border", "70AD47", "70AD47" },
					new string[] { "MEDIUM7", "header", "70AD47", "FFFFFF" },
					new string[] { "MEDIUM7", "line", "H", "V" },
					new string[] { "MEDIUM7", "row1", "E2EFDA", "000000" },
					new string[] { "MEDIUM7", "row2", "FFFFFF", "000000" },
					new string[] { "MEDIUM7", "total", "FFFFFF", "000000" },

					new string[] { "MEDIUM8", "border", "FFFFFF", "FFFFFF" },
					new string[] { "MEDIUM8", "header", "000000", "FFFFFF" },
					new string[] { "MEDIUM8", "line", "HV", "" },
					new string[] { "MEDIUM8", "row1", "A6A6A6", "000000" },
					new string[] { "MEDIUM8", "row2", "D9D9D9", "000000" },
					new string[] { "MEDIUM8", "total", "000000", "FFFFFF" },

					new string[] { "MEDIUM9", "border", "FFFFFF", "FFFFFF" },
					new string[] { "MEDIUM9", "header", "4472C4", "FFFFFF" },
					new string[] { "MEDIUM9", "line", "HV", "" },
					new string[] { "MEDIUM9", "row1", "B4C6E7", "000000" },
					new string[] { "MEDIUM9", "row2", "D9E1F2", "000000" },
					new string[] { "MEDIUM9", "total", "4472C4", "FFFFFF" }
				};
			}

			// First pass looks for the exact style code and category, ignoring case. A null code
			// matches no row here, because Equals with a null argument returns false, so it drops
			// through to the default group.
			foreach (string[] ss in _tableSytles)
				if (ss[0].Equals(code, StringComparison.OrdinalIgnoreCase) == true && ss[1].Equals(catetory, StringComparison.OrdinalIgnoreCase) == true)
				{
					// index picks column 1 + index: 1 picks the first value and 2 the second. Line
					// values are returned raw, so ("MEDIUM9","line",1) gives "HV" and
					// ("MEDIUM9","line",2) gives "".
					if (catetory.Equals("line", StringComparison.OrdinalIgnoreCase) == true) return ss[1 + index];
					// An empty color entry yields an empty string with no "#". For example,
					// ("DARK1","border",2) returns "".
					if (ss[1 + index].Length == 0) return "";
					// Color entries get a leading "#". For example, ("medium9","row1",1) matches
					// MEDIUM9/row1 and returns "#B4C6E7".
					return "#" + ss[1 + index];
				}

			// When the style code is unknown, the lookup retries against the default group, whose
			// rows have an empty style code.
			code = "";

			// Second pass over the default rows, using the same rules as the first.
			// ("UNKNOWN","header",2) finds the default header row and returns "#000000".
			// ("UNKNOWN","line",1) returns "" because the default line row has empty values.
			foreach (string[] ss in _tableSytles)
				if (ss[0].Equals(code, StringComparison.OrdinalIgnoreCase) == true && ss[1].Equals(catetory, StringComparison.OrdinalIgnoreCase) == true)
				{
					if (catetory.Equals("line", StringComparison.OrdinalIgnoreCase) == true) return ss[1 + index];
					if (ss[1 + index].Length == 0) return "";
					return "#" + ss[1 + index];
				}

			// Reached only when the category matches no row in either pass, for example "row3".
			// This test is case-sensitive, unlike the lookups above. catetory must not be null
			// here, since Equals is called on it.
			if (catetory.Equals("header") == true || catetory.StartsWith("row") == true)
			{
				// For a row-like category with no table entry, index 1 gives white "#FFFFFF" and
				// any other index gives black "#000000". So ("DARK1","row3",1) returns "#FFFFFF"
				// and ("DARK1","row3",2) returns "#000000".
				if (index == 1) return "#FFFFFF";
				return "#000000";
			}

			// Any other unmatched category, such as "footer", gets an empty string, meaning no
			// value.
			return "";
		}

		/// <summary>
		/// Returns the folder that contains the Kendo Excel resources.
		/// </summary>
		public string ProcessResourceFolderGet()
		{
			// Appends the Kendo Excel subfolder to the configured resources directory using
			// backslash separators. It keeps a trailing backslash so callers can add a relative
			// file name directly, as ProcessHtmlMainGet does with "html\\main.html".
			return galrarix.Core.environment.directory.resources + "\\apps\\kendo-excel\\";
		}

		/// <summary>
		/// Returns the HTML main contents from the file.
		/// </summary>
		public string ProcessHtmlMainGet()
		{
			// Reads the whole file on every call and caches nothing. File.ReadAllText throws if
			// the folder or file is missing, and the exception is not caught here.
			return System.IO.File.ReadAllText(ProcessResourceFolderGet() + "html\\main.html");
		}

		/// <summary>
		/// Copies cache settings from a publish item into the shared _cache state. Caching stays on
		/// only if it is enabled on the item and at least one refresh interval part is positive.
		/// </summary>
		public void CacheSet(galrarix.Query.Publish.Item pubi)
        {
			// The item's unique code is copied whether or not caching is enabled.
			_cache.code = pubi.codeUnique; 
			// When the item has caching off, the refresh intervals and security mode below are not
			// copied, so _cache keeps whatever values it held before.
			_cache.enabled = pubi.cache.enabled;
			// Intervals and security mode are copied only for an enabled item, so they match the
			// item whose code was just set.
			if(_cache.enabled) {
				_cache.refreshDays = pubi.cache.refreshDays;
				_cache.refreshHours = pubi.cache.refreshHours;
				_cache.refreshMinutes = pubi.cache.refreshMinutes;
				_cache.refreshSeconds = pubi.cache.refreshSeconds;
				_cache.securityMode = pubi.cache.securityMode;

				// Caching is re-derived from the copied intervals. With days, hours, minutes and
				// seconds all 0 it is switched off even though the item asked for it. For example,
				// refreshMinutes = 5 with the others 0 keeps it on.
				if(_cache.refreshDays > 0 || _cache.refreshHours > 0 || _cache.refreshMinutes > 0 || _cache.refreshSeconds > 0) {
					_cache.enabled = true;
				}
				else _cache.enabled = false;
			}
		}
		#endregion
	}
}
