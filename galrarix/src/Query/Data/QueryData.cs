/*
 * Holds query result rows for display and paging. A RowItem keeps its cell values plus a cat
 * marker that tags it as a total, subtotal or formatting row. GetCategory and the level methods
 * read that marker, and GetFormatDetails turns a "_format:" directive string into a FormatList
 * with column ranges clamped to the table width. Before rows are sorted, each needs SortListSet,
 * because CompareTo orders by the output columns listed in its own row's sort list while keeping
 * total rows last. RowList gathers rows with an optional Block describing the current page, from
 * which it reports whether paging is on and whether the end was reached.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Forms;
using galrarix.Library;

namespace galrarix.Query.Data
{
	[Serializable]
	[XmlTypeAttribute(Namespace = "Query.Data", TypeName = "QueryDataRowItem")]
	public class RowItem : System.IComparable<RowItem>
	{
		/// <summary>
		/// Cells in output column order; CompareTo and GetValueAsString index into this list
		/// directly.
		/// </summary>
		[XmlElement("CellItem")]
		public List<CellItem> cell = new List<CellItem>();
		/// <summary>
		/// Row marker text: a "{T:}" prefix for totals, "{S:" followed by a level and "}" for
		/// subtotals, "_format:" for formatting directives. Empty means a plain row.
		/// </summary>
		public string cat = "";
        /// <summary>
        /// Set through SortListSet and read only by CompareTo.
        /// </summary>
        private SortList _sortList;

        public RowItem()
		{
		}
	
		/// <summary>
		/// Wraps each raw value in a CellItem and appends it as the next column.
		/// </summary>
		public void Add(object value)
		{
			cell.Add(new CellItem(value));
		}
	
		/// <summary>
		/// An index equal to cell.Count passes the range check but fails in cell[index], and that
		/// exception is caught. Every out-of-range index therefore gives defaultValue, as does any
		/// failure in FormatObject. Trimming applies only when the text contains a space, so a
		/// value padded only with tabs comes back unchanged.
		/// </summary>
		public string GetValueAsString(int index, bool trim, string defaultValue = "")
		{
			if (index < 0 || index > cell.Count)
				return defaultValue;
			try
			{
				string value = galrarix.Library.Strings.FormatObject(cell[index].value);
				if (trim)
					if (value.Contains(" "))
						return value.Trim();
				return value;
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Tests run in order, so with checkForFormating a "_format:" anywhere wins.
		/// "{T:}Desc{_format:...}" is Format when the flag is true and Total when it is false.
		/// Without the flag, only a cat that starts with "_format:" is Format.
		/// </summary>
		public RowCategory GetCategory(bool checkForFormating)
		{
			if (cat.Length == 0)
				return RowCategory.None;
			if (checkForFormating && cat.Contains("_format:"))
				return RowCategory.Format;
			if (cat.StartsWith("{T:}"))
				return RowCategory.Total;
			if (cat.StartsWith("{S:"))
				return RowCategory.SubTotal;
			if (cat.StartsWith("_format:"))
				return RowCategory.Format;
			return RowCategory.None;
		}

        /// <summary>
        /// Reads the subtotal level between "{S:" and the next "}" and converts it with ValInt;
        /// non-subtotal rows give 0. cat is passed by ref, so whatever FindBlock does to its ref
        /// argument lands in this row's cat field.
        /// </summary>
        public int GetCategoryLevel()
        {
            if (cat.Length == 0)
                return 0;
            string categoryText = "";
            string categorySource;
            if (cat.StartsWith("{S:"))
                if (galrarix.Library.Strings.FindBlock("{S:", "}", ref cat, out categorySource, out categoryText))
                    return galrarix.Library.Data.ValInt(categoryText);
            return 0;
        }

		/// <summary>
		/// Same level read as GetCategoryLevel, but only for subtotal markers that also contain
		/// "collapse" or "expand" (case-sensitive). Every other row gives 0.
		/// </summary>
		public int GetCategoryLevelExpandCollapse()
		{
			if (cat.Length == 0)
				return 0;
			if (cat.StartsWith("{S:"))
			{
				if (cat.Contains("collapse") || cat.Contains("expand"))
				{
					string categoryText;
					string categorySource;
					if (galrarix.Library.Strings.FindBlock("{S:", "}", ref cat, out categorySource, out categoryText))
					{
						return galrarix.Library.Data.ValInt(categoryText);
					}
				}
            }
			return 0;
		}

		public string SerializeStringWrite()
		{
			try
			{
				return galrarix.Library.Serialize.XmlStringWrite(this);
			}
			catch (System.Exception ex)
			{
				// Wraps the failure with the type name and method name prefixed to the original
				// message.
				throw new System.Exception(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + ex.Message);
			}
		}
	
		public RowItem SerializeStringRead(string buffer)
		{
			// An empty buffer gives a new empty row without calling the reader.
			if (buffer.Length == 0)
				return new RowItem();
			return (RowItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
		}
	
		public RowItem Clone()
		{
			return SerializeStringRead(SerializeStringWrite());
		}

        /// <summary>
        /// Parses a directive list such as "_format:bcolor[1,3]=Red|colvisible[2,2]=false" into
        /// FormatList entries. Each piece is matched by its lower-cased prefix, while values are
        /// read from the original-case text, so colors and text keep their case. Only the
        /// "_format:" removal is case-sensitive.
        /// </summary>
        public FormatList GetFormatDetails(object value, int maxColumns)
        {

            // Clear out the format list
            FormatList formatList = new FormatList();

            // Get value
            if (value == null)
                return formatList;
            string value2 = value.ToString();

            // Check for "{_format:" to split "{T:}Desc{_format:....}go"
            if (value2.StartsWith("{"))
            {
				// Text starting with "{" is cut from its "_format:" onward. For
				// "{T:}Desc{_format:...}go", the closing brace and "go" stay attached to the last
				// directive. Without "_format:" the empty list is returned.
				int startInt = value2.IndexOf("_format:");
				if (startInt >= 0)
	                value2 = galrarix.Library.Strings.MidZ(value2, startInt, 20000);
				else
					return formatList;
			}

            // The "_format:" prefix is required; plain cell text produces no formatting.
            if (!value2.StartsWith("_format:"))
                return formatList;

            // Get list of formats
            value2 = value2.Replace("_format:", "").Trim();
            // Every "_format:" occurrence is removed first, including any inside a value. Then '|'
            // separates directives, so no directive value can contain '|'.
            string[] formatListArray = value2.Split('|');

            // Loop thru all formats and add to format list
            foreach (string formatValue in formatListArray)
            {

                string formatValueL = formatValue.Trim();
                // Empty pieces, such as those from a trailing or doubled '|', are skipped.
                if (formatValueL.Length == 0)
                    continue;

                string formatValue2 = formatValueL.ToLower();

                // create current item
                FormatItem formatItem = new FormatItem();

                // Check for type
                if (formatValue2.StartsWith("clear["))
                {

					// After the prefix, the remainder looks like "2,4]=value". The comma must be
					// past position 0 and the ']' after it. Otherwise the item keeps category None
					// with no value and is dropped below.
					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "clear[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
					int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        // The second index is the text between the comma and the bracket: "2,4]"
                        // gives colIndex 2 and colIndex2 4.
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        formatItem.category = FormatItem.Category.Clear;
                    }

                }
                else if (formatValue2.StartsWith("bcolor["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "bcolor[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
					int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        // With no '=', equalInt is -1 and the read starts at position 0 of the
                        // remainder, so the color text includes the bracket part.
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.backColor = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 100);
                        formatItem.category = FormatItem.Category.BackColor;
                    }

                }
                else if (formatValue2.StartsWith("fcolor["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "fcolor[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
					int bracketInt = formatValueL.IndexOf("]");
					if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.foreColor = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 100);
                        formatItem.category = FormatItem.Category.ForeColor;
                    }

                }
                else if (formatValue2.StartsWith("rowvisible"))
                {
                    // Has no bracket range. The text after '=' goes into foreColor and, converted
                    // by ValBool, into state. colIndex and colIndex2 keep whatever FormatItem
                    // gives them and are clamped below.
                    int equalInt = formatValueL.IndexOf("=");
                    formatItem.foreColor = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 100);
                    formatItem.category = FormatItem.Category.RowVisible;
                    equalInt = formatValueL.IndexOf("=");
                    formatItem.state = galrarix.Library.Data.ValBool(galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 100));


				}
                else if (formatValue2.StartsWith("colvisible["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "colvisible[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
                    int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.state = galrarix.Library.Data.ValBool(galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 100));
                        formatItem.category = FormatItem.Category.ColumnVisible;
                    }

                }
                else if (formatValue2.StartsWith("coltext["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "coltext[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
                    int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        // The read length passed to MidZ is 10000 for text values, against 100 for
                        // colors and flags.
                        formatItem.value = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 10000);
                        formatItem.category = FormatItem.Category.ColumnText;
                    }

                }
                else if (formatValue2.StartsWith("colalign["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "colalign[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
                    int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.value = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 10000);
                        // These directives have no category of their own: category stays None and
                        // foreColor holds the directive name as a tag. They reach the list only
                        // because value is not empty, so an empty value after '=' drops them.
                        formatItem.foreColor = "colalign";
                        formatItem.category = FormatItem.Category.None;
                    }

                }
                else if (formatValue2.StartsWith("fweight["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "fweight[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
                    int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.value = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 10000);
                        // Same tag scheme as colalign, with foreColor naming the directive.
                        formatItem.foreColor = "fweight";
                        formatItem.category = FormatItem.Category.None;
                    }

                }
                else if (formatValue2.StartsWith("fstyle["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "fstyle[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
                    int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.value = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 10000);
                        formatItem.foreColor = "fstyle";
                        formatItem.category = FormatItem.Category.None;
                    }
                }
                else if (formatValue2.StartsWith("fsize["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "fsize[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
                    int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.value = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 10000);
                        formatItem.foreColor = "fsize";
                        formatItem.category = FormatItem.Category.None;
                    }

                }
                else if (formatValue2.StartsWith("lstyle["))
                {

					formatValueL = galrarix.Library.Strings.MidZ(formatValueL, "lstyle[".Length, 5000);

					int commaInt = formatValueL.IndexOf(",");
                    int bracketInt = formatValueL.IndexOf("]");
                    if (commaInt > 0 && bracketInt > 0 && bracketInt > commaInt)
                    {
                        formatItem.colIndex = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, 0, commaInt));
                        formatItem.colIndex2 = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(formatValueL, commaInt + 1, bracketInt - commaInt - 1));
                        int equalInt = formatValueL.IndexOf("=");
                        formatItem.value = galrarix.Library.Strings.MidZ(formatValueL, equalInt + 1, 10000);
                        formatItem.foreColor = "lstyle";
                        formatItem.category = FormatItem.Category.None;
                    }
                }


                // Add to list
                if (formatItem.category != FormatItem.Category.None || formatItem.value.Length > 0)
                {
                    // Clamps both ends to 1..maxColumns. Example with maxColumns 5: bcolor[2,9]
                    // becomes 2..5, and bcolor[7,9] has both ends past 5 and is skipped.
                    // bcolor[7,3] becomes 5..3, a reversed range that is kept as is. A start of
                    // zero or less becomes 1.
                    if (formatItem.colIndex <= 0)
                        formatItem.colIndex = 1;
					if (formatItem.colIndex > maxColumns)
					{
						if (formatItem.colIndex2 > maxColumns)
							continue;
						formatItem.colIndex = maxColumns;
					}
					if (formatItem.colIndex2 <= 0 || formatItem.colIndex2 > maxColumns)
						formatItem.colIndex2 = maxColumns;
					formatList.Add(formatItem);
                }

            }


            // Return list
            return formatList;

        }

        /// <summary>
        /// Must be called on every row before sorting. CompareTo reads only this row's list, never
        /// the other row's, and its loop over the list sits outside the try.
        /// </summary>
        public void SortListSet(SortList sl)
        {
            _sortList = sl;
        }

        /// <summary>
        /// Rows whose cat contains "{T:" sort after all others. This row is checked first, so two
        /// total rows compare as 1. Otherwise each SortItem is tried in turn on the cell at its
        /// outputIndex until one yields a difference.
        /// </summary>
        public int CompareTo(RowItem other)
        {
            int val = 0;
            if (cat != null && cat.Length > 0 && cat.Contains("{T:"))
                return 1;
            if (other.cat != null && other.cat.Length > 0 && other.cat.Contains("{T:"))
                return -1;

            foreach (SortItem sortItem in _sortList.items)
            {
                // An outputIndex past either row's cells throws inside this try, and that key is
                // skipped.
                try
                {
                    // A null cell goes after a non-null one, and two nulls move on to the next
                    // key. These returns come before the sort direction is applied, so nulls stay
                    // last in descending sorts too.
                    if (cell[sortItem.outputIndex].value == null)
                    {
                        if (other.cell[sortItem.outputIndex].value == null)
                            continue;
                        else
                            return 1;
                    }
                    else if (cell[sortItem.outputIndex].value is String)
                    {
                        if (other.cell[sortItem.outputIndex].value == null)
                            return -1;
                        // Culture-sensitive string comparison. A non-string value on the other
                        // side makes the cast throw; the outer catch swallows it and the next key
                        // is tried.
                        val = ((String)cell[sortItem.outputIndex].value).CompareTo((String)other.cell[sortItem.outputIndex].value);
                        if (val == 0)
                            continue;
                    }
                    else if (cell[sortItem.outputIndex].value is DateTime)
                    {
                        if (other.cell[sortItem.outputIndex].value == null)
                            return -1;
                        if (other.cell[sortItem.outputIndex].value is DateTime)
                        {
                            val = ((DateTime)cell[sortItem.outputIndex].value).CompareTo((DateTime)other.cell[sortItem.outputIndex].value);
                            if (val == 0)
                                continue;
                        }
                        else
                            val = ((DateTime)cell[sortItem.outputIndex].value).CompareTo(galrarix.Library.Data.ValDateTime(other.cell[sortItem.outputIndex].value, true));
                        if (val == 0)
                            continue;
                    }
                    else if (cell[sortItem.outputIndex].value is Decimal)
                    {
                        if (other.cell[sortItem.outputIndex].value == null)
                            return -1;
                        if (other.cell[sortItem.outputIndex].value is Decimal)
                        {
                            val = ((Decimal)cell[sortItem.outputIndex].value).CompareTo((Decimal)other.cell[sortItem.outputIndex].value);
                            if (val == 0)
                                continue;
                        }
                        else
                            val = ((Decimal)cell[sortItem.outputIndex].value).CompareTo(galrarix.Library.Data.ValDecimal(other.cell[sortItem.outputIndex].value));
                        if (val == 0)
                            continue;
                    }
                    else if (cell[sortItem.outputIndex].value is Double)
                    {
                        if (other.cell[sortItem.outputIndex].value == null)
                            return -1;
                        if (other.cell[sortItem.outputIndex].value is Double)
                        {
                            val = ((Double)cell[sortItem.outputIndex].value).CompareTo((Double)other.cell[sortItem.outputIndex].value);
                            if (val == 0)
                                continue;
                        }
                        else
                            val = ((Double)cell[sortItem.outputIndex].value).CompareTo(galrarix.Library.Data.ValDouble(other.cell[sortItem.outputIndex].value));
                        if (val == 0)
                            continue;
                    }
                    else if (cell[sortItem.outputIndex].value is Int32)
                    {
                        if (other.cell[sortItem.outputIndex].value == null)
                            return -1;
                        if (other.cell[sortItem.outputIndex].value is Int32)
                        {
                            val = ((Int32)cell[sortItem.outputIndex].value).CompareTo((Int32)other.cell[sortItem.outputIndex].value);
                            if (val == 0)
                                continue;
                        }
                        else
                            val = ((Int32)cell[sortItem.outputIndex].value).CompareTo(galrarix.Library.Data.ValInt(other.cell[sortItem.outputIndex].value));
                        if (val == 0)
                            continue;
                    }
                    else if (cell[sortItem.outputIndex].value is Boolean)
                    {
                        if (other.cell[sortItem.outputIndex].value == null)
                            return -1;
                        if (other.cell[sortItem.outputIndex].value is Boolean)
                        {
                            val = ((Boolean)cell[sortItem.outputIndex].value).CompareTo((Boolean)other.cell[sortItem.outputIndex].value);
                            if (val == 0)
                                continue;
                        }
                        else
                            val = ((Boolean)cell[sortItem.outputIndex].value).CompareTo(galrarix.Library.Data.ValBool(other.cell[sortItem.outputIndex].value));
                        if (val == 0)
                            continue;
                    }
                    else
                    {
                        // Reached only for cell types not listed above, which are never strings,
                        // so the cast throws and the key is skipped. Only a null other value
                        // decides the order here.
                        try
                        {
                            if (other.cell[sortItem.outputIndex].value == null)
                                return -1;
                            val = ((String)cell[sortItem.outputIndex].value).CompareTo((String)other.cell[sortItem.outputIndex].value);
                            if (val == 0)
                                continue;
                        }
                        catch
                        {
                        }
                        continue; // try next sort
                    }

                    // Found a difference
                    if (val != 0)
                    {
                        // A negative sort flips the sign: with sort -1, this row 5 and the other 3
                        // give val 1, and the method returns -1, putting the larger value first.
                        if (sortItem.sort < 0)
                            return -val;
                        return val;
                    }
                }
                catch
                {
                }
            }

            // No different found
            return 0;

        }
    }









	
	/// <summary>
	/// Paging position read by RowList: pageNo, where zero or less means paging is off, and eof,
	/// the end flag.
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "Query.Data", TypeName = "QueryDataBlock")]
	public class Block
	{
		// used for paging report, use methods across pages, knows what page, etc

		public Guid ID;
        public int pageNo;
        public bool eof;

		public Block()
		{
			// Default constructor
		}

		public Block(int pageNo)
		{
			this.pageNo = pageNo;
		}
	}
	
	/// <summary>
	/// Rows of one result, or of one page of it when block is set.
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "Query.Data", TypeName = "QueryDataRowList")]
	public class RowList
	{

		// Block
		[XmlElement("Block")]
		public Block block;

		// Data Items
		[XmlElement("RowItem")]
		public List<RowItem> items = new List<RowItem>();

		public RowList()
		{
			// Default constructor
		}

		/// <summary>
		/// Paging counts as active only with a block whose pageNo is positive.
		/// </summary>
		public bool BlockingIsActive()
		{
			if (block == null)
				return false;
            if (block.pageNo <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// A missing block counts as the end and pageNo 0 as not the end. Any other pageNo,
        /// negative included, reports block.eof, so pageNo -1 gives an inactive block whose eof
        /// flag is still read here.
        /// </summary>
        public bool BlockingEof()
        {
			if (block == null)
				return true;
            if (block.pageNo == 0)
                return false;
            return block.eof;
        }

        public void Add(RowItem rowItem)
		{
			items.Add(rowItem);
		}

	}

	
}
