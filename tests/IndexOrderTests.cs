/*
 * Checks that DinoCompare orders TreeViewModel nodes, putting those with a null FileName first and
 * then the rest by name.
 */
using System.Collections.Generic;
using System.Linq;
using HelpSystem;
using Xunit;

namespace HelpSystem.Tests
{
	public class IndexOrderTests
	{
		private static TreeViewModel Node(string fileName)
		{
			return new TreeViewModel { FileName = fileName };
		}

		[Fact]
		public void IndexSortsNodesWithoutNameFirstThenByName()
		{
			// RemoveDuplicateItem sorts the index list this way.
			var list = new List<TreeViewModel> { Node("Line"), Node(null), Node("Arc"), Node("Circle"), Node(null) };

			// Both null nodes stay ahead of Arc, Circle and Line.
			list.Sort(new DinoCompare());

			Assert.Equal(new string[] { null, null, "Arc", "Circle", "Line" }, list.Select(n => n.FileName));
		}
	}
}
