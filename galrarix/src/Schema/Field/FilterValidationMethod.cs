using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25502

  // **********************************************************************************
  // ***** FieldFilterValidationMethod*************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldFilterValidationMethod")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum FilterValidationMethod : short
  {
    /// <summary>
    /// Zero is Auto, which is what an unset value reads as.
    /// </summary>
    Auto = 0,                 // Based on FieldItemLookupCategory and localisation (future version)
    Contains = 1,             // Value or values must be in list
    Expression = 2,           // General mathematial expression
    RegularExpression = 3,    // Regular expression
    BooleanYesNo = 4,         // Used only when SingleValues exist (future version)
    ValueList = 5,            // Used with Commma delimited, then created hierarchy <item label="" value="">
    Hierarchy = 6,
    PipeList = 7,             // Value must be one of a "|" (or comma) delimited list, checked by writeback
    QueryInProtection = 8     // Value is an IN sub-query, written to the SQL as it stands
  } // FilterValidationMethod
  #endregion
}
