/*
 * Wraps an Excel validation COM object late-bound and takes its runtime type once in the
 * constructor, so every later call reuses that Type. Add, Delete and the setters ignore failures.
 * The getters return a fallback when a read fails: null for ErrorMessage, an empty string for
 * Formula1 and xlValidateNone for Type. Dispose releases the COM object once and clears the
 * reference.
 */
using System;
using System.Reflection;
#pragma warning disable 1591
namespace galrarix.XLAddin
{
    internal class Validation : IDisposable
    {
        /// <summary>
        /// Add passes these values to COM, and the Type getter casts COM results back to them.
        /// xlValidateNone is -1 and serves as the fallback when the read fails.
        /// </summary>
        internal enum XlDVType
        {
            xlValidateInputOnly = 0,
        xlValidateWholeNumber = 1,
            xlValidateDecimal = 2,
            xlValidateList = 3,
            xlValidateDate = 4,
            xlValidateTime = 5,
            xlValidateNone = -1,
        }
        bool disposed = false;
        /// <summary>
        /// Calls GetType on the argument here, so a null argument throws at construction.
        /// </summary>
        internal Validation(object validation)
        {
            _validation = validation;
            _validationType = validation.GetType();
        }

        object _validation;
        Type _validationType;

        internal void Delete()
        {
            try
            {
                _validationType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, _validation, null, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        /// <summary>
        /// Passes the requested type followed by two fixed arguments of 1, in that order.
        /// </summary>
        internal void Add(XlDVType type)
        {
            try
            {
                this._validationType.InvokeMember("Add", BindingFlags.InvokeMethod, null, _validation, new object[] { type, 1, 1 }, StaticCore.Excel.CultureInfo);
            }
            catch { }
        }

        /// <summary>
        /// Returns null, not an empty string, when the read fails.
        /// </summary>
        internal string ErrorMessage
        {
            get
            {
                try { return (string)_validationType.InvokeMember("ErrorMessage", BindingFlags.GetProperty, null, _validation, null, StaticCore.Excel.CultureInfo); }
                catch (Exception) { return null; }
            }
            set
            {
                try { _validationType.InvokeMember("ErrorMessage", BindingFlags.SetProperty, null, _validation, new object[] { value }, StaticCore.Excel.CultureInfo); }
                catch (Exception) { }
            }
        }

        internal XlDVType Type
        {
            get
            {
                // Unboxes the COM result straight to the enum, which works only for a boxed int.
                // Any other boxed type, or a failed call, gives xlValidateNone.
                try { return (XlDVType)_validationType.InvokeMember("Type", BindingFlags.GetProperty, null, _validation, null, StaticCore.Excel.CultureInfo); }
                catch (Exception) { return XlDVType.xlValidateNone; }
            }
        }

        internal string Formula1
        {
            get
            {
                try { return (string)_validationType.InvokeMember("Formula1", BindingFlags.GetProperty, null, _validation, null, StaticCore.Excel.CultureInfo); }
                catch (Exception) { return ""; }
            }
            set
            {
                try { _validationType.InvokeMember("Formula1", BindingFlags.SetProperty, null, _validation, new object[] { value }, StaticCore.Excel.CultureInfo); }
                catch (Exception) { }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not read. After disposal _validation is null, so each member falls
        /// into its catch, while _validationType stays cached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (_validation != null) Disposable.Release(_validation);
                _validation = null;
                this.disposed = true;
            }
        }
    }
}
