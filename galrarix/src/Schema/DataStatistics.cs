/*
 * Collects (x, y) pairs of doubles and fits regressions over them: Forecast extends a
 * least-squares straight line and Growth an exponential curve. Points arrive either as up to 24
 * loose argument pairs converted by GroomX, or from a query result. In a query result, the first
 * usable period, date or number column becomes x and the next number column becomes y. Dates
 * become Windows file-time ticks so they can be regressed as numbers, and baseDataTypeOfX records
 * which kind x holds. Loading appends to items and never clears it.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Schema
{
    [Serializable]
    [System.Xml.Serialization.XmlType("DataStatisticsItem", Namespace = "Schema.DataStatistics")]
    public class DataStatisticsItem
    {
        public double x;
        public double y;

        public DataStatisticsItem() { }

        public DataStatisticsItem(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlType("DataStatisticsList", Namespace = "Schema.DataStatistics")]
    public class DataStatisticsList
    {
        public List<DataStatisticsItem> items = new List<DataStatisticsItem>();
        /// <summary>
        /// Starts as Number and is changed only by Load(Results); GroomXBasedOnDataType uses it to
        /// pick a conversion.
        /// </summary>
        public galrarix.Schema.Field.CalDataTypeBase baseDataTypeOfX = Field.CalDataTypeBase.Number; //x value
        [System.Xml.Serialization.XmlIgnore]
        public DataStatisticsItem this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public DataStatisticsList() { }

        public void Add(DataStatisticsItem item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Null gives 0 and a DateTime gives its file time whatever the recorded type. Any other
        /// value is read as a date or a number according to baseDataTypeOfX, with number as the
        /// fallback.
        /// </summary>
        public double GroomXBasedOnDataType(object x)
        {
            if (x == null)
                return 0d;
            if (x is DateTime)
            {
                DateTime dt = galrarix.Library.Data.ValDateTime(x);
                return dt.ToFileTime();
            }
            else
            {
                switch (baseDataTypeOfX)
                {
                    case galrarix.Schema.Field.CalDataTypeBase.Number:
                        return galrarix.Library.Data.ValDouble(x);
                    case galrarix.Schema.Field.CalDataTypeBase.Date:
                        DateTime dt = galrarix.Library.Data.ValDateTime(x);
                        return dt.ToFileTime();
                    default:
                        return galrarix.Library.Data.ValDouble(x);
                } 
            }
        }

        /// <summary>
        /// Checks run in order: null, DateTime, numeric, period text, and finally ValDouble.
        /// Example: a DateTime becomes its file time before the numeric test is reached.
        /// </summary>
        public double GroomX(object x)
        {
            if (x == null)
                return 0d;
            if (x is DateTime)
            {
                return galrarix.Library.Data.ValDateTime(x).ToFileTime();
            }
            if (galrarix.Library.Data.IsNumeric(x))
            {
                return galrarix.Library.Data.ValDouble(x);
            }
            if (galrarix.Library.Data.IsPeriod(x))
            {
                return galrarix.Library.Data.ValPeriod(galrarix.Library.Strings.FormatObject(x));
            }
            return galrarix.Library.Data.ValDouble(x);
        }

        /// <summary>
        /// Each pair is added only when its x is non-null, so trailing pairs can be left out. The
        /// result is true whenever items is non-empty, which includes points loaded earlier.
        /// </summary>
        public bool Load(object x1, object y1 = null, object x2 = null, object y2 = null, object x3 = null, object y3 = null, object x4 = null, object y4 = null, object x5 = null, object y5 = null, object x6 = null, object y6 = null, object x7 = null, object y7 = null, object x8 = null, object y8 = null, object x9 = null, object y9 = null, object x10 = null, object y10 = null, object x11 = null, object y11 = null, object x12 = null, object y12 = null, object x13 = null, object y13 = null, object x14 = null, object y14 = null, object x15 = null, object y15 = null, object x16 = null, object y16 = null, object x17 = null, object y17 = null, object x18 = null, object y18 = null, object x19 = null, object y19 = null, object x20 = null, object y20 = null, object x21 = null, object y21 = null, object x22 = null, object y22 = null, object x23 = null, object y23 = null, object x24 = null, object y24 = null)
        {
            LoadValuePair(x1, y1);
            LoadValuePair(x2, y2);
            LoadValuePair(x3, y3);
            LoadValuePair(x4, y4);
            LoadValuePair(x5, y5);
            LoadValuePair(x6, y6);
            LoadValuePair(x7, y7);
            LoadValuePair(x8, y8);
            LoadValuePair(x9, y9);
            LoadValuePair(x10, y10);
            LoadValuePair(x11, y11);
            LoadValuePair(x12, y12);
            LoadValuePair(x13, y13);
            LoadValuePair(x14, y14);
            LoadValuePair(x15, y15);
            LoadValuePair(x16, y16);
            LoadValuePair(x17, y17);
            LoadValuePair(x18, y18);
            LoadValuePair(x19, y19);
            LoadValuePair(x20, y20);
            LoadValuePair(x21, y21);
            LoadValuePair(x22, y22);
            LoadValuePair(x23, y23);
            LoadValuePair(x24, y24);
            return (items.Count > 0);
        }

        /// <summary>
        /// Both coordinates go through GroomX, so a null y is stored as 0 while a null x skips the
        /// pair.
        /// </summary>
        public void LoadValuePair(object x, object y)
        {
            if (x == null)
                return;
            var dsi = new DataStatisticsItem();
            dsi.x = GroomX(x);
            dsi.y = GroomX(y);
            items.Add(dsi);
        }

        /// <summary>
        /// Reads the first row cells into points, skipping hidden columns. The result is false when
        /// no x column or no y column was found.
        /// </summary>
        public bool Load(galrarix.Query.Data.Results ds, bool getXOnly = false)
        {
            // These positions persist across rows. They are fixed on the first row that has
            // suitable columns, and later rows reuse them.
            int iX = -1, iY = -1;
            foreach (var r in ds.row.items)
            {
                int c;
                DataStatisticsItem item = new DataStatisticsItem();
                for (c = 0; c < ds.column.items.Count; c++)
                {
                    if (ds.column.items[c].hidden == true)
                        continue;
                    // Period is tested by exact type before the base-type tests, so a period
                    // column counts as a number axis.
                    if (iX == -1)
                    {
                        if (ds.column.items[c].dataType == galrarix.Schema.Field.CalDataType.Period) {
                            iX = c;
                            baseDataTypeOfX = galrarix.Schema.Field.CalDataTypeBase.Number;
                        }
                        else if (ds.column.items[c].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date) {
                            iX = c;
                            baseDataTypeOfX = galrarix.Schema.Field.CalDataTypeBase.Date;
                        }    
                        else if (ds.column.items[c].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date) {
                            iX = c;
                            baseDataTypeOfX = galrarix.Schema.Field.CalDataTypeBase.Date;
                        }    
                        else if (ds.column.items[c].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number) {
                            iX = c;
                            baseDataTypeOfX = galrarix.Schema.Field.CalDataTypeBase.Number;
                        }    
                        else
                            continue;
                    }
                    else if (iY == -1)
                    {
                        // Only a number column that comes after the x column can become y.
                        if (ds.column.items[c].dataTypeBase != galrarix.Schema.Field.CalDataTypeBase.Number)
                            continue;
                        iY = c;
                    }

                    if (iX == c)
                    {
                        // A null cell gives x = 0, a period is parsed from its text, and
                        // date-typed cells become file-time ticks.
                        if (r.cell[c].value == null)
                            item.x = 0;
                        else if (ds.column.items[c].dataType == galrarix.Schema.Field.CalDataType.Period)
                        {
                            item.x = galrarix.Library.Data.ValPeriod(r.cell[c].value.ToString());
                        }
                        else if (ds.column.items[c].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                        {
                            DateTime d = galrarix.Library.Data.ValDateTime(r.cell[c].value);
                            item.x = d.ToFileTime();
                        }
                        else if (ds.column.items[c].dataType == galrarix.Schema.Field.CalDataType.Date || ds.column.items[c].dataType == galrarix.Schema.Field.CalDataType.DateTime)
                        {
                            DateTime d = galrarix.Library.Data.ValDateTime(r.cell[c].value);
                            item.x = d.ToFileTime();
                        }
                        else if (ds.column.items[c].dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                        {
                            DateTime d = galrarix.Library.Data.ValDateTime(r.cell[c].value);
                            item.x = d.ToFileTime();
                        }
                        else
                        {
                            item.x = galrarix.Library.Data.ValDouble(r.cell[c].value);
                        }
                        // In x-only mode the point is added as soon as x is read, and y stays 0.
                        if (getXOnly)
                            Add(item);
                        continue;
                    }

                    if (iY == c)
                    {
                        item.y = galrarix.Library.Data.ValDouble(r.cell[c].value);
                        if (!getXOnly)
                            Add(item);
                        // Once y is read the point is added, and the rest of the row is skipped.
                        break;
                    }
                }
            }

            // In x-only mode points may already have been added even when this returns false.
            if (iX == -1 || iY == -1)
                return false;

            return true;
        }

        /// <summary>
        /// Least-squares line y = b + a·x, evaluated at x. Example: points (1,2), (2,4), (3,6) give
        /// averages 2 and 4, numerator 4, denominator 2, slope 2 and b 0, so Forecast(4) is 8.
        /// </summary>
        public double Forecast(double x)
        {
            double averageX = 0;
            double averageY = 0;
            double a = 0, b = 0, numerator = 0, denominator = 0;

            int countX = 0;
            int countY = 0;

            for (int c = 0; c < items.Count; c++)
            {
                averageX += items[c].x;
                countX++;
                averageY += items[c].y;
                countY++;
            }
            if (countX == 0)
                averageX = 0;
            else
                averageX /= countX;
            if (countY == 0)
                averageY = 0;
            else
                averageY /= countY;

            for (int i = 0; i < items.Count; i++)
            {
                denominator += Math.Pow(items[i].x - averageX, 2);
                numerator += ((items[i].x - averageX) * (items[i].y - averageY));
            }
            // When all x values are equal, or there are no points, the slope is 0 and the result
            // is averageY (0 when empty).
            if (denominator == 0)
                a = 0;
            else
                a = numerator / denominator;
            b = averageY - a * averageX;
            return b + a * x;
        }

        /// <summary>
        /// Fits ln y = b + m·x by least squares over means and returns exp(b + m·newX). Example:
        /// points (0,1) and (1,e) give m = 1 and b = 0, so Growth(2) is e².
        /// </summary>
        public double Growth(double newX, bool useConst = true)
        {
            var count = items.Count;
            if (count == 0)
                return 0;
            double xSum = 0, yLogSum = 0, xyLogSum = 0, xSqSum = 0, m, b;
            for (var i = 0; i < count; i++)
            {
                var xi = items[i].x;
                // A y of zero or below makes Math.Log return negative infinity or NaN, which
                // carries into the result.
                var yLogi = Math.Log(items[i].y);
                xSum += xi;
                yLogSum += yLogi;
                xyLogSum += (xi * yLogi);
                xSqSum += (xi * xi);
            }
            xSum /= count;
            yLogSum /= count;
            xyLogSum /= count;
            xSqSum /= count;
            if (useConst == true)
            {
                m = (xyLogSum - xSum * yLogSum) / (xSqSum - (xSum * xSum));
                b = yLogSum - m * xSum;
            }
            else
            {
                // Without the constant the fit passes through the origin in log space: m =
                // mean(x·ln y) / mean(x²) and b = 0.
                m = xyLogSum / xSqSum;
                b = 0;
            }
            return Math.Exp(b + m * newX);
        }
    }
}
