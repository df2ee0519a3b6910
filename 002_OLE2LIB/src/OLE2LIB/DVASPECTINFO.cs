/*
 * Sequential managed layout of the COM DVASPECTINFO structure that IViewObject methods take.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Runtime.InteropServices.ComVisible(false)]
public class DVASPECTINFO
{
    public uint cb;
    public uint dwFlags;
}
