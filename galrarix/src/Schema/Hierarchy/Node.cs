/*
 * Defines one node of a schema tree. category says which reference the node carries (folder,
 * table, field, process, solution or include file), and child nodes sit in nodes. The constructors
 * set category together with its matching reference, and GetObjectID and the binary
 * Serialize/Deserialize pair rely on that pairing. FindID, FindCode and Insert search direct
 * children only, while FindAnyObjectID searches the whole subtree depth-first. Binary
 * serialization stores tables and fields as IDs only, so after Deserialize their item links stay
 * null until something else sets them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;

namespace galrarix.Schema.Hierarchy
{
    [Serializable]
	[XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchyNode")]
	public class Node : IComparable<Node>, INxSerializable
	{
		/// <summary>
		/// Stored as the XML attribute "cat"; it decides which of the reference fields below is
		/// meaningful.
		/// </summary>
		[XmlAttribute("cat")]
		public Category category;

		[XmlAttribute]
		public string code = "";

		[XmlAttribute]
		public Guid ID = Guid.NewGuid();

        public Field field;

		public Table table;

		public Process process;

		public Solution solution;

		public IncludeFile includeFile;

		public galrarix.Schema.Folder.Item folder;

		/// <summary>
		/// Child nodes; Deserialize replaces this list with a new one.
		/// </summary>
		public List<Node> nodes = new List<Node>();

		public string extendedAttributes;

		/// <summary>
		/// Runtime-only state: it is XmlIgnore, and the binary Serialize does not write it either,
		/// so it starts over after every load.
		/// </summary>
		[XmlIgnore]
		public ProcessStatus processStatus;

		[XmlIgnore]
		public bool isBroken;

		[XmlIgnore]
		public int level;

		[XmlIgnore]
        public bool isExtension;

        public const short fixedID = 3137;

		/// <summary>
		/// Parameterless constructor, as XmlSerializer requires; it leaves category and every
		/// reference unset.
		/// </summary>
		public Node()
		{
		}

		/// <summary>
		/// Folder nodes keep the schema item itself, while the other kinds wrap their item in a
		/// hierarchy object that copies its ID.
		/// </summary>
		public Node(Schema.Folder.Item folderItem)
		{
			this.category = Category.Folder;
			this.folder = folderItem;
		}

		public Node(Schema.Process.Item processItem)
		{
			this.category = Category.Process;
			this.process = new Hierarchy.Process();
			this.process.ID = processItem.ID;
			this.process.item = processItem;
		}

		public Node(Schema.Solution.Item solutionItem)
		{
			this.category = Category.Solution;
			this.solution = new Hierarchy.Solution();
			this.solution.ID = solutionItem.ID;
			this.solution.item = solutionItem;
		}

		public Node(Schema.Table.Item tableItem)
		{
			this.category = Category.Table;
			this.table = new Hierarchy.Table();
			this.table.ID = tableItem.ID;
			this.table.item = tableItem;
		}

		/// <summary>
		/// Field nodes carry both the field and its owning table, which is why Serialize writes two
		/// IDs for them.
		/// </summary>
		public Node(Schema.Field.Item fieldItem, Schema.Table.Item tableItem)
		{
			this.category = Category.Field;
			this.field = new Hierarchy.Field();
			this.field.ID = fieldItem.ID;
			this.field.item = fieldItem;
			this.table = new Hierarchy.Table();
			this.table.ID = tableItem.ID;
			this.table.item = tableItem;
		}

		public Node(Schema.IncludeFile.Item includeFilesItem)
		{
			this.category = Category.IncludeFile;
			this.includeFile = new IncludeFile();
			this.includeFile.ID = includeFilesItem.ID;
			this.includeFile.item = includeFilesItem;
		}

		/// <summary>
		/// The sort key is the description text, or the code when the description is empty. Only
		/// table and folder nodes get a name; every other category compares as "". So a process
		/// node sorts before a table described as "Orders", because "" compares less.
		/// </summary>
		public int CompareTo(Node other)
		{
			string name1 = "";
			string name2 = "";

			if (this.category == Category.Table && this.table != null && this.table.item != null)
			{
				name1 = this.table.item.description.getText();
				if (name1.Length == 0)
				{
					name1 = this.table.item.code;
				}
			}
			else
			{
				if (this.category == Category.Folder && this.folder != null)
				{
					name1 = this.folder.description.getText();
					if (name1.Length == 0)
					{
						name1 = this.folder.code;
					}
				}
			}

			if (other.category == Category.Table && other.table != null && other.table.item != null)
			{
				name2 = other.table.item.description.getText();
				if (name2.Length == 0)
				{
					name2 = other.table.item.code;
				}
			}
			else
			{
				if (other.category == Category.Folder && other.folder != null)
				{
					name2 = other.folder.description.getText();
					if (name2.Length == 0)
					{
						name2 = other.folder.code;
					}
				}
			}

			return name1.CompareTo(name2);
		}

		/// <summary>
		/// For each direct child, the node ID is checked first, then each reference ID in a fixed
		/// order. The search goes into that child's subtree only if none of them match. A match
		/// among direct children leaves xparentNode null.
		/// </summary>
		public bool FindAnyObjectID(Guid ID, out Node xnode, out Node xparentNode)
		{
			// Shared by ref with the recursive helper so that nesting depth is counted across
			// calls.
			int level = 1;

	        xnode = null;
	        xparentNode = null;

			for (int x = 0; x < this.nodes.Count; x++)
			{
				if (this.nodes[x].ID.Equals(ID))
				{
					xnode = this.nodes[x];
					return true;
				}
				else if (this.nodes[x].folder != null && this.nodes[x].folder.ID.Equals(ID))
				{
					xnode = this.nodes[x];
					return true;
				}
				else if (this.nodes[x].table != null && this.nodes[x].table.ID.Equals(ID))
				{
					xnode = this.nodes[x];
					return true;
				}
				else if (this.nodes[x].field != null && this.nodes[x].field.ID.Equals(ID))
				{
					xnode = this.nodes[x];
					return true;
				}
				else if (this.nodes[x].process != null && this.nodes[x].process.ID.Equals(ID))
				{
					xnode = this.nodes[x];
					return true;
				}
				else if (this.nodes[x].includeFile != null && this.nodes[x].includeFile.ID.Equals(ID))
				{
					xnode = this.nodes[x];
					return true;
				}
				else if (this.nodes[x].solution != null && this.nodes[x].solution.ID.Equals(ID))
				{
					xnode = this.nodes[x];
					return true;
				}
				else if (this.nodes[x].nodes != null && this.nodes[x].nodes.Count > 0)
				{
					// The helper also returns true, with xnode null, when it hits the depth limit
					// or catches an exception. Callers should therefore test xnode and not only
					// the result.
					if (_FindAnyObjectIdRecursive(ID, this.nodes[x], ref level, out xnode, out xparentNode))
					{
						return true;
					}
				}
			}

			xnode = null;
			return false; // not found
		}

		/// <summary>
		/// Each call raises level and the finally block lowers it again, so siblings are counted at
		/// the same depth. Starting from 1, the 50th nested call raises level to 51 and stops the
		/// search.
		/// </summary>
		private bool _FindAnyObjectIdRecursive(Guid ID, Node parentNode, ref int level, out Node xnode, out Node xparentNode)
		{
	        try
	        {
	            level++;
	            if (level > 50)
	            {
	                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Recursive loop found in hierarchy");
	                xnode = null;
	                xparentNode = null;
	                return true;
	            }
	            // Uses the same order of checks as FindAnyObjectID, but here the node being
	            // scanned is reported as the parent.
	            for (int y = 0; y < parentNode.nodes.Count; y++)
	            {
	                if (parentNode.nodes[y].ID.Equals(ID))
	                {
	                    xnode = parentNode.nodes[y];
	                    xparentNode = parentNode;
	                    return true;
	                }
	                else if (parentNode.nodes[y].folder != null && parentNode.nodes[y].folder.ID.Equals(ID))
	                {
	                    xnode = parentNode.nodes[y];
	                    xparentNode = parentNode;
	                    return true;
	                }
	                else if (parentNode.nodes[y].table != null && parentNode.nodes[y].table.ID.Equals(ID))
	                {
	                    xnode = parentNode.nodes[y];
	                    xparentNode = parentNode;
	                    return true;
	                }
	                else if (parentNode.nodes[y].field != null && parentNode.nodes[y].field.ID.Equals(ID))
	                {
	                    xnode = parentNode.nodes[y];
	                    xparentNode = parentNode;
	                    return true;
	                }
	                else if (parentNode.nodes[y].process != null && parentNode.nodes[y].process.ID.Equals(ID))
	                {
	                    xnode = parentNode.nodes[y];
	                    xparentNode = parentNode;
	                    return true;
	                }
	                else if (parentNode.nodes[y].includeFile != null && parentNode.nodes[y].includeFile.ID.Equals(ID))
	                {
	                    xnode = parentNode.nodes[y];
	                    xparentNode = parentNode;
	                    return true;
	                }
	                else if (parentNode.nodes[y].solution != null && parentNode.nodes[y].solution.ID.Equals(ID))
	                {
	                    xnode = parentNode.nodes[y];
	                    xparentNode = parentNode;
	                    return true;
	                }
	                else if (parentNode.nodes[y].nodes != null && parentNode.nodes[y].nodes.Count > 0)
	                {
	                    if (_FindAnyObjectIdRecursive(ID, parentNode.nodes[y], ref level, out xnode, out xparentNode))
	                    {
	                        return true;
	                    }
	                }
	            }
	            xnode = null;
	            xparentNode = null;
	            return false;
	        }
	        catch (Exception e)
	        {
	            // Logs the error and returns true with null results, which ends the whole search.
	            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);

	            xnode = null;
	            xparentNode = null;
	            return true;
	        }
	        finally
	        {
	            level--;
	        }

		}

		/// <summary>
		/// The order of writes is the binary format, and Deserialize must read in exactly the same
		/// order: header (ID, category, code, extendedAttributes), then the category payload, then
		/// the child count and the children. The reference that matches category must be non-null
		/// here.
		/// </summary>
		void INxSerializable.Serialize(Library.SerializeFast.IO.INxBinaryWriter w)
		{
			w.WriteObject(this.ID);
		    w.WriteObject(this.category);
		    w.WriteObject(this.code);
		    w.WriteObject(this.extendedAttributes);

		    switch (this.category)
		    {
                case Category.None:
		            break;
                case Category.Folder:
		            // The folder is written whole; table and field are written below as IDs only.
		            w.WriteObject(this.folder);
                    break;
                 case Category.Table:
		            w.WriteObject(this.table.ID);
                    break;
                 case Category.Field:
		            w.WriteObject(this.table.ID);
		            w.WriteObject(this.field.ID);
                    break;
                 case Category.Process:
		            w.WriteObject(this.process.ID);
		            w.WriteObject(this.process.item);
                    break;
                 case Category.IncludeFile:
		            w.WriteObject(this.includeFile.ID);
		            w.WriteObject(this.includeFile.item);
                    break;
                 case Category.Solution:
		            w.WriteObject(this.solution.ID);
		            w.WriteObject(this.solution.item);
                    break;
                default:
		            break;
		    }

		    // The count comes before the children so the reader knows how many objects to read.
		    w.WriteObject(this.nodes.Count);

		    for (int i = 0; i < this.nodes.Count; i++)
		    {
		        w.WriteObject(this.nodes[i]);
		    }
        }

		/// <summary>
		/// Reads the fields back in write order. Table and field get new wrappers holding only the
		/// ID, so their item stays null. A stream written in another order fails at the casts.
		/// </summary>
		void INxSerializable.Deserialize(Library.SerializeFast.IO.INxBinaryReader r)
		{
			this.ID = (Guid)r.ReadObject();
            this.category = (Category)r.ReadObject();
            this.code = (string)r.ReadObject();
            this.extendedAttributes = (string)r.ReadObject();

            switch (this.category)
            {
                case Category.None:
                    break;
                case Category.Folder:
                    this.folder = (Schema.Folder.Item)r.ReadObject();
                    break;
                case Category.Table:
                    this.table = new Table();
                    this.table.ID = (Guid)r.ReadObject();
                    break;
                case Category.Field:
                    this.table = new Table();
                    this.table.ID = (Guid)r.ReadObject();
                    this.field = new Field();
                    this.field.ID = (Guid)r.ReadObject();
                    break;
                case Category.Process:
                    this.process = new Process();
                    this.process.ID = (Guid)r.ReadObject();
                    this.process.item = (Schema.Process.Item)r.ReadObject();
                    break;
                case Category.IncludeFile:
                    this.includeFile = new IncludeFile();
                    this.includeFile.ID = (Guid)r.ReadObject();
                    this.includeFile.item = (Schema.IncludeFile.Item)r.ReadObject();
                    break;
                case Category.Solution:
                    this.solution = new Solution();
                    this.solution.ID = (Guid)r.ReadObject();
                    this.solution.item = (Schema.Solution.Item)r.ReadObject();
                    break;
                default:
                    break;
            }

            // For example, a stored count of 3 leads to exactly three ReadObject calls for
            // children.
            Int32 sizex = (Int32)r.ReadObject();

            this.nodes = new List<Schema.Hierarchy.Node>();

            for (int i = 0; i < sizex; i++)
            {
                this.nodes.Add((Schema.Hierarchy.Node)r.ReadObject());
            }
        }

		public void Add(Node xnode)
		{
			this.nodes.Add(xnode);
		}

		public bool Remove(Node xnode)
		{
			return this.nodes.Remove(xnode);
		}

		/// <summary>
		/// Compares only the node IDs of direct children, not the IDs of the objects they
		/// reference. With children [A,B], inserting C after B hits the last-index branch and gives
		/// [A,B,C]. Inserting C before A gives [C,A,B]. If nothing matches, it returns false and
		/// leaves the list unchanged.
		/// </summary>
		public bool Insert(Guid existingID, Node xnode, bool afterNode)
		{
			for (int x = 0; x < this.nodes.Count; x++)
			{
				if (this.nodes[x].ID.Equals(existingID))
				{
					if (!afterNode)
					{
						this.nodes.Insert(x, xnode);
					}
					else
					{
						if (x == this.nodes.Count - 1)
						{
							this.Add(xnode);
						}
						else
						{
							this.nodes.Insert(x + 1, xnode);
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Searches direct children only and returns the first node whose ID matches.
		/// </summary>
		public bool FindID(Guid ID, out Node xnode)
		{
			foreach (var node in this.nodes)
			{
				if (node.ID.Equals(ID))
				{
					xnode = node;
					return true;
				}
			}
			xnode = null;
			return false;
		}

		/// <summary>
		/// Ordinal, case-sensitive match on direct children only; the first match wins.
		/// </summary>
		public bool FindCode(string code, out Node xnode)
		{
			foreach (var node in this.nodes)
			{
				if (node.code.Equals(code))
				{
					xnode = node;
					return true;
				}
			}
			xnode = null;
			return false;
		}

		/// <summary>
		/// Same as FindCode, but with an ordinal comparison that ignores case.
		/// </summary>
		public bool FindCodeIgnoreCase(string code, out Node xnode)
		{
			foreach (var node in this.nodes)
			{
				if (node.code.Equals(code, StringComparison.OrdinalIgnoreCase))
				{
					xnode = node;
					return true;
				}
			}
			xnode = null;
			return false;
		}

	    /// <summary>
	    /// Returns the ID of the referenced object rather than the node's own ID; a Field node
	    /// gives the field ID, not the table ID. It returns Guid.Empty for None, for unknown
	    /// categories, and for a missing folder or table. The field, process, solution and
	    /// include-file cases expect their reference to be set.
	    /// </summary>
	    public Guid GetObjectID()
	    {
	        switch (this.category)
	        {
	            case Category.None:
                    return Guid.Empty;
	            case Category.Folder:
                    if (this.folder == null)
                    {
                        return Guid.Empty;
                    }
	                return this.folder.ID;
	            case Category.Table:
                    if (this.table == null)
                    {
                        return Guid.Empty;
                    }
	                return this.table.ID;
	                case Category.Field:
	                return this.field.ID;
	                case Category.Process:
	                return this.process.ID;
	                case Category.Solution:
	                return this.solution.ID;
	                case Category.IncludeFile:
	                return this.includeFile.ID;
	                default:
	                return Guid.Empty;
	        }
	    }

		/// <summary>
		/// Returns the node and its subtree as an XML string. Any exception's message is returned
		/// in place of the XML.
		/// </summary>
		public override string ToString()
		{
            try
            {
                return Library.Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
	}
}
