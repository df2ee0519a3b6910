/*
 * Int-backed rendering modes, from none through drawing, format or as-is.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.ComVisible(false)]
public enum OLERENDER : int
{
    OLERENDER_NONE = 0,
    OLERENDER_DRAW = 1,
    OLERENDER_FORMAT = 2,
    OLERENDER_ASIS = 3,
}
