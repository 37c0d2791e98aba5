using System;
using System.Runtime.InteropServices;

namespace Com.Lego.Flipper.Windows.Interop
{
    // The shell's interface that ties a WinRT dialog (here the Store's) to the window that owns it.
    [ComImport]
    [Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInitializeWithWindow
    {
        /// <summary>
        /// Call before the dialog is shown; hwnd is the window that should own it.
        /// </summary>
        void Initialize(IntPtr hwnd);
    }
}
