// Stand-in for the Spire.Xls workbook, worksheet and cell types that galrarix.SpireXls calls.
// Values, sheets and chart ranges are kept by EPPlus; no rendering engine is rebuilt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;

namespace Spire.Xls
{
    public class Workbook
    {
        internal ExcelPackage Package = new ExcelPackage();

        public Workbook()
        {
            Package.Workbook.Worksheets.Add("Sheet1");
        }

        public WorksheetsCollection Worksheets => new WorksheetsCollection(this);

        public void LoadFromFile(string fileName)
        {
            Package = new ExcelPackage(new FileInfo(fileName));
            if (Package.Workbook.Worksheets.Count == 0) throw new InvalidDataException("No worksheet in " + fileName);
        }

        public void SaveToFile(string fileName)
        {
            Package.SaveAs(new FileInfo(fileName));
        }

        /// <summary>Charts are not rendered: the image is a blank placeholder of the chart's size.</summary>
        public Image SaveChartAsImage(Worksheet worksheet, int chartIndex)
        {
            Chart chart = worksheet.Charts[chartIndex];
            return Placeholder(Math.Max(1, chart.Inner.To.Column - chart.Inner.From.Column) * 64, Math.Max(1, chart.Inner.To.Row - chart.Inner.From.Row) * 20);
        }

        internal static Bitmap Placeholder(int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
            return bitmap;
        }
    }

    public class WorksheetsCollection
    {
        private readonly Workbook _workbook;
        internal WorksheetsCollection(Workbook workbook) { _workbook = workbook; }

        public Worksheet this[int index] => new Worksheet(_workbook, _workbook.Package.Workbook.Worksheets[index + 1]);

        public Worksheet this[string name]
        {
            get
            {
                ExcelWorksheet ws = _workbook.Package.Workbook.Worksheets[name];
                if (ws == null) throw new ArgumentException("Worksheet not found: " + name);
                return new Worksheet(_workbook, ws);
            }
        }
    }

    public class Worksheet
    {
        internal readonly Workbook Book;
        internal readonly ExcelWorksheet Sheet;
        internal Worksheet(Workbook book, ExcelWorksheet sheet) { Book = book; Sheet = sheet; }

        public string Name => Sheet.Name;
        public CellRange this[int row, int column] => new CellRange(this, Sheet.Cells[row, column]);
        public CellRange this[int row, int column, int lastRow, int lastColumn] => new CellRange(this, Sheet.Cells[row, column, lastRow, lastColumn]);
        public CellRange this[string name] => new CellRange(this, Sheet.Cells[name]);
        /// <summary>
        /// Spire.Xls gives a cell range here; this stub returns the worksheet itself, so Range[...]
        /// goes straight to the worksheet's own indexers.
        /// </summary>
        public Worksheet Range => this;
        public ChartsCollection Charts => new ChartsCollection(this);

        /// <summary>Sheets are not rendered: writes a blank placeholder image of the used area.</summary>
        public void SaveToImage(string fileName)
        {
            ExcelAddressBase used = Sheet.Dimension;
            int cols = used == null ? 1 : used.Columns, rows = used == null ? 1 : used.Rows;
            using (Bitmap bitmap = Workbook.Placeholder(cols * 64, rows * 20))
                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>A one-page PDF (PDFsharp) holding the placeholder image of SaveToImage.</summary>
        public void SaveToPdf(string fileName)
        {
            string png = Path.GetTempFileName();
            SaveToImage(png);
            using (PdfSharp.Pdf.PdfDocument pdf = new PdfSharp.Pdf.PdfDocument())
            {
                using (PdfSharp.Drawing.XImage image = PdfSharp.Drawing.XImage.FromFile(png))
                using (PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(pdf.AddPage()))
                    gfx.DrawImage(image, 0, 0);
                pdf.Save(fileName);
            }
            File.Delete(png);
        }
    }

    public class CellRange
    {
        internal readonly Worksheet Owner;
        internal readonly ExcelRange Cells;
        internal CellRange(Worksheet owner, ExcelRange cells) { Owner = owner; Cells = cells; }

        public object Value2
        {
            get => Cells.Value;
            set => Cells.Value = value;
        }

        /// <summary>A leading apostrophe stores the rest as text, as in a spreadsheet cell.</summary>
        public string Value
        {
            get => Cells.Value?.ToString() ?? "";
            set => Cells.Value = value != null && value.StartsWith("'") ? value.Substring(1) : value;
        }

        public string Text
        {
            get => Cells.Text;
            set => Cells.Value = value;
        }

        public string RangeAddress => Owner.Name + "!" + Cells.FullAddressAbsolute.Substring(Cells.FullAddressAbsolute.IndexOf('!') + 1);
    }

    public class ChartsCollection
    {
        private readonly Worksheet _sheet;
        private readonly List<ExcelChart> _charts;
        internal ChartsCollection(Worksheet sheet)
        {
            _sheet = sheet;
            _charts = sheet.Sheet.Drawings.OfType<ExcelChart>().ToList();
        }

        public int Count => _charts.Count;
        public Chart this[int index] => new Chart(_sheet, _charts[index]);
    }
}
