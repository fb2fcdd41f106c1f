/*
 * Node of the help contents tree: children live in Nodes, alongside an id, a parent id, file
 * location, position, image kind, category, key, title and HTML text. The constructor starts Nodes
 * as an empty list, numbers at 0, Category at Undefine and every string as null.
 */
using System.Collections.Generic;
using System;
using System.Security.AccessControl;

namespace HelpSystem
{
	public class TreeViewModel
	{

		public TreeViewModel()
		{
			this.Nodes = new List<TreeViewModel>();
			ParentId = 0;
			Position = null;
			id = 0;
			FileName = null;
			FilePath = null;
			ImageType = 0;
			this.Category = Categories.Undefine;
			this.KeyName = null;
			this.Title = null;
			this.strHtmlInnerText = null;
		}


		public List<TreeViewModel> Nodes { get; set; }

		public int id { get; set; }

		/// <summary>
		/// Sort key for DinoCompare, which orders null names before any non-null name.
		/// </summary>
		public string FileName { get; set; }

		public int ParentId { get; set; }

		public int ImageType { get; set; }

		public string FilePath { get; set; }

		public string Position { get; set; }

		public Categories Category { get; set; }
		public string KeyName { get; set; }
		public string Title { get; set; }
		public string strHtmlInnerText { get; set; }
		public static implicit operator TreeViewModel(System.Windows.Controls.TreeViewItem v)
		{
			throw new NotImplementedException();
		}
	}

}
