/*
 * Int-backed moniker kinds numbered from one, so zero names none.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.ComVisible(false)]
public enum OLEWHICHMK : int
{
    OLEWHICHMK_CONTAINER = 1,
    OLEWHICHMK_OBJREL = 2,
    OLEWHICHMK_OBJFULL = 3,
}
