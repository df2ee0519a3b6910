namespace OLE2LIB;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Runtime.InteropServices.ComVisible(false)]
public struct SIZE
{
    public int cx;
    public int cy;
}
