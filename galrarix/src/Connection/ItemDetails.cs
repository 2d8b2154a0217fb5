/*
 * Holds the settings for one database connection, copied from a template item, and turns them into
 * a connection instance that has a provider factory. CreateInstance finds the provider assembly
 * path through the driver cache, registry search paths, fixed install folders and the Windows GAC.
 * It then loads a DbProviderFactory from that assembly, or takes one from the registered provider
 * table. The resolved location and factory are written back into this object and into a static
 * cache keyed by location and shared by every instance, so later calls reuse them. Helpers also
 * rewrite the database name and adapt SQL type names for Fabric Warehouse.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

using System.IO;

using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;

namespace galrarix.Connection
{
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Schema.Connection", TypeName = "ConnectionItemDetails")]
    public class ItemDetails
    {
        public Guid ID;
        public Platform platform;
        /// <summary>
        /// Null until CreateInstance sets it. Once it is set, later CreateInstance calls skip all
        /// provider lookup and reuse it.
        /// </summary>
        public DbProviderFactory dbFactory;

        /// <summary>
        /// Names the platform when platform is Other, such as "SQLite" or "PostgreSQL". The Is*
        /// properties compare it case-sensitively.
        /// </summary>
        public string code =  "";

        public string connectionString = "";
        public string providerName = "";
        /// <summary>
        /// Either a bare file name, which CreateInstance resolves against search folders, or a path
        /// containing a backslash, which is used as the location as is. When it is empty, no
        /// assembly is loaded and the SQLite factory or the registered provider table is used
        /// instead.
        /// </summary>
        public string providerDLL = "";
        public string providerObjectName = "";
        /// <summary>
        /// Full path of the provider assembly. CreateInstance fills it when it is empty and uses it
        /// as the key into ProviderLocationFactories.
        /// </summary>
        public string providerLocation = "";
        public bool providerPooling = true;
        /// <summary>
        /// The constructors assign the template's object, so the template item and this object
        /// share one SqlAttributes instance.
        /// </summary>
        public galrarix.Connection.Template.SqlAttributes sqlAttributes = new galrarix.Connection.Template.SqlAttributes();

        /// <summary>
        /// Static, created on first use and shared by all instances. It maps an assembly path to
        /// the factory loaded from it, so an assembly is scanned once per process unless the stored
        /// factory is null.
        /// </summary>
        static Dictionary<string, DbProviderFactory> ProviderLocationFactories;//providerLocation, DbProviderFactory


        //##########################################################################
        //#
        //#    METHODS
        //#
        //##########################################################################
        public ItemDetails()
        {
        }
        /// <summary>
        /// The template builds the connection string with no overrides; every other field is copied
        /// directly.
        /// </summary>
        public ItemDetails(galrarix.Connection.Template.Item connTemplateItem)
        {
            platform = connTemplateItem.platform;
            ID = connTemplateItem.ID;
            code = connTemplateItem.code;
            providerName = connTemplateItem.providerName;
            providerDLL = connTemplateItem.providerDLL;
            providerObjectName = connTemplateItem.providerObjectName;
            providerLocation = connTemplateItem.providerLocation;
            providerPooling = connTemplateItem.providerPooling;
            connectionString = connTemplateItem.GetConnectionString();
            sqlAttributes = connTemplateItem.sqlAttributes;
        }
        /// <summary>
        /// Same copy as the one-argument constructor, except that the template builds the
        /// connection string with the given property overrides applied.
        /// </summary>
        public ItemDetails(galrarix.Connection.Template.Item connTemplateItem, List<KeyValuePair<string, string>> propOverride)
        {
            platform = connTemplateItem.platform;
            ID = connTemplateItem.ID;
            code = connTemplateItem.code;
            providerName = connTemplateItem.providerName;
            providerDLL = connTemplateItem.providerDLL;
            providerObjectName = connTemplateItem.providerObjectName;
            providerLocation = connTemplateItem.providerLocation;
            providerPooling = connTemplateItem.providerPooling;
            connectionString = connTemplateItem.GetConnectionString(propOverride);
            sqlAttributes = connTemplateItem.sqlAttributes;
        }

        public string platformToString()
        {
            // Example: platform Other with code "SQLite" gives "SQLite"; any other platform gives
            // its enum name.
            return (platform == Platform.Other) ? code : platform.ToString();
        }

        //##########################################################################
        public void DatabaseSet(string db)
        {
            string connection, current;
            // When FindBlock reports a match, the found block is swapped for a new ";Database="
            // block built from db. When there is no match, the string is left unchanged.
            if (Library.Strings.FindBlock(";Database=", ";", ref connectionString, out current, out connection))
            {
                connectionString = Library.Strings.ReplaceFirst(connectionString, current, ";Database=" + db + ";");
            }
        }
        //##########################################################################
        //#
        //#    CALCULATED PROPERTIES
        //#
        //##########################################################################
        public bool IsPostgreSQL
        {
            get { return ((platform == Platform.Other) && code.Equals("PostgreSQL")) ? true : false; }
        }
        //##########################################################################
        public bool IsSQLite
        {
            get { return ((platform == Platform.Other) && code.Equals("SQLite")) ? true : false; }
        }
        //##########################################################################
        public bool IsFabricWarehouse// data types like nvarchar not allowed
        {
            // Unlike the two properties above, this one requires platform MsSQL rather than Other,
            // and code must be exactly "FabricWarehouse".
            get { return ((platform == Platform.MsSQL) && code.Equals("FabricWarehouse")) ? true : false; }
        }
        /// <summary>
        /// Rewrites sqlCmd in place. Only all-lowercase or all-uppercase spellings are matched, so
        /// mixed-case type names pass through. Each Replace works on the whole string:
        /// "nvarchar(max)" becomes "varchar(max)" and then "varchar(8000)", and any plain
        /// "varchar(max)" already in the command is changed too, but only when some "nvarchar(" is
        /// present.
        /// </summary>
        public void FabricWarehouseSqlConvert(ref string sqlCmd)// nvarchar to varchar (max) to 8000, nchar to char (max) to 8000
        {
            if (sqlCmd.Contains("nvarchar("))
            {
                sqlCmd = sqlCmd.Replace("nvarchar(", "varchar(").Replace("varchar(max)", "varchar(8000)");
            }

            if (sqlCmd.Contains("NVARCHAR("))
            {
                sqlCmd = sqlCmd.Replace("NVARCHAR(", "VARCHAR(").Replace("VARCHAR(MAX)", "VARCHAR(8000)");
            }

            if (sqlCmd.Contains("nchar("))
            {
                // "char(max)" is also the tail of "varchar(max)", so when an "nchar(" is present
                // this step also turns any remaining "varchar(max)" into "varchar(8000)".
                sqlCmd = sqlCmd.Replace("nchar(", "char(").Replace("char(max)", "char(8000)");
            }

            if (sqlCmd.Contains("NCHAR("))
            {
                sqlCmd = sqlCmd.Replace("NCHAR(", "CHAR(").Replace("CHAR(MAX)", "CHAR(8000)");
            }

            // not supported, treat as a float in Microsoft Fabric Warehouse
            if (sqlCmd.Contains("[money]"))
            {
                // Both spellings become lowercase "[float]"; only bracketed names are matched.
                sqlCmd = sqlCmd.Replace("[money]", "[float]");
            }

            if (sqlCmd.Contains("[MONEY]"))
            {
                sqlCmd = sqlCmd.Replace("[MONEY]", "[float]");
            }

            // Microsoft Fabric Warehouse - milliseconds allowed up to 3, Ex. 00:06:00.040 is allowed
            // but not 00:06:00.004000 or 00:06:00.000400 or 00:06:00.000040 or 00:06:00.000004
            // The extra zeros carry right.
            if (sqlCmd.Contains("[time](7)"))
            {
                // Example: "[time](7)" becomes "[time](3)"; other precisions are left alone.
                sqlCmd = sqlCmd.Replace("[time](7)", "[time](3)");
            }

            // 2024-06-25 09:34:28.5135440 is not allowed
            // must be 2024-06-25 09:34:28.513
            if (sqlCmd.Contains("[datetime2]") && !sqlCmd.Contains("[datetime2]("))
            {
                sqlCmd = sqlCmd.Replace("[datetime2]", "[datetime2](3)");
            }

            // 2024-06-25 09:34:28.5135440 is not allowed
            // must be 2024-06-25 09:34:28.513
            if (sqlCmd.Contains("[DATETIME2]") && !sqlCmd.Contains("[DATETIME2]("))
            {
                sqlCmd = sqlCmd.Replace("[DATETIME2]", "[DATETIME2](3)");
            }

            // 2024-06-27 00:00:00.0000000 1/1/0001 12:00:00 AM not allowed
            // Error 25633 - DATETIME has a different format than DATETIME2.
            if (sqlCmd.Contains("[datetime]") || sqlCmd.Contains("[DATETIME]"))
            {
                // Runs after the datetime2 steps, so the "(3)" it adds is not examined again. Both
                // spellings become lowercase "[datetime2](3)", and the closing bracket keeps
                // "[datetime2]" from matching here.
                sqlCmd = sqlCmd.Replace("[datetime]", "[datetime2](3)").Replace("[DATETIME]", "[datetime2](3)");
            }
        }

        //##########################################################################
        public ItemInstance CreateInstance()
        {
            // Builds a new instance on each call. First it resolves providerLocation when a DLL is
            // named but no location is known. Next it handles SQLite, or copies fields, when no
            // DLL is named. Then it obtains dbFactory if this object has none yet, and finally
            // copies the resolved values into the instance. Results stay on this object, so a
            // second call skips the path search.
            ItemInstance conn = new ItemInstance();
            conn.platform = platform;
            conn.code = code;
            conn.providerName = providerName;
            // The instance gets the same SqlAttributes object, not a copy.
            conn.sqlAttributes = sqlAttributes;

            // The search below runs only when a DLL is named and no location has been resolved
            // yet.
            if (providerDLL.Length > 0)
            {
                if (providerLocation.Length == 0)
                {
                    bool fnd = false;
                    if (App.driverCache.active)
                    {
                        // fnd is set by the first lookup alone. The fields are copied only when
                        // the second lookup also yields an item, and the fallback searches below
                        // are then skipped either way.
                        if (App.driverCache.Find(platform, providerName))
                        {
                            fnd = true;
                            galrarix.DriverItem driverItem;
                            if (App.driverCache.Find(platform, providerName, out driverItem))
                            {
                                // Copies the cached driver's object name, location and DLL over
                                // the template values, so the cached resolution wins.
                                providerObjectName = driverItem.providerObjectName;
                                providerLocation = driverItem.providerLocation;
                                providerDLL = driverItem.providerDLL;
                            }
                        }
                    }

                    if (!fnd)
                    {
                        // Npgsql is looked for in a PostgreSQL subfolder of the application base
                        // directory, then in the base directory itself, then in a fixed folder
                        // under Program Files, then under the AppDirectory registry value.
                        if (providerName.Equals("Npgsql"))
                        {
                            string loc = AppDomain.CurrentDomain.BaseDirectory + @"PostgreSQL\Npgsql.dll";
                            if (!File.Exists(loc)) loc = AppDomain.CurrentDomain.BaseDirectory + "Npgsql.dll";
                            if (File.Exists(loc))
                            {
                                providerDLL = loc;
                                providerLocation = providerDLL;
                            }
                            else if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Philight\Jalranex\bin\PostgreSQL\Npgsql.dll"))
                            {
                                loc = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Philight\Jalranex\bin\PostgreSQL\Npgsql.dll";
                                providerDLL = loc;
                                providerLocation = providerDLL;
                            }
                            else
                            {
                                object value;
                                // If the registry value is not found, providerDLL keeps its value
                                // and still becomes the location.
                                if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.LocalMachine, @"Software\Jalranex", "AppDirectory", out value, ""))
                                {
                                    providerDLL = value + @"\PostgreSQL\Npgsql.dll";
                                }
                                providerLocation = providerDLL;
                            }
                        }
                        else
                        {
                            // A backslash marks providerDLL as a path, which becomes the location
                            // without any check that the file exists.
                            if (this.providerDLL.Contains(@"\"))
                            {
                                providerLocation = providerDLL;
                            }
                            else
                            {
                                bool unresolved = true;
                                // check search path
                                object pathList = "";
                                // ProviderSearchPath is a semicolon-separated list of folders read
                                // from the project's registry key. Blank entries are skipped, a
                                // trailing backslash is added, and the first folder holding the
                                // file wins. Example: " C:\a ;;C:\b" is tried as "C:\a\" and then
                                // "C:\b\".
                                if (galrarix.Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.LocalMachine, @"Software\" + Core.environment.projectName, "ProviderSearchPath", out pathList, ""))
                                {
                                    foreach (string dpath in pathList.ToString().Split(';'))
                                    {
                                        string tpath = dpath.Trim();
                                        if (tpath.Length == 0)
                                        {
                                            continue;
                                        }
                                        if (!tpath.EndsWith(@"\"))
                                        {
                                            tpath += @"\";
                                        }
                                        if (File.Exists(tpath + providerDLL))
                                        {
                                            unresolved = false;
                                            providerLocation = tpath + providerDLL;
                                            break;
                                        }
                                    }
                                }

                                // The Oracle helper is tried only when the search path failed and
                                // the file name matches case-insensitively. It sets
                                // providerLocation itself on success.
                                if (unresolved && providerDLL.Equals("Oracle.DataAccess.dll", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (_OracleFindWhereTheHellIsTheProviderDllGame() == true)
                                    {
                                        unresolved = false;
                                    }
                                }

                                if (unresolved)
                                {
                                    // Only the file-name part is used for the GAC search.
                                    string dll = providerDLL;
                                    if (dll.Contains(@"\"))
                                    {
                                        dll = Path.GetFileName(dll);
                                    }
                                    ArrayList dlls = null;
                                    // When the v3.5 file name is requested and the v4.5 file
                                    // exists in the GAC, providerDLL switches to the v4.5 name and
                                    // its search results are used.
                                    if (providerDLL.Equals("Sap.Data.Hana.v3.5.dll"))
                                    {
                                        dlls = Library.Files.FileDirectorySearch(Library.Files.GetWindowsGacFolder(), "Sap.Data.Hana.v4.5.dll");
                                        if (dlls != null && dlls.Count > 0)
                                        {
                                            providerDLL = "Sap.Data.Hana.v4.5.dll";
                                        }
                                        else
                                        {
                                            dlls = Library.Files.FileDirectorySearch(Library.Files.GetWindowsGacFolder(), dll);
                                        }
                                    }
                                    else
                                    {
                                        dlls = Library.Files.FileDirectorySearch(Library.Files.GetWindowsGacFolder(), dll);
                                    }

                                    // The default location is the GAC folder plus the file name;
                                    // it stays when the search returns no match.
                                    providerLocation = Library.Files.GetWindowsGacFolder() + dll;
                                    if (dlls.Count > 0)
                                    {
                                        // Starts from the last match, then walks backwards to the
                                        // last path ending in "\" plus providerDLL. The
                                        // case-sensitive EndsWith means a case mismatch falls back
                                        // to the last match. Example: matches [x\A.dll, y\B\A.dll]
                                        // with providerDLL "A.dll" give y\B\A.dll, since index 1
                                        // is checked first.
                                        providerLocation = (string)dlls[dlls.Count - 1];
                                        for (int i = dlls.Count - 1; i >= 0; i--)
                                        {
                                            if (dlls[i].ToString().EndsWith("\\" + providerDLL))
                                            {
                                                providerLocation = dlls[i].ToString();
                                                break;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            else
            { 
                // SQLite
                if (platform == Platform.Other && code.Equals("SQLite"))
                {
                    // Reached only when providerDLL is empty. SQLite uses its factory directly, so
                    // dbFactory is set here and the load below is skipped.
                    conn.ID = this.ID;
                    this.dbFactory = new System.Data.SQLite.SQLiteFactory();
                    // Only an empty "Password=;" pair is removed; a password with a value stays.
                    // Example: "Data Source=a.db;Password=;" becomes "Data Source=a.db;" and then
                    // gets ";Pooling=True;Max Pool Size=100;" appended.
                    if (connectionString.Contains("Password="))
                    {
                        connectionString = connectionString.Replace("Password=;", "");
                    }
                    // This object's connectionString is changed, so a later call finds "Pooling="
                    // and does not append it again.
                    if (!connectionString.Contains("Pooling="))
                    {
                        connectionString += ";Pooling=True;Max Pool Size=100;";
                    }
                }
                else
                {
                    // For other providers with no DLL, the factory comes from the registered
                    // provider table further down.
                    conn.ID = this.ID;
                    conn.providerDLL = this.providerDLL;
                    conn.providerObjectName = this.providerObjectName;
                    conn.providerLocation = this.providerLocation;
                }
            }

            // Assigned after the SQLite edits so that the instance receives the edited string.
            conn.connectionString = connectionString;

            // Any factory already set, including the SQLite one, skips all loading.
            if (dbFactory == null)
            {
                if (this.providerDLL.Length > 0)
                {
                    // The location can still be empty here, for example when a cached driver entry
                    // held none. The GAC search then repeats the rule used above.
                    if (this.providerLocation.Length == 0)
                    {
                        ArrayList dlls = galrarix.Library.Files.FileDirectorySearch(Library.Files.GetWindowsGacFolder(), this.providerDLL);
                        this.providerLocation = Library.Files.GetWindowsGacFolder() + this.providerDLL;
                        if (dlls.Count > 0)
                        {
                            this.providerLocation = (string)dlls[dlls.Count - 1];
                            for (int i = dlls.Count - 1; i >= 0; i--)
                            {
                                if (dlls[i].ToString().EndsWith("\\" + this.providerDLL))
                                {
                                    this.providerLocation = dlls[i].ToString();
                                    break;
                                }
                            }
                        }
                    }

                    if (ProviderLocationFactories == null)
                    {
                        ProviderLocationFactories = new Dictionary<string, DbProviderFactory>();
                    }
                    // A miss or a stored null leaves dbFactory null, and execution continues to
                    // the search and load below.
                    ProviderLocationFactories.TryGetValue(this.providerLocation, out this.dbFactory);
                    if (this.dbFactory != null)
                    {
                        // A cached factory also makes sure the driver cache knows this provider,
                        // so later objects take the cache path above.
                        if (!App.driverCache.Find(this.platform, this.providerName))
                        {
                            App.driverCache.Add(new galrarix.DriverItem(this.platform, this.providerName, this.providerObjectName, this.providerLocation, this.providerDLL));//2019-09-14
                        }
                    }

                    if (dbFactory == null)
                    {
                        bool fnd = false;
                        // A providerName starting with Microsoft.Data.SqlClient (case-insensitive)
                        // is looked for in the current directory, then under the AppDirectory
                        // registry value, then in a fixed folder under Program Files. Any
                        // exception here is swallowed.
                        if (this.providerName.StartsWith("Microsoft.Data.SqlClient", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                providerLocation = Environment.CurrentDirectory + @"\" + providerDLL;
                                if (System.IO.File.Exists(providerLocation))
                                {
                                    fnd = true;
                                }
                                else
                                {
                                    object value;
                                    if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.LocalMachine, @"Software\Jalranex", "AppDirectory", out value, ""))
                                    {
                                        providerLocation = value + @"\" + providerDLL;
                                        if (File.Exists(providerLocation)) { fnd = true; }
                                    }
                                    if (!fnd)
                                    {
                                        string p1 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                                        providerLocation = p1 + @"\Philight\Jalranex\bin\" + providerDLL;
                                        if (File.Exists(providerLocation)) { fnd = true; }
                                    }
                                }
                            }
                            catch { }
                        }
                        // Runs for every provider except a SqlClient file that was found, so a
                        // ProviderSearchPath hit replaces any location resolved earlier and cuts
                        // providerDLL to its bare file name. Otherwise providerLocation keeps the
                        // last value assigned to it.
                        if (!fnd)
                        {
                            // check search path
                            object pathList = "";
                            string dll = providerDLL;
                            if (dll.Contains(@"\"))
                            {
                                dll = Path.GetFileName(dll);
                            }
                            if (dll.Length > 0 && galrarix.Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.LocalMachine, @"Software\" + Core.environment.projectName, "ProviderSearchPath", out pathList, ""))
                            {
                                foreach (string dpath in pathList.ToString().Split(';'))
                                {
                                    string tpath = dpath.Trim();
                                    if (tpath.Length == 0)
                                    {
                                        continue;
                                    }
                                    if (!tpath.EndsWith(@"\"))
                                    {
                                        tpath += @"\";
                                    }
                                    if (File.Exists(tpath + dll))
                                    {
                                        providerLocation = tpath + dll;
                                        providerDLL = dll;
                                        break;
                                    }
                                }
                            }
                        }
                  
                    }

                    if (this.dbFactory == null)
                    {
                        // Calls DomainAssembly.EventHandlerAdd before loading the assembly at
                        // providerLocation. A missing or invalid file makes LoadFrom throw.
                        galrarix.Library.DomainAssembly.EventHandlerAdd();
                        Type[] sysTypes = Assembly.LoadFrom(this.providerLocation).GetExportedTypes();
                        foreach (Type dynType in sysTypes)
                        {
                            // Takes the first exported type whose direct base class is named
                            // DbProviderFactory, compared case-insensitively. A type that derives
                            // through another class does not match, and if nothing matches
                            // dbFactory stays null.
                            if (dynType.BaseType != null)
                            {
                                if (dynType.BaseType.Name.Equals("DbProviderFactory", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Creates it through its parameterless constructor, whether
                                    // that constructor is public or not.
                                    object obj = dynType.InvokeMember(dynType.Name, System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, null, new object[] { });
                                    this.dbFactory = (DbProviderFactory)obj;
                                    break;
                                }
                            }
                        }
                        // An existing entry for the location is replaced. A null factory is also
                        // stored here, so later calls for that location find null in the cache and
                        // try this load again.
                        ProviderLocationFactories[this.providerLocation] = this.dbFactory;
                        if (this.dbFactory != null)
                        {
                            if (!App.driverCache.Find(this.platform, this.providerName))
                            {
                                App.driverCache.Add(new galrarix.DriverItem(this.platform, this.providerName, this.providerObjectName, this.providerLocation, this.providerDLL));//2019-09-14
                            }
                        }
                    }
                }
                else
                {
                    // With no DLL named, the factory is looked up by invariant name, and
                    // GetFactory throws if that name is not registered.
                    this.dbFactory = DbProviderFactories.GetFactory(this.providerName);
                }
            }
            // These copies come last so the instance gets the values resolved above, overwriting
            // the ones set in the no-DLL branch.
            conn.ID = this.ID;
            conn.providerDLL = this.providerDLL;
            conn.providerObjectName = this.providerObjectName;
            conn.providerLocation = this.providerLocation;
            conn.dbFactory = dbFactory;
            return conn;
        }
        //##########################################################################
        private bool _OracleFindWhereTheHellIsTheProviderDllGame()
        {
            // Tries four places in order: the ORACLE_HOME bin folder from the client registry key,
            // a fixed default folder, the GAC folder, and a version-specific folder in the 32-bit
            // GAC. The first file that exists sets providerLocation and returns true; returning
            // false leaves providerLocation unchanged.
            string loc = "";
            object value = "";
            if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.LocalMachine, @"SOFTWARE\ORACLE\KEY_XEClient", "ORACLE_HOME", out value, ""))
            {
                loc = value + @"\bin\" + providerDLL;
                if (File.Exists(loc)) 
                { 
                    this.providerLocation = loc; 
                    return true; 
                }
            }

            // default location
            loc = @"C:\Oracle\odp.net\bin\2.x\";

            if (File.Exists(loc+providerDLL))
            {
                this.providerLocation = loc + providerDLL;
                return true;
            }

            loc = Library.Files.GetWindowsGacFolder();// Windows GAC location
            if (File.Exists(loc + providerDLL))
            {
                this.providerLocation = loc + providerDLL;
                return true;
            }
            // Swaps GAC_MSIL for GAC_32 in the GAC folder path, so this folder differs from the
            // previous try only when that path contains GAC_MSIL.
            loc = loc.Replace("GAC_MSIL","GAC_32") + @"Oracle.DataAccess\2.112.2.0__89b483f429c47342\";
            if (File.Exists(loc + providerDLL))
            {
                this.providerLocation = loc + providerDLL;
                return true;
            }
            return false;
        }
    }
}
