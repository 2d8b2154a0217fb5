/*
 * Resource status: OK at zero and three failure values, XML type ResourceStatus.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Resource
{
  #region Version 3.0.8564.27392
  [Serializable]
	[XmlType(Namespace = "Schema.Resource", TypeName = "ResourceStatus")]

  public enum Status
  {
    OK = 0,
    NotFound = 1,
    ServiceNotFound = 2,
    Error = 3
  }
  #endregion
}
