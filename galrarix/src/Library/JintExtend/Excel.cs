/*
 * Exposes EPPlus workbook, worksheet, cell and style operations as plain methods that pass
 * packages and worksheets around as object handles. A package from Open or Create goes into the
 * worksheet lookups. The ExcelWorksheet they return is the handle taken by the row, column, cell,
 * style and comment methods. Every path that touches disk runs through FilePath, which expands a
 * %TEMP% token and then checks folder access before the file is read or written. Each method
 * recovers its handle with an as cast, so passing the wrong kind of object yields null and the
 * next member access throws NullReferenceException.
 */
using System;
using System.IO;
using OfficeOpenXml;
using System.Drawing;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;
using OfficeOpenXml.Drawing.Vml;
using System.Collections.Generic;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Keeps no workbook state of its own; callers hold the handles returned by Open, Create and
    /// the worksheet methods and pass them back in on each call.
    /// </summary>
    public class Excel
    {
        private Sys_Context context;

        public Excel(Sys_Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Asks Files.FolderAccessAllowed whether path lies in the server-side folder set and then
        /// in the secure server-side folder set, passing false as the last flag on both probes. If
        /// neither allows the path, the first check is repeated with that flag set to true and its
        /// result is ignored. What happens to a denied path is therefore decided inside
        /// Files.FolderAccessAllowed; this method itself returns nothing either way.
        /// </summary>
        public void FolderAccessAllowedCheck(string path)
        {
            if (galrarix.Library.Files.FolderAccessAllowed(galrarix.App.instance.idNo, path, galrarix.App.allowServerSideFolder, true, false))
                return;

            if (galrarix.Library.Files.FolderAccessAllowed(galrarix.App.instance.idNo, path, galrarix.App.allowServerSideSecureFolder, true, false))
                return;

            galrarix.Library.Files.FolderAccessAllowed(galrarix.App.instance.idNo, path, galrarix.App.allowServerSideFolder, true, true);
        }

        /// <summary>
        /// Replaces every %TEMP% occurrence with the folder from Files.TempFolderGet before the
        /// access check, so the check sees the real folder rather than the token. For example,
        /// %TEMP%\out.xlsx becomes that temp folder followed by \out.xlsx. A null path throws at
        /// Contains.
        /// </summary>
        public string FilePath(string path)
        {
            if (path.Contains("%TEMP%"))
                path = path.Replace("%TEMP%", galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, ""));


            FolderAccessAllowedCheck(path);
            return path;
        }

        /// <summary>
        /// The one-argument call binds here rather than to the overload below, because C# prefers
        /// the candidate that needs no default filled in; this one then forwards an empty password.
        /// </summary>
        public object Open(string filePath)
        {
            return Open(filePath, "");
        }

        /// <summary>
        /// Returns the ExcelPackage typed as object so the caller treats it as an opaque handle;
        /// the path is resolved and access-checked before any file is opened.
        /// </summary>
        public object Open(string filePath, string password="")
        {
            filePath = FilePath(filePath);
            
            ExcelPackage ep = null;
            // With a password, an unprotected open is tried first, and the password is used only
            // if that throws; any exception triggers the retry. A file that opens without a
            // password therefore ignores the one given, and a failure of the retry reaches the
            // caller. With no password, exceptions from opening reach the caller directly.
            if (password != null && password.Length > 0)
            {
                try
                {
                    ep = new ExcelPackage(new FileInfo(filePath));
                }
                catch
                {
                    ep = new ExcelPackage(new FileInfo(filePath), password);
                }
            }
            else
                ep = new ExcelPackage(new FileInfo(filePath));
            return ep;
        }

        /// <summary>
        /// All Create overloads funnel into the two-argument form, with empty strings for whatever
        /// the caller left out.
        /// </summary>
        public object Create()
        {
            return Create("", "");
        }

        public object Create(string filePath="")
        {
            return Create(filePath, "");
        }

        public object Create(string filePath="", string password="")
        {
            ExcelPackage ep = null;
            // Only a non-empty path is resolved and checked; an empty or null path means a package
            // with no backing file.
            if (filePath != null && filePath.Length > 0)
                filePath = FilePath(filePath);
            // A password is tested before the empty-path case, so with a password the package is
            // always built from a FileInfo and therefore needs a path.
            if(password != null && password.Length > 0)
                ep = new ExcelPackage(new FileInfo(filePath), password);
            else if(filePath == null || filePath.Length == 0)
                ep = new ExcelPackage();
            else
                ep = new ExcelPackage(new FileInfo(filePath));
            return ep;
        }

        /// <summary>
        /// Writes the package to the file it was opened or created with; no path goes through
        /// FilePath here, since Open or Create already checked any path the package holds.
        /// </summary>
        public void Save(object wbObj)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            ep.Save();
        }

        public void SaveAs(object wbObj, string filePath)
        {
            SaveAs(wbObj, filePath, "");
        }

        /// <summary>
        /// Resolves %TEMP% and runs the access check on the target, then writes the package there,
        /// encrypted when a non-empty password is given and unencrypted otherwise.
        /// </summary>
        public void SaveAs(object wbObj, string filePath, string password="")
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            filePath = FilePath(filePath);
            FileInfo fileinfo = new FileInfo(filePath);
            if (password != null && password.Length > 0)
                ep.SaveAs(fileinfo, password);
            else
                ep.SaveAs(fileinfo);
        }

        /// <summary>
        /// The property methods are get/set pairs over the workbook's document properties; a set
        /// value is held in the package and reaches disk only when it is saved.
        /// </summary>
        public string WorkbookPropertyApplicationGet(object wbObj)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            return ep.Workbook.Properties.Application;
        }

        public void WorkbookPropertyApplicationSet(object wbObj, string value)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            ep.Workbook.Properties.Application = value;
        }

        public string WorkbookPropertyManagerGet(object wbObj)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            return ep.Workbook.Properties.Manager;
        }

        public void WorkbookPropertyManagerSet(object wbObj, string value)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            ep.Workbook.Properties.Manager = value;
        }

        public string WorkbookPropertyTitleGet(object wbObj)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            return ep.Workbook.Properties.Title;
        }

        public void WorkbookPropertyTitleSet(object wbObj, string value)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            ep.Workbook.Properties.Title = value;
        }

        public string WorkbookPropertySubjectGet(object wbObj)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            return ep.Workbook.Properties.Subject;
        }

        public void WorkbookPropertySubjectSet(object wbObj, string value)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            ep.Workbook.Properties.Subject = value;
        }

        public string WorkbookPropertyAuthorGet(object wbObj)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            return ep.Workbook.Properties.Author;
        }

        public void WorkbookPropertyAuthorSet(object wbObj, string value)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            ep.Workbook.Properties.Author = value;
        }

        /// <summary>
        /// Lists only sheets whose Hidden state is Visible, in workbook order, so hidden and very
        /// hidden sheets are left out and the array can be shorter than the worksheet count. A
        /// workbook with no visible sheet yields an empty array.
        /// </summary>
        public string[] WorksheetsGet(object wbObj)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            List<string> list = new List<string>();
            foreach (ExcelWorksheet ws in ep.Workbook.Worksheets)
            {
                if (ws.Hidden == eWorkSheetHidden.Visible)
                    list.Add(ws.Name);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Matches names after trimming both sides and ignoring case, so " Sales " finds a sheet
        /// named sales. Only visible sheets are candidates and the first match is returned; null
        /// means no visible sheet has that name.
        /// </summary>
        public ExcelWorksheet WorksheetGetByName(object wbObj, string worksheetName)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            foreach (ExcelWorksheet ws in ep.Workbook.Worksheets)
            {
                if (ws.Hidden == eWorkSheetHidden.Visible && ws.Name.Trim().Equals(worksheetName.Trim(), StringComparison.OrdinalIgnoreCase))
                    return ws;
            }
            return null;
        }

        /// <summary>
        /// Compares against each sheet's own Index property, not its position among visible sheets,
        /// so hidden sheets still take up index numbers and asking for the index of a hidden sheet
        /// returns null.
        /// </summary>
        public ExcelWorksheet WorksheetGetByIndex(object wbObj, int index)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            foreach (ExcelWorksheet ws in ep.Workbook.Worksheets)
            {
                if (ws.Hidden == eWorkSheetHidden.Visible && ws.Index == index)
                    return ws;
            }
            return null;
        }

        /// <summary>
        /// Returns the name of every table on the sheet, with no visibility filter; the array is
        /// empty when the sheet has none.
        /// </summary>
        public string[] WorksheetTablesGet(object wsObj)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            List<string> list = new List<string>();
            foreach (ExcelTable tableFirst in ws.Tables)
            {
                list.Add(tableFirst.Name);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Adds the sheet and returns it, so the result can go straight into the row, column and
        /// cell methods.
        /// </summary>
        public ExcelWorksheet WorksheetAdd(object wbObj, string sheetName)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            return ep.Workbook.Worksheets.Add(sheetName);
        }

        /// <summary>
        /// Unlike the lookups above, this name match also considers hidden sheets, so a hidden
        /// sheet can be deleted by name. The first match wins and its Index is handed to
        /// Worksheets.Delete; -1 marks not found, giving false with the workbook unchanged.
        /// </summary>
        public bool WorksheetDelete(object wbObj, string worksheetName)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            int index = -1;
            foreach (ExcelWorksheet ws in ep.Workbook.Worksheets)
            {
                if (ws.Name.Trim().Equals(worksheetName.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    index = ws.Index;
                    break;
                }
            }
            if (index == -1)
                return false;

            ep.Workbook.Worksheets.Delete(index);
            return true;
        }

        /// <summary>
        /// Only a visible sheet can be moved to the front; a hidden or unknown name returns false
        /// and nothing moves.
        /// </summary>
        public bool WorksheetMoveToStart(object wbObj, string worksheetName)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            int index = -1;
            foreach (ExcelWorksheet ws in ep.Workbook.Worksheets)
            {
                if (ws.Hidden == eWorkSheetHidden.Visible && ws.Name.Trim().Equals(worksheetName.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    index = ws.Index;
                    break;
                }
            }
            if (index == -1)
                return false;

            ep.Workbook.Worksheets.MoveToStart(index);
            return true;
        }

        /// <summary>
        /// Finds both sheets in one pass over all sheets, hidden ones included, without stopping
        /// early. If several names match after trimming and case folding, the last match wins for
        /// each. Both must be found before MoveAfter runs; otherwise false is returned and the
        /// order is unchanged.
        /// </summary>
        public bool WorksheetMoveAfter(object wbObj, string worksheetName, string afterSheetName)
        {
            ExcelPackage ep = wbObj as ExcelPackage;
            int index = -1;
            int afterIndex = -1;
            foreach (ExcelWorksheet ws in ep.Workbook.Worksheets)
            {
                if (ws.Name.Trim().Equals(worksheetName.Trim(), StringComparison.OrdinalIgnoreCase))
                    index = ws.Index;
                if (ws.Name.Trim().Equals(afterSheetName.Trim(), StringComparison.OrdinalIgnoreCase))
                    afterIndex = ws.Index;
            }
            if (index == -1 || afterIndex == -1)
                return false;

            ep.Workbook.Worksheets.MoveAfter(index, afterIndex);
            return true;
        }

        /// <summary>
        /// The row and column accessors pass the number straight to ws.Row or ws.Column and read or
        /// write its Hidden, Height or Width.
        /// </summary>
        public bool RowHiddenGet(object wsObj, int row)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
           return ws.Row(row).Hidden;
        }

        public void RowHiddenSet(object wsObj, int row, bool hidden = true)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Row(row).Hidden = hidden;
        }

        public double RowHeightGet(object wsObj, int row)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Row(row).Height;
        }

        public void RowHeightSet(object wsObj, int row, double height)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Row(row).Height = height;
        }

        /// <summary>
        /// Here the parameter named row holds the column number handed to ws.Column; the same holds
        /// for the other column methods below.
        /// </summary>
        public bool ColumnHiddenGet(object wsObj, int row)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Column(row).Hidden;
        }

        public void ColumnHiddenSet(object wsObj, int row, bool hidden = true)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Column(row).Hidden = hidden;
        }

        public double ColumnWidthGet(object wsObj, int row)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Column(row).Width;
        }

        public void ColumnWidthSet(object wsObj, int row, double width)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Column(row).Width = width;
        }

        /// <summary>
        /// Reads the raw value EPPlus holds for the cell, which is null for an empty cell.
        /// </summary>
        public object CellValueGet(object wsObj, int row, int col)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Cells[row, col].Value;
        }

        /// <summary>
        /// Takes an A1-style address such as B3 instead of row and column numbers.
        /// </summary>
        public object CellValueGet(object wsObj, string cellRef)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Cells[cellRef].Value;
        }

        /// <summary>
        /// Writes through ws.SetValue; the numeric and address forms differ only in how the cell is
        /// named.
        /// </summary>
        public void CellValueSet(object wsObj, int row, int col, object value)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.SetValue(row, col, value);
        }

        public void CellValueSet(object wsObj, string cellRef, object value)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.SetValue(cellRef, value);
        }

        /// <summary>
        /// Merges by default; the six-argument form with merge false undoes a merge on the same
        /// rectangle.
        /// </summary>
        public void CellMergeSet(object wsObj, int row, int col, int row2, int col2)
        {
            CellMergeSet(wsObj, row, col, row2, col2, true);
        }

        public void CellMergeSet(object wsObj, int row, int col, int row2, int col2, bool merge)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Merge = merge;
        }

        /// <summary>
        /// Every style setter applies to the inclusive rectangle from (row, col) to (row2, col2);
        /// pass the same pair twice to style one cell. Here the caller's double is narrowed to
        /// float, the type Font.Size takes.
        /// </summary>
        public void CellStyleFontSizeSet(object wsObj, int row, int col, int row2, int col2, double size)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Font.Size = (float)size;
        }

        public void CellStyleFontBoldSet(object wsObj, int row, int col, int row2, int col2, bool bold)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Font.Bold = bold;
        }

        public void CellStyleFontItalicSet(object wsObj, int row, int col, int row2, int col2, bool italic)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Font.Italic = italic;
        }

        public void CellStyleWrapTextSet(object wsObj, int row, int col, int row2, int col2, bool wrapText)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.WrapText = wrapText;
        }

        public void CellStyleFontNameSet(object wsObj, int row, int col, int row2, int col2, string fontName)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Font.Name = fontName;
        }

        /// <summary>
        /// Maps a case-insensitive name to ExcelVerticalAlignment; any unrecognised string falls
        /// back to Center, so a misspelt name gives Center. A null alignment throws at Equals.
        /// </summary>
        public void CellStyleVerticalAlignmentSet(object wsObj, int row, int col, int row2, int col2, string alignment)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ExcelVerticalAlignment va = global::OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            if (alignment.Equals("Center", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
            else if (alignment.Equals("Bottom", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelVerticalAlignment.Bottom;
            else if (alignment.Equals("Top", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelVerticalAlignment.Top;
            else if (alignment.Equals("Distributed", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelVerticalAlignment.Distributed;
            else if (alignment.Equals("Justify", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelVerticalAlignment.Justify;

            ws.Cells[row, col, row2, col2].Style.VerticalAlignment = va;
        }

        /// <summary>
        /// Same mapping for horizontal alignment with General as the fallback, so for example
        /// "middle" gives General, not Center.
        /// </summary>
        public void CellStyleHorizontalAlignmentSet(object wsObj, int row, int col, int row2, int col2, string alignment)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ExcelHorizontalAlignment va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.General;
            if (alignment.Equals("Center", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
            else if (alignment.Equals("Left", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
            else if (alignment.Equals("Right", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.Right;
            else if (alignment.Equals("General", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.General;
            else if (alignment.Equals("Distributed", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.Distributed;
            else if (alignment.Equals("Justify", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.Justify;
            else if (alignment.Equals("Fill", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.Fill;
            else if (alignment.Equals("CenterContinuous", StringComparison.OrdinalIgnoreCase))
                va = global::OfficeOpenXml.Style.ExcelHorizontalAlignment.CenterContinuous;

            ws.Cells[row, col, row2, col2].Style.HorizontalAlignment = va;
        }
        
        /// <summary>
        /// ColorTranslator.FromHtml accepts #RRGGBB hex such as #ff0000 as well as named HTML
        /// colours; a string it cannot parse throws before the style changes.
        /// </summary>
        public void CellStyleFontColorSet(object wsObj, int row, int col, int row2, int col2, string htmlColor = "#000000")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Font.Color.SetColor(ColorTranslator.FromHtml(htmlColor));
        }

        /// <summary>
        /// The fill pattern is set to Solid before the colour, since a fill colour only shows with
        /// a pattern type set; this also replaces any earlier pattern on the range.
        /// </summary>
        public void CellStyleBackgroundColorSet(object wsObj, int row, int col, int row2, int col2, string htmlColor = "#ffffff")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Fill.PatternType = ExcelFillStyle.Solid;
            ws.Cells[row, col, row2, col2].Style.Fill.BackgroundColor.SetColor(ColorTranslator.FromHtml(htmlColor));
        }

        /// <summary>
        /// Turns a border name into ExcelBorderStyle by case-insensitive comparison; any unknown
        /// name yields Thin, which is also the default the border setters pass.
        /// </summary>
        public ExcelBorderStyle _BorderStyleGet(string borderStyle)
        {
            ExcelBorderStyle bs = ExcelBorderStyle.Thin;
            if (borderStyle.Equals("thin", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.Thin;
            else if (borderStyle.Equals("Thick", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.Thick;
            else if (borderStyle.Equals("Double", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.Double;
            else if (borderStyle.Equals("Medium", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.Medium;
            else if (borderStyle.Equals("None", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.None;
            else if (borderStyle.Equals("Dotted", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.Dotted;
            else if (borderStyle.Equals("DashDot", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.DashDot;
            else if (borderStyle.Equals("DashDotDot", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.DashDotDot;
            else if (borderStyle.Equals("Dashed", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.Dashed;
            else if (borderStyle.Equals("MediumDashed", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.MediumDashed;
            else if (borderStyle.Equals("MediumDashDot", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.MediumDashDot;
            else if (borderStyle.Equals("MediumDashDotDot", StringComparison.OrdinalIgnoreCase))
                bs = ExcelBorderStyle.MediumDashDotDot;
            return bs;
        }

        /// <summary>
        /// Sets the left edge of every cell in the rectangle, style first and then colour; the
        /// Right, Top and Bottom versions below work the same way on their own edge.
        /// </summary>
        public void CellStyleBorderLeftSet(object wsObj, int row, int col, int row2, int col2, string borderStyle = "Thin", string htmlColor = "#000000")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Border.Left.Style = _BorderStyleGet(borderStyle);
            ws.Cells[row, col, row2, col2].Style.Border.Left.Color.SetColor(ColorTranslator.FromHtml(htmlColor));
        }

        public void CellStyleBorderRightSet(object wsObj, int row, int col, int row2, int col2, string borderStyle = "Thin", string htmlColor = "#000000")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Border.Right.Style = _BorderStyleGet(borderStyle);
            ws.Cells[row, col, row2, col2].Style.Border.Right.Color.SetColor(ColorTranslator.FromHtml(htmlColor));
        }

        public void CellStyleBorderTopSet(object wsObj, int row, int col, int row2, int col2, string borderStyle = "Thin", string htmlColor = "#000000")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Border.Top.Style = _BorderStyleGet(borderStyle);
            ws.Cells[row, col, row2, col2].Style.Border.Top.Color.SetColor(ColorTranslator.FromHtml(htmlColor));
        }

        public void CellStyleBorderBottomSet(object wsObj, int row, int col, int row2, int col2, string borderStyle = "Thin", string htmlColor = "#000000")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Border.Bottom.Style = _BorderStyleGet(borderStyle);
            ws.Cells[row, col, row2, col2].Style.Border.Bottom.Color.SetColor(ColorTranslator.FromHtml(htmlColor));
        }
        
        /// <summary>
        /// BorderAround draws only the outer edge of the whole rectangle, so the inner cell edges
        /// keep their borders, unlike the per-edge setters, which touch every cell.
        /// </summary>
        public void CellStyleBorderAroundSet(object wsObj, int row, int col, int row2, int col2, string borderStyle = "Thin", string htmlColor = "#000000")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Border.BorderAround(_BorderStyleGet(borderStyle), ColorTranslator.FromHtml(htmlColor));
        }

        /// <summary>
        /// Sets a number format string, for example 0.00 or yyyy-mm-dd, on every cell of the
        /// rectangle.
        /// </summary>
        public void CellStyleFormatSet(object wsObj, int row, int col, int row2, int col2, string format = "")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            ws.Cells[row, col, row2, col2].Style.Numberformat.Format = format;
        }

        /// <summary>
        /// The four CellRef methods parse an A1 address through the worksheet and report its bounds
        /// as 1-based numbers. For B2:D5 the row start and end are 2 and 5 and the column start and
        /// end are 2 and 4. A single cell such as C7 gives 7 for both rows and 3 for both columns.
        /// </summary>
        public int CellRefRowStart(object wsObj, string cellRef)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Cells[cellRef].Start.Row;
        }

        public int CellRefRowEnd(object wsObj, string cellRef)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Cells[cellRef].End.Row;
        }

        public int CellRefColumnStart(object wsObj, string cellRef)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Cells[cellRef].Start.Column;
        }

        public int CellRefColumnEnd(object wsObj, string cellRef)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Cells[cellRef].End.Column;
        }

        /// <summary>
        /// When the range reports no comment, a new one with an empty author is added only on the
        /// top-left cell (row, col); otherwise the existing comment's text is replaced.
        /// </summary>
        public void CellCommentTextSet(object wsObj, int row, int col, int row2, int col2, string text)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            if (ws.Cells[row, col, row2, col2].Comment == null)
                ws.Cells[row, col].AddComment(text, "");
            else
                ws.Cells[row, col, row2, col2].Comment.Text = text;
        }

        /// <summary>
        /// With no comment on the range, Comment is null and reading Text throws
        /// NullReferenceException, so the text has to be set first.
        /// </summary>
        public string CellCommentTextGet(object wsObj, int row, int col, int row2, int col2)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return ws.Cells[row, col, row2, col2].Comment.Text;
        }

        /// <summary>
        /// Needs an existing comment: the range's Comment is cast to ExcelVmlDrawingComment, and a
        /// missing comment makes the property write throw, so CellCommentTextSet must run first.
        /// </summary>
        public void CellCommentBackgroundColorSet(object wsObj, int row, int col, int row2, int col2, string htmlColor = "#FFFFFF")
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            (ws.Cells[row, col, row2, col2].Comment as ExcelVmlDrawingComment).BackgroundColor = ColorTranslator.FromHtml(htmlColor);
        }

        /// <summary>
        /// Returns Color.ToString(), the System.Drawing text form such as Color [A=255, R=255, G=0,
        /// B=0], rather than an HTML hex string like the setter takes. A missing comment throws
        /// here as in the setter.
        /// </summary>
        public string CellCommentBackgroundColorGet(object wsObj, int row, int col, int row2, int col2)
        {
            ExcelWorksheet ws = wsObj as ExcelWorksheet;
            return (ws.Cells[row, col, row2, col2].Comment as ExcelVmlDrawingComment).BackgroundColor.ToString();
        }
    }
}
