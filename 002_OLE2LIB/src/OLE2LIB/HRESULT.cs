namespace OLE2LIB;
/// <summary>
/// The result codes of the COM methods; negative values are failures.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public enum HRESULT : int
{
    S_OK = 0,
    S_FALSE = 1,
    E_NOTIMPL = unchecked((int)0x80004001),
    E_NOINTERFACE = unchecked((int)0x80004002),
    E_POINTER = unchecked((int)0x80004003),
    E_FAIL = unchecked((int)0x80004005),
    E_INVALIDARG = unchecked((int)0x80070057),
    OLE_E_BLANK = unchecked((int)0x80040007),
}
