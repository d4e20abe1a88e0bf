/*
 * Raises a window above others by making it topmost and then clearing that flag. The parameterless
 * overload uses the current process's main window.
 */
using System;

namespace SYMERIX.Common
{
    public static class CommonProc
    {
        public static void ActiveWindowWithSetWindowPos()
        {
            ActiveWindowWithSetWindowPos(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
        }

        public static void ActiveWindowWithSetWindowPos(IntPtr hWnd)
        {
            WinAPI.SetWindowPos(hWnd, WinAPI.HWND_TOPMOST, 0, 0, 0, 0, WinAPI.SWP_NOMOVE | WinAPI.SWP_NOSIZE);
            // Clearing topmost right away leaves the window in front without pinning it above
            // windows opened later.
            WinAPI.SetWindowPos(hWnd, WinAPI.HWND_NOTOPMOST, 0, 0, 0, 0, WinAPI.SWP_SHOWWINDOW | WinAPI.SWP_NOMOVE | WinAPI.SWP_NOSIZE);
        }
    }
}
