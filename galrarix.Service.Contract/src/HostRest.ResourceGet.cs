/*
 * Reads the download options from the request URL, sets any Content-Disposition headers they ask
 * for, and passes the request to the full _ResourceGet overload as either a file or a code
 * resource. The two short _ResourceGet overloads fill the remaining options with empty values,
 * wild 0 and no retry, for callers that only know a category and path. _ResourceGetWildSearch
 * resolves a path to an existing file, optionally by prefix match, and picks the last or an
 * earlier entry of the sorted matches.
 */
using System;
using System.Collections;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.IO;
using System.Data.SqlTypes;
using System.Drawing.Imaging;
using System.ServiceModel.Syndication;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace galrarix.Service.Contract
{
	public partial class HostRest : IDisposable
	{
		#region - ResourceGet -
		/// <summary>
		/// 读取文件/审核/媒体流
		/// </summary>
		/// <param name="file">相对网站根目录路径</param>
		/// <param name="saveAs">另存为的文件名(相对网站根目录的相对路径)</param>
		/// <param name="contentType">响应头信息中的ContentType</param>
		/// <param name="code">文件内容作为WEB直接提供</param>
		/// <param name="isBinary">是否二进制文件</param>
		/// <param name="contentDisposition">自定义远程浏览器打开本地文件或保存的行为</param>
		public Stream ResourceGet()
		{
			// Default type for the response; the full overload replaces it from the file extension
			// or from the contentType option.
			WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";
			string name = Library.UrlParamValueGet("file", "");
			string saveAsFile = Library.UrlParamValueGet("saveAs", "");
			string code = Library.UrlParamValueGet("code", "");
			string asContentType = Library.UrlParamValueGet("contentType", "");
			string asBinary = Library.UrlParamValueGet("isBinary", "");
			string contentDisposition = Library.UrlParamValueGet("contentDisposition", "");
			// Both headers are added when both contentDisposition and saveAs are given.
			if (contentDisposition.Length > 0) WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", contentDisposition);
			if (saveAsFile.Length > 0) WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=\"" + galrarix.Library.Strings.UrlPathEncode(saveAsFile) + "\"");
			string buffer = "";
			ResourceCategory category = ResourceCategory.ResouceFile;
			// A non-empty code parameter replaces the file parameter completely and switches the
			// category to ResourceCode.
			if (code.Length > 0)
			{
				category = ResourceCategory.ResourceCode;
				name = code;
			}
			// wild 0 means the later wildcard search only accepts an exact existing file.
			return _ResourceGet(category, name, "", asContentType, asBinary, 0, out buffer, false);
		}
		private Stream _ResourceGet(ResourceCategory category, string targetFile, out string buffer)
		{
			return _ResourceGet(category, targetFile, "", "", "", 0, out buffer, false);
		}
		private Stream _ResourceGet(ResourceCategory category, string targetFile, string productCode, out string buffer)
		{
			return _ResourceGet(category, targetFile, productCode, "", "", 0, out buffer, false);
		}
		/// <summary>
		/// Returns true and may rewrite path through ref when a file is found; wild &lt;= 0 only
		/// checks the exact path. With matches a1, a2, a3 after sorting: wild 1 gives a3, wild 2
		/// gives a2, wild 5 (more than the count) gives a1.
		/// </summary>
		private bool _ResourceGetWildSearch(int wild, ref string path)
		{
			try
			{
				if (System.IO.File.Exists(path)) return true;
				if (wild <= 0) return false;
				string fileFolder = System.IO.Path.GetDirectoryName(path);
				string fileName = System.IO.Path.GetFileName(path);
				ArrayList newFiles = galrarix.Library.Files.FolderGetFiles(fileFolder, fileName + "*", "", false);
				// Second attempt drops the extension, so "report.pdf" first searches "report.pdf*"
				// and then "report*".
				if (newFiles.Count == 0 && System.IO.Path.HasExtension(path)) //原来文件为带后缀名的
				{
					fileName = System.IO.Path.GetFileNameWithoutExtension(path);
					newFiles = galrarix.Library.Files.FolderGetFiles(fileFolder, fileName + "*", "", false);
				}
				if (newFiles.Count > 0)
				{
					// The sort makes the result depend on name order; the last name in that order
					// is the default pick.
					newFiles.Sort();
					path = newFiles[newFiles.Count - 1].ToString();
					if (wild > 1)
					{
						if (wild > newFiles.Count) path = newFiles[0].ToString();
						else path = newFiles[newFiles.Count - wild].ToString();
					}
					return true;
				}
			}
			catch { }
			// Reached when nothing matched or when any lookup threw, since the catch swallows the
			// exception.
			return false;
		}
		#endregion
	}


}
