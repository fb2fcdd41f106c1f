using System.Collections.Generic;
using Xunit;

namespace HelpSystem.Tests
{
	/// <summary>
	/// The strings come from &lt;program folder&gt;\&lt;language&gt;\EvdeRaRes.dll, opened as
	/// App.OnStartup opens it. One method, since the library is held in a static field.
	/// </summary>
	public class ResourceTests
	{
		[Fact]
		public void StringsComeFromTheLanguagesLibrary()
		{
			new HelpSystemResourceUtil("en-US");
			string[] titles =
			{
				HelpSystemResourceUtil.GetString("IDS_ZWCADHELP_TITLE"),
				HelpSystemResourceUtil.GetString("IDS_ZWCADAHELP_TITLE"),
				HelpSystemResourceUtil.GetString("IDS_ZWCADMHELP_TITLE"),
				"Name" + HelpSystemResourceUtil.GetString("IDS_HELP_TITLE")
			};
			string print = HelpSystemResourceUtil.GetString("IDS_PRINT");
			string preview = HelpSystemResourceUtil.GetString("IDS_PRINT_PREVIEW");

			Assert.DoesNotContain("", titles);
			Assert.DoesNotContain("Name", titles);
			Assert.Equal(4, new HashSet<string>(titles).Count);
			Assert.NotEqual("", print);
			Assert.NotEqual("", preview);
			Assert.NotEqual(print, preview);
			Assert.Contains("37", string.Format(HelpSystemResourceUtil.GetString("IDS_SEARCHRESULT_COUNT"), 37));
			Assert.Equal("", HelpSystemResourceUtil.GetString("IDS_NO_SUCH_STRING"));

			// Every language that /language accepts has its library; an empty title would make
			// App.OnStartup's FindWindow match an untitled window.
			foreach (string language in new[] { "en-US", "zh-CN", "zh-TW", "pl-PL", "ko-KR", "ja-JP", "es-ES", "fr-FR",
				"hu-HU", "it-IT", "de-DE", "ru-RU", "pt-PT", "tr-TR", "cs-CZ" })
			{
				new HelpSystemResourceUtil(language);

				Assert.NotEqual("", HelpSystemResourceUtil.GetString("IDS_ZWCADHELP_TITLE"));
				Assert.NotEqual("", HelpSystemResourceUtil.GetString("IDS_PRINT"));
			}

			// A folder without the library: every string is "".
			new HelpSystemResourceUtil("xx-XX");

			Assert.Equal("", HelpSystemResourceUtil.GetString("IDS_ZWCADHELP_TITLE"));
			Assert.Equal("", HelpSystemResourceUtil.GetString("IDS_PRINT"));
		}
	}
}
