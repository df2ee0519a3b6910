/*
 * Declares the COM interface that lets a caller get the native window handle behind an OLE object
 * and switch context-sensitive help mode. Each method returns its raw HRESULT, so failures come
 * back as values rather than exceptions.
 */
namespace OLE2LIB;

[System.Runtime.InteropServices.Guid("00000114-0000-0000-C000-000000000046")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.ComVisible(false)]
public interface IOleWindow
{
    /// <summary>
    /// On failure phwnd may not hold a usable handle, so check the HRESULT before using it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT GetWindow(
        [System.Runtime.InteropServices.Out] out nint phwnd);
    /// <summary>
    /// The flag is marshaled as a four-byte Win32 BOOL rather than a one-byte bool.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    HRESULT ContextSensitiveHelp(
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool fEnterMode);
}
