/*
 * Reads command-line switches to choose a UI language, an optional topic, a database file and a
 * help title, then builds the window title from localized resources. That title is used to detect
 * a running instance: if FindWindow finds a window with exactly that title, the language and topic
 * are written to a temp file, a registered message is posted to that window, and this process
 * shuts down. Otherwise the main window opens with the parsed settings. m_Culture is set before
 * the registered message id is read, because that id's name is formatted from it.
 */
using System;
using System.Windows;
using System.IO;
using System.Security.AccessControl;
using System.Linq;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace HelpSystem
{
	/// <summary>
	/// App.xaml 的互動邏輯
	/// </summary>
	public partial class App : Application, IDisposable
	{
		/// <summary>
		/// Released and closed by Dispose when it is not null.
		/// </summary>
		private System.Threading.Mutex m_Mutex;
		/// <summary>
		/// Culture name picked by /language; stays en-US when the switch is absent, has no value,
		/// or names an unlisted culture.
		/// </summary>
		private string strLan = "en-US";
		HelpSystemResourceUtil m_HelpSystemRes = null;
		/// <summary>
		/// Static and built once from strLan; OneInstance formats its message name from it, so
		/// launches with different languages register different message ids.
		/// </summary>
		public static System.Globalization.CultureInfo m_Culture = null;

		/// <summary>
		/// Releases before closing, then nulls the field so a second call does nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// If the managed and native objects haven't been disposed yet.
			if (disposing && m_Mutex != null)
			{
				// Release the mutex as it would otherwise be leaked. The runtime will release it anyway
				// when the process exits, but it's better to be neat about it.
				m_Mutex.ReleaseMutex();
				m_Mutex.Close();
				m_Mutex = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			string[] args = e.Args;

			string strTopic = null;
			string strMdb = "ZwHelp.mdb";
			String strHelpTitle = "";
			int i;

			// Switch values are read ahead rather than skipped, so the loop still visits them and
			// they simply match no switch; e.g. "/language ZH-TW /topic abc" gives strLan "zh-TW"
			// and strTopic "abc".
			for (i = 0; i < args.Count(); i++)
			{
				if (0 == String.Compare("/language", args[i], StringComparison.OrdinalIgnoreCase))
				{
					//初始化语言
					if (args.Count() > i + 1)
					{
						switch (args[i + 1].ToLower())
						{
							case "en-us":
								strLan = "en-US";
								break;
							case "zh-cn":
								strLan = "zh-CN";
								break;
							case "zh-tw":
								strLan = "zh-TW";
								break;
							case "pl-pl":
								strLan = "pl-PL";
								break;
							case "ko-kr":
								strLan = "ko-KR";
								break;
							case "ja-jp":
								strLan = "ja-JP";
								break;
							case "es-es":
								strLan = "es-ES";
								break;
							case "fr-fr":
								strLan = "fr-FR";
								break;
							case "hu-hu":
								strLan = "hu-HU";
								break;
							case "it-it":
								strLan = "it-IT";
								break;
							case "de-de":
								strLan = "de-DE";
								break;
							case "ru-ru":
								strLan = "ru-RU";
								break;
							case "pt-pt":
								strLan = "pt-PT";
								break;
							case "tr-tr":
								strLan = "tr-TR";
								break;
							case "cs-cz":
								strLan = "cs-CZ";
								break;
							default:
								strLan = "en-US";
								break;
						}
					}
					else
						strLan = "en-US";
					continue;
				}

				// The value is taken only when the next argument does not start with "/", so
				// "/topic /language en-us" leaves strTopic null.
				if (0 == String.Compare("/topic", args[i], StringComparison.OrdinalIgnoreCase))
				{
					if (args.Count() > i + 1)
					{
						//如果指定了文件名称
						if (args[i+1].Substring(0, 1) != "/")
							strTopic = args[i+1];
					}
					else
						strTopic = null;
				}

				// Joins every following argument up to the next switch with spaces, rebuilding a
				// path split at spaces; "/mdbFile C:\My Help\a.mdb" yields "C:\My Help\a.mdb "
				// with one trailing space, and an immediate switch leaves an empty string.
				if (0 == String.Compare("/mdbFile", args[i], StringComparison.OrdinalIgnoreCase))
				{
					if (args.Count() > i + 1)
					{
						strMdb = "";
						for (int j = i + 1; j < args.Count(); j++)
						{
							if ( args[j].Substring(0, 1) == "/")
								break;

							strMdb = strMdb + args[j] + " ";
						}
					}
					continue;
				}

				// Same joining as /mdbFile, but the result is trimmed.
				if (0 == String.Compare("/helpTitle", args[i], StringComparison.OrdinalIgnoreCase))
				{
					if (args.Count() > i + 1)
					{
						strHelpTitle = "";
						for (int j = i + 1; j < args.Count(); j++)
						{
							if (args[j].Substring(0, 1) == "/")
								break;

							strHelpTitle = strHelpTitle + args[j] + " ";
						}
						strHelpTitle = strHelpTitle.Trim();

					}

					continue;
				}
			}

			if (m_HelpSystemRes == null)
				m_HelpSystemRes = new HelpSystemResourceUtil(strLan);

			if (m_Culture == null)
				m_Culture = new System.Globalization.CultureInfo(strLan);
			
			String strTitle = "";
			// Empty title uses the default resource title, two reserved names (compared
			// case-insensitively) use their own resources, and any other text gets the generic
			// help suffix appended.
			if (strHelpTitle == String.Empty)
			{
				strTitle = HelpSystemResourceUtil.GetString("IDS_ZWCADHELP_TITLE");
			}
			else if (0 == String.Compare("ZWCADA", strHelpTitle, StringComparison.OrdinalIgnoreCase))
			{
				strTitle = HelpSystemResourceUtil.GetString("IDS_ZWCADAHELP_TITLE");
			}
			else if (0 == String.Compare("ZWCADM", strHelpTitle, StringComparison.OrdinalIgnoreCase))
			{
				strTitle = HelpSystemResourceUtil.GetString("IDS_ZWCADMHELP_TITLE");
			}
			else			
				strTitle = strHelpTitle + HelpSystemResourceUtil.GetString("IDS_HELP_TITLE");

			// FindWindow is declared with raw pointers, so the title is marshalled by hand; a zero
			// class pointer matches any window class, and the buffer is freed once the call
			// returns.
			IntPtr titleBuffer = Marshal.StringToHGlobalUni(strTitle);
			IntPtr h = NativeMethods.FindWindow(IntPtr.Zero, titleBuffer);
			Marshal.FreeHGlobal(titleBuffer);

			if (h != IntPtr.Zero)
			{
				// Hand-off file read by the running instance: deleted and rewritten with two lines
				// such as "Language=zh-TW" and "Topic=abc"; a null topic writes "Topic=". The
				// database file and title are not passed on.
				string filename = System.Environment.GetEnvironmentVariable("TEMP") + @"\zwhelpargs.txt";
				//创建一个文件流
				if (System.IO.File.Exists(filename))
				{
					System.IO.File.Delete(filename);
				}

				System.IO.StreamWriter sw1 = new System.IO.StreamWriter(filename);
				sw1.WriteLine("Language=" + strLan);
				sw1.WriteLine("Topic=" + strTopic);

				// The file is flushed and closed before posting, because PostMessage returns at
				// once and the other instance may read the file straight away.
				sw1.Flush();
				sw1.Close();

				NativeMethods.PostMessage(h, OneInstance.WmShowfirstinstance, IntPtr.Zero, IntPtr.Zero);
				Application.Current.Shutdown();
				return;
			}

			// Reached only when no matching window exists, so the base startup runs just for the
			// instance that stays open.
			base.OnStartup(e);

			if (strTopic != null)
			{
				MainWindow appMainWindow = new MainWindow(strMdb, strTopic, strHelpTitle);
				appMainWindow.Show();
			}
			else
			{
				MainWindow appMainWindow = new MainWindow(strMdb, strHelpTitle);
				appMainWindow.Show();
			}
		}
		/// <summary>
		/// Releases the mutex before the base exit handling runs.
		/// </summary>
		protected override void OnExit(ExitEventArgs e)
		{
			Dispose();
			base.OnExit(e);
		}
	}
}
