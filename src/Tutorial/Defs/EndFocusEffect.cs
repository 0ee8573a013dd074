/*
 * Clears the selected flag on the first grid building whose model matches, undoing
 * FocusEffectBuilding.
 */
using System.Linq;
using UnityEngine;
using President.Models;
using President.Tweening;
using President.Grid;

namespace President.Tutorial.Defs
{

	[Describe("カメラ/END_FOCUS_EFFECT")]
	[SubClass(TutorialInstructionType.END_FOCUS_EFFECT)]
	public class EndFocusEffect: TutorialInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;

		public EndFocusEffect()
		{
		}

		public override void Execute (TutorialController controller)
		{
			// LINQ First throws if no building matches, so the target must already be on the grid.
			var b = SingletonBehaviour<GridFacade>.Instance.buildings.First(x => m_matcher.Match(x.buildingModel));

			b.selected = false;
		}
	}
}
