using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace galrarix.Library.oAuth
{
	/// <summary>
	/// OAuth 1.0a request signing (RFC 5849) for the "oAuth1" authentication of the UrlRequest and
	/// oAuthHeader commands (Misc). The service type names the signature method: "RSA-SHA1" (also
	/// taken whenever a certificate is given), "PLAINTEXT", else HMAC-SHA1.
	/// </summary>
	public static class oAuth1
	{
		public static string Request(string serviceType, string url, string verb, string contentType, string consumerKey, string consumerSecret, X509Certificate2 cert)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = verb;
			if (contentType.Length > 0)
				request.ContentType = contentType;
			request.Headers[HttpRequestHeader.Authorization] = RequestHeader(serviceType, url, verb, contentType, consumerKey, consumerSecret, "", "", cert);
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				return reader.ReadToEnd();
		}

		/// <summary>
		/// Returns the value of the Authorization header ("OAuth oauth_consumer_key=..., oauth_signature=...")
		/// for the request; token and tokenSecret may be empty (two-legged).
		/// </summary>
		public static string RequestHeader(string serviceType, string url, string verb, string contentType, string consumerKey, string consumerSecret, string token, string tokenSecret, X509Certificate2 cert)
		{
			string method = "HMAC-SHA1";
			if (cert != null || (serviceType ?? "").IndexOf("RSA", StringComparison.OrdinalIgnoreCase) >= 0)
				method = "RSA-SHA1";
			else if ((serviceType ?? "").Equals("PLAINTEXT", StringComparison.OrdinalIgnoreCase))
				method = "PLAINTEXT";

			SortedDictionary<string, string> oauth = new SortedDictionary<string, string>(StringComparer.Ordinal);
			oauth["oauth_consumer_key"] = consumerKey;
			oauth["oauth_nonce"] = Guid.NewGuid().ToString("N");
			oauth["oauth_signature_method"] = method;
			oauth["oauth_timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
			oauth["oauth_version"] = "1.0";
			if (!string.IsNullOrEmpty(token))
				oauth["oauth_token"] = token;

			string signingKey = Encode(consumerSecret) + "&" + Encode(tokenSecret ?? "");
			string signature;
			if (method == "PLAINTEXT")
				signature = signingKey;
			else
			{
				byte[] baseString = Encoding.ASCII.GetBytes(SignatureBase(verb, url, oauth));
				if (method == "RSA-SHA1")
				{
					if (cert == null || !cert.HasPrivateKey)
						throw new ArgumentException("oAuth1 RSA-SHA1 needs a certificate with a private key");
					signature = Convert.ToBase64String(cert.GetRSAPrivateKey().SignData(baseString, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
				}
				else
					using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(signingKey)))
						signature = Convert.ToBase64String(hmac.ComputeHash(baseString));
			}
			oauth["oauth_signature"] = signature;
			return "OAuth " + string.Join(", ", oauth.Select(p => p.Key + "=\"" + Encode(p.Value) + "\""));
		}

		/// <summary>
		/// Method, base URL (no query, default port dropped) and the sorted oauth and query
		/// parameters, each part percent-encoded and joined by "&amp;".
		/// </summary>
		private static string SignatureBase(string verb, string url, IDictionary<string, string> oauth)
		{
			Uri uri = new Uri(url);
			List<KeyValuePair<string, string>> parameters = oauth.Select(p => new KeyValuePair<string, string>(Encode(p.Key), Encode(p.Value))).ToList();
			foreach (string pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int pos = pair.IndexOf('=');
				string name = pos < 0 ? pair : pair.Substring(0, pos);
				string value = pos < 0 ? "" : pair.Substring(pos + 1);
				parameters.Add(new KeyValuePair<string, string>(Encode(Uri.UnescapeDataString(name.Replace('+', ' '))), Encode(Uri.UnescapeDataString(value.Replace('+', ' ')))));
			}
			string normalized = string.Join("&", parameters.OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
			string baseUrl = uri.Scheme.ToLowerInvariant() + "://" + uri.Host.ToLowerInvariant() + (uri.IsDefaultPort ? "" : ":" + uri.Port) + uri.AbsolutePath;
			return verb.ToUpperInvariant() + "&" + Encode(baseUrl) + "&" + Encode(normalized);
		}

		/// <summary>RFC 3986 percent-encoding: only A-Z a-z 0-9 - . _ ~ stay as they are.</summary>
		public static string Encode(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
			{
				if ((b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9') || b == '-' || b == '.' || b == '_' || b == '~')
					sb.Append((char)b);
				else
					sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
