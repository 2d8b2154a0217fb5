/*
 * Keeps an ordered list of connection template items that belongs to one product item. The list
 * can be stored two ways: as an XML file under a directory, or in a compact binary form through
 * INxSerializable under fixed type IDs. Sync sets the parent links on the list and its items.
 * Neither stored form carries those links, so Sync has to run again after either form is read.
 * Add, Remove and CreateUniqueCode take a private lock, while lookups, counting and the indexer
 * read the list directly. TreeNodeSet copies the enabled state onto a WinForms tree node and its
 * neighbours, and both Clone overloads make deep copies by an XML round trip.
 */
using galrarix.Connection;
using galrarix.Connection.Template;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace galrarix.Connection.Template
{
    [Serializable]
    [XmlType("ConnectionTemplateList", Namespace = "Schema.Connection.Template")]
    public class List
        : INxSerializable
        {
       
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public bool enabled = true;
        [XmlAttribute]
        public string redirectProductCode = "";
        [XmlAttribute]
        public string other = "";
        [XmlElement("ConnectionTemplateItem")]
        public List<Item> items = new List<Item>();
        [XmlIgnore]
        public galrarix.Schema.Product.Item parent;
        /// <summary>
        /// Lock object shared by Add, Remove and CreateUniqueCode. It is private, so XmlSerializer
        /// skips it, and Deserialize assigns a new one after a binary read.
        /// </summary>
        private object lockThis = new Object();

        /// <summary>
        /// Type ID for the binary form; SerializeFastRegister binds it to List, and binds Item to
        /// the neighbouring value 2321.
        /// </summary>
        public const short fixedID = 2320;
        public List() { }

        public static void SerializeFastRegister()
        {
            galrarix.Library.Serialize.Register(typeof(List), List.fixedID);
            galrarix.Library.Serialize.Register(typeof(Item), (short)2321);
        }

        /// <summary>
        /// Writes ID, enabled, the item count and then each item. Deserialize reads back in this
        /// exact order, so any change must be made in both methods.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(ID);
            w.WriteObject(enabled);
          
            // The count goes before the items so that Deserialize knows how many objects to read.
            w.WriteObject(items.Count);
          
            for (int c = 0; c < items.Count; c++)
                w.WriteObject(items[c]);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            ID = (Guid)r.ReadObject();
            enabled = (bool)r.ReadObject();
           
            int iOuter = (int)r.ReadObject();
            // A fresh list replaces any existing items rather than appending to them.
            items = new List<Item>();
            for (int c = 0; c < iOuter; c++)
                items.Add((Item)r.ReadObject());

            // Gives the locking methods an object to lock on once the binary load is done.
            lockThis = new Object();
        }

        /// <summary>
        /// Assigning through the indexer skips Add, so the new item's parent link is not set here.
        /// </summary>
        [XmlIgnore]
        public Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public int CountVisible()
        {
            int count = 0;
            for (int c = 0; c < items.Count; c++)
                if (items[c].visible)
                    count++;

            return count;
        }

        /// <summary>
        /// Points the list at the product item, then points each item back at this list and passes
        /// the product item on to its property. Items added later get their list link from Add but
        /// are not synced.
        /// </summary>
        public void Sync(galrarix.Schema.Product.Item parent)
        {
            this.parent = parent;
            for (int c = 0; c < items.Count; c++)
            {
                items[c].parent = this;
                items[c].property.Sync(parent);
            }
        }

        /// <summary>
        /// Returns the first enabled item's position. If items exist but none is enabled, item 0 is
        /// switched on as a side effect and 0 is returned. Only an empty list gives -1. Example:
        /// flags false, true, true give 1; flags false, false give 0 and item 0 becomes enabled.
        /// </summary>
        public int GetPrimaryConnectionIndex()
        {
            int c;

            for (c = 0; c < items.Count; c++)
                if (items[c].enabled)
                    return c;

            if (items.Count > 0)
            {
                items[0].enabled = true;
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Same selection rule as GetPrimaryConnectionIndex, including enabling item 0 when nothing
        /// is enabled, but returns the item, or null when the list is empty.
        /// </summary>
        public Item GetPrimaryConnection()
        {
            int c;

            for (c = 0; c < items.Count; c++)
                if (items[c].enabled)
                    return items[c];

            if (items.Count > 0)
            {
                items[0].enabled = true;
                return items[0];
            }

            return null;
        }

        /// <summary>
        /// Setting parent here keeps every item added through Add linked to this list.
        /// </summary>
        public void Add(Item xitem)
        {
            lock (lockThis)
            {
                xitem.parent = this;
                items.Add(xitem);
            }
        }

        public void Remove(Item xitem)
        {
            lock (lockThis)
            {
                items.Remove(xitem);
            }
        }

        /// <summary>
        /// Linear search that returns the first match. On a miss, xitem is set to null and the
        /// result is false.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
        {
            foreach (Item i in items)
            {
                if (i.ID.Equals(ID))
                {
                    xitem = i;
                    return true;
                }
            }
            xitem = null;
            return false;
        }

        /// <summary>
        /// Compares codes with string.Equals, which is ordinal and case-sensitive, so "c0001" does
        /// not match "C0001".
        /// </summary>
        public bool FindCode(string code, out Item xitem)
        {
            foreach (Item i in items)
            {
                if (i.code.Equals(code))
                {
                    xitem = i;
                    return true;
                }
            }
            xitem = null;
            return false;
        }

        /// <summary>
        /// Appends the built-in templates through Add, so each one gets its parent link. Items
        /// already in the list are kept.
        /// </summary>
        public void CreateStandardDefaults()
        {

            Add(new Item(Platform.MsSQL, true));
            Add(new Item(Platform.MsSQL, false));
            Add(new Item(Platform.MsSQL, false, "EntraServicePrincipal"));
            Add(new Item(Platform.MsSQL, false, "EntraDefault"));
            Add(new Item(Platform.MsSQLMDF, true));
            Add(new Item(Platform.MsSQLMDF, false));
            Add(new Item(Platform.MsSQLMDF, true, "LocalDB"));
            Add(new Item(Platform.Oracle, false));
            Add(new Item(Platform.Other, false, "Excel"));
            Add(new Item(Platform.MySQL, false));
            Add(new Item(Platform.Other, false, "OracleODBC"));
            Add(new Item(Platform.Other, false, "Sybase"));
            Add(new Item(Platform.Other, false, "Teradata"));
            Add(new Item(Platform.Db2, false));
            // Second Db2 entry, changed just after it is added by reaching the last position in
            // the list.
            Add(new Item(Platform.Db2, false));
            var t = items[items.Count - 1];
            t.providerName = "IBM.Data.DB2.iSeries";
            t.description.xntext = "DB2 iSeries";
            Add(new Item(Platform.Other, false, "InformixDB"));
            Add(new Item(Platform.Other, false, "SqlAnywhere"));
            Add(new Item(Platform.Other, false, "SQLite"));
            Add(new Item(Platform.Other, false, "Teradata")); 
            Add(new Item(Platform.Other, false, "PostgreSQL"));
            Add(new Item(Platform.Other, true, "PostgreSQL")); 
            Add(new Item(Platform.Other, false, "HANA")); 
            Add(new Item(Platform.Other, true, "HANA"));
            Add(new Item(Platform.Other, false, "CSV"));
            Add(new Item(Platform.Other, false, "ODBC System DSN"));
            Add(new Item(Platform.Other, true, "ODBC File DSN"));
            Add(new Item(Platform.Other, false, "Snowflake DSN"));
            Add(new Item(Platform.Other, false, "MongoDB DSN"));
            Add(new Item(Platform.Other, false, "CDataOData"));
            Add(new Item(Platform.Other, false, "FoxPro"));
            Add(new Item(Platform.Other, false, "ApacheDrill"));
        }

        /// <summary>
        /// Tries "C0001" up to "C3999" and returns the first code no item uses. Example: with C0001
        /// and C0003 taken, the result is C0002. The whole scan holds the lock, so two callers
        /// cannot both be handed the same free code.
        /// </summary>
        public string CreateUniqueCode()
        {
            const string pattern = "C{0:0000}";
            lock (lockThis)
            {
                for (int i = 1; i < 4000; i++)
                {
                    string code = string.Format(pattern, i);
                    bool found = false;
                    for (int c = 0; c < items.Count; c++)
                        if (items[c].code.Equals(code))
                        {
                            found = true;
                            break;
                        }

                    if (!found)
                        return code;
                }

                // Used only when all 3999 numbered codes are taken.
                return Guid.NewGuid().ToString();
            }
        }

        public string folderName(string directory)
        {
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            return (directory);
        }

        /// <summary>
        /// Builds the file path from the groomed folder; templateMode picks
        /// "_connectionTemplates.xml" instead of "_connection.xml".
        /// </summary>
        public string fileName(string directory, bool templateMode) 
        {
            if(templateMode == true)
                return (folderName(directory) + "_connectionTemplates.xml");
            return (folderName(directory) + "_connection.xml");
        }

        /// <summary>
        /// Creates the folder if needed before writing. Any exception is shown through the log and
        /// swallowed, so the caller is not told whether the write succeeded.
        /// </summary>
        public void SerializeWrite(string directory, bool templateMode) 
        {
            try {
                galrarix.Library.Files.FolderEnsureExists(folderName(directory));
                galrarix.Library.Serialize.XmlFileWrite(fileName(directory, templateMode), this);
            }
            catch (Exception _e) {
                galrarix.Debug.Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, _e.Message);
            }
        }

        /// <summary>
        /// Returns a new List and leaves this instance untouched. On any error it shows the message
        /// and returns null. The returned list's parent links are empty until Sync runs.
        /// </summary>
        public List SerializeRead(string directory, bool templateMode) 
        {
            try {
                List myT = (List)galrarix.Library.Serialize.XmlFileRead(fileName(directory, templateMode), typeof(List));
                return (myT);
            }
            catch (Exception _e) {
                galrarix.Debug.Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, _e.Message);
                return (null);
            }
        }

        /// <summary>
        /// Sets the node's caption, colour and images from enabled, and tags the node with this
        /// list. Child nodes tagged with an Item are refreshed as well. Exceptions are logged
        /// rather than thrown.
        /// </summary>
        public void TreeNodeSet(TreeNode node)
        {
            try {
                node.Text = "Connection";
                if (enabled == false) {
                    node.ForeColor = Color.Gray;
                    node.ImageKey = "ConnDisabled";
                }
                else {
                    node.ForeColor = Color.Black;
                    node.ImageKey = "ConnEnabled";
                }
                node.Name = this.ID.ToString();
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = this;
                foreach (TreeNode tn in node.Nodes) {
                    if (tn.Tag != null && tn.Tag is Item)
                        ((Item)tn.Tag).TreeNodeSet(tn, true);
                }

                if (node.Parent != null && node.Parent.Tag != null) { //Set Product Item to Gray if Connection or Product List is disabled
                    bool pEnable = true;
                    if (node.Parent.Tag is galrarix.Schema.Product.Item) {
                        // A ProductList two levels up can gray the product node even when this
                        // list is enabled.
                        if (node.Parent.Parent != null && node.Parent.Parent.Tag != null && node.Parent.Parent.Tag is galrarix.Client.Settings.Metadata.ProductList) {
                            pEnable = ((galrarix.Client.Settings.Metadata.ProductList)node.Parent.Parent.Tag).enabled;
                        }
                        if (pEnable == false || this.enabled == false)
                            node.Parent.ForeColor = Color.Gray;
                        else
                            node.Parent.ForeColor = Color.Black;
                    }
                }
            }
            catch (Exception ex) {
                galrarix.Debug.Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Deep-copies the given source, not this instance. XmlIgnore fields such as parent are not
        /// carried over, so the copy needs Sync.
        /// </summary>
        public List Clone(ref List source)
        {
            MemoryStream stream = null;
            try {                
                stream = new MemoryStream();
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(source.GetType());
                ser.Serialize(stream, source);
                stream.Position = 0;
                return (List)ser.Deserialize(stream);
            }
            catch (Exception _e) {
                throw (_e);
            }
            finally {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Returns an XML round-trip copy of the item at index. A bad index throws, and the
        /// exception is thrown on from the catch.
        /// </summary>
        public Item Clone(int index)
        {
            MemoryStream stream = null;
            Item item = null;
            try {
                item = items[index];
                stream = new MemoryStream();
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(item.GetType());
                ser.Serialize(stream, item);
                stream.Position = 0;
                return (Item)ser.Deserialize(stream);
            }
            catch (Exception _e) {
                throw (_e);
            }
            finally {
                if (stream != null)
                    stream.Close();
            }
        }
    } 
}
