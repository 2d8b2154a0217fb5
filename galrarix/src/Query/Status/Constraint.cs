using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace galrarix.Query.Status
{
  /// <summary>
  /// The stored number is the contract, so existing values must not be renumbered.
  /// </summary>
  [Serializable]
  [XmlType(Namespace = "Query.Constraint", TypeName = "QueryStatusConstraint")]
  public enum Constraint // Validation Constraints - OR, Report, KeysOnly, Update, Delete, Insert, DeleteList, Data, NODATA
  {
    None = 0,
    Unlicenced = 1,
    AccessDenied = 2
  } // Constraint

}
