/*
 * Turns a workbook file into a browser page by filling placeholders in a page template with script
 * and JSON that describe the workbook. ProcessWebPage is the entry point. It reads viewer and
 * download options, then calls BookOpen. BookOpen resets all per-book state, opens the package,
 * and then runs StorageLoad, NamedRangeLoad and LockLoad in that order; LockLoad relies on the
 * named ranges already being loaded. After that, the JSON builders read the shared fields and
 * their output is spliced into the templates. XmlFileGet and the colour and border helpers read
 * the file name, password and theme offset that BookOpen leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Style.XmlAccess;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using galrarix;
using galrarix.XLAddin.Types;

namespace galrarix.Library {
  public partial class KendoExcelLib {

    #region external

    // The following is only the entry point and the resulting Java Script object output. All else is internal functions and file IO operations.

    public string ProcessWebPage(Guid userSessionId, string usid, Core core, string serviceUrl, string filename, string mainHtml, string uniqueCode, string title, string options) {
      // Session, user and core references are kept in fields so that the later loaders and JSON
      // builders can use them without being passed them again.
      _userSessionId = userSessionId;
      _usid = usid;
      _core = core;
      _urlBase = galrarix.Query.Library.Publish.UrlBase(serviceUrl);
      // Cuts the base URL just after the first "Rest/" segment; for example, "base/Rest/svc/x"
      // becomes "base/Rest/". The check is case-sensitive, so both spellings are tested. Any other
      // URL is kept as returned.
      if (_urlBase.Contains("Rest/")) {
        _urlBase = _urlBase.Substring(0, _urlBase.IndexOf("Rest/") + "Rest/".Length);
      } else if (_urlBase.Contains("rest/")) {
        _urlBase = _urlBase.Substring(0, _urlBase.IndexOf("rest/") + "rest/".Length);
      }

      // The template scripts come from the install folder. A missing folder or a missing file
      // returns null rather than "", so callers can tell a broken install apart from a workbook
      // that would not open.
      string resourceFolder = ProcessResourceFolderGet();
      if (!Files.FolderExists(resourceFolder)) {
        // check installation
        galrarix.Debug.Log.EventLog(EventLogEntryType.Warning, "ProcessWebPage resource folder is missing meaning a broken install\r\n" + resourceFolder);
        return null;
      }
      if (!File.Exists(resourceFolder + @"js\main.js")) {
        // check installation
        galrarix.Debug.Log.EventLog(EventLogEntryType.Warning, "ProcessWebPage resource file is missing meaning a broken install\r\n" + resourceFolder + @"js\main.js");
        return null;
      }
      if (!File.Exists(resourceFolder + @"js\include-section.js")) {
        // check installation
        galrarix.Debug.Log.EventLog(EventLogEntryType.Warning, "ProcessWebPage resource file is missing meaning a broken install\r\n" + resourceFolder + @"js\include-section.js");
        return null;
      }

      string mainJS = File.ReadAllText(resourceFolder + @"js\main.js");
      string includeSectionJS = File.ReadAllText(resourceFolder + @"js\include-section.js");

      // Options are parsed only when the string is non-empty and contains "["; otherwise _options
      // keeps whatever values it already held.
      if (!String.IsNullOrEmpty(options) && options.Contains("[")) {
        // webpage excel specific options
        galrarix.Query.Publish.Excel optionsObj = new Query.Publish.Excel();
        optionsObj.options = options;

        // excel viewing specific
        _options.sheetsBar = optionsObj.OptionsGet("SheetsBar", true);
        _options.sheetAllowRemove = optionsObj.OptionsGet("SheetRemove", false);
        _options.formulaBar = optionsObj.OptionsGet("FormulaBar", true);
        _options.nameManager = optionsObj.OptionsGet("NameManager", true);
        _options.toolBar = optionsObj.OptionsGet("ToolBar", true);
        _options.rowsAndColumns = optionsObj.OptionsGet("RowsAndColumns", true);
        _options.showRecalc = optionsObj.OptionsGet("Recalulate", true);
        _options.tableFilters = optionsObj.OptionsGet("TableFilters", false);
        _options.listFilters = optionsObj.OptionsGet("ListFilters", false);
        _options.recalcOnLoad = optionsObj.OptionsGet("RecalcOnLoad", true);
        _options.recalcRowEdit = optionsObj.OptionsGet("RecalcRowEdit", false);
        // One "Lock" option is read three ways: "1" locks formulas, "2" is report mode and "9"
        // locks everything. Any other value leaves all three flags false.
        _options.lockFormula = optionsObj.OptionsGet("Lock", "0").Equals("1");
        _options.lockEverything = optionsObj.OptionsGet("Lock", "0").Equals("9");   // lock everything this is only an option not a feature
        _options.lockReport = optionsObj.OptionsGet("Lock", "0").Equals("2");   // use formula location to unlock fields
        _options.lockAllowSelect = Data.IsYes(optionsObj.OptionsGet("LockAllowCellSelect", "N"));   // allows selection to reveal formula contents
        _options.sheetActive = optionsObj.OptionsGet("ActiveSheet", "");

        // overrides
        if (_options.lockEverything) {
          _options.lockFormula = true;
        }
        if (_options.lockReport) {
          _options.lockFormula = true;
        }

        // functional features
        _options.downloadFilename = optionsObj.OptionsGet("DownFilename", "");
        // With no download name given, the unique code is used with dots turned into underscores;
        // "sales.q1" becomes "sales_q1". Extension text is then removed, so "book.xlsx" becomes
        // "book".
        if (_options.downloadFilename.Length == 0) {
          _options.downloadFilename = uniqueCode.Replace(".", "_");
        }
        _options.downloadFilename = _options.downloadFilename.Replace(".xlsx", "").Replace(".xls", "").Replace(".xlsm", "").Replace(".pdf", "");
        _options.downloadExcel = optionsObj.OptionsGet("DownExcel", true);
        _options.downloadDetachFormulas = optionsObj.OptionsGet("DownDetachFormula", false);
        _options.downloadPdf = optionsObj.OptionsGet("DownPdf", true);
        _options.downloadLandscape = optionsObj.OptionsGet("DownLandscape", true);
        _options.downloadGridlines = optionsObj.OptionsGet("DownGridLines", false);
        _options.downloadUnicode = optionsObj.OptionsGet("DownUnicode", true);
        _options.downloadTitle = optionsObj.OptionsGet("DownTitle", "");
        if (_options.downloadTitle.Length == 0) {
          _options.downloadTitle = title;
        }
        _options.downloadFitToPage = optionsObj.OptionsGet("DownFitToPage", true);
        _options.downloadPageSize = optionsObj.OptionsGet("DownPageSize", "A3");
        _options.downloadMargins = Data.ValDouble(optionsObj.OptionsGet("DownMargins", "0.8"));
        // The PDF output area is chosen from the "DownOutputArea" code: 1 is active sheet, 2 is
        // selection, 3 is print area only and 9 is PDF. Any other code falls back to "Everything".
        // The text must match the enum item names it is later matched against.
        _options.downloadOutputAreaPdf = "Everything";    // this needs to match OuputArea enu item name property
        if (optionsObj.OptionsGet("DownOutputArea", "0").Equals("1")) {
          _options.downloadOutputAreaPdf = "ActiveSheet";
        } else if (optionsObj.OptionsGet("DownOutputArea", "0").Equals("2")) {
          _options.downloadOutputAreaPdf = "Selection";
        } else if (optionsObj.OptionsGet("DownOutputArea", "0").Equals("3")) {
          _options.downloadOutputAreaPdf = "PrintAreaOnly";
        } else if (optionsObj.OptionsGet("DownOutputArea", "0").Equals("9")) {
          _options.downloadOutputAreaPdf = "PDF";
        }
        _options.downloadOutputAreaXL = "Everything";    // this needs to match OuputArea enu item name property
        if (optionsObj.OptionsGet("DownOutputAreaXL", "0").Equals("1")) {
          _options.downloadOutputAreaXL = "ActiveSheet";
        }
        // Author and subject are filled only when they are still empty, so values already on
        // _options are kept.
        if (String.IsNullOrEmpty(_options.downloadAuthor)) {
          _options.downloadAuthor = "Jalranex";
        }
        if (String.IsNullOrEmpty(_options.downloadSubject)) {
          _options.downloadSubject = uniqueCode;
        }
      }

      // A failed open returns "" (unlike the null from the install checks). BookOpen also fills
      // every field that the JSON builders below read, so it must run first.
      if (!BookOpen(filename, "", uniqueCode)) {
        return "";
      }

      // The sheets JSON is built before the meta JSON, which reads _cache.
      string sheetsObj = SheetsToJson();

      // post work
      includeSectionJS = includeSectionJS.Replace("/*_preCalcJavaScript*/", BookJavaScriptPreCalc());

      includeSectionJS = includeSectionJS.Replace("/*_wbMetaObj*/", _bookMeta.ToJson(_options, StorageToJson(), ImagesToJson(), _cache));
      includeSectionJS = includeSectionJS.Replace("/*_sheetsObj*/", sheetsObj);

      includeSectionJS = includeSectionJS.Replace("/*_calcPostJavaScript*/", BookJavaScriptCalcPost());

      // The base URL is JSON-encoded before insertion so that quotes or backslashes cannot break
      // the script literal.
      mainJS = mainJS.Replace("/*_urlBase*/", Library.Strings.JSONEncode(_urlBase));
      mainJS = mainJS.Replace("/*_includeSection*/", includeSectionJS);
      mainHtml = mainHtml.Replace("/*_mainJS*/", mainJS);

      return mainHtml;
    }

    #endregion // external

    #region utility

    /// <summary>
    /// Scales a size by 8 and truncates toward zero; 2.5 gives 20 and 1.99 gives 15.
    /// </summary>
    public int PixelScale(double value) {
      return (int)(value * 8);
    }

    /// <summary>
    /// Builds a script Date constructor expression. The month is reduced by one because script Date
    /// months count from zero, so month 3 is written as 2. A value at exactly midnight leaves out
    /// the time arguments.
    /// </summary>
    public string JSONDate(DateTime dt) {
      if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0) {
        return "new Date(" + dt.Year.ToString() + "," + (dt.Month - 1).ToString() + "," + dt.Day.ToString() + ")";
      } else {
        return "new Date(" + dt.Year.ToString() + "," + (dt.Month - 1).ToString() + "," + dt.Day.ToString() + "," + dt.Hour.ToString() + "," + dt.Minute.ToString() + "," + dt.Second.ToString() + ")";
      }
    }

    /// <summary>
    /// Appends one aligned line to the running error text; the category is padded to 20 characters
    /// and the location to 35. Nothing is thrown.
    /// </summary>
    public void ErrorAdd(string category, string location, string description) {
      string buf = category.PadRight(20) + " - " + location.PadRight(35) + " - " + description + "\n";
      _errors += buf;
    }

    public string ImagesToJson() {
      // Returns the literal null when there are no images, so the meta object always receives a
      // valid script value.
      if (_images.items.Count == 0) {
        return "null\n";
      }
      return "{\n" + _images.ToJson() + "}\n";
    }

    #endregion // utility

    #region file access

    /// <summary>
    /// Opens a workbook for rendering and returns false on any failure. All per-book fields are
    /// reset first, so a failed open never leaves data from an earlier book behind.
    /// </summary>
    public bool BookOpen(string fileName, string pwd, string name) {
      // this loads the excel file into the download excel object
      try {
        _excel = null;
        _wb = null;
        _ws = null;
        _storage = null;
        _commonFormat = new ExcelKendoUiCommonFormatList();
        _commonColor = new ExcelKendoUiCommonColorList();
        _commonMessage = new ExcelKendoUiCommonMessageList();
        _images = new ExcelKendoUiImageList();
        _charts = new ExcelKendoUiChartList();
        _namedRanges = new ExcelKendoUiNamedRangeList();
        _bookMeta = new ExcelKendoUiWorkbookMetaMain();
        _tables = null;
        _writebacks = new ExcelKendoUiWritebackList();
        _formulaRef = new ExcelKendoUiFormulaRefList();

        // _fileName is set before any later step can fail; XmlFileGet unzips parts straight from
        // this path. The XML cache is renewed for each book.
        _fileName = fileName;
        _xmlFileCache = new galrarix.Schema.GeneralList.List();

        _bookMeta.name = name;
        _bookMeta.fileName = Path.GetFileName(fileName);

        // A missing file returns false after the reset, leaving only the name fields set on the
        // meta object.
        if (!File.Exists(fileName)) {
          return false;
        }

        ExcelPackage excel = new ExcelPackage();
        // Worksheets are addressed from 1 here and in SheetSkip, which adds 1 to its zero-based
        // index.
        excel.Compatibility.IsWorksheets1Based = true;  // this is required because the Excel rangetojson is 1 based and not zero based because of the Excel bias
        FileInfo fi = new FileInfo(fileName);
        try {
          // When the password attempt throws, the file is opened again without a password. The
          // password is stored only when the password open succeeds.
          if (pwd.Length > 0) {
            excel = new ExcelPackage(fi, pwd);
            _filePwd = pwd;
          } else {
            excel = new ExcelPackage(fi);
          }
        } catch (Exception ex) {
          galrarix.Debug.Log.EventLog(EventLogEntryType.Warning, "KendoExcelLib.BookOpen failed to open so will try no password next:" + ex.Message + "\r\n" + fileName);
          excel = new ExcelPackage(fi);
        }
        _excel = excel;
        _excel.Compatibility.IsWorksheets1Based = true;
        // Reading the workbook is retried after short pauses (1 and then 2 seconds) when the first
        // access throws.
        try {
          _wb = _excel.Workbook;
        } catch {
          System.Threading.Thread.Sleep(1000);
          _wb = _excel.Workbook;
          try {
            System.Threading.Thread.Sleep(2000);
            _wb = _excel.Workbook;            
          } catch (Exception exw) {
            galrarix.Debug.Log.EventLog(EventLogEntryType.Warning, "KendoExcelLib.BookOpen failed to set workbook object:" + exw.Message + "\r\n" + fileName);           
          }
        }
                
        _fontDefault = null;
        // The default font is the first style font whose name is not "Inherit"; it stays null if
        // there is none.
        foreach (ExcelFontXml fnt in _excel.Workbook.Styles.Fonts) {
          if (!fnt.Name.Equals("Inherit")) {
            _fontDefault = fnt;
            break;
          }
        }
        _fillDefault = null;
        // The default fill is the first fill with a solid pattern, or null if none is solid.
        foreach (ExcelFillXml fill in _excel.Workbook.Styles.Fills) {
          if (fill.PatternType == ExcelFillStyle.Solid) {
            _fillDefault = fill;
            break;
          }
        }

        // Order matters here. StorageLoad must run before the sheet walks, NamedRangeLoad fills
        // _namedRanges, and LockLoad passes that list to _formulaRef.Add. LockLoad also depends on
        // _options.lockReport having been set by ProcessWebPage.
        StorageLoad();
        NamedRangeLoad();
        LockLoad();

        // A book with no worksheets is rejected only after the loaders have run.
        if (_wb.Worksheets.Count == 0) {
          return false;
        }

        // When the theme part names this colour scheme, _themeOffset is set to 3. ColorResolve
        // uses that offset as the column index into _themeColorMap.
        if (XmlFileGet(@"xl\theme\theme1.xml", Encoding.Default).Contains("clrScheme name=\"Office 2007")) {
          _themeOffset = 3;
        }

        return true;
      } catch (Exception ex) {
        galrarix.Debug.Log.EventLog(EventLogEntryType.Warning, "KendoExcelLib.BookOpen failed to open file:" + ex.Message + "\r\n" + fileName);
        ErrorAdd("Error", "BookOpen", ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Returns the text of one part inside the package, using the file name and password from
    /// BookOpen. Results are cached by path, so each part is unzipped at most once per book.
    /// </summary>
    public string XmlFileGet(string path, Encoding encoding) {
      // decompress excel into core folder and reads specified filename to content
      try {
        galrarix.Schema.GeneralList.Item xmlItem;

        if (_xmlFileCache.FindCode(path, out xmlItem)) {
          return xmlItem.other;
        }

        try {
          string result = Zip.DecompressTargetOneFileAsText(_fileName, _filePwd, path, encoding);
          // A null result returns "" and is not cached, so a later call tries the unzip again.
          // Unzip errors also return "" and are not logged.
          if (result == null) return "";
          xmlItem = new galrarix.Schema.GeneralList.Item(path, result);
          _xmlFileCache.Add(xmlItem);
          return xmlItem.other;
        } catch {
          return "";
        }

      } catch (Exception ex) {
        galrarix.Debug.Log.EventLog(EventLogEntryType.Warning, "KendoExcelLib.XmlFileGet failed to get file:" + ex.Message + "\r\n" + path);
        ErrorAdd("XmlFileGet", path, ex.Message);
        return "";
      }
    }

    /// <summary>
    /// Returns a border fragment with a leading comma so it can be appended to an object literal,
    /// or "" when the style is None. Sizes are Thin 1, Medium 2, Double 2 and Thick 3. Other styles
    /// get size 0, so only their colour is written; if there is no colour either, an empty object
    /// is written.
    /// </summary>
    public string BorderJsonGet(string keyword, ExcelBorderItem border) {
      if (border.Style != ExcelBorderStyle.None) {
        int borderSize = 0;
        if (border.Style == ExcelBorderStyle.Medium) {
          borderSize = 2;
        } else if (border.Style == ExcelBorderStyle.Thin) {
          borderSize = 1;
        } else if (border.Style == ExcelBorderStyle.Thick) {
          borderSize = 3;
        } else if (border.Style == ExcelBorderStyle.Double) {
          borderSize = 2;
        }

        // Black is allowed for borders. The colour is written as the variable name from
        // _commonColor rather than as literal hex.
        string color = ColorResolve(border.Color, true);
        if (borderSize > 0 && color.Length > 0) {
          return "," + keyword + ":{size:" + borderSize.ToString() + ",color:" + _commonColor.FindVarName(color) + "}";
        } else if (borderSize > 0) {
          return "," + keyword + ":{size:" + borderSize.ToString() + "}";
        } else if (color.Length > 0) {
          return "," + keyword + ":{color:" + _commonColor.FindVarName(color) + "}";
        } else {
          return "," + keyword + ":{}";
        }
      }
      return "";
    }

    /// <summary>
    /// An empty colour maps to "", and any other colour maps to its HTML form through
    /// ColorTranslator.
    /// </summary>
    public string ColorResolve(System.Drawing.Color color) {
      if (color.IsEmpty) {
        return "";
      } else {
        return System.Drawing.ColorTranslator.ToHtml(color);
      }
    }

    /// <summary>
    /// Resolves a cell colour to "#RRGGBB" text, or "" when there is no colour. A theme colour
    /// without RGB is looked up in _themeColorMap by theme index and tint text, and the hex is
    /// taken from the _themeOffset column.
    /// </summary>
    public string ColorResolve(ExcelColor color, bool allowBlack) {
      if (String.IsNullOrEmpty(color.Rgb) && String.IsNullOrEmpty(color.Theme)) {
        return "";
      }
      if (!String.IsNullOrEmpty(color.Theme) && String.IsNullOrEmpty(color.Rgb)) {
        string tintText = color.Tint.ToString();
        for (int ix = 0; ix < _themeColorMap.Length; ix++) {
          if (_themeColorMap[ix][0].Equals(color.Theme) && _themeColorMap[ix][1] == tintText) {
            return "#" + _themeColorMap[ix][_themeOffset];
          }
        }
        // Theme colours that are not in the map and have a non-zero tint get fixed greys for
        // themes 0, 1 and 2. Every other unmatched theme colour returns "#520202".
        if (color.Tint != 0) {
          if (color.Theme.Equals("0")) {    // background 34
            return "#F2F2F2";
          } else if (color.Theme.Equals("1")) {    // fonts 34
            return "#0D0D0D";
          } else if (color.Theme.Equals("2")) {    // background 34
            return "#D0CECE";
          }
        }
        return "#520202";
      }

      string buf;
      if (!String.IsNullOrEmpty(color.Rgb)) {
        buf = color.Rgb;
      } else {
        buf = color.LookupColor(color);
      }

      // The exact text "#FF000000" is treated as no colour, whatever allowBlack is set to.
      if (buf.Length == 0 || buf.Equals("#FF000000")) {
        return "";
      }

      // finally check to black
      if (buf.Length == 8 || buf.Length == 5) {
        buf = buf.Substring(2);
      } else if (buf.Length > 8) {
        buf = buf.Substring(buf.Length - 6);
      }
      if (!buf.StartsWith("#")) {
        buf = "#" + buf;
      }
      if (buf != null && buf != "") {
        // Without allowBlack, black ("#000" or "#000000") is returned as "", so the caller writes
        // no colour.
        if (!allowBlack) {
          if (buf == "#000" || buf == "#000000") {
            return "";
          }
        }
        return buf;
      }
      return "";
    }

    #endregion // file access

    #region Xml helpers

    /// <summary>
    /// Returns the XML-decoded text between the given tags, or "" when the block is not found. If
    /// the match starts inside namespace attributes, everything up to and including the first
    /// "&gt;" is dropped first.
    /// </summary>
    public string XmlTextSectionGet(string xmlBuffer, string xmlTagStart, string xmlTagStart2, string xmlTagEnd) {
      string block;
      string block2;
      if (Library.Strings.FindBlock(xmlTagStart, xmlTagStart2, xmlTagEnd, ref xmlBuffer, out block, out block2)) {
        if (block2.StartsWith("xmlns") && block2.Contains(">")) {
          block2 = Library.Strings.MidZ(block2, block2.IndexOf(">") + 1, block2.Length);
        }
        return Data.XmlDecode(block2);
      }
      return "";
    }

    #endregion // Xml helpers

    #region page display

    public void NamedRangeLoad() {
      // Each defined name is handled inside its own try block, so one bad name does not stop the
      // rest from loading.
      foreach (ExcelNamedRange name in _wb.Names) {
        try {
          string buf = "";
          try {
            // Reading FullAddress can throw for names that are not ranges; the name is then
            // treated as having no address and its formula is used.
            buf = name.FullAddress;
          } catch {
          }
          if (buf.Length == 0 && !String.IsNullOrEmpty(name.Formula)) {
            // Names pointing to another workbook (a leading "[") are reported and skipped, and
            // names that start with "#REF!" are skipped without a report.
            if (name.Formula.StartsWith("[", StringComparison.OrdinalIgnoreCase)) {
              ErrorAdd("NAMED RANGE", name.Formula, "Cross Workbook references are not supported");
              continue;
            } if (name.Formula.StartsWith("#REF!", StringComparison.OrdinalIgnoreCase)) {
              continue;
            }
            _namedRanges.Add(new ExcelKendoUiNamedRangeItem(name.Name, name.Formula, false));   // name or value
          } else if (buf.Length != 0) {
            if (buf.Contains("#REF!")) {
              continue;
            }
            _namedRanges.Add(new ExcelKendoUiNamedRangeItem(name.Name, buf, false));   // name or value
          }
        } catch {
        }
      }
    }

    /// <summary>
    /// Reads query and writeback definitions from the "mdStorage" sheet into _storage. Column 1
    /// holds the code, column 2 the type (1 for query, 128 for writeback), and column 4 starts the
    /// data. Columns from 5 onward are appended to the data until the first empty cell, so long
    /// data can be split across cells.
    /// </summary>
    public void StorageLoad() {
      // storage tables can be used to drive server operations from excel

      if (_excel == null || _wb == null) {
        return;
      }

      _storage = new ExcelKendoUiStorageList();

      // The lookup selects the storage sheet into _ws; a missing or empty sheet leaves _storage as
      // an empty list.
      SheetNameGet("mdStorage");
      if (_ws == null || _ws.Dimension == null) {
        return;
      }

      // The end value is exclusive. For a used range A1:D10 it is 1 + 10 = 11, so rows 1 through
      // 10 are scanned. Rows are scanned from 1 whatever the start row is.
      int endRow = _ws.Dimension.Start.Row + _ws.Dimension.Rows;     // Address.Length
      int endColumn = _ws.Dimension.Start.Column + _ws.Dimension.Columns;     // Address[0].Length
      ExcelRange range;
      ExcelKendoUiStorageItem storageItem;
      galrarix.Query.Command.Item itemQuery = new galrarix.Query.Command.Item();
      galrarix.Query.Command.Item itemQuery2 = null;
      Int32 consecBlanks = 0;

      for (int row = 1; row < endRow; row++) {
        range = _ws.Cells[row, 1];
        if (range.Value == null) {
          // Blank code cells are counted across the whole scan, and scanning ends once more than
          // five have been seen.
          consecBlanks++;
          if (consecBlanks > 5) {
            return;
          }
        } else {
          storageItem = new ExcelKendoUiStorageItem();

          storageItem.code = range.Value.ToString().Trim();

          range = _ws.Cells[row, 2];
          if (range.Value != null) {
            int typeValue = Data.ValInt(range.Value);
            if (typeValue == 1 || typeValue == 128) {      // 128=writeback 1=query

              range = _ws.Cells[row, 4];
              if (range.Value != null) {
                storageItem.data = range.Value.ToString();
                storageItem.cellRefList = "";
                // Rows whose code or first data cell is blank after trimming are skipped.
                if (storageItem.code.Trim().Length == 0 || storageItem.data.Trim().Length == 0) {
                  continue;
                }
                for (int column = 5; column < endColumn; column++) {
                  range = _ws.Cells[row, column];
                  if (range.Value == null || range.Value.ToString().Length == 0) {
                    break;
                  }
                  storageItem.data += range.Value.ToString();
                }

                try {
                  if (typeValue == 1) {        // query
                    itemQuery2 = itemQuery.SerializeStringRead(storageItem.data);
                    storageItem.mode = "Query";
                    storageItem.tag = itemQuery2;

                    bool haveUnnamedFilter = false;
                    foreach (galrarix.Query.Command.FilterItem filterItem in itemQuery2.filter.items) {
                      if (filterItem.name.Length == 0) {
                        haveUnnamedFilter = true;
                      }
                      foreach (galrarix.Query.Command.FilterValue filterItem2 in filterItem.items) {
                        // Filter values of at least three characters that contain "=" are treated
                        // as cell references. "=$B$3" becomes "B3". The pipe-joined list is
                        // checked with pipes around both sides, so "B3" does not match inside
                        // "B30", and each reference is stored once.
                        if (filterItem2.value.Length >= 3 && filterItem2.value.Contains("=")) {
                          // need cell refs as well
                          if (filterItem2.value.StartsWith("=")) {
                            string filterValue = filterItem2.value.Replace("=", "").TrimEnd().Replace("$", "");
                            if (("|" + storageItem.cellRefList + "|").Contains("|" + filterValue + "|") == false) {
                              if (storageItem.cellRefList.Length > 0) { storageItem.cellRefList += "|"; }
                              storageItem.cellRefList += filterValue;
                            }

                          } else if (filterItem2.value.Contains("{=") && filterItem2.value.Contains("}")) {
                            string buf, cfilterValue;
                            // Inline references in "{=...}" form are taken from the block, with
                            // "$" removed, and added with the same duplicate check.
                            if (Library.Strings.FindBlock("{=", "}", ref filterItem2.value, out cfilterValue, out buf)) {
                              string bufRef = buf.Trim().Replace("$", "");
                              if (bufRef.Length > 0 && ("|" + storageItem.cellRefList + "|").Contains("|" + bufRef + "|") == false) {
                                if (storageItem.cellRefList.Length > 0) { storageItem.cellRefList += "|"; }
                                storageItem.cellRefList += bufRef;
                              }
                            }
                          }
                        }
                      }
                    }

                    string unknownFiller, fillerName2;

                    // setting items in functions that are not named
                    if (haveUnnamedFilter) {
                      unknownFiller = galrarix.Query.Library.Filter.UniqueNamesGetReservedCode(itemQuery2);
                      foreach (galrarix.Query.Command.FilterItem filterItem2 in itemQuery2.filter.items) {
                        if (filterItem2.name.Length == 0) {
                          fillerName2 = galrarix.Query.Library.Filter.GetDescription(filterItem2).Replace("_Expression(", "");
                          if (fillerName2.Length == 0) {
                            fillerName2 = "Filter_" + itemQuery2.filter.items.IndexOf(filterItem2).ToString();
                          }
                          filterItem2.name = galrarix.Library.Strings.CodeCreateUnique(unknownFiller, fillerName2, 10);
                          unknownFiller = unknownFiller + "[" + filterItem2.name + "]";  // adding to reserved name
                        }
                      }
                    }

                    // The flag is reused for the output items, which are named the same way with
                    // an "Output_" fallback.
                    haveUnnamedFilter = false;
                    foreach (galrarix.Query.Command.OutputItem filterItem2 in itemQuery2.output.items) {
                      if (filterItem2.name.Length == 0) {
                        haveUnnamedFilter = true;
                        break;
                      }
                    }
                    if (haveUnnamedFilter) {
                      unknownFiller = galrarix.Query.Library.Output.UniqueNamesGetReservedCode(itemQuery2);
                      foreach (galrarix.Query.Command.OutputItem filterItem2 in itemQuery2.output.items) {
                        if (filterItem2.name.Length == 0) {
                          fillerName2 = galrarix.Query.Library.Output.GetDescription(itemQuery2, filterItem2).Replace("_Expression(", "");
                          if (fillerName2.Length == 0) {
                            fillerName2 = "Output_" + itemQuery2.output.items.IndexOf(filterItem2).ToString();
                          }
                          filterItem2.name = galrarix.Library.Strings.CodeCreateUnique(unknownFiller, fillerName2, 10);
                          unknownFiller = unknownFiller + "[" + filterItem2.name + "]";  // adding to reserved name
                        }
                      }
                    }

                    // meta is raw script object text that is inserted into the storage array
                    // without quotes. It holds the query mode and either null or an array of drill
                    // codes, titles and content types.
                    storageItem.meta = "{ queryMode:\"" + itemQuery2.mode.ToString() + "\"";
                    if (itemQuery2.drill == null || itemQuery2.drill.items.Count == 0) {
                      storageItem.meta = storageItem.meta + ",drill:null";
                    } else {
                      storageItem.meta = storageItem.meta + ",drill:[ ";
                      foreach (galrarix.Query.Command.DrillItem drillItem2 in itemQuery2.drill.items) {
                        if (itemQuery2.drill.items.IndexOf(drillItem2) > 0) {
                          storageItem.meta = storageItem.meta + ",";
                        }
                        storageItem.meta = storageItem.meta + "{code:\"" + galrarix.Library.Strings.JSONEncode(drillItem2.code) +
                          "\",title:\"" + galrarix.Library.Strings.JSONEncode(drillItem2.title) + "\",contentType:\"" + galrarix.Library.Strings.JSONEncode(drillItem2.contentType.ToString()) + "\"}";
                      }
                      storageItem.meta = storageItem.meta + "]";
                    }
                    storageItem.meta = storageItem.meta + " }";
                    // The query, now with generated names, is serialized again, zipped and
                    // Base64-encoded, and this replaces the raw cell text.
                    storageItem.data = galrarix.Library.Strings.Base64ZipEncode(itemQuery2.SerializeStringWrite(), true);
                  } else if (typeValue == 128) {     // 128=writeback

                    storageItem.mode = "Writeback";
                    Writeback writebackTag = null;
                    string buffer;
                    // Writeback data is Base64 text holding a serialized Writeback object. Empty
                    // or unreadable data leaves the tag null and the row is skipped.
                    using (MemoryStream strmWriteback = new MemoryStream()) {
                      buffer = storageItem.data;
                      System.Byte[] bytes = System.Convert.FromBase64String(buffer);
                      strmWriteback.Write(bytes, 0, bytes.Length);
                      if (strmWriteback.Length != 0) {
                        strmWriteback.Position = 0;
                        writebackTag = (Writeback)galrarix.Library.Serialize.XmlBinaryRead(strmWriteback.ToArray(), typeof(Writeback), true);
                      }
                    }
                    if (writebackTag == null) {
                      continue;   // do not record it if it fails
                    }

                    ExcelKendoUiWritebackItem wbItem = _writebacks.ImportExcelObject(writebackTag);
                    wbItem.code = storageItem.code;

                    // changed to no longer serializing the object to the application but instead all the fields are transformed into an object
                    storageItem.data = null;
                    storageItem.tag = wbItem;
                    storageItem.meta = "null";
                  }
                } catch {
                  // bad settings in excel storage it should have been validated before allowing this
                  continue;
                }
                _storage.Add(storageItem);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs only in report-lock mode and leaves editable only the cells that "_xll.md" formulas
    /// refer to. The first pass locks hidden columns, hidden or zero-height rows and every formula
    /// cell, and records those formulas. The second pass locks every remaining visible cell that no
    /// recorded formula refers to.
    /// </summary>
    public void LockLoad() {
      if (!_options.lockReport) {
        return;
      }
      try {
        ExcelRange range;
        string sheetName;

        for (int ix = 0; ix < _wb.Worksheets.Count; ix++) {
          if (!SheetSkip(ix)) {
            SheetIndexGet(ix);
            if (_ws.Dimension == null) {
              continue;
            }

            // any hidden rows or columns then everything is locked down
            int rowMax = _ws.Dimension.Start.Row + _ws.Dimension.Rows;
            int colMax = _ws.Dimension.Start.Column + _ws.Dimension.Columns;
            sheetName = _ws.Name;

            // An unprotected sheet is protected, and its whole used area is unlocked first so the
            // passes below decide what is locked. Sheets that are already protected keep their
            // existing lock flags.
            if (!_ws.Protection.IsProtected) {
              _ws.Protection.IsProtected = true;

              _ws.Cells[1, 1, rowMax, colMax].Style.Locked = false;     // all unlocked
            }

            for (int colIndex = 1; colIndex < colMax; colIndex++) {
              if (_ws.Column(colIndex).Hidden) {
                _ws.Cells[1, colIndex, rowMax, colIndex].Style.Locked = true;
              }
            }

            for (int rowIndex = 1; rowIndex < rowMax; rowIndex++) {
              if (_ws.Row(rowIndex).Hidden || _ws.Row(rowIndex).Height < 1) {
                _ws.Cells[rowIndex, 1, rowIndex, colMax].Style.Locked = true;
              } else {
                for (int colIndex = 1; colIndex < colMax; colIndex++) {
                  range = _ws.Cells[rowIndex, colIndex];
                  // Cells that are already locked are skipped, so each formula is recorded at most
                  // once on this pass.
                  if (range.Style.Locked) {
                    continue;
                  }
                  if (!String.IsNullOrEmpty(range.Formula)) {
                    if (range.Formula.StartsWith("_xll.md")) {
                      // Recorded formulas have the "_xll." prefix removed. The named ranges are
                      // passed so that references through names can be resolved to sheet cells.
                      _formulaRef.Add(range.Formula.Replace("_xll.md", "md"), sheetName, rowIndex, colIndex, _namedRanges, true);
                    }
                    range.Style.Locked = true;
                  }
                }
              }
            }
          }
        }

        // these cells are not locked cells but are accessed by functions
        for (int ix = 0; ix < _wb.Worksheets.Count; ix++) {
          if (!SheetSkip(ix)) {
            SheetIndexGet(ix);
            if (_ws.Dimension == null) {
              continue;
            }

            int rowMax = _ws.Dimension.Start.Row + _ws.Dimension.Rows;
            int colMax = _ws.Dimension.Start.Column + _ws.Dimension.Columns;
            sheetName = _ws.Name;
            bool skip;

            for (int rowIndex = 1; rowIndex < rowMax; rowIndex++) {
              if (_ws.Row(rowIndex).Hidden) {
                continue;
              }
              for (int colIndex = 1; colIndex < colMax; colIndex++) {
                if (_ws.Column(colIndex).Hidden) {
                  continue;
                }
                range = _ws.Cells[rowIndex, colIndex];
                if (range.Style.Locked) {
                  continue;
                }
                skip = false;
                // A visible, unlocked cell stays editable only when some recorded formula refers
                // to this exact sheet, row and column.
                for (int index2 = 0; index2 < _formulaRef.items.Count; index2++) {
                  if (_formulaRef.items[index2].cellRefRow == rowIndex && _formulaRef.items[index2].cellRefCol == colIndex &&
                    _formulaRef.items[index2].sheet == sheetName) {
                    skip = true;
                    break;
                  }
                }
                if (!skip) {
                  range.Style.Locked = true;
                }
              }
            }
          }
        }
      } catch (Exception ex) {
        ErrorAdd("Error", "LockLoad", ex.Message);
      }
    }

    /// <summary>
    /// Builds the storage array as script text, leaving out items with an empty code. meta is
    /// inserted as is, while the other fields are quoted strings. With no items the literal null is
    /// returned.
    /// </summary>
    public string StorageToJson() {
      // creates a JS array based on the storage data
      StringBuilder strm = new StringBuilder(50000);
      foreach (ExcelKendoUiStorageItem item in _storage.items) {
        if (item.code.Length != 0) {
          if (strm.Length > 0) {
            strm.Append(",\n");
          }
          strm.Append("{");
          strm.Append("code:\"" + Library.Strings.JSONEncode(item.code) + "\"");
          strm.Append(",mode:\"" + Library.Strings.JSONEncode(item.mode) + "\"");
          strm.Append(",meta:" + item.meta);
          strm.Append(",cellRefList:\"" + Library.Strings.JSONEncode(item.cellRefList) + "\"");
          strm.Append(",data:\"" + Library.Strings.JSONEncode(item.data) + "\"");
          strm.Append("}");
        }
      }

      if (strm.Length == 0) {
        return "null\n";
      } else {
        return "[\n" + strm.ToString() + "\n]\n";
      }
    }

    /// <summary>
    /// Returns nothing, so its placeholder in the include section is removed.
    /// </summary>
    public string BookJavaScriptCalcPost() {
      return "";
    }

    /// <summary>
    /// The named-range script is wrapped in try/catch so that an error in one definition does not
    /// stop the rest of the include section from running. The list is sorted first, which fixes the
    /// output order.
    /// </summary>
    public string BookJavaScriptPreCalc() {
      StringBuilder build = new StringBuilder(10000);


      // Named Ranges

      build.Append("try {\n");

      _namedRanges.items.Sort();
      build.Append(_namedRanges.ToJson());

      build.Append("}\ncatch(err) {}\n");
      return build.ToString();
    }

    /// <summary>
    /// Takes a zero-based index and reads the sheet at index + 1 because sheets are 1-based. Every
    /// sheet is skipped when no package is open, and the storage sheet is skipped when formulas are
    /// being detached for download.
    /// </summary>
    public bool SheetSkip(int index) {
      if (_excel == null) {
        return true;
      }

      if (_wb.Worksheets[index + 1].Name.Equals("mdStorage", StringComparison.OrdinalIgnoreCase) && _options.downloadDetachFormulas) {
        return true;
      }

      return false;
    }

    #endregion // page display
  }
}
