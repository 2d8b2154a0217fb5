using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace galrarix.Windows
{
    /// <summary>
    /// Custom marshaler for the _NewEnum of Excel's collections: turns the COM IEnumVARIANT Excel hands back into a
    /// managed IEnumerator (and an IEnumerator into an IEnumVARIANT), through the framework's
    /// EnumeratorToEnumVariantMarshaler.
    /// </summary>
    public class ExcelComEnumerator : ICustomMarshaler
    {
        private static ExcelComEnumerator _instance;

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return _instance ?? (_instance = new ExcelComEnumerator());
        }

        private static ICustomMarshaler Marshaler
        {
            get { return EnumeratorToEnumVariantMarshaler.GetInstance(null); }
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return Marshaler.MarshalNativeToManaged(pNativeData);
        }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            return Marshaler.MarshalManagedToNative(ManagedObj);
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshaler.CleanUpNativeData(pNativeData);
        }

        public void CleanUpManagedData(object ManagedObj)
        {
            Marshaler.CleanUpManagedData(ManagedObj);
        }

        public int GetNativeDataSize()
        {
            return -1;
        }
    }
}
