/*
 * Reading contract that yields the next whole object or string.
 */
namespace galrarix.Library.SerializeFast.IO
{
  public interface INxBinaryReader
  {
    object ReadObject();

    string ReadString();
  }
}
