/*
 * Defines a foundry project: generation settings, branding, its tables, value lists, resources and
 * a table dependency order, all saved as one XML document. Table.displayOrder is not serialized,
 * so SerializeFileRead renumbers it with TableOrderSet after loading. The move methods renumber,
 * swap two neighbours' orders and re-sort the list. Test data generation keeps a shared primary
 * key text buffer here, cleared together with each table's state by TestDataReset.
 * Table.TestDataAdjustForErrors reads that buffer and writes it back through
 * TestDataPrimaryKeyListSet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using galrarix.Library;

namespace galrarix.Schema.Foundry
{
    public class Item
    {
        // Attribute Members
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string title = "";
        [XmlAttribute]
        public string description = "";
        [XmlAttribute]
        public string comments = "";
        [XmlAttribute]
        public string sqlDatabaseName = "";
        [XmlAttribute]
        public string author = "";
        [XmlAttribute]
        public string urlDefaultReport = "";
        [XmlAttribute]
        public string themeMode = "";
        [XmlAttribute]
        public string themeCustom = "";

        // Version information
        public Version version = new Version();
        public bool excelWorkbook;
        public bool prefixTablesWithProductCode = true;
        public bool breakOnFirstError;
        public bool localConnectionUse = true;
        public bool publisherImport = true;
        public bool allowQueryBuilder = true;
        public bool identityModel = true;
        public bool sqlConstraints = true;
        public bool restartService = true;
        public bool automaticAdjustments = true;
        public string outputFolder = "";
        public string customSQL = "";
        public string customSQLBefore = "";
        public bool createTestData = true;
        public bool permissions;
        public bool clearHistory;
        public bool iconShowPdf = true;
        public bool iconShowExcel = true;
        public bool iconShowInMenu;
        public bool showInfo;
        public bool lookupsShowActiveOnly = true;
        public string lookupsShowActiveColumn = "";
        public bool fabricWarehouseSql;
        public string permissionsUserTableCode = "";
        public string menuFilterTable = "";
        public string newRecordUrlParams = "";

        // Member fields 
        public galrarix.Schema.Branding.Item branding = new galrarix.Schema.Branding.Item();
        public galrarix.Schema.IncludeFile.Item brandingLogo = new galrarix.Schema.IncludeFile.Item();
        /// <summary>
        /// Excluded from XML, so generated SQL held here exists only in memory and is empty after a
        /// load.
        /// </summary>
        [XmlIgnore]
        public string customGeneratedSQL = "";
        [XmlElement("tables")]
        public List<Table> tables = new List<Table>();
        public ValueList valueLists = new ValueList();
        public ResourceList resources = new ResourceList();
        public TableDependancyOrder dependancyOrder = new TableDependancyOrder();
        /// <summary>
        /// Private, so XML serialization skips it; it is seeded with room for 5000 characters and
        /// replaced outright by TestDataPrimaryKeyListSet.
        /// </summary>
        private StringBuilder _testDataPrimaryKeyList = new StringBuilder(5000);

        // Table Order GeneralList
        public galrarix.Schema.GeneralList.List TablesSortedByCode(bool includeDisabled = false)
        {
            // Tables with an empty code are always left out, and disabled ones unless
            // includeDisabled is set; the result is sorted by the GeneralList items' own
            // comparison.
            var glList = new galrarix.Schema.GeneralList.List();
            foreach (var ti in tables)
            {
                if (!includeDisabled && !ti.enabled)
                    continue;
                if (ti.code.Length == 0)
                    continue;

                glList.Add(new GeneralList.Item(ti.code, ti.description, ti));
            }
            glList.items.Sort();
            return glList;
        }

        // various serialization methods
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
        /// <summary>
        /// Unlike SerializeFileRead, this does not call TableOrderSet, so tables read this way keep
        /// displayOrder 0 until renumbered.
        /// </summary>
        public Item SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new Item();
            return (Item)Serialize.XmlStringRead(buffer, GetType());
        }
        public Item SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") ||
                    filename.ToLower().StartsWith("https://"))
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(filename);
                var buffer = xmlDoc.InnerXml;
                var dict = SerializeStringRead(buffer);
                // Every table loads with displayOrder 0, so renumbering restores 1000, 1100,
                // 1200... in file order before any sort or move.
                dict.TableOrderSet();
                return dict;
            }
            else
            {
                var dict = (Item)Serialize.XmlFileRead(filename, GetType());
                dict.TableOrderSet();
                return dict;
            }
        }
       
        // reset for no records
        public void TestDataReset()
        {
            // Clears the project-wide key buffer and each table's own key list, so a new test data
            // run starts with no recorded keys.
            _testDataPrimaryKeyList.Clear();
            for (int i = 0; i < tables.Count; i++)
            {
                tables[i].TestDataReset(); 
            }
        }
        // dynamic primary key storage
        public void TestDataPrimaryKeyListAdd(string primaryKey)
        {
            // Text is appended as given, with no separator, so callers must supply the "[key]\n"
            // framing that TestDataPrimaryKeyExists looks for.
            _testDataPrimaryKeyList.Append(primaryKey);
        }
        public string TestDataPrimaryKeyListGet()
        {
            return _testDataPrimaryKeyList.ToString();
        }
        public void TestDataPrimaryKeyListSet(string data)
        {
            _testDataPrimaryKeyList = new StringBuilder();
            _testDataPrimaryKeyList.Append(data);
        }
        public bool TestDataPrimaryKeyExists(string keyList, string primaryKey)
        {
            // Searches the keyList argument, not this object's buffer. Example: primaryKey "A1"
            // looks for "[A1]\n", so a list holding only "[A10]\n" does not match.
            return keyList.IndexOf("[" + primaryKey + "]\n") >= 0;
        }

        // menu tables for layout
        public Table TableFindCode(string code)
        {
            // Exact, case-sensitive match; the first table with that code is returned, or null
            // when none matches.
            for (int i = 0; i < tables.Count; i++)
            {
                if (tables[i].code.Equals(code))
                {
                    return tables[i];
                }
            }
            return null;
        }
        public Table TableFindId(Guid id)
        {
            if (tables.Count == 0)
                return null;
            for (int i = 0; i < tables.Count; i++)
            {
                if (tables[i].ID.Equals(id))
                {
                    return tables[i];
                }
            }
            return null;
        }
        // table order
        public int TableOrderSet()
        {
            // Example: three tables get 1000, 1100 and 1200, and the method returns 1300, the next
            // free slot; an empty list returns 1000.
            if (tables.Count == 0)
                return 1000;
            var top = 1000;
            foreach (var ti in tables)
            {
                ti.displayOrder = top;
                top += 100;
            }
            return top;
        }
        // move up
        public void TableMoveUp(Table ti)
        {
            // Renumbering first gives every table a distinct order, so the swap below works even
            // straight after a load, when all orders are 0.
            if (tables.Count == 0)
                return;

            // set up table
            TableOrderSet();

            // locate field
            var current = tables.IndexOf(ti);
            // An absent table (-1) or the first one (0) cannot move up.
            if (current <= 0)
                return;

            // swap order
            var lower = tables[current].displayOrder;
            var upper = tables[current - 1].displayOrder;
            tables[current - 1].displayOrder = lower;
            tables[current].displayOrder = upper;
            tables.Sort();
        }

        // Move Down
        public void TableMoveDown(Table ti)
        {
            if (tables.Count == 0)
                return;

            // set up table
            TableOrderSet();

            // locate field
            var current = tables.IndexOf(ti);
            // An absent table or the last one cannot move down; otherwise the orders of it and its
            // successor are swapped, and the list is re-sorted.
            if (current < 0 || current >= tables.Count - 1)
                return;

            // swap order
            var lower = tables[current].displayOrder;
            var upper = tables[current + 1].displayOrder;
            tables[current + 1].displayOrder = lower;
            tables[current].displayOrder = upper;
            tables.Sort();
        }
    }
}
