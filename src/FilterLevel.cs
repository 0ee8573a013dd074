namespace President
{
	/// <summary>
	/// Filter levels in rising order; FREE is the lowest (no filter).
	/// </summary>
	public enum FilterLevel
	{
		FREE,
		LEVEL_1,
		LEVEL_2,
		LEVEL_3,
	}
}
