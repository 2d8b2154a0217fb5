/*
 * Wraps an object that a log entry can lead back to, with subclasses for a worksheet range, a
 * named query and no target at all. Each subclass supplies its own navigation and a string key.
 * CompareTo orders references by those keys, and Dispose drops the wrapped object.
 */
using System;

namespace galrarix.XLAddin
{
    /// <summary>
    /// An object that a log message can point back to
    /// </summary>
    internal abstract class ReferenceableObject : IDisposable, IComparable<ReferenceableObject>
    {
        internal object obj;

        /// <summary>
        /// Navigate the user to the referenced object
        /// </summary>
        public abstract void GotoReference();

        /// <summary>
        /// Key used to compare references
        /// </summary>
        /// <returns></returns>
        public abstract string UniqueKey();

        public ReferenceableObject(object pObj)
        {
            obj = pObj;
        }

        public void Dispose()
        {
            obj = null;
        }

        public override string ToString()
        {
            return obj.ToString();
        }

        /// <summary>
        /// Returns 0 when other is null, when this reference wraps nothing, when the other key is
        /// null or when computing a key throws. Otherwise it compares the other key with this one,
        /// so sorting runs in descending key order: with keys "A1" and "B2", A1.CompareTo(B2) is
        /// positive and A1 sorts after B2.
        /// </summary>
        public int CompareTo(ReferenceableObject other)
        {
            try
            {
                if (other == null && obj == null)
                    return 0;

                if (other == null || obj == null)
                    return 0;

                if (other.UniqueKey() == null)
                    return 0;

                return other.UniqueKey().CompareTo(UniqueKey());
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Reference to an excel range
    /// </summary>
    internal class RangeRefObject : ReferenceableObject
    {
        public RangeRefObject(Range pObj) : base(pObj)
        {
        }

        public override void GotoReference()
        {
            if (obj is Range)
            {
                Range c = obj as Range;
                // The sheet is activated first so that the range can then be selected on it.
                c.Parent.Activate();
                c.Select();
                c.Activate();
            }
        }

        public override string ToString()
        {
            if (obj is Range)
                return (obj as Range).Parent.Name + "!" + (obj as Range).Address(true, true, false);

            return "";
        }

        /// <summary>
        /// The key holds only the address, without the sheet name that ToString adds, and is empty
        /// if the wrapped object is not a usable range.
        /// </summary>
        public override string UniqueKey()
        {
            try
            {
                return (obj as Range).Address(true, true, false);
            }
            catch
            {
                return "";
            }
        }
    }

    /// <summary>
    /// Reference to a named query
    /// </summary>
    internal class NamedQueryRefObject : ReferenceableObject
    {
        public NamedQueryRefObject(NamedQuery NamedQuery) : base(NamedQuery)
        {
        }

        public override void GotoReference()
        {
            if (obj is NamedQuery)
                (obj as NamedQuery).EditQueryCommand();
        }

        public override string ToString()
        {
            return obj.ToString();
        }

        public override string UniqueKey()
        {
            try
            {
                return (obj as NamedQuery).ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

    /// <summary>
    /// Empty reference
    /// </summary>
    internal class NullQueryRefObject : ReferenceableObject
    {
        public NullQueryRefObject() : base(null)
        {
        }

        public override void GotoReference()
        {
        }

        public override string ToString()
        {
            return "";
        }

        public override string UniqueKey()
        {
            // Every empty reference shares this key; because it wraps nothing, CompareTo returns 0
            // for it anyway.
            return "Null";
        }
    }
}
