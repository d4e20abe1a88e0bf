/*
 * Declares P/Invoke entry points in user32 and kernel32 that change a window's z-order and
 * position, read window rectangles and long values, and install or remove Windows hooks, together
 * with the flag constants these calls take. Callers combine the SWP_ flags with a bitwise OR for
 * SetWindowPos. A hook installed with SetWindowsHookEx is released with UnhookWindowsHookEx.
 */
using System;
using System.Runtime.InteropServices;

namespace SYMERIX.Common
{
    /// <summary>
    /// user32/kernel32 の宣言
    /// </summary>
    public static class WinAPI
    {
        public const int HWND_TOPMOST = -1;
        public const int HWND_NOTOPMOST = -2;

        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOZORDER = 0x0004;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_SHOWWINDOW = 0x0040;

        public const int WH_CBT = 5;
        public const int HCBT_ACTIVATE = 5;

        public delegate IntPtr HOOKPROC(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sequential layout keeps the four ints in the order in which GetWindowRect writes them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowsHookEx(int idHook, HOOKPROC lpfn, IntPtr hInstance, IntPtr threadId);

        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hHook);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentThreadId();
    }
}
