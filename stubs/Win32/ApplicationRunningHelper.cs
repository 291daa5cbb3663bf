// Stand-in for the user32 calls that find a running copy of the program and send it this copy's
// command line as WM_COPYDATA. Mono has no window messages between processes, so the running
// copy keeps its process id in <data>/running.pid and watches <data>/copydata.txt; a second
// copy writes its command line there and exits, and the first delivers it to its main window's
// WndProc as WM_COPYDATA with a COPYDATASTRUCT.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EBWin4
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpData;
    }

    public static class ApplicationRunningHelper
    {
        public const int WM_COPYDATA = 0x004A;
        static Timer watch;

        static string DataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EBWin4");

        /// <summary>True when another copy runs (it has been handed this command line); otherwise
        /// this copy becomes the running one.</summary>
        public static bool AlreadyRunning()
        {
            Directory.CreateDirectory(DataPath);
            string pidFile = Path.Combine(DataPath, "running.pid");
            if (File.Exists(pidFile) && int.TryParse(File.ReadAllText(pidFile).Trim(), out int pid)
                && pid != Process.GetCurrentProcess().Id && IsAlive(pid))
            {
                string[] args = Environment.GetCommandLineArgs();
                string tmp = Path.Combine(DataPath, "copydata.tmp");
                File.WriteAllText(tmp, string.Join("\n", args, 1, args.Length - 1), Encoding.UTF8);
                File.Copy(tmp, Path.Combine(DataPath, "copydata.txt"), true);
                File.Delete(tmp);
                return true;
            }
            File.WriteAllText(pidFile, Process.GetCurrentProcess().Id.ToString());
            watch = new Timer { Interval = 300 };
            watch.Tick += (s, e) => Receive();
            watch.Start();
            return false;
        }

        static bool IsAlive(int pid)
        {
            try { return !Process.GetProcessById(pid).HasExited; }
            catch (ArgumentException) { return false; }
        }

        static void Receive()
        {
            string file = Path.Combine(DataPath, "copydata.txt");
            if (!File.Exists(file) || Application.OpenForms.Count == 0) return;
            string text = File.ReadAllText(file, Encoding.UTF8);
            File.Delete(file);
            var data = new COPYDATASTRUCT { lpData = text, cbData = (text.Length + 1) * 2 };
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
            try
            {
                Marshal.StructureToPtr(data, p, false);
                Form main = Application.OpenForms[0];
                main.Activate();
                Win32ClipBoard.Deliver(main.Handle, WM_COPYDATA, p);
            }
            finally
            {
                Marshal.DestroyStructure(p, typeof(COPYDATASTRUCT));
                Marshal.FreeHGlobal(p);
            }
        }
    }
}
