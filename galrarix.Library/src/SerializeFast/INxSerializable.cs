using galrarix.Library.SerializeFast.IO;

namespace galrarix.Library.SerializeFast
{
  /// <summary>
  /// A class that writes and reads its own fields. Deserialize is called on a fresh instance and
  /// must read the values in the order Serialize wrote them.
  /// </summary>
  public interface INxSerializable
  {
    void Serialize(INxBinaryWriter w);
    void Deserialize(INxBinaryReader r);
  }
}
