/*
 * Declares the user32 functions used to find the foreground window, the process that owns it and
 * its title text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace BelrorixVoice.Helper
{
    public class NativeMethods
    {
        /// <summary>
        /// The handle comes back as int and WindowHelper wraps it in an IntPtr.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetForegroundWindow();

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// EntryPoint binds this managed name to user32's GetWindowText; CharSet.Auto selects the
        /// Unicode export.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetWindowText", CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int GetWindowText2(IntPtr windowHandle, StringBuilder stringBuilder, int nMaxCount);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowTextLength(IntPtr hwnd);
    }
}
