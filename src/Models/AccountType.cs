using UnityEngine;

namespace President.Models {
	///<summary>
	/// ユーザーアカウントの種類を表す.
	/// </summary>
	public enum AccountType {

		///<summary>
		/// きちんとしたアカウント登録がされていないゲストアカウント.
		/// </summary>
		GUEST 	= 0,

		/// <summary>
		/// The values are stored numbers with gaps (1 and 2 are unused); never renumber them.
		/// </summary>
		PRESIDENT 	= 3,
		GOOGLE 		= 4,
	}

}
