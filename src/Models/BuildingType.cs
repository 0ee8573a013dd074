namespace President.Models {
	///<summary>
	/// 建物の種類. 敵を表すUserではなくTeam
	/// </summary>
	public enum BuildingType {

		///<summary>
		/// 種別なし
		/// </summary>
		NONE 	= 0,

		///<summary>
		/// 人工物
		/// </summary>
		OBJECT = 1,

		///<summary>
		/// ユーザー所有
		/// </summary>
		USER   = 2,
	}
}
