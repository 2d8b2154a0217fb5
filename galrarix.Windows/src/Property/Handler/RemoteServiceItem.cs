/*
 * Connects a remote server settings Item to a property bag. The constructor builds one Spec for
 * each editable setting, named by localized text, and subscribes to the bag's GetValue and
 * SetValue events. _GetValue matches the Spec name against the stored key strings and copies the
 * matching field of the item or its channel into the event args. _SetValue does the reverse,
 * trimming strings and casting the other values, then calls TreeNodeSet for each node in the
 * supplied list. The key strings are shared state: they must be filled before any Spec is created,
 * and the same strings decide which branch handles each event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Client.Settings.RemoteServers;
using galrarix.Debug;
using galrarix.Types.Channel;
using galrarix.Windows.Property.Grid;

namespace galrarix.Windows.Property.Handler
{
    using Item = galrarix.Client.Settings.RemoteServers.Item;

    public class RemoteServiceItem
    {
        /// <summary>
        /// Public so other code can reach the Specs built in the constructor and the events wired
        /// to this object.
        /// </summary>
        public Bag _bag = null;
        /// <summary>
        /// The settings object is edited in place: _SetValue writes straight into it and its
        /// channel, with no copy kept.
        /// </summary>
        public Item _remoteServerItem = null;
        /// <summary>
        /// May be null, in which case no nodes are refreshed after a change.
        /// </summary>
        private List<TreeNode> _treeNodeUpdateList = null; // A list of nodes to update via the grid 
        /// <summary>
        /// May be null, in which case LanguageTextGet returns each key text unchanged.
        /// </summary>
        private Localization _localization = null;

        /// <summary>
        /// Left unlocalized, unlike the keys the constructor fills. Each key is both a Spec name
        /// and the text matched in _GetValue and _SetValue. If two keys localize to the same text,
        /// the earlier branch in each chain handles both.
        /// </summary>
        private string KeyID = "ID";
        private string KeyEnable;
        private string KeyCode;
        private string KeyAliasCodes;
        private string KeyDescription;
        private string KeyProtocol;
        private string KeyPort;
        private string KeyConnectionTimeoutSeconds;
        private string KeyServerName;
        private string KeyServiceCode;
        private string KeyPassword;
        private string KeyKeepAlive;
        private string KeyCompressEnabled;
        private string KeyCompressExceedsLength;
        private string KeyEncryptEnabled;

        /// <summary>
        /// Any failure in the body is logged and construction stops at that point, so Specs after
        /// the failing step are missing from the bag.
        /// </summary>
        public RemoteServiceItem(Item remoteServerItem, List<TreeNode> treeNodeUpdateList, Localization localization)
        {
            try
            {
                string category = "";

                _treeNodeUpdateList = treeNodeUpdateList;
                _bag = new Bag();
                _remoteServerItem = remoteServerItem;
                _localization = localization;

                // The keys must be set before any Spec is created, because each Spec takes its
                // name from them and both handlers compare against the same strings.
                KeyEnable = LanguageTextGet("Enable");
                KeyCode = LanguageTextGet("Code");
                KeyAliasCodes = LanguageTextGet("AliasCodes");
                KeyDescription = LanguageTextGet("Description");
                KeyProtocol = LanguageTextGet("CommunicationProtocol");
                KeyPort = LanguageTextGet("CommunicationPortNo");
                KeyConnectionTimeoutSeconds = LanguageTextGet("ConnectionTimeout");
                KeyServerName = LanguageTextGet("ServerName");
                KeyServiceCode = LanguageTextGet("ServiceCode");
                KeyPassword = LanguageTextGet("Password");
                KeyKeepAlive = LanguageTextGet("KeepAlive");
                KeyCompressEnabled = LanguageTextGet("DataCompression");
                KeyCompressExceedsLength = LanguageTextGet("DataExceedsLength");
                KeyEncryptEnabled = LanguageTextGet("DataEncryption");

                // Both events go through the name-matching chains below, so this one object serves
                // every Spec in the bag.
                _bag.GetValue += new SpecEventHandler(_GetValue);
                _bag.SetValue += new SpecEventHandler(_SetValue);

                // In direct connection mode the enable switch and the code, alias and description
                // attributes are left out, and only the password and the connection details are
                // added.
                if (!_remoteServerItem.DirectConnectionModeGet())
                {
                    // Connection details
                    category = " " + LanguageTextGet("Connection"); // Blank to avoid Language Mismatch
                    _bag.Properties.Add(new Spec(KeyEnable, typeof(bool), category, "When Remote Connections are enabled you can access remote Services over the Internet or Intranet. The Service is used by the Excel Addin, Query Builder and Explorer. Having many Clients all pointing to the same central Server running the Service means that just the Service needs connections to the databases.  Make sure that the Service is running before trying to connect to it."));

                    // Attributes
                    category = LanguageTextGet("Attributes");
                    _bag.Properties.Add(new Spec(KeyCode, typeof(string), category, "Unique short code to identify the reports against this Service.  All reports created on this Service will contain this code so care should be taken when selecting or changing it.  If the code is changed, reports with the previous code will have to be redirected using alias codes."));
                    _bag.Properties.Add(new Spec(KeyAliasCodes, typeof(string), category, "Comma delimited list of alias codes that can be redirected to this Service.  This is useful when you have changed the unique Code that is tagged on all reports against a Service and wish to redirect existing reports to the new code. Other uses would be for budgeting where you want to redirect reports between Acutal and Budget Services."));
                    _bag.Properties.Add(new Spec(KeyDescription, typeof(string), category, "Remote Service connection description. Once connected to the Service the Service description will be used in place of this description"));
                }
                else
                {
                    // Security
                    category = " " + LanguageTextGet("Security"); // Blank to avoid Language Mismatch
                }
                
                // The category here is whatever the branch above left in the variable. That is
                // Attributes in the normal case and Security in direct mode, so the password sits
                // beside code and description unless direct mode is on.
                Spec password = new Spec(KeyPassword, typeof(string), category, "Password to access Service.  (Only required if Service is password protected)");
                // PasswordPropertyTextAttribute.Yes marks the value as password text, which the
                // WinForms PropertyGrid shows masked.
                password.Attributes = new Attribute[] { PasswordPropertyTextAttribute.Yes };
                _bag.Properties.Add(password);

                // Connection Details
                category = LanguageTextGet("ConnectionDetails");
                // Protocol and KeepAliveLevel are enum types, and the setter casts back to the
                // same types, so the boxed value must be of exactly that enum.
                _bag.Properties.Add(new Spec(KeyProtocol, typeof(Protocol), category, "Communication Protocol Tcp, Http or Https.  Select the same protocol as the Service you are connecting to"));
                // Port is kept as a string so it can stay blank; this class stores the blank as
                // given and does not fill in 80 or 443 itself.
                _bag.Properties.Add(new Spec(KeyPort, typeof(string), category, "Port number eg 4001 or blank.  The port number will be whatever the Service has been configured to. Remember to check that the port number is unblocked on the Firewall.  If the port is left blank it will default to port 80 for http and 443 for https"));
                // The value 0 is passed through unchanged; this class does not replace it with
                // 1800.
                _bag.Properties.Add(new Spec(KeyConnectionTimeoutSeconds, typeof(int), category, "Connection timeout in seconds when sending or receiving data. 0=Use Default (1800 seconds). Normally 1800 seconds (30 mins) is enough time to reconnect over poor communication lines but if you have long running queries or tasks, increase the timeout to 2700 (45 mins) or 3600 (1 hour).  Note: the Application Service 'Connection Timeout' should also be increased to equal or greater then this timeout value in 'Client Setup\\Services'."));
                _bag.Properties.Add(new Spec(KeyServerName, typeof(string), category, "Server Name  eg. localhost, myservername or a ip address.  Enter the Server Name of the Service to connect to.  This will be the computer name of the Service or if using the Internet it will be the IP address or domain name."));
                _bag.Properties.Add(new Spec(KeyServiceCode, typeof(string), category, "Service Code off the Service you are connecting to  eg. mdService1.  This appears in the Web Channel as http://localhost/mdService1Rest/Index"));
                _bag.Properties.Add(new Spec(KeyKeepAlive, typeof(KeepAliveLevel), category, "Keep the connection alive and active with heartbeats during long running queries and tasks.  Default is recommended as it gives the best overall performance while High will be slightly slower due to heartbeats being applied to even more tasks like query aggregations which are normally pretty quick to finish and do not require a heartbeat. Cloud Services such as AWS and Azure incorporate 'Idle Timeouts' which unfortunately terminates the connection if no activity is detected. As a countermeasure measure use Default or High, otherwise long running queries or tasks will be prematurely cut off upon reaching the Idle Timeout threshold. The default Idle Timeout for AWS is 1 minute and Azure is 4 minutes. As an alternative to turning on this option, the VM 'Idle Timeouts' can be extended in the VM configuration e.g up to 30 minutes.  See the install guide for more details."));
            }
            catch (Exception ex)
            {
                // Logged rather than rethrown, so the caller still receives an object, possibly
                // with fewer Specs.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Get the localized text
        /// </summary>
        private string LanguageTextGet(string text)
        {
            // For example, with no localization object the key "Enable" becomes the display name
            // "Enable".
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Fills e.Value from the item for the Spec named by e.Property.Name. string.Equals is
        /// ordinal and case-sensitive, so names must match the key strings exactly. A name that
        /// matches no key leaves e.Value as it was.
        /// </summary>
        private void _GetValue(object sender, SpecEventArgs e)
        {
            try
            {
                if (e.Property.Name.Equals(KeyID))
                {
                    e.Value = _remoteServerItem.ID;
                }
                else if (e.Property.Name.Equals(KeyCode))
                {
                    e.Value = _remoteServerItem.code;
                }
                else if (e.Property.Name.Equals(KeyAliasCodes))
                {
                    e.Value = _remoteServerItem.aliasCodes;
                }
                else if (e.Property.Name.Equals(KeyDescription))
                {
                    e.Value = _remoteServerItem.description;
                }
                else if (e.Property.Name.Equals(KeyEnable))
                {
                    e.Value = _remoteServerItem.enabled;
                }
                else if (e.Property.Name.Equals(KeyProtocol))
                {
                    // Channel fields are read through _remoteServerItem.channel. If that is null,
                    // the exception is caught below and e.Value keeps its prior value.
                    e.Value = _remoteServerItem.channel.protocol;
                }
                else if (e.Property.Name.Equals(KeyPort))
                {
                    e.Value = _remoteServerItem.channel.port;
                }
                else if (e.Property.Name.Equals(KeyConnectionTimeoutSeconds))
                {
                    e.Value = _remoteServerItem.channel.timeOutSeconds;
                }
                else if (e.Property.Name.Equals(KeyServerName))
                {
                    e.Value = _remoteServerItem.channel.serverName;
                }
                else if (e.Property.Name.Equals(KeyServiceCode))
                {
                    e.Value = _remoteServerItem.channel.serviceCode;
                }
                else if (e.Property.Name.Equals(KeyPassword))
                {
                    e.Value = _remoteServerItem.channel.password;
                }
                else if (e.Property.Name.Equals(KeyCompressEnabled))
                {
                    // Compression and encryption settings sit one level deeper, so a null
                    // compression or encryption object also ends in the catch below.
                    e.Value = _remoteServerItem.channel.compression.enabled;
                }
                else if (e.Property.Name.Equals(KeyCompressExceedsLength))
                {
                    e.Value = _remoteServerItem.channel.compression.exceedsLength;
                }
                else if (e.Property.Name.Equals(KeyEncryptEnabled))
                {
                    e.Value = _remoteServerItem.channel.encryption.enabled;
                }
                else if (e.Property.Name.Equals(KeyKeepAlive))
                {
                    e.Value = _remoteServerItem.channel.keepAliveLevel;
                }
            }
            catch (Exception ex)
            {
                // A failed read is logged, and the event args keep whatever value they held
                // before.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Writes e.Value back into the item using the same name matching as _GetValue, then
        /// refreshes the tree nodes.
        /// </summary>
        private void _SetValue(object sender, SpecEventArgs e)
        {
            try
            {
                if (e.Property.Name.Equals(KeyID))
                {
                    // Unboxing casts like this one throw InvalidCastException unless the value is
                    // exactly the expected type. The catch below logs it and the field is left
                    // unchanged.
                    _remoteServerItem.ID = (Guid)e.Value;
                }
                else if (e.Property.Name.Equals(KeyCode))
                {
                    // Strings are trimmed before storing, so " AB1 " is saved as "AB1". A null
                    // e.Value throws on ToString, which is logged and also skips the node refresh.
                    _remoteServerItem.code = e.Value.ToString().Trim();
                }
                else if (e.Property.Name.Equals(KeyAliasCodes))
                {
                    // Only the ends of the list are trimmed: " X, Y " becomes "X, Y", and spaces
                    // after each comma are kept.
                    _remoteServerItem.aliasCodes = e.Value.ToString().Trim();
                }
                else if (e.Property.Name.Equals(KeyDescription))
                {
                    _remoteServerItem.description = e.Value.ToString().Trim();
                }
                else if (e.Property.Name.Equals(KeyEnable))
                {
                    // The cast needs a boxed bool; a string such as "True" would throw and be
                    // logged.
                    _remoteServerItem.enabled = ((bool)e.Value);
                }
                else if (e.Property.Name.Equals(KeyProtocol))
                {
                    _remoteServerItem.channel.protocol = (Protocol)e.Value;
                }
                else if (e.Property.Name.Equals(KeyPort))
                {
                    // Trimmed like the other strings, so a port entered as spaces is saved as an
                    // empty string.
                    _remoteServerItem.channel.port = e.Value.ToString().Trim();
                }
                else if (e.Property.Name.Equals(KeyConnectionTimeoutSeconds))
                {
                    // Requires a boxed int, and any int is stored as is, including 0 and
                    // negatives.
                    _remoteServerItem.channel.timeOutSeconds = ((int)e.Value);
                }
                else if (e.Property.Name.Equals(KeyServerName))
                {
                    _remoteServerItem.channel.serverName = e.Value.ToString().Trim();
                }
                else if (e.Property.Name.Equals(KeyServiceCode))
                {
                    _remoteServerItem.channel.serviceCode = e.Value.ToString().Trim();
                }
                else if (e.Property.Name.Equals(KeyPassword))
                {
                    // The password is trimmed too, so leading or trailing spaces typed into it are
                    // not kept.
                    _remoteServerItem.channel.password = e.Value.ToString().Trim();
                }
                else if (e.Property.Name.Equals(KeyCompressEnabled))
                {
                    _remoteServerItem.channel.compression.enabled = ((bool)e.Value);
                }
                else if (e.Property.Name.Equals(KeyCompressExceedsLength))
                {
                    // Requires a boxed int, which is stored as the length threshold without range
                    // checks.
                    _remoteServerItem.channel.compression.exceedsLength = ((int)e.Value);
                }
                else if (e.Property.Name.Equals(KeyEncryptEnabled))
                {
                    _remoteServerItem.channel.encryption.enabled = ((bool)e.Value);
                }
                else if (e.Property.Name.Equals(KeyKeepAlive))
                {
                    // Requires a boxed KeepAliveLevel; an integer of the underlying type would not
                    // unbox here.
                    _remoteServerItem.channel.keepAliveLevel = (KeepAliveLevel)e.Value;
                }

                // Update any treeview nodes
                if (_treeNodeUpdateList != null)
                {
                    // Runs after every set, even for a name that matched no key. It calls
                    // TreeNodeSet once for each node, in list order, so every listed node shows
                    // the new values.
                    for (int _i = 0; _i < _treeNodeUpdateList.Count; _i += 1)
                    {
                        TreeNode _nodeUpdate = _treeNodeUpdateList[_i];
                        _remoteServerItem.TreeNodeSet(_nodeUpdate);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception above lands here, so a failed cast or a null value cancels both
                // the write and the node refresh.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
