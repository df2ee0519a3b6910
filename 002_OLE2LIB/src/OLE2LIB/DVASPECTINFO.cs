namespace OLE2LIB;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Runtime.InteropServices.ComVisible(false)]
public struct DVASPECTINFO
{
    public uint cb;
    public uint dwFlags;
}
