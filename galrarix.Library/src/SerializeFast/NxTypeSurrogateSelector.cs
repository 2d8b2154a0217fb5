/*
 * Maps serialization surrogates both by the type they handle and by a short type handle, with
 * fallbacks for null objects and for unmapped types. Register assigns a handle, either the one
 * given or the next free one, and adds the surrogate to both tables under a lock on the type
 * table's SyncRoot. Unregister and Clear use the same lock. Lookups fall back to DefaultSurrogate
 * when nothing matches, except the strict overload of GetSurrogateForType.
 */
using System;
using System.Collections;

using galrarix.Library.SerializeFast.Surrogates;

namespace galrarix.Library.SerializeFast
{
  public class NxTypeSurrogateSelector : INxTypeSurrogateSelector
  {
    protected INxSerializationSurrogate mNullSurrogate;
    protected INxSerializationSurrogate mDefaultSurrogate;
    protected IDictionary mTypeSurrogateMap;
    protected IDictionary mHandleSurrogateMap;
    /// <summary>
    /// Last handle given out automatically; Register(surrogate) pre-increments it, so the first
    /// automatic handle is MinTypeHandle + 1, which is -28671.
    /// </summary>
    protected short mNewTypeHandle;

    public NxTypeSurrogateSelector()
    {
      mTypeSurrogateMap    = new Hashtable(100);
      mHandleSurrogateMap  = new Hashtable(100);
      mNewTypeHandle       = NxTypeSurrogateConstants.MinTypeHandle;
    }

    public object SyncRoot
    {
      get
      {
        return this.mTypeSurrogateMap.SyncRoot;
      }
    }

    public INxSerializationSurrogate NullSurrogate
    {
      get
      {
        return this.mNullSurrogate;
      }
      set
      {
        this.mNullSurrogate = value;
      }
    }

    public INxSerializationSurrogate DefaultSurrogate
    {
      get
      {
        return this.mDefaultSurrogate;
      }
      set
      {
        this.mDefaultSurrogate = value;
      }
    }

    public bool IsBuiltinSurrogate(INxSerializationSurrogate surrogate)
    {
      if (surrogate == null)
        throw new ArgumentNullException("surrogate");
      return(typeof(INxBuiltinSerializationSurrogate).IsAssignableFrom(surrogate.GetType()));
    }

    public IEnumerator GetEnumerator()
    {
      return this.mTypeSurrogateMap.Values.GetEnumerator();
    }

    public INxSerializationSurrogate GetSurrogateForObject(object graph)
    {
      if (graph == null)
        return this.mNullSurrogate;
      
      return this.GetSurrogateForType(graph.GetType());
    }

    public INxSerializationSurrogate GetSurrogateForType(Type type)
    {
      INxSerializationSurrogate surrogate = null;
      // The Hashtable indexer returns null for a missing key, and that null is what triggers the
      // fallback to the default surrogate.
      surrogate = (INxSerializationSurrogate)this.mTypeSurrogateMap[type];      
      if (surrogate == null)
        surrogate = this.mDefaultSurrogate;
      return surrogate;
    }

    public INxSerializationSurrogate GetSurrogateForType(Type type, bool strict)
    {
      INxSerializationSurrogate surrogate = null;
      surrogate = (INxSerializationSurrogate)this.mTypeSurrogateMap[type];
      if (!strict && surrogate == null)
        surrogate = this.mDefaultSurrogate;
      return surrogate;
    }

    public INxSerializationSurrogate GetSurrogateForTypeHandle(short handle)
    {
      INxSerializationSurrogate surrogate = null;
      surrogate = (INxSerializationSurrogate)this.mHandleSurrogateMap[handle];
      if (surrogate == null)
        surrogate = this.mDefaultSurrogate;
      return surrogate;
    }

    public virtual bool Register(INxSerializationSurrogate surrogate)
    {
      if (surrogate == null)
        throw new ArgumentNullException("surrogate");
      // Tries successive handles until one is free: a handle already in the table throws
      // ArgumentException, which moves on to the next. Returns false at once when the surrogate's
      // ActualType is already registered, though the counter has still advanced by one.
      for(;;)
      {
        try
        {
          return this.Register(surrogate, ++this.mNewTypeHandle);          
        }
        catch (ArgumentException) 
        {
          continue;
        }
        catch (Exception)
        {
          throw;
        }
      };
    }

    public virtual bool Register(INxSerializationSurrogate surrogate, short typeHandle)
    {
      //
      //  Ensure we're in the required range
      //
      if (!this.IsBuiltinSurrogate(surrogate) && typeHandle < NxTypeSurrogateConstants.MinTypeHandle)
        throw new ArgumentException("The specified type handle value is beyond acceptable range");
      
      lock (this.mTypeSurrogateMap.SyncRoot)
      {
        if (this.mHandleSurrogateMap.Contains(typeHandle))
          throw new ArgumentException("The specified type handle is already registered");
      
        // A second surrogate for a type that is already mapped is ignored, and its TypeHandle is
        // left unchanged.
        if (!this.mTypeSurrogateMap.Contains(surrogate.ActualType))
        {
          surrogate.TypeHandle = typeHandle;
          this.mTypeSurrogateMap.Add(surrogate.ActualType, surrogate);
          this.mHandleSurrogateMap.Add(surrogate.TypeHandle, surrogate);
          return true;
        }
      }
      return(false);
    }

    public virtual void Unregister(INxSerializationSurrogate surrogate)
    {
      if (surrogate == null)
        throw new ArgumentNullException("surrogate");

      lock (this.mTypeSurrogateMap.SyncRoot)
      {
        this.mTypeSurrogateMap.Remove(surrogate.ActualType);
        // Removes by the surrogate's ActualType and its current TypeHandle, whichever entries
        // those keys point to.
        this.mHandleSurrogateMap.Remove(surrogate.TypeHandle);
      }
    }

    public virtual void Clear()
    {
      lock (this.mTypeSurrogateMap.SyncRoot)
      {
        this.mTypeSurrogateMap.Clear();
        this.mHandleSurrogateMap.Clear();
        // Resetting the counter makes automatic handles start again from -28671.
        this.mNewTypeHandle = NxTypeSurrogateConstants.MinTypeHandle;
      }
    }

  }
}
