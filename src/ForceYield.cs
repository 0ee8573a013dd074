namespace President
{
	/// <summary>
	/// Yielded by a loader step that waits on something outside it: the loaders that step it (see
	/// BuildingSpriteLoader) park it until the next frame instead of stepping it again at once.
	/// </summary>
	public class ForceYield
	{
	}
}
