/*
 * Models a SQL database as a list of tables, each with typed columns, plus joins between tables,
 * serializable to XML through the shared helper and to JSON through Newtonsoft.Json. CleanUp gives
 * every table without an id a new GUID. It then rewrites each join's fromTable and toTable from a
 * matching table id or name to that table's id. TableAdd keeps a new table's id distinct from the
 * ids already present. Join endpoints given as table names become id references only after CleanUp
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using Newtonsoft.Json;
using galrarix.Library;

namespace galrarix.Schema.DatabaseSql
{
    // join definition ----------------------------------------------------------
    [XmlType(Namespace = "DatabaseSql", TypeName = "Join")]
    public class Join
    {
        public string fromTable;
        public string toTable;
        public string type;
        public string sql;

        // constructor
        public Join()
        {
        }
        public Join(string fromTable, string toTable, string type, string sql)
        {
            this.fromTable = fromTable;
            this.toTable = toTable;
            this.type = type;
            this.sql = sql;
        }
    }

    // column definition -------------------------------------------------------
    [XmlType(Namespace = "DatabaseSql", TypeName = "Column")]
    public class Column
    {
        public string name;
        public string description;
        public string dataType;
        public bool isUnique;
        public bool isIdentity;
        public string attr = "";

        // constructors
        public Column()
        {
        }
        /// <summary>
        /// dataType is lowercased, so "NVARCHAR(50)" is stored as "nvarchar(50)", and a null
        /// dataType throws. isNullable has no field of its own and is folded into attr.
        /// </summary>
        public Column(string name, string description, string dataType, 
            bool isUnique, bool isNullable, bool isIdentity, string attributes)
        {
            this.name = name;
            this.description = description;
            this.dataType = dataType.ToLower();
            this.isUnique = isUnique;
            attr = attributes;
            // Example: attributes "DEFAULT 0" with isNullable true gives "DEFAULT 0, NULL"; empty
            // attributes give just "NULL"; a null attributes value throws at Length.
            if (isNullable)
            {
                if (attr.Length > 0)
                    attr += ", ";
                attr += "NULL";
            }
            this.isIdentity = isIdentity;
        }
    }

    // table definition --------------------------------------------------------
    [XmlType(Namespace = "DatabaseSql", TypeName = "Table")]
    public class Table
    {
        public string id;
        public string name;
        public string description;
        public string module;
        public string tableType;
        public List<Column> columns = new List<Column>();

        // constructors
        public Table()
        {
        }
        public Table(string id, string name, string description, string tableType, string module)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            this.module = module;
            this.tableType = tableType;
        }
    }

    // DbTable wrapper --------------------------------------------------------
    [XmlType(Namespace = "DatabaseSql", TypeName = "Db")]
    public class Db
    {
        // Member Lists
        public List<Table> tables = new List<Table>();
        public List<Join> joins = new List<Join>();

        // clean up
        public void CleanUp()
        {
            // Ids are assigned before joins are resolved, so a join that names a table which had
            // no id still resolves to a real id.
            foreach (var ti in this.tables)
            {
                if (string.IsNullOrEmpty(ti.id))
                    ti.id = Guid.NewGuid().ToString();  // auto assigned
            }
            foreach (var ji in joins)
            {
                // The first table whose id or name matches wins; a join endpoint that matches no
                // table keeps its text unchanged, and a null fromTable throws here.
                foreach (var ti in tables)
                {
                    if (ji.fromTable.Equals(ti.id, StringComparison.OrdinalIgnoreCase) ||
                            ji.fromTable.Equals(ti.name, StringComparison.OrdinalIgnoreCase))
                    {
                        ji.fromTable = ti.id; // gets to right place
                        break;
                    }
                }
                // toTable is resolved by the same rule, separately, so one end of a join can
                // resolve while the other does not.
                foreach (var ti in tables)
                {
                    if (ji.toTable.Equals(ti.id, StringComparison.OrdinalIgnoreCase) ||
                        ji.toTable.Equals(ti.name, StringComparison.OrdinalIgnoreCase))
                    {
                        ji.toTable = ti.id; // gets to right place
                        break;
                    }
                }
            }
        }

        // Table manager
        public void TableAdd(Table ti)
        {
            // Only the incoming id is compared, ignoring case; the replacement GUID is not checked
            // again, and the loop stops at the first clash.
            for (var i = 0; i < tables.Count; i++)
            {
                if (string.Equals(ti.id, tables[i].id, StringComparison.OrdinalIgnoreCase))
                {
                    // we have a duplicate, assign a new Id
                    ti.id = Guid.NewGuid().ToString();
                    break;
                }
            }

            // set if still not set
            if (string.IsNullOrEmpty(ti.id))
                ti.id = Guid.NewGuid().ToString();

            // add
            tables.Add(ti);
        }

        // various serialization methods

        // string writes
        public string SerializeStringWriteJson(bool indent = false)
        {
            // With indent false the JSON is written on a single line; the same object graph is
            // used for XML, so both forms carry tables and joins.
            return JsonConvert.SerializeObject(this, indent? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        }

        // file/string
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
        public Db SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty Db instead of a parse attempt.
            if (buffer.Length == 0)
                return new Db();
            return (Db)Serialize.XmlStringRead(buffer, GetType());
        }
        public Db SerializeFileRead(string filename)
        {
            // A case-insensitive http/https prefix loads the document as XML text and reuses the
            // string reader; other names go straight to the file reader.
            if (filename.ToLower().StartsWith("http://") ||
                    filename.ToLower().StartsWith("https://"))
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(filename);
                var buffer = xmlDoc.InnerXml;
                var dict = SerializeStringRead(buffer);
                return dict;
            }
            else
            {
                var dict = (Db)Serialize.XmlFileRead(filename, GetType());
                return dict;
            }
        }
    }
}
