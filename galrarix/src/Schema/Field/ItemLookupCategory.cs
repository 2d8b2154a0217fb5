using System;
using System.Linq;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25664
  // **********************************************************************************
  // ***** FieldItemLookupCategory ****************************************************
  // **********************************************************************************

  /* * Used By
     *   +) GetLookup - Used to determine source of hierarchy generation
     *   +) QueryBuild - Field Filter Detailed Validation and Data entry is required
     */

  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldItemLookupCategory")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum ItemLookupCategory : short
  {
    /// <summary>
    /// None is 5 and not 0, so an unset value reads as Auto, not None.
    /// </summary>
    Auto = 0,            // The process of building hierarchy will decide at run time
    Inheritance = 1,     // Extracted from RCMD_CODE_ITEM at resolve time
		FieldList = 2,       // See FilterValidationMethod.ValueList
    Lookup = 3,           // Sql Statement (normally by reference) - is future build field.lookup is built
    Hierarchy = 4,
    None = 5
  } // FielItemLookupCategory
  #endregion
}
