/*
 * Int-backed storage element kinds numbered from one; zero names none.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.ComVisible(false)]
public enum STGTY : int
{
    STGTY_STORAGE = 1,
    STGTY_STREAM = 2,
    STGTY_LOCKBYTES = 3,
    STGTY_PROPERTY = 4,
}
