// Stand-in for SHDocVw, the Windows COM library of the web browser control, which no package
// registry serves. It holds only what WebBrowserZoomInvoker calls: IWebBrowser2 is an IDispatch
// interface with its real interface id, so on Windows the cast of the control's own browser holds
// and ExecWB reaches it.
using System.Runtime.InteropServices;

namespace SHDocVw
{
	[ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IWebBrowser2
	{
		void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut);
	}

	public enum OLECMDID
	{
		OLECMDID_ZOOM = 19,
		OLECMDID_OPTICAL_ZOOM = 63
	}

	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_DONTPROMPTUSER = 2
	}
}
