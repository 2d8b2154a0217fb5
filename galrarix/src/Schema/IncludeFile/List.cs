/*
 * Holds a product's include files in a Hierarchy.List: top-level folder nodes keyed by
 * FolderCategory names, with include-file nodes nested below them. Each item's internal copy lives
 * under <base>\IncludeFiles\<item ID>\. The base is folderMetaDataPublish in studio mode and the
 * product's temp folder otherwise. SerializeWrite walks the enabled, valid items, asks
 * GetExternalFileStatus how each external file compares with the item's lastModified, imports new
 * or changed files through ImportExternalFile, re-zips .rdl.zip edits, and then writes _list.xml.
 * SerializeRead loads that XML and adds any missing default folders; Sync then binds parent and
 * folderMetaDataPublish, which the path and query helpers rely on.
 */
namespace galrarix.Schema.IncludeFile
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using galrarix.Library;
	using galrarix.Library.SerializeFast;
	using System.Xml.Serialization;
	using galrarix.Schema;

	[Serializable]
	[XmlType(Namespace = "Schema.IncludeFile", TypeName = "IncludeFileList")]
	public class List : INxSerializable
	{
		/// <summary>
		/// Binary type id for this class, registered by SerializeFastRegister.
		/// </summary>
		public const short fixedID = 336;

		[XmlAttribute] public Guid ID = System.Guid.NewGuid();
		/// <summary>
		/// The owning product, set by Sync and not serialized. The category queries call
		/// parent.IsExtension(), so while parent is null they fail on the first include-file node
		/// and log the error.
		/// </summary>
		[XmlIgnore] public Product.Item parent;
		[XmlElement("hierarchy")] public Hierarchy.List hierarchy = new Hierarchy.List();

		/// <summary>
		/// Not part of the binary stream, so Deserialize creates a new one.
		/// </summary>
		[XmlIgnore] private object lockThis = new object();

		/// <summary>
		/// Base folder for internal copies in studio mode. It is filled by Sync, or lazily from
		/// parent in GetExternalFileStatus. It is excluded from XML but kept in the binary stream.
		/// </summary>
		[XmlIgnore] public string folderMetaDataPublish = "";

		public List() { }

		/// <summary>
		/// Maps List and Item to their fixedID values for the fast binary serializer.
		/// </summary>
		public static void SerializeFastRegister()
		{
			galrarix.Library.Serialize.Register(typeof(List), List.fixedID);
			galrarix.Library.Serialize.Register(typeof(Item), Item.fixedID);
		}

		void INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
		{
			w.WriteObject(this.ID);
			w.WriteObject(this.hierarchy);
			w.WriteObject(this.folderMetaDataPublish);
		}
		void INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
		{
			this.ID = (Guid)r.ReadObject();
			this.hierarchy = (galrarix.Schema.Hierarchy.List)r.ReadObject();
			this.folderMetaDataPublish = (string)r.ReadObject();
			this.lockThis = new object();
		}

		/// <summary>
		/// Adds each of the six system folders only when no node with its code exists yet. Repeated
		/// calls, such as the one in every SerializeRead, therefore leave the hierarchy unchanged.
		/// Each node's code is set to the FolderCategory name so GetFileByCategory can match it. If
		/// an exception occurs part way through, the folders added before it remain.
		/// </summary>
		public void CreateDefaults()
		{
			try
			{
				string code = "";

				code = FolderCategory.System_VisualStudio.ToString();
				if (!this.hierarchy.FindCode(code))
				{
					galrarix.Schema.Hierarchy.Node node = new Hierarchy.Node(new Folder.Item(null, code, "Visual Studio", "Include Visual Studio C# and VB Projects", true));
					node.code = code;
					this.hierarchy.Add(node);
				}

				code = Schema.IncludeFile.FolderCategory.System_ComponentLibrary.ToString();
				if (!this.hierarchy.FindCode(code))
				{
					galrarix.Schema.Hierarchy.Node node = new Hierarchy.Node(new Folder.Item(null, code, "Component Library", "Include precompiled DLL Libraries", true));
					node.code = code;
					this.hierarchy.Add(node);
				}

				code = Schema.IncludeFile.FolderCategory.System_Database.ToString();
				if (!this.hierarchy.FindCode(code))
				{
					galrarix.Schema.Hierarchy.Node node = new Hierarchy.Node(new Folder.Item(null, code, "Databases", "Include mini database files", true));
					node.code = code;
					this.hierarchy.Add(node);
				}

				code = Schema.IncludeFile.FolderCategory.System_BrowserContent.ToString();
				if (!this.hierarchy.FindCode(code))
				{
					galrarix.Schema.Hierarchy.Node node = new Hierarchy.Node(new Folder.Item(null, code, "Browser Content", "HTML content that will exposed through the REST Web Service", true));
					node.code = code;
					this.hierarchy.Add(node);
				}

				code = Schema.IncludeFile.FolderCategory.System_Publisher.ToString();
				if (!this.hierarchy.FindCode(code))
				{
					galrarix.Schema.Hierarchy.Node node = new Hierarchy.Node(new Folder.Item(null, code, "Publisher", "Publisher Reports that will be automatically deployed with each new release", true));
					node.code = code;
					this.hierarchy.Add(node);
				}

				code = Schema.IncludeFile.FolderCategory.System_Documents.ToString();
				if (!this.hierarchy.FindCode(code))
				{
					galrarix.Schema.Hierarchy.Node node = new Hierarchy.Node(new Folder.Item(null, code, "Internal Documents and Resources", "Datamodel internal documents and resource files like SQL and JavaScript", true));
					node.code = code;
					this.hierarchy.Add(node);
				}
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
		}

		/// <summary>
		/// Uses studio mode by default.
		/// </summary>
		public string GetInternalFileFolder(galrarix.Schema.IncludeFile.Item includeFileItem)
		{
			return GetInternalFileFolder(includeFileItem, true);
		}

		/// <summary>
		/// In studio mode the result is &lt;folderMetaDataPublish&gt;\IncludeFiles\&lt;ID&gt;\.
		/// Otherwise the base is the temp folder of the item's own parent product.
		/// </summary>
		public string GetInternalFileFolder(galrarix.Schema.IncludeFile.Item includeFileItem, bool studioMode)
		{
			if (studioMode)
			{
				return folderName(this.folderMetaDataPublish) + includeFileItem.ID.ToString() + "\\";
			}
			else
			{
				if (includeFileItem.extensionID.Equals(Guid.Empty))
				{
					return folderName(includeFileItem.parent.folderMetaDataTemp) + includeFileItem.ID.ToString() + "\\";
				}
				else
				{
					// For extension items, the temp path of this list's parent is reused, with
					// every occurrence of the product ID replaced by extensionID. Example:
					// ...\<productID>\IncludeFiles\<itemID>\ becomes
					// ...\<extensionID>\IncludeFiles\<itemID>\.
					return (folderName(this.parent.folderMetaDataTemp) + includeFileItem.ID.ToString() + "\\").Replace(this.parent.ID.ToString(), includeFileItem.extensionID.ToString());
				}
			}
		}

		public string GetInternalFilePath(galrarix.Schema.IncludeFile.Item includeFileItem)
		{
			return GetInternalFilePath(includeFileItem, true);
		}

		/// <summary>
		/// The folder plus fileName. For an item with an empty fileName this is just the folder.
		/// </summary>
		public string GetInternalFilePath(galrarix.Schema.IncludeFile.Item includeFileItem, bool studioMode)
		{
			return GetInternalFileFolder(includeFileItem, studioMode) + includeFileItem.fileName;
		}

		public Schema.IncludeFile.ExternalFileStatus GetExternalFileStatus(galrarix.Schema.IncludeFile.Item includeFileItem)
		{
			DateTime externalFileDateTime;
			return GetExternalFileStatus(includeFileItem, out externalFileDateTime);
		}

		/// <summary>
		/// The checks run in a fixed order: a missing directory, then a missing external file, then
		/// a missing internal copy, and only then the date comparison. externalFileDateTime starts
		/// as lastModified and keeps whatever value was reached if an early return or an exception
		/// happens. Any exception is logged and returns InternalError.
		/// </summary>
		public Schema.IncludeFile.ExternalFileStatus GetExternalFileStatus(galrarix.Schema.IncludeFile.Item includeFileItem, out DateTime externalFileDateTime)
		{
			externalFileDateTime = includeFileItem.lastModified;

			try
			{
				if (!System.IO.Directory.Exists(includeFileItem.DirectoryGet()))
				{
					return Schema.IncludeFile.ExternalFileStatus.DirectoryDoesNotExist;
				}
				else
				{
					if (includeFileItem.category == galrarix.Schema.IncludeFile.Category.BrowserContentFolder)
					{
						// Just set the date to the directory date.
						externalFileDateTime = System.IO.Directory.GetLastWriteTime(includeFileItem.DirectoryGet());
					}
					else
					{
						// For a .rdl.zip item, the unzipped .rdl beside it in the external
						// directory is checked instead of the archive.
						string externalPath = includeFileItem.DirectoryGet() + "\\" + includeFileItem.fileName.Replace(".rdl.zip", ".rdl");
						
						if (!System.IO.File.Exists(externalPath))
						{
							return Schema.IncludeFile.ExternalFileStatus.FileDoesNotExist;
						}

						// Get the external file date.
						externalFileDateTime = System.IO.File.GetLastWriteTime(externalPath);

						// For project files, a newer .suo beside the project replaces the file
						// date. The path is cut at its last dot through Strings.MidZ, then .suo is
						// appended.
						if (externalPath.ToLower().EndsWith("proj"))
						{
							int extPoint = externalPath.LastIndexOf(".");
							if (extPoint > 0)
							{
								string suoPath = Strings.MidZ(externalPath, 0, extPoint) + ".suo";

								if (System.IO.File.Exists(suoPath))
								{
									// Get the .suo (solution options) date (which is changed when opening the project in debug mode).
									DateTime suoDate = System.IO.File.GetLastWriteTime(suoPath);

									if (suoDate > externalFileDateTime)
									{
										externalFileDateTime = suoDate;
									}
								}
							}
						}

						// Get the local studio file date, in preparation to copy any external files over.
						if (this.folderMetaDataPublish.Length == 0 && this.parent != null)
						{
							// Filled lazily so the internal path below can be built even before
							// Sync has run.
							this.folderMetaDataPublish = this.parent.folderMetaDataPublish();
						}

						string st = folderName(this.folderMetaDataPublish) + includeFileItem.ID.ToString() + "\\" + includeFileItem.fileName;
						
						// A missing internal copy takes precedence over the dates:
						// WillImportOnSave is reported whatever the dates are.
						if (!System.IO.File.Exists(st))
						{
							return Schema.IncludeFile.ExternalFileStatus.WillImportOnSave;
						}

						DateTime studioDateTime = System.IO.File.GetLastWriteTime(st);
					}
					
					// Equal dates mean OK. For a BrowserContentFolder the directory's own write
					// time is compared, and that branch never reports a missing file or
					// WillImportOnSave.
					if (externalFileDateTime < includeFileItem.lastModified) { return Schema.IncludeFile.ExternalFileStatus.OlderVersion; }
					else if (externalFileDateTime > includeFileItem.lastModified) { return Schema.IncludeFile.ExternalFileStatus.NewerVersion; }

					// Schema.IncludeFile.LibraryItem and external file path are identical.
					return Schema.IncludeFile.ExternalFileStatus.OK;
				}
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + includeFileItem.fileName); return  galrarix.Schema.IncludeFile.ExternalFileStatus.InternalError; }
		}

		/// <summary>
		/// Appends IncludeFiles\ to the directory after FolderGroomWithSlash normalizes it. Every
		/// internal path in this class starts from this folder.
		/// </summary>
		public string folderName(string directory)
		{
			Library.Files.FolderGroomWithSlash(ref directory);
			return directory + "IncludeFiles\\";
		}

		/// <summary>
		/// The _list.xml file in that folder is the XML store that SerializeRead and SerializeWrite
		/// use.
		/// </summary>
		public string fileName(string directory)
		{
			return folderName(directory) + "_list.xml";
		}

		/// <summary>
		/// The tier defaults to ServerAndClientSide, which turns the tier filter off.
		/// </summary>
		public List<Schema.IncludeFile.Item> GetFileByCategory(Schema.IncludeFile.FolderCategory category, bool validate, bool enabledOnly)
		{
			return GetFileByCategory(category, validate, enabledOnly, Schema.IncludeFile.TierLocation.ServerAndClientSide);
		}

		/// <summary>
		/// Only top-level folder nodes are scanned. Their direct include-file children are filtered
		/// here, and nested folders go to GetFileByCategoryRecursive. On an exception the error is
		/// logged and the items gathered so far are returned.
		/// </summary>
		public List<Schema.IncludeFile.Item> GetFileByCategory(Schema.IncludeFile.FolderCategory category, bool validate, bool enabledOnly, Schema.IncludeFile.TierLocation teirLocation)
		{
			List<galrarix.Schema.IncludeFile.Item> files = new List<Schema.IncludeFile.Item>();

			try
			{
				foreach (Schema.Hierarchy.Node node in this.hierarchy.nodes)
				{
					if (node.category == Hierarchy.Category.Folder)
					{
						// Category 0 matches every top-level folder. Any other value matches only
						// the folder whose code equals the category name.
						if (category == 0 || node.code.Equals(category.ToString()))
						{
							foreach (Schema.Hierarchy.Node subNode1 in node.nodes)
							{
								if (subNode1.category == Hierarchy.Category.Folder)
								{
									GetFileByCategoryRecursive(ref files, subNode1, category, validate, enabledOnly, teirLocation);
								}
								else if (subNode1.category == Hierarchy.Category.IncludeFile)
								{
									if (subNode1.includeFile != null)
									{
										// For an extension product, only nodes flagged isExtension
										// are taken.
										if (!this.parent.IsExtension() || subNode1.isExtension)
										{
											if (!enabledOnly || subNode1.includeFile.item.enabled)
											{
												// With validate set, the directory must be non-blank
												// and exist. Unless the item is a
												// BrowserContentFolder, DirectoryGet() + fileName
												// must also exist.
												if (!validate || (subNode1.includeFile.item.DirectoryGet().Trim().Length > 0 && System.IO.Directory.Exists(subNode1.includeFile.item.DirectoryGet()) && (subNode1.includeFile.item.category == galrarix.Schema.IncludeFile.Category.BrowserContentFolder || System.IO.File.Exists(subNode1.includeFile.item.DirectoryGet() + subNode1.includeFile.item.fileName))))
												{
													// Asking for System_BrowserContent or for
													// ServerAndClientSide accepts every tier. Any other
													// tier must match the item's tier exactly.
													if (category == FolderCategory.System_BrowserContent || teirLocation == TierLocation.ServerAndClientSide || subNode1.includeFile.item.tierLocation == teirLocation)
													{
														files.Add(subNode1.includeFile.item);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				return files;
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n"); return files; }
		}

		/// <summary>
		/// Adds matching items under parentNode to vsList, descending through nested folders with
		/// the same extension and enabled rules. It returns false only when an exception was
		/// logged; items added before the exception stay in the list.
		/// </summary>
		public bool GetFileByCategoryRecursive(ref List<galrarix.Schema.IncludeFile.Item> vsList, Schema.Hierarchy.Node parentNode, Schema.IncludeFile.FolderCategory category, bool validate, bool enabledOnly, Schema.IncludeFile.TierLocation teirLocation)
		{
			try
			{
				foreach (Schema.Hierarchy.Node node in parentNode.nodes)
				{
					if (node.category == Hierarchy.Category.Folder)
					{
						GetFileByCategoryRecursive(ref vsList, node, category, validate, enabledOnly, teirLocation);
					}
					else if (node.category == Hierarchy.Category.IncludeFile)
					{
						if (node.includeFile != null)
						{
							if (!this.parent.IsExtension() || node.isExtension)
							{
								if (!enabledOnly || node.includeFile.item.enabled)
								{
									// Unlike the top level, File items skip both the validation
									// and the tier test here. Every other item must pass both.
									if (node.includeFile.item.category == galrarix.Schema.IncludeFile.Category.File || ((!validate || (node.includeFile.item.DirectoryGet().Trim().Length > 0 && System.IO.Directory.Exists(node.includeFile.item.DirectoryGet()) && (node.includeFile.item.category == galrarix.Schema.IncludeFile.Category.BrowserContentFolder || System.IO.File.Exists(node.includeFile.item.DirectoryGet() + node.includeFile.item.fileName)))) && (category == galrarix.Schema.IncludeFile.FolderCategory.System_BrowserContent || teirLocation == galrarix.Schema.IncludeFile.TierLocation.ServerAndClientSide || node.includeFile.item.tierLocation == teirLocation)))
									{
										vsList.Add(node.includeFile.item);
									}
								}
							}
						}
					}
				}

				return true;
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n"); return false; }
		}

		//	All item.DirectoryGet() paths point to the external (normal level folder)
		public bool ImportExternalFile(galrarix.Schema.IncludeFile.Item includeFileItem, string directory)
		{
			try
			{
				// The internal copy goes under the given directory's IncludeFiles\<ID>\, which is
				// not necessarily folderMetaDataPublish.
				string internalDirectory = folderName(directory) + includeFileItem.ID.ToString() + "\\";
				string externalPath = includeFileItem.DirectoryGet() + "\\" + includeFileItem.fileName;
				string internalPath = internalDirectory + includeFileItem.fileName;

				// An empty fileName marks the item as a whole folder. The source is then the
				// directory itself, and the target is named after code.
				if (includeFileItem.fileName.Length == 0)
				{
					externalPath = includeFileItem.DirectoryGet();
					internalPath = internalDirectory + includeFileItem.code;
				}

				string externalBuddyPath = "";
				string internalBuddyPath = "";

				if (includeFileItem.fileNameBuddy.Length > 0)
				{
					externalBuddyPath = includeFileItem.DirectoryGet() + "\\" + includeFileItem.fileNameBuddy;
					internalBuddyPath = internalDirectory + includeFileItem.fileNameBuddy;
				}

				// The folder is created before the switch so every copy below has a target.
				Library.Files.FolderEnsureExists(internalDirectory, true);
				
				switch(includeFileItem.category)
				{
					case galrarix.Schema.IncludeFile.Category.File:
						// An existing internal copy is overwritten with the external file.
						System.IO.File.Copy(externalPath, internalPath, true);
						break;

					// For projects, the whole external directory is copied into the item folder.
					case galrarix.Schema.IncludeFile.Category.CSharpProject:
					case galrarix.Schema.IncludeFile.Category.VBasicProject:
						// First copy
						Library.Files.FolderCopy(includeFileItem.DirectoryGet(), internalDirectory);

						// Then delete these directories
						Library.Files.FolderDelete(internalDirectory + "obj", true);
						Library.Files.FolderDelete(internalDirectory + "bin", true);
						break;

					case galrarix.Schema.IncludeFile.Category.DatabaseExcel:
					case galrarix.Schema.IncludeFile.Category.DatabaseAccess:
						// An existing target is overwritten with the external file.
						System.IO.File.Copy(externalPath, internalPath, true);
						break;

					case galrarix.Schema.IncludeFile.Category.DatabaseMDF:
						// MDF copies never overwrite: once an internal copy exists, later imports
						// leave it and its buddy untouched. The buddy is copied only together with
						// a fresh main copy.
						if (!System.IO.File.Exists(internalPath))
						{
							System.IO.File.Copy(externalPath, internalPath);
							if (System.IO.File.Exists(externalBuddyPath)) { System.IO.File.Copy(externalBuddyPath, internalBuddyPath); }
						}
						break;

					// None and Script import nothing but still return true.
					case galrarix.Schema.IncludeFile.Category.None: break;

					case galrarix.Schema.IncludeFile.Category.Script: break;

					// Other categories, such as BrowserContentFolder and LibraryDll, copy a whole
					// folder when fileName is empty and otherwise overwrite the single file.
					default: 
						if (includeFileItem.fileName.Length == 0)
						{
							Library.Files.FolderCopy(externalPath, internalPath);
						}
						else
						{
							System.IO.File.Copy(externalPath, internalPath, true);
						}
						break;
				}
				
				return true;
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + includeFileItem.fileName); return false; }
		}

		/// <summary>
		/// Removes the item's whole studio-mode folder, including any buddy file or project tree.
		/// Returns false and logs the error if the delete throws.
		/// </summary>
		public bool DeleteInternalFile(galrarix.Schema.IncludeFile.Item includeFileItem)
		{
			try
			{
				Library.Files.FolderDelete(folderName(this.folderMetaDataPublish) + includeFileItem.ID.ToString() + "\\", true);
				return true;
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + includeFileItem.fileName); return false; }
		}

		/// <summary>
		/// The sync loop has its own catch, so a failing import or status check still lets the XML
		/// be written afterwards.
		/// </summary>
		public void SerializeWrite(string directory)
		{
			try
			{
				galrarix.Library.Files.FolderEnsureExists(folderName(directory), false);

				// Ensure directory completeness and proper file-date handliing.
				try
				{
					// 0 selects every folder. Only enabled items that pass validation are
					// synchronized.
					System.Collections.Generic.List<Schema.IncludeFile.Item> vsList = GetFileByCategory(0, true, true);

					if (vsList != null)
					{
						foreach (Schema.IncludeFile.Item includeFileItem in vsList)
						{
							DateTime externalFileDateTime;
							Schema.IncludeFile.ExternalFileStatus extenalStatus = this.GetExternalFileStatus(includeFileItem, out externalFileDateTime);

							//-------------------------------------------------------------------
							// STEP: Ensure that all external files are backup-copied
							// into the target directory.
							//-------------------------------------------------------------------
							if (includeFileItem.category == galrarix.Schema.IncludeFile.Category.File)
							{
								// For File items, lastModified moves only on NewerVersion; a first
								// import keeps the stored date. Example: with lastModified T1 and
								// an external date T2 > T1, the file is imported and lastModified
								// becomes T2. The next save then compares equal and reports OK, so
								// the file is not imported again.
								if (extenalStatus == galrarix.Schema.IncludeFile.ExternalFileStatus.WillImportOnSave || extenalStatus == galrarix.Schema.IncludeFile.ExternalFileStatus.NewerVersion)
								{
									bool imported = ImportExternalFile(includeFileItem, directory);

									// Ensure that the studio_file and the external_file always have the same date.
									if (imported && extenalStatus == galrarix.Schema.IncludeFile.ExternalFileStatus.NewerVersion) { includeFileItem.lastModified = externalFileDateTime; }
								}
							}
							//-------------------------------------------------------------------
							// ...or...
							// STEP: Ensure that external files are newer than the xml LibraryList
							// Select newest date.
							//-------------------------------------------------------------------
							else if (extenalStatus == galrarix.Schema.IncludeFile.ExternalFileStatus.NewerVersion || extenalStatus == galrarix.Schema.IncludeFile.ExternalFileStatus.WillImportOnSave)
							{
								// Ensure that the studio_file and the external_file always have the same date.
								// Whether or not it's a BrowserContentFolder.
								if (ImportExternalFile(includeFileItem, directory)) { includeFileItem.lastModified = externalFileDateTime; }
							}
							// OR...
							else if (extenalStatus == galrarix.Schema.IncludeFile.ExternalFileStatus.OK && includeFileItem.category == galrarix.Schema.IncludeFile.Category.BrowserContentFolder)
							{
								// These folders are copied again on every save, even when the
								// status is OK, because their status reads only the directory's
								// own write time.
								ImportExternalFile(includeFileItem, directory);
							}

							//----------------------------------------------------
							// Finally, check to see if we need to re-zip the .rdl.zip
							//----------------------------------------------------
							if (includeFileItem.fileName.EndsWith(".rdl.zip", StringComparison.OrdinalIgnoreCase))
							{
								// The re-zip always uses the studio-mode folder. It packs that
								// folder's Edit subfolder into the archive, passing fileName
								// without .zip as the name. Nothing happens when the item folder
								// is missing.
								string dir = this.GetInternalFileFolder(includeFileItem, true);
								string path = this.GetInternalFilePath(includeFileItem, true);

								if (Library.Files.FolderExists(dir))
								{
									Library.Zip.CompressFolder(dir + "Edit", path, "", includeFileItem.fileName.Replace(".zip", ""));
								}
							}
						}
					}
				}
				catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n"); }

				// Written last, so the XML carries any lastModified values updated above.
				galrarix.Library.Serialize.XmlFileWrite(fileName(directory), this);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n"); }
		}

		/// <summary>
		/// On any read failure the error is logged and a new List with only the default folders and
		/// a fresh ID is returned. In either case parent is unset until Sync runs.
		/// </summary>
		public List SerializeRead(string directory)
		{
			try
			{
				List result = (List)galrarix.Library.Serialize.XmlFileRead(fileName(directory), this.GetType());
				result.CreateDefaults();
				
				return result;
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			List properties = new List();
			properties.CreateDefaults();
			return properties;
		}

		/// <summary>
		/// Binds the list to productItem, caches its publish folder, and passes the product down to
		/// the hierarchy. An exception part way through is logged and leaves the fields set before
		/// it.
		/// </summary>
		public void Sync(galrarix.Schema.Product.Item productItem)
		{
			try
			{
				this.parent = productItem;
				this.folderMetaDataPublish = this.parent.folderMetaDataPublish();
				this.hierarchy.Sync(productItem);
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
		}
	}
}
