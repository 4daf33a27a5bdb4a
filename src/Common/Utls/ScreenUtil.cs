/*
 * Reads the screen's logical DPI from Windows through user32 and gdi32 P/Invoke. A device context
 * for the whole screen is borrowed, queried once per axis, and then released.
 */
using System;
using System.Runtime.InteropServices;

namespace MovieMaker.Common.Utls
{
    public static class ScreenUtil
    {
        /// <summary>
        /// Win32 indices that ask GetDeviceCaps for logical pixels per inch, horizontally and
        /// vertically.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Reads the screen's dots per inch from the device context of the whole screen.
        /// </summary>
        public static void GetSystemDPI(out double dpiX, out double dpiY)
        {
            // A null window handle asks for the device context of the whole screen.
            IntPtr hdc = GetDC(IntPtr.Zero);
            try
            {
                dpiX = GetDeviceCaps(hdc, LOGPIXELSX);
                dpiY = GetDeviceCaps(hdc, LOGPIXELSY);
            }
            finally
            {
                // Every DC taken with GetDC must go back through ReleaseDC, and finally does this
                // even when a query throws.
                ReleaseDC(IntPtr.Zero, hdc);
            }
        }
    }
}
