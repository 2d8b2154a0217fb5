/*
 * Declares XML-serializable data shapes for query blocks on a sheet of rows and columns. These
 * include stored query entries, per-cell query requests with formula and table metadata, table
 * column layout, chart data areas and series, and cache refresh settings. StorageItem keeps its
 * query as compressed text and rebuilds a query command object when QueryDecompress is called.
 * QueryItem pairs its serialized request fields with private in-memory slots for the resolved
 * query and its response. The other classes are field bags with parameterless constructors for
 * XmlSerializer.
 */
using System;
using System.Collections.Generic;
using galrarix.Query;
using galrarix.Query.Command;

namespace galrarix.WebApp.QueryBlock
{
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "StorageItem")]
    public class StorageItem
    {
        /// <summary>
        /// XmlIgnore keeps the decoded query out of the XML, so only data is persisted and
        /// queryItem is null after deserialization until QueryDecompress runs.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public galrarix.Query.Command.Item queryItem;
        /// <summary>
        /// The string fields default to empty rather than null, so they serialize as empty values
        /// when unset.
        /// </summary>
        public string code = "";
        public string mode = "";
        public string cellRefList = "";
        public string data = "";

        public StorageItem(){ }

        /// <summary>
        /// Reverses the storage encoding: data is Base64-decoded and unzipped into serialized text,
        /// which SerializeStringRead turns into a new query command item that replaces any earlier
        /// one.
        /// </summary>
        public void QueryDecompress()
        {
            string txt;
            txt = galrarix.Library.Strings.Base64ZipDecode(this.data);
            queryItem = new galrarix.Query.Command.Item().SerializeStringRead(txt);
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItemKendoCellMetaTableValueColumnItem")]
    public class QueryItemKendoCellMetaTableValueColumnItem
    {
        public bool dataIsHtml;
        public string code = "";//table column code from formula
        public string map = "";//bound to record column

        public string headerText = "";//if empty then code is displayed

        /// <summary>
        /// Initialised to -1 rather than 0, so a width of 0 set by a caller is kept distinct from
        /// the unset default.
        /// </summary>
        public int headerWidth = -1;//-1 will default to excel column width
        public string headerAlign = "";//left,right,center
        public string headerFC = "";
        public string headerBC = "";

        public string dataFormat = "";//blank is general formula E,D,5.5,#<CR>#,p,c,n0..N
        public string dataAlign = "";//left,right,center

        
        public string totalText = "";//value or formula e.g. Sum, Count, xxx, or =exp (Sum=[FillRate],Count=1)

        public string totalFormula = "";//required for ur to merge rows as it uses formula to calcule
        public string totalFormat = "";//same as dataFormat with total information e.g. {0}
                
        public string totalAlign = "";//left,right,center
        
        public string totalFC = "";
        public string totalBC = "";

        public QueryItemKendoCellMetaTableValueColumnItem() { }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItemKendoCellMetaTableValue")]
    public class QueryItemKendoCellMetaTableValue
    {        
        public string name;
        public string code;
        public int recordCount;
        public int rowCount;
        public int colCount;
        public bool hasTotal;

        public int pushDownUpCount;//down count added for headers and down count detected for rows

        public string alt1Background;
        public string alt1Color;
        public string alt2Background;
        public string alt2Color;

        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller assigns one;
        /// an empty list and a null list are therefore distinct states.
        /// </summary>
        public List<QueryItemKendoCellMetaTableValueColumnItem> columns;

        public QueryItemKendoCellMetaTableValue() { }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItemKendoCellMetaChartSeriesRange")]
    public class QueryItemKendoCellMetaChartSeriesRange
    {
        /// <summary>
        /// The range is given by the corner pair row1,col1 and row2,col2 on the named sheet; it is
        /// stored as written, with no ordering of the corners enforced.
        /// </summary>
        public int row1;
        public int col1;
        public int row2;
        public int col2;
        public string sheet;        

        public QueryItemKendoCellMetaChartSeriesRange() { }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItemKendoCellMetaChartSeries")]
    public class QueryItemKendoCellMetaChartSeries
    {

        public QueryItemKendoCellMetaChartSeriesRange range;
        /// <summary>
        /// Jagged array of untyped values, null until assigned; it is serialized alongside the
        /// range rather than derived from it here.
        /// </summary>
        public object[][] values;

        public QueryItemKendoCellMetaChartSeries() { }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItemKendoCellMetaChartDataArea")]
    public class QueryItemKendoCellMetaChartDataArea
    {
        public int row1;
        public int col1;
        public int row2;
        public int col2;
        public string sheet;

        public QueryItemKendoCellMetaChartDataArea() { }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItemKendoCellMetaChart")]
    public class QueryItemKendoCellMetaChart
    {
        public string chartName;
        public QueryItemKendoCellMetaChartDataArea dataArea;
        /// <summary>
        /// Like the table columns, this list is not created by the constructor and stays null until
        /// a caller assigns it.
        /// </summary>
        public List<QueryItemKendoCellMetaChartSeries> series;

        public QueryItemKendoCellMetaChart() { }
    }


    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItemKendoCellMeta")]
    public class QueryItemKendoCellMeta
    {
        public string formula;
        public string range;
        public string valueList;
        public string valueType;
        /// <summary>
        /// Holds the table layout for this cell; it is null unless a caller sets it, since the
        /// constructor leaves every field unset.
        /// </summary>
        public QueryItemKendoCellMetaTableValue value;

        public QueryItemKendoCellMeta() { }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "QueryItem")]
    public class QueryItem
    {
        public string code;
        public string mode;
        public string sheet;
        /// <summary>
        /// Row and column default to 0 when a request omits them, as no other default is assigned.
        /// </summary>
        public int row;
        public int col;
        public string valueList;
        public QueryItemKendoCellMeta meta;

        /// <summary>
        /// XmlSerializer writes only public members, so these private fields never reach the XML.
        /// They exist only in memory, are reached through the Get/Set pairs below, and are null
        /// until set.
        /// </summary>
        ResponseItem _response; //holds query response
        galrarix.Query.Command.Item _qiResolved = null;

        public QueryItem() { }

        /// <summary>
        /// Stores the reference as given, with no copy or check, so a later ResponseGet returns
        /// that same object or null.
        /// </summary>
        public void ResponseSet(ResponseItem o)
        {
            _response = o;
        }

        public ResponseItem ResponseGet()
        {
            return (_response);
        }

        /// <summary>
        /// Like ResponseSet, this replaces any earlier resolved query with the given reference,
        /// null included.
        /// </summary>
        public void QueryResolvedSet(galrarix.Query.Command.Item o)
        {
            _qiResolved = o;
        }

        public galrarix.Query.Command.Item QueryResolvedGet()
        {
            return (_qiResolved);
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "WebApp.QueryBlock", TypeName = "Cache")]
    public class Cache
    {
        public string code;
        public bool enabled;
        /// <summary>
        /// The refresh interval is split across separate days, hours, minutes and seconds fields,
        /// each defaulting to 0, and no combination of them is done here.
        /// </summary>
        public int refreshDays;
        public int refreshHours;
        public int refreshMinutes;
        public int refreshSeconds;
        /// <summary>
        /// This is the only string in Cache that defaults to empty; code stays null until set.
        /// </summary>
        public string securityMode = "";

        public Cache() { }
    }
}
