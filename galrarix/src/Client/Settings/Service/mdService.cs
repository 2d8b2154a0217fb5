/*
 * Describes locally hosted services and the list that saves them to an XML file in the client
 * settings folder. Each Item derives its API and REST addresses from its channel. When
 * addressBaseURL is set, it also gives an outside-facing variant that swaps the host for that base
 * address. Resolve rewrites the service code, description and ports in place, filling
 * "{_InstanceId}", "{_InstanceCode}" and "{_InstanceDesc}" from App.instance when that instance is
 * active. Each item also carries an Email.Item, serialized with it. Unlike the remote-server list,
 * these items keep no link to their list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Types;
using System.Linq;

namespace galrarix.Client.Settings.Service
    {

    [Serializable()]
    [XmlType(Namespace = "Schema.Client.Settings", TypeName = "ServiceItem")]
    public class Item : IComparable<Item>
        {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public bool enabled = false;
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string aliasCodes = "";
        public string description = "";
        public galrarix.Types.Channel.Item channel = new galrarix.Types.Channel.Item();
        /// <summary>
        /// Must hold a full URL containing "://" for applicationServiceExternalURL to recognise its
        /// host.
        /// </summary>
        public string applicationServiceURL = ""; // external URL allows internal/external comparison
        public string addressBaseURL = ""; // internal hostname reference
        public string addressProxyURL = "";
        public bool allowRemoteSiteSetup = false;
        public bool allowRemoteSiteSetupSettings = true;
        public string allowRemoteSiteSetupProtectUsers = "";
        public bool allowTwoFactorAuth = true;
        public string brandLogoPath = "";
        public int brandLogoHeight = 0;
        public string brandTitleBcolor = "";
        public string brandTitleFcolor = "";
        public string activeDirectoryDomainDefault = "";
        public string activeDirectoryAliasDefaults = "";
        public string webAccessControlAllowOrigin = "";
        public string attribute1 = "";
        public string attribute2 = "";
        public string attribute3 = "";

        public Email.Item email = new Email.Item();

        public Item() { }


        /// <summary>
        /// Returns the trimmed applicationServiceURL when no base address is set, and "" when there
        /// is no URL to rewrite.
        /// </summary>
        [XmlIgnore]
        public string applicationServiceExternalURL
            {
            get
                {
                if (this.addressBaseURL.Length == 0) { return this.applicationServiceURL.Trim(); }
                if (this.applicationServiceURL.Trim().Length == 0) { return ""; }

                string externalURL = this.applicationServiceURL;
                string schemeAndHost, hostName;
                // The host is taken as the text between "://" and the next "/"; if that search
                // fails, the URL is returned with only trimming applied.
                if (Strings.FindBlock("://", "/", ref externalURL, out schemeAndHost, out hostName) == true)
                    {
                    // Only a local host name is swapped: "localhost" or this machine's name,
                    // compared case-insensitively; any other host is left alone.
                    if (hostName.Equals("localhost", StringComparison.OrdinalIgnoreCase) == true || hostName.Equals(System.Environment.MachineName, StringComparison.OrdinalIgnoreCase) == true)
                        {
                        // Replace changes every occurrence of the host text in the URL, not just
                        // the host part, so a path segment spelled like the host changes too.
                        externalURL = externalURL.Replace(hostName, this.addressBaseURL);
                        }
                    }

                return externalURL.Trim();
                }
            }

        [XmlIgnore]
        public string apiServiceURL
            {
            get
                {
                return this.channel.url(true, "Api");
                }
            }

        [XmlIgnore]
        public string apiServiceExternalURL
            {
            get
                {
                // With no base address, the internal API URL also serves as the external one.
                if (this.addressBaseURL.Length == 0) { return this.apiServiceURL; }
                return this.channel.url(this.addressBaseURL, "Api");
                }
            }

        /// <summary>
        /// The REST endpoint always uses port2 and the "Rest/" path; it uses HTTPS only when the
        /// channel protocol is Https and HTTP for every other protocol value.
        /// </summary>
        [XmlIgnore]
        public string restServiceURL
            {
            get
                {
                if(channel.protocol == Types.Channel.Protocol.Https)return this.channel.url(true, galrarix.Types.Channel.Protocol.Https, this.channel.port2, "Rest/");
                return this.channel.url(true, galrarix.Types.Channel.Protocol.Http, this.channel.port2, "Rest/");
                }
            }


        [XmlIgnore]
        public string restServiceExternalURL
            {
            get
                {
                if (this.addressBaseURL.Length == 0) { return this.restServiceURL; }
                if (channel.protocol == Types.Channel.Protocol.Https) return this.channel.url(this.addressBaseURL, galrarix.Types.Channel.Protocol.Https, this.channel.port2, "Rest/");
                return this.channel.url(this.addressBaseURL, galrarix.Types.Channel.Protocol.Http, this.channel.port2, "Rest/");
                }
            }

        /// <summary>
        /// Sorting key is description followed by code, the same rule as for remote-server items.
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


        /// <summary>
        /// Placeholders are filled first. Then, for an active instance with
        /// webChannelUseInstanceCode set and a non-empty instance code, that code replaces the
        /// whole result. Example: serviceCode "mdService{_InstanceId}" with instance idNo "7" and
        /// code "A1" resolves to "mdService7" when the flag is false, and to "A1" when it is true.
        /// </summary>
        public string ResolveCode()
            {
            string code = ResolveValue(this.channel.serviceCode);
            if (galrarix.App.instance.Active() == true)
                {
                if(galrarix.App.instance.webChannelUseInstanceCode == true)
                    {
                    if (galrarix.App.instance.code.Length > 0)
                        {
                        code = galrarix.App.instance.code;
                        }
                    }
                }
            return code;
            }

        /// <summary>
        /// Follows the same order as ResolveCode, governed by webChannelUseInstanceDesc and the
        /// instance description.
        /// </summary>
        public string ResolveDescription()
            {
            string description = ResolveValue(this.description);
            if (galrarix.App.instance.Active() == true)
                {
                if (galrarix.App.instance.webChannelUseInstanceDesc == true)
                    {
                    if (galrarix.App.instance.description.Length > 0)
                        {
                        description = galrarix.App.instance.description;
                        }
                    }
                }
            return description;
            }

        /// <summary>
        /// Without an active instance (both code and idNo set), the value comes back unchanged,
        /// placeholders included.
        /// </summary>
        public string ResolveValue(string value)
            {
            if (galrarix.App.instance.Active() == true)
                {
                value = value.Replace("{_InstanceId}", galrarix.App.instance.idNo);
                value = value.Replace("{_InstanceCode}", galrarix.App.instance.code);
                value = value.Replace("{_InstanceDesc}", galrarix.App.instance.description);
                }
            return value;
            }

        /// <summary>
        /// Overwrites the stored fields, so placeholders are gone after the first call and a later
        /// SerializeWrite saves the resolved values. The ports receive placeholder substitution
        /// only.
        /// </summary>
        public void Resolve()
            {
            this.channel.serviceCode = ResolveCode();
            this.description = ResolveDescription();
            this.channel.port = ResolveValue(this.channel.port);
            this.channel.port2 = ResolveValue(this.channel.port2);
            }

        /// <summary>
        /// Same display rules as the remote-server item, but with no list-level greying, since this
        /// item has no parent.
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
    [XmlType(Namespace = "Schema.Client.Settings", TypeName = "ServiceList")]
    public class List
        {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        [XmlElement("ServiceItem")]
        public List<Item> items = new List<Item>();
        [XmlIgnore]
        public Item this[int index]
            {
            get { return this.items[index]; }
            set { this.items[index] = value; }
            }

        public List() { }

        public void Add(Item xitem)
            {
            this.items.Add(xitem);
            }

        public void Remove(Item xitem)
            {
            this.items.Remove(xitem);
            }

        public bool FindID(Guid ID, out Item xitem)
            {
            foreach (Item item in this.items)
                {
                if (item.ID.Equals(ID) == true) { xitem = item; return true; }
                }
            xitem = null;
            return false;
            }

        /// <summary>
        /// Matches code case-insensitively and returns the first hit; xitem is null when nothing
        /// matches.
        /// </summary>
        public bool FindCode(string code, out Item xitem)
            {
            foreach (Item item in this.items)
                {
                if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase) == true) { xitem = item; return true; }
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
            return folderName(directory) + "_settingsServers.xml";
            }

        /// <summary>
        /// Runs only on an empty list: it adds three disabled items with codes 001 to 003, ports
        /// 4001 to 4003 and service codes mdService1 to mdService3; port2 and the server name are
        /// not set here.
        /// </summary>
        public void CreateDefaults()
            {
            if (this.items.Count >= 1) return;

            for (int i = 1; i <= 3; i++)
                {
                Item item = new Item();
                item.code = "00" + i.ToString();
                item.description = "Remote Datamodel Service";
                int port = 4000 + i;
                item.channel.port = port.ToString();
                item.channel.protocol = Types.Channel.Protocol.Http;
                item.channel.serviceCode = "mdService" + i.ToString();
                item.enabled = false;
                Add(item);
                }
            return;
            }

        public void SerializeWrite()
            {
            Client.Settings.Environment environment = new Client.Settings.Environment();
            environment.LoadSettings();
            this.SerializeWrite(environment.directory.clientSettings);
            return;
            }

        public void SerializeWrite(string directory)
            {
            try
                {
                Library.Files.FolderEnsureExists(List.folderName(directory), false);
                Library.Serialize.XmlFileWrite(List.fileName(directory), this);
                }
            catch (Exception ex)
                {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }

        /// <summary>
        /// No Sync step follows the read here, since these items hold no parent link.
        /// </summary>
        public static List SerializeRead(bool createDefaultsIfBlank)
            {
            Client.Settings.Environment environment = new Client.Settings.Environment();
            environment.LoadSettings();
            return List.SerializeRead(createDefaultsIfBlank, environment.directory.clientSettings);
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

        }
    }
