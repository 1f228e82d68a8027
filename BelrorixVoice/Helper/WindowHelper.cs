/*
 * Wraps the native window calls so that each returns a neutral value (zero handle, empty string or
 * zero) instead of throwing. The recognition handler chains them from the foreground handle to the
 * process path, the file description and the title.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Text;

namespace BelrorixVoice.Helper
{
    class WindowHelper
    {
        internal static IntPtr GetActiveWindowHandle()
        {
            try
            {
                return new IntPtr(NativeMethods.GetForegroundWindow());
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The process id comes from the window; reading MainModule can throw for processes this
        /// one may not inspect, and any failure yields an empty path.
        /// </summary>
        internal static string GetAppPath(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
            {
                return String.Empty;
            }

            try
            {
                uint processId;
                NativeMethods.GetWindowThreadProcessId(hWnd, out processId);

                using (var process = Process.GetProcessById((int)processId))
                {
                    return process.MainModule.FileName;
                }
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Reads FileDescription from the executable's version resource; a path that cannot be read
        /// yields an empty string.
        /// </summary>
        internal static string GetAppDescription(string appPath)
        {
            if (appPath == null)
            {
                return string.Empty;
            }

            try
            {
                return FileVersionInfo.GetVersionInfo(appPath).FileDescription;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the number of characters copied, or 0 on failure; the caller uses the builder's
        /// contents rather than this count.
        /// </summary>
        internal static int GetWindowText(IntPtr windowHandle, StringBuilder stringBuilder, int nMaxCount)
        {
            try
            {
                return NativeMethods.GetWindowText2(windowHandle, stringBuilder, nMaxCount);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        internal static int GetWindowTextLength(IntPtr hwnd)
        {
            try
            {
                return NativeMethods.GetWindowTextLength(hwnd);
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }
}
