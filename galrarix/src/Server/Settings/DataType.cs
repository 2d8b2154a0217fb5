namespace galrarix.Server.Settings
{
	/// <summary>
	/// Settings data types, with the same members and order as the sellarenlised query list.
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
