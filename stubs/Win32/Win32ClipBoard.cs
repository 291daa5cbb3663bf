// Stand-in for the user32 clipboard listener (AddClipboardFormatListener / the clipboard-viewer
// chain), which Mono does not have: a timer on the UI thread watches the clipboard text and
// delivers WM_CLIPBOARDUPDATE to the listening window's WndProc, or raises DrawClipBoard.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace EBWin4
{
    public static class Win32ClipBoard
    {
        public const int WM_CLIPBOARDUPDATE = 0x031D;

        static readonly Dictionary<IntPtr, ClipBoardWatcher> listeners = new Dictionary<IntPtr, ClipBoardWatcher>();

        public static bool AddClipboardFormatListener(IntPtr hwnd)
        {
            if (listeners.ContainsKey(hwnd)) return true;
            var watcher = new ClipBoardWatcher();
            watcher.DrawClipBoard += (s, e) => Deliver(hwnd, WM_CLIPBOARDUPDATE, IntPtr.Zero);
            listeners[hwnd] = watcher;
            return true;
        }

        public static bool RemoveClipboardFormatListener(IntPtr hwnd)
        {
            if (!listeners.TryGetValue(hwnd, out var watcher)) return false;
            watcher.Dispose();
            listeners.Remove(hwnd);
            return true;
        }

        /// <summary>Hands a window message to the WndProc of the control that owns the handle.</summary>
        public static void Deliver(IntPtr hwnd, int msg, IntPtr lParam)
        {
            Control c = Control.FromHandle(hwnd);
            if (c == null || c.IsDisposed) return;
            var m = Message.Create(hwnd, msg, IntPtr.Zero, lParam);
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { m });
        }
    }

    /// <summary>Raises DrawClipBoard when new clipboard text is read (checked twice a second).</summary>
    public class ClipBoardWatcher : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 500 };
        string last;

        public event EventHandler DrawClipBoard;

        public ClipBoardWatcher()
        {
            last = Read();
            timer.Tick += (s, e) =>
            {
                string now = Read();
                if (now == null || now == last) return;
                last = now;
                DrawClipBoard?.Invoke(this, EventArgs.Empty);
            };
            timer.Start();
        }

        static string Read()
        {
            try { return Clipboard.ContainsText() ? Clipboard.GetText() : null; }
            catch (Exception) { return null; }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
