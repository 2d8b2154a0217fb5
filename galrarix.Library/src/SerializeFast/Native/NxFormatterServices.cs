using System;

using galrarix.Library.SerializeFast.Surrogates;

namespace galrarix.Library.SerializeFast.Native
{
  /// <summary>
  /// Registers known types on a selector. Default holds the selector that NxBinaryFormatter uses
  /// unless it is given another.
  /// </summary>
  public class NxFormatterServices
  {
    private static readonly NxFormatterServices mDefault = new NxFormatterServices(new NxTypeSurrogateSelectorNative(true));

    protected INxTypeSurrogateSelector mSurrogateSelector;

    public NxFormatterServices(INxTypeSurrogateSelector surrogateSelector)
    {
      if (surrogateSelector == null)
        throw new ArgumentNullException("surrogateSelector");
      mSurrogateSelector = surrogateSelector;
    }

    public static NxFormatterServices Default
    {
      get
      {
        return mDefault;
      }
    }

    public INxTypeSurrogateSelector SurrogateSelector
    {
      get
      {
        return this.mSurrogateSelector;
      }
    }

    /// <summary>
    /// Registers the type under the next automatic handle; false if it is known already.
    /// </summary>
    public bool RegisterKnownType(Type type)
    {
      return mSurrogateSelector.Register(new NxKnownTypeSurrogate(type));
    }

    /// <summary>
    /// Registering a type again under the same handle does nothing and returns false, since
    /// several packets register the classes they share. A handle taken by another type throws.
    /// </summary>
    public bool RegisterKnownType(Type type, short typeHandle)
    {
      lock (mSurrogateSelector.SyncRoot)
      {
        INxSerializationSurrogate known = mSurrogateSelector.GetSurrogateForType(type, true);
        if (known != null && known.TypeHandle == typeHandle)
          return false;
        return mSurrogateSelector.Register(new NxKnownTypeSurrogate(type), typeHandle);
      }
    }
  }
}
