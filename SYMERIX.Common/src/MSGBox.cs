/*
 * Shows a standard message box centred on an owner window. Before MessageBox.Show runs, a CBT hook
 * is installed for the calling thread, and the box is moved when that hook reports its activation.
 * The static overloads accept either an owner object or a raw handle, which is borrowed through a
 * NativeWindow and released afterwards. Each call creates a single-use instance. HookProc
 * repositions the box on the first activation and then removes the hook, so later activations are
 * left alone.
 */
using System;
using System.Windows.Forms;

namespace SYMERIX.Common
{
    public class MSGBox
    {
        /// <summary>
        /// GetWindowLong index that reads the owner's module instance handle, which is then passed
        /// to SetWindowsHookEx.
        /// </summary>
        private const int GWL_HINSTANCE = -6;

        /// <summary>
        /// Hook handle; HookProc sets it back to zero once it unhooks.
        /// </summary>
        private IntPtr m_hHook = (IntPtr)0;

        // Held so the hook delegate is not collected while native code still calls it.
        private WinAPI.HOOKPROC m_hookProc;

        private IWin32Window m_ownerWindow;

        public static DialogResult Show(IWin32Window owner, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            MSGBox msgBox = new MSGBox(owner);

            return msgBox.Show(messageBoxText, caption, button, icon);
        }

        public static DialogResult Show(IntPtr handle, string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            NativeWindow nativeWindow = new NativeWindow();

            // Wraps the raw handle without owning it; the finally block detaches it even if Show
            // throws.
            nativeWindow.AssignHandle(handle);

            try
            {
                return Show(nativeWindow, messageBoxText, caption, button, icon);
            }
            finally
            {
                nativeWindow.ReleaseHandle();
            }
        }

        private MSGBox(IWin32Window window)
        {
            m_ownerWindow = window;
        }

        private DialogResult Show(string messageBoxText, string caption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            IntPtr hInstance = WinAPI.GetWindowLong(m_ownerWindow.Handle, GWL_HINSTANCE);
            IntPtr dwThreadId = WinAPI.GetCurrentThreadId();

            m_hookProc = new WinAPI.HOOKPROC(HookProc);
            // Hooks only the current thread, which is the thread MessageBox.Show runs on.
            m_hHook = WinAPI.SetWindowsHookEx(WinAPI.WH_CBT, m_hookProc, hInstance, dwThreadId);

            // No window behind the handle (Mono reports none as the main window) means no owner.
            DialogResult result = MessageBox.Show(m_ownerWindow.Handle == IntPtr.Zero ? null : m_ownerWindow, messageBoxText, caption, button, icon);
            // Keeps this object, and so the hook delegate, alive until the box has closed.
            GC.KeepAlive(this);
            return result;
        }

        private IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode == WinAPI.HCBT_ACTIVATE)
            {
                WinAPI.RECT rcOwner;
                WinAPI.RECT rcMsgBox;

                WinAPI.GetWindowRect(m_ownerWindow.Handle, out rcOwner);
                WinAPI.GetWindowRect(wParam, out rcMsgBox);

                // Example: an owner spanning 100 to 500 (400 wide) and a box 200 wide give x = 100
                // + 200 - 100 = 200, so both centres line up.
                int x = rcOwner.Left + (rcOwner.Right - rcOwner.Left) / 2 - (rcMsgBox.Right - rcMsgBox.Left) / 2;
                int y = rcOwner.Top + (rcOwner.Bottom - rcOwner.Top) / 2 - (rcMsgBox.Bottom - rcMsgBox.Top) / 2;

                WinAPI.SetWindowPos(wParam, 0, x, y, 0, 0, WinAPI.SWP_NOSIZE | WinAPI.SWP_NOZORDER | WinAPI.SWP_NOACTIVATE);

                // The event is passed on before unhooking, while m_hHook is still valid.
                IntPtr nextHookResult = WinAPI.CallNextHookEx(m_hHook, nCode, wParam, lParam);

                WinAPI.UnhookWindowsHookEx(m_hHook);
                m_hHook = (IntPtr)0;

                return nextHookResult;
            }

            return WinAPI.CallNextHookEx(m_hHook, nCode, wParam, lParam);
        }
    }
}
