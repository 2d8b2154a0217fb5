using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25673
  // **********************************************************************************
  // ***** FieldItemLookupMode *********************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldItemLookupMode")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum ItemLookupMode : short
  {
    /// <summary>
    /// Zero is None.
    /// </summary>
    None = 0,

    BasedOnQuery = 1,                 // Based on Query (* For Future Use *)
    RestrictByMandatoryFilters = 2,   // Restricted by Query (f my be grater than, less), shows manditory values only
    RestrictByAllFilters = 3,         // Restricted by Query (and outputs) (f my be grater than, less
    LazyLoadNodes = 4
	} // LookupMode
  #endregion
}
