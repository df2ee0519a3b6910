/*
 * Int-backed choices for saving an object's changes when it closes.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.ComVisible(false)]
public enum OLECLOSE : int
{
    OLECLOSE_SAVEIFDIRTY = 0,
    OLECLOSE_NOSAVE = 1,
    OLECLOSE_PROMPTSAVE = 2,
}
