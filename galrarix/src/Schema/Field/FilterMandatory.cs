/*
 * When a field's filter must be supplied, as bit values in a short: Never is zero and each other
 * member is one distinct bit, so values can be joined with bitwise OR and tested with AND, for
 * example Summary | Detail is 0x0006.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25664
  // **********************************************************************************
  // ***** FilterMandatory ************************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldFilterMandatory")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum FilterMandatory : short
  {
    Never 	   	     = 0x0000,

    Always 	   	     = 0x0001,
    /// <summary>
    /// AlwaysWithValidation uses 0x0200, above WritebackOption, so declaration order is not bit
    /// order.
    /// </summary>
    AlwaysWithValidation = 0x0200,  // Mandatory 1, and Validated

    Summary          = 0x0002,
    Detail           = 0x0004,
    Aggregation      = 0x0008,
    Reference 	     = 0x0010,
    Task 		         = 0x0020,
    TableModifier    = 0x0040,
    Writeback        = 0x0080,
		WritebackOption  = 0x0100
	} 
  // WARNING ***  WritebackOption added for future use
  #endregion
}
