/*
 * Joins filter conditions with And or Or, with None at zero and so the value of an unset field;
 * XmlType gives no TypeName, so XML uses the enum name Logic.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  #region Version 3.0.8560.33565
  // **********************************************************************************
  // **** QueryLogic ******************************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Query.Filter")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum Logic 
  {
	  None = 0,
    And = 1,
    Or = 2
	}
  #endregion

}
