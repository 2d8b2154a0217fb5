/*
 * Presents the rows of a query result as an ADO.NET data reader, reading cells of the current row
 * by position and casting them straight to the requested type. Column names and types come from a
 * clone of the command that the process validates with type details. That happens on the first
 * schema, name, type or ordinal request, or in the constructor when schemaOnly is set. Rows come
 * from an enumerator over the result rows that the first Read or NextResult creates, and both
 * methods advance that same enumerator. Close and Dispose call the process's Close for the command
 * when results were supplied.
 */
using galrarix.Query;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;

namespace galrarix.DataProvider.Core
{
	public class DataReader : DbDataReader
	{
		/// <summary>
		/// Defines FieldCount through its output items and is the command passed to the process
		/// when closing.
		/// </summary>
		private Query.Command.Item               _command              = null;
		private DataTable                  _schema               = null;
		/// <summary>
		/// Validated clone holding type details; stays null until the schema is first built, and
		/// name and type lookups read from it.
		/// </summary>
		private Query.Command.Item               _commandSetTypeDetails = null;
		/// <summary>
		/// Null until the first Read or NextResult; its Current row is what every getter reads.
		/// </summary>
		private IEnumerator<Query.Data.RowItem>  Rows                  = null;
		private Query.Data.Results               _dataResults          = null;
		private Guid                       _usersessionID        = Guid.Empty;
		private Query.Process                    _process              = null;
		
        public DataReader(Query.Process process,Guid userSessionID,  Query.Command.Item command, bool schemaOnly ,Query.Data.Results DataResults)
		{
			_process     = process;
			_command     = command;
			_usersessionID = userSessionID;
			_dataResults = DataResults;
			// With schemaOnly the schema is built now, so a failed validation throws
			// ApplicationException from the constructor.
			if(schemaOnly)
				_schema  = PopulateSchema();
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
			if(disposing == true)
			{
				if(_dataResults != null)
				{
					_process.Close(_command);
				}
				_command     = null;
				Rows         = null;
				_dataResults = null;
			}			
		}
	
		
		
		public override void Close()
		{
			if(_dataResults != null)
			{
				_process.Close(_command);
			}
		}
		
	
	

		public override int Depth
		{
			get { return 0; }
		}

		public override int FieldCount
		{
			// Counts output items of the original command, which can differ from the number of
			// cells in the current row; GetValues, GetValue, GetString and the integer indexer
			// guard against that difference.
			get { return _command.output.items.Count; }
		}

		public override bool GetBoolean(int ordinal)
		{
			return (bool)Rows.Current.cell[ordinal].value;
		}

		public override Byte GetByte(int ordinal)
		{
			return (Byte)Rows.Current.cell[ordinal].value;
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			MemoryStream memoryStream = null;
			try
			{
				// The cell must hold a byte array; a null buffer returns the field length, and a
				// dataOffset beyond the end reads 0 bytes.
				memoryStream  = new MemoryStream((byte[]) Rows.Current.cell[ordinal].value);
				if(buffer == null)
					return memoryStream.Length;
				// Example: a 10-byte cell with dataOffset 8 and length 5 reads only the last 2
				// bytes and returns 2.
				memoryStream.Position = dataOffset;
				return memoryStream.Read(buffer, bufferOffset, length);
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				if(memoryStream != null)
					memoryStream.Close();
			}
			return 0;
		}

		public override char GetChar(int ordinal)
		{
			return (char)Rows.Current.cell[ordinal].value;
		}

		public override long GetChars(int ordinal, long dataOffset, Char[] buffer,	int bufferOffset, int length)
		{
			MemoryStream memoryStream = null;
			StreamReader streamReader = null;
			try
			{
				// Strings are copied directly by character index; any other value is treated as a
				// byte array and decoded through a StreamReader.
				string text = Rows.Current.cell[ordinal].value as string;
				if(text != null)
				{
					if(buffer == null)
						return text.Length;
					// Example: for a 10-character string, dataOffset 8 and length 5 give min(5,
					// max(0, 2)) = 2 characters; dataOffset 12 gives max(0, -2) = 0, so nothing is
					// copied.
					int count = (int)Math.Min(length, Math.Max(0, text.Length - dataOffset));
					if(count > 0)
						text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
					return count;
				}
				memoryStream  = new MemoryStream((byte[]) Rows.Current.cell[ordinal].value);
				streamReader  = new StreamReader(memoryStream);
				// On the byte path a null buffer returns the decoded character count, and
				// dataOffset is a byte position in the stream, not a character index.
				if(buffer == null)
					return streamReader.ReadToEnd().Length;
				memoryStream.Position = dataOffset;
				return streamReader.Read(buffer, bufferOffset, length);
			}
			catch(Exception)
			{
				throw;
			}
			finally
			{
				if(streamReader != null)
					streamReader.Close();
				if(memoryStream != null)
					memoryStream.Close();
			}
			return 0;
		}

		public override string GetDataTypeName(int ordinal)
		{
			// Gives the CLR type's short name, such as String or Byte[], from the mapping in
			// GetFieldType.
			return GetFieldType(ordinal).Name;
		}

		public override DateTime GetDateTime(int ordinal)
		{
		   return	(DateTime)Rows.Current.cell[ordinal].value;
		}

		public override decimal GetDecimal(int ordinal)
		{
			return (decimal)Rows.Current.cell[ordinal].value;
		}

		public override double GetDouble(int ordinal)
		{
			return (double)Rows.Current.cell[ordinal].value;
		}

		public override IEnumerator GetEnumerator()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override Type GetFieldType(int ordinal)
		{
			Schema.Field.CalDataType calDataType = Schema.Field.CalDataType.String;
			// Ordinal -1 answers string without building the schema.
			if(ordinal == -1)
				return typeof(string);
			// Builds the schema on first use, which runs validation and can throw.
			if(_commandSetTypeDetails == null)
				GetSchemaTable();
			calDataType = galrarix.Query.Library.Output.GetDataType(_commandSetTypeDetails.output.items[ordinal]);
			// Binary and BinaryPicture both map to byte[], Time maps to DateTime, and any unlisted
			// data type falls back to string.
			switch(calDataType)
			{
				case Schema.Field.CalDataType.Binary:
					return typeof(byte[]);
				case Schema.Field.CalDataType.BinaryPicture:
					return typeof(byte[]);
				case Schema.Field.CalDataType.Boolean:
					return typeof(Boolean);
				case Schema.Field.CalDataType.DateTime:
					return typeof(DateTime);
				case Schema.Field.CalDataType.Decimal:
					return typeof(decimal);
				case Schema.Field.CalDataType.GUID:
					return typeof(Guid);
				case Schema.Field.CalDataType.Integer:
					return typeof(int);
				case Schema.Field.CalDataType.String:
					return typeof(string);
				case Schema.Field.CalDataType.Time:
					return typeof(DateTime);
				default:
					return typeof(string);

			}
		}
		
		public override float GetFloat(int ordinal)
		{
			return (float)Rows.Current.cell[ordinal].value;
		}

		public override Guid GetGuid(int ordinal)
		{
			return (Guid)Rows.Current.cell[ordinal].value;
		}

		public override Int16 GetInt16(int ordinal)
		{
			return (Int16)Rows.Current.cell[ordinal].value;		}

		public override Int32 GetInt32(int ordinal)
		{
			return (Int32)Rows.Current.cell[ordinal].value;
		}

		public override Int64 GetInt64(int ordinal)
		{
			return (Int64)Rows.Current.cell[ordinal].value;
		}

		public override string GetName(int ordinal)
		{
			if(_commandSetTypeDetails == null)
				GetSchemaTable();
			// Uses the item's name, or its description when the name is empty, then removes ':'
			// and '/' and keeps the text before the first '#'; for example "Sales:Total#2" becomes
			// "SalesTotal".
			string datatype     = _commandSetTypeDetails.output.items[ordinal].name;
			if(datatype.Equals(string.Empty))
				datatype    = galrarix.Query.Library.Output.GetDescription(_commandSetTypeDetails,_commandSetTypeDetails.output.items[ordinal]);
			datatype   = datatype.Replace(":","");
			datatype   = datatype.Replace("/","");
			return datatype.Split('#')[0];
		}

		public override int GetOrdinal(string name)
		{
			if(_commandSetTypeDetails == null)
				GetSchemaTable();
			// Compares against the cleaned names from GetName with a case-sensitive match,
			// returning the first hit or -1.
			for(int c = 0;c < _commandSetTypeDetails.output.items.Count;c++)
			{
				if(GetName(c).Equals(name) == true)
					return c;
			}
			return -1;
		}

		public override DataTable GetSchemaTable()
		{
			// Built once and cached; later calls return the same table.
			if(_schema == null)
				_schema  = PopulateSchema();
			return _schema;
		}

		internal DataTable PopulateSchema()
		{
		    // Validation with SetTypeDetails runs on a clone, and assigning the clone here, before
		    // the loop, lets the GetName and GetFieldType calls below skip GetSchemaTable so they
		    // do not re-enter this method.
		    _commandSetTypeDetails = _command.Clone();
			if(_process.Validate(_usersessionID,_commandSetTypeDetails,ValidLevel.Product,Query.ValidDetails.SetTypeDetails) == false)
			{
				// A failed validation surfaces the clone's status message.
				throw(new ApplicationException(_commandSetTypeDetails.status.message));
			}
			Type stringType           = Type.GetType("System.String");
			DataTable table           = new DataTable("Schema");
			DataRow  row              = null;
			table.Columns.Add(new DataColumn("ColumnName",stringType));
			table.Columns.Add(new DataColumn("ColumnOrdinal", Type.GetType("System.Int32")));
			table.Columns.Add(new DataColumn("ColumnSize", Type.GetType("System.Int32")));
			table.Columns.Add(new DataColumn("NumericPrecision", Type.GetType("System.Int32")));
			table.Columns.Add(new DataColumn("NumericScale", Type.GetType("System.Int32")));
			table.Columns.Add(new DataColumn("IsUnique", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsKey", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("BaseServerName", stringType));
			table.Columns.Add(new DataColumn("BaseCatalogName", stringType));
			table.Columns.Add(new DataColumn("BaseColumnName", stringType));
			table.Columns.Add(new DataColumn("BaseSchemaName", stringType));
			table.Columns.Add(new DataColumn("BaseTableName", stringType));
			table.Columns.Add(new DataColumn("DataType", Type.GetType("System.Type")));
			table.Columns.Add(new DataColumn("AllowDBNull", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("ProviderType", stringType));
			table.Columns.Add(new DataColumn("IsAliased", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsExpression", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsIdentity", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsAutoIncrement", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsRowVersion", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsHidden", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsLong", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("IsReadOnly", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("ProviderSpecifiedDataType", Type.GetType("System.Boolean")));
			table.Columns.Add(new DataColumn("DataTypeName", Type.GetType("System.Boolean")));
			// One row per output item of the validated clone, with ColumnOrdinal equal to the item
			// index.
			for(int c1 = 0;c1  <  _commandSetTypeDetails.output.items.Count;c1++)
			{
				Query.Command.OutputItem field = _commandSetTypeDetails.output.items[c1];
				row                          = table.NewRow();
				string column                = GetName(c1);
				row[ "ColumnName"     ]      = column;						 
				row[ "ColumnOrdinal"  ]      = c1;						              
				// Size, precision and scale get fixed values (-1, 0, 0); every column is reported
				// as nullable and read-only, and the catalog name is the command's product code.
				row[ "ColumnSize"     ]      = -1;						                 
				row[ "NumericPrecision" ]    = 0;						 
				row[ "NumericScale"   ]      = 0;						                
				row[ "DataType"       ]      = GetFieldType(c1);						
				row[ "ProviderType"   ]      = GetFieldType(c1);
				row[ "IsLong"         ]      = false;				                       
				row[ "AllowDBNull"    ]      = true;						              
				row[ "IsReadOnly"     ]      = true;						                  
				row[ "IsRowVersion"   ]      = false;						             
				row[ "IsUnique"       ]      = false;						               
				row[ "IsAliased"      ]      = true;						                 
				row[ "IsExpression"   ]      = false;						             
				row[ "IsIdentity"     ]      = false;						           
				row[ "IsAutoIncrement"]      = false;						                   
				row[ "IsRowVersion"   ]      = false;
				row[ "IsHidden"       ]      = false;						            
				row[ "IsKey"          ]      = false;						                    
				row[ "IsAutoIncrement"]      = false;							           
				row[ "BaseSchemaName"  ]     = "";							           
				row[ "BaseCatalogName" ]     = _commandSetTypeDetails.productCode;						 
				row[ "BaseTableName"   ]     = "";							           
				row[ "BaseColumnName"  ]     = column;		
				table.Rows.Add(row);
			}
			return table;
		}

		public override String GetString(int ordinal)
		{
			// An ordinal past the current row's cells returns null instead of throwing; other
			// values are converted with ToString.
			if(ordinal >= Rows.Current.cell.Count)
				return null;
			return  Rows.Current.cell[ordinal].value.ToString();
		}

		public override object GetValue(int ordinal)
		{
			if(ordinal >= Rows.Current.cell.Count)
				return null;
			return Rows.Current.cell[ordinal].value;
		}

		public override int GetValues(object[] values)
		{
			// Copies only as many values as both FieldCount and the row's cell count allow and
			// returns that number; with 5 fields and 3 cells it fills values[0] to values[2] and
			// returns 3.
			for(int c = 0; c < FieldCount && c < Rows.Current.cell.Count;c++)
				values[c] = Rows.Current.cell[c].value;
			return Math.Min(FieldCount,Rows.Current.cell.Count);
		}

		public override bool HasRows
		{
			// True whenever a results object was supplied, even if it holds no rows.
			get { return (_dataResults != null); }
		}

		public override bool IsClosed
		{
			get { return false; }
		}

		public override bool IsDBNull(int ordinal)
		{
			// A null cell value counts as DBNull too.
			return Rows.Current.cell[ordinal].value == null || Rows.Current.cell[ordinal].value.Equals(DBNull.Value);
		}

        public override bool NextResult()
        {
            // The first call creates the enumerator over the result rows; each call then moves one
            // row, returning false after the last.
            if (Rows == null)
                Rows = _dataResults.row.items.GetEnumerator();
            return Rows.MoveNext();
        }

        public override bool Read()
        {
            // Read is the same step as NextResult: each advances the shared row enumerator by one
            // row.
            return NextResult();
        }

        public override int RecordsAffected
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public override object this[string name]
		{
			// Resolves the name through GetOrdinal on every access.
			get { return Rows.Current.cell[GetOrdinal(name)].value;  }
		}

		public override object this[int ordinal]
		{
			get
			{
				if(ordinal >= Rows.Current.cell.Count)
					return null;
				return Rows.Current.cell[ordinal].value;
				}
		}

	}

}
