/*
 * Models a query tuple as an ordered list of members and offers set-style ways to combine and fill
 * it. Members are compared by reference throughout, so two distinct member objects with equal
 * values count as different. The Add methods pick members from a dimension's sorted Members by
 * exact key, by regular expression or by key range. TupleBuilder stores a CompareInfo, which
 * defaults to the invariant culture's.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace galrarix.Cube
{
    /// <summary>
    /// Cube.GetRows and GetValue read Members as filters; entries may be null while a caller fills
    /// them slot by slot.
    /// </summary>
    public class Tuple

    {
        public List<Member> Members;
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Equals and GetHashCode stay reference-based while == compares members in order, so hash
        /// sets and List.Contains match a Tuple only by identity.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public Tuple()
        {
            Members = new List<Member>();
        }
        public Tuple(IList<Member> member)
        {
            Members = new List<Member>(member);
        }
        public Tuple(Tuple tuple)
        {
            Members = new List<Member>(tuple.Members);
        }
        /// <summary>
        /// Appends the other tuple's members that are not already present, skipping nulls; existing
        /// members and their order stay as they are.
        /// </summary>
        public void AddTuple(Tuple tuple)
        {
            foreach (Member member in tuple.Members)
            {
                if (member != null && !Members.Contains(member))
                {
                    Members.Add(member);
                }
            }
        }

        /// <summary>
        /// Intersection in tuple1's order, keeping any duplicates from tuple1: {A,B} &amp; {B,C}
        /// gives {B}.
        /// </summary>
        public static Tuple operator &(Tuple tuple1, Tuple tuple2)
        {
            Tuple tuple = new Tuple();
            foreach (Member member in tuple1.Members)
            {
                if (tuple2.Members.Contains(member))
                {
                    tuple.Members.Add(member);
                }
            }
            return tuple;
        }
        /// <summary>
        /// Union: a copy of tuple1 followed by tuple2's new members, so {A,B} | {B,C} gives
        /// {A,B,C}.
        /// </summary>
        public static Tuple operator |(Tuple tuple1, Tuple tuple2)
        {
            Tuple tuple = new Tuple(tuple1);
            tuple.AddTuple(tuple2);
            return tuple;
        }
        /// <summary>
        /// Equal only with the same count and the same member object at each position, so {A,B} and
        /// {B,A} differ.
        /// </summary>
        public static bool operator ==(Tuple tuple1, Tuple tuple2)
        {
            if (tuple1.Members.Count != tuple2.Members.Count)
            {
                return false;
            }
            for (int i = 0; i < tuple1.Members.Count; i++)
            {
                if (tuple1.Members[i] != tuple2.Members[i])
                {
                    return false;
                }
            }
            return true;
        }
        public static bool operator !=(Tuple tuple1, Tuple tuple2)
        {
            return !(tuple1 == tuple2);
        }

        /// <summary>
        /// One line per member, in the form "dimension:value".
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            foreach (Member m in this.Members)
            {
                b.AppendLine(m.Dimension.ToString() + ":" + m.ToString());
            }
            return b.ToString();
        }

        /// <summary>
        /// memberKey is a .NET regular expression, not a SQL LIKE pattern, and Match is unanchored,
        /// so "No" picks both "North" and "Nov". Each key is cast to string, so the dimension's
        /// keys must be strings.
        /// </summary>
        public void AddLike(string memberKey, Dimension d)
        {
            Regex like = new Regex(memberKey);
            foreach (string k in d.Members.Keys)
            {
                if (like.Match(k).Success)
                {
                    Members.Add(d.Members[k]);
                }
            }
        }

        /// <summary>
        /// Adds the members between two keys inclusive, in sorted key order. If either key is
        /// absent its index stays -1, and a missing start or end adds nothing.
        /// </summary>
        public void AddRange(string memberKeyfrom, string memberKeyTo, Dimension d)
        {
            int i1 = -1;
            int i2 = -1;
            if (d.Members.ContainsKey(memberKeyfrom))
            {
                i1 = d.Members.IndexOfKey(memberKeyfrom);
            }
            if (d.Members.ContainsKey(memberKeyTo))
            {
                i2 = d.Members.IndexOfKey(memberKeyTo);
            }
            // Walks the sorted indexes inclusively. With keys A, B, C and D, a range from B to D
            // adds B, C and D, and a start that comes after the end adds nothing.
            for (int i = i1; i1 >= 0 && i <= i2; i++)
            {
                Members.Add(d.Members.Values[i]);
            }
        }
        public void AddMember(Member member)
        {

            Members.Add(member);
        }
        /// <summary>
        /// An exact key adds one member; a key that is not found is handed to AddLike as a pattern.
        /// </summary>
        public void AddSingle(string memberKey, Dimension d, Tuple queryTuple)
        {
            if (d.Members.ContainsKey(memberKey))
            {
                Members.Add(d.Members[memberKey]);
            }
            else
            {
                if ((memberKey.IndexOf('%') != 0) || (memberKey.IndexOf('_') != 0))
                {
                    AddLike(memberKey, d);
                }
            }
        }

    }
    public class TupleBuilder

    {
        private CompareInfo _ci = null;
        /// <summary>
        /// A null CompareInfo falls back to the invariant culture's.
        /// </summary>
        public TupleBuilder(CompareInfo ci)
        {
            if (ci == null)
            {
                _ci = CultureInfo.InvariantCulture.CompareInfo;
            }
            else
            {
                _ci = ci;
            }
        }
        public void BuildQueryTuple(string queryString, ref Dimension D, ref Tuple queryTuple)
        {
        }
    }

}
