/*
 * Holds the knownTypes entries. The configuration system builds each one through CreateNewElement,
 * GetElementKey keys it by TypeName, and the indexer reads by position.
 */
using System.Configuration;

namespace galrarix.Library.SerializeFast.Configuration
{
  public class NxKnownTypeElementCollection : ConfigurationElementCollection
  {
    public NxKnownTypeElement this[int index]
    {
      get
      {
        return (NxKnownTypeElement)this.BaseGet(index);
      }
    }

    protected override ConfigurationElement CreateNewElement()
    {
      return new NxKnownTypeElement();
    }

    protected override object GetElementKey(ConfigurationElement element)
    {
      return ((NxKnownTypeElement)element).TypeName;
    }
  }
}
