/*
 * Describes one SQL table field: its logical SqlDataType, name, join text, length, scale, the
 * nullable, unique and identity flags, and an ItemSqlOrginal object. The field is stored two ways:
 * through XmlSerializer attributes, and through the INxSerializable Serialize/Deserialize pair,
 * which must walk the fields in the same order. Three type-mapping methods sit alongside it. One
 * turns a .NET or "Edm." type name into a SQL type name string with an optional length and scale,
 * one turns a CalDataType plus hint text into a SqlDataType and a raw SQL type string, and one
 * reduces a vendor SQL type declaration to a SqlDataType. The mapping methods work only on their
 * arguments and read or write none of the fields, so they can be called in any order on any
 * instance.
 */
namespace galrarix.Schema.Field
{
    using System;
    using System.Data.SqlClient;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    using galrarix.Library;
    using galrarix.Library.SerializeFast;
    using galrarix.Library.SerializeFast.IO;


    // ADO database field definition
    [Serializable]
    [XmlType(Namespace = "Schema.Field", TypeName = "FieldItemSql")]
    public class ItemSql : galrarix.Library.SerializeFast.INxSerializable
    {
        public const short fixedID = 2834;

        [XmlAttribute] public int length;
        [XmlAttribute] public int scale;
        /// <summary>
        /// The three flags carry explicit XML attribute names equal to the field names, so renaming
        /// one of these fields in code does not change the attribute name it reads or writes.
        /// </summary>
        [XmlAttribute("isNullable")] public bool isNullable;
        [XmlAttribute("isUnique")] public bool isUnique;
        [XmlAttribute("isIdentity")] public bool isIdentity;

        /// <summary>
        /// dataType, orginal, name and join have no XmlAttribute, so XmlSerializer writes them as
        /// child elements rather than attributes. name and join start as empty strings and orginal
        /// as a new instance, so a freshly constructed item holds no null in them; Deserialize
        /// replaces all of them with whatever the reader returns.
        /// </summary>
        public SqlDataType dataType;
        public ItemSqlOrginal orginal = new ItemSqlOrginal();
        public string name = "";
        public string join = "";

        // SCID FUNCTION 7476:  FUNCTION Constructor new
        public ItemSql()
        {
        }

        //---------------------------------------------------------------[IN, OUT]------------------------------------      
        /// <summary>
        /// Takes all the data assiciated with this object and serializes it to the supplied NxBinaryWriter.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // Writes the nine fields in a fixed order that Deserialize reads back one for one,
            // each as a boxed object through WriteObject. Adding, removing or reordering a field
            // here needs the same change in Deserialize, or every later value is read into the
            // wrong field.
            w.WriteObject(dataType);
            w.WriteObject(name);
            w.WriteObject(join);
            w.WriteObject(length);
            w.WriteObject(scale);
            w.WriteObject(isNullable);
            w.WriteObject(isUnique);
            w.WriteObject(isIdentity);
            w.WriteObject(orginal);
        }
        /// <summary>
        /// Takes data in a supplied NxBinaryReader and deserializes it to fill this object with data.
        /// </summary>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // Reads in exactly the Serialize order. Each cast assumes the stored object has that
            // type: a value of another type raises InvalidCastException, and a null where an int
            // or bool is expected fails on unboxing with NullReferenceException.
            this.dataType = (SqlDataType)r.ReadObject();
            this.name = (string)r.ReadObject();
            this.join = (string)r.ReadObject();
            this.length = (int)r.ReadObject();
            this.scale = (int)r.ReadObject();
            this.isNullable = (bool)r.ReadObject();
            this.isUnique = (bool)r.ReadObject();
            this.isIdentity = (bool)r.ReadObject();
            this.orginal = (ItemSqlOrginal)r.ReadObject();
        }

        // SCSC METHOD FUNCTION 13426// SCID FUNCTION 10449:  FUNCTION ConvertDotNetTypeToSqlDataType
        public bool ConvertDotNetTypeToSqlDataType(
            // SCID 10450
            string buf, ref string sqlDataType, ref int length, ref int scale)

        {
            // A "Collection(" wrapper returns true at once without touching sqlDataType, length or
            // scale, so the caller keeps whatever values it passed in. A null buf throws
            // NullReferenceException here, because nothing checks it first.
            if (buf.StartsWith("Collection(", StringComparison.OrdinalIgnoreCase) == true)
            {
                // do nothing the field name will tell if this is a collection array.
                return true;
            }


            // These two prefix tests are case-sensitive, while every later comparison ignores
            // case. Replace removes every occurrence, not only the leading one: "System.Decimal"
            // becomes "Decimal" and "Edm.Int32" becomes "Int32".
            if (buf.StartsWith("System."))
            {
                buf = buf.Replace("System.", "");
            }
            if (buf.StartsWith("Edm."))
            {
                buf = buf.Replace("Edm.", "");
            }

            // Only the two decimal branches assign length and scale; every other match sets just
            // sqlDataType. The ref parameters length and scale hide the fields of the same name,
            // so this method changes the caller's variables and never this object's length or
            // scale.
            if (buf.Equals("String", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "nvarchar";
            }
            else
            if ((buf.Equals("decimal", StringComparison.OrdinalIgnoreCase)) || (buf.Equals("dec", StringComparison.OrdinalIgnoreCase)))
            {
                // Example: "System.Decimal" is stripped to "Decimal", matches here, and yields
                // float with length 24 and scale 9.
                sqlDataType = "float";
                length = 24;
                scale = 9;
            }
            else
            if (buf.Equals("Double", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "float";
            }
            else
            if (buf.Equals("Numeric", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "float";
            }
            else
            if (buf.Equals("Float", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "float";
            }
            else
            if (buf.Equals("Real", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "float";
            }
            else
            if (buf.Equals("Byte", StringComparison.OrdinalIgnoreCase))
            {
                // The small .NET integer names Byte, UByte, Short and UShort all map to int rather
                // than tinyint or smallint; only the literal SQL names tinyint and smallint
                // further down keep their own types.
                sqlDataType = "int";
            }
            else
            if (buf.Equals("UByte", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.Equals("Short", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.Equals("UShort", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.ToLower().StartsWith("uint", StringComparison.OrdinalIgnoreCase))
            {
                // This prefix test comes before the Int16 to Int64 branches, so unsigned names
                // win: "UInt32" and "UInt16" both become bigint here, while "Int32" misses this
                // prefix and reaches its own branch below.
                sqlDataType = "bigint";
            }
            else
            if (buf.Equals("tinyint", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "tinyint";
            }
            else
            if (buf.Equals("smallint", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "smallint";
            }
            else
            if (buf.Equals("cid", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.Equals("Int16", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.Equals("Int32", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.Equals("CInt16", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.Equals("CInt32", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.Equals("Int64", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "bigint";
            }
            else
            if (buf.Equals("CInt64", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "bigint";
            }
            else
            if (buf.ToLower().StartsWith("int", StringComparison.OrdinalIgnoreCase))
            {
                // This prefix catch-all comes after the exact Int names, so only names starting
                // with "int" that none of those matched arrive here; "Integer" maps to int, while
                // "Int64" was already sent to bigint above.
                sqlDataType = "int";
            }
            else
            if (buf.Equals("bigint", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "bigint";
            }
            else
            if (buf.Equals("Long", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "bigint";
            }
            else
            if (buf.Equals("ULong", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "bigint";
            }
            else
            if (buf.Equals("Currency", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "money";
            }
            else
            if (buf.Equals("Guid", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "uniqueidentifier";
            }
            else
            if (buf.Equals("Byte", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "tinyint";
            }
            else
            if (buf.Equals("SByte", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "int";
            }
            else
            if (buf.ToLower().StartsWith("bool", StringComparison.OrdinalIgnoreCase))
            {
                // Because this is a prefix match, "bool" and "Boolean" both map to bit here, and
                // "Edm.Boolean" reaches it once its prefix is stripped.
                sqlDataType = "bit";
            }
            else
            if (buf.Equals("bit", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "bit";
            }
            else
            if (buf.Equals("Char", StringComparison.OrdinalIgnoreCase))
            {
                // A .NET Char becomes smallint, a numeric SQL type, while NChar keeps a character
                // type as nchar.
                sqlDataType = "smallint";
            }
            else
            if (buf.Equals("NChar", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "nchar";
            }
            else
            if (buf.Equals("DateTime", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "datetime";
            }
            else
            if (buf.Equals("Date-Time", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "datetime";
            }
            else
            if (buf.Equals("Time", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "time";
            }
            else
            if (buf.Equals("Date", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "date";
            }
            else
            if (buf.EndsWith("money", StringComparison.OrdinalIgnoreCase))
            {
                // The suffix test lets names with text before the base type, such as "SqlMoney",
                // still map to money.
                sqlDataType = "money";
            }
            else
            if (buf.EndsWith("smallmoney", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "money";
            }
            else
            if (buf.EndsWith("varbinary", StringComparison.OrdinalIgnoreCase))
            {
                // varbinary is tested before the plain binary suffix because "varbinary" also ends
                // with "binary"; with the order reversed it would map to binary.
                sqlDataType = "varbinary";
            }
            else
            if (buf.StartsWith("varbinary", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "varbinary";
            }
            else
            if (buf.EndsWith("binary", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "binary";
            }
            else
            if (buf.StartsWith("binary", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "binary";
            }
            else
            if (buf.StartsWith("uniqueidentifier", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "uniqueidentifier";
            }
            else
            if (buf.Equals("DateTimeOffset", StringComparison.OrdinalIgnoreCase))
            {
                // This is reached only by the exact name, and DateTimeOffset maps to plain
                // datetime like DateTime does.
                sqlDataType = "datetime";
            }
            else
            if (buf.Equals("Stream", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "varbinary";
            }
            else
            if (buf.StartsWith("varchar", StringComparison.OrdinalIgnoreCase))
            {
                // varchar and nvarchar are prefix tests, so sized forms such as "varchar(50)"
                // still match, but the size text is not parsed into length.
                sqlDataType = "varchar";
            }
            else
            if (buf.StartsWith("nvarchar", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "nvarchar";
            }

            else
            if (buf.StartsWith("Geography", StringComparison.OrdinalIgnoreCase))
            {
                // Geography and Geometry map to varchar here, whereas
                // GetDataTypeBasedOnSqlDataType maps geography and geometry to Binary.
                sqlDataType = "varchar";
            }
            else
            if (buf.StartsWith("Geometry", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "varchar";
            }
            else
            if (buf.EndsWith("Decimal", StringComparison.OrdinalIgnoreCase))
            {
                // The suffix form catches names such as "SqlDecimal" and applies the same float,
                // 24 and 9 triple as the exact decimal branch above.
                sqlDataType = "float";
                length = 24;
                scale = 9;
            }
            else
            if (buf.EndsWith("DateTime", StringComparison.OrdinalIgnoreCase))
            {
                // Names that end in DateTime without being exactly "DateTime", such as
                // "SmallDateTime", map to datetime2 rather than datetime.
                sqlDataType = "datetime2";
            }
            else
            if (buf.StartsWith("uri", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "nvarchar";
            }

            else
            if (buf.StartsWith("array", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "nvarchar";
            }

            else
            if (buf.Equals("xml", StringComparison.OrdinalIgnoreCase))
            {
                sqlDataType = "nvarchar";
            }

            else
            if (buf.ToLower().Contains("boolean"))
            {
                sqlDataType = "bit";
            }

            else
                return false;

            // Every matched branch ends here with true. An unmatched name such as "Single" takes
            // the final else instead and returns false, leaving sqlDataType, length and scale as
            // the caller passed them.
            return true;
        }

        // SCSC METHOD FUNCTION 13153// SCID FUNCTION 10452:  FUNCTION GetDataTypeSqlBasedOnCalDataType
        public SqlDataType GetDataTypeSqlBasedOnCalDataType(
            // SCID 12997
            CalDataType cdata,
            // SCID 12998
            string hints,
            // SCID 12999
            out string rawDataType)
        {
            // rawDataType is an out parameter and is assigned on every path: it is cleared here,
            // then overwritten by each case or by the fallback after the switch. hints is read
            // only in the String and DateTime cases, where a null hints throws
            // NullReferenceException; the other cases ignore it.
            rawDataType = "";

            switch (cdata)
            {
                // The hint words are tried in the order text, max, xml, as case-insensitive
                // substrings, so a hint holding both "text" and "max" yields text. Every String
                // outcome returns VarChar and only rawDataType varies; an empty hint gives plain
                // nvarchar.
                case CalDataType.String:
                    {
                        // SU60 MySQL SIZEOF(nvarchar(max)) 65535 store "text"
                        if (hints.Length > 0 && hints.ToLower().Contains("text"))
                        {
                            rawDataType = "text";
                        }
                        else
                        if (hints.Length > 0 && hints.ToLower().Contains("max"))
                        {
                            rawDataType = "nvarchar(max)";
                        }
                        else
                        if (hints.Length > 0 && hints.ToLower().Contains("xml"))
                        {
                            rawDataType = "xml";
                        }
                        else
                        {
                            rawDataType = "nvarchar";
                        }
                        return SqlDataType.VarChar;
                    }

                case CalDataType.Integer:
                    {
                        rawDataType = "int";
                        return SqlDataType.Integer;
                    }

                case CalDataType.Decimal:
                    {
                        rawDataType = "float";
                        return SqlDataType.Decimal;
                    }

                case CalDataType.Percentage:
                    {
                        rawDataType = "decimal";
                        // The raw name stays "decimal" while the logical kind is the one float
                        // gives, so the two outputs differ for this case.
                        return SqlDataType.Decimal;
                    }


                case CalDataType.Currency:
                    {
                        rawDataType = "money";
                        return SqlDataType.Currency;
                    }

                case CalDataType.Boolean:
                    {
                        rawDataType = "bit";
                        return SqlDataType.Boolean;
                    }

                case CalDataType.Date:
                    {
                        rawDataType = "date";
                        return SqlDataType.Date;
                    }

                case CalDataType.DateTime:
                    {
                        // Unlike the String hints, this test is case-sensitive: "UTC" switches to
                        // datetimeutc and DateTimeUTC, while "utc" falls through to plain
                        // datetime.
                        if (hints.Contains("UTC"))
                        {
                            rawDataType = "datetimeutc";
                            return SqlDataType.DateTimeUTC;
                        }
                        rawDataType = "datetime";
                        return SqlDataType.DateTime;
                    }

                case CalDataType.DateTimeUtc:
                    {
                        // No hint is needed here; the result is the same pair that the UTC hint
                        // gives in the DateTime case.
                        rawDataType = "datetimeutc";
                        return SqlDataType.DateTimeUTC;
                    }


                case CalDataType.GUID:
                    {
                        rawDataType = "uniqueidentifier";
                        return SqlDataType.GUID;
                    }




                // All five binary kinds share varbinary(max) and SqlDataType.Binary.
                case CalDataType.BinaryPicture:
                case CalDataType.Binary:
                case CalDataType.BinaryDocument:
                case CalDataType.BinarySound:
                case CalDataType.BinaryVideo:
                    {
                        rawDataType = "varbinary(max)";
                        return SqlDataType.Binary;
                    }
            }
            // Any CalDataType not handled by the switch, including a value outside the named
            // members, falls through to nvarchar(max) with VarChar, so an unknown kind does not
            // throw.
            rawDataType = "nvarchar(max)";
            return SqlDataType.VarChar;
        }

        // SCSC METHOD FUNCTION 13154// SCID FUNCTION 10457:  FUNCTION GetDataTypeBasedOnSqlDataType
        public SqlDataType GetDataTypeBasedOnSqlDataType(
            // SCID 11000
            string sqlDataType)
        {
            // A null sqlDataType throws NullReferenceException at Trim, and empty or
            // all-whitespace input yields None. buffer is lowercased once here, so every later
            // test sees lowercase text. The groups below are tried top to bottom and the first
            // match returns, so moving a group changes the result for any name it shares with a
            // later group.
            string buf = sqlDataType.Trim();
            string buffer = buf.ToLower();

            // MANAGED V600
            if (buffer.Length == 0)
            {
                return SqlDataType.None;
            }

            // CHECK TO SEE IF THIS IS AN ACCESS DATE OR TIME DATATYPE OR SIMILAR SQL DATATYPE
            if (buffer.Contains("(") == true)
            if (buffer.ToLower().StartsWith("period(") == false)
            {
                // REMOVE (10) OR (9) FROM SQL DATATYPE
                int pos = buffer.IndexOf("(");
                // Everything from the first "(" on is cut, so a sized name such as "nvarchar(50)"
                // is compared as "nvarchar". Names starting with "period(" skip the cut because
                // the period branch near the end needs the type inside the parentheses.
                buffer = Strings.MidZ(buffer, 0, pos).Trim();
            }

            // MANAGED V600 CLEAN SEARCH NAME 
            if (buffer.Contains("unsigned "))
            {
                // The three word removals run after the cut and in this order, so "unsigned
                // int(10)" becomes "unsigned int" and then "int". Replace drops the word wherever
                // it occurs, not only at the start.
                buffer = buffer.Replace("unsigned ", "").Trim();
            }
            // MANAGED V600 CLEAN SEARCH NAME 
            if (buffer.Contains("long "))
            {
                buffer = buffer.Replace("long ", "").Trim();
            }
            // MANAGED V600 CLEAN SEARCH NAME 
            if (buffer.Contains("interval "))
            {
                buffer = buffer.Replace("interval ", "").Trim();
            }

            // LOGICAL DATATYPE TO COVER ALPHANUMERICS
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "char", "nchar", "character", "unichar", "char varying", "varchar", "varchar2", "nvarchar", "nvarchar2",
                "univarchar", "string", "cstring", "wchar", "varwchar", "longvarchar", "longvarwchar", "bstr", "character", "vargraphic", "graphic",
                "varchar(max)", "nvarchar(max)", "objectid"}))
            {
                // Sized vendor names arrive here already cut, so "varchar2(100)" is tested as
                // "varchar2".
                return SqlDataType.VarChar;
            }

            // LOGICAL DATATYPE TO COVER ALPHANUMERIC DATABASE VENDORS
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "text", "ntext", "unitext", "memo", "tinytext", "shorttext", "mediumtext", "longtext", "clob", "dbclob", "nclob"}))
            {
                // SQL 2005 nvarchar(max)
                // MySQL nvarchar(65535)
                return SqlDataType.Char;
            }

            // LOGICAL DATATYPE TO COVER ANY_INT SIGNED AND UNSIGNED COMMA
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "int", "int16", "int32", "int64", "integer",
                "uint", "uint16", "uint32", "uint64", "uinteger",
                "cint", "cint16", "cint32", "cint64",
                "bigint", "long", "smallint", "tinyint",
                "unsignedbigint", "unsignedint", "unsignedsmallint", "unsignedtinyint",
                "pls_integer", "binary_integer", "byte", "smallserial", "serial", "bigserial", "int identity", "cid"}))
            {
                // Signed, unsigned and serial integer names all map to Integer, as do the names
                // left over after the word removals, such as "int" from "unsigned int".
                return SqlDataType.Integer;
            }

            // LOGICAL DATATYPE ADDITIONAL FOR INTERVAL OR DURATION
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "interval", "year", "month", "day", "hour", "minute", "second"}))
            {
                return SqlDataType.Integer;
            }

            // LOGICAL DATATYPE TO COVER ANY FLOAT
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "num", "number",
                "numeric", "float", "binary_float", "real", "single", "double", "double precision", "binary_double",
                "decimal", "dec", "real", "varnumeric", "decfloat", "double precision", "smalldecimal"}))
            {
                // Floating and fixed-point names alike, decimal and numeric included, map to
                // Decimal, so precision and scale are not kept in the result.
                return SqlDataType.Decimal;
            }

            // LOGICAL DATATYPE TO COVER MONEY
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "currency", "money", "smallmoney"}))
            {
                return SqlDataType.Currency;
            }

            // LOGICAL DATATYPE TO COVER ANY BOOLEAN
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "boolean", "bit", "logical", "bool"}))
            {
                return SqlDataType.Boolean;
            }

            // LOGICAL DATATYPE TO COVER ANY DATES.
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "date", "dbdate"}))
            {
                return SqlDataType.Date;
            }

            // LOGICAL DATATYPE TO COVER ANY TIMESTAMP - 600 800 900 1000
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "datetime", "datetime2", "filetime", "timestamp without time zone", "timestamp with time zone"}))
            {
                // The zone-qualified timestamp names in this group still map to DateTime; of the
                // list groups, only datetimeoffset maps to DateTimeUTC.
                return SqlDataType.DateTime;
            }

            // LOGICAL DATATYPE TO COVER ANY TIMESTAMP WITH TIME ZONE - 600 1000
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "datetimeoffset"}))
            {
                return SqlDataType.DateTimeUTC;
            }

            // LOGICAL DATATYPE TO COVER SMALLDATETIME - 600 900 1000
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "smalldatetime", "seconddate"}))
            {
                return SqlDataType.DateTimeSmall;
            }

            // LOGICAL DATATYPE TO COVER ANY TIMES - 600 900 1000
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "time", "dbtime", "utctime", "reltime", "time without time zone", "time with time zone"}))
            {
                return SqlDataType.Time;
            }

            // MANAGED V600 SPECIAL BINARY DATATYPE BOB BLOBs
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "image", "blob", "longblob", "binary", "longbinary", "longvarbinary", "varbinary", "varbyte", "raw", "longraw", "bintext"}))
            {
                return SqlDataType.Binary;
            }

            // LOGICAL DATATYPE TO COVER ELEVATOR TIME
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "dbtimestamp"}))
            {
                return SqlDataType.DateTime;
            }

            // LOGICAL DATATYPE TO COVER ELEVATOR TIME
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "timestamp", "rowversion"}))
            {
                // SQL SERVER TIMESTAMP
                return SqlDataType.Integer;
            }

            // LOGICAL DATATYPE TO COVER ANY GEOGRAPHY
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "geography"}))
            {

                // The bare spatial names geography and geometry map to Binary, while the st_
                // prefixed geometry names further down map to VarChar.
                return SqlDataType.Binary;
            }

            // LOGICAL DATATYPE TO COVER ANY GEOMETRY
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "geometry"}))
            {
                return SqlDataType.Binary;
            }
           
            // LOGICAL DATATYPE TO COVER GEOMETRY ALPHANUMERICS
            // V200 CERTIFICATION  ST-GEOMETRY
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "alphanum",
                "st_geometry", "st_point", "st_pointz"}))
            {
                return SqlDataType.VarChar;
            }

            // LOGICAL DATATYPE TO COVER GEOMETRY ALPHANUMERICS
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "st_geometry"}))
            {
                return SqlDataType.Char;
            }
       
            // LOGICAL DATATYPE TO COVER ANY UNIQUE_GUID 128BITS
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "uniqueidentifier", "guid"}))
            {
                return SqlDataType.GUID;
            }

            // LOGICAL DATATYPE TO COVER POLYMORPHIC VARIANTS
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "variant", "sql_variant", "propvariant", "empty", "error", "idispatch", "iunknown", "hierarchyid"}))
            {
                return SqlDataType.VarChar;
            }

            // LOGICAL DATATYPE TO COVER ANY XML DATATYPE ALSO XMLTYPE 421
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "xml", "xmltype"}))
            {
                // xml and xmltype are the only names that map to Xml;
                // GetDataTypeSqlBasedOnCalDataType never returns Xml, and an xml hint there gives
                // VarChar.
                return SqlDataType.Xml;
            }

            // ORACLE 421 ENUM DATATYPE RETURN NVARCHAR
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "enum"}))
            {
                return SqlDataType.VarChar;
            }

            // ORACLE 421 ANYDATA DATATYPE RETURN NVARCHAR
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "anydata", "bfile"}))
            {
                return SqlDataType.VarChar;
            }

            // COM VARIANT PLACEHOLDER DATATYPES RETURN UNKNOWN
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "empty", "error", "idispatch", "iunknown"}))
            {
                return SqlDataType.None;
            }

            // LOGICAL DATATYPE TO COVER EXTERNAL ENTITY RETURN NVARCHAR
            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "lookupdesc"}))
            {
                return SqlDataType.VarChar;
            }

            // LOGICAL DATATYPE TO COVER ANYTHING CONTAINING char ANYTIME AS ALPHANUMERIC SMALLEST ENUMERATION
            if (buffer.ToLower().Contains("char") || buffer.ToLower().Contains("nchar"))
            {
                // Substring fallback: any remaining name that contains "char" maps to VarChar,
                // including vendor spellings that no list above holds.
                return SqlDataType.VarChar;
            }

            // Only names beginning with "period(" reach here uncut. Example: "period(time with
            // time zone)" has no "timestamp" but contains "time", so it gives Time, while
            // "period(date)" matches none of the sub-tests and gives Date.
            if (buffer.ToLower().StartsWith("period(")) // period(timestamp with time zone)
            {
                // The timestamp-and-zone test must come first, because such a name also passes the
                // plain timestamp test below and would otherwise get DateTime.
                if (buffer.ToLower().Contains("timestamp") && buffer.ToLower().Contains("zone"))
                {
                    return SqlDataType.DateTimeUTC;
                }

                if (buffer.ToLower().Contains("timestamp"))
                {
                    return SqlDataType.DateTime;
                }

                if (buffer.ToLower().Contains("time"))
                {
                    return SqlDataType.Time;
                }

                return SqlDataType.Date;
            }

            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "timestamp_ntz"}))
            {
                // Suffixed timestamp names split by zone: timestamp_ntz gives DateTime, while
                // timestamp_tz and timestamp_ltz below give DateTimeUTC.
                return SqlDataType.DateTime;
            }

            if (Strings.MatchFoundInList(buffer, true, new string[]{
                "timestamp_tz", "timestamp_ltz"}))
            {
                return SqlDataType.DateTimeUTC;
            }

            // LOGICAL DATATYPE TO COVER ANY CASE UTC TIMESTAMP LEFT AS LAST CATCH BEFORE ELVATOR CATCH.
            if (buffer.ToLower().Contains("datetime utc") || buffer.ToLower().Contains("datetimeutc"))
            {
                // Catches UTC spellings, such as the "datetimeutc" raw name that
                // GetDataTypeSqlBasedOnCalDataType produces, when no list above matched them. It
                // must stay ahead of the broader datetime prefix and suffix test below, which
                // would turn them into plain DateTime.
                return SqlDataType.DateTimeUTC;
            }

            // LOGICAL DATATYPE TO COVER ELEVATOR TIME !!
            // LOGICAL DATATYPE TO COVER ANY CASE UTC TIMESTAMP LEFT AS LAST CATCH BEFORE STOP
            if ((buffer.ToLower().StartsWith("datetime")) || (buffer.ToLower().EndsWith("datetime")))
            {
                // This is the final catch, for names that start or end with datetime; anything
                // still unmatched after it returns None.
                return SqlDataType.DateTime;
            }


            return SqlDataType.None;

        }
    }
}
