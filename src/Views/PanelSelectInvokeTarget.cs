using UnityEngine;

namespace President.Views {
	/// <summary>
	/// 侵入呼び出しターゲットを選択するパネル
	/// </summary>
	[DontLockGridInput]
	[DontUseBlur]
	public class PanelSelectInvokeTarget : Panel {
		#region Get/Set
		#endregion

		#region Method
		#endregion

		#region Field
		#endregion
	}
}
