/*
 * Describes one resource file kept inside a publish as compressed bytes, and moves it between that
 * form and disk. FileImport reads a file, compresses it into rawBuf and records its size and time.
 * FileExport decompresses rawBuf back into a file under the export folder and restores or records
 * the time. The content methods convert rawBuf to and from text or bytes. Items whose category is
 * Text are skipped by both import and export, and failures are reported through status and
 * fileExists, not exceptions.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema;

namespace galrarix.Query.Publish
{
  [Serializable()]
  [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishResourceItem")]
  public class ResourceItem : IComparable<ResourceItem>
  {
    //
    // SerializeItems
    //
    [XmlAttribute]
    public string code = "";
    [XmlAttribute]
    public string description = "";
    [XmlAttribute]
    public string path = "";
    [XmlAttribute]
    public string subFolder = "";
    [XmlAttribute]
    public string category = "";
    [XmlAttribute]
    public bool deploy = false;

    //
    // view only cache
    //
    public galrarix.Schema.Version version = new galrarix.Schema.Version();
    public System.DateTime fileLastModifiedUTC = new DateTime();
    /// <summary>
    /// Content compressed with Zip.CompressMemory; null or empty means there is no content.
    /// </summary>
    public byte[] rawBuf = null;
    /// <summary>
    /// The character count for text and the byte count for binary content, so it is not always the
    /// stored byte size.
    /// </summary>
    public int fileSize = 0;
    public bool fileExists = false;
    /// <summary>
    /// Empty after a successful import or export; otherwise the exception message.
    /// </summary>
    public string status = "";

    //---------------------------------------------------------------------------------
    // ResourceItem
    //---------------------------------------------------------------------------------
    public ResourceItem()
    {
    }

    //---------------------------------------------------------------------------------
    // IsCategoryText
    //---------------------------------------------------------------------------------
    public bool IsCategoryText()
    {
      // Case-sensitive: only the exact value Text marks a text-category item.
      if (this.category.Equals("Text")) return true;
      return false;
    }

    //---------------------------------------------------------------------------------
    // GetStringContent
    //---------------------------------------------------------------------------------
    public string GetStringContent()
    {
		// Empty content and content that cannot be decompressed both give an empty string; the
		// decompressed bytes are decoded as UTF-8.
		if (this.rawBuf == null||this.rawBuf.Length==0) return "";
      try
      {
       byte[] buffer2 = galrarix.Library.Zip.DecompressMemory(this.rawBuf);
        return System.Text.Encoding.UTF8.GetString(buffer2);
      }
      catch
      {
        return "";
      }
    }

    //---------------------------------------------------------------------------------
    // GetByteArrayContent
    //---------------------------------------------------------------------------------
    public byte[] GetByteArrayContent()
    {
		if (this.rawBuf == null||this.rawBuf.Length==0) return null;
      try
      {
        return galrarix.Library.Zip.DecompressMemory(this.rawBuf);
      }
      catch
      {
        return null;
      }
    }

    //---------------------------------------------------------------------------------
    // SetStringContent
    //---------------------------------------------------------------------------------
    public void SetStringContent(string content)
    {
      // fileSize is the string length before encoding, so multi-byte characters make it smaller
      // than the encoded byte count.
      this.fileSize = content.Length;
      this.rawBuf = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(content));
    }

    //---------------------------------------------------------------------------------
    // CompareTo
    //---------------------------------------------------------------------------------
    public int CompareTo(ResourceItem other)
    {
      // string.CompareTo is culture-sensitive; sorting a list with this orders resources by code.
      return this.code.CompareTo(other.code);
    }

    //---------------------------------------------------------------------------------
    // PathIsTextFile
    //---------------------------------------------------------------------------------
    public bool PathIsTextFile(string path)
    {
      // The extension test ignores case and surrounding spaces; any extension not listed is
      // handled as binary.
      path = path.Trim().ToLower();
      if (path.EndsWith(".bat")) return true;
      if (path.EndsWith(".txt")) return true;
      if (path.EndsWith(".js")) return true;
      if (path.EndsWith(".xml")) return true;
      if (path.EndsWith(".json")) return true;
      if (path.EndsWith(".csv")) return true;
      if (path.EndsWith(".html")) return true;
      if (path.EndsWith(".shtml")) return true;
      if (path.EndsWith(".htm")) return true;
      if (path.EndsWith(".shtm")) return true;
      if (path.EndsWith(".css")) return true;
      if (path.EndsWith(".cs")) return true;
      if (path.EndsWith(".svg")) return true;
	  if (path.EndsWith(".ts")) return true;  // typescript
      return false;
    }

    //---------------------------------------------------------------------------------
    // FilePathGet
    //---------------------------------------------------------------------------------
    public string FilePathGet(string defaultFolderLocation)
    {
      // Plain concatenation, so the folder needs a trailing separator: C:\out\ plus a\b.txt gives
      // C:\out\a\b.txt.
      string filepath = defaultFolderLocation + this.path;
      return filepath;
    }

    //---------------------------------------------------------------------------------
    // PathWithinFolder
    //---------------------------------------------------------------------------------
    private static bool PathWithinFolder(string folder, string filepath)
    {
      // Resolves both paths to full form and checks that the file lies under the folder. An empty
      // folder means the current directory, and the file path is then taken relative to it. With
      // folder C:\out\, the path C:\out\a.txt passes, while C:\out\..\x.txt resolves to C:\x.txt
      // and fails.
      bool emptyFolder = string.IsNullOrEmpty(folder);
      string root = Path.GetFullPath(emptyFolder ? "." : folder);
      bool endsWithSeparator = emptyFolder || folder.EndsWith("\\") || folder.EndsWith("/");
      if (endsWithSeparator && !root.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        root += Path.DirectorySeparatorChar;
      }
      string full = Path.GetFullPath(emptyFolder ? Path.Combine(root, filepath) : filepath);
      return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    //---------------------------------------------------------------------------------
    // FileExport
    //---------------------------------------------------------------------------------
    public void FileExport(string defaultFolderLocation)
    {
      FileExport(defaultFolderLocation,null);
    }

    //---------------------------------------------------------------------------------
    // FileExport
    //---------------------------------------------------------------------------------
    public void FileExport(string defaultFolderLocation, string overrideFilePath)
    {
      this.status = "";
      try
      {
        if (this.IsCategoryText()) return;
        string filepath = this.FilePathGet(defaultFolderLocation);
        // An explicit override path is used as given and skips the folder containment check.
        if (overrideFilePath != null && overrideFilePath.Length > 0)
        {
          filepath = overrideFilePath;
        }
        else if (!PathWithinFolder(defaultFolderLocation, filepath))
        {
          throw new IOException("Resource path is outside the export folder: " + this.path);
        }
        // Creates the target directory first so that nested resource paths can be written.
        galrarix.Library.Files.FolderEnsureExists(Path.GetDirectoryName(filepath));
        if (this.PathIsTextFile(filepath))
        {
          string buffer = this.GetStringContent();
          File.WriteAllText(filepath, buffer);
        }
        else
        {
          if (this.rawBuf == null || this.rawBuf.Length == 0)
          {
			// A binary resource with no content still produces a zero-length file.
			File.Create(filepath).Dispose();
          }
          else
          {
            File.WriteAllBytes(filepath, galrarix.Library.Zip.DecompressMemory(this.rawBuf));
          }
        }
        // A stored time after the year 2000 is written to the file as local time; otherwise the
        // default value is replaced with the file's own write time.
        if (this.fileLastModifiedUTC.Year > 2000)
        {
          File.SetLastWriteTime(filepath, this.fileLastModifiedUTC.ToLocalTime());
        }
        else
        {
          this.fileLastModifiedUTC = File.GetLastWriteTimeUtc(filepath);
        }
      }
      catch (System.Exception ex)
      {
        this.status = ex.Message;
      }
    }

    //---------------------------------------------------------------------------------
    // FileImport
    //---------------------------------------------------------------------------------
    public void FileImport(string defaultFolderLocation, string fpath)
    {
      try
      {
        status = "";
        // fileExists is set before the work and cleared on failure, so it shows whether this read
        // succeeded. A Text-category item returns early and stays marked as existing.
        fileExists = true;
        if (this.IsCategoryText()) return;
        if (this.PathIsTextFile(fpath))
        {
          string buffer = File.ReadAllText(fpath);
          this.fileSize = buffer.Length;
          this.rawBuf = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(buffer));
        }
        else
        {
          byte[] buffer = File.ReadAllBytes(fpath);
          this.fileSize = buffer.Length;
          this.rawBuf = galrarix.Library.Zip.CompressMemory(buffer);
        }
        this.fileLastModifiedUTC = File.GetLastWriteTimeUtc(fpath);
      }
      catch (System.Exception ex)
      {
        this.status = ex.Message;
        this.fileExists = false;
      }
    }

    //---------------------------------------------------------------------------------
    // SerializeStringWrite
    //---------------------------------------------------------------------------------
    /// <summary>
    /// SerializeStringWrite
    /// </summary>
    /// <returns></returns>
    public string SerializeStringWrite()
    {
      return galrarix.Library.Serialize.XmlStringWrite(this);
    }

    //---------------------------------------------------------------------------------
    // SerializeStringRead
    //---------------------------------------------------------------------------------
    /// <summary>
    /// SerializeStringRead
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public ResourceItem SerializeStringRead(string buffer)
    {
      // An empty string yields a fresh item instead of a deserialization attempt.
      if (buffer.Length == 0) return new ResourceItem();
      return (ResourceItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
    }

    //---------------------------------------------------------------------------------
    // Clone
    //---------------------------------------------------------------------------------
    public ResourceItem Clone()
    {
      // Copies by serializing and deserializing, so only members the XML serializer writes carry
      // over into the clone.
      string buffer = galrarix.Library.Serialize.XmlStringWrite(this);
      if (buffer.Length == 0) return new ResourceItem();
      return (ResourceItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
    }
  }
}
