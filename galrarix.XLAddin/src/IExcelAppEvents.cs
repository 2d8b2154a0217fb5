/*
 * Declares a dispatch-only COM event interface covering a subset of the Excel application's sheet
 * and workbook events. Because the interface is IDispatch-based, Excel reaches each member by its
 * DispId alone. Members can therefore be left out or reordered without harm, but every DispId must
 * stay exactly as given or the handler receives the wrong event. Sheet arguments arrive as
 * dispatch objects and workbook and range arguments as interface references; both are late-bound
 * objects that callers cast or use dynamically.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace galrarix.XLAddin {
    /// <summary>
    /// The application events the sheet, workbook and writeback helpers listen to, on the same
    /// dispinterface as IExcelAppEvents_DblCLickCalOpenSave; members bind by DispId.
    /// </summary>
    [Guid("00024413-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [ComImport]
    public interface IExcelAppEvents {
        /// <summary>
        /// Target is the newly selected range on sheet Sh.
        /// </summary>
        [DispId(1558)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void SheetSelectionChange([In][MarshalAs(UnmanagedType.IDispatch)] object Sh, [In][MarshalAs(UnmanagedType.Interface)] object Target);

        [DispId(1561)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void SheetActivate([In][MarshalAs(UnmanagedType.IDispatch)] object Sh);

        [DispId(1562)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void SheetDeactivate([In][MarshalAs(UnmanagedType.IDispatch)] object Sh);

        /// <summary>
        /// Target is the range whose cells changed on sheet Sh.
        /// </summary>
        [DispId(1564)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void SheetChange([In][MarshalAs(UnmanagedType.IDispatch)] object Sh, [In][MarshalAs(UnmanagedType.Interface)] object Target);

        [DispId(1567)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookOpen([In][MarshalAs(UnmanagedType.Interface)] object Wb);

        [DispId(1568)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookActivate([In][MarshalAs(UnmanagedType.Interface)] object Wb);

        [DispId(1569)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookDeactivate([In][MarshalAs(UnmanagedType.Interface)] object Wb);

        /// <summary>
        /// Cancel is passed by reference, so a handler that sets it to true tells Excel not to
        /// close the workbook.
        /// </summary>
        [DispId(1570)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookBeforeClose([In][MarshalAs(UnmanagedType.Interface)] object Wb, [In][Out] ref bool Cancel);

        /// <summary>
        /// SaveAsUI is true when Excel is about to show the Save As dialog; setting Cancel to true
        /// stops the save.
        /// </summary>
        [DispId(1571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookBeforeSave([In][MarshalAs(UnmanagedType.Interface)] object Wb, [In] bool SaveAsUI, [In][Out] ref bool Cancel);

        /// <summary>
        /// Sh is the sheet just added to workbook Wb.
        /// </summary>
        [DispId(1573)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void WorkbookNewSheet([In][MarshalAs(UnmanagedType.Interface)] object Wb, [In][MarshalAs(UnmanagedType.IDispatch)] object Sh);
    }
}
