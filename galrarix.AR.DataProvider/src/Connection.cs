/*
 * Adapts a galrarix data-provider connection to the ActiveReports connection interfaces. The
 * parameterless constructor picks the underlying connection: one built from Factory.context when
 * that is set, otherwise a default connection; the other constructor wraps a given one. Open,
 * Close, the connection string and the timeout forward to it. Commands are created through it and
 * wrapped in Command, and credentials set by the host are stored locally and copied into a
 * connection-string builder.
 */
using System;
using System.Data.OleDb;
using System.Collections.Specialized;
using GrapeCity.ActiveReports.Extensibility;
using GrapeCity.ActiveReports.Extensibility.Data;
using galrarix.DataProvider.Core;

namespace galrarix.AR.DataProvider
{
	public class Connection : GrapeCity.ActiveReports.Extensibility.Data.IDbConnectionExtension, GrapeCity.ActiveReports.Extensibility.Data.IDbConnection, IDisposable, GrapeCity.ActiveReports.Extensibility.IExtension
	{
		/// <summary>
		/// Public so that Command's Connection setter can hand this object to a wrapped ADO.NET
		/// command.
		/// </summary>
		public System.Data.IDbConnection _conn;
		private string _Impersonate;
		private bool _integratedSecurity;
		private string _username;
		private string _password;

		#region constructors
		public Connection(galrarix.DataProvider.Core.Connection connection)
		{
			this._conn = connection;
		}

		public Connection()
		{
			// Factory.context is checked on every construction, so the kind of connection built
			// depends on its value at that moment.
			if(galrarix.DataProvider.Core.Factory.context != null)
			{
				this._conn = new galrarix.DataProvider.Core.Connection(galrarix.DataProvider.Core.Factory.context);
			}
			else
			{
				//agregar la conexion por defecto
				this._conn = new galrarix.DataProvider.Connection();
			}					
		}
		#endregion

		#region member variables
		/// <summary>
		/// Field initializers run before either constructor body, so both constructors start with
		/// an empty builder and an empty settings collection.
		/// </summary>
		private ConnectionStringBuilder _connBuilder = new ConnectionStringBuilder();
		private NameValueCollection _configurationSettings = new NameValueCollection();
		#endregion
		#region GrapeCity.ActiveReports.Extensibility.Data.IDbConnectionExtension Implementation
		string IDbConnectionExtension.Impersonate
		{						
			set 
			{
			  _Impersonate = value;
			}
		}

		bool IDbConnectionExtension.IntegratedSecurity
		{						
			get 
			{
				return _integratedSecurity;
			}
			set 
			{
				_integratedSecurity = value;
			}
		}

		string IDbConnectionExtension.Password
		{
			set 
			{
				_password = value;
				// The password is kept in two places, the private field and the builder; UserName
				// below does the same with the builder's userid.
				_connBuilder.Password = value;
			}
		}

		string IDbConnectionExtension.UserName
		{
			set 
			{
				_username = value;
				_connBuilder.userid = value;
			}
		}

		#endregion

		#region GrapeCity.ActiveReports.Extensibility.Data.IDbConnection interface
		void IDbConnection.Close()
		{
			this._conn.Close();
		}

		string IDbConnection.ConnectionString
		{
			get
			{
				return this._conn.ConnectionString;
			}
			set
			{
				this._conn.ConnectionString = value;
			}
		}

		int IDbConnection.ConnectionTimeout
		{
			get {  return this._conn.ConnectionTimeout; }
		}

		IDbCommand IDbConnection.CreateCommand()
		{
			return new galrarix.AR.DataProvider.Command(this._conn.CreateCommand()); 
		}

		/// <summary>
		/// Gives the same result as the explicit CreateCommand without a cast to the interface;
		/// each call yields a new Command on a new underlying command.
		/// </summary>
		public IDbCommand CreateCommand()
		{
			return new Command(this._conn.CreateCommand());
		}

		void IDbConnection.Open()
		{
			this._conn.Open();
		}


		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			// nothing to dispose
		}

		#endregion

		#region IExtension Members

		string IExtension.LocalizedName
		{
			get
			{
				return "Jalranex Data Provider";
			}
		}
		private GrapeCity.ActiveReports.Extensibility.Data.IDataProviderService _service;

		IDataProviderService IDbConnection.DataProviderService 
		{ 
			get 
			{ 
				return this._service; 
			} 
			set 
			{ 
				this._service = value; 
			} 
		}

		void IExtension.SetConfiguration(NameValueCollection configurationSettings)
		{
			// Replaces the collection rather than merging, so settings from an earlier call are
			// dropped.
			this._configurationSettings = configurationSettings;
		}

		#endregion

		IDbTransaction IDbConnection.BeginTransaction()
		{
			// Hosts must not request transactions; every call throws.
			throw new NotSupportedException();
		}
	}
}
