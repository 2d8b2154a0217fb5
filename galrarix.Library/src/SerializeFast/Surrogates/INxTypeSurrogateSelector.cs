/*
 * Contract linking objects, types and 16-bit handles to their surrogates. It allows registration
 * with or without an explicit handle and offers SyncRoot for locking shared use.
 */
using System;

namespace galrarix.Library.SerializeFast.Surrogates
{
  public interface INxTypeSurrogateSelector
  {
    object SyncRoot { get; }
    INxSerializationSurrogate GetSurrogateForObject(object graph);
    INxSerializationSurrogate GetSurrogateForType(Type type, bool strict);
    INxSerializationSurrogate GetSurrogateForTypeHandle(short handle);
    bool Register(INxSerializationSurrogate surrogate);
    bool Register(INxSerializationSurrogate surrogate, short typeHandle);
  }
}
