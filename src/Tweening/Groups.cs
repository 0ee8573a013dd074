namespace President.Tweening
{
	/// <summary>
	/// Tweener groups that panels play: Show when a panel opens and Hide when it closes. A
	/// Tweener left at the default group is a Show tweener. Other numbers are free for a
	/// prefab's own effects, played with PlayTween(number).
	/// </summary>
	public static class Groups
	{
		public const int Show = 0;
		public const int Hide = 1;
	}
}
