/*
 * Turns an RSS 2.0 or Atom feed held as text into a tabular result. The text is parsed as XML, and
 * the root element decides whether rss item or Atom entry elements become rows. Each row's direct
 * children are matched by name onto a fixed set of columns. Column positions are hard-coded, so
 * the column list built before the row loop and the cell indexes used inside it must stay in the
 * same order, and each text column's attr records the longest value length seen. A document with
 * neither root, or with no items, is converted to JSON and handed to the JSON list method, which
 * the second method also wraps without its out value.
 */
using System;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Messaging;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using galrarix.Library;
using galrarix.Query.Data;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        /// <summary>
        /// Fills rs with one row per feed item. rs is expected to arrive with no columns, because
        /// columns are appended here and the cell indexes assume Title sits at position 0.
        /// filterStartPos is only passed on to the JSON fallback.
        /// </summary>
        public void _SystemWebPageListExecuteFeed(string htmlPageBuf, string filterStartPos, string startPart, string endPart, bool filterCleanData, Results rs)
        {
            // Load page to a xml-document
            System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
            // With no resolver, external references such as a DTD named in the page are not
            // fetched while loading.
            xd.XmlResolver = null;
            try
            {
                // The first attempt loads from a stream of UTF-16 bytes that match the text as
                // given. If that throws, the catch below parses the same text as a
                // plain string.
                using (MemoryStream stream = new MemoryStream())
                {
                    // Encoding.Unicode makes the writer put a UTF-16 byte order mark at the start
                    // of the empty stream, which lets Load detect the encoding of the bytes that
                    // follow.
                    StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.Unicode);
                    writer.Write(htmlPageBuf);
                    writer.Flush();
                    // Rewinding is required: after Flush the position sits at the end, and Load
                    // would otherwise read no data.
                    stream.Position = 0;
                    xd.Load(stream);
                }
            }
            catch
            {
                // The retry uses a fresh document with the same null resolver. If LoadXml throws
                // as well, the exception propagates to the caller.
                xd = new System.Xml.XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(htmlPageBuf);
            }
        
            // Build XmlNodeList collection from start point
            XmlNodeList xn = null;
            // The root element's name, compared ignoring case, decides the format.
            // GetElementsByTagName returns matching elements at any depth below the root, not only
            // direct children.
            XmlElement xe = xd.DocumentElement;
            if (xe.Name.Equals("feed", StringComparison.OrdinalIgnoreCase))
            {
                // atom 1.0 - https://tools.ietf.org/html/rfc4287
                xn = xe.GetElementsByTagName("entry");
                // An Atom root with no entry elements is treated like an unknown format, so it
                // falls through to the JSON path.
                if (xn.Count==0)
                {
                    xn = null;
                }
               
            }
            // Both checks run, but a root name can match at most one of them.
            if (xe.Name.Equals("rss", StringComparison.OrdinalIgnoreCase))
            {
                // rss 2.0 - http://www.rssboard.org/rss-specification
                xn = xe.GetElementsByTagName("item");
                if (xn.Count == 0)
                {
                    xn = null;
                }
            }

            // Reached when the root is neither rss nor feed, or when it has no items. The XML is
            // handed over as JSON and this method returns without adding any feed columns.
            if (xn == null)
            {
                // try json conversion
                rs.column.items.Clear();
                // Clearing the columns first means the JSON method starts from an empty column
                // list, whatever rs held on entry.
                string jsonbuf = galrarix.Library.Serialize.ConvertXmlToJSON(xd);
                // The head cut (MidZ from 0 for 200) and tail cut (Right, 200) are stripped of
                // carriage returns, newlines and tabs, then trimmed.
                string jsonbuf200 = galrarix.Library.Strings.MidZ(jsonbuf, 0, 200).Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
                string jsonbuf200r = galrarix.Library.Strings.Right(jsonbuf, 200).Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
                // The two cuts go in as the start and end parts; queryItem is null and the field
                // selection and expand lists are empty.
                _SystemWebPageListExecuteJSON(jsonbuf, null, filterStartPos, jsonbuf200, jsonbuf200r, "", "", rs);
                return;
            }

            // Define columns

            rs.column.Add(new ColumnItem("Title", "T1"));
            // Column order fixes the cell indexes: Title 0, Link 1, Description 2, GUID 3, Source
            // 4, Enclosure 5, Category 6, Media 7, Image 8, Publish Date 9, Updated 10. Inserting
            // a column here shifts every index used in the row loop.
            rs.column.Add(new ColumnItem("Link", "T2"));
            rs.column.Add(new ColumnItem("Description", "T3"));
            rs.column.Add(new ColumnItem("GUID", "T4"));
            rs.column.Add(new ColumnItem("Source", "T5"));
            rs.column.Add(new ColumnItem("Enclosure", "T6"));  // item
            rs.column.Add(new ColumnItem("Category", "T7")); // item
            rs.column.Add(new ColumnItem("Media", "T8"));    // item
            rs.column.Add(new ColumnItem("Image", "T9"));    // item
            // The two date cells are filled with parsed values below, and no longest length is
            // recorded for them.
            rs.column.Add(new ColumnItem("Publish Date", "D1"));
            rs.column.Add(new ColumnItem("Updated", "D2"));  // item

            // add GeoRSS extras


            if (htmlPageBuf.Contains("<georss:"))
            {
                rs.column.Add(new ColumnItem("GEO Feature Name", "T10"));
                rs.column.Add(new ColumnItem("GEO Feature Type", "T11"));
                rs.column.Add(new ColumnItem("GEO Point", "T12")); // item

                // These five columns are typed Decimal with a Number base, matching the double
                // values their cells receive in the row loop.
                ColumnItem c = new ColumnItem("GEO Latitude", "N1");
                c.dataType = galrarix.Schema.Field.CalDataType.Decimal; // X
                c.dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number; // nnn.nn
                rs.column.Add(c);

                c = new ColumnItem("GEO Longitude", "N2");
                c.dataType = galrarix.Schema.Field.CalDataType.Decimal; // Y
                c.dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number;
                rs.column.Add(c);

                c = new ColumnItem("GEO Elevation ", "N3");
                c.dataType = galrarix.Schema.Field.CalDataType.Decimal; // Z
                c.dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number;
                rs.column.Add(c);

                c = new ColumnItem("GEO Floor ", "N4");
                c.dataType = galrarix.Schema.Field.CalDataType.Decimal; // H
                c.dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number;
                rs.column.Add(c);

                c = new ColumnItem("GEO Radius", "N5");
                c.dataType = galrarix.Schema.Field.CalDataType.Decimal; // RADIUS
                c.dataTypeBase = galrarix.Schema.Field.CalDataTypeBase.Number;
                rs.column.Add(c);

                rs.column.Add(new ColumnItem("GEO Line", "T13")); // item                
                rs.column.Add(new ColumnItem("GEO Box", "T14")); // item 
                rs.column.Add(new ColumnItem("GEO Polygon", "T15")); // item
            }

            // Extract data from each node
            foreach (XmlNode xi in xn)
            {
                // A row is created and added for every item, even one whose children match no
                // column; such an item becomes a row of empty cells.
                RowItem r = new RowItem();

                // build empty row
                for (int i = 1; i <= rs.column.items.Count; i++)
                {
                    // One empty cell per column is created first, so any index can be assigned in
                    // whatever order the children appear, and a field missing from an item stays
                    // an empty cell.
                    r.cell.Add(new CellItem());
                }

                // populate row data
                foreach (XmlNode xch in xi.ChildNodes)
                {
                    // Only direct children of the item are examined, and names are matched
                    // ignoring case. Name includes any prefix, so namespaced elements compare as
                    // prefix:local. If two children map to the same cell, the later one overwrites
                    // the earlier.
                    if (xch.Name.Equals("title", StringComparison.OrdinalIgnoreCase))
                    {
                        // attr holds the longest length seen for the column as a string, and
                        // ValInt turns it back into a number for the comparison. Example: titles
                        // of 12, 30 and 18 characters leave attr at 30.
                        r.cell[0].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[0].attr))
                            {
                                rs.column.items[0].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("link", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[1].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[1].attr))
                            {
                                rs.column.items[1].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("description", StringComparison.OrdinalIgnoreCase) || xch.Name.Equals("summary", StringComparison.OrdinalIgnoreCase))
                    {
                        // Atom summary shares this cell with RSS description. With filterCleanData
                        // the cell gets the result of HtmlTextLabelGet, but the recorded length is
                        // still that of the raw InnerText.
                        if (filterCleanData == true)
                        {
                            r.cell[2].value = galrarix.Library.Strings.HtmlTextLabelGet(xch.InnerText, true);
                        }
                        else
                        {
                            r.cell[2].value = xch.InnerText;
                        }
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[2].attr))
                            {
                                rs.column.items[2].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("guid", StringComparison.OrdinalIgnoreCase) || xch.Name.Equals("id", StringComparison.OrdinalIgnoreCase))
                    {
                        // Atom id shares the GUID cell with RSS guid.
                        r.cell[3].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[3].attr))
                            {
                                rs.column.items[3].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("source", StringComparison.OrdinalIgnoreCase) || xch.Name.Equals("author", StringComparison.OrdinalIgnoreCase))
                    {
                        // Atom author shares this cell with RSS source. The whole inner text is
                        // stored, so the text of nested child elements is concatenated without
                        // separators.
                        r.cell[4].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[4].attr))
                            {
                                rs.column.items[4].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("enclosure", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[5].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[5].attr))
                            {
                                rs.column.items[5].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("category", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[6].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[6].attr))
                            {
                                rs.column.items[6].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.ToLower().StartsWith("media"))
                    {
                        // Any element whose lowercased name starts with media lands here. A
                        // non-empty inner text is replaced by the value of the element's first
                        // attribute; if there is none, the exception is swallowed and the inner
                        // text stays. An element with empty inner text keeps the empty value, and
                        // its attributes are not read.
                        r.cell[7].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            try
                            {
                                r.cell[7].value = xch.Attributes[0].InnerText;
                                if (r.cell[7].value.ToString().Length > 0)
                                {
                                    // For media, the recorded length is that of the attribute
                                    // value, not the inner text.
                                    if (r.cell[7].value.ToString().Length > galrarix.Library.Data.ValInt(rs.column.items[7].attr))
                                    {
                                        rs.column.items[7].attr = r.cell[7].value.ToString().Length.ToString();
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (xch.Name.Equals("image", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[8].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[8].attr))
                            {
                                rs.column.items[8].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("pubdate", StringComparison.OrdinalIgnoreCase) || xch.Name.Equals("issued", StringComparison.OrdinalIgnoreCase))  // (ATOM)
                                                                                                                                                                // A string representation of a date
                    {
                        // A date is stored only when IsDate accepts the text; otherwise the cell
                        // keeps its empty default. Atom issued shares this column with RSS
                        // pubDate.
                        if (galrarix.Library.Data.IsDate(xch.InnerText, false))
                        {
                            r.cell[9].value = galrarix.Library.Data.ValDateTime(xch.InnerText);
                        }
                    }
                    else if (xch.Name.Equals("updated", StringComparison.OrdinalIgnoreCase))
                    {
                        if (galrarix.Library.Data.IsDate(xch.InnerText, false))
                        {
                            r.cell[10].value = galrarix.Library.Data.ValDateTime(xch.InnerText);
                        }
                    }

                    // GEORSS
                    else if (xch.Name.Equals("georss:featurename", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[11].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[11].attr))
                            {
                                rs.column.items[11].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("georss:featuretypetag", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[12].value = xch.InnerText;
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[12].attr))
                            {
                                rs.column.items[12].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("georss:point", StringComparison.OrdinalIgnoreCase))
                    {
                        // The point cell keeps the trimmed text, while the length check uses the
                        // untrimmed text.
                        r.cell[13].value = xch.InnerText.Trim();
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[13].attr))
                            {
                                rs.column.items[13].attr = xch.InnerText.Length.ToString();
                            }
                        }
                        string buf = xch.InnerText.Trim();
                        // The point is split at the first space into two numbers. Example: 45.256
                        // -71.92 gives pos 6, so x is read from MidZ(buf, 0, 6) and y from
                        // MidZ(buf, 6, 100). With no space, pos is -1 and both stay 0.
                        int pos = buf.IndexOf(" ");
                        double x = 0;
                        double y = 0;
                        if (pos > 0)
                        {
                            x = galrarix.Library.Data.ValDouble(galrarix.Library.Strings.MidZ(buf, 0, pos));
                            y = galrarix.Library.Data.ValDouble(galrarix.Library.Strings.MidZ(buf, pos, 100));
                        }
                        // x goes to the latitude cell and y to the longitude cell. Both are
                        // written even when no split was possible, so such a point yields 0 and 0.
                        r.cell[14].value = x;
                        r.cell[15].value = y;
                    }
                    else if (xch.Name.Equals("georss:elev", StringComparison.OrdinalIgnoreCase))
                    {
                        // Elevation, floor and radius store whatever ValDouble returns, with no
                        // IsDate-style check and no length tracking.
                        r.cell[16].value = galrarix.Library.Data.ValDouble(xch.InnerText);
                    }
                    else if (xch.Name.Equals("georss:floor", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[17].value = galrarix.Library.Data.ValDouble(xch.InnerText);
                    }
                    else if (xch.Name.Equals("georss:radius", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[18].value = galrarix.Library.Data.ValDouble(xch.InnerText);
                    }
                    else if (xch.Name.Equals("georss:line", StringComparison.OrdinalIgnoreCase))
                    {
                        // Line, box and polygon keep their trimmed coordinate text as a single
                        // string; the coordinate lists are not split into numbers.
                        r.cell[19].value = xch.InnerText.Trim();
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[19].attr))
                            {
                                rs.column.items[19].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("georss:box", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[20].value = xch.InnerText.Trim();
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[20].attr))
                            {
                                rs.column.items[20].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                    else if (xch.Name.Equals("georss:polygon", StringComparison.OrdinalIgnoreCase))
                    {
                        r.cell[21].value = xch.InnerText.Trim();
                        if (xch.InnerText.Length > 0)
                        {
                            if (xch.InnerText.Length > galrarix.Library.Data.ValInt(rs.column.items[21].attr))
                            {
                                rs.column.items[21].attr = xch.InnerText.Length.ToString();
                            }
                        }
                    }
                }

                // add to dataset
                rs.row.Add(r);
            }
            return;
        }

        /// <summary>
        /// This overload is for callers that do not need the out value of the full JSON method. It
        /// passes every argument through unchanged, discards the out value and returns that
        /// method's result.
        /// </summary>
        public bool _SystemWebPageListExecuteJSON(string htmlPageBuf, Command.Item queryItem, string filterStartPos, string startPart, string endPart, string fieldSelectionList, string expandFields, Results rs)
        {
            string tmpOut;
            return _SystemWebPageListExecuteJSON(htmlPageBuf, queryItem, filterStartPos, startPart, endPart, fieldSelectionList, expandFields, rs, out tmpOut);
        }

    }
}
