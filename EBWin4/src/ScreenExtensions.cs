/*
 * Looks up a screen's DPI. It takes the monitor holding the point one pixel inside the screen's
 * top-left corner, where flag 2 picks the nearest monitor, and asks Shcore's GetDpiForMonitor for
 * the DPI of the given type. Any exception, such as Shcore.dll or its entry point being absent on
 * older Windows, yields 96 on both axes.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System;

namespace EBWin4
{
    public static class ScreenExtensions
    {
        public static void GetDpi(this Screen screen, DpiType dpiType, out uint dpiX, out uint dpiY)
        {
            try
            {
                var pnt = new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1);
                var mon = MonitorFromPoint(pnt, 2/*MONITOR_DEFAULTTONEAREST*/);
                GetDpiForMonitor(mon, dpiType, out dpiX, out dpiY);
            }
            catch
            {
                dpiX = 96;
                dpiY = 96;
            }
        }

        [DllImport("User32.dll")]
        private static extern IntPtr MonitorFromPoint([In]System.Drawing.Point pt, [In]uint dwFlags);

        [DllImport("Shcore.dll")]
        private static extern IntPtr GetDpiForMonitor([In]IntPtr hmonitor, [In]DpiType dpiType, out uint dpiX, out uint dpiY);
    }
}
