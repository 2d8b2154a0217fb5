/*
 * Stores and reads typed settings as rows of one properties table. Each row holds a code, a type
 * tag, an encrypt flag and three value columns (date, numeric, string), and the tag decides which
 * column holds the value. The typed Find overloads all go through the out-parameter Find, which
 * runs a parameterized SELECT and passes the reader to _TransferRow to rebuild the value. Add and
 * Update get all six parameters from _ParametersSetAll, which picks the tag from the value's
 * runtime type. Each query creates its own connection instance and releases it in a finally block,
 * and failures are logged and turned into false, zero, a default or a list.
 */
namespace galrarix.SellarenlisedQuery.Settings
{
	public class Main
	{
		internal Core _core;
		/// <summary>
		/// Supplies the connection details, database name and library used by every query and by
		/// SqlTableNameFullGet.
		/// </summary>
		galrarix.SellarenlisedQuery.Database.Item _mqDatabase;
		public Main( Core core, galrarix.SellarenlisedQuery.Database.Item mqDatabase )
		{
			_core = core;
			_mqDatabase = mqDatabase;
		}


        /// <summary>
        /// Return the key standard for storing a Table key (property)
        /// </summary>
        public string TableKey( System.Guid mqTableId, string code )
        {
            // Guid.ToString gives the hyphenated form, so removing the hyphens leaves 32 hex
            // digits; for code "Width" the key is "SYS-TB-" plus those digits plus "-Width".
            return "SYS-TB-" + mqTableId.ToString().Replace("-", "") + "-" + code;
        }

		public string TableKey( galrarix.SellarenlisedQuery.Table.Item mqItem, string code )
		{
			return TableKey( mqItem.ID, code );
		}

		public string TableKeyLike( string code )
		{
			// LIKE pattern matching the TableKey of the same code for any table id, because "%"
			// stands in for the hex id; meant for FindLike, FindLikeCount or Remove with
			// likeSyntax.
			return "SYS-TB-%-" + code;
		}

		public string DatabaseKey( string code )
		{
			return "SYS-DB-" + code;
		}

		public string SqlTableNameFullGet()
		{
			// PostgreSQL gets a schema-qualified, double-quoted name; any other server gets a
			// three-part bracketed name that starts with the database name from the library, so
			// those queries don't depend on the connection's current database.
			if( _mqDatabase!=null && _mqDatabase._conDetails!=null && _mqDatabase._conDetails.IsPostgreSQL )
				return "\"public\".\"mdProperties\"";
			else
				return _mqDatabase.library.SqlDatabaseNameGet( true ) + ".[dbo].[mdProperties]";
		}

		public object GlobalValueFind( string code, string defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			// Global settings live under the "Def.Global." prefix; the stored value is returned
			// untyped, so its type is whatever _TransferRow built from the row's tag, while a
			// missing row yields the given default string.
			if( !this.Find( "Def.Global." + code, out xitem ) )
				return defaultValue;
		
			return xitem.value;
		}


		public string Find( string code, string defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			if( !this.Find( code, out xitem ) )
				return defaultValue;
		
			// Whatever type was stored, the value is formatted back into text, so a stored int or
			// date can also be read through this overload.
			return galrarix.Library.Strings.FormatObject( xitem.value );
		}

		public System.DateTime Find( string code, System.DateTime defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			if( !this.Find( code, out xitem ) )
				return defaultValue;
		
			// Only the lookup is guarded; if the stored value can't be converted to a date, the
			// conversion exception reaches the caller.
			return System.Convert.ToDateTime( xitem.value );
		}

		public object Find( string code, object defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			if( !this.Find( code, out xitem ) )
				return defaultValue;
		
			return xitem.value;
		}

		public int Find( string code, int defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			if( !this.Find( code, out xitem ) )
				return defaultValue;
		
			// The stored value is converted rather than cast, so a setting saved with another tag
			// can still be read as an int through ValInt.
			return galrarix.Library.Data.ValInt( xitem.value );
		}

		public decimal Find( string code, decimal defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			if( !this.Find( code, out xitem ) )
				return defaultValue;
		
			return galrarix.Library.Data.ValDecimal( xitem.value );
		}

		public double Find( string code, double defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			if( !this.Find( code, out xitem ) )
				return defaultValue;
		
			return galrarix.Library.Data.ValDouble( xitem.value );
		}

		public System.Guid Find( string code, System.Guid defaultValue )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem;
	
			if( !this.Find( code, out xitem ) )
				return defaultValue;
		
			return galrarix.Library.Data.ValGuid( xitem.value );
		}

		/// <summary>
		/// Looks up a single property by exact code on a fresh connection to the sellarenlised-query
		/// database. Returns false with a null item when the code is null or empty, when no row
		/// exists, or when any exception occurs. Errors are logged rather than thrown, and the
		/// reader is closed in every case.
		/// </summary>
		public bool Find( string code, out galrarix.SellarenlisedQuery.Settings.Item xitem )
		{
			string SQL= "";
			System.Data.IDataReader dr= null;
			galrarix.Connection.ItemInstance mqConnInstance= null;
			try {
				if( code==null || code.Length==0 ) {
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!" );
					xitem= null;
					return false;
				}

				// A new connection instance is made per call and pointed at the settings database
				// before the command is built.
				mqConnInstance= _mqDatabase._conDetails.CreateInstance();
				mqConnInstance.DatabaseSet( _mqDatabase._dbName );

				SQL= "SELECT \"Code\",\"DataTypeIs\",\"DataEncrypt\",\"ValueDateTime\",\"ValueNumeric\",\"ValueString\" ";
				SQL+="FROM " +SqlTableNameFullGet()+ " ";
				SQL+="WHERE \"Code\"=@Code ";
				System.Data.IDbCommand cmd= Access.ParameterStart( mqConnInstance );
				Access.ParameterAdd( cmd, "@Code", "Code", code );
				dr= Access.DataReaderOpen( cmd, SQL );
				// Only the first row is read; when no row matches, _TransferRow returns false and
				// a null item.
				return _TransferRow( dr, out xitem );
			} catch( System.Exception xe ) {
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
					xe.Message + "\r\nProperty Code=" + code + "\r\n" + SQL );
				xitem = null;
				return false;
			} finally {
				// Runs after the return statements too, including the blank-code path where the
				// reader and connection are still null.
				Access.DataReaderClose( mqConnInstance, dr );
			}
		}

		/// <summary>
		/// The code is used as a LIKE pattern as given, so the caller adds the wildcards, for
		/// example TableKeyLike("Width") gives "SYS-TB-%-Width".
		/// </summary>
		public int FindLikeCount( string code )
		{
			string SQL= "";
			System.Data.IDataReader dr= null;
			galrarix.Connection.ItemInstance mqConnInstance= null;
			try {
				if( code==null || code.Length==0 ) {
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!" );
					return 0;
				}

				mqConnInstance= _mqDatabase._conDetails.CreateInstance();
				mqConnInstance.DatabaseSet( _mqDatabase._dbName );

				SQL= "SELECT Count(\"Code\") ";
				SQL+="FROM " +SqlTableNameFullGet()+ " ";
				SQL+="WHERE \"Code\" LIKE @Code ";
				System.Data.IDbCommand xcmd= Access.ParameterStart( mqConnInstance );
				Access.ParameterAdd( xcmd, "@Code", "Code", code );
				dr= Access.DataReaderOpen( xcmd, SQL );
				int count= 0;
				// COUNT yields one row, so the loop keeps that single value; count stays 0 if no
				// row comes back.
				while( dr.Read() ) {
					count= galrarix.Library.Data.ValInt( dr.GetValue(0) );
				}

				return count;
			} catch( System.Exception xe ) {
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
					xe.Message + "\r\nProperty Code=" + code + "\r\n" + SQL );
				// An error returns 0, the same result as no matching rows; only the log tells them
				// apart.
				return 0;
			} finally {
				Access.DataReaderClose( mqConnInstance, dr );
			}
		}

		public galrarix.SellarenlisedQuery.Settings.List FindLike( string code )
		{
			galrarix.SellarenlisedQuery.Settings.List xlist= new galrarix.SellarenlisedQuery.Settings.List();
			string SQL= "";
			System.Data.IDataReader dr= null;
			galrarix.Connection.ItemInstance mqConnInstance= null;
			try {
				if( code==null || code.Length==0 ) {
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!" );
					return xlist;
				}

				SQL= "SELECT \"Code\",\"DataTypeIs\",\"DataEncrypt\",\"ValueDateTime\",\"ValueNumeric\",\"ValueString\" ";
				SQL+="FROM " +SqlTableNameFullGet()+ " ";
				SQL+="WHERE \"Code\" LIKE @Code ";
				// Sorts by the first selected column, Code, so items come back in code order.
				SQL+="ORDER BY 1";

				mqConnInstance= _mqDatabase._conDetails.CreateInstance();
				mqConnInstance.DatabaseSet( _mqDatabase._dbName );

				System.Data.IDbCommand xcmd= Access.ParameterStart( mqConnInstance );
				Access.ParameterAdd( xcmd, "@Code", "Code", code );
				dr= Access.DataReaderOpen( xcmd, SQL );
				galrarix.SellarenlisedQuery.Settings.Item mqSettingsItemLoaded;
				// _TransferRow returns false once the reader is exhausted, which ends the loop.
				while( _TransferRow( dr, out mqSettingsItemLoaded ) ) {
					xlist.items.Add( mqSettingsItemLoaded );
				}

				return xlist;
			} catch( System.Exception xe ) {
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
					xe.Message + "\r\nProperty Code=" + code + "\r\n" + SQL );
				// Rows read before the failure stay in the returned list, so a caller can receive
				// a partial result.
				if( xlist!=null )
					return xlist;
				else
					return new galrarix.SellarenlisedQuery.Settings.List();
			} finally {
				Access.DataReaderClose( mqConnInstance, dr );
			}
		}

		/// <summary>
		/// Reads columns by position and relies on the SELECT order used by Find and FindLike: 0
		/// Code, 1 DataTypeIs, 2 DataEncrypt, 3 ValueDateTime, 4 ValueNumeric, 5 ValueString;
		/// changing that column list breaks this mapping.
		/// </summary>
		private bool _TransferRow( System.Data.IDataReader dr, out galrarix.SellarenlisedQuery.Settings.Item xitem )
		{
			// Return next Row.
			if( !dr.Read() ) {
				xitem= null;
				return false;
			}

			xitem= new galrarix.SellarenlisedQuery.Settings.Item();
			xitem.code= dr.GetValue(0).ToString();
			string dataIs= dr.GetValue(1).ToString();
			// Any nonzero flag reads as encrypted; _ParametersSetAll writes 1 or 0.
			xitem.encrypt= (System.Convert.ToInt16( dr.GetValue(2) )==0 ? false : true );
			// A direct cast, so a NULL date throws here; rows written by _ParametersSetAll always
			// carry a date, even when the value lives in another column.
			System.DateTime dt= (System.DateTime)dr.GetValue(3);
			decimal dc= System.Convert.ToDecimal( dr.GetValue(4) );

			// The tag is lowercased before matching, so the "DateTime", "Guid" and "Boolean" tags
			// written by _ParametersSetAll land on the lowercase cases below.
			switch( dataIs.ToLower() ) {
				case "string":
					xitem._valueRaw= dr.GetValue( 5 ).ToString();
					break;
				case "guid":
					xitem._valueRaw= galrarix.Library.Data.ValGuid( dr.GetValue( 5 ).ToString() );
					break;
				case "int":
					// Whole-number values are kept in the numeric column; a stored 42 comes back
					// as the int 42.
					xitem._valueRaw= System.Convert.ToInt32( galrarix.Library.Data.ValInt( dc ) );
					break;
				case "datetime":
					xitem._valueRaw= dt;
					break;
				case "decimal":
					xitem._valueRaw= dc;
					break;
				case "double":
					// Doubles travel through the decimal column, so only what survived the decimal
					// conversion on write comes back.
					xitem._valueRaw= System.Convert.ToDouble( dc );
					break;
				case "bool":
					xitem._valueRaw= galrarix.Library.Data.ValBool( dc );
					break;
				case "boolean":
					xitem._valueRaw= galrarix.Library.Data.ValBool( dc );
					break;
				// An unknown tag falls back to the text column formatted as a string.
				default:
					xitem._valueRaw= galrarix.Library.Strings.FormatObject( dr.GetValue( 5 ) );
					break;
			}
			return true;
		}

		/// <summary>
		/// Sets all six parameters for one row; unused value columns get placeholders (current UTC
		/// time for the date, zero for the numeric, empty text). The connection instance goes out
		/// so the caller can close it.
		/// </summary>
		private System.Data.IDbCommand _ParametersSetAll( out galrarix.Connection.ItemInstance connInstance, galrarix.SellarenlisedQuery.Settings.Item xitem )
		{
			string s;
			connInstance= _mqDatabase._conDetails.CreateInstance();
			// Only PostgreSQL gets the database set here; for other servers the three-part table
			// name from SqlTableNameFullGet already names the database.
			if( connInstance.code.Equals("PostgreSQL") )
				connInstance.DatabaseSet( _mqDatabase._dbName );
			System.Data.IDbCommand cmd= galrarix.Access.ParameterStart( connInstance );
			galrarix.Access.ParameterAdd( cmd, "@Code", "Code", xitem.code );

            // Stored as a 16-bit 1 or 0, matching the Int16 read in _TransferRow.
            galrarix.Access.ParameterAdd( cmd, "@DataEncrypt", "DataEncrypt", ( xitem.encrypt==true ? 1 : 0 ), System.Data.DbType.Int16 );
			object value= xitem._valueRaw;
			if( value is string ) {
				s= (string)value;
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "string" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", System.DateTime.UtcNow, System.Data.DbType.DateTime );
				galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", 0, System.Data.DbType.Decimal );
				galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", s );
			} else if( value is System.DateTime ) {
				System.DateTime dt= (System.DateTime)value;
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "DateTime" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", dt, System.Data.DbType.DateTime );
				galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", System.Decimal.Zero, System.Data.DbType.Decimal );
				galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", "", System.Data.DbType.String );
			} else if (value is System.DateTimeOffset) {
                System.DateTimeOffset dt = (System.DateTimeOffset)value;
                galrarix.Access.ParameterAdd(cmd, "@DataTypeIs", "DataTypeIs", "DateTime");
                galrarix.Access.ParameterAdd(cmd, "@ValueDateTime", "ValueDateTime", dt, System.Data.DbType.DateTimeOffset);
                galrarix.Access.ParameterAdd(cmd, "@ValueNumeric", "ValueNumeric", System.Decimal.Zero, System.Data.DbType.Decimal);
                galrarix.Access.ParameterAdd(cmd, "@ValueString", "ValueString", "", System.Data.DbType.String);
			} else if( value is System.Guid ) {
				System.Guid guid= (System.Guid)value;
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "Guid" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", System.DateTime.UtcNow, System.Data.DbType.DateTime );
				galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", System.Decimal.Zero, System.Data.DbType.Decimal );
				galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", guid.ToString() );
			} else if( value is int ) {
				int i= (int)value;
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "int" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", System.DateTime.UtcNow, System.Data.DbType.DateTime );
                galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", System.Convert.ToDecimal( i ), System.Data.DbType.Decimal );
				galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", "", System.Data.DbType.String );
			} else if( value is decimal ) {
				decimal decimalx= (decimal)value;
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "decimal" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", System.DateTime.UtcNow, System.Data.DbType.DateTime );
                galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", System.Convert.ToDecimal( decimalx ), System.Data.DbType.Decimal );
				galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", "", System.Data.DbType.String );
			} else if( value is double ) {
				double doublex= (double)value;
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "double" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", System.DateTime.UtcNow, System.Data.DbType.DateTime );
                galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", System.Convert.ToDecimal( doublex ), System.Data.DbType.Decimal );
				galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", "", System.Data.DbType.String );
			} else if( value is System.Boolean || value is bool ) {
				bool boolx= System.Convert.ToBoolean( value );
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "Boolean" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", System.DateTime.UtcNow, System.Data.DbType.DateTime );
                galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", System.Convert.ToDecimal( boolx ), System.Data.DbType.Decimal );
				galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", "", System.Data.DbType.String );
			} else {
				galrarix.Access.ParameterAdd( cmd, "@DataTypeIs", "DataTypeIs", "string" );
                galrarix.Access.ParameterAdd( cmd, "@ValueDateTime", "ValueDateTime", System.DateTime.UtcNow, System.Data.DbType.DateTime );
				galrarix.Access.ParameterAdd( cmd, "@ValueNumeric", "ValueNumeric", 0, System.Data.DbType.Decimal );
				if( value==null )
					galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", "" );
				else
					galrarix.Access.ParameterAdd( cmd, "@ValueString", "ValueString", value.ToString() );
			}
			return cmd;
		}

		public bool Add( string code, object value )
		{
			galrarix.SellarenlisedQuery.Settings.Item mqSettingsItemLoaded= new galrarix.SellarenlisedQuery.Settings.Item( code, value );
			return this.Add( mqSettingsItemLoaded );
		}

		public bool Add( string code, object value, bool encypt )
		{
			galrarix.SellarenlisedQuery.Settings.Item mqSettingsItemLoaded= new galrarix.SellarenlisedQuery.Settings.Item( code, value, encypt );
			return this.Add( mqSettingsItemLoaded );
		}

		/// <summary>
		/// Inserts a new row; any database error is logged and gives false, and the connection made
		/// by _ParametersSetAll is closed in finally.
		/// </summary>
		public bool Add( galrarix.SellarenlisedQuery.Settings.Item xitem )
		{
			string SQL= "";
			galrarix.Connection.ItemInstance mqConnInstance= null;
			try {
				if( xitem.code.Length==0 ) {
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!" );
					return false;
				}

				SQL= "INSERT INTO " +SqlTableNameFullGet()+ " ( \"Code\",\"DataTypeIs\",\"DataEncrypt\",\"ValueDateTime\",\"ValueNumeric\",\"ValueString\" ) \r\n";
				SQL+="VALUES ( @Code,@DataTypeIs,@DataEncrypt,@ValueDateTime,@ValueNumeric,@ValueString ) \r\n";
				galrarix.Access.ExecuteCommand( _ParametersSetAll( out mqConnInstance, xitem ), SQL );

				return true;
			} catch( System.Exception xe ) {
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
					xe.Message + "\r\nProperty Code=" + xitem.code + "\r\n" + SQL );
				return false;
			} finally {
				galrarix.Access.ConnectionClose( mqConnInstance );
			}
		}

		/// <summary>
		/// Defaults to adding the row when the update fails with an exception.
		/// </summary>
		public bool Update( string code, object value )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem= new galrarix.SellarenlisedQuery.Settings.Item( code, value );
			return this.Update( xitem, true );
		}


		public bool Update( string code, object value, bool autoAddIfNoRecord )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem= new galrarix.SellarenlisedQuery.Settings.Item( code, value );
			return this.Update( xitem, autoAddIfNoRecord );
		}

		public bool Update( string code, object value, bool encrypt, bool autoAddIfNoRecord )
		{
			galrarix.SellarenlisedQuery.Settings.Item xitem= new galrarix.SellarenlisedQuery.Settings.Item( code, value, encrypt );
			return this.Update( xitem, autoAddIfNoRecord );
		}

		public bool Update( galrarix.SellarenlisedQuery.Settings.Item xitem, bool autoAddIfNoRecord )
		{
			string SQL= "";
			galrarix.Connection.ItemInstance mqConnInstance= null;
			try {
				if( xitem.code==null || xitem.code.Length==0 ) {
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!" );
					return false;
				}

				// Rewrites every column of the row with the given code, including the type tag, so
				// a setting can change type on update.
				SQL= "UPDATE " +SqlTableNameFullGet()+ " SET \"Code\"=@Code,\"DataTypeIs\"=@DataTypeIs,\"DataEncrypt\"=@DataEncrypt,\"ValueDateTime\"=@ValueDateTime,\"ValueNumeric\"=@ValueNumeric,\"ValueString\"=@ValueString\r\n";
				SQL+= "WHERE \"Code\"=@Code\r\n";
				// When no row was affected, an insert follows whatever autoAddIfNoRecord says; the
				// flag only governs the exception path below.
				if( galrarix.Access.ExecuteCommand( _ParametersSetAll( out mqConnInstance, xitem ), SQL )==0 ) {
					return this.Add( xitem );
				}

				return true;
			} catch( System.Exception xe ) {
				// The first connection is closed before Add opens its own; the update's exception
				// is then neither logged nor returned, and Add's result decides the outcome.
				if( autoAddIfNoRecord ) {
					galrarix.Access.ConnectionClose( mqConnInstance );
					return this.Add( xitem );
				}

				galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
					xe.Message + "\r\nProperty Code=" + xitem.code + "\r\n" + SQL );
				return false;
			} finally {
				galrarix.Access.ConnectionClose( mqConnInstance );
			}
		}

		public bool Remove( string code )
		{
			return this.Remove( code, false );
		}

		/// <summary>
		/// With likeSyntax the code is a LIKE pattern and can delete many rows, for example
		/// TableKeyLike("Width") removes that key for every table.
		/// </summary>
		public bool Remove( string code, bool likeSyntax )
		{
			string SQL= "";
			galrarix.Connection.ItemInstance mqConnInstance= null;
			try {
				if( code==null || code.Length==0 ) {
					galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Server property code is blank!" );
					return false;
				}
				if( likeSyntax ) {
					SQL= "DELETE FROM " +SqlTableNameFullGet()+ " WHERE \"Code\" LIKE @Code\r\n";
				} else {
					SQL= "DELETE FROM " +SqlTableNameFullGet()+ " WHERE \"Code\"=@Code\r\n";
				}

				mqConnInstance = _mqDatabase._conDetails.CreateInstance();
				mqConnInstance.DatabaseSet( _mqDatabase._dbName );

				System.Data.IDbCommand xcmd= galrarix.Access.ParameterStart( mqConnInstance );
				galrarix.Access.ParameterAdd( xcmd, "@Code", "Code", code );
				galrarix.Access.ExecuteCommand( xcmd, SQL );
				// True means the command ran, not that a row existed; deleting a missing code also
				// returns true.
				return true;
			} catch( System.Exception xe ) {
				galrarix.Debug.Log.ShowError( GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
					xe.Message + "\r\n" + SQL );
				return false;
			} finally {
				galrarix.Access.ConnectionClose( mqConnInstance );
			}
		}
	}
}
