using System;

using galrarix.Library.SerializeFast.IO;

namespace galrarix.Library.SerializeFast.Surrogates
{
  /// <summary>
  /// Surrogate of a framework value type (primitives, string, DateTime, Guid, byte[] ...), given
  /// as a write and a read function.
  /// </summary>
  public class NxBuiltinSurrogate : INxBuiltinSerializationSurrogate
  {
    protected Type mActualType;
    protected short mTypeHandle;
    protected Action<NxBinaryWriter, object> mWrite;
    protected Func<NxBinaryReader, object> mRead;

    public NxBuiltinSurrogate(Type actualType, Action<NxBinaryWriter, object> write, Func<NxBinaryReader, object> read)
    {
      mActualType = actualType;
      mWrite      = write;
      mRead       = read;
    }

    public Type ActualType
    {
      get
      {
        return this.mActualType;
      }
    }

    public short TypeHandle
    {
      get
      {
        return this.mTypeHandle;
      }
      set
      {
        this.mTypeHandle = value;
      }
    }

    public void Serialize(NxBinaryWriter w, object graph)
    {
      mWrite(w, graph);
    }

    public object Deserialize(NxBinaryReader r)
    {
      return mRead(r);
    }
  }
}
