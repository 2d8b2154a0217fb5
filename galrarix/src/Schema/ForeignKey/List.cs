/*
 * Keeps a list of foreign key items, saves and loads it as ForeignKey.xml in a given directory,
 * and links each key's tables and columns to schema IDs. SerializeWrite and SerializeRead both
 * build the path through fileName, so they use the same file. Both log failures through the debug
 * log instead of throwing them. The linking pass needs a table list that is already loaded. It
 * works on the foreignKeyList argument, not on this instance's items, and it rewrites IDs and the
 * resolved flag in place.
 */
using galrarix.Debug;
using galrarix.Library;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Schema.ForeignKey
{
    [Serializable]
    [XmlType(Namespace = "Schema.ForeignKey")]
    public class List
    {
        /// <summary>
        /// A new Guid is assigned every time an instance is constructed.
        /// </summary>
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        public List<Item> items = new List<Item>();

        /// <summary>
        /// XmlIgnore keeps the indexer out of the XML. It reads and writes items directly, so an
        /// index outside 0..Count-1 throws from List&lt;T&gt;.
        /// </summary>
        [XmlIgnore]
        public Item this[int index]
        {
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }

        public void Add(Item xitem)
        {
            this.items.Add(xitem);
        }

        /// <summary>
        /// FolderGroomWithSlash gets the parameter by ref, so only this method's copy of directory
        /// changes; the caller's string stays as it was. The fixed file name is appended to the
        /// groomed value.
        /// </summary>
        public string fileName(string directory)
        {
            Files.FolderGroomWithSlash(ref directory);
            return directory + "ForeignKey.xml";
        }

        /// <summary>
        /// Any exception is logged with the type and method name and then swallowed, so the caller
        /// gets no sign that the write failed.
        /// </summary>
        public void SerializeWrite(string directory)
        {
            try
            {
                galrarix.Library.Serialize.XmlFileWrite(this.fileName(directory), this);
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Returns a new List read from the file and leaves this instance untouched. After any
        /// failure it logs and returns null, so callers must check for null.
        /// </summary>
        public List SerializeRead(string directory)
        {
            try
            {
                return (List)galrarix.Library.Serialize.XmlFileRead(this.fileName(directory), this.GetType());
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Each key starts unresolved and becomes resolved only when both tables are found by
        /// schema and name. Column lookups that fail do not stop the key from being marked
        /// resolved.
        /// </summary>
        public void LinkTablesAndColumnsBasedOnConstriants(galrarix.Schema.Table.List tableList, ForeignKey.List foreignKeyList)
        {
            try
            {
                // Declared outside the loop; each FindSqlTableName call overwrites them through
                // its out parameter.
                galrarix.Schema.Table.Item table1 = null;
                galrarix.Schema.Table.Item table2 = null;
                foreach (ForeignKey.Item foreignKey in foreignKeyList.items)
                {
                    galrarix.Schema.Field.Item field = null;
                    // The reset is needed so that a key whose tables are no longer found does not
                    // keep true from an earlier run.
                    foreignKey.resolved = false;
                    if (tableList.FindSqlTableName(foreignKey.table1.schema, foreignKey.table1.name, out table1))
                    {
                        foreignKey.table1.ID = table1.ID;
                        if (tableList.FindSqlTableName(foreignKey.table2.schema, foreignKey.table2.name, out table2))
                        {
                            foreignKey.table2.ID = table2.ID;
                            // Each matched column gets its field ID. positionJoinOnFieldID ends up
                            // holding the ID of the last column that matched: if columns A and B
                            // both match, it holds B's field ID.
                            foreach (ItemColumn column in foreignKey.table1.items)
                            {
                                if (table1.field.FindSqlNameOrginal(column.name, out field))
                                {
                                    column.ID = field.ID;
                                    foreignKey.table1.positionJoinOnFieldID = field.ID;
                                }
                            }
                            foreach (ItemColumn column in foreignKey.table2.items)
                            {
                                if (table2.field.FindSqlNameOrginal(column.name, out field))
                                {
                                    column.ID = field.ID;
                                    foreignKey.table2.positionJoinOnFieldID = field.ID;
                                }
                            }
                            // Set even when some column names had no matching field.
                            foreignKey.resolved = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the loop, and keys processed before it keep their updated
                // IDs.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }
    }
}
