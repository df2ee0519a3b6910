/*
 * Int-backed choices between moving or copying a storage element.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.ComVisible(false)]
public enum STGMOVE : int
{
    STGMOVE_MOVE = 0,
    STGMOVE_COPY = 1,
    STGMOVE_SHALLOWCOPY = 2,
}
