/*
 * Declares the Win32 user32 and kernel32 calls the viewer uses: window lookup and message posting
 * for the single-instance hand-off, reading and changing window styles, INI profile reads and
 * writes, and foreground-window and thread-input helpers. The constants are GWL_STYLE style bits
 * and indexes passed to these calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace HelpSystem
{
	internal class NativeMethods
	{
		/// <summary>
		/// WS_BORDER | WS_DLGFRAME equals WS_CAPTION (0x00800000 | 0x00400000 = 0x00C00000), so
		/// clearing WS_CAPTION removes both bits.
		/// </summary>
		public const int WS_CAPTION = 0x00C00000;
		public const int WS_BORDER = 0x00800000;
		public const int WS_DLGFRAME = 0x00400000;

		public const int GWL_STYLE = (-16);

		public const int HwndBroadcast = 0xffff;

		[DllImport("user32")]
		public static extern int GetWindowLong(IntPtr handle, int style);

		[DllImport("user32")]
		public static extern int SetWindowLong(IntPtr handle, int oldStyle, int newStyle);

		/// <summary>
		/// Private; callers reach it through the formatting overload below.
		/// </summary>
		[DllImport("user32", CharSet = CharSet.Unicode)]
		private static extern int RegisterWindowMessage(string message);

		[DllImport("user32", CharSet = CharSet.Unicode)]
		public static extern bool PostMessage(IntPtr hwnd,
		int msg, IntPtr wparam, IntPtr lparam);

		/// <summary>
		/// Both arguments are raw pointers, so callers marshal the title themselves and pass
		/// IntPtr.Zero as the class to match any class.
		/// </summary>
		[DllImport("user32", CharSet = CharSet.Unicode)]
		public static extern IntPtr FindWindow(IntPtr className, IntPtr windowName);

		[DllImport("kernel32", CharSet = CharSet.Unicode)]
		public static extern long WritePrivateProfileString(string strSection, string strKey,
		string strVal, string strFilePath);

		[DllImport("kernel32", CharSet = CharSet.Unicode)]
		public static extern int GetPrivateProfileString(string strSection, string strKey,
		string strDef, StringBuilder retVal, int iSize, string strFilePath);

		[DllImport("user32", CharSet = CharSet.Unicode)]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

		[DllImport("user32", CharSet = CharSet.Unicode)]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32", CharSet = CharSet.Unicode)]
		public static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

		/// <summary>
		/// Formats the name before registering it; the same formatted string yields the same id in
		/// every process, which is how two instances agree on a message.
		/// </summary>
		public static int RegisterWindowMessage(string format, params object[] args)
		{
			String message = String.Format(format, args);
			return RegisterWindowMessage(message);
		}
	}
}
