namespace President {

	/// <summary>
	/// Load order priority; the lower the value, the sooner the load.
	/// </summary>
	public enum LoadingPriority {

		// 最優先
		IMMEDIATE,

		// 高優先度
		VERY_HIGH,
		HIGH,
		MIDDLE,
		LOW,

		// 最低
		BACKGROUND,

		/// <summary>
		/// END is not a priority; it equals the number of real priorities (6), so it can size
		/// per-priority arrays.
		/// </summary>
		END,
	}
}
