/*
 * Describes one period, identified by group, year and period number, with start and end dates,
 * lock and enabled flags and descriptive text. The computed codeUnique key built from those three
 * parts drives sorting through CompareTo and lookups in the period list. Copies and text output go
 * through XML serialization: Clone writes the item to a string and reads it back into a new
 * instance.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace galrarix.Query.Periods
{
    [Serializable()]
    [XmlType(Namespace = "Query", TypeName = "QueryPeriodsItem")]
    public class Item : IComparable<Item>
    {
        [XmlAttribute()]
        public int periodYear = default;
        [XmlAttribute()]
        public int periodNo = default;
        [XmlAttribute()]
        public bool locked = default;
        [XmlAttribute()]
        public DateTime dateStart = default;
        [XmlAttribute()]
        public DateTime dateEnd = default;
        [XmlAttribute()]
        public DateTime modifiedDate = default;

        /// <summary>
        /// This field has no XmlAttribute, so unlike its neighbours XmlSerializer writes it as a
        /// child element.
        /// </summary>
        public string orginalCodeUnique = "";

        [XmlAttribute()]
        public string group = "";
        [XmlAttribute()]
        public string label = "";
        [XmlAttribute()]
        public string quarter = "";
        [XmlAttribute()]
        public string fiscalYear = "";
        [XmlAttribute()]
        public string description = "";
        [XmlAttribute()]
        public bool enabled = true;
        [XmlAttribute()]
        public string dateList = "";
        [XmlAttribute()]
        public string meta = "";
        [XmlAttribute()]
        public string other = "";
        [XmlAttribute()]
        public string modifiedBy = "";

        public Item()
        {
        }

        /// <summary>
        /// Computed on each read and kept out of XML by XmlIgnore. For group "A", year 5 and number
        /// 7 it yields "A.0005/007". The zero padding makes string order follow numeric order for
        /// years up to 9999 and numbers up to 999.
        /// </summary>
        [XmlIgnore]
        public string codeUnique
		{
			get
			{
				return group + "." + periodYear.ToString("0000") + "/" + periodNo.ToString("000");
			}
		}

		/// <summary>
		/// Neither GetGroup nor GetCode reads the item's own fields; both parse the string passed
		/// in. No dot, or a dot at index 0, gives an empty group. For "A.0005/007" the split point
		/// is 1, so MidZ is called with start 0 and 1.
		/// </summary>
		public string GetGroup(string uniqueCode)
		{
			int splitPoint = uniqueCode.IndexOf(".");
			if (splitPoint <= 0)
				return "";
			else
				return galrarix.Library.Strings.MidZ(uniqueCode, 0, splitPoint);
		}


		public string GetCode(string uniqueCode)
		{
			int splitPoint = uniqueCode.IndexOf(".");
			// With no dot, or a dot at index 0, the whole input is returned unchanged; otherwise
			// the text after the first dot is taken through MidZ, with 1000 as its last argument.
			if (splitPoint <= 0)
				return uniqueCode;
			else
				return galrarix.Library.Strings.MidZ(uniqueCode, splitPoint + 1, 1000);
		}

		public int CompareTo(Item other)
		{
			// string.CompareTo compares with the current culture, not ordinally; a null other
			// throws NullReferenceException.
			return codeUnique.CompareTo(other.codeUnique);
		}


		public string SerializeStringWrite()
		{
			try
			{
				return galrarix.Library.Serialize.XmlStringWrite(this);
			}
			catch (Exception e)
			{
				// The new exception carries the type and method name plus the inner message text
				// only, not the inner exception itself.
				throw new Exception(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + e.Message);
			}
		}

		public Item SerializeStringRead(string buffer)
		{
			// An empty buffer yields a fresh default Item instead of a parse error; a null buffer
			// throws on Length.
			if (buffer.Length == 0)
				return new Item();

			return (Item)galrarix.Library.Serialize.XmlStringRead(buffer, GetType());
		}


		public Item Clone()
		{
			// Deep copy made by an XML round trip, so only what XmlSerializer writes is carried
			// into the new instance.
			return SerializeStringRead(SerializeStringWrite());
		}

		public override string ToString()
		{
			// Returns the XML text, or the exception message if serialization fails, so this
			// method does not throw from serialization.
			try
			{
				return galrarix.Library.Serialize.XmlStringWrite(this);
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}
	}
}
