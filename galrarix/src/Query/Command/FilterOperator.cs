using System;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  // **********************************************************************************
  // **** QueryOperators **************************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Query.Filter", TypeName = "QueryFilterOperator")]
  [JsonConverter(typeof(StringEnumConverter))]
  public enum FilterOperator
  {
    /// <summary>
    /// The negated operators always follow their positive form at the next odd number, so pairs
    /// start at 2, 4, 6 and so on. Keep that layout when adding members.
    /// </summary>
    None = 0,
    All = 1,         //  < You can select all records)
		Equal = 2,       //  =, < You can select the value from the database/system), id
		NotEqual = 3,    //  <>, < You can select the value from the database/system), id
		Between = 4,     //  between
		NotBetween = 5,  //  between
		In = 6,          //  in
		NotIn = 7,       //  in
    Greater = 8,
    NotGreater = 9,
    GreaterEqual = 10,
    NotGreaterEqual = 11,
    Less = 12,
    NotLess = 13,
    LessEqual = 14,
    NotLessEqual = 15,
    IsLike = 16,
    NotIsLike = 17,
		IsNull = 18, 
		NotIsNull = 19

	}
}
