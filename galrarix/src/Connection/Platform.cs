/*
 * Lists database platforms for a connection, written to XML as ConnectionPlatform; the values jump
 * in steps, so a stored integer that is not listed casts to an unnamed value.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Connection
{ // Connection

	#region Version 3.0.8565.26412
  [Serializable]
  [XmlType(Namespace="Schema.Connection", TypeName="ConnectionPlatform")]
  public enum Platform
  {
    None = 0,
    MsSQL = 1,
    Oracle = 2,
		OracleMs = 3,
    MsAccess = 4,
    Db2 = 5,
		MySQL = 10,
    Firebird = 20,
    MsSQLMDF = 30,
    QueryPassThrough = 99,
    Other = 999
  } 
  #endregion
} // Connection
