namespace President.Grid
{
	/// <summary>
	/// The one-shot effects EffectController can play at a point of the grid.
	/// </summary>
	public enum Effects
	{
		BuildingExplosion,
		BuildComplete,
	}
}
