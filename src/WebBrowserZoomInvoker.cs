/*
 * Makes a WinForms WebBrowser follow the screen DPI by applying optical zoom. AddZoomInvoker
 * checks the scale, hooks DocumentCompleted, and navigates to a blank local page so the event
 * fires; the handler unhooks itself, so zoom is applied once, after the first document completes.
 * The scale is the screen's horizontal DPI divided by 96, so 144 DPI gives 1.5 and a zoom of 150
 * percent. At 96 DPI nothing is hooked or loaded.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace HelpSystem
{
	public class WebBrowserZoomInvoker
	{
		private static readonly int OLECMDEXECOPT_DODEFAULT       = 0;
		private static readonly int OLECMDID_OPTICAL_ZOOM         = 63;
		/// <summary>
		/// GetDeviceCaps indexes for logical pixels per inch, horizontal and vertical.
		/// </summary>
		private const int LOGPIXELSX = 88;
		private const int LOGPIXELSY = 90;

		[DllImport("user32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr GetDC(IntPtr ptr);

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

		[DllImport("gdi32.dll", EntryPoint = "CreateDC")]
		public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, long lpIniData);

		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
		public static extern int GetDeviceCaps(IntPtr dc, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
		public static extern bool SetProcessDPIAware();

		/// <summary>
		/// Marks the process DPI aware first so GetDeviceCaps reports the real DPI instead of a
		/// scaled 96; this setting applies to the whole process. GetDC with a zero handle reads the
		/// screen DC. If any call throws, 1.0 on both axes is returned.
		/// </summary>
		private  static System.Drawing.PointF GetCurrentDPIScale()
		{
			System.Drawing.PointF scale = new System.Drawing.PointF(1.0f, 1.0f);

			try
			{
				SetProcessDPIAware();
				IntPtr dc = GetDC(System.IntPtr.Zero);

				int dpiX = GetDeviceCaps(dc, LOGPIXELSX);
				int dpiY = GetDeviceCaps(dc, LOGPIXELSY);

				scale.X = dpiX / 96f;
				scale.Y = dpiY / 96f;

				ReleaseDC(System.IntPtr.Zero, dc);

				return scale;
			}
			catch (Exception exc)
			{
			}

			return scale;
		}

		/// <summary>
		/// Uses the browser's ActiveX IWebBrowser2: optical zoom with a percent value on OS major
		/// version 6 and later, the older zoom command before that. Any failure leaves the page at
		/// its current zoom.
		/// </summary>
		private static void SetZoom(System.Windows.Forms.WebBrowser webBrowser, int zoom)
		{
			try
			{
				SHDocVw.IWebBrowser2 wb = (SHDocVw.IWebBrowser2)webBrowser.ActiveXInstance;
				object preZoom = zoom;
				object zoomOutput = System.IntPtr.Zero;

				if (wb != null)
					if (System.Environment.OSVersion.Version.Major >= 6)
						wb.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref preZoom, ref zoomOutput);
					else
						wb.ExecWB(SHDocVw.OLECMDID.OLECMDID_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref preZoom, ref zoomOutput);
			}
			catch 
			{ 
			}

			return;
		}

		private static bool NeedZoom()
		{
			System.Drawing.PointF scale = GetCurrentDPIScale();

			// Truncation decides: 120 DPI gives 1.25 and 125, so zoom is needed; 96 DPI gives
			// exactly 100 and none is needed.
			if ((int)(scale.X * 100f) != 100)
				return true;

			return false;
		}

		private static void browser_LoadCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
			System.Windows.Forms.WebBrowser wb = sender as System.Windows.Forms.WebBrowser;

			if (wb != null)
			{
				// Unhooks first so later navigations do not zoom again; the handler is static, so
				// a new delegate for it equals the one added and removal works.
				wb.DocumentCompleted -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(browser_LoadCompleted);

				System.Drawing.PointF scale = GetCurrentDPIScale();

				if (NeedZoom())
					SetZoom(wb, (int)(scale.X * 100f));
			}
		}

		/// <summary>
		/// Only the horizontal scale is checked, and the vertical scale is never used for the zoom
		/// value.
		/// </summary>
		public static void AddZoomInvoker(System.Windows.Forms.WebBrowser webBrowser)
		{
			if (NeedZoom())
			{
				//绑定页面加载完成事件，进行页面缩放
				webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(browser_LoadCompleted);

				string strEmptyhtml = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">" +
										"<html xmlns=\"http://www.w3.org/1999/xhtml\">" +
										"<head>" +
										"<meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\" />" +
										"<title>Untitled 1</title></head>" +
										"<body></body></html>";

				// The blank page lives in the roaming application data folder and is written only
				// once, then marked read-only and hidden; later calls reuse it. A failed write is
				// ignored and navigation still proceeds.
				string strEmptyFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\empty.htm";

				try
				{
					//创建空白页面
					if (!File.Exists(strEmptyFilePath))
					{
						using (FileStream fs = new FileStream(strEmptyFilePath, FileMode.Create))
						{
							//用当前缩放比例创建空白页面
							fs.Write(Encoding.UTF8.GetBytes(strEmptyhtml), 0, Encoding.UTF8.GetByteCount(strEmptyhtml));
						}

						File.SetAttributes(strEmptyFilePath, FileAttributes.ReadOnly | FileAttributes.Hidden);
					}
				}
				catch
				{
				}

				//用当前缩放比率浏览空白页面
				webBrowser.Navigate(new Uri(strEmptyFilePath));
			}
		}
	}
}
