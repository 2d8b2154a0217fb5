/*
 * Streams the rows of a gateway query result block by block as a DbDataReader. Read advances an
 * enumerator over the current block's rows; when that runs out, it asks the gateway for the next
 * block and closes the transfer at the end of the data. Column names and types come from a
 * validated clone of the command, not from the rows. PopulateSchema builds that clone once and
 * caches it along with the schema table. Value getters read the current row's cell by ordinal, so
 * Read must have returned true before any of them is called.
 */
using System;
using System.Data;
using System.IO;
using System.Data.Common;
using System.Collections.Generic;
using galrarix.Query;
using galrarix.Query.Data;

namespace galrarix.DataProvider
    {
    public class DataReader : System.Data.Common.DbDataReader
        {
        #region data members
        private galrarix.Gateway.Main _gateway;
        private System.Guid _usersessionID = System.Guid.Empty;
        /// <summary>
        /// Current result block, replaced in place by each TransferNextBlock call.
        /// </summary>
        private galrarix.Query.Data.Results _dataResults;
        /// <summary>
        /// Schema table, built on first need and then reused.
        /// </summary>
        private DataTable _schema;
        /// <summary>
        /// Validated clone of the command. Names and types are taken from its output items.
        /// </summary>
        private galrarix.Query.Command.Item _commandSetTypeDetails;
        /// <summary>
        /// Command as executed. Its output item count gives FieldCount.
        /// </summary>
        private galrarix.Query.Command.Item _command;
        /// <summary>
        /// Enumerator over the current block's rows. It stays null until the first Read.
        /// </summary>
        private System.Collections.Generic.IEnumerator<galrarix.Query.Data.RowItem> Rows;
        #endregion

        #region constructors
        /// <summary>
        /// Keeps the results without building a schema. The schema is built later, at the first
        /// name, type or schema request.
        /// </summary>
        public DataReader(galrarix.Gateway.Main gateway, System.Guid userSessionID, galrarix.Query.Command.Item command, galrarix.Query.Data.Results DataResults)
            {
            _gateway = gateway;
            _usersessionID = userSessionID;
            _dataResults = DataResults;
            _command = command;
        }
        /// <summary>
        /// No results are attached, so HasRows is false. With schemaOnly, the command is validated
        /// and the schema built at once.
        /// </summary>
        public DataReader(galrarix.Gateway.Main gateway, System.Guid userSessionID, galrarix.Query.Command.Item command, bool schemaOnly)
            {
            _gateway = gateway;
            _usersessionID = userSessionID;
            _dataResults = null;
            _command = command;
            if (schemaOnly)
                {
                _schema = PopulateSchema();
                }
        }
        /// <summary>
        /// Used by Command execution. With schemaOnly true, a failed validation surfaces as an
        /// ApplicationException from this constructor.
        /// </summary>
        public DataReader(galrarix.Gateway.Main gateway, System.Guid userSessionID, galrarix.Query.Command.Item command, bool schemaOnly, galrarix.Query.Data.Results DataResults)
            {
            _gateway = gateway;
            _usersessionID = userSessionID;
            _dataResults = DataResults;
            _command = command;
            if (schemaOnly)
                {
                _schema = PopulateSchema();
                }
        }

        /// <summary>
        /// Writes the current block to prefix_1.dat, then fetches each further block and writes it
        /// as prefix_2.dat, prefix_3.dat and so on, until the gateway reports no more. _dataResults
        /// is left holding the last block fetched.
        /// </summary>
        public void SerializeWriteFile(string filenamePrefix)
            {
            try
                {
                string filenameFormat = "{0}_{1}.dat";
                int i = 1;
                _dataResults.SerializeWriteFile(string.Format(filenameFormat, filenamePrefix, i));

                while ( _gateway.query.TransferNextBlock(_usersessionID, _command,  ref _dataResults))
                { 
                    _dataResults.SerializeWriteFile(string.Format(filenameFormat, filenamePrefix, ++i));

                }

        }
        catch (Exception x)
                {
                throw x;
                }
            }
        #endregion

        #region protected methods
        /// <summary>
        /// The transfer is closed only when disposing and a result block exists. The command,
        /// enumerator and results are then dropped, so the reader cannot be used afterwards.
        /// </summary>
        protected override void  Dispose(bool disposing)
            {
            base.Dispose(disposing);
            if (disposing)
                {
                if (_dataResults != null)
                    {
                    _gateway.query.TransferClose(_usersessionID, _command,  _dataResults);
                    }
                _command = null;
                Rows = null;
                _dataResults = null;
                }
            }

        #endregion

        #region interface methods
        /// <summary>
        /// Closes the gateway transfer but keeps every reference. IsClosed still reports false.
        /// </summary>
        public override void Close()
            {
            if (_dataResults != null)
            {
                _gateway.query.TransferClose(_usersessionID, _command,  _dataResults);
            }
            }

        public override int Depth
            {
            get
                {
                return 0;
                }
            }

        /// <summary>
        /// Counts the output items of the executed command rather than the validated clone, so no
        /// schema needs to be built.
        /// </summary>
        public override int FieldCount
            {
            get
                {
                return _command.output.items.Count;
                }
            }

        /// <summary>
        /// Each typed getter unboxes the cell value directly, so the stored type must match
        /// exactly. An Int32 cell read with GetInt64 throws InvalidCastException, and a null cell
        /// throws NullReferenceException.
        /// </summary>
        public override bool GetBoolean(int ordinal)
            {
            return (Boolean)Rows.Current.cell[ordinal].value;
            }

        public override byte GetByte(int ordinal)
            {
            return (Byte)Rows.Current.cell[ordinal].value;
            }

        /// <summary>
        /// The whole cell is copied into a stream for each call. A null buffer returns the field
        /// length; an error, including a non-byte cell, is thrown.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
            {
            MemoryStream c = null;
            try
                {
                c = new MemoryStream((Byte[])Rows.Current.cell[ordinal].value);
                if (buffer == null)
                    return c.Length;
                c.Position = dataOffset;
                // Reads from dataOffset and returns the number of bytes copied, which is fewer
                // than length when the field ends first.
                return c.Read(buffer, bufferOffset, length);
                }
            catch { throw; }
            finally
                {
                if (c != null)
                    c.Close();
                }
            return 0;
            }

        public override char GetChar(int ordinal)
            {
            return (Char)Rows.Current.cell[ordinal].value;
            }

        /// <summary>
        /// A text cell is read from its characters. For a byte cell, dataOffset sets a byte
        /// position before decoding, not a character position. Any error is thrown.
        /// </summary>
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
            {
            MemoryStream ms = null;
            StreamReader sr = null;
            try
                {
                string text = Rows.Current.cell[ordinal].value as string;
                if (text != null)
                    {
                    if (buffer == null)
                        return text.Length;
                    // Copies at most the characters left after dataOffset. For the text 'hello'
                    // with dataOffset 3 and length 10, count is Math.Min(10, 2) = 2, so 'lo' is
                    // copied. An offset at or past the end gives 0, and nothing is copied.
                    int count = (int)Math.Min(length, Math.Max(0, text.Length - dataOffset));
                    if (count > 0)
                        text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
                    return count;
                    }
                // A cell that is not text must be a byte array. Its bytes are decoded by
                // StreamReader as UTF-8, unless a byte order mark names another encoding.
                ms = new MemoryStream((Byte[])Rows.Current.cell[ordinal].value);
                sr = new StreamReader(ms);
                if (buffer == null)
                    return sr.ReadToEnd().Length;
                ms.Position = dataOffset;
                return (long)sr.Read(buffer, bufferOffset, length);
                }
            catch (Exception)
                {
                throw;
                }
            finally
                {
                if (sr != null)
                    sr.Close();
                if (ms != null)
                    ms.Close();
                }
            }

        /// <summary>
        /// Gives the short name of the CLR type from GetFieldType, such as 'Int32' or 'Byte[]'.
        /// </summary>
        public override string GetDataTypeName(int ordinal)
            {
            return GetFieldType(ordinal).Name;
            }

        public override DateTime GetDateTime(int ordinal)
            {
            return (DateTime)Rows.Current.cell[ordinal].value;
            }

        public override decimal GetDecimal(int ordinal)
            {
            return (decimal)Rows.Current.cell[ordinal].value;
            }

        public override double GetDouble(int ordinal)
            {
            return (double)Rows.Current.cell[ordinal].value;
            }

        public override System.Collections.IEnumerator GetEnumerator()
            {
            throw new Exception("The method or operation is not implemented.");
            }

        /// <summary>
        /// Makes sure the validated clone exists, then maps the library data type of the output
        /// item to a CLR type. Binary, picture and HTML fields become byte[]. Date, date-time and
        /// time fields become DateTime. Currency and decimal fields become decimal, and integers
        /// become Int32. Any data type not listed falls back to string.
        /// </summary>
        public override Type GetFieldType(int ordinal)
            {
            if (_commandSetTypeDetails == null)
                GetSchemaTable();
            galrarix.Schema.Field.CalDataType calDatatype = galrarix.Schema.Field.CalDataType.String;
            calDatatype = galrarix.Query.Library.Output.GetDataType(_commandSetTypeDetails.output.items[ordinal]);
            switch(calDatatype)
                {
                case galrarix.Schema.Field.CalDataType.Binary:
                        return typeof(byte[]);
                case galrarix.Schema.Field.CalDataType.BinaryPicture:
                        return typeof(byte[]);
                case galrarix.Schema.Field.CalDataType.HTML:
                        return typeof(byte[]);
                case galrarix.Schema.Field.CalDataType.Boolean:
                        return typeof(bool);
                case galrarix.Schema.Field.CalDataType.Currency:
                        return typeof(decimal);
                case galrarix.Schema.Field.CalDataType.Date:
                        return typeof(DateTime);
                case galrarix.Schema.Field.CalDataType.DateTime:
                        return typeof(DateTime);
                case galrarix.Schema.Field.CalDataType.Decimal:
                        return typeof(decimal);
        
                case galrarix.Schema.Field.CalDataType.GUID:
                        return typeof(Guid);
                case galrarix.Schema.Field.CalDataType.Integer:
                        return typeof(Int32);

                case galrarix.Schema.Field.CalDataType.String:
                    return typeof(string);

                case galrarix.Schema.Field.CalDataType.Time:
                    return typeof(DateTime);

                default:
                    return typeof(string);
            }
            }

        public override float GetFloat(int ordinal)
            {
            return (Single)Rows.Current.cell[ordinal].value;
            }

        public override Guid GetGuid(int ordinal)
            {
            return (Guid)Rows.Current.cell[ordinal].value;
            }

        public override Int16 GetInt16(int ordinal)
            {
            return (Int16)Rows.Current.cell[ordinal].value;
            }

        public override Int32 GetInt32(int ordinal)
            {
            return (Int32)Rows.Current.cell[ordinal].value;
            }

        public override Int64 GetInt64(int ordinal)
            {
            return (Int64)Rows.Current.cell[ordinal].value;
            }

        /// <summary>
        /// Prefers the output item's own name and falls back to its description. It then removes
        /// ':' and '/' and cuts at the first '#', so 'Total: A/B#x' becomes 'Total AB'.
        /// </summary>
        public override string GetName(int ordinal)
            {
            if (_commandSetTypeDetails == null)
                GetSchemaTable();
            string s = _commandSetTypeDetails.output.items[ordinal].name;
            if (s.Equals(string.Empty))
                {
                s = galrarix.Query.Library.Output.GetDescription(_commandSetTypeDetails,_commandSetTypeDetails.output.items[ordinal]);
                }
            s = s.Replace(":", "");
            s = s.Replace("/", "");
            return s.Split('#')[0];
            }

        /// <summary>
        /// First looks for an exact, case-sensitive match against the names from GetName, then
        /// against the cleaned descriptions. An item whose own name hides its description can still
        /// be found by that description. Returns -1 when nothing matches.
        /// </summary>
        public override int GetOrdinal(string name)
            {
            if (_commandSetTypeDetails == null)
                GetSchemaTable();
            for (int i = 0; i < _commandSetTypeDetails.output.items.Count; i++)
                { if (GetName(i).Equals(name)) { return i; } }
            for (int i = 0; i < _commandSetTypeDetails.output.items.Count; i++)
                {
                if (galrarix.Query.Library.Output.GetDescription(_commandSetTypeDetails,_commandSetTypeDetails.output.items[i]).Replace(":", "").Replace("/", "").Split('#')[0].Equals(name))
                    { return i; }
                }
            return -1;
            }

        public override DataTable GetSchemaTable()
            {
            if (_schema == null)
            {
                _schema = PopulateSchema();
            }
            return _schema;
            }

        /// <summary>
        /// Validates a clone of the command, so the executed command is never passed to Validate,
        /// and throws ApplicationException with the status message if validation fails. The clone
        /// is stored before the loop, so the GetFieldType calls inside the loop find it and do not
        /// call GetSchemaTable again.
        /// </summary>
        internal DataTable PopulateSchema()
            {
            _commandSetTypeDetails = _command.Clone();
            if (!_gateway.query.Validate(_usersessionID, ref _commandSetTypeDetails, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None))
            {
                throw new ApplicationException(_commandSetTypeDetails.status.message);
            }
            Type stringType = Type.GetType("System.String");
            DataTable schemaTable = new DataTable("Schema");
            DataRow dataRow = null;

            schemaTable.Columns.Add(new DataColumn("ColumnName", stringType));
            schemaTable.Columns.Add(new DataColumn("ColumnOrdinal", Type.GetType("System.Int32")));
            schemaTable.Columns.Add(new DataColumn("ColumnSize", Type.GetType("System.Int32")));
            schemaTable.Columns.Add(new DataColumn("NumericPrecision", Type.GetType("System.Int32")));
            schemaTable.Columns.Add(new DataColumn("NumericScale", Type.GetType("System.Int32")));
            schemaTable.Columns.Add(new DataColumn("IsUnique", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsKey", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("BaseServerName", stringType));
            schemaTable.Columns.Add(new DataColumn("BaseCatalogName", stringType));
            schemaTable.Columns.Add(new DataColumn("BaseColumnName", stringType));
            schemaTable.Columns.Add(new DataColumn("BaseSchemaName", stringType));
            schemaTable.Columns.Add(new DataColumn("BaseTableName", stringType));
            schemaTable.Columns.Add(new DataColumn("DataType", Type.GetType("System.Type")));
            schemaTable.Columns.Add(new DataColumn("AllowDBNull", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("ProviderType", stringType));
            schemaTable.Columns.Add(new DataColumn("IsAliased", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsExpression", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsIdentity", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsAutoIncrement", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsRowVersion", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsHidden", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsLong", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("IsReadOnly", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("ProviderSpecifiedDataType", Type.GetType("System.Boolean")));
            schemaTable.Columns.Add(new DataColumn("DataTypeName", Type.GetType("System.Boolean")));

            galrarix.Query.Command.OutputItem qo = null;
            for (int o = 0; o < _commandSetTypeDetails.output.items.Count; o++)
                {
                qo = _commandSetTypeDetails.output.items[o];

                dataRow = schemaTable.NewRow();
                
                // Get the header
                string headerName = galrarix.Query.Library.Output.GetDescription(_commandSetTypeDetails,qo).Replace(":", "").Replace("/", "").Split('#')[0];
                // ColumnName uses the cleaned description even when the item has its own name, so
                // it can differ from GetName.
                dataRow["ColumnName"] = headerName;
                dataRow["ColumnOrdinal"] = o;
                // The same fixed values are written for every column. Only the name, ordinal, data
                // type and catalog vary with the output item.
                dataRow["ColumnSize"] = -1;
                dataRow["NumericPrecision"] = 0;
                dataRow["NumericScale"] = 0;
                dataRow["DataType"] = GetFieldType(o);
                dataRow["ProviderType"] = GetFieldType(o);
                dataRow["IsLong"] = false;
                dataRow["AllowDBNull"] = true;
                dataRow["IsReadOnly"] = true;
                dataRow["IsRowVersion"] = false;
                dataRow["IsUnique"] = false;
                dataRow["IsAliased"] = true;
                dataRow["IsExpression"] = false;
                dataRow["IsIdentity"] = false;
                dataRow["IsAutoIncrement"] = false;
                dataRow["IsRowVersion"] = false;
                dataRow["IsHidden"] = false;
                dataRow["IsKey"] = false;
                dataRow["IsAutoIncrement"] = false;
                dataRow["BaseSchemaName"] = "";
                // BaseCatalogName carries the command's productCode.
                dataRow["BaseCatalogName"] = _commandSetTypeDetails.productCode;
                dataRow["BaseTableName"] = "";
                dataRow["BaseColumnName"] = headerName;

                schemaTable.Rows.Add(dataRow);
                }

            return schemaTable;
            }

        public override string GetString(int ordinal)
            {
            return Rows.Current.cell[ordinal].value.ToString();
            }

        public override object GetValue(int ordinal)
            {
            return Rows.Current.cell[ordinal].value;
            }

        /// <summary>
        /// Copies FieldCount cells into values, which must hold at least that many elements or
        /// IndexOutOfRangeException is thrown. The return value is FieldCount.
        /// </summary>
        public override int GetValues(object[] values)
            {
            for (int i = 0; i < FieldCount; i++)
                {
                values[i] = Rows.Current.cell[i].value;
                }
            return FieldCount;
            }

        /// <summary>
        /// True whenever a result block is attached, even if it holds no rows.
        /// </summary>
        public override bool HasRows
            {
            get
                {
                return (_dataResults != null);
                }
            }

        public override bool IsClosed
            {
            get { return false; }
            }

        public override bool IsDBNull(int ordinal)
            {
            // A null cell value counts as DBNull.
            return Rows.Current.cell[ordinal].value == null || Rows.Current.cell[ordinal].value.Equals(DBNull.Value);
            }

        /// <summary>
        /// Advances one row, not one result set, and Read delegates here. The enumerator is created
        /// from the attached block on the first call. When it runs out, the next block is fetched
        /// into _dataResults. If that block is flagged eof, the transfer is closed at once, but its
        /// rows are still enumerated. When no block follows, the transfer is closed and false is
        /// returned.
        /// </summary>
        public override bool NextResult()
            {
            if (Rows == null)
                {
                Rows = _dataResults.row.items.GetEnumerator();
                }
            bool n = Rows.MoveNext();
            if (!n)
                {
                if (_gateway.query.TransferNextBlock(_usersessionID, _command,  ref _dataResults))
                    {
                    if (_dataResults.row.block.eof)
                        {
                        _gateway.query.TransferClose(_usersessionID, _command,  _dataResults);
                        }
                    Rows = _dataResults.row.items.GetEnumerator();
                    n = Rows.MoveNext();
                    }
                else
                    {
                    _gateway.query.TransferClose(_usersessionID, _command,  _dataResults);
                    }
                }
            return n;
            }

        public override bool Read()
            {
            return NextResult();
            }

        public override int RecordsAffected
            {
            get { throw new Exception("The method or operation is not implemented."); }
            }

        public override object this[string name]
            {
            get
                {
                // Each call looks the name up again through GetOrdinal.
                return Rows.Current.cell[GetOrdinal(name)].value;
                }
            }

        public override object this[int ordinal]
            {
            get
                {
                return Rows.Current.cell[ordinal].value;
                }
            }
      
        #endregion
        }
    }
