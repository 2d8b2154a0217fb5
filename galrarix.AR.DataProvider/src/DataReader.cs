/*
 * Wraps a reader produced by Command.ExecuteReader so ActiveReports can consume it. Index and name
 * lookups follow the rules of the wrapped reader.
 */
using System;
using System.Data.Common;
using GrapeCity.ActiveReports.Extensibility.Data;


namespace galrarix.AR.DataProvider
{
	/// <summary>
	/// Forwards field metadata, values and row reads to the wrapped reader.
	/// </summary>
	public class DataReader : GrapeCity.ActiveReports.Extensibility.Data.IDataReader, IDataRecord, IDisposable
	{
		/// <summary>
		/// Owned by this wrapper: Dispose disposes it, so it must not be reused after the
		/// DataReader is disposed.
		/// </summary>
		private System.Data.Common.DbDataReader _datareader;

		public DataReader(System.Data.Common.DbDataReader datareader)
		{
			this._datareader = datareader;
		}

		#region IDataReader Members
		public int FieldCount
		{
			get
			{
				return this._datareader.FieldCount;
			}
		}

		public Type GetFieldType(int fieldIndex)
		{
			return  this._datareader.GetFieldType(fieldIndex);
		}

		public string GetName(int fieldIndex)
		{
			return _datareader.GetName(fieldIndex);
		}

		public int GetOrdinal(string fieldName)
		{
			return _datareader.GetOrdinal(fieldName);
		}

		public object GetValue(int fieldIndex)
		{
			return _datareader.GetValue(fieldIndex);
		}

		/// <summary>
		/// Advances the wrapped reader; GetValue then reads from the row it moved to.
		/// </summary>
		public bool Read()
		{
			return _datareader.Read();
		}

		public void Dispose()
		{
			_datareader.Dispose();
		}
		
		#endregion

		#region IDataRecord Members


		public IDataReader GetData(int fieldIndex)
		{
			// Nested readers are not offered: every index yields null.
			return null;
		}

		#endregion
	}
}
