/*
 * Places a building from temporary storage. On build it shows smoke and plays a sound, takes the
 * stored entry at the model's cell and rotation, and adds it to the user's buildings. Placement
 * goes on with the next choice only while the definition allows continuous placement and stock
 * remains. Otherwise, or on cancel, the grid returns to normal mode.
 */
using System.Linq;

using President.Models;
using UnityEngine;

namespace President.Grid.GridManipulators
{
	public class TemporaryStorageMover : BuildingStorageMover
	{
		protected override void BuildStart ()
		{
			global::Singleton<SmokeEffectController>.I.Show (m_temporaryBuilding.transform, m_model.GetRotatedShape (), false);
			global::Singleton<SoundManager>.Instance.PlaySE ("052_e_build_down");
			
			var user = facade.currentUser;
			var b = user.temporaryBuildings.Take (m_model.paramDef.Reference, (int)m_model.pos.x, (int)m_model.pos.y, m_model.rotation, user);
			user.buildings.Add (b);
			
			// Both checks run after Take, so the count read here includes any change Take made.
			if (!m_model.def.canPlaceContinuously || user.temporaryBuildings.GetCount (m_model.paramDef.Reference) <= 0) {
				facade.StartNormal ();
				return;
			} else {
				ChooseNext ();
				
				ShowUI ();
				HideAllBuildings ();
				RequestUpdateState ();
			}
		}
		
		protected override void __OnCancel ()
		{
			facade.StartNormal ();
		}
	}
}
