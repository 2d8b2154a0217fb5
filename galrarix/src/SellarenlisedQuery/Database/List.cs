/*
 * Holds the query databases, serialized as XML "Item" elements, and discovers them on the server.
 * The core constructor takes connection details from the "MQSYSDM" product, or the system product
 * when that is missing. SqlDatabaseListLoad uses them to list candidate databases on SQL Server or
 * PostgreSQL and keeps each one that has a 'SYS-DB-Code' row in mdProperties and a valid
 * serialized "Meta" definition. Each kept database is appended with its size figures. The Find
 * overloads look items up by code, allowing an "MQ" prefix, or by ID.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using galrarix.Connection;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Schema.Product;
using galrarix.Schema.Process;

namespace galrarix.SellarenlisedQuery.Database
{
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "MQ.Database", TypeName = "List")]
    public class List
    {
        /// <summary>
        /// Both fields are set only by the core constructor and are needed by SqlDatabaseListLoad;
        /// the parameterless constructor serves XML serialization.
        /// </summary>
        private Core _core;
        internal ItemDetails _conDetails;

        [XmlElement("Item")]
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        public List()
        {
        }

        /// <summary>
        /// Call from software database class
        /// </summary>
        public List(Core core)
        {
            _core = core;
            galrarix.Schema.Product.Item productItem;
            if (!_core.product.FindCode("MQSYSDM", out productItem))
            {
                productItem = _core.product.GetSystem();
            }
            // The primary connection is resolved from the product's connection and template once,
            // and each load creates instances from it.
            _conDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
        }

        /// <summary>
        /// Excluded from XML so only the items list is serialized.
        /// </summary>
        [XmlIgnore]
        public Item this[Int32 index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        /// <summary>
        /// Same search as the overload below, with the match discarded.
        /// </summary>
        public bool Find(string code)
        {
            galrarix.SellarenlisedQuery.Database.Item mqDatabase = null;
            return Find(code, out mqDatabase);
        }

        /// <summary>
        /// Exact codes win over prefixed ones: a full pass compares codes case-insensitively, then
        /// a second pass tries "MQ" plus each code. Example: an item coded "SALES" is found by
        /// "sales" in the first pass and by "mqsales" in the second.
        /// </summary>
        public bool Find(string code, out galrarix.SellarenlisedQuery.Database.Item xItem)
        {
            xItem = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = items[i];
                    return true;
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                if (("MQ" + items[i].code).Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = items[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first item whose ID equals id; xItem stays null when none does.
        /// </summary>
        public bool Find(Guid id, out galrarix.SellarenlisedQuery.Database.Item xItem)
        {
            xItem = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ID.Equals(id))
                {
                    xItem = items[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends to items without clearing it, so each call adds every qualifying database again.
        /// Returns false with errorMessage only when the connection or the listing query fails;
        /// errors for a single database skip or truncate that database.
        /// </summary>
        public bool SqlDatabaseListLoad(out string errorMessage)
        {
            galrarix.Connection.ItemInstance itemInstance = null;
            errorMessage = "";
            string sql = "";
            IDataReader dr = null;
            try
            {
                #region Get Connection
                itemInstance = _conDetails.CreateInstance();
                Access.Open(itemInstance);
                #endregion
                #region Load Samples
                // SQL Server lists only online databases (state 0); PostgreSQL excludes template
                // databases.
                bool isPostgreSQL = itemInstance.IsPostgreSQL;
                if (isPostgreSQL)
                    sql = "SELECT datname AS Name FROM pg_database WHERE datistemplate = false ";
                else
                    sql = "SELECT Name FROM sys.databases db WHERE db.state = 0 ";
                string listToUse = "";
                // Spaces around commas are removed, e.g. "A , B" becomes "A,B"; if the setting
                // cannot be read the list stays empty.
                try { listToUse = _core.client.settings.metadata.product.mqDatabaseRestrictList.Trim().Replace(", ", ",").Replace(", ", ",").Replace(" ,", ",").Replace(" ,", ","); }
                catch { }
                if (listToUse.Length > 0)
                {
                    // Wrapping in commas makes only whole names match: ",A,B," contains ",A," but
                    // not ",AB,", compared in upper case.
                    listToUse = "," + listToUse + ",";
                    if (isPostgreSQL)
                        sql += " and STRPOS(upper( " + Data.QuoteProtect(listToUse, "'", true) + " ),','||upper(datname)||',')>0";
                    else
                        sql += " and charindex(','+upper(name)+',',upper( N" + Data.QuoteProtect(listToUse, "'", true) + " ))>0";
                }
                else
                {
                    // Without a restriction list, names must start with "SLMQ" and at least one
                    // more character, as "_" is a single-character LIKE wildcard.
                    if (isPostgreSQL)
                        sql += " and datname LIKE 'SLMQ_%'";
                    else
                        sql += " and name like 'SLMQ_%'";
                }
                galrarix.Schema.GeneralList.List list = new galrarix.Schema.GeneralList.List();
                dr = Access.DataReaderOpen(itemInstance, sql);
                while (dr.Read())
                {
                    string code = Strings.FormatObject(dr.GetValue(0));
                    list.Add(new galrarix.Schema.GeneralList.Item(code));
                }
                // The reader is closed before the same connection runs the per-database queries.
                Access.DataReaderClose(itemInstance, dr);

                foreach (galrarix.Schema.GeneralList.Item gitem in list.items)
                {
                    string databaseName = gitem.code;
                    if (isPostgreSQL)
                        sql = "select count(*) from \"public\".\"mdProperties\" where \"Code\" ='SYS-DB-Code'";
                    else
                        sql = "select count(*) from [" + databaseName.Replace("]", "]]") + "].[dbo].[mdProperties] where [Code] ='SYS-DB-Code'"; //If not found then part of regular list (not sellarenlised query)
                    try
                    {
                        if (isPostgreSQL)
                        {
                            Access.ConnectionClose(itemInstance);
                            itemInstance = _conDetails.CreateInstance();
                            itemInstance.DatabaseSet(databaseName);
                            Access.Open(itemInstance);
                        }
                        dr = Access.DataReaderOpen(itemInstance, sql);
                        // Keeps the count from the last row read; zero means the database is not a
                        // query database.
                        int found = 0;
                        while (dr.Read())
                        {
                            found = Data.ValInt(dr.GetValue(0));
                        }
                        Access.DataReaderClose(itemInstance, dr);
                        if (found > 0)
                        {
                            Database.Item item = new galrarix.SellarenlisedQuery.Database.Item(_core);
                            #region DATABASE name
                            item.DatabaseNameSet(databaseName);
                            #endregion
                            #region LOAD DATABASE LIST SETTINGS
                            //New database settings storage load mdProperties
                            string propertyValueJson = item.settings.Find(item.settings.DatabaseKey("Meta"), "");
                            if (propertyValueJson == null || propertyValueJson.Length == 0)
                                continue;
                            // The deserialized object replaces the one named above, so the name is
                            // set again; entries with no code or an empty ID are skipped.
                            item = item.SerializeStringRead(propertyValueJson);
                            if (item == null || item.code.Trim().Length == 0 || item.ID.Equals(Guid.Empty))
                                continue;
                            item.DatabaseNameSet(databaseName);
                            // Keeps the code as loaded alongside the editable code.
                            item.orginalCode = item.code;
                            #endregion
                            #region Add to list
                            item.IsPostgreSQLSet(isPostgreSQL);
                            items.Add(item);
                            #endregion
                            #region Load Database Size
                            // Size errors are ignored, and the item is already in the list without
                            // its sizes. SQL Server sizes are in 8 KB pages, so 1280 pages give
                            // 1280 × 8 / 1024 = 10 MB; PostgreSQL sizes are bytes divided by 1024
                            // × 1024.
                            try
                            {
                                if (isPostgreSQL)
                                {
                                    sql = "SELECT SUM(CASE WHEN relkind = 'r' THEN pg_relation_size(oid) ELSE 0 END) / (1024 * 1024) AS DataMB,\n" +
                                          "SUM(CASE WHEN relkind = 't' THEN pg_relation_size(oid) ELSE 0 END) / (1024 * 1024) AS LogMB,\n" +
                                          "SUM(CASE WHEN relkind NOT IN ('r', 't') THEN pg_relation_size(oid) ELSE 0 END) / (1024 * 1024) AS OtherMB\n" +
                                          "FROM pg_class WHERE relkind IN ('r', 't', 'i', 'S')\n"; // 'r' is table, 't' is TOAST, 'i' is index, 'S' is sequence   
                                }
                                else
                                    sql = "SELECT SUM(CASE WHEN type_desc = 'ROWS' THEN size ELSE 0 END) * 8.0 / 1024 AS DataMB,\n" +
                                      "SUM(CASE WHEN type_desc = 'LOG' THEN size ELSE 0 END) * 8.0 / 1024 AS LogMB,\n" +
                                      "(SUM( CASE type_desc WHEN 'ROWS' THEN 0 WHEN 'LOG' THEN 0 ELSE size END) * 8.0 / 1024) AS OtherMB\n" +
                                      "FROM [" + databaseName.Replace("]", "]]") + "].[sys].[database_files]\n";
                                dr = Access.DataReaderOpen(itemInstance, sql);
                                while (dr.Read())
                                {
                                    item.dbSizeDataMb = Data.ValDouble(dr.GetValue(0));
                                    item.dbSizeLogMb = Data.ValDouble(dr.GetValue(1));
                                    item.dbSizeOtherMb = Data.ValDouble(dr.GetValue(2));
                                }
                            }
                            catch { }
                            finally
                            {
                                Access.DataReaderClose(itemInstance, dr);
                            }
                            #endregion
                        }
                    }
                    catch { }
                    finally
                    {
                        Access.DataReaderClose(itemInstance, dr);
                    }
                }
                #endregion

                return true;
            }
            catch (Exception f)
            {
                // The exception text follows a fixed heading line.
                errorMessage = "Could not load Sellarenlised Query Databases\r\n" + f.Message;
                return false;
            }
            finally
            {
                // Runs on every path, closing any open reader and the connection.
                Access.DataReaderClose(itemInstance, dr);
                Access.ConnectionClose(itemInstance);
            }
        }

    }
}
