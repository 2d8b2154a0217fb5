/*
 * Describes one table of a foundry project: its SQL names, writeback scripts and options, its
 * fields and its test data settings. Tables sort by the non-serialized displayOrder and then by
 * code, which Item's move methods rely on. Test data codes come from a tab-separated list set
 * through TestDataSetCodesSet, or are built by TestDataCodeGet from a prefix and a number.
 * TestDataAdjustForErrors drops the codes of rows that failed and cuts their entries out of the
 * foundry's shared primary key text. Clone copies the table through an XML round trip.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Types.Writeback;

namespace galrarix.Schema.Foundry
{
    public class Table : IComparable<Table>
    {
        // Attributes
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public TableCategory category = TableCategory.Dimension;
        [XmlAttribute]
        public string description = "";
        [XmlAttribute]
        public string folderName = "";
        [XmlAttribute]
        public bool enabled = true;
        [XmlAttribute]
        public bool visible = true;
        [XmlAttribute]
        public bool loadData = true;
        [XmlAttribute]
        public bool writeback = true;
        [XmlAttribute]
        public bool writebackOnly;
        [XmlAttribute]
        public bool writebackRefreshNow;
        [XmlAttribute]
        public bool cascadingDelete;
        [XmlAttribute]
        public bool audit;
        [XmlAttribute]
        public bool designOnly;
        [XmlAttribute]
        public bool menuShow = true;
        [XmlAttribute]
        public bool permissions;
        [XmlAttribute]
        public string sqlTableName = "";
        [XmlAttribute]
        public string sqlTableNameHistory = "";
        [XmlAttribute]
        public bool createTestData;
        [XmlAttribute]
        public int createTestDataRows;

        // sql statements
        [XmlAttribute]
        public string order = "";
        public string sqlWritebackRecords = "";
        public string sqlWritebackDelete = "";
        public string sqlWritebackPreProcess = "";
        public string sqlWritebackPostProcess = "";
        public string sqlJoin = "";
        public string sqlWhere = "";
        public string sqlWhereRoot = "";
        public string jsLibrary = "";
        public string jsSetup = "";
        public string jsSubmit = "";
        public string jsSubmitComplete = "";

        // Order concept
        [XmlAttribute]
        public bool isFlagged;
        /// <summary>
        /// Kept only in memory; Item.TableOrderSet assigns it after a load and before any move.
        /// </summary>
        [XmlIgnore]
        public int displayOrder;

        // dataEntry
        public int dataEntryWidth;
        public int dataEntryHeight;
        public int dataEntryColumns;

        // test data 
        public string WritebackRecLock = "";

        // Data Elements
        [XmlElement("fields")]
        public List<Field> fields = new List<Field>();

        // Helper for query editor
        public galrarix.Query.Command.Item queryItem;

        // P/K of tables just inserted
        private string _testDataPrimaryKeyTables = "";

        // instructors
        public Table()
        {
        }

        // sort controller
        public string CompareBuffer()
        {
            // Six-digit padding keeps the orders Item assigns (1000, 1100...) comparable as text,
            // e.g. "001000" before "001100", with code breaking ties.
            return displayOrder.ToString("000000") + code;
        }
        public int CompareTo(Table other)
        {
            return CompareBuffer().CompareTo(other.CompareBuffer());
        }

        // ToString
        public override string ToString()
        {
            // A table with an empty ID shows its description instead of its code.
            if (ID.Equals(Guid.Empty))
                return description;
            return code;
        }

        // get test data codes
        private string[] _testDataCodes;
        public void TestDataSetCodesSet(string data)
        {
            // A null or empty value clears the codes, so TestDataCodeGet falls back to generated
            // codes; "A1\tB2" gives ["A1", "B2"].
            if (data == null || data.Length == 0)
            {
                _testDataCodes = null;
                return;
            }
            _testDataCodes = data.Split('\t');
        }
        public string[] TestDataSetCodesGet()
        {
            return _testDataCodes;
        }
        public void TestDataAdjustForErrors(DataList dataList,StatusList statusList, Item foundry)
        {
            // Failed rows are tied to codes through the field at display path "/Code"; without
            // that field nothing is adjusted.
            var iPko = dataList.displayList.FindCodePathIndex("/Code");   
            if (iPko == -1)
                return;

            var testDataPrimaryKeyStr = foundry.TestDataPrimaryKeyListGet();
            // Example: table code "CUST" gives "CUST:=", and its group in the key buffer is found
            // as "[CUST:=" or, failing that, ":CUST:=".
            var key = dataList.displayList.tableCode + ":=";
            
            // load data codes
            var sb = new StringBuilder();
            // Unset _testDataCodes counts as no codes. Tabs on both sides let each code match only as a
            // whole "\tcode\t", so "\tA1\t" never hits "A10".
            foreach (var buf in _testDataCodes ?? new string[0])
            {
                sb.Append("\t");
                sb.Append(buf);
            }
            sb.Append("\t");
            var listOfCodes = sb.ToString();

            // adjust
            string codeStr = null;
            // The results are stored only after every status row is handled, so a failure outside
            // the per-row handling leaves both the foundry's key buffer and this table's codes
            // unchanged.
            try
            {
                // Each status item's rowIndex picks the record; a failure on one row is swallowed
                // by the inner catch, so the remaining rows are still processed.
                foreach (var si in statusList.items)
                {
                    try
                    {
                        codeStr = Strings.FormatObject(dataList.records[si.rowIndex].fields[iPko].value);
                        // Example: codes "\tA1\tA2\t" with failed code A1 become "\tA2\t".
                        listOfCodes = listOfCodes.Replace("\t" + codeStr + "\t", "\t");  // removed from list of possible codes

                        // remove PK if present
                        if (testDataPrimaryKeyStr.Contains(key))
                        {
                            var ix = testDataPrimaryKeyStr.IndexOf("[" + key);
                            if (ix < 0)
                                ix = testDataPrimaryKeyStr.IndexOf(":" + key);
                            if (ix >= 0)
                            {
                                // within limits
                                var pkHi = testDataPrimaryKeyStr.IndexOf("####", ix);   // limit of this code group
                                // The match counts only when it lies before the group's closing
                                // "####"; with no "####" after ix, pkHi is -1 and nothing is
                                // removed.
                                var ulPkStart = testDataPrimaryKeyStr.IndexOf("\t" + codeStr + "\t", ix); // this PK set matches code
                                if (ulPkStart < pkHi)
                                {
                                    // locate key start
                                    var iKeyStart = -1;
                                    // Walks back from the code match to the nearest '[', the start
                                    // of that entry, looking no further than 500 characters before
                                    // the key position.
                                    for (int i = ulPkStart; i >= ix - 500 && i >= 0; i--)
                                    {
                                        if (testDataPrimaryKeyStr[i] == '[')
                                        {
                                            iKeyStart = i;
                                            break;
                                        }
                                    }

                                    // locate pk start
                                    var iPkStart = -1;
                                    // Walks forward to the first '\n', the end of that entry, so
                                    // the removed span runs from '[' through '\n' inclusive.
                                    for (int i = ulPkStart; i <= pkHi; i++)
                                    {
                                        if (testDataPrimaryKeyStr[i] == '\n')
                                        {
                                            iPkStart = i;
                                            break;
                                        }
                                    }

                                    // remove PK text
                                    if (iKeyStart != -1 && iPkStart != -1)
                                    {
                                        // Example: '[' at 10 and '\n' at 40 give a 31-character
                                        // span starting at 10; ReplaceFirst removes only its first
                                        // occurrence.
                                        var pkText = Strings.MidZ(testDataPrimaryKeyStr, iKeyStart, iPkStart - iKeyStart + 1);
                                        testDataPrimaryKeyStr = Strings.ReplaceFirst(testDataPrimaryKeyStr, pkText, "");
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }

                // adjust code string
                if (listOfCodes.StartsWith("\t"))
                    listOfCodes = Strings.ReplaceFirst(listOfCodes, "\t", "");
                // Trimming both ends turns "\tA2\t" into "A2", the plain tab-separated form that
                // TestDataSetCodesSet splits.
                if (listOfCodes.EndsWith("\t"))
                    listOfCodes = Strings.ReplaceLast(listOfCodes, "\t", "");
                // Collapses a doubled tab so that Split does not yield an empty code.
                if (listOfCodes.Contains("\t\t"))
                    listOfCodes = listOfCodes.Replace("\t\t", "\t");

                // set updates
                foundry.TestDataPrimaryKeyListSet(testDataPrimaryKeyStr);
                TestDataSetCodesSet(listOfCodes);
            }
            catch { }
        }
        public string TestDataCodePrefix()
        {
            var description = this.description;
            var code = description.Replace(" ", "_").Replace("&", "").Replace("'", "").Replace("#", "")
                .Replace("(", "").Replace(")", "").Replace("/", "").Replace(":", "").Replace("`", "")
                .Replace(" ", "_").Replace("__", "_");
            var buf = Strings.MidZ(code, 0, 1).ToUpper();
            // The two-letter form applies only to single-word descriptions longer than three
            // characters; a third part, if any, adds one more initial.
            if (!code.Contains("_") && code.Length > 3)
            {
                var s2 = 1;
                var s3 = Strings.MidZ(code, 1, 1).ToUpper();
                if (s3.Equals("O") || s3.Equals("I"))
                    s2 = 2;
                buf += Strings.MidZ(code, s2, 1).ToUpper();
            }
            var parts = code.Split('_');
            if (parts.Length > 1)
            {
                buf += Strings.MidZ(parts[1], 0, 1).ToUpper();
                if (parts.Length > 2)
                    buf += Strings.MidZ(parts[2], 0, 1).ToUpper();
            }
            // When no usable letter remains, the prefix falls back to "C".
            if (buf.Trim().Length <= 0)
                return "C";

            return Strings.CodeGroomForInvalidChars(buf);
        }
        public string TestDataCodeGet(string tablePrefix, Random seedRandom, int customNo = -1)
        {
            // With no customNo, the number is drawn from 1..max, the default max being 25; a
            // customNo of 0 is raised to 1.
            var max = TestDataMaxRows();
            var no = 1;
            if (customNo >= 0)
                no = Math.Max(customNo, 1);
            else
                no = seedRandom.Next(1, max + 1);  // 1-base
            // A number within the code list returns that code. Past the end of the list, a table
            // that is not designOnly reuses the first code, while a designOnly table falls through
            // to a generated code.
            if (_testDataCodes != null && _testDataCodes.Length > 0)
            {
                if (no <= _testDataCodes.Length)
                    return _testDataCodes[no - 1];
                if (!designOnly)
                    return _testDataCodes[0];
            }
            if (no <= 0)
                no = 1;
            else if (no > max)
                no = max;
            // Width follows max: with max 25 and prefix "CU", number 7 gives "CU007"; with max 9
            // it gives "CU7"; above 999999 the number is unpadded.
            if (max <= 9)
                return tablePrefix + no.ToString();
            if (max <= 999)
                return tablePrefix + string.Format("{0:000}", no);
            if (max <= 9999)
                return tablePrefix + string.Format("{0:0000}", no);
            if (max <= 99999)
                return tablePrefix + string.Format("{0:00000}", no);
            if (max <= 999999)
                return tablePrefix + string.Format("{0:000000}", no);
            return tablePrefix + no.ToString();
        }
        public int TestDataMaxRows()
        {
            // Zero or a negative row count means the default of 25 rows.
            if (createTestDataRows <= 0)
                return 25;
            return createTestDataRows;
        }

        // reset for no records
        public void TestDataReset()
        {
            _testDataPrimaryKeyTables = "";
        }
        // dynamic primary key storage
        public void TestDataPrimaryKeyTablesSet(string primaryKeyTables)
        {
            _testDataPrimaryKeyTables = primaryKeyTables;
        }
        public string TestDataPrimaryKeyTablesGet()
        {
            return _testDataPrimaryKeyTables;
        }

        // Find
        public galrarix.Schema.Table.Item FindDataModelTable(galrarix.Schema.Product.Item pi)
        {
            // Matches by ID against the product's data model tables, returning the first hit or
            // null.
            foreach (var ti in pi.table.items)
            {
                if (ti.ID.Equals(this.ID))
                    return ti;
            }
            return null;
        }

        // Find FieldItem
        public Field FindFieldId(Guid Id)
        {
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].ID.Equals(Id))
                {
                    return fields[i];
                }
            }
            return null;
        }
        public Field FindFieldCode(string code)
        {
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].code.Equals(code))
                {
                    return fields[i];
                }
            }
            return null;
        }
        public void FieldMoveUp(Field fi)
        {
            if (fields.Count == 0)
                return;

            // locate field
            var current = fields.IndexOf(fi);
            // An absent field or the first one stays put; otherwise inserting one place earlier
            // and then deleting the old copy, now at current + 1, moves it up.
            if (current <= 0)
                return;

            // insert into list
            fields.Insert(current - 1, fi);

            // remove from list             
            fields.RemoveAt(current + 1);
        }
        public void FieldMoveDown(Field fi)
        {
            if (fields.Count == 0)
                return;

            // locate field
            var current = fields.IndexOf(fi);
            // An absent field or the last one stays put; otherwise removing it and inserting one
            // place later moves it down.
            if (current < 0 || current >= fields.Count - 1)
                return;

            // remove from list             
            fields.RemoveAt(current);

            // insert into list             
            fields.Insert(current + 1, fi);
        }

        // business methods
        public bool IsVirtualTable()
        {
            // Example: "(SELECT * FROM x) v" counts as virtual, while "dbo.Sales" does not; the
            // opening bracket is tested after whitespace grooming.
            if (sqlTableName.Length > 0 &&
                sqlTableName.Contains("(") &&
                sqlTableName.Contains(")") &&
                Strings.GroomWhiteSpace(sqlTableName).StartsWith("("))
                return true;
            return false;
        }

        // various serialization methods - XML

        // file/string
        public Table Clone(bool newGUID)
        {
            // by using a string normalization process, this also ensures that the output is a new clone object
            var buffer = Serialize.XmlStringWrite(this);
            // Empty serialized text yields a blank Table instead of a parse attempt.
            if (buffer.Length == 0)
                return new Table();
            var ti = (Table)Serialize.XmlStringRead(buffer, GetType());
            // Only the table ID is renewed; field IDs are kept as serialized.
            if (newGUID)
                ti.ID = Guid.NewGuid();
            return ti;
        }
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
        /// <summary>
        /// An empty buffer gives a default Table; a non-empty one is parsed into a new object,
        /// leaving this one unchanged.
        /// </summary>
        public Table SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new Table();
            return (Table)Serialize.XmlStringRead(buffer, GetType());
        }
    }
}
