/*
 * Holds an ordered list of FilterItem entries plus the top, topPercent and distinct settings, and
 * looks entries up by name or by codePath. Each lookup walks items in list order and stops at the
 * first entry that qualifies, so the order in which entries were added or inserted decides which
 * duplicate wins. Code-path lookups accept an exact path or a pattern in which "..." stands for
 * any run of characters. The indexed forms pick either the n-th exact match or the pattern match
 * whose _index equals n. Clone and ToString use the same string round trip as SerializeStringWrite
 * and SerializeStringRead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace galrarix.Query.Command
{
    [Serializable()]
    [XmlType(Namespace = "Query.Filter", TypeName = "QueryFilterList")]
    public class FilterList
    {
        public FilterList()
        {
        }

        /// <summary>
        /// Same access as Get and Set. It is marked XmlIgnore so the entries are written only once,
        /// through the items field.
        /// </summary>
        [XmlIgnore()]
        public FilterItem this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        [XmlElement("FilterItem")]
        public List<FilterItem> items = new List<FilterItem>();
        [XmlAttribute("top")]
        public int top = 0;
        [XmlAttribute("topPerc")]
        public bool topPercent = false;
        [XmlAttribute("distinct")]
        public bool distinct = false;

        public void Clear()
        {
            top = 0;
            topPercent = false;
            items.Clear();
        }

        /// <summary>
        /// Makes the copy by writing this instance to a string and reading a new instance back, so
        /// only what that string carries reaches the copy. A write failure surfaces as the
        /// exception thrown by SerializeStringWrite.
        /// </summary>
        public FilterList Clone()
        {
            string buffer = SerializeStringWrite();
            return SerializeStringRead(buffer);
        }

        public string SerializeStringWrite()
        {
            try
            {
                return galrarix.Library.Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                // Only the message text of the failure is kept, prefixed with the type and method
                // name; the caught exception is not passed on as an inner exception.
                throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\n" + e.Message);
            }
        }

        public FilterList SerializeStringRead(string buffer)
        {
            // An empty buffer gives a new empty list without calling the reader. The result never
            // depends on this instance's contents, only on its runtime type.
            if (buffer.Length == 0)
                return new FilterList();
            return (FilterList)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        public override string ToString()
        {
            try
            {
                // Unlike SerializeStringWrite, a failure here returns the exception message as the
                // text instead of throwing.
                return galrarix.Library.Serialize.XmlStringWrite(this);
            }
            catch (Exception xe)
            {
                return xe.Message;
            }
        }

        public FilterItem Get(int index)
        {
            return items[index];
        }

        public void Set(int index, FilterItem item)
        {
            items[index] = item;
        }

        public void Add(FilterItem queryFilterItem)
        {
            items.Add(queryFilterItem);
        }

        public void Remove(FilterItem queryFilterItem)
        {
            items.Remove(queryFilterItem);
        }

        public void Insert(int index, FilterItem item)
        {
            items.Insert(index, item);
        }

        /// <summary>
        /// Names match case-insensitively. An entry whose name matches but has too few values is
        /// skipped and the search goes on, so a later entry with the same name can still supply the
        /// value.
        /// </summary>
        public string FindNameValue(string name, int valueIndex, string defaultValue)
        {
            foreach (FilterItem item in items)
            {
                if (item.name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    if (valueIndex < item.items.Count)
                        return item.items[valueIndex].value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// This overload matches names by case-sensitive prefix, not equality. It sets isEncrypted
        /// when the matching entry's codePath has one of the prefixes or the suffix checked below.
        /// isEncrypted is cleared first, so it is false whenever defaultValue is returned.
        /// </summary>
        public string FindNameValue(string name, int valueIndex, string defaultValue, out bool isEncrypted)
        {
            isEncrypted = false;
            foreach (FilterItem item in items)
            {
                if (item.name.StartsWith(name))
                {
                    if (valueIndex < item.items.Count)
                    {
                        if (item.codePath != null)
                        {
                            if (item.codePath.StartsWith("/Pass") ||
                                item.codePath.StartsWith("/__sysFldPassword") ||
                                item.codePath.EndsWith("DESenc"))
                            {
                                isEncrypted = true;
                            }
                        }
                        return item.items[valueIndex].value;
                    }
                }
            }
            return defaultValue;
        }

        public FilterItem FindName(string filterName)
        {
            foreach (FilterItem item in items)
            {
                if (item.name.Equals(filterName, StringComparison.OrdinalIgnoreCase))
                    return item;
            }
            return null;
        }

        public bool FindCodePathStartWithPresent(string codePath)
        {
            bool present = false;
            foreach (FilterItem item in items)
            {
                if (item.codePath.StartsWith(codePath))
                {
                    present = true;
                    break;
                }
            }
            return present;
        }

        /// <summary>
        /// Passes index 0. For an exact path that means the first match; for a "..." pattern it
        /// means the entry whose _index is 0. Returns -1 when no entry qualifies.
        /// </summary>
        public int FindCodePathIndex(string codePath)
        {
            FilterItem filterItem;

            if (FindCodePath(codePath, 0, out filterItem))
                return items.IndexOf(filterItem);
            return -1;
        }

        /// <summary>
        /// filterIndex has the meaning described for the indexed FindCodePath. defaultValue comes
        /// back both when no entry qualifies and when valueIndex is past that entry's values.
        /// </summary>
        public string FindCodePathValue(string codePath, int filterIndex, int valueIndex, string defaultValue)
        {
            FilterItem filterItem;

            if (FindCodePath(codePath, filterIndex, out filterItem))
                if (valueIndex < filterItem.items.Count)
                    return filterItem.items[valueIndex].value;
            return defaultValue;
        }

        public bool FindCodePath(string codePath)
        {
            bool present = false;
            foreach (FilterItem item in items)
            {
                if (item.codePath.Equals(codePath))
                {
                    present = true;
                    break;
                }
            }
            return present;
        }

        /// <summary>
        /// Patterns go to the indexed overload with -1, which takes the first pattern match
        /// whatever its _index.
        /// </summary>
        public bool FindCodePath(string codePath, out FilterItem xitem)
        {
            if (codePath.Contains("..."))
                return FindCodePath(codePath, -1, out xitem);

            foreach (FilterItem item in items)
            {
                if (item.codePath.Equals(codePath))
                {
                    xitem = item;
                    return true;
                }
            }
            xitem = null;
            return false;
        }

        /// <summary>
        /// For a pattern starting with "...", every "..." is removed and the rest must be a suffix,
        /// so "..._total" matches "/a/b_total". Any other pattern is split at its first "..." into
        /// a head that must be a prefix and a tail that must be a suffix, so "/a/.../x" matches
        /// "/a/b/c/x". For patterns, index is compared with the entry's own _index; for exact paths
        /// it counts matches. -1 takes the first match in both cases.
        /// </summary>
        public bool FindCodePath(string codePath, int index, out FilterItem xitem)
        {
            if (codePath.Contains("..."))
            {
                if (codePath.StartsWith("..."))
                {
                    string buf = codePath.Replace("...", "");
                    foreach (FilterItem item in items)
                    {
                        if (item.codePath.EndsWith(buf))
                        {
                            if (item._index == index || index == -1)
                            {
                                xitem = item;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    int qq = codePath.IndexOf("...");
                    string a = galrarix.Library.Strings.MidZ(codePath, 0, qq);
                    string b = galrarix.Library.Strings.MidZ(codePath, qq + 3, 1000);
                    foreach (FilterItem item in items)
                    {
                        if (item.codePath.StartsWith(a) && item.codePath.EndsWith(b))
                        {
                            if (item._index == index || index == -1)
                            {
                                xitem = item;
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                // hits is compared before it is incremented, so index is zero-based: index 1
                // returns the second entry with this exact path.
                int hits = 0;
                foreach (FilterItem item in items)
                {
                    if (item.codePath.Equals(codePath))
                    {
                        if (hits == index || index == -1)
                        {
                            xitem = item;
                            return true;
                        }
                        hits++;
                    }
                }
            }

            xitem = null;
            return false;
        }

        /// <summary>
        /// For wildcard patterns, each pass takes the first match among the items not yet counted.
        /// </summary>
        public int FindCodePathCount(string codePath)
        {
            int count = 0;
            if (codePath.Contains("..."))
            {
                // The scan runs on a separate FilterList holding the same references, so removing
                // counted entries leaves this list untouched. Each removal keeps the next
                // FindCodePath call from returning that entry again, and the loop ends when
                // nothing left fits the pattern.
                FilterList rest = new FilterList();
                rest.items.AddRange(items);
                FilterItem fi;
                while (rest.FindCodePath(codePath, -1, out fi))
                {
                    rest.items.Remove(fi);
                    count++;
                }
            }
            else
            {
                // Exact paths are counted in a single pass with case-sensitive equality.
                foreach (FilterItem item in items)
                {
                    if (item.codePath.Equals(codePath))
                        count++;
                }
            }
            return count;
        }
    }
}
