/*
 * Declares the COM IViewObject interface, so managed code can have an OLE object draw itself into
 * a device context, report its colours, freeze its view and manage view-change notifications.
 * Every method keeps PreserveSig, so a failure comes back as an HRESULT value instead of an
 * exception, and callers must check it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace OLE2LIB;

/// <summary>
/// ComImport with this IID binds to the system interface. Method order must match the COM vtable,
/// so members must not be reordered or inserted.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("0000010d-0000-0000-C000-000000000046")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface IViewObject
{
    /// <summary>
    /// lprcBounds is the target rectangle in hdcDraw. The handles pass as raw nint values, and
    /// pfnContinueProc is marshalled as an unmanaged function pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT Draw(
        DVASPECT dwDrawAspect,
        int lindex,
        DVASPECTINFO pvAspect,
        nint ptd,
        nint hdcTargetDev,
        nint hdcDraw,
        RECT lprcBounds,
        RECT lprcWBounds,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)] PFNCONTINUE pfnContinueProc,
        int dwContinue);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT GetColorSet(
        DVASPECT dwDrawAspect,
        int lindex,
        DVASPECTINFO pvAspect,
        nint ptd,
        nint hicTargetDev,
        [System.Runtime.InteropServices.Out] out nint ppColorSet);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT Freeze(
        DVASPECT dwDrawAspect,
        int lindex,
        DVASPECTINFO pvAspect,
        [System.Runtime.InteropServices.Out] out int pdwFreeze);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT Unfreeze(
        int dwFreeze);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT SetAdvise(
        DVASPECT dwDrawAspect,
        ADVF advflag,
        IAdviseSink pAdvSink);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT GetAdvise(
        out DVASPECT pAspects,
        out ADVF pAdvf,
        out IAdviseSink ppAdvSink);
}
