using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;


namespace galrarix.Library
{
	/// <summary>
	/// Variable handling and array functions...
	/// Date and time converion functions...
	///
	/// </summary>
	public static partial class Data
	{
		#region -- values, integer, double, bool, guid

		/// <summary>
		/// Convert a value to int; anything that is not a number gives 0, never an exception.
		/// Text that is empty, starts with "&lt;" or with a letter is 0 at once, and text such as
		/// "3.7" is read through double and rounded, giving 4.
		/// </summary>
		public static int ValInt( this object value )
		{
			try
			{
				if ( value == null || value is System.DBNull ) return 0;
				if ( value is int ) return ( int ) value;
				if ( value is string )
				{
					string v = value.ToString();
					if ( v.Length == 0 ) return 0;
					if ( v[ 0 ] == '<' || v[ 0 ] >= 'A' ) return 0;
				}
				return System.Convert.ToInt32( value );
			}
			catch
			{
				if ( value.ToString().Contains( "." ) )
				{
					try
					{
						return System.Convert.ToInt32( string.Format( "{0:0}", System.Convert.ToDouble( value ) ) );
					}
					catch
					{
						return 0;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Convert a value to long, read the same way as ValInt.
		/// </summary>
		public static long ValLong( object value )
		{
			try
			{
				if ( value == null || value is System.DBNull ) return 0L;
				if ( value is long ) return ( long ) value;
				if ( value is string )
				{
					string v = value.ToString();
					if ( v.Length == 0 ) return 0L;
					if ( v[ 0 ] == '<' || v[ 0 ] >= 'A' ) return 0L;
				}
				return System.Convert.ToInt64( value );
			}
			catch
			{
				if ( value.ToString().Contains( "." ) )
				{
					try
					{
						return System.Convert.ToInt64( string.Format( "{0:0}", System.Convert.ToDouble( value ) ) );
					}
					catch
					{
						return 0L;
					}
				}
				return 0L;
			}
		}

		/// <summary>
		/// Convert a value to double; anything that is not a number gives 0. With a culture code
		/// the text is read in that culture first, e.g. "1,5" is 1.5 for "de".
		/// </summary>
		public static double ValDouble( object value )
		{
			return ValDouble( value, "" );
		}

		public static double ValDouble( object value, string cultureCode )
		{
			try
			{
				if ( value == null || value is System.DBNull ) return 0;
				if ( value is double ) return ( double ) value;
				if ( value is string && value.ToString().Length == 0 ) return 0;
				if ( !string.IsNullOrEmpty( cultureCode ) )
				{
					try
					{
						return System.Convert.ToDouble( value, new CultureInfo( CultureAdjust( cultureCode ) ) );
					}
					catch { }
				}
				return System.Convert.ToDouble( value );
			}
			catch
			{
				return 0;
			}
		}

		public static float ValFloat( object value )
		{
			return ( float ) ValDouble( value, "" );
		}

		public static float ValFloat( object value, string cultureCode )
		{
			return ( float ) ValDouble( value, cultureCode );
		}

		/// <summary>
		/// Convert a value to bool: "true" and "false" in any case are read as they are, anything
		/// else as IsYes reads it (non-zero numbers, yes words).
		/// </summary>
		public static bool ValBool( object value )
		{
			bool result;
			if ( value is string && bool.TryParse( value.ToString().Trim(), out result ) ) return result;
			return IsYes( value );
		}

		/// <summary>
		/// Convert a value to a Guid; anything that is not a Guid gives Guid.Empty.
		/// </summary>
		public static Guid ValGuid( this object value )
		{
			if ( value is Guid ) return ( Guid ) value;
			if ( value == null || value is System.DBNull ) return Guid.Empty;
			return ValGuid( value.ToString() );
		}

		public static Guid ValGuid( this string value )
		{
			try
			{
				if ( string.IsNullOrEmpty( value ) ) return Guid.Empty;
				return new Guid( value.Trim() );
			}
			catch
			{
				return Guid.Empty;
			}
		}

		#endregion

		#region -- values, decimal

		public static decimal ValDecimal( this object value )
		{
			return ValDecimal( value, "" );
		}

		/// <summary>
		/// Convert a value to decimal.
		/// For nulls insert: galrarix.Library.DBNull.Decimal
		/// </summary>
		/// <param name="value">the value to convert</param>
		/// <param name="cultureCode"></param>
		/// <returns></returns>
		public static decimal ValDecimal( object value, string cultureCode ) //  added v1.4.7556.43026, cultureCode
		{
			try
			{
				if ( value is decimal ) return ( decimal ) value;
				if ( value is string && value.ToString().Length == 0 ) return decimal.Zero;
				if ( value == null ) return decimal.Zero;
				if ( !string.IsNullOrEmpty( cultureCode ) )
				{
					try
					{
                        return System.Convert.ToDecimal( value, new CultureInfo( CultureAdjust( cultureCode ) ) );
					}
					catch { }
				}
                return System.Convert.ToDecimal( value );
			}
			catch
			{
				if ( value is string )
				{
					if ( value.ToString().Contains( "%" ) ) // % sign, strip it
					{
						try
						{
							return decimal.Parse( value.ToString().Replace( "%", "" ) );
						}
						catch
						{
							return decimal.Zero;
						}
					}
					if ( value.ToString().Contains( "," ) || value.ToString().Contains( "(" ) || value.ToString().Contains( "$" ) || value.ToString().Contains( "£" ) || value.ToString().Contains( "€" ) )
					{
						try
						{
							return decimal.Parse( value.ToString().Replace( "$", "" ).Replace( "£", "" ).Replace( "€", "" ).Replace( ",", "" ).Replace( "(", "-" ).Replace( ")", "" ) );
						}
						catch
						{
							return decimal.Zero;
						}
					}
					if ( value.ToString().Contains( "E" ) ) // 1.0343434343e-5
					{
						try
						{
							if ( value.ToString().Contains( "Eval" ) ) return decimal.Zero;
							return ( decimal ) double.Parse( value.ToString() );
						}
						catch
						{
							return decimal.Zero;
						}
					}
				}
				return decimal.Zero;
			}
		}
		#endregion

		#region -- values, fix GEO Maps JSON

		public static string ValGeoPointToLatLngJson( string latLng )
		{
			if ( latLng == null || latLng.Trim().Length == 0 ) return "";

			#region convert to valid JSON structure

			latLng = latLng.Trim();

			if ( latLng.Contains( "lat:" ) && latLng.Contains( "lng:" ) )	// lat: , lng: 
			{
				if ( !latLng.Contains( "," ) ) return "";
			}
			else
			{
				if ( latLng.Contains( "," ) )   // 34.0952,-118.26 
				{
					if ( !latLng.Contains( "[" ) )
						latLng = "lat:" + latLng.Replace( ",", ",lng:" ).Replace( " ", "" );
					else 
						return "";
				}
				else
				{
					if ( latLng.Contains( "/" ) )	// 34.0952/-118.26 
						latLng = "lat:" + latLng.Replace( "/", ",lng:" ).Replace( " ", "" );
					else
						return "";
				}
			}

			if ( !latLng.StartsWith( "[" ) ) // not an array
			{
				if ( !latLng.StartsWith( "{" ) ) latLng = "{" + latLng;
				if ( !latLng.EndsWith( "}" ) ) latLng = latLng + "}";
			}

			if ( !latLng.Contains( "{" ) || !latLng.Contains( "}" ) || !latLng.Contains( "lat:" ) || !latLng.Contains( "lng:" ) || !latLng.Contains( "," ) ) return "";

			#endregion

			return latLng;
		}

		public static string ValGeoLinearRingToLatLngJson( string cordList )
		{
			return ValGeoLinearRingToLatLngJson( cordList, false ); // default for outer lines
		}

		public static string ValGeoLinearRingToLatLngJson( string cordList , bool reverseOrderForInnerHole )
		{
			if ( cordList == null || cordList.Trim().Length == 0 ) return "";
			StringBuilder latLng = new StringBuilder( cordList.Length + ( int )( cordList.Length * .05 ) );
			bool success = false;

			if ( cordList.Contains( "\n" ) ) // Z algo: JS mapper 34.0670060714113,-118.349249620738\n34.0670464214113,-118.349325910058
			{
				string[] rows = cordList.Replace( " ", "" ).Replace( "\r", "" ).Split( '\n' );
				string[] row  = null;
				success = true;

				for ( int i = 0; i < rows.Length; i++ )
				{
					if ( rows[ i ].Length == 0 ) continue ;

					row = rows[ i ].Split( ',' );
					if ( row.Length >= 2 )
					{
						if ( row.Length > 2 ) { if (latLng.Length > 0) latLng.Clear(); success = false; break; }
						if ( latLng.Length > 0 ) latLng.Append( "," );
						latLng.Append( "{lat:" + row[ 1 ] + ",lng:" + row[ 0 ] + "}" );
					}
				}
			}

			if ( !success && cordList.Contains( " " ) ) // convert BING algo: 47.6549510781371,-122.315291758038 47.6548765218629,-122.315313341962 47.6548960781371,-122.315430241962
			{
				if ( cordList.Contains( "  " ) ) cordList = cordList.Replace( "  ", " " );
				string[] coord  = cordList.Split( ' ' );
				string piece = "";
				success = true;

				for ( int i = 0; i < coord.Length; i++ )
				{
					if ( coord[ i ].Length == 0 ) continue;

					if ( coord[ i ].Contains( "," ) )
					{
						piece = Strings.MidZ( coord[ i ], coord[ i ].IndexOf( "," ) + 1, 100 );
						if ( piece.Contains( "," ) ) piece = Strings.MidZ( piece, 0, piece.IndexOf( "," ) );

						piece = "{lat:" + piece + ",lng:" + Strings.MidZ( coord[ i ], 0, coord[ i ].IndexOf( "," ) ) + "}";

						if ( latLng.Length > 0 ) latLng.Append( "," );
						latLng.Append( piece );
					}
				}
			}
			else if ( !success ) return "";

			if ( latLng.Length == 0 ) return ""; //... unknown format

			if ( reverseOrderForInnerHole )
			{
				string[] pieces = latLng.ToString().Replace( ",{", "\t{" ).Split( '\t' );
				StringBuilder pieceLatLng = new StringBuilder( latLng.Length + 10 );

				for (int i = pieces.Length - 1; i >= 0; i--)
				{
					if ( pieceLatLng.Length > 0 ) pieceLatLng.Append( "," + pieces[ i ] );
					else pieceLatLng.Append( pieces[ i ] );
				}

				return "[" + pieceLatLng.ToString() + "]";
			}

			return "[" + latLng.ToString() + "]";
		}

		#endregion

		#region -- values, dates

		/// <summary>
		/// DateAdd (Years, add, value ) e.g. 2016-01-23  + 1 Year  --> 2017-01-23    - or --   2016-01-23  + 5 Years  --> 2021-01-23 
		/// </summary>
		/// <param name="value"></param>
		/// <param name="add"></param>
		/// <returns></returns>
		public static DateTime DateAddYears( DateTime value, int add )
		{
			if ( double.IsNaN( add ) ) add = 0;
			return value.AddYears( add );
		}

		/// <summary>
		/// DateAdd (Months, add, value ) e.g. 2016-01-23  + 1 Month  --> 2016-02-23    - or --   2016-01-23  + 5 Months  --> 2016-06-23 
		/// </summary>
		/// <param name="value"></param>
		/// <param name="add"></param>
		/// <returns></returns>
		public static DateTime DateAddMonths( DateTime value, int add )
		{
			if ( double.IsNaN( add ) ) add = 0;
			return value.AddMonths( add );
		}

		/// <summary>
		/// DateAdd (Day, add, value )   e.g. 2016-01-23  + 30 Days  --> 2016-02-22    - or -- 2016-01-23  + 3 Days  --> 2016-01-26
		/// </summary>
		/// <param name="value"></param>
		/// <param name="add"></param>
		/// <returns></returns>
		public static DateTime DateAddDays( DateTime value, double add )
		{
			if ( double.IsNaN( add ) ) add = 0;
			return value.AddDays( add );
		}

		/// <summary>
		/// DateAdd (Hour, add, value )   e.g. time + 2 Hours  --> 14:00:00
		/// </summary>
		/// <param name="value"></param>
		/// <param name="add"></param>
		/// <returns></returns>
		public static DateTime DateAddHours( DateTime value, double add )
		{
			if ( double.IsNaN( add ) ) add = 0;
			return value.AddHours( add );
		}

		/// <summary>
		/// DateAdd (Minute, add, value )   e.g. time + 10 Minutes  --> 12:50:00
		/// </summary>
		/// <param name="value"></param>
		/// <param name="add"></param>
		/// <returns></returns>
		public static DateTime DateAddMinutes( DateTime value, double add )
		{
			if ( double.IsNaN( add ) ) add = 0;
			return value.AddMinutes( add );
		}

		/// <summary>
		/// DateAdd (Second, add, value )   e.g. time + 30 seconds  --> 12:02:00
		/// </summary>
		/// <param name="value"></param>
		/// <param name="add"></param>
		/// <returns></returns>
		public static DateTime DateAddSeconds( DateTime value, double add )
		{
			if ( double.IsNaN( add ) ) add = 0;
			return value.AddSeconds( add );
		}

		/// <summary>
		/// DateAdd (Millisecond, add, value )
		/// </summary>
		/// <param name="value"></param>
		/// <param name="add"></param>
		/// <returns></returns>
		public static DateTime DateAddMilliseconds( DateTime value, double add )
		{
			if ( double.IsNaN( add ) ) add = 0;
			return value.AddMilliseconds( add );
		}

		/// <summary>
		/// Convert a value to a date.
		/// For nulls insert:	DBNull.Date
		/// For nothing insert:	DBNull.NoDate
		/// </summary>
		/// <param name="value">the value to convert</param>
		/// <returns></returns>
		public static DateTime ValDate( this object value )
		{
			return ValDate( value, false, "" );
		}

		public static DateTime ValDate( object value, bool acceptSerialDates )
		{
			return ValDate( value, acceptSerialDates, "" );
		}

		public static DateTime ValDate( object value, string cultureCode )
		{
			return ValDate( value, false, cultureCode );
		}

		public static DateTime ValDate( object value, bool acceptSerialDates, string cultureCode ) //  added v1.4.7553.33804
		{
			try
			{
				#region normal date process

				if ( value == null || value is System.DBNull ) return new DateTime( 1900, 1, 1 );

				DateTime dt;
				if ( value is DateTime )
				{
					dt = ( DateTime ) value;
					if ( dt.TimeOfDay.Ticks == 0L ) return dt;

					#region round off any time portion if required
					return dt.AddTicks( -dt.TimeOfDay.Ticks );
					#endregion

				}

				if (value is DateTimeOffset)
				{
					// handle a json date of type DateTimeOffset
					var isoTime = (DateTimeOffset)value;
					dt = isoTime.ToUniversalTime().UtcDateTime;
					if (dt.TimeOfDay.Ticks == 0L) return dt;

					#region round off any time portion if required
					return dt.AddTicks(-dt.TimeOfDay.Ticks);
					#endregion
				
				}

				if ( value is string )
				{
					string sdt = value.ToString();
					if ( sdt.Length == 0 || sdt.Length > 100 || value.Equals( "<null>" ) ) return new DateTime( 1900, 1, 1 );

					// value came from Ajax Json [maintaining UTC format]
					if ( sdt.StartsWith( "Date(" ) && sdt.EndsWith( ")" ) )
					{
						sdt = sdt.Replace( "Date(", "" ).Replace( ")", "" ).Trim();
						if ( sdt.Contains( "+" ) ) sdt = sdt.Substring( 0, sdt.IndexOf( "+" ) ); // 1472486418201+0000
                        dt = UnixTimeStampToDate( sdt, false );

						#region round off any time portion if required
						if ( dt.TimeOfDay.Ticks == 0L ) return dt;
						return dt.AddTicks( -dt.TimeOfDay.Ticks );
						#endregion
					}
				}

				#region value came from Ajax Json [maintaining UTC format]

				if ( !string.IsNullOrEmpty( cultureCode ) ) //  added v1.4.7556.43026, cultureCode
				{
					try
					{
                        CultureInfo culture = new CultureInfo( CultureAdjust( cultureCode ) );
						dt = System.Convert.ToDateTime( value, culture );
					}
					catch
					{
						dt = System.Convert.ToDateTime( value );
					}
				}
				else
				{
					dt = System.Convert.ToDateTime( value );
				}
				if ( dt.TimeOfDay.Ticks == 0L ) return dt;

				#endregion

				#region round off any time portion if required
				return dt.AddTicks( -dt.TimeOfDay.Ticks );
				#endregion

				#endregion

			}
			catch
			{
				#region "special formatted dates"
				try
				{
					if ( value is string )
					{
						string sdt = value.ToString();
						if ( sdt.Length == 0 || sdt.Length > 100 ) return new DateTime( 1900, 1, 1 );

						// value came from Ajax Json [maintaining UTC format]
						if ( sdt.Contains( "GMT+" ) && sdt.Contains( "(" ) ) // Tue May 19 2015 16:13:49 GMT+0800 (China Standard Time)
						{
							DateTime dtx;
							string dtxy = sdt.Substring( 0, sdt.IndexOf( " GMT" ) );
							if ( !string.IsNullOrEmpty( cultureCode ) ) //  added v1.4.7556.43026, cultureCode
							{
								DateTime.TryParseExact( dtxy, "ddd MMM d yyyy HH:mm:ss", new CultureInfo( CultureAdjust( cultureCode ) ), DateTimeStyles.None, out dtx );
							}
							else
							{
								DateTime.TryParseExact( dtxy, "ddd MMM d yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.None, out dtx );
							}
							if ( dtx.TimeOfDay.Ticks == 0L ) return dtx;

							#region round off any time portion if required
							return dtx.AddTicks( -dtx.TimeOfDay.Ticks );
							#endregion
						}

						// value came from .NET [maintaining UTC format]
						if ( sdt.StartsWith( "(" ) && sdt.EndsWith( ")" ) && sdt.Contains( "," ) )
						{
							string s = value.ToString();
							s = s.Substring( 1, s.IndexOf( "," ) - 1 );
							DateTime dt = System.Convert.ToDateTime( s );
							if ( dt.TimeOfDay.Ticks == 0L ) return dt;

							#region round off any time portion if required
							return dt.AddTicks( -dt.TimeOfDay.Ticks );
							#endregion
						}

						// value came from .EOF future timecode format
						if ( sdt.EndsWith( "UTC" ) )
						{
							return System.Convert.ToDateTime( sdt.Replace( "UTC", "" ) ); // a UTC value will stay in UTC (no local conversion going forward)
						}

						// value came from a legacy .EOF now timecode format
						if ( sdt.StartsWith( "DATE" ) )
						{
							DateTime dtx = DateTime.Now;

							if ( !value.ToString().Trim().Equals( "DATE" ) ) return new DateTime( 1900, 1, 1 );
							if ( dtx.TimeOfDay.Ticks != 0L ) dtx = System.Convert.ToDateTime( "#" + string.Format( "{0:yyyy-MM-dd}", dtx ) + "#" );

							#region round off any time portion if required
							return dtx;
							#endregion
						}
					}

					#region Excel/VBA "unused" date format acceptance as a possible "serial date" or number

					if ( acceptSerialDates && IsDecimal( value ) ) // Excel/VBA "unused" date format acceptance
					{
						DateTime dtx = DateTime.FromOADate( System.Convert.ToDouble( value ) );

						// strip out any time component of the date value
						if ( dtx.Year <= 1900 ) dtx = dtx.AddDays( 1.0 ); // take back from 1899-12-31 12:00:00.0000000 to 1900-01-02 12:00:00.0000000 | shifting the data up correctly 1440 Excel serial date change != .NET serial date change (noon change)
						if ( dtx.TimeOfDay.Ticks != 0L ) dtx = System.Convert.ToDateTime( "#" + string.Format( "{0:yyyy-MM-dd}", dtx ) + "#" );

						return dtx;
					}

					#endregion
				}
				catch { }
				#endregion
			}

			return new DateTime( 1900, 1, 1 );
		}

		#region Convert UNIX time stamp to .Net datetime and vice versa

		/// <summary>
		/// Unix timestamp is seconds past epoch
		/// </summary>
		/// <returns></returns>
		public static string UnixTimeStamp( bool showDec )
		{
			if ( showDec )
			{
				System.DateTime dtDateTime = new DateTime( 1970, 1, 1 );
				DateTime dtNow = DateTime.UtcNow;
				TimeSpan result = new TimeSpan( dtNow.Ticks - dtDateTime.Ticks );
				double timestamp = result.TotalMilliseconds;

				return timestamp.ToString( "#" );
			}
			else
			{
				double timestamp = ( DateTime.UtcNow - new DateTime( 1970, 1, 1, 0, 0, 0 ) ).TotalSeconds;
				string s =  timestamp.ToString().Replace( ",", "." );
				if ( showDec ) return s.Replace( ".", "" );
				return Strings.MidZ( s, 0, s.IndexOf( "." ) );
			}
		}

		public static DateTime UnixTimeStampToDate( string buf )
		{
			// timestamp is milliseconds past epoch
			return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddMilliseconds( ValDouble( buf ) );  // UTC
		}

		public static DateTime UnixTimeStampToDate( string buf, bool isLocalTime )
		{
			// timestamp is milliseconds past epoch
			if ( isLocalTime ) return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Local ).AddMilliseconds( ValDouble( buf ) ); // local time zone
			return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddMilliseconds( ValDouble( buf ) );  // UTC
		}
		#endregion

		#region -- values, date times

		/// <summary>
		/// Convert a value to date and time.
		/// For nulls insert:	DBNull.DateTime
		/// For nothing insert:	DBNull.NoDateTime
		/// </summary>
		/// <param name="value">the value to convert</param>
		/// <returns></returns>
		public static DateTime ValDateTime( object value )
		{
			return ValDateTime( value, false, "" );
		}

		public static DateTime ValDateTime( object value, bool acceptSerialDates )
		{
			return ValDateTime( value, acceptSerialDates, "" );
		}

		public static DateTime ValDateTime( object value, string cultureCode )
		{
			return ValDateTime( value, false, cultureCode );
		}

		public static DateTime ValDateTime( object value, bool acceptSerialDates, string cultureCode ) //  added v1.4.7556.43026, cultureCode
		{
			try
			{
				if ( value == null || value is System.DBNull ) return new DateTime( 1900, 1, 1 );

				#region normal date and time process

				if (value is DateTime)
				{
					return (DateTime)value;
				}

				if (value is DateTimeOffset)
				{
					var isoTime = (DateTimeOffset)value;
					return isoTime.ToUniversalTime().UtcDateTime;
				}

				if ( value is string )
				{
					string sdt = value.ToString();
					if ( sdt.Length == 0 || sdt.Length > 100 || sdt.Equals( "<null>" ) ) return new DateTime( 1900, 1, 1 );
					if (sdt.EndsWith( "UTC" ) ) return System.Convert.ToDateTime( value.ToString().Replace("UTC","") ); // Local Time Zone

					// value came from Ajax Json [maintaining UTC format]
					if (sdt.StartsWith( "Date(" ) && sdt.EndsWith( ")" ) )
					{
						sdt = sdt.Replace( "Date(", "" ).Replace( ")", "" ).Trim();
						if (sdt.Contains( "+" )) sdt = sdt.Substring( 0, sdt.IndexOf( "+" ) ); // 1472486418201+0000
                        return UnixTimeStampToDate( sdt, false );
					}
				}

				#region value came from Ajax Json [maintaining UTC format]

				if ( !string.IsNullOrEmpty( cultureCode ) ) //  added v1.4.7556.43026, cultureCode
				{
					try
					{
                        return System.Convert.ToDateTime( value, new CultureInfo( CultureAdjust( cultureCode ) ) );
					}
					catch
					{
						return System.Convert.ToDateTime( value );
					}
				}
				else
				{
					return System.Convert.ToDateTime( value );
				}

				#endregion

				#endregion

			}
			catch
			{
				#region "special formatted dates"
				try
				{
					string sdt = value.ToString();
					if ( sdt.Length == 0 || sdt.Length > 100 || sdt.Equals( "<null>" ) ) return new DateTime( 1900, 1, 1 );

					if ( sdt.Contains( "GMT+" ) && sdt.Contains( "(" ) ) // Tue May 19 2015 16:13:49 GMT+0800 (China Standard Time)
					{
						DateTime dtx;
						string dtxy = sdt.Substring( 0, sdt.IndexOf( " GMT" ) );
						if ( !string.IsNullOrEmpty( cultureCode ) ) //  added v1.4.7556.43026, cultureCode
						{
							DateTime.TryParseExact( dtxy, "ddd MMM d yyyy HH:mm:ss", new CultureInfo( CultureAdjust( cultureCode ) ), DateTimeStyles.None, out dtx );
						}
						else
						{
							DateTime.TryParseExact( dtxy, "ddd MMM d yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.None, out dtx );
						}
						return dtx;
					}
				
					// value came from .NET [maintaining UTC format]
					if ( sdt.StartsWith( "(" ) && sdt.EndsWith( ")" ) && sdt.Contains( "," ) )
					{
						string s = value.ToString();
						s = s.Substring( 1, s.IndexOf( "," ) - 1 );
						return System.Convert.ToDateTime( s );
					}

					// value came from .EOF future timecode format
					if ( sdt.EndsWith( "UTC" ) )
					{
						return System.Convert.ToDateTime( sdt.Replace( "UTC", "" ) ); // a UTC value will stay in UTC (no local conversion going forward)
					}

					// value came from a legacy .EOF now timecode format
					if ( sdt.ToString().StartsWith( "DATE" ) )
					{
						string s = value.ToString().Trim();

						if ( s.Equals( "DATE" ) )
						{
							DateTime dt = System.DateTime.Now;
							if ( dt.TimeOfDay.Ticks != 0L ) dt = System.Convert.ToDateTime( "#" + string.Format( "{0:yyyy-MM-dd}", dt ) + "#" );
							return dt;
						}
						else if ( s.Equals( "DATE now" ) )
						{
							return DateTime.Now;
						}

						return new DateTime( 1900, 1, 1 );
					}

					#region Excel/VBA "unused" date format acceptance as a possible "serial date" or number

					if ( acceptSerialDates && IsDecimal( value ) ) // Excel/VBA "unused" date format acceptance
					{
						DateTime dtx = DateTime.FromOADate( System.Convert.ToDouble( value ) );

						if ( dtx.Year <= 1900 ) dtx = dtx.AddDays( 1.0 ); // take back from 1899-12-31 12:00:00.0000000 to 1900-01-02 12:00:00.0000000 | shifting the data up correctly 1440 Excel serial date change != .NET serial date change (noon change)
						
						return dtx;
					}
					#endregion
				}
				catch { }
				#endregion
			}

			return new DateTime( 1900, 1, 1 );
		}

		/// <summary>
		/// Converts a UTC date time into a Local date time.
		/// i.e. 2017-12-11 19:57:12 UTC IN THE GULF IS returned as 2017-12-12 09:27:12 (13:30 hours ahead local time change)
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static DateTime DateTimeToLocal( object value )
		{
			if ( value == null ) return new DateTime( 1900, 1, 1 );
			if ( value is DateTime ) // most common
			{
				DateTime dt = ( DateTime )value;
                if ( dt.Kind == DateTimeKind.Utc ) return dt.ToLocalTime();
				return dt;
			}

			if ( IsDate( value ) )
			{
				DateTime dt = ValDateTime( value );
                if ( dt.Kind == DateTimeKind.Utc ) return dt.ToLocalTime();
				return dt;
			}

			return new DateTime( 1900, 1, 1 );
		}
		#endregion

		#region -- values, date parts and times

		// Each date part is read from a plain number in its range, from a name where the part has
		// names (quarter "Q1", month, day of week), or else from a date in the culture. For example
		// "2021-03-15" gives year 2021, quarter 1, month 3, day of week 2 (Sunday is 1, as in SQL),
		// day of month 15 and day of year 74. Values that give none of these are not that part.

		private static CultureInfo _DatePartCulture( string cultureCode )
		{
			try
			{
				if ( !string.IsNullOrEmpty( cultureCode ) ) return new CultureInfo( CultureAdjust( cultureCode ) );
			}
			catch { }
			return CultureInfo.CurrentCulture;
		}

		private static bool _DatePart( string value, bool acceptSerialDates, string cultureCode, string part, out int result )
		{
			result = 0;
			if ( value == null ) return false;
			string v = value.Trim();
			if ( v.Length == 0 ) return false;
			int max;
			switch ( part )
			{
				case "year": max = 9999; break;
				case "quarter": max = 4; break;
				case "month": max = 12; break;
				case "week": max = 53; break;
				case "dayofweek": max = 7; break;
				case "dayofmonth": max = 31; break;
				default: max = 366; break;
			}
			if ( IsInteger( v ) )
			{
				int i = ValInt( v );
				if ( i >= 1 && i <= max )
				{
					result = i;
					return true;
				}
			}
			CultureInfo ci = _DatePartCulture( cultureCode );
			if ( part == "quarter" && v.Length == 2 && ( v[ 0 ] == 'q' || v[ 0 ] == 'Q' ) && v[ 1 ] >= '1' && v[ 1 ] <= '4' )
			{
				result = v[ 1 ] - '0';
				return true;
			}
			if ( part == "month" || part == "dayofweek" )
			{
				string[] names = part == "month" ? ci.DateTimeFormat.MonthNames : ci.DateTimeFormat.DayNames;
				string[] shortNames = part == "month" ? ci.DateTimeFormat.AbbreviatedMonthNames : ci.DateTimeFormat.AbbreviatedDayNames;
				for ( int i = 0; i < names.Length; i++ )
				{
					if ( ( names[ i ].Length > 0 && string.Compare( names[ i ], v, true, ci ) == 0 ) || ( shortNames[ i ].Length > 0 && string.Compare( shortNames[ i ].TrimEnd( '.' ), v.TrimEnd( '.' ), true, ci ) == 0 ) )
					{
						result = i + 1;
						return true;
					}
				}
			}
			if ( !IsDate( v, acceptSerialDates, cultureCode ) ) return false;
			DateTime dt = ValDate( v, acceptSerialDates, cultureCode );
			switch ( part )
			{
				case "year": result = dt.Year; break;
				case "quarter": result = ( dt.Month + 2 ) / 3; break;
				case "month": result = dt.Month; break;
				case "week": result = ci.Calendar.GetWeekOfYear( dt, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek ); break;
				case "dayofweek": result = ( int ) dt.DayOfWeek + 1; break;
				case "dayofmonth": result = dt.Day; break;
				default: result = dt.DayOfYear; break;
			}
			return true;
		}

		private static int _DatePart( string value, bool acceptSerialDates, string cultureCode, string part )
		{
			int result;
			_DatePart( value, acceptSerialDates, cultureCode, part, out result );
			return result;
		}

		public static bool IsYear( string value ) { return IsYear( value, false, "" ); }
		public static bool IsYear( string value, string cultureCode ) { return IsYear( value, false, cultureCode ); }
		public static bool IsYear( string value, bool acceptSerialDates, string cultureCode ) { int r; return _DatePart( value, acceptSerialDates, cultureCode, "year", out r ); }
		public static int ValYear( string value ) { return ValYear( value, false, "" ); }
		public static int ValYear( string value, string cultureCode ) { return ValYear( value, false, cultureCode ); }
		public static int ValYear( string value, bool acceptSerialDates, string cultureCode ) { return _DatePart( value, acceptSerialDates, cultureCode, "year" ); }

		public static bool IsQuarter( string value ) { return IsQuarter( value, "" ); }
		public static bool IsQuarter( string value, string cultureCode ) { int r; return _DatePart( value, false, cultureCode, "quarter", out r ); }
		public static int ValQuarter( string value ) { return ValQuarter( value, "" ); }
		public static int ValQuarter( string value, string cultureCode ) { return _DatePart( value, false, cultureCode, "quarter" ); }

		public static bool IsMonth( string value ) { return IsMonth( value, "" ); }
		public static bool IsMonth( string value, string cultureCode ) { int r; return _DatePart( value, false, cultureCode, "month", out r ); }
		public static int ValMonth( string value ) { return ValMonth( value, "" ); }
		public static int ValMonth( string value, string cultureCode ) { return _DatePart( value, false, cultureCode, "month" ); }

		public static bool IsWeek( string value ) { return IsWeek( value, "" ); }
		public static bool IsWeek( string value, string cultureCode ) { int r; return _DatePart( value, false, cultureCode, "week", out r ); }
		public static int ValWeek( string value ) { return ValWeek( value, "" ); }
		public static int ValWeek( string value, string cultureCode ) { return _DatePart( value, false, cultureCode, "week" ); }

		public static bool IsDayOfWeek( string value ) { return IsDayOfWeek( value, "" ); }
		public static bool IsDayOfWeek( string value, string cultureCode ) { int r; return _DatePart( value, false, cultureCode, "dayofweek", out r ); }
		public static int ValDayOfWeek( string value ) { return ValDayOfWeek( value, "" ); }
		public static int ValDayOfWeek( string value, string cultureCode ) { return _DatePart( value, false, cultureCode, "dayofweek" ); }

		public static bool IsDayOfMonth( string value ) { return IsDayOfMonth( value, "" ); }
		public static bool IsDayOfMonth( string value, string cultureCode ) { int r; return _DatePart( value, false, cultureCode, "dayofmonth", out r ); }
		public static int ValDayOfMonth( string value ) { return ValDayOfMonth( value, "" ); }
		public static int ValDayOfMonth( string value, string cultureCode ) { return _DatePart( value, false, cultureCode, "dayofmonth" ); }

		public static bool IsDayOfYear( string value ) { return IsDayOfYear( value, "" ); }
		public static bool IsDayOfYear( string value, string cultureCode ) { int r; return _DatePart( value, false, cultureCode, "dayofyear", out r ); }
		public static int ValDayOfYear( string value ) { return ValDayOfYear( value, "" ); }
		public static int ValDayOfYear( string value, string cultureCode ) { return _DatePart( value, false, cultureCode, "dayofyear" ); }

		/// <summary>
		/// Year and quarter as "yyyy/q", the form the SQL builder compares with, from "2021/1",
		/// "2021-Q1", "2021 q1", "Q1 2021" or a date. Anything else gives "".
		/// </summary>
		public static bool IsYearQuarter( string value ) { return ValYearQuarter( value, "" ).Length > 0; }
		public static bool IsYearQuarter( string value, string cultureCode ) { return ValYearQuarter( value, cultureCode ).Length > 0; }
		public static string ValYearQuarter( string value ) { return ValYearQuarter( value, "" ); }
		public static string ValYearQuarter( string value, string cultureCode )
		{
			if ( value == null ) return "";
			string v = value.Trim().ToLower().Replace( " ", "/" ).Replace( "-", "/" ).Replace( "q", "" ).Replace( "//", "/" );
			string[] parts = v.Split( '/' );
			if ( parts.Length == 2 && IsInteger( parts[ 0 ] ) && IsInteger( parts[ 1 ] ) )
			{
				int a = ValInt( parts[ 0 ] );
				int b = ValInt( parts[ 1 ] );
				if ( a >= 1000 && a <= 9999 && b >= 1 && b <= 4 ) return a.ToString() + "/" + b.ToString();
				if ( b >= 1000 && b <= 9999 && a >= 1 && a <= 4 ) return b.ToString() + "/" + a.ToString();
			}
			if ( !IsDate( value, false, cultureCode ) ) return "";
			DateTime dt = ValDate( value, false, cultureCode );
			return dt.Year.ToString() + "/" + ( ( dt.Month + 2 ) / 3 ).ToString();
		}

		/// <summary>
		/// Year and month as "yyyy/MM", e.g. 2021/03, from any text ValPeriod reads as a month of
		/// a year ("2021/3", "03-2021", "mar 2021", "202103") or from a date. Anything else gives "".
		/// </summary>
		public static bool IsYearMonth( string value ) { return ValYearMonth( value, false, "" ).Length > 0; }
		public static bool IsYearMonth( string value, string cultureCode ) { return ValYearMonth( value, false, cultureCode ).Length > 0; }
		public static bool IsYearMonth( string value, bool acceptSerialDates, string cultureCode ) { return ValYearMonth( value, acceptSerialDates, cultureCode ).Length > 0; }
		public static string ValYearMonth( string value ) { return ValYearMonth( value, false, "" ); }
		public static string ValYearMonth( string value, string cultureCode ) { return ValYearMonth( value, false, cultureCode ); }
		public static string ValYearMonth( string value, bool acceptSerialDates, string cultureCode )
		{
			if ( value == null || value.Trim().Length == 0 ) return "";
			string options;
			int period = ValPeriod( value, out options );
			if ( period > 0 && options.Length == 0 && period % 1000 >= 1 && period % 1000 <= 12 ) return ( period / 1000 ).ToString() + "/" + ( period % 1000 ).ToString( "00" );
			if ( !IsDate( value, acceptSerialDates, cultureCode ) ) return "";
			return ValDate( value, acceptSerialDates, cultureCode ).ToString( "yyyy/MM", CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// A time of day such as "10:30", "10:30:15" or "10:30 pm" (a date with a time also
		/// counts). With acceptSerialTimes a fraction of a day such as 0.5 (12:00) is a time too.
		/// </summary>
		public static bool IsTime( string value ) { return IsTime( value, false, "" ); }
		public static bool IsTime( string value, string cultureCode ) { return IsTime( value, false, cultureCode ); }
		public static bool IsTime( string value, bool acceptSerialTimes, string cultureCode )
		{
			TimeSpan time;
			return _TimeOfDay( value, acceptSerialTimes, cultureCode, out time );
		}

		/// <summary>
		/// The time of day as 24 hour "HH:mm:ss", or "HH:mm" without seconds; "" when value is no
		/// time. Serial times (fractions of a day) are read too.
		/// </summary>
		public static string ValTime( string value, bool showSeconds ) { return ValTime( value, showSeconds, "" ); }
		public static string ValTime( string value, bool showSeconds, string cultureCode )
		{
			TimeSpan time;
			if ( !_TimeOfDay( value, true, cultureCode, out time ) ) return "";
			return showSeconds ? string.Format( "{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds ) : string.Format( "{0:00}:{1:00}", time.Hours, time.Minutes );
		}

		private static bool _TimeOfDay( string value, bool acceptSerialTimes, string cultureCode, out TimeSpan time )
		{
			time = System.TimeSpan.Zero;
			if ( value == null ) return false;
			string v = value.Trim();
			if ( v.Length == 0 ) return false;
			double serial;
			if ( double.TryParse( v, NumberStyles.Float, CultureInfo.InvariantCulture, out serial ) )
			{
				if ( !acceptSerialTimes || serial < 0 || serial >= 1 ) return false;
				time = System.TimeSpan.FromSeconds( Math.Round( serial * 86400 ) );
				return true;
			}
			if ( !v.Contains( ":" ) ) return false;
			DateTime dt;
			if ( !DateTime.TryParse( v, _DatePartCulture( cultureCode ), DateTimeStyles.NoCurrentDateDefault, out dt ) ) return false;
			time = dt.TimeOfDay;
			return true;
		}

		#endregion

		#region -- date time comparisons (sorting)

		public static int DateTimCompareTo( object value1, object value2 ) // DateTimeCompareTo (DateTime1, DateTime2) -> i.e. DateTime1 < DateTime2
		{
			return Strings.FormatObject( value1 ).CompareTo( Strings.FormatObject( value2 ) );
		}

		public static int DateTimeCompareTo( object value1, object value2 ) // alias, preferred usage
		{
			return Strings.FormatObject( value1 ).CompareTo( Strings.FormatObject( value2 ) );
		}

		public static int DateTimCompareTo( DateTime value1, DateTime value2 ) // DateTimeCompareTo (DateTime1, DateTime2) -> i.e. DateTime1 < DateTime2
		{
			return Strings.FormatObject( value1 ).CompareTo( Strings.FormatObject( value2 ) );
		}

		public static int DateTimeCompareTo( DateTime value1, DateTime value2 ) // alias, preferred usage
		{
			return Strings.FormatObject( value1 ).CompareTo( Strings.FormatObject( value2 ) );
		}

		public static int DateCompareTo( DateTime value1, DateTime value2 ) // date only
		{
			string s1 = string.Format( "{0:yyyy-MM-dd}", value1 ), s2 = string.Format( "{0:yyyy-MM-dd}", value2 ) ;
			return s1.CompareTo( s2 );
		}
		#endregion

		#endregion

		#region -- converts, hash one-way generators

		public static string SecurityInstanceTDesKeyGet( Guid processID, out string salt )
		{
			string algoSalt = "@" + Strings.CodeGroomForInvalidChars( HashSHA256( processID.ToString() ) );
			string hashkey  = Strings.MidZ( algoSalt, 0, 24 );
			salt = Strings.Right( algoSalt, 8 );

			return hashkey;
		}


		public static byte[] HashGetBytes( string buffer, string encoding )
		{
			if ( string.IsNullOrEmpty( encoding ) )
			{
				return System.Text.Encoding.UTF8.GetBytes( buffer ); // default is UTF-8
			}

			return Strings.EncodingGet( encoding ).GetBytes( buffer );
		}

		public static byte[] HashGetBytes( string buffer, string encoding, byte[] salt )
		{
			if ( salt == null )
			{
				return HashGetBytes( buffer, encoding );
			}

			byte[] data = HashGetBytes( buffer, encoding ), dataSalted = new byte[ data.Length + salt.Length ];

			for ( int i = 0; i < data.Length; i++ )
			{
				dataSalted[ i ] = data[ i ];
			}

			for ( int i = 0; i < salt.Length; i++ )
			{
				dataSalted[ data.Length + i ] = salt[ i ];
			}

			return dataSalted;
		}

		public static string HashSHA256( string buffer )
		{
			return HashSHA256( buffer, false, null, null );
		}

		public static string HashSHA256( string buffer, bool userHex )
		{
			return HashSHA256( buffer, userHex, null, null );
		}
		
		public static string HashSHA256( string buffer, bool userHex, string encoding )
		{
			return HashSHA256( buffer, userHex, encoding, null );
		}
		
		public static string HashSHA256( string buffer, bool userHex, string encoding, byte[] salt )
		{
			byte[] data = HashGetBytes( buffer, encoding, salt );

			#pragma warning disable 0618
			SHA256Managed shaHash = new SHA256Managed();
			byte[] result = shaHash.ComputeHash( data );
			#pragma warning restore 0618

			if ( userHex )
			{
				return BitConverter.ToString( result ).Replace( "-", "" );
			}

			return Convert.ToBase64String( result );
		}

		public static string HashSHA384( string buffer )
		{
			return HashSHA384( buffer, false, null, null );
		}

		public static string HashSHA384( string buffer, bool userHex )
		{
			return HashSHA384( buffer, userHex, null, null );
		}
		
		public static string HashSHA384( string buffer, bool userHex, string encoding )
		{
			return HashSHA384( buffer, userHex, encoding, null );
		}
		
		public static string HashSHA384( string buffer, bool userHex, string encoding, byte[] salt )
		{
			try
			{
				byte[] data = HashGetBytes( buffer, encoding, salt );

				#pragma warning disable 0618
				SHA384Managed shaHash = new SHA384Managed();
				byte[] result = shaHash.ComputeHash( data );
				#pragma warning restore 0618

				if ( userHex )
				{
					return BitConverter.ToString( result ).Replace( "-", "" );
				}

				return Convert.ToBase64String( result );
			}
			catch
			{
				throw;
			}
		}

		public static string HashSHA512( string buffer )
		{
			return HashSHA512( buffer, false, null, null );
		}

		public static string HashSHA512( string buffer, bool userHex )
		{
			return HashSHA512( buffer, userHex, null, null );
		}
		
		public static string HashSHA512( string buffer, bool userHex, string encoding )
		{
			return HashSHA512( buffer, userHex, encoding, null );
		}
		
		public static string HashSHA512( string buffer, bool userHex, string encoding, byte[] salt )
		{
			try
			{
				byte[] data = HashGetBytes( buffer, encoding, salt );

				#pragma warning disable 0618
				SHA512Managed shaHash = new SHA512Managed();
				byte[] result = shaHash.ComputeHash( data );
				#pragma warning restore 0618

				if ( userHex )
				{
					return BitConverter.ToString( result ).Replace( "-", "" );
				}

				return Convert.ToBase64String( result );
			}
			catch
			{
				throw;
			}
		}

		public static string HMACSHA512( string buffer, string privateKey )
		{
			return HMACSHA512( buffer, privateKey, null, null );
		}

		public static string HMACSHA512( string buffer, string privateKey, string encoding )
		{
			return HMACSHA512( buffer, privateKey, encoding, null );
		}

		public static string HMACSHA512( string buffer, string privateKey, string encoding, byte[] salt )
		{
			try
			{
				byte[] data = HashGetBytes( buffer, encoding, salt );
				byte[] key = null;
				try
				{
					key = Convert.FromBase64String( privateKey ); // assume that it is already converted to bytes from base-64
				}
				catch
				{
					key = Encoding.UTF8.GetBytes( privateKey ); // then go with the async password possibility as a seed...
				}

				#pragma warning disable 0618
				using ( HMACSHA512 hmacSHA512 = new HMACSHA512( key ) )
				#pragma warning restore 0618
				{
					return Convert.ToBase64String( hmacSHA512.ComputeHash( data ) );
				}

			}
			catch
			{
				throw;
			}
		}

		public static string HMACSHA384( string buffer, string privateKey )
		{
			return HMACSHA384( buffer, privateKey, null, null );
		}

		public static string HMACSHA384( string buffer, string privateKey, string encoding )
		{
			return HMACSHA384( buffer, privateKey, encoding, null );
		}

		public static string HMACSHA384( string buffer, string privateKey, string encoding, byte[] salt )
		{
			try
			{
				byte[] data = HashGetBytes( buffer, encoding, salt );
				byte[] key = null;
				try
				{
					key = Convert.FromBase64String( privateKey ); // assume that it is already converted to bytes from base-64
				}
				catch
				{
					key = Encoding.UTF8.GetBytes( privateKey ); // then go with the async password possibility as a seed...
				}

				#pragma warning disable 0618
				using ( HMACSHA384 hmacSHA384 = new HMACSHA384( key ) )
				#pragma warning restore 0618
				{
					return Convert.ToBase64String( hmacSHA384.ComputeHash( data ) );
				}

			}
			catch
			{
				throw;
			}
		}

		private static readonly object _guidBasedOnSha256Lock = new object();

		public static Guid GuidBasedOnSeedText( string hashSeed )
		{
			if (hashSeed == null || hashSeed.Length == 0) return Guid.Empty;

			if (_guidBasedOnSha256 == null )
			{
				_guidBasedOnSha256 = new HMACSHA256( Encoding.UTF8.GetBytes( "GUID_SEED_KEY_PLACEHOLDER" ) );
			}

			byte[] hashKey =  System.Text.Encoding.Default.GetBytes( hashSeed );
			lock ( _guidBasedOnSha256Lock )
			{
				return new Guid( _guidBasedOnSha256.ComputeHash( hashKey ).Take( 16 ).ToArray());
			}
		}

		public static string HMACSHA256( string buffer, string privateKey )
		{
			return HMACSHA256( buffer, privateKey, null, null );
		}

		public static string HMACSHA256( string buffer, string privateKey, string encoding )
		{
			return HMACSHA256( buffer, privateKey, encoding, null );
		}

		public static string HMACSHA256( string buffer, string privateKey, string encoding, byte[] salt )
		{
			try
			{
				byte[] data = HashGetBytes( buffer, encoding, salt );
				byte[] key = null;
				try 
				{
					key = Convert.FromBase64String( privateKey ); // assume that it is already converted to bytes from base-64
				}
				catch 
				{
					key = Encoding.UTF8.GetBytes( privateKey ); // then go with the async password possibility as a seed...
				}

				#pragma warning disable 0618
				using ( HMACSHA256 hmacSHA256 = new HMACSHA256( key ) )
				#pragma warning restore 0618
				{
					return Convert.ToBase64String( hmacSHA256.ComputeHash( data ) );
				}

			}
			catch
			{
				throw;
			}
		}

		public static string HMACSHA1( string buffer, string privateKey )
		{
			return HMACSHA1( buffer, privateKey, null, null );
		}

		public static string HMACSHA1( string buffer, string privateKey, string encoding )
		{
			return HMACSHA1( buffer, privateKey, encoding, null );
		}

		public static string HMACSHA1( string buffer, string privateKey, string encoding, byte[] salt )
		{
			try
			{
				byte[] data = HashGetBytes( buffer, encoding, salt );
				byte[] key = null;
				try
				{
					key = Convert.FromBase64String( privateKey ); // assume that it is already converted to bytes from base-64
				}
				catch
				{
					key = Encoding.UTF8.GetBytes( privateKey ); // then go with the async password possibility as a seed...
				}

				#pragma warning disable 0618
				using ( HMACSHA1 hmacSHA1 = new HMACSHA1( key ) )
				#pragma warning restore 0618
				{
					return Convert.ToBase64String( hmacSHA1.ComputeHash( data ) ) ;
				}

			}
			catch
			{
				throw;
			}
		}

		public static string HashHeadless(DateTime utcDateSeed)
		{
            return Strings.CodeGroomForInvalidChars(HashSHA1( utcDateSeed.ToString("yyyy-MM-dd HH")) ).Substring(0,7) ;
		}

		public static string HashSHA1( string buffer )
		{
			return HashSHA1( buffer, false, null, null );
		}

		public static string HashSHA1( string buffer, bool userHex )
		{
			return HashSHA1( buffer, userHex, null, null );
		}
		
		public static string HashSHA1( string buffer, bool userHex, string encoding )
		{
			return HashSHA1( buffer, userHex, encoding, null );
		}
		
		public static string HashSHA1( string buffer, bool userHex, string encoding, byte[] salt )
		{
			try
			{
				byte[] data = HashGetBytes( buffer, encoding, salt );
				SHA1Managed shaHash = new SHA1Managed();
				byte[] result = shaHash.ComputeHash( data );

				if ( userHex )
				{
					return BitConverter.ToString( result ).Replace( "-", "" );
				}

				return Convert.ToBase64String( result );

			}
			catch
			{
				throw;
			}
		}

		public static string HashSHA1CheckFIBS()
		{
			try
			{
				byte[] data = HashGetBytes( "test", "UTF-8", null );
				SHA1Managed shaHash = new SHA1Managed();
				shaHash.ComputeHash( data );

				return "" ; 
			}
			catch ( Exception ex )
			{
				return "There is a Windows configuration issue that is preventing the .NET encryption libraries from working. Jalranex will not function correctly if this is not fixed.\r\n\r\nThis can be usually fixed by enabling FIBS in the Windows Registry and then rebooting.\r\n\\HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\Lsa\\FipsAlgorithmPolicy  (set value to 1)\r\n\r\n" + ex.Message ;
			}
		}

		public static string HashMD5( string buffer )
		{
			return HashMD5( buffer, false, null, null );
		}

		public static string HashMD5( string buffer, bool userHex )
		{
			return HashMD5( buffer, userHex, null, null );
		}
		
		public static string HashMD5( string buffer, bool userHex, string encoding )
		{
			return HashMD5( buffer, userHex, encoding, null );
		}

		public static string HashMD5( string buffer, bool userHex, string encoding, byte[] salt )
		{
			try
			{
				#pragma warning disable 0618
				using ( System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create() )
				#pragma warning restore 0618
				{
					byte[] result = md5Hash.ComputeHash( HashGetBytes( buffer, encoding, salt ) );

					if ( userHex )
					{
						return BitConverter.ToString( result ).Replace( "-", "" ) ;
					}

					return Convert.ToBase64String( result );
				}
			}
			catch
			{
				throw;
			}
		}

		#endregion

		#region -- custom en/de-coders

		public static string HashCustom1( string buffer ) // novelty encrypter, DEMO ONLY as security is very weak for this
		{
			if ( buffer == null || buffer.Length == 0 ) return "" ;

			try
			{
				string version = "V" ;
				string value = buffer ;
				value = version + value ;

				value = Convert.ToBase64String( System.Text.Encoding.ASCII.GetBytes( value ) ) ;

				return value.Select( t => t + 1 ).Aggregate( "", ( current, ich ) => current + (char)ich ).Replace( "[", "a" ).Replace( ":", "A" ).Replace( "{", "0" ).Replace( ">", "#" ).Replace( "+", "*" ) ;
			}
			catch
			{
				return buffer;
			}
		}

		public static string DecryptCustom1( string buffer ) // novelty decrypter, DEMO ONLY as security is very weak for this
		{
			try
			{
				if ( buffer == null || buffer.Length == 0 ) return "";

				string value = buffer.Replace( "a", "[" ).Replace( "A", ":" ).Replace( "0", "{" ).Replace( "#", ">" ).Replace( "*", "+" ); 
				value = value.Select( ch => ch - 1 ).Aggregate( "", ( current, ich ) => current + (char)ich );

				value = Encoding.ASCII.GetString( Convert.FromBase64String( value ) ) ;
				if ( value.Length > 0 )
				{
					string version = value.Substring( 0, 1 );
					value = value.Substring( 1 );
				}

				return value;
			}
			catch
			{
				return "BAD-DATA";
			}
		}

		/// <summary>
		/// Encrypt and create a custom code string
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="catetory"></param>
		/// <returns></returns>
		public static string EncryptCustomUS(Guid guid, int catetory)
		{
			string key = "CAT" + catetory.ToString("000") + "KEY_PLACEHOLDER"; // fixed Key
			return "USI_" + StringToHex(EncryptTripleDES(key, guid.ToString() + ":" + Strings.FormatObject(DateTime.UtcNow)));
		}

		/// <summary>
		/// Reverse the encrypt and decode an item as a guid
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="catetory"></param>
		/// <param name="guid"></param>
		/// <param name="dtstamp"></param>
		/// <returns></returns>
		public static bool DecryptCustomUS(string buffer, int catetory, out Guid guid, out DateTime dtstamp )
		{
			// protection: non-use if any errors occur
			guid = Guid.Empty;
			dtstamp = DateTime.UtcNow;
			if ( buffer == null || !buffer.StartsWith( "USI_" ) )
				return false;

			try
			{
				string key = "CAT" + catetory.ToString("000") + "KEY_PLACEHOLDER"; // fixed Key
				string crypto = HexToString( buffer.Replace( "USI_", "" ) );
				string value2 = DecryptTripleDES(key, crypto);

				// process components of the decrypt string
				int pos = value2.IndexOf( ":" ) ; // first part guid, second part date stamp
				if (pos <= 0) return false ;

				string piece1 = Strings.MidZ(value2, pos + 1, 1000) ; // text portion
				string piece2 = Strings.MidZ(value2, 0, pos ) ; // text portion

				guid = ValGuid( piece2 );
				dtstamp = ValDateTime( piece1 ) ;
				if ( guid == Guid.Empty ) 
					return false; // assume they failed custom validation test if the encryption is corrupted

				return true ;
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
