/*
 * Publish category with just None and ProductOwner; it has no JSON converter, so Newtonsoft writes
 * it as a number while XmlSerializer writes the member name.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
  #region Version 3.0.8558.32509

  // ********************************************************* 
  // ***** QueryPublishCategory *** ***************************
  // *********************************************************
  [Serializable]
  [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishCategory")]
  public enum Category // Key to EDI Profile associated with output
  {
    None = 0,
    ProductOwner = 1
  } // Category
  #endregion
}
