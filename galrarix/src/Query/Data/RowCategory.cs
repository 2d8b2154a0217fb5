/*
 * Marks a result row as plain, total, subtotal or format; XML type QueryDataRowCategory.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Data
{
  #region Version 4.5.8923.32885

  [Serializable]
  [XmlType(Namespace = "Query.Data", TypeName = "QueryDataRowCategory")]
  public enum RowCategory
  {
    None = 0,
    Total = 1,
    SubTotal = 2,
    Format = 3
  }
  #endregion
}
