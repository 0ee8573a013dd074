using UnityEngine;

using President.Models.Apis;

namespace President.Views
{
	/// <summary> スタッフリスト。 </summary>
	public class PanelStaffList : Panel
	{
		#region Get/Set
		#endregion

		#region Method
		#endregion

		#region Field
		#endregion
	}
}
