// Stand-in for the ActiveReports export filters and page rendering extensions that galrarix.AR.Library's Render
// calls (PDF, Word, Excel, TIFF image, HTML), and the file stream provider the page extensions write through.
// Content is not laid out: every export writes the report's data set rows as an HTML table (title, column headers,
// one row per record), whatever the format named; options and security settings are kept but not applied.
using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Extensibility.Rendering;

namespace GrapeCity.ActiveReports.Rendering.IO
{
	/// <summary>Where a rendering extension writes its output.</summary>
	public abstract class StreamProvider
	{
		/// <summary>The stream of the main output file, named with the given extension (".docx").</summary>
		public abstract Stream CreatePrimaryStream(string extension);
	}

	/// <summary>Writes to folder\name + extension.</summary>
	public class FileStreamProvider : StreamProvider
	{
		private readonly DirectoryInfo _folder;
		private readonly string _name;

		public FileStreamProvider(DirectoryInfo folder, string primaryFileName)
		{
			_folder = folder;
			_name = primaryFileName;
		}

		public bool OverwriteOutputFile { get; set; }

		public override Stream CreatePrimaryStream(string extension)
		{
			return new FileStream(Path.Combine(_folder.FullName, _name + extension), OverwriteOutputFile ? FileMode.Create : FileMode.CreateNew);
		}
	}
}

namespace GrapeCity.ActiveReports.Export
{
	/// <summary>Writes a document's rows through a stream provider (used by the page rendering extensions).</summary>
	internal static class PageOutput
	{
		internal static void Write(PageDocument document, GrapeCity.ActiveReports.Rendering.IO.StreamProvider streamProvider, string extension, string title)
		{
			using (StreamWriter writer = new StreamWriter(streamProvider.CreatePrimaryStream(extension)))
			{
				document.Write(writer, title, true);
			}
		}
	}
}

namespace GrapeCity.ActiveReports.Export.Pdf
{
	[Flags]
	public enum PdfPermissions { None = 0, AllowPrint = 1, AllowModify = 2, AllowCopy = 4, AllowModifyAnnotations = 8 }
}

namespace GrapeCity.ActiveReports.Export.Pdf.Section
{
	public class PdfExport
	{
		public class PdfOptions
		{
			public string Application { get; set; }
			public string Title { get; set; }
			public string Author { get; set; }
			public string Subject { get; set; }
			public string Keywords { get; set; }
		}

		public class PdfSecurity
		{
			public string UserPassword { get; set; }
			public bool Encrypt { get; set; }
			public GrapeCity.ActiveReports.Export.Pdf.PdfPermissions Permissions { get; set; }
		}

		public PdfOptions Options { get; } = new PdfOptions();
		public PdfSecurity Security { get; } = new PdfSecurity();
		public bool ExportBookmarks { get; set; }

		public void Export(PageDocument document, string fileName)
		{
			document.Write(fileName, Options.Title);
		}
	}
}

namespace GrapeCity.ActiveReports.Export.Word.Section
{
	public class RtfExport
	{
		public bool EnableShapes { get; set; }

		public void Export(PageDocument document, string fileName)
		{
			document.Write(fileName, "");
		}
	}
}

namespace GrapeCity.ActiveReports.Export.Word.Page
{
	public enum FileFormat { OOXML, Html }

	public enum DocumentCompatibilityVersion { Word2007, Word2010, Word2013 }

	public class WordSecuritySettings
	{
		public bool ReadOnlyRecommended { get; set; }
		public string Password { get; set; }
	}

	public class Settings : ISettings
	{
		public FileFormat FileFormat { get; set; }
		public DocumentCompatibilityVersion DocumentCompatibilityVersion { get; set; }
		public string Title { get; set; }
		public string Author { get; set; }
		public string CompanyName { get; set; }
		public string Generator { get; set; }
		public WordSecuritySettings SecuritySettings { get; } = new WordSecuritySettings();

		public NameValueCollection GetSettings()
		{
			return new NameValueCollection { { "FileFormat", FileFormat.ToString() }, { "Title", Title }, { "Author", Author }, { "CompanyName", CompanyName }, { "Generator", Generator } };
		}
	}

	/// <summary>Writes name.docx (OOXML) or name.doc (Html).</summary>
	public class WordRenderingExtension : IRenderingExtension
	{
		public void Render(PageDocument document, GrapeCity.ActiveReports.Rendering.IO.StreamProvider streamProvider, NameValueCollection settings)
		{
			string extension = settings["FileFormat"] == FileFormat.Html.ToString() ? ".doc" : ".docx";
			GrapeCity.ActiveReports.Export.PageOutput.Write(document, streamProvider, extension, settings["Title"]);
		}
	}
}

namespace GrapeCity.ActiveReports.Export.Excel.Page
{
	public enum FileFormat { Xlsx }

	public class ExcelRenderingExtensionSettings : ISettings
	{
		private NameValueCollection _settings = new NameValueCollection();

		public FileFormat FileFormat { get; set; }

		public NameValueCollection GetSettings()
		{
			NameValueCollection settings = new NameValueCollection(_settings);
			settings.Set("FileFormat", FileFormat.ToString());
			return settings;
		}

		public void ApplySettings(NameValueCollection settings)
		{
			_settings = new NameValueCollection(settings);
		}
	}

	/// <summary>Writes name.xlsx.</summary>
	public class ExcelRenderingExtension : IRenderingExtension
	{
		public void Render(PageDocument document, GrapeCity.ActiveReports.Rendering.IO.StreamProvider streamProvider, NameValueCollection settings)
		{
			GrapeCity.ActiveReports.Export.PageOutput.Write(document, streamProvider, ".xlsx", settings["Title"]);
		}
	}
}

namespace GrapeCity.ActiveReports.Export.Excel.Section
{
	public enum FileFormat { Xls97Plus }

	public class XlsSecurity
	{
		public bool ReadOnlyRecommended { get; set; }
		public string Password { get; set; }
	}

	public class XlsExport
	{
		public bool MultiSheet { get; set; }
		public bool AutoRowHeight { get; set; }
		public bool DisplayGridLines { get; set; }
		public bool UseCellMerging { get; set; }
		public FileFormat FileFormat { get; set; }
		public string SheetName { get; set; }
		public XlsSecurity Security { get; } = new XlsSecurity();

		public void Export(PageDocument document, string fileName)
		{
			document.Write(fileName, SheetName);
		}
	}
}

namespace GrapeCity.ActiveReports.Export.Image.Tiff.Section
{
	public class TiffExport
	{
		public void Export(PageDocument document, string fileName)
		{
			document.Write(fileName, "");
		}
	}
}

namespace GrapeCity.ActiveReports.Export.Html
{
	public enum HtmlOutputKind { HtmlPage, BookmarksHtml, FramesetHtml, ImageJpg, ImagePng }

	/// <summary>One output of an HTML export, handed to an IOutputHtml.</summary>
	public class HtmlOutputInfoArgs
	{
		public HtmlOutputInfoArgs(HtmlOutputKind outputKind, Stream outputStream)
		{
			OutputKind = outputKind;
			OutputStream = outputStream;
		}

		public HtmlOutputKind OutputKind { get; private set; }
		public Stream OutputStream { get; private set; }
	}

	/// <summary>Receives the pages and images of an HTML export; returns the name it stored each under.</summary>
	public interface IOutputHtml
	{
		string OutputHtmlData(HtmlOutputInfoArgs info);
		void Finish();
	}
}

namespace GrapeCity.ActiveReports.Export.Html.Section
{
	public class HtmlExport
	{
		public string Title { get; set; }
		public bool RemoveVerticalSpace { get; set; }
		public bool Pagination { get; set; }

		public void Export(PageDocument document, string fileName)
		{
			document.Write(fileName, Title);
		}
	}
}
