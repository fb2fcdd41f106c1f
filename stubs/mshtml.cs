// Stand-in for MSHTML, the Windows COM library of the browser's document model, which no package
// registry serves. It holds only the members that the viewer calls. The interfaces are IDispatch
// interfaces with their real interface ids, so on Windows the viewer's casts of the browser's own
// document hold. HTMLDocumentClass is plain managed code: it reads the HTML written to it, gives
// its title and body text, and finds and replaces text in that body text.
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace mshtml
{
	[ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLDocument2
	{
		IHTMLElement body { get; }
		string title { get; }
		void write(params object[] psarray);
		void close();
	}

	[ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLElement
	{
		string innerText { get; }
	}

	[ComImport, Guid("3050F1D8-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLBodyElement
	{
		IHTMLTxtRange createTextRange();
	}

	[ComImport, Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLTxtRange
	{
		string text { get; }
		void pasteHTML(string html);
		void collapse(bool Start);
		bool findText(string String, int count, int Flags);
	}

	public class HTMLDocumentClass : IHTMLDocument2
	{
		private string m_Html = "";
		private HTMLBodyElement m_Body;

		public IHTMLElement body
		{
			get
			{
				if (m_Body == null)
				{
					Match bodyMatch = Regex.Match(m_Html, @"<body[^>]*>(.*?)(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
					m_Body = new HTMLBodyElement(ToText(bodyMatch.Success ? bodyMatch.Groups[1].Value : m_Html));
				}
				return m_Body;
			}
		}

		public string title
		{
			get
			{
				Match titleMatch = Regex.Match(m_Html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				return titleMatch.Success ? ToText(titleMatch.Groups[1].Value) : "";
			}
		}

		public void write(params object[] psarray)
		{
			m_Html += string.Concat(psarray);
			m_Body = null;
		}

		public void close()
		{
		}

		/// <summary>
		/// The text a reader sees: scripts and styles dropped, inline tags removed, other tags
		/// made a space, entities decoded and white space folded.
		/// </summary>
		internal static string ToText(string html)
		{
			string text = Regex.Replace(html, @"<(script|style)\b.*?</\1\s*>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			text = Regex.Replace(text, @"</?(a|b|i|u|em|strong|span|font|code|sup|sub|small|big)\b[^>]*>", "", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<[^>]*>", " ");
			text = WebUtility.HtmlDecode(text);
			return Regex.Replace(text, @"\s+", " ").Trim();
		}
	}

	public class HTMLBodyElement : IHTMLElement, IHTMLBodyElement
	{
		internal string m_Text;

		internal HTMLBodyElement(string text)
		{
			m_Text = text;
		}

		public string innerText
		{
			get { return m_Text; }
		}

		public IHTMLTxtRange createTextRange()
		{
			return new HTMLTxtRange(this);
		}
	}

	/// <summary>
	/// A span of the body text, from m_Start to m_End.
	/// </summary>
	public class HTMLTxtRange : IHTMLTxtRange
	{
		private readonly HTMLBodyElement m_Body;
		private int m_Start;
		private int m_End;

		internal HTMLTxtRange(HTMLBodyElement body)
		{
			m_Body = body;
			m_End = body.m_Text.Length;
		}

		public string text
		{
			get { return m_Body.m_Text.Substring(m_Start, m_End - m_Start); }
		}

		/// <summary>
		/// Replaces the range with the text of the HTML; the range then covers what was put in.
		/// </summary>
		public void pasteHTML(string html)
		{
			string pasted = HTMLDocumentClass.ToText(html);
			m_Body.m_Text = m_Body.m_Text.Substring(0, m_Start) + pasted + m_Body.m_Text.Substring(m_End);
			m_End = m_Start + pasted.Length;
		}

		public void collapse(bool Start)
		{
			if (Start)
				m_End = m_Start;
			else
				m_Start = m_End;
		}

		/// <summary>
		/// Looks forward from the start of the range, ignoring case; flag 2 takes whole words only.
		/// On a find the range covers the text found.
		/// </summary>
		public bool findText(string String, int count, int Flags)
		{
			string pattern = Regex.Escape(String);
			if ((Flags & 2) != 0)
				pattern = @"(?<!\w)" + pattern + @"(?!\w)";
			Match found = new Regex(pattern, RegexOptions.IgnoreCase).Match(m_Body.m_Text, m_Start);
			if (!found.Success)
				return false;
			m_Start = found.Index;
			m_End = found.Index + found.Length;
			return true;
		}
	}
}
