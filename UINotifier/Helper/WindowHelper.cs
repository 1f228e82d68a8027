/*
 * Returns the screen's horizontal DPI by querying the whole-screen device context, and falls back
 * to 96 if any interop call throws.
 */
using System;

namespace UINotifier.Helper
{
    public class WindowHelper
    {
        public static int GetScreenDpiX()
        {
            var dpiX = 96;
            try
            {
                // Side effect: this marks the entire process DPI-aware, so Windows stops scaling
                // it.
                NativeMethods.SetProcessDPIAware();
                var hdc = NativeMethods.GetWindowDC(IntPtr.Zero);
                var readDpiX = NativeMethods.GetDeviceCaps(hdc, NativeMethods.LOGPIXELSX);
                NativeMethods.GetDeviceCaps(hdc, NativeMethods.LOGPIXELSY);
                NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
                dpiX = readDpiX;
            }
            catch (Exception)
            {
            }

            return dpiX;
        }
    }
}
