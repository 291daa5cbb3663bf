/*
 * When the MultiInstance setting is off and ApplicationRunningHelper.AlreadyRunning returns true,
 * Main returns at once; otherwise it enables visual styles and runs Form1 on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace EBWin4
{
	internal static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			if(!Properties.Settings.Default.MultiInstance && 
				ApplicationRunningHelper.AlreadyRunning())
				return;

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}
	}
}
