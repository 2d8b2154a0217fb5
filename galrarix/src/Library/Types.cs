/*
 * Classifies Schema.Field.CalDataType values through four static switches that share no state, so
 * they can be called in any order. IsDate and IsNumeric test for date and numeric kinds.
 * GetDataTypeBase folds each type into a broader CalDataTypeBase family. GetNullDefaultValue
 * returns a default object for each type. Boolean counts as numeric in both IsNumeric and
 * GetDataTypeBase, and IsDate accepts exactly the types that GetDataTypeBase maps to Date.
 */
using System;

namespace galrarix.Library
{
	public class Types
	{
		public static bool IsDate(Schema.Field.CalDataType dataType)
		{
			switch (dataType)
			{
				case Schema.Field.CalDataType.Date:
				case Schema.Field.CalDataType.DateTime:
				case Schema.Field.CalDataType.DateTimeUtc:
					return true;
			}

			return false;
		}

		public static bool IsNumeric(Schema.Field.CalDataType dataType)
		{
			switch (dataType)
			{
				case Schema.Field.CalDataType.Integer:
				case Schema.Field.CalDataType.Decimal:
				case Schema.Field.CalDataType.Currency:
				// Boolean is treated as a number here, which matches its Number family in
				// GetDataTypeBase.
				case Schema.Field.CalDataType.Boolean:
				case Schema.Field.CalDataType.Percentage:
					return true;
			}

			return false;
		}

		public static Schema.Field.CalDataTypeBase GetDataTypeBase(Schema.Field.CalDataType dataType)
		{
			// Any value not listed in this switch falls through to Other rather than throwing.
			switch (dataType)
			{
				case Schema.Field.CalDataType.String:
				case Schema.Field.CalDataType.Period:
				case Schema.Field.CalDataType.GUID:
					return Schema.Field.CalDataTypeBase.String;
				case Schema.Field.CalDataType.Integer:
				case Schema.Field.CalDataType.Decimal:
				case Schema.Field.CalDataType.Currency:
				case Schema.Field.CalDataType.Boolean:
				case Schema.Field.CalDataType.Percentage:
					return Schema.Field.CalDataTypeBase.Number;
				case Schema.Field.CalDataType.Date:
				case Schema.Field.CalDataType.DateTime:
				case Schema.Field.CalDataType.DateTimeUtc:
					return Schema.Field.CalDataTypeBase.Date;
				case Schema.Field.CalDataType.Time:
				case Schema.Field.CalDataType.TimeSec:
					return Schema.Field.CalDataTypeBase.Time;
				case Schema.Field.CalDataType.Binary:
				case Schema.Field.CalDataType.BinaryPicture:
				case Schema.Field.CalDataType.BinaryDocument:
				case Schema.Field.CalDataType.BinarySound:
				case Schema.Field.CalDataType.BinaryVideo:
				case Schema.Field.CalDataType.Icon:
					return Schema.Field.CalDataTypeBase.Binary;
				// URL and HTML are text, so they join the String family even though they are
				// listed apart from the first String group.
				case Schema.Field.CalDataType.URL:
				case Schema.Field.CalDataType.HTML:
					return Schema.Field.CalDataTypeBase.String;
				case Schema.Field.CalDataType.None:
					return Schema.Field.CalDataTypeBase.None;
			}

			return Schema.Field.CalDataTypeBase.Other;
		}

		public static object GetNullDefaultValue(Schema.Field.CalDataType dataType)
		{
			// The runtime type of the result depends on the data type: it can be string, int,
			// decimal, bool, Guid or null. For example, Integer yields a boxed int 0 and Decimal
			// yields a boxed 0M, and object.Equals treats those two as unequal.
			switch (dataType)
			{
				case Schema.Field.CalDataType.String:
				case Schema.Field.CalDataType.URL:
				case Schema.Field.CalDataType.HTML:
				// Icon is grouped with the text types here, although GetDataTypeBase classes it as
				// Binary.
				case Schema.Field.CalDataType.Icon:
					return "";
				case Schema.Field.CalDataType.Integer:
					return 0;
				case Schema.Field.CalDataType.Decimal:
				case Schema.Field.CalDataType.Currency:
				case Schema.Field.CalDataType.Percentage:
					return 0M;
				case Schema.Field.CalDataType.Boolean:
					return false;
				case Schema.Field.CalDataType.Date:
				case Schema.Field.CalDataType.DateTime:
				case Schema.Field.CalDataType.DateTimeUtc:
					// Only the date types get null instead of a typed zero or an empty string.
					return null;
				case Schema.Field.CalDataType.TimeSec:
				case Schema.Field.CalDataType.Time:
				case Schema.Field.CalDataType.Period:
					return "";
				case Schema.Field.CalDataType.GUID:
					return Guid.Empty;
				case Schema.Field.CalDataType.Binary:
				case Schema.Field.CalDataType.BinaryPicture:
				case Schema.Field.CalDataType.BinaryDocument:
				case Schema.Field.CalDataType.BinarySound:
				case Schema.Field.CalDataType.BinaryVideo:
					// Binary types default to an empty string, not to null or a byte array.
					return "";
			}

			// Unlisted values, including None, also fall back to an empty string.
			return "";
		}
	}

}
