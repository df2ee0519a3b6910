/*
 * Declares the COM view interface through which a container asks an embedded object to draw
 * itself, report its palette, freeze and unfreeze its picture, register an advise sink and report
 * its extent. The base interface's methods are declared again here because a ComImport interface
 * gets its vtable only from its own declarations, in order. Moving or removing any method would
 * shift the later slots and call the wrong native function. Every method keeps its HRESULT
 * signature, so callers must check each result themselves. Freeze hands back a value that Unfreeze
 * later takes, and SetAdvise stores a sink that GetAdvise returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace OLE2LIB;

[System.Runtime.InteropServices.ComVisible(false)]
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("00000127-0000-0000-C000-000000000046")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface IViewObject2 : IViewObject
{
    /// <summary>
    /// The delegate is marshaled as a native function pointer that the object may call with
    /// dwContinue while drawing, so the caller must keep the delegate alive until Draw returns.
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
    /// <summary>
    /// Keep the value written to pdwFreeze and pass it to Unfreeze to release this frozen aspect.
    /// </summary>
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
    /// <summary>
    /// Reads back the aspects, flags and sink stored by the last SetAdvise call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT GetAdvise(
        out DVASPECT pAspects,
        out ADVF pAdvf,
        out IAdviseSink ppAdvSink);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT GetExtent(
        DVASPECT dwDrawAspect,
        int lindex,
        nint ptd,
        [System.Runtime.InteropServices.Out] SIZE lpsizel);
}
