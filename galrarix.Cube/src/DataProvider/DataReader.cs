/*
 * Reads query results forward only. The Dimension list supplies column names, types and the field
 * count, and Results supplies the rows of cells. The row enumerator is created on the first Read
 * or NextResult call; both methods advance that same enumerator, so NextResult moves to the next
 * row rather than to another result set. The typed getters unbox cell values directly, so the
 * stored type must match exactly: reading an int cell through GetInt64 throws
 * InvalidCastException. Close drops every reference, yet IsClosed still reports false.
 */
using System;
using System.Data;
using System.Data.Common;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Library;
using Row = galrarix.Query.Data.RowItem;
using System.Collections.Generic;

namespace galrarix.Cube.DataProvider
{
    internal class DataReader : DbDataReader
    {
        private List<Dimension> _Dimensions;
        private Results _dataResults;
        /// <summary>
        /// Stays null until the first Read, so any value accessor called before that throws
        /// NullReferenceException.
        /// </summary>
        private System.Collections.Generic.IEnumerator<Row> Rows;

        public DataReader(List<Dimension> Dimensions, Results dataResults)
        {
            _Dimensions = Dimensions;
            _dataResults = dataResults;
        }

        /// <summary>
        /// After Close, the fields are null and any further access throws NullReferenceException.
        /// </summary>
        public override void Close()
        {
            _Dimensions = null;
            _dataResults = null;
            Rows = null;
        }

        public override int Depth
        {
            // Returns the number of rows in the results, not a nesting depth.
            get { return _dataResults.row.items.Count; }
        }

        public override int FieldCount
        {
            // Counted from the dimensions, not from the cells of the current row.
            get { return _Dimensions.Count; }
        }

        public override bool GetBoolean(int ordinal)
        {
            return (bool)Rows.Current.cell[ordinal].value;
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)Rows.Current.cell[ordinal].value;
        }

        /// <summary>
        /// Copies bytes starting at dataOffset. A null buffer returns the field length; an error,
        /// including a non-byte value, is thrown.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            System.IO.MemoryStream stream = null;
            try
            {
                // The cell must hold a byte array. Example: for a 10-byte value with dataOffset 4
                // and length 8, the read starts at position 4 and returns 6.
                stream = new System.IO.MemoryStream((byte[])Rows.Current.cell[ordinal].value);
                if (buffer == null)
                    return stream.Length;
                stream.Position = dataOffset;
                return stream.Read(buffer, bufferOffset, length);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return 0;
        }

        public override char GetChar(int ordinal)
        {
            return (char)Rows.Current.cell[ordinal].value;
        }

        /// <summary>
        /// A text value is read from its characters. For bytes, the offset is a byte position in
        /// the stream, not a character index. Errors are thrown.
        /// </summary>
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            System.IO.MemoryStream stream = null;
            System.IO.StreamReader reader = null;
            try
            {
                string text = Rows.Current.cell[ordinal].value as string;
                if (text != null)
                {
                    if (buffer == null)
                        return text.Length;
                    // Example: for text of length 5, dataOffset 2 and length 10, min(10, max(0,
                    // 3)) gives 3 characters copied. A dataOffset at or past the end gives 0.
                    int count = (int)Math.Min(length, Math.Max(0, text.Length - dataOffset));
                    if (count > 0)
                        text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
                    return count;
                }
                // A value that is not a string must be a byte array. It is decoded by StreamReader
                // with its default encoding detection, and the position is set before the first
                // read so that reading starts at that byte.
                stream = new System.IO.MemoryStream((byte[])Rows.Current.cell[ordinal].value);
                reader = new System.IO.StreamReader(stream);
                if (buffer == null)
                    return reader.ReadToEnd().Length;
                stream.Position = dataOffset;
                return reader.Read(buffer, bufferOffset, length);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (stream != null)
                    stream.Close();
            }
            return 0;
        }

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
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override Type GetFieldType(int ordinal)
        {
            return _Dimensions[ordinal].DataType;
        }

        public override float GetFloat(int ordinal)
        {
            return (float)Rows.Current.cell[ordinal].value;
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)Rows.Current.cell[ordinal].value;
        }

        public override short GetInt16(int ordinal)
        {
            return (short)Rows.Current.cell[ordinal].value;
        }

        public override int GetInt32(int ordinal)
        {
            return (int)Rows.Current.cell[ordinal].value;
        }

        public override long GetInt64(int ordinal)
        {
            return (long)Rows.Current.cell[ordinal].value;
        }

        public override string GetName(int ordinal)
        {
            return _Dimensions[ordinal].Name;
        }

        public override int GetOrdinal(string name)
        {
            // Names are compared case-sensitively and the first match wins. An unknown name gives
            // -1, which the name indexer then passes on as a cell index.
            for (int i = 0; i < _Dimensions.Count; i++)
            {
                if (_Dimensions[i].Name.Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }

        public override DataTable GetSchemaTable()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override string GetString(int ordinal)
        {
            // Unlike the other getters, this one works for any non-null cell type because it calls
            // ToString; a null cell throws.
            return Rows.Current.cell[ordinal].value.ToString();
        }

        public override object GetValue(int ordinal)
        {
            return Rows.Current.cell[ordinal].value;
        }

        public override int GetValues(object[] values)
        {
            // The values array must have at least FieldCount slots. Exactly FieldCount cells are
            // read from the current row.
            for (int i = 0; i < FieldCount; i++)
            {
                values[i] = Rows.Current.cell[i].value;
            }
            return FieldCount;
        }

        public override bool HasRows
        {
            // True whenever a results object exists, even when it holds no rows.
            get { return _dataResults != null; }
        }

        public override bool IsClosed
        {
            get { return false; }
        }

        /// <summary>
        /// A null cell value counts as DBNull.
        /// </summary>
        public override bool IsDBNull(int ordinal)
        {
            return Rows.Current.cell[ordinal].value == null || Rows.Current.cell[ordinal].value.Equals(DBNull.Value);
        }

        public override bool NextResult()
        {
            if (Rows == null)
            {
                // The first call creates the enumerator; every call, including this first one,
                // then advances by one row.
                Rows = _dataResults.row.items.GetEnumerator();
            }

            return Rows.MoveNext();
        }

        public override bool Read()
        {
            // Delegates to NextResult, so the two methods share one row position.
            return this.NextResult();
        }

        public override int RecordsAffected
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override object this[string name]
        {
            get
            {
                return Rows.Current.cell[GetOrdinal(name)].value;
            }
        }

        public override object this[int ordinal]
        {
            get { return Rows.Current.cell[ordinal].value; }
        }
    }
}
