namespace galrarix.Library.SerializeFast.Surrogates
{
  /// <summary>
  /// Marks the surrogates of the serializer itself, which may take the handles below
  /// NxTypeSurrogateConstants.MinTypeHandle.
  /// </summary>
  public interface INxBuiltinSerializationSurrogate : INxSerializationSurrogate
  {
  }
}
