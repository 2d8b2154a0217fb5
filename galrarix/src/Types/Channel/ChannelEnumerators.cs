/*
 * Channel settings: KeepAliveLevel and transport Protocol, both Serializable with no XmlType, so
 * XML uses the plain enum names.
 */
using System;
using System.Xml.Serialization;

// ***********************************************************
// ***** CHAPTER - CHANNEL ***********************************
// ***********************************************************

namespace galrarix.Types.Channel
{
  #region Version 3.1.8630.25822

  // ***********************************************************
	// ***** ChannelKeepAlive ************************************
	// ***********************************************************
  [Serializable]
  public enum KeepAliveLevel
  {
    /// <summary>
    /// Values are spaced 0, 5 and 9, so an integer in between casts to an unnamed value.
    /// </summary>
    Default = 0,
		High = 5,
    None = 9
  }
  #endregion

  #region Version 3.0.8568.33711

  // ***********************************************************
  // ***** ChannelProtocol *************************************
  // ***********************************************************

  [Serializable]
  public enum Protocol
  {
    /// <summary>
    /// Tcp is zero, the value of an unset Protocol field.
    /// </summary>
    Tcp = 0,
    Http = 1,
    Https = 2
  }
  #endregion
}
