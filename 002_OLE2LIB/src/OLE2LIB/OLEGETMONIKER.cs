/*
 * Int-backed moniker request modes, numbered from one, so default(OLEGETMONIKER) names none.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.ComVisible(false)]
public enum OLEGETMONIKER : int
{
    OLEGETMONIKER_ONLYIFTHERE = 1,
    OLEGETMONIKER_FORCEASSIGN = 2,
    OLEGETMONIKER_UNASSIGN = 3,
    OLEGETMONIKER_TEMPFORUSER = 4,
}
