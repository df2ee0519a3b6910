/*
 * Callback that IViewObject2.Draw passes to native code as a function pointer.
 */
namespace OLE2LIB;
[System.Runtime.InteropServices.ComVisible(false)]
public delegate int PFNCONTINUE(int dwContinue);
