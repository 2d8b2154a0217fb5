/*
 * ValidDetails says which details to set and ValidLevel names a validation level; level values
 * rise in declaration order, from Product at 1 to All at 999, so a numeric comparison follows that
 * order.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace galrarix.Query
{
  [Serializable]
  [XmlType(Namespace = "Query", TypeName = "QueryValidDetails")]
  public enum ValidDetails
  {
    None = 0,
    SetTypeDetails = 1,
    SetInternalDetails = 2
  }

  [Serializable]
  [XmlType(Namespace = "Query", TypeName = "QueryValidLevel")]
  public enum ValidLevel
  {
    Product = 0x1,
    SuperFields = 0x2,
    Table = 0x3,
    FiltersManditory = 0x4,
    FiltersAll = 0x5,
    Lookup = 0x6,
    Outputs = 100,
    System = 666,
    Resolve = 888,
    All = 999
  }
}
