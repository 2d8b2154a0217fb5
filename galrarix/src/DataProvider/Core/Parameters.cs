/*
 * Keeps entries of this provider's Parameter type in a list, in insertion order. Lookups by name
 * scan from the front with an exact, case-sensitive comparison and take the first match, and the
 * object overloads of Contains and IndexOf reduce to those name lookups. Every overload that takes
 * an object or DbParameter casts it to Parameter, so other parameter types fail with an
 * InvalidCastException.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Collections.Generic;

namespace galrarix.DataProvider.Core
{
    public class Parameters : DbParameterCollection
    {
        List<Parameter> _list = new List<Parameter>();


        public override int Add(object value)
        {
            _list.Add((Parameter)value);
            // Returns the index of the newly added item.
            return _list.Count - 1;
        }

        public override void AddRange(Array values)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Clear()
        {
            _list.Clear();
        }

        public override bool Contains(string value)
        {
            foreach (Parameter parameter in _list)
            {
                if (parameter.ParameterName == value)
                    return true;
            }
            return false;
        }

        public override bool Contains(object value)
        {
            // Matches by name, not by reference: a different Parameter with the same name counts
            // as contained.
            return Contains(((Parameter)value).ParameterName);
        }

        public override void CopyTo(Array array, int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override int Count
        {
            get { return _list.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            foreach (Parameter parameter in _list)
            {
                if (parameter.ParameterName == parameterName)
                    return parameter;
            }
            // Returns null when no parameter has that name.
            return null;
        }

        protected override DbParameter GetParameter(int index)
        {
            return _list[index];
        }

        public override int IndexOf(string parameterName)
        {
            int index = 0;
            foreach (Parameter parameter in _list)
            {
                if (parameter.ParameterName == parameterName)
                    return index;
                index++;
            }
            return -1;
        }

        public override int IndexOf(object value)
        {
            return this.IndexOf(((Parameter)value).ParameterName);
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
            // Unlike Contains and IndexOf, removal finds the item through the list's own equality
            // rather than by name.
            _list.Remove((Parameter)value);
        }

        public override void RemoveAt(string parameterName)
        {
            // An unknown name gives index -1, which List.RemoveAt rejects with
            // ArgumentOutOfRangeException.
            _list.RemoveAt(IndexOf(parameterName));
        }

        public override void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // Replaces the entry with that name in place, or appends when none exists; the
            // appended value keeps its own ParameterName, which is not checked against
            // parameterName.
            int index = IndexOf(parameterName);
            if (index == -1)
            {
                Add(value);
                return;
            }
            _list[index] = (Parameter)value;
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _list[index] = (Parameter)value;
        }

        public override object SyncRoot
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }
}
