using System;

using galrarix.Library.SerializeFast.IO;

namespace galrarix.Library.SerializeFast.Surrogates
{
  /// <summary>
  /// Stands for null: only its handle is written. Its ActualType is void, which no object has.
  /// </summary>
  public class NxNullSurrogate : INxBuiltinSerializationSurrogate
  {
    protected short mTypeHandle;

    public Type ActualType
    {
      get
      {
        return typeof(void);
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
    }

    public object Deserialize(NxBinaryReader r)
    {
      return null;
    }
  }
}
