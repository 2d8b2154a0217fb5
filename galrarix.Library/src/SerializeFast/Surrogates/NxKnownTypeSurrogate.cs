/*
 * Serializes values of one registered type through the static WriteBody and ReadBody helpers,
 * which are internal and usable with any type elsewhere in the assembly. The two helpers test the
 * same kinds in the same order and must stay mirrored, because the reader knows only the
 * registered type, not which branch the writer took. Nested values go through WriteObject and
 * ReadObject, so each element or enum value carries its own surrogate and handle. Deserialize
 * takes its type from mActualType, not from the stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using galrarix.Library.SerializeFast.IO;

namespace galrarix.Library.SerializeFast.Surrogates
{
  /// <summary>
  /// Surrogate of a type registered by handle, so that only the handle names the type. The body
  /// is, by kind: an INxSerializable's own fields; an enum's underlying value; a one-dimensional
  /// array's or a List&lt;T&gt;'s count and items; else, for [Serializable] types, a
  /// BinaryFormatter blob.
  /// </summary>
  public class NxKnownTypeSurrogate : INxSerializationSurrogate
  {
    protected Type mActualType;
    /// <summary>
    /// Stays zero until assigned through TypeHandle.
    /// </summary>
    protected short mTypeHandle;

    public NxKnownTypeSurrogate(Type actualType)
    {
      if (actualType == null)
        throw new ArgumentNullException("actualType");
      mActualType = actualType;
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
      WriteBody(w, mActualType, graph);
    }

    public object Deserialize(NxBinaryReader r)
    {
      return ReadBody(r, mActualType);
    }

    internal static void WriteBody(NxBinaryWriter w, Type type, object graph)
    {
      // This branch tests the instance while ReadBody tests the registered type, so the written
      // object and the registered type must agree on implementing INxSerializable.
      if (graph is INxSerializable)
      {
        ((INxSerializable)graph).Serialize(w);
      }
      else if (type.IsEnum)
      {
        // The enum goes out as a value of its underlying type, e.g. an int-backed value 2 as int 2
        // through that type's own surrogate. ReadBody turns it back with Enum.ToObject.
        w.WriteObject(Convert.ChangeType(graph, Enum.GetUnderlyingType(type)));
      }
      else if (type.IsArray && type.GetArrayRank() == 1)
      {
        Array array = (Array)graph;
        // The count goes first so ReadBody can size the array before reading the elements.
        w.Write(array.Length);
        for (int i = 0; i < array.Length; i++)
          w.WriteObject(array.GetValue(i));
      }
      else if (IsList(type))
      {
        IList list = (IList)graph;
        w.Write(list.Count);
        for (int i = 0; i < list.Count; i++)
          w.WriteObject(list[i]);
      }
      else if (type.IsSerializable)
      {
        // Writes the BinaryFormatter output with a length prefix so ReadBody can take exactly that
        // many bytes. Simple assembly style records assembly names without full strong-name
        // details.
        MemoryStream memory = new MemoryStream();
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
        formatter.Serialize(memory, graph);
        byte[] buffer = memory.ToArray();
        w.Write(buffer.Length);
        w.Write(buffer);
      }
      else
      {
        throw new SerializationException("Type " + type.FullName + " is neither INxSerializable nor serializable");
      }
    }

    internal static object ReadBody(NxBinaryReader r, Type type)
    {
      if (typeof(INxSerializable).IsAssignableFrom(type))
      {
        object graph;
        // Classes without a parameterless constructor are created without running one.
        if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
          graph = Activator.CreateInstance(type, true);
        else
          graph = FormatterServices.GetUninitializedObject(type);
        ((INxSerializable)graph).Deserialize(r);
        return graph;
      }
      if (type.IsEnum)
      {
        // ReadObject returns the underlying-type value, which Enum.ToObject converts to the enum
        // type.
        return Enum.ToObject(type, r.ReadObject());
      }
      if (type.IsArray && type.GetArrayRank() == 1)
      {
        // The array is created from the element type and the stored length. SetValue needs each
        // read object to be assignable to that element type.
        Array array = Array.CreateInstance(type.GetElementType(), r.ReadInt32());
        for (int i = 0; i < array.Length; i++)
          array.SetValue(r.ReadObject(), i);
        return array;
      }
      if (IsList(type))
      {
        int count = r.ReadInt32();
        // List<T> has a public parameterless constructor, so Activator can build it before the
        // items are added one by one.
        IList list = (IList)Activator.CreateInstance(type);
        for (int i = 0; i < count; i++)
          list.Add(r.ReadObject());
        return list;
      }
      if (type.IsSerializable)
      {
        // Reads the length prefix, then exactly that many bytes, and hands them to a new
        // BinaryFormatter.
        byte[] buffer = r.ReadBytes(r.ReadInt32());
        return new BinaryFormatter().Deserialize(new MemoryStream(buffer));
      }
      throw new SerializationException("Type " + type.FullName + " is neither INxSerializable nor serializable");
    }

    /// <summary>
    /// True only for a closed List&lt;T&gt; itself, so subclasses of List&lt;T&gt; fall through to
    /// the later branches.
    /// </summary>
    private static bool IsList(Type type)
    {
      return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
    }
  }
}
