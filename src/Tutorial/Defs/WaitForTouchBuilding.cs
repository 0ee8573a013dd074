/*
 * Locks building selection with features.param set to the wanted buildingId, waits until that
 * building is the selected one, then unlocks and sets param back to 0.
 */
namespace President.Tutorial.Defs
{
	using UnityEngine;
	using System.Collections;
	using President.Models;
	using President.Grid;
	//----------------------------------------------------------------------
	[Describe("待機/建物をタップ")]
	[SubClass(TutorialInstructionType.WAIT_FOR_TOUCH_BUILDING)]
	//----------------------------------------------------------------------
	public class WaitForTouchBuilding
	: WaitableInstruction
	{
		[SerializableField("buildingId")]
		private int buildingId = 0;

		//----------------------------------------------------------------------
		public WaitForTouchBuilding()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			this.facade.features[FeatureType.SELECT_BUILDING].Lock();
			this.facade.features.param = buildingId;

			// This loop waits for any selection at all; the next loop then checks each frame, with
			// null guards, that the selected building's id is the wanted one.
			while(!this.input.selectedBuilding)
			{
				yield return 0;
			}

			while(true)
			{
				if (this.input.selectedBuilding!=null
				 && this.input.selectedBuilding.buildingModel!=null
				 && this.input.selectedBuilding.buildingModel.buildingId == buildingId)
				{
					break;
				}
				yield return 0;
			}

			this.facade.features[FeatureType.SELECT_BUILDING].Unlock();
			this.facade.features.param = 0;
		}
	}
}
