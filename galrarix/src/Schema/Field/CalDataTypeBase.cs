/*
 * Broad data type family of a field: string, number, date, time, binary or other; stored as a
 * short, XML type FieldCalDataTypeBase, JSON by name.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Types.Field;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8563.26314
  // **********************************************************************************
  // ***** FieldCalDataTypeBase *******************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldCalDataTypeBase")]
  [JsonConverter(typeof(StringEnumConverter))]
  public enum CalDataTypeBase : short
	{
		/// <summary>
		/// Numbers differ from CalDataType, where Date is 7 rather than 3, so convert by mapping,
		/// not by cast.
		/// </summary>
		None = 0,
		String = 1,
		Number = 2,
		Date = 3,
		Time = 4,
		Binary = 5,
		Other = 6
	} // CalDataTypeBase

  #endregion
}
