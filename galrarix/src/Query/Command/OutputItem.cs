namespace galrarix.Query.Command
{
    /// <summary>
    /// OutputItem defines an column of output to be generated
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Output", TypeName = "QueryOutputItem")]
    public class OutputItem
    {
        /// <summary>
        /// Code path e.g  table.field.subfield
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("code")]
        public string codePath = "";

        /// <summary>
        /// (runtime only) index (part) to use to get value
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] 
        [Newtonsoft.Json.JsonIgnore]
        public int _index = 0;

        /// <summary>
        /// Attended record type (as a further restriction than WHERE)
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("dataType")] 
        public galrarix.Schema.Field.CalDataType dataType = galrarix.Schema.Field.CalDataType.None;

        /// <summary>
        /// Name for the column
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name")] 
        public string name = "";

        /// <summary>
        /// Function to perfrom when returning the value
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("func")] 
        public OutputFunction function;

        /// <summary>
        /// Attributions for this function/column
        /// </summary>
        [System.Xml.Serialization.XmlElement("attr")] 
        public OutputAttributes attributes = new OutputAttributes();

        /// <summary>
        /// Show Totals for column when displayed
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("showTotal")] 
        public galrarix.Schema.Field.OutputShowTotal showTotal = galrarix.Schema.Field.OutputShowTotal.None;

        /// <summary>
        /// Hide the column from display
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("hidden")] 
        public bool hidden;

        /// <summary>
        /// 0=no sort; positive is ascending order; negative is descending order
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("sort")] 
        public int sort;

        /// <summary>
        /// Single function expression
        /// </summary>
        [System.Xml.Serialization.XmlElement("expression")] 
        public Expression expression = null;

        /// <summary>
        /// Details object created at run time
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public object details = null;

        /// <summary>
        /// Runtime tag
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public object tag;
        #region methods...

        /// <summary>
        /// Is this output shown (obscured, shown or optional)?
        /// </summary>
        /// <returns>True if shown</returns>
        public bool IsOutputShown()
        {
            // Only a non-empty format string can mark the column as shown, so a name ending in
            // "_Optional" counts only when some format text is also present.
            if ((this.attributes != null) && (this.attributes.format != null) && (this.attributes.format.Length > 0))
            {
                // Matching is a plain substring test, so "obscured=1" is found anywhere in the
                // pipe-separated format text, including inside a longer key that ends with it.
                if (this.attributes.format.Contains("obscured=1")) { return (true); }
                if (this.attributes.format.Contains("shown=1")) { return (true); }
                if (this.name.EndsWith("_Optional")) { return (true); }
            }
            return (false);
        }

        /// <summary>
        /// Is this output fully obscured?
        /// </summary>
        /// <returns>True if obscured</returns>
        public bool IsObscured()
        {
            // A null attributes object, a null format or an empty format all read as not obscured.
            if ((this.attributes != null) && (this.attributes.format != null) && (this.attributes.format.Length > 0))
            {
                if (this.attributes.format.Contains("obscured=1")) { return (true); }
            }
            return (false);
        }

        /// <summary>
        /// Set whether this output is fully obscured
        /// </summary>
        /// <param name="state">True to obscure</param>
        public void IsObscured(bool state)
        {
            // Null attributes or a null format are repaired first, so the setter never throws on a
            // freshly deserialised item.
            if (this.attributes == null) { this.attributes = new OutputAttributes(); }
            if (this.attributes.format == null) { this.attributes.format = ""; }

            if (state == true)
            {
                // The flag is appended only once, so calling the setter with true repeatedly does
                // not duplicate it.
                if (!this.attributes.format.Contains("obscured=1"))
                {
                    // Entries in the format text are pipe-separated; the separator is added only
                    // when text already exists, e.g. "shown=1" becomes "shown=1|obscured=1".
                    if (this.attributes.format.Length > 0) { this.attributes.format += "|"; }
                    this.attributes.format += "obscured=1";
                }
            }
            else
            {
                // The pipe-prefixed form is removed first so no stray separator is left, e.g.
                // "shown=1|obscured=1" becomes "shown=1"; a leading "obscured=1|" leaves its pipe
                // behind.
                this.attributes.format = this.attributes.format.Replace("|obscured=1", "").Replace("obscured=1", "");
            }
        }

        /// <summary>
        /// Is this output a Number?
        /// </summary>
        /// <returns>True if this output is a Number</returns>
        public bool IsNumber()
        {
            // Any data type not listed here, including None, is treated as not numeric.
            switch (this.dataType)
            {
                case galrarix.Schema.Field.CalDataType.Decimal: return (true);
                case galrarix.Schema.Field.CalDataType.Integer: return (true);
                case galrarix.Schema.Field.CalDataType.Currency: return (true);
                case galrarix.Schema.Field.CalDataType.Percentage: return (true);
            }
            return (false);
        }

        /// <summary>
        /// Is this output a Date?
        /// </summary>
        /// <returns>True if this output is a Date</returns>
        public bool IsDate()
        {
            switch (this.dataType)
            {
                case galrarix.Schema.Field.CalDataType.Date: return (true);
                case galrarix.Schema.Field.CalDataType.DateTime: return (true);
                case galrarix.Schema.Field.CalDataType.DateTimeUtc: return (true);
            }
            return (false);
        }

        /// <summary>
        /// Is this output a String?
        /// </summary>
        /// <returns>True if this output is a String</returns>
        public bool IsString()
        {
            switch (this.dataType)
            {
                case galrarix.Schema.Field.CalDataType.String: return (true);
                case galrarix.Schema.Field.CalDataType.Period: return (true);
            }
            return (false);
        }

        /// <summary>
        /// Contruct a output item
        /// </summary>
        public OutputItem()
        {
        }

        /// <summary>
        /// Constructor: Contruct a basic out item
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        public OutputItem(string codePath) { this.codePath = codePath; }

        /// <summary>
        /// Constructor: Contruct a basic out item
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        /// <param name="name">Name of field</param>
        public OutputItem(string codePath, string name) 
        { 
            this.codePath = codePath; 
            this.function = OutputFunction.None;
            this.name = name;
        } 

        /// <summary>
        /// Constructor: Contruct a aggregate out item for this function
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        /// <param name="function">Aggregate function<</param>
        /// <param name="name">Name of field</param>
        public OutputItem(string codePath, OutputFunction function, string name) 
        { 
            this.codePath = codePath;
            this.function = function;
            this.name = name;
            // A drill link column always reports the URL data type, overriding the default
            // Unknown.
            if (this.function == OutputFunction.DrillLink) { this.dataType = galrarix.Schema.Field.CalDataType.URL; }
        }

        /// <summary>
        /// Constructor: Contruct a basic out item
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        /// <param name="function">Aggregate function<</param>
        public OutputItem(string codePath, OutputFunction function) { this.codePath = codePath; this.function = function; if (this.function == OutputFunction.DrillLink) { this.dataType = galrarix.Schema.Field.CalDataType.URL; } }

        /// <summary>
        /// Constructor: Contruct a basic out item
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        /// <param name="function">Aggregate function</param>
        /// <param name="sort">Sort value, 0 =none, value is sort order e.g 1=1<SUP>st</SUP>, 10=10<SUP>th</SUP>, -1=descending by 1<SUP>st</SUP></param>
        public OutputItem(string codePath, OutputFunction function, int sort) { this.codePath = codePath; this.function = function; if (this.function == OutputFunction.DrillLink) { this.dataType = galrarix.Schema.Field.CalDataType.URL; } this.sort = sort; }

        /// <summary>
        /// Constructor: Contruct a aggregate out item for this function
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        /// <param name="function">Aggregate function<</param>
        /// <param name="sort">Sort value, 0 =none, value is sort order e.g 1=1<SUP>st</SUP>, 10=10<SUP>th</SUP>, -1=descending by 1<SUP>st</SUP></param>
        /// <param name="name">Name of field</param>
        public OutputItem(string codePath, OutputFunction function, int sort, string name) 
        { 
            this.codePath = codePath; 
            this.function = function; 
            this.name = name;
            if (this.function == OutputFunction.DrillLink) { this.dataType = galrarix.Schema.Field.CalDataType.URL; }
            this.sort = sort;
        }

        /// <summary>
        /// Constructor: 
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        /// <param name="function">Aggregate function</param>
        /// <param name="sort">Sort value, 0 =none, value is sort order e.g 1=1<SUP>st</SUP>, 10=10<SUP>th</SUP>, -1=descending by 1<SUP>st</SUP></param>
        /// <param name="header">Column header</param>
        /// <param name="caption">Column caption</param>
        public OutputItem(string codePath, OutputFunction function, int sort, string header, string caption)
        {
            // Header and caption are written into the attributes object created by the field
            // initialiser, so it is never null at this point.
            this.codePath = codePath; this.function = function; if (this.function == OutputFunction.DrillLink) { this.dataType = galrarix.Schema.Field.CalDataType.URL; } this.sort = sort;
            this.attributes.header = header; this.attributes.caption = caption;
        }

        /// <summary>
        /// Constructor: Contruct an expression out item
        /// </summary>
        /// <param name="codePath">Valid code path</param>
        /// <param name="dataType">Data type for expression result</param>
        /// <param name="evalExpression">Mathematical Expression</param>
        /// <param name="header">Column header</param>
        /// <param name="caption">Column caption</param>
        public OutputItem(string codePath, galrarix.Schema.Field.CalDataType dataType, string evalExpression, string header, string caption)
        {
            this.codePath = codePath; 
            this.function = OutputFunction.Expression;
            // The function was set to Expression on the line above, so this check never matches
            // here; the data type is taken from the argument below.
            if (this.function == OutputFunction.DrillLink) { this.dataType = galrarix.Schema.Field.CalDataType.URL; } 
            this.sort = 0;
            this.attributes.header = header; this.attributes.caption = caption;
            this.expression = new Expression();
            this.expression.buffer = evalExpression;
            this.dataType = dataType;
        }

        /// <summary>
        /// Get the output item attributes as display text
        /// </summary>
        /// <param name="mode">Mode of task query will be used for e.g. update,export</param>
        /// <returns></returns>
        public string GetDisplayAttributes(QueryMode mode)
        {
            // Delegates with basicsOnly false, so the text includes sort, group, null and
            // filter-link details.
            return (this.GetDisplayAttributes(mode, false));
        }

        /// <summary>
        /// Get the output item attributes as display text
        /// </summary>
        /// <param name="mode">Mode of task query will be used for e.g. update,export</param>
        public string GetDisplayAttributes(QueryMode mode, bool basicsOnly)
        {
            string buf ="";
            try
            {
                //Output calc
                switch (this.attributes.GetCalFunction())
                {
                    case OutputCalcFunc.SubString:
                        int start = 0; int len = 0;
                        this.attributes.GetCalFuncSubStringParms(out start, out len);
                        buf += "Segment(" + start.ToString() + "," + len.ToString() + ")";
                        break;
                    case OutputCalcFunc.Rank:
                        OutputRankLocation[] locations = null; string[] values = null;
                        // Locations and values are paired by index, so both arrays are expected to
                        // have the same length when the parse succeeds.
                        if (this.attributes.GetCalFuncRankParms(out locations, out values))
                        {
                            buf += "Rank(";
                            for (int i=0;i<values.Length;i++)
                            {
                                if (i != 0) { buf += ","; }
                                if (locations[i] == OutputRankLocation.Default) { buf += values[i]; }
                                else { buf += locations[i].ToString() + " " + values[i]; }
                            }
                            buf += ")";
                        }
                        else 
                        { 
                            buf += "Rank(Error)"; }
                        break;
                    case OutputCalcFunc.DateYear: buf += "Year()"; break;
                    case OutputCalcFunc.DateYearQuarter: buf += "YearQuarter()"; break;
                    case OutputCalcFunc.DateYearMonth: buf += "YearMonth()"; break;
                    case OutputCalcFunc.DateQuarter: buf += "Quarter()"; break;
                    case OutputCalcFunc.DateMonth: buf += "Month()"; break;
                    case OutputCalcFunc.DateWeek: buf += "Week()"; break;
                    case OutputCalcFunc.DateWeekSunday: buf += "WeekSunday()"; break;
                    case OutputCalcFunc.DateWeekMonday: buf += "WeekMonday()"; break;
                    case OutputCalcFunc.DateWeekDay: buf += "WeekDay()"; break;
                    case OutputCalcFunc.DateDay: buf += "Day()"; break;
                    case OutputCalcFunc.DateDayOfYear: buf += "DayOfYear()"; break;
                    case OutputCalcFunc.DateTime: buf += "DateTime()"; break;
                    case OutputCalcFunc.DateTimeUtc: buf += "DateTimeUTC()"; break;
                    case OutputCalcFunc.DatePart: buf += "DatePart()"; break;
                    case OutputCalcFunc.TimePart: buf += "TimePart()"; break;
                    case OutputCalcFunc.HourPart: buf += "HourPart()"; break;
                    case OutputCalcFunc.None: break;
                }

                switch (this.function)
                {
                    case OutputFunction.Sum: buf += "Sum"; break;
                    case OutputFunction.Count: buf += "Count"; break;
                    case OutputFunction.Average: buf += "Average"; break;
                    case OutputFunction.SumDistinct: buf += "Distinct Sum"; break;
                    case OutputFunction.CountDistinct: buf += "Distinct Count"; break;
                    case OutputFunction.AverageDistinct: buf += "Distinct Average"; break;
                    case OutputFunction.Minimum: buf += "Minimum"; break;
                    case OutputFunction.Maximum: buf += "Maximum"; break;
                    case OutputFunction.Expression: buf += "Expression"; break;
                    case OutputFunction.LookupCode: buf += "Code Column"; break;
                    case OutputFunction.LookupDesc: buf += "Description Column"; break;
                    case OutputFunction.None: break;
                }

                if (this.attributes.scale != 0)
                {
                    // A scale of -1 is shown as negation and 1 as absolute value; any other
                    // non-zero scale is shown as a multiplier.
                    if (this.attributes.scale == -1) { buf = "- (" + buf + ")"; }
                    else if (this.attributes.scale == 1) { buf = "Abs(" + buf + ")"; }
                    else { buf = "(" + buf + "*" + this.attributes.scale.ToString() + ")"; }
                }

                if (basicsOnly == false)
                {
                    if (this.sort > 0) { buf += " Sort " + this.sort.ToString() + " "; }
                    // A negative sort is descending; its magnitude is the sort position, e.g. -2
                    // gives " Sort 2 descending ".
                    if (this.sort < 0) { buf += " Sort " + System.Math.Abs(this.sort).ToString() + " descending "; }
                    if (this.attributes.group.Length > 0) { buf += " Group "; }
                    if (this.attributes.nulls == true) { buf += " Show Nulls "; }

                    if (this.attributes.filterLink.Length > 0)
                    {
                        // Each comma-separated filter link gets an @ prefix, e.g. "a,b" becomes "
                        // @a,@b".
                        buf += " @" + this.attributes.filterLink.Replace(",", ",@");
                    }
                }

                // "Hidden" is prefixed after all other parts, so it always leads the text.
                if (this.hidden) { buf = "Hidden " + buf; }

                if (this.name.Length > 0)
                {
                    // With a sub-query, one %name.item entry is added per named output of the
                    // sub-query; the bare %name is used only when none of them has a name.
                    if ((this.attributes != null) && (this.attributes.subQuery != null))
                    {
                        bool done = false;
                        foreach (galrarix.Query.Command.OutputItem item in this.attributes.subQuery.queryItem.output.items)
                        {
                            if (item.name.Length > 0)
                            {
                                buf += " %" + this.name + "." + item.name;
                                done = true;
                            }
                        }

                        if (done == false) { buf += " %" + this.name; }
                    }
                    else { buf += " %" + this.name; }
                }

                return (buf);
            }
            catch (System.Exception Ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
                return (buf);
            }
        }

        /// <summary>
        /// Deep clone the object using XML serialisation deserialisation
        /// </summary>
        /// <param name="includeDetails">Intialise runtime details field</param>
        /// <returns>Replica copy of this object</returns>
        public OutputItem Clone(bool includeDetails)
        {
            // Fields marked XmlIgnore, such as _index, details and tag, are lost in this round
            // trip; only details can be copied back below.
            string xml = galrarix.Library.Serialize.XmlStringWrite(this);
            // An empty serialisation yields a blank item rather than a failed parse.
            if (xml.Length == 0) { return (new OutputItem()); }
            galrarix.Query.Command.OutputItem output = (galrarix.Query.Command.OutputItem)galrarix.Library.Serialize.XmlStringRead(xml, this.GetType());
            // The details object is shared by reference with the source, not copied.
            if (includeDetails == true) { output.details = this.details; }
            return (output);
        }
#endregion
    }
}
