/*
 * Holds a parameter name and value until Parameters.Add copies both into a provider parameter.
 */
using System.Data.OleDb;
using GrapeCity.ActiveReports.Extensibility.Data;


namespace galrarix.AR.DataProvider
{
	internal class Parameter : IDataParameter
	{
		#region Implementation of IDataParameter
		public string ParameterName { get; set; }

		public object Value { get; set; }
		#endregion
	}
}
