/*
 * Counts grid buildings whose model matches the configured matcher and is available. If there are
 * fewer than the required count, it calls the suspend callback, when one is set, instead of
 * letting the scene continue normally.
 */
using President.Grid;
using President.Views;
using System;
using System.Linq;
using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.Tutorial.Defs
{
	[Describe("建物/特定の建物が建っていなければCompleteせずにSceneを終了")]
	[SubClass(TutorialInstructionType.CHECK_BUILDING)]
	public class CheckBuildingInstruction : TutorialInstruction
	{
		[SerializableField("matcher")]
		private BuildingMatcher m_matcher;
		
		[SerializableField("count")]
		private int m_count;

		public CheckBuildingInstruction()
		{
		}

		public override void Execute(TutorialController controller)
		{
			var count = this.facade.buildings.Count(x => m_matcher.Match(x.buildingModel) && x.buildingModel.available);
			
			// For example, with m_count 2 and one matching available building, 1 < 2 triggers
			// suspend. With m_count 0 it never does.
			if(count < m_count)
			{
				if(suspend != null)
				{
					suspend();
				}
			}
		}
	}
}
