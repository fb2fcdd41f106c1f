/*
 * Plain data for a menu entry: a display name, a file path and an id.
 */
using System.Security.AccessControl;

namespace HelpSystem
{
	public class MenuItemModel
	{
		public string FileDisplayName { get; set; }
		public string FilePath { get; set; }
		public int Id { get; set; }
	}

}
