/*
 * Holds the metadata of one MQ database and builds the SQL tables inside it from seed queries. It
 * keeps three copies of each table in step: the SQL table itself, the per-table XML metadata
 * stored through the settings object under "Meta" keys, and the in-memory product model held by
 * Core. Create and sync run the seed query (locally or through a gateway), rebuild the field list,
 * recreate the SQL table and load the first rows, while refreshes follow trigger dependencies
 * recursively. DatabaseModfiedSet stamps a LastModified setting that other instances poll through
 * DatabaseModifiedDetected and reload with TableLoadMissing. An instance must be wired to a Core
 * by the Core constructor or by Sync before these methods run, because settings, library and the
 * connection details are set there.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Data;
using galrarix.SellarenlisedQuery.Settings;

using galrarix.Debug;
using galrarix.Connection;
using galrarix.SellarenlisedQuery.Table;
using galrarix.Library;
using galrarix.Eval;
using galrarix.Query;
using galrarix.Query.Data;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Schema.Table;
using galrarix.SellarenlisedQuery.DataModel;
using galrarix.Query.Library;
using galrarix.Server;
using galrarix.Server.ProductSettings;
using galrarix.Types;
using galrarix.Schema.Hierarchy;
using Hierarchy = galrarix.Schema.Hierarchy;

namespace galrarix.SellarenlisedQuery.Database {
	/// <summary>
	/// Serialized with XmlSerializer, which writes only the public fields here (the XmlAttribute
	/// ones as attributes, the rest as elements) and skips the internal, private and XmlIgnore
	/// members. So a deserialized or cloned instance has no core, connection, settings, library,
	/// cached database name or PostgreSQL flag until Sync is called.
	/// </summary>
	[Serializable]
	[XmlType(Namespace="MQ.Database", TypeName="Item")]
	public class Item : IComparable<Item> {
		/// <summary>
		/// Owning core, used for product lookup, gateway access and user sessions; set by the Core
		/// constructor or Sync and null after deserialization.
		/// </summary>
		internal Core _core;
		/// <summary>
		/// Primary connection details of the MQSYSDM product, or of the system product when that
		/// code is missing; the table operations build a fresh ItemInstance from it and close it in
		/// a finally block.
		/// </summary>
		internal galrarix.Connection.ItemDetails _conDetails;
		/// <summary>
		/// A fresh GUID per constructed instance; XmlSerializer overwrites it from the ID
		/// attribute, and DatabaseNameGet derives the default database name from it.
		/// </summary>
		[XmlAttribute] public Guid ID = System.Guid.NewGuid();
		[XmlAttribute] public string code = "";
        [XmlAttribute] public bool enabled = true;
        [XmlAttribute] public bool visible = true;
		[XmlAttribute] public string title = "";
		[XmlAttribute] public string description = "";
        public string comments = "";
        public string author = "";
        public string history = "";
        public string orginalCode = "";
        public galrarix.Schema.Version version = new galrarix.Schema.Version();
        /// <summary>
        /// Table metadata list; TableLoadAll fills it from the stored Meta settings only while it
        /// is empty, TableDrop removes entries and TableLoadMissing replaces changed ones by ID.
        /// </summary>
        public galrarix.SellarenlisedQuery.Table.List tables = new galrarix.SellarenlisedQuery.Table.List();
        /// <summary>
        /// Folder tree for tables; DatabaseResyncCoreMemory copies it into the product table
        /// hierarchy when asked to, and TableDrop strips a dropped table's nodes from it.
        /// </summary>
        public galrarix.Schema.Hierarchy.List tableFolders = new galrarix.Schema.Hierarchy.List();
        /// <summary>
        /// Cached database name, empty until DatabaseNameSet or DatabaseNameGet fills it; several
        /// methods pass it straight to DatabaseSet without going through DatabaseNameGet.
        /// </summary>
        internal string _dbName = "";
        /// <summary>
        /// Not serialized; _TableCreateOrSync and TableLoadAll read it to choose PostgreSQL table
        /// naming, while other methods test IsPostgreSQL on the live connection instead.
        /// </summary>
        private bool _isPostgreSQL;
        public double dbSizeDataMb = 0;
        public double dbSizeLogMb = 0;
        public double dbSizeOtherMb = 0;
        /// <summary>
        /// Runtime flags kept out of the XML; nothing in this class reads or sets them.
        /// </summary>
        [XmlIgnore] public bool changed = false;
        [XmlIgnore] public bool isNew = false;
		/// <summary>
		/// Settings store addressed by DatabaseKey and TableKey strings; holds the LastModified
		/// stamp and every table's Meta XML, refresh timings and row counts.
		/// </summary>
		[XmlIgnore] public galrarix.SellarenlisedQuery.Settings.Main settings;
        [XmlIgnore] public Library library;
        /// <summary>
        /// Last LastModified value seen; year 1901 is the not-yet-read marker that makes
        /// DatabaseModifiedDetected prime it and report no change.
        /// </summary>
        private DateTime _databaseModifiedDateTimeLast = new DateTime(1901, 1, 1);
        /// <summary>
        /// Lock object guarding the poll window check in DatabaseModifiedDetected.
        /// </summary>
        private object _databaseModifiedDateLock = "";
        /// <summary>
        /// Earliest local time at which DatabaseModifiedDetected reads the settings again; pushed
        /// 20 seconds ahead whenever the stamp is read there or written.
        /// </summary>
        private DateTime _databaseModifiedDateNextWindow = new DateTime(1901, 1, 1);

        /// <summary>
        /// Parameterless constructor required by XmlSerializer; it leaves the instance unwired
        /// until Sync.
        /// </summary>
        public Item() {
		}

		/// <summary>
		/// Wires the instance to a core the same way Sync does, without the table list repair and
		/// the modified-stamp read.
		/// </summary>
		public Item(Core core) {
			_core = core;
			galrarix.Schema.Product.Item pi;
			// Falls back to the system product when no product has code MQSYSDM, so the connection
			// comes from one of the two.
			if (!_core.product.FindCode("MQSYSDM", out pi)) {
				pi = _core.product.GetSystem();
			}
			_conDetails = pi.connection.GetPrimaryConnection(pi.connectionTemplate);
			settings = new galrarix.SellarenlisedQuery.Settings.Main(_core, this);
            library = new Library(_core, this);
        }

		/// <summary>
		/// Lightweight constructor that sets only code and description; with no core, settings or
		/// connection, only the plain data members are usable.
		/// </summary>
		public Item(string code, string description) {
			this.code = code;
			this.description = description;
		}

		/// <summary>
		/// Orders by code ignoring case through ToLower, so "sales" and "Sales" compare equal; a
		/// null other throws NullReferenceException.
		/// </summary>
		public int CompareTo(Item other) {
			return this.code.ToLower().CompareTo(other.code.ToLower());
		}

		/// <summary>
		/// Re-attaches a deserialized or cloned instance to a core: rebuilds connection details,
		/// settings and library, repairs a missing table list, then seeds the modified stamp.
		/// </summary>
		public void Sync(Core core, bool createNewDbMode) {
            _core = core;
			galrarix.Schema.Product.Item pi;
			if (!_core.product.FindCode("MQSYSDM", out pi)) {
				pi = _core.product.GetSystem();
			}
			_conDetails = pi.connection.GetPrimaryConnection(pi.connectionTemplate);
			settings = new galrarix.SellarenlisedQuery.Settings.Main(_core, this);
			library = new galrarix.SellarenlisedQuery.Library(_core, this);
            // Guards against a null table list or item list before anything iterates tables.items.
            if (tables == null) tables = new galrarix.SellarenlisedQuery.Table.List();
            if (tables.items == null) tables.items = new List<galrarix.SellarenlisedQuery.Table.Item>();
            // A new database has no LastModified setting yet, so the current UTC time is taken;
            // otherwise the stored stamp is read so the first poll compares against it.
            if (createNewDbMode) {
				_databaseModifiedDateTimeLast = DateTime.UtcNow;
			}else{
				_databaseModifiedDateTimeLast = DatabaseModfiedGet();
			}
		}

		/// <summary>
		/// Deep copy by round-tripping through XML; the copy carries only serialized members and
		/// needs Sync before any database work.
		/// </summary>
		public galrarix.SellarenlisedQuery.Database.Item Clone() {
			string xml = SerializeStringWrite();
			return SerializeStringRead(xml);
		}

		/// <summary>
		/// Stores the name and pushes it into the connection details when they exist, so later
		/// CreateInstance calls target that database.
		/// </summary>
		public void DatabaseNameSet(string dbName) {
			_dbName = dbName;
			if (_conDetails != null) {
                _conDetails.DatabaseSet(dbName);
            }
		}

		/// <summary>
		/// Lazily builds a default name from the ID without hyphens and caches it: ID
		/// 0f8fad5b-d9cb-469f-a165-70867728950e gives SLMQ_0f8fad5bd9cb469fa16570867728950e. Unlike
		/// DatabaseNameSet it does not update the connection details.
		/// </summary>
		public string DatabaseNameGet() {
			if (_dbName.Length > 0) return _dbName;
			_dbName = "SLMQ_" + ID.ToString().Replace("-","");
				return _dbName;
		}

		public bool IsPostgreSQL() {
			return _isPostgreSQL;
		}

		public void IsPostgreSQLSet(bool state) {
			_isPostgreSQL = state;
		}


		/// <summary>
		/// Polls the stored LastModified stamp, throttled by the window field, and reports whether
		/// it differs from the last value seen. It returns false inside the window, on the first
		/// read, on an equal stamp or on any exception. A detected difference is not cached here,
		/// so later calls past the window keep returning true until DatabaseModfiedSet or
		/// TableLoadMissing updates the cached stamp.
		/// </summary>
		public bool DatabaseModifiedDetected(bool refreshPending) {
			bool retv;
			try {
				lock (_databaseModifiedDateLock) {
					if (refreshPending == true) {
						// With a refresh pending the window is shortened by 10 seconds: after a
						// read at 12:00:00 the window ends at 12:00:20, so a call at 12:00:15
						// proceeds when refreshPending is true (test time 12:00:10) but returns
						// false otherwise.
						DateTime testDate = _databaseModifiedDateNextWindow.AddSeconds(-10);
						if (testDate.CompareTo(DateTime.Now) >= 0) return false;
					} else {
						if (_databaseModifiedDateNextWindow.CompareTo(DateTime.Now) >= 0) return false;
					}
					// The window moves forward before the settings read, which happens outside the
					// lock, so concurrent callers that take the lock next see the new window and
					// return false instead of reading too.
					_databaseModifiedDateNextWindow=DateTime.Now.AddSeconds(20);
				}
				// First poll after construction without Sync: it only primes the cached stamp.
				if (_databaseModifiedDateTimeLast.Year == 1901) {
					_databaseModifiedDateTimeLast = DatabaseModfiedGet();
					return false;
				}
				DateTime dbMod = DatabaseModfiedGet();
				if (_databaseModifiedDateTimeLast.CompareTo(dbMod) == 0) {
					_databaseModifiedDateTimeLast = dbMod;
					return false;
				}
				// The stamps differ, so a writer changed the database after the cached value was
				// taken.
				retv = true;
			}catch{
				retv = false;
			}
			return retv;
		}

		/// <summary>
		/// Records a local change: caches the new UTC stamp, pushes the poll window 20 seconds out
		/// so this instance does not re-read it at once, and writes it to the LastModified database
		/// setting for other instances to detect.
		/// </summary>
		public void DatabaseModfiedSet() {
			DateTime nt = DateTime.UtcNow;
			_databaseModifiedDateTimeLast = nt;
			_databaseModifiedDateNextWindow=System.DateTime.Now.AddSeconds(20);
			settings.Update(settings.DatabaseKey("LastModified"), nt);
		}

		/// <summary>
		/// Returns the stored LastModified stamp, or the cached value when the lookup or conversion
		/// throws.
		/// </summary>
		public System.DateTime DatabaseModfiedGet() {
			DateTime ds;
			try {
				// A missing setting yields the current UTC time as the default, which will differ
				// from the cached stamp and so reads as a change when polled.
				ds = settings.Find(settings.DatabaseKey("LastModified"), DateTime.UtcNow);
				return galrarix.Library.Data.ValDateTime(ds);
			}catch{
				return _databaseModifiedDateTimeLast;
			}
		}

		/// <summary>
		/// Product code of this database's data model: "MQ" plus the groomed code, with a doubled
		/// prefix collapsed. For a code that grooming leaves as is, "Sales" gives "MQSales" and
		/// "MQSales" gives "MQMQSales", then "MQSales". Replace acts on every "MQMQ" in the string,
		/// not just the leading one.
		/// </summary>
		public string DatabaseDataModelCodeGet() {
			string s = "MQ" + galrarix.Library.Strings.CodeGroomForInvalidChars(code);
			if (s.StartsWith("MQMQ")) {
				s = s.Replace("MQMQ", "MQ");
			}
			return s;
		}

		/// <summary>
		/// Looks up the stored Meta XML for the target and the source table IDs and fails with a
		/// message when either is missing. The script it then runs deletes every row of the target
		/// table inside the MQ database before switching back to master.
		/// </summary>
		public bool TableDataClone(Guid userSessionID, Guid mqTableId, Guid mqTableIdSourceId, out string errorMessage) {
			ItemInstance conn = null;
			errorMessage = "";
            bool retv = true;
            string buff = "";
			try {
				conn = _conDetails.CreateInstance();
				Access.Open(conn);
				string xml = settings.Find(settings.TableKey(mqTableId, "Meta"), "");
				if (xml == null || xml.Length == 0) {
					errorMessage = "Cannot clone data in Sellarenlised Query Table Id as was not found Id:" + mqTableId.ToString();
					return false;
				}
				galrarix.SellarenlisedQuery.Table.Item tableMeta = new galrarix.SellarenlisedQuery.Table.Item();
				tableMeta = tableMeta.SerializeStringRead(xml);
				xml = settings.Find(settings.TableKey(mqTableIdSourceId, "Meta"), "");
				if (xml == null || xml.Length == 0) {
					errorMessage = "Cannot clone data in Sellarenlised Query Table Id as was not found source Id:" + mqTableIdSourceId.ToString();
					return false;
				}
                galrarix.SellarenlisedQuery.Table.Item tableMetaSource = new galrarix.SellarenlisedQuery.Table.Item();
                tableMetaSource.SerializeStringRead(xml);
                // SQL Server form: USE switches into the MQ database for the delete and back to
                // master afterwards, with GO marking batch ends.
                buff = "USE " + library.SqlDatabaseNameGet(true) + "\r\n";
                buff += "delete from " + library.SqlTableNameFullGet(tableMeta) + "\r\n";
                buff += "GO\r\n";
                buff += "USE MASTER\r\n";
                buff += "GO\r\n";
                try {
                    library.SqlScriptExecute(conn, buff, false);
                    return retv;
                } catch (Exception e) {
                    // A script failure alone returns false with the database error text; the outer
                    // catch handles lookup and connection errors and prefixes the table IDs.
                    errorMessage = e.Message;
                    retv = false;
                }
                return retv;
			}catch (Exception e) {
				errorMessage = "Cannot clone data from Table Id " + mqTableIdSourceId.ToString() + "Sellarenlised Query to Table Id '" + mqTableId.ToString()  + "'.\r\n" + e.Message + "\r\n" + errorMessage;
				return false;
			}finally {
				Access.ConnectionClose(conn);
			}
		}

		/// <summary>
		/// Parses tag-style options out of the options string, applies them to a fresh copy of the
		/// stored Meta XML and writes it back through TableDetailsUpdate. The first failed check
		/// returns false before anything is saved. Example:
		/// "&lt;_Lock_/&gt;&lt;_FilterParams:Region=North_/&gt;" disables refresh and stores
		/// filterParams "Region=North".
		/// </summary>
		public bool TableOptionsSet(Guid userSessionID, Guid mqTableId, string options, out string errorMessage) {
			errorMessage = "";
			bool retv = true;
			try {
				string xml = settings.Find(settings.TableKey(mqTableId, "Meta"), "");
				if (xml == null || xml.Length == 0) {
					errorMessage = "Cannot set options in Sellarenlised Query Table Id as was not found Id:" + mqTableId.ToString();
					return false;
				}
				galrarix.SellarenlisedQuery.Table.Item tableMeta = new galrarix.SellarenlisedQuery.Table.Item();
				tableMeta = tableMeta.SerializeStringRead(xml);
                // Both tags may appear; Lock is tested second, so it wins and refresh ends up
                // disabled.
                if (options.Contains("<_Unlock_/>")) {
                    tableMeta.refresh.enabled = true;
                }
				if (options.Contains("<_Lock_/>")) {
					tableMeta.refresh.enabled = false;
				}
                // An update offset needs an update mode already set on the data model; otherwise
                // the whole call fails.
                if (options.Contains("<_UpdateOffset:")) {
                    if (tableMeta.dataModel.updateMode.Trim().Length == 0) {
                        errorMessage = "Cannot set delta offset option in Sellarenlised Query because no Deleta mode has been set. " + tableMeta.code;
                        return false;
                    }
                    string blockOuter;
                    string blockValue;
                    // FindBlock is given the start tag and the "_/>" end marker; only when it
                    // reports a match is the block value trimmed and stored, otherwise the
                    // previous offset stays.
                    if (galrarix.Library.Strings.FindBlock("<_UpdateOffset:", "_/>", ref options, out blockOuter, out blockValue)) {
                        tableMeta.dataModel.updateOffset = blockValue.Trim();
                    }
				}
				// Filter, delete and output override are cleared on each call that gets this far,
				// so leaving out a tag removes that setting instead of keeping the old one.
				tableMeta.dataModel.filterParams = "";
                tableMeta.dataModel.deleteParams = "";
                tableMeta.dataModel.outputOverride = "";
                if (options.Contains("<_FilterParams:")) {
					string blockOuter;
					string blockValue;
					if (galrarix.Library.Strings.FindBlock("<_FilterParams:", "_/>", ref options, out blockOuter, out blockValue)) {
						// A filter must have the form Name=value, and it is refused while
						// temporary-table loading or block loading is set in the refresh options.
						if (blockValue.Contains("=")) {
							if (tableMeta.refresh.useTempTable == true) {
                                errorMessage = "Filter parameters cannot be applied to Sellarenlised Query '" + tableMeta.code + "' while Temporay Tables are enabled. Uncheck 'Use Temporary Table during update' on the Options tab and try again.";
                                return false;
                            }
							if (tableMeta.refresh.blockFiltertName.Length > 0) {
								errorMessage = "Filter parameters cannot be applied to Sellarenlised Query '" + tableMeta.code + "' while Block Load is enabled. Uncheck 'Block Load' on the Options tab and try again.";
								return false;
							}
							tableMeta.dataModel.filterParams = blockValue.Trim();
                        } else {
							errorMessage = "Invalid filter parameters applied to Sellarenlised Query '" + tableMeta.code + "', missing '=' " + blockValue + " Valid format is FilterName=value";
							return false;
						}
					}
				}
                if (options.Contains("<_DeleteParams:")) {
                    string blockOuter;
                    string blockValue;
                    if (galrarix.Library.Strings.FindBlock("<_DeleteParams:", "_/>", ref options, out blockOuter, out blockValue)) {
                        // Deletion criteria pass if they hold any of '=', '<' or '>', so
                        // "Amount>=1000" and "Code=A..B" are accepted; the same temporary-table
                        // and block-load restrictions apply.
                        if (blockValue.Contains("=") || blockValue.Contains("<") || blockValue.Contains(">")) {
                            if (tableMeta.refresh.useTempTable == true) {
                                errorMessage = "Deletion Criteria cannot be applied to Sellarenlised Query '" + tableMeta.code + "' while Temporay Tables are enabled. Uncheck 'Use Temporary Table during update' on the Options tab and try again.";
                                return false;
                            }
                            if (tableMeta.refresh.blockFiltertName.Length > 0) {
                                errorMessage = "Deletion Criteria cannot be applied to Sellarenlised Query '" + tableMeta.code + "' while Block Load is enabled. Uncheck 'Block Load' on the Options tab and try again.";
                                return false;
                            }
                            tableMeta.dataModel.deleteParams = blockValue.Trim();
                        } else {
                            errorMessage = "Invalid Deletion Criteria applied to Sellarenlised Query '" + tableMeta.code + "', missing operators =, >, >=, <, <= or <>\r\n" + blockValue + "\r\nValid format is FieldCode=value or FieldCode=A..B or FieldCode>=1000 etc";
                            return false;
                        }
                    }
                }
                // An output override only needs an '='; it has no refresh-mode restrictions.
                if (options.Contains("<_OutputOverride:")) {
                    string blockOuter;
                    string blockValue;
                    if (galrarix.Library.Strings.FindBlock("<_OutputOverride:", "_/>", ref options, out blockOuter, out blockValue)) {
                        if (blockValue.Contains("=")) {
                            tableMeta.dataModel.outputOverride = blockValue.Trim();
                        } else {
                            errorMessage = "Invalid Output Override criteria applied to Sellarenlised Query '" + tableMeta.code + "', missing = \r\n" + blockValue + "\r\nValid format is OutputName=value or OutputName=MAX() etc";
                            return false;
                        }
                    }
                }
                // doCreated false keeps the stored Created stamp; this call also recounts rows and
                // updates the table's LastModified key.
                TableDetailsUpdate(tableMeta, false);
				return retv;
			}catch (Exception e) {
				errorMessage = "Cannot set options in Sellarenlised Query Table Id '" + mqTableId.ToString()  + "'.\r\n" + e.Message + "\r\n" + errorMessage;
				return false;
			}
		}

		/// <summary>
		/// Empties the SQL table and records it as a refresh run: START history before the delete,
		/// updated details and END history after. A script error comes back in errorMessage but the
		/// details are still written; failures elsewhere log an ERR history row.
		/// </summary>
		public bool TableDataCleardown(Guid userSessionID, Guid mqTableId, out string errorMessage) {
			ItemInstance conn = null;
			galrarix.SellarenlisedQuery.Table.Item tableMeta = null;
			errorMessage = "";
			bool retv = true;
			string buff = "";
			try {
				conn = _conDetails.CreateInstance();
				// On PostgreSQL the instance must target the MQ database before opening, since the
				// script below has no USE statement.
				if (conn.IsPostgreSQL) conn.DatabaseSet(_dbName);
				Access.Open(conn);
				string xml = settings.Find(settings.TableKey(mqTableId, "Meta"), "");
				if (xml == null || xml.Length == 0) {
					errorMessage = "Cannot cleardown data in Sellarenlised Query Table Id as was not found Id:" + mqTableId.ToString();
					return false;
				}
				tableMeta = new galrarix.SellarenlisedQuery.Table.Item();
				tableMeta = tableMeta.SerializeStringRead(xml);
				// Start and finish share one stamp here; TableDetailsRefreshFinished resets the
				// finish time later, so the recorded duration covers the delete.
				tableMeta.refresh.timeStarted = System.DateTime.UtcNow;
				tableMeta.refresh.timeFinished = tableMeta.refresh.timeStarted;
				TableDetailsRefreshStarted(tableMeta);
				// PostgreSQL connects straight to the MQ database (no USE), as TableDrop does.
				if (conn.IsPostgreSQL) {
					buff = "delete from " + library.SqlTableNameFullGet(tableMeta) + "\r\n";
				}else{
                buff = "USE " + library.SqlDatabaseNameGet(true) + "\r\n";
                buff += "delete from " + library.SqlTableNameFullGet(tableMeta) + "\r\n";
                buff += "GO\r\n";
                buff += "USE MASTER\r\n";
                buff += "GO\r\n";
				}
                try {
                    library.SqlScriptExecute(conn, buff, false);
                } catch (Exception e) {
                    errorMessage = e.Message;
                    retv = false;
                }
                // TableDetailsUpdate recounts rows and overwrites this 0 with the live count, or
                // with -1 when the count query fails.
                tableMeta.refresh.rowCount=0;
                TableDetailsUpdate(tableMeta, false);
				TableDetailsRefreshFinished(tableMeta, "");
				return retv;
			}catch (Exception e) {
				errorMessage = "Cannot cleardown data in Sellarenlised Query Table Id '" + mqTableId.ToString() + "'.\r\n" + e.Message + "\r\n" + errorMessage;
				// tableMeta is still null when the failure came before the Meta was parsed;
				// TableDetailsRefreshHistory catches its own exceptions, so that case writes no
				// history row.
				TableDetailsRefreshHistory(tableMeta, "ERR", errorMessage, 0, 0);
				return false;
			}finally {
				Access.ConnectionClose(conn);
			}
		}

		/// <summary>
		/// Gives the MQ database's free space back to the server with the statement its type
		/// takes: DBCC SHRINKDATABASE on SQL Server, VACUUM FULL inside the database on PostgreSQL.
		/// </summary>
		public bool DatabaseShrink(out string errorMessage) {
			ItemInstance conn = null;
			errorMessage = "";
			try {
				conn = _conDetails.CreateInstance();
				// DatabaseSet before Open points the instance at the MQ database on either server
				// type.
				conn.DatabaseSet(_dbName);
				Access.Open(conn);
				library.SqlScriptExecute(conn, conn.IsPostgreSQL ? "VACUUM FULL" : "DBCC SHRINKDATABASE (" + library.SqlDatabaseNameGet(true) + ")", false);
				return true;
			}catch (Exception e) {
				errorMessage = "Cannot shrink Sellarenlised Query Database '" + code + "'.\r\n" + e.Message;
				return false;
			}finally {
				Access.ConnectionClose(conn);
			}
		}

		/// <summary>
		/// Drops a table's SQL table and removes its stored settings, its list entry, its folder
		/// nodes and the in-memory product table, then stamps the database as modified. A failed
		/// DROP is reported in errorMessage and makes the result false, but the clean-up still
		/// runs.
		/// </summary>
		public bool TableDrop(Guid userSessionID,  Guid mqTableId, out string errorMessage) {
			ItemInstance conn = null;
			errorMessage = "";
			bool retv = true;
			string buff = "";
			try {
				conn = _conDetails.CreateInstance();
				conn.DatabaseSet(_dbName);
				Access.Open(conn);
				string xml = settings.Find(settings.TableKey(mqTableId, "Meta"), "");
				if (xml == null || xml.Length == 0) {
					errorMessage = "Cannot delete Sellarenlised Query Table Id as was not found Id:" + mqTableId.ToString();
					return false;
				}
				galrarix.SellarenlisedQuery.Table.Item tableMeta = new galrarix.SellarenlisedQuery.Table.Item();
				tableMeta = tableMeta.SerializeStringRead(xml);
				// PostgreSQL is already connected to the MQ database (set above) and gets a bare
				// DROP; SQL Server wraps it in USE statements.
				if (conn.IsPostgreSQL) {
					buff = "DROP TABLE " + library.SqlTableNameFullGet(tableMeta) + "\r\n";
				}else{
					buff = "USE " + library.SqlDatabaseNameGet(true) + "\r\n";
					buff += "DROP TABLE " + library.SqlTableNameFullGet(tableMeta) + "\r\n";
					buff += "GO\r\n";
					buff += "USE MASTER\r\n";
					buff += "GO\r\n";
				}
				try{
					library.SqlScriptExecute(conn, buff, false);
				}catch (Exception e) {
					errorMessage = e.Message;
					retv = false;
				}
				// Settings removal uses the "%" form of the table key with the flag set, and runs
				// whatever the DROP result was.
				settings.Remove(settings.TableKey(tableMeta, "%"), true);
				tables.Remove(tableMeta);
                if (tableFolders != null) {
                    try {
                        // When folder nodes were removed, a fresh library writes the updated
                        // database details; the product table is removed from memory either way,
                        // and any exception in this block is swallowed.
                        if (tableFolders.RemoveAllObjectsWith(tableMeta.ID) == true) {
                            galrarix.SellarenlisedQuery.Library lib = new galrarix.SellarenlisedQuery.Library(_core, this);
                            lib.SqlDatabaseUpdateDetails(false);
                        }
                        string resyncError;
                        // Resync errors are appended to the message but do not change retv, so the
                        // call can return true with a non-empty errorMessage.
                        TableResyncCoreMemory(tableMeta, true, out resyncError);
						if (resyncError.Length > 0) {
							errorMessage = errorMessage = errorMessage + "\n" + resyncError;
						}
                    }catch{
					}
                }
                // Stamps LastModified so other instances notice the drop.
                DatabaseModfiedSet();
                return retv;
			}catch (Exception e) {
				errorMessage = "Cannot delete Sellarenlised Query Table Id '" + mqTableId.ToString() + "'.\r\n" + e.Message + "\r\n" + errorMessage;
				return false;
			}finally {
				Access.ConnectionClose(conn);
			}
		}

		/// <summary>
		/// Builds the schema field for result column colIndex: finds the visible seed output whose
		/// unique code matches the column, derives a code and SQL name, copies caption and data
		/// type, sizes strings from the source field and the loaded rows, and sets output behaviour
		/// for numbers. ordinal becomes the field's stored ordinal.
		/// </summary>
		public Schema.Field.Item FieldCreate(galrarix.Query.Command.Item qi,  galrarix.Query.Data.Results rs, int colIndex, int ordinal) {
			galrarix.Query.Data.ColumnItem ci = rs.column.items[colIndex];
			galrarix.Query.Command.OutputItem oi = null;
			// Hidden outputs are skipped, so a column matches only a visible output; with no match
			// oi stays null and the source-field and expression checks below are bypassed.
			foreach (galrarix.Query.Command.OutputItem oi2 in qi.output.items) {
				if (oi2.hidden == false && galrarix.Query.Library.Output.GetUniqueCode(oi2, qi.output, true).Equals(ci.uniqueCode)) {
					oi = oi2;
					break;
				}
			}
			Schema.Field.Item fiOrginal = null;
			// The source schema field is known only when the matched output refers to an object
			// field; it then feeds the SQL type choice and the string length.
			if (oi != null && oi.details != null && oi.details is galrarix.Query.Command.Objects.ItemDetails) {
				fiOrginal = ((galrarix.Query.Command.Objects.ItemDetails)oi.details).field;
			}
			galrarix.Schema.Field.Item fi = new galrarix.Schema.Field.Item();
			fi.category = galrarix.Schema.Field.Category.Field;
			// The field code comes from the column's unique code: '/' turns into '_', a code
			// starting with '_' is cut with MidZ from offset 1, then CodeGroomForInvalidChars
			// runs.
			fi.code = ci.uniqueCode.Replace("/", "_");
			if (fi.code.StartsWith("_")) {
				fi.code = galrarix.Library.Strings.MidZ(fi.code, 1, fi.code.Length);
			}
			fi.code = galrarix.Library.Strings.CodeGroomForInvalidChars(fi.code);
			// A code starting with "Sort" and longer than four characters is cut from offset 4
			// only when the matching output has a non-empty expression.
			if (fi.code.StartsWith("Sort") && fi.code.Length > 4) {
				if (oi != null && oi.expression != null && oi.expression.buffer.Length > 0) {
					fi.code = galrarix.Library.Strings.MidZ(fi.code, 4, fi.code.Length);
				}
			}
			// Double-quoted identifier built from the code; web page table columns replace it
			// below.
			fi.sql.name = "\"" + fi.code + "\"";
			fi.description.xntext = ci.CaptionGroom();
            // Columns from the System product's WebPageTable take their description and SQL name
            // from the caption instead: "::" becomes ": " before conversion, and " :" is tidied to
            // ": " afterwards.
            if (qi.productCode.Equals("System") && qi.tableCode.Equals("WebPageTable")== true) {
                string hd = galrarix.Library.Strings.TranformObjectNameIntoDescription(ci.caption.Replace("::", ": "), (string[])null);
                fi.description.xntext = hd.Replace(" :", ": ");
                bool isSame = false;
                string cdNew = galrarix.Library.Strings.CodeGroomForInvalidChars(fi.description.xntext);
                // Searches for a SQL name that no other column uses as its unique code, ignoring
                // case: the groomed description first, then that name with _2 up to _49 appended.
                // If the groomed name X is another column's unique code, X_2 is tried next; when
                // all 49 attempts collide the last one tried is kept.
                for (int i = 1; i < 50; i++) {
                    cdNew = galrarix.Library.Strings.CodeGroomForInvalidChars(fi.description.xntext);
                    isSame = false;
                    if (i > 1) {
                        cdNew = cdNew + "_" + i.ToString();
                    }
                    for (int n = 0; n < rs.column.items.Count; n++) {
                        if (n == colIndex) continue;
                        if (rs.column.items[n].uniqueCode.Equals(cdNew, StringComparison.OrdinalIgnoreCase) == true) {
                            isSame = true;
                            break;
                        }
                    }
                    if (isSame == false) break;
                }
                fi.sql.name = "\"" + cdNew + "\"";
            }
            // Comment tags record the seed column's unique code and its index, tying the field
            // back to its seed column.
            fi.comment = "<SeedOutputUniqueCode:" + ci.uniqueCode + "/>";
			fi.comment += "<SeedQutputMapIndex:" + colIndex.ToString() + "/>";
			fi.sql.orginal.name = ci.uniqueCode;
			fi.dataType = ci.dataType;
			library.SqlDataTypeSet(fi, fiOrginal);
			// String length starts from the source field's length, defaults to 20 when unset and
			// drops to 100 when over 200, then fits the length SqlVarcharLengthFromDatasetGet
			// reports for the loaded rows. A larger data length always wins; a smaller one wins
			// only when the gap exceeds 22. Examples: 100 with data 30 becomes 30, 40 with data 25
			// stays 40, 100 with data 120 becomes 120.
			if (fi.dataType == galrarix.Schema.Field.CalDataType.String) {
				if (fiOrginal != null) {
					fi.sql.length = fiOrginal.sql.length;
				}
				if (fi.sql.length <= 0) {
					fi.sql.length = 20;
				}
				if (fi.sql.length > 200) {
					fi.sql.length = 100;
				}
				int newCharLen = library.SqlVarcharLengthFromDatasetGet(rs, colIndex);
				if (newCharLen > fi.sql.length) {
					fi.sql.length = newCharLen;
				}else if (fi.sql.length - newCharLen > 22 && newCharLen > 0) {
					fi.sql.length = newCharLen;
				}
			}
			if (fi.dataTypeBase == Schema.Field.CalDataTypeBase.Number) {
                // Numeric fields whose description is "id" or ends in " Id" or "_Id" (any case)
                // become integers with no output total; the original SQL type is forced to int
                // unless it is already int, bigint, smallint or tinyint.
                if (fi.description.xntext.Equals("id", StringComparison.OrdinalIgnoreCase) || fi.description.xntext.EndsWith(" Id", StringComparison.OrdinalIgnoreCase) || fi.description.xntext.EndsWith("_Id", StringComparison.OrdinalIgnoreCase)) {
					fi.behaviour.output.mode = galrarix.Schema.Field.OutputMode.None;
					fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
					fi.dataType = galrarix.Schema.Field.CalDataType.Integer;
					if (!(fi.sql.orginal.dataType.Equals("int", StringComparison.OrdinalIgnoreCase) || fi.sql.orginal.dataType.Equals("bigint", StringComparison.OrdinalIgnoreCase) || fi.sql.orginal.dataType.Equals("smallint", StringComparison.OrdinalIgnoreCase) || fi.sql.orginal.dataType.Equals("tinyint", StringComparison.OrdinalIgnoreCase))) {
						fi.sql.orginal.dataType = "int";
					}
				} else if (fi.description.xntext.ToLower().Contains("percent") || fi.description.xntext.ToLower().Contains("%")) {
					fi.behaviour.output.mode = galrarix.Schema.Field.OutputMode.None;
				} else if (ci.showTotal == galrarix.Schema.Field.OutputShowTotal.@true) {
					fi.behaviour.output.mode = galrarix.Schema.Field.OutputMode.Sum;
				}
			}
			// Every seed field is nullable, unlike the identity field _TableCreateOrSync adds.
			fi.sql.isNullable = true;
			fi.sql.orginal.ordinal = (short)ordinal;
			return fi;
		}

		/// <summary>
		/// Carries identity and types from the previous table version into a freshly created field
		/// with the same code (case-insensitive). When data type and SQL type match, the old field
		/// object itself is returned with only the new ordinal and seed comment tags copied in,
		/// keeping its earlier settings. When they differ, the new field keeps its settings but
		/// takes the old types, length, scale and original type. With no match, fi comes back
		/// unchanged.
		/// </summary>
		public galrarix.Schema.Field.Item FieldMerge(galrarix.SellarenlisedQuery.Table.Item oldMetadataTableItem, galrarix.Schema.Field.Item fi) {
			foreach (galrarix.Schema.Field.Item fi2 in oldMetadataTableItem.dataModel.tableItem.field.items) {
				if (fi.code.Equals(fi2.code, StringComparison.OrdinalIgnoreCase)) {
					fi.ID = fi2.ID;
					// validate data type match source
					if (fi.dataType == fi2.dataType && fi.sql.dataType == fi2.sql.dataType) {
						short ords = fi.sql.orginal.ordinal;
						string cmts = fi.comment;
						fi = fi2;
						fi.sql.orginal.ordinal = ords;
						fi.comment = cmts;
						return fi;
					}
					fi.dataType = fi2.dataType;
					fi.sql.dataType = fi2.sql.dataType;
					fi.sql.length = fi2.sql.length;
					fi.sql.scale = fi2.sql.scale;
					fi.sql.orginal.dataType = fi2.sql.orginal.dataType;
					return fi;
				}
			}
			return fi;
		}

        /// <summary>
        /// Checks whether the MQ database on SQL Server has a memory-optimized filegroup. Returns
        /// false with no message on PostgreSQL, false with setup steps when the query finds no such
        /// filegroup, and true when the filegroup exists or when the check throws.
        /// </summary>
        public bool InMemorySetupOK(out string errorMessage) {
            errorMessage = "";
            galrarix.Connection.ItemInstance conn=null;
            try {
                conn = _conDetails.CreateInstance();
                if (conn.IsPostgreSQL) {
                    return false;
                }
                Access.Open(conn);
                // Queries sys.filegroups of the named database through three-part naming, so the
                // connection need not be in that database.
                string cmd = "SELECT fg.name AS FileGroupName, fg.type_desc AS FileGroupType FROM [" + _dbName + "].sys.filegroups fg WHERE upper(fg.type_desc) like 'MEMORY_OPTIMIZED_DATA%'";
                string tret = library.SqlDatabaseGetSelectStringResult(conn, cmd);
                if (string.IsNullOrEmpty(tret) == true) {
                    errorMessage = "In Memory Tables requires the MQ Database [" + _dbName + "] to be setup correctly.";
                    errorMessage +="\r\n\r\n";
                    errorMessage += "To enable a SQL Server database for memory-optimized tables using SQL Server Management Studio (SSMS), follow these steps:";
                    errorMessage += "\r\n\r\n";
                    errorMessage += "1) Open SSMS and connect to your SQL Server instance.";
                    errorMessage += "\r\n";
                    errorMessage += "2) Right-click on the database and select Properties (requires version 2014 or higher).";
                    errorMessage += "\r\n";
                    errorMessage += "3) Under the Filegroups tab, add a memory-optimized filegroup by clicking Add Filegroup in the MEMORY_OPTIMIZED_DATA section.";
                    errorMessage += "\r\n";
                    errorMessage += "4) Under the Files tab , add a file by clicking Add, specify the Logical Name and set the File Type to FILESTREAM Data.";
                    errorMessage += "5) Click OK to save the changes.";
                    errorMessage += "\r\n";
                    errorMessage += "6) Ensure your Table has good indexes to improve report query times and the server has enough memory.";
                    errorMessage += "\r\n";
                    return false;
                }
            }catch{
            }finally{
                Access.ConnectionClose(conn);
            }
            return true;
        }

		/// <summary>
		/// Create path: no new seed is passed, so the table is built from its own seed query.
		/// </summary>
		public bool TableCreate(Guid userSessionID, galrarix.SellarenlisedQuery.Table.Item mqTableItem, out string errorMessage) {
			return _TableCreateOrSync(userSessionID, mqTableItem, null, out errorMessage);
		}

		public bool TableSync(Guid userSessionID, galrarix.SellarenlisedQuery.Table.Item mqTableItem, galrarix.Query.Command.Item newSeedQueryItem, out string errorMessage) {
			// output is new mqTableItem.dataModel.tableItem schema
			return _TableCreateOrSync(userSessionID, mqTableItem, newSeedQueryItem, out errorMessage);
		}

		/// <summary>
		/// Shared create and sync path; sync mode (a new seed given) keeps a clone of the old
		/// metadata and merges old fields into the new ones. Steps: run the seed, rebuild the field
		/// list, add the system fields, on sync carry over expression fields and user folders,
		/// recreate the SQL table, load the rows, save details and resync the in-memory product. A
		/// run-as session opened for the seed is closed in finally.
		/// </summary>
		private bool _TableCreateOrSync(Guid userSessionID, galrarix.SellarenlisedQuery.Table.Item mqTableItem, galrarix.Query.Command.Item newSeedQueryItem, out string errorMessage) {
			ItemInstance conn = null;
			string buff = "";
			errorMessage = "";
			// Rows fetched per block, both for the first read here and as the block size passed to
			// SqlTableLoadDataBlock.
			const int RowLoadCount = 5000;
			bool isSync = (newSeedQueryItem != null);
            Guid parentUserSessionID = userSessionID;
			try {
				galrarix.Query.Process process = new galrarix.Query.Process(_core);
				galrarix.Query.Data.Results results = null;
				galrarix.Query.Command.Item seedItem = null;
                galrarix.SellarenlisedQuery.Table.Item mqtOrginal = null;
				// The schema table takes the metadata's ID and code before anything is built.
				mqTableItem.dataModel.tableItem.ID = mqTableItem.ID;
				mqTableItem.dataModel.tableItem.code = mqTableItem.code;
				mqTableItem.refresh.timeStarted = DateTime.UtcNow;
                // Filter and output unique names are regenerated on the stored seed, and on the
                // new seed when syncing, so the unique codes FieldCreate and the data-type copy
                // below match on are filled in.
                galrarix.Query.Library.Filter.UniqueNamesAutoCreate(mqTableItem.seed.queryItem);
                galrarix.Query.Library.Output.UniqueNamesAutoCreate(mqTableItem.seed.queryItem, onlyIfNoneAlreadyExist: false);
				if (isSync == true) {
                    galrarix.Query.Library.Filter.UniqueNamesAutoCreate(newSeedQueryItem);
                    galrarix.Query.Library.Output.UniqueNamesAutoCreate(newSeedQueryItem, onlyIfNoneAlreadyExist: false);
                    // The old metadata is cloned before the seed is replaced, so FieldMerge and
                    // the carry-over below see the previous fields.
                    mqtOrginal = mqTableItem.Clone();
					seedItem = newSeedQueryItem.Clone();
					mqTableItem.seed.queryItem = seedItem.Clone();
				} else {
					seedItem = mqTableItem.seed.queryItem.Clone();
				}
				// May switch to a run-as session for executing the seed; parentUserSessionID then
				// differs from the caller's and is closed in finally.
				if (TableUserSessionIdGetForDataRefresh(userSessionID, mqTableItem, out parentUserSessionID, out errorMessage) == false) {
					return false;
				}
				bool seedIsGateway = false;
				// Seeds whose service code appears in the comma-wrapped gateway list run through
				// the gateway: with the list ",SALES,HR," the code HR matches ",HR,", while H does
				// not.
				if (seedItem.serviceCode.Length > 0) {
					if (_core._gateway != null && _core._gatewayCodeList != null) {
						if (_core._gatewayCodeList.Contains("," + seedItem.serviceCode + ",")) {
							Eval.Library evalG = new galrarix.Eval.Library();
							object p1 = seedItem;
							object p3 = new galrarix.Query.Data.Results();
							if (evalG.GatewayQueryExecute(_core._gateway, userSessionID, ref p1, true, ref p3) == false) {
								string xerr = "Unknown";
								if (seedItem.status != null) xerr = seedItem.status.message;
								errorMessage = "Cannot create Sellarenlised Query Table '" + mqTableItem.code + "' because Seed Query is invalid\r\n" + "Error:" + xerr + "\r\n";
								return false;
							}
							seedIsGateway = true;
							// Gateway results arrive in one piece, so the block read below is
							// skipped and the load treats them as the last block.
							results = p3 as Results;
						}
					}
				}
				// Local seeds run through Process under the possibly switched session.
				if (seedIsGateway == false) {
					if (process.Execute(parentUserSessionID, seedItem, out results) == false) {
						string xerr = "Unknown";
						if (seedItem.status != null) xerr = seedItem.status.message;
						errorMessage = "Cannot create Sellarenlised Query Table '" + mqTableItem.code + "' because Seed Query is invalid\r\n";
						errorMessage += "Error:" + xerr + "\r\n";
						return false;
					}
				}
				// The START history row and Refresh stamp are written only after the seed ran
				// without error.
				TableDetailsRefreshStarted(mqTableItem);
				mqTableItem.dataModel.tableItem.category = galrarix.Schema.Table.Category.Table;
				mqTableItem.dataModel.tableItem.sql.orginal.schema = library.SqlDatabaseNameGet(false);
				// An untitled table takes the first column's header as its title; this reads
				// column 0 and so needs at least one result column.
				if (mqTableItem.title.Length == 0) {
					mqTableItem.title = results.column.items[0].header;
				}
				mqTableItem.dataModel.tableItem.description.xntext = mqTableItem.title;
				bool seedIsLastLine = false;
				if (seedIsGateway == true) {
					seedIsLastLine = true;
				} else {
					// Fetches the first block of up to 5000 rows into results.row; seedIsLastLine
					// tells the loader whether more blocks remain.
					process.ReadRowsBlockGet(seedItem, RowLoadCount, true, out seedIsLastLine, ref results.row);
				}
				// The data model's table name is run through a resolver in create mode and
				// whitespace-groomed; it becomes the stored original table name near the end.
				string tableName = mqTableItem.dataModel.TableNameGet();
				new galrarix.Library.Resolver() {
					_tableItem = mqTableItem.dataModel.tableItem,
					_sellarenlisedQueryMode = "SellarenlisedQueryCreate"
				}.Parse(ref tableName);
				tableName = Strings.GroomWhiteSpace(tableName);
                // Build a new table structure
                mqTableItem.dataModel.tableItem.field.items.Clear();
				// The field list and hierarchy are rebuilt from scratch on create and sync alike.
				mqTableItem.dataModel.tableItem.field.hierarchy.nodes.Clear();
				galrarix.Schema.Field.Item fiTemp = new galrarix.Schema.Field.Item();
				for (int i = 0; i < results.column.items.Count; i++) {
					if (results.column.items[i].hidden == true) continue;
                    // Ordinal is the count so far plus one, giving 1, 2, 3 to visible columns in
                    // order; hidden columns get no field.
                    fiTemp = FieldCreate(seedItem, results, i, mqTableItem.dataModel.tableItem.field.items.Count + 1);
					if (isSync == true) {
						fiTemp = FieldMerge(mqtOrginal, fiTemp);
					}
					mqTableItem.dataModel.tableItem.field.items.Add(fiTemp);
					mqTableItem.dataModel.tableItem.field.hierarchy.Add(fiTemp, mqTableItem.dataModel.tableItem);
				}
                // System fields go into an "Other" folder appended after the seed fields.
                galrarix.Schema.Hierarchy.Node nodeOther = new galrarix.Schema.Hierarchy.Node(new galrarix.Schema.Folder.Item((galrarix.Schema.Product.Item)null, "slmqv_Other", "Other"));
                mqTableItem.dataModel.tableItem.field.hierarchy.Add(nodeOther);
                // Identity key SLMQ_Id: non-null, unique, auto-incremented integer, and the only
                // system field open to write-back.
                fiTemp = new galrarix.Schema.Field.Item();
				fiTemp.code = "slmqs_id";
				fiTemp.category = galrarix.Schema.Field.Category.Field;
				fiTemp.description.xntext = "Unique Id";
				fiTemp.sql.orginal.name = "SLMQ_Id";
				fiTemp.sql.name = "\"" + fiTemp.sql.orginal.name + "\"";
				fiTemp.sql.isNullable = false;
				fiTemp.sql.isUnique = true;
				fiTemp.sql.isIdentity = true;
				fiTemp.behaviour.allowWriteBack = true;
				fiTemp.dataType = galrarix.Schema.Field.CalDataType.Integer;
				fiTemp.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
				fiTemp.sql.orginal.dataType = "int";
				fiTemp.sql.orginal.ordinal = (short)(mqTableItem.dataModel.tableItem.field.items.Count + 1);
				// The return value is discarded, so only FieldMerge's in-place changes to fiTemp
				// apply here: the old ID and, when types differ, the old type settings.
				if (newSeedQueryItem != null) {
					FieldMerge(mqtOrginal, fiTemp);
				}
				mqTableItem.dataModel.tableItem.field.items.Add(fiTemp);
				nodeOther.Add(new galrarix.Schema.Hierarchy.Node(fiTemp, mqTableItem.dataModel.tableItem));
				fiTemp = new galrarix.Schema.Field.Item();
				fiTemp.code = "slmqs_updatetime";
				fiTemp.category = galrarix.Schema.Field.Category.Field;
				fiTemp.description.xntext = "Last Data Updated";
				fiTemp.sql.orginal.name = "";
				// The SQL name is a placeholder expression, not a stored column, so the field has
				// no original name.
				fiTemp.sql.name = "'{_Table.MQ.LastUpdated}'";
				fiTemp.sql.isNullable = false;
				fiTemp.sql.isUnique = true;
				fiTemp.sql.isIdentity = false;
				fiTemp.behaviour.allowWriteBack = false;
				// Hidden while the filter mode is Writeback, as are the other expression system
				// fields.
				fiTemp.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
				fiTemp.dataType = galrarix.Schema.Field.CalDataType.Date;
				fiTemp.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
				fiTemp.sql.orginal.dataType = "datetime";
				fiTemp.sql.orginal.ordinal = (short)(mqTableItem.dataModel.tableItem.field.items.Count + 1);
				if (newSeedQueryItem != null) {
					FieldMerge(mqtOrginal, fiTemp);
				}
				mqTableItem.dataModel.tableItem.field.items.Add(fiTemp);
				nodeOther.Add(new galrarix.Schema.Hierarchy.Node(fiTemp, mqTableItem.dataModel.tableItem));
				fiTemp = new galrarix.Schema.Field.Item();
				fiTemp.code = "slmqs_timetakensec";
				fiTemp.category = galrarix.Schema.Field.Category.Field;
				fiTemp.description.xntext = "Data Updated Time Taken Seconds";
				fiTemp.sql.orginal.name = "";
				fiTemp.sql.name = "({_Table.MQ.TimeTaken})";
				fiTemp.sql.isNullable = false;
				fiTemp.sql.isUnique = true;
				fiTemp.sql.isIdentity = false;
				fiTemp.behaviour.allowWriteBack = false;
				fiTemp.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
				fiTemp.dataType = galrarix.Schema.Field.CalDataType.Integer;
				fiTemp.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
				fiTemp.sql.orginal.dataType = "int";
				fiTemp.sql.orginal.ordinal = (short)(mqTableItem.dataModel.tableItem.field.items.Count + 1);
				if (newSeedQueryItem != null) {
					FieldMerge(mqtOrginal, fiTemp);
				}
				mqTableItem.dataModel.tableItem.field.items.Add(fiTemp);
				nodeOther.Add(new galrarix.Schema.Hierarchy.Node(fiTemp, mqTableItem.dataModel.tableItem));
				fiTemp = new galrarix.Schema.Field.Item();
				// Refresh control field: a filter-only choice between Scheduled (the default) and
				// Refresh, with no where clause and its output suppressed.
				fiTemp.code = "slmqv_refresh";
				fiTemp.category = galrarix.Schema.Field.Category.Field;
				fiTemp.description.xntext = "Data Refresh";
				fiTemp.sql.orginal.name = "";
				fiTemp.sql.name = "'Refresh'";
				fiTemp.sql.isNullable = true;
				fiTemp.sql.isUnique = false;
				fiTemp.sql.isIdentity = false;
				fiTemp.behaviour.allowWriteBack = false;
				fiTemp.dataType = galrarix.Schema.Field.CalDataType.String;
				fiTemp.sql.dataType = galrarix.Schema.Field.SqlDataType.VarChar;
				fiTemp.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
				fiTemp.behaviour.filter.validationMethod = galrarix.Schema.Field.FilterValidationMethod.Auto;
				fiTemp.behaviour.filter.validationBuffer = "<item>\r\n  <code>Scheduled</code>\r\n  <description>Only Refresh data when scheduled to</description>\r\n</item>\r\n<item>\r\n  <code>Refresh</code>\r\n  <description>Force Data to be refreshed</description>\r\n</item>\r\n";
				fiTemp.behaviour.filter.suppressWhereClause = true;
				fiTemp.behaviour.filter.defaultValue1 = "Scheduled";
				fiTemp.behaviour.output.restrict = galrarix.Schema.Field.OutputRestrictions.Suppress;
				fiTemp.sql.orginal.dataType = "int";
				fiTemp.sql.orginal.ordinal = (short)(mqTableItem.dataModel.tableItem.field.items.Count + 1);
				if (newSeedQueryItem != null) {
					FieldMerge(mqtOrginal, fiTemp);
				}
				mqTableItem.dataModel.tableItem.field.items.Add(fiTemp);
				nodeOther.Add(new galrarix.Schema.Hierarchy.Node(fiTemp, mqTableItem.dataModel.tableItem));
				// On sync, fields from the previous version that the new seed cannot produce are
				// carried over: table fields whose SQL name is an expression (brackets, braces,
				// '+' or a quote). Plain seed columns that were
				// dropped from the seed are not carried over.
				if (isSync == true) {
					// Re-syncs the field links of both hierarchies (the old one after taking the
					// new parent) before nodes are compared by ID.
					mqTableItem.dataModel.tableItem.field.hierarchy.SyncTableFields(mqTableItem.dataModel.tableItem);
					mqtOrginal.dataModel.tableItem.parent = mqTableItem.dataModel.tableItem.parent;
					mqtOrginal.dataModel.tableItem.field.hierarchy.SyncTableFields(mqtOrginal.dataModel.tableItem);
					for (int i = 0; i < mqtOrginal.dataModel.tableItem.field.items.Count; i++) {
						galrarix.Schema.Field.Item fiOrt = mqtOrginal.dataModel.tableItem.field.items[i];
						bool doAdd = false;
						// An SQL name counts as an expression when it has both parentheses, both
						// braces, a '+' or a single quote: "({_Table.MQ.TimeTaken})" and
						// "'Refresh'" qualify, a double-quoted plain name does not. System fields
						// qualify but are usually present already, since FieldMerge gave them
						// their old IDs.
						if (fiOrt.sql.name.Contains("(") && fiOrt.sql.name.Contains(")")) {
							doAdd = true;
						} else if (fiOrt.sql.name.Contains("{") && fiOrt.sql.name.Contains("}")) {
							doAdd = true;
						} else if (fiOrt.sql.name.Contains("+") || fiOrt.sql.name.Contains("'")) {
							doAdd = true;
						}
						// Only expression fields missing from the new list by ID are carried over,
						// with write-back turned off.
						if (fiOrt.category == galrarix.Schema.Field.Category.Field & doAdd == true) {
							bool isAdded = false;
							for (int tl = 0; tl < mqTableItem.dataModel.tableItem.field.items.Count; tl++) {
								if (mqTableItem.dataModel.tableItem.field.items[tl].ID.Equals(fiOrt.ID)) {
									isAdded = true;
									break;
								}
							}
							if (isAdded == false) {
								if (fiOrt.category == galrarix.Schema.Field.Category.Field & doAdd == true) {
									fiOrt.behaviour.allowWriteBack = false;
								}
								mqTableItem.dataModel.tableItem.field.items.Add(fiOrt);
								// The carried field's hierarchy node keeps its old node ID and is
								// anchored on the node of the field that preceded it in the old
								// top-level list; it is appended when there is no such anchor or
								// Insert fails.
								for (int tl = 0; tl < mqtOrginal.dataModel.tableItem.field.hierarchy.nodes.Count; tl++) {
									galrarix.Schema.Hierarchy.Node hn = mqtOrginal.dataModel.tableItem.field.hierarchy.nodes[tl];
									if (hn.category == galrarix.Schema.Hierarchy.Category.Field && hn.field != null && hn.field.item != null && hn.field.ID.Equals(fiOrt.ID)) {
										if (tl >= 1) {
											galrarix.Schema.Hierarchy.Node nfbefore = mqtOrginal.dataModel.tableItem.field.hierarchy.nodes[tl - 1];
											Hierarchy.Node hnfound;
											Hierarchy.Node hnparent;
											Guid did = Guid.Empty;
											if (nfbefore.category == galrarix.Schema.Hierarchy.Category.Field && nfbefore.field != null) did = nfbefore.field.item.ID;
											Hierarchy.Node hnNew = new Hierarchy.Node(hn.field.item, mqTableItem.dataModel.tableItem);
											hnNew.ID = hn.ID;
											if (did.Equals(Guid.Empty) == false && mqTableItem.dataModel.tableItem.field.hierarchy.FindAnyObjectID(did, out hnfound, out hnparent) == true) {
												if (mqTableItem.dataModel.tableItem.field.hierarchy.Insert(hnfound.ID, hnNew, true) == false) {
													mqTableItem.dataModel.tableItem.field.hierarchy.Add(hnNew);
												}
											} else {
												mqTableItem.dataModel.tableItem.field.hierarchy.Add(hnNew);
											}
										} else {
											// A field that was first in the old list is inserted
											// relative to the new list's first node, with Insert's
											// flag false, when that node is a field; otherwise it
											// is appended.
											Hierarchy.Node hnNew = new Hierarchy.Node(hn.field.item, mqTableItem.dataModel.tableItem);
											Hierarchy.Node hnfirst = mqTableItem.dataModel.tableItem.field.hierarchy.nodes[0];
											Guid did = Guid.Empty;
											if (hnfirst.category == galrarix.Schema.Hierarchy.Category.Field && hnfirst.field != null) did = hnfirst.field.item.ID;
											if (did.Equals(Guid.Empty) == false) {

												if (mqTableItem.dataModel.tableItem.field.hierarchy.Insert(hnfirst.ID, hnNew, false) == false) {
													mqTableItem.dataModel.tableItem.field.hierarchy.Add(hnNew);
												}
											} else {
												mqTableItem.dataModel.tableItem.field.hierarchy.Add(hnNew);
											}
										}
									}
								}
							}
						}
					}
					// Second pass: user folders (codes not starting with slmq) from the old
					// hierarchy are recreated with their old IDs in the new one, each placed
					// relative to the last node seen before it.
					List<galrarix.Schema.Hierarchy.Node> hl = mqtOrginal.dataModel.tableItem.field.hierarchy.GetFlatList();
					Hierarchy.Node hnLast = null;
					foreach (galrarix.Schema.Hierarchy.Node hn in hl) {
						if (hn.category != Hierarchy.Category.Folder || hn.folder.code.StartsWith("slmq")) {
							hnLast = hn;
							continue;
						}
						Hierarchy.Node hnNew = new Hierarchy.Node(new galrarix.Schema.Folder.Item());
						hnNew.folder = hn.folder;
						hnNew.ID = hn.ID;
						if (hnLast == null) {
							mqTableItem.dataModel.tableItem.field.hierarchy.Add(hnNew);
						} else {
							// When the direct insert fails, the anchor's field or folder object ID
							// is looked up in the new hierarchy and used instead; failing that the
							// folder is appended, and errors here are swallowed.
							if (mqTableItem.dataModel.tableItem.field.hierarchy.Insert(hnLast.ID, hnNew, true) == false) {
								try {
									Guid did = hnLast.ID;
									if (hnLast.category == Hierarchy.Category.Field) did = hnLast.field.ID;
									if (hnLast.category == Hierarchy.Category.Folder) did = hnLast.folder.ID;
									Hierarchy.Node hnfound;
									Hierarchy.Node hnparent;
									if (mqTableItem.dataModel.tableItem.field.hierarchy.FindAnyObjectID(did, out hnfound, out hnparent) == true) {
										if (mqTableItem.dataModel.tableItem.field.hierarchy.Insert(hnfound.ID, hnNew, true) == false) {
											mqTableItem.dataModel.tableItem.field.hierarchy.Add(hnNew);
										}
									} else {
										mqTableItem.dataModel.tableItem.field.hierarchy.Add(hnNew);
									}
								}catch{
								}
							}
						}
						// The recreated folder is refilled with fields found by code in the new
						// table; children whose codes no longer exist are dropped.
						try {
							foreach (Hierarchy.Node hnChild in hn.nodes) {
								galrarix.Schema.Field.Item fiC;
								if (hnChild.category == Hierarchy.Category.Field && mqTableItem.dataModel.tableItem.field.FindCode(hnChild.field.item.code, out fiC) == true) {
									Hierarchy.Node hnFiC = new Hierarchy.Node(fiC, mqTableItem.dataModel.tableItem);
									hnNew.nodes.Add(hnFiC);
								}
							}
						} catch {
						}
						hnLast = hn;
					}
				}
				// The connection opens only after the field list is built; a PostgreSQL connection
				// must target the MQ database first.
				conn = _conDetails.CreateInstance();
				if (conn.IsPostgreSQL == true) {
					conn.DatabaseSet(_dbName); 
				}
				Access.Open(conn);
				// The create and index scripts depend on whether the server is an older SQL
				// version and on the PostgreSQL flag.
				library.SqlTableCreateSchemaGet(mqTableItem, library.SqlDatabaseIsOldVersion(conn), _isPostgreSQL, out string createSQL, out string indexSQL);
				
				// Any existing table is dropped first with errors ignored, so a missing table on
				// first create does not stop the build.
				buff = "DROP TABLE " + library.SqlTableNameFullGet(mqTableItem);
				try{library.SqlScriptExecute(conn, buff, false);}catch{}
				buff = createSQL + indexSQL;
                // On SQL Server, tables that are not in-memory are created inside a named
                // transaction; PostgreSQL and in-memory tables run the script bare.
                if (conn.IsPostgreSQL == false && mqTableItem.refresh.useInMemory == false) { 
                    buff = "begin transaction CT\r\nGO\r\n" + buff;
                    buff += "\r\nGO\r\ncommit transaction CT\r\nGO\r\n";
                }
                library.SqlScriptExecute(conn, buff, false);
				// Copies each visible output's data type from the executed seed clone back to the
				// matching output in the stored seed, matched by unique code built without output
				// names.
				foreach (galrarix.Query.Command.OutputItem oi in seedItem.output.items) {
					if (oi.hidden == true) continue;
					string tucS = galrarix.Query.Library.Output.GetUniqueCode(oi, seedItem.output, allowOutputNames: false);
					foreach (galrarix.Query.Command.OutputItem oiM in mqTableItem.seed.queryItem.output.items) {
						string tucM = galrarix.Query.Library.Output.GetUniqueCode(oiM, mqTableItem.seed.queryItem.output, allowOutputNames: false);
						if (tucS.Equals(tucM)) {
							oiM.dataType = oi.dataType;
							break;
						}
					}
				}
				// PostgreSQL names lose square brackets: "[Sales]" becomes "Sales".
				if (_isPostgreSQL) {
					mqTableItem.dataModel.tableItem.sql.orginal.name = tableName.Replace("[","").Replace("]","");
				}else{
					mqTableItem.dataModel.tableItem.sql.orginal.name = tableName;
				}
				// Persists the metadata with a Created stamp before the rows are loaded.
				TableDetailsUpdate(mqTableItem, true);
				// The script SqlTableIndexesDrop returns is taken before the load and executed
				// after it.
				string buffIndexDrop = library.SqlTableIndexesDrop(mqTableItem, conn);
				library.SqlTableLoadDataBlock(mqTableItem, process, seedItem, results, RowLoadCount, seedIsLastLine, conn, true);
				library.SqlScriptExecute(conn, buffIndexDrop, false);
				DatabaseModfiedSet();
				TableDetailsRefreshFinished(mqTableItem, "");
				// The in-memory product table is replaced last; a failure here fails the whole
				// call even though the SQL table and settings are already written.
				if (TableResyncCoreMemory(mqTableItem, false, out errorMessage) == false) {
					return false;
				}
				return true;
			} catch (Exception e) {
				// The error text includes the last script held in buff, showing which statement
				// was being run.
				errorMessage = "Cannot create Sellarenlised Query Table '" + mqTableItem.code + "' SQL Table Name:" + library.SqlTableNameFullGet(mqTableItem) + "\r\n" + e.Message + "\r\n" + buff;
				try{TableDetailsRefreshFinished(mqTableItem, errorMessage);}catch{}
				return false;
			}finally {
				Access.ConnectionClose(conn);
                try {
                    // Closes the run-as session that TableUserSessionIdGetForDataRefresh opened;
                    // errors are ignored.
                    if (userSessionID.Equals(parentUserSessionID) == false) {
                        _core.server.user.SessionClose(parentUserSessionID);
                    }
				}catch{
				}
			}
		}

		/// <summary>
		/// Mirrors this database into the core's product list: createMode builds a new data model
		/// product and grants it to the given session, and deleteMode removes the product.
		/// Otherwise the product's code, description, version and details are refreshed, and with
		/// the tableFolders flag the folder tree is copied in too. The product is found by data
		/// model code, then by ID.
		/// </summary>
		public bool DatabaseResyncCoreMemory(Guid userSessionId, bool createMode, bool deleteMode, bool tableFolders, out string errorMessage) {
            errorMessage = "";
            try {
                galrarix.Schema.Product.Item pi;
                // When both code and ID lookups fail only createMode may continue, and finding the
                // code in createMode is an error, since the product must not exist yet.
                if (_core.product.FindCode(DatabaseDataModelCodeGet(), out pi) == false) {
                    if (_core.product.FindID(ID, out pi) == false && createMode == false) {
                        errorMessage = "Could not sync in memory MQ Database " + code + " as was not found";
                        return false;
                    }
                } else {
                    if (createMode == true) {
                        errorMessage = "Could not sync in memory MQ Database " + code + " as already existed";
                        return false;
                    }
                }
                if (deleteMode) {
                    _core.product.items.Remove(pi);
                } else if (createMode) {
                    galrarix.SellarenlisedQuery.DataModel.Library dataModelLibrary = new galrarix.SellarenlisedQuery.DataModel.Library(_core, this);
                    dataModelLibrary.DatabaseBuildDatamodel();
                    galrarix.Server.UserSession.Item sessionItem;
                    // The creating session gets the new product and a user product setting with
                    // access granted; the product is found again by this database's ID after the
                    // build.
                    if (_core.server.userSession.FindID(userSessionId, out sessionItem)) {
                        _core.product.FindID(this.ID, out pi);
                        galrarix.Server.UserSession.ProductItem pix = new galrarix.Server.UserSession.ProductItem(pi.ID, pi.code, "", pi.mountID);
                        sessionItem.product.items.Add(pix);
                        galrarix.Server.ProductSettings.Item ps = new galrarix.Server.ProductSettings.Item(galrarix.Server.ProductSettings.Category.User, System.Guid.Empty, pi);
                        ps.accessGranted = true;
                        sessionItem.user.productSettings.runtime.Add(ps);
                    }
                } else {
                    pi.code = DatabaseDataModelCodeGet();
                    pi.description.xntext = title;
                    pi.version = version;
                    pi.details.author = author;
                    pi.details.comment = comments;
                    // The tableFolders parameter shadows the field; this.tableFolders is the
                    // database's folder tree.
                    if (tableFolders == true) {
						if (this.tableFolders == null) {
							this.tableFolders=new galrarix.Schema.Hierarchy.List();
						}
                        // A non-empty tree replaces the product table hierarchy, then tables
                        // missing from it are added as top-level nodes so none drop out of view.
                        if (this.tableFolders.nodes.Count > 0) {
                            pi.table.hierarchy = this.tableFolders.Clone();
                            pi.table.Sync(pi, true);
                            pi.table.hierarchy.Sync(pi);
                        }
                        if (this.tableFolders.nodes.Count > 0) {
                            foreach (galrarix.Schema.Table.Item ti in pi.table.items) {
                                if (pi.table.hierarchy.FindAnyObjectID(ti.ID) == false) {
                                    Hierarchy.Node hn = new galrarix.Schema.Hierarchy.Node(ti);
                                    pi.table.hierarchy.Add(hn);
                                }
                            }
                        }
                    }
                }
                return true;
            } catch (System.Exception e) {
                errorMessage = "Cannot memory sync Sellarenlised Query Db '" + code + "'\r\n" + e.Message;
                return false;
            }
        }

		/// <summary>
		/// Mirrors one table into the data model product: removes it in deleteMode, adds it when
		/// absent and enabled, or compares and replaces it. The product's tables, hierarchy,
		/// server-side processes and dictionary are synced afterwards.
		/// </summary>
		public bool TableResyncCoreMemory(galrarix.SellarenlisedQuery.Table.Item mqTableItem, bool deleteMode, out string errorMessage) {
			errorMessage = "";
			try {
				galrarix.Schema.Product.Item pi;
				if (_core.product.FindCode(DatabaseDataModelCodeGet(), out pi) == false) {
					errorMessage = "Could not sync in memory MQ Table " + mqTableItem.code + " as Db " + code + " was not found";
					return false;
				}
				galrarix.Schema.Table.Item ti;
				// Looks up by ID first, then by code; ti stays null when neither matches.
				if (pi.table.FindID(mqTableItem.ID, out ti) == false) {
					pi.table.FindCode(mqTableItem.code, out ti);
				}
				if (deleteMode == true) {
					if (ti != null) {
						pi.table.Remove(ti);
                        pi.table.hierarchy.RemoveAllObjectsWith(ti.ID);
					}
				} else {
					if (ti == null ) {
                        if (mqTableItem.enabled == true) {
                            ti = mqTableItem.dataModel.tableItem.Clone(false);
                            ti.sql.name = library.SqlTableNameFullGet(mqTableItem);
                            ti.Sync(pi.table);
                            ti.SellarenlisedTableSet(mqTableItem);
                            pi.table.Add(ti);
                            Hierarchy.Node hn = new galrarix.Schema.Hierarchy.Node(ti);
                            pi.table.hierarchy.Add(hn);
                        }
					}else{
						// Compares the serialized XML of the current and the new schema table, the
						// new one carrying the full SQL name; when identical, only the link to the
						// metadata is refreshed and the sync steps are skipped.
						galrarix.Schema.Table.Item tiP = ti.Clone(false);
                        galrarix.Schema.Table.Item tiN = mqTableItem.dataModel.tableItem.Clone(false);
                        string oldObj = galrarix.Library.Serialize.XmlStringWrite(tiP);
						tiN.sql.name = library.SqlTableNameFullGet(mqTableItem);
						string newObj = galrarix.Library.Serialize.XmlStringWrite(tiN);
						if (oldObj.Equals(newObj)) {
							ti.SellarenlisedTableSet(mqTableItem);
                            return true;
						}
                        // A disabled table leaves the product; an enabled one is rebuilt in place,
                        // reusing its hierarchy node so its folder position stays.
                        if (mqTableItem.enabled == false) {
                            pi.table.Remove(ti);
                            pi.table.hierarchy.RemoveAllObjectsWith(ti.ID);
                        }else{
							galrarix.Schema.Hierarchy.Node hnFound;
							galrarix.Schema.Hierarchy.Node hnParent;
							pi.table.hierarchy.FindAnyObjectID(ti.ID, out hnFound, out hnParent);
                            pi.table.items.Remove(ti);
                            ti = mqTableItem.dataModel.tableItem.Clone(false);
                            ti.sql.name = library.SqlTableNameFullGet(mqTableItem);
                            ti.Sync(pi.table);
                            ti.SellarenlisedTableSet(mqTableItem);
							// A hidden metadata table hides the rebuilt schema table.
							if (mqTableItem.visible == false) ti.visible = false;
							pi.table.Add(ti);
							if (hnFound == null) {
								hnFound = new galrarix.Schema.Hierarchy.Node(ti);
								pi.table.hierarchy.Add(hnFound);
							} else {
								hnFound.table.item = ti;
							}
						}
                    }
                }
                pi.table.Sync(pi, true);
                pi.table.hierarchy.Sync(pi);
                pi.processServerSide.Sync(pi);
                pi.dictionary.Sync(pi);
                return true;
			} catch (System.Exception e) {
				errorMessage = "Cannot memory sync Sellarenlised Query Table '" + mqTableItem.code + "\r\n" + e.Message;
				return false;
			}
		}

		/// <summary>
		/// Writes a table's settings: an optional Created stamp, code, description, current row
		/// count, Meta XML and LastModified. It opens its own connection for the row count.
		/// </summary>
		public void TableDetailsUpdate(galrarix.SellarenlisedQuery.Table.Item mqTableItem, bool doCreated) {
			if (doCreated == true) {
				settings.Update(settings.TableKey(mqTableItem, "Created"), System.DateTime.UtcNow);
			}
			settings.Update(settings.TableKey(mqTableItem, "Code"), mqTableItem.code);
			settings.Update(settings.TableKey(mqTableItem, "Desc"), mqTableItem.description);
			bool refreshWasCleardown = false;
			if (mqTableItem.seed != null && mqTableItem.seed.queryItem != null) {
				if (mqTableItem.seed.queryItem.options==null) {
					mqTableItem.seed.queryItem.options=new galrarix.Query.Command.Options();
				}
				// The <MQcleardown> hint is stripped while the Meta XML is written and appended
				// back afterwards, so the stored Meta lacks it and the in-memory seed keeps it at
				// the end of its hints.
				if (mqTableItem.seed.queryItem.options.hints.Contains("<MQcleardown>")) {
					mqTableItem.seed.queryItem.options.hints = mqTableItem.seed.queryItem.options.hints.Replace("<MQcleardown>", "").Trim();
					refreshWasCleardown = true;
				}
			}
			// The row count written next comes from a fresh count, or -1 when counting fails.
			TableRowCountSet(mqTableItem, null);
			settings.Update(settings.TableKey(mqTableItem, "RefreshRecordCount"), mqTableItem.refresh.rowCount);
			settings.Update(settings.TableKey(mqTableItem, "Meta"), mqTableItem.ToString());
			settings.Update(settings.TableKey(mqTableItem, "LastModified"), System.DateTime.UtcNow);
			if (refreshWasCleardown == true) {
				mqTableItem.seed.queryItem.options.hints += "<MQcleardown>";
			}
		}

		/// <summary>
		/// Appends a row to mdReportRows on the system connection to log a refresh event such as
		/// START, END or ERR. Values are quoted and substituted into the placeholders; exceptions
		/// are caught and the connection closed.
		/// </summary>
		public void TableDetailsRefreshHistory(galrarix.SellarenlisedQuery.Table.Item mqTableItem, string category, string errMessage, int rowCount, double timeTakenSeconds) {
			string buff = "";
            galrarix.Connection.ItemInstance lconn=null;
			try {
				galrarix.Connection.ItemDetails lconnDef = new galrarix.Connection.ItemDetails(_core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
                lconn = lconnDef.CreateInstance();
                // N marks string literals as Unicode on SQL Server; PostgreSQL gets no prefix.
                string QCH = (lconn.IsPostgreSQL == true) ? "" : "N";
                // SQL Server returns the new row ID through an OUTPUT clause; PostgreSQL omits it.
                buff = "insert into \"mdReportRows\"\r\n" + "(\"Category\",\"ReportCode\" ,\"LineCategory\",\"LineNo\",\"LineName\",\"LineFormula\",\"ReverseSign\",\"FilterCriteriaA\",\"FilterCriteriaB\",\"FilterCriteriaC\",\"FutureChar2\",\"Description\",\"FutureDate1\",\"FutureDate2\",\"FutureNum1\",\"FutureNum2\"\r\n" + ",\"StyleDescription\",\"StyleAmounts\",\"Disable\",\"Other\"  )\r\n" + ((lconn.IsPostgreSQL == true) ? "" : ("output Inserted.ID\r\n")) + "values ( 96001,{/ReportCode},{/LineCat},{/LineNo},{/LineName},{/LineFormula},{/ReverseSign},{/FilterCriteriaA},{/FilterCriteriaB},{/FilterCriteriaC},{/FutureChar2},{/Description},{/FutureDate1},null,{/FutureNum1},{/FutureNum2} \r\n" + ",'',{/StyleAmounts},0,'' )\r\n";
                System.DateTime d = System.DateTime.UtcNow;
                // The report code is the UTC time to the minute, a colon and the table ID,
                // grouping rows per table and minute.
                string rptCode = d.ToString("yyyyMMddHHmm") + ":" + mqTableItem.ID.ToString();
                // LineNo is minutes, seconds and ten-thousandths of a second: 12:34:56.7891 gives
                // 34567891.
                buff = buff.Replace("{/LineNo}", d.ToString("mmssffff"));
                buff = buff.Replace("{/ReportCode}", QCH + galrarix.Library.Data.QuoteProtect(rptCode, "'", true));
                buff = buff.Replace("{/LineCat}", QCH + galrarix.Library.Data.QuoteProtect(code, "'", true));
                buff = buff.Replace("{/LineName}", QCH + galrarix.Library.Data.QuoteProtect(mqTableItem.code, "'", true));
                buff = buff.Replace("{/FilterCriteriaA}", QCH + galrarix.Library.Data.QuoteProtect(category, "'", true));
                buff = buff.Replace("{/FilterCriteriaB}", QCH + galrarix.Library.Data.QuoteProtect(errMessage, "'", true));
                buff = buff.Replace("{/FilterCriteriaC}", QCH + galrarix.Library.Data.QuoteProtect(mqTableItem.title, "'", true));
                buff = buff.Replace("{/Description}", QCH + galrarix.Library.Data.QuoteProtect(mqTableItem.description, "'", true));
                buff = buff.Replace("{/LineFormula}", QCH + galrarix.Library.Data.QuoteProtect(mqTableItem.version.ToString(true), "'", true));
                buff = buff.Replace("{/FutureChar2}", QCH + galrarix.Library.Data.QuoteProtect(ID.ToString(), "'", true));
                buff = buff.Replace("{/FutureNum1}", rowCount.ToString());
                buff = buff.Replace("{/FutureNum2}", galrarix.Library.Data.SqlNum(timeTakenSeconds));
                buff = buff.Replace("{/ReverseSign}", "0");
                buff = buff.Replace("{/StyleAmounts}", QCH + galrarix.Library.Data.QuoteProtect(mqTableItem.refresh.rowCount.ToString(), "'", true));
                // The timestamp goes in as a literal in the fixed format yyyyMMdd HH:mm:ss.fff.
                buff = buff.Replace("{/FutureDate1}", "'" + string.Format("{0:yyyyMMdd HH:mm:ss.fff}", d) + "'");
                Access.Open(lconn);
                Access.ExecuteCommand(lconn, buff);
                Access.ConnectionClose(lconn);
            }catch{
                Access.ConnectionClose(lconn);
			}
		}

		/// <summary>
		/// Marks a refresh start with the Refresh stamp in settings plus a START history row.
		/// </summary>
		public void TableDetailsRefreshStarted(galrarix.SellarenlisedQuery.Table.Item mqTableItem) {
			settings.Update(settings.TableKey(mqTableItem, "Refresh"), System.DateTime.UtcNow);
			TableDetailsRefreshHistory(mqTableItem, "START", "", 0, 0d);
		}

		/// <summary>
		/// Closes a refresh run: computes the duration, stores start, end and seconds, recounts
		/// rows, logs ERR when an error text was given, then END. Example: start 10:00:00 and
		/// finish 10:02:05.7 store 125.7 seconds and set timeTakenSec to 125.
		/// </summary>
		public void TableDetailsRefreshFinished(galrarix.SellarenlisedQuery.Table.Item mqTableItem, string errorMessage) {
			mqTableItem.refresh.timeFinished = System.DateTime.UtcNow;
			TimeSpan ts = mqTableItem.refresh.timeFinished.Subtract(mqTableItem.refresh.timeStarted);
			mqTableItem.refresh.timeTakenSec = (int)ts.TotalSeconds;
            settings.Update(settings.TableKey(mqTableItem, "RefreshStarted"), mqTableItem.refresh.timeStarted);
			settings.Update(settings.TableKey(mqTableItem, "RefreshEnd"), mqTableItem.refresh.timeFinished);
			settings.Update(settings.TableKey(mqTableItem, "RefreshSeconds"), ts.TotalSeconds);
			TableRowCountSet(mqTableItem, null);
			settings.Update(settings.TableKey(mqTableItem, "RefreshRecordCount"), mqTableItem.refresh.rowCount);
			if (errorMessage != null && errorMessage.Length > 0) {
				TableDetailsRefreshHistory(mqTableItem, "ERR", "", 0, ts.TotalSeconds);
			}
			TableDetailsRefreshHistory(mqTableItem, "END", "", 0, ts.TotalSeconds);
		}

		/// <summary>
		/// Counts the table's rows into refresh.rowCount, using conn when given or opening and
		/// closing its own. The count is -1 until the query succeeds, so a failed or empty read
		/// leaves -1.
		/// </summary>
		public void TableRowCountSet(galrarix.SellarenlisedQuery.Table.Item mqTableItem, galrarix.Connection.ItemInstance conn) {
			bool isCleanup = false;
			if (conn == null) {
				conn = _conDetails.CreateInstance();
				conn.DatabaseSet(_dbName);
				Access.Open(conn);
				isCleanup = true;
			}
			if (mqTableItem == null || conn == null) return;
			mqTableItem.refresh.rowCount = -1;
			try {
				// SQL Server reads with NOLOCK so the count does not wait on writers; PostgreSQL
				// gets a plain count.
				string q = "select count(*) from " + library.SqlTableNameFullGet(mqTableItem) + ((conn.IsPostgreSQL==true)?"":" with (nolock)");
				conn.DatabaseSet(_dbName);
				using (IDataReader ids = Access.DataReaderOpen(conn, q)) {
					while (ids.Read()) {
						mqTableItem.refresh.rowCount = galrarix.Library.Data.ValInt(ids.GetValue(0));
						break;
					}
					Access.DataReaderClose(conn, ids);
				}
			}catch{
			}finally{
				if (isCleanup == true) {
					Access.ConnectionClose(conn);
				}
			}
		}

        ///
        /// <summary>
        /// Restore Sellarenlised Query meta data details 
        /// </summary>
        ///
		public void TableDetailsSet(galrarix.SellarenlisedQuery.Table.Item mqTableItem) {
			// Missing keys give 1901 dates, 0 seconds and a row count of -1; an exception stops at
			// the field reached and leaves the rest as they were.
			try {
				System.DateTime ts;
				ts = settings.Find(settings.TableKey(mqTableItem, "RefreshStart"), new DateTime(1901, 1, 1));
				mqTableItem.refresh.timeStarted = ts;
				ts = settings.Find(settings.TableKey(mqTableItem, "RefreshEnd"), new DateTime(1901, 1, 1));
				mqTableItem.refresh.timeFinished = ts;
				mqTableItem.refresh.timeTakenSec = settings.Find(settings.TableKey(mqTableItem, "RefreshSeconds"), 0);
				mqTableItem.refresh.rowCount = settings.Find(settings.TableKey(mqTableItem, "RefreshRecordCount"), -1);
			}catch{
			}
		}

		/// <summary>
		/// Collects enabled tables set to trigger on this table whose trigger list holds "[id]",
		/// skipping ones already in dependencyDoneList and adding each found table's "[id]" to it.
		/// The list is sorted by RefreshDependentItem's comparison; errors are logged and the
		/// partial list returned.
		/// </summary>
		private RefreshDependentList TableDependenciesList(galrarix.SellarenlisedQuery.Table.Item mqTableItem, ref string dependencyDoneList) {
			RefreshDependentList response = new RefreshDependentList();
			try {
				foreach (galrarix.SellarenlisedQuery.Table.Item tmd in tables.items) {
					if (tmd.ID.Equals(mqTableItem.ID)) continue;
					if (tmd.enabled == false) continue;
					if (tmd.refresh.triggerOnTables == false) continue;
					if (tmd.refresh.triggerTableIdList.Length==0) continue;
					// IDs are matched as bracketed text inside the trigger list, such as
					// "[id1][id2]".
					if (tmd.refresh.triggerTableIdList.Contains("[" + mqTableItem.ID.ToString() + "]")) {
						if (dependencyDoneList.Length > 0) {
							if (dependencyDoneList.Contains("[" + tmd.ID.ToString() + "]")) continue;
						}
						RefreshDependentItem rdi = new RefreshDependentItem(tmd);
						dependencyDoneList = dependencyDoneList + "[" + tmd.ID.ToString() + "]";
                        response.Add(rdi);
					}
				}
                if (response.items.Count > 0) response.items.Sort();
				return response;
			}catch (System.Exception e) {
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
				return response;
			}
		}

        /// <summary>
        /// Reloads tables into product pi from the stored Meta settings when they are new or
        /// changed, and points queryMainDetails at the reloaded table matching queryItem. It locks
        /// pi for the whole pass and first resets the modified stamp and poll window so this reload
        /// counts as seen.
        /// </summary>
        public bool TableLoadMissing(galrarix.Schema.Product.Item pi, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails) {
            try {
                lock (pi) {
                    DateTime nt = DatabaseModfiedGet();
					_databaseModifiedDateTimeLast=nt;
                    _databaseModifiedDateNextWindow=System.DateTime.Now.AddSeconds(20);
                    foreach (galrarix.SellarenlisedQuery.Settings.Item ki in settings.FindLike(settings.TableKeyLike("Meta")).items) {
                        try {
                            galrarix.SellarenlisedQuery.Table.Item mqTableItem = new galrarix.SellarenlisedQuery.Table.Item();
                            mqTableItem = mqTableItem.SerializeStringRead(ki.value.ToString());
                            // Keeps the stored SQL name as the original table name before anything
                            // changes it.
                            mqTableItem.dataModel.orginalTableName = mqTableItem.dataModel.tableItem.sql.name;
                            TableDetailsSet(mqTableItem);
                            bool sameT = false;
                            try {
                                // Tables are matched by code ignoring case, scanning from the end.
                                for (int i = (pi.table.items.Count - 1); i >= 0; i--) {
                                    if (pi.table.items[i].code.Equals(mqTableItem.code, StringComparison.OrdinalIgnoreCase)) {
                                        sameT = true;
                                        // isSame is set true when a check finds a difference:
                                        // field count, version, field XML, description, refresh or
                                        // security settings, seed filters or outputs, or the last
                                        // refresh finish time. It stays false only when all match,
                                        // and then the existing table is left as it is.
                                        bool isSame = false;
                                        galrarix.SellarenlisedQuery.Table.Item oldMeta = pi.table.items[i].SellarenlisedTableGet() as galrarix.SellarenlisedQuery.Table.Item;
                                        if (oldMeta != null) {
                                            if (oldMeta.dataModel.tableItem.field.items.Count != mqTableItem.dataModel.tableItem.field.items.Count) {
                                                isSame = true;
                                            }else if (oldMeta.version.ToString(true).Equals(mqTableItem.version.ToString(true)) == false) {
                                                isSame = true;
                                            }else if (oldMeta.dataModel.tableItem.field.ToString().Equals(mqTableItem.dataModel.tableItem.field.ToString()) == false) {
                                                isSame = true;
                                            }else if (oldMeta.description.Equals(mqTableItem.description) == false || oldMeta.refresh.IsSame(mqTableItem.refresh) == false) {
                                                isSame = true;
                                            }else if (oldMeta.security.IsSame(mqTableItem.security) == false) {
                                                isSame = true;
                                            }else if (oldMeta.seed.FiltersHaveChangedWillNeedDataRefresh(mqTableItem.seed.queryItem)) {
                                                isSame = true;
                                            }else if (oldMeta.seed.OutputsHaveChangedWillNeedRebuildMerge(mqTableItem.seed.queryItem)) {
                                                isSame = true;
                                            }else if (oldMeta.refresh.timeFinished.Equals(mqTableItem.refresh.timeFinished) == false) { // refresh data needs server mount load
                                                isSame = true;
                                            }
                                            if (isSame == false) break;
                                            // A changed table is rebuilt from the new metadata and
                                            // replaces the product entry at the same index, then
                                            // the hierarchies are re-synced.
                                            mqTableItem.dataModel.tableItem.Sync(pi.table);
                                            galrarix.Schema.Table.Item newTableItem = mqTableItem.dataModel.tableItem.Clone(false);
                                            newTableItem.sql.name = library.SqlTableNameFullGet(mqTableItem);
                                            newTableItem.SellarenlisedTableSet(mqTableItem);
                                            newTableItem.Sync(pi.table);
											newTableItem.field.hierarchy.Sync(pi);
											pi.table.items[i] = newTableItem;
                                            pi.table.hierarchy.Sync(pi);
                                            pi.table.hierarchy.SyncTableFields(newTableItem);
                                            if (queryItem.tableCode.Equals(newTableItem.code)) {
                                                queryMainDetails.table = newTableItem;
                                            }
                                            // The matching entry in this database's table list is
                                            // replaced by ID too; errors here are ignored.
                                            try {
                                                Guid sID = mqTableItem.ID;
                                                for (int i2 = 0; i2 < tables.items.Count; i2++) {
                                                    if (tables.items[i2].ID == sID) {
                                                        tables.items[i2] = mqTableItem;
                                                        break;
                                                    }
                                                }
                                            } catch {
                                            }
                                            break;
                                        }
                                    }
                                }
                                // A code not yet in the product is added, with a hierarchy node
                                // only when visible.
                                if (sameT == false) {
                                    galrarix.Schema.Table.Item ti = mqTableItem.dataModel.tableItem.Clone(false);
                                    ti.sql.name = library.SqlTableNameFullGet(mqTableItem);
                                    ti.SellarenlisedTableSet(mqTableItem);
                                    ti.Sync(pi.table);
                                    pi.table.Add(ti);
                                    if (ti.visible) {
                                        pi.table.hierarchy.Add(new galrarix.Schema.Hierarchy.Node(ti));
                                    }
                                    ti.field.hierarchy.Sync(pi);
                                    pi.table.hierarchy.SyncTableFields(ti);
                                    if (queryItem.tableCode.Equals(ti.code)) {
                                        queryMainDetails.table = ti;
                                    }
                                }
                            } catch {
                            }
                        }catch{
                            // A Meta value that fails to parse is logged to the event log and
                            // skipped.
                            Log.EventLog(EventLogEntryType.Error, GetType().FullName+"."+MethodBase.GetCurrentMethod().Name+"\r\n"+"Invalid meta on table "+ki.value);
                        }
                    }
                }
				return true;
            }catch (Exception e) {
                Log.EventLog(EventLogEntryType.Error, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + e.Message);
                return false;
			}
		}

        /// <summary>
        /// Fills the table list from the stored Meta settings, but only while it is empty; a table
        /// whose Meta fails to parse is reported and skipped.
        /// </summary>
        public bool TableLoadAll(out string errorMessage) {
            errorMessage = "";
            if (tables.items.Count > 0) return true;
            try {
                foreach (galrarix.SellarenlisedQuery.Settings.Item ki in settings.FindLike(settings.TableKeyLike("Meta")).items) {
                    try {
                        galrarix.SellarenlisedQuery.Table.Item mqTableItem = new galrarix.SellarenlisedQuery.Table.Item();
                        mqTableItem = mqTableItem.SerializeStringRead(ki.value.ToString());
                        // On PostgreSQL, bracketed SQL Server names are converted: [dbo].[Sales]
                        // loses "[dbo]." and becomes Sales wrapped in double quotes.
                        if (_isPostgreSQL == true && mqTableItem.dataModel.tableItem.sql.name.Contains("[") == true) {
							mqTableItem.dataModel.tableItem.sql.name = mqTableItem.dataModel.tableItem.sql.name.Replace("[dbo].", "").Replace("[", "\"").Replace("]", "\"");
						}
                        mqTableItem.dataModel.orginalTableName = mqTableItem.dataModel.tableItem.sql.name;
                        TableDetailsSet(mqTableItem);
                        tables.items.Add(mqTableItem);
                    } catch {
                        Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Invalid meta on table " + ki.value);
                    }
                }
                return true;
            } catch (System.Exception e) {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n";
                errorMessage += e.Message;
                return false;
            }

        }

        /// <summary>
        /// Refreshes every enabled table whose refresh is enabled, trigger sources first. Tables
        /// others trigger on get order 10000 minus their dependent count, and tables used as seed
        /// sources by other tables of this database get 11000 minus that count. That list is sorted
        /// and refreshed in order with dependents recursively, then remaining tables are refreshed;
        /// errors are collected and the call returns true only when none occurred.
        /// </summary>
        public bool TableDataRefreshAll(Guid userSessionID, out string errorMessage) {
			try {
                string dependencyDoneList="";
                errorMessage = "";
                RefreshDependentList ql = new RefreshDependentList();
                if (TableLoadAll(out errorMessage) == false) {
                    return false;
                }
                foreach (galrarix.SellarenlisedQuery.Table.Item mqTableItem in tables.items) {
                    if (mqTableItem.enabled == false || mqTableItem.refresh.enabled == false) continue;
                    // This first pass also appends found dependents to dependencyDoneList, so a
                    // dependent counts toward one source only; the list is reset before
                    // refreshing.
                    RefreshDependentList ql2 = TableDependenciesList(mqTableItem, ref dependencyDoneList);
                    if (ql2.items.Count > 0) {
                        RefreshDependentItem li = new RefreshDependentItem(mqTableItem);
                        // Example: 3 triggered dependents give order 9997, and a table that is the
                        // seed of 2 others gives 10998.
                        li.dependencyOrder = 10000 - ql2.items.Count;
                        ql.items.Add(li);
                    } else {
                        int depCount = 0;
                        // Counts enabled tables whose seed queries this database's data model
                        // product and this table's code.
                        foreach (galrarix.SellarenlisedQuery.Table.Item mqT2 in tables.items) {
                            if (mqT2.enabled == false || mqT2.seed.queryItem == null) continue;
                            if (mqT2.seed.queryItem.productCode.Equals(DatabaseDataModelCodeGet(), StringComparison.OrdinalIgnoreCase) && mqT2.seed.queryItem.tableCode.Equals(mqTableItem.code, StringComparison.OrdinalIgnoreCase)) {
                                depCount += 1;
                            }
                        }
                        if (depCount > 0) {
                            RefreshDependentItem li = new RefreshDependentItem(mqTableItem);
                            li.dependencyOrder = 11000 - depCount;
                            ql.items.Add(li);
                        }
                    }
                }
                ql.items.Sort();
                dependencyDoneList = "";
                for (int i = 0; i < ql.items.Count; i++) {
                    galrarix.SellarenlisedQuery.Table.Item mqT = ql.items[i].mqTableItem;
                    // A table already refreshed as someone's dependent is skipped; the done list
                    // grows with each refresh and its recursion.
                    if (mqT.enabled == false || mqT.refresh.enabled == false || dependencyDoneList.Contains("[" + mqT.ID.ToString() + "]")) continue;
                    dependencyDoneList = dependencyDoneList + "[" + mqT.ID.ToString() + "]";
                    string errMessage;
                    if (_TableUpdateRecursive(userSessionID, mqT, null, true, ref dependencyDoneList, out errMessage)==false) {
                        errorMessage += "Table Code " + mqT.code + " Error:" + errMessage;
                    }
                }
                // The second pass covers tables with neither dependents nor seed users, plus any
                // the first pass skipped.
                for (int i = 0; i < tables.items.Count; i++) {
                    galrarix.SellarenlisedQuery.Table.Item mqT = tables.items[i];
                    if (mqT.enabled == false || mqT.refresh.enabled == false || dependencyDoneList.Contains("[" + mqT.ID.ToString() + "]")) continue;
                    dependencyDoneList = dependencyDoneList + "[" + mqT.ID.ToString() + "]";
                    string errMessage;
                    if (_TableUpdateRecursive(userSessionID, mqT, null, true, ref dependencyDoneList, out errMessage) == false) {
                        errorMessage += "Table Code " + mqT.code + " Error:" + errMessage;
                    }
                }
                if (errorMessage.Length == 0) return true;
                return false;
            } catch (System.Exception e) {
                errorMessage = "Failed to data refresh all Sellarenlised Query Tables on Database:" + code + ".\r\n" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Updates one table: makes sure the table list is loaded, copies title and code into the
        /// schema table, applies the seed change or data refresh with its dependents, then resyncs
        /// the in-memory product. Success is judged by an empty errorMessage after the resync.
        /// </summary>
        public bool TableUpdate(Guid userSessionID, galrarix.SellarenlisedQuery.Table.Item mqTableItem, galrarix.Query.Command.Item newSeedQueryItem, bool forceDataRefresh, out string errorMessage) {

            // The done list starts with the table itself, so dependents that trigger back on it
            // are not re-run.
            string deps = "[" + mqTableItem.ID.ToString() + "]";
            if (TableLoadAll(out errorMessage) == false) {
                return false;
            }
            mqTableItem.dataModel.tableItem.description.xntext = mqTableItem.title;
            mqTableItem.dataModel.tableItem.code = mqTableItem.code;
            if (_TableUpdateRecursive(userSessionID, mqTableItem, newSeedQueryItem, forceDataRefresh, ref deps, out errorMessage)==false) {
                return false;
            }
            TableResyncCoreMemory(mqTableItem, false, out errorMessage);
            return (errorMessage.Length==0);
        }

        /// <summary>
        /// Updates one table and cascades: a new seed with outputs triggers a full TableSync,
        /// otherwise forceDataRefresh on an enabled table runs a data refresh. Afterwards
        /// dependents that trigger on this table are updated recursively with forced refresh, and
        /// the first failure stops the cascade.
        /// </summary>
        public bool _TableUpdateRecursive(Guid userSessionID, galrarix.SellarenlisedQuery.Table.Item mqTableItem, galrarix.Query.Command.Item newSeedQueryItem, bool forceDataRefresh, ref string dependencyDoneList, out string errorMessage) {
			errorMessage = "";
			try {
				galrarix.SellarenlisedQuery.Table.Item newTableMeta;
				// The table must already have stored Meta XML; an unsaved table cannot be updated.
				string xml = settings.Find(settings.TableKey(mqTableItem.ID, "Meta"), "");
				if (xml == null || xml.Length == 0) {
					errorMessage = "Cannot update Sellarenlised Query Table Id as was not found Id:" + mqTableItem.ID.ToString() + " Code:" + mqTableItem.code;
					return false;
				}
				newTableMeta = new galrarix.SellarenlisedQuery.Table.Item();
                newTableMeta.SerializeStringRead(xml);
				// Saves the incoming metadata before rebuilding or refreshing.
				TableDetailsUpdate(mqTableItem, false);
				if (newSeedQueryItem != null && newSeedQueryItem.output.items.Count > 0) {
					if (TableSync(userSessionID, mqTableItem, newSeedQueryItem, out errorMessage)==false) {
						return false;
					}
                } else if(forceDataRefresh==true && mqTableItem.enabled == true && mqTableItem.refresh.enabled == true) {
					if (library.SqlTableDataRefresh(userSessionID, mqTableItem, out errorMessage) == false) {
						return false;
					}
                }
				// Dependents cascade only on a forced refresh or a new seed.
				if (forceDataRefresh == true || newSeedQueryItem!=null) {
					// This local list shadows the tables field.
					RefreshDependentList tables = TableDependenciesList(mqTableItem, ref dependencyDoneList);
					if (tables == null) return true;
					if (tables.items.Count == 0) return true;
					for (int i = 0; i < tables.items.Count; i++) {
						galrarix.SellarenlisedQuery.Table.Item table = tables.items[i].mqTableItem;
						if (table!=null) {
							if (_TableUpdateRecursive(userSessionID, table, null, true, ref dependencyDoneList, out errorMessage) == false) {
								return false;
							}
						}
					}
				}
				return true;
			}catch (Exception e){
				errorMessage = "Cannot update Sellarenlised Query Table '" + library.SqlTableNameFullGet(mqTableItem) + "' Code:" + mqTableItem.code + ".\r\n" + e.Message;
				return false;
			}
		}

		/// <summary>
		/// Chooses the session used to run a table's seed. It returns the caller's session unless
		/// the table has a refresh user mode and run-as token and the caller is not the configured
		/// editor or run-as user. In that case it opens a session from the token, through the
		/// gateway for gateway seeds or locally otherwise, and the caller must close it.
		/// </summary>
		public bool TableUserSessionIdGetForDataRefresh(Guid userSessionID, galrarix.SellarenlisedQuery.Table.Item mqTableItem, out Guid runAsUserSessionId, out string errorMessage) {
			errorMessage = "";
			runAsUserSessionId = userSessionID;
			try {
                if (mqTableItem.security.refreshUserMode.Length == 0) return true;
                if (mqTableItem.security.runAsToken.Length == 0) return true;
                // [Editor] is tested before [RunAs], so the editor user name applies when both are
                // present.
                if (mqTableItem.security.refreshUserMode.Contains("[Editor]") || mqTableItem.security.refreshUserMode.Contains("[RunAs]")) {
                    Server.UserSession.Item usr;
                    // If the caller's session is not found, the caller's session ID is returned
                    // unchanged.
                    if (_core.server.userSession.FindID(userSessionID, out usr)) {
                        string un = "";
                        if (mqTableItem.security.refreshUserMode.Contains("[Editor]")) {
                            if (mqTableItem.security.editUserName.Equals(usr.user.code, StringComparison.OrdinalIgnoreCase)) return true;
                            un = mqTableItem.security.editUserName;
                        } else if (mqTableItem.security.refreshUserMode.Contains("[RunAs]")) {
                            if (mqTableItem.security.runAsUserName.Equals(usr.user.code, StringComparison.OrdinalIgnoreCase)) return true;
                            un = mqTableItem.security.runAsUserName;
						}
						Types.User.Details toSessionData;
                        bool isGateway = false;
						// A gateway seed uses a gateway session; if creating it fails or throws,
						// the local session create is tried.
						if (_core._gateway != null && _core._gatewayCodeList!=null && _core._gatewayCodeList.Length>0 && _core._gatewayCodeList.Contains("," + mqTableItem.seed.queryItem.serviceCode + ",")) {
							galrarix.Eval.Library eval = new galrarix.Eval.Library();
                            Guid foundGatewayUserSessionId = Guid.Empty;
							try {
								if (eval.GatewayUserSessionCreate(_core._gateway, mqTableItem.security.runAsToken, "", "", 15, ref foundGatewayUserSessionId) == true) {
                                    runAsUserSessionId = foundGatewayUserSessionId;
                                    isGateway = true;
                                }
							} catch {
							}
						}
                        if (isGateway == false) {
                            // Local sessions are made from the run-as token with the caller's app
                            // and machine; failure fails the refresh.
                            if (_core.server.user.SessionCreate(mqTableItem.security.runAsToken, 15, usr.client.appID, un, usr.client.machineName, out toSessionData)) {
                                runAsUserSessionId = toSessionData.userSessionID;
                            } else {
                                errorMessage = "Cannot run Sellarenlised Query '" + mqTableItem.code + "' with Invalid user account " + un;
                                return false;
                            }
                        }
                    }
                }
                return true;
			}catch (Exception e){
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
				errorMessage = e.Message;
				return false;
			}
		} 

        /// <summary>
        /// Reads an instance from an http or https URL or from a file path; the receiver is not
        /// changed and the result needs Sync.
        /// </summary>
        public Item SerializeFileRead(string filename) {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://")) {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(filename);
                string buff2 = xDoc.InnerXml;
                return SerializeStringRead(buff2);
            } else {
                return (galrarix.SellarenlisedQuery.Database.Item)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());
            }
        }

        public galrarix.SellarenlisedQuery.Database.Item SerializeStringRead(string buffer) {
            // An empty buffer yields a fresh instance with a new ID rather than an error; a null
            // buffer throws.
            if (buffer.Length == 0) {
                return new Item();
            } else {
                return (galrarix.SellarenlisedQuery.Database.Item)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
            }
        }

        public void SerializeFileWrite(string filename) {
            galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeStringWrite() {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        /// <summary>
        /// Returns the XML form, or the exception message if serialization throws, so callers get a
        /// string either way.
        /// </summary>
        public override string ToString() {
            try {
                return galrarix.Library.Serialize.XmlStringWrite(this);
            } catch (Exception ie) {
                return ie.Message;
            }
        }
    }
}
