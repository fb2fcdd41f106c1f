namespace HelpSystem
{
	/// <summary>
	/// The kind of a topic, as the database's Category column and the XML Category attribute give
	/// it. Index topics make the index list; Procedure topics stay out of the contents tree.
	/// </summary>
	public enum Categories
	{
		Undefine = 0,
		Index,
		Procedure
	}

	/// <summary>
	/// Flags of IHTMLTxtRange.findText.
	/// </summary>
	public enum FindOptionFlags
	{
		Whole_Words = 2
	}
}
