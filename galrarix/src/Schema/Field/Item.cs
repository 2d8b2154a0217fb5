using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Library.SerializeFast;
using System.IO;

namespace galrarix.Schema.Field
{
    [Serializable]
    [XmlType(Namespace = "Schema.Field", TypeName = "FieldItem")]
    public class Item: IComparable<Item>, INxSerializable
    {
        [XmlAttribute("cat")]
        public Category category;
        [XmlAttribute("code")]
        public string code = "";
        [XmlAttribute]
        public bool visible = true;
        [XmlAttribute]
        public CalDataType dataType;
        [XmlAttribute]
        public Guid ID = System.Guid.NewGuid();
        public Description description = new Description();
        public Description descriptionExt = new Description();
        public string comment = "";
        public ItemSql sql = new ItemSql();
        /// <summary>
        /// Special additional properties and attributes
        /// </summary>
        [XmlElement("attr")]
        public ItemAttributes attributes = new ItemAttributes();
        public ItemBehaviour behaviour = new ItemBehaviour();
        public ItemLookup lookup = new ItemLookup();
        [XmlIgnore]
        public Schema.Table.Item parent;
        /// <summary>
        /// The following is used to identify a join to another table
        /// </summary>
        [XmlIgnore]
        public bool isExtension = false;
        /// <summary>
        /// this is used to identify the foreign key for a JOIN-Link field
        /// </summary>
        public Guid linkID;
        public const short fixedID = 2833;
        [XmlIgnore]
        public ProcessStatus processStatus;

        #region Constructors

        /// <summary>
        /// A parameterless constructor is needed by XmlSerializer and by Clone. Field defaults
        /// still give a new ID and empty sub-objects.
        /// </summary>
        public Item()
        {
            // default constructor
        }
        public Item(
            Schema.Field.Category category,
            string code,
            string description,
            string sqlName,
            CalDataType dataType,
            SqlDataType sqlDataType,
            short sqlOrdinal
            )
        {
            this.category = category;
            // Codes are groomed for invalid characters. The SQL name is kept exactly as given.
            this.code = galrarix.Library.Strings.CodeGroomForInvalidChars(code);
            this.description.xntext = description;
            this.sql.name = sqlName;
            this.sql.dataType = sqlDataType;
            this.sql.orginal.ordinal = sqlOrdinal;
            this.dataType = dataType;
        }
        /// <summary>As the constructor below, with SQL ordinal 0 (Studio's table import and system tables).</summary>
        public Item(Schema.Field.Category category, string code, string description, string sqlName, CalDataType dataType, SqlDataType sqlDataType)
            : this(category, code, description, sqlName, dataType, sqlDataType, 0)
        {
        }
        public Item(
            string code,
            string description,
            string sqlOrginalDataType,
            Schema.Field.CalDataType dataType,
            Schema.Field.SqlDataType sqlDataType,
            int sqlLength,
            short sqlOrdinal
            )
        {
            category = Category.Field;
            this.code = galrarix.Library.Strings.CodeGroomForInvalidChars(code);
            this.description.xntext = description;
            // Brackets are stripped from the code to form the original name and then added back
            // once. Both "Amt" and "[Amt]" give the SQL name "[Amt]". The original code is used
            // here, not the groomed one.
            this.sql.orginal.name = code.Replace("[", "").Replace("]", "");
            this.sql.name = "[" + this.sql.orginal.name + "]";
            this.sql.orginal.dataType = sqlOrginalDataType;
            this.sql.length = sqlLength;
            this.sql.dataType = sqlDataType;
            this.dataType = dataType;
            this.sql.orginal.ordinal = sqlOrdinal;
        }
        public Item(
            Category category,
            string code,
            string description,
            string sqlName,
            CalDataType dataType,
            SqlDataType sqlDataType,
            short sqlOrdinal,
            FilterRestrictions filterRestrictions
            )
        {
            this.category = category;
            this.code = galrarix.Library.Strings.CodeGroomForInvalidChars(code);
            this.description.xntext = description;
            this.sql.name = sqlName;
            this.sql.dataType = sqlDataType;
            this.sql.orginal.ordinal = sqlOrdinal;
            this.dataType = dataType;
            // Same as the first constructor, plus the filter restriction.
            this.behaviour.filter.restrict = filterRestrictions;
        }

        #endregion Constructors
        [XmlIgnore]
        public bool isUnique
        {
            get
            {
                return sql.isUnique;
            }
            set
            {
                // Unique status is kept in two places, and this setter keeps them equal. Transfer
                // copies the sql value into attributes again.
                sql.isUnique = value;
                attributes.isUnique = value;
            }
        }
        [XmlIgnore]
        public bool isCascading
        {
            get
            {
                // The cheap "<FilterCas" test returns early for most comments. A comment with
                // <FilterCascadeSuppress> reads as not cascading even when <FilterCascading> is
                // also present.
                if (!comment.Contains("<FilterCas")) return false;
                if (comment.Contains("<FilterCascadeSuppress>")) return false;
                return comment.Contains("<FilterCascading>");
            }
            set
            {
                // All <FilterCascading> markers are removed first, so setting true twice still
                // leaves exactly one. This setter does not touch <FilterCascadeSuppress>.
                if (comment.Contains("<FilterCascading>")) comment = comment.Replace("<FilterCascading>", "");
                if (value) comment = comment + "<FilterCascading>";
            }
        }
        [XmlIgnore]
        public CalDataTypeBase dataTypeBase
        {
            // Derived on every read from dataType, so it cannot drift from it.
            get { return galrarix.Library.Types.GetDataTypeBase(this.dataType); }
        }
        [XmlIgnore]
        public string sortCode
        {
            get
            {
                // The sort key is a four-digit prefix followed by the code. Ordinal 7 with code
                // "Amt" gives "0007Amt". A missing original gives "9999Amt" and ordinal 0 gives
                // "9998Amt", so those fields sort after numbered ones. A <Sort> block in the
                // comment replaces the prefix.
                string sortCode = "";
                if (comment.Length > 0 && comment.Contains("<Sort>"))
                {
                    string fromTo;
                    galrarix.Library.Strings.FindBlock("<Sort>", "<\\Sort>", ref comment, out fromTo, out sortCode);
                }
                if (sortCode.Length == 0)
                {
                    if (this.sql.orginal == null) sortCode = "9999";
                    else if (this.sql.orginal.ordinal == 0) sortCode = "9998";
                    else sortCode = string.Format("{0:0000}", this.sql.orginal.ordinal);
                }
                return sortCode + this.code;
            }
        }
        #region INxSerializable Members
        void INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {

            // The binary layout is positional with no field names, so Deserialize must read these
            // values in this same order. Only the listed attribute and behaviour members are
            // persisted here; any other member of ItemAttributes or ItemBehaviour is not carried
            // through this path.
            w.WriteObject(this.ID);
            w.WriteObject(this.code);
            w.WriteObject(this.category);
            w.WriteObject(this.dataType);
            w.WriteObject(this.visible);
            w.WriteObject(this.description);
            w.WriteObject(this.descriptionExt);	
            w.WriteObject(this.comment);
            w.WriteObject(this.sql);
            w.WriteObject(this.attributes.isMeasure);
            w.WriteObject(this.attributes.isUnique);
            w.WriteObject(this.behaviour.allowWriteBack);
            w.WriteObject(this.behaviour.dynamic);
            w.WriteObject(this.behaviour.filter.defaultPreserve);
            w.WriteObject(this.behaviour.filter.defaultValue1);
            w.WriteObject(this.behaviour.filter.defaultValue2);
            w.WriteObject(this.behaviour.filter.mandatory);
            w.WriteObject(this.behaviour.filter.restrict);
            w.WriteObject(this.behaviour.filter.suppressWhereClause);
            w.WriteObject(this.behaviour.filter.validationBuffer);
            w.WriteObject(this.behaviour.filter.validationMethod);
            w.WriteObject(this.behaviour.other);
            w.WriteObject(this.behaviour.output.mode);
            w.WriteObject(this.behaviour.output.restrict);
            w.WriteObject(this.behaviour.output.showTotals);
            w.WriteObject(this.behaviour.suppressAtChildLevel);
            w.WriteObject(this.behaviour.suppressAtRootLevel);
            w.WriteObject(this.behaviour.suppressCondition);
            w.WriteObject(this.linkID);
            w.WriteObject(this.lookup);

        }

        void INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {

            // Fields are read back in exactly the order Serialize writes them, and each value is
            // cast to the type that was written. Inserting, removing or reordering a field on one
            // side without doing the same on the other breaks every stored stream.
            ID = (System.Guid)r.ReadObject();
            code = (string)r.ReadObject();
            category = (galrarix.Schema.Field.Category)r.ReadObject();
            dataType = (galrarix.Schema.Field.CalDataType)r.ReadObject();
            visible = (bool)r.ReadObject();
            description = (Schema.Description)r.ReadObject();
            descriptionExt = (Schema.Description)r.ReadObject();
            comment = (string)r.ReadObject();
            sql = (ItemSql)r.ReadObject();
            // A fresh ItemAttributes is built because only isMeasure and isUnique are stored. Any
            // other attribute values on this instance are reset to the ItemAttributes defaults.
            attributes = new ItemAttributes();
            attributes.isMeasure = (bool)r.ReadObject();
            attributes.isUnique = (bool)r.ReadObject();
            // A fresh ItemBehaviour is built, so members that Serialize does not write, such as
            // dynamicDone, come back at their defaults. A dynamic buffer is therefore applied
            // again after a binary round trip.
            behaviour = new ItemBehaviour();
            behaviour.allowWriteBack = (bool)r.ReadObject();
            behaviour.dynamic = (string)r.ReadObject();
            behaviour.filter.defaultPreserve = (bool)r.ReadObject();
            behaviour.filter.defaultValue1 = (string)r.ReadObject();
            behaviour.filter.defaultValue2 = (string)r.ReadObject();
            behaviour.filter.mandatory = (galrarix.Schema.Field.FilterMandatory)r.ReadObject();
            behaviour.filter.restrict = (galrarix.Schema.Field.FilterRestrictions)r.ReadObject();
            behaviour.filter.suppressWhereClause = (bool)r.ReadObject();
            behaviour.filter.validationBuffer = (string)r.ReadObject();
            behaviour.filter.validationMethod = (galrarix.Schema.Field.FilterValidationMethod)r.ReadObject();
            behaviour.other = (string)r.ReadObject();
            behaviour.output.mode = (galrarix.Schema.Field.OutputMode)r.ReadObject();
            behaviour.output.restrict = (galrarix.Schema.Field.OutputRestrictions)r.ReadObject();
            behaviour.output.showTotals = (galrarix.Schema.Field.OutputShowTotal)r.ReadObject();
            behaviour.suppressAtChildLevel = (bool)r.ReadObject();
            behaviour.suppressAtRootLevel = (bool)r.ReadObject();
            behaviour.suppressCondition = (string)r.ReadObject();
            linkID = (System.Guid)r.ReadObject();
            lookup = (ItemLookup)r.ReadObject();


        }
        #endregion
        #region IComparable<Item> Members

        public int CompareTo(Item other)
        {
            // The comparison is culture-sensitive and ordinal-based on the composed key, and it
            // fails if other is null.
            return this.sortCode.CompareTo(other.sortCode);
        }

        #endregion
        public string GetCodePathBase()
        {
            if (this.category == Category.Join)
            {
                // Markers "!!!*" and "???*" are returned in place of a table code when the owning
                // schema cannot be reached or the linked table is not found. They never throw.
                if (this.parent == null) return "!!!*" + this.code;
                if (this.parent.parent == null) return "!!!*" + this.code;
                galrarix.Schema.Table.Item t;
                // For a Link, linkID must name a table in the grandparent. "Sales" with code
                // "Parent" gives "Sales*Parent", and an empty code gives "Sales".
                if (!this.parent.parent.FindID(this.linkID, out t)) return "???*" + this.code;
                if (this.code.Length == 0) return t.code;
                return t.code + "*" + this.code;
            }
            else
            {
                return this.code;
            }

        }
        public string GetCodePathBaseDisplay()
        {
            if (this.category == Category.Join)
            {
                galrarix.Schema.Table.Item t;
                // Unlike GetCodePathBase, this dereferences parent.parent without null checks, so
                // it requires a Link to be attached to a table inside a schema.
                if (!this.parent.parent.FindID(this.linkID, out t)) return "???*" + this.code;
                if (this.code.Length == 0) return t.GetCodeDisplay();
                return t.GetCodeDisplay() + "*" + this.code;
            }
            else
            {
                // A non-Link returns its table's display code, not its own code.
                return this.parent.GetCodeDisplay();
            }
        }
        public string GetFullPathCaption(string codePath)
        {
            return GetFullPathCaption(codePath, null);
        }
        public string GetFullPathCaption(string codePath, galrarix.Library.Resolver resolver)
        {
            // A codePath with no '/' beyond the start returns the plain description.
            // "/A/B*J/Field" gives "\<A display>\<B display>*J\<description>". Table codes that
            // cannot be found are shown with a "??" prefix.
            int P = codePath.LastIndexOf("/");
            //if already in the context of a table, we do not add due to linking using '/'
            if (P <= 0) return this.description.getText(resolver);
            //else, the path should look like '/Code/Code/Code'
            //which needs to first be grouped
            string parentPath = codePath.Substring(0, P);
            // The resolver's parent table code is set from the path before the description is
            // resolved, so getText below sees it.
            if (resolver != null) resolver._tableParentCode = galrarix.Query.Library.Hierarchy.GetParentTableCode(parentPath, "", false);
            string[] parts = parentPath.Split(new char[] { '/' });
            string buffer = "";
            string orginalCode, orginalJoinCode;
            galrarix.Schema.Table.Item orginalTableItem;
            bool foundOne;
            for (int i = 1; i < parts.Length; i++)
            {
                if (parts[i].Length > 0)
                {
                    // Only the last '*' separates the table code from the join code. A '*' at
                    // position 0 is treated as part of the code.
                    P = parts[i].LastIndexOf("*");
                    if (P > 0)
                    {
                        orginalCode = parts[i].Substring(0, P);
                        // MidZ caps the join code at 100 characters.
                        orginalJoinCode = galrarix.Library.Strings.MidZ(parts[i], P + 1, 100);
                    }
                    else
                    {
                        orginalCode = parts[i];
                        orginalJoinCode = "";
                    }
                    foundOne = this.parent.parent.FindCode(orginalCode, out orginalTableItem);
                    if (foundOne) orginalCode = orginalTableItem.GetCodeDisplay();
                    else orginalCode = "??" + orginalCode;
                    if (orginalJoinCode.Length == 0) buffer += "\\" + orginalCode;
                    else buffer += "\\" + orginalCode + "*" + orginalJoinCode;

                }
            }
            return buffer + "\\" + this.description.getText(resolver);
        }

        public CalDataType GetDataTypeBasedOnSqlEnumDataType(ref SqlDataType sqlDataType, string sqlRawDataType, string fieldDescription)
        {
            // The base mapping comes from the SQL enum, and unknown SQL types default to String.
            // The description can then upgrade Decimal to Currency or Date to DateTime.
            CalDataType dataType = CalDataType.None;
            switch (sqlDataType)
            {
                case SqlDataType.Char: dataType = CalDataType.String; break;
                case SqlDataType.Text: dataType = CalDataType.String; break;
                case SqlDataType.Integer: dataType = CalDataType.Integer; break;
                case SqlDataType.Currency: dataType = CalDataType.Currency; break;
                case SqlDataType.Decimal: dataType = CalDataType.Decimal; break;
                case SqlDataType.Boolean: dataType = CalDataType.Boolean; break;
                case SqlDataType.Date: dataType = CalDataType.Date; break;
                case SqlDataType.DateTime:
                case SqlDataType.DateTimeUTC:
                    dataType = CalDataType.Date; break;
                case SqlDataType.Time: dataType = CalDataType.Time; break;
                case SqlDataType.Binary: dataType = CalDataType.Binary; break;
                case SqlDataType.GUID: dataType = CalDataType.GUID; break;
                default: dataType = CalDataType.String; break;
            }
            /// required to catch very edge case when a DWH uses Decimal to store money
            /// meaning that it should be treated as a financial instead OR the full column
            /// cannot be read and simply says 'double', so we at least should be able to detect
            /// a money field based of its description, even though it should really be set
            /// manually
            if (fieldDescription.Length > 0)
            {
                switch (dataType)
                {
                    case CalDataType.Decimal:
                        fieldDescription = fieldDescription.ToLower();
                        // Matching is on lowercase substrings. "Unit Price" becomes Currency,
                        // while "Price Rate" stays Decimal because of the exclusion list. The "id"
                        // exclusion also matches words such as "paid" or "valid".
                        if (fieldDescription.Contains("tax")
                            || fieldDescription.Contains("cost")
                            || fieldDescription.Contains("amount")
                            || fieldDescription.Contains("depre")
                            || fieldDescription.Contains("profit")
                            || fieldDescription.Contains("loss")
                            || fieldDescription.Contains("price")
                            || fieldDescription.Contains("$"))
                        {
                            if (!fieldDescription.Contains("id")
                                && !fieldDescription.Contains("count")
                                && !fieldDescription.Contains("rate")
                                && !fieldDescription.Contains("perc")
                                && !fieldDescription.Contains("%")
                                )
                            dataType = CalDataType.Currency;
                        }
                        break;
                    case CalDataType.Date:
                        // date based columns are shown as date only, unless the
                        // description indicates that the time is used
                        if (fieldDescription.ToLower().Contains("time"))
                            dataType = CalDataType.DateTime;
                        break;
                }
            }
            // the inbuilt types will give us back an incorrect integer if the source is a byte-array,
            // flag the SQL type as binary in that special circumstance
            if (dataType == CalDataType.Integer)
            {
                if (sqlRawDataType.ToLower().Contains("binary")
                    || sqlRawDataType.ToLower().Contains("varbyte"))
                    sqlDataType = SqlDataType.Binary;
            }
            return dataType;
        }
        public bool IsNumber()
        {
            switch (this.dataType)
            {
                case CalDataType.Integer:
                case CalDataType.Decimal:
                case CalDataType.Currency:
                case CalDataType.Boolean:
                case CalDataType.Percentage:
                    return true;
            }
            return false;
        }
        public bool IsDate()
        {
            switch (this.dataType)
            {
                case CalDataType.Date:
                case CalDataType.DateTime:
                    return true;
            }
            return false;
        }
        public bool IsString()
        {
            switch (this.dataType)
            {
                case CalDataType.String:
                case CalDataType.Period:
                    return true;
            }
            return false;
        }
        public bool DataTypeSetBasedOnHint(string typeHint)
        {
            //
            // assist in common mistype where provide is included but not needed here
            // i.e. for dynamic driver clarity provider removal not required
            //
            if (typeHint.Contains("::"))
            {
                // Text from the first "::" onward is reduced to the hint itself. The following
                // lines then strip leftover separators before the type prefix is tested.
                typeHint = galrarix.Library.Strings.MidZ(typeHint, typeHint.IndexOf("::"), 100).Replace(":", "").Trim();
                typeHint = typeHint.Trim().Replace("::", "");
            }
            //
            // pan not otherwise used driver buffer will contain the SQL DataType at the beginning of the buffer
            // we want to override the column SQL DataType with this and make it CalDataType appropriate
            typeHint = typeHint.ToLower().Replace(" ", "");
            // Order matters where one prefix contains another. "datetime2" and "datetimeutc" are
            // tested before "datetime", and "datetime" before "date".
            if (typeHint.StartsWith("int"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Integer;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                this.sql.orginal.dataType = "int";
            }
            else if (typeHint.StartsWith("bigint"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Integer;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                this.sql.orginal.dataType = "bigint";
            }
            else if (typeHint.StartsWith("tinyint"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Integer;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                this.sql.orginal.dataType = "bigint";
            }
            else if (typeHint.StartsWith("float")
                  || typeHint.StartsWith("num" ))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Decimal;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                this.sql.orginal.dataType = "float";
            }
            else if (typeHint.StartsWith("real"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Decimal;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                this.sql.orginal.dataType = "real";
            }
            else if (typeHint.StartsWith("dec"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Decimal;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                this.sql.orginal.dataType = "decimal";
            }
            else if (typeHint.StartsWith("money"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Currency;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                this.sql.orginal.dataType = "money";
            }
            else if (typeHint.StartsWith("datetime2"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.DateTime;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                this.sql.orginal.dataType = "datetime2";
            }
            else if (typeHint.StartsWith("datetimeutc"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.DateTime;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTimeUTC;
                this.sql.orginal.dataType = "datetime";
            }
            else if (typeHint.StartsWith("datetime"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.DateTime;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                this.sql.orginal.dataType = "datetime";
            }
            else if (typeHint.StartsWith("date"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Date;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Date;
                this.sql.orginal.dataType = "date";
            }
            else if (typeHint.StartsWith("xml"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.String;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Xml;
                this.sql.orginal.dataType = "xml";
                this.sql.length = -1;
            }
            else if (typeHint.StartsWith("period"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.Period;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                this.sql.orginal.dataType = "int";
                // A Period is stored in SQL as int with length 7, which lies inside the 6 to 8
                // range that TreeNodeSet accepts for periods.
                this.sql.length = 7;
            }
            else if (typeHint.StartsWith("guid")
                  || typeHint.Equals("uniqueidentifier"))
            {
                this.dataType = galrarix.Schema.Field.CalDataType.GUID;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.GUID;
                this.sql.orginal.dataType = "uniqueidentifier";
                this.sql.length = 0;
            }
            else if (typeHint.StartsWith("nvarchar")
                 || typeHint.StartsWith("varchar")
                 || typeHint.StartsWith("nchar")
                 || typeHint.StartsWith("char")
                 || typeHint.StartsWith("string")
                 || typeHint.StartsWith("text"))
            {
                //
                // common aliases so we map to the expect SQL DataType
                //
                if (typeHint.StartsWith("nvar")
                    || typeHint.StartsWith("string")
                    || typeHint.StartsWith("text"))
                    this.sql.orginal.dataType =  "nvarchar";
                else if (typeHint.StartsWith("nchar"))
                    this.sql.orginal.dataType = "nchar";
                else if (typeHint.StartsWith("char"))
                    this.sql.orginal.dataType = "char";
                else
                    this.sql.orginal.dataType= "varchar";
                //
                // remove aliases that do not contain the length value
                //
                typeHint = typeHint
                    .Replace("n", "")
                    .Replace("var", "")
                    .Replace("char", "")
                    .Replace("string", "")
                    .Replace("text", "")
                    .Replace("(", "")
                    .Replace(")", "");
                //
                // set or calculate the length of the varchar and nchar
                //
                if (typeHint.Contains("max"))
                {
                    this.sql.length = -1;
                }
                else if (typeHint.Length > 0)
                {
                    this.sql.length = galrarix.Library.Data.ValInt(typeHint);
                }
                this.dataType = galrarix.Schema.Field.CalDataType.String;
                this.sql.dataType = galrarix.Schema.Field.SqlDataType.Char;
            }
            else
                return false;
            return true;
        }
        public void TreeNodeSet(TreeNode node)
        {
            // Defaults to design mode with no resolver, which gives the full validation display.
            this.TreeNodeSet(DisplayMode.Design, node, null);
        }
        public void TreeNodeSet(Schema.DisplayMode displayMode, TreeNode node)
        {
            this.TreeNodeSet(displayMode, node, null);
        }
        public void TreeNodeSet(Schema.DisplayMode displayMode, TreeNode node, galrarix.Library.Resolver resolver)
        {
            try
            {
                // The whole method runs inside a try, so any failure is logged, the node keeps
                // whatever text and colours it had so far, and Tag is not set.
                if (node == null) return;
                // Colour rules later in the method overwrite earlier ones. Red validation warnings
                // and the grey hidden-field colour win over the join and mandatory colours set
                // here.
                node.ForeColor = Color.Black;
                if (displayMode == Schema.DisplayMode.Design)
                {
                    node.BackColor = Color.White;
                    if (this.category == Category.Field)
                    {
                        if (this.sql.join.Length > 0) node.ForeColor = Color.DarkGreen;
                        if (!this.linkID.Equals(System.Guid.Empty)) node.ForeColor = Color.DarkOliveGreen;
                    }
                    if (this.behaviour.filter.mandatory != FilterMandatory.Always)
                    {
                        if (this.behaviour.filter.mandatory == FilterMandatory.Always)
                            node.ForeColor = Color.DarkCyan;
                        else
                            node.ForeColor = Color.Blue;
                    }
                    if (this.isUnique) node.BackColor = Color.LightCyan;
                    else if (this.comment.Contains("<SQL.Index.NotUnique>")) node.BackColor = Color.Lavender;
                }
                string txt = "";
                string tag;
                switch (displayMode)
                {
                    case DisplayMode.Raw:
                        txt = this.description.getText();
                        break;
                    case DisplayMode.Design:
                        if (resolver == null)
                        {
                            if (this.category == Category.Join)
                                txt = this._GroomText(DisplayMode.Design, this.GetCodePathBase() + " \\ " + this.description.getText() + " \\ " + this.sql.join.Replace("{_Join.Alias}", "J2").Replace("{_Table.Alias}", "J1"));
                            else if (this.sql.name.Length > 100)
                                txt = this._GroomText(DisplayMode.Design, galrarix.Library.Strings.MidZ(this.sql.name, 0, 50) + "... \\ " + this.description.getText()) + " \\ " + this.code;
                            else
                                txt = this._GroomText(DisplayMode.Design, this.sql.name + " \\ " + this.description.getText()) + " \\ " + this.code;
                            //
                            // the following code allows for the administrator to override the manner in which the 
                            // field name is displayed
                            // this can be used where there is a specific PRODUCT/SCHEMA design requirement
                            // dynamic customization is supported but we can't do the SQL lookup to get
                            // ORIGINALS as we would have to wait for the table load
                            //
                            if (   this.parent != null
                                && this.parent.parent != null
                                && this.parent.parent.parent != null
                                && this.parent.parent.parent.studioOptions != null
                                && this.parent.parent.parent.studioOptions.fieldLabel.Length > 0)
                            {

                                txt = this.parent.parent.parent.studioOptions.fieldLabel;
                                if (this.category == Category.Join)
                                {
                                    //{_Code}
                                    txt = txt.Replace("{_Code}", this.GetCodePathBase());
                                    //{_Description}
                                    txt = txt.Replace("{_Description}", this._GroomText(DisplayMode.Design, this.description.getText()));
                                    //{_SQL.Name}
                                    //{_SQL.Original.Name}
                                    if (txt.Contains("{_SQL."))
                                    {
                                        galrarix.Schema.Table.Item jt;
                                        if (this.parent.parent.FindID(this.linkID, out jt))
                                        {
                                            txt = txt.Replace("{_SQL.Name}", jt.sql.name);
                                            txt = txt.Replace("{_SQL.Original.Name}", jt.sql.orginal.name);
                                        }
                                        //{_Api.Json.Path}
                                        if (txt.Contains("{_Api.") && txt.Contains("{_Api.Json.Path}"))
                                        {
                                            txt = txt.Replace("{_Api.Json.Path}", this.TagGet("<ApiJsonPath[", "]>", true));
                                        }
                                    }
                                }
                                else
                                {
                                    txt = txt.Replace("{_Code}", this.code);
                                    txt = txt.Replace("{_Description}", this._GroomText(DisplayMode.Design, this.description.getText()));
                                }
                                // This second replace only matters for placeholders left over. The
                                // groomed description has already replaced them on both paths
                                // above.
                                txt = txt.Replace("{_Description}", this.description.getText());
                                txt = txt.Replace("{_Data.Type}", this.dataType.ToString());
                                txt = txt.Replace("{_Comment}", this.comment);
                                // For a Link, the {_SQL.*} placeholders have already been filled
                                // from the joined table when that table was found. These
                                // replacements fill any that remain with this field's own SQL
                                // values.
                                if (txt.Contains("{_SQL."))
                                {
                                    txt = txt.Replace("{_SQL.Name}", this.sql.name);
                                    txt = txt.Replace("{_SQL.Original.Name}", this.sql.orginal.name);
                                    txt = txt.Replace("{_SQL.Data.Type}", this.sql.dataType.ToString());
                                    //{_Api.Json.Path}
                                    if (txt.Contains("{_Api.") && txt.Contains("{_Api.Json.Path}"))
                                    {
                                        txt = txt.Replace("{_Api.Json.Path}", this.TagGet("<ApiJsonPath[", "]>", true));
                                    }
                                }

                            }
                        }
                        else if (this.category == Category.Join)
                            txt = this._GroomText(DisplayMode.Design, resolver, this.GetCodePathBase() + " \\ " + this.description.getText(resolver));
                        else
                                txt = this._GroomText(DisplayMode.Design, resolver, this.code + " \\ " + this.description.getText(resolver));
                        if (this.isExtension)
                        {
                            if (this.parent == null) galrarix.Library.Misc.ExtensionNodeSet(node);
                            else if (!this.parent.isExtension) galrarix.Library.Misc.ExtensionNodeSet(node);
                        }
                        break;
                    case DisplayMode.Resolve:
                        if (resolver == null)
                        {
                            if (this.category == Category.Join)
                                txt = this._GroomText(DisplayMode.Resolve, this.GetCodePathBaseDisplay() + " \\ " + this.description.getText());
                            else
                                txt = this._GroomText(DisplayMode.Resolve, this.description.getText());
                        }
                        else if (this.category == Category.Join)
                            txt = this._GroomText(DisplayMode.Resolve, resolver, this.GetCodePathBaseDisplay() + " \\ " + this.description.getText(resolver));
                        else
                            txt = this._GroomText(DisplayMode.Resolve, resolver, this.description.getText(resolver));
                        break;
                }
                node.Text = txt;
                /// show a hidden field greyed out
                if (!this.visible) node.ForeColor = Color.Gray;
                tag = this.GetIconKey();
                if (displayMode == DisplayMode.Design)
                {
                    /// we dont want 'Rows' category on its own
                    if (this.behaviour.dynamic.Length > 0) tag = "Row";
                    // The validation warnings below need parent, because duplicate checks walk the
                    // sibling field list. Fields without a parent are shown without warnings.
                    if (this.parent != null)
                    {
                        //
                        // first check that the code field is empty
                        // this throws build compile issues and should not happen as validation
                        // prevents fields to be added
                        //
                        if (this.category == Category.Field)
                        {
                            //
                            // this is the main check to look for white space etc that is non usable
                            // the parent can be null when an extension is being saved and references the fields back in the source
                            // table and they do have parents there
                            if (galrarix.Library.Strings.CodeGroomForInvalidChars(this.code).Trim().Length == 0)
                            {
                                node.Text += "  (Invalid code)";
                                node.ForeColor = Color.Red;
                            }
                            else
                            {
                                //
                                // loop the fields to see if duplicate code exists
                                // there is a check for it when adding but we may
                                // be in a position where the schema is dynamically loaded
                                // so we make sure this isstooped from processing build
                                //
                                for (int i = 0; i < this.parent.field.items.Count; i++)
                                {
                                    // Codes are compared case-insensitively against other Column
                                    // fields, skipping this one by ID. Only the first duplicate
                                    // found is reported.
                                    if (this.ID.Equals(this.parent.field.items[i].ID)) continue;
                                    if (this.parent.field.items[i].category != Category.Field) continue;
                                    if (!this.code.ToLower().Equals(this.parent.field.items[i].code.ToLower())) continue;
                                    node.ForeColor = Color.Red;
                                    node.Text += "  (Duplicate code)";
                                    break;
                                }
                            }
                            //
                            // check for a valid SQL name
                            //
                            if (this.sql.name.Length == 0 && !this.parent.IsSystemTable())
                            {
                                node.ForeColor = Color.Red;
                                node.Text += "  (Missing column SQL)";
                            }
                            //
                            // description check
                            //
                            if (this.visible && this.description.xntext.Trim().Length == 0 && this.description.dictionaryID == System.Guid.Empty)
                            {
                                node.ForeColor = Color.Red;
                                node.Text += "  (Requires description)";
                            }
                            //
                            // column joins with Join and Table Link is not allowed
                            //
                            if (this.sql.join.Length > 0 && !this.linkID.Equals(System.Guid.Empty))
                            {
                                node.ForeColor = Color.Red;
                                node.Text += "  (Remove SQL Join as Inherit is used)";
                            }
                            //
                            // data type match - CalDataType
                            // in this instance, for extensions sake, it is unlikely
                            // to be an issue.  This will be checked by the core when
                            // dataSET is created based on origianl dataType
                            //
                            if (this.dataTypeBase == CalDataTypeBase.String)
                            {
                                if (this.sql.dataType == SqlDataType.Date
                                    || this.sql.dataType == SqlDataType.DateTime
                                    || this.sql.dataType == SqlDataType.DateTime
                                    || this.sql.dataType == SqlDataType.DateTimeUTC
                                    || this.sql.dataType == SqlDataType.DateTimeUTC
                                    )
                                {
                                    node.ForeColor = Color.Red;
                                    node.Text += "  (Data type mismatch on date)";
                                }
                            }
                            if (this.dataType == CalDataType.Period)
                            {
                                if(   this.sql.dataType != SqlDataType.Char 
                                    && this.sql.dataType != SqlDataType.Integer)
                                {
                                    node.ForeColor = Color.Red;
                                    node.Text += "  (Data type mismatch on Period, SQL must be Char or Int)";
                                }
                                else
                                {
                                    // A period needs a SQL length of 6, 7 or 8. Length 8 also
                                    // needs a one-character comment, which is read as the
                                    // separator. Any other comment text on such a field triggers
                                    // this warning.
                                    if(this.sql.length < 6 || this.sql.length > 8)
                                    {
                                        node.ForeColor = Color.Red;
                                        node.Text += "  (Periods require the SQL length to be 6=YYYYPP,7=YYYYPPP YYYY-PP or 8=YYYY-PPP)";
                                    }
                                    if (this.sql.length == 8 && this.comment.Length != 1)
                                    {
                                        node.ForeColor = Color.Red;
                                        node.Text += "  (Periods 8=YYYY-PPP requires the single separator char in comment)";
                                    }
                                }
                            }
                            // The ValueList check only runs when there is no Number or Financial
                            // to CHAR mismatch, so at most one of these two warnings appears.
                            if ((this.dataTypeBase == CalDataTypeBase.Number || this.dataTypeBase == CalDataTypeBase.Number)
                                && this.sql.dataType == SqlDataType.Char)
                            {
                                node.ForeColor = Color.Red;
                                node.Text += "  (Data type mismatch on SQL Char)";
                            }
                            else
                            {
                                switch (this.behaviour.filter.validationMethod)
                                {
                                    case FilterValidationMethod.ValueList:
                                        if(this.dataTypeBase!= CalDataTypeBase.String)
                                        {
                                                node.ForeColor = Color.Red;
                                                node.Text += "  (Data type mismatch, validation method ValueList indicates a string)";
                                        }
                                        break; 
                                }
                            }
                            //
                            //
                            if (this.behaviour.filter.validationMethod == FilterValidationMethod.Hierarchy
                                  && this.lookup.category != ItemLookupCategory.Hierarchy
                                  && this.lookup.category != ItemLookupCategory.Inheritance
                                )
                            {
                                node.ForeColor = Color.Red;
                                node.Text += "  (Hierarchy Lookup is required when using Hierarchy Validation)";
                            }

                            //
                            // data type match - SQLDataType
                            //
                            if(this.sql.dataType == SqlDataType.None)
                            {
                                switch(this.dataTypeBase)
                                {
                                    case CalDataTypeBase.Date:
                                    case CalDataTypeBase.Number:
                                    case CalDataTypeBase.String:
                                        if(this.sql.orginal.dataType.StartsWith("collection", StringComparison.OrdinalIgnoreCase))
                                        {
                                            node.BackColor = Color.DarkGray;
                                            node.ForeColor = Color.White;
                                            node.Text += "  " + this.sql.orginal.dataType;
                                        }
                                        else
                                        {
                                            node.ForeColor = Color.Red;
                                            node.Text += "  (The SQL Data Type is not set)";
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }

                            //
                            // general advice against writeback being on if logic or SQL functions 
                            // exist in the source
                            //
                            if (this.behaviour.allowWriteBack
                                 && this.parent.behaviour.allowWriteBack
                                 && !comment.Contains("<WritebackJs")
                                 && !comment.Contains("<WritebackCalcCustom")
                                 )
                            {
                                if (this.sql.join.Trim().Length > 0)
                                {
                                    node.ForeColor = Color.Red;
                                    node.Text += "  (Writeback should be disabled when SQL Join logic is present!)";
                                }
                                else if (this.linkID != System.Guid.Empty)
                                {
                                    node.ForeColor = Color.Orange;
                                    node.Text += "  (Writeback is normally disabled when used with Join Inherit logic)";
                                }
                                else if (this.sql.name.Contains("(") && this.sql.name.Contains(")"))
                                {
                                    node.ForeColor = Color.Red;
                                    node.Text += "  (Writeback should be disabled if the SQL column is a function or calculated!)";
                                }
                            }

                        }
                        //
                        // needs a join
                        //
                        if (this.category == Category.Join)
                        {
                            if (this.sql.join.Length == 0)
                            {
                                node.ForeColor = Color.Red;
                                node.Text += "  (Missing join SQL)";
                            }
                            if (this.linkID.Equals(System.Guid.Empty))
                            {
                                node.ForeColor = Color.Red;
                                node.Text += "  (Link to target Table is broken)";
                            }
                            else
                            {
                                //
                                // and duplicate code which means join the same table with an
                                // identical code will cause an issue where the same alias name is used
                                //
                                for (int i = 0; i < this.parent.field.items.Count; i++)
                                {
                                    if (this.parent.field.items[i].category != Category.Join) continue;
                                    if (this.ID.Equals(this.parent.field.items[i].ID)) continue;
                                    if (!this.linkID.Equals(this.parent.field.items[i].linkID)) continue;
                                    if (!this.code.ToLower().Equals(this.parent.field.items[i].code.ToLower())) continue;
                                    node.ForeColor = Color.Red;
                                    node.Text += "  (Duplicate, join needs an unique code)";
                                    break;
                                }
                            }
                        }
                        //
                        //
                        //
                        if (this.comment.Contains("<ApiSyncDeltaDriver>"))
                        {
                            if (this.dataTypeBase == CalDataTypeBase.Number || this.dataTypeBase == CalDataTypeBase.Number)
                            {
                                node.BackColor = Color.PeachPuff;
                            }
                            else
                            {
                                node.BackColor = Color.Red;
                                node.ForeColor = Color.White;
                                node.Text += "( Delta Driver unsupported data type)";
                            }
                        }


                    }
                    // This is checked on the final node text, so a description that resolves to
                    // this marker text turns the node red even in design mode without a parent.
                    if (node.Text.Contains("broken dictionary link"))
                    {
                        node.ForeColor = Color.Red;
                    }
                }
                // All three image keys share the same tag. Node.Tag holds this Item itself, so
                // tree handlers can cast it back.
                node.ImageKey = tag;
                node.SelectedImageKey = tag;
                node.StateImageKey = tag;
                node.Tag = this;
            }
            catch (Exception er)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message);
                return;
            }
        }
        /// <summary>
        /// optional encoding here allows us to use unicode, most special line ending \n,\r,\t will be auto-converted back to escape
        /// </summary>
        /// <param name="tagStart"></param>
        /// <param name="value"></param>
        /// <param name="tagEnd"></param>
        public void TagSetBase64(string tagStart, object value, string tagEnd)
        {
            this.TagSet(tagStart, value, tagEnd, true);
        }
        public void TagSet(string tagStart, object value, string tagEnd, bool encode=false)
        {
            if (value == null)
            {
                this.TagRemove(tagStart, tagEnd);
                return;
            }
            // The value is formatted and trimmed. Null or an empty result removes the tag instead
            // of writing an empty block.
            string set = galrarix.Library.Strings.FormatObject(value).Trim();
            if (encode && set.Length > 0)
            {
                // Encoded values carry a "_base64:" prefix, which TagGet and TagMetaGet use to
                // decide whether to decode.
                set = "_base64:" + galrarix.Library.Data.EncryptBase64(set);
            }
            if (set.Length == 0)
            {
                this.TagRemove(tagStart, tagEnd);
                return;
            }
            string buffer;
            string fromTo;
            if (galrarix.Library.Strings.FindBlock(tagStart, tagEnd, ref this.comment, out fromTo, out buffer))
            {
                // String.Replace changes every copy of the found block text in the comment, not
                // just the first one.
                this.comment = this.comment.Replace(fromTo, tagStart + set + tagEnd);
            }
            else
            {
                // When the tag is absent it is appended at the end of the comment.
                this.comment = this.comment + tagStart + set + tagEnd;
            }
        }
        /// <summary>
        /// remove Tag if exists
        /// </summary>
        /// <param name="tagStart"></param>
        /// <param name="tagEnd"></param>
        public void TagRemove(string tagStart, string tagEnd)
        {
            // check first for performance sake
            if (!this.comment.Contains(tagStart)) return;
            string buffer;
            string fromTo;
            if (galrarix.Library.Strings.FindBlock(tagStart, tagEnd, ref this.comment, out fromTo, out buffer))
            {
                // Only the block text found is removed, but every identical copy of it goes.
                this.comment = this.comment.Replace(fromTo, "");
            }
        }
        public string TagGet(string tagStart, string tagEnd, bool decode = true)
        {
            if (!this.comment.Contains(tagStart)) return "";
            string buffer;
            string fromTo;
            if (galrarix.Library.Strings.FindBlock(tagStart, tagEnd, ref this.comment, out fromTo, out buffer))
            {
                if(decode && buffer.StartsWith("_base64:"))
                {
                    try
                    {
                        // If decoding fails, the raw text, still carrying its "_base64:" prefix,
                        // is returned.
                        buffer = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(buffer, "_base64:", ""));
                    }
                    catch
                    {
                        ;
                    }
                }
                return buffer;
            }
            else
            {
                return "";
            }
        }
        public bool TagExists(string tagStart)
        {
            return comment.Contains(tagStart);
        }
        public bool TagExists(string tagStart, string value)
        {
            return comment.Contains(tagStart + value);
        }
        public bool TagExists(string tagStart, string value, string tagEnd)
        {
            // An empty value reduces the check to the start tag alone.
            if (value.Length == 0) return comment.Contains(tagStart);
            return comment.Contains(tagStart + value + tagEnd);
        }
        public string TagMetaGet(bool decode = true)
        {
            // TagMeta blocks use their own delimiters, "<TagMeta:" to "_/>", unlike the paired
            // tags used elsewhere.
            const string TAGSTART = "<TagMeta:";
            const string TAGEND = "_/>";

            if (this.comment.Contains(TAGSTART)
                && galrarix.Library.Strings.FindBlock(TAGSTART, TAGEND, ref this.comment, out _, out string buffer))
            {
                if (decode && buffer.StartsWith("_base64:"))
                {
                    try
                    {
                        buffer = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(buffer, "_base64:", ""));
                    }
                    catch
                    {
                        ;
                    }
                }
                return buffer;
            }
            else
            {
                return "";
            }
        }
        public string GetIconKey()
        {
            try
            {
                string i = "Field";
                switch (this.category)
                {
                    case Category.Field:
                        switch (this.dataType)
                        {
                            case CalDataType.None: i = "Field"; break;
                            case CalDataType.String:
                                i = "Field_String";
                                // XML and TEXT icons take precedence over YesNo and variant
                                // detection for strings.
                                if (this.sql.dataType == SqlDataType.Xml) i = "Field_XML";
                                else if (this.sql.dataType == SqlDataType.Text) i = "Field_Text";
                                else
                                {
                                    if (this.behaviour.filter.validationMethod == FilterValidationMethod.BooleanYesNo) i = "Field_YesNo";
                                    //
                                    // 2023-07  special icon for Variant type, lets hope this does not catch out the occasional
                                    //          object or variant types that are actually not variant
                                    //
                                    if (this.sql != null && this.sql.orginal != null && this.sql.orginal.dataType != null
                                        && (  this.sql.orginal.dataType.Equals("sql_variant", StringComparison.OrdinalIgnoreCase) 
                                            || this.sql.orginal.dataType.Equals("object"    , StringComparison.OrdinalIgnoreCase) ))
                                        i = "Field_Variant";
                                }
                                break;
                            case CalDataType.Integer:
                                i = "Field_Number";
                                if (this.behaviour.filter.validationMethod == FilterValidationMethod.BooleanYesNo) i = "Field_YesNo";
                                else if (this.sql.isIdentity) i = "Field_ID";
                                break;
                            case CalDataType.Decimal: i = "Field_Number"; break;
                            case CalDataType.Currency: i = "Field_Currency"; break;
                            case CalDataType.Percentage: i = "Field_Percent"; break;
                            case CalDataType.Date: i = "Field_Date"; break;
                            case CalDataType.DateTime: i = "Field_DateTime"; break;
                            case CalDataType.DateTimeUtc: i = "Field_DateTime"; break;
                            case CalDataType.Time: i = "Field_Time"; break;
                            case CalDataType.TimeSec: i = "Field_Time"; break;
                            case CalDataType.Period: i = "Field_Period"; break;
                            case CalDataType.Binary: i = "Field"; break;
                            case CalDataType.BinaryPicture: i = "Field_Picture"; break;
                            case CalDataType.BinarySound: i = "Field_Sound"; break;
                            case CalDataType.GUID: i = "Field_ID"; break;
                            case CalDataType.URL: i = "Global"; break;
                            case CalDataType.Boolean: if (this.behaviour.filter.validationMethod == FilterValidationMethod.BooleanYesNo) i = "Field_YesNo"; else i = "Field_Boolean"; break;
                            default: i = "Field"; break;
                        };
                        break;
                    case Category.Join: i = "Join"; break;
                    case Category.None: break;
                }
                return i;
            }
            catch (Exception er)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message);
                return "Field";
            }
        }
        

        /// <summary>
        /// Grooming without a resolver resolves descriptions without resolver context.
        /// </summary>
        public string _GroomText(DisplayMode displayMode, string text)
        {
            return this._GroomText(displayMode, null, text);
        }
        public string _GroomText(DisplayMode displayMode, galrarix.Library.Resolver resolver, string text)
        {
            galrarix.Schema.Table.Item t;
            switch (displayMode)
            {
                case DisplayMode.Raw: return text;
                case DisplayMode.Design:
                    /// this code isolates a Link and appends a table description, i.e. if that table file does
                    /// not have a completed description, this should ensure the field has something present at
                    /// this in the UI at least.  In the past the value would just be blank
                    if (text.Contains("{_") && text.Contains("{_Join.Table.Description}") && this.parent != null
                        && this.parent.parent != null && this.parent.parent.FindID(this.linkID, out t))
                    {
                        text = text.Replace("{_Join.Table.Description}", t.description.getText());
                    }
                    return text;
                case DisplayMode.Resolve: 
                    // Resolve mode reaches parent.parent without the null checks used in Design
                    // mode, but only when the text holds the placeholder.
                    if (text.Contains("{_") && text.Contains("{_Join.Table.Description}") && this.parent.parent.FindID(this.linkID, out t))
                    {
                        text = text.Replace("{_Join.Table.Description}", t.description.getText(resolver));
                    }
                    return text;
                default:
                    return text;
            }
        }
        public void DynamicSet(galrarix.Library.Resolver resolver, string buffer, out bool doOnlyOnce)
        {
            // The default is true, so every exit path, including the early return on an empty
            // buffer and the catch, tells Transfer to mark the dynamic driver as done.
            doOnlyOnce = true;
            string tableCode = "";
            if (this.parent != null) tableCode = this.parent.code;

            try
            {
                string temp = "";
                string fromTo = "";
                //
                // 2022-08 for the dynamic query driver which overrides fields on db table object,
                //         the main driver is needed to setup the  field configuration.   the dynamic driver
                //         can then run as worker to query the prior query.  by calling parse below, it iterates
                //         the server side table object a second time, so if the dynamic driver does its
                //         work on the object at parse time, it will be iterated twice.
                //         a temporary SMP query object will be used to ensure the config object is only
                //         iterated once here.
                //
                lock (this)
                {
                    //
                    // parse the field driver buffer to handle server side
                    // functions needed to build the field object
                    //
                    resolver.Parse(ref buffer);
                    //
                    // get out clean if the buffer is empty
                    //
                    if (galrarix.Library.Strings.GroomWhiteSpace(buffer).Length == 0) return;
                    //
                    // get the dynamic native field code,
                    // NB: returns "" if not found
                    //
                    if (galrarix.Library.Strings.FindBlock("<Code>", "<\\Code>", ref buffer, out fromTo, out temp))
                    {
                        buffer = buffer.Replace(fromTo, "");
                        // For an '@' code, the last character of the text is dropped and the rest
                        // is made unique against the reserved codes of the sibling fields. The 10
                        // passed to CodeCreateUnique is handed on without interpretation here.
                        // This path requires parent to be set.
                        if (temp.StartsWith("@"))
                        {
                            // when @ is used prefix the auto-replacement word
                            string codeList = this.parent.field.CodesGetReservedList();
                            this.code = galrarix.Library.Strings.CodeCreateUnique(codeList, galrarix.Library.Strings.MidZ(temp, 0, temp.Length - 1), 10);
                        }
                        else
                        {
                            //
                            // May 2018
                            // we should permit NAN, > symbols for calculated fields, especially as this dynamic field driver
                            // may sometimes be used alongside a linked join field.
                            // 
                            temp = galrarix.Library.Strings.CodeGroomForInvalidChars(temp);
                            // A Link may take an empty code, because GetCodePathBase then returns
                            // just the joined table code. A Column keeps its existing code when
                            // the groomed text is blank.
                            if (this.category == galrarix.Schema.Field.Category.Join)
                            {
                                this.code = temp.Trim();
                            }
                            else if (temp.Trim().Length > 0)
                            {
                                this.code = temp;
                            }
                        }
                    }
                    //
                    // get the dynamic native field description,
                    // NB: returns "" if not found
                    //
                    if (buffer.Contains("<Desc"))
                    {
                        // Setting a literal description clears dictionaryID and dictionary, so
                        // getText returns this text instead of a dictionary entry.
                        if (galrarix.Library.Strings.FindBlock("<Description>", "<\\Description>", ref buffer, out fromTo, out temp))
                        {
                            buffer = buffer.Replace(fromTo, "");
                            this.description.xntext = temp;
                            this.description.dictionaryID = System.Guid.Empty;
                            this.description.dictionary = null;
                        }
                        if (galrarix.Library.Strings.FindBlock("<DescriptionExtended>", "<\\DescriptionExtended>", ref buffer, out fromTo, out temp))
                        {
                            buffer = buffer.Replace(fromTo, "");
                            this.descriptionExt.xntext = temp;
                            this.descriptionExt.dictionaryID = System.Guid.Empty;
                            this.descriptionExt.dictionary = null;
                        }
                    }
                    //
                    // get the dynamic native field dataType,
                    // NB: returns "" if not found
                    //
                    if (galrarix.Library.Strings.FindBlock("<DataType>", "<\\DataType>", ref buffer, out fromTo, out temp))
                    {
                        buffer = buffer.Replace(fromTo, "");
                        if (temp.Length > 0)
                        {
                            bool bFound = false;
                            // Enum names are matched case-insensitively by comparing lowercase
                            // strings. An unknown name is logged and the current value is kept.
                            // The same pattern is used for every enum tag below.
                            foreach (string enumName in Enum.GetNames(typeof(CalDataType)))
                            {
                                if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                bFound = true;
                                this.dataType = (CalDataType)Enum.Parse(typeof(CalDataType), enumName);
                                break;
                            }
                            if (!bFound) galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Data Type " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                        }
                    }
                    //
                    // get the dynamic native field category,
                    // NB: returns "" if not found
                    //
                    if (galrarix.Library.Strings.FindBlock("<Category>", "<\\Category>", ref buffer, out fromTo, out temp))
                    {
                        buffer = buffer.Replace(fromTo, "");
                        if (temp.Length > 0)
                        {
                            bool bFound = false;
                            foreach (string enumName in Enum.GetNames(typeof(Category)))
                            {
                                if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                bFound = true;
                                this.category = (Category)Enum.Parse(typeof(Category), enumName);
                                break;
                            }
                            if (!bFound) galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Category " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                        }
                    }
                    //
                    // 2021-02 - PREVENT READ DETECTION MADE with <SetOnlyOnce>True<\SetOnlyOnce> 
                    //           this allows a query field with dynamic and daily only options to be applied
                    //           the first query that is run taking that field on board, thus granting the
                    //           ability to add to the Access Rights Section adaptation driver and have
                    //           reliable daily roles to match.  
                    //           a prepare \ allocate driver can also be done    
                    if (galrarix.Library.Strings.FindBlock("<SetOnlyOnce>", "<\\SetOnlyOnce>", ref buffer, out fromTo, out temp))
                    {
                        buffer = buffer.Replace(fromTo, "");
                        if (temp.Length > 0)
                        {
                            doOnlyOnce = galrarix.Library.Data.ValBool(temp);
                        }
                    }
                    //
                    // process <JoinToTableID> and <JoinToTableCode> allow for driver 
                    // based on previously found join on table        
                    //
                    if (galrarix.Library.Strings.FindBlock("<JoinToTableID>", "<\\JoinToTableID>", ref buffer, out fromTo, out temp))
                    {
                        buffer = buffer.Replace(fromTo, "");
                        if (temp.Trim().Length > 0)
                        {
                            // The ID tag sets linkID directly. It is handled before
                            // JoinToTableCode, so when both are present and the code lookup
                            // succeeds, the code wins.
                            this.linkID = galrarix.Library.Data.ValGuid(temp);
                        }
                    }
                    if (galrarix.Library.Strings.FindBlock("<JoinToTableCode>", "<\\JoinToTableCode>", ref buffer, out fromTo, out temp))
                    {
                        buffer = buffer.Replace(fromTo, "");
                        string tagText = temp.Trim();
                        temp = galrarix.Library.Strings.CodeGroomForInvalidChars(temp);
                        if (temp.Trim().Length > 0)
                        {
                            galrarix.Schema.Table.Item tt;
                            // The prefix is tested on the tag text before grooming, which strips
                            // its '.' and ':'. It decides whether the tag value is looked up as a
                            // SQL table name. Both spellings of the prefix are accepted.
                            if (tagText.StartsWith("Sql.Orginal.Name:"))
                            {
                                // orginal will be second condition, pare ot of it
                                if (this.parent.parent.FindSqlTableName("!", tagText.Replace("Sql.Orginal.Name:", ""), out tt)) this.linkID = tt.ID;
                                else galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                     "Table: " + tableCode + " Field:=" + this.code + "\r\nCan not find Table Code '" + temp + "' to complete join in  " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                            }
                            else if (tagText.StartsWith("Sql.Original.Name:"))
                            {
                                if (this.parent.parent.FindSqlTableName("!", tagText.Replace("Sql.Original.Name:", ""), out tt)) this.linkID = tt.ID;
                                else galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                     "Table: " + tableCode + " Field:=" + this.code + "\r\nCan not find Table Code '" + temp + "' to complete join in  " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                            }
                            else if (this.parent.parent.FindCode(temp, out tt)) this.linkID = tt.ID;
                            else if (this.parent.parent.FindCodeIgnoreCase(temp, out tt))
                            {
                                // ignore if case sensitive not found, as this code is common to
                                // parse before Query loaded
                            }
                            else
                                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                    "Table: " + tableCode + " Field:=" + this.code + "\r\nCan not find Table Code '" + temp + "' to complete join in  " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                        }
                    }
                    //
                    // process <InheritJoinCode> - this is much smarter and allows the user dont set
                    //   the native ID, but it does need to find the join first in the table, so
                    //   it must be placed in the driver after the join has been seen
                    //
                    if (galrarix.Library.Strings.FindBlock("<InheritJoinCode>", "<\\InheritJoinCode>", ref buffer, out fromTo, out temp))
                    {
                        // <InheritJoinCode> takes the form "TableCode*JoinCode". Slashes are
                        // stripped first, so "\Sales*Parent" becomes table "Sales" and join code
                        // "Parent". A value without '*' matches only a Link whose code is empty.
                        buffer = buffer.Replace(fromTo, "");
                        temp = temp.Replace("\\", "").Replace("/", "").Trim();
                        string joinTableCode = temp;
                        string joinedFieldCode = "";
                        if (joinTableCode.Contains("*"))
                        {
                            joinedFieldCode = galrarix.Library.Strings.MidZ(joinTableCode, joinTableCode.IndexOf("*") + 1, 1000);
                            joinTableCode = galrarix.Library.Strings.MidZ(joinTableCode, 0, joinTableCode.IndexOf("*"));
                        }
                        bool foundOne = false;
                        galrarix.Schema.Table.Item temporaryJoinTableItem;
                        // This only finds Link fields already present in the parent's list. linkID
                        // is set to that Link field's own ID, not to a table ID.
                        foreach (galrarix.Schema.Field.Item f in this.parent.field.items)
                        {
                            if (f.category != Category.Join) continue;
                            if (!this.parent.parent.FindID(f.linkID, out temporaryJoinTableItem)) continue;
                            if (!joinTableCode.Equals(temporaryJoinTableItem.code)) continue;
                            if (!joinedFieldCode.Equals(f.code)) continue;
                            // linkID now holds a field ID, which is why a Column with a linkID is
                            // treated elsewhere as inheriting a join.
                            this.linkID = f.ID;
                            foundOne = true;
                            break;
                        }
                        if (!foundOne)
                        {
                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                             "Table: " + tableCode + " Field:=" + this.code + "\r\nTag <InheritJoinCode> did not find Join Table Code in dynamic Field\r\n\r\n" + buffer);
                        }
                    }


                    
                   

                    // this will be the rest ...
                    // seek any remaining tags than exit the prase
                    if (buffer.Contains("<"))
                    {


                        /// - - <Form> wrappers            - -
                        /// none found normally 

                        /// - - field \ dynamic specifics  - -
                        /// 
                        ///AllowWriteBack
                        if (galrarix.Library.Strings.FindBlock("<AllowWriteBack>", "<\\AllowWriteBack>", ref buffer, out fromTo, out temp))
                        {
                            buffer = buffer.Replace(fromTo, "");
                            if (temp.Length > 0) this.behaviour.allowWriteBack = galrarix.Library.Data.ValBool(temp);
                        }
                        /// Visible,Comment
                        if (galrarix.Library.Strings.FindBlock("<Visible>", "<\\Visible>", ref buffer, out fromTo, out temp))
                        {
                            buffer = buffer.Replace(fromTo, "");
                            if (temp.Length > 0) this.visible = galrarix.Library.Data.ValBool(temp);
                        }
                        // 2019-03 add looping on comment tag else the issue being added in 2019-02-2 would override comment
                        // setup in the base schema - do detect over 20 here to avoid hang beyond 2 is not expected here
                        for(int ic=0;ic<20;ic++)
                        {
                            if (!galrarix.Library.Strings.FindBlock("<Comment>", "<\\Comment>", ref buffer, out fromTo, out temp)) break;
                            buffer = buffer.Replace(fromTo, "");
                            if (ic == 0) this.comment = temp;
                            else this.comment += temp; // append as additional tags via blocks of Comment, were supported
                        }
                        if (galrarix.Library.Strings.FindBlock("<ID>", "<\\ID>", ref buffer, out fromTo, out temp))
                        {
                            buffer = buffer.Replace(fromTo, "");
                            // The ID tag replaces the field's ID. Callers that compare fields by
                            // ID, such as the duplicate-code check in TreeNodeSet, will then see
                            // the new value.
                            if (temp.Length > 0) this.ID = galrarix.Library.Data.ValGuid(temp);
                        }
                        // avoid issue where other tags are in place and this avoids
                        // specific hangs or lockups
                        if (buffer.Contains("<"))
                        {
                            // <Filter>{}</Filter> wrapper options
                            // must not be inside <Form> block,
                            if (buffer.Contains("<Filter"))
                            {
                                ///FilterDefault1,	
                                ///FilterDefault2,	
                                ///FilterValidationBuffer,
                                ///FilterValidationMethod,	
                                ///FilterSuppressWhereClause,	
                                ///FilterPreserveValues (soon to not be used)
                                ///FilterMandatory,	
                                ///FilterRestrictions
                                if (galrarix.Library.Strings.FindBlock("<FilterDefault1>", "<\\FilterDefault1>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    this.behaviour.filter.defaultValue1 = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<FilterDefault2>", "<\\FilterDefault2>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    this.behaviour.filter.defaultValue2 = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<FilterValidationBuffer>", "<\\FilterValidationBuffer>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    this.behaviour.filter.validationBuffer = temp;
                                }
                                // special enum parsing required
                                if (galrarix.Library.Strings.FindBlock("<FilterValidationMethod>", "<\\FilterValidationMethod>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(FilterValidationMethod)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.behaviour.filter.validationMethod = (FilterValidationMethod)Enum.Parse(typeof(FilterValidationMethod), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            // "yesno" is accepted as a fallback spelling when it
                                            // does not match an enum name exactly.
                                            if (temp.ToLower().Equals("yesno"))
                                            {
                                                /// 1.1.21
                                                this.behaviour.filter.validationMethod = FilterValidationMethod.BooleanYesNo;
                                            }
                                            else
                                            {
                                                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Filter Validation Method " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                            }
                                        }
                                    }
                                }
                                if (galrarix.Library.Strings.FindBlock("<FilterSuppressWhereClause>", "<\\FilterSuppressWhereClause>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.behaviour.filter.suppressWhereClause = galrarix.Library.Data.ValBool(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<FilterPreserveValues>", "<\\FilterPreserveValues>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.behaviour.filter.defaultPreserve = galrarix.Library.Data.ValBool(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<FilterMandatory>", "<\\FilterMandatory>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(FilterMandatory)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.behaviour.filter.mandatory = (FilterMandatory)Enum.Parse(typeof(FilterMandatory), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Filter Mandatory Value " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                                if (galrarix.Library.Strings.FindBlock("<FilterRestrictions>", "<\\FilterRestrictions>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(FilterRestrictions)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.behaviour.filter.restrict = (FilterRestrictions)Enum.Parse(typeof(FilterRestrictions), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Filter Restrictions Value " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                            }
                            // <Output>{}</Output> wrapper options
                            // must not be inside <Form> block,
                            if (buffer.Contains("<Output"))
                            {
                                ///OutputRestrictions,
                                ///OutputDefaultMode,
                                ///OutputShowTotals
                                if (galrarix.Library.Strings.FindBlock("<OutputRestrictions>", "<\\OutputRestrictions>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(OutputRestrictions)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.behaviour.output.restrict = (OutputRestrictions)Enum.Parse(typeof(OutputRestrictions), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Output Restrictions Value " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                                if (galrarix.Library.Strings.FindBlock("<OutputDefaultMode>", "<\\OutputDefaultMode>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(OutputMode)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.behaviour.output.mode = (OutputMode)Enum.Parse(typeof(OutputMode), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Output Default Mode " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                                if (galrarix.Library.Strings.FindBlock("<OutputShowTotals>", "<\\OutputShowTotals>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(OutputShowTotal)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.behaviour.output.showTotals = (OutputShowTotal)Enum.Parse(typeof(OutputShowTotal), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Output ShowTotsls " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                            }
                            // <Hide>{}</Hide> wrapper options
                            // must not be inside <Form> block,
                            if (buffer.Contains("<Hide"))
                            {
                                ///HideCondition
                                ///HideRootLevel,	
                                ///HideChildLevel
                                if (galrarix.Library.Strings.FindBlock("<HideCondition>", "<\\HideCondition>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    this.behaviour.suppressCondition = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<HideRootLevel>", "<\\HideRootLevel>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.behaviour.suppressAtRootLevel = galrarix.Library.Data.ValBool(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<HideChildLevel>", "<\\HideChildLevel>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.behaviour.suppressAtChildLevel = galrarix.Library.Data.ValBool(temp);
                                }
                            }
                            // <Sql>{}</Sql> wrapper options
                            // must not be inside <Form> block,
                            // 2019-03-24 add as issue now the source SQL will be correct by default
                            // we need, at least in this buffer, to be able to override that.  Normally Name does not need
                            // replacing, just Original Name.  This will be for GEN 2021 powerpack only.
                            if (buffer.Contains("<Sql"))
                            {
                                ///SqlName
                                ///SqlDataType
                                ///SqlLength
                                ///SqlScale
                                ///SqlJoin
                                ///SqlIsNullable
                                ///SqlIsIdentity
                                ///SqlIsUnique
                                /// 2019-03-23 support overriding
                                ///SqlOriginalName	
                                ///SqlOriginalDataType,
                                ///SqlOriginalOrdinal
                                if (galrarix.Library.Strings.FindBlock("<SqlName>", "<\\SqlName>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        //
                                        // a problem exists in the replaces below where SQL Name can not support braces, 
                                        // fix currently exists in code where schema field SQL joins are changed, the previous
                                        // method of replace works OK as braces are self-contained in one part.  However had we done
                                        // simple replace on Name then "{}" blocks woud not exist and the Code Fields \ Filter logic
                                        // could not recover the original values.
                                        //
                                        // From 2018 the source dataset tables now regenerate names back to original basic syntax
                                        // so some of these issues will be corrected once the system fields logic is in place at
                                        // table level.
                                        //
                                        temp = temp.Replace("!^", "{");
                                    }
                                    // sql.name is assigned even when the tag is empty, so an empty
                                    // <SqlName> block clears the name.
                                    this.sql.name = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlDataType>", "<\\SqlDataType>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(SqlDataType)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.sql.dataType = (SqlDataType)Enum.Parse(typeof(SqlDataType), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid SQL Data Type " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlLength>", "<\\SqlLength>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.sql.length = galrarix.Library.Data.ValInt(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlScale>", "<\\SqlScale>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.sql.scale = galrarix.Library.Data.ValInt(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlJoin>", "<\\SqlJoin>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        // Same "!^" to '{' restoration as for SqlName. An empty
                                        // block clears the join.
                                        temp = temp.Replace("!^", "{");
                                    }
                                    this.sql.join = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlIsNullable>", "<\\SqlIsNullable>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.sql.isNullable = galrarix.Library.Data.ValBool(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlIsIdentity>", "<\\SqlIsIdentity>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.sql.isIdentity = galrarix.Library.Data.ValBool(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlIsUnique>", "<\\SqlIsUnique>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    // This goes through the isUnique property, so both
                                    // sql.isUnique and attributes.isUnique are set.
                                    if (temp.Length > 0) this.isUnique = galrarix.Library.Data.ValBool(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlOriginalName>", "<\\SqlOriginalName>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    this.sql.orginal.name = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlOriginalDataType>", "<\\SqlOriginalDataType>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    this.sql.orginal.dataType = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<SqlOriginalOrdinal>", "<\\SqlOriginalOrdinal>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    // ValInt's result is cast to short, so values outside the
                                    // short range wrap around.
                                    if (temp.Length > 0) this.sql.orginal.ordinal = (short)galrarix.Library.Data.ValInt(temp);
                                }                               
                            }
                            // <Lookup>{}</Lookup> wrapper options
                            // must not be inside <Form> block,
                            if (buffer.Contains("<Lookup"))
                            {
                                ///LookupCategory	
                                ///LookupLinkID	
                                ///LookupTop	
                                ///LookupShowSelectedRange
                                ///LookupParam	
                                ///LookupMode
                                if (galrarix.Library.Strings.FindBlock("<LookupCategory>", "<\\LookupCategory>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(ItemLookupCategory)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.lookup.category = (ItemLookupCategory)Enum.Parse(typeof(ItemLookupCategory), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Lookup Category " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                                if (galrarix.Library.Strings.FindBlock("<LookupLinkID>", "<\\LookupLinkID>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.lookup.linkID = galrarix.Library.Data.ValGuid(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<LookupLinkID2>", "<\\LookupLinkID2>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.lookup.link2ID = galrarix.Library.Data.ValGuid(temp);
                                }

                                if (galrarix.Library.Strings.FindBlock("<LookupTop>", "<\\LookupTop>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.lookup.top = galrarix.Library.Data.ValInt(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<LookupShowSelectedRange>", "<\\LookupShowSelectedRange>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.lookup.showSelectedRange = galrarix.Library.Data.ValBool(temp);
                                }
                                if (galrarix.Library.Strings.FindBlock("<LookupParam>", "<\\LookupParam>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0) this.lookup.parmList = temp;
                                }
                                if (galrarix.Library.Strings.FindBlock("<LookupMode>", "<\\LookupMode>", ref buffer, out fromTo, out temp))
                                {
                                    buffer = buffer.Replace(fromTo, "");
                                    if (temp.Length > 0)
                                    {
                                        bool bFound = false;
                                        foreach (string enumName in Enum.GetNames(typeof(ItemLookupMode)))
                                        {
                                            if (!temp.ToLower().Equals(enumName.ToLower())) continue;
                                            bFound = true;
                                            this.lookup.mode = (ItemLookupMode)Enum.Parse(typeof(ItemLookupMode), enumName);
                                            break;
                                        }
                                        if (!bFound)
                                        {
                                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid Lookup Mode " + fromTo + "\r\n\r\n" + this.behaviour.dynamic);
                                        }
                                    }
                                }
                            }

                            // - - 'AddIfSqlNameDoesNotExist' - the block is accepted and removed from the buffer
                            if (buffer.Contains("<AddIfSqlNameDoesNotExist>")
                                && galrarix.Library.Strings.FindBlock("<AddIfSqlNameDoesNotExist>", "<\\AddIfSqlNameDoesNotExist>", ref buffer, out fromTo, out temp))
                            {
                                // The block's content is ignored here. It is only removed so that
                                // it is not reported as an invalid tag.
                                buffer = buffer.Replace(fromTo, "");
                            }
                            // - - end 'AddIfSqlNameDoesNotExist' - -



                        } // finish buffer still contains more tags not yet identified
                    }
                    // Any text left after every known tag has been removed is reported as one
                    // error with the leftover text. The fields already applied are kept.
                    buffer = galrarix.Library.Strings.GroomWhiteSpace(buffer);
                    if (buffer.Length > 0)
                    {
                        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                            "Table: " + tableCode + " Field:=" + this.code + "\r\nInvalid <Tags> found in dynamic Field\r\n\r\n" + buffer);
                    }
                }
            }
            catch (Exception er)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Table: " + tableCode + " Field:=" + this.code + "\r\n" + er.Message + "\r\n\r\n" + this.behaviour.dynamic);
            }

        }

        /// <summary>
        /// These overloads differ only in defaults. codePath is empty and clone is false unless
        /// given, and the clone flag is not read in the body shown.
        /// </summary>
        public bool Transfer(galrarix.Library.Resolver resolver, out galrarix.Types.Field.Item fieldTypeItem)
        {
            return this.Transfer(resolver, "", out fieldTypeItem, false);
        }
        public bool Transfer(galrarix.Library.Resolver resolver, out galrarix.Types.Field.Item fieldTypeItem, bool clone)
        {
            return this.Transfer(resolver, "", out fieldTypeItem, clone);
        }
        public bool Transfer(galrarix.Library.Resolver resolver, string codePath, out galrarix.Types.Field.Item fieldTypeItem)
        {
            return this.Transfer(resolver, codePath, out fieldTypeItem, false);
        }
        public bool Transfer(galrarix.Library.Resolver resolver, string codePath, out galrarix.Types.Field.Item fieldTypeItem, bool clone)
        {
            // fieldTypeItem is always assigned, even when Transfer returns false, so callers must
            // check the return value rather than test for null.
            fieldTypeItem = new galrarix.Types.Field.Item();
            try
            {
                //
                // the resolver object _fieldItem needs to be set here or we lose context of the field object
                // we were loading; it is required by dynamic, conductors and also for input validation special feature where
                // axis and query processess refer to the object when murging with the Product Schema Object
                // seeking dynamic driver buffer content
                //
                if (resolver != null) resolver._fieldItem = this;
                //
                // dynamic fields listed in Core Schema as field.dynamic driver buffer using the
                // driver logic to morph the field object with predetermined settings to allow
                // other Core schema Y table to be queried with a framework field
                //
                if (this.behaviour.dynamic.Length > 0 && !this.behaviour.dynamicDone && resolver != null)
                {
                    // dynamicDone is set before DynamicSet runs. DynamicSet calls resolver.Parse
                    // and can reach this field again through the resolver, so setting the flag
                    // first stops it re-entering the dynamic driver. The flag is then overwritten
                    // with doOnlyOnce.
                    this.behaviour.dynamicDone = true;
                    string buffer = this.behaviour.dynamic;
                    // 2021-02 - PREVENT READ DETECTION MADE with <SetOnlyOnceTrue<\SetOnlyOnce> 
                    //           this allows a query field with dynamic and daily only options to be applied
                    //           the first query that is run taking that field on board, thus granting the
                    //           ability to add to the Access Rights Section adaptation driver and have
                    //           reliable daily roles to match.  
                    //           a prepare \ allocate driver can also be done 
                    bool doOnlyOnce = false;
                    // DynamicSet reassigns code, category, dataType, linkID, ID, sql and lookup on
                    // this schema object itself, not on a copy. Everything copied into
                    // fieldTypeItem below reflects those changes.
                    DynamicSet(resolver, buffer, out doOnlyOnce);
                    // doOnlyOnce starts as true inside DynamicSet, so the buffer is applied only
                    // once unless it contains <SetOnlyOnce> with a false value. A false value
                    // leaves dynamicDone false, and the driver runs again on every Transfer.
                    this.behaviour.dynamicDone = doOnlyOnce; 
                }
                //
                // now the field dynamic logic has been processed in its native state
                // we will build the fieldTypeItem object from the main module, not Schema.Extensions
                // which will be used and required by Query routines
                //
                if (codePath != null && codePath.Length > 0)
                {
                    // This needs a resolver and a parent whenever codePath is given. A null
                    // reference here is caught below, and Transfer then returns false.
                    resolver._tableParentCode = galrarix.Query.Library.Hierarchy.GetParentTableCode(codePath, this.parent.code, true);
                }
                fieldTypeItem.ID = this.ID;
                fieldTypeItem.code = this.code;
                // codePath always starts with '/', so a Link with code "Parent" on table "Sales"
                // gives "/Sales*Parent".
                fieldTypeItem.codePath = "/" + this.GetCodePathBase();
                fieldTypeItem.codePathDisplayPrefix = this.GetCodePathBaseDisplay();
                fieldTypeItem.tableCode = this.parent.code;
                fieldTypeItem.category = this.category;
                fieldTypeItem.dataType = this.dataType;
                fieldTypeItem.dataTypeBase = this.dataTypeBase;
                fieldTypeItem.iconKey = this.GetIconKey();
                fieldTypeItem.visible = this.visible;
                fieldTypeItem.length = this.sql.length;
                fieldTypeItem.comment = this.comment;
                // this overwrite is required since WIP 427 added new AUDIT column.
                // we want the NTKUserName column to display with the Label as "Audit"
                // when accessed as a framework field (product) object and not when in 
                // the core schema (design mode)
                // this should be made dynamic in future to allow uses to set their
                // own reserved fields and configure standardcolumn class row, this way
                // if an audit column is used on other columns it can change as well without.
                // NOTE: super fields are not to override @modules and other legacy reserved
                //       field settings if already set in the source schema object.
                //
                //         umm ? tagging the field with 'CusF' will at run-time distinguish the
                //         real '@module' and linked super field columns - kind of a compromise but OK
                //         for now
                try
                {
                    //
                    // 2023-07 optimize by inheriting everything needed inside _cache
                    //
                    if (  this.parent.parent.parent.superField.active 
                        && galrarix.Query.Library.SecurityRole._cache.active
                        && this.parent.parent.parent.superField.item.ID.Equals(this.ID)
                        && galrarix.Query.Library.SecurityRole._cache.matchProductList.Contains("[" + this.parent.parent.parent.code + "]"))
                    {
                        fieldTypeItem.iconKey = "Audit";
                    }
                }
                catch { ; }
                // behaviour is cloned so that appending to other and parsing the filter defaults
                // below do not change this schema object. attributes, by contrast, is shared by
                // reference at line 2134.
                fieldTypeItem.behaviour = this.behaviour.Clone();
                // added 2019-02 to suport literal create by source tagging such as <PeriodCurrent> that
                // must also work a dynamic resolver level when driven by dynamic functions
                // USE THIS ONLY IF DYNAMIC CAN NOT WORK
                if (this.comment != null && this.comment.Length > 0)
                {
                    if (comment.Contains("<") || comment.Contains("{="))
                    {
                        //
                        // either hard coding of a value or a driver based on dynamic resolution
                        // may be used here based on the designer intent
                        //
                        if (comment.Contains("<PeriodCurrent>"))
                        {
                            // we can force in a driver that will allow for resolver to do nasty driven stuff
                            fieldTypeItem.behaviour.other += comment;
                            // be single pass on field level by level processing
                            if (fieldTypeItem.behaviour.other.Contains("{?Filter") && resolver != null && resolver._queryItem != null)
                            {
                                try
                                {
                                    ///---------------------------------------------------------------------------
                                    /// 2020-06-12
                                    /// with Super Field enabled the filter value becomes delimited and
                                    /// contains a line like '2020.Q2.DN840041'; this is required now for any SYNC 
                                    /// work that filters by the Super Field Parent.  However, the <PeriodCurrent> 
                                    /// driver will read the unclean value and set a resultant of 0 since no matches
                                    /// are ever found and the result is an empty period.
                                    /// we can still rebuild the filter buffer if the SF option is matched as that 
                                    /// allows us to find the right driver, remove the raw value and prepend the resolved
                                    /// value, after the driver has progessed, we can put back the raw value for display
                                    /// and return object model.   bottom line is we allow the driver to strip the extras
                                    /// and present a period. 
                                    ///---------------------------------------------------------------------------
                                    /// 2024-07-04
                                    /// issue #Field_series_query_RC_cll114
                                    /// found issue in dynamic field drivers. Migration topic with Super field adoption.
                                    /// problems found in migration whereby the filter code content will resolve in the wrong way
                                    /// indeed the super field driver intercepts the traditional query period driver 
                                    /// and screws up the user filter context pipeline that it may be honed 
                                    /// for AI processing or report customizer presentation.  note readthree4 will 
                                    /// appear to work as super field is not in use. generated 
                                    /// code line as follows : 
                                    /// LOG READ        [DT_DPP(C)[#(datetime)(Actual)|2024-06-18T07:50:42.1915835+10:00|#][#(string)(Actual)|(1.F)_DPP_DT($TimeCode=7)|#][_DPP](1.F)[DT][Query.Period.Current2]
                                    /// 
                                    /// ..............[][#MQGenUserFilterBuffer]-hmm the first driver group
                                    /// ..........and=[DT_DPP(Actual):EqualCode([#])
                                    /// ... filter=[#[#{Filter["]<FilterSpecial n="{Filter['Apply Time Code']}">{Filter['Apply Time Code']}</FilterSpecial>"]}#] ! suspect this one
                                    /// ..........and=[DT_DPP&(C:Actual):EqualToFilter([CurrentPeriodDateTime])
                                    /// ..........and=[ReadOneRecord:0]
                                    /// ..............[][_DPP]
                                    /// .................[].....................[DT]
                                    /// 
                                    /// the key here is, how is DT getting into the return dataset when requested as a final
                                    /// query results.  indeed we should see DT in the return. does the linked query not 
                                    /// have context at field level processing ? 
                                    /// 
                                    if (resolver._productItem != null
                                        && resolver._productItem.superField.active
                                        && fieldTypeItem.behaviour.other.Contains("]." + resolver._productItem.superField.item.code  + "}")
                                        && resolver._queryItem.filter.items[0].items[0].unresolvedValue != null
                                        && resolver._queryItem.filter.items[0].items[0].unresolvedValue.Contains("#["))
                                    {
                                        // punch it back again to the raw filter value, for the duration of the driver
                                        // in this instance this primary driver should read DN840041 - as DN840041 was
                                        // planted in at this early stage of the query model construction.  Subsequently
                                        // the driver can rebuild the unclean value back for panel work etc.
                                        //
                                        galrarix.Query.Command.FilterValue FV = resolver._queryItem.filter.items[0].items[0];
                                        // The filter's unresolved value is swapped for its
                                        // resolved value only for the duration of this one Parse,
                                        // then put back. The restore must follow the Parse, or the
                                        // filter would keep the resolved value for later display.
                                        // If Parse throws, the outer catch skips the restore.
                                        string keepThis = FV.unresolvedValue;
                                        /// e.g. dn877360 is needed here for the period filter, we expect if {Root.Folder.Item} or maybe not ..
                                        /// and _f008 both to be identical if this driver is working correctly
                                        FV.unresolvedValue = FV.value;
                                        resolver.Parse(ref fieldTypeItem.behaviour.other,true);
                                        FV.unresolvedValue = keepThis;
                                    }
                                    //
                                    //
                                    //
                                    resolver.Parse(ref fieldTypeItem.behaviour.other);
                                }
                                catch { ; }
                            }
                        }
                        else if (comment.Contains("<OutputShowNulls>"))
                        {
                            // allow the filed to keep its null setting in the output in the destination
                            // driver; this overwrites the base setting in the query
                            fieldTypeItem.behaviour.other += comment;
                        }
                        else if (comment.Contains("{=") && comment.Contains("}"))
                        {
                            // allow a group suppress to happen by setting a conditional logic
                            fieldTypeItem.behaviour.other += comment;
                        }
                        else if (comment.Contains("<WritebackColor"))
                        {
                            fieldTypeItem.behaviour.other += comment;
                        }
                        else if (comment.Contains("</Period2>"))
                        {
                            // 2019-03-31 this is a hack to make a stack of Link queries work when
                            // they derive their period via super field and the query has a sort order
                            // on PeriodConduct (2019-03 being pre-release of new method of period control
                            // with connect tables and completions)
                            // NOTE:  DO NOT USE FOR NORMAL FRAMEWORK QUERIES, this is a quirk just for
                            // branded source code the framework will eventually use so date drivers
                            // work and the Historical Rates concept will function as a stack to
                            // take a period and drive the query.
                            fieldTypeItem.behaviour.other += "</Period2>";
                        }
                        ///SecurityBegin
                        ///SecurityEnd
                        /// supported via section adapter object?
                        ///WritebackFormula
                        ///WritebackJs
                        ///WritebackJsConvert
                        ///WritebackJsNull
                        ///JsOnLoad
                        ///JsSelectB4
                        ///JsSelectAfter
                        ///JsSelectIConnect
                        ///JsSelectErrorB4
                        ///JsSelectErrorAfter
                        ///JsFinalise
                        ///JsFinaliseRecord
                        if (fieldTypeItem.behaviour.other.Contains("{=") || fieldTypeItem.behaviour.other.Contains("{?Filter"))
                        {
                            /// all other Tags will have phenomena resolver functions e.g. {=EqualCode(1)} for Portfolio=1
                            /// some tags have dynamic or main engine support i.e. {=BoundaryAmendable}\{=BoundaryPeriod}
                            /// and can not be resolved at this level
                            if (fieldTypeItem.behaviour.other.Contains("}"))
                            {
                                // Comments containing {?Filter are parsed inside the try and then
                                // parsed again at line 2129, so other can be parsed twice when a
                                // query is present.
                                if (fieldTypeItem.behaviour.other.Contains("{?Filter") && resolver != null && resolver._queryItem != null)
                                {
                                    try
                                    {
                                        /// same super field filter handling as for the <PeriodCurrent> driver above
                                        if (resolver._productItem != null
                                            && resolver._productItem.superField.active
                                            && fieldTypeItem.behaviour.other.Contains("]." + resolver._productItem.superField.item.code + "}")
                                            && resolver._queryItem.filter.items[0].items[0].unresolvedValue != null
                                            && resolver._queryItem.filter.items[0].items[0].unresolvedValue.Contains("#["))
                                        {
                                            // punch it back again to the raw filter value, for the duration of the driver
                                            // in this instance this primary driver should read DN840041 - as DN840041 was
                                            // planted in at this early stage of the query model construction.  Subsequently
                                            // the driver can rebuild the unclean value back for panel work etc.
                                            //
                                            galrarix.Query.Command.FilterValue FV = resolver._queryItem.filter.items[0].items[0];
                                            string keepThis = FV.unresolvedValue;
                                            /// e.g. dn877360 is needed here for the period filter, we expect if {Root.Folder.Item} or maybe not ..
                                            /// and _f008 both to be identical if this driver is working correctly
                                            FV.unresolvedValue = FV.value;
                                            resolver.Parse(ref fieldTypeItem.behaviour.other, true);
                                            FV.unresolvedValue = keepThis;
                                        }
                                        //
                                        //
                                        //
                                        resolver.Parse(ref fieldTypeItem.behaviour.other, false);
                                    }
                                    catch { ; }
                                }
                                // This runs even when the filter parse above already ran or
                                // failed, so other gets a further pass with the query context
                                // cleared.
                                if (resolver != null) resolver.Parse(ref fieldTypeItem.behaviour.other, false);
                            }
                        }
                    }
                }
                // attributes is the same instance as this schema field's, so setting isUnique on
                // it also writes this.attributes.isUnique.
                fieldTypeItem.attributes = this.attributes;
                fieldTypeItem.attributes.isUnique = this.sql.isUnique;
                // two main paths from here, Link fields default to their field description, else if
                // a link is defined use the qualified field 
                if (this.category == Category.Join)
                {
                    //
                    // 2024-04  allows the source table to hide the Codes part of the field in the UI
                    //          but will be in effect for any code that uses the table from source
                    //          this can be used to clean up a table with hundreds of child fields
                    //          and clearer direction on field purpose 
                    //
                    if (resolver != null && resolver._queryItem != null && resolver._queryItem.options != null
                        && resolver._queryItem.options.hints.Contains("<TableCodesHide>"))
                    {
                        string codePathBaseDisplay = this.GetCodePathBaseDisplay();
                        // descriptionExt gets the full display path only when it is still empty.
                        // The later descriptionExt assignment overwrites it only when the extended
                        // description has text.
                        if (fieldTypeItem.descriptionExt == null || fieldTypeItem.descriptionExt.Length == 0)
                            fieldTypeItem.descriptionExt = codePathBaseDisplay;
                        // With the <TableCodesHide> hint, only the join code after '*' is kept as
                        // a prefix. "Sales*Region" gives "Region \ desc", while "Sales*Parent",
                        // "Sales*Child" or a value without '*' gives just the description.
                        if (!codePathBaseDisplay.Contains("*"))
                        {
                            codePathBaseDisplay = "";
                        }
                        else
                        {
                            // Field*Parent - just Parent or Child  - but not Parent or Child customized
                            codePathBaseDisplay = galrarix.Library.Strings.MidZ(codePathBaseDisplay, codePathBaseDisplay.IndexOf("*") + 1, 1000);
                            // Only the exact words "Parent" and "Child" are dropped, and the
                            // comparison is case-sensitive.
                            if (codePathBaseDisplay.Equals("Parent")|| codePathBaseDisplay.Equals("Child"))
                                codePathBaseDisplay = "";
                            if (codePathBaseDisplay.Length > 0)
                                codePathBaseDisplay = codePathBaseDisplay + " \\ ";
                        }
                        fieldTypeItem.description = this._GroomText(
                                    DisplayMode.Resolve,
                                    resolver,
                                    codePathBaseDisplay + this.description.getText(resolver));
                    }
                    else
                    {
                        fieldTypeItem.description = this._GroomText(
                            DisplayMode.Resolve,
                            resolver,
                            this.GetCodePathBaseDisplay() + " \\ " + this.description.getText(resolver));
                    }
                    //
                    //
                    if (resolver != null) resolver.Parse(ref fieldTypeItem.description);
                    fieldTypeItem.descriptionFullPath = fieldTypeItem.description;
                }
                else
                {
                    fieldTypeItem.description = this._GroomText(DisplayMode.Resolve, resolver, this.description.getText(resolver));
                    if (resolver != null) resolver.Parse(ref fieldTypeItem.description);
                    fieldTypeItem.descriptionFullPath = fieldTypeItem.description;
                }
                // Both branches set descriptionExt the same way. Only the resolver branch also
                // resolves the filter default values.
                if (resolver == null)
                {
                    string temp = this.descriptionExt.getText(resolver);
                    // The extended description replaces the value only when it has text, so the
                    // path set under <TableCodesHide> survives an empty extended description.
                    if (temp.Length > 0 || fieldTypeItem.descriptionExt == null) fieldTypeItem.descriptionExt = temp;
                }
                else
                {
                    string temp = this.descriptionExt.getText(resolver);
                    if (temp.Length > 0 || fieldTypeItem.descriptionExt == null) fieldTypeItem.descriptionExt = temp;
                    // The default values are parsed on the cloned behaviour, so this schema field
                    // keeps its unresolved expressions.
                    if (fieldTypeItem.behaviour.filter.defaultValue1.Length > 0) resolver.Parse(ref fieldTypeItem.behaviour.filter.defaultValue1);
                    if (fieldTypeItem.behaviour.filter.defaultValue2.Length > 0) resolver.Parse(ref fieldTypeItem.behaviour.filter.defaultValue2);
                }
                //
                //
                // 2022-08  hide field based on condition, i.e. non super field with super mapping
                //                        or super field emulation driver does not want this column available
                //                        as he adds it in.   we just want to make sure the column is hidden
                //                        in such case.
                //
                if(!string.IsNullOrEmpty( this.behaviour.suppressCondition ))
                {
                    try
                    {
                        if (resolver != null)
                        {
                            if (resolver._productItem != null)
                            {
                                if (resolver._productItem.superField != null)
                                {
                                    // The hide condition is evaluated only when the product has an
                                    // active super field. A field is hidden here but never made
                                    // visible.
                                    if (resolver._productItem.superField.active)
                                    {
                                         bool x = resolver.ParseCondition(this.behaviour.suppressCondition);
                                        if (fieldTypeItem.visible && x)
                                        {
                                            fieldTypeItem.visible = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { ; }
                }
                //
                // 2023-07-25  Feature
                //
                if( this.sql.orginal.ordinal == 8888)
                {
                    if(fieldTypeItem.behaviour == null ) fieldTypeItem.behaviour = new galrarix.Schema.Field.ItemBehaviour();
                    if (!fieldTypeItem.behaviour.other.Contains("[CusF]"))
                    {
                        fieldTypeItem.behaviour.other += "[CusF]";
                    }
                }

                return true;
            }
            catch (Exception er)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message);
                return false;
            }
        }

        public Item Clone(bool createNewID)
        {
            // clone the object via XML serialization, surprsingly it is very quick
            // and nothing beats the reliability
            string buffer = galrarix.Library.Serialize.XmlStringWrite(this);
            // When XML serialization yields nothing, a blank Item with a new ID is returned
            // instead of a copy.
            if (buffer.Length == 0) return new Item();
            Item item = (Item)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
            /// 2019-06-03
            // IMPORTANT: create unique ID for the mandatory ID
            // behaviour webUsage and certain other events require the
            // ID to be unqiue.  this has always been a problem
            // but its use was smoke an mirrorred, now.... NO LONGER.
            if (createNewID) item.ID = Guid.NewGuid();
            /// this is required as we are cloning this object in designer method
            /// extensionLibrary.mergeNode
            /// as we are going to use the
            /// object to move back and forth
            /// between to schema and join
            /// them.
            item.parent = this.parent;
            /// keeps otherwise live objects and references commnty separated
            /// and synced
            if (this.parent != null && this.parent.parent != null)
            {
                // The descriptions are re-synced against the great-grandparent object, because
                // their dictionary links are not restored by XML deserialization alone.
                item.description.Sync(this.parent.parent.parent);
                item.descriptionExt.Sync(this.parent.parent.parent);
            }
            return item;
        }

        public override string ToString()
        {
            try
            {
                // ToString returns the full XML form of the field, or the exception message when
                // serialization fails. It never throws.
                return galrarix.Library.Serialize.XmlStringWrite(this);
            }
            catch (Exception er)
            {
                return er.Message;
            }
        }
    }
}
