// Stand-in for ZwRibbonBase, the maker's resource library, which no package registry serves. It
// holds only what HelpSystemResourceUtil calls: a resource centre that picks the folder
// <program folder>\<language>, loads a library assembly from it and reads a string table of that
// library by id.
using System;
using System.IO;
using System.Reflection;
using System.Resources;

namespace ZwRibbonBase
{
	public interface IResource
	{
		/// <summary>
		/// The string with this id, or null when the table has none.
		/// </summary>
		string getResourceString(string id);
	}

	public static class ZwWpfHelp
	{
		public static readonly ResourceCenter m_ResCenter = new ResourceCenter();
	}

	public class ResourceCenter
	{
		private string m_Directory = AppDomain.CurrentDomain.BaseDirectory;

		public void SetResourceFilesDirectory(string language)
		{
			m_Directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, language);
		}

		/// <summary>
		/// Loads fileName from the chosen folder; a missing file throws. name is the string
		/// table's name in that assembly.
		/// </summary>
		public IResource CreateResourceLibrary(string fileName, bool flag, string name)
		{
			Assembly library = Assembly.LoadFrom(Path.Combine(m_Directory, fileName));
			return new ResourceLibrary(new ResourceManager(name, library));
		}
	}

	internal class ResourceLibrary : IResource
	{
		private readonly ResourceManager m_Strings;

		internal ResourceLibrary(ResourceManager strings)
		{
			m_Strings = strings;
		}

		public string getResourceString(string id)
		{
			return m_Strings.GetString(id);
		}
	}
}
