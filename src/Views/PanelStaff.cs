using System;

using UnityEngine;

using President.Models.Apis;

namespace President.Views
{
	/// <summary> スタッフリスト。 </summary>
	[Obsolete("obsolete", true)] // BG改修にて添削・テスト一切なく雑に追加したクラスなので削除
	public class PanelStaff : Panel
	{
	}
}
