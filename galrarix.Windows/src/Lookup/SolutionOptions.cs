using System;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Options handed to the Solutions window by its host: xlDelegate opens a product's writeback in the host
    /// (the Excel add-in, or the 009 solution menu).
    /// </summary>
    public class SolutionOptions
    {
        public delegate void XLDelegate(string serviceCode, string productCode);

        // Kept for every options object: a host sets it on one of its own before it opens the window
        private static XLDelegate _xlDelegate;
        public XLDelegate xlDelegate { get { return _xlDelegate; } set { _xlDelegate = value; } }
    }
}
