/*
 * Keeps an ordered list of DataRecordItem records together with a display list, options and
 * unserialized tag and history references, and gives list-style access to the records. Sorting
 * works by column numbers: the overloads taking up to three ints drop the -77 placeholder values
 * and pass the rest to the list-based OrderBy. That method picks ascending or descending for each
 * column from its sign. Each sort replaces the records field with a new list rather than sorting
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace galrarix.Types.Writeback
{
    /// <summary>
    /// Serialized as WritebackDataList in the Types.WriteBack namespace; tag and history are
    /// excluded from XML, so they come back null after deserialization.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Types.WriteBack", TypeName = "WritebackDataList")]
    public class DataList
    {
        public DisplayList displayList;
        [XmlIgnore]
        public object tag;
        [XmlIgnore]
        public HistoryItem history;
        /// <summary>
        /// Each record is written as a Records element; the list starts empty so Add works on a
        /// fresh instance.
        /// </summary>
        [XmlElement("Records")]
        public List<DataRecordItem> records = new List<DataRecordItem>();
        public Options options = new Options();

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; displayList stays null here
        /// until it is assigned or read from XML.
        /// </summary>
        public DataList() { }
        public DataList(DisplayList displayList)
        {
            this.displayList = displayList;
        }

        /// <summary>
        /// Same as Get and Set; an index outside the list throws from List.
        /// </summary>
        [XmlIgnore]
        public DataRecordItem this[int index]
        {
            get
            {
                return records[index];
            }
            set
            {
                records[index] = value;
            }
        }
        public DataRecordItem Get(int index)
        {
            return records[index];
        }
        public void Set(int index, DataRecordItem item)
        {
            records[index] = item;
        }

        public void Add(DataRecordItem recordItem)
        {
            records.Add(recordItem);
        }
        /// <summary>
        /// Removes only the first record equal to the argument and does nothing if none matches.
        /// </summary>
        public void Remove(DataRecordItem recordItem)
        {
            records.Remove(recordItem);
        }
        public void Insert(int index, DataRecordItem item)
        {
            records.Insert(index, item);
        }
        public void Clear()
        {
            records.Clear();
        }

        /// <summary>
        /// Sorts ascending by the first field, fields[0].
        /// </summary>
        public void OrderBy()
        {
            OrderBy(1, -77, -77);
        }
        public void OrderBy(int column1)
        {
            OrderBy(column1, -77, -77);
        }
        public void OrderBy(int column1, int column2)
        {
            OrderBy(column1, column2, -77);
        }
        /// <summary>
        /// -77 means no column, so OrderBy(2, -77, -77) gives sc = [2], an ascending sort on
        /// fields[1].
        /// </summary>
        public void OrderBy(int column1, int column2, int column3)
        {
            List<int> sc = new List<int>();
            if (column1 != -77)
            {
                sc.Add(column1);
            }
            if (column2 != -77)
            {
                sc.Add(column2);
            }
            if (column3 != -77)
            {
                sc.Add(column3);
            }

            OrderBy(sc);
        }
        /// <summary>
        /// Each entry is a 1-based field number whose sign sets direction: positive sorts
        /// ascending, negative descending. Example: [2, -3] sorts ascending by fields[1], then
        /// descending by fields[2] among records with equal fields[1]. A null or empty list, or one
        /// with more than three entries, leaves records unchanged. LINQ ordering is stable, so ties
        /// keep their earlier order.
        /// </summary>
        public void OrderBy(List<int> sc)
        {
            if (sc == null || sc.Count == 0)
            {
                return;
            }

            if (sc.Count == 1)
            {
                if (sc[0] > 0)
                {
                    // ToList builds a new list, so a caller still holding the old records list
                    // keeps the unsorted one.
                    records = records.OrderBy(i => i.fields[Math.Abs(sc[0]) - 1]).ToList();
                }
                else
                {
                    records = records.OrderByDescending(i => i.fields[Math.Abs(sc[0]) - 1]).ToList();
                }
            }
            else if (sc.Count == 2)
            {
                if (sc[0] >= 0 && sc[1] >= 0)
                {
                    records = records.OrderBy(i => i.fields[Math.Abs(sc[0]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[1]) - 1]).ToList();
                }
                else if (sc[0] >= 0 && sc[1] <= 0)
                {
                    records = records.OrderBy(i => i.fields[Math.Abs(sc[0]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[1]) - 1]).ToList();
                }
                else if (sc[0] <= 0 && sc[1] >= 0)
                {
                    records = records.OrderByDescending(i => i.fields[Math.Abs(sc[0]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[1]) - 1]).ToList();
                }
                else if (sc[0] <= 0 && sc[1] <= 0)
                {
                    records = records.OrderByDescending(i => i.fields[Math.Abs(sc[0]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[1]) - 1]).ToList();
                }
            }
            else if (sc.Count == 3)
            {
                // The eight branches cover every sign combination of the three columns, one branch
                // each.
                if (sc[0] >= 0 && sc[1] >= 0 && sc[2] >= 0)
                {
                    records = records.OrderBy(i => i.fields[Math.Abs(sc[0]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[1]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
                else if (sc[0] <= 0 && sc[1] <= 0 && sc[2] <= 0)
                {
                    records = records.OrderByDescending(i => i.fields[Math.Abs(sc[0]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[1]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
                else if (sc[0] >= 0 && sc[1] <= 0 && sc[2] <= 0)
                {
                    records = records.OrderBy(i => i.fields[Math.Abs(sc[0]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[1]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
                else if (sc[0] >= 0 && sc[1] >= 0 && sc[2] <= 0)
                {
                    records = records.OrderBy(i => i.fields[Math.Abs(sc[0]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[1]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
                else if (sc[0] >= 0 && sc[1] <= 0 && sc[2] >= 0)
                {
                    records = records.OrderBy(i => i.fields[Math.Abs(sc[0]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[1]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
                else if (sc[0] <= 0 && sc[1] >= 0 && sc[2] >= 0)
                {
                    records = records.OrderByDescending(i => i.fields[Math.Abs(sc[0]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[1]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
                else if (sc[0] <= 0 && sc[1] >= 0 && sc[2] <= 0)
                {
                    records = records.OrderByDescending(i => i.fields[Math.Abs(sc[0]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[1]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
                else if (sc[0] <= 0 && sc[1] <= 0 && sc[2] >= 0)
                {
                    records = records.OrderByDescending(i => i.fields[Math.Abs(sc[0]) - 1]).ThenByDescending(i => i.fields[Math.Abs(sc[1]) - 1]).ThenBy(i => i.fields[Math.Abs(sc[2]) - 1]).ToList();
                }
            }
        }

    }
}
