namespace galrarix.SellarenlisedQuery.Settings
{

	/// <summary>
	/// Data types for sellarenlised query settings; as a short-backed enum, the position of each
	/// member is its stored value.
	/// </summary>
	public enum DataType : short
	{
		String,
		Integer,
		Decimal,
		Boolean,
		Date,
		DateTime,
		ServerName,
		Folder,
		FileName,
		DataSourceName
	}
	
}
