/*
 * Declares the OLE picture dispatch interface with only its read-only Handle, which is dispatch ID
 * 0 and the default member; TypeIdentifier makes it type-equivalent to declarations sharing this
 * GUID.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace stdole {
    [DefaultMember("Handle")]
    [TypeIdentifier]
    [Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IPictureDisp {
        [DispId(0)]
        int Handle { [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
}
