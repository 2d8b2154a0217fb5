/*
 * Carries a single Range to event handlers: the constructor stores it, and the Range property
 * reads or replaces it.
 */
using System;


namespace galrarix.XLAddin
{
    internal class RangeEventArgs : EventArgs
    {
        private galrarix.XLAddin.Range _range;

        public galrarix.XLAddin.Range Range
        {
            get { return _range; }
            set { _range = value; }
        }
        public RangeEventArgs(galrarix.XLAddin.Range r)
        {
            _range = r;
        }
    }
}
