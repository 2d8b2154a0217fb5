/*
 * Stores ADO.NET parameters in an ordered list. Name lookups use exact, case-sensitive comparison
 * and return the first match. Add does not check for duplicate names, so a later parameter with
 * the same name is unreachable by name. Objects passed in are cast to Parameter, and any other
 * type throws InvalidCastException. AddRange, CopyTo and SyncRoot throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace galrarix.DataProvider
{
    public class Parameters : DbParameterCollection
    {
        public override int Add(object value)
        {
            // Example: after two earlier adds, the third add returns 2.
            _list.Add((Parameter)value);
            // Returns the index of the newly added item.
            return _list.Count - 1;
        }

        public override void AddRange(Array values)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override void Clear()
        {
            _list.Clear();
        }

        public override bool Contains(string value)
        {
            foreach (Parameter p in _list)
                if (p.ParameterName == value)
                    return true;

            return false;
        }

        public override bool Contains(object value)
        {
            // Compares by parameter name, not by reference, so a different object with the same
            // name counts as contained.
            return this.Contains(((Parameter)value).ParameterName);
        }

        public override void CopyTo(Array array, int index)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override int Count
        {
            get { return _list.Count; }
        }

        private List<Parameter> _list = new List<Parameter>();
        public override IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Returns null when no parameter has the name.
        /// </summary>
        protected override DbParameter GetParameter(string parameterName)
        {
            foreach (Parameter p in _list)
                if (p.ParameterName == parameterName)
                    return p;

            return null;
        }

        protected override DbParameter GetParameter(int index)
        {
            return _list[index];
        }

        /// <summary>
        /// Linear scan returning the first matching position, or -1 when the name is absent.
        /// </summary>
        public override int IndexOf(string parameterName)
        {
            int i = 0;
            foreach (Parameter p in _list)
            {
                if (p.ParameterName == parameterName)
                    return i;
                i++;
            }
            return -1;
        }

        public override int IndexOf(object value)
        {
            return IndexOf(((Parameter)value).ParameterName);
        }

        public override void Insert(int index, object value)
        {
            _list.Insert(index, (Parameter)value);
        }

        public override bool IsFixedSize
        {
            get { return false; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override bool IsSynchronized
        {
            get { return false; }
        }

        public override void Remove(object value)
        {
            _list.Remove((Parameter)value);
        }

        public override void RemoveAt(string parameterName)
        {
            // For an unknown name, IndexOf gives -1 and List.RemoveAt throws
            // ArgumentOutOfRangeException.
            _list.RemoveAt(this.IndexOf(parameterName));
        }

        public override void RemoveAt(int index)
        {

            _list.RemoveAt(index);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // Replaces the parameter in place when the name exists and appends it otherwise. The
            // new parameter's own name is not checked against parameterName.
            int i = IndexOf(parameterName);
            if (i == -1)
            {
                Add(value);
                return;
            }
            _list[i] = (Parameter)value;
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            // An index outside the list throws ArgumentOutOfRangeException.
            _list[index] = (Parameter)value;
        }

        public override object SyncRoot
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }
    }
}
