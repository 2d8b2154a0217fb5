/*
 * Builds a JavaScript statement that declares a variable _wb holding everything the browser
 * spreadsheet page needs: name and title, cache settings, display and lock options, download
 * settings, the sheet list, and storage and image data that arrive already serialized. The text is
 * built by string concatenation, with unquoted keys and a leading comma on every entry after the
 * first, so it is JavaScript and not strict JSON. Calling ToJson can change the passed options
 * object by filling in its title, and it also assigns tab indexes to the sheets.
 */
using System;
using System.Linq;
using System.Text;

namespace galrarix.Library
{
    public class ExcelKendoUiWorkbookMetaMain
    {


        public string name = "";
        public string fileName = "";
        /// <summary>
        /// Starts empty; callers fill it before ToJson, which writes the sheets in their current
        /// order.
        /// </summary>
        public ExcelKendoUiSheetMetaList sheets = new ExcelKendoUiSheetMetaList();



        public ExcelKendoUiWorkbookMetaMain()
        {

        }

        /// <summary>
        /// storageJson and imagesJson are inserted as given, with no encoding, so they must already
        /// be valid JavaScript values. options and cache must not be null, because their members
        /// are read directly.
        /// </summary>
        public string ToJson(ExcelKendoUiOptionsMain options, string storageJson, string imagesJson, ExcelKendoUiCache cache)
        {

            StringBuilder xstr = new StringBuilder(50000);
            xstr.Append("var _wb = {\n");
            xstr.Append("name:\"" + Strings.JSONEncode(name) + "\"\n");

            // Title fallback: an empty title takes the workbook name, or else the file name. For
            // example, title "", name "" and fileName "Budget.xlsx" give the title "Budget.xlsx".
            // If all three are empty, the title stays empty. The chosen title is written back into
            // options, so it remains after the call.
            if (string.IsNullOrEmpty(options.title))
            {
                if (!string.IsNullOrEmpty(this.name))
                {
                    options.title = this.name;
                }
                else if (!string.IsNullOrEmpty(this.fileName))
                {
                    options.title = this.fileName;
                }
            }

            xstr.Append(",title:\"" + Strings.JSONEncode(options.title) + "\"\n");
            xstr.Append(",fileName:\"" + Strings.JSONEncode(this.fileName) + "\"\n");
            xstr.Append(",cache: {\n");
            // Booleans are lowercased because .NET prints True and False, while JavaScript needs
            // true and false.
            xstr.Append("  enabled:" + cache.enabled.ToString().ToLower() + "\n");
            xstr.Append("  ,code:\"" + Strings.JSONEncode(cache.code) + "\"\n");
            xstr.Append("  ,refreshDays:" + cache.refreshDays.ToString() + "\n");
            xstr.Append("  ,refreshHours:" + cache.refreshHours.ToString() + "\n");
            xstr.Append("  ,refreshMinutes:" + cache.refreshMinutes.ToString() + "\n");
            xstr.Append("  ,refreshSeconds:" + cache.refreshSeconds.ToString() + "\n");
            xstr.Append("  ,securityMode:\"" + Strings.JSONEncode(cache.securityMode) + "\"\n");
            xstr.Append("}\n");

            xstr.Append(",options: {\n");
            xstr.Append("  recalcOnLoad:" + options.recalcOnLoad.ToString().ToLower() + "\n");
            xstr.Append("  ,recalcRowEdit:" + options.recalcRowEdit.ToString().ToLower() + "\n");
            xstr.Append("  ,chartsPresent:" + options.chartsPresent.ToString().ToLower() + "\n");
            xstr.Append("  ,lockEverything:" + options.lockEverything.ToString().ToLower() + "\n");
            xstr.Append("  ,lockFormula:" + options.lockFormula.ToString().ToLower() + "\n");
            xstr.Append("  ,lockAllowSelect:" + options.lockAllowSelect.ToString().ToLower() + "\n");
            xstr.Append("  ,rowsAndColumns:" + options.rowsAndColumns.ToString().ToLower() + "\n");
            xstr.Append("  ,showRecalc:" + options.showRecalc.ToString().ToLower() + "\n");
            xstr.Append("  ,tableFilters:" + options.tableFilters.ToString().ToLower() + "\n");
            xstr.Append("  ,listFilters:" + options.listFilters.ToString().ToLower() + "\n");
            xstr.Append("  ,languageCode:\"" + Strings.JSONEncode(options.languageCode) + "\"\n");
            xstr.Append("  ,culture:\"" + Strings.JSONEncode(options.culture) + "\"\n");
            xstr.Append("  ,licenseMode:\"" + Strings.JSONEncode(options.licenseMode) + "\"\n");
            xstr.Append("  ,licenseMessage:\"" + Strings.JSONEncode(options.licenseMessage) + "\"\n");
            xstr.Append("  ,sheetActive:\"" + Strings.JSONEncode(options.sheetActive) + "\"\n");
            xstr.Append("  ,sheetDisplayList:\"" + Strings.JSONEncode(options.sheetDisplayList) + "\"\n");
            // The key differs from the field name: sheetAllowRemove is written as sheetRemove.
            xstr.Append("  ,sheetRemove:" + options.sheetAllowRemove.ToString().ToLower() + "\n");
            xstr.Append("  ,sheetsBar:" + options.sheetsBar.ToString().ToLower() + "\n");
            xstr.Append("  ,formulaBar:" + options.formulaBar.ToString().ToLower() + "\n");
            xstr.Append("  ,nameManager:" + options.nameManager.ToString().ToLower() + "\n");
            xstr.Append("  ,toolBar:" + options.toolBar.ToString().ToLower() + "\n");
            // Only the presence of sizeHeight text is reported here. The height text itself,
            // sizeWidth and lockReport are not written by this method.
            xstr.Append("  ,heightSet:" + (options.sizeHeight.Length > 0 ? true.ToString().ToLower() : false.ToString().ToLower()) + "\n");
            xstr.Append("  ,download: {\n");

            xstr.Append("      filename:\"" + Strings.JSONEncode(options.downloadFilename) + "\"\n");
            xstr.Append("      ,excel:" + options.downloadExcel.ToString().ToLower() + "\n");
            xstr.Append("      ,detachFormulas:" + options.downloadDetachFormulas.ToString().ToLower() + "\n");
            xstr.Append("      ,pdf:" + options.downloadPdf.ToString().ToLower() + "\n");
            xstr.Append("      ,title:\"" + Strings.JSONEncode(options.downloadTitle) + "\"\n");
            xstr.Append("      ,gridlines:" + options.downloadGridlines.ToString().ToLower() + "\n");
            xstr.Append("      ,unicode:" + options.downloadUnicode.ToString().ToLower() + "\n");
            xstr.Append("      ,landscape:" + options.downloadLandscape.ToString().ToLower() + "\n");
            // downloadPageSize appears under the key paperSize.
            xstr.Append("      ,paperSize:\"" + Strings.JSONEncode(options.downloadPageSize) + "\"\n");
            xstr.Append("      ,margins:" + Strings.FormatObject(options.downloadMargins) + "\n");
            xstr.Append("      ,outputAreaPdf:\"" + Strings.JSONEncode(options.downloadOutputAreaPdf) + "\"\n");
            xstr.Append("      ,outputAreaXL:\"" + Strings.JSONEncode(options.downloadOutputAreaXL) + "\"\n");
            xstr.Append("      ,fitToPage:" + options.downloadFitToPage.ToString().ToLower() + "\n");
            xstr.Append("      ,author:\"" + Strings.JSONEncode(options.downloadAuthor) + "\"\n");
            xstr.Append("      ,subject:\"" + Strings.JSONEncode(options.downloadSubject) + "\"\n");
            xstr.Append("      ,version:\"" + Strings.JSONEncode(options.downloadVersion) + "\"\n");
            xstr.Append("  }\n");



            // Closes the options object; the download block closed just above sits inside it.
            xstr.Append("}\n");

            // sheets.ToJson also appends ",imageActionCount:N", which lands as a top-level key of
            // _wb next to sheets.
            xstr.Append(",sheets:" + this.sheets.ToJson());
            xstr.Append("\n,storage:" + storageJson);
            xstr.Append("\n,images:" + imagesJson);
            // Workbook stats start at zero counts and null times, and statsAccumulative carries
            // only the query figures.
            xstr.Append("\n,stats:{querySeconds:0,queryCount:0,timeOverallSeconds:0,timeStart:null,timeEnd:null}");
            xstr.Append("\n,statsAccumulative:{querySeconds:0,queryCount:0}\n");
            

            // Closes _wb; no semicolon is appended.
            xstr.Append("}\n");

            return xstr.ToString();

        }


    }
}
