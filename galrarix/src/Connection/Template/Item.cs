/*
 * Describes one database connection template: the ADO.NET provider to load, a connection string
 * holding {Code} placeholders, the editable properties that fill those placeholders, and the SQL
 * dialect snippets kept in sqlAttributes. SetItem fills all of these from a platform, a variant
 * code and a second-type flag, with one preset per branch. MakeConnectionString copies the
 * template, adds Enlist=False for the two SQL Server platforms, and swaps each placeholder for its
 * property value. It then resolves an empty MDF attach path and the {MetaData} token, and caches
 * the result in connectionString for GetConnectionString. The overload that takes overrides builds
 * a separate string and leaves that cache alone, while Serialize and Deserialize move the stored
 * fields through a binary stream in one fixed order.
 */
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;


namespace galrarix.Connection.Template
{
    /// <summary>
    /// Fields marked XmlAttribute become XML attributes and the other public fields become child
    /// elements. Fields marked XmlIgnore hold runtime state only, and the binary Serialize below
    /// does not write them either.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Schema.Connection.Template", TypeName = "ConnectionTemplateItem")]
    public class Item : INxSerializable
    {
        /// <summary>
        /// Each constructed item gets a new random Guid. Deserialize overwrites it with the stored
        /// one, and TreeNodeSet uses its string form as the tree node's Name, so two items read
        /// from the same data share one node name.
        /// </summary>
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        /// <summary>
        /// Holds the variant name that SetItem settles on, which is not always the code passed in.
        /// Every SQL Server and MDF branch stores "MsSQL", the Oracle ODBC variant stores "Oracle",
        /// Snowflake is stored as "Snowflake", and several Other branches keep the caller's own
        /// spelling.
        /// </summary>
        [XmlAttribute]
        public string code = "";
        /// <summary>
        /// Starts false. In setup mode TreeNodeSet shows the radio-on image for each sibling item
        /// whose flag is true, and it greys this node when the flag is false.
        /// </summary>
        [XmlAttribute]
        public bool enabled = false;
        /// <summary>
        /// Only TreeNodeSet reads it here: false paints the node grey. In setup mode the node can
        /// also turn grey for other reasons.
        /// </summary>
        [XmlAttribute]
        public bool visible = true;
        /// <summary>
        /// The provider namespace name chosen by SetItem, for example System.Data.SqlClient for
        /// plain SQL Server or System.Data.Odbc for every DSN-based preset.
        /// </summary>
        public string providerName = "";
        /// <summary>
        /// The provider assembly file name, or a full path in the PostgreSQL Npgsql form. Many
        /// presets set it to empty or leave it at the default.
        /// </summary>
        public string providerDLL = "";
        /// <summary>
        /// The fully qualified connection class name, where a preset names one. MySQL uses
        /// MySql.Data.MySqlClient.MySqlConnection, for example, while the OLE DB and ODBC presets
        /// leave it empty.
        /// </summary>
        public string providerObjectName = "";
        /// <summary>
        /// No SetItem branch assigns this field. It keeps its empty default unless it is set from
        /// outside or read back by Deserialize.
        /// </summary>
        public string providerLocation = "";
        /// <summary>
        /// Every preset in SetItem sets this to true, so a false value can only come from outside
        /// assignment or from a stored item.
        /// </summary>
        public bool providerPooling = true;
        [XmlAttribute]
        public Platform platform;
        [XmlAttribute]
        public bool showCustomTest = false;
        [XmlAttribute]
        public bool showCustomInstall = false;
        /// <summary>
        /// SetItem writes the display text into xntext, and TreeNodeSet reads it back through
        /// getText() for the node label.
        /// </summary>
        public galrarix.Schema.Description description = new galrarix.Schema.Description();
        /// <summary>
        /// Each {Code} inside is replaced by the value of the property whose code matches it
        /// exactly. A placeholder with no matching property stays in the output as literal text.
        /// </summary>
        public string connectionStringTemplate = "";
        public string comment = "";
        public string testConnectionSql = "";
        /// <summary>
        /// Holds identifier quoting (namePrefix, nameSuffix, nameSep), charRtrim and per-platform
        /// syntax snippets. The {Sql.Column}, {%%1} and {%%2} markers inside the snippets are not
        /// filled anywhere in this class.
        /// </summary>
        public SqlAttributes sqlAttributes = new SqlAttributes();
        /// <summary>
        /// Each entry's code names a placeholder in connectionStringTemplate, and its value
        /// replaces it. SetItem only appends to this list, and both string builders substitute
        /// entries in list order.
        /// </summary>
        public galrarix.Schema.Property.List property = new galrarix.Schema.Property.List();
        [XmlIgnore]
        public string connectionString = "";
        [XmlIgnore]
        public object appObject = null;
        /// <summary>
        /// Serialises the template-to-string substitution in MakeConnectionString and in the
        /// override overload, so two threads do not interleave their writes. Deserialize replaces
        /// it with a new object.
        /// </summary>
        private object lockThis = new object();

        [XmlIgnore]
        public List? parent = null;

        public const System.Int16 fixedID = 2321;

        /// <summary>
        /// Leaves every preset field at its default: the platform is the enum's zero value, and the
        /// template and the property list are empty. XmlSerializer needs a public parameterless
        /// constructor to rebuild items.
        /// </summary>
        public Item()
        {
        }


        /// <summary>
        /// Builds the default variant of a platform by passing an empty code, which matches none of
        /// the named variants. MsSQL therefore lands in the plain SQL Server branch, MsSQLMDF in
        /// the attached-file branch, and Other in the generic fallback.
        /// </summary>
        public Item(Platform xplatform, bool xsecondType)
        {
            SetItem(xplatform, xsecondType,"");
        }

        /// <summary>
        /// Picks a named variant through code, for example (Platform.Other, false, "SQLite") or
        /// (Platform.MsSQL, false, "EntraDefault"). For MsSQL, MsSQLMDF and Other the code is
        /// compared with code.Equals, so it must not be null there.
        /// </summary>
        public Item(Platform xplatform, bool xsecondType,string code)
        {
            SetItem(xplatform, xsecondType, code);
        }

    
        /// <summary>
        /// Fills the provider, template, properties, description and dialect for one preset.
        /// platform is set first and changed later only by the two Oracle-forcing branches. code
        /// picks a variant inside MsSQL, MsSQLMDF and Other and is ignored elsewhere, while
        /// xsecondType picks the alternative form where a branch has one. Properties are appended
        /// without clearing the list, so calling this twice on one item leaves both sets of
        /// properties. A platform with no case below keeps every field at its prior value except
        /// platform.
        /// </summary>
        public void SetItem(Platform xplatform, bool xsecondType, string code)
        {
            platform = xplatform;

            switch (xplatform)
            {
                case Platform.MsSQL: //MsSQL
                    // The match is ordinal and case-sensitive, so "entraserviceprincipal" falls
                    // through to the plain SQL Server branch with Windows or database login.
                    if (code.Equals("EntraServicePrincipal"))
                    {
                        platform = Platform.MsSQL;
                        this.code = "MsSQL";
                        // This preset names both Microsoft.Data.SqlClient and its DLL. The plain
                        // SQL Server branch instead uses System.Data.SqlClient and leaves
                        // providerDLL alone.
                        providerName = "Microsoft.Data.SqlClient"; 
                        providerDLL = "Microsoft.Data.SqlClient.dll";
                        // Authentication and encryption are fixed in the text rather than taken
                        // from properties. The service principal's client ID and secret reach the
                        // driver through the User Id and Password keys.
                        connectionStringTemplate = "Data Source={ServerName};Initial Catalog={InitialCatalog};Connect Timeout={ConnectTimeout};Authentication=Active Directory Service Principal;Encrypt=True;TrustServerCertificate=False;User Id={UserID};Password={Password};";
                        providerPooling = true;

                        // ServerName is added first. Its default value shows the host,port form,
                        // with the port after a comma, as a hint for the user to edit.
                        property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "<SERVERNAME>.database.windows.net,1433", "The SQL Server name or Fabric Warehouse.  eg. <SERVERNAME>.database.windows.net,1433 or <SERVERADDRESS>.datawarehouse.fabric.microsoft.com,1433", encrypt: false, protect: false, galrarix.Schema.Property.DataType.MsSqlServerName));
                        property.Add(new galrarix.Schema.Property.Item("InitialCatalog", "Initial Catalog", "", "The SQL Server database name or Fabric Warehouse name"));

                        // The client ID is flagged encrypt only, and the secret is flagged encrypt
                        // and protect. This is the same split the other presets use for a user
                        // name and a password.
                        property.Add(new galrarix.Schema.Property.Item("UserID", "Client ID", "", "Entra ID Service Principal's Application (client) ID (e.g., 12345678-1234-1234-1234-123456789012).", encrypt: true, protect: false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Client Secret", "", "Entra ID Service Principal's Client Secret", encrypt: true, protect: true, galrarix.Schema.Property.DataType.String));
                        description.xntext = "Microsoft SQL Server (Entra Service Principal)";
                        // This overload takes a group name ("Advanced") first and an integer in
                        // the value position. The 900 fills {ConnectTimeout} until the user
                        // changes it.
                        property.Add(new galrarix.Schema.Property.Item("Advanced", "ConnectTimeout", "Connect Timeout", 900, "Length in seconds to wait for a connection to the server before terminating the attempt and generating an error. For example, set to 120 for two minutes or 0 for the default timeout.", false, false, galrarix.Schema.Property.DataType.Integer));

                        // Names are quoted with square brackets, and the parts of a name are
                        // joined with a dot.
                        sqlAttributes.namePrefix = "["; //[
                        sqlAttributes.nameSuffix = "]"; //]
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;

                    }
                    else if (code.Equals("EntraDefault"))
                    {
                        //https://learn.microsoft.com/en-us/cli/azure/authenticate-azure-cli-interactively

                        platform = Platform.MsSQL;
                        this.code = "MsSQL";
                        providerName = "Microsoft.Data.SqlClient";
                        providerDLL = "Microsoft.Data.SqlClient.dll";
                        // Default authentication needs no user or password, so only the server,
                        // catalog and timeout placeholders remain in this template.
                        connectionStringTemplate = "Data Source={ServerName};Initial Catalog={InitialCatalog};Connect Timeout={ConnectTimeout};Authentication=Active Directory Default;Encrypt=True;";
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "<SERVERNAME>.database.windows.net", "The SQL Server name or Fabric Warehouse.  eg. <SERVERNAME>.database.windows.net or <SERVERADDRESS>.datawarehouse.fabric.microsoft.com  Ensure Azure CLI is installed and execute command line az login to configure the default Azure sign in account. https://learn.microsoft.com/en-us/cli/azure/authenticate-azure-cli-interactively", encrypt: false, protect: false, galrarix.Schema.Property.DataType.MsSqlServerName));
                        property.Add(new galrarix.Schema.Property.Item("InitialCatalog", "Initial Catalog", "", "The SQL Server database name or Fabric Warehouse name"));

                        description.xntext= "Microsoft SQL Server (Entra Default)";
                        property.Add(new galrarix.Schema.Property.Item("Advanced", "ConnectTimeout", "Connect Timeout", 900, "Length in seconds to wait for a connection to the server before terminating the attempt and generating an error. For example, set to 120 for two minutes or 0 for the default timeout.", false, false, galrarix.Schema.Property.DataType.Integer));

                        sqlAttributes.namePrefix = "["; //[
                        sqlAttributes.nameSuffix = "]"; //]
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;

                    }
                    else
                    {
                        this.code = "MsSQL";
                        // Plain SQL Server uses System.Data.SqlClient and leaves providerDLL at
                        // whatever it already held.
                        providerName = "System.Data.SqlClient"; //Microsoft.Data.SqlClient or System.Data.SqlClient
                        // The base text ends with ';' so that each authentication tail appended
                        // below starts a new key. {Encrypt} comes from the Boolean property added
                        // at the end of this branch, whose default is false.
                        connectionStringTemplate = "Data Source={ServerName};Initial Catalog={InitialCatalog};Connect Timeout={ConnectTimeout};Encrypt={Encrypt};";
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "localhost", "The name of the computer and SQL Server instance.  eg. servername, localhost or localhost\\SQLEXPRESS", encrypt: false, protect: false, galrarix.Schema.Property.DataType.MsSqlServerName));
                        property.Add(new galrarix.Schema.Property.Item("InitialCatalog", "Initial Catalog", "", "The SQL Server database name"));
                        if (xsecondType == true)
                        {
                            description.xntext = "Microsoft SQL Server (Windows Authentication)";
                            // With the second type, Windows authentication adds Trusted_Connection
                            // and no user or password properties.
                            connectionStringTemplate += "Trusted_Connection=yes;";
                        }
                        else
                        {
                            description.xntext = "Microsoft SQL Server (Database Server Authentication)";
                            // This tail has no closing ';'. MakeConnectionString appends one
                            // before Enlist=False, so the template becomes "...User
                            // Id={UserID};password={Password};Enlist=False;" before substitution.
                            connectionStringTemplate += "User Id={UserID};password={Password}";
                            property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "sa", "The SQL Server database user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                            property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The SQL Server database user password", true, true, galrarix.Schema.Property.DataType.String));
                        }
                        // Both authentication forms end their property list with the Advanced
                        // entries: ConnectTimeout first, then Encrypt.
                        property.Add(new galrarix.Schema.Property.Item("Advanced", "ConnectTimeout", "Connect Timeout", 900, "Length in seconds to wait for a connection to the server before terminating the attempt and generating an error. For example, set to 120 for two minutes or 0 for the default timeout.", false, false, galrarix.Schema.Property.DataType.Integer));
                        property.Add(new galrarix.Schema.Property.Item("Advanced", "Encrypt", "Encrypt", false, "When true, SQL Server uses SSL encrption for all data sent between the client and server if the server has a certificate installed.", false, false, galrarix.Schema.Property.DataType.Boolean));

                        sqlAttributes.namePrefix = "["; //[
                        sqlAttributes.nameSuffix = "]"; //]
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }
                    break;

                // Both MDF forms share the quoting settings set after the inner if/else. Any code
                // other than the exact text "LocalDB" selects the attached-file form.
                case Platform.MsSQLMDF: //MsSQL MDF or LocalDB
                    if (code.Equals("LocalDB"))
                    {
                        this.code = "MsSQL";
                        providerName = "System.Data.SqlClient";
                        // If InstanceName is left blank, the string contains "Data Source=;"; if
                        // DbFilename is blank, it contains "AttachDbFilename=;".
                        // MakeConnectionString later rewrites these to LocalDB's default instance
                        // and to a deployed .mdf path.
                        connectionStringTemplate = "Data Source={InstanceName};AttachDbFilename={DbFilename};Trusted_Connection=yes;Connect Timeout={ConnectTimeout};";
                        providerPooling = true;
                        description.xntext = "Microsoft SQL Server MDF LocalDB";
                        property.Add(new galrarix.Schema.Property.Item("InstanceName", "Instance Name", "", "Leave blank to use the default which is (LocalDB)\\MSSQLLocalDB  Valid values are (LocalDB)MSSQLLocalDB, (LocalDB)\\v11.0, (LocalDB)\\v12.0 or localhost  Note: Download and install the SQL Server Express LocalDB SqlLocalDb.msi file", false, false, galrarix.Schema.Property.DataType.MsSqlServerName));
                        property.Add(new galrarix.Schema.Property.Item("DbFilename", "Database file", "", "Leave blank to use the default Database in the Datamodel"));
                        property.Add(new galrarix.Schema.Property.Item("Advanced", "ConnectTimeout", "Connect Timeout", 900, "Length in seconds to wait for a connection to the server before terminating the attempt and generating an error. For example, set to 120 for two minutes or 0 for the default timeout.", false, false, galrarix.Schema.Property.DataType.Integer));
                    }
                    else
                    {
                        this.code = "MsSQL";
                        providerName = "System.Data.SqlClient";
                        // When DbName is left empty, substitution produces "Database=;", and
                        // MakeConnectionString then removes that key completely.
                        connectionStringTemplate = "Data Source={ServerName};Database={DbName};AttachDbFilename={DbFilename};Connect Timeout={ConnectTimeout};";
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "localhost", "The name of the computer and SQL Server instance.  eg. servername, localhost or localhost\\SQLEXPRESS", false, false, galrarix.Schema.Property.DataType.MsSqlServerName));
                        property.Add(new galrarix.Schema.Property.Item("DbFilename", "Database file", "", "The SQL Server mdf filename"));
                        property.Add(new galrarix.Schema.Property.Item("DbName", "Database Name", "", "The SQL Server database name"));
                        if (xsecondType == true)
                        {
                            description.xntext = "Microsoft SQL Server MDF (Windows Authentication)";
                            connectionStringTemplate += "Trusted_Connection=yes;";
                        }
                        else
                        {
                            description.xntext = "Microsoft SQL Server MDF (Database Server Authentication)";
                            // Unlike the plain SQL Server tail, this one already ends in ';', so
                            // MakeConnectionString only appends Enlist=False.
                            connectionStringTemplate += "User Id={UserID};password={Password};";
                            property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "sa", "The SQL Server database user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                            property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The SQL Server database user password", true, true, galrarix.Schema.Property.DataType.String));
                        }
                        property.Add(new galrarix.Schema.Property.Item("Advanced", "ConnectTimeout", "Connect Timeout", 900, "Length in seconds to wait for a connection to the server before terminating the attempt and generating an error. For example, set to 120 for two minutes or 0 for the default timeout.", false, false, galrarix.Schema.Property.DataType.Integer));
                    }
                    // This runs after whichever MDF form was chosen, so both forms quote names the
                    // same way.
                    sqlAttributes.namePrefix = "["; //[
                    sqlAttributes.nameSuffix = "]"; //]
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    break;

                // This preset uses the Oracle.DataAccess.Client provider and clears providerDLL
                // and providerObjectName. It also adds Connection Timeout and Connection Lifetime,
                // each 120 seconds by default.
                case Platform.Oracle: //Oracle
                    this.code = "Oracle";
                    providerName = "Oracle.DataAccess.Client";
                    providerDLL = "";
                    providerObjectName = "";
                    connectionStringTemplate = "Data Source={Service};User Id={UserID};password={Password};Connection Timeout={ConnectionTimeout};Connection Lifetime={ConnectionLifetime};";
                    providerPooling = true;
                    property.Add(new galrarix.Schema.Property.Item("Service", "Service Name", "localhost", "TNS or Service name  e.g MyServer/XE", false, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "SYS", "The Oracle user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The Oracle user password", true, true, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("ConnectionTimeout", "Connection Timeout", 120, "Maximum time (in seconds) to wait for a free connection from the pool", false, false, galrarix.Schema.Property.DataType.Integer));
                    property.Add(new galrarix.Schema.Property.Item("ConnectionLifetime", "Connection Lifetime", 120, "Maximum life time (in seconds) of the connection", false, false, galrarix.Schema.Property.DataType.Integer));
                    description.xntext = "Oracle";
                    // Double quotes delimit names on this platform.
                    sqlAttributes.namePrefix = "\""; //"
                    sqlAttributes.nameSuffix = "\""; //"
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    break;

                // platform is stored as Oracle, not OracleMs, so MakeConnectionString and any
                // other reader of platform sees Oracle. Only the provider, the description and the
                // shorter template differ from the Oracle preset.
                case Platform.OracleMs: //Oracle Microsoft Driver as Datatable collection
                    platform = Platform.Oracle; //force
                    this.code = "Oracle";
                    providerName = "System.Data.OracleClient";
                    // The template has no timeout keys and no closing ';'. Because platform is
                    // Oracle, MakeConnectionString appends nothing to it.
                    connectionStringTemplate = "Data Source={Service};User Id={UserID};password={Password}";
                    providerPooling = true;
                    property.Add(new galrarix.Schema.Property.Item("Service", "Service Name", "localhost", "TNS or Service name  e.g MyServer/XE", false, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "SYS", "The Oracle user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The Oracle user password", true, true, galrarix.Schema.Property.DataType.String));
                    description.xntext = "Oracle - Microsoft Driver";
                    sqlAttributes.namePrefix = "\""; //"
                    sqlAttributes.nameSuffix = "\""; //"
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    break;

                // This preset uses the IBM.Data.DB2 provider. The server property carries host and
                // port together, as in localhost:50000.
                case Platform.Db2: //DB2 (Needs IBM DB2 driver)
                    this.code = "DB2";
                    providerName = "IBM.Data.DB2";
                    providerDLL = "";
                    providerObjectName = "";
                    connectionStringTemplate = "Server={Server};Database={DbName};UID={UserID};PWD={Password};Connection Timeout={ConnectionTimeout};Connection Lifetime={ConnectionLifetime};";
                    providerPooling = true;
                    property.Add(new galrarix.Schema.Property.Item("Server", "Server", "localhost:50000", "Server name and Port number  e.g MyServer:50000", false, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("DbName", "Database Name", "", "Database name"));
                    property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "db2admin", "User name", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "User password", true, true, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("ConnectionTimeout", "Connection Timeout", 120, "Maximum time (in seconds) to wait for a free connection from the pool", false, false, galrarix.Schema.Property.DataType.Integer));
                    property.Add(new galrarix.Schema.Property.Item("ConnectionLifetime", "Connection Lifetime", 120, "Maximum life time (in seconds) of the connection", false, false, galrarix.Schema.Property.DataType.Integer));
                    description.xntext = "DB2";
                    sqlAttributes.namePrefix = "\""; //"
                    sqlAttributes.nameSuffix = "\""; //"
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    // DB2 puts "!" in syntexTopSelect and syntexTopWhere and an empty string in
                    // syntexTopAfterGroupBy. Firebird uses the first of these slots for "FIRST
                    // {%%1}", and PostgreSQL uses the last one for "LIMIT {%%1}".
                    sqlAttributes.syntexTopSelect = "!"; //required
                    sqlAttributes.syntexTopWhere = "!"; //required
                    sqlAttributes.syntexTopAfterGroupBy = ""; //required
                    break;

                // Access goes through System.Data.OleDb with the ACE 12.0 provider. An empty
                // DBPassword still leaves the "Jet OLEDB:Database Password=;" key in the string.
                case Platform.MsAccess: //Microsoft Access
                    this.code = "MsAccess";
                    providerName = "System.Data.OleDb";
                    connectionStringTemplate = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={DatabaseFile};Jet OLEDB:Database Password={DBPassword};";
                    providerPooling = true;
                    property.Add(new galrarix.Schema.Property.Item("DatabaseFile", "Access Database File", "Access.mdb", "The Microsoft Access database file name", false, false, galrarix.Schema.Property.DataType.FileName));
                    property.Add(new galrarix.Schema.Property.Item("DBPassword", "Database Password", "", "Database Password (Only works for 2007 encrypted databases)", true, true, galrarix.Schema.Property.DataType.String));
                    description.xntext = "Microsoft Access";
                    // Backticks quote names for Access.
                    sqlAttributes.namePrefix = "`"; //`
                    sqlAttributes.nameSuffix = "`"; //`
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    break;

                // MySQL names its connection class but not its DLL. A ConnectTimeout of 0 is
                // described as meaning the provider default.
                case Platform.MySQL: //MySQL
                    this.code = "MySQL";
                    providerName = "MySql.Data.MySqlClient";
                    providerDLL = "";
                    providerObjectName = "MySql.Data.MySqlClient.MySqlConnection";
                    providerPooling = true;
                    connectionStringTemplate = "server={ServerName};DATABASE={Database};UID={UserID};PWD={Password};Connect Timeout={ConnectTimeout}";
                    property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "localhost", "The name of the computer where MySQL Server resides", false, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "root", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "The database name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("ConnectTimeout", "ConnectTimeout", 0, "Length in seconds to wait for a connection to the server before terminating the attempt and generating an error. For example, set to 120 for two minutes or 0 for the default timeout.", false, false, galrarix.Schema.Property.DataType.Integer));
                    description.xntext = "MySQL";
                    sqlAttributes.namePrefix = "`"; //`
                    sqlAttributes.nameSuffix = "`"; //`
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    break;

                // Pooling=true is written into the template itself. ServerType defaults to "1",
                // which the property text describes as client mode.
                case Platform.Firebird: //Firebird (beta)
                    this.code = "Firebird";
                    providerName = "FirebirdSql.Data.FirebirdClient";
                    providerDLL = "FirebirdSql.Data.FirebirdClient.dll";
                    providerObjectName = "FirebirdSql.Data.FirebirdClient.FbConnection";
                    providerPooling = true;
                    connectionStringTemplate = "DataSource={ServerName};Database={Database};User={UserID};Password={Password};ServerType={ServerType};Pooling=true";
                    property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "localhost", "The name of the computer where Firebird Server resides", false, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "The Firebird database name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "SYSDBA", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Password", "Password", "masterkey", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("ServerType", "Server Type", "1", "0=Server 1=Client", false, false, galrarix.Schema.Property.DataType.Integer));
                    description.xntext = "Firebird";
                    sqlAttributes.namePrefix = "\""; //"
                    sqlAttributes.nameSuffix = "\""; //"
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    // Firebird limits rows right after SELECT with FIRST {%%1}, so this is the
                    // slot it fills.
                    sqlAttributes.syntexTopSelect = "FIRST {%%1}"; //required
                    break;

                // Uses the same template and the same four properties as the Other fallback below,
                // but stores code "QPass" and the description "Custom Data Provider".
                case Platform.QueryPassThrough: // Custom DB
                    this.code = "QPass";
                    providerName = "XXX.Data.XXXClient";
                    providerDLL = "XXX.Data.dll";
                    providerObjectName = "XXX.Data.XXXClient.XXXConnection";
                    providerPooling = true;
                    connectionStringTemplate = "server={ServerName};DATABASE={Database};UID={UserID};PWD={Password}";
                    property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "localhost", "Server Name", false, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "root", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                    property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "The database name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                    description.xntext = "Custom Data Provider";
                    sqlAttributes.namePrefix = "["; //[
                    sqlAttributes.nameSuffix = "]"; //]
                    sqlAttributes.nameSep = "."; //.
                    sqlAttributes.charRtrim = true;
                    break;

                // Each named variant below is compared with code in order. The last else catches
                // any code that no branch matched, including the empty code from the two-argument
                // constructor.
                case Platform.Other: // Custom ODBC or other
                    
                    // This variant connects to Oracle through a system DSN with System.Data.Odbc.
                    // It forces platform to Oracle, stores code "Oracle", and quotes names with
                    // double quotes.
                    if (code.Equals("OracleODBC"))
                    {
                        this.code = "Oracle";
                        providerName = "System.Data.Odbc";
                        platform = Platform.Oracle; //force
                        providerDLL = "";
                        providerObjectName = "";
                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        property.Add(new galrarix.Schema.Property.Item("DNS", "System DNS", "", "ODBC Data Source Administrator DSN Name for the Oracle Driver", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        providerPooling = true;
                        description.xntext = "Oracle ODBC DSN";
                        sqlAttributes.namePrefix = "\""; //"
                        sqlAttributes.nameSuffix = "\""; //"
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }
                    else if (code.Equals("SqlAnywhere"))
                    {
                        // Keeps the caller's code "SqlAnywhere". The default credentials are user
                        // DBA with password sql.
                        this.code = code;
                        providerName = "iAnywhere.Data.SQLAnywhere";
                        providerDLL = "";
                        providerObjectName = "iAnywhere.Data.SQLAnywhere.SAConnection";
                        providerPooling = true;
                        connectionStringTemplate = "Server={Server};DatabaseName={Database};UID={UserID};PWD={Password}";
                        property.Add(new galrarix.Schema.Property.Item("Host", "Host", "localhost", "Host", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Server", "Server Name", "", "Server Name", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "Database name", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "DBA", "", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "sql", "", true, true, galrarix.Schema.Property.DataType.String));
                        description.xntext = "SQL Anywhere Data Provider";

                        sqlAttributes.namePrefix = "["; //[
                        sqlAttributes.nameSuffix = "]"; //]
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }
                    else if (code.Equals("CDataOData"))
                    {
                        // Keeps the caller's code "CDataOData" and uses the
                        // System.Data.CData.OData provider name.
                        this.code = code;
                        providerName = "System.Data.CData.OData";
                        providerDLL = "";
                        providerObjectName = "";
                        /*
                         http://cdn.cdata.com/help/GCB/odata/pg_config.htm
                        */
                        providerPooling = true;
                        // The template fills URL, User, Password and Auto Cache. AutoCache's
                        // default "true" is a string, and its ToString() gives the same text
                        // during substitution.
                        connectionStringTemplate = "URL={URL};User={User};Password={Password};Auto Cache={AutoCache};";
                        property.Add(new galrarix.Schema.Property.Item("URL", "URL Address", "http://services.odata.org/V4/Northwind/Northwind.svc/", "http://services.odata.org/V4/Northwind/Northwind.svc/", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("User", "User", "", "", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("AutoCache", "Cache Auto", "true", "The AutoCache property controls the automatic caching of data.", false, false, galrarix.Schema.Property.DataType.Boolean));
                        property.Add(new galrarix.Schema.Property.Item("CacheLocation", "Cache Location", "", "Specifies the path to the cache when caching to a file.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("CacheProvider", "Cache Provider", "", "The name of the provider to be used to cache data.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("CacheConnection", "Cache Connection", "", "The connection string for the cache database.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("CacheMetadata", "Cache Metadata", "false", "Whether or not to cache the table metadata. The cache will be stored in memory unless CacheConnection or CacheLocation are set.", false, false, galrarix.Schema.Property.DataType.Boolean));
                        property.Add(new galrarix.Schema.Property.Item("AuthScheme", "Auth Scheme", "NONE", "The scheme used for authentication. Accepted entries are NTLM, BASIC, DIGEST, NONE, NEGOTIATE, or SHAREPOINTONLINE.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthCallbackURL", "OAuth Callback URL", "", "The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthInitiate", "OAuth Initiate", "OFF", "Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthAccessToken", "OAuth Access Token", "", "The access token for connecting using OAuth.", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthAccessTokenSecret", "OAuth Access Token Secret", "", "The OAuth access token secret for connecting using OAuth.", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthAccessTokenURL", "OAuth Access Token URL", "", "The URL to retrieve the OAuth access token from.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthAuthorizationURL", "OAuth Authorization URL", "", "The authorization URL for the OAuth service.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthClientId", "OAuth Client Id", "", "The client Id assigned when you register your application with an OAuth authorization server.", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthClientSecret", "OAuth Client Secret", "", "The client secret assigned when you register your application with an OAuth authorization server.", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthGrantType", "OAuth Grant Type", "CODE", "The grant type for the OAuth flow.  Can be either CODE or PASSWORD.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthParams", "OAuth Params", "", "A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthRefreshToken", "OAuth Refresh Token", "", "The URL to refresh the OAuth token from.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthRequestTokenURL", "OAuth Request Token URL", "", "The URL the service provides to retrieve request tokens from. Required in OAuth 1.0.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthSettingsLocation", "OAuth Settings Location", "%APPDATA%\\CData\\OData Data Provider\\OAuthSettings.txt", "The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("OAuthVersion", "OAuth Version", "1.0,2.0", "The version of OAuth being used. Enter 1.0 or 2.0.", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("SSLClientCert", "SSL Client Cert", "", "The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("SSLClientCertPassword", "SSL Client Cert Password", "", "The password for the TLS/SSL client certificate.", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("AzureADResource", "Azure AD/Entra ID Resource", "", "The Azure Active Directory resource to authenticate to (only used with Azure AD/Entra ID OAuth).", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("AzureADTenant", "Azure AD/Entra ID Tenant", "common", "The Azure Active Directory tenant to authenticate against (only used with Azure AD/Entra ID OAuth).", false, false, galrarix.Schema.Property.DataType.String));
                        description.xntext = "CData for OData";
                        sqlAttributes.namePrefix = "["; //[
                        sqlAttributes.nameSuffix = "]"; //]
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }
                    else if (code.Equals("HANA"))
                    {
                        // Keeps code "HANA". xsecondType true picks the ODBC driver form, and
                        // false picks the Sap.Data.Hana provider with its DLL and connection
                        // class. Both forms share the property list and dialect set below.
                        this.code = code;
                        if (xsecondType)
                        {
                            description.xntext = "SAP HANA (ODBC)";
                            providerName = "System.Data.Odbc";
                            providerDLL = "";
                            providerObjectName = "";
                            // No property has the code HDBODBC, so substitution leaves "{HDBODBC}"
                            // as it is, which is ODBC's brace syntax for a driver name. Adding a
                            // property named HDBODBC would cause this token to be replaced.
                            connectionStringTemplate = "DRIVER={HDBODBC};SERVERNODE={Server};DATABASE={Database};UID={UserID};PWD={Password};";
                        }
                        else
                        {
                            description.xntext = "SAP HANA (ADO.NET)";
                            providerName = "Sap.Data.Hana";
                            providerDLL = "Sap.Data.Hana.v4.5.dll";
                            providerObjectName = "Sap.Data.Hana.HanaConnection";
                            // NOTE: Ensure that the x64 SAP HANA client bin path is Environment->Path
                            connectionStringTemplate = "Server={Server};Current schema={Database};Database={Database};UserID={UserID};Password={Password};Connection timeout={ConnectionTimeout};";
                        }
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("Server", "Server", "localhost:30015", "SAP HANA Server name or IP address and Port  e.g MyServer:30015", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "The SAP HANA database name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "SYSTEM", "The SAP HANA User ID to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("ConnectionTimeout", "Connection Timeout", 120, "Specifies the length of time (in seconds) to wait for a connection to the SAP HANA database server before terminating the attempt and generating an error. The default is 15.", false, false, galrarix.Schema.Property.DataType.Integer));
                        sqlAttributes.namePrefix = "\""; //"
                        sqlAttributes.nameSuffix = "\""; //"
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                        // HANA overrides a long list of date, time, concatenation and distinct
                        // snippets. syntexSelectDistinct is set to "!" while syntexSelectDistinct2
                        // carries DISTINCT.
                        sqlAttributes.syntexDateQuarter = "RIGHT(QUARTER({Sql.Column}),1)";
                        sqlAttributes.syntexConcatenate = "||";
                        sqlAttributes.syntexDatePart = "TO_DATE({Sql.Column})";
                        sqlAttributes.syntexDateWeekOfYearSunday = "SUBSTRING(ISOWEEK({Sql.Column}),7,2)";
                        sqlAttributes.syntexDateWeekOfYearMonday = "!";
                        sqlAttributes.syntexDateWeekDay = "WEEKDAY({Sql.Column})";
                        sqlAttributes.syntexDateDayOfMonth = "DAYOFMONTH({Sql.Column})";
                        sqlAttributes.syntexDateDayOfYear = "DAYOFYEAR({Sql.Column})";
                        sqlAttributes.syntexTimePart = "TO_VARCHAR({Sql.Column}, 'HH24:MI')";
                        sqlAttributes.syntexHourPart = "HOUR({Sql.Column})";
                        sqlAttributes.syntexSelectDistinct = "!";
                        sqlAttributes.syntexSelectDistinct2 = "DISTINCT";
                    }
                    else if (code.Equals("PostgreSQL"))
                    {
                        this.code = code;
                        // xsecondType true picks the PostgreSQL ODBC driver by name, and false
                        // picks the Npgsql provider. Both forms read the same six properties.
                        if (xsecondType)
                        {
                            description.xntext = "PostgreSQL (ODBC)";
                            providerName = "System.Data.Odbc";
                            providerDLL = "";
                            providerObjectName = "";
                            // The ODBC form maps {ConnectionTimeout} onto commandTimeout and also
                            // passes {Port}. Its last key has no closing ';'.
                            connectionStringTemplate = "DRIVER=PostgreSQL ODBC Driver(UNICODE);Server={ServerName};Database={Database};UID={UserID};PWD={Password};commandTimeout={ConnectionTimeout};Port={Port}";
                        }
                        else
                        {
                            description.xntext = "PostgreSQL (Npgsql)";
                            providerName = "Npgsql";
                            // providerDLL here is an absolute path under Program Files (x86), so
                            // the Npgsql form expects the assembly at exactly that location.
                            providerDLL = "C:\\Program Files (x86)\\PostgreSQL\\Npgsql\\bin\\net451\\Npgsql.dll";
                            providerObjectName = "Npgsql.NpgsqlConnection";
                            connectionStringTemplate = "Host={ServerName};Database={Database};Username={UserID};Password={Password};CommandTimeout={ConnectionTimeout};Port={Port};Pooling=True;";
                        }
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "localhost", "The name of the computer where PostgreSQL Server resides", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "The PostgreSQL database name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        // Port is given as the string "5432" but typed Integer. Either way,
                        // substitution inserts value.ToString(), so "Port=5432" results.
                        property.Add(new galrarix.Schema.Property.Item("Port", "Port", "5432", "The PostgreSQL Port default is 5432", false, false, galrarix.Schema.Property.DataType.Integer));
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "postgres", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("ConnectionTimeout", "Connection Timeout", 120, "Maximum time (in seconds) to wait for a free connection from the pool", false, false, galrarix.Schema.Property.DataType.Integer));
                        sqlAttributes.namePrefix = "\""; //"
                        sqlAttributes.nameSuffix = "\""; //"
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                        sqlAttributes.syntexTopSelect = "!"; //required
                        sqlAttributes.syntexTopWhere = "!"; //required

                        // PostgreSQL places the row limit after GROUP BY as LIMIT {%%1}, and marks
                        // the SELECT and WHERE limit slots and both percent slots with "!".
                        sqlAttributes.syntexTopAfterGroupBy = "LIMIT {%%1}";
                        sqlAttributes.syntexTopPercentSelect = "!"; //required
                        sqlAttributes.syntexTopPercentWhere = "!"; //required
                        sqlAttributes.syntexConcatenate = "||";
                        sqlAttributes.syntexConvertNumToChar = "Cast({Sql.Column} as varchar)";
                        // Each date field comes from date_part with a field name. 'dow' counts
                        // Sunday as 0, and 'doy' runs from 1 on January 1st.
                        sqlAttributes.syntexDateYear = "date_part('year',{Sql.Column})";
                        sqlAttributes.syntexDateQuarter = "date_part('quarter',{Sql.Column})";
                        sqlAttributes.syntexDateMonth = "date_part('month',{Sql.Column})";
                        sqlAttributes.syntexDateDayOfMonth = "date_part('day',{Sql.Column})";
                        sqlAttributes.syntexDateDayOfYear = "date_part('doy',{Sql.Column})";
                        sqlAttributes.syntexDateWeekOfYear = "date_part('week',{Sql.Column})";
                        sqlAttributes.syntexDateWeekOfYearMonday = "!";
                        sqlAttributes.syntexDateWeekOfYearSunday = "!";
                        sqlAttributes.syntexDateWeekDay = "date_part('dow',{Sql.Column})";
                        sqlAttributes.syntexHourPart = "date_part('hour',{Sql.Column})";
                        sqlAttributes.syntexConvertDateToTime = "to_char({Sql.Column},'HH24:MI:SS')";
                        sqlAttributes.syntexTimePart = "to_char({Sql.Column},'HH24:MI:SS')";
                    }
                    else if (code.Equals("Teradata"))
                    { 
                        // Keeps code "Teradata" and names the TdConnection class without a DLL.
                        this.code = code;
                        providerName = "Teradata.Client.Provider";
                        providerDLL = "";
                        providerObjectName = "Teradata.Client.Provider.TdConnection";
                        providerPooling = true;

                        //Note: x64 Teradata ADO.Net driver in the global assemby cache GAC
                        //check this registry for the Teradata ADO.NET driver DirPath: HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\.NETFramework\v4.0.30319\AssemblyFoldersEx\Teradata ADO.NET
                        //Register it with the .Net 4.0 registry: add to HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\.NETFramework\v4.0.30319\AssemblyFoldersEx\

                        connectionStringTemplate = "Data Source={Server};User Id={UserID};Password={Password}";
                        property.Add(new galrarix.Schema.Property.Item("Server", "Server Name", "", "Server Name", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "dbc", "", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "dbc", "", true, true, galrarix.Schema.Property.DataType.String));
                        description.xntext = "Teradata Data Provider";
                        
                        // Teradata names are emitted without quoting characters and are joined
                        // with a dot only.
                        sqlAttributes.namePrefix = "";
                        sqlAttributes.nameSuffix = "";
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }

                    //EXCEL---
                    else if (code.Equals("Excel"))
                    {
                        //new provider - https://www.microsoft.com/en-us/download/confirmation.aspx?id=54920 - THIS REQUIRES x64 ON THE SERVER!
                        this.code = "Excel";

                        // Excel uses the ACE 12.0 OLE DB provider. The Extended Properties value
                        // is wrapped in escaped double quotes because it contains its own ';', and
                        // HDR=YES takes the first row as column names.
                        providerName = "System.Data.OleDb"; //x64 ONLY
                        connectionStringTemplate = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={FilePath};Extended Properties=\"Excel 8.0;HDR=YES\";";
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("FilePath", "Workbook File", "Book1.xlsx", "The Microsoft Excel Workbook file path", false, false, galrarix.Schema.Property.DataType.FileName));
                        description.xntext = "Microsoft Excel";
                        sqlAttributes.namePrefix = "`"; //`
                        sqlAttributes.nameSuffix = "`"; //`
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }
                    else if (code.Equals("CSV"))
                    {
                        this.code = "CSV";
                        providerName = "System.Data.OleDb";
                        // Data Source is a folder here, not a file. The single-quoted Extended
                        // Properties select the text format, a header row and delimited columns.
                        connectionStringTemplate = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={FolderPath};Extended Properties='text;HDR=YES;FMT=Delimited;'";
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("FolderPath", "Folder", @"C:\Temp\", "The CSV Folder", false, false, galrarix.Schema.Property.DataType.Folder));
                        description.xntext = "CSV files";
                        sqlAttributes.namePrefix = "`"; //`
                        sqlAttributes.nameSuffix = "`"; //`
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }
                    else if (code.Equals("FoxPro",StringComparison.OrdinalIgnoreCase))
                    {
                        this.code = "FoxPro";
                        providerName = "System.Data.OleDb";
                        // {Location} sits inside single quotes in the template, so a folder path
                        // containing spaces stays one value.
                        connectionStringTemplate = "Provider=VFPOLEDB.1;Data Source='{Location}';"; //32BIT ONLY SO NEEDS 32BIT ON THE SERVER
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("Location", "Folder", @"C:\Temp\Folder\", "The FoxPro Folder or DBC file\r\nThe driver only support 32bit so you need 32bit Jalranex on the Application Server for this to work", false, false, galrarix.Schema.Property.DataType.Folder));
                        description.xntext = "FoxPro (32bit)";
                        
                        sqlAttributes.namePrefix = "`"; //`
                        sqlAttributes.nameSuffix = "`"; //`
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                        sqlAttributes.syntexDateYear = "Year({Sql.Column})";
                        sqlAttributes.syntexDateQuarter = "Quarter({Sql.Column})";
                        sqlAttributes.syntexDateMonth = "Month({Sql.Column})";
                        sqlAttributes.syntexDateDayOfMonth = "Day({Sql.Column})";
                        sqlAttributes.syntexDateDayOfYear = "!";
                        sqlAttributes.syntexDateWeekOfYear = "Week({Sql.Column})";
                        sqlAttributes.syntexDateWeekOfYearMonday = "!";
                        sqlAttributes.syntexDateWeekOfYearSunday = "!";
                        sqlAttributes.syntexDateWeekDay = "dow({Sql.Column})";
                        sqlAttributes.syntexHourPart = "hour({Sql.Column})";
                        sqlAttributes.syntexConvertDateToTime = "time({Sql.Column})";
                        sqlAttributes.syntexTimePart = @"cast(time({Sql.Column}) as varchar(8))";
                        sqlAttributes.syntexDatePart = "!"; //required
                        sqlAttributes.syntexConvertDate = "!";
                        sqlAttributes.syntexConvertDateToTime = "!";
                        sqlAttributes.syntexConvertNumToChar = "cast({Sql.Column} as varchar(30))";
                        // substr takes the column, a start position and a length; {%%1} and {%%2}
                        // mark where those two numbers go.
                        sqlAttributes.syntexSubString = "substr({Sql.Column},{%%1},{%%2})"; //IN BRACES FOR POSITIONS
                        sqlAttributes.syntexUpper = "upper({Sql.Column})";
                        // FoxPro joins strings with +, while SQLite, HANA and PostgreSQL use ||.
                        sqlAttributes.syntexConcatenate = "+";
                    }
                    else if (code.Equals("SQLite"))
                    {
                        // Keeps code "SQLite". The template fixes Pooling=True and Max Pool
                        // Size=100 for every connection made from it.
                        this.code = code;
                        providerName = "System.Data.SQLite"; //Microsoft.Data.Sqlite - https://learn.microsoft.com/en-us/dotnet/standard/data/sqlite/ado-net-overview
                        providerDLL = "";
                        providerObjectName = "System.Data.SQLite.SQLiteConnection";
                        providerPooling = true;
                        connectionStringTemplate = "Data Source={Database};Password={Password};Pooling=True;Max Pool Size=100;";
                        property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "Database Filename", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "", true, true, galrarix.Schema.Property.DataType.String));
                        description.xntext = "SQLite Data Provider";
                        sqlAttributes.namePrefix = "["; //[
                        sqlAttributes.nameSuffix = "]"; //]
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true; //true

                        // As with PostgreSQL, the row limit goes after GROUP BY, and the SELECT,
                        // WHERE and percent slots hold "!".
                        sqlAttributes.syntexTopSelect = "!"; //required
                        sqlAttributes.syntexTopWhere = "!"; //required

                        sqlAttributes.syntexTopAfterGroupBy = "LIMIT {%%1}";
                        sqlAttributes.syntexTopPercentSelect = "!"; //required
                        sqlAttributes.syntexTopPercentWhere = "!"; //required
                        
                        sqlAttributes.syntexSubString = "SUBSTR({Sql.Column},{%%1},{%%2})"; //IN BRACES FOR POSITIONS
                        sqlAttributes.syntexDateYear = "CAST(strftime('%Y', {Sql.Column}) as INTEGER)";
                        // Month 1 to 3 gives (1+2)/3=1 up to (3+2)/3=1; month 4 gives 6/3=2; month
                        // 12 gives 14/3=4 with integer division. This turns a month into its
                        // quarter.
                        sqlAttributes.syntexDateQuarter = "((CAST(strftime('%m', {Sql.Column}) AS INTEGER) + 2) / 3)";
                        sqlAttributes.syntexDateMonth = "CAST(strftime('%m', {Sql.Column}) as INTEGER)";
                        sqlAttributes.syntexDateDayOfMonth = "CAST(strftime('%d', {Sql.Column}) as INTEGER)";
                        sqlAttributes.syntexDateDayOfYear = "CAST(strftime('%j', {Sql.Column}) as INTEGER)";
                        // %W numbers weeks from Monday, so any days before the year's first Monday
                        // fall in week 0.
                        sqlAttributes.syntexDateWeekOfYear = "CAST(strftime('%W', {Sql.Column}) as INTEGER)"; //ISO WEEK STARTING Monday
                        sqlAttributes.syntexDateWeekOfYearMonday = "!";
                        sqlAttributes.syntexDateWeekOfYearSunday = "!";
                        sqlAttributes.syntexDateWeekDay = "CAST(strftime('%w', {Sql.Column}) as INTEGER)"; //0 SUNDAY - 6 SATURDAY
                        sqlAttributes.syntexHourPart = "CAST(strftime('%H', {Sql.Column}) as INTEGER)";
                        sqlAttributes.syntexTimePart = "TIME({Sql.Column})"; //PART OF A SQL SELECT STATEMENT
                        sqlAttributes.syntexConcatenate = "||"; 
                        sqlAttributes.syntexConvertNumToChar = "Cast({Sql.Column} as varchar)";
                    }

                    //NEEDS x64 sqlXX.dll file
                    //https://www.mongodb.com/docs/bi-connector/current/connect/odbc-dsn
                    //https://www.devart.com/odbc/mongodb/docs/gettingstarted.html
                    else if (code.Equals("MongoDB DSN", StringComparison.OrdinalIgnoreCase))
                    {
                        this.code = code;
                        providerName = "System.Data.Odbc"; //x64 ONLY
                        providerDLL = "";
                        providerObjectName = "";
                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        description.xntext = code;

                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        property.Add(new galrarix.Schema.Property.Item("DNS", "System DNS", "", "MongoDB Devart ODBC Data Source Administrator DSN Name", false, false, galrarix.Schema.Property.DataType.String));
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        sqlAttributes.namePrefix = "\""; //"
                        sqlAttributes.nameSuffix = "\""; //"
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;

                        sqlAttributes.syntexTopSelect = "!"; //required
                        sqlAttributes.syntexTopWhere = "!"; //required

                        sqlAttributes.syntexTopAfterGroupBy = "LIMIT {%%1}";
                        sqlAttributes.syntexTopPercentSelect = "!"; //required
                        sqlAttributes.syntexTopPercentWhere = "!"; //required
                        // For a value that date() returns as YYYY-MM-DD, characters 1 to 4 give
                        // the year, 6 to 7 the month, and 9 to 10 the day, each cast to int.
                        sqlAttributes.syntexDateYear = "cast(substr(date({Sql.Column}),1,4) as int)"; //DATE IN: 1986-07-25
                        sqlAttributes.syntexDateQuarter = "!";
                        sqlAttributes.syntexDateMonth = "cast(substr(date({Sql.Column}),6,2) as int)";
                        sqlAttributes.syntexDateDayOfMonth = "cast(substr(date({Sql.Column}),9,2) as int)";
                        sqlAttributes.syntexDateDayOfYear = "!";
                        sqlAttributes.syntexDateWeekOfYear = "!";
                        sqlAttributes.syntexDateWeekOfYearMonday = "!";
                        sqlAttributes.syntexDateWeekOfYearSunday = "!";
                        sqlAttributes.syntexDateWeekDay = "!";
                        // time() gives HH:MM:SS, so characters 1 to 2 are the hour.
                        sqlAttributes.syntexHourPart = "cast(substr(time({Sql.Column}),1,2) as int)"; //TIME IN: 15:04:23
                        sqlAttributes.syntexConvertDateToTime = "time({Sql.Column})";
                        sqlAttributes.syntexTimePart = "time({Sql.Column})"; //PART OF A SQL SELECT STATEMENT 
                        sqlAttributes.syntexDatePart = "date({Sql.Column})";
                        sqlAttributes.syntexConvertDate = "date({Sql.Column})";
                        sqlAttributes.syntexConvertDateToTime = "datetime({Sql.Column})";
                        sqlAttributes.syntexConvertNumToChar = "cast({Sql.Column} as varchar(30))";
                        sqlAttributes.syntexSubString = "substr({Sql.Column},{%%1},{%%2})"; //IN BRACES FOR POSITIONS
                        sqlAttributes.syntexUpper = "upper({Sql.Column})";
                        // Concatenation is a full expression with + between the column and {%%1}.
                        // Snowflake and the ODBC DSN preset use CONCAT(...) instead.
                        sqlAttributes.syntexConcatenate = "({Sql.Column}+{%%1})";
                    }

                    //NEEDS x64 driver - Snowflake ODBC Driver
                    else if (code.Equals("Snowflake DSN", StringComparison.OrdinalIgnoreCase))
                    {
                        // The match ignores case. this.code is normalised to "Snowflake", but the
                        // description keeps the caller's text.
                        this.code = "Snowflake";
                        providerName = "System.Data.Odbc"; //x64 ONLY
                        providerDLL = "";
                        providerObjectName = "";
                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        description.xntext = code;

                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        property.Add(new galrarix.Schema.Property.Item("DNS", "System DNS", "", "Snowflake ODBC Data Source Administrator DSN Name", false, false, galrarix.Schema.Property.DataType.String));
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        sqlAttributes.namePrefix = "\""; //"
                        sqlAttributes.nameSuffix = "\""; //"
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;

                        sqlAttributes.syntexTopSelect = "!"; //required
                        sqlAttributes.syntexTopWhere = "!"; //required

                        sqlAttributes.syntexTopAfterGroupBy = "LIMIT {%%1}";
                        sqlAttributes.syntexTopPercentSelect = "!"; //required
                        sqlAttributes.syntexTopPercentWhere = "!"; //required
                        sqlAttributes.syntexDateYear = "YEAR({Sql.Column})";
                        sqlAttributes.syntexDateQuarter = "!";
                        sqlAttributes.syntexDateMonth = "MONTH({Sql.Column})";
                        sqlAttributes.syntexDateDayOfMonth = "DAYOFMONTH({Sql.Column})";
                        sqlAttributes.syntexDateDayOfYear = "DAYOFYEAR({Sql.Column})";
                        sqlAttributes.syntexDateWeekOfYear = "WEEKOFYEAR({Sql.Column})";
                        // WEEKISO supplies the Monday-based week, and WEEKOFYEAR fills both the
                        // plain and the Sunday slots.
                        sqlAttributes.syntexDateWeekOfYearMonday = "WEEKISO({Sql.Column})"; //ISO WEEK STARTING Monday
                        sqlAttributes.syntexDateWeekOfYearSunday = "WEEKOFYEAR({Sql.Column})";
                        sqlAttributes.syntexDateWeekDay = "DAYOFWEEK({Sql.Column})";
                        sqlAttributes.syntexHourPart = "HOUR({Sql.Column})";
                        sqlAttributes.syntexConvertDateToTime = "TIME({Sql.Column})";
                        sqlAttributes.syntexTimePart = "TIME({Sql.Column})"; //PART OF A SQL SELECT STATEMENT
                        sqlAttributes.syntexDatePart = "DATE({Sql.Column})";
                        sqlAttributes.syntexConvertDate = "DATE({Sql.Column})";
                        sqlAttributes.syntexConvertDateToTime = "CAST({Sql.Column} AS DATETIME)";
                        sqlAttributes.syntexConvertNumToChar = "CAST({Sql.Column} as VARCHAR(30))";
                        sqlAttributes.syntexSubString = "SUBSTRING({Sql.Column},{%%1},{%%2})"; //IN BRACES FOR POSITIONS
                        sqlAttributes.syntexUpper = "UPPER({Sql.Column})";
                        sqlAttributes.syntexConcatenate = "CONCAT({Sql.Column},{%%1})";
                    }

                    //ODBC-SYS or ODBC-FILE
                    else if (code.Equals("ODBC System DSN", StringComparison.OrdinalIgnoreCase) || code.Equals("ODBC File DSN", StringComparison.OrdinalIgnoreCase))
                    {
                        this.code = code;
                        providerName = "System.Data.Odbc"; //x64 ONLY
                        providerDLL = "";
                        providerObjectName = "";
                        // Both branches below overwrite this template, so its value only matters
                        // if neither runs.
                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        if (xsecondType)
                        {
                            description.xntext = code;

                            // The file DSN form replaces DSN= with FILEDSN= and takes a path from
                            // the FILEDNS property, typed FileName.
                            connectionStringTemplate = "FILEDSN={FILEDNS};UID={UserID};PWD={Password};";
                            property.Add(new galrarix.Schema.Property.Item("FILEDNS", "File DNS", "", "ODBC Data Source file including the path", false, false, galrarix.Schema.Property.DataType.FileName));
                        }
                        else
                        {
                            description.xntext = code;

                            connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                            property.Add(new galrarix.Schema.Property.Item("DNS", "System DNS", "", "ODBC Data Source Administrator DSN Name", false, false, galrarix.Schema.Property.DataType.String));
                        }
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        sqlAttributes.namePrefix = "\""; //"
                        sqlAttributes.nameSuffix = "\""; //"
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;

                        // Here the SELECT and WHERE limit slots are empty strings rather than "!".
                        sqlAttributes.syntexTopSelect = "";
                        sqlAttributes.syntexTopWhere = "";


                        sqlAttributes.syntexConvertNumToChar = "Cast({Sql.Column} as varchar)";
                        sqlAttributes.syntexDateYear = "Year({Sql.Column})";
                        sqlAttributes.syntexDateQuarter = "Quarter({Sql.Column})";
                        sqlAttributes.syntexDateMonth = "Month({Sql.Column})";
                        sqlAttributes.syntexDateDayOfMonth = "Day({Sql.Column})";
                        sqlAttributes.syntexDateDayOfYear = "DayOfYear({Sql.Column})";
                        sqlAttributes.syntexDateWeekOfYear = "Week({Sql.Column})";
                        sqlAttributes.syntexDateWeekOfYearMonday = "!";
                        sqlAttributes.syntexDateWeekOfYearSunday = "!";
                        sqlAttributes.syntexDateWeekDay = "dow({Sql.Column})";
                        sqlAttributes.syntexHourPart = "hour({Sql.Column})";
                        sqlAttributes.syntexConvertDateToTime = "time({Sql.Column})";
                        sqlAttributes.syntexTimePart = @"cast(time({Sql.Column}) as varchar(8))";
                        sqlAttributes.syntexDatePart = "!"; //required
                        sqlAttributes.syntexConvertDate = "!";
                        sqlAttributes.syntexConvertDateToTime = "!";
                        sqlAttributes.syntexConvertNumToChar = "cast({Sql.Column} as varchar(30))";
                        sqlAttributes.syntexSubString = "substr({Sql.Column},{%%1},{%%2})"; //IN BRACES FOR POSITIONS
                        sqlAttributes.syntexUpper = "upper({Sql.Column})";
                        sqlAttributes.syntexConcatenate = "concat({Sql.Column},{%%1})";

                    }
                    //  https://github.com/apache/drill/tree/master/contrib/native
                    //  http://opendrill.apache.io/docs/calcite-sql-reference
                    else if (code.Equals("ApacheDrill"))
                    {
                        // Keeps code "ApacheDrill", quotes names with backticks, and connects
                        // through an ODBC system DSN.
                        this.code = code;
                        description.xntext = "Apache Drill";
                        sqlAttributes.charRtrim = true;
                        providerName = "System.Data.Odbc"; //x64 ONLY
                        providerDLL = "";
                        providerObjectName = "";
                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        connectionStringTemplate = "DSN={DNS};UID={UserID};PWD={Password};";
                        property.Add(new galrarix.Schema.Property.Item("DNS", "Apache Drill ODBC System DNS", "", "Apache Drill ODBC DSN Name", false, false, galrarix.Schema.Property.DataType.String));
                        providerPooling = true;
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        sqlAttributes.charRtrim = true;
                        sqlAttributes.namePrefix = "`"; //`
                        sqlAttributes.nameSuffix = "`"; //`
                        sqlAttributes.nameSep = "."; //.
                        // syntexTopSelect is "!" while syntexTopWhere is empty, and the limit goes
                        // after GROUP BY as LIMIT {%%1}.
                        sqlAttributes.syntexTopSelect = "!"; //required
                        sqlAttributes.syntexTopWhere = ""; //required

                        sqlAttributes.syntexTopAfterGroupBy = "LIMIT {%%1}";
                        sqlAttributes.syntexTopPercentSelect = "!"; //required
                        sqlAttributes.syntexTopPercentWhere = "!"; //required
                        sqlAttributes.syntexConcatenate = "||";
                        sqlAttributes.syntexDateYear = "date_part('year',{Sql.Column})";
                        sqlAttributes.syntexDateQuarter = "!";
                        sqlAttributes.syntexDateMonth = "date_part('month',{Sql.Column})";
                        sqlAttributes.syntexDateDayOfMonth = "date_part('day',{Sql.Column})";
                        // Subtracts January 1st of the value's own year, built by joining the year
                        // with '-01-01', and adds 1. January 1st gives 1, and February 1st gives
                        // 32.
                        sqlAttributes.syntexDateDayOfYear = "(extract(day from date_sub({Sql.Column}, cast( date_part('year',{Sql.Column}) || '-01-01' as timestamp)))+1)"; //doy
                        // Takes the seconds between the value and the start of its year, divides
                        // by 604800 (7×24×3600 seconds in a week), truncates, and adds 1. A value
                        // 10 days into the year gives 864000/604800 = 1.43, which becomes 1, then
                        // 2.
                        sqlAttributes.syntexDateWeekOfYear = @"(TRUNC(CAST((CAST((UNIX_TIMESTAMP({Sql.Column},'yyyy-MM-dd HH:mm:ss.SSS') - UNIX_TIMESTAMP(EXTRACT(year FROM TO_DATE({Sql.Column}, 'yyyy-MM-dd HH:mm:ss.SSS')),'yyyy')) AS FLOAT) / CAST(604800 AS FLOAT)) AS FLOAT)) + 1)";
                        sqlAttributes.syntexDateWeekOfYearMonday = "!";
                        sqlAttributes.syntexDateWeekOfYearSunday = "!";
                        sqlAttributes.syntexDateWeekDay = "!";
                        sqlAttributes.syntexHourPart = "date_part('hour',{Sql.Column})";
                        sqlAttributes.syntexConvertDateToTime = "to_char({Sql.Column},'HH:mm:ss')";
                        sqlAttributes.syntexTimePart = "to_char({Sql.Column},'HH:mm:ss')";
                        sqlAttributes.syntexDatePart = "!"; //required
                        sqlAttributes.syntexConvertDate = "cast({Sql.Column} as date)";
                        sqlAttributes.syntexConvertDateToTime = "cast({Sql.Column} as timestamp)";
                        sqlAttributes.syntexConvertNumToChar = "cast({Sql.Column} as varchar)";
                        sqlAttributes.syntexSubString = "substr({Sql.Column},{%%1},{%%2})"; //IN BRACES FOR POSITIONS
                        sqlAttributes.syntexUpper = "upper({Sql.Column})";
                    }
                    else
                    {
                        //this is the default for fallback.
                        this.code = "Other";
                        // This is the fallback for any Other code that matched nothing above. It
                        // stores code "Other" and builds the same template and four properties as
                        // QueryPassThrough.
                        providerName = "XXX.Data.XXXClient";
                        providerDLL = "XXX.Data.dll";
                        providerObjectName = "XXX.Data.XXXClient.XXXConnection";
                        providerPooling = true;
                        connectionStringTemplate = "server={ServerName};DATABASE={Database};UID={UserID};PWD={Password}";
                        property.Add(new galrarix.Schema.Property.Item("ServerName", "Server Name", "localhost", "Server Name", false, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("UserID", "User Name", "root", "The user name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Password", "Password", "", "The user password", true, true, galrarix.Schema.Property.DataType.String));
                        property.Add(new galrarix.Schema.Property.Item("Database", "Database", "", "The database name to use when connecting", true, false, galrarix.Schema.Property.DataType.String));
                        description.xntext = "Other Data Provider";
                        sqlAttributes.namePrefix = "["; //[
                        sqlAttributes.nameSuffix = "]"; //]
                        sqlAttributes.nameSep = "."; //.
                        sqlAttributes.charRtrim = true;
                    }
                    break;
            }
        }


        

        /// <summary>
        /// Writes the fields in one fixed order that Deserialize reads back one for one. Adding,
        /// removing or moving a field here needs the same change there, or every later value lands
        /// in the wrong field. connectionString, appObject, parent and lockThis are not written.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(ID);
            w.WriteObject(this.code);
            w.WriteObject(this.enabled);
            w.WriteObject(this.visible);
            w.WriteObject(this.platform);
            w.WriteObject(this.showCustomTest);
            w.WriteObject(this.showCustomInstall);
            w.WriteObject(this.providerName);
            w.WriteObject(this.providerDLL);
            w.WriteObject(this.providerObjectName);
            w.WriteObject(this.providerLocation);
            w.WriteObject(this.providerPooling);
            w.WriteObject(this.providerLocation);
            w.WriteObject(this.description);
            w.WriteObject(this.connectionStringTemplate);
            w.WriteObject(this.comment);
            w.WriteObject(this.testConnectionSql);
            w.WriteObject(this.sqlAttributes);
            w.WriteObject(this.property);
        }

        /// <summary>
        /// Reads the values in Serialize's exact order with direct casts. A stream written in any
        /// other order makes a cast throw InvalidCastException, or puts a value in the wrong field.
        /// </summary>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.ID = (Guid)r.ReadObject();
            this.code = (string)r.ReadObject();
            this.enabled = (bool)r.ReadObject();
            this.visible = (bool)r.ReadObject();
            this.platform = (Platform)r.ReadObject();
            this.showCustomTest = (bool)r.ReadObject();
            this.showCustomInstall = (bool)r.ReadObject();
            this.providerName = (string)r.ReadObject();
            this.providerDLL = (string)r.ReadObject();
            this.providerObjectName = (string)r.ReadObject();
            this.providerLocation = (string)r.ReadObject();
            this.providerPooling = (bool)r.ReadObject();
            this.providerLocation = (string)r.ReadObject();
            this.description = (galrarix.Schema.Description)r.ReadObject();
            this.connectionStringTemplate = (string)r.ReadObject();
            this.comment = (string)r.ReadObject();
            this.testConnectionSql = (string)r.ReadObject();
            this.sqlAttributes = (SqlAttributes)r.ReadObject();
            this.property = (galrarix.Schema.Property.List)r.ReadObject();
            // The lock object is replaced only after every field has been read. connectionString,
            // appObject and parent keep whatever this instance already held.
            this.lockThis = new object();
        }

        /// <summary>
        /// Rebuilds the cached connectionString from the template and the current property values.
        /// Each call starts again from connectionStringTemplate, so earlier results and edits to
        /// connectionString are discarded. The SQL Server steps, the MDF attach handling and the
        /// {MetaData} token run in that order, and a template with no properties stops after the
        /// Enlist step.
        /// </summary>
        public void MakeConnectionString()
        {
            // The lock covers the template copy, the Enlist step and the placeholder substitution.
            // The attach-file and {MetaData} steps below run after it is released.
            lock (this.lockThis)
            {
                this.connectionString = this.connectionStringTemplate;

                // With platform MsSQL or MsSQLMDF, a template ending "Trusted_Connection=yes;"
                // becomes "...Trusted_Connection=yes;Enlist=False;". One ending
                // "password={Password}" first gets a ';' added. A template that already contains
                // ";Enlist=" is left as it is.
                if (this.platform == Platform.MsSQL | this.platform == Platform.MsSQLMDF)
                {
                    if (this.connectionString.Contains(";Enlist=") == false)
                    {
                        if (this.connectionString.EndsWith(";") == false)
                        {
                            this.connectionString += ";";
                        }
                        this.connectionString += "Enlist=False;";
                    }
                }
                // This return leaves the whole method. With no properties, the placeholders, the
                // AttachDbFilename handling and the {MetaData} replacement are all skipped.
                if (this.property.items.Count == 0) { return; }
                // Entries are replaced in list order, and each value's text is inserted verbatim.
                // For example, {ServerName} with value localhost yields "Data Source=localhost;".
                // A value that itself contains a later entry's placeholder gets that placeholder
                // replaced as well.
                foreach (var item in this.property.items)
                {
                    string n = item.value.ToString();
                    this.connectionString = this.connectionString.Replace("{" + item.code + "}", n);
                }
            }

            // Reached only by the MDF templates after substitution. The text "AttachDbFilename=;"
            // is what an empty DbFilename leaves behind.
            if (connectionString.Contains("AttachDbFilename=")==true)
            {

                //For Microsoft LocalDB
                //Data Source=(LocalDB)\MSSQLLocalDB;AttachDbFilename=<<YOUR FILE PATH>>\aspnet-NorthwindCS-Database-20150623062306.mdf;Integrated Security=True
                //Data Source=(LocalDB)\v11.0;AttachDbFilename=<<YOUR FILE PATH>>\aspnet-NorthwindCS-Database-20150623062306.mdf;Integrated Security=True
                //Data Source=(LocalDB)\MSSQLLocalDB;AttachDbFilename="C:\Documents and Settings\Administrator\My Documents\ASP.NET Projects\NorthwindCSUser\App_Data\aspnet-NorthwindCS-Database-20150623062306.mdf";Integrated Security=True
                //Data Source=.;AttachDbFilename=aspnet-NorthwindCS-Database-20150623062306.mdf;Initial Catalog= dtatabasename ;Integrated Security=SSPI"
                //"Data Source=.\;AttachDbFilename=DataModel.mdf;Initial Catalog=master;Integrated Security=True"
                //NOTE: For MDF databasese they are delivered in the FRAMEWORK tree under metaData
                try
                {
                    // With no owning list, or a list without a product, the item is treated as a
                    // system database.
                    bool isSystemDB = true;
                    Schema.Product.Item? p = null;
                    if (this.parent != null && this.parent.parent !=null)
                    {
                      p = this.parent.parent;
                      isSystemDB = p.IsSystem();
                    }

                    // A non-empty DbFilename leaves this block skipped, and the path the user gave
                    // is used as it is.
                    if (this.connectionString.Contains("AttachDbFilename=;") == true)
                    {
                        if (isSystemDB == true)
                        {
                            // The system case always attaches one fixed .mdf name in the metadata
                            // directory. The Replace collapses a doubled backslash, so a directory
                            // ending in "\" joined with "\x.mdf" ends up with a single separator.
                            string files = (galrarix.Core.environment.directory.metaData + "Jalranex.mdf").Replace(@"\\", @"\");
                            this.connectionString = this.connectionString.Replace("AttachDbFilename=;", "AttachDbFilename=" + files + ";");
                        }
                        //get from the includefiles list under the Category folder System.Database
                        else if (p != null)
                        {
                            Schema.Hierarchy.Node? node, prevNode;
                            // Looks for the System_Database category folder among the product's
                            // include files. node is used only when found is true.
                            bool found = p.includeFiles.hierarchy.FindCode(Schema.IncludeFile.FolderCategory.System_Database.ToString(), out node, out prevNode);
                            if (found == true)
                            {
                                string fileAttachFile = "";
                                // The first enabled DatabaseMDF include wins. The break after its
                                // replacement ends the loop, and if none matches,
                                // "AttachDbFilename=;" stays in the string.
                                for (int i = 0; i < node.nodes.Count; i++)
                                {
                                    Schema.Hierarchy.IncludeFile? include = node.nodes[i].includeFile;
                                    if (include != null && include.item != null && include.item.category == Schema.IncludeFile.Category.DatabaseMDF && include.item.enabled == true)
                                        {
                                        //from the JSON stored in the base AppDomain Folder (p) \MetaData
                                        string fileName = p.includeFiles.GetInternalFilePath(include.item);
                                        fileAttachFile = fileName; //sets the orginal file
                                        // The buddy file, named by fileNameBuddy, sits beside the
                                        // source .mdf. Both files are copied into the metadata
                                        // directory under their own names.
                                        string fileNameBuddy = Path.GetDirectoryName(fileName) + "\\" + include.item.fileNameBuddy;

                                        string newFileNameBuddy = galrarix.Core.environment.directory.metaData + include.item.fileNameBuddy;
                                        string newFileName = galrarix.Core.environment.directory.metaData + include.item.fileName;
                                        fileAttachFile = newFileName; //sets the new deployment file

                                        try
                                        {

                                            bool isCopyForce = true;
                                            // A "[CopyReplace]" marker in the include's comment
                                            // deletes the deployed .mdf and its buddy first, so
                                            // the copy below writes fresh files. Errors from the
                                            // deletes are ignored.
                                            if (include.item.comment.Contains("[CopyReplace]") == true && File.Exists(newFileName)==true)
                                            {
                                                try
                                                {
                                                    File.Delete(newFileName);
                                                    File.Delete(newFileNameBuddy);
                                                }
                                                catch { }
                                            }

                                            // An existing deployed .mdf is kept and never
                                            // overwritten, so changes made to it persist between
                                            // calls unless [CopyReplace] is set.
                                            if (File.Exists(newFileName) == true)
                                            {
                                                isCopyForce = false;
                                            }

                                            if (isCopyForce == true)
                                            {
                                                try
                                                {
                                                    //Copy the database basefiles the first time we deploy the solution
                                                    File.Copy(fileName, newFileName);

                                                    //also copy the LDF file
                                                    if (include.item.fileNameBuddy.Length > 0)
                                                    {
                                                        // The buddy is copied only when a buddy name is set.
                                                        // Any copy failure is swallowed, so the .mdf may be
                                                        // in place while the buddy is not.
                                                        File.Copy(fileNameBuddy, newFileNameBuddy);
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                            // The string points at the deployed path in the
                                            // metadata directory whether or not the copy above
                                            // succeeded.
                                            this.connectionString = this.connectionString.Replace("AttachDbFilename=;", "AttachDbFilename=" + fileAttachFile.Replace(@"\\", @"\") + ";");
                                            break;
                                        }
                                }
                            }

                        }

                    }

                    //remove any database.empty attach
                    if (this.connectionString.Contains("Database=;") == true)
                    {
                        // An MDF template with an empty DbName turns
                        // "...;Database=;AttachDbFilename=..." into "...;AttachDbFilename=...",
                        // dropping the key entirely.
                        this.connectionString = this.connectionString.Replace("Database=;", "");
                    }


                    //remove any sererts and put in default for localDB
                    if (this.connectionString.Contains("Data Source=;") == true)
                    {
                        // A LocalDB template with an empty InstanceName ("Data Source=;") gets
                        // LocalDB's default instance, (LocalDB)\MSSQLLocalDB.
                        this.connectionString = this.connectionString.Replace("Data Source=;", "Data Source=(LocalDB)\\MSSQLLocalDB;");
                    }
                    if (this.connectionString.Contains("Data Source=localhost;") == true)
                    {
                        this.connectionString = this.connectionString.Replace("Data Source=;", "Data Source=(LocalDB)\\MSSQLLocalDB;");
                    }

                }
                catch
                {

                }
            }

            if (this.connectionString.Contains("{MetaData}") == true)
            {
                // Any {MetaData} token left by a template or a property value becomes the metadata
                // directory path, with doubled backslashes collapsed.
                this.connectionString = this.connectionString.Replace("{MetaData}", galrarix.Core.environment.directory.metaData.Replace(@"\\", @"\"));
            }
        }

       

        /// <summary>
        /// Lazily builds and caches the connection string. A null cache is first set to empty, and
        /// an empty cache triggers MakeConnectionString. Any non-empty value is returned without
        /// rebuilding, so callers must clear connectionString to pick up changed property values.
        /// </summary>
        public string GetConnectionString()
        {
            if (this.connectionString == null)
            {
                this.connectionString = "";
                this.MakeConnectionString();
            }
            if (this.connectionString.Length == 0)
            {
                this.MakeConnectionString();
            }
            return this.connectionString;
        }


        /// <summary>
        /// Builds a one-off string in which matching overrides replace property values. This path
        /// does not add Enlist=False or handle AttachDbFilename and {MetaData}, and its result is
        /// not cached. A null or empty override list returns the cached string from the overload
        /// above.
        /// </summary>
        public string GetConnectionString(List<KeyValuePair<string, string>> propOverride)
        {
            if (propOverride == null || propOverride.Count == 0)
            {
                return GetConnectionString();
            }
            else
            {
                string ret = "";

                lock (this.lockThis)
                {
                    ret = this.connectionStringTemplate;

                    // With no properties, the raw template is returned with every placeholder
                    // still in it.
                    if (this.property.items.Count == 0) { return ret; }

                    bool bFound = false;

                    foreach (var item in this.property.items)
                    {
                        bFound = false;

                        for (int i = 0; i < propOverride.Count; i++)
                        {
                            // Keys are compared ignoring case, but the token replaced is built
                            // from item.code. An override ("password", "x") therefore replaces
                            // "{Password}". The first matching key wins, and keys with no matching
                            // property are ignored.
                            if (propOverride[i].Key.Equals(item.code, StringComparison.OrdinalIgnoreCase))
                            {
                                ret = ret.Replace("{" + item.code + "}", propOverride[i].Value);
                                bFound = true;
                                break;
                            }
                        }

                        if (!bFound)
                        {
                            // Properties without an override fall back to their stored value, as
                            // in MakeConnectionString.
                            string n = item.value.ToString();
                            ret = ret.Replace("{" + item.code + "}", n);
                        }
                    }
                }

                return ret;
            }
        }



        /// <summary>
        /// TreeNodeSet
        /// </summary>
        /// <param name="node"></param>
        /// <param name="clientSetupMode"></param>
        public void TreeNodeSet(TreeNode node, bool clientSetupMode)
        {
            try
            {
                // The node label is the description's text, such as "Microsoft SQL Server (Windows
                // Authentication)".
                node.Text = this.description.getText();

                if (this.visible == false)
                {
                    node.ForeColor = System.Drawing.Color.Gray;
                }
                else
                {
                    node.ForeColor = System.Drawing.Color.Black;
                }

                if (clientSetupMode == true)
                {
                    // Stays true unless a ProductList is found three levels up. In setup mode the
                    // tree appears to be nested as product list, then an intermediate node, then a
                    // parent node, then these template nodes.
                    bool isServerEnabled = true;
                    // provide UI feedback if the menu disappeard
                    if (node.Parent != null)
                    {
                        //provider list from Template
                        if (node.Parent.Parent != null && node.Parent.Parent.Parent != null && node.Parent.Parent.Parent.Tag != null && node.Parent.Parent.Parent.Tag is galrarix.Client.Settings.Metadata.ProductList)
                        {
                            isServerEnabled = ((galrarix.Client.Settings.Metadata.ProductList)node.Parent.Parent.Parent.Tag).enabled;
                        }


                        // Refreshes the radio image on every sibling whose Tag is a template item,
                        // so only enabled ones show RadioOptionOn. This node's own Tag is assigned
                        // at the end of the method, so its image comes from this loop only if the
                        // Tag was already set.
                        for (int i = 0; i < node.Parent.Nodes.Count; i++)
                        {
                            if (node.Parent.Nodes[i].Tag != null && node.Parent.Nodes[i].Tag is galrarix.Connection.Template.Item)
                            {
                                if (((galrarix.Connection.Template.Item)(node.Parent.Nodes[i].Tag)).enabled == true)
                                {
                                    node.Parent.Nodes[i].ImageKey = "RadioOptionOn";
                                }
                                else
                                {
                                    node.Parent.Nodes[i].ImageKey = "RadioOptionOff";
                                }
                                node.Parent.Nodes[i].SelectedImageKey = node.Parent.Nodes[i].ImageKey;
                                node.Parent.Nodes[i].StateImageKey = node.Parent.Nodes[i].ImageKey;

                            }
                        }
                    }

                    // this.parent is read here without a null check, so in setup mode the item is
                    // expected to belong to a list. Otherwise the exception goes to the catch
                    // below and is logged.
                    if (isServerEnabled == false || this.parent.enabled == false || this.enabled == false)
                    {
                        node.ForeColor = System.Drawing.Color.Gray;
                    }

                }
                else
                {
                    // Outside setup mode every template node gets the same ConnTemplate icon.
                    node.ImageKey = "ConnTemplate";
                }


                // The node's name is the item's ID, its selected and state images match ImageKey,
                // and its Tag points back to this item so later sibling passes can find it.
                node.Name = this.ID.ToString();
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = this;
            }
            catch (Exception ex)
            {
                // Any failure while painting the node is reported through the log with the class
                // and method name, and is not rethrown.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }



}
