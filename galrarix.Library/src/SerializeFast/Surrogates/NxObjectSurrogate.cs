using System;
using System.Runtime.Serialization;

using galrarix.Library.SerializeFast.IO;

namespace galrarix.Library.SerializeFast.Surrogates
{
  /// <summary>
  /// The default surrogate, for types registered under no handle: writes the type's full name and
  /// assembly name, then the same body as NxKnownTypeSurrogate.
  /// </summary>
  public class NxObjectSurrogate : INxBuiltinSerializationSurrogate
  {
    protected short mTypeHandle;

    public Type ActualType
    {
      get
      {
        return typeof(object);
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
      Type type = graph.GetType();
      w.Write(type.FullName + ", " + type.Assembly.GetName().Name);
      NxKnownTypeSurrogate.WriteBody(w, type, graph);
    }

    public object Deserialize(NxBinaryReader r)
    {
      return NxKnownTypeSurrogate.ReadBody(r, FindType(r.ReadString()));
    }

    /// <summary>
    /// Looks in the assemblies already loaded when the named assembly cannot be loaded by name.
    /// </summary>
    private static Type FindType(string typeName)
    {
      Type type = Type.GetType(typeName, false);
      if (type != null)
        return type;
      int split = typeName.LastIndexOf(", ");
      string fullName = split < 0 ? typeName : typeName.Substring(0, split);
      foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        type = assembly.GetType(fullName, false);
        if (type != null)
          return type;
      }
      throw new SerializationException("Unknown type " + typeName);
    }
  }
}
