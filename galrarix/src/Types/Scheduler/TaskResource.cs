/*
 * Keeps task resources (text snippets, single files and whole folders) as compressed bytes in an
 * XML-serializable list, and moves them between that store and disk. TaskResourceItem.Import reads
 * a file or folder into rawBuf and records its timestamp. Export writes rawBuf back out under the
 * path that FilePathGet resolves. TaskResourceList.Sync compares stored and on-disk write times
 * for each item and picks import or export. ResolveResourceLinks expands <ResourceImport=code/>
 * tags with the decompressed content of matching items, filling numbered <ResourceParam:n/> slots
 * along the way. Failures go into each item's status string rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace galrarix.Types.Scheduler {
	// ===========
	// ATTRIBUTES
	// ===========

	[Serializable]
	[XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskResourceItem")]
	public class TaskResourceItem : IComparable<TaskResourceItem> {
		/// <summary>
		/// Lookup key for ResolveResourceLinks, matched case-insensitively, and the sort key for
		/// CompareTo; Sync skips items whose code is blank.
		/// </summary>
		[XmlAttribute] public string code = "";
		[XmlAttribute] public string description = "";
		/// <summary>
		/// Relative to the default folder unless it starts with one of the drive roots listed in
		/// FilePathGet.
		/// </summary>
		[XmlAttribute] public string path = "";
		/// <summary>
		/// "Text" items live only in rawBuf and never touch disk, "Folder" items hold a zip archive
		/// of a directory, and any other value is treated as a single file.
		/// </summary>
		[XmlAttribute] public string category = "";
		/// <summary>
		/// When false, Sync never writes this item to disk, and in execute mode Sync skips the item
		/// entirely.
		/// </summary>
		[XmlAttribute] public bool deploy = false;

		public galrarix.Schema.Version version = new galrarix.Schema.Version();
		public string status = "";
		/// <summary>
		/// Stored write time; Sync treats a year of 1990 or earlier as unset, and Export stamps it
		/// onto the file only when the year is after 2000.
		/// </summary>
		public DateTime fileLastModifiedUTC;
		/// <summary>
		/// Compressed content: CompressMemory output for files and text, or the archive bytes from
		/// CompressFolder for folders; null or empty means no content.
		/// </summary>
		public byte[] rawBuf = null;
		/// <summary>
		/// Character count for text files, byte count for binary files, archive length for folders.
		/// </summary>
		public int fileSize = 0;
		/// <summary>
		/// Set by Sync and Import; becomes false after a failed Import or when Sync finds the path
		/// missing.
		/// </summary>
		public bool fileExists = false;

		public TaskResourceItem() {
		}

		public bool IsCategoryText() {
			return category.Equals("Text");
		}

		public bool IsCategoryFolder() {
			return category.Equals("Folder");
		}

		/// <summary>
		/// Decompresses rawBuf and decodes it as UTF-8; empty storage or any failure in either step
		/// yields an empty string instead of an exception.
		/// </summary>
		public string GetStringContent() {
			if(rawBuf == null || rawBuf.Length == 0) {
				return "";
			}
			try {
				byte[] rawBuf2 = galrarix.Library.Zip.DecompressMemory(rawBuf);
				return System.Text.Encoding.UTF8.GetString(rawBuf2);
			} catch {}
			return "";
		}

		/// <summary>
		/// Same as GetStringContent but returns the decompressed bytes, and null for empty storage
		/// or failure.
		/// </summary>
		public byte[] GetByteArrayContent() {
			if(rawBuf == null || rawBuf.Length == 0) {
				return null;
			}
			try {
				return galrarix.Library.Zip.DecompressMemory(rawBuf);
			} catch {}
			return null;
		}

		/// <summary>
		/// fileSize records the character count of content, not the encoded or compressed length; a
		/// null content throws here.
		/// </summary>
		public void SetStringContent(string content) {
			fileSize = content.Length;
			rawBuf = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(content));
		}

		/// <summary>
		/// Orders by code using culture-sensitive string comparison; other must not be null.
		/// </summary>
		public int CompareTo(TaskResourceItem other) {
			return code.CompareTo(other.code);
		}

		/// <summary>
		/// Trims and lowercases, then matches the extension list; the result picks text-mode or
		/// byte-mode I/O in Export and Import, e.g. " Page.HTM " is text and "logo.png" is binary.
		/// </summary>
		public bool PathIsTextFile(string path) {
			path = path.Trim().ToLower();
			if(path.EndsWith(".bat") || path.EndsWith(".txt") || path.EndsWith(".js") || path.EndsWith(".xml") || path.EndsWith(".json") || path.EndsWith(".csv") || path.EndsWith(".htlm") || path.EndsWith(".htm") || path.EndsWith(".css") || path.EndsWith(".cs")) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Paths starting with one of the listed drive roots (compared upper-cased) are returned
		/// as-is, as is any path when the default folder contains both '{' and '}'. Otherwise the
		/// two strings are joined with no separator added. So D:\res\ plus a.txt gives
		/// D:\res\a.txt, while D:\res gives D:\resa.txt.
		/// </summary>
		public string FilePathGet(string defaultFolderLocation) {
			// handle absolute root path i.e. C:/, D:/, S:/, E:/, F:/, ...Z:/
			if(path.ToUpper().StartsWith("C:\\") || path.ToUpper().StartsWith("D:\\") || path.ToUpper().StartsWith("E:\\") || path.ToUpper().StartsWith("F:\\") || path.ToUpper().StartsWith("G:\\") || path.ToUpper().StartsWith("H:\\") || path.ToUpper().StartsWith("I:\\") || path.ToUpper().StartsWith("J:\\") || path.ToUpper().StartsWith("K:\\") || path.ToUpper().StartsWith("L:\\") || path.ToUpper().StartsWith("M:\\") || path.ToUpper().StartsWith("N:\\") || path.ToUpper().StartsWith("O:\\") || path.ToUpper().StartsWith("P:\\") || path.ToUpper().StartsWith("Q:\\") || path.ToUpper().StartsWith("R:\\") || path.ToUpper().StartsWith("S:\\") || path.ToUpper().StartsWith("Y:\\") || path.ToUpper().StartsWith("U:\\") || path.ToUpper().StartsWith("V:\\") || path.ToUpper().StartsWith("W:\\") || path.ToUpper().StartsWith("X:\\") || path.ToUpper().StartsWith("Y:\\") || path.ToUpper().StartsWith("Z:\\")) {
				return path;
			}
			if(defaultFolderLocation.Contains("{") && defaultFolderLocation.Contains("}")) {
				return path;
			}
			return defaultFolderLocation + path;
		}

		public void Export(string defaultFolderLocation) {
			Export(defaultFolderLocation, null);
		}

		/// <summary>
		/// Clears status first and stores any exception message there, so callers read status
		/// instead of catching.
		/// </summary>
		public void Export(string defaultFolderLocation, string overrideFilePath) {
			status = "";
			try {
				// Text resources have no file form, so nothing is written.
				if(IsCategoryText()) {
					return;
				}
				string fpath = FilePathGet(defaultFolderLocation);
				// A non-empty override replaces the resolved path; Sync passes the same resolved
				// path when it re-exports after a delete.
				if(overrideFilePath != null && overrideFilePath.Length > 0) {
					fpath = overrideFilePath;
				}
				if(IsCategoryFolder()) { // folder
					// A folder resource with no bytes writes nothing and leaves any existing
					// folder as it is.
					if(rawBuf != null && rawBuf.Length > 0) {
						// DecompressFolder needs the archive on disk, so it goes to a temp .zip
						// that is deleted whether or not extraction works. Extraction errors are
						// swallowed and never reach status.
						string tmpPath = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "Resource") + galrarix.Library.Files.TempFileNameGet(".zip");
						try {
							System.IO.File.WriteAllBytes(tmpPath, rawBuf);
							galrarix.Library.Zip.DecompressFolder(tmpPath, fpath, "", false);
						} catch {}
						try { File.Delete(tmpPath); } catch {}
					}
				} else { // single file
					// Creates the parent directory so the writes below also work for a new
					// location.
					galrarix.Library.Files.FolderEnsureExists(System.IO.Path.GetDirectoryName(fpath));
					if(PathIsTextFile(fpath)) { // plain text file write
						// A decompression failure returns an empty string here, so the file is
						// written empty instead of the export failing.
						string fileContent = GetStringContent();
						System.IO.File.WriteAllText(fpath, fileContent);
					} else { // binary file write
						if(rawBuf == null || rawBuf.Length == 0) {
							// Even with no stored bytes, a zero-length file is created so the path
							// exists afterwards.
							System.IO.File.Create(fpath).Dispose();
						} else {
							System.IO.File.WriteAllBytes(fpath, galrarix.Library.Zip.DecompressMemory(rawBuf));
						}
					}
					// A stored time is converted to local time and stamped onto the file.
					// Otherwise the new file's own time is captured, so the next Sync sees equal
					// times and does not re-import.
					if(fileLastModifiedUTC.Year > 2000) {
						System.IO.File.SetLastWriteTime(fpath, fileLastModifiedUTC.ToLocalTime());
					} else {
						fileLastModifiedUTC = File.GetLastWriteTimeUtc(fpath);
					}
				}
			} catch(Exception ex) {
				status = ex.Message;
			}
		}

		/// <summary>
		/// fileExists starts true and drops to false only when an exception reaches the outer
		/// catch, which also keeps the message in status.
		/// </summary>
		public void Import(string defaultFolderLocation, string fpath) {
			try {
				status = "";
				fileExists = true;
				if(IsCategoryText()) {
					return;
				}
				if(IsCategoryFolder()) { // folder
					// The folder is zipped to a temp file, read back as bytes, and the temp file
					// deleted. Failures inside this block are swallowed, leaving the previous
					// rawBuf in place and fileExists true.
					string tmpPath = galrarix.Library.Files.TempFolderGet(App.instance.idNo, true, "Resource") + galrarix.Library.Files.TempFileNameGet(".zip");
					try {
						galrarix.Library.Zip.CompressFolder(fpath, tmpPath, "", "Jalranex");
						rawBuf = File.ReadAllBytes(tmpPath);
						fileSize = rawBuf.Length;
						// Uses the newest write time among the folder's files, the same value Sync
						// compares against.
						fileLastModifiedUTC = galrarix.Library.Files.FolderLastestLastModifiedUtcFile(fpath);
					} catch {}
					try { File.Delete(tmpPath); } catch {}
				} else { // single file
					if(PathIsTextFile(fpath)) { // text file
						// Text is re-encoded as UTF-8 before compression, so GetStringContent
						// reads it back; fileSize here counts characters.
						string buf = System.IO.File.ReadAllText(fpath);
						fileSize = buf.Length;
						rawBuf = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(buf));
					} else { // binary file
						byte[] buf = System.IO.File.ReadAllBytes(fpath);
						fileSize = buf.Length;
						rawBuf = galrarix.Library.Zip.CompressMemory(buf);
					}
					fileLastModifiedUTC = System.IO.File.GetLastWriteTimeUtc(fpath);
				}
			} catch(Exception ex) {
				status = ex.Message;
				fileExists = false;
			}
		}

		public string SerializeStringWrite() {
			return galrarix.Library.Serialize.XmlStringWrite(this);
		}

		/// <summary>
		/// Parses into a new instance and leaves this one unchanged; an empty buffer yields a
		/// default item.
		/// </summary>
		public TaskResourceItem SerializeStringRead(string buffer) {
			if(buffer.Length == 0) {
				return new TaskResourceItem();
			}
			return (TaskResourceItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}

		/// <summary>
		/// Deep copy by XML round trip, so only members the serializer writes are carried over.
		/// </summary>
		public TaskResourceItem Clone() {
			string buffer = galrarix.Library.Serialize.XmlStringWrite(this);
			if(buffer.Length == 0) {
				return new TaskResourceItem();
			}
			return (TaskResourceItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}
	}

	// ============
	// CONTAINERS
	// ============

	[Serializable]
	[XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskResourceList")]
	public class TaskResourceList {
		/// <summary>
		/// Searched in order by ResolveResourceLinks, so when codes repeat the first item wins.
		/// </summary>
		public List<TaskResourceItem> items = new List<TaskResourceItem>();

		public TaskResourceList() {
		}

		public string SerializeStringWrite() {
			return galrarix.Library.Serialize.XmlStringWrite(this);
		}

		/// <summary>
		/// Returns a new list and leaves this instance unmodified; empty input yields an empty
		/// list.
		/// </summary>
		public TaskResourceList SerializeStringRead(string buffer) {
			if(buffer.Length == 0) {
				return new TaskResourceList();
			}
			return (TaskResourceList)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}

		public TaskResourceList Clone() {
			string buffer = galrarix.Library.Serialize.XmlStringWrite(this);
			if(buffer.Length == 0) {
				return new TaskResourceList();
			}
			return (TaskResourceList)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}

		// Resolves nested parameter group 'code' syntax and returns the resulting parameter list resolution.
		// Syntax: [[p1|p2|p3|...|p20]]
		// Where p1, p2, ..., p20 are up to 20 parameter values
		public string ResolveResourceCode(string rawCode, out string paramList) {
			paramList = "";
			string targetCode = rawCode;
			// Only the first [[...]] block is extracted. For "menu[[Home|About]]" the block is
			// removed and the rest trimmed, giving "menu" with paramList "Home|About". Without
			// brackets the code comes back unchanged and paramList stays empty.
			if(rawCode.Contains("[[")) {
				string pattern, token;
				if(galrarix.Library.Strings.FindBlock("[[", "]]", ref targetCode, out token, out pattern)) { // e.g. [[p1|p2|p3|p4]]
					targetCode = targetCode.Replace(token, "").Trim();
					paramList = pattern;
				}
			}
			return targetCode;
		}

		public string ResolveResourceContent(string code, string paramList, string content) {
			// Substitution runs only when the content mentions ResourceParam, so plain resources
			// pass through untouched.
			if(content.Length > 0 && content.Contains("ResourceParam")) {
				if(paramList.Length > 0) {
					// Value n (1-based) fills <ResourceParam:n/>, and also the DoubleQuote and
					// SingleQuote variants after QuoteProtect with that quote character. The
					// closing "/>" in each tag keeps :1 from matching :10.
					string[] paramItems = paramList.Split('|');
					for(int n=0;n<paramItems.Length;n++) {
						string sn = ":"+(n+1).ToString();
						content = content.Replace("<ResourceParamDoubleQuote"+sn+"/>", galrarix.Library.Data.QuoteProtect(paramItems[n], "\""));
						content = content.Replace("<ResourceParamSingleQuote"+sn+"/>", galrarix.Library.Data.QuoteProtect(paramItems[n], "'"));
						content = content.Replace("<ResourceParam"+sn+"/>", paramItems[n]);
						// The spaced tag form, with spaces around the number and slash, needs its
						// own replacements because the compact strings do not match it.
						if(content.Contains("< ResourceParam")) {
							sn = ": "+(n+1).ToString();
							content = content.Replace("< ResourceParamDoubleQuote"+sn+" / >", galrarix.Library.Data.QuoteProtect(paramItems[n], "\""));
							content = content.Replace("< ResourceParamSingleQuote"+sn+" / >", galrarix.Library.Data.QuoteProtect(paramItems[n], "'"));
							content = content.Replace("< ResourceParam"+sn+" / >", paramItems[n]);
						}
					}
				}
				// clear all remaining parameters (e.g. param was not specified or were less than 20)
				if(content.Contains("ResourceParam")) {
					// Slots 1 to 20 still left are blanked: quote variants become an empty quoted
					// literal and plain tags vanish. E.g. paramList "a" with
					// "<ResourceParam:1/>-<ResourceParam:2/>" becomes "a-". Tags above 20 are
					// touched only if a value was supplied for them.
					for(int n=0;n<20;n++) {
						string sn = ":"+(n+1).ToString();
						content = content.Replace("<ResourceParamDoubleQuote"+sn+"/>", "\"\"");
						content = content.Replace("<ResourceParamSingleQuote"+sn+"/>", "''");
						content = content.Replace("<ResourceParam"+sn+"/>", "");
						if(content.Contains("< ResourceParam")) {
							sn = ": "+(n+1).ToString();
							content = content.Replace("< ResourceParamDoubleQuote"+sn+" / >", "\"\"");
							content = content.Replace("< ResourceParamSingleQuote"+sn+" / >", "''");
							content = content.Replace("< ResourceParam"+sn+" / >", "");
						}
					}
				}
			}
			return content;
		}

		/// <summary>
		/// Expands import tags in pBuf in place. Returns false with errorMessage set at the first
		/// code that matches no item, leaving pBuf partly expanded.
		/// </summary>
		public bool ResolveResourceLinks(ref string pBuf, out string errorMessage) {
			errorMessage = "";
			if(!pBuf.Contains("ResourceImport")) {
				return true; // no linked resources
			}
			string pattern, token;
			// Rewrites the spaced form "< ResourceImport = x / >" to the compact
			// "<ResourceImport=x/>" so one search pattern covers both, with at most 200 rewrites.
			if(pBuf.Contains("< ResourceImport =")) { // prune excess empty spaces
				int i;
				for(i=0;i<200;i++) {
					if(galrarix.Library.Strings.FindBlock("< ResourceImport =", "/ >", ref pBuf, out token, out pattern)) {
						pBuf = pBuf.Replace(token, "<ResourceImport="+pattern.Trim()+"/>");
					} else {
						break;
					}
				}
			}
			if(!pBuf.Contains("<ResourceImport=")) {
				return true; // no linked resources
			}
			// e.g. <ResourceImport=code1/>
			// e.g. <ResourceImport=code1/> where code1 refers to a list of codes e.g. /home/texts/c1/models/SiteLayouts/default
			// e.g. <ResourceImport=code1[[name|...]]/> where code1 refers to a list of codes and [[name|...]] refers to a formatting pattern
			int limit = 200;
			// Each pass resolves the first tag left in pBuf. Inserted content is searched again on
			// later passes, so imports nested inside resources also resolve, with 200 passes as
			// the overall cap.
			for(int n=0;n<limit;n++) {
				if(!galrarix.Library.Strings.FindBlock("<ResourceImport=", "/>", ref pBuf, out token, out pattern)) {
					break;
				}
				bool found = false;
				string sourceCode = pattern.Trim();
				if(sourceCode.Length == 0) {
					pBuf = pBuf.Replace(token, ""); // reduce any empty tokens
					found = true;
				} else {
					string paramList = "";
					// Strips any [[...]] parameter block so only the bare code is compared with
					// item codes.
					sourceCode = ResolveResourceCode(sourceCode, out paramList);
					foreach(var item in items) {
						// Case-insensitive comparison; items with an empty code never match.
						if(item.code.Length > 0 && item.code.Equals(sourceCode, StringComparison.OrdinalIgnoreCase)) {
							found = true;
							string replacement = item.GetStringContent();
							replacement = ResolveResourceContent(sourceCode, paramList, replacement);
							// string.Replace swaps every occurrence of this exact tag, so repeated
							// imports of the same code are filled in a single pass.
							pBuf = pBuf.Replace(token, replacement);
							break;
						}
					}
				}
				if(!found) {
					errorMessage = "Invalid Task Resource code "+pattern.Trim()+" reference in <ResourceImport="+pattern.Trim()+"/>";
					return false; // error
				}
			}
			return true;
		}

		/// <summary>
		/// Reconciles each non-text item with its file or folder on disk. A stored time older than
		/// the disk time imports from disk, and an equal time imports only with forceFullSync. A
		/// newer stored time deletes the disk copy and re-exports, but only for deploy items. A
		/// stored year of 1990 or earlier always imports.
		/// </summary>
		public void Sync(string defaultFolderLocation, bool executeMode, bool forceFullSync) {
			foreach(var item in items) {
				// Reset per item so status and fileExists reflect only this run.
				item.status = "";
				item.fileExists = true;
				if(!item.IsCategoryText() && item.code.Trim().Length > 0 && item.path.Trim().Length > 0) {
					if(executeMode == false || item.deploy) {
						try {
							string fpath = item.FilePathGet(defaultFolderLocation);
							if(item.IsCategoryFolder()) { // folder
								bool exists = galrarix.Library.Files.FolderExists(fpath);
								item.fileExists = exists;
								// A missing folder is exported only for deploy items, and the
								// timestamp comparison below still runs afterwards.
								if(exists == false) {
									if(item.deploy) {
										item.Export(defaultFolderLocation);
									}
								}
								try {
									// If reading the folder's newest file time throws, the
									// comparison is skipped silently and status is not touched.
									DateTime otherModified = galrarix.Library.Files.FolderLastestLastModifiedUtcFile(fpath);
									if(item.fileLastModifiedUTC.Year > 1990) {
										if(item.fileLastModifiedUTC.CompareTo(otherModified) < 0) {
											item.Import(defaultFolderLocation, fpath);
										} else if(item.fileLastModifiedUTC.CompareTo(otherModified) == 0) {
											if(forceFullSync)  {
												item.Import(defaultFolderLocation, fpath);
											}
										} else {
											if(item.deploy) {
												try {
													// The folder is removed before extracting again so
													// files missing from the stored archive do not
													// remain.
													Directory.Delete(fpath, true);
													item.Export(defaultFolderLocation, fpath);
												} catch(Exception ex) {
													item.status = ex.Message;
												}
											}
										}
									} else {
										item.Import(defaultFolderLocation, fpath);
									}
								} catch {}
							} else { // single file
								bool exists = System.IO.File.Exists(fpath);
								item.fileExists = exists;
								if(exists == false) {
									if(item.deploy) {
										item.Export(defaultFolderLocation);
									}
								} else {
									// In execute mode an existing file is left alone: no import
									// and no overwrite.
									if(executeMode) {
										continue;
									}
									DateTime otherModified = System.IO.File.GetLastWriteTimeUtc(fpath);
									if(item.fileLastModifiedUTC.Year > 1990) {
										if(item.fileLastModifiedUTC.CompareTo(otherModified) < 0) {
											item.Import(defaultFolderLocation, fpath);
										} else if(item.fileLastModifiedUTC.CompareTo(otherModified) == 0) {
											if(forceFullSync)  {
												item.Import(defaultFolderLocation, fpath);
											}
										} else {
											if(item.deploy) {
												try {
													File.Delete(fpath);
													item.Export(defaultFolderLocation, fpath);
												} catch(Exception ex) {
													item.status = ex.Message;
												}
											}
										}
									} else {
										item.Import(defaultFolderLocation, fpath);
									}
								}
							}
						} catch(Exception ex) {
							item.status = ex.Message;
						}
					}
				}
			}
		}
	}
}
