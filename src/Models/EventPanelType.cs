using UnityEngine;

namespace President.Models {
	/// <summary>
	/// Values are implicit (NONE = 0 through BUILDING_BOMB_SINGLE = 9), so inserting a member
	/// shifts all the values after it.
	/// </summary>
	public enum EventPanelType {
		/// <summary>
		/// 未設定
		/// </summary>
		NONE, 
		/// <summary>
		/// コイン収入半減
		/// </summary>
		COIN_HALF,
		/// <summary>
		/// コイン収入ゼロ
		/// </summary>
		COIN_ZERO,
		/// <summary>
		/// コイン収入増加
		/// </summary>
		COIN_INCREASE,
		/// <summary>
		/// コイン収入低下
		/// </summary>
		COIN_DECREASE,
		/// <summary>
		/// 建物のレベルが最大レベル
		/// </summary>
		BUILDING_LEVEL_MAX,
		/// <summary>
		/// 建物のレベルが１
		/// </summary>
		BUILDING_LEVEL_ONE,
		/// <summary>
		/// 建物の所有者が変更
		/// </summary>
		BUILDING_CHANGE_OWNER,
		/// <summary>
		/// 建物が爆発
		/// </summary>
		BUILDING_BOMB,
		/// <summary>
		/// 単体で建物が爆発
		/// </summary>
		BUILDING_BOMB_SINGLE,
	}
}
