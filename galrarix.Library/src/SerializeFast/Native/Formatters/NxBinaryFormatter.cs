/*
 * Connects a stream to the surrogate-based writer and reader. Each call wraps the stream in a new
 * NxBinaryWriter or NxBinaryReader that shares this formatter's selector, and disposes it when
 * done. The parameterless constructor takes its selector from NxFormatterServices.Default, so a
 * round trip needs both sides to use selectors with matching handle registrations.
 */
using System;
using System.IO;

using galrarix.Library.SerializeFast.IO;
using galrarix.Library.SerializeFast.Surrogates;

namespace galrarix.Library.SerializeFast.Native.Formatters
{
  /// <summary>
  /// Writes an object graph as one WriteObject call and reads it back with ReadObject. The stream
  /// is left open.
  /// </summary>
  public class NxBinaryFormatter
  {
    protected INxTypeSurrogateSelector mSurrogateSelector;

    public NxBinaryFormatter()
      : this(NxFormatterServices.Default.SurrogateSelector)
    {
    }

    public NxBinaryFormatter(INxTypeSurrogateSelector surrogateSelector)
    {
      if (surrogateSelector == null)
        throw new ArgumentNullException("surrogateSelector");
      mSurrogateSelector = surrogateSelector;
    }

    public void Serialize(Stream serializationStream, object graph)
    {
      using (NxBinaryWriter w = new NxBinaryWriter(serializationStream, mSurrogateSelector))
      {
        w.WriteObject(graph);
        // Flush runs inside the using block so the written bytes reach the stream before the
        // writer is disposed.
        w.Flush();
      }
    }

    public object Deserialize(Stream serializationStream)
    {
      using (NxBinaryReader r = new NxBinaryReader(serializationStream, mSurrogateSelector))
      {
        return r.ReadObject();
      }
    }
  }
}
