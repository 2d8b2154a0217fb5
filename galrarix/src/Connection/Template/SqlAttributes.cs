/*
 * Holds per-platform SQL naming settings: the quote strings around object names, the name
 * separator, and a set of syntax strings that all start empty. GroomObjectRemoveSpecialChars uses
 * the quoting settings to strip an object name down to plain text.
 */
using System;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using System.Security.Cryptography;

namespace galrarix.Connection.Template
{
	[Serializable]
	[System.Xml.Serialization.XmlType(Namespace = "Schema.Connection.Template", TypeName = "ConnectionTemplateSqlAttributes")]
	public class SqlAttributes
	{
		/// <summary>
		/// The defaults give bracket quoting and a dot separator. These fields are XML attributes,
		/// while the syntex strings serialize as XML elements.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute] public string namePrefix = "[";
		[System.Xml.Serialization.XmlAttribute] public string nameSuffix = "]";
		[System.Xml.Serialization.XmlAttribute] public string nameSep = ".";
		[System.Xml.Serialization.XmlAttribute] public bool charRtrim = true;


		public string syntexSubString = "";
		public string syntexUpper = "";
		public string syntexDateYear = "";
		public string syntexDateQuarter = "";
		public string syntexDateMonth = "";
		public string syntexDateDayOfMonth = "";
		public string syntexDateWeekOfYear = "";
		public string syntexDateWeekOfYearSunday = "";
		public string syntexDateWeekOfYearMonday = "";
		public string syntexDateDayOfYear = "";
		public string syntexDateWeekDay = "";
		public string syntexConvertDateTime = "";
		public string syntexConvertDate = "";
		public string syntexConvertTextToChar = "";
		public string syntexConvertDateToTime = "";
		public string syntexSelectDistinct = "";
		public string syntexSelectDistinct2 = "";
		public string syntexTopSelect = "";
		public string syntexTopWhere = "";
		public string syntexTopAfterGroupBy = "";
		public string syntexTopPercentSelect = "";
		public string syntexTopPercentWhere = "";
		public string syntexConcatenate = "";
		public string syntexConvertNumToChar = "";
		public string syntexTimePart = "";
		public string syntexHourPart = "";
		public string syntexDatePart = "";

		// MS SQLServer [Obj] AND SQLite [Obj]
		public string GroomObjectRemoveSpecialChars(string objectName)// 2020-08-18 - 2019-01-19
		{
			// objectName must not be null; an empty name returns "" at once.
			if (objectName.Length == 0)
			{
				return "";
			}
			string noSpecialChars = objectName;
			// Each setting is checked for length because string.Replace throws on an empty search
			// string. Every occurrence is removed, not only leading or trailing ones. Example:
			// "[dbo].[Orders]" becomes "dboOrders".
			if (this.namePrefix.Length > 0)
			{
				noSpecialChars = noSpecialChars.Replace(this.namePrefix, "");
			}
			if (this.nameSuffix.Length > 0)
			{
				noSpecialChars = noSpecialChars.Replace(this.nameSuffix, "");
			}
			if (this.nameSep.Length > 0)
			{
				noSpecialChars = noSpecialChars.Replace(this.nameSep, "");
			}
			return noSpecialChars;
		}
	}
}
