using System;

using galrarix.Library.SerializeFast.IO;

namespace galrarix.Library.SerializeFast.Surrogates
{
  /// <summary>
  /// Writes and reads the values of one type. The selector sets TypeHandle when the surrogate is
  /// registered; the writer puts that handle before each value.
  /// </summary>
  public interface INxSerializationSurrogate
  {
    Type ActualType { get; }
    short TypeHandle { get; set; }
    void Serialize(NxBinaryWriter w, object graph);
    object Deserialize(NxBinaryReader r);
  }
}
