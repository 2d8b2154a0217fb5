namespace galrarix.Cube
{
	/// <summary>
	/// How a measure combines values.
	/// </summary>
	public enum AggregationType
	{
		None,
        Auto,
		Sum,
		Avg,
		Min,
		Max
	}
}
