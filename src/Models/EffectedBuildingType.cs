namespace President.Models {
	///<summary>
	/// 建物の種類. 敵を表すUserではなくTeam
	/// </summary>
	public enum EffectedBuildingType {

		///<summary>
		/// 自分.
		/// </summary>
		SELF 	= 0,

		/// <summary>
		/// Explicit values; the two RAILROAD members follow SELF and OTHER at 2 and 3.
		/// </summary>
		OTHER 	= 1,

		RAILROAD_SELF 	= 2,
		RAILROAD_OTHER 	= 3,
	}
}
