/*
 * Models a module that groups solution items inside a hierarchy tree of folder and solution nodes.
 * It persists either as one XML file per module, named from its code and ID, or through the binary
 * INxSerializable pair. After loading, Sync must run: it sets the parent list, syncs the hierarchy
 * and descriptions against the owning product, and walks the tree to link each solution item back
 * to this module and resolve its execute event. The event resolves to a client-side process or to
 * an include file, and is cleared when neither matches. Item.TreeNodeSet depends on those links,
 * and CreateBlankTemplate builds new items with the next free "AP" code.
 */
using System; //Needed for Serialization Attributes
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using galrarix.Library.SerializeFast.IO;
using galrarix.Library.SerializeFast;

namespace galrarix.Schema.Solution
{
    [Serializable]
    [XmlType(Namespace = "Schema.Solution", TypeName = "SolutionModule")]
    public class Module : IComparable<Module>, INxSerializable
    {
        /// <summary>
        /// IsSystem tests the member name, so SystemWriteBack and SystemReporting count as system
        /// modules and Custom does not; renaming a member changes that result.
        /// </summary>
        public enum ModCategory : short
        {
            SystemWriteBack,
            SystemReporting,
            Custom
        }

        // XML save file code ********************
        [XmlAttribute] public Guid ID = System.Guid.NewGuid();
        /// <summary>
        /// Saved under the shorter XML attribute name "cat".
        /// </summary>
        [XmlAttribute("cat")] public ModCategory category = ModCategory.Custom;
        [XmlAttribute] public string code = "";
        [XmlAttribute] public bool enabled = true;

        public Description description = new Description();
        public Description descriptionExt = new Description();
        public string comment = "";
        /// <summary>
        /// The tree that holds the items: solution nodes carry them and folder nodes nest further
        /// nodes, as GetSolutionEventsRecursive walks it.
        /// </summary>
        public galrarix.Schema.Hierarchy.List hierarchy = new Schema.Hierarchy.List();

        //Cache variables, not to be serialized

        [XmlIgnore] public bool isExtension = false;

        /// <summary>
        /// Set by Sync; its parent is the product passed to _SyncEvent and to the description and
        /// hierarchy syncs.
        /// </summary>
        [XmlIgnore] public List parent;

        public Module()
        {
        }

        public Module(ModCategory category, string code, string comments)
        {
            this.category = category;
            this.code = code;
            this.comment = comments;
        }

        //A fixed id number unique for class without using name just in case there are some Xml name space conflicts
        public const short fixedID = 369;

        /// <summary>
        /// Serialize the object
        /// </summary>
        /// <param name="w"></param>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // Eight values, mirrored in order by Deserialize; isExtension and parent are not
            // written.
            w.WriteObject(ID);
            w.WriteObject(category);
            w.WriteObject(code);
            w.WriteObject(enabled);
            w.WriteObject(description);
            w.WriteObject(descriptionExt);
            w.WriteObject(comment);
            w.WriteObject(hierarchy);
        }

        /// <summary>
        /// Deserialize the object
        /// </summary>
        /// <param name="r"></param>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            ID = (Guid)r.ReadObject();
            category = (ModCategory)r.ReadObject();
            code = (String)r.ReadObject();
            enabled = (bool)r.ReadObject();
            description = (Description)r.ReadObject();
            descriptionExt = (Description)r.ReadObject();
            comment = (String)r.ReadObject();
            hierarchy = (Schema.Hierarchy.List)r.ReadObject();
        }

        /// <summary>
        /// Resets the event's runtime state, then resolves its ID in this order: client-side
        /// process, include file, then clear. A match in processClientSide sets processItem and
        /// module; otherwise a matching include-file item is stored in includeItem. When neither
        /// matches and the product is not an extension, the ID becomes Guid.Empty, which
        /// Item.TreeNodeSet shows as "Execute Process not set".
        /// </summary>
        private void _SyncEvent(galrarix.Schema.Product.Item product, galrarix.Schema.Process.Event solutionEvent)
        {
            solutionEvent.initializeDone = false;
            solutionEvent.values = "";

            if (!(solutionEvent.ID.Equals(Guid.Empty)))
            {
                // FindID writes processItem through the out argument, so processItem is assigned
                // whether or not the ID is found.
                if (product.processClientSide.FindID(solutionEvent.ID, out solutionEvent.processItem) == false)
                {
                    bool found = false;
                    // Reads this.parent, which is why Sync sets parent before calling this method.
                    if (parent != null && parent.parent != null)
                    {
                        foreach (galrarix.Schema.Hierarchy.Node n in parent.parent.includeFiles.hierarchy.GetFlatList())
                        {
                            if ((n.category == Schema.Hierarchy.Category.IncludeFile && n.includeFile.item != null && n.includeFile.item.ID.Equals(solutionEvent.ID)))
                            {
                                found = true;
                                solutionEvent.includeItem = n.includeFile.item;
                                break;
                            };
                        };
                    };

                    if (!found)
                    {
                        if (product.IsExtension() == false)
                        {
                            solutionEvent.ID = System.Guid.Empty;
                        }
                    }
                }
                else
                {
                    solutionEvent.module = solutionEvent.processItem.parent;
                }
            };
        }

        /// <summary>
        /// Link all item nodes and keys, call after loading from xml
        /// </summary>
        /// <param name="parent"></param>
        public void Sync(List parent)
        {
            // Must come first: the syncs below and _SyncEvent reach the product through
            // parent.parent.
            this.parent = parent;
            hierarchy.Sync(parent.parent);
            description.Sync(parent.parent);
            descriptionExt.Sync(parent.parent);

            List<Schema.Solution.Item> solutionExecuteList = new List<Item>();

            List<Schema.Hierarchy.Node> n = hierarchy.nodes;
            // If the walk fails, nothing is linked to the items, though the hierarchy and
            // descriptions above are already synced.
            if (GetSolutionEventsRecursive(ref n, ref solutionExecuteList))
            {
                foreach (Item item in solutionExecuteList)
                {
                    // A solution node can carry a null item, which the walk adds as is.
                    if (item == null)
                    {
                        continue;
                    }
                    item.parent = this;
                    item.description.Sync(parent.parent);
                    item.descriptionExt.Sync(parent.parent);
                    _SyncEvent(parent.parent, item.processEvents.onExecute);
                }
            }
        }

        /// <summary>
        /// Removes every hierarchy entry referring to the item's ID; a null item throws inside the
        /// try, which logs and returns false.
        /// </summary>
        public bool Remove(Item xitem)
        {
            try
            {
                return hierarchy.RemoveAllObjectsWith(xitem.ID);
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Orders modules by code using culture-sensitive string comparison; a null other throws.
        /// </summary>
        public int CompareTo(Module other)
        {
            return code.CompareTo(other.code);
        }

        public bool IsSystem()
        {
            if (category.ToString().StartsWith("System"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds an item for this module without adding it to the hierarchy; the caller must
        /// insert it. Returns null after logging if anything throws.
        /// </summary>
        public Item CreateBlankTemplate()
        {
            try
            {
                Item item = new Item();

                string candidate = "";
                string prefix = "AP"; //solution.appication prefix

                // Tries AP0001 up to AP2999 and keeps the first code FindCode does not report;
                // with AP0001 and AP0002 taken, i = 3 gives "AP0003". If every code is taken,
                // candidate is left at AP2999.
                for (int i = 1; i < 3000; i++)
                {
                    candidate = prefix + string.Format("{0:0000}", i);
                    if (hierarchy.FindCode(candidate) == false)
                    {
                        break;
                    }
                }

                item.code = candidate;
                item.description.xntext = "New Solution";
                item.parent = this;

                return item;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Both branches return the same key.
        /// </summary>
        public string GetIconKey()
        {
            if (IsSystem())
            {
                return "Solutions"; //User Interface Button
            }
            return "Solutions";
        }

        /// <summary>
        /// Same pattern as Item.TreeNodeSet: the label is "code / description" when a description
        /// exists.
        /// </summary>
        public void TreeNodeSet(TreeNode node)
        {
            //Set node info from this object
            try
            {
                if (description.getText().Length == 0)
                    node.Text = code;
                else
                    node.Text = code + galrarix.Library.Glob.space + "/" + galrarix.Library.Glob.space + description.getText();

                node.ImageKey = GetIconKey();
                node.SelectedImageKey = node.ImageKey;

                node.StateImageKey = "";

                node.Tag = this;

                // Gray marks a module with no nodes; the enabled check after it turns a disabled
                // module gray even when it has nodes.
                if (hierarchy.nodes.Count > 0)
                {
                    node.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    node.ForeColor = System.Drawing.Color.Gray;
                }

                if (enabled == false)
                    node.ForeColor = System.Drawing.Color.Gray;

                if (code.Length == 0)
                {
                    node.ForeColor = System.Drawing.Color.Red;
                    node.Text = node.Text + " (Code is blank)";
                };
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
            };
        }

        /// <summary>
        /// directory is adjusted in place by FolderGroomWithSlash, then code, "_" and the ID's
        /// default hyphenated Guid text are appended. Changing code or ID therefore gives a
        /// different file name.
        /// </summary>
        public string fileName(string directory)
        {
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            return directory + code + "_" + this.ID.ToString() + ".xml";
        }

        /// <summary>
        /// Failures are logged, not rethrown, so the caller cannot tell whether the file was
        /// written.
        /// </summary>
        public void SerializeWrite(string directory)
        {
            try
            {
                galrarix.Library.Serialize.XmlFileWrite(fileName(directory), this);
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
            };
        }

        /// <summary>
        /// Read This From The File
        /// </summary>
        /// <param name="directoryOrFileName"></param>
        /// <returns>the module read, or null on failure</returns>
        public Module SerializeRead(string directoryOrFileName)
        {
            try
            {
                // The extension check ignores case, so ".XML" is treated as a file name.
                if (directoryOrFileName.ToLower().EndsWith(".xml"))
                {
                    //Caution, if clearsolution() is not called first it will not be cleared between module changes
                    return (galrarix.Schema.Solution.Module)galrarix.Library.Serialize.XmlFileRead(directoryOrFileName, this.GetType());
                }
                else
                {
                    //Caution, if clearsolution() is not called first it will not be cleared between module changes
                    return (galrarix.Schema.Solution.Module)galrarix.Library.Serialize.XmlFileRead(fileName(directoryOrFileName), this.GetType());
                }
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Depth-first walk that appends each solution node's item in tree order. For [A,
        /// Folder[B], C] it gives A, B, C. Other categories are skipped, and a false result from
        /// any nested folder stops the whole walk.
        /// </summary>
        public bool GetSolutionEventsRecursive(ref List<galrarix.Schema.Hierarchy.Node> nodes, ref List<Schema.Solution.Item> solutionExecuteList)
        {
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].category)
                    {
                        case galrarix.Schema.Hierarchy.Category.Folder:
                            {
                                if (nodes[i].nodes.Count > 0)
                                {
                                    // Passing the child list by ref requires nodes to be a field
                                    // of the node, not a property.
                                    if (GetSolutionEventsRecursive(ref nodes[i].nodes, ref solutionExecuteList) == false)
                                    {
                                        return false;
                                    };
                                };
                                break;
                            }
                        case galrarix.Schema.Hierarchy.Category.Solution:
                            {
                                if (nodes[i].solution != null)
                                {
                                    solutionExecuteList.Add(nodes[i].solution.item);
                                };
                                break;
                            }
                    };
                };
                return true;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
                // An exception ends the walk with false, leaving the list partly filled; Sync then
                // ignores it.
                return false;
            }
        }
    }
}
