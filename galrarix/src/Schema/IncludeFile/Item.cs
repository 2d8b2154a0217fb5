/*
 * Describes one include file attached to a product: its code, description, category, external
 * directory and file name, tier and flags. DirectoryGet resolves relative directories against the
 * owning product's last save folder, and List uses the resolved path to compare the external file
 * with the internal copy and to import it. The item has two stored forms: XML through its field
 * attributes and Clone, and a fixed-order binary stream through INxSerializable, identified by
 * fixedID. TreeNodeSet shows the item on a WinForms tree node, picks an icon by category and file
 * extension, and expands multi-entry .rdl.zip archives into child nodes.
 */
namespace galrarix.Schema.IncludeFile
{
	using System;
	using System.Reflection;
	using galrarix.Library.SerializeFast;
	using System.Xml.Serialization;
	using galrarix.Library;
	using galrarix.Schema;

	[Serializable]
	[XmlType(Namespace = "Schema.IncludeFile", TypeName = "IncludeFileItem")]
	public class Item : INxSerializable
	{
		/// <summary>
		/// Binary type id, registered for this class by List.SerializeFastRegister. It must stay
		/// unique and unchanged, or stored binary streams will not read back.
		/// </summary>
		public const short fixedID = 337;

		/// <summary>
		/// A new ID is made for each instance. The internal copy lives in a folder named after this
		/// ID, so changing it detaches the item from its stored files.
		/// </summary>
		[XmlAttribute] public Guid ID = System.Guid.NewGuid();
		/// <summary>
		/// Empty unless the item belongs to an extension. When it is set,
		/// List.GetInternalFileFolder swaps the product ID in the temp path for this value. It is
		/// excluded from XML but written to the binary stream.
		/// </summary>
		[XmlIgnore]    public Guid extensionID = System.Guid.Empty;
		
		[XmlAttribute("code")]     public string code = "";
		                           public Description description = new Description();
		[XmlAttribute("cat")]      public Category category;
		
		                           public string fileName = "";
		                           /// <summary>
		                           /// An optional second file beside fileName. Only the DatabaseMDF
		                           /// import copies it, and only when it exists.
		                           /// </summary>
		                           public string fileNameBuddy = "";
		                           /// <summary>
		                           /// The raw stored form. Callers read it through DirectoryGet,
		                           /// which resolves relative values and makes sure there is a
		                           /// trailing backslash.
		                           /// </summary>
		                           public string directory = "";
		/// <summary>
		/// A value starting with a backslash or a dot is joined to parent._folderLastSave, but only
		/// when a parent is set and that folder is non-empty. Otherwise the value is returned as
		/// stored, plus a trailing backslash. Example: folder C:\Proj\ and directory .\Data give
		/// C:\Proj\.\Data; the \.\ collapses, leaving C:\Proj\Data\.
		/// </summary>
		public string DirectoryGet()
		{
			string path = directory;
			if (path.StartsWith("\\") || path.StartsWith("."))
			{
				if (this.parent != null && this.parent._folderLastSave.Length > 0)
				{
					path = this.parent._folderLastSave + path;
					// Collapsing double backslashes would also collapse a UNC prefix, so the
					// prefix is remembered and restored. Example: \\srv\share\ + \Data gives
					// \\srv\share\\Data, which becomes \srv\share\Data and then \\srv\share\Data.
					bool isShare = path.StartsWith("\\\\");
					path = path.Replace("\\\\", "\\").Replace("\\.\\", "\\");
					if (isShare) { path = "\\" + path; }
				}
			}
			// A bare drive such as C: is left without a backslash. Every other path gets one, so a
			// file name can be appended directly.
			if (!path.EndsWith("\\") && !path.EndsWith(":"))
			{
				path += "\\";
			}
			return path;
		}
		/// <summary>
		/// FolderGroomWithSlash normalizes the value in place before it is stored.
		/// </summary>
		public void DirectorySet(string value)
		{
			Library.Files.FolderGroomWithSlash(ref value);
			directory = value;
		}

		/// <summary>
		/// The external file's date at the last import. GetExternalFileStatus compares the current
		/// external date against it to report an older or newer version.
		/// </summary>
		public DateTime lastModified;
		public TierLocation tierLocation = TierLocation.ServerAndClientSide;
		public string comment = "";
		public bool enabled = true;
		public bool visible = true;

		/// <summary>
		/// Runtime-only links, kept out of both XML and binary form. After loading, parent must be
		/// set again; without it, DirectoryGet returns relative directories unresolved.
		/// </summary>
		[XmlIgnore] public ProcessStatus processStatus;
		[XmlIgnore] public Product.Item parent;

		public Item() { }

		public Item(galrarix.Schema.Product.Item parent, string code, string description)
		{
			this.parent = parent;
			this.code = code;
			this.description.xntext = description;
		}

		/// <summary>
		/// Copies the item through an XML string round trip, so the copy holds only what that XML
		/// carries. The XmlIgnore fields, such as parent, are not part of it.
		/// </summary>
		public Item Clone()
		{
			string sxml = Serialize.XmlStringWrite(this);
			return (Item)Serialize.XmlStringRead(sxml, this.GetType());
		}

		/// <summary>
		/// The field order here must match Deserialize exactly, because the reader casts values
		/// back by position. processStatus and parent are not written.
		/// </summary>
		void INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
		{
			w.WriteObject(this.ID);
			w.WriteObject(this.extensionID);
			w.WriteObject(this.category);
			w.WriteObject(this.code);
			w.WriteObject(this.description);
			w.WriteObject(this.comment);
			w.WriteObject(this.fileName);
			w.WriteObject(this.fileNameBuddy);
			w.WriteObject(this.directory);
			w.WriteObject(this.lastModified);
			w.WriteObject(this.tierLocation);
			w.WriteObject(this.enabled);
			w.WriteObject(this.visible);
		}
		/// <summary>
		/// Each cast assumes the writer's order. A stream written in a different order fails with
		/// an invalid cast or loads values into the wrong fields.
		/// </summary>
		void INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
		{
			this.ID = (Guid)r.ReadObject();
			this.extensionID = (Guid)r.ReadObject();
			this.category = (Category)r.ReadObject();
			this.code = (string)r.ReadObject();
			this.description = (Description)r.ReadObject();
			this.comment = (string)r.ReadObject();
			this.fileName = (string)r.ReadObject();
			this.fileNameBuddy = (string)r.ReadObject();
			this.directory = (string)r.ReadObject();
			this.lastModified = (DateTime)r.ReadObject();
			this.tierLocation = (TierLocation)r.ReadObject();
			this.enabled = (bool)r.ReadObject();
			this.visible = (bool)r.ReadObject();
		}

		/// <summary>
		/// True when the name of the category enum value starts with System_. The static overload
		/// applies the same test to a code string.
		/// </summary>
		public bool IsSystemCategory()
		{
			return this.category.ToString().StartsWith("System_");
		}

		public static bool IsSystemCategory(string code)
		{
			return code.StartsWith("System_");
		}

		/// <summary>
		/// Any exception while resolving or probing the directory is reported as false instead of
		/// being thrown.
		/// </summary>
		public bool IsDirectoryValid()
		{
			try { return System.IO.Directory.Exists(DirectoryGet()); }
			catch { return false; }
		}

		/// <summary>
		/// Sets the node's text, tooltip, colour and icons, and sets its Tag to this item. Any
		/// exception is logged through ShowError instead of being thrown, and the Tag may then stay
		/// unset.
		/// </summary>
		public void TreeNodeSet(System.Windows.Forms.TreeNode node)
		{
			try
			{
				node.Text = this.description.getText();
				// When the description text is blank, fileName is used instead.
				if (node.Text.Trim().Length == 0)
				{
					node.Text = this.fileName;
				}
				node.ToolTipText = comment;

				if (!visible) { node.ForeColor = System.Drawing.Color.Gray; }
				else          { node.ForeColor = System.Drawing.Color.Black; }

				// Disabled takes precedence over visible: a disabled item is shown gray even when
				// it is visible.
				if (!enabled) { node.ForeColor = System.Drawing.Color.Gray; }

				string image = "File";

				switch (this.category)
				{
					case Schema.IncludeFile.Category.File:
						// This suffix test is case-sensitive, unlike the lowercased tests below. A
						// matching archive keeps the File icon.
						if (this.fileName.EndsWith(".rdl.zip"))
						{
							if (this.parent != null && this.parent.includeFiles != null)
							{
								try
								{
									// Entry names are read from the internal studio-mode copy, not
									// the external file. An archive with one entry gets no
									// children, and any zip error is swallowed so the node is
									// still decorated.
									System.Collections.ArrayList ar = galrarix.Library.Zip.GetEntries(this.parent.includeFiles.GetInternalFilePath(this, true), "", "");
									if (ar.Count > 1)
									{
										foreach (object o in ar)
										{
											// Backslashes are stripped from each entry name. Each
											// child's Tag is an ItemSub that pairs this item with
											// that entry name.
											string fileName = o.ToString().Replace("\\", "");
											System.Windows.Forms.TreeNode subNode = new System.Windows.Forms.TreeNode(fileName);
											subNode.ImageKey = image;
											subNode.SelectedImageKey = image;
											subNode.StateImageKey = image;
											subNode.Tag = new ItemSub(this, fileName);
											node.Nodes.Add(subNode);
										}
									}
								}
								catch { }
							}
						}
						else if (this.fileName.ToLower().EndsWith(".pbq"    )) { image = "Global"; }
						else if (this.fileName.ToLower().EndsWith(".pbqlist")) { image = "Global"; }
						else if (this.fileName.ToLower().EndsWith(".ftmlist")) { image = "AddressBook"; }
						else if (this.fileName.ToLower().EndsWith(".xml"    )) { image = "Document2"; }
						else if (this.fileName.ToLower().EndsWith(".dbp"    )) { image = "Document2"; }
						else if (this.fileName.ToLower().EndsWith(".dbplist")) { image = "Document2"; }
						else if (this.fileName.ToLower().EndsWith(".tasklist")) { image = "Clock"; }
						else if (this.fileName.ToLower().EndsWith(".task")) { image = "Clock"; }
						else if (this.fileName.ToLower().EndsWith(".rprlist")) { image = "Row"; }
						else if (this.fileName.ToLower().EndsWith(".rpr")) { image = "Row"; }
						else if (this.fileName.ToLower().EndsWith(".fdslist")) { image = "FormDesigner"; }
						else if (this.fileName.ToLower().EndsWith(".fds")) { image = "FormDesigner"; }

						break;

					case Schema.IncludeFile.Category.Script:
						image = "Script"; break;

					case Schema.IncludeFile.Category.LibraryDll:
						image = "Attribute";
						// For libraries and for projects, the tier is appended to the node text as
						// a suffix.
						switch (this.tierLocation)
						{
							case Schema.IncludeFile.TierLocation.ServerSide:        node.Text = node.Text + " (Server)"; break;
							case Schema.IncludeFile.TierLocation.ClientSide:        node.Text = node.Text + " (Client)"; break;
							case Schema.IncludeFile.TierLocation.ServerAndClientSide: node.Text = node.Text + " (Server/Client)"; break;
						}
						break;

					case Schema.IncludeFile.Category.CSharpProject:
					case Schema.IncludeFile.Category.VBasicProject:
						image = "VisualStudio";
						switch (this.tierLocation)
						{
							case Schema.IncludeFile.TierLocation.ServerSide:        node.Text = node.Text + " (Server)"; break;
							case Schema.IncludeFile.TierLocation.ClientSide:        node.Text = node.Text + " (Client)"; break;
							case Schema.IncludeFile.TierLocation.ServerAndClientSide: node.Text = node.Text + " (Server/Client)"; break;
						}
						break;

					case Schema.IncludeFile.Category.DatabaseMDF:
					case Schema.IncludeFile.Category.DatabaseExcel:
					case Schema.IncludeFile.Category.DatabaseAccess:
						image = "Database"; break;

					case Schema.IncludeFile.Category.BrowserContentFolder:
						image = "FolderOpen"; break;

					case Schema.IncludeFile.Category.None:
						break;
				}

				node.ImageKey = image;
				node.SelectedImageKey = node.ImageKey;
				node.StateImageKey = image;

				node.Tag = this;
			}
			catch (Exception ex) { galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
		}
	}
}
