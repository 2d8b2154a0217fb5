/*
 * Defines the XML description of one Foundry field. A Field owns one FieldSql for the column
 * shape, one FieldFilters for filter and lookup settings, one FieldWriteback for edit-form
 * behaviour and one FieldJoin for links to another table, and most scalar settings are written as
 * XML attributes. Copies are made by writing the object to an XML string with Serialize and
 * reading it back, so a copy carries only what that text carries. FieldJoinMatching and
 * FieldJoinListRuntime hold join column pairs assembled while the program runs, reached through
 * FieldJoin.runtime, which is marked XmlIgnore. Fields sort by their order value through
 * CompareTo.
 */
using System;
using System.Xml;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Schema.Field;

namespace galrarix.Schema.Foundry
{
    #region XML Files

    /// <summary>
    /// Column-level settings of a field: the SQL name, type, length and precision, plus flags for
    /// how the stored data is treated. A new instance describes a Char column with an empty name,
    /// zero length and precision, and every flag false.
    /// </summary>
    public class FieldSql
    {
        [System.Xml.Serialization.XmlAttribute]
        public string name = "";

        [System.Xml.Serialization.XmlAttribute]
        public int ordinal;

        [System.Xml.Serialization.XmlAttribute]
        public galrarix.Schema.Field.SqlDataType sqlDataType = galrarix.Schema.Field.SqlDataType.Char;

        [System.Xml.Serialization.XmlAttribute]
        public int length;

        [System.Xml.Serialization.XmlAttribute]
        public int precision;

        [System.Xml.Serialization.XmlAttribute]
        public bool isUnique;

        [System.Xml.Serialization.XmlAttribute]
        public bool isIdentity;

        [System.Xml.Serialization.XmlAttribute]
        public bool isNullable;

        [System.Xml.Serialization.XmlAttribute]
        public bool dataIsUtcTime;

        [System.Xml.Serialization.XmlAttribute]
        public bool dataIsXML;

        /// <summary>
        /// Unlike its bool neighbours this is text and starts empty.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string dataIsOther = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool dataIsYesNo;

        [System.Xml.Serialization.XmlAttribute]
        public bool dataIsPassword;

        [System.Xml.Serialization.XmlAttribute]
        public bool doIndex;

        [System.Xml.Serialization.XmlAttribute]
        public bool isJoin;

        [System.Xml.Serialization.XmlAttribute]
        public string joinCustomSql = "";
    }

	/// <summary>
	/// Edit-form settings for the field. Only enabled starts true, so a new field is editable by
	/// default while every other switch, such as readOnly or required, must be turned on
	/// explicitly.
	/// </summary>
	public class FieldWriteback
	{
        [System.Xml.Serialization.XmlAttribute]
        public bool enabled = true;

        [System.Xml.Serialization.XmlAttribute]
        public bool allowMultipleLines = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool readOnly = false;

        [System.Xml.Serialization.XmlAttribute]
        public string readOnlyCondition = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool required = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool isCalculated = false;

        [System.Xml.Serialization.XmlAttribute]
        public string isCalcColor = "";

        [System.Xml.Serialization.XmlAttribute]
        public string isCalcCustom = "";

        [System.Xml.Serialization.XmlAttribute]
        public string defaultValue = "";

        [System.Xml.Serialization.XmlAttribute]
        public string displayFormat = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool dropdownList = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool dropdownListSearch = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool dropdownListSearchShowDescr = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool alwaysFullList = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool radioList = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool hideLookup = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool numSpinner = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool numSlider = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool checkbox = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool codeDescr = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool multiCheckbox = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool multiCheckboxCode = false;

        [System.Xml.Serialization.XmlAttribute]
        public bool multiSelect = false;

        /// <summary>
        /// Zero by default, as is columnXOffset below.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int columnWidth = 0;

        [System.Xml.Serialization.XmlAttribute]
        public int columnXOffset = 0;

        [System.Xml.Serialization.XmlAttribute]
        public string onChangeJs = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool suppressTabFocus = false;

        [System.Xml.Serialization.XmlAttribute]
        public string suppressTabFocusCondition = "";
    }

    /// <summary>
    /// Filter and lookup settings; the enums restriction and lookupCat and the Guid references are
    /// all written as XML attributes too.
    /// </summary>
    public class FieldFilters
    {
        [System.Xml.Serialization.XmlAttribute]
		public bool isMandatory;

        [System.Xml.Serialization.XmlAttribute]
        public bool isSingleValuesOnly;

        [System.Xml.Serialization.XmlAttribute]
        public bool isDropdown;

        [System.Xml.Serialization.XmlAttribute]
        public bool isCascading;

        [System.Xml.Serialization.XmlAttribute]
        public bool validWritebackOnly;

        [System.Xml.Serialization.XmlAttribute]
        public FilterRestrictions restriction;

        [System.Xml.Serialization.XmlAttribute]
        public string defaultValue1 = "";

        [System.Xml.Serialization.XmlAttribute]
        public string defaultValue2 = "";

        /// <summary>
        /// Starts as Guid.Empty; ValueList.FindId returns null for Guid.Empty, so an unset ID never
        /// finds a list there.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Guid valueListID = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public string validValueFrom = "";

        [System.Xml.Serialization.XmlAttribute]
        public string validValueTo = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool isReportFilter;

        [System.Xml.Serialization.XmlAttribute]
        public ItemLookupCategory lookupCat;

        [System.Xml.Serialization.XmlAttribute]
        public string lookupList = "";

        [System.Xml.Serialization.XmlAttribute]
        public int lookupRows;

        [System.Xml.Serialization.XmlAttribute]
        public int lookupSortColumn;

        [System.Xml.Serialization.XmlAttribute]
        public bool allowBlank;

        [System.Xml.Serialization.XmlAttribute]
        public string lookupParams = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool suppressWhere;

        /// <summary>
        /// No initializer, so this and lookupInheritField start as Guid.Empty like the explicitly
        /// initialised Guids above.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Guid lookupInheritTable;

        [System.Xml.Serialization.XmlAttribute]
        public Guid lookupInheritField;

        [System.Xml.Serialization.XmlAttribute]
        public string lookupInheritLabel = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool lookupWildCardSearch;

        [System.Xml.Serialization.XmlAttribute]
        public bool lookupCascadeSuppress;
    }

    /// <summary>
    /// One column comparison between a field on the joining side and a field on the target side. It
    /// carries no XmlAttribute markers and is filled by the five-argument constructor.
    /// </summary>
    public class FieldJoinMatching
    {
        public FieldJoinMatching() { }

		/// <summary>
		/// Strips square brackets and double quotes from both column names, so "[Cust ID]" and
		/// "\"Cust ID\"" are both stored as Cust ID; the operator is kept as given. A null column
		/// name throws at the Replace call.
		/// </summary>
		public FieldJoinMatching(galrarix.Schema.Field.Item fromField, string fromColumn, galrarix.Schema.Field.Item toField, string toColumn, string compOperator) {
			this.fromField = fromField;
            this.fromColumn = fromColumn.Replace("[", "").Replace("]", "").Replace("\"", "");
            this.toField = toField;
			this.toColumn = toColumn.Replace("[", "").Replace("]", "").Replace("\"", "");
            this.compOperator = compOperator;
        }

        public galrarix.Schema.Field.Item fromField;
        public string fromColumn = "";

        public galrarix.Schema.Field.Item toField;
        public string toColumn = "";

        /// <summary>
        /// Stays "=" only when the parameterless constructor is used, because the other constructor
        /// always assigns compOperator.
        /// </summary>
        public string compOperator = "=";
        public string validateSql = "";
    }

    /// <summary>
    /// Join details assembled at run time and held in FieldJoin.runtime: the target table and two
    /// separate lists of column matches. Because runtime is XmlIgnore, this state is not written
    /// with the join.
    /// </summary>
    public class FieldJoinListRuntime
    {
        public Schema.Table.Item targetTable;

        public System.Collections.Generic.List<FieldJoinMatching> fieldIds = new System.Collections.Generic.List<FieldJoinMatching>();

        public System.Collections.Generic.List<FieldJoinMatching> fieldCds = new System.Collections.Generic.List<FieldJoinMatching>();

        public bool isMiscJoin;
		public bool detectedMiscLogicOnMainField;
    }

    /// <summary>
    /// Stored join definition: a target TableID, target field slots FieldID to FieldID7, source
    /// slots FromFieldID2 to FromFieldID7, one operator per slot, and an optional custom SQL text.
    /// Every Guid starts as Guid.Empty and every operator as Equal.
    /// </summary>
    public class FieldJoin
    {
        [System.Xml.Serialization.XmlAttribute]
        public Guid TableID = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FieldID = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FieldID2 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FieldID3 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FieldID4 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FieldID5 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FieldID6 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FieldID7 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FromFieldID2 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FromFieldID3 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FromFieldID4 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FromFieldID5 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FromFieldID6 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public Guid FromFieldID7 = System.Guid.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public bool showDescription = false;

		[System.Xml.Serialization.XmlAttribute]
		public bool showDetailsInEdit = false;

        [System.Xml.Serialization.XmlAttribute]
        public string customJoinSQL = "";

        [System.Xml.Serialization.XmlAttribute]
        public FilterOperator compareOp = FilterOperator.Equal;

        [System.Xml.Serialization.XmlAttribute]
        public FilterOperator compareOp2 = FilterOperator.Equal;

        [System.Xml.Serialization.XmlAttribute]
        public FilterOperator compareOp3 = FilterOperator.Equal;

        [System.Xml.Serialization.XmlAttribute]
        public FilterOperator compareOp4 = FilterOperator.Equal;

        [System.Xml.Serialization.XmlAttribute]
        public FilterOperator compareOp5 = FilterOperator.Equal;

        [System.Xml.Serialization.XmlAttribute]
        public FilterOperator compareOp6 = FilterOperator.Equal;

        [System.Xml.Serialization.XmlAttribute]
        public FilterOperator compareOp7 = FilterOperator.Equal;

		/// <summary>
		/// The only bool in this class that starts true.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public bool sqlConstraints = true;

        [System.Xml.Serialization.XmlIgnore]
        public FieldJoinListRuntime runtime;

        /// <summary>
        /// Maps the six comparison operators to their SQL symbols, e.g. NotEqual gives "&lt;&gt;".
        /// Any other FilterOperator value falls through to its enum name from ToString.
        /// </summary>
        public string OperaterSymbolGet(FilterOperator op) {
            if (op == FilterOperator.Equal) {
                return "=";
            }
            else if (op == FilterOperator.Greater) {
                return ">";
            }
            else if (op == FilterOperator.GreaterEqual) {
                return ">=";
            }
            else if (op == FilterOperator.Less) {
                return "<";
            }
            else if (op == FilterOperator.LessEqual) {
                return "<=";
            }
            else if (op == FilterOperator.NotEqual) {
                return "<>";
            }
            return op.ToString();
        }

        /// <summary>
        /// Inverse of OperaterSymbolGet for the six symbols, ignoring surrounding whitespace, so "
        /// &gt;= " gives GreaterEqual. Anything else, including an enum name that OperaterSymbolGet
        /// returned, comes back as Equal, so the two methods round-trip only for those six
        /// operators. A null value throws at Trim.
        /// </summary>
        public FilterOperator OperaterSymbolReverseGet(string value) {
            if (value.Trim().Equals("=")) {
                return FilterOperator.Equal;
            }
            else if (value.Trim().Equals(">")) {
                return FilterOperator.Greater;
            }
            else if (value.Trim().Equals(">=")) {
                return FilterOperator.GreaterEqual;
            }
            else if (value.Trim().Equals("<")) {
                return FilterOperator.Less;
            }
            else if (value.Trim().Equals("<=")) {
                return FilterOperator.LessEqual;
            }
            else if (value.Trim().Equals("<>")) {
                return FilterOperator.NotEqual;
            }
            return FilterOperator.Equal;
        }

        /// <summary>
        /// Copies the join by writing it to XML text and reading that text back as the same runtime
        /// type.
        /// </summary>
        public FieldJoin Clone() {
            string buf = Serialize.XmlStringWrite(this);

			// An empty write result gives a fresh default join instead of trying to read empty
			// text.
			if (buf.Length == 0) {
                return new FieldJoin();
            }

            return (FieldJoin)Serialize.XmlStringRead(buf, GetType());
        }
    }

    /// <summary>
    /// A complete field definition. CompareTo looks only at order, so sorting a List of Fields
    /// arranges them by that value.
    /// </summary>
    public class Field : System.IComparable<Field>
    {
        /// <summary>
        /// Every new instance gets a fresh Guid, including those built by the parameterless
        /// constructor; Clone(true) replaces it again after copying.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public System.Guid ID = System.Guid.NewGuid();

        [System.Xml.Serialization.XmlAttribute]
        public string code = "";

        [System.Xml.Serialization.XmlAttribute]
        public string category = "";

        [System.Xml.Serialization.XmlAttribute]
        public string description = "";

        [System.Xml.Serialization.XmlAttribute]
        public string folderName = "";

        [System.Xml.Serialization.XmlAttribute]
        public CalDataType dataType = CalDataType.String;

        [System.Xml.Serialization.XmlAttribute]
        public bool isCalculated;

        [System.Xml.Serialization.XmlAttribute]
        public bool visible = true;

        [System.Xml.Serialization.XmlAttribute]
        public OutputDefault outputDefault = OutputDefault.Auto;

        [System.Xml.Serialization.XmlAttribute]
        public string queryOutputKey = "";

        [System.Xml.Serialization.XmlAttribute]
        public bool outputSuppress;

        [System.Xml.Serialization.XmlAttribute]
        public bool outputShowNulls;

        [System.Xml.Serialization.XmlAttribute]
        public galrarix.Schema.Field.OutputShowTotal outputShowTotal;

        [System.Xml.Serialization.XmlAttribute]
        public bool imageThumbnail;

        [System.Xml.Serialization.XmlAttribute]
        public bool isFlagged;

        [System.Xml.Serialization.XmlAttribute]
        public bool isDisabled;

        [System.Xml.Serialization.XmlAttribute]
        public int columnPositionOverride;

        [System.Xml.Serialization.XmlAttribute]
        public string comments = "";

        [System.Xml.Serialization.XmlAttribute]
        public string descriptionExt = "";

        [System.Xml.Serialization.XmlAttribute]
        public string hideCondition = "";

        [System.Xml.Serialization.XmlAttribute]
        public string placeHolder = "";

        [System.Xml.Serialization.XmlAttribute]
        public string allowableChars = "";

        [System.Xml.Serialization.XmlAttribute]
        public string writebackTab = "";

        [System.Xml.Serialization.XmlAttribute]
        public string writebackFrame = "";

        [System.Xml.Serialization.XmlAttribute]
        public string customValidationSql = "";

        [System.Xml.Serialization.XmlAttribute]
        public string testData = "";

        /// <summary>
        /// Sort key for CompareTo. It is marked XmlIgnore, so it is meant to be left out of the XML
        /// that the Serialize and Clone methods pass through.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int order = 0;

        /// <summary>
        /// The four setting groups are created along with the Field, so a new instance can read
        /// sql, filter, writeback and join without null checks.
        /// </summary>
        public FieldSql sql = new FieldSql();
        public FieldFilters filter = new FieldFilters();
        public FieldWriteback writeback = new FieldWriteback();
        public FieldJoin join = new FieldJoin();

        public Field() { }

        /// <summary>
        /// Sets the code, description, data type and basic column shape; everything else keeps its
        /// default, and ID is a fresh Guid.
        /// </summary>
        public Field(string code, string sqlName, string description, CalDataType dataType, int sqlLength) {
            this.code = code;
            sql.name = sqlName;
            this.description = description;
            this.dataType = dataType;
            sql.length = sqlLength;
        }

        /// <summary>
        /// Same as the five-argument constructor, plus the uniqueness and identity flags on sql.
        /// </summary>
        public Field(string code, string sqlName, string description, CalDataType dataType, int sqlLength, bool isUnique, bool isIdentity) {
            this.code = code;
            sql.name = sqlName;
            this.description = description;
            this.dataType = dataType;
            sql.length = sqlLength;
            sql.isUnique = isUnique;
            sql.isIdentity = isIdentity;
        }

        /// <summary>
        /// Strips the marker pairs "&lt;=" "=&gt;" and "&lt;!" "!&gt;" from the description, e.g.
        /// "Total &lt;=net=&gt;" becomes "Total net". The strip runs only when an opening marker is
        /// present, so a description containing only "=&gt;" or "!&gt;" comes back unchanged.
        /// </summary>
        public string DescriptionGroom() {
			if (description.Contains("<=") || description.Contains("<!")) {
                return description.Replace("<=", "").Replace("=>", "").Replace("<!", "").Replace("!>", "");
            }

            return description;
        }

        /// <summary>
        /// Linear search of the table item's fields for one with the same ID; returns null when
        /// none matches, so callers must check the result.
        /// </summary>
        public galrarix.Schema.Field.Item FindDataModelField(galrarix.Schema.Table.Item ti) {
            foreach (galrarix.Schema.Field.Item fd in ti.field.items) {
                if (fd.ID.Equals(this.ID)) {
                    return fd;
                }
            }

            return null;
        }

        /// <summary>
        /// Shows code whenever ID is set. Since ID starts as a new Guid, description is shown only
        /// after ID has been set to Guid.Empty.
        /// </summary>
        public override string ToString() {
            if (!this.ID.Equals(Guid.Empty)) {
                return this.code;
            }
            else {
                return description;
            }
        }

        public void SerializeFileWrite(string filename) {
            Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeStringWrite() {
            return Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Returns a new object and leaves this one unchanged. An empty buffer gives a default
        /// Field with a fresh ID, and the text is read as GetType(), so a derived instance reads
        /// back as its own type.
        /// </summary>
        public Field SerializeStringRead(string buffer) {
            if (buffer.Length == 0) {
                return new Field();
            }

            return (Field)Serialize.XmlStringRead(buffer, this.GetType());
        }

        /// <summary>
        /// Starts from the icon key that a Field.Item of the same data type gives, then overrides
        /// it in a fixed priority: yes/no, then XML, then join, then password. For example, a field
        /// flagged both dataIsXML and isJoin gets "Field_XML".
        /// </summary>
        public string GetIconKey() {
            string r = new galrarix.Schema.Field.Item() {
                category = galrarix.Schema.Field.Category.Field,
                dataType = this.dataType,
            }.GetIconKey();

            if (this.sql.dataIsYesNo) {
                r = "Field_YesNo";
            }
            else if (this.sql.dataIsXML) {
                r = "Field_XML";
            }
            else if (this.sql.isJoin) {
                r = "Join";
            }
            else if (this.sql.dataIsPassword) {
                r = "Lock";
            }

            return r;
        }

        /// <summary>
        /// Copies through SerializeStringWrite and SerializeStringRead. With newID true the copy
        /// gets its own Guid; otherwise it keeps whatever ID the XML carried.
        /// </summary>
        public Field Clone(bool newID) {
            string buf = this.SerializeStringWrite();
            Field retOp = this.SerializeStringRead(buf);
            if (newID) {
                retOp.ID = System.Guid.NewGuid();
            }
            return retOp;
        }

		/// <summary>
		/// Orders by order alone, so fields with equal order compare as equal; a null other throws.
		/// </summary>
		public int CompareTo(Field other) {
			return this.order.CompareTo(other.order);
		}

		/// <summary>
		/// Aggregate kinds come first and chart kinds after them. Auto is the first member, so it
		/// is also the enum's default value.
		/// </summary>
		public enum OutputDefault
        {
            Auto,
            Sum,
            Count,
            Average,
            Minimum,
            Maximum,
            SumDistinct,
            CountDistinct,
            AverageDistinct,
            // Chart kinds the Foundry offers as a field's default output (002 Foundry.Datamodel.cs).
            Bar,
            Bubble,
            Donut,
            Heat,
            Image,
            Line,
            Pie,
            Sparkline
        }
    }

    #endregion
}
