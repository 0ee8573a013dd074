namespace President.Models {
	///<summary>
	/// View用.
	/// </summary>
	public enum Direction {
		/// <summary>
		/// Facing on screen: up-left, up-right, bottom-left and bottom-right; the values run 0 to
		/// 3.
		/// </summary>
		UL,
		UR,
		BL,
		BR,
	}

}
