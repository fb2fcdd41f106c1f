/*
 * Entry point: creates the WPF App and runs it on an STA thread, which WPF requires.
 */
using System;
using System.Windows;
using System.Security.AccessControl;
using System.Windows.Interop;
using System.Windows.Forms;

namespace HelpSystem
{
	class Program
	{
		#region Main
		[STAThread]
		static void Main(string[] args)
		{
			App app = new App();
			app.Run();
		}
		#endregion
	}
}
