/*
 * Keeps the list of remote service connections, saves it to and loads it from an XML file in the
 * client settings folder, and paints those connections into a Windows Forms tree. Each Item points
 * back to its owning List through parent, which XML serialization skips. List.Add sets that link
 * for new items, Sync restores it for every item after a read, and Item.TreeNodeSet needs it to
 * grey out items of a disabled list. Reading and writing find the folder through a freshly loaded
 * Environment unless a directory is passed, and a failed read falls back to three disabled default
 * entries.
 */
using System;
using System.Collections.Generic;
using galrarix.Library;
using System.Xml.Serialization;
using galrarix.Debug;
using System.Linq;

namespace galrarix.Client.Settings.RemoteServers
    {

    [Serializable()]
    [XmlType(Namespace = "Schema.Client.Settings", TypeName = "RemoteServersItem")]
    public class Item : IComparable<Item>
        {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public bool enabled = false;
        /// <summary>
        /// Not serialized; only Add and Sync set it, so an item obtained from SerializeRead(bool,
        /// string) has a null parent until Sync runs.
        /// </summary>
        [XmlIgnore]
        public List parent;
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string aliasCodes = "";
        /// <summary>
        /// Public fields without XmlAttribute, such as these, are written as child elements rather
        /// than as attributes.
        /// </summary>
        public string description = "";
        public galrarix.Types.Channel.Item channel = new galrarix.Types.Channel.Item();
        public string attribute1 = "";
        public string attribute2 = "";
        public string attribute3 = "";


        /// <summary>
        /// Private, so XML serialization skips it and the flag is false again whenever the list is
        /// read back.
        /// </summary>
        private bool _directConnectMode = false;


        [XmlIgnore]
        public string applicationServiceURL = "";



        public Item() { }

        /// <summary>
        /// Orders by description followed by code, so items that share the default description
        /// "Remote Datamodel Service" sort by code, with "001" before "002".
        /// </summary>
        public int CompareTo(Item other)
            {
            try
                {
                return (this.description + this.code).CompareTo(other.description + other.code);
                }
            catch
                {
                return this.code.CompareTo(other.code);
                }
            }

        public void DirectConnectionModeSet(bool value)
            {
            _directConnectMode = value;
            }
        public bool DirectConnectionModeGet()
            {
            return _directConnectMode;
            }

        /// <summary>
        /// Copies this item's label, ID and enabled state onto the node and stores the item in Tag
        /// so a later refresh can find it. Any failure, including a missing parent, is reported
        /// through Log.ShowError and leaves the node partly updated.
        /// </summary>
        public void TreeNodeSet(System.Windows.Forms.TreeNode node)
            {
            try
                {
                if (this.code.Length > 0)
                    {
                    node.Text = this.description + " (" + this.code + ")";
                    }
                else
                    {
                    node.Text = this.description;
                    }

                node.Name = this.ID.ToString();
                if (this.enabled == true)
                    {
                    node.ForeColor = System.Drawing.Color.Black;
                    node.ImageKey = "ConnEnabled";
                    }
                else
                    {
                    node.ForeColor = System.Drawing.Color.Gray;
                    node.ImageKey = "ConnDisabled";
                    }

                // A disabled list greys every child, even an enabled one, while the image key
                // still reflects the item's own flag.
                if(this.parent.enabled == false)
                    {
                    node.ForeColor = System.Drawing.Color.Gray;
                    }

                // The selected and state images reuse the same key, so the icon stays the same
                // when the node is selected.
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = this;
                }
            catch (Exception ex)
                {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }

        }

    [Serializable()]
    [XmlType(Namespace = "Schema.Client.Settings", TypeName = "RemoteServersList")]
    public class List
        {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public bool enabled = false;

        [XmlElement("RemoteServersItem")]
        public List<Item> items = new List<Item>();
        /// <summary>
        /// Skipped by the serializer, so only items is written; its XmlElement name makes each item
        /// a repeated RemoteServersItem element directly under the list.
        /// </summary>
        [XmlIgnore]
        public Item this[int index]
            {
            get { return this.items[index]; }
            set { this.items[index] = value; }
            }

        public List() { }

        public void Add(Item xitem)
            {
            xitem.parent = this;
            this.items.Add(xitem);
            }

        /// <summary>
        /// Leaves parent on the removed item untouched.
        /// </summary>
        public void Remove(Item xitem)
            {
            this.items.Remove(xitem);
            }

        /// <summary>
        /// Linear scan that returns the first item with this ID; on no match xitem is null.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
            {
            foreach (Item item in this.items)
                {
                if (item.ID.Equals(ID) == true) { xitem = item; return true; }
                }
            xitem = null;
            return false;
            }

        // SERIALIZE
        public static string folderName(string directory)
            {
            Library.Files.FolderGroomWithSlash(ref directory);
            return directory;
            }

        public static string fileName(string directory)
            {
            return folderName(directory) + "_settingsRemoteServers.xml";
            }

        /// <summary>
        /// Runs only on an empty list. Pass i gives code "00"+i, port 4000+i and port2 4004+i, so
        /// the entries are 001/4001/4005, 002/4002/4006 and 003/4003/4007, all disabled; adding
        /// them through Add sets their parent.
        /// </summary>
        public void CreateDefaults()
            {
            if (this.items.Count >= 1) return;

            for (int i = 1; i <= 3; i++)
                {
                Item item = new Item();
                item.code = "00" + i.ToString();
                int port = 4000 + i;
                int port2 = 4004 + i;
                item.channel.port = port.ToString();
                item.channel.port2 = port2.ToString();
                item.channel.onlineLibraries = false;
                item.channel.authentication = galrarix.Types.Channel.Item.Authentication.Default;
                item.channel.protocol = galrarix.Types.Channel.Protocol.Http;
                item.channel.serviceCode = "mdService" + i.ToString();
                item.channel.serverName = "localhost";
                item.description = "Remote Datamodel Service";
                item.enabled = false;
                Add(item);
                }
            return;
            }

        public void SerializeWrite()
            {
            // Loads the environment afresh on each call to find the client settings folder.
            Client.Settings.Environment environment = new Client.Settings.Environment();
            environment.LoadSettings();
            this.SerializeWrite(environment.directory.clientSettings);
            return;
            }

        public void SerializeWrite(string directory)
            {
            try
                {
                // Errors from creating the folder or writing the file are only reported through
                // Log.ShowError, so a failed save does not reach the caller as an exception.
                Library.Files.FolderEnsureExists(List.folderName(directory), false);
                Library.Serialize.XmlFileWrite(List.fileName(directory), this);
                }
            catch (Exception ex)
                {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }

        public static List SerializeRead(bool createDefaultsIfBlank)
            {
            Client.Settings.Environment environment = new Client.Settings.Environment();
            environment.LoadSettings();
            // Only this overload calls Sync, so callers that pass a directory must call Sync
            // themselves before relying on parent.
            List cache = List.SerializeRead(createDefaultsIfBlank, environment.directory.clientSettings);
            cache.Sync();
            return cache;
            }

        public static List SerializeRead(bool createDefaultsIfBlank, string directory)
            {
            try
                {
                List cache = (List)Library.Serialize.XmlFileRead(List.fileName(directory), typeof(List));
                if (cache == null)
                    {
                    cache = new List();
                    }
                // Defaults are added only when requested and the read produced no items; a null
                // result from the read otherwise gives an empty list.
                if (createDefaultsIfBlank == true && cache.items.Count < 1)
                    {
                    cache.CreateDefaults();
                    }
                return cache;
                }
            catch (Exception ex)
                {
                Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().Module + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                // After an exception the defaults are created regardless of createDefaultsIfBlank.
                List cache = new List();
                cache.CreateDefaults();
                return cache;
                }
            }

        public void Sync()
            {
            for(int pos=0; pos<this.items.Count; pos++)
                {
                this.items[pos].parent = this;
                }
            }

        public void TreeNodeSet(System.Windows.Forms.TreeNode node)
            {
            try
                {
                node.Text = "Remote Connections";

                if (this.enabled == false)
                    {
                    node.ForeColor = System.Drawing.Color.Gray;
                    node.ImageKey = "ConnDisabled";
                    }
                else
                    {
                    node.ForeColor = System.Drawing.Color.Black;
                    node.ImageKey = "ConnEnabled";
                    }

                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = this;

                // Only child nodes whose Tag holds an Item are refreshed, so a change to the
                // list's enabled flag reaches their colours; other children are left as they are.
                if (node.Nodes.Count > 0)
                    {
                    foreach(System.Windows.Forms.TreeNode childnode in node.Nodes)
                        {
                        if(childnode.Tag != null && childnode.Tag is Item)
                            {
                            ((Item)childnode.Tag).TreeNodeSet(childnode);
                            }
                        }
                    }
                }
            catch (Exception ex)
                {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }


        }
    }
