/*
 * Maps Win32 menu flag bits onto an int-backed Flags enum, so combinations are built with bitwise
 * OR.
 */
using System;

namespace OLE2LIB;

[System.Flags]
[System.Runtime.InteropServices.ComVisible(false)]
public enum MENUFLAGS : int
{
    /// <summary>
    /// Members equal to zero name the absence of their partner bit, so HasFlag on them is always
    /// true.
    /// </summary>
    MF_ENABLED = 0,
    MF_GRAYED = 1,
    MF_DISABLED = 2,
    MF_UNCHECKED = 0,
    MF_CHECKED = 8,
    MF_STRING = 0,
    MF_BITMAP = 4,
    MF_POPUP = 16,
    MF_MENUBARBREAK = 32,
    MF_MENUBREAK = 64,
    MF_UNHILITE = 0,
    MF_HILITE = 128,
    MF_OWNERDRAW = 256,
    MF_USECHECKBITMAPS = 512,
    MF_BYCOMMAND = 0,
    MF_BYPOSITION = 1024,
    MF_SEPARATOR = 2048,
    MF_DEFAULT = 4096,
    MF_SYSMENU = 8192,
    MF_RIGHTJUSTIFY = 16384,
    MF_MOUSESELECT = 32768,
}
