using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

using galrarix.Library.SerializeFast.Surrogates;

namespace galrarix.Library.SerializeFast.IO
{
  /// <summary>
  /// Each object is written as the short handle of its surrogate followed by what the surrogate
  /// writes.
  /// </summary>
  public class NxBinaryWriter : BinaryWriter, INxBinaryWriter
  {
    protected INxTypeSurrogateSelector mSelector;

    public NxBinaryWriter(Stream output, INxTypeSurrogateSelector selector)
      : base(output, Encoding.UTF8, true)
    {
      if (selector == null)
        throw new ArgumentNullException("selector");
      mSelector = selector;
    }

    public void WriteObject(object graph)
    {
      INxSerializationSurrogate surrogate = mSelector.GetSurrogateForObject(graph);
      if (surrogate == null)
        throw new SerializationException("No surrogate for type " + graph.GetType().FullName);
      this.Write(surrogate.TypeHandle);
      surrogate.Serialize(this, graph);
    }
  }
}
