/*
 * Flags enum of commit options; the nonzero bits combine with OR, and STGC_DEFAULT adds none.
 */
using System;

namespace OLE2LIB;

[System.Flags]
[System.Runtime.InteropServices.ComVisible(false)]
public enum STGC : int
{
    STGC_DEFAULT = 0,
    STGC_OVERWRITE = 1,
    STGC_ONLYIFCURRENT = 2,
    STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
    STGC_CONSOLIDATE = 8,
}
