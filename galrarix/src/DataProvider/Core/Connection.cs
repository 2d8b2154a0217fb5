/*
 * Provides an ADO.NET connection whose "open" state is a server user session held in
 * _userSessionID. Open parses the connection string and calls CreateUserSessionID, which either
 * signs on with the Windows identity through SingleSignOn or logs on by name through
 * SessionCreate. Close, Dispose and a later logon close the previous session. Most public helpers
 * first turn a query string into a command object with GetCommandObject, where the string is
 * either serialized query text or a published "library.code" name. They then pass _userSessionID
 * to the server to build lookup queries, metadata tables or dictionaries, encrypted URL text,
 * expression values or writeback results, so a session has to exist before they run.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security.Principal;
using System.Reflection;
using System.Linq;

namespace galrarix.DataProvider.Core
{
    /// <summary>
    /// Each command created through CreateDbCommand gets this instance passed to its constructor.
    /// </summary>
    public class Connection : DbConnection
    {
        /// <summary>
        /// Gives access to the server user API (SessionCreate, SessionClose, ValidateWindowsUser)
        /// and the product schema (FindCode, FindCodeFuzzy). It is also passed to every Process and
        /// Generic helper built here.
        /// </summary>
        internal galrarix.Core _core;
        /// <summary>
        /// Only Open, Close and Dispose write this field. Before the first Open it holds the enum
        /// default, which is ConnectionState.Closed.
        /// </summary>
        private System.Data.ConnectionState _state;
        private string _connectionString = "";
        /// <summary>
        /// Guid.Empty means there is no server session. Any other value is a session that Close,
        /// Dispose or the next CreateUserSessionID call will close, except where the "USI_" rule
        /// applies.
        /// </summary>
        private Guid _userSessionID = System.Guid.Empty;
        /// <summary>
        /// Holds the name used for the current named session; CreateUserSessionID compares it to
        /// decide whether the session can be reused. Both this field and _password are set to null
        /// after a Windows sign-on, so the next named logon always counts as a change.
        /// </summary>
        private string _userid = "";
        private string _password = "";
        /// <summary>
        /// Holds the Windows identity that produced the current integrated session. While its SID
        /// matches the caller's identity the session is reused; a null value forces a new
        /// SingleSignOn.
        /// </summary>
        private WindowsIdentity _MyIdentity;

        /// <summary>
        /// No session is created here. The session starts only when Open or CreateUserSessionID
        /// runs.
        /// </summary>
        public Connection(galrarix.Core core)
        {
            this._core = core;
        }

        protected override System.Data.Common.DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
        {
            throw new System.NotImplementedException();
        }

        protected override System.Data.Common.DbProviderFactory DbProviderFactory
        {
            get { return Factory.Instance; }
        }
        
        public override void ChangeDatabase(string databaseName)
        {
            throw new System.NotImplementedException();
        }
        
        /// <summary>
        /// Marks the connection closed before it ends the server session. After the session is
        /// closed the ID becomes Guid.Empty, so the next Open always creates a fresh session even
        /// when the credentials are unchanged.
        /// </summary>
        public override void Close()
        {
            _state = System.Data.ConnectionState.Closed;
            if (!_userSessionID.Equals(Guid.Empty))
            {
                // When both stored credentials start with "USI_", the session is left open and the
                // ID and identity are kept. After a Windows sign-on both fields are null, so that
                // kind of session is always closed here.
                if (_userid != null && _userid.StartsWith("USI_") && _password != null && _password.StartsWith("USI_"))
                {
                    // Single Sign In (Integrated Security)
                }
                else
                {
                    _core.server.user.SessionClose(_userSessionID);
                    _userSessionID = Guid.Empty;
                    _MyIdentity = null;
                }
            }
        }

        /// <summary>
        /// Follows the same "USI_" rule as Close but leaves _userSessionID and _MyIdentity as they
        /// are. If Close ran first, the ID is already Guid.Empty and SessionClose is not called a
        /// second time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _state = System.Data.ConnectionState.Closed;
            
            if (!_userSessionID.Equals(Guid.Empty))
            {
                if (_userid != null && _userid.StartsWith("USI_") && _password != null && _password.StartsWith("USI_"))
                {
                    // Single Sign In (Integrated Security)
                }
                else
                {
                    _core.server.user.SessionClose(_userSessionID);
                }
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text is only stored here; it is parsed in Open, so a change takes effect at the next
        /// Open.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                _connectionString = value;
            }
        }
        protected override System.Data.Common.DbCommand CreateDbCommand()
        {
            return new galrarix.DataProvider.Core.Command(this);
        }

        public override string DataSource
        {
            get { throw new System.NotImplementedException(); }
        }
        
        public override string Database {
            get { throw new System.NotImplementedException(); }
        }
        
        /// <summary>
        /// During session creation the state reads Connecting and becomes Open only after
        /// CreateUserSessionID returns. Any exception, including a failed logon, puts the state
        /// back to Closed before it is rethrown.
        /// </summary>
        public override void Open()
        {
            try
            {
                galrarix.DataProvider.Core.ConnectionStringBuilder csb = new galrarix.DataProvider.Core.ConnectionStringBuilder(this._connectionString);
                this._state = System.Data.ConnectionState.Connecting;
                // An empty user id in the connection string selects Windows integrated sign-on,
                // and the password is then ignored. Any other user id makes a named logon with the
                // given password.
                CreateUserSessionID(csb.userid, csb.Password, csb.userid.Equals(String.Empty));
                this._state = System.Data.ConnectionState.Open;
            }
            catch (Exception ex)
            {
                _state = ConnectionState.Closed;
                throw ex;
            }
        }

        public override string ServerVersion
        {
            get { throw new System.NotImplementedException(); }
        }

        public override System.Data.ConnectionState State
        {
            get { return this._state; }
        }

        /// <summary>
        /// The setter attaches an externally obtained session without a logon. Close and Dispose
        /// will then close that session like any other non-"USI_" session.
        /// </summary>
        public Guid UserSessionID
        {
            get { return this._userSessionID; }
            set { this._userSessionID = value; }
        }

        /// <summary>
        /// Looks for the caller's Windows identity: first from the current HTTP request user, then
        /// from the WCF service security context. Returns null when neither is present or when
        /// reading them throws, because all exceptions are swallowed; the caller then falls back to
        /// the process identity.
        /// </summary>
        private WindowsIdentity getWebIdentity()
        {
            try
            {
                if (System.Web.HttpContext.Current != null)
                {
                    WindowsIdentity webIdentity = System.Web.HttpContext.Current.User.Identity as WindowsIdentity;
                    if (webIdentity != null)
                        return webIdentity;
                }
                    

                if (System.ServiceModel.OperationContext.Current != null)
                {
                    if (System.ServiceModel.OperationContext.Current.ServiceSecurityContext != null)
                    {
                        if (System.ServiceModel.OperationContext.Current.ServiceSecurityContext.WindowsIdentity != null)
                            return System.ServiceModel.OperationContext.Current.ServiceSecurityContext.WindowsIdentity;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Failures never return false: every rejection throws UnauthorizedAccessException, so the
        /// true result only confirms success. In integrated mode the username and password
        /// arguments are not used.
        /// </summary>
        public bool CreateUserSessionID(string username, string password, bool IntegratedSecurity)
        {
            // This logic checks to see if we are using Integrated Security or User Name and Password
            // - If we are using User Name Password the current user session id will be maintained
            // - If we are using Integrated Security, we will assume that our sessions was opened using Single Sign On
            //      If this is the first ever connection Guid(no session id) we will create a user id based on the windows logon and security group settings
            //      - If the _MyIdentity property is null we assume this is the first call from a row thus we validate the single sign on and create and save the user session id
            //      - However...if _MyIdentity has a value, we check to see if it matches the identity of the current user.
            //        If different _MyIdentity will be cleared and a new user session will be created
            // If not Integrated Security, check to see if the user name and/or password has changed. If so create new user session.

            if (IntegratedSecurity)
            {
                // Identify if we are running in a webservice or httpContext running as an application pool
                // - if so the correct WindowsIdentiy must be passed from the client
                WindowsIdentity windowsIdentity = getWebIdentity();
                // Outside a web or WCF request this is the process identity; inside one it is used
                // only when no request identity was found.
                if (windowsIdentity == null)
                    windowsIdentity = WindowsIdentity.GetCurrent();

                // Make sure our name property on this identity is valid
                try
                {
                    // An empty name and any exception while reading Name, for example when no
                    // identity is available, both end in the same UnauthorizedAccessException. The
                    // exception thrown inside the try is caught just below and replaced by an
                    // identical one.
                    if (windowsIdentity.Name == "")
                    {
                        this._MyIdentity = null;
                        throw new System.UnauthorizedAccessException("Unable to determine the Windows Authentication Identity");
                    }
                }
                catch (Exception)
                {
                    this._MyIdentity = null;
                    throw new System.UnauthorizedAccessException("Unable to determine the Windows Authentication Identity");
                }

                // Clear MyIdentity if it no longer matches the current identity
                // This logic is used to retain the integrated security user session ID (becasue checking ACL Rights can take time)
                try
                {
                    // Identities are compared by SID string. On the first call _MyIdentity is
                    // null, so the dereference throws and the catch clears it, which is what leads
                    // to a new sign-on.
                    if (!windowsIdentity.User.Value.Equals(this._MyIdentity.User.Value))
                        this._MyIdentity = null;
                }
                catch
                {
                    this._MyIdentity = null;
                }

                // Before replacing an integrated session, any existing session is closed without
                // the "USI_" check used on the named path.
                if (this._MyIdentity == null)
                {
                    // Close existing connection
                    if (!this._userSessionID.Equals(Guid.Empty))
                        this._core.server.user.SessionClose(this._userSessionID);

                    // SingleSignOn writes straight into _userSessionID and sets it to Guid.Empty
                    // at its start. A failed sign-on therefore leaves no session ID behind before
                    // the exception is thrown.
                    if (!this.SingleSignOn(false, 0, out this._userSessionID, windowsIdentity))
                        throw new System.UnauthorizedAccessException("Windows authentication logon failed : " + windowsIdentity.Name);
                    
                    // Remembering the identity lets later calls from the same SID skip the group
                    // validation in SingleSignOn. Clearing the credentials forces a new named
                    // session if the caller later switches to a user name.
                    this._MyIdentity = windowsIdentity;
                    this._userid = null;
                    this._password = null;
                }
            }
            else
            {
                //-- Normal Logon -----------------------------
                //-- See if login is different ----------------
                // This logic is used to retain the existing user session ID
                if (username != this._userid || password != this._password || this._userSessionID.Equals(Guid.Empty))
                {
                    // Close existing connection
                    if (!this._userSessionID.Equals(Guid.Empty))
                    {
                        // Sessions whose stored credentials both carry the "USI_" prefix are
                        // replaced without being closed.
                        if (this._userid != null && this._userid.StartsWith("USI_") && this._password != null && this._password.StartsWith("USI_"))
                        {
                            // Single Sign In (Integrated Security)
                        }
                        else
                        {
                            this._core.server.user.SessionClose(this._userSessionID);
                        }
                    }

                    // Attempt connection
                    galrarix.Types.User.Details userDetails;
                    // The session is registered with App.AppID.DataProvider, the machine name and
                    // the current UI culture name. A false result becomes
                    // UnauthorizedAccessException.
                    if (!this._core.server.user.SessionCreate(username, password, 0, App.AppID.DataProvider, "", System.Environment.MachineName, System.Globalization.CultureInfo.CurrentCulture.Name, out userDetails))
                        throw new System.UnauthorizedAccessException("Named user logon failed");

                    // The stored ID and credentials change only after SessionCreate succeeds, and
                    // clearing _MyIdentity makes a later integrated call sign on again.
                    this._userSessionID = userDetails.userSessionID;
                    this._userid = username;
                    this._password = password;
                    this._MyIdentity = null;
                }

            }


            return true;
        }

        /// <summary>
        /// Same as the three-argument overload with restrictByFilterValues false, so an existing
        /// filter on the code path is reset to all values.
        /// </summary>
        public string ConvertToLookupQuery(string query, string codePath)
        {
            return ConvertToLookupQuery(query, codePath, false);
        }

        /// <summary>
        /// Rewrites a query so that it lists the values of one code path. For a writeback query it
        /// first finds the display item for codePath, which may move the query to the table named
        /// in that path and add hints. It then forces Lookup mode, replaces the outputs with 20
        /// copies of the path and makes sure a filter on the path exists. It returns the serialized
        /// query text.
        /// </summary>
        public string ConvertToLookupQuery(string query, string codePath, bool restrictByFilterValues)
        {
            galrarix.Query.Command.Item queryItem = GetCommandObject(query);

            queryItem.resolve = false;

            // This copy may be shortened when the query moves to another table, while the original
            // codePath is still used to match display items.
            string _codePath = codePath;
            bool addCodePathFilter;

            if (queryItem.mode == Query.QueryMode.Writeback)
            {
                // We need check the display list to see if our value is in fact a look up, code path or other.
                // If we have a lookup code path, we need to be in lookup query mode
                // If we have some kind of code path we need to base the query on the table that the code path belongs to.

                galrarix.WriteBack.Generic generic = new galrarix.WriteBack.Generic(_core);
                galrarix.Types.Writeback.DisplayList displayList = new Types.Writeback.DisplayList();
                // If no display list is returned, the writeback adjustments are skipped and the
                // query is converted to lookup form as it stands.
                if (generic.GetDisplayList(_userSessionID, queryItem, out displayList))
                {
                    foreach (galrarix.Types.Writeback.DisplayItem d in displayList.items)
                    {
                        // Only the first display item whose code path equals codePath is
                        // processed; both exits below break out of the loop.
                        if (codePath == d.codePath)
                        {
                            //  We are only dealing with writeback fields under a root or code path!
                            //  Nothing to do for /fields, leave the query as is

                            string[] tableCodeSplit = codePath.Split(new char[] { '/' });
                            // Example: "/ORD/Customer/Name" splits into "", "ORD", "Customer",
                            // "Name" (length 4). With a query tableCode of "INV" the path does not
                            // start with "/INV/", so the query moves to table "ORD". A path such
                            // as "/Name" splits into only 2 parts and is left alone.
                            if (codePath.StartsWith("/") && tableCodeSplit.Length > 2 && !codePath.StartsWith("/" + queryItem.tableCode + "/"))
                            {
                                // Reset the query to the table code contained in the display item code path

                                queryItem.tableCode = tableCodeSplit[1];    // set query to the table code of the field code path
                                // The replacement uses the new tableCode, so "/ORD/Customer/Name"
                                // becomes "/Customer/Name". Because this happens before the
                                // asterisk handling below, a segment such as "ORD*2" is removed
                                // from the path together with its asterisk part.
                                _codePath = _codePath.Replace("/" + queryItem.tableCode + "/", "/"); // code path must be reset to /see path for edit box

                                //  An asterisk should be removed if tableCode exists 
                                if (queryItem.tableCode.Contains("*"))
                                    queryItem.tableCode = galrarix.Library.Strings.MidZ(queryItem.tableCode, 0, queryItem.tableCode.IndexOf("*"));

                                //using this table of reference, we will adjust the query to only bring back the super folder of the code path
                                //we can inherit the look up parmas supplied on the writeback item

                                if (d.lookupParams != null && d.lookupParams.Length > 0)
                                {
                                    // Options and hints are created on demand so that the
                                    // LookupParams tag can be appended.
                                    if (queryItem.options == null)
                                        queryItem.options = new Query.Command.Options();

                                    if (queryItem.options.hints == null)
                                        queryItem.options.hints = "";

                                    queryItem.options.hints += "<LookupParams>" + d.lookupParams + "</LookupParams>";
                                }

                                galrarix.Schema.Product.Item productItem;
                                // When the product is found, the filter list is rebuilt. Only
                                // filters on the product's super field survive, and only if the
                                // table exists and the super field is active; otherwise the list
                                // ends up empty. If the product is not found, the filters are left
                                // unchanged.
                                if (_core.product.FindCode(queryItem.productCode, out productItem))
                                {
                                    List<Query.Command.FilterItem> NewFilters = new List<Query.Command.FilterItem>();
                                    //use filter retained for id field
                                    galrarix.Schema.Table.Item tableItem;
                                    if (productItem.table.FindCode(queryItem.tableCode, out tableItem))
                                    {
                                        if (productItem.superField.active)
                                        {
                                            foreach (Query.Command.FilterItem filterItem in queryItem.filter.items)
                                            {
                                                if (filterItem.codePath == productItem.superField.item.code)
                                                {
                                                    NewFilters.Add(filterItem);
                                                }
                                            }
                                        }
                                    }

                                    queryItem.filter.items = NewFilters;
                                }
                            }

                            // This assignment replaces any earlier hints, including a tag appended
                            // above, so only this LookupParams tag remains before the context tag
                            // is added.
                            if (d.lookupParams != null && d.lookupParams.Length > 0)
                            {
                                if (queryItem.options == null)
                                    queryItem.options = new Query.Command.Options();

                                queryItem.options.hints = "<LookupParams>" + d.lookupParams + "</LookupParams>";
                            }

                            if (queryItem.options == null)
                                queryItem.options = new Query.Command.Options();

                            // Stops the WritebackContext tag from being added twice when the hints
                            // already contain it.
                            if (queryItem.options.hints.Contains("<WritebackContext/>"))
                                break;

                            queryItem.options.hints += "<WritebackContext/>";
                            break;
                        }
                    }
                }
            }

            // Whatever mode the query came in with, from here on it is a Lookup query with a fresh
            // output list.
            queryItem.mode = Query.QueryMode.Lookup;
            queryItem.output.items.Clear();
            addCodePathFilter = true;

            // Lookup Values must return 20 rows, to do this, repeat output!
            queryItem.output.items.Add(new Query.Command.OutputItem(_codePath, Query.Command.OutputFunction.None));
            // One plain output plus 19 LookupCode outputs of the same path gives the 20 columns.
            for (int i = 0; i < 19; i++)
            {
                queryItem.output.items.Add(new Query.Command.OutputItem(_codePath, Query.Command.OutputFunction.LookupCode));
            }

            // Only the first filter on the lookup path is considered. With restrictByFilterValues
            // true its operator and values are kept as they are; otherwise it becomes Equal
            // "<ALL>". In both cases no second filter is added.
            foreach (Query.Command.FilterItem lookupFilter in queryItem.filter.items)
            {
                if (lookupFilter.codePath.Equals(_codePath))
                {
                    if (!restrictByFilterValues)
                    {
                        lookupFilter.op = Query.Command.FilterOperator.Equal;
                        lookupFilter.items.Clear();
                        lookupFilter.items.Add(new Query.Command.FilterValue("<ALL>"));
                    }

                    addCodePathFilter = false;
                    break;
                }
            }

            // When no filter on the path was found, one is added with the value "<ALL>".
            if (addCodePathFilter)
            {
                Query.Command.FilterItem codePathFilter = new Query.Command.FilterItem(_codePath, Query.Command.FilterOperator.Equal);
                codePathFilter.items.Add(new Query.Command.FilterValue("<ALL>"));
                queryItem.filter.Add(codePathFilter);
            }

            return queryItem.SerializeStringWrite();
        }
        
        /// <summary>
        /// QueryGetFieldMetaData and QueryGetFilterMetaData add rows by position, so their argument
        /// order must follow these ten columns.
        /// </summary>
        private DataTable createSchemaDataTable()
        {
            DataTable rtn = new DataTable();
            rtn.Columns.Add("CodePath", typeof(string));
            rtn.Columns.Add("Name", typeof(string));
            rtn.Columns.Add("Description", typeof(string));
            rtn.Columns.Add("DataType", typeof(Type));
            rtn.Columns.Add("Range", typeof(bool));
            rtn.Columns.Add("Hidden", typeof(bool));
            rtn.Columns.Add("ShowTotals", typeof(int));
            rtn.Columns.Add("Format", typeof(string));
            rtn.Columns.Add("DefaultValueFrom", typeof(string));
            rtn.Columns.Add("DefaultValueTo", typeof(string));

            return rtn;
        }

        /// <summary>
        /// Validation at the FiltersManditory level must pass, or ApplicationException is thrown
        /// carrying the status message. Each output item becomes one row, with Range false and both
        /// default-value columns empty.
        /// </summary>
        public DataTable QueryGetFieldMetaData(string query)
        {
            DataTable rtn = createSchemaDataTable();
            galrarix.Query.Process process = new galrarix.Query.Process(_core);
            galrarix.Query.Command.Item queryItem = GetCommandObject(query);

            if (!process.Validate(_userSessionID, queryItem, galrarix.Query.ValidLevel.FiltersManditory, galrarix.Query.ValidDetails.None))
                throw new System.ApplicationException(queryItem.status.message);

            queryItem.output.items.ForEach( o => rtn.Rows.Add(
                                                    o.codePath,
                                                    o.name,
                                                    galrarix.Query.Library.Output.GetCaption(queryItem, o),
                                                    GetOutputItemType(o),
                                                    false,
                                                    o.hidden,
                                                    (int)o.showTotal,
                                                    o.attributes.format,
                                                    "",
                                                    ""
                                                ));
            return rtn;
        }

        /// <summary>
        /// First tries to read the text as a serialized query. When that throws or yields null, the
        /// text is treated as a published query name: "LIB.PUB" gives library "LIB" and code "PUB",
        /// while "PUB" gives an empty library. Three or more dot-separated parts leave both codes
        /// empty. A failed lookup throws ApplicationException with the message from Find.
        /// </summary>
        private Query.Command.Item GetCommandObject(string query)
        {
            galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
            try { queryItem = queryItem.SerializeStringRead(query); }
            catch { queryItem = null; }

            //if query is not serializable, treat as a published query

            if (queryItem == null)
            {
                string libraryCode = "";
                string publishCode = "";
                string[] querySplit = query.Split(new char[] { '.' });

                if (querySplit.Length == 1) { publishCode = querySplit[0]; }
                if (querySplit.Length == 2) { libraryCode = querySplit[0]; publishCode = querySplit[1]; }

                galrarix.Query.Publish.Item publishItem;
                string msg;

                if (!galrarix.Query.Library.Publish.Find(_core, libraryCode, publishCode, out publishItem, out msg))
                    throw new System.ApplicationException(msg);

                queryItem = publishItem.queryItem;
            }

            return queryItem;
        }
        
        /// <summary>
        /// Only filters that have a name and a behaviour other than None produce rows. The Range
        /// column is true exactly when the behaviour is Single, and the default-value columns come
        /// from GetDefaultValue for the from (false) and to (true) ends.
        /// </summary>
        public DataTable QueryGetFilterMetaData(string query)
        {
            DataTable rtn = createSchemaDataTable();
            galrarix.Query.Process process = new galrarix.Query.Process(_core);
            galrarix.Query.Command.Item queryItem = GetCommandObject(query);

            if (!process.Validate(_userSessionID, queryItem, galrarix.Query.ValidLevel.FiltersManditory, galrarix.Query.ValidDetails.None))
                throw new System.ApplicationException(queryItem.status.message);

            queryItem.filter.items.ForEach(o =>
            {
                if (!String.IsNullOrEmpty(o.name) && o.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.None)
                {
                    rtn.Rows.Add(o.codePath,
                                 o.name, 
                                 galrarix.Query.Library.Filter.GetDescription(o, false),
                                 GetFilterItemType(o),
                                 (o.attributes.behaviour == galrarix.Query.Command.FilterBehaviour.Single),
                                 false,
                                 false,
                                 "",
                                 galrarix.Query.Library.Filter.GetDefaultValue(o, false),
                                 galrarix.Query.Library.Filter.GetDefaultValue(o, true)
                                 );
                }
            });

            return rtn;
        }

        /// <summary>
        /// Both the filter and output helpers map the library's data type through the same switch
        /// below.
        /// </summary>
        private Type GetFilterItemType(galrarix.Query.Command.FilterItem o)
        {
            return ConvertCalDataTypeToSystemDataType(galrarix.Query.Library.Filter.GetDataType(o));
        }

        private Type GetOutputItemType(galrarix.Query.Command.OutputItem o)
        {
            return ConvertCalDataTypeToSystemDataType(galrarix.Query.Library.Output.GetDataType(o));
        }

        /// <summary>
        /// Binary, BinaryPicture and BinaryDocument map to byte[]; Date, DateTime and Time map to
        /// DateTime; Currency and Decimal map to decimal. Any value not listed falls back to
        /// string.
        /// </summary>
        private Type ConvertCalDataTypeToSystemDataType(galrarix.Schema.Field.CalDataType mytype)
        {
            switch (mytype)
            {
                case galrarix.Schema.Field.CalDataType.Binary:
                    return typeof(byte[]);
                case galrarix.Schema.Field.CalDataType.BinaryPicture:
                    return typeof(byte[]);
                case galrarix.Schema.Field.CalDataType.BinaryDocument:
                    return typeof(byte[]);
                case galrarix.Schema.Field.CalDataType.Boolean:
                    return typeof(bool);
                case galrarix.Schema.Field.CalDataType.Currency:
                    return typeof(decimal);
                case galrarix.Schema.Field.CalDataType.Date:
                    return typeof(DateTime);
                case galrarix.Schema.Field.CalDataType.DateTime: 
                    return typeof(DateTime);
                case galrarix.Schema.Field.CalDataType.Decimal:
                    return typeof(decimal);
                case galrarix.Schema.Field.CalDataType.GUID:
                    return typeof(Guid);
                case galrarix.Schema.Field.CalDataType.Integer:
                    return typeof(int);
                case galrarix.Schema.Field.CalDataType.String:
                    return typeof(string);
                case galrarix.Schema.Field.CalDataType.Time:
                    return typeof(DateTime);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// The query is serialized with both flags true and Triple DES encrypted with the fixed key
        /// literal. The result is prefixed with "_Q" and then URL-encoded.
        /// </summary>
        public string CompressQueryForURL(string query)
        {
            galrarix.Query.Command.Item queryItem = GetCommandObject(query);

            return galrarix.Engine.Library.Url.EncodeURL("_Q" + galrarix.Library.Data.EncryptTripleDES("<encryption-key>", queryItem.SerializeStringWrite(true, true)));
        }

        /// <summary>
        /// Returns null when the product code has no fuzzy match or when any step of resolving or
        /// evaluating the expression throws.
        /// </summary>
        public object ResolveExpression(string expression, string productCode)
        {
            galrarix.Schema.Product.Item product;
            // The result of FindCodeFuzzy is ignored; success is judged only by whether the out
            // value is null.
            this._core.product.FindCodeFuzzy(productCode, out product);
            if (product == null)
                return null;

            galrarix.Library.Resolver r = new galrarix.Library.Resolver(this._userSessionID, product);

            try
            {
                //user settings reolve {_us.}
                if (expression.Contains("{_"))
                    expression = galrarix.Query.Library.Expression.ResolveSpecialTags(expression, r, null, this._userSessionID);

                // Parse rewrites the expression in place, and the rewritten text is what the
                // evaluator receives.
                r.Parse(ref expression);

                // Evauluate!
                if (r._evaluator == null)
                {
                    // An evaluator is created only when the resolver does not already have one,
                    // and the shared environment functions are registered on it before parsing.
                    r._evaluator = new galrarix.Eval.Evaluator(Eval.eParserSyntax.JalraNex, false);
                    r._evaluator.AddEnvironmentFunctions(new Query.ProcessEvalSharedObjects());
                }

                var rtn = r._evaluator.Parse(expression);

                return rtn.value;
            }
            catch
            {
               return null;
            }
        }

        /// <summary>
        /// Uses the first runtime product setting whose product ID and codeSub match the product.
        /// It returns every property whose code starts with mask, so an empty mask returns them
        /// all. An unknown product or a missing setting gives an empty dictionary, and duplicate
        /// property codes would make Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, object> GetUserProductSettingsValues(string mask, string productCode)
        {
            Dictionary<string, object> rtn = new Dictionary<string, object>();

            galrarix.Schema.Product.Item product;
            this._core.product.FindCodeFuzzy(productCode, out product);
            if (product == null)
                return rtn;

            galrarix.Library.Resolver r = new galrarix.Library.Resolver(this._userSessionID, product);

            galrarix.Server.ProductSettings.Item productSetting = null;
            foreach (galrarix.Server.ProductSettings.Item p in r._userSession.user.productSettings.runtime.items)
            {
                if (p.productID.Equals(product.ID) && p.codeSub.Equals(product.codeSub))
                {
                    productSetting = p;
                    break;
                }
            }

            if (productSetting != null)
            {
                foreach (galrarix.Schema.Property.Item e in productSetting.property.items)
                {
                    if (e.code.StartsWith(mask))
                        rtn.Add(e.code, e.value);
                }
            }

            return rtn;
        }

        /// <summary>
        /// Same as the overload below, with the built command object discarded.
        /// </summary>
        public string CreateWritebackQuery(string superfield, string productCode, string tableCode, List<string> Filters)
        {
            galrarix.Query.Command.Item QueryItem;
            return CreateWritebackQuery(superfield, productCode, tableCode, Filters, out QueryItem);
        }

        /// <summary>
        /// Builds a Writeback query from the server display list. Each Field-category display item
        /// becomes an output, with the display item stored in its tag. When Filters is not null,
        /// every display item that is listed or mandatory also becomes an Equal "&lt;ALL&gt;"
        /// filter. If the display list cannot be obtained, it returns "" and QueryItem stays null.
        /// </summary>
        public string CreateWritebackQuery(string superfield, string productCode, string tableCode, List<string> Filters, out galrarix.Query.Command.Item QueryItem)
        {
            galrarix.Query.Command.Item Query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, productCode, tableCode);
            galrarix.WriteBack.Generic generic = new galrarix.WriteBack.Generic(_core);
            galrarix.Types.Writeback.DisplayList displayList = new galrarix.Types.Writeback.DisplayList();
            QueryItem = null;

            //determine if we are using super fields; if we are, we need to add filter display list is doing this by default
            galrarix.Schema.Product.Item product = null;
            _core.product.FindCode(productCode, out product);

            // With an active super field, the query is filtered on the given super field value
            // before the display list is requested.
            if (product.superField.active)
            {
                Query.filter.Add(new galrarix.Query.Command.FilterItem(product.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, superfield));
            }

            if (generic.GetDisplayList(_userSessionID, Query, out displayList))
            {
                foreach (galrarix.Types.Writeback.DisplayItem d in displayList.items)
                {
                    if (d.category == galrarix.Types.Writeback.DisplayItem.Category.Field)
                    {
                        galrarix.Query.Command.OutputItem outputItem = new galrarix.Query.Command.OutputItem(d.codePath);
                        outputItem.attributes.caption = d.description;
                        // GetQueryAndMetadata later reads this tag back to add the wb* metadata
                        // keys.
                        outputItem.tag = d;
                        Query.output.Add(outputItem);
                    }

                    if (Filters != null)
                    {
                        // This check runs for every display item, not only Field items, so a
                        // mandatory item of another category still gets a filter.
                        if (Filters.Contains(d.codePath) || d.isMandatory)
                        {
                            galrarix.Query.Command.FilterItem fi = new galrarix.Query.Command.FilterItem(d.codePath, galrarix.Query.Command.FilterOperator.Equal);
                            fi.name = d.codePath;
                            fi.items.Add(new galrarix.Query.Command.FilterValue() { value = "<ALL>" });
                            Query.filter.Add(fi);
                        }
                    }
                }

                QueryItem = Query;
                return Query.ToString();
            }

            return "";
        }

        /// <summary>
        /// Builds a non-writeback query from the table's field hierarchy instead of a display list.
        /// It visits top-level field nodes and the direct children of folders that have children;
        /// deeper nesting is not visited.
        /// </summary>
        private string CreateQuery(string superfield, string productCode, string tableCode, galrarix.Query.QueryMode QueryMode, List<string> Filters)
        {
            galrarix.Query.Command.Item Query = new galrarix.Query.Command.Item(QueryMode, productCode, tableCode);

            //determine if we are using super fields; if we are, we need to add filter display list is doing this by default
            galrarix.Schema.Product.Item product = null;
            _core.product.FindCode(productCode, out product);

            if (product.superField.active)
            {
                Query.filter.Add(new galrarix.Query.Command.FilterItem(product.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, superfield));
            }

            galrarix.Schema.Table.Item table = null;
            if (product.table.FindCode(tableCode, out table))
            {
                foreach (var n in table.field.hierarchy.nodes)
                {
                    if (n.category == galrarix.Schema.Hierarchy.Category.Folder && n.nodes.Count > 0)
                    {
                        foreach (galrarix.Schema.Hierarchy.Node n2 in n.nodes)
                            AddNode(QueryMode, Filters, Query, n2);
                    }
                    else if (n.category == galrarix.Schema.Hierarchy.Category.Field)
                    {
                        AddNode(QueryMode, Filters, Query, n);
                    }
                }
            }

            return Query.ToString();
        }
        
        /// <summary>
        /// Only nodes whose field has the Field category add an output, at "/" plus the field's
        /// base code path. When Filters is not null, a field that is listed or mandatory for this
        /// mode also gets an Equal filter with an empty value, unlike the "&lt;ALL&gt;" used for
        /// writeback queries.
        /// </summary>
        private static void AddNode(galrarix.Query.QueryMode QueryMode, List<string> Filters, galrarix.Query.Command.Item Query, galrarix.Schema.Hierarchy.Node n)
        {
            galrarix.Schema.Field.Item field = n.field.item;
            if (field.category == galrarix.Schema.Field.Category.Field)
            {

                // Normal Queries
                string codePath = "/" + field.GetCodePathBase();
                galrarix.Query.Command.OutputItem outputItem = new galrarix.Query.Command.OutputItem(codePath);
                Query.output.Add(outputItem);

                if (Filters != null)
                {
                    if (Filters.Contains(codePath) || field.behaviour.filter.IsMandatory(QueryMode))
                    {
                        galrarix.Query.Command.FilterItem fi = new galrarix.Query.Command.FilterItem(codePath, galrarix.Query.Command.FilterOperator.Equal);
                        fi.name = codePath;
                        fi.items.Add(new galrarix.Query.Command.FilterValue() { value = "" });
                        Query.filter.Add(fi);
                    }
                }
            }
        }

        /// <summary>
        /// Reads metadata for an existing query, so QueryMode stays "" and is never parsed, and
        /// metadata is always included. An empty Query instead goes down the creation branch with
        /// an empty mode, which fails to parse and throws InvalidCastException.
        /// </summary>
        public bool GetQueryMetadata(string Query, List<string> Filters, bool internaltypes,
                                out List<System.Collections.Generic.Dictionary<string, object>> QueryOutputMetaData,
                                out List<System.Collections.Generic.Dictionary<string, object>> QueryFilterMetaData)
        {
            QueryOutputMetaData = new List<System.Collections.Generic.Dictionary<string, object>>();
            QueryFilterMetaData = new List<System.Collections.Generic.Dictionary<string, object>>();
            string _query;
            return GetQueryAndMetadata("", "", "", Filters, internaltypes, true, "", Query, out _query, out QueryOutputMetaData, out QueryFilterMetaData);
        }
        

        /// <summary>
        /// QueryMode is the name of a QueryMode enum member. The generated query text comes back
        /// through Query even when includeMetaData is false.
        /// </summary>
        public bool CreateQueryAndMetadata(string superfield, string productCode, string tableCode, List<string> Filters, bool internaltypes, bool includeMetaData, string QueryMode,
                                out string Query,
                                out List<System.Collections.Generic.Dictionary<string, object>> QueryOutputMetaData,
                                out List<System.Collections.Generic.Dictionary<string, object>> QueryFilterMetaData)
        {

            QueryOutputMetaData = new List<System.Collections.Generic.Dictionary<string, object>>();
            QueryFilterMetaData = new List<System.Collections.Generic.Dictionary<string, object>>();
            Query = "";
            return GetQueryAndMetadata(superfield, productCode, tableCode, Filters, internaltypes, includeMetaData, QueryMode, "", out Query, out QueryOutputMetaData, out QueryFilterMetaData);
        }

        /// <summary>
        /// Either builds a query from product and table codes or uses QueryIn as given. It then
        /// optionally validates the query and describes each output and filter as a dictionary of
        /// flattened public fields. It returns true whenever it does not throw.
        /// </summary>
        private bool GetQueryAndMetadata(string superfield, string productCode, string tableCode, List<string> Filters, bool internaltypes, bool includeMetaData, string QueryMode, string QueryIn,
                                        out string Query,
                                        out List<System.Collections.Generic.Dictionary<string, object>> QueryOutputMetaData,
                                        out List<System.Collections.Generic.Dictionary<string, object>> QueryFilterMetaData)
        {
            QueryOutputMetaData = new List<System.Collections.Generic.Dictionary<string, object>>();
            QueryFilterMetaData = new List<System.Collections.Generic.Dictionary<string, object>>();

            // Create Query
            galrarix.Query.Command.Item writebackQuery = null;
            Query = "";

            // CreateQuery
            if (String.IsNullOrEmpty(QueryIn))
            {
                galrarix.Query.QueryMode QueryModeItem = 0;
                // Enum.Parse is case-sensitive and also accepts numeric text. Any parse failure is
                // turned into InvalidCastException that names the rejected text.
                try { QueryModeItem = (galrarix.Query.QueryMode)Enum.Parse(typeof(galrarix.Query.QueryMode), QueryMode); }
                catch (Exception) { throw new InvalidCastException("Unable to convert " + QueryMode + " into a valid Jalranex Query Mode"); }

                if (QueryModeItem == galrarix.Query.QueryMode.Writeback)
                {
                    Query = CreateWritebackQuery(superfield, productCode, tableCode, Filters, out writebackQuery);
                }
                else
                {
                    Query = CreateQuery(superfield, productCode, tableCode, QueryModeItem, Filters);
                }
            }
            else
            {
                Query = QueryIn;
            }


            // Create MetaData
            if (includeMetaData)
            {
                galrarix.Query.Process process = new galrarix.Query.Process(_core);
                // Metadata is read from the query text through GetCommandObject, so display-item
                // tags are brought back only through the index copy below.
                galrarix.Query.Command.Item queryItem = GetCommandObject(Query);

                try
                {
                    // Tags are paired by position and copied only when both output lists have the
                    // same count; any error while copying is ignored.
                    if (queryItem != null && writebackQuery != null && queryItem.output.items.Count == writebackQuery.output.items.Count)
                    {
                        for (int i = 0; i < queryItem.output.items.Count; i++)
                        {
                            queryItem.output.items[i].tag = writebackQuery.output.items[i].tag;
                        }
                    }
                }
                catch { }

                // A query that fails validation is still described when the failure category is
                // InvalidFilterValue; every other failure throws ApplicationException with the
                // status message.
                if (!process.Validate(_userSessionID, queryItem, galrarix.Query.ValidLevel.FiltersManditory, internaltypes ? galrarix.Query.ValidDetails.SetInternalDetails : galrarix.Query.ValidDetails.None))
                    if (queryItem.status.category != galrarix.Query.Status.Category.InvalidFilterValue) // const "Query Has No Data Output Columns"
                        throw new System.ApplicationException(queryItem.status.message);

                Type typeout = null;
                Type typefilter = null;

                // Determine Data Types
                foreach (galrarix.Query.Command.OutputItem o in queryItem.output.items)
                {
                    if (typeout == null) typeout = o.GetType();

                    // The traversal adds its keys to the same dictionary, so a public field whose
                    // name matches a key already added would make Dictionary.Add throw
                    // ArgumentException.
                    Dictionary<string, object> wbItems = new Dictionary<string, object>();
                    wbItems.Add("Description", galrarix.Query.Library.Output.GetCaption(queryItem, o));
                    wbItems.Add("DataType", GetOutputItemType(o));

                    if (o.tag != null)
                    {
                        galrarix.Types.Writeback.DisplayItem displayItem = o.tag as galrarix.Types.Writeback.DisplayItem;
                        if (displayItem != null)
                        {
                            wbItems.Add("wbDataType", displayItem.dataType);
                            wbItems.Add("wbDataTypeBase", displayItem.dataTypeBase);
                            wbItems.Add("wbDescription", displayItem.description);
                            wbItems.Add("wbDescriptionExt", displayItem.descriptionExt);
                            wbItems.Add("wbDefaultValue", displayItem.defaultValue);
                            wbItems.Add("wbCategory", displayItem.category);
                            wbItems.Add("wbCodePath", displayItem.codePath);
                            wbItems.Add("wbHasLookup", displayItem.hasLookup);
                            wbItems.Add("wbIconKey", displayItem.iconKey);
                            wbItems.Add("wbID", displayItem.ID);
                            wbItems.Add("wbIsHidden", displayItem.isHidden);
                            wbItems.Add("wbIsIdentity", displayItem.isIdentity);
                            wbItems.Add("wbIsLocked", displayItem.isLocked);
                            wbItems.Add("wbIsMandatory", displayItem.isMandatory);
                            wbItems.Add("wbIsMulipleLine", displayItem.isMulipleLine);
                            wbItems.Add("wbIsNullable", displayItem.isNullable);
                            wbItems.Add("wbIsReadyOnly", displayItem.isReadyOnly);
                            wbItems.Add("wbIsUnique", displayItem.isUnique);
                            wbItems.Add("wbIsUniqueDriver", displayItem.isUniqueDriver);
                            wbItems.Add("wbIsValueRequired", displayItem.isValueRequired);
                            wbItems.Add("wbIsWritebackField", displayItem.isWritebackField);
                            wbItems.Add("wbJoinDescription", displayItem.joinDescription);
                            wbItems.Add("wbLength", displayItem.length);
                            wbItems.Add("wbLookupParams", displayItem.lookupParams);
                            wbItems.Add("wbOrdinal", displayItem.ordinal);
                            wbItems.Add("wbRealFieldItem", displayItem.realFieldItem);
                            wbItems.Add("wbScale", displayItem.scale);
                            wbItems.Add("wbSequence", displayItem.sequence);
                            wbItems.Add("wbSqlDataType", displayItem.sqlDataType);
                            wbItems.Add("wbSqlDataTypeRaw", displayItem.sqlDataTypeRaw);
                            wbItems.Add("wbSqlFieldName", displayItem.sqlFieldName);
                            wbItems.Add("wbSqlValidTableName", displayItem.sqlValidTableName);
                            wbItems.Add("wbValidationBuffer", displayItem.validationBuffer);
                            wbItems.Add("wbValidationMethod", displayItem.validationMethod);
                            wbItems.Add("wbVisible", displayItem.visible);
                        }
                    }

                    TraverseObjectTreeRenderingPrimatives(o, "", ref wbItems);
                    QueryOutputMetaData.Add(wbItems);
                }

                // Each filter is described by its description, mapped data type, the from and to
                // default values, and then its flattened fields.
                foreach (galrarix.Query.Command.FilterItem f in queryItem.filter.items)
                {
                    if (typefilter == null) typefilter = f.GetType();
                    Dictionary<string, object> wbItems = new Dictionary<string, object>();
                    wbItems.Add("Description", galrarix.Query.Library.Filter.GetDescription(f, false));
                    wbItems.Add("DataType", GetFilterItemType(f));
                    wbItems.Add("DefaultValueFrom", galrarix.Query.Library.Filter.GetDefaultValue(f, false));
                    wbItems.Add("DefaultValueTo", galrarix.Query.Library.Filter.GetDefaultValue(f, true));
                    TraverseObjectTreeRenderingPrimatives(f, "", ref wbItems);
                    QueryFilterMetaData.Add(wbItems);
                }
            }

            return true;
        }

        /// <summary>
        /// Walks the object's public fields recursively and joins nested names with "." (for
        /// example, parentType "attributes." and field "format" give "attributes.format"). Values
        /// of System-namespace types and enums are stored directly. Null values and Schema Table or
        /// Product items are stored as null, and every other object is descended into.
        /// </summary>
        private bool TraverseObjectTreeRenderingPrimatives(object o, string parentType, ref Dictionary<string, object> itemDetails)
        {
            FieldInfo[] memberArray = (o.GetType().GetFields());
            string propertyName = "";
            object propertyValue = null;

            foreach (FieldInfo m in memberArray)
            {
                propertyValue = m.GetValue(o);
                propertyName = parentType + m.Name;

                bool namespaceLoad = false;

                // Object-typed fields never count as primitives, since the inner check only sets
                // the flag to false. They are stored as null or descended into according to the
                // value they hold at run time.
                if (m.FieldType.FullName == "System.Object")
                {
                    if (propertyValue is galrarix.Query.Editor.ItemDetails || propertyValue is galrarix.Query.Command.Objects.ItemDetails)
                        namespaceLoad = false;
                }
                else if (m.FieldType.Namespace == "System" || m.FieldType.IsEnum == true)
                {
                    // string, int, bool, decimal, DateTime, Guid, Enum
                    namespaceLoad = true;
                } 

                if (namespaceLoad || m.FieldType.IsEnum)
                {
                    if (m.FieldType.IsEnum)
                    {
                        // Besides the value, each enum field gets an "ENUM:"-prefixed key whose
                        // value lists the member names joined by ":", for example "Equal:NotEqual"
                        // for a two-member enum with those names.
                        string enumPropertyName = "ENUM:" + parentType + m.Name;

                        FieldInfo[] memberArrayEnum = propertyValue.GetType().GetFields();
                        List<string> enumList = new List<string>();
                        foreach (FieldInfo n in memberArrayEnum)
                        {
                            // "value__" is the instance field that every enum type carries for its
                            // underlying value; it is skipped so that only the named members are
                            // listed.
                            if (!n.Name.Equals("value__"))
                            {
                                enumList.Add(n.Name);
                            }
                        }

                        itemDetails.Add(enumPropertyName, String.Join(":", enumList.ToArray()));
                    }

                    itemDetails.Add(propertyName, propertyValue);
                }
                else if (propertyValue == null || propertyValue is galrarix.Schema.Table.Item || propertyValue is galrarix.Schema.Product.Item)
                {
                    itemDetails.Add(propertyName, null);
                }
                else
                {
                    TraverseObjectTreeRenderingPrimatives(propertyValue, propertyName + "." , ref itemDetails);
                }
            }

            return true;
        }

        /// <summary>
        /// Asks for the display list of a fresh Writeback query that carries only the service,
        /// product and table codes of the given query. Returns true only when the list is returned
        /// and access is granted to the session.
        /// </summary>
        public bool WritebackEnabled(string query)
        {
            Dictionary<string, Dictionary<string, string>> rtn = new Dictionary<string, Dictionary<string, string>>();
            galrarix.Query.Command.Item queryItemPassedIn = GetCommandObject(query);

            // Copy queryItem and force as a WritebackQuery
            galrarix.Query.Command.Item lookupItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, queryItemPassedIn.serviceCode, queryItemPassedIn.productCode, queryItemPassedIn.tableCode);
            galrarix.WriteBack.Generic generic = new galrarix.WriteBack.Generic(_core);
            galrarix.Types.Writeback.DisplayList displayList = new galrarix.Types.Writeback.DisplayList();
            return (generic.GetDisplayList(_userSessionID, lookupItem, out displayList) && displayList.accessGranted);
        }

        /// <summary>
        /// The seven-argument overload below also sets deleteBasedIdentityOnly; this overload
        /// leaves it as Options creates it.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> WritebackTableWithOptions(string query, List<Dictionary<string, object>> datatable, bool DeleteMode, bool deleteBasedUniqueKeysOnly, bool BreakOnFirstError, bool validateOnly)
        {
            galrarix.Types.Writeback.Options wbOptions = new galrarix.Types.Writeback.Options();
            wbOptions.validateOnly = validateOnly;
            wbOptions.breakOnFirstRowError = BreakOnFirstError;
            wbOptions.deleteMode = DeleteMode;
            wbOptions.deleteBasedUniqueKeysOnly = deleteBasedUniqueKeysOnly;
            return _WritebackTable(query, datatable, wbOptions);
        }

        public Dictionary<string, Dictionary<string, string>> WritebackTableWithOptions(string query, List<Dictionary<string, object>> datatable, bool DeleteMode, bool deleteBasedUniqueKeysOnly, bool deleteBasedIdentityOnly, bool BreakOnFirstError, bool validateOnly)
        {
            galrarix.Types.Writeback.Options wbOptions = new galrarix.Types.Writeback.Options();
            wbOptions.validateOnly = validateOnly;
            wbOptions.breakOnFirstRowError = BreakOnFirstError;
            wbOptions.deleteMode = DeleteMode;
            wbOptions.deleteBasedUniqueKeysOnly = deleteBasedUniqueKeysOnly;
            wbOptions.deleteBasedIdentityOnly = deleteBasedIdentityOnly;
            return _WritebackTable(query, datatable, wbOptions);
        }



        /// <summary>
        /// Passing null options leaves the data list with whatever options it was created with.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> WritebackTable(string query, List<Dictionary<string, object>> datatable)
        {
            return _WritebackTable(query, datatable, null);
        }

        /// <summary>
        /// Returns status text grouped by row index and then by column index, both as strings. If
        /// the display list cannot be read, the result is the single key "Unable to writeback data"
        /// with an empty inner dictionary. An empty result means the execution reported no status
        /// items.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _WritebackTable(string query, List<Dictionary<string, object>> datatable, galrarix.Types.Writeback.Options options)
        {
            Dictionary<string, Dictionary<string, string>> dicout = new Dictionary<string, Dictionary<string, string>>();

            galrarix.Query.Command.Item queryItemPassedIn = GetCommandObject(query);

            // Copy queryItem and force as a WritebackQuery
            galrarix.Query.Command.Item lookupItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, queryItemPassedIn.serviceCode, queryItemPassedIn.productCode, queryItemPassedIn.tableCode);
            galrarix.WriteBack.Generic generic = new galrarix.WriteBack.Generic(_core);
            galrarix.Types.Writeback.DisplayList displayList = new galrarix.Types.Writeback.DisplayList();
            if (!generic.GetDisplayList(_userSessionID, lookupItem, out displayList))
            {
                dicout.Add("Unable to writeback data", new Dictionary<string, string>());
                return dicout;
            }

            // Create and Execute Datalist
            galrarix.Types.Writeback.DataList dataList = new galrarix.Types.Writeback.DataList();
            galrarix.Types.Writeback.StatusList statusList = new galrarix.Types.Writeback.StatusList();

            dataList.displayList = displayList;
            // Field values are taken in each row dictionary's enumeration order and the keys are
            // not used, so the value order has to line up with the display list columns. The row
            // itself is kept as the record's tag.
            foreach (Dictionary<string, object> row in datatable)
            {
                List<galrarix.Types.Writeback.DataFieldItem> datafields = new List<galrarix.Types.Writeback.DataFieldItem>();
                foreach (KeyValuePair<string, object> kvp in row)
                {
                    datafields.Add(new galrarix.Types.Writeback.DataFieldItem(kvp.Value));
                }

                dataList.Add(new galrarix.Types.Writeback.DataRecordItem() { fields = datafields, tag = row });
            }

            // Execution uses the freshly built Writeback query rather than the query that was
            // passed in.
            dataList.displayList.queryItem = lookupItem;
            if (options != null) dataList.options = options;
            // The return value of Execute is not used; only the status list decides what is
            // reported.
            generic.Execute(_userSessionID, dataList, out statusList);

            // CreateOutput from status.
            if (statusList.items.Count() > 0)
            {
                foreach (galrarix.Types.Writeback.StatusItem s in statusList.items)
                {
                    Dictionary<string, string> dic;
                    // Example: statuses (row 2, col 0, "x") and (row 2, col 3, "y") give {"2":
                    // {"0": "x", "3": "y"}}. A second status for the same row and column would
                    // make Dictionary.Add throw ArgumentException.
                    if (!dicout.TryGetValue(s.rowIndex.ToString(), out dic))
                    {
                        dic = new Dictionary<string, string>();
                        dicout.Add(s.rowIndex.ToString(), dic);
                    }

                    dic.Add(s.colIndex.ToString(), s.description);
                }
            }

            return dicout;
        }

        /// <summary>
        /// Validates a Windows identity against the server by SID, domain, user name and translated
        /// group names, then opens a session for the matched server user. Every failure returns
        /// false with userSessionID left as Guid.Empty. DebugString collects a trace that is logged
        /// on group-translation problems or when an exception occurs.
        /// </summary>
        bool SingleSignOn(bool adminOnly, double expiresAfterMinutes, out Guid userSessionID, WindowsIdentity windowsIdentity)
        {
            userSessionID = Guid.Empty;
            galrarix.Types.User.Details ud = new Types.User.Details();

            string DebugString = "";

            // Set Defaults
            string userAccount = "";
            bool convErrorFound = false;

            try
            {
                string userSID = "";
                string userDomain = "";
                string userName = "";
                string machineName = "";

                // Prevent accidental Access Denied Errors
                if (windowsIdentity == null)
                {
                    DebugString += "GetCurrent, ";
                    windowsIdentity = WindowsIdentity.GetCurrent();
                }

                // Get SID
                userSID = windowsIdentity.User.Value.ToString();
                DebugString += "userSID=" + userSID + ", ";

                // Get User Name and Domain
                try
                {
                    string[] temp = windowsIdentity.Name.Split('\\');
                    userDomain = temp[0];
                    userName = temp[1];
                    DebugString += "windowsIdentity userName=" + userName + ", ";
                }
                catch
                {
                    userDomain = Environment.UserDomainName;
                    userName = Environment.UserName;
                    DebugString += "windowsIdentity Err userName=" + userName + ", ";
                }

                machineName = Environment.MachineName;
                DebugString += "machineName=" + machineName + ", ";

                galrarix.Server.User.Item serverUser = null;

                // Get Group List
                List<string> groupIDList = new List<string>();

                try
                {

                    // A group that fails to translate to an NTAccount name is skipped and noted,
                    // while the others are still collected, so validation can run with a partial
                    // group list.
                    for (int g = 0; g < windowsIdentity.Groups.Count; g++)
                    {
                        try
                        {
                            groupIDList.Add(windowsIdentity.Groups[g].Translate(typeof(NTAccount)).ToString());
                        }
                        catch (Exception ex)
                        {
                            DebugString += "Err On Grp List[" + g.ToString() + "] / " + ex.Message + "\r\n";
                            convErrorFound = true;
                        }
                    }

                }
                catch (Exception ex)
                {
                    DebugString += "Err On Grp List " + ex.Message + "\r\n";
                    convErrorFound = true;
                }

                userAccount = userDomain + "\\" + userName;
                DebugString += "userAccount=" + userAccount + ", ";

                // The warning is written only when at least one group translation failed; sign-on
                // continues regardless.
                if (convErrorFound)
                {
                    galrarix.Debug.Log.Warning(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Provider Error Signon " + DebugString);
                }

                // The server decides whether this SID, account and group list map to a server
                // user. A disabled user, or a non-admin user when adminOnly is set, is rejected
                // below.
                if (!_core.server.user.ValidateWindowsUser(userDomain, userName, userSID, groupIDList, out serverUser))
                    return false;

                if (serverUser.disabled)
                    return false;

                if (adminOnly && !serverUser.adminRights)
                    return false;

                if (!_core.server.user.SessionCreate(serverUser.code, (string)null, 0, App.ID, userAccount, machineName, System.Globalization.CultureInfo.CurrentCulture.Name, out ud))
                    return false;

                userSessionID = ud.userSessionID;
                return true;
            }
            catch (Exception ex)
            {
                // The error log includes the exception message and whatever trace DebugString had
                // collected before the failure.
                galrarix.Debug.Log.Error(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Provider Error Signon " + ex.Message + "\r\nStack\r\n" + DebugString);
                return false;
            }
        }
    } //End of class
}
