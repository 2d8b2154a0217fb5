/*
 * Converts RDLX page-report text into PDF, Word, Excel, TIFF and HTML output with the
 * ActiveReports exporters, and then edits the exported HTML. Each Convert method parses the RDLX
 * string into a PageReport that uses PrivateConfig as its configuration provider. It then applies
 * the public _option fields as security, format and metadata settings and writes the result to a
 * file path. The MemoryStream variants read that file back into memory. The _option fields are
 * read at export time and are never reset, so callers set them before calling a Convert method.
 * RenderHtmlCustom is an IOutputHtml handler that writes each HTML export part to a randomly named
 * file in the temp folder and returns that file's name.
 */
using System;
using System.Globalization;
using System.Text;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using GrapeCity.ActiveReports.Export.Word.Section;
using GrapeCity.ActiveReports.Export.Excel.Section;
using GrapeCity.ActiveReports.Export.Pdf;
using GrapeCity.ActiveReports.Export.Excel;
using GrapeCity.ActiveReports.Export.Word;
using GrapeCity.ActiveReports.Extensibility;
using GrapeCity.ActiveReports.Rendering.IO;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Configuration;
using galrarix.Library;
using System.Web;
using System.Drawing;
using GrapeCity.ActiveReports.Export.Html;

namespace galrarix.AR.Library {
	// **********************************************************************
	/// <summary>
	/// RenderReports
	/// </summary>
	public class Render {

		/// <summary>
		/// Writes a PDF to fileName, applying document metadata, an optional user password and edit
		/// or print restrictions taken from the _option fields.
		/// </summary>
		public void ConvertToPdfAsFile(string rdlx, string title, string author, string subject, string keywords, string fileName) {
			// Any existing output file is removed first. A failed delete, such as a locked file or
			// missing rights, is swallowed, so the export below is what decides whether the path
			// can be written.
			try {
				if (File.Exists(fileName))
					File.Delete(fileName);
			}
			catch {
				// intentional
			}
			GrapeCity.ActiveReports.PageReport report = new GrapeCity.ActiveReports.PageReport(new StringReader(rdlx));
			// Every converter in this class sets the same PrivateConfig provider, so all output
			// formats render the report with one configuration.
			report.ConfigurationProvider = new PrivateConfig();
			PdfExport pdf = new PdfExport();

			pdf.Options.Application = "Jalranex";
			pdf.Options.Title = title;
			pdf.Options.Author = author;
			pdf.Options.Subject = subject;
			// The PDF keyword field gets the keywords with any leading <<...>> block removed by
			// KeywordsTagGet, so that block never reaches the document properties.
			pdf.Options.Keywords = KeywordsTagGet(keywords);
			// The raw keywords, including any <<...>> block, are kept in _keywords only when
			// nothing is stored yet. A later ConvertToPdfAsMemoryStream call on the same instance
			// then reuses them.
			if (!string.IsNullOrEmpty(keywords) && _keywords.Length == 0) {
				_keywords = keywords;
			}
			// set the last for secure
			if (_optionPassword.Trim().Length > 0) {
				// A non-blank _optionPassword turns on encryption with that user password, while a
				// blank or whitespace-only value leaves the PDF unencrypted. A null value would
				// throw at the Trim call above.
				pdf.Security.UserPassword = _optionPassword;
				pdf.Security.Encrypt = true;
			}
			// Permissions are set only when edit or print is denied, so with both allowed the
			// exporter keeps its own defaults. For example, allowEdit=false and allowPrint=true
			// gives ops = AllowPrint only, which withholds copy, modify and annotation rights.
			if (!_optionAllowEdit || !_optionAllowPrint) {
				PdfPermissions ops = PdfPermissions.None;
				ops = PdfPermissions.None;
				if (_optionAllowEdit) {
					ops = ops | PdfPermissions.AllowCopy | PdfPermissions.AllowModify | PdfPermissions.AllowModifyAnnotations;
				}
				if (_optionAllowPrint) {
					ops = ops | PdfPermissions.AllowPrint;
				}
				pdf.Security.Permissions = ops;
			}
			// Reading report.Document here runs the report, and the exporter writes the rendered
			// pages to fileName.
			pdf.Export(report.Document, fileName);
		}

		// ******************************************************************
		public MemoryStream ConvertToPdfAsMemoryStream(string rdlx, string title, string author, string subject, string tempFileName, bool doMemoryStream = true) {
			// Works like ConvertToPdfAsFile but also exports bookmarks and takes its keywords from
			// the _keywords field, not from a parameter. It returns a stream holding the written
			// bytes, or null when doMemoryStream is false.
			try {
				if (File.Exists(tempFileName))
					File.Delete(tempFileName);
			}
			catch {
				// intentional
			}
			GrapeCity.ActiveReports.PageReport report = new GrapeCity.ActiveReports.PageReport(new StringReader(rdlx));
			report.ConfigurationProvider = new PrivateConfig();
			PdfExport pdf = new PdfExport();

			pdf.Options.Application = "Jalranex";
			pdf.Options.Title = title;
			pdf.Options.Author = author;
			pdf.Options.Subject = subject;
			// Only the _keywords field is used here, so keywords show up only if the caller set it
			// or an earlier ConvertToPdfAsFile call on this instance stored them.
			pdf.Options.Keywords = KeywordsTagGet(_keywords);
			pdf.ExportBookmarks = true;
			// set the last for secure
			if (_optionPassword.Trim().Length > 0) {
				pdf.Security.UserPassword = _optionPassword;
				pdf.Security.Encrypt = true;
			}
			if (!_optionAllowEdit || !_optionAllowPrint) {
				PdfPermissions ops = PdfPermissions.None;
				ops = PdfPermissions.None;
				if (_optionAllowEdit) {
					ops = ops | PdfPermissions.AllowCopy | PdfPermissions.AllowModify | PdfPermissions.AllowModifyAnnotations;
				}
				if (_optionAllowPrint) {
					ops = ops | PdfPermissions.AllowPrint;
				}
				pdf.Security.Permissions = ops;
			}
			pdf.Export(report.Document, tempFileName);
			// The temp file stays on disk either way, and the returned stream holds a full
			// in-memory copy of its bytes.
			if (doMemoryStream)
				return new MemoryStream(File.ReadAllBytes(tempFileName));
			else
				return null;
		}
		/// <summary>
		/// Shared by the PDF, Word and Excel exports, where an empty value means no password is
		/// applied.
		/// </summary>
		public string _optionPassword = "";
		/// <summary>
		/// When false, PDF gets no modify or copy permissions, while Word and Excel only get
		/// ReadOnlyRecommended.
		/// </summary>
		public bool _optionAllowEdit = true;
		/// <summary>
		/// When false, the PDF permission set omits AllowPrint. The Word and Excel exports do not
		/// read this flag.
		/// </summary>
		public bool _optionAllowPrint = true;

		/// <summary>
		/// Returns the input with a leading &lt;&lt;...&gt;&gt; block removed. Null or empty input
		/// gives an empty string. Text that does not start with "&lt;&lt;", or where
		/// Strings.FindBlock finds no block, is returned unchanged.
		/// </summary>
		public string KeywordsTagGet(string buf) {
			if (string.IsNullOrEmpty(buf)) {
				return "";
			}
			string r = buf;
			string block;
			string inner;
			if (r.StartsWith("<<") && Strings.FindBlock("<<", ">>", ref r, out block, out inner)) {
				return r.Replace(block, "");
			}
			return r;
		}
		/// <summary>
		/// Builds a readable info text from keywords. The block's inner text comes first, then the
		/// rest of the string with each ';' turned into a line break. The result is passed to
		/// Strings.AlignValuePairs with the given separators and a width of 30.
		/// </summary>
		public string KeywordsAsInfoGet(string buf) {
			if (string.IsNullOrEmpty(buf)) {
				return "";
			}
			string r = buf;
			string block;
			string inner;
			if (r.StartsWith("<<") && Strings.FindBlock("<<", ">>", ref r, out block, out inner)) {
				return Strings.AlignValuePairs(inner + "\r\n" + r.Replace(block, "").Replace(";", "\r\n"), ": ", ":", 30);
			}
			return r;
		}


		/// <summary>
		/// Used only by the old .xls export, where it sets whether grid lines are displayed.
		/// </summary>
		public bool _optionShowGrid = true;
		public bool _optionAutoHeight = true;
		/// <summary>
		/// This flag is ORed with the multiSheet argument in the .xls path. The .xlsx path reads
		/// only the argument.
		/// </summary>
		public bool _optionMultipleSheets = false;
		/// <summary>
		/// When true, an ".xls" target name is rewritten to ".xlsx" before export, and the page
		/// renderer is used instead of XlsExport.
		/// </summary>
		public bool _optionUseXlsx = true;
		public bool _optionUseDocx = true;
		public string _optionSheetName = "";
		public string _optionCompanyName = "";
		/// <summary>
		/// Only the exact values "2007", "2010" and "2013" change the Word compatibility level. Any
		/// other value keeps Word2007.
		/// </summary>
		public string _optionCompatibility = "";
		/// <summary>
		/// An empty value or one containing "OOXML" selects OOXML, and exactly "HTML" (any case)
		/// selects Html. A ".doc" target reaches the page renderer only when this value contains
		/// "HTML" in upper case.
		/// </summary>
		public string _optionWordFormat = "";

		/// <summary>
		/// Raw keywords, including any &lt;&lt;...&gt;&gt; block, kept between PDF exports on this
		/// instance.
		/// </summary>
		public string _keywords = "";

		/// <summary>
		/// Repeats the .doc to .docx rename done inside ConvertToWordAsFile so it reads the path
		/// that was actually written. For example, "C:\t\r.doc" with _optionUseDocx true is read
		/// back from "C:\t\r.docx".
		/// </summary>
		public MemoryStream ConvertToWordAsMemoryStream(string rdlx, string title, string author, string tempFileName) {
			ConvertToWordAsFile(rdlx, title, author, tempFileName);
			if (_optionUseDocx && tempFileName.ToLower().EndsWith(".doc")) {
				tempFileName = tempFileName.Replace(".doc", ".docx");
			}
			return (new MemoryStream(File.ReadAllBytes(tempFileName)));
		}
		public void ConvertToWordAsFile(string rdlx, string title, string author, string tempFileName) {
			GrapeCity.ActiveReports.PageReport r1 = new GrapeCity.ActiveReports.PageReport(new System.IO.StringReader(rdlx));
			r1.ConfigurationProvider = new PrivateConfig();
			// docx is default these days
			if (_optionUseDocx && tempFileName.ToLower().EndsWith(".doc")) {
				// The rename happens before the delete below, so the file removed is the one about
				// to be written, not the original ".doc" name.
				tempFileName = tempFileName.Replace(".doc", ".docx");
			}
			try {
				if (File.Exists(tempFileName))
					File.Delete(tempFileName);
			}
			catch {
				// intentional
			}
			// method 2 to use consistent methods
			if (tempFileName.ToLower().EndsWith(".docx") || (tempFileName.ToLower().EndsWith(".doc") && _optionWordFormat.Contains("HTML"))) {
				// Render the report as a Word document.
				GrapeCity.ActiveReports.Document.PageDocument pd = new GrapeCity.ActiveReports.Document.PageDocument(r1);

				// Reached for ".docx", or for ".doc" when _optionWordFormat contains "HTML". Every
				// other extension goes to RtfExport in the else branch.
				var wordRenderingExtenstionSettings = new GrapeCity.ActiveReports.Export.Word.Page.Settings();
				// For example, "HTML" gives Html output, while "HTML,OOXML" contains "OOXML" and
				// so gives OOXML, because that test comes first.
				if (_optionWordFormat.Length == 0 || _optionWordFormat.Contains("OOXML")) {
					wordRenderingExtenstionSettings.FileFormat = GrapeCity.ActiveReports.Export.Word.Page.FileFormat.OOXML;
				}
				else if (_optionWordFormat.Equals("HTML", StringComparison.OrdinalIgnoreCase)) {
					wordRenderingExtenstionSettings.FileFormat = GrapeCity.ActiveReports.Export.Word.Page.FileFormat.Html;
				}
				else {
					wordRenderingExtenstionSettings.FileFormat = GrapeCity.ActiveReports.Export.Word.Page.FileFormat.OOXML;
				}
				wordRenderingExtenstionSettings.Generator = "Jalranex";

				var renderer = new GrapeCity.ActiveReports.Export.Word.Page.WordRenderingExtension();
				// The output is built from the target's directory and its name without the
				// extension. tempFileName therefore needs a directory part, because an empty
				// directory name cannot build a DirectoryInfo. OverwriteOutputFile lets an
				// existing file be replaced.
				var streamProvider = new FileStreamProvider(new DirectoryInfo(Path.GetDirectoryName(tempFileName)), Path.GetFileNameWithoutExtension(tempFileName));
				streamProvider.OverwriteOutputFile = true;
				// Word2007 is set first as the default, so an empty or unrecognised
				// _optionCompatibility still leaves a defined level.
				wordRenderingExtenstionSettings.DocumentCompatibilityVersion = GrapeCity.ActiveReports.Export.Word.Page.DocumentCompatibilityVersion.Word2007;
				if (_optionCompatibility.Length > 0) {
					if (_optionCompatibility.Equals("2007")) {
						wordRenderingExtenstionSettings.DocumentCompatibilityVersion = GrapeCity.ActiveReports.Export.Word.Page.DocumentCompatibilityVersion.Word2007;
					}
					else if (_optionCompatibility.Equals("2010")) {
						wordRenderingExtenstionSettings.DocumentCompatibilityVersion = GrapeCity.ActiveReports.Export.Word.Page.DocumentCompatibilityVersion.Word2010;
					}
					else if (_optionCompatibility.Equals("2013")) {
						wordRenderingExtenstionSettings.DocumentCompatibilityVersion = GrapeCity.ActiveReports.Export.Word.Page.DocumentCompatibilityVersion.Word2013;
					}
				}
				wordRenderingExtenstionSettings.CompanyName = _optionCompanyName;
				// An empty author is replaced by the fixed application name. A null author would
				// throw at the Length check.
				if (author.Length == 0) {
					author = "Jalranex";
				}
				wordRenderingExtenstionSettings.Author = author;
				wordRenderingExtenstionSettings.Title = title;
				// Denying edit only marks the document read-only recommended, and _optionPassword
				// is applied separately as the document password.
				if (!_optionAllowEdit) {
					wordRenderingExtenstionSettings.SecuritySettings.ReadOnlyRecommended = true;
				}
				if (_optionPassword.Length > 0) {
					wordRenderingExtenstionSettings.SecuritySettings.Password = _optionPassword;
				}
				pd.Render(renderer, streamProvider, wordRenderingExtenstionSettings);
			}
			else {
				// Fallback for plain ".doc" and any other extension: an RTF export with shapes
				// enabled, written to tempFileName exactly as given.
				var wordExport = new GrapeCity.ActiveReports.Export.Word.Section.RtfExport() {
					EnableShapes = true
				};

				wordExport.Export(r1.Document, tempFileName);
			}
		}
		/// <summary>
		/// Repeats the .xls to .xlsx rename from ConvertToExcelAsFile so the read matches the
		/// written file. For example, "out.xls" with _optionUseXlsx true is read from "out.xlsx".
		/// </summary>
		public MemoryStream ConvertToExcelAsMemoryStream(string rdlx, string title, string author, bool multiSheet, string tempFileName) {
			ConvertToExcelAsFile(rdlx, title, author, multiSheet, tempFileName);
			if (_optionUseXlsx && tempFileName.ToLower().EndsWith(".xls")) {
				tempFileName = tempFileName.Replace(".xls", ".xlsx");
			}
			return (new MemoryStream(File.ReadAllBytes(tempFileName)));
		}
		public void ConvertToExcelAsFile(string rdlx, string title, string author, bool multiSheet, string tempFileName) {
			GrapeCity.ActiveReports.PageReport r1 = new GrapeCity.ActiveReports.PageReport(new System.IO.StringReader(rdlx));
			r1.ConfigurationProvider = new PrivateConfig();
			// xlsx is default these days
			if (_optionUseXlsx && tempFileName.ToLower().EndsWith(".xls")) {
				tempFileName = tempFileName.Replace(".xls", ".xlsx");
			}
			try {
				if (File.Exists(tempFileName)) {
					File.Delete(tempFileName);
				}
			}
			catch {
				// intentional
			}
			// method 2 to use consistent methods
			if (tempFileName.ToLower().EndsWith(".xlsx")) {
				// Render the report as an Excel document.
				GrapeCity.ActiveReports.Document.PageDocument pd = new GrapeCity.ActiveReports.Document.PageDocument(r1);

				// The .xlsx path takes the extension's settings as a name/value collection, fills
				// it in, applies it back, and renders the page document with it.
				var excelRenderingExtension = new GrapeCity.ActiveReports.Export.Excel.Page.ExcelRenderingExtension();
				var extensionSettings = new GrapeCity.ActiveReports.Export.Excel.Page.ExcelRenderingExtensionSettings();
				extensionSettings.FileFormat = GrapeCity.ActiveReports.Export.Excel.Page.FileFormat.Xlsx;
				NameValueCollection exportSettings = extensionSettings.GetSettings();
				if (author.Length == 0) {
					author = "Jalranex";
				}
				exportSettings.Set("Author", author);
				exportSettings.Set("Title", title);
				exportSettings.Set("Company", _optionCompanyName);
				// Only the multiSheet argument is used here. _optionMultipleSheets affects just
				// the .xls path below.
				exportSettings.Set("MultiSheet", multiSheet.ToString());
				var streamProvider = new FileStreamProvider(new DirectoryInfo(Path.GetDirectoryName(tempFileName)), Path.GetFileNameWithoutExtension(tempFileName));
				streamProvider.OverwriteOutputFile = true;
				// As in Word, denying edit only sets ReadOnlyRecommended. A password and a sheet
				// name are added only when they are non-empty.
				if (!_optionAllowEdit) {
					exportSettings.Set("ReadOnlyRecommended", "True");
				}
				if (_optionPassword.Length > 0) {
					exportSettings.Set("Password", _optionPassword);
				}
				if (_optionSheetName.Length > 0) {
					exportSettings.Set("SheetName", _optionSheetName);
				}
				extensionSettings.ApplySettings(exportSettings);
				pd.Render(excelRenderingExtension, streamProvider, exportSettings);
			}
			else {
				// xls old style
				XlsExport excel = new XlsExport();
				excel.MultiSheet = multiSheet;
				excel.AutoRowHeight = _optionAutoHeight;
				excel.DisplayGridLines = this._optionShowGrid;
				// Either the argument or _optionMultipleSheets turns on multi-sheet output for the
				// old-style export.
				excel.MultiSheet = _optionMultipleSheets | multiSheet;
				excel.UseCellMerging = true;
				// Reached only for non-".xlsx" targets, which are written in the binary Xls97Plus
				// format with merged cells.
				excel.FileFormat = GrapeCity.ActiveReports.Export.Excel.Section.FileFormat.Xls97Plus;
				if (!_optionAllowEdit) {
					excel.Security.ReadOnlyRecommended = true;
				}
				if (_optionPassword.Length > 0) {
					excel.Security.Password = _optionPassword;
				}
				if (_optionSheetName.Length > 0) {
					excel.SheetName = _optionSheetName;
				}
				excel.Export(r1.Document, tempFileName);
			}
		}
		/// <summary>
		/// Exports the report as TIFF to tempFileName and returns its bytes. Unlike the other
		/// converters, it does not delete an existing file first.
		/// </summary>
		public MemoryStream ConvertToImageAsMemoryStream(string rdlx, string tempFileName) {
			GrapeCity.ActiveReports.PageReport r1 = new GrapeCity.ActiveReports.PageReport(new System.IO.StringReader(rdlx));
			r1.ConfigurationProvider = new PrivateConfig();
			var imageExport = new GrapeCity.ActiveReports.Export.Image.Tiff.Section.TiffExport();
			imageExport.Export(r1.Document, tempFileName);
			return (new MemoryStream(File.ReadAllBytes(tempFileName)));
		}
		/// <summary>
		/// Same TIFF export as above, leaving only the file on disk.
		/// </summary>
		public void ConvertToImageAsFile(string rdlx, string tempFileName) {
			GrapeCity.ActiveReports.PageReport r1 = new GrapeCity.ActiveReports.PageReport(new System.IO.StringReader(rdlx));
			r1.ConfigurationProvider = new PrivateConfig();
			var imageExport = new GrapeCity.ActiveReports.Export.Image.Tiff.Section.TiffExport();
			imageExport.Export(r1.Document, tempFileName);
		}
		/// <summary>
		/// Reads exported HTML from rootFolder\fileName and edits it in several steps. It injects a
		/// header, footer and background colour, repoints image sources, expands encoded anchors,
		/// adds a body onload handler and script or style links, then optionally saves the result.
		/// It returns the final text.
		/// </summary>
		public string ConvertToHtmlFile(string rootFolder, string fileName, string backColor, string headerSection, string footerSection, bool cachedFileSoUpdate) {
			// exists since if not they would not have got here (but could have been deleted in the meantime)
			string text = File.ReadAllText(rootFolder + "\\" + fileName);
			bool fileUpdated = false;
			// Failures in the header, footer and colour edits are swallowed, and the text keeps
			// whatever edits had already succeeded.
			try {
				if (headerSection.Trim().Length > 0) {
					// add header section info
					string block, inner;
					// The header goes directly after the opening body tag found between "<body "
					// and ">", so it appears at the top of the body content.
					if (Strings.FindBlock("<body ", ">", ref text, out block, out inner)) {
						text = Strings.ReplaceFirst(text, block, block + "\r\n" + headerSection);
					}
				}
				if (footerSection.Trim().Length > 0) {
					// add footer section info
					text = Strings.ReplaceLast(text, ("</body>"), footerSection + "\r\n</body>");
				}
				// bgcolor is added to the first "<body " occurrence. This runs after the header
				// step, which matches that same tag.
				if (backColor.Length > 0) {
					// replace body color
					text = Strings.ReplaceFirst(text, "<body ", "<body " + ("bgcolor='" + backColor + "' "));
				}
			}
			catch {
				// intentional
			}
			// Image references are matched as src=" followed by the first four characters of
			// fileName. For the default "SLxx.html", the tag is src="SLxx, and every match is
			// repointed through ../ResourceGet/?file=_publishDir<group>\SLxx.
			string tag = "src=\"" + Strings.MidZ(fileName, 0, 4);
			if (text.Contains(tag)) {
				// The group is the part of rootFolder after "\Publish\" with backslashes removed.
				// For example, "D:\web\Publish\ab\cd" gives "abcd".
				int start = rootFolder.IndexOf("\\Publish\\");
				string fileGroup = Strings.MidZ(rootFolder, start + "\\Publish\\".Length, 1000).Replace("\\", "");
				fileUpdated = true;
				// remove the guid of the image
				text = text.Replace(tag, "src=\"../ResourceGet/?file=" + ("_publishDir" + fileGroup + "\\" + Strings.MidZ(fileName, 0, 4)));
			}
			if (text.Contains("<a href=\"")) {
				// Each pass rewrites the first anchor whose href begins with an HTML-encoded "<".
				// The pass count is capped at 10000, and a match at position 0 also ends the loop.
				for (int ii = 0; ii < 10000; ii++) {
					// because we want to permit both ' and ", use " first
					int start1 = text.IndexOf("<a href=\"&lt;");
					if (start1 <= 0)
						break;
					int end1 = text.IndexOf("</a>", start1);
					if (start1 <= 0)
						break;
					// found spans the whole anchor, from "<a href=\"&lt;" through the closing
					// "</a>".
					string found = Strings.MidZ(text, start1, ((end1) - start1) + ("</a>".Length));
					string fnd;
					string inner;
					inner = Strings.MidZ(found, ("<a href=\"&lt;").Length, 100000);
					// inner is reset to the text between the first pair of double quotes in found,
					// which is the encoded href value. If no such block is found, the loop stops.
					if (!Strings.FindBlock("\"", "\"", ref found, out fnd, out inner))
						break;
					fileUpdated = true;
					// fix up formatting
					inner = HttpUtility.HtmlDecode(inner);
					inner = HttpUtility.UrlDecode(inner);
					if (inner.Trim().StartsWith("<iframe") && !inner.Contains("</iframe")) {
						inner = inner + "</iframe>";
					}
					// now replace "<a href=" with "<a HREF="
					text = text.Replace(found, inner.Replace("<a href=", "<a HREF="));
				}
				// Any remaining lower-case anchors are made to open in a new window.
				if (text.Contains("<a href=\"")) {
					text = text.Replace("<a href=\"", "<a target=\"_blank\" href=\"");
				}
			}
			// the onload="\" makes sure that iframe stops
			text = Strings.ReplaceFirst(text, "<body ", "<body " + (" onload=\"Javascript: try { var x = window.parent.document.getElementById('reportArea');if( x.className =='iframeLoading' ) x.className =''; } catch(err) {} \" "));
			// not the best piggybacking in but seems ok
			if (text.Contains("YAHOO.")) {
				// When the page uses the YAHOO. script namespace, stylesheet and script links are
				// inserted before the first </head>, and the body gets the yui-skin-sam class.
				string header = "<link rel='stylesheet' type='text/css' href='../Resources/yui/build/fonts/fonts-min.css' />\r\n<link rel='stylesheet' type='text/css' href='../Resources/yui/build/datatable/assets/skins/sam/datatable.css' />\r\n<link rel='stylesheet' type='text/css' href='../Resources/yui/build/paginator/assets/skins/sam/paginator.css' />\r\n<link rel='stylesheet' type='text/css' href='../Resources/yui/build/button/assets/skins/sam/button.css' />\r\n<link rel='stylesheet' type='text/css' href='../Resources/yui/build/menu/assets/skins/sam/menu.css' />\r\n<link rel='stylesheet' type='text/css' href='../Resources/yui/build/container/assets/skins/sam/container.css' />\r\n<script type='text/javascript' src='../Resources/jquery/jquery.min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/yahoo-dom-event/yahoo-dom-event.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/connection/connection-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/container/container_core-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/container/container-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/menu/menu-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/dragdrop/dragdrop-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/element/element-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/paginator/paginator-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/datasource/datasource-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/datatable/datatable-min.js'></script>\r\n<script type='text/javascript' src='../Resources/yui/build/cookie/cookie-min.js'></script>\r\n";
				text = Strings.ReplaceFirst(text, "</head>", header + "</head>\r\n");
				text = Strings.ReplaceFirst(text, "<body ", "<body class=\"yui-skin-sam\" ");
			}
			// these simple replacements work. decent approach for later on better file control if it is to stay as a solution
			if (text.Contains("kendo.") && !text.Contains("kendo.all.min.js")) {
				// The kendo links are added only when the page mentions "kendo." but does not
				// already reference kendo.all.min.js, which avoids loading them twice.
				string header = "\r\n<link rel='stylesheet' type='text/css' href='../Resources/kendo/styles/kendo.common.min.css' />\r\n<link rel='stylesheet' type='text/css' href='../Resources/kendo/styles/kendo.default.min.css' />\r\n<link rel='stylesheet' type='text/css' href='../Resources/font-awesome/css/font-awesome.min.css' />\r\n<script type='text/javascript' src='../Resources/jquery/jquery.min.js'></script>\r\n<script type='text/javascript' src='../Resources/kendo/js/kendo.all.min.js'></script>\r\n<script type='text/javascript' src='../Resources/kendo/js/cultures/kendo.culture.en-GB.min.js'></script>";
				text = Strings.ReplaceFirst(text, "</head>", header + "</head>\r\n");
			}
			// useful if not using caching
			if (fileUpdated && cachedFileSoUpdate) {
				// The file is written back only when an image or anchor rewrite happened and the
				// caller asked for it. The header, footer, colour and script edits alone never
				// trigger a save.
				File.WriteAllText(rootFolder + "\\" + fileName, text);
			}
			return text;
		}

		// *******************************************************************
		/// <summary>
		/// use defaults for multiple output files that need to be consolidated by the Flash Viewer for Html4 multiple pages
		/// </summary>
		public bool ConvertToHml(string rdlx, string rootURL, string rootFolder, bool cachedFileSoUpdate, bool pagination, string title,
			string backColor, string headerSection, string footerSection,
			out string htmlBuf) {
			// Uses the default output name "SLxx.html" in rootFolder.
			return ConvertToHml(rdlx, rootURL, rootFolder, cachedFileSoUpdate, pagination, title, backColor, headerSection, footerSection, "SLxx.html", out htmlBuf);
		}
		public bool ConvertToHml(string rdlx, string rootURL, string rootFolder, bool cachedFileSoUpdate, bool pagination, string title,
			string backColor, string headerSection, string footerSection,
			string fileName,
			out string htmlBuf) {
			// Exports the report as HTML to rootFolder\fileName, then runs ConvertToHtmlFile on
			// that file and returns the edited text in htmlBuf. It always returns true, and
			// exceptions from parsing or export reach the caller.
			htmlBuf = "";
			// call and get HTML in string. dump file and Return what to put into file @ folder
			GrapeCity.ActiveReports.PageReport r1 = new GrapeCity.ActiveReports.PageReport(new System.IO.StringReader(rdlx));
			r1.ConfigurationProvider = new PrivateConfig();
			GrapeCity.ActiveReports.Export.Html.Section.HtmlExport he = new GrapeCity.ActiveReports.Export.Html.Section.HtmlExport();
			GrapeCity.ActiveReports.PageReport r11 = r1;
			// An empty title is replaced by the fixed application name before it is set on the
			// exporter.
			if (title.Length == 0) {
				title = "Jalranex";
			}
			he.Title = title;
			// Vertical space is removed, and pagination follows the caller's flag.
			he.RemoveVerticalSpace = true;
			he.Pagination = pagination;
			he.Export(r11.Document, rootFolder + "\\" + fileName);
			htmlBuf = ConvertToHtmlFile(rootFolder, fileName, backColor, headerSection, footerSection, cachedFileSoUpdate);

			return true;
		}

	}

	// ********************************************************************
	public class RenderHtmlCustom : IOutputHtml {
		HttpContext context = null;  // request context

		/// <summary>
		/// All output parts are written into the process temp folder.
		/// </summary>
		DirectoryInfo dirToSave = new DirectoryInfo(Path.GetTempPath());  //where to save temporary files

		/// <summary>
		/// Holds the file name of the last bookmarks or frameset page written, exposed through
		/// MainPage.
		/// </summary>
		string _mainPage = "";
		public string MainPage {
			get { return _mainPage; }
		}

		public RenderHtmlCustom() {
		}

		//This is the key part of code that you need to write when creating your own custom HTML output handler. The received OutputHtmlData method
		//with HtmlOutputInfoArgs argument contains the data stored in a MemoryStream. You need to save the HTML data in an appropriate format.
		#region IOutputHtml implementation
		public string OutputHtmlData(GrapeCity.ActiveReports.Export.Html.HtmlOutputInfoArgs info) {
			string fileToSend = @"C:\temp\xxx";
			// Every output kind is copied into a new uniquely named file in dirToSave. Only the
			// file name, without its path, is returned.
			switch (info.OutputKind) {
				// Bookmarks and frameset pages are the only kinds recorded as the main page.
				case HtmlOutputKind.BookmarksHtml:
				case HtmlOutputKind.FramesetHtml:
					fileToSend = GenUniqueFileNameWithExtension(".html");
					FileStream fsHtml = File.Create(fileToSend);
					this.WriteStreamToStream(info.OutputStream, fsHtml);
					fsHtml.Close();
					_mainPage = Path.GetFileName(fileToSend);
					return _mainPage;
				case HtmlOutputKind.HtmlPage:
					fileToSend = GenUniqueFileNameWithExtension(".html");
					FileStream fs = File.Create(fileToSend);
					this.WriteStreamToStream(info.OutputStream, fs);
					fs.Close();
					return Path.GetFileName(fileToSend);
				case HtmlOutputKind.ImageJpg:
					fileToSend = GenUniqueFileNameWithExtension(".jpg");
					FileStream fsImage = File.Create(fileToSend);
					this.WriteStreamToStream(info.OutputStream, fsImage);
					fsImage.Close();
					return Path.GetFileName(fileToSend);
				case HtmlOutputKind.ImagePng:
					fileToSend = GenUniqueFileNameWithExtension(".png");
					FileStream fsWater = File.Create(fileToSend);
					this.WriteStreamToStream(info.OutputStream, fsWater);
					fsWater.Close();
					return Path.GetFileName(fileToSend);
				// Any other output kind is saved with an ".html" extension.
				default:
					fileToSend = GenUniqueFileNameWithExtension(".html");
					FileStream fsDefault = File.Create(fileToSend);
					this.WriteStreamToStream(info.OutputStream, fsDefault);
					fsDefault.Close();
					return Path.GetFileName(fileToSend);
			}
		}
		public void Finish() { }
		#endregion

		/// <summary>
		/// Copies the whole source, from position 0 and regardless of its current position, through
		/// one buffer sized to the source length cast to int.
		/// </summary>
		private void WriteStreamToStream(Stream sourceStream, Stream targetStream) {
			int streamLength = (int)sourceStream.Length;
			byte[] bytes = new byte[streamLength];
			sourceStream.Seek(0, SeekOrigin.Begin);
			sourceStream.Read(bytes, 0, streamLength);
			targetStream.Write(bytes, 0, streamLength);
		}
		/// <summary>
		/// Picks a random non-negative number as the file name in dirToSave and retries until no
		/// file with that name exists. For example, it might return &lt;temp&gt;\123456789.png.
		/// </summary>
		private string GenUniqueFileNameWithExtension(string extensionWithDot) {
			Random rand = new Random();
			bool isUnique = false;
			string fileToSend = "";
			int num = 0;
			while (!isUnique) {
				num = rand.Next();
				StringBuilder sbName = new StringBuilder();
				sbName.Append(dirToSave.FullName);
				sbName.Append(Path.DirectorySeparatorChar);
				sbName.Append(num.ToString(CultureInfo.CurrentCulture));
				sbName.Append(extensionWithDot);
				fileToSend = sbName.ToString();
				isUnique = !File.Exists(fileToSend);
			}
			return fileToSend;
		}
	}
}
