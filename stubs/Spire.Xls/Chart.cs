// Stand-in for the Spire.Xls chart model that galrarix.SpireXls calls: a chart's data range and
// series come from EPPlus; series formats and labels are plain settings kept with each series.
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using Spire.Xls.Charts;
using Spire.Xls.Core.Spreadsheet.Charts;

namespace Spire.Xls
{
    public enum ExcelChartType { ColumnClustered, ColumnStacked, BarClustered, BarStacked, Line, LineMarkers, Area, XYScatter, Radar, Bubble, Pie, Pie3D, PieExploded, Doughnut, DoughnutExploded }
    public enum ExcelColors { Automatic, Black, White, Red, Green, Blue, Yellow, Gray }
    public enum ChartLinePatternType { Solid, Dash, Dot, DashDot, None }
    public enum ChartLineWeightType { Hairline, Narrow, Medium, Wide }
    public enum ExcelPatternType { None, Solid, Percent50, Percent25 }
    public enum ShapeFillType { SolidColor, Gradient, Texture, Pattern, Picture, NoFill }
    public enum DataLabelPositionType { Automatic, Center, Inside, Outside, Above, Below, Left, Right }

    public class Chart
    {
        private static readonly ConditionalWeakTable<ExcelChartSerie, XlsChartSerie> _series = new ConditionalWeakTable<ExcelChartSerie, XlsChartSerie>();
        private readonly Worksheet _sheet;
        internal readonly ExcelChart Inner;
        internal Chart(Worksheet sheet, ExcelChart inner) { _sheet = sheet; Inner = inner; }

        public string Name => Inner.Name;
        public bool SeriesDataFromRange { get; set; }

        public ExcelChartType ChartType
        {
            get { ExcelChartType type; return Enum.TryParse(Inner.ChartType.ToString(), out type) ? type : ExcelChartType.ColumnClustered; }
        }

        public SeriesCollection Series => new SeriesCollection(this);

        internal XlsChartSerie SerieAt(int index)
        {
            return _series.GetValue(Inner.Series[index], s => new XlsChartSerie());
        }

        /// <summary>The block of the header row, the category column and one column a series.</summary>
        public CellRange DataRange
        {
            get
            {
                if (Inner.Series.Count == 0) return null;
                ExcelAddress first = new ExcelAddress(Inner.Series[0].Series);
                ExcelAddress last = new ExcelAddress(Inner.Series[Inner.Series.Count - 1].Series);
                int column = string.IsNullOrEmpty(Inner.Series[0].XSeries) ? first.Start.Column : new ExcelAddress(Inner.Series[0].XSeries).Start.Column;
                string address = Inner.Series[0].Series;
                Worksheet ws = address.Contains("!") ? _sheet.Book.Worksheets[address.Substring(0, address.IndexOf('!')).Trim('\'')] : _sheet;
                return ws[Math.Max(1, first.Start.Row - 1), column, first.End.Row, last.End.Column];
            }
            set
            {
                ExcelAddressBase a = value.Cells;
                string sheet = "'" + value.Owner.Name + "'!";
                while (Inner.Series.Count > 0) Inner.Series.Delete(0);
                string categories = sheet + ExcelCellBase.GetAddress(a.Start.Row + 1, a.Start.Column, a.End.Row, a.Start.Column);
                for (int column = a.Start.Column + 1; column <= a.End.Column; column++)
                {
                    ExcelChartSerie serie = Inner.Series.Add(sheet + ExcelCellBase.GetAddress(a.Start.Row + 1, column, a.End.Row, column), categories);
                    serie.HeaderAddress = new ExcelAddressBase(a.Start.Row, column, a.Start.Row, column);
                }
            }
        }
    }

    public class SeriesCollection
    {
        private readonly Chart _chart;
        internal SeriesCollection(Chart chart) { _chart = chart; }
        public int Count => _chart.Inner.Series.Count;
        public ChartSerie this[int index] => _chart.SerieAt(index);
    }
}

namespace Spire.Xls.Charts
{
    public class ChartSerie
    {
        public ChartSerieDataFormat Format { get; } = new XlsChartSerieDataFormat();
        public ChartDataPoints DataPoints { get; } = new ChartDataPoints();
    }

    public class ChartDataPoints
    {
        public ChartDataPoint DefaultDataPoint { get; } = new ChartDataPoint();
    }

    public class ChartDataPoint
    {
        public ChartDataLabels DataLabels { get; } = new XlsChartDataLabels();
    }

    public class ChartSerieDataFormat
    {
        public ChartBorder LineProperties { get; } = new XlsChartBorder();
        public ChartInterior AreaProperties { get; } = new XlsChartInterior();
    }

    public class ChartBorder { }
    public class ChartInterior { }
    public class ChartDataLabels { }
}

namespace Spire.Xls.Core.Spreadsheet.Charts
{
    public class XlsChartSerie : ChartSerie
    {
        public ExcelChartType SerieType { get; set; }
    }

    public class XlsChartFill
    {
        public ShapeFillType FillType { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }

    public class XlsChartSerieDataFormat : ChartSerieDataFormat
    {
        public Color ForeGroundColor { get; set; }
        public Color BackGroundColor { get; set; }
        public ExcelColors BackGroundKnownColor { get; set; }
        public XlsChartFill Fill { get; } = new XlsChartFill();
    }

    public class XlsChartBorder : ChartBorder
    {
        public Color Color { get; set; }
        public float CustomLineWeight { get; set; }
        public ExcelColors KnownColor { get; set; }
        public double Transparency { get; set; }
        public bool UseDefaultFormat { get; set; }
        public bool UseDefaultLineColor { get; set; }
        public ChartLineWeightType Weight { get; set; }
    }

    public class XlsChartInterior : ChartInterior
    {
        public Color BackgroundColor { get; set; }
        public ExcelColors BackgroundKnownColor { get; set; }
        public Color ForegroundColor { get; set; }
        public ExcelColors ForegroundKnownColor { get; set; }
        public ExcelPatternType Pattern { get; set; }
        public bool SwapColorsOnNegative { get; set; }
        public bool UseDefaultFormat { get; set; }
    }

    public class XlsChartDataLabels : ChartDataLabels
    {
        public bool HasBubbleSize { get; set; }
        public bool HasCategoryName { get; set; }
        public bool HasLegendKey { get; set; }
        public bool HasPercentage { get; set; }
        public bool HasSeriesName { get; set; }
        public bool HasValue { get; set; }
        public bool IsResizeShapeToFitText { get; set; }
        public bool IsTextWrapped { get; set; }
        public string NumberFormat { get; set; }
        public DataLabelPositionType Position { get; set; }
        public bool ShowLeaderLines { get; set; }
        public string Delimiter { get; set; }
    }
}

namespace Spire.Xls.Core.Spreadsheet { }
