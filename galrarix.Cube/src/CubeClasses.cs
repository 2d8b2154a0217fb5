/*
 * Builds an in-memory cube from tabular rows and answers filtered lookups and sums over it.
 * Initialise gives the cube one Dimension per column, and SetDimensionBitMasks then gives each
 * dimension a position (Index) and a single bit (BitMask). Load turns each row into a Record and
 * files it under one Member per dimension, keyed by the cell value after null handling or
 * PrepareObjectValue. GetRows and GetValue take their candidate records from the filter member
 * with the fewest records. A record is kept when OR-ing the bits of the tuple members it holds
 * reaches the tuple's full mask. Initialise must run before Load, because Load only reads the
 * dimensions and their order and never creates them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;

namespace galrarix.Cube
{
    /// <summary>
    /// Dimensions finds a dimension by name or code, and DimensionList holds the same dimensions by
    /// Index. Because Load fills each record in DimensionList order, record.Members[d.Index] is
    /// that record's member for dimension d.
    /// </summary>
    public class Cube
    {
        public Dictionary<string, Dimension> Dimensions;
        public List<Dimension> DimensionList;
        /// <summary>
        /// Matched by CubeServer against a query's table code, through the CacheInstance that wraps
        /// the cube.
        /// </summary>
        public string Name = "";

        public Cube()
        {
            this.Dimensions = new Dictionary<string, Dimension>();
            DimensionList = new List<Dimension>();
        }

        public Cube(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// Creates one dimension per reader column, using the column name as both name and caption
        /// and the reader's field type. A name already present is skipped, so a repeated column
        /// name yields a single dimension. Load(IDataReader) later finds dimensions by these same
        /// names.
        /// </summary>
        public void Initialise(IDataReader pDataReader)
        {
            int number = 0;
            number = pDataReader.FieldCount;
            for (int i = 0; i < number; i++)
            {
                if (!Dimensions.ContainsKey(pDataReader.GetName(i)))
                {

                    Dimensions.Add(pDataReader.GetName(i), new Dimension(pDataReader.GetName(i), pDataReader.GetName(i), pDataReader.GetFieldType(i)));
                }
            }
            // Call this once per cube, since each call appends every dimension to DimensionList
            // again.
            SetDimensionBitMasks(this);
        }

        /// <summary>
        /// Maps a query output type to the CLR type used to pick the member key comparer.
        /// </summary>
        private Type GetFieldType(galrarix.Query.Command.OutputItem item)

        {
            // Only Currency maps to decimal, so only Currency dimensions get DecimalComparer. The
            // Decimal type maps to double and sorts with the default comparer, and any type not
            // listed falls back to string.
            switch (galrarix.Query.Library.Output.GetDataType(item))
            {
                case Schema.Field.CalDataType.BinaryDocument: return typeof(byte[]);
                case Schema.Field.CalDataType.Binary: return typeof(byte[]);
                case Schema.Field.CalDataType.Boolean: return typeof(bool);
                case Schema.Field.CalDataType.Currency: return typeof(decimal);
                case Schema.Field.CalDataType.Date: return typeof(DateTime);
                case Schema.Field.CalDataType.DateTime: return typeof(DateTime);
                case Schema.Field.CalDataType.DateTimeUtc: return typeof(DateTime);
                case Schema.Field.CalDataType.Decimal: return typeof(double);
                case Schema.Field.CalDataType.GUID: return typeof(Guid);
                case Schema.Field.CalDataType.Integer: return typeof(int);
                case Schema.Field.CalDataType.String: return typeof(string);
                case Schema.Field.CalDataType.Time: return typeof(DateTime);
                case Schema.Field.CalDataType.TimeSec: return typeof(DateTime);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Makes one dimension per visible output item. Each is keyed by the item's unique code
        /// with '#' turned into '_', the same form ExecuteQuery looks up. Its caption is the
        /// groomed description flattened to one line, or the item's name when that comes out empty.
        /// </summary>
        public void Initialise(galrarix.Query.Command.Item command, galrarix.Query.Data.Results queryResults)
        {
            int i = 0;
            foreach (galrarix.Query.Command.OutputItem item in command.output.items)
            {
                if (!item.hidden)
                {
                    // Each line break becomes a space, then one pass turns double spaces into
                    // single ones, so "Net\r\nSales" becomes "Net Sales".
                    string caption = galrarix.Query.Library.Output.CaptionGroom(galrarix.Query.Library.Output.GetDescriptionGroomed(command, item, false), true, false, true).Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("  ", " ");
                    if (caption.Length == 0)
                    {
                        caption = item.name;
                    }
                    string code = galrarix.Query.Library.Output.GetUniqueCode(item, command.output, true).Replace('#', '_');
                    // A code already present keeps its first dimension, and the later item with
                    // that code gets none.
                    if (!Dimensions.ContainsKey(code))
                    {
                        Dimension dim = new Dimension(code, caption, GetFieldType(item));
                        dim.QueryOutputItem = item;
                        // i advances outside the hidden check, so it counts hidden items too, and
                        // the result column taken is the one at this item's own position in the
                        // output list.
                        dim.ColumnItem = queryResults.column.items[i];
                        Dimensions.Add(code, dim);

                    }
                }
                i++;
            }
            SetDimensionBitMasks(this);
        }

        /// <summary>
        /// Sets the bit for the dimension's index the first time it is asked, where BitMask 0 means
        /// unset, and keeps that value afterwards; index 3 gives 2^3 = 8. Math.Round settles the
        /// double from Math.Pow before the cast to uint. A uint has 32 bits, so only the first 32
        /// dimensions can get distinct bits.
        /// </summary>
        internal static uint GetDimensionBitMask(Cube lCube, Dimension d)
        {
            if (d.BitMask == 0)
            {
                d.BitMask = (uint)Math.Round(Math.Pow(2, GetDimensionIndex(lCube, d)));
            }
            return d.BitMask;
        }

        /// <summary>
        /// Returns the dimension's position in the dictionary's enumeration by a linear scan with
        /// Equals, which is reference equality because Dimension does not override it. A dimension
        /// that is not in the cube gets 0, the same as the first one.
        /// </summary>
        public static int GetDimensionIndex(Cube lCube, Dimension d)
        {
            int i = 0;
            foreach (Dimension dim in lCube.Dimensions.Values)
            {
                if (d.Equals(dim))
                {
                    return i;
                }
                i++;
            }
            return 0;
        }

        /// <summary>
        /// Adds one row per matching record, holding that record's values for OutputFields in the
        /// given order, each looked up by the field's Index. Returns whether any record matched.
        /// </summary>
        public bool GetRows(Tuple QueryTuple, List<Dimension> OutputFields, out galrarix.Query.Data.Results DataResults)
        {
            DataResults = new galrarix.Query.Data.Results();
            DataResults.row = new galrarix.Query.Data.RowList();
            uint queryBitMask = 0;
            uint dimensionBitMask = 0;
            Member memberSubset = null;
            bool success = false;
            galrarix.Query.Data.RowItem row = null;
            // Members of one dimension share a bit, so they act as alternatives, while different
            // dimensions must all match. With Region at index 0 (bit 1) and Year at index 2 (bit
            // 4), the tuple {North, South, 2020} needs mask 5, which a record holding South and
            // 2020 reaches.
            foreach (Member member in QueryTuple.Members)
            {
                queryBitMask = queryBitMask | member.Dimension.BitMask;
                // Candidate records come only from the member with the fewest records, which keeps
                // the outer loop short. Members with no records are not chosen.
                if (member.Values.Count > 0)
                {
                    if (memberSubset == null)
                    {
                        memberSubset = member;
                    }
                    else
                    {
                        if (member.Values.Count < memberSubset.Values.Count)
                        {
                            memberSubset = member;
                        }
                    }
                }
            }
            if (memberSubset == null)
            {
                // With no members at all, the tuple is filled with the first member of the first
                // dimension that has any, and the caller sees that change. The mask becomes every
                // dimension's bits, which BitMask already starts from, so every record of that
                // member matches.
                if (QueryTuple.Members.Count == 0)
                {
                    foreach (Dimension dim in Dimensions.Values)
                    {
                        dimensionBitMask |= dim.BitMask;
                        if (memberSubset == null)
                        {
                            foreach (Member member in dim.Members.Values)
                            {
                                memberSubset = member;
                                QueryTuple.Members.Add(member);
                                break;
                            }
                        }
                    }
                    queryBitMask = dimensionBitMask;
                }
            }
            foreach (Record record in memberSubset.Values)
            {
                // dimensionBitMask is 0 here except in the empty-tuple case, so each record starts
                // with no dimension matched.
                uint BitMask = dimensionBitMask;
                foreach (Member member in QueryTuple.Members)
                {
                    if (record.Members.Contains(member))
                    {
                        BitMask |= member.Dimension.BitMask;
                        if (queryBitMask == BitMask)
                        {
                            success = true;
                            row = new galrarix.Query.Data.RowItem();
                            foreach (Dimension OutputField in OutputFields)
                            {
                                row.Add(record.Members[OutputField.Index].MemberValue);
                            }
                            DataResults.row.Add(row);
                            // The break stops at the first full match, so a record yields at most
                            // one row.
                            break;
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Sums the aggregation dimension's values over the records that match the Auto members of
        /// QueryTuple. With HitTest it only reports whether any record matches. Null entries and
        /// members without a dimension are skipped, so a partly filled array can be passed in.
        /// </summary>
        public object GetValue(int AggregationDimension, Member[] QueryTuple, bool HitTest)
        {
            Decimal Value = 0;
            uint queryBitMask = 0;
            uint dimensionBitMask = 0;
            Member memberSubset = null;
            bool success = false;
            foreach (Member member in QueryTuple)
            {
                if (member != null)
                {
                    if (member.Dimension != null)
                    {
                        // Only Auto members filter; a member marked otherwise, such as a measure
                        // marked Sum, adds no bit to the query mask.
                        if (member.AggregationType == AggregationType.Auto)
                        {
                            queryBitMask = queryBitMask | member.Dimension.BitMask;
                            if (member.Values.Count > 0)
                            {
                                if (memberSubset == null)
                                {
                                    memberSubset = member;
                                }
                                else
                                {
                                    if (member.Values.Count < memberSubset.Values.Count)
                                    {
                                        memberSubset = member;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The first non-Auto member replaces AggregationDimension with its own dimension's
            // index. Matching below ignores it unless a record holds that very member object.
            foreach (Member member in QueryTuple)
            {
                if (member != null)
                {
                    if (member.AggregationType != AggregationType.Auto)
                    {
                        AggregationDimension = member.Dimension.Index;
                        break;
                    }
                }
            }
            // With no filtering member, the first dimension stands in. Its members become the
            // tuple, and a synthetic "<ALL>" member gathers all their records. The mask is that
            // single dimension's bit, so each gathered record matches, and since every loaded
            // record holds a member of that dimension the result covers them all.
            if (memberSubset == null)
            {
                foreach (Dimension dim in Dimensions.Values)
                {
                    if (memberSubset == null)
                    {
                        dimensionBitMask |= dim.BitMask;
                        // This replaces only the local array; the caller's array is left as it
                        // was.
                        QueryTuple = new Member[dim.Members.Values.Count];
                        int i = 0;
                        memberSubset = new Member("<ALL>", dim);
                        foreach (Member member in dim.Members.Values)
                        {
                            QueryTuple[i++] = member;
                            memberSubset.Values.AddRange(member.Values);
                        }
                        break;
                    }
                }
                queryBitMask = dimensionBitMask;
            }
            // A record matches once the bits of the tuple members it holds equal queryBitMask; the
            // same bit rules as in GetRows apply.
            foreach (Record record in memberSubset.Values)
            {
                uint BitMask = dimensionBitMask;
                foreach (Member member in QueryTuple)
                {
                    if (member != null)
                    {
                        if (member.Dimension != null)
                        {
                            if (record.Members.Contains(member))
                            {
                                BitMask |= member.Dimension.BitMask;
                                if (queryBitMask == BitMask)
                                {
                                    if (HitTest)
                                    {
                                        return true;
                                    }
                                    success = true;
                                    // Text, date and GUID values cannot be summed, so each
                                    // matching record counts 1. Other values go through
                                    // Convert.ToDecimal. For example, amounts 10 and 20 give 30,
                                    // while two matching names give 2.
                                    if (record.Members[AggregationDimension].MemberValue is string ||
                                        record.Members[AggregationDimension].MemberValue is String ||
                                        record.Members[AggregationDimension].MemberValue is DateTime ||
                                        record.Members[AggregationDimension].MemberValue is DateTimeOffset ||
                                        record.Members[AggregationDimension].MemberValue is Guid)
                                    {
                                        Value = Value + 1;
                                    }
                                    else
                                    {

                                        Value = Value + Convert.ToDecimal(record.Members[AggregationDimension].MemberValue);
                                    }
                                    // The break keeps a record from being counted more than once.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Returns a bool for HitTest; otherwise it returns a boxed decimal, or null when
            // nothing matched, which is distinct from a matched sum of 0.
            if (HitTest)
            {
                return false;
            }
            else
            {
                if (success)
                {
                    return Value;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Turns each result row into a Record. Each visible cell is normalised by
        /// PrepareObjectValue and matched to, or added as, a member of the next dimension. The
        /// member and the record are then linked both ways.
        /// </summary>
        public void Load(galrarix.Query.Command.Item command, galrarix.Query.Data.Results dataResults)

        {
            IEnumerator<galrarix.Query.Data.RowItem> enumerator = dataResults.row.items.GetEnumerator();
            Member member = null;
            bool flag = true;
            // The loop ends when MoveNext returns false, after the last row.
            while (flag)
            {
                flag = enumerator.MoveNext();
                // x walks every output item, hidden ones included, because cells sit at each
                // item's position. i advances only for visible items, which relies on
                // DimensionList listing the dimensions in the order Initialise(command, ...) added
                // them from those items.
                int i = 0;
                if (flag)
                {
                    Record record = new Record();
                    for (int x = 0; x < command.output.items.Count; x++)
                    {
                        try
                        {
                            if (command.output.items[x].hidden == false)
                            {
                                try
                                {
                                    // Normalising first means that, for example, an int 5 and a
                                    // string "5" in an Integer column land on the same member.
                                    object v = Member.PrepareObjectValue(enumerator.Current.cell[x].value, DimensionList[i]);
                                    if (!DimensionList[i].Members.TryGetValue(v, out member))
                                    {
                                        member = new Member(v, DimensionList[i]);
                                        DimensionList[i].Members.Add(v, member);
                                    }
                                }
                                catch (Exception e)
                                {
                                    throw e;
                                }
                                // Record.Members fills in dimension order, so record.Members[k]
                                // belongs to DimensionList[k]. GetRows and GetValue rely on this
                                // when they index by Dimension.Index.
                                member.Values.Add(record);
                                record.Members.Add(member);
                                i++;
                            }
                        }
                        catch (Exception e)
                        {
                            throw e;
                        };
                    }


                }
            }

        }

        /// <summary>
        /// Loads every reader row the same way and finds each column's dimension by column name. A
        /// name that Initialise did not add makes the Dimensions indexer throw
        /// KeyNotFoundException. When done, it prints the load rate to the console.
        /// </summary>
        public void Load(System.Data.IDataReader pDataReader)

        {
            int recordCount = 0;
            DateTime startTime = DateTime.Now;
            int numberOfFields = pDataReader.FieldCount;
            while (pDataReader.Read())
            {
                recordCount++;
                Record record = new Record();
                for (int i = 0; i < numberOfFields; i++)
                {
                    Member member = null;
                    Dimension d = Dimensions[pDataReader.GetName(i)];
                    object v = pDataReader.GetValue(i);
                    // DataType is overwritten with the reader's field type for every cell, not
                    // just once per column.
                    d.DataType = pDataReader.GetFieldType(i);
                    // A null becomes its type's default (0, false, "" for text), as PrepareObjectValue
                    // makes it for query rows, so nulls group as one member the sorted keys can compare.
                    if (v is DBNull)
                        v = d.DataType.IsValueType ? Activator.CreateInstance(d.DataType) : "";
                    // Equal values share one member, so a member's Values lists every record
                    // carrying that value.
                    if (!d.Members.ContainsKey(v))
                    {
                        member = new Member(v, Dimensions[pDataReader.GetName(i)]);
                        member.Values.Add(record);
                        d.Members.Add(v, member);
                    }
                    else
                    {
                        member = d.Members[v];
                        member.Values.Add(record);
                    }
                    record.Members.Add(member);
                    d = null;
                }
            }
            // The rate is records divided by elapsed seconds, so 5000 rows in 2 seconds prints
            // 2500.
            TimeSpan duration = DateTime.Now.Subtract(startTime);
            Console.WriteLine("Loaded {0} records / sec", (double)recordCount / duration.TotalSeconds);
        }
        /// <summary>
        /// Index comes from the same dictionary enumeration as this loop, so on the first call
        /// DimensionList[d.Index] is d. BitMask keeps any nonzero value already set.
        /// </summary>
        public static void SetDimensionBitMasks(Cube cube)
        {
            foreach (Dimension d in cube.Dimensions.Values)
            {
                cube.DimensionList.Add(d);
                d.Index = Cube.GetDimensionIndex(cube, d);
                d.BitMask = Cube.GetDimensionBitMask(cube, d);
            }
        }

    }
    /// <summary>
    /// One column of the cube. Members maps each distinct prepared value to its Member, kept sorted
    /// by key. Decimal-typed dimensions sort with DecimalComparer; others use the default comparer,
    /// which needs keys that can be compared with each other.
    /// </summary>
    public class Dimension
    {
        /// <summary>
        /// A single bit, 2^Index, set by SetDimensionBitMasks; 0 means not yet assigned.
        /// </summary>
        internal uint BitMask;
        public string Caption;
        /// <summary>
        /// The dimension's position in Cube.DimensionList and in each Record.Members.
        /// </summary>
        public int Index;
        public System.Collections.Generic.SortedList<object, Member> Members;
        public string Name;
        public System.Type DataType;
        /// <summary>
        /// Set only by Initialise(command, ...). It drives PrepareObjectValue and date formatting
        /// in Member.ToString.
        /// </summary>
        public galrarix.Query.Command.OutputItem QueryOutputItem;
        public galrarix.Query.Data.ColumnItem ColumnItem;
        public Dimension(string pName, string pCaption, Type pDataType)
        {
            Name = pName;
            Caption = pCaption;
            DataType = pDataType;
            if(pDataType == typeof(decimal))
            {
                Members = new SortedList<object, Member>(new DecimalComparer());
            }
            else
            {
                Members = new SortedList<object, Member>();
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
    public class DecimalComparer : Comparer<object>

    {
        /// <summary>
        /// Compares two keys as decimals. When either key is not a decimal, both are parsed from
        /// their ToString text with the current culture and compared again, so int 5 against 7m
        /// gives a negative result. Text that does not parse throws FormatException, which the
        /// catch rethrows.
        /// </summary>
        public override int Compare(object x, object y)
        {
            try
            {
                if (x is decimal && y is decimal)
                {

                    return decimal.Compare((decimal)x, (decimal)y);
                }
                else
                {
                    return this.Compare(Decimal.Parse(x.ToString()), Decimal.Parse(y.ToString()));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
    /// <summary>
    /// Declared in this namespace, so inside galrarix.Cube the name StringComparer refers to this
    /// class and not System.StringComparer.
    /// </summary>
    public class StringComparer : Comparer<object>

    {
        /// <summary>
        /// Two strings compare by the current culture's rules; any other pair compares by ToString
        /// text. So 10 sorts before 9, because "10" precedes "9".
        /// </summary>
        public override int Compare(object x, object y)
        {
            try
            {
                if (x is string && y is string)
                {
                    return string.Compare((string)x, (string)y);
                }
                else
                {
                    return this.Compare(x.ToString(), y.ToString());
                }
            }
            catch (Exception e)
            {
                throw e;
            }


        }
    }
    /// <summary>
    /// One distinct value of a dimension together with the records that hold it (Values).
    /// AggregationType tells GetValue whether to filter by the member (Auto) or to sum its
    /// dimension.
    /// </summary>
    public class Member : System.IComparable<Member>, System.IComparable

    {
        public Dimension Dimension;
        public object MemberValue;
        public List<Record> Values;
        public AggregationType AggregationType;

        public Member(object pMemberValue) : this(pMemberValue, null)
        {
        }

        public Member(object pMemberValue, Dimension pDimension)
        {
            MemberValue = pMemberValue;
            this.Dimension = pDimension;
            Values = new List<Record>();
            // A cube's own member filters the records in GetValue (the enum's default, None, would make it pick the measure).
            AggregationType = AggregationType.Auto;
        }

        /// <summary>
        /// Compares this member's value with the other member's value.
        /// </summary>
        public int CompareTo(Member other)
        {
            // MemberValue must implement IComparable; otherwise the as-cast gives null and the
            // call throws NullReferenceException.
            return (this.MemberValue as IComparable).CompareTo(other.MemberValue);
        }

        public override string ToString()
        {
            // A null value prints "<ALL>", the same name GetValue gives its synthetic all-records
            // member.
            if (MemberValue == null)
            {
                return "<ALL>";
            }
            else
            {
                // Dates print year first, and in these custom formats '/' is the culture's date
                // separator. Only a query dimension typed DateTime keeps the time; other query
                // date types print the date alone. A dimension without a query item also prints
                // the time.
                if ((this.MemberValue is DateTime) || (MemberValue is DateTimeOffset))
                {
                    if (this.Dimension.QueryOutputItem != null)
                    {
                        if (galrarix.Query.Library.Output.GetDataType(this.Dimension.QueryOutputItem) == global::galrarix.Schema.Field.CalDataType.DateTime ||
                            galrarix.Query.Library.Output.GetDataType(this.Dimension.QueryOutputItem) == global::galrarix.Schema.Field.CalDataType.DateTime)
                        {
                            return string.Format("{0:yyyy/MM/dd HH:mm:ss}", MemberValue);
                        }
                        else
                        {
                            return string.Format("{0:yyyy/MM/dd}", MemberValue);
                        }
                    }
                    else
                    {
                        return string.Format("{0:yyyy/MM/dd HH:mm:ss}", MemberValue);
                    }
                }
                else
                {
                    return MemberValue.ToString();
                }
            }
        }
        /// <summary>
        /// Converts a raw cell to the key form its dimension's declared query type calls for, so
        /// equal values land on one member and a dimension's keys share a type for sorting. Nulls
        /// become a per-type default: "" for text, binary, GUID and other types, 0 for Integer, 0m
        /// for Decimal and Currency, false for Boolean, and "0000/000" for Period. For example, an
        /// Integer cell holding "42" becomes int 42.
        /// </summary>
        public static object PrepareObjectValue(object pMemberValue, Dimension pDimension)
        {
            if (pDimension != null)
            {
                if (pDimension.QueryOutputItem != null)
                {
                    switch (pDimension.QueryOutputItem.dataType)
                    {
                        case global::galrarix.Schema.Field.CalDataType.String:
                            {
                                if (pMemberValue == null)
                                {
                                    return "";
                                }
                                else
                                {
                                    return pMemberValue.ToString();
                                }
                            }
                        case global::galrarix.Schema.Field.CalDataType.Integer:
                            {
                                if (pMemberValue == null)
                                {
                                    return Convert.ToInt32(0);
                                }
                                else
                                {
                                    return Convert.ToInt32(pMemberValue);
                                }
                            }
                        case global::galrarix.Schema.Field.CalDataType.Decimal:
                        case global::galrarix.Schema.Field.CalDataType.Currency:
                            {
                                if (pMemberValue == null)
                                {
                                    return Convert.ToDecimal(0);
                                }
                                else
                                {
                                    return Convert.ToDecimal(pMemberValue);

                                }
                            }
                        case global::galrarix.Schema.Field.CalDataType.Boolean:
                            {
                                if (pMemberValue == null)
                                {
                                    return false;
                                }
                                else
                                {
                                    // A real bool passes through; anything else is read by IsYes.
                                    if (pMemberValue is Boolean)
                                    {
                                        return Convert.ToBoolean(pMemberValue);
                                    }
                                    else
                                    {
                                        return galrarix.Library.Data.IsYes(pMemberValue);
                                    }
                                }
                            }
                        case global::galrarix.Schema.Field.CalDataType.Date:
                        case global::galrarix.Schema.Field.CalDataType.DateTime:
                        case global::galrarix.Schema.Field.CalDataType.Time:
                        case global::galrarix.Schema.Field.CalDataType.TimeSec:
                        case global::galrarix.Schema.Field.CalDataType.DateTimeUtc:
                            {
                                // A DateTime passes through unchanged; any other value is
                                // converted by ValDateTime, null included.
                                if (pMemberValue is DateTime)
                                {
                                    return pMemberValue;
                                }
                                else
                                {

                                    return galrarix.Library.Data.ValDateTime(pMemberValue);
                                }
                            }
                        case global::galrarix.Schema.Field.CalDataType.Period:
                            {
                                if (pMemberValue == null)
                                {
                                    return "0000/000";
                                }
                                else
                                {
                                    return pMemberValue.ToString();
                                }
                            }
                        case global::galrarix.Schema.Field.CalDataType.Binary:
                            {
                                if (pMemberValue == null)
                                {
                                    return "";
                                }
                                else
                                {
                                    return pMemberValue.ToString();
                                }
                            }
                        case global::galrarix.Schema.Field.CalDataType.GUID:
                            {
                                if (pMemberValue == null)
                                {
                                    return "";
                                }
                                else
                                {
                                    if (pMemberValue is Guid)
                                    {
                                        return pMemberValue;
                                    }
                                    else
                                    {
                                        return galrarix.Library.Data.ValGuid(pMemberValue);
                                    }
                                }

                            }
                        case global::galrarix.Schema.Field.CalDataType.BinaryDocument:

                            {
                                if (pMemberValue == null)
                                {
                                    return "";
                                }
                                else
                                {
                                    return pMemberValue.ToString();
                                }
                            }
                        default:
                            {
                                if (pMemberValue == null)
                                {
                                    return "";
                                }
                                else
                                {
                                    return pMemberValue.ToString();
                                }
                            }
                    }
                }

            }
            // Without a dimension or a query item, only null is replaced (with ""), and other
            // values pass through as they are.
            if (pMemberValue == null)
            {
                return "";
            }
            else
            {
                return pMemberValue;
            }
        }

        /// <summary>
        /// obj is compared with MemberValue exactly as given, so this overload expects a raw value;
        /// CompareTo(Member) is the one that unwraps the other member's value.
        /// </summary>
        public int CompareTo(object obj)
        {
            return (this.MemberValue as IComparable).CompareTo(obj);
        }
    }
    /// <summary>
    /// One loaded row: one Member per dimension, in DimensionList order.
    /// </summary>
    public class Record

    {
        public List<Member> Members = new List<Member>();
    }

}
