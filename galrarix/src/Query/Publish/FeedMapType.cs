/*
 * Target of a feed mapping, such as title, content, id, updated time or link, or excluded, with
 * Auto at zero; XML type QueryPublishFeedMapType.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
  #region Version 4.4.8871.31275

  // ********************************************************* 
	// ***** QueryPublishFeedMapType** *************************
	// *********************************************************
	// RedCast Atom Feed Processing
  [Serializable]
  [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishFeedMapType")]
  public enum FeedMapType
  {
    Auto = 0,
    Title = 1,
    Content = 2,
    ID = 3,
    Updated = 4,
    Link = 5,
    Exclude = 6
	} // QueryPublishFeedMapType
  #endregion
}
