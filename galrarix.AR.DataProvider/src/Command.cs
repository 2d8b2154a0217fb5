/*
 * Adapts an ADO.NET command to the ActiveReports command interface by forwarding text, timeout,
 * cancel and execution to the wrapped System.Data command. Command type and behavior values are
 * translated by a switch in each direction. Readers come back wrapped in DataReader. The
 * Parameters wrapper built in the constructor writes straight into the wrapped command's own list,
 * so both see the same parameters.
 */
using System;
using System.Data;
using System.Data.OleDb;
using GrapeCity.ActiveReports.Extensibility.Data;
using galrarix.DataProvider.Core;


namespace galrarix.AR.DataProvider
{
	public sealed class Command : GrapeCity.ActiveReports.Extensibility.Data.IDbCommand, IDisposable
	{
		/// <summary>
		/// The ADO.NET command that every member forwards to; it is set once in the constructor and
		/// never replaced.
		/// </summary>
		private System.Data.IDbCommand _cmd;
		private GrapeCity.ActiveReports.Extensibility.Data.IDbTransaction _transaction;
		private GrapeCity.ActiveReports.Extensibility.Data.IDataParameterCollection _parameters;

		public Command(System.Data.IDbCommand pCommand)
		{
			this._cmd = pCommand;
			// Built once against the same command, so parameters added through Parameters land in
			// the wrapped command's list before execution.
			this._parameters = new Parameters(this._cmd);
		}

		public void Cancel()
		{
			this._cmd.Cancel();
		}

		public string CommandText
		{
			get
			{
				return this._cmd.CommandText; 
			}
			set
			{
				this._cmd.CommandText = value;
			}
		}

		public int CommandTimeout
		{
			get
			{
				return this._cmd.CommandTimeout;
			}
			set
			{
				this._cmd.CommandTimeout = value;
			}
		}

		public GrapeCity.ActiveReports.Extensibility.Data.CommandType CommandType
		{
			get
			{
				// Maps ADO.NET values to ActiveReports values one for one; any value outside the
				// three named cases reads back as Text.
				switch (this._cmd.CommandType)
				{
					case System.Data.CommandType.StoredProcedure:
						return GrapeCity.ActiveReports.Extensibility.Data.CommandType.StoredProcedure;
					case System.Data.CommandType.TableDirect:
						return GrapeCity.ActiveReports.Extensibility.Data.CommandType.TableDirect;
					case System.Data.CommandType.Text:
						return GrapeCity.ActiveReports.Extensibility.Data.CommandType.Text;
					default:
						return GrapeCity.ActiveReports.Extensibility.Data.CommandType.Text;
				}
			}
			set
			{
				// Reverse mapping; an unrecognised ActiveReports value is stored as Text, so
				// setting and then reading back yields one of the three named types.
				switch (value)
				{
					case GrapeCity.ActiveReports.Extensibility.Data.CommandType.StoredProcedure:
						this._cmd.CommandType = System.Data.CommandType.StoredProcedure;
						break;
					case GrapeCity.ActiveReports.Extensibility.Data.CommandType.TableDirect:
						this._cmd.CommandType = System.Data.CommandType.TableDirect;
						break;
					case GrapeCity.ActiveReports.Extensibility.Data.CommandType.Text:
						this._cmd.CommandType = System.Data.CommandType.Text;
						break;
					default:
						this._cmd.CommandType = System.Data.CommandType.Text;
						break;
				}
			}
		}

		public Connection Connection
		{
			get
			{
				// Each read builds a new wrapper: when Factory.context is set, it wraps the
				// command's own connection, cast with as; otherwise it returns a fresh default
				// Connection.
				if (galrarix.DataProvider.Core.Factory.context != null)
				{
					return new Connection(this._cmd.Connection as galrarix.DataProvider.Core.Connection);
				}
				else
				{
					return new Connection();
				}
			}
			set
			{
				// Stores the wrapper's public _conn, so the wrapped command then runs on that
				// connection's underlying object.
				this._cmd.Connection = value._conn;
			}
		}

		public GrapeCity.ActiveReports.Extensibility.Data.IDataParameter CreateParameter()
		{
			// The new parameter is not attached to this command; it takes effect only when passed
			// to Parameters.Add, which copies its name and value.
			return new Parameter();
		}

		public GrapeCity.ActiveReports.Extensibility.Data.IDataReader ExecuteReader(GrapeCity.ActiveReports.Extensibility.Data.CommandBehavior behavior)
		{
			// Starts at Default, so any behavior other than SchemaOnly, SingleResult and SingleRow
			// runs as a plain read.
			System.Data.CommandBehavior mybehavior = System.Data.CommandBehavior.Default;
			switch (behavior)
			{
				case GrapeCity.ActiveReports.Extensibility.Data.CommandBehavior.SchemaOnly:
					mybehavior = System.Data.CommandBehavior.SchemaOnly;
					break;
				case GrapeCity.ActiveReports.Extensibility.Data.CommandBehavior.SingleResult:
					mybehavior = System.Data.CommandBehavior.SingleResult;
					break;
				case GrapeCity.ActiveReports.Extensibility.Data.CommandBehavior.SingleRow:
					mybehavior = System.Data.CommandBehavior.SingleRow;
					break;
			}
			// The returned DataReader takes over the reader, and its Dispose disposes it.
			return new DataReader(this._cmd.ExecuteReader(mybehavior) as System.Data.Common.DbDataReader);
		}

		public GrapeCity.ActiveReports.Extensibility.Data.IDataReader ExecuteReader()
		{
			return new DataReader(this._cmd.ExecuteReader() as System.Data.Common.DbDataReader);
		}

		public string GenerateRewrittenCommandText()
		{
			// nothing special here
			this._cmd.Prepare();
			// Prepare runs on the wrapped command first; the returned text is the command object's
			// ToString, not CommandText.
			return this._cmd.ToString();
		}

		public GrapeCity.ActiveReports.Extensibility.Data.IDataParameterCollection Parameters
		{
			get
			{
				return this._parameters;
			}
		}

		public GrapeCity.ActiveReports.Extensibility.Data.IDbTransaction Transaction
		{
			get
			{
				return this._transaction;
			}
			set
			{
				this._transaction = value;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{

		}

		#endregion
	}

}
