/*
 * Shows the settings of one galrarix.Client.Settings.Service.Item as named rows of a Grid.Bag
 * property list, grouped into categories such as connection, security, email and branding. The
 * constructor translates each row label through the optional localization object, attaches
 * _GetValue and _SetValue to the bag's GetValue and SetValue events, and then adds the Grid.Spec
 * rows category by category. When the grid reads or changes a row, the handlers compare the Spec's
 * name with the translated label fields, then read or write the matching member of the service
 * item or of its channel and email parts. After every write, each TreeNode in the supplied update
 * list is passed to the service item's TreeNodeSet. The label fields serve both as the text the
 * user sees and as the keys the handlers dispatch on, so they must be set before the Specs are
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace galrarix.Windows.Property.Handler
{
    /// <summary>
    /// Built once for each service item shown in the grid. Reads and writes go straight through to
    /// _serviceItem with nothing held in between, so there is no separate commit step.
    /// </summary>
    public class ServiceItem
    {
        /// <summary>
        /// Public so the hosting grid can bind to it. Its GetValue and SetValue events are wired to
        /// this class's handlers in the constructor, and its Properties list holds the rows in the
        /// order they were added.
        /// </summary>
        public Grid.Bag _bag;
        /// <summary>
        /// The settings object is edited in place. _SetValue writes each accepted value directly
        /// into it or into its channel and email members, and _GetValue reads from those same
        /// members.
        /// </summary>
        public galrarix.Client.Settings.Service.Item _serviceItem;
        /// <summary>
        /// Tree nodes to refresh after each write. It may be null, and then _SetValue skips the
        /// refresh.
        /// </summary>
        private List<TreeNode> _treeNodeUpdateList;

        /// <summary>
        /// Optional translator for row labels and category names. When it is null, LanguageTextGet
        /// returns the lookup key unchanged, so the labels are the untranslated keys.
        /// </summary>
        private galrarix.Localization _localization;
        
        // Property keys
        private string KeyID = "ID";
        /// <summary>
        /// Each Key field is both the row's displayed name and the value the handlers compare with
        /// e.Property.Name. The initial values are overwritten in the constructor with translated
        /// text before any Spec is created. If the constructor throws part way through, the fields
        /// after that point keep these initial values.
        /// </summary>
        private string KeyEnable = "Enable";

        /// <summary>
        /// Code and description map to the item's own code and description fields in both handlers.
        /// </summary>
        private string KeyCode = "Code";
        private string KeyDescription = "Description";

        /// <summary>
        /// Bound to a row typed as galrarix.Types.Channel.Protocol. The value comes back as that
        /// enum, and _SetValue casts it directly.
        /// </summary>
        private string KeyProtocol = "CommunicationProtocol";
        private string KeyPort = "CommunicationPortNo";

        private string KeyServiceCode = "ServiceCode";
        private string KeyPassword = "Password";
        /// <summary>
        /// The three remote Site Setup labels differ only in their endings. Dispatch uses exact
        /// string equality, so their translations must stay distinct, or the earlier branch in each
        /// handler would take every match.
        /// </summary>
        private string KeyAllowRemoteSiteSetup = "AllowUserSiteSetupRemote";
        private string KeyAllowRemoteSiteSetupSettings = "AllowUserSiteSetupRemoteSettings";
        private string KeyAllowRemoteSiteSetupProtectUsers = "AllowUserSiteSetupRemoteProtectUsers";
        /// <summary>
        /// This initial text differs from the key the constructor looks up, TwoFactorAuthAllow. The
        /// label therefore only matches its row after the constructor has reached that assignment.
        /// </summary>
        private string KeyAllowTwoFactorAuth = "AllowTwoFactorAuth";

        private string KeyAuthentication = "SecurityAuthentication";
        private string KeySecurityWebAllowPasswordChange = "SecurityWebAllowPasswordChange";
        private string KeySecurityWebAllowPasswordReset = "SecurityWebAllowPasswordReset";
        private string KeySecurityWebAllowCreateUser = "SecurityWebAllowCreateUser";
        private string KeySecurityWebAllowCreateAnyoneUser = "SecurityWebAllowCreateAnyoneUser";
        private string KeySecurityWebAllowDeleteUser = "SecurityWebAllowDeleteUser";
        /// <summary>
        /// Shown as the nested WebSecurityLevel enum but stored on the channel as an int. The
        /// handlers convert between the two with explicit branches.
        /// </summary>
        private string KeySecurityWebLevel = "SecurityWebLevel";
        private string KeySecurityActiveDirectoryDomainDefault = "ActiveDirectoryDomainDefault";
        private string KeySecurityActiveDirectoryAliasDefaults = "ActiveDirectoryAliasDefaults";
        private string KeySecurityWebAccessControlAllowOrigin = "WebAccessControlAllowOrigin";

        /// <summary>
        /// Compression, encryption and the timeouts are stored on _serviceItem.channel rather than
        /// on the item itself.
        /// </summary>
        private string KeyCompressEnabled = "DataCompression";
        private string KeyCompressExceedsLength = "DataExceedsLength";

        /// <summary>
        /// Maps to channel.encryption.enabled in both handlers.
        /// </summary>
        private string KeyEncryptEnabled = "Encryption";

        /// <summary>
        /// Both timeout rows are typed int. _SetValue unboxes them with an (int) cast, so a boxed
        /// value of any other type throws and is logged.
        /// </summary>
        private string KeyConnectionTimeoutSeconds = "ConnectionTimeout";
        private string KeySessionTimeoutMinutes = "SessionTimeout";

        /// <summary>
        /// Maps to applicationServiceURL on the item itself, in both handlers.
        /// </summary>
        private string KeyApplicationServiceURL = "ApplicationServiceURL";
        private string KeyExternalBaseURL = "ServiceExternalBaseAddressURL";
        private string KeyExternalProxyURL = "ServiceExternalProxyAddressURL";
        /// <summary>
        /// Stored in channel.port2, which is kept separately from channel.port.
        /// </summary>
        private string KeyRestPort = "WebChannelCommPortNo";
        /// <summary>
        /// Maps to the bool channel.onlineLibraries in both handlers.
        /// </summary>
        private string KeyRestUseOnlineLibraries = "LibrariesUseOnline";

        /// <summary>
        /// The constructor gives the SMTP and OAuth labels a fixed, untranslated prefix. These
        /// initial values lack that prefix, so once the constructor has finished they no longer
        /// describe the row names.
        /// </summary>
        private string KeyEmailSmtpHost = "EmailOutgoingServer";
        private string KeyEmailSmtpPort = "EmailPortNo";
        private string KeyEmailSmtpSSL = "EmailUsesSSL";
        private string KeyEmailSmtpUserName = "EmailUserName";
        private string KeyEmailSmtpPassword = "EmailPassword";
        /// <summary>
        /// Looked up with the general key Service. The added OAuth 2 prefix keeps the label
        /// distinct from a bare translation of that word.
        /// </summary>
        private string KeyEmailOAuth2Service = "Service";
        private string KeyEmailOAuth2TenantId = "TenantId";
        private string KeyEmailOAuth2ClientId = "ClientId";
        private string KeyEmailOAuth2ClientSecret = "ClientSecret";
        private string KeyEmailFromAddress = "EmailFromAddress";
        private string KeyEmailSendAsync = "EmailSendAsync";

        /// <summary>
        /// The four branding initializers contain spaces, but the constructor looks them up by keys
        /// without spaces, for example LogoImage. The translated results replace these values.
        /// </summary>
        private string KeyBrandImagePath = "Logo Image";
        private string KeyBrandImageHeight = "Logo Image Height";
        private string KeyBrandTitleBcolor = "Title Background Color";
        private string KeyBrandTitleFcolor = "Title Font Color";

        /// <summary>
        /// Builds the rows in a fixed order: store the references, translate every label, attach
        /// the bag's events, then add the Specs category by category. Labels must be translated
        /// before the Specs are created, because each Spec takes its name from the current Key
        /// value and the handlers later compare against that same value. Any exception stops the
        /// sequence and is reported through galrarix.Debug.Log.ShowError with the type and method
        /// name, which for a constructor ends in .ctor. The bag then holds only the rows added so
        /// far.
        /// </summary>
        public ServiceItem(galrarix.Client.Settings.Service.Item serviceItem, List<TreeNode> treeNodeUpdateList, galrarix.Localization localization)
        {
            try
            {
                // Reused for each category name. The number of leading spaces put in front of it
                // below sets how the categories compare when sorted by name.
                string cat = "";
                _treeNodeUpdateList = treeNodeUpdateList;
                _bag = new Grid.Bag();
                _serviceItem = serviceItem;
                // Must be assigned before the first LanguageTextGet call below, because that
                // method reads this field.
                _localization = localization;

                // From here on, every Key field is replaced with its translated text. With no
                // localization each field gets its lookup key, so KeyAllowTwoFactorAuth becomes
                // TwoFactorAuthAllow rather than keeping its initial AllowTwoFactorAuth.
                KeyID = LanguageTextGet("ID");
                KeyEnable = LanguageTextGet("Enable");

                KeyCode = LanguageTextGet("Code");
                KeyDescription = LanguageTextGet("Description");

                KeyProtocol = LanguageTextGet("CommunicationProtocol");
                KeyPort = LanguageTextGet("CommunicationPortNo");

                KeyServiceCode = LanguageTextGet("ServiceCode");
                KeyPassword = LanguageTextGet("Password");
                KeyAllowRemoteSiteSetup = LanguageTextGet("AllowUserSiteSetupRemote");
                KeyAllowRemoteSiteSetupSettings = LanguageTextGet("AllowUserSiteSetupRemoteSettings");
                KeyAllowRemoteSiteSetupProtectUsers = LanguageTextGet("AllowUserSiteSetupRemoteProtectUsers");
                KeyAllowTwoFactorAuth = LanguageTextGet("TwoFactorAuthAllow");

                KeyAuthentication = LanguageTextGet("SecurityAuthentication");
                KeySecurityWebAllowPasswordChange = LanguageTextGet("UserAllowPasswordChange");
                KeySecurityWebAllowPasswordReset = LanguageTextGet("UserAllowPasswordReset");
                KeySecurityWebAllowCreateUser = LanguageTextGet("UserAllowCreate");
                KeySecurityWebAllowCreateAnyoneUser = LanguageTextGet("UserAllowCreateByAnyone");
                KeySecurityWebAllowDeleteUser = LanguageTextGet("UserAllowDelete");
                KeySecurityWebLevel = LanguageTextGet("SecurityLevel");
                KeySecurityActiveDirectoryDomainDefault = LanguageTextGet("ActiveDirectoryDomainDefault");
                KeySecurityActiveDirectoryAliasDefaults = LanguageTextGet("ActiveDirectoryAliasDefaults");
                KeySecurityWebAccessControlAllowOrigin = LanguageTextGet("WebAccessControlAllowOrigin");

                KeyCompressEnabled = LanguageTextGet("DataCompression");
                KeyCompressExceedsLength = LanguageTextGet("DataExceedsLength");

                KeyEncryptEnabled = LanguageTextGet("Encryption");

                KeyConnectionTimeoutSeconds = LanguageTextGet("ConnectionTimeout");
                KeySessionTimeoutMinutes = LanguageTextGet("SessionTimeout");

                KeyApplicationServiceURL = LanguageTextGet("ApplicationServiceURL");
                KeyExternalBaseURL = LanguageTextGet("ServiceExternalBaseAddressURL");
                KeyExternalProxyURL = LanguageTextGet("ServiceExternalProxyAddressURL");
                KeyRestPort = LanguageTextGet("WebChannelCommPortNo");
                KeyRestUseOnlineLibraries = LanguageTextGet("LibrariesUseOnline");

                // The SMTP prefix is literal text and is not translated. It becomes part of both
                // the label and the dispatch key; with no localization this gives SMTP
                // EmailOutgoingServer.
                KeyEmailSmtpHost = "SMTP " + LanguageTextGet("EmailOutgoingServer");
                KeyEmailSmtpPort = "SMTP " + LanguageTextGet("EmailPortNo");
                KeyEmailSmtpSSL = "SMTP " + LanguageTextGet("EmailUsesSSL");
                KeyEmailSmtpUserName = "SMTP " + LanguageTextGet("EmailUserName");
                KeyEmailSmtpPassword = "SMTP " + LanguageTextGet("EmailPassword");

                // Same scheme with an OAuth 2 prefix. With no localization the service row is
                // named OAuth 2 Service.
                KeyEmailOAuth2Service = "OAuth 2 " + LanguageTextGet("Service");
                KeyEmailOAuth2TenantId = "OAuth 2 " + LanguageTextGet("TenantId");
                KeyEmailOAuth2ClientId = "OAuth 2 " + LanguageTextGet("ClientId");
                KeyEmailOAuth2ClientSecret = "OAuth 2 " + LanguageTextGet("ClientSecret");

                KeyEmailFromAddress = LanguageTextGet("EmailFromAddress");
                // The send-mode row uses the general Asynchronous text as its label. Any other row
                // translated from the same key would share its name and be answered by whichever
                // branch comes first.
                KeyEmailSendAsync = LanguageTextGet("Asynchronous");

                KeyBrandImagePath = LanguageTextGet("LogoImage");
                KeyBrandImageHeight = LanguageTextGet("LogoImageHeight");
                
                // The order of these two assignments does not matter; only the values at the
                // moment each Spec is created count.
                KeyBrandTitleFcolor = LanguageTextGet("TitleFontColor");
                KeyBrandTitleBcolor = LanguageTextGet("TitleBackgroundColor");

                // Both handlers are attached once, here. They serve every row and tell the rows
                // apart only by name.
                _bag.GetValue += new Grid.SpecEventHandler(_GetValue);
                _bag.SetValue += new Grid.SpecEventHandler(_SetValue);

              
                // Connection

                cat = "    " + LanguageTextGet("Connection");
                // Category names are padded with leading spaces: four here, three for the
                // attributes, connection details and service URL groups, two for security, one for
                // email and none after that. Under ordinal ordering a space sorts before any
                // letter, so the groups come out in that sequence; for example "    Connection"
                // sorts ahead of "   Attributes".
                _bag.Properties.Add(new Grid.Spec(KeyEnable, typeof(bool), cat, "When a Service is enabled it can then be accessed using the Remote Connection settings on the Clients. The Service provides data to Remote Clients running the Query Builder, Excel, Explorer and also to the WebChannel browser reports.  Services accessed over the internet should use Http or Https while Local Networks can use Tcp or http.  To successfully connect to a Service the ports first must be opened in the Firewall and forwarded correctly on the Router."));


                // Attributes

                cat = "   " + LanguageTextGet("Attributes");
                // Code and description are plain strings. _SetValue trims them, so leading or
                // trailing spaces typed into the grid are not stored.
                _bag.Properties.Add(new Grid.Spec(KeyCode, typeof(string), cat, "Unique short code to identify this Service"));
                _bag.Properties.Add(new Grid.Spec(KeyDescription, typeof(string), cat, "Service description.  This description will appear on the Clients once they have connected to the Service."));

                // Password rows pair the custom TypeEditorPassword editor with
                // PasswordPropertyTextAttribute.Yes, the standard flag that asks a property grid
                // to mask the text. The same pattern is repeated for the SMTP password and the
                // OAuth client secret.
                Grid.Spec specPass = new Grid.Spec(KeyPassword, typeof(string), cat, "Password protect the Service.  This is optional and if set all Clients will require this password on their Remote Connection details to gain access.", null, typeof(galrarix.Windows.Property.Grid.TypeEditorPassword));
                specPass.Attributes = new Attribute[] { PasswordPropertyTextAttribute.Yes };
                _bag.Properties.Add(specPass);

                // Connection Details

                cat = "   " + LanguageTextGet("ConnectionDetails");
                // Typed as the Protocol enum, so the value returns as that enum and can be cast
                // directly in _SetValue.
                _bag.Properties.Add(new Grid.Spec(KeyProtocol, typeof(galrarix.Types.Channel.Protocol), cat, "The Communications Protocol Tcp, Http or Https.  Use Https when exposing private data on the Internet as it's the most secure.  Also ensure that an SSL Certificate is bound to the selected ports (Setup in IIS) and Port Forwarding has been confirured on the Router. When using Http or Https you can leave the ports blank and they will default to the standard port settings of 80 or 443.  Tcp can be up to 40% faster than Http/Https and is a good option for Intranets."));
                // Kept as a string rather than a number so the field can be left blank. _SetValue
                // stores the trimmed text in channel.port.
                _bag.Properties.Add(new Grid.Spec(KeyPort, typeof(string), cat, "API Service Port number  eg 4001 or blank.  This port is accessed by the Remote Clients such as Excel, Query Builder and Explorer.  Remember to unblock the selected port on the Firewall.  When exposing the Service to the Internet, remember to setup port forwarding on the router. If port 80 or 443 is selected and it's also being used by IIS, remember to turn on Windows Process Activation Service to enable port sharing.  If the port is left blank it will default to 80 when Http and 443 when Https"));
                // Written to channel.port2, separately from the channel.port row above it.
                _bag.Properties.Add(new Grid.Spec(KeyRestPort, typeof(string), cat, "Web Channel RESTful Service Port Number eg. 80, 443 or 8080. This port is used when accessing Published reports and web based sellarenl over the Internet or Intranet.  This port can be the same as the main port and if left blank will usually default to port 80 for http or 443 for https.  The External Base Address should be completed if you are expecting to use the Service over the Internet.  If port 80 or 443 is selected and it's also being used by IIS, remember to turn on Windows Process Activation Service to enable port sharing"));
                _bag.Properties.Add(new Grid.Spec(KeyServiceCode, typeof(string), cat, "Unique Service Code to identify the Service eg. mdService1  This Service Code becomes part of the address of the Service.  For example the Web Channel becomes http://localhost/mdService1Rest/Index"));
                // Typed int. channel.timeOutSeconds is shown and written as it is, with 0 passed
                // through unchanged.
                _bag.Properties.Add(new Grid.Spec(KeyConnectionTimeoutSeconds, typeof(int), cat, "Connection timeout in seconds when sending or receiving data. 0=Use Default (1800 seconds), normally 1800 seconds (30 mins) is enough but when dealing with long running queries and tasks, increase the timeout to 2700 (45 mins) or 3600 (1 hour).  The same will need to be done on the Client's Remote Connection 'Connection Timeout'."));

                // Uses the same three-space padding as the two preceding groups, so these three
                // sort among themselves by their translated names.
                cat = "   " + LanguageTextGet("ServiceURL");
                _bag.Properties.Add(new Grid.Spec(KeyExternalBaseURL, typeof(string), cat, "External Base address. eg. www.yourCompany.com or the public static IP address 203.0.113.81  If you are exposing the Service to the Internet this information is required.  If left blank the Service will only be accessible from the Intranet. For combined Internet and Intranet access to the Service special setup to redirect the public namespace to the internal IP address is required"));
                _bag.Properties.Add(new Grid.Spec(KeyExternalProxyURL, typeof(string), cat, "External proxy final address. eg. https://www.yourCompany.com.  Normally this is left blank, but in advanced proxy setups the protocol and port may be different to the service setup on the other side of the DMZ due to the proxy redirection. For example internally the service may be using http://my.company.com:8080 but externally after going through a proxy it may be redirected to https://my.company.com.  In this example you would set this property to https://my.company.com.  If however http is used all the way through and port forwarding is used from say 8080 to 80, set this property to http://my.company:8080 which means externally it's port 8080 but it's port forwarded to port 80"));

                // Security

                cat = "  " + LanguageTextGet("Security");
                // The Authentication enum value is stored as it is on channel.authentication.
                _bag.Properties.Add(new Grid.Spec(KeyAuthentication, typeof(galrarix.Types.Channel.Item.Authentication), cat, "Authentication mode allows you to switch between mixed Jalranex Accounts and solely Windows Authentication. Mode Default will use mixed authentication while Basic, Windows and NTLM will all force the User to login with their Windows Domain Account before any web content is displayed.  Basic should only be used on secure Intranets while NTLM is recommended for public access as it's secure and handle's best when on non-Windows platforms."));
                // Shown as the nested WebSecurityLevel enum. _GetValue maps the stored int to a
                // level, and _SetValue maps the level back to an int.
                _bag.Properties.Add(new Grid.Spec(KeySecurityWebLevel, typeof(WebSecurityLevel), cat, "Levels are Low, Normal, Medium, High, and Very Strict\r\n" +
                    "Further secure access to the Service Index Page, Dashboards and functionality by setting the level above Normal. Consider setting to level Medium or higher when exposing the Service to the Internet. This will restrict access to various functionally if not otherwise specified in Site Setup.  For example, Level Normal to Medium will show the Web Channel Help and the Index after a Sign In. Level High will remove all access to the Index related pages but still allows Dashboard development. Level Very Strict will lock down all Index related pages, including Help. Level Normal and above will always restrict internal folder access unless otherwise specified in Site Setup/Product Settings/System. If users are developing reports via the web, set to Level Medium. Set to Level Very Strict to basically only allows the viewing of predefined web content so development must be done using the rich client Publisher. Note that public web sites should always use https and also consider enabling 2FA authentication for user sign on. Note a Low setting will allow the published report and dashpages lists to be view without sign on but running the reports still requires a sign-in unless set as public."));
                // The domain default, alias defaults and allow-origin strings are stored trimmed
                // on the item itself, not on its channel.
                _bag.Properties.Add(new Grid.Spec(KeySecurityActiveDirectoryDomainDefault, typeof(string), cat, "Allow Users to omit the Active Directory domain name when signing in with their AD User Account details. For example instead of MYDOMAIN\\finance they can just sign in as just finance. Enter the default AD domain name to use. e.g. MyDomain or MyDomain.com.au"));
                _bag.Properties.Add(new Grid.Spec(KeySecurityActiveDirectoryAliasDefaults, typeof(string), cat, "Map User sign-ins based on their alias to their Active Directory domain account. For example, YourDOMAIN@company.com;YourDOMAIN@company.com.uk would map a sign-in of john@company.com.uk to a Site Setup User YourDOMAIN\\john internaly.  Set YourDOMAIN to whatever the AD Domain name is e.g AbcCo"));
                _bag.Properties.Add(new Grid.Spec(KeySecurityWebAccessControlAllowOrigin, typeof(string), cat, "Set the Web Channel response header 'Access-Control-Allow-Origin' which indicates whether the response can be shared with requesting code from the given origin. Setting to * tells the browser to allow code from any origin to access a resource. Leave blank if you want to only trust the current domain"));

                // The remote Site Setup flags and the two-factor flag are stored on the item
                // itself rather than on the channel.
                _bag.Properties.Add(new Grid.Spec(KeyAllowRemoteSiteSetup, typeof(bool), cat, "Allow Site Setup over a Remote Connection for admin users.  This is useful when the Application Server is in the Cloud and you want to setup users, groups, licenses etc remotely using Site Setup.  Only admin user accounts have access to Site Setup"));
                _bag.Properties.Add(new Grid.Spec(KeyAllowRemoteSiteSetupSettings, typeof(bool), cat, "Allow Site Setup access to core settings like Product Settings over a Remote Connection for top level configuration admin users.  Disable this when giving clients access to Site Setup in a Cloud multi-tenant environment to prevent them from changing the core Product Settings that lock them down to there sub-set of companies. Also they will not be able to browse the domain users.  This is seen in the cases where one database connection hosts multiple clients and Product Settings locks the client to a single company out of many and you don't want them to change this.  Only Local Connections on the App Server will have full access to everything."));
                // Although it sits among bool flags, this row is typed string. It is stored as
                // trimmed free text in allowRemoteSiteSetupProtectUsers.
                _bag.Properties.Add(new Grid.Spec(KeyAllowRemoteSiteSetupProtectUsers, typeof(string), cat, "When disabled the protected user accounts can only be seen, edited and deleted by Local Connections on the App Server not Remote Connections. e.g. domain\\admin; support  This is used when clients are given remote access to Site Setup to manage their own users but you don't want them to see or change the top level admin accounts that are used to manage the system."));
                _bag.Properties.Add(new Grid.Spec(KeyAllowTwoFactorAuth, typeof(bool), cat, "Enable or disable Two-Factor Authentication on user sign on to the service. If the service is exposed to the internet it is highly recommended that you leave Two-Factor Authentication enabled.  Two-Factor uses a standard Google Authentication Application that can be downloaded onto many devices including Windows, Andriod and Apple etc.  Even when enabled users do not have to create a Two-Factor code."));
                // The five web user permission flags are bools stored on channel, not on the item.
                _bag.Properties.Add(new Grid.Spec(KeySecurityWebAllowPasswordChange, typeof(bool), cat, "Allow users to change their password in the Web Channel.  This only works with Jalranex Users.  Windows Domain Users and synced Users such as LDAP manage their own passwords."));
                _bag.Properties.Add(new Grid.Spec(KeySecurityWebAllowPasswordReset, typeof(bool), cat, "Allow users to reset their password in the Web Channel.  This only works with Jalranex Users.  Windows Domain Users and synced Users such as LDAP manage their own passwords.  Password resets require that Email be setup on the Server and the User has an Email address to confirm the reset."));
                _bag.Properties.Add(new Grid.Spec(KeySecurityWebAllowCreateUser, typeof(bool), cat, "Allow a Jalranex User Administrator to create new standard Users.  These will be assigned to the default User Group."));
                _bag.Properties.Add(new Grid.Spec(KeySecurityWebAllowCreateAnyoneUser, typeof(bool), cat, "Allow users to create their own logon accounts and maintain them.  New user accounts will be assigned to the default User Group. This is useful when you have a public free access web site where users create their own accounts and need to reset passwords when they forget them without involving an Admin User.  They will not however be able to delete their account, this will still require an Admin User.  Make sure email has been setup for the Service so email notifications can work."));
                _bag.Properties.Add(new Grid.Spec(KeySecurityWebAllowDeleteUser, typeof(bool), cat, "Allow a Jalranex User Administrator to delete Jalranex Users.  As long as it's not the same User Administrator Account or a synced User."));

                // Email Service

                cat = " " + LanguageTextGet("Email");  // Trick because the Public Settings window has a tabcontrol with the same category. When switching between both categories the scoll bar is also there and results in the same category name
                // Email rows write to _serviceItem.email. The SMTP group and the OAuth 2 group
                // share this one category.
                _bag.Properties.Add(new Grid.Spec(KeyEmailSmtpHost, typeof(string), cat, "Outgoing SMTP Email Server Name that supports relaying e.g. GMX is mail.gmx.com. If using Microsoft OAuth 2 instead of SMTP then leave all the SMTP settings blank.  Note GMAIL smtp.gmail.com and Microsoft smtp.live.com, smtp.office365.com port 587 may not work due to not allowing relaying. Recommend GMX as it allows access and relaying when enabled under Email Settings / POP3 & IMAP"));
                // The SMTP port is a string, so it may be left blank; it is stored trimmed.
                _bag.Properties.Add(new Grid.Spec(KeyEmailSmtpPort, typeof(string), cat, "Email SMTP Port Number eg 25. This port is used for the Email Service.  When left blank it defaults to 25"));
                _bag.Properties.Add(new Grid.Spec(KeyEmailSmtpUserName, typeof(string), cat, "Email SMTP User Name credentials used when connecting to the Email Host"));
                Grid.Spec specPassUN = new Grid.Spec(KeyEmailSmtpPassword, typeof(string), cat, "Email SMTP User Password credentials used when connecting to the Email Host", null, typeof(galrarix.Windows.Property.Grid.TypeEditorPassword));
                specPassUN.Attributes = new Attribute[] { PasswordPropertyTextAttribute.Yes };
                _bag.Properties.Add(specPassUN);
                // The SSL flag is added after the credentials, so it follows them wherever rows
                // are listed in insertion order.
                _bag.Properties.Add(new Grid.Spec(KeyEmailSmtpSSL, typeof(bool), cat, "Most Email SMTP Services use SSL/TLS encryption on port 587."));

                // The OAuth service name is free text, not an enum, and is stored trimmed in
                // email.oAuthService.
                _bag.Properties.Add(new Grid.Spec(KeyEmailOAuth2Service, typeof(string), cat, "The OAuth 2 Service Provider.  At this point in time only Microsoft is supported.  Leave blank or set to Microsoft"));
                _bag.Properties.Add(new Grid.Spec(KeyEmailOAuth2TenantId, typeof(string), cat, "The OAuth 2 Tenant ID that is combined with the Client ID and Client Secret.  For example, Microsoft uses OAuth 2 instead of SMTP for Email Servers."));
                _bag.Properties.Add(new Grid.Spec(KeyEmailOAuth2ClientId, typeof(string), cat, "The OAuth 2 Client ID that is combined with the Tenant ID and Client Secret.  For example, Microsoft uses OAuth 2 instead of SMTP for Email Servers."));
                Grid.Spec specPassOA = new Grid.Spec(KeyEmailOAuth2ClientSecret, typeof(string), cat, "The OAuth 2 Client Secret that is combined with the Tenant ID and Client ID.  For example Microsoft uses OAuth 2 instead of SMTP for Email Servers.", null, typeof(galrarix.Windows.Property.Grid.TypeEditorPassword));
                specPassOA.Attributes = new Attribute[] { PasswordPropertyTextAttribute.Yes };
                _bag.Properties.Add(specPassOA);

                // The from address is trimmed like the other email strings and stored in
                // email.fromAddress.
                _bag.Properties.Add(new Grid.Spec(KeyEmailFromAddress, typeof(string), cat, "Email address to use when sending emails.  Will use Email User Name if left blank.  e.g. noreply@mycompany.com  or supportAbc@gmx.com"));
                // Stored as a bool in email.sendAsync.
                _bag.Properties.Add(new Grid.Spec(KeyEmailSendAsync, typeof(bool), cat, "Send emails using a Asynchronous or Synchronous method. The default is Synchronous which means the Application will wait for the email to finish before continuing. Asynchronous is quicker but when using Expressions to send Emails in Query Builder under Scheduler this may fail due to the Task finishing before the email is sent and therefore clearning up memory."));

                // Application branding

                cat = LanguageTextGet("ApplicationBranding");
                // Branding and the final group have no padding, so they sort after all padded
                // groups, ordered by their translated names.
                _bag.Properties.Add(new Grid.Spec(KeyBrandImagePath, typeof(string), cat, "The Logon Logo Image file path or url address.  This will be displayed above the user Logon in the Web Channel.  The Image file can be JPG or a PNG with a PNG better suited as they support transparent backgrounds.  e.g.  C:\\Branding\\CompanyLogo.png or http://mycompany.com/logo.png   Note: When using a file path, please avoid using user profiles such as Pictures, MyDocuments and mapped drives as only your account can access it but a service account will not be able to."));
                // Typed int. _SetValue unboxes it into brandLogoHeight, and 0 is stored like any
                // other value.
                _bag.Properties.Add(new Grid.Spec(KeyBrandImageHeight, typeof(int), cat, "The Logon Logo Image height in pixels. If left blank or zero the max height will be auto set. e.g.  50"));
                _bag.Properties.Add(new Grid.Spec(KeyBrandTitleBcolor, typeof(string), cat, "The Logon Title Bar background color. These can be a color name or a HTML hash color #000000  e.g.  red, darkred, grey, darkgrey, white, black or #FF0000  tc. When left blank the default is used."));
                _bag.Properties.Add(new Grid.Spec(KeyBrandTitleFcolor, typeof(string), cat, "The Logon Title Bar font color. These can be a color name or a HTML hash color #000000  e.g.  red, darkred, grey, darkgrey, white, black or #FF0000 etc. When left blank the default is used."));

                // Other

                cat = LanguageTextGet("Other");
                // Both compression rows are stored on channel.compression.
                _bag.Properties.Add(new Grid.Spec(KeyCompressEnabled, typeof(bool), cat, "When communicating over the internet, compression can help to reduce the time to send large data sets over a slow connection"));
                // Typed int and stored unchanged in channel.compression.exceedsLength.
                _bag.Properties.Add(new Grid.Spec(KeyCompressExceedsLength, typeof(int), cat, "Depending on the data compression this will trigger only if the data length exceeds the specified length in bytes. 0=default"));

                // Typed int and stored unchanged in channel.sessionTimeOutMinutes.
                _bag.Properties.Add(new Grid.Spec(KeySessionTimeoutMinutes, typeof(int), cat, "Session expires if there is no activity for specified number of minutes. 0=Never times out."));
            }
            catch (Exception ex) {  galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        /// <summary>
        /// Translates a label key. Without a localization object it returns the key itself;
        /// otherwise it passes through whatever GetText returns, including its result for keys it
        /// does not know.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
                return text;

            return _localization.GetText(text);
        }

        /// <summary>
        /// Fills e.Value for the row named e.Property.Name by testing that name against each Key
        /// field in turn. The first equal key wins, and a name that matches none leaves e.Value as
        /// it was. The comparison uses string.Equals, which is exact and case-sensitive. An
        /// exception, such as one from a null member along the path, is logged rather than passed
        /// back to the grid.
        /// </summary>
        private void _GetValue(object sender, Grid.SpecEventArgs e)
        {
            try
            {
                // Order matters only when two Key fields hold the same text. In that case the
                // earlier branch answers for both rows.
                if (e.Property.Name.Equals(KeyID))
                    e.Value = _serviceItem.ID;

                else if (e.Property.Name.Equals(KeyCode))
                    e.Value = _serviceItem.code;

                else if (e.Property.Name.Equals(KeyDescription))
                    e.Value = _serviceItem.description;


                else if (e.Property.Name.Equals(KeyEnable))
                    e.Value = _serviceItem.enabled;


                else if (e.Property.Name.Equals(KeyPort))
                    e.Value = _serviceItem.channel.port;


                else if (e.Property.Name.Equals(KeyConnectionTimeoutSeconds))
                    e.Value = _serviceItem.channel.timeOutSeconds;


                else if (e.Property.Name.Equals(KeyServiceCode))
                    e.Value = _serviceItem.channel.serviceCode;


                else if (e.Property.Name.Equals(KeyProtocol))
                    e.Value = _serviceItem.channel.protocol;

                else if (e.Property.Name.Equals(KeyPassword))
                    e.Value = _serviceItem.channel.password;

                else if (e.Property.Name.Equals(KeyAllowRemoteSiteSetup))
                    e.Value = _serviceItem.allowRemoteSiteSetup;

                else if (e.Property.Name.Equals(KeyAllowRemoteSiteSetupSettings))
                    e.Value = _serviceItem.allowRemoteSiteSetupSettings;

                else if (e.Property.Name.Equals(KeyAllowRemoteSiteSetupProtectUsers))
                    e.Value = _serviceItem.allowRemoteSiteSetupProtectUsers;

                else if (e.Property.Name.Equals(KeyAllowTwoFactorAuth))
                    e.Value = _serviceItem.allowTwoFactorAuth;


                else if (e.Property.Name.Equals(KeyCompressEnabled))
                    e.Value = _serviceItem.channel.compression.enabled;


                else if (e.Property.Name.Equals(KeyCompressExceedsLength))
                    e.Value = _serviceItem.channel.compression.exceedsLength;


                else if (e.Property.Name.Equals(KeyEncryptEnabled))
                    e.Value = _serviceItem.channel.encryption.enabled;


                else if (e.Property.Name.Equals(KeySessionTimeoutMinutes))
                    e.Value = _serviceItem.channel.sessionTimeOutMinutes;


                else if (e.Property.Name.Equals(KeyExternalBaseURL))
                    e.Value = _serviceItem.addressBaseURL;

                
                else if (e.Property.Name.Equals(KeyExternalProxyURL))
                    e.Value = _serviceItem.addressProxyURL;


                else if (e.Property.Name.Equals(KeyApplicationServiceURL))
                    e.Value = _serviceItem.applicationServiceURL;


                else if (e.Property.Name.Equals(KeyRestPort))
                    e.Value = _serviceItem.channel.port2; // Adhoc REST Services


                else if (e.Property.Name.Equals(KeyRestUseOnlineLibraries))
                    e.Value = _serviceItem.channel.onlineLibraries;


                else if (e.Property.Name.Equals(KeyAuthentication))
                    e.Value = _serviceItem.channel.authentication;


                else if (e.Property.Name.Equals(KeySecurityWebLevel))
                {
                    // Maps the stored int to a level: 3 or above gives VeryStrict, 2 gives High, 1
                    // gives Medium and -1 gives Low. Anything else, including 0 and values of -2
                    // or below, gives Normal. For example, a stored 5 shows as VeryStrict and a
                    // stored -4 shows as Normal.
                    if (_serviceItem.channel.webSecurityLevel >= 3)
                        e.Value = WebSecurityLevel.VeryStrict;
                    else if (_serviceItem.channel.webSecurityLevel == 2)
                        e.Value = WebSecurityLevel.High;
                    else if (_serviceItem.channel.webSecurityLevel == 1)
                        e.Value = WebSecurityLevel.Medium;
                    else if (_serviceItem.channel.webSecurityLevel == -1)
                        e.Value = WebSecurityLevel.Low;
                    else
                        e.Value = WebSecurityLevel.Normal;
                }

                else if (e.Property.Name.Equals(KeySecurityActiveDirectoryDomainDefault))
                    e.Value = _serviceItem.activeDirectoryDomainDefault;

                else if (e.Property.Name.Equals(KeySecurityActiveDirectoryAliasDefaults))
                    e.Value = _serviceItem.activeDirectoryAliasDefaults;

                else if (e.Property.Name.Equals(KeySecurityWebAccessControlAllowOrigin))
                    e.Value = _serviceItem.webAccessControlAllowOrigin;


                else if (e.Property.Name.Equals(KeySecurityWebAllowPasswordChange))
                    e.Value = _serviceItem.channel.allowUserPasswordChange;

                else if (e.Property.Name.Equals(KeySecurityWebAllowPasswordReset))
                    e.Value = _serviceItem.channel.allowUserPasswordReset;

                else if (e.Property.Name.Equals(KeySecurityWebAllowCreateUser))
                    e.Value = _serviceItem.channel.allowUserCreation;


                else if (e.Property.Name.Equals(KeySecurityWebAllowCreateAnyoneUser))
                    e.Value = _serviceItem.channel.allowUserCreationAnyone;


                else if (e.Property.Name.Equals(KeySecurityWebAllowDeleteUser))
                    e.Value = _serviceItem.channel.allowUserDelete;


                else if (e.Property.Name.Equals(KeyEmailSmtpHost))
                    e.Value = _serviceItem.email.host;
                else if (e.Property.Name.Equals(KeyEmailSmtpPort))
                    e.Value = _serviceItem.email.port;
                else if (e.Property.Name.Equals(KeyEmailSmtpSSL))
                    e.Value = _serviceItem.email.useSSL;
                else if (e.Property.Name.Equals(KeyEmailSmtpUserName))
                    e.Value = _serviceItem.email.userName;
                else if (e.Property.Name.Equals(KeyEmailSmtpPassword))
                    e.Value = _serviceItem.email.password;

                else if (e.Property.Name.Equals(KeyEmailOAuth2Service))
                    e.Value = _serviceItem.email.oAuthService;
                else if (e.Property.Name.Equals(KeyEmailOAuth2TenantId))
                    e.Value = _serviceItem.email.tenantId;
                else if (e.Property.Name.Equals(KeyEmailOAuth2ClientId))
                    e.Value = _serviceItem.email.clientId;
                else if (e.Property.Name.Equals(KeyEmailOAuth2ClientSecret))
                    e.Value = _serviceItem.email.clientSecret;


                else if (e.Property.Name.Equals(KeyEmailFromAddress))
                    e.Value = _serviceItem.email.fromAddress;
                else if (e.Property.Name.Equals(KeyEmailSendAsync))
                    e.Value = _serviceItem.email.sendAsync;

                else if (e.Property.Name.Equals(KeyBrandImagePath))
                    e.Value = _serviceItem.brandLogoPath;
                else if (e.Property.Name.Equals(KeyBrandImageHeight))
                    e.Value = _serviceItem.brandLogoHeight;
                else if (e.Property.Name.Equals(KeyBrandTitleBcolor))
                    e.Value = _serviceItem.brandTitleBcolor;
                else if (e.Property.Name.Equals(KeyBrandTitleFcolor))
                    e.Value = _serviceItem.brandTitleFcolor;
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }

        /// <summary>
        /// Writes e.Value into the member that matches e.Property.Name, using the same first-match
        /// order as _GetValue, then refreshes the tree nodes. String rows are stored as
        /// e.Value.ToString().Trim(), so " 4001 " is saved as "4001". Bool, int, Guid and enum rows
        /// are unboxed by cast, so a boxed value of another type throws InvalidCastException.
        /// </summary>
        private void _SetValue(object sender, Grid.SpecEventArgs e)
        {
            // Everything, including the tree refresh, runs inside this try. If a string row gets a
            // null e.Value, ToString throws, the error is logged, nothing is written and the
            // refresh is skipped.
            try
            {
                // The ID row is cast to Guid, so its value must be a boxed Guid.
                if (e.Property.Name.Equals(KeyID))
                    _serviceItem.ID = (Guid)e.Value;

                else if (e.Property.Name.Equals(KeyCode))
                    _serviceItem.code = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeyDescription))
                    _serviceItem.description = e.Value.ToString().Trim();


                else if (e.Property.Name.Equals(KeyEnable))
                    _serviceItem.enabled = (bool)e.Value;


                else if (e.Property.Name.Equals(KeyPort))
                    _serviceItem.channel.port = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeyConnectionTimeoutSeconds))
                    _serviceItem.channel.timeOutSeconds = (int)e.Value;

                else if (e.Property.Name.Equals(KeyProtocol))
                    _serviceItem.channel.protocol = (galrarix.Types.Channel.Protocol)e.Value;

                else if (e.Property.Name.Equals(KeyServiceCode))
                    _serviceItem.channel.serviceCode = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeyPassword))
                    _serviceItem.channel.password = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeyAllowRemoteSiteSetup))
                    _serviceItem.allowRemoteSiteSetup = (bool)e.Value;

                else if (e.Property.Name.Equals(KeyAllowRemoteSiteSetupSettings))
                    _serviceItem.allowRemoteSiteSetupSettings = (bool)e.Value;

                else if (e.Property.Name.Equals(KeyAllowRemoteSiteSetupProtectUsers))
                    _serviceItem.allowRemoteSiteSetupProtectUsers = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeyAllowTwoFactorAuth))
                    _serviceItem.allowTwoFactorAuth = (bool)e.Value;


                else if (e.Property.Name.Equals(KeyCompressEnabled))
                    _serviceItem.channel.compression.enabled = (bool)e.Value;


                else if (e.Property.Name.Equals(KeyCompressExceedsLength))
                    _serviceItem.channel.compression.exceedsLength = (int)e.Value;


                else if (e.Property.Name.Equals(KeyEncryptEnabled))
                    _serviceItem.channel.encryption.enabled = (bool)e.Value;


                else if (e.Property.Name.Equals(KeySessionTimeoutMinutes))
                    _serviceItem.channel.sessionTimeOutMinutes = (int)e.Value;


                else if (e.Property.Name.Equals(KeyExternalBaseURL))
                    _serviceItem.addressBaseURL = e.Value.ToString().Trim();


                else if (e.Property.Name.Equals(KeyExternalProxyURL))
                    _serviceItem.addressProxyURL = e.Value.ToString().Trim();


                else if (e.Property.Name.Equals(KeySecurityActiveDirectoryDomainDefault))
                    _serviceItem.activeDirectoryDomainDefault = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeySecurityActiveDirectoryAliasDefaults))
                    _serviceItem.activeDirectoryAliasDefaults = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeySecurityWebAccessControlAllowOrigin))
                    _serviceItem.webAccessControlAllowOrigin = e.Value.ToString().Trim();


                else if (e.Property.Name.Equals(KeyApplicationServiceURL))
                    _serviceItem.applicationServiceURL = e.Value.ToString().Trim();


                else if (e.Property.Name.Equals(KeyRestPort))
                    _serviceItem.channel.port2 = e.Value.ToString().Trim();


                else if (e.Property.Name.Equals(KeyRestUseOnlineLibraries))
                    _serviceItem.channel.onlineLibraries = (bool)e.Value;


                else if (e.Property.Name.Equals(KeyAuthentication))
                    _serviceItem.channel.authentication = (galrarix.Types.Channel.Item.Authentication)e.Value;


                else if (e.Property.Name.Equals(KeySecurityWebLevel))
                {
                    // Reverses the read mapping: VeryStrict stores 3, High 2, Medium 1, Low -1,
                    // and anything else 0. The stored numbers equal the enum values, so a stored 2
                    // reads as High and writes back as 2. An out-of-range stored 5 reads as
                    // VeryStrict and is saved as 3 the next time this row is written.
                    if ((WebSecurityLevel)e.Value == WebSecurityLevel.VeryStrict)
                        _serviceItem.channel.webSecurityLevel = 3;
                    else if ((WebSecurityLevel)e.Value == WebSecurityLevel.High)
                        _serviceItem.channel.webSecurityLevel = 2;
                    else if ((WebSecurityLevel)e.Value == WebSecurityLevel.Medium)
                        _serviceItem.channel.webSecurityLevel = 1;
                    else if ((WebSecurityLevel)e.Value == WebSecurityLevel.Low)
                        _serviceItem.channel.webSecurityLevel = -1;
                    else
                        _serviceItem.channel.webSecurityLevel = 0;
                }

                else if (e.Property.Name.Equals(KeySecurityWebAllowPasswordChange))
                    _serviceItem.channel.allowUserPasswordChange = (bool)e.Value;

                else if (e.Property.Name.Equals(KeySecurityWebAllowPasswordReset))
                    _serviceItem.channel.allowUserPasswordReset = (bool)e.Value;

                else if (e.Property.Name.Equals(KeySecurityWebAllowCreateUser))
                    _serviceItem.channel.allowUserCreation = (bool)e.Value;


                else if (e.Property.Name.Equals(KeySecurityWebAllowCreateAnyoneUser))
                    _serviceItem.channel.allowUserCreationAnyone = (bool)e.Value;


                else if (e.Property.Name.Equals(KeySecurityWebAllowDeleteUser))
                    _serviceItem.channel.allowUserDelete = (bool)e.Value;


                else if (e.Property.Name.Equals(KeyEmailSmtpHost))
                    _serviceItem.email.host = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailSmtpPort))
                    _serviceItem.email.port = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailSmtpSSL))
                    _serviceItem.email.useSSL = (bool)e.Value;
                else if (e.Property.Name.Equals(KeyEmailSmtpUserName))
                    _serviceItem.email.userName = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailSmtpPassword))
                    _serviceItem.email.password = e.Value.ToString().Trim();

                else if (e.Property.Name.Equals(KeyEmailOAuth2Service))
                    _serviceItem.email.oAuthService = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailOAuth2TenantId))
                    _serviceItem.email.tenantId = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailOAuth2ClientId))
                    _serviceItem.email.clientId = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailOAuth2ClientSecret))
                    _serviceItem.email.clientSecret = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailFromAddress))
                    _serviceItem.email.fromAddress = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyEmailSendAsync))
                    _serviceItem.email.sendAsync = (bool)e.Value;

                else if (e.Property.Name.Equals(KeyBrandImagePath))
                    _serviceItem.brandLogoPath = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyBrandImageHeight))
                    _serviceItem.brandLogoHeight = (int)e.Value;
                else if (e.Property.Name.Equals(KeyBrandTitleBcolor))
                    _serviceItem.brandTitleBcolor = e.Value.ToString().Trim();
                else if (e.Property.Name.Equals(KeyBrandTitleFcolor))
                    _serviceItem.brandTitleFcolor = e.Value.ToString().Trim();

                // Runs after every call that gets this far, whether or not a branch matched the
                // name, so even an unmatched property triggers a refresh.
                if (_treeNodeUpdateList != null)
                {
                    // Nodes are refreshed in list order. Count is read again on each pass, so the
                    // loop stops at the list's current length.
                    for (int n = 0; n < _treeNodeUpdateList.Count; n++)
                    {
                        TreeNode node = _treeNodeUpdateList[n];
                        // Hands each node to the edited item's TreeNodeSet. What changes on the
                        // node is decided by that method.
                        _serviceItem.TreeNodeSet(node);
                    }
                }
            }
            catch (Exception ex) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        
        /// <summary>
        /// Nested enum shown in the grid for the web security row. Its numeric values equal the
        /// integers _SetValue stores in channel.webSecurityLevel, but the handlers convert with
        /// explicit branches rather than casts.
        /// </summary>
        enum WebSecurityLevel { Low = -1, Normal = 0, Medium = 1, High = 2, VeryStrict = 3 }
    }
}
