namespace galrarix.Library.SerializeFast.IO
{
  public interface INxBinaryWriter
  {
    /// <summary>
    /// Writes any value with its type handle, so that ReadObject gives it back (null included).
    /// </summary>
    void WriteObject(object graph);

    /// <summary>
    /// Writes a string without a type handle; read it back with ReadString.
    /// </summary>
    void Write(string value);
  }
}
