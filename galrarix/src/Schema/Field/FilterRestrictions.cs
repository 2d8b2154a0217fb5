/*
 * Filtering restriction for a field, stored as a short: suppressed, single values or ranges, some
 * limited to one use or to no operators; XML type FieldFilterRestrictions, JSON by name.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25732
  // **********************************************************************************
  // ***** FilterRestrictions *********************************************************
  // **********************************************************************************
	/* * Used By
	 *   QueryFilter
	 */
	[Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldFilterRestrictions")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum FilterRestrictions : short
  {
	  None = 0,

    /// <summary>
    /// Values run from 0 to 8 and are not bits, so OR would collide: Suppress | SingleValues gives
    /// 3, which is SingleValuesOnlyOnce.
    /// </summary>
    Suppress	 			= 1,

    SingleValues			= 2,
    SingleValuesOnlyOnce	= 3,
    SingleWhenReference	= 4,
    SingleNoOperatorsOnlyOnce = 5,

    AllowRange				= 6,
    AllowRangeOnlyOnce		= 7,
    AllowRangeNoOperatorsOnlyOnce = 8

	} // FilterRestrictions
  #endregion
}
