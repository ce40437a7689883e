/*
 * Hosts a native child window in WPF and ties it to the view model's assistant. The window handle
 * goes to the view model, and the assistant is created later on the dispatcher. On teardown the
 * assistant is destroyed before the window.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
namespace NorvaTix.HaGUI
{
    public class AssistantHwndHost : HwndHost
    {
        protected override unsafe System.Runtime.InteropServices.HandleRef BuildWindowCore(System.Runtime.InteropServices.HandleRef hwndParent)
        {
            // The STATIC child starts at zero size under the parent handle, and WPF layout sizes
            // it afterwards.
            HWND hwnd = PInvoke.CreateWindowEx(
                WINDOW_EX_STYLE.WS_EX_LEFT,
                "STATIC",
                string.Empty,
                WINDOW_STYLE.WS_CHILD | WINDOW_STYLE.WS_VISIBLE,
                0, 0, 0, 0,
                (HWND)hwndParent.Handle,
                null, null, null);
            if (this.DataContext is DocWinAssistantViewModel vm)
            {
                vm.Handle = hwnd;
                // Background priority delays creating the assistant until this method has returned
                // its handle.
                Application.Current.Dispatcher.InvokeAsync(vm.CreateAssistant, System.Windows.Threading.DispatcherPriority.Background);
            }
            return new System.Runtime.InteropServices.HandleRef(this, hwnd);
        }
        protected override void DestroyWindowCore(System.Runtime.InteropServices.HandleRef hwnd)
        {
            if (DataContext is DocWinAssistantViewModel vm)
            {
                // The assistant is torn down and the handle cleared while the window still exists,
                // so the view model keeps no dead handle.
                vm.DestroyAssistant();
                vm.Handle = System.IntPtr.Zero;
            }
            PInvoke.DestroyWindow((HWND)hwnd.Handle);
        }
    }
}
