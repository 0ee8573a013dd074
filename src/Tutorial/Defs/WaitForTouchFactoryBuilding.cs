/*
 * Holds two waiting steps. In Execute, WaitForTouchFactoryBuilding picks the first grid building
 * that has any skill of the configured type; its Wait then follows the same lock, select and
 * unlock flow as WaitForTouchBuilding for that building. WaitForTouchBtnInstruction scans the
 * TutorialItem scroller's entries for a store item with the configured id, then ends after one
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using President.Views;
using President.Models;
using President.Models.Defs;
using President.Grid;

namespace President.Tutorial.Defs
{
	//----------------------------------------------------------------------
	[Describe("待機/特定のスキルを持つ建物をタップ")]
	[SubClass(TutorialInstructionType.WAIT_FOR_TOUCH_SKILL_BUILDING)]
	//----------------------------------------------------------------------
	public class WaitForTouchFactoryBuilding
	: WaitableInstruction
	{
		[SerializableField("skilltype")]
		private PassiveSkillType m_type;

		private Building m_building;

		//----------------------------------------------------------------------
		public WaitForTouchFactoryBuilding()
		{
		}

		public override void Execute(TutorialController controller )
		{
			// Execute must run before Wait; until it does, m_building stays null and Wait ends at
			// once.
			m_building = this.facade.buildings.FirstOrDefault(x => x.buildingModel.HasAnySkill(m_type));
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			// If no building has the skill, the step ends without locking anything.
			if(m_building != null)
			{
				this.facade.features[FeatureType.SELECT_BUILDING].Lock();
				// features.param holds the target building's id while selection is locked, and is
				// reset to 0 afterwards.
				this.facade.features.param = m_building.buildingModel.buildingId;
				while(!this.input.selectedBuilding)
				{
					yield return 0;
				}

				while(true)
				{
					if (this.input.selectedBuilding!=null
					 && this.input.selectedBuilding.buildingModel!=null
					 && this.input.selectedBuilding.buildingModel.buildingId == m_building.buildingModel.buildingId)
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


	//----------------------------------------------------------------------
	[Describe("待機/ストアのインフォボタンのタップ")]
	[SubClass(TutorialInstructionType.WAIT_FOR_TOUCH_INFOBTN)]
	//----------------------------------------------------------------------
	public class WaitForTouchBtnInstruction
	: WaitableInstruction
	{
		[SerializableField("storeID")]
		[Optional]
		private int m_storeID = 1;

		//----------------------------------------------------------------------
		public WaitForTouchBtnInstruction()
		{
		}

		//----------------------------------------------------------------------
		public override IEnumerator Wait()
		{
			// If no TutorialItem marker is found, the scan is skipped.
			var scroller = TransformMarker.Retrieve("TutorialItem");
			if(scroller != null)
			{
				var scrollerTrans = scroller.myTransform;
				var tabObjects = scrollerTrans.GetComponent<Scroller>().GetObjects();

				foreach(var obj in tabObjects)
				{
					// Entries whose scroll context is not an IBuildingStoreItem are skipped.
					var data = obj.GetDynamicScrollContext() as IBuildingStoreItem;
					if(data != null)
					{
						if(data.building.id == m_storeID)
						{
						}
					}
				}
			}

			yield return 0;
		}
	}
}
