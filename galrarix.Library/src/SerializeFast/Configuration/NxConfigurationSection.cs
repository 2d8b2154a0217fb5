/*
 * Declares the serializer's configuration section: one flag plus two collections of surrogate and
 * known-type entries, each keyed by type name. The configuration system builds the typed
 * collections from the child elements on first access.
 */
using System.Configuration;

namespace galrarix.Library.SerializeFast.Configuration
{
  /// <summary>
  /// Config section read by Native.NxConfigurator:
  /// &lt;section useBuiltinSurrogates="true"&gt;&lt;knownSurrogates&gt;&lt;add type="..." typeHandle="..."/&gt;&lt;/knownSurrogates&gt;
  /// &lt;knownTypes&gt;&lt;add type="..." typeHandle="..."/&gt;&lt;/knownTypes&gt;&lt;/section&gt;
  /// </summary>
  public class NxConfigurationSection : ConfigurationSection
  {
    /// <summary>
    /// When the attribute is absent this reads true, so the builtin surrogates stay on unless
    /// switched off.
    /// </summary>
    [ConfigurationProperty("useBuiltinSurrogates", DefaultValue = true)]
    public bool UseBuiltinSurrogates
    {
      get
      {
        return (bool)this["useBuiltinSurrogates"];
      }
    }

    [ConfigurationProperty("knownSurrogates")]
    public NxKnownSurrogateElementCollection KnownSurrogates
    {
      get
      {
        return (NxKnownSurrogateElementCollection)this["knownSurrogates"];
      }
    }

    [ConfigurationProperty("knownTypes")]
    public NxKnownTypeElementCollection KnownTypes
    {
      get
      {
        return (NxKnownTypeElementCollection)this["knownTypes"];
      }
    }
  }
}
