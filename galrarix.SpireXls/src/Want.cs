using System;
using Spire.Xls;
using Spire.Xls.Charts;
using Spire.Xls.Core.Spreadsheet;
using Spire.Xls.Core.Spreadsheet.Charts;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;


namespace galrarix.SpireXls
{
    /// <summary>
    /// Plain holder for one series' data label settings, copied out of and back into the default
    /// data point.
    /// </summary>
    public class PreserveChartSerieLabels
    {
        public string delimiter;
        public bool hasBubbleSize;
        public bool hasCategoryName;
        public bool hasLegendKey;
        public bool hasPerentage;
        public bool hasSeriesName;
        public bool hasValue;
        public bool isResizeShapeToFitText;
        public bool isTextWrapped;
        public string NumberFormat;
        public DataLabelPositionType position;
        public bool showLeaderLines;
    }
    public class PreserveChartSerieFormatLineProperties
    {
        public Color Color;
        public float CustomLineWeight;
        public ExcelColors KnownColor;
        public ChartLinePatternType Pattern;
        public double Transparency;
        public bool UseDefaultFormat;
        public bool UseDefaultLineColor;
        public ChartLineWeightType Weight;
    }
    public class PreserveChartSerieFormatAreaProperties
    {
        public Color BackgroundColor;
        public ExcelColors BackgroundKnownColor;
        public Color ForegroundColor;
        public ExcelColors ForegroundKnownColor;
        public ExcelPatternType Pattern;
        public bool SwapColorsOnNegative;
        public bool UseDefaultFormat;
    }
    /// <summary>
    /// Holds the colour, fill, line and area settings of one series between Get and Set.
    /// </summary>
    public class PreserveChartSerieFormat
    {
        public Color ForeGroundColor;
        public Color BackGroundColor;
        public ExcelColors BackKnownColor;

        public Color FillForeColor;
        public Color FillBackColor;
        public ShapeFillType FillType;

        public PreserveChartSerieFormatLineProperties lineProperties = new PreserveChartSerieFormatLineProperties();
        public PreserveChartSerieFormatAreaProperties areaProperties = new PreserveChartSerieFormatAreaProperties();
    }

    public class PreserveChartSerie
    {
        private ExcelChartType ChartType;
        private ExcelChartType SerieType;
        public PreserveChartSerieLabels labels = new PreserveChartSerieLabels();
        public PreserveChartSerieFormat format = new PreserveChartSerieFormat();


        /// <summary>
        /// Captures a series' type, colours, line, area and label settings so they can be reapplied
        /// after the chart's data range is replaced.
        /// </summary>
        public void Get(ExcelChartType chartType, ChartSerie serie)
        {
            ChartType = chartType;
            SerieType = ((XlsChartSerie)serie).SerieType;

            format.ForeGroundColor = ((XlsChartSerieDataFormat)serie.Format).ForeGroundColor;
            format.BackGroundColor = ((XlsChartSerieDataFormat)serie.Format).BackGroundColor;
            format.BackKnownColor = ((XlsChartSerieDataFormat)serie.Format).BackGroundKnownColor;

            format.FillType = ((XlsChartSerieDataFormat)serie.Format).Fill.FillType;
            format.FillForeColor = ((XlsChartSerieDataFormat)serie.Format).Fill.ForeColor;
            format.FillBackColor = ((XlsChartSerieDataFormat)serie.Format).Fill.BackColor;

         
            // Each group of properties is read in its own try block, so a series lacking line,
            // area or label formatting still has its other groups captured. A failed group keeps
            // its default values.
            try
            {
                this.format.lineProperties.Color = ((XlsChartBorder)serie.Format.LineProperties).Color;
                this.format.lineProperties.CustomLineWeight = ((XlsChartBorder)serie.Format.LineProperties).CustomLineWeight;
                this.format.lineProperties.KnownColor = ((XlsChartBorder)serie.Format.LineProperties).KnownColor;
                this.format.lineProperties.Transparency = ((XlsChartBorder)serie.Format.LineProperties).Transparency;
                this.format.lineProperties.UseDefaultFormat = ((XlsChartBorder)serie.Format.LineProperties).UseDefaultFormat;
                this.format.lineProperties.UseDefaultLineColor = ((XlsChartBorder)serie.Format.LineProperties).UseDefaultLineColor;
                this.format.lineProperties.Weight = ((XlsChartBorder)serie.Format.LineProperties).Weight;
            }
            catch { }

            try
            {
                this.format.areaProperties.BackgroundColor = ((XlsChartInterior)serie.Format.AreaProperties).BackgroundColor;
                this.format.areaProperties.BackgroundKnownColor = ((XlsChartInterior)serie.Format.AreaProperties).BackgroundKnownColor;
                this.format.areaProperties.ForegroundColor = ((XlsChartInterior)serie.Format.AreaProperties).ForegroundColor;
                this.format.areaProperties.ForegroundKnownColor = ((XlsChartInterior)serie.Format.AreaProperties).ForegroundKnownColor;
                this.format.areaProperties.Pattern = ((XlsChartInterior)serie.Format.AreaProperties).Pattern;
                this.format.areaProperties.SwapColorsOnNegative = ((XlsChartInterior)serie.Format.AreaProperties).SwapColorsOnNegative;
                this.format.areaProperties.UseDefaultFormat = ((XlsChartInterior)serie.Format.AreaProperties).UseDefaultFormat;
            }
            catch { }

            try
            {
                ChartDataLabels l = serie.DataPoints.DefaultDataPoint.DataLabels;
                labels.hasBubbleSize = ((XlsChartDataLabels)l).HasBubbleSize;
                labels.hasCategoryName = ((XlsChartDataLabels)l).HasCategoryName;
                labels.hasLegendKey = ((XlsChartDataLabels)l).HasLegendKey;
                labels.hasPerentage = ((XlsChartDataLabels)l).HasPercentage;
                labels.hasSeriesName = ((XlsChartDataLabels)l).HasSeriesName;
                labels.hasValue = ((XlsChartDataLabels)l).HasValue;
                labels.isResizeShapeToFitText = ((XlsChartDataLabels)l).IsResizeShapeToFitText;
                labels.isTextWrapped = ((XlsChartDataLabels)l).IsTextWrapped;
                labels.NumberFormat = ((XlsChartDataLabels)l).NumberFormat;
                labels.position = ((XlsChartDataLabels)l).Position;
                labels.showLeaderLines = ((XlsChartDataLabels)l).ShowLeaderLines;
                labels.delimiter = ((XlsChartDataLabels)l).Delimiter;
            }
            catch { }

        }


        /// <summary>
        /// The order mirrors Get: series type first, then labels, then line settings. Each group
        /// can fail on its own without stopping the others.
        /// </summary>
        public void Set(ChartSerie serie)
        {
            ((XlsChartSerie)serie).SerieType = SerieType;

            try
            {
                ChartDataLabels l = serie.DataPoints.DefaultDataPoint.DataLabels;
                ((XlsChartDataLabels)l).HasBubbleSize = labels.hasBubbleSize;
                ((XlsChartDataLabels)l).HasCategoryName = labels.hasCategoryName;
                ((XlsChartDataLabels)l).HasLegendKey = labels.hasLegendKey;
                ((XlsChartDataLabels)l).HasPercentage = labels.hasPerentage;
                ((XlsChartDataLabels)l).HasSeriesName = labels.hasSeriesName;
                ((XlsChartDataLabels)l).HasValue = labels.hasValue;
                ((XlsChartDataLabels)l).IsResizeShapeToFitText = labels.isResizeShapeToFitText;
                ((XlsChartDataLabels)l).IsTextWrapped = labels.isTextWrapped;
                ((XlsChartDataLabels)l).NumberFormat = labels.NumberFormat;
                ((XlsChartDataLabels)l).Position = labels.position;
                ((XlsChartDataLabels)l).ShowLeaderLines = labels.showLeaderLines;
                ((XlsChartDataLabels)l).Delimiter = labels.delimiter;
            }
            catch { }

            try
            {
                ChartBorder cb = serie.Format.LineProperties;
                ((XlsChartBorder)cb).Color = this.format.lineProperties.Color;
                ((XlsChartBorder)cb).CustomLineWeight = this.format.lineProperties.CustomLineWeight;
                ((XlsChartBorder)cb).KnownColor = this.format.lineProperties.KnownColor;
                ((XlsChartBorder)cb).Transparency = this.format.lineProperties.Transparency;
                ((XlsChartBorder)cb).UseDefaultFormat = this.format.lineProperties.UseDefaultFormat;
                ((XlsChartBorder)cb).UseDefaultLineColor = this.format.lineProperties.UseDefaultLineColor;
                ((XlsChartBorder)cb).Weight = this.format.lineProperties.Weight;
            }
            catch { }


            // pie charts have single data point visible, so only set the default data point 
            // Nothing required for Bubble charts either
            if (ChartType.ToString().StartsWith("Pie") || ChartType.ToString().StartsWith("Doughnut")) return;
            // For pie, doughnut and bubble charts the series level foreground and background
            // colours are not written back; only the series type, labels and line settings are
            // restored.
            if (ChartType == ExcelChartType.Bubble) return;



            ((XlsChartSerieDataFormat)serie.Format).ForeGroundColor = format.ForeGroundColor;
            ((XlsChartSerieDataFormat)serie.Format).BackGroundColor = format.BackGroundColor;
            ((XlsChartSerieDataFormat)serie.Format).BackGroundKnownColor = format.BackKnownColor;

        }
    }







    public class Library
    {
        /// <summary>
        /// Loads a workbook file and saves its first worksheet as a PDF document to the same path with a .pdf extension
        /// </summary>
        /// <param name="path">full file name path with extension</param>
        public void SaveToPDF(string path)
        {
            Spire.Xls.Workbook workbook = new Spire.Xls.Workbook();
            workbook.LoadFromFile(path);

            Spire.Xls.Worksheet sheet = workbook.Worksheets[0];
            // Whatever the workbook's extension, it is replaced by ".pdf", so "a.xlsx" becomes "a.pdf".
            string path1 = System.IO.Path.ChangeExtension(path, ".pdf");
            sheet.SaveToPdf(path1);
        }

        /// <summary>
        /// Open a passed path as a workbook return value is workbook object or NULL when fail, error message if null returned
        /// </summary>
        /// <param name="path">full file name path</param>
        /// <param name="errorMessage">returns a string if error</param>
        /// <returns>null if error with error message set</returns>
        public object WorkbookOpen(string path, out string errorMessage)
        {
            // Set to "" on success, so callers can test the returned object for null instead of
            // the message.
            errorMessage = "";
            try
            {
                Spire.Xls.Workbook workbook = new Spire.Xls.Workbook();
                workbook.LoadFromFile(path);
                return workbook;
            }
            catch (Exception ex)
            {
                // Any load failure is reported through the message, with null returned.
                errorMessage = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// close a workbook object
        /// </summary>
        /// <param name="wbObj">workbook object as returned from WorkbookOpen</param>
        public void WorkbookClose(object wbObj)
        {
            try
            {
            }
            catch { }

        }


        /// <summary>
        /// Returns the input with spaces, punctuation and bracket characters removed, so names can
        /// be compared or used in file names. Null or empty input returns "".
        /// </summary>
        public static string CodeGroomForInvalidChars(string code)
        {
            if (String.IsNullOrEmpty(code)) return "";
            string s = code.Replace(" ", "").Replace(".", "").Replace("[","").Replace("]","").Replace("/","").Replace(":","");
            char[] delimiterChars = { ' ', '.', ',', ';', ':', '=', '+', '?', '~', '`', '$', '*', '&', '@', '^', '%', '#', '!', '-', '/', '\\', '|', '[', ']', '<', '>', '(', ')', '{', '}', '\r', '\n', '\t' };

            string[] codeWords = s.Split(delimiterChars);
            StringBuilder sb = new StringBuilder(code.Length);
            string transformedWord = "";

            foreach (string codeWord in codeWords)
            {
                transformedWord = codeWord.Trim();
                // Empty fragments from neighbouring delimiters are dropped, so the result is the
                // remaining pieces joined with nothing between them.
                if (transformedWord.Length > 0) sb.Append(transformedWord);
            }

            return sb.ToString();
        }

        /// <summary>
        ///    Moves a chart to new data
        /// </summary>
        /// <param name="wbObj">workbook object as returned from WorkbookOpen</param>
        /// <param name="sheetName">sheet name</param>
        /// <param name="chartName">name of the chart prefixed with the sheet name and an underscore</param>
        /// <param name="row1">new first row</param>
        /// <param name="col1">first column (the chart's current columns are kept)</param>
        /// <param name="row2">new last row</param>
        /// <param name="col2">last column (the chart's current columns are kept)</param>
        public void WorksheetChartSeriesAdjust(object wbObj, string sheetName, string chartName, int row1, int col1, int row2, int col2)
        {
            // Any failure, such as an unknown sheet or a wrong workbook type, leaves the chart
            // unchanged without notice.
            try
            {
                Spire.Xls.Workbook workbook = wbObj as Spire.Xls.Workbook;
                Spire.Xls.Worksheet ws = workbook.Worksheets[sheetName];

                // find the chart by chart name
                for (int ch = 0; ch < ws.Charts.Count; ch++)
                {
                    Spire.Xls.Chart chart = ws.Charts[ch];
           

                    // Both sides are passed through CodeGroomForInvalidChars and compared ignoring
                    // case. For example "Sheet 1" plus chart "Chart.1" matches a request for
                    // "sheet1_chart1". The underscore survives grooming.
                    if (CodeGroomForInvalidChars(sheetName + "_" + chart.Name).Equals(CodeGroomForInvalidChars(chartName), StringComparison.OrdinalIgnoreCase))
                    {
                        // extract sheet name and row, cols for the chart data range
                        string sheetOfTex = "";
                        // These defaults are overwritten by the parser. If parsing fails the loop
                        // exits before they are used.
                        int tr = 1, tc = 1, tr2 = 1, tc2 = 1;

                        // this can fail if the chart is based on a cross sheet array
                        if (!Library.ExcelCellRefToSheetRowCol(chart.DataRange.RangeAddress, out sheetOfTex, out tr, out tc, out tr2, out tc2)) break;

                        // Don't bother with any updates if not chnagung range
                        if (row1 == tr && row2 == tr2) break;

                        // items to store before updating range
                        List<PreserveChartSerie> series = new List<PreserveChartSerie>();

                        // Series settings must be captured before the data range is replaced,
                        // because resetting the range rebuilds the series with default formatting.
                        for (int se = 0; se < chart.Series.Count; se++)
                        {
                            PreserveChartSerie ps = new PreserveChartSerie();
                            ps.Get(chart.ChartType, chart.Series[se]);
                            series.Add(ps); 
                        }

                        // update chart data range

                        Spire.Xls.Worksheet range_worksheet = workbook.Worksheets[sheetOfTex];

                        // This must be turned off before assigning DataRange, so that the series
                        // are rebuilt from the new range and can then be written to below.
                        chart.SeriesDataFromRange = false;  // Disable legacy series, so they can be reset with code
                        // Only the rows change. The columns tc and tc2 come from the chart's
                        // existing range, so col1 and col2 are ignored.
                        chart.DataRange = range_worksheet[row1, tc, row2, tc2];

                        // restore properties

                        for (int se = 0; se < series.Count; se++)
                        {
                            // Saved settings are reapplied by position, so series n of the rebuilt
                            // chart receives the labels, line and colour of the old series n.
                            series[se].Set(chart.Series[se]);
                        }


                        // Only the first chart whose groomed name matches is adjusted.
                        break;
                    }
                }

            }
            catch { } // ignore errors, not going to be updated then
        }


        public void WorksheetValuesSet(object wbObj, string sheetName, int row, int col, object value)
        {
            // Errors such as an unknown sheet name are swallowed and the cell is simply left
            // unchanged.
            try
            {
                (wbObj as Spire.Xls.Workbook).Worksheets[sheetName][row, col].Value2 = value;
            }
            catch { }

        }

        /// <summary>
        /// Writes any value to a cell in a worksheet in an open workbook , used to check if chart update needed and set the area label
        /// </summary>
        /// <param name="wbObj">workbook object as returned from WorkbookOpen</param>
        /// <param name="sheetName">name of sheet</param>
        /// <param name="cellRef">cell reference for the single cell</param>
        /// <param name="value">any value or formula to write to the cell</param>
        public void WorksheetValuesSet(object wbObj, string sheetName, string cellRef, object value)
        {
            try
            {
                // An empty reference is ignored rather than passed to the worksheet indexer.
                if (String.IsNullOrEmpty(cellRef)) return;
                (wbObj as Workbook).Worksheets[sheetName][cellRef].Value2 = value;
            }
            catch { }

        }
        /// <summary>
        /// values is indexed from zero relative to the range, so values[0][0] goes to (row1, col1).
        /// It must have at least row2 - row1 + 1 rows, each with col2 - col1 + 1 entries. Otherwise
        /// the indexing throws and the remaining cells are left unwritten.
        /// </summary>
        public void WorksheetValuesSet(object wbObj, string sheetName, int row1, int col1, int row2, int col2, object[][] values)
        {
            try
            {
                 Spire.Xls.Worksheet ws = (wbObj as Spire.Xls.Workbook).Worksheets[sheetName];

               
                int r = 0;
                int c = 0;
                object v = null;
                string s = "";

                for (int r1 = row1; r1 <= row2; r1++)
                {
                    c = 0;
                    for (int c1 = col1; c1 <= col2; c1++)
                    {
                        v = values[r][c];
                        // Null clears the cell.
                        if (v == null)
                        {
                            ws[r1, c1].Value2 = null;
                        }
                        else if (v is double)
                        {
                            ws[r1, c1].Value2 = v;
                        }
                        else if (v is string)
                        {
                            // text is written with a leading apostrophe so it is stored as text,
                            // values starting with '-' are otherwise rejected with a ValidationException
                            s = v.ToString();
                            // The apostrophe makes the cell store the string as text rather than
                            // parsing it.
                            ws[r1, c1].Value = "'" + s;
                        }
                        else
                        {
                            ws[r1, c1].Value2 = v;
                        }

                        c++;
                    }
                    r++;
                }
            }
            catch { }

        }
        /// <summary>
        /// Each chart is saved as folder + filePrefix + groomed chart name + ".png". folder must
        /// therefore end with a separator. Charts whose names groom to the same text overwrite each
        /// other.
        /// </summary>
        public int WorksheetChartImagesSave(object wbObj, string sheetName, string folder, string filePrefix)
        {
            // A null workbook or empty sheet name returns 0 without touching the workbook.
            if (wbObj == null || String.IsNullOrEmpty(sheetName)) return 0;
            Spire.Xls.Workbook workbook = wbObj as Spire.Xls.Workbook;
            Spire.Xls.Worksheet ws = workbook.Worksheets[sheetName];
            try
            {
                int count = 0;
                // save any filed charts on the sheet

                for (int ch = 0; ch < ws.Charts.Count; ch++)
                {
                    string chartName = CodeGroomForInvalidChars( ws.Charts[ch].Name);
                    // A chart that fails to render is skipped and not counted, so the return value
                    // is the number of files written.
                    try
                    {
                   
                        workbook.SaveChartAsImage(ws, ch).Save(folder + filePrefix + chartName + ".png", ImageFormat.Png);
                        count++;
                    }
                    catch { }
                }
                return count;
            }
            catch { }

          
            return 0;
        }

        public void Test(string path)
        {
            Spire.Xls.Workbook workbook = new Spire.Xls.Workbook();

            Spire.Xls.Worksheet sheet = workbook.Worksheets[0];
            sheet.Range["A1"].Text = "Hello,World!";

            workbook.SaveToFile(path);

            string path1 = System.IO.Path.ChangeExtension(path, ".pdf");
            sheet.SaveToPdf(path1);
        }

        public static string MidZ(string buffer, int start, int numberOfChars)
        {
            // Empty buffer, non-positive count or a start past the end all yield an empty string
            // instead of throwing as Substring would.
            if (buffer.Length <= 0 || numberOfChars <= 0 || start >= buffer.Length)
                return "";

            int length = numberOfChars;


            // A negative start is clamped to the beginning, so MidZ("abc", -2, 2) returns "ab".
            // The length is not reduced by the clipped part.
            if (start < 0) start = 0;

            // The length is clipped to what remains, so MidZ("abc", 1, 10) returns "bc". Callers
            // can therefore pass a generous length such as 10 or 50 to mean "the rest".
            if (start + length >= buffer.Length) length = buffer.Length - start;

            if (length <= 0)
            {
                return "";
            }


            return buffer.Substring(start, length);
        }

        /// <summary>
        /// Utility function used to safely convert a cell value into an integer
        /// </summary>
        /// <param name="value">the raw value</param>
        /// <returns></returns>
        public static int  ValInt(object value)
        {
            try
            {
                if (value == null || value is DBNull) return 0;

                if (value is int)
                {
                    return (int)value;
                }
                else if (value is long)
                {
                    return System.Convert.ToInt32(value);
                }
                else if ( value is string)
                {
                    // convert to 0 if empty, starting with a "<" or a letter
                    string v = value.ToString();

                    if (v.Length == 0) return 0;
                    // Empty text, text starting with "<", and text starting with any character
                    // from 'A' upward (which includes lowercase letters) count as 0 without trying
                    // a conversion.
                    if (v[0] == '<' || v[0] >= 'A') return 0;

                }

                // Other inputs, such as doubles or numeric strings, go through Convert. Anything
                // unconvertible or out of int range throws and is turned into 0 by the catch.
                return System.Convert.ToInt32(value);

              
            }
            catch
            {
                return 0;
            }

           
        }
        /// <summary>
        /// Single cell form. The second corner is parsed but discarded.
        /// </summary>
        public static bool ExcelCellRefToSheetRowCol(string cellRef, out string sheet, out int row1, out int col1)
        {
            int row2 = 0;
            int col2 = 0;
            return Library.ExcelCellRefToSheetRowCol(cellRef, out sheet, out row1, out col1, out row2, out col2);
        }

        /// <summary>
        /// Parses references such as "'Data'!$A$1:$C$10" into the sheet name and one based corners.
        /// Returns false for empty text, a reference starting with a digit, or a zero row or
        /// column.
        /// </summary>
        public static bool ExcelCellRefToSheetRowCol(string cellRef, out string sheet, out  int row1, out int col1, out int row2, out int col2)
        {
            sheet = "";
            row1 = 1;
            col1 = 0;
            row2 = 1;
            col2 = 0;

            string cr2 = "";

            if (String.IsNullOrEmpty(cellRef)) return false;

            try
            {
                // get any sheet

                string s;
                int value;
                int mag;

                if (cellRef.Contains("!"))
                {
                    int i = cellRef.IndexOf("!");
                    // Quotes around sheet names such as 'My Sheet'!A1 are stripped, so the name
                    // can be used directly to look up a worksheet.
                    sheet = Library.MidZ(cellRef, 0, i).Replace("'", ""); ;
                    cellRef = Library.MidZ(cellRef, i + 1, cellRef.Length);
                }

                // clear anchors
                cellRef = cellRef.Replace("$", "");

                // cell refs cant start with numbers
                if (cellRef[0] >= '0' && cellRef[0] <= '9')
                {
                    return false;
                }


                // check for range
                if (cellRef.Contains(":"))
                {
                    // The second corner is taken as at most 50 characters after the colon, which
                    // is far longer than any cell reference.
                    cr2 = Library.MidZ(cellRef, cellRef.IndexOf(":") + 1, 50);
                    cellRef = Library.MidZ(cellRef, 0, cellRef.IndexOf(":"));
                }

                s = "";


                for (int i = 0; i < cellRef.Length; i++)
                {
                    if ( cellRef[i] >= '0' && cellRef[i] <= '9')
                    {
                        // Everything from the first digit on is taken as the row number. If that
                        // text is not purely numeric, ValInt returns 0 and the check below rejects
                        // the reference.
                        row1 = Library.ValInt(Library.MidZ(cellRef, i, 10));
                        s = cellRef.Substring(0, i);
                        break;
                    }

                    if (cellRef[i] < 'A' || cellRef[i] > 'Z') // only the capital letters A to Z are column letters
                    {
                        return false;
                    }
                }

                value = 0;
                mag = 0;

                // Letters are read right to left as base 26 digits with A = 1 and no zero digit.
                // For example "AB" gives B = 2 plus A = 1 * 26, so column 28.
                for (int i = s.Length - 1; i >= 0; i--)
                {
                    value = (int)s[i] - 64;
                    if (mag > 0) value = value * (int)Math.Pow(26, mag);
                    col1 = col1 + value;
                    mag++;
                }

                // A reference with no digits leaves row1 at its default of 1, but col1 stays 0
                // because s stays empty, so "A" alone is rejected.
                if (row1 < 1 || col1 < 1) return false;


                // A single cell reference is returned as a one cell range, so callers can always
                // use both corners.
                if (cr2.Length == 0)
                {
                    row2 = row1;
                    col2 = col1;

                    return true;
                }


                // second cell of the range
                cellRef = cr2;

                s = "";


                for (int i = 0; i < cellRef.Length; i++)
                {
                    if (cellRef[i] >= '0' && cellRef[i] <= '9')
                    {
                        row2 = Library.ValInt(Library.MidZ(cellRef, i, 10));
                        s = cellRef.Substring(0, i);
                        break;
                    }

                    if (cellRef[i] < 'A' || cellRef[i] > 'Z') // only the capital letters A to Z are column letters
                    {
                        return false;
                    }
                }

                value = 0;
                mag = 0;

                for (int i = s.Length - 1; i >= 0; i--)
                {
                    value = (int)s[i] - 64;
                    if (mag > 0) value = value * (int)Math.Pow(26, mag);
                    col2 = col2 + value;
                    mag++;
                }

                if (row2 < 1 || col2 < 1) return false;

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Generates a range reference from a one based row and col index
        /// </summary>
        /// <param name="rowIndex1">first row index, one based</param>
        /// <param name="colIndex1">first col index, one based</param>
        /// <param name="rowIndex2">second row index, one based</param>
        /// <param name="colIndex2">second col index, one based</param>
        /// <returns></returns>
        public static string ExcelRange(int rowIndex1, int colIndex1, int rowIndex2, int colIndex2)
        {
            return ExcelCellRef(rowIndex1, colIndex1, false, false) + ":" + ExcelCellRef(rowIndex2, colIndex2, false, false);
        }

        /// <summary>
        /// Generates a range reference from a one based row and col index
        /// </summary>
        /// <param name="rowIndex1">first row index, one based</param>
        /// <param name="colIndex1">first col index, one based</param>
        /// <param name="rowIndex2">second row index, one based</param>
        /// <param name="colIndex2">second col index, one based</param>
        /// <param name="isAbsolute">true if anchored row and cols</param>
        /// <returns></returns>
        public static string ExcelRange(int rowIndex1, int colIndex1, int rowIndex2, int colIndex2, bool isAbsolute)
        {

            // Anchors both the row and the column of both corners when isAbsolute is true, for
            // example $A$1:$C$3.
            return ExcelCellRef(rowIndex1, colIndex1, isAbsolute, isAbsolute) + ":" + ExcelCellRef(rowIndex2, colIndex2, isAbsolute, isAbsolute);

        }

        /// <summary>
        /// Convenience function to create absolute cell references for dynamic cell Array copies.
        /// </summary>
        /// <param name="rowIndex">the ith row index of cell, one based</param>
        /// <param name="colIndex"> the ith col index of cell, one based</param>
        /// <returns></returns>
        public static string ExcelCellRefAbsolute(int rowIndex, int colIndex)
        {
            return ExcelCellRef(rowIndex, colIndex, true, true);
        }

        /// <summary>
        /// Converts a one based index into a relative excel cell reference
        /// </summary>
        /// <param name="rowIndex">the ith row index of cell, one based</param>
        /// <param name="colIndex"> the ith col index of cell, one based</param>
        /// <returns></returns>
        public static string ExcelCellRef(int rowIndex, int colIndex)
        {
            return ExcelCellRef(rowIndex, colIndex, false, false);
        }


        /// <summary>
        /// Converts a one based index into an anchored or unanchored excel cell reference
        /// </summary>
        /// <param name="rowIndex">the ith row index of cell, one based</param>
        /// <param name="colIndex"> the ith col index of cell, one based</param>
        /// <param name="rowIsAbsolute">flag to set hard lock (anchoring) on row</param>
        /// <param name="colIsAbsolute">flag to set hard lock (anchoring) on column</param>
        /// <returns></returns>
        public static string ExcelCellRef(int rowIndex, int colIndex, bool rowIsAbsolute, bool colIsAbsolute)
        {

            // Zero or negative indexes produce an empty string rather than an invalid reference.
            if (rowIndex <= 0 || colIndex <= 0) return "";

            string colCode = "";

            while (colIndex > 0)
            {
                // Columns have no zero digit, so one is subtracted before taking the remainder. 26
                // maps to "Z" and 27 to "AA", and integer division carries the rest, for example
                // 702 becomes "ZZ".
                int num = (colIndex - 1) % 26;
                colCode = Convert.ToChar(65 + num).ToString() + colCode;
                colIndex = (colIndex - num) / 26;
            }


            // With both flags set the result is "$A$1". The column flag alone gives "$A1", and the
            // row flag alone gives "A$1".
            if (colIsAbsolute & rowIsAbsolute)
            {
                return "$" + colCode + "$" + rowIndex.ToString();
            }
            else if (colIsAbsolute)
            {
                return "$" + colCode + rowIndex.ToString();

            }
            else if (rowIsAbsolute)
            {
                return colCode + "$" + rowIndex.ToString();
            }
            else
            {
                return colCode + rowIndex.ToString();
            }

        }


    }
}
