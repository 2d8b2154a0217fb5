/*
 * Holds the display, locking, download and sizing settings for one spreadsheet page; the workbook
 * writer reads them when it builds the page's workbook object. ToString renders the settings as
 * XML text. The defaults give a full view: bars, toolbar and both export formats are on, locks and
 * filters are off, and the paper size is A4.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Library
{
    public class ExcelKendoUiOptionsMain
    {
        public string title = "";
        public bool sheetAllowRemove = false;
        public bool chartsPresent = false;
        public bool recalcRowEdit = false;
        public bool lockEverything = false;
        public bool lockFormula = false;
        public bool lockReport = false;
        public bool lockAllowSelect = false;
        public bool tableFilters = false;
        public bool listFilters = false;
        public bool downloadGridlines = false;
        public string sheetActive = "";
        public string sheetDisplayList = "";
        public bool sheetsBar = true;
        public bool formulaBar = true;
        public bool nameManager = true;
        public bool toolBar = true;
        public bool rowsAndColumns = true;
        public bool recalcOnLoad = true;
        public bool showRecalc = true;
        public string languageCode = "";
        public string culture = "";
        public string licenseMessage = "";
        public string licenseMode = "";
        public string downloadFilename = "";
        public bool downloadExcel = true;
        public bool downloadDetachFormulas = true;
        public bool downloadPdf = true;
        public bool downloadLandscape = true;
        public string downloadTitle = "";
        public bool downloadUnicode = true;
        public bool downloadFitToPage = true;
        /// <summary>
        /// Passed through as a paper-size name with no check; the workbook writer emits it under
        /// the key paperSize.
        /// </summary>
        public string downloadPageSize = "A4";
        /// <summary>
        /// Written through Strings.FormatObject, so its printed form depends on that helper and not
        /// on double.ToString.
        /// </summary>
        public double downloadMargins = 0.8;
        public string downloadOutputAreaPdf = "";
        public string downloadOutputAreaXL = "";
        public string downloadSubject = "";
        public string downloadAuthor = "";
        public string downloadVersion = "";
        /// <summary>
        /// An empty sizeHeight makes the workbook writer report heightSet as false, and any other
        /// text, even a space, makes it true.
        /// </summary>
        public string sizeHeight="";
        public string sizeWidth="";

        public ExcelKendoUiOptionsMain()
        {
        }


        public override string ToString()
        {
            // A failure in the XML writer is returned as the exception's message text, so callers
            // get a string either way and cannot tell error text from XML by type.
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

       
    }
}
