namespace galrarix.Library.Geo.OS
{
	public class RefEll
	{
		public double maj;
		public double min;
		public double ecc;

		public RefEll(double major, double minor)
		{
			maj = major;
			min = minor;
			// Holds (a²-b²)/a², the eccentricity squared. Major 2 and minor 1 give 0.75. A zero
			// major divides by zero.
			ecc = ((major * major) - (minor * minor)) / (major * major);
		}
	}

	/// <summary>
	///  Representing a geodetic point in lat/lon coordinates.
	/// </summary>
	public class LatLon
	{

		/// <summary>
		/// Geodetic latitude in decimal degrees, >0 for northern hemisphere, <0 for southern
		/// </summary>
		public double Latitude;

		/// <summary>
		/// Geodetic longitude in decimal degrees, >0 for eastern hemisphere, <0 for western
		/// </summary>
		public double Longitude;

		/// <summary>
		/// Create LatLon and default lat/lon to 0.
		/// </summary>
		public LatLon()
		{
			Latitude = 0.0;
			Longitude = 0.0;
		}

		/// <summary>
		/// Create LatLon with specified lat/lon.
		/// </summary>
		public LatLon(double lat, double lon)
		{
			Latitude = lat;
			Longitude = lon;
		}
	}
}
