/*
 * Sets the selected flag on the first grid building whose model matches; EndFocusEffect clears it.
 */
using System.Linq;
using UnityEngine;
using President.Models;
using President.Tweening;
using President.Grid;

namespace President.Tutorial.Defs
{

	[SubClass(TutorialInstructionType.FOCUS_EFFECT_BUILDING)]
	[Describe("カメラ/FOCUS_EFFECT_BUILDING")]
	public class FocusEffectBuilding : TutorialInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;
		
		public FocusEffectBuilding()
		{
		}
		
		public override void Execute(TutorialController controller)
		{
			// First throws when nothing matches, so the building must exist on the grid when this
			// runs.
			var b = SingletonBehaviour<GridFacade>.Instance.buildings.First(x => m_matcher.Match(x.buildingModel));
			
			b.selected = true;			
		}
	}
}
