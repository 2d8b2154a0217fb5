/*
 * Four statement kinds with None at zero, serialized to XML as QueryPassThroughCategory.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query
{
	[Serializable]
  [XmlType(Namespace = "Query", TypeName = "QueryPassThroughCategory")]
  public enum Category
  {
    None = 0,
    Query = 1,
    Command = 2,
    CommendQuery = 3
  }
}
