namespace President.Models {
	/// <summary>
	/// Explicit values; MOVABLE (2) stands for mobs.
	/// </summary>
	public enum HappeningTargetType {

		/// <summary>
		/// 種別なし
		/// </summary>
		NONE 	= 0,
		/// <summary>
		/// 建物
		/// </summary>
		BUILDING = 1,
		/// <summary>
		/// 生物
		/// </summary>
		MOVABLE  = 2,

	}
}
