using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

using galrarix.Library.SerializeFast.Surrogates;

namespace galrarix.Library.SerializeFast.IO
{
  public class NxBinaryReader : BinaryReader, INxBinaryReader
  {
    protected INxTypeSurrogateSelector mSelector;

    public NxBinaryReader(Stream input, INxTypeSurrogateSelector selector)
      : base(input, Encoding.UTF8, true)
    {
      if (selector == null)
        throw new ArgumentNullException("selector");
      mSelector = selector;
    }

    /// <summary>
    /// A handle that no surrogate is registered under throws, rather than reading on with the
    /// default surrogate.
    /// </summary>
    public object ReadObject()
    {
      short handle = this.ReadInt16();
      INxSerializationSurrogate surrogate = mSelector.GetSurrogateForTypeHandle(handle);
      if (surrogate == null || surrogate.TypeHandle != handle)
        throw new SerializationException("Unknown type handle " + handle.ToString());
      return surrogate.Deserialize(this);
    }
  }
}
