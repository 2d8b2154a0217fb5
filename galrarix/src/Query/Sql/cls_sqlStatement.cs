/*
 * Holds the pieces used to assemble a SQL statement: the clauses as strings, the joined tables
 * with generated aliases, and the connection and reader used to run it. TableItem names each
 * joined table after its join index. TableList looks those entries up by table ID so callers can
 * find the alias to reference.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace galrarix.Query.Sql
{
    public class TableItem
    {
        public TableItem(int joinIndex, Schema.Table.Item tableItem)
        {
            // The index is zero-padded to at least three digits, so 7 gives J007 and 1234 gives
            // J1234. alais2 starts out equal to this alias.
            this.alais = "J" + string.Format("{0:000}", joinIndex);
            this.alais2 = this.alais;
            this.tableItem = tableItem;
            this.joinUniqueCode = "";
            this.sqlJoin = "";
        }

        /// <summary>
        /// This constructor is for joins reached through a field, and it keeps uniqueCode as
        /// joinUniqueCode.
        /// </summary>
        public TableItem(int joinIndex, Schema.Table.Item tableItem, Schema.Field.Item fieldItem, string uniqueCode)
        {
            this.alais = "J" + string.Format("{0:000}", joinIndex);
            this.alais2 = this.alais;
            this.tableItem = tableItem;
            this.fieldItem = fieldItem;
            this.joinUniqueCode = uniqueCode;
            this.sqlJoin = "";
        }

        public string alais;
        public string alais2;
        public string joinUniqueCode;
        public string sqlJoin = "";

        public Schema.Table.Item tableItem;
        public Schema.Field.Item fieldItem;
    }

    public class TableList
    {
        public void Add(TableItem sqlStatementTableItem)
        {
            this.items.Add(sqlStatementTableItem);
        }

        /// <summary>
        /// A linear search returns the first entry whose table ID matches. On a miss the out value
        /// is null and the result is false, and a table added more than once resolves to its
        /// earliest entry.
        /// </summary>
        public bool FindID(Guid ID, out TableItem xitem)
        {
            for (int index = 0; index < this.items.Count; index++)
            {
                if (items[index].tableItem.ID.Equals(ID))
                {
                    xitem = items[index];
                    return true;
                }
            }

            xitem = null;
            return false;
        }

        /// <summary>
        /// Runs the same first-match search as the overload above but yields only that entry's
        /// alias.
        /// </summary>
        public bool FindID(Guid ID, out string tableAlias)
        {
            for (int index = 0; index < this.items.Count; index++)
            {
                if (items[index].tableItem.ID.Equals(ID))
                {
                    tableAlias = items[index].alais;
                    return true;
                }
            }

            tableAlias = null;
            return false;
        }

        public List<TableItem> items = new List<TableItem>();
    }

    public class Statement
    {
        public System.Data.IDataReader dr;
        public Connection.ItemInstance conn;
        public string select = "";
        public string from = "";
        public TableList tableList = new TableList();
        public string where = "";
        public string whereSecurityRole = "";
        public string having = "";
        public string orderBy = "";
        public string groupBy = "";

        public string command = "";
        public string commandUnResolved = "";
    }
}
