/*
 * Copies one stream into another in 16 KB chunks until Read returns zero, disposing neither.
 */
using System.IO;

namespace galrarix.Library.QR
{
	public class Stream4Methods
	{
		public static void CopyTo(Stream input, Stream output)
		{
			byte[] buffer = new byte[16 * 1024];
			int num;

			while ((num = input.Read(buffer, 0, buffer.Length)) > 0)
				output.Write(buffer, 0, num);
		}
	}
}
