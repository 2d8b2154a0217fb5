using GrapeCity.ActiveReports.Configuration;

namespace galrarix.AR.Library {
	// **********************************************************************
	/// <summary>
	/// The page-report configuration of Render, ReportViewer and DesignerForm: the "Jalranex" data
	/// provider of a report's data source is served by the data provider factory of
	/// galrarix.AR.DataProvider (012), which reads from the engine.
	/// </summary>
	public class PrivateConfig : IConfigurationProvider {
		public DataProviderInfo[] GetDataProviders() {
			return new DataProviderInfo[] { new DataProviderInfo("Jalranex", "galrarix.AR.DataProvider.Factory, galrarix.AR.DataProvider") };
		}
	}
}
