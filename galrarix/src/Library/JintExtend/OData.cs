using System;

namespace galrarix.Library.JintExtend
{
	/// <summary>
	/// Javascript Business Class for Open Data Services Support
	/// </summary>
	public class OData
	{
		#region "Private Variables"
		
		private Sys_Context context;

		#endregion

		#region "Constructor"

		/// <summary>
		/// Business Class Constructor
		/// </summary>
		/// <param name="context"></param>
		public OData(Sys_Context context)
		{
			this.context = context;
		}

		#endregion

		/// <summary>
		/// Open Data Get Json Value for fixed section in json Odata servers responses 
		/// </summary>
		/// <param name="json">Json response source</param>
		/// <param name="tag">requested tag text in the json data</param>
		/// <returns>Content</returns>
		public string JsonTagGet(string json, string tag)
		{
			if (tag == null || tag.Length == 0)
			{
				return "";
			}

			if (json == null || json.Length == 0 || json.Length <= tag.Length)
			{
				return "";
			}

			string xFrom;
			string xTo;

			string jsonSearch = tag;
			if (!jsonSearch.Contains("\"") && !jsonSearch.StartsWith("\""))
			{
				jsonSearch = "\"" + jsonSearch + "\"";
			}

			jsonSearch += ": \"";

			if (Strings.FindBlock(jsonSearch, "\"", ref json, out xFrom, out xTo))
			{
				return xTo;
			}

			//couldn't find tag, lets try again with standard JSON format
			if (json.Contains(tag))
			{
				jsonSearch = jsonSearch.Replace(": ", ":");
				if (Strings.FindBlock(jsonSearch, "\"", ref json, out xFrom, out xTo))
				{
					return xTo;
				}
			}

			return "";
		}

		/// <summary>
		/// Open Data Get Json NextLink for fixed section in json Odata servers nextLink
		/// </summary>
		/// <param name="json">Json response source</param>
		/// <returns>Content</returns>
		public string JsonNextLink(string json)
		{
			return JsonTagGet(json, "@odata.nextLink");
		}

		/// <summary>
		/// Open Data Get Json Context for fixed section in json Odata servers context
		/// </summary>
		/// <param name="json">Json response source</param>
		/// <returns>Content</returns>
		public string JsonContext(string json)
		{
			return JsonTagGet(json, "@odata.context");
		}

		/// <summary>
		/// Open Data Get Json Edit Link for fixed section in json Odata servers edit link
		/// </summary>
		/// <param name="json">Json response source</param>
		/// <returns>Content</returns>
		public string JsonEditLink(string json)
		{
			return JsonTagGet(json, "@odata.editLink");
		}

		/// <summary>
		/// Open Data Get Json ETag for fixed section in json Odata servers ETag
		/// </summary>
		/// <param name="json">Json response source</param>
		/// <returns>Content</returns>
		public string JsonETag(string json)
		{
			return JsonTagGet(json, "@odata.etag");
		}

		/// <summary>
		/// Open Data Get Json Id for fixed section in json Odata servers Id
		/// </summary>
		/// <param name="json">Json response source</param>
		/// <returns>Content</returns>
		public string JsonId(string json)
		{
			return JsonTagGet(json, "@odata.id");
		}
	}
}
