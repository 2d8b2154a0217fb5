using System.Configuration;

namespace galrarix.Library.SerializeFast.Configuration
{
  /// <summary>
  /// A typeHandle of 0 (the default) asks for the next automatic handle.
  /// </summary>
  public class NxKnownSurrogateElement : ConfigurationElement
  {
    [ConfigurationProperty("type", IsRequired = true, IsKey = true)]
    public string TypeName
    {
      get
      {
        return (string)this["type"];
      }
    }

    [ConfigurationProperty("typeHandle", DefaultValue = 0)]
    public int TypeHandle
    {
      get
      {
        return (int)this["typeHandle"];
      }
    }
  }
}
