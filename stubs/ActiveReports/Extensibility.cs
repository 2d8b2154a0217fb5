// Stand-in for the ActiveReports data-extension contract that galrarix.AR.DataProvider implements: a data provider
// factory hands the page-report engine connections and commands, and the engine reads data set rows through the
// command's reader (FieldCount, GetName, GetOrdinal, GetValue, Read). Written from 012's implementations.
using System;
using System.Collections;
using System.Collections.Specialized;

namespace GrapeCity.ActiveReports.Extensibility
{
	/// <summary>A configurable extension; LocalizedName is the name the designer shows.</summary>
	public interface IExtension
	{
		string LocalizedName { get; }
		void SetConfiguration(NameValueCollection configurationSettings);
	}
}

namespace GrapeCity.ActiveReports.Extensibility.Data
{
	public enum CommandType { Text, StoredProcedure, TableDirect }

	public enum CommandBehavior { Default, SchemaOnly, SingleResult, SingleRow }

	/// <summary>Creates the connections and commands of one data provider.</summary>
	public abstract class DataProviderFactory
	{
		public abstract IDbCommand CreateCommand();
		public abstract IDbConnection CreateConnection();
	}

	public interface IDataProviderService { }

	public interface IDbTransaction { }

	public interface IDbConnection
	{
		string ConnectionString { get; set; }
		int ConnectionTimeout { get; }
		IDataProviderService DataProviderService { get; set; }
		void Open();
		void Close();
		IDbCommand CreateCommand();
		IDbTransaction BeginTransaction();
	}

	/// <summary>Credentials the engine passes from the data source to the connection.</summary>
	public interface IDbConnectionExtension
	{
		string Impersonate { set; }
		bool IntegratedSecurity { get; set; }
		string UserName { set; }
		string Password { set; }
	}

	public interface IDataParameter
	{
		string ParameterName { get; set; }
		object Value { get; set; }
	}

	public interface IDataParameterCollection : IEnumerable
	{
		int Add(IDataParameter parameter);
	}

	public interface IDbCommand
	{
		string CommandText { get; set; }
		int CommandTimeout { get; set; }
		CommandType CommandType { get; set; }
		IDataParameterCollection Parameters { get; }
		IDbTransaction Transaction { get; set; }
		void Cancel();
		IDataParameter CreateParameter();
		IDataReader ExecuteReader();
		IDataReader ExecuteReader(CommandBehavior behavior);
		string GenerateRewrittenCommandText();
	}

	public interface IDataRecord
	{
		IDataReader GetData(int fieldIndex);
	}

	public interface IDataReader : IDisposable
	{
		int FieldCount { get; }
		Type GetFieldType(int fieldIndex);
		string GetName(int fieldIndex);
		int GetOrdinal(string fieldName);
		object GetValue(int fieldIndex);
		bool Read();
	}
}

namespace GrapeCity.ActiveReports.Extensibility.Rendering
{
	/// <summary>Settings of a rendering extension as name/value pairs.</summary>
	public interface ISettings
	{
		NameValueCollection GetSettings();
	}

	/// <summary>Writes a page document through a stream provider.</summary>
	public interface IRenderingExtension
	{
		void Render(GrapeCity.ActiveReports.Document.PageDocument document, GrapeCity.ActiveReports.Rendering.IO.StreamProvider streamProvider, NameValueCollection settings);
	}
}
