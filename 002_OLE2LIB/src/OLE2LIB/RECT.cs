/*
 * Sequential layout of the Win32 RECT. Being a class, it passes by reference.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Runtime.InteropServices.ComVisible(false)]
public class RECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}
