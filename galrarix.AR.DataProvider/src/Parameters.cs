/*
 * Bridges the ActiveReports parameter collection to an ADO.NET command's own parameter list. Added
 * parameters are turned into provider parameters made by that command. Enumeration walks the
 * command's list, so it yields provider parameter objects, not the Parameter instances passed in.
 */
using System.Data.OleDb;
using System.Data;
using System.Collections;


namespace galrarix.AR.DataProvider
{
	public class Parameters : GrapeCity.ActiveReports.Extensibility.Data.IDataParameterCollection, IEnumerable
	{
		private IDbCommand _cmd;

		public Parameters(IDbCommand command)
		{
			this._cmd = command;
		}

		#region IDataParameterCollection Members

		public int Add(GrapeCity.ActiveReports.Extensibility.Data.IDataParameter parameter)
		{
			// Expects a Parameter, such as one from Command.CreateParameter, since only its name
			// and value are read.
			galrarix.AR.DataProvider.Parameter p = parameter as galrarix.AR.DataProvider.Parameter;


			IDbDataParameter param = this._cmd.CreateParameter();
			param.ParameterName = p.ParameterName;
			param.Value = p.Value;

			// Returns the index given by the command's list, e.g. 0 for the first parameter added
			// to an empty list.
			return this._cmd.Parameters.Add(param);
		}

		public IEnumerator GetEnumerator()
		{
			return this._cmd.Parameters.GetEnumerator();
		}

		#endregion
	}
}
