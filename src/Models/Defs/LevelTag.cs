namespace President.Models.Defs
{
	/// <summary>
	/// Tags that group level tables in LevelIndexer.
	/// </summary>
	public enum LevelTag
	{
		Normal,
	}
}
