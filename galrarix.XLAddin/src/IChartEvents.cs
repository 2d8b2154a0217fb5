using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace galrarix.XLAddin {
    /// <summary>
    /// Chart events dispinterface; Chart listens to the double click only. Members bind by DispId.
    /// </summary>
    [Guid("0002440F-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [ComImport]
    public interface IChartEvents {
        [DispId(1537)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void BeforeDoubleClick([In] int ElementID, [In] int Arg1, [In] int Arg2, [In][Out] ref bool Cancel);
    }
}
