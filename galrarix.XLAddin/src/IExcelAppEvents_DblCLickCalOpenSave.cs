/*
 * Declares a dispatch-only COM interface for Excel application events. Calls are matched to these
 * methods by DispId, not by name or order. The events are sheet double-click, workbook open,
 * workbook before-save and after-calculate. PreserveSig keeps the calls from being turned into
 * HRESULT checks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace galrarix.XLAddin {
    [Guid("00024413-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [ComImport]
    public interface IExcelAppEvents_DblCLickCalOpenSave {
        /// <summary>
        /// Setting Cancel to true before returning suppresses Excel's default double-click action
        /// on the target.
        /// </summary>
        [DispId(1559)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void SheetBeforeDoubleClick(
            [In][MarshalAs(UnmanagedType.IDispatch)] object Sh,
            [In][MarshalAs(UnmanagedType.Interface)] object Target,
            [In][Out] ref bool Cancel);

        [DispId(1567)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookOpen([In][MarshalAs(UnmanagedType.Interface)] object Wb);

        /// <summary>
        /// SaveAsUI reports whether the Save As dialog will appear; setting Cancel to true stops
        /// the save.
        /// </summary>
        [DispId(1571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookBeforeSave(
            [In][MarshalAs(UnmanagedType.Interface)] object Wb,
            [In] bool SaveAsUI,
            [In][Out] ref bool Cancel);

        [DispId(2612)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void AfterCalculate();
    }
}
