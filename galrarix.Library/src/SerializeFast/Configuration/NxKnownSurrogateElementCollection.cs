/*
 * Holds the knownSurrogates entries. CreateNewElement lets the configuration system build each
 * entry, GetElementKey keys it by TypeName, and the indexer reads entries by position.
 */
using System.Configuration;

namespace galrarix.Library.SerializeFast.Configuration
{
  public class NxKnownSurrogateElementCollection : ConfigurationElementCollection
  {
    public NxKnownSurrogateElement this[int index]
    {
      get
      {
        return (NxKnownSurrogateElement)this.BaseGet(index);
      }
    }

    protected override ConfigurationElement CreateNewElement()
    {
      return new NxKnownSurrogateElement();
    }

    protected override object GetElementKey(ConfigurationElement element)
    {
      return ((NxKnownSurrogateElement)element).TypeName;
    }
  }
}
