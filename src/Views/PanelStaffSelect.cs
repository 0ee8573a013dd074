using System;

using UnityEngine;

using President.Models.Apis;

namespace President.Views
{
	/// <summary> スタッフリスト。 </summary>
	[Obsolete("obsolete", true)] // UnityPro化時に新選挙実装を追加したとき必要になっていたことを忘れており、使ってない事になっていたため削除
	public class PanelStaffSelect : Panel
	{
	}
}
