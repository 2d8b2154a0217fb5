/*
 * ProductList holds product items plus connection-level settings and saves itself as XML in a
 * chosen folder. Items are added and removed directly on the items list, and FindID looks one up
 * by ID with a linear scan. ActiveCount skips items marked hidden or deleted. SerializeWrite makes
 * sure the folder exists and then writes this object to the path from fileName. SerializeRead
 * returns a separate instance loaded from that path and leaves this one unchanged. TreeNodeSet
 * labels a root tree node, tags it with this list, and colours up to three levels of child nodes
 * from the enabled flags along each path.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Client.Settings.Email;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace galrarix.Client.Settings.Metadata
{
    /// <summary>
    /// The stored list of models together with connection-level settings, written to
    /// _settingsProducts.xml.
    /// </summary>
    [Serializable, XmlType(Namespace = "Schema.Client", TypeName = "ClientSettingsProductList")]
    public class ProductList
    {
        public ProductList() { }

        /// <summary>
        /// XmlIgnore keeps this flag out of the file, so an instance returned by SerializeRead
        /// always starts with it false.
        /// </summary>
        [XmlIgnore]
        public bool imageRecompileRequired;
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public Boolean enabled = true;
        public String applicationServiceURL = "";
        public bool mqDatabaseAllow = true;
        public string mqDatabaseRestrictList = "";
        public galrarix.Client.Settings.Email.Item email = new galrarix.Client.Settings.Email.Item();

        /// <summary>
        /// Each item is written as its own ClientSettingsProductItem element directly under the
        /// list element, with no wrapper element around the collection.
        /// </summary>
        [XmlElement("ClientSettingsProductItem", typeof(ProductItem))]
        public List<ProductItem> items = new List<ProductItem>();


        public void Add(ProductItem xitem)
        {
            // Duplicates are not checked, so the same item can be added twice.
            items.Add(xitem);
        }
        public void Remove(ProductItem xitem)
        {
            // Removes only the first entry the list treats as equal, and does nothing if no entry
            // matches.
            items.Remove(xitem);
        }
        public bool FindID(Guid ID, out ProductItem xitem)
        {
            // Returns on the first matching ID, so if IDs repeat, later items with that ID are
            // never found.
            foreach (ProductItem o in items)
            {
                if (o.ID.Equals(ID))
                {
                    xitem = o;
                    return true;
                }
            }
            // On a miss, xitem is null, so callers must test the return value before using it.
            xitem = null;
            return false;
        }

        /// <summary>
        /// Counts entries not marked Hide or Delete; if the count fails, the full item count is
        /// returned instead.
        /// </summary>
        public int ActiveCount()
        {
            // The catch covers failures such as a null entry in items, where reading processAction
            // throws.
            try
            {
                // Example: for three items marked Hide, Delete and any other action, only the
                // third is counted, so the result is 1.
                int cnt = 0;
                foreach (ProductItem o in this.items)
                {
                    if (o.processAction != ProductItem.ProcessAction.Hide
                    && o.processAction != ProductItem.ProcessAction.Delete) cnt++;
                }
                return cnt;
            }
            catch
            {
                return this.items.Count;
            }
        }

        #region serialize

        /// <summary>
        /// Returns the folder path with a trailing separator, so file names can be appended
        /// directly.
        /// </summary>
        public string folderName(string directory)
        {
            Files.FolderGroomWithSlash(ref directory);
            return directory;
        }

        public string fileName(string directory)
        {
            // Because folderName ends the path with a separator, a directory such as C:\data gives
            // C:\data\_settingsProducts.xml.
            return folderName(directory) + "_settingsProducts.xml";
        }

        public void SerializeWrite(string directory)
        {
            try
            {
                // The folder is created first so that the write has somewhere to go when the
                // directory is new.
                Files.FolderEnsureExists(folderName(directory), false);
                galrarix.Library.Serialize.XmlFileWrite(fileName(directory), this);
            }
            catch (Exception ex) { Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message); }
        }

        /// <summary>
        /// Returns null when reading fails; the load routine treats that the same as an empty list.
        /// </summary>
        public ProductList SerializeRead(string directory)
        {
            try
            {
                // The result is a new object cast to ProductList, so callers must use the returned
                // value rather than expect this instance to be filled.
                return (galrarix.Client.Settings.Metadata.ProductList)galrarix.Library.Serialize.XmlFileRead(fileName(directory), GetType());
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Colours the local connections tree: a node turns grey when it or any enabled flag above
        /// it is off. Only nodes whose Tag is a product item, then a template list, then a template
        /// item are handled at each depth.
        /// </summary>
        public void TreeNodeSet(TreeNode node)
        {
            try
            {
                node.Text = "Local Connections";
                if (!this.enabled)
                {
                    node.ForeColor = System.Drawing.Color.Gray;
                    node.ImageKey = "ConnDisabled";
                }
                else
                {
                    node.ForeColor = System.Drawing.Color.Black;
                    node.ImageKey = "ConnEnabled";
                }
                // The selected and state images match the main image, so the icon does not change
                // when the node is selected.
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                // Tagging the root with this list lets tree handlers get back to the settings
                // object from the node.
                node.Tag = this;
                if (node.Nodes.Count > 0)
                {
                    foreach (TreeNode n in node.Nodes)
                    {
                        // Child nodes with a null Tag or any other Tag type are skipped, and so is
                        // everything beneath them.
                        if (n.Tag != null && n.Tag is galrarix.Schema.Product.Item)
                        {
                            galrarix.Schema.Product.Item item = (galrarix.Schema.Product.Item)n.Tag;
                            // At this first level, only the list's own enabled flag decides the
                            // colour.
                            if (!this.enabled)
                            {
                                n.ForeColor = System.Drawing.Color.Gray;
                            }
                            else
                            {
                                n.ForeColor = System.Drawing.Color.Black;
                            }
                            if (n.Nodes.Count > 0)
                            {
                                foreach (TreeNode n2 in n.Nodes)
                                {
                                    if (n2.Tag != null && n2.Tag is galrarix.Connection.Template.List)
                                    {
                                        galrarix.Connection.Template.List ctlist = (galrarix.Connection.Template.List)n2.Tag;
                                        // The flags build up down the path. If the list is enabled
                                        // but this template list is not, the node turns grey, and
                                        // so does every template item under it, whatever its own
                                        // flag.
                                        if (!this.enabled || !ctlist.enabled)
                                        {
                                            n2.ForeColor = System.Drawing.Color.Gray;
                                        }
                                        else
                                        {
                                            n2.ForeColor = System.Drawing.Color.Black;
                                        }
                                        if (n2.Nodes.Count > 0)
                                        {
                                            foreach (TreeNode n3 in n2.Nodes)
                                            {
                                                if (n3.Tag != null && n3.Tag is galrarix.Connection.Template.Item)
                                                {
                                                    galrarix.Connection.Template.Item konn = (galrarix.Connection.Template.Item)n3.Tag;
                                                    if (!this.enabled || !ctlist.enabled || !konn.enabled)
                                                    {
                                                        n3.ForeColor = System.Drawing.Color.Gray;
                                                    }
                                                    else
                                                    {
                                                        n3.ForeColor = System.Drawing.Color.Black;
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
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, and any nodes already coloured keep their
                // new colours.
                Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion serialize
    }
}
