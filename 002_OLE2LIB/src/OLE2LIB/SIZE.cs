/*
 * Sequential layout of the Win32 SIZE: cx width, cy height.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Runtime.InteropServices.ComVisible(false)]
public class SIZE
{
    public int cx;
    public int cy;
}
