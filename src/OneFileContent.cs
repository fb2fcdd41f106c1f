/*
 * Pairs a file name with its text content; the parameterless constructor leaves both null.
 */
using System;

namespace HelpSystem
{
	public class OneFileContent
	{
		public OneFileContent()
		{
			this.strFileContent = null;
			this.strFileName = null;
		}

		public OneFileContent(String Filename, String Filecontent)
		{
			this.strFileName = Filename;
			this.strFileContent = Filecontent;
		}

		public string strFileName { get; set; }

		public string strFileContent { get; set; }
	}
}
