namespace President.Tweening
{
	/// <summary>
	/// An easing chosen in the inspector. Each value is named exactly after a Methods function,
	/// which EaseType.ToMethod looks up by that name.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeOutQuart,
		easeOutSine,
		easeOutExpo,
		easeInCirc,
		easeInBack,
		easeOutBack,
		easeInOutBack,
	}
}
