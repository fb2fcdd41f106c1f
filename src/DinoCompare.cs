using System;
using System.Collections.Generic;

namespace HelpSystem
{
	/// <summary>
	/// Orders nodes by FileName using culture-sensitive CompareTo. Nodes without a FileName sort
	/// before all others.
	/// </summary>
	public class DinoCompare : IComparer<TreeViewModel>
	{
		public int Compare(TreeViewModel x, TreeViewModel y)
		{
			if (x.FileName == null)
			{
				if (y.FileName != null)
				{
					// If x is null and y is not null, y
					// is greater. 
					return -1;
				}
				else
				{
					// If x is null and y is null, they're
					// equal. 
					return 0;
				}
			}
			else
			{
				// If x is not null...
				if (y.FileName != null)
					// ...and y is not null, compare the 
					// two file names.
					return x.FileName.CompareTo(y.FileName);
				else
					// ...and y is null, x is greater.
					return 1;
			}

		}
	}
}
