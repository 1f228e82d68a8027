/*
 * Declares Win32 imports that make the process DPI-aware and read a device context's logical
 * pixels per inch, plus the GetDeviceCaps indices for both axes.
 */
using System;
using System.Runtime.InteropServices;

namespace UINotifier.Helper
{
    public class NativeMethods
    {
        public const int LOGPIXELSX = 88;
        public const int LOGPIXELSY = 90;

        [DllImport("user32.dll", SetLastError = false, ExactSpelling = false)]
        public static extern bool SetProcessDPIAware();

        [DllImport("user32.dll", ExactSpelling = false)]
        public static extern IntPtr GetWindowDC([In] IntPtr hwnd);

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        public static extern int GetDeviceCaps([In] IntPtr hdc, int index);

        /// <summary>
        /// Every DC obtained from GetWindowDC needs this release.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
    }
}
