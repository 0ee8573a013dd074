using System.Collections;
using System.Linq;
using UnityEngine;

namespace President.App.MainStates
{
	public partial class PvPStartState
	{
		/// <summary>
		/// The intro of a match: one stage per colour slot, in slot order. Each stage moves the
		/// camera to the head office of the team with that colour (when there is one) and fills
		/// that colour in over 1 s (OnUpdateBuildingAppear0 to 3). Then the balloons that EnterImpl
		/// hid show again (the views go back to PrefabCache with them, and a later building of
		/// another battle would take one hidden) and the start logo shows for 6 s. The caller's
		/// finalizer ends the state.
		/// </summary>
		IEnumerator Process()
		{
			var stages = new[] { "OnUpdateBuildingAppear0", "OnUpdateBuildingAppear1", "OnUpdateBuildingAppear2", "OnUpdateBuildingAppear3" };
			for (int stage = 0; stage < stages.Length; ++stage)
			{
				var office = offices.FirstOrDefault(o => o.Key.colorType == stage);
				if (office.Value != null)
				{
					gridCamera.MoveToGrid(office.Value.model.pos);
				}
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0f,
					"to", 1f,
					"time", 1f,
					"onupdate", stages[stage]));
				yield return new WaitForSeconds(1f);
			}
			foreach (var building in buildings.Values.SelectMany(x => x))
			{
				building.balloonRoot.gameObject.SetActive(true);
			}

			logo.SetActive(true);
			yield return new WaitForSeconds(6f);
			Destroy(logo);
		}
	}
}
