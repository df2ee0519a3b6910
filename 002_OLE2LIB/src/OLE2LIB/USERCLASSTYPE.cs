/*
 * Int-backed forms of a class's user-visible name, numbered from one.
 */
namespace OLE2LIB;

[System.Runtime.InteropServices.ComVisible(false)]
public enum USERCLASSTYPE : int
{
    USERCLASSTYPE_FULL = 1,
    USERCLASSTYPE_SHORT = 2,
    USERCLASSTYPE_APPNAME = 3,
}
