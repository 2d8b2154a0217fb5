/*
 * Spherical-earth helpers built on the nested GeoPoint class, whose fields hold degrees except
 * when DegreesToRadians repurposes them for radians. CalcBearingWithLine finds the initial
 * great-circle bearing between two points. CalcPointWithPointBearingDistance moves a point along a
 * bearing by kilometres. The line and rectangle builders chain those two calls and emit
 * Leaflet-style "[ { lat:…,lng:… }, … ]" text. ConvertLatLongJsonToPoint parses that kind of text,
 * or Leaflet bounds text, back into a point. No state is shared, so calls need no particular
 * order.
 */
using System;

namespace galrarix.Library.Geo
{
	public class LatLngUtil
	{
		//static
		public static double ConvertMetersToGeoDecimal(double meters)
		{
			// A single flat factor that ignores latitude; for example, 1000 m gives 0.00915150005.
			return meters * 9.15150005e-06;
		}

		//static
		public static GeoPoint ConvertLatLongJsonToPoint(string geoJson, int index)
		{
			// Null, empty, out-of-range and unparseable input all return (0,0), so callers cannot
			// tell a failure from a real point at the origin.
			if (geoJson == null)
				return new GeoPoint(0, 0);

			geoJson = geoJson.Trim();
			// The bounds test runs on the raw text before any braces are added, and matches
			// "north:" anywhere in it.
			bool isBounds = geoJson.Contains("north:"); //is in the format {north:#,south:#,east:#,west:#} for leaflet bounds values.

			if (geoJson.Length == 0)
				return new GeoPoint(0, 0);

			// Text that does not start with "[" is treated as one object, so a bare "lat:1,lng:2"
			// is wrapped as "{lat:1,lng:2}".
			if (!geoJson.StartsWith("["))
			{
				if (!geoJson.StartsWith("{"))
					geoJson = "{" + geoJson;

				if (!geoJson.EndsWith("}"))
					geoJson = geoJson + "}";
			}

			string getResult;
			string strStart;

			if (isBounds)
			{
				double north = 0d;
				double south = 0d;
				double east = 0d;
				double west = 0d;

				// Splitting on '}' gives one segment per object plus a trailing segment after the
				// last brace.
				string[] positions = geoJson.Split(new[] { '}' }); //Split into pairs of positions

				// Each bounds object yields two points, so indexes 0 and 1 read object 0, and
				// indexes 2 and 3 read object 1.
				int aryPos = index / 2;

				if (aryPos > positions.Length - 1)
					return new GeoPoint(0, 0);

				if (positions[aryPos].Length == 0)
					return new GeoPoint(0, 0);

				// The appended comma gives the last key a closing delimiter; keys that are not
				// found stay 0.
				positions[aryPos] = positions[aryPos] + ",";

				if (Strings.FindBlock("north:", ",", ref positions[aryPos], out getResult, out strStart) == true)
					north = Data.ValDouble(strStart);

				if (Strings.FindBlock("south:", ",", ref positions[aryPos], out getResult, out strStart) == true)
					south = Data.ValDouble(strStart);

				if (Strings.FindBlock("east:", ",", ref positions[aryPos], out getResult, out strStart) == true)
					east = Data.ValDouble(strStart);

				if (Strings.FindBlock("west:", ",", ref positions[aryPos], out getResult, out strStart) == true)
					west = Data.ValDouble(strStart);

				//if even then get north and east
				if (index % 2 == 0)
				{
					return new GeoPoint(north, east);
				}
				else
				{
					// If odd then get south and west
					return new GeoPoint(south, west);
				}
			}

			//Use this format to get an exact position on a list of positions
			string[] pos2 = geoJson.Split(new[] { '}' }); //Split into pairs of positions

			// Here the index selects an object directly rather than half an object.
			if (index > pos2.Length - 1)
				return new GeoPoint(0, 0);

			if (pos2[index].Length == 0)
				return new GeoPoint(0, 0);

			// 0th is {lat:#,lng:#
			string[] pos3 = pos2[index].Split(new[] { ',' });

			if (pos3.Length == 1)
				return new GeoPoint(0, 0);

			// Objects after the first keep the separating comma, so ",{lat:3,lng:4" splits to "",
			// "{lat:3", "lng:4" and the values sit one slot later.
			if (pos3.Length == 3 && pos3[0].Length == 0)
			{
				pos3[0] = pos3[1].Replace("[", "").Replace("{", "").Replace("lat:", "");
				pos3[1] = pos3[2].Replace("]", "").Replace("}", "").Replace("lng:", "");
			}
			else
			{
				// The first object, such as "[{lat:1,lng:2", splits to "[{lat:1" and "lng:2";
				// brackets and keys are stripped before parsing.
				pos3[0] = pos3[0].Replace("[", "").Replace("{", "").Replace("lat:", "");
				pos3[1] = pos3[1].Replace("]", "").Replace("}", "").Replace("lng:", "");
			}

			return new GeoPoint(Data.ValDouble(pos3[0]), Data.ValDouble(pos3[1]));
		}

		//static
		public static double CalcBearingWithLine(GeoPoint startPoint, GeoPoint endPoint)
		{
			// Math trigonometry needs radians; the inputs are reassigned to new points, so the
			// caller's objects are unchanged.
			startPoint = DegreesToRadians(startPoint);
			endPoint = DegreesToRadians(endPoint);

			var dLon = endPoint.longitude - startPoint.longitude;
			var y = Math.Sin(dLon) * Math.Cos(endPoint.latitude);
			// Forward-azimuth formula; Atan2 returns -π..π, which becomes -180..180 degrees.
			var x = Math.Cos(startPoint.latitude) * Math.Sin(endPoint.latitude) - Math.Sin(startPoint.latitude) * Math.Cos(endPoint.latitude) * Math.Cos(dLon);

			// Example: -90 degrees becomes (−90+360)%360 = 270.
			return ConvertDegToBearing(ConvertRadToDeg(Math.Atan2(y, x)));
		}

		//static
		public static GeoPoint CalcPointWithLineDistance(GeoPoint startPoint, GeoPoint endPoint, double distanceKilometres)
		{
			// The result lies along the initial bearing from startPoint, so the distance can run
			// past endPoint.
			double bearing = CalcBearingWithLine(startPoint, endPoint);

			return CalcPointWithPointBearingDistance(startPoint, bearing, distanceKilometres);
		}

		/// <summary>
		/// Returns a polyline string to be used with leaflet js.
		/// </summary>
		/// <param name="startPoint"></param>
		/// <param name="endPoint"></param>
		/// <param name="distKmStart"></param>
		/// <param name="lengthKm"></param>
		/// <returns></returns>
		//static
		public static string CalcLineWithLineDistanceLength(LatLngUtil.GeoPoint startPoint, LatLngUtil.GeoPoint endPoint, double distKmStart, double lengthKm)
		{
			double bearing1 = CalcBearingWithLine(startPoint, endPoint);
			LatLngUtil.GeoPoint point1 = CalcPointWithPointBearingDistance(startPoint, bearing1, distKmStart);
			// The bearing computed at startPoint is reused at point1 rather than recomputed there.
			LatLngUtil.GeoPoint point2 = CalcPointWithPointBearingDistance(point1, bearing1, lengthKm); //Line length

			return "[ { lat:" + Data.Format(point1.latitude) + ",lng:" + Data.Format(point1.longitude) + "}, { lat:" + Data.Format(point2.latitude) + ",lng:" + Data.Format(point2.longitude) + "} ]";

		}

		/// <summary>
		/// Returns a polygon string to be used with leaflet js.
		/// </summary>
		/// <param name="startPoint"></param>
		/// <param name="endPoint"></param>
		/// <param name="distKmStart"></param>
		/// <param name="lengthKm"></param>
		/// <param name="widthKm"></param>
		/// <returns></returns>
		//static
		public static string CalcRectangleWithLineDistanceLengthWidth(LatLngUtil.GeoPoint startPoint, LatLngUtil.GeoPoint endPoint, double distKmStart, double lengthKm, double widthKm,  int mode)
		{
			double bearing1 = CalcBearingWithLine(startPoint, endPoint);
			LatLngUtil.GeoPoint point1 = CalcPointWithPointBearingDistance(startPoint, bearing1, distKmStart);
			LatLngUtil.GeoPoint point2 = CalcPointWithPointBearingDistance(point1, bearing1, lengthKm); //Line length
			// Adding 90 gives the clockwise perpendicular, so point2a and point3a lie a width to
			// the right of the point1→point2 segment; values over 360 work because the trig
			// functions are periodic.
			LatLngUtil.GeoPoint point2a = CalcPointWithPointBearingDistance(point1, bearing1 + 90, widthKm); //1st Side at right angle to line lengthKm forward by one width
			LatLngUtil.GeoPoint point3a = CalcPointWithPointBearingDistance(point2, bearing1 + 90, widthKm);

			// Mode 1 gives point1, point2, point3a; mode 2 gives point2a, point1, point2; mode 3
			// gives only the far side; any other mode gives a closed ring ending back at point1.
			if (mode == 1)
			{
				return "[ { lat:" + Data.Format(point1.latitude) + ",lng:" + Data.Format(point1.longitude) + "}, { lat:" + Data.Format(point2.latitude) + ",lng:" + Data.Format(point2.longitude) + "}, { lat:" + Data.Format(point3a.latitude) + ",lng:" + Data.Format(point3a.longitude) + "}]";
			}
			if (mode == 2)
			{
				return "[ { lat:" + Data.Format(point2a.latitude) + ",lng:" + Data.Format(point2a.longitude) + "}, { lat:" + Data.Format(point1.latitude) + ",lng:" + Data.Format(point1.longitude) + "}, { lat:" + Data.Format(point2.latitude) + ",lng:" + Data.Format(point2.longitude) + "}]"; ;
			}
			if (mode == 3)
			{
				return "[ { lat:" + Data.Format(point2a.latitude) + ",lng:" + Data.Format(point2a.longitude) + "}, { lat:" + Data.Format(point3a.latitude) + ",lng:" + Data.Format(point3a.longitude) + "}]"; ;
			}
			return "[ { lat:" + Data.Format(point1.latitude) + ",lng:" + Data.Format(point1.longitude) + "}, { lat:" + Data.Format(point2.latitude) + ",lng:" + Data.Format(point2.longitude) + "}, { lat:" + Data.Format(point3a.latitude) + ",lng:" + Data.Format(point3a.longitude) + "}, { lat:" + Data.Format(point2a.latitude) + ",lng:" + Data.Format(point2a.longitude) + "} ,{ lat:" + Data.Format(point1.latitude) + ",lng:" + Data.Format(point1.longitude) + "} ]";
		}

		//static
		public static GeoPoint CalcPointWithPointBearingDistance(GeoPoint startPoint, double initialBearingDegrees, double distanceKilometres)
		{
			// Returns the caller's own instance, so mutating the result also mutates startPoint.
			if (distanceKilometres == 0)
			{
				return startPoint;
			}

			var initialBearingRadians = DegreesToRadians(initialBearingDegrees);

			const double RadiusEarthKilometres = 6371.01;

			// Angular distance in radians on a sphere of this mean radius.
			var distRatio = distanceKilometres / RadiusEarthKilometres;
			var distRatioSine = Math.Sin(distRatio);
			var distRatioCosine = Math.Cos(distRatio);

			var startLatRad = DegreesToRadians(startPoint.latitude);
			var startLonRad = DegreesToRadians(startPoint.longitude);

			var startLatCos = Math.Cos(startLatRad);
			var startLatSin = Math.Sin(startLatRad);

			// Example: start (0,0), bearing 90, 111.19 km gives distRatio ≈ 0.01745 rad (1°);
			// endLat = asin(0) = 0 and endLon = atan2(sin 1°, cos 1°) = 1°, so the result is
			// (0,1).
			var endLatRads = Math.Asin((startLatSin * distRatioCosine) + (startLatCos * distRatioSine * Math.Cos(initialBearingRadians)));

			var endLonRads = startLonRad + Math.Atan2(
					Math.Sin(initialBearingRadians) * distRatioSine * startLatCos,
					distRatioCosine - startLatSin * Math.Sin(endLatRads));

			// Longitude is not wrapped, so results can pass ±180.
			return new GeoPoint() { latitude = RadiansToDegrees(endLatRads), longitude = RadiansToDegrees(endLonRads) };
		}

		//not in use yet.
		private void FindPrintPoints(GeoPoint source, double distance, int m)
		{
			GeoPoint targetPosPoint = new GeoPoint();
			GeoPoint targetNegPoint = new GeoPoint();

			if (m == 0)
			{ // On latitude line
				targetPosPoint.latitude = source.latitude + distance; targetPosPoint.longitude = source.longitude;
				targetNegPoint.latitude = source.latitude - distance; targetNegPoint.longitude = source.longitude;
			}

			else if (m == int.MaxValue)
			{ // On longitude line
				targetPosPoint.latitude = source.latitude; targetPosPoint.longitude = source.longitude + distance;
				targetNegPoint.latitude = source.latitude; targetNegPoint.longitude = source.longitude - distance;
			}
			else
			{ // On neither
				double deltalat = distance / Math.Sqrt(1d + m * m);
				double deltalng = (double)m * deltalat;

				targetPosPoint.latitude = source.latitude + deltalat; targetPosPoint.longitude = source.longitude + deltalng;
				targetNegPoint.latitude = source.latitude - deltalat; targetNegPoint.longitude = source.longitude - deltalng;
			}

		}

		//static
		public static double ConvertRadToDeg(double radians)
		{
			return radians * (180.0 / Math.PI);
		}

		//static
		public static double ConvertDegToBearing(double deg)
		{
			// Maps values in (-360, 360) into [0, 360); C# % keeps the dividend's sign, so -400
			// gives -40.
			return (deg + 360) % 360;
		}

		//static
		public static double ConvertDegToRad(double degrees)
		{
			return ((Math.PI / 180) * degrees);
		}

		/// <summary>
		/// Converts from degrees to radians.
		/// </summary>
		//static
		public static GeoPoint DegreesToRadians(GeoPoint point)
		{
			return new GeoPoint(point.latitude * (Math.PI / 180),point.longitude * (Math.PI / 180));
		}
		
		/// <summary>
		/// Converts from degrees to radians.
		/// </summary>
		//static
		public static double DegreesToRadians(double degrees)
		{
			return degrees * (Math.PI / 180);
		}

		/// <summary>
		/// Converts from radians to degrees.
		/// </summary>
		//static
		public static double RadiansToDegrees(double radians)
		{
			return radians * (180.0 / Math.PI);
		}
		/// <summary>
		/// Fields are public and mutable, and they hold whatever unit the producer used.
		/// </summary>
		public class GeoPoint
		{
			public double latitude;
			public double longitude;

			public GeoPoint()
			{
			}

			public GeoPoint(double lat, double lng)
			{
				latitude = lat;
				longitude = lng;
			}
			public override string ToString()
			{
				// Formats through Strings.FormatObject, whereas the polyline builders use
				// Data.Format.
				return "{ lat:" + Strings.FormatObject(latitude) + ", lng:" + Strings.FormatObject(longitude) + " }";
			}
		};

	}
}
