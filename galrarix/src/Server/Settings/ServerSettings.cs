/*
 * Stores named server properties as rows of the mdProperties table, each row holding a type tag,
 * an encrypt flag and three value columns (date, numeric, string). Item holds one property and,
 * when encrypt is set, keeps its value TripleDES-encrypted under a key built from a fixed literal,
 * a server prefix and the code. List is an XML-serializable in-memory set of Items with typed
 * lookups. Main reads, inserts, updates, backs up and deletes rows: _TransferRow turns a reader
 * row into an Item by its type tag, and _ParametersSetAll does the reverse from the CLR type of
 * the stored value. Both work on the raw field, so encrypted values move to and from the database
 * still encrypted, and every database method opens its own connection and reports failure as
 * false, 0, a default or a partial list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using galrarix.Connection;
using galrarix.Debug;
using galrarix.Library;

namespace galrarix.Server.Settings
{
    /// <summary>
    /// One property. code and encrypt are written as XML attributes, and the public value property
    /// is serialized through its getter and setter, so XML carries the decrypted value. _valueRaw
    /// and the prefix are not serialized.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "galrarix.Server.Settings", TypeName = "ServerSettingsItem")]
    public class Item
    {
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public bool encrypt = false;
        /// <summary>
        /// Stored form of the value: the output of Data.EncryptTripleDES when encrypt is true,
        /// otherwise the object as given. Internal so Main can fill it straight from a database row
        /// without encrypting a second time.
        /// </summary>
        internal object _valueRaw = "";
        /// <summary>
        /// Middle part of the encryption key. It is empty until SetServerPrefixCode is called, so
        /// the key is then the literal followed directly by the code.
        /// </summary>
        String _serverPrefixCode = "";

        /// <summary>
        /// Needed by the XML serializer; leaves code empty, encrypt false and the raw value an
        /// empty string.
        /// </summary>
        public Item()
        {
        }

        /// <summary>
        /// code and encrypt are assigned before value because the value setter reads both to decide
        /// whether to encrypt and with which key.
        /// </summary>
        public Item(string code, object value)
        {
            this.code = code;
            this.encrypt = false;
            this.value = value;
        }

        /// <summary>
        /// value is set last so the setter already sees the code and flag; the prefix is still
        /// empty here, so an encrypted value is keyed by the literal plus the code alone.
        /// </summary>
        public Item(string code, object value, bool encrypt)
        {
            this.code = code;
            this.encrypt = encrypt;
            this.value = value;
        }


        /// <summary>
        /// Affects only later get and set calls. A raw value that is already stored is not
        /// re-encrypted, so the getter then tries the new key first and falls back to the
        /// Def.Global. prefix.
        /// </summary>
        public void SetServerPrefixCode(string prefix)
        {
            _serverPrefixCode = prefix;
        }

        /// <summary>
        /// Key is the literal, then the current prefix, then the code; with prefix "Def.Global."
        /// and code "Mail.Host" the key ends in "Def.Global.Mail.Host".
        /// </summary>
        private string _EncryptKey()
        {
            return "1.618" + _serverPrefixCode + code;
        }
        /// <summary>
        /// Same key layout with a prefix supplied by the caller; the value getter uses it for its
        /// Def.Global. retry.
        /// </summary>
        private string _EncryptKey(string serverPrefixCode)
        {
            return "1.618" + serverPrefixCode + code;
        }

        /// <summary>
        /// Returns the stored form without decrypting, so items can be copied between lists without
        /// a decrypt and encrypt round trip.
        /// </summary>
        public object RawGet()
        {
            return _valueRaw;
        }

        /// <summary>
        /// Stores the object as is, with no encryption; when encrypt is true the caller must
        /// already pass ciphertext.
        /// </summary>
        public void RawSet(object value)
        {
            _valueRaw = value;
        }

        public object value
        {
            get
            {
                // The raw value is formatted to a string before decrypting and the result is the
                // decrypted string, so an encrypted property always reads back as a string,
                // whatever type was set.
                if (encrypt)
                {
                    try
                    {
                        return Data.DecryptTripleDES(_EncryptKey(), Library.Strings.FormatObject(_valueRaw));
                    }
                    catch
                    {
                        // If the key with the current prefix fails, the key with the Def.Global.
                        // prefix is tried, so values encrypted under the global prefix still read
                        // on items whose own prefix differs or is empty, as on items built from
                        // database rows.
                        try
                        {
                            return Data.DecryptTripleDES(_EncryptKey("Def.Global."), Library.Strings.FormatObject(_valueRaw));
                        }
                        catch (Exception ex)
                        {
                            // Both keys failed: one exception is raised naming the property code
                            // with the second failure's message; the first failure's message is
                            // not kept.
                            throw new Exception("Invalid encryption data found on server property key '" + code + "'\r\n" + ex.Message);
                        }
                    }
                }
                else
                {
                    return _valueRaw;
                }
            }
            set
            {
                if (encrypt)
                {
                    // Any object is formatted to a string and then encrypted, so encrypted values
                    // are always stored as strings; the key uses whatever prefix is set at this
                    // moment.
                    _valueRaw = Data.EncryptTripleDES(_EncryptKey(), Library.Strings.FormatObject(value));

                }
                else
                {
                    // Without encryption the object keeps its CLR type, which _ParametersSetAll
                    // later uses to choose the DataTypeIs tag.
                    _valueRaw = value;
                }
            }
        }
    }

    /// <summary>
    /// In-memory set of Items, filled by Main.FindLike or read from XML. Lookups walk the list in
    /// order and the first match wins, so a duplicate code hides later entries.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "galrarix.Server.Settings", TypeName = "ServerSettingsList")]
    public class List
    {
        public List<Item> items = new List<Item>();

        /// <summary>
        /// Case-sensitive exact match on code returning the decrypted value; defaultValue is
        /// returned only when no item matches.
        /// </summary>
        public object GetValue(string code, object defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return item.value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The matched value is converted with ToString.
        /// </summary>
        public string GetValue(string code, string defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return item.value.ToString();
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The typed overloads use the same scan and hand the matched value to the matching
        /// Library.Data converter. When the code exists, the converter's result is returned even if
        /// the value does not convert, never defaultValue.
        /// </summary>
        public DateTime GetValue(string code, DateTime defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValDateTime(item.value, false);
                }
            }
            return defaultValue;
        }


        public Guid GetValue(string code, Guid defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValGuid(item.value);
                }
            }
            return defaultValue;
        }


        public int GetValue(string code, int defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValInt(item.value);
                }
            }
            return defaultValue;
        }


        public decimal GetValue(string code, decimal defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValDecimal(item.value);
                }
            }
            return defaultValue;
        }

        public double GetValue(string code, double defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValDouble(item.value);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Unlike GetValue, compares codes ordinally ignoring case, and returns the Item itself or
        /// null.
        /// </summary>
        public Item Find(string code)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// http and https locations are loaded into an XmlDocument and parsed from its InnerXml;
        /// anything else is read as a local file. A new List is returned and this instance is left
        /// unchanged.
        /// </summary>
        public List SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                var xdoc = new System.Xml.XmlDocument();
                xdoc.Load(filename);
                var serializableData = xdoc.InnerXml;
                return SerializeStringRead(serializableData);
            }
            else
            {
                return (List)Library.Serialize.XmlFileRead(filename, GetType());
            }
        }

        /// <summary>
        /// An empty buffer gives a new empty List instead of reaching the XML reader; a null buffer
        /// fails at the Length check.
        /// </summary>
        public List SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
            {
                return new List();
            }
            else
            {
                return (List)Library.Serialize.XmlStringRead(buffer, GetType());
            }
        }

        /// <summary>
        /// Serializes this instance. Encrypted items are written through the value getter, so a
        /// decryption failure raises an exception here.
        /// </summary>
        public void SerializeFileWrite(string filename)
        {
            Library.Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeStringWrite()
        {
            return Library.Serialize.XmlStringWrite(this);
        }
    }

    /// <summary>
    /// Database-backed access to mdProperties. The Core's server.connDetails supplies a new
    /// connection instance for each call.
    /// </summary>
    public class Main
    {
        internal Core _core;

        public Main(Core core)
        {
            _core = core;
        }

        /// <summary>
        /// Prepends "Def.Global." to code, so "Mail.Host" reads row "Def.Global.Mail.Host". Returns
        /// the default string when the row is missing or the read fails, otherwise the item's value
        /// object.
        /// </summary>
        public object GlobalValueFind(string code, string defaultValue)
        {
            Item item;
            if (!Find("Def.Global." + code, out item))
            {
                return defaultValue;
            }

            return item.value;
        }

        /// <summary>
        /// Every typed Find overload goes through the out-Item Find, so a missing row and a
        /// database error both give defaultValue. This one formats the value with
        /// Library.Strings.FormatObject.
        /// </summary>
        public string Find(string code, string defaultValue)
        {
            Item item;
            if (!Find(code, out item))
            {
                return defaultValue;
            }

            return Library.Strings.FormatObject(item.value);
        }

        /// <summary>
        /// Convert.ToDateTime is called directly, so a value it cannot convert raises an exception
        /// to the caller instead of giving defaultValue.
        /// </summary>
        public DateTime Find(string code, DateTime defaultValue)
        {
            Item item;
            if (!Find(code, out item))
            {
                return defaultValue;
            }

            return Convert.ToDateTime(item.value);
        }

        public object Find(string code, object defaultValue)
        {
            Item item;
            if (!Find(code, out item))
            {
                return defaultValue;
            }

            return item.value;
        }

        public int Find(string code, int defaultValue)
        {
            Item item;
            if (!Find(code, out item))
            {
                return defaultValue;
            }

            return Data.ValInt(item.value);
        }

        public decimal Find(string code, decimal defaultValue)
        {
            Item item;
            if (!Find(code, out item))
            {
                return defaultValue;
            }
            return Data.ValDecimal(item.value);
        }

        public double Find(string code, double defaultValue)
        {
            Item item;
            if (!Find(code, out item))
            {
                return defaultValue;
            }

            return Data.ValDouble(item.value);
        }

        public Guid Find(string code, Guid defaultValue)
        {
            Item item;
            if (!Find(code, out item))
            {
                return defaultValue;
            }

            return Data.ValGuid(item.value);
        }

        /// <summary>
        /// Reads one row by exact code. Returns false with a null item for a blank code, when no
        /// row exists, or on any exception, which is logged together with the SQL text.
        /// </summary>
        public bool Find(string code, out Item xitem)
        {
            string xsql = "";
            IDataReader dr = null;
            ItemInstance connInstance = null;

            try
            {
                if (code == null || code.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!");
                    xitem = null;
                    return false;
                }

                // Codes with these prefixes are read with the NOLOCK table hint. "Pub" has no dot,
                // so any code that begins with those three letters qualifies.
                if (code.StartsWith("Pub") || code.StartsWith("Dash.") || code.StartsWith("Def.Global") || code.StartsWith("System.Settings.") || code.StartsWith("System.Product."))
                {
                    xsql = "SELECT \"Code\",\"DataTypeIs\",\"DataEncrypt\",\"ValueDateTime\",\"ValueNumeric\",\"ValueString\" FROM \"mdProperties\" WITH(NOLOCK) WHERE \"Code\"=@Code";
                }
                else
                {
                    xsql = "SELECT \"Code\",\"DataTypeIs\",\"DataEncrypt\",\"ValueDateTime\",\"ValueNumeric\",\"ValueString\" FROM \"mdProperties\" WHERE \"Code\"=@Code";
                }

                connInstance = _core.server.connDetails.CreateInstance();
                // Connections on Platform.Other run the same query with the hint removed.
                if (connInstance.platform == galrarix.Connection.Platform.Other)
                {
                    xsql = xsql.Replace(" WITH(NOLOCK)", "");
                }

                IDbCommand dc = Access.ParameterStart(connInstance);
                Access.ParameterAdd(dc, "@Code", "Code", code);
                dr = Access.DataReaderOpen(dc, xsql);

                // Only the first row is read; if several rows share the code, the rest are
                // ignored.
                return _TransferRow(dr, out xitem);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                ex.Message + "\r\nProperty Code=" + code + "\r\n" + xsql);
                xitem = null;
                return false;
            }
            finally
            {
                // Runs on every path, including the early return for a blank code, when
                // connInstance and dr are still null.
                Access.DataReaderClose(connInstance, dr);
            }
        }

        /// <summary>
        /// code is a LIKE pattern passed as a parameter, so the caller supplies any wildcards, for
        /// example "Dash.%". Returns 0 for a blank code or on error.
        /// </summary>
        public int FindLikeCount(string code)
        {
            var xlist = new List();
            string xsql = "";
            IDataReader dr = null;
            ItemInstance connInstance = null;

            try
            {
                if (code == null || code.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!");
                    return 0;
                }

                xsql = "SELECT Count(\"Code\") FROM \"mdProperties\" WHERE \"Code\" LIKE @Code";
                connInstance = _core.server.connDetails.CreateInstance();
                IDbCommand dc = Access.ParameterStart(connInstance);
                Access.ParameterAdd(dc, "@Code", "Code", code);
                dr = Access.DataReaderOpen(dc, xsql);

                var count = 0;
                // COUNT returns a single row; the loop keeps the value of the last row read.
                while (dr.Read())
                {
                    count = Data.ValInt(dr.GetValue(0));
                }

                return count;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                ex.Message + "\r\nProperty Code=" + code + "\r\n" + xsql);
                return 0;
            }
            finally
            {
                Access.DataReaderClose(connInstance, dr);
            }
        }

        /// <summary>
        /// Loads every row whose code matches the LIKE pattern, ordered by code. Items keep raw,
        /// possibly encrypted values and an empty prefix, so reading value on them uses the
        /// Def.Global. fallback for rows encrypted under that prefix.
        /// </summary>
        public List FindLike(string code)
        {
            var xlist = new List();
            string xsql = "";
            IDataReader dr = null;
            ItemInstance connInstance = null;

            try
            {
                if (code == null || code.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!");
                    return xlist;
                }

                xsql = "SELECT \"Code\",\"DataTypeIs\",\"DataEncrypt\",\"ValueDateTime\",\"ValueNumeric\",\"ValueString\" FROM \"mdProperties\" WHERE \"Code\" LIKE @Code ORDER BY 1";

                connInstance = _core.server.connDetails.CreateInstance();
                IDbCommand dc = Access.ParameterStart(connInstance);
                Access.ParameterAdd(dc, "@Code", "Code", code);
                dr = Access.DataReaderOpen(dc, xsql);


                Item xitem = null;
                int i = 0;
                int errorCount = 0;

                // Each pass reads one row through _TransferRow; the loop ends when no row is left,
                // when the reader is closed after an error, or after 300000 passes.
                do
                {
                    i = i + 1;
                    try
                    {
                        // xitem is passed as an out argument, so if _TransferRow throws, this
                        // variable still refers to the item it created for the failing row, or to
                        // the previous row's item if it failed before creating one.
                        if (!_TransferRow(dr, out xitem) || xitem == null)
                        {
                            break;
                        }
                        xlist.items.Add(xitem);
                    }
                    catch (Exception ex)
                    {
                        errorCount = errorCount + 1;

                        var errCode = code;
                        if (xitem != null && xitem.code.Length > 0)
                        {
                            errCode = xitem.code;
                            // That item is kept in the list with whatever code and raw value it
                            // had when the row failed.
                            xlist.items.Add(xitem);
                        }


                        // Only the first two row failures are logged; later ones are only counted.
                        if (errorCount < 3)
                        {
                            Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                        ex.Message + "\r\nProperty Code=" + errCode + "\r\n" + xsql);
                        }

                        // A closed reader cannot return more rows, so the loop stops.
                        if (dr.IsClosed)
                        {
                            break;
                        }
                    }
                } while (i <= 300000);
                return xlist;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                ex.Message + "\r\nProperty Code=" + code + "\r\n" + xsql);
                // xlist is assigned before the try, so this returns the rows collected before the
                // failure.
                if (xlist == null)
                {
                    return new List();
                }
                else
                {
                    return xlist;
                }
            }
            finally
            {
                Access.DataReaderClose(connInstance, dr);
            }
        }

        /// <summary>
        /// Advances the reader by one row and returns false with a null item when none is left.
        /// Column positions follow the SELECT lists: 0 Code, 1 DataTypeIs, 2 DataEncrypt, 3
        /// ValueDateTime, 4 ValueNumeric, 5 ValueString. The value goes into _valueRaw directly, so
        /// encrypted rows stay encrypted.
        /// </summary>
        bool _TransferRow(IDataReader dr, out Item xitem)
        {
            if (!dr.Read())
            {
                xitem = null;
                return false;
            }
            xitem = new Item();
            xitem.code = dr.GetValue(0).ToString();
            var dataTypeIs = dr.GetValue(1).ToString();
            // Any non-zero DataEncrypt marks the item as encrypted.
            xitem.encrypt = Convert.ToInt16(dr.GetValue(2)) != 0;
            // Date and numeric columns are read for every row whatever its type. The cast and
            // Convert.ToDecimal throw on DBNull, so rows need both filled, which _ParametersSetAll
            // always does.
            var valDateTime = (DateTime)dr.GetValue(3);
            var valNumeric = Convert.ToDecimal(dr.GetValue(4));
            // The tag is matched in lower case, so "DateTime" and "Boolean" as written by
            // _ParametersSetAll match "datetime" and "boolean". Unknown tags fall back to the
            // formatted ValueString column.
            switch (dataTypeIs.ToLower())
            {
                case "string":
                    xitem._valueRaw = dr.GetValue(5).ToString();
                    break;
                case "guid":
                    xitem._valueRaw = Data.ValGuid(dr.GetValue(5).ToString());
                    break;
                case "int":
                    // Whole numbers come from the numeric column; a stored 42 reads back as the
                    // int 42.
                    xitem._valueRaw = Convert.ToInt32(Data.ValInt(valNumeric));
                    break;
                case "datetime":
                    xitem._valueRaw = valDateTime;
                    break;
                case "decimal":
                    xitem._valueRaw = valNumeric;
                    break;
                case "double":
                    xitem._valueRaw = Convert.ToDouble(valNumeric);
                    break;
                case "bool":
                    xitem._valueRaw = Data.ValBool(valNumeric);
                    break;
                case "boolean":
                    xitem._valueRaw = Data.ValBool(valNumeric);
                    break;
                default:
                    xitem._valueRaw = Library.Strings.FormatObject(dr.GetValue(5));
                    break;
            }
            return true;
        }

        /// <summary>
        /// Creates the connection instance, handed back through the out parameter so the caller
        /// closes it, and a command with all six parameters. Columns the type does not use get
        /// fixed fillers: the current UTC time, zero, or an empty string. For example, an int 42
        /// gives tag "int", ValueNumeric 42 and ValueString "".
        /// </summary>
        IDbCommand _ParametersSetAll(out ItemInstance connInstance, Item xitem)
        {
            connInstance = _core.server.connDetails.CreateInstance();
            IDbCommand dc = Access.ParameterStart(connInstance);
            Access.ParameterAdd(dc, "@Code", "Code", xitem.code);
            Access.ParameterAdd(dc, "@DataEncrypt", "DataEncrypt", xitem.encrypt ? 1 : 0, DbType.Int16);

            // The type comes from the raw field, so an encrypted item, which always holds a string
            // there, is stored under the "string" tag.
            var itemDotValue = xitem._valueRaw;
            if (itemDotValue is string)
            {
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "string");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", DateTime.UtcNow, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", 0, DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", (string)itemDotValue);
            }
            else if (itemDotValue is DateTime)
            {
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "DateTime");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", (DateTime)itemDotValue, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", decimal.Zero, DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", "", DbType.String);
            }
            else if (itemDotValue is DateTimeOffset)
            {
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "DateTime");
                // A DateTimeOffset is passed as DbType.DateTimeOffset but tagged "DateTime", so
                // _TransferRow reads it back as a DateTime.
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", (DateTimeOffset)itemDotValue, DbType.DateTimeOffset);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", decimal.Zero, DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", "", DbType.String);
            }
            else if (itemDotValue is Guid)
            {
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "Guid");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", DateTime.UtcNow, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", decimal.Zero, DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", itemDotValue.ToString());
            }
            else if (itemDotValue is int)
            {
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "int");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", DateTime.UtcNow, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", Convert.ToDecimal(itemDotValue), DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", "", DbType.String);
            }
            else if (itemDotValue is decimal)
            {
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "decimal");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", DateTime.UtcNow, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", Convert.ToDecimal(itemDotValue), DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", "", DbType.String);
            }
            else if (itemDotValue is double)
            {
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "double");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", DateTime.UtcNow, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", Convert.ToDecimal(itemDotValue), DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", "", DbType.String);
            }
            else if (itemDotValue is bool)
            {
                // Booleans are stored as 1 or 0 in ValueNumeric, since Convert.ToDecimal(true) is
                // 1.
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "Boolean");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", DateTime.UtcNow, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", Convert.ToDecimal(itemDotValue), DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", "", DbType.String);
            }
            else
            {
                // Any other type is stored as its ToString text under the "string" tag. A null raw
                // value throws here, and the exception is caught by the calling Add or Update.
                Access.ParameterAdd(dc, "@DataTypeIs", "DataTypeIs", "string");
                Access.ParameterAdd(dc, "@ValueDateTime", "ValueDateTime", DateTime.UtcNow, DbType.DateTime);
                Access.ParameterAdd(dc, "@ValueNumeric", "ValueNumeric", 0, DbType.Decimal);
                Access.ParameterAdd(dc, "@ValueString", "ValueString", itemDotValue.ToString());
            }
            return dc;
        }

        /// <summary>
        /// Inserts an unencrypted item.
        /// </summary>
        public bool Add(string code, object value)
        {
            var xitem = new Item(code, value);
            return Add(xitem);
        }


        /// <summary>
        /// With encrypt set, the Item constructor encrypts the value before the insert, using a key
        /// with an empty prefix.
        /// </summary>
        public bool Add(string code, object value, bool encypt)
        {
            var xitem = new Item(code, value, encypt);
            return Add(xitem);
        }

        /// <summary>
        /// Inserts a single row and returns false on a blank code or on any failure. Errors whose
        /// message contains "duplicate" are not logged, so inserting a code that already exists
        /// quietly returns false.
        /// </summary>
        public bool Add(Item xitem)
        {
            string xsql = "";
            ItemInstance connInstance = null;
            try
            {
                if (xitem.code.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!");
                    return false;
                }

                xsql = "INSERT INTO \"mdProperties\" ( \"Code\",\"DataTypeIs\",\"DataEncrypt\",\"ValueDateTime\",\"ValueNumeric\",\"ValueString\" ) \r\n" +
                "VALUES ( @Code,@DataTypeIs,@DataEncrypt,@ValueDateTime,@ValueNumeric,@ValueString ) \r\n";
                Access.ExecuteCommand(_ParametersSetAll(out connInstance, xitem), xsql);
                return true;
            }
            catch (Exception ex)
            {
                if (!ex.Message.Contains("duplicate"))
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nProperty Code=" + xitem.code + "\r\n" + xsql);
                }
                return false;
            }
            finally
            {
                // Closes the instance created by _ParametersSetAll; it is still null if the code
                // check returned early.
                Access.ConnectionClose(connInstance);
            }
        }

        /// <summary>
        /// This overload always adds the row when none exists.
        /// </summary>
        public bool Update(string code, object value)
        {
            var xitem = new Item(code, value);
            return Update(xitem, true);
        }

        public bool Update(string code, object value, bool autoAddIfNoRecord)
        {
            var xitem = new Item(code, value);
            return Update(xitem, autoAddIfNoRecord);
        }

        public bool Update(string code, object value, bool encrypt, bool autoAddIfNoRecord)
        {
            var xitem = new Item(code, value, encrypt);
            return Update(xitem, autoAddIfNoRecord);
        }

        /// <summary>
        /// Overwrites all columns of the row with this code. If no row is affected, an insert
        /// follows only when autoAddIfNoRecord is set. If the update throws and autoAddIfNoRecord
        /// is set, the connection is closed and Add is tried; otherwise the error is logged and
        /// false is returned.
        /// </summary>
        public bool Update(Item xitem, bool autoAddIfNoRecord)
        {
            string xsql = "";
            ItemInstance connInstance = null;

            try
            {
                if (xitem.code == null || xitem.code.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!");
                    return false;
                }

                xsql = "UPDATE \"mdProperties\" SET \"Code\"=@Code,\"DataTypeIs\"=@DataTypeIs,\"DataEncrypt\"=@DataEncrypt,\"ValueDateTime\"=@ValueDateTime,\"ValueNumeric\"=@ValueNumeric,\"ValueString\"=@ValueString\r\n" +
                "WHERE \"Code\"=@Code\r\n";
                if (Access.ExecuteCommand(_ParametersSetAll(out connInstance, xitem), xsql) == 0)
                {
                    return autoAddIfNoRecord && Add(xitem);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (autoAddIfNoRecord)
                {
                    // The connection is closed before Add opens its own; finally closes it again.
                    Access.ConnectionClose(connInstance);
                    return Add(xitem);
                }
                else
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nProperty Code=" + xitem.code + "\r\n" + xsql);
                    return false;
                }
            }
            finally
            {
                Access.ConnectionClose(connInstance);
            }
        }

        /// <summary>
        /// Copies the current row to a numbered backup, then applies the same update as Update. The
        /// backup base is code with codeReplaceBase replaced by codeBackupBase, and the backup code
        /// is that base, a dot and a five-digit number one above the highest existing suffix. For
        /// example, "Dash.Layout" with "Dash." replaced by "Bak.Dash." gives base
        /// "Bak.Dash.Layout", and after "Bak.Dash.Layout.00003" the next copy is
        /// "Bak.Dash.Layout.00004". When more than 7 backups exist, the lowest code is deleted.
        /// </summary>
        public bool UpdateWithBackup(string code, string codeReplaceBase, string codeBackupBase, object value, bool autoAddIfNoRecord)
        {
            var xitem = new Item(code, value);
            string xsql = "";
            ItemInstance connInstance = null;

            try
            {
                if (xitem.code == null || xitem.code.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!");
                    return false;
                }

                // The command with parameters is built first, because it also creates
                // connInstance, which is needed to pick the SQL dialect.
                var dc = _ParametersSetAll(out connInstance, xitem);

                if (connInstance.IsPostgreSQL)
                {
                    // The script embeds code and both base strings as literals through
                    // Data.QuoteProtect, and selects the source row with LIKE, so wildcards in
                    // code copy every matching row.
                    xsql = "DO $$\r\nDECLARE  KeyCode text := " + Data.QuoteProtect(code, "'") + "; KeyBakBase text := REPLACE(KeyCode," + Data.QuoteProtect(codeReplaceBase, "'") + "," + Data.QuoteProtect(codeBackupBase, "'") + ");  MaxCode text;  NewCode text; \r\nBEGIN\r\nSELECT RIGHT('00000' || COALESCE(MAX(SUBSTRING(SB1.\"Code\" FROM LENGTH(KeyBakBase) + 2 FOR 7))::integer + 1,'00000')::text, 5) INTO MaxCode FROM \"public\".\"mdProperties\" SB1 WHERE SB1.\"Code\" LIKE KeyBakBase || '.%';\r\n NewCode := KeyBakBase || '.' || MaxCode;\r\nINSERT INTO \"public\".\"mdProperties\"\r\n(\"Code\", \"DataTypeIs\", \"DataEncrypt\", \"ValueDateTime\", \"ValueNumeric\", \"ValueString\")\r\nSELECT NewCode,MN.\"DataTypeIs\",MN.\"DataEncrypt\",MN.\"ValueDateTime\",MN.\"ValueNumeric\",MN.\"ValueString\" FROM \"mdProperties\" MN\r\n WHERE MN.\"Code\" LIKE KeyCode;\r\n-- Delete the oldest row if more than 7 rows match\r\nIF (\r\n  SELECT COUNT(*) FROM \"public\".\"mdProperties\" MN WHERE MN.\"Code\" LIKE KeyBakBase || '.%' ) > 7 THEN\r\n     DELETE FROM \"public\".\"mdProperties\" WHERE \"Code\" = ( SELECT MIN(SB1.\"Code\") FROM \"mdProperties\" SB1 WHERE SB1.\"Code\" LIKE KeyBakBase || '.%');\r\nEND IF;\r\nEND $$;";
                }
                else
                {
                    xsql = "declare @KeyCode nvarchar(200) = " + Data.QuoteProtect(code, "'") + "\r\n" +
                    "declare @KeyBakBase nvarchar(200) = replace(@KeyCode," + Data.QuoteProtect(codeReplaceBase, "'") + "," + Data.QuoteProtect(codeBackupBase, "'") + ")\r\n" +
                    "INSERT INTO [dbo].[mdProperties]\r\n" +
                    "([Code],[DataTypeIs],[DataEncrypt],[ValueDateTime],[ValueNumeric],[ValueString])\r\n" +
                    "SELECT @KeyBakBase + '.' \r\n" +
                    "+ right('00000'+\r\n" +
                    "+ convert(varchar,(convert(int,isnull((select max(substring(SB1.[Code],len(@KeyBakBase)+2,7)) FROM [dbo].[mdProperties] SB1 \r\n" +
                    "where  SB1.[Code] like @KeyBakBase + '.%' ),'00000' ))+1)),5)\r\n" +
                    ",MN.[DataTypeIs],MN.[DataEncrypt] ,MN.[ValueDateTime],MN.[ValueNumeric],MN.[ValueString]\r\n" +
                    "FROM [dbo].[mdProperties] MN\r\n" +
                    "where MN.[Code] like @KeyCode\r\n" +
                    "if (select COUNT(*) FROM [dbo].[mdProperties] MN where MN.[Code] like @KeyBakBase + '.%') >7 \r\n" +
                    "begin\r\n" +
                    " delete [dbo].[mdProperties] where Code = \r\n" +
                    " (select min(SB1.Code) FROM [dbo].[mdProperties] SB1 where  SB1.Code like @KeyBakBase + '.%')\r\n" +
                    "end\r\n";
                }
                // Any error in the backup step is ignored and the update still runs.
                try
                {
                    // The backup script runs on the connection directly without parameters; the
                    // UPDATE below reuses the command from _ParametersSetAll.
                    Access.ExecuteCommand(connInstance, xsql);
                }
                catch { }

                xsql = "UPDATE \"mdProperties\" SET \"Code\"=@Code,\"DataTypeIs\"=@DataTypeIs,\"DataEncrypt\"=@DataEncrypt,\"ValueDateTime\"=@ValueDateTime,\"ValueNumeric\"=@ValueNumeric,\"ValueString\"=@ValueString\r\n" +
                "WHERE \"Code\"=@Code\r\n";
                if (Access.ExecuteCommand(dc, xsql) == 0)
                {
                    return autoAddIfNoRecord && Add(xitem);
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (autoAddIfNoRecord)
                {
                    Access.ConnectionClose(connInstance);
                    return Add(xitem);
                }
                else
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nProperty Code=" + xitem.code + "\r\n" + xsql);
                    return false;
                }
            }
            finally
            {
                Access.ConnectionClose(connInstance);
            }
        }

        public bool Remove(string code)
        {
            return Remove(code, false);
        }

        /// <summary>
        /// With likeSyntax, code is a LIKE pattern and every match is deleted, for example
        /// "Bak.Dash.%". Returns true even when no row matched; false only for a blank code or on
        /// error.
        /// </summary>
        public bool Remove(string code, bool likeSyntax)
        {
            string xsql = "";
            ItemInstance connInstance = null;

            try
            {
                if (code == null || code.Length == 0)
                {
                    Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!");
                    return false;
                }

                if (likeSyntax)
                {
                    xsql = "DELETE FROM \"mdProperties\" WHERE \"Code\" LIKE @Code\r\n";
                }
                else
                {
                    xsql = "DELETE FROM \"mdProperties\" WHERE \"Code\"=@Code\r\n";
                }

                connInstance = _core.server.connDetails.CreateInstance();
                IDbCommand dc = Access.ParameterStart(connInstance);
                Access.ParameterAdd(dc, "@Code", "Code", code);
                Access.ExecuteCommand(dc, xsql);
                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + xsql);
                return false;
            }
            finally
            {
                Access.ConnectionClose(connInstance);
            }
        }


    }
}
