/*
 * A spotlight step that picks the first grid building accepted by any of four optional matchers,
 * zooms the camera to it and centres the spotlight on its screen position. Execute and GetPosition
 * each walk GridFacade.Instance.buildings in the same order with the same matchers. While the grid
 * is unchanged, they therefore settle on the same building.
 */
using UnityEngine;
using System.Linq;

using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Tweening;
using President.Views;

namespace President.Tutorial.Defs
{
	[Describe("スポットライト/成長住宅")]
	[SubClass(TutorialInstructionType.SPOTLIGHT_GROWING_HOUSE)]
	public class SpotlightGrowingHouse : SpotlightInstruction
    {
		[SerializableField("matcher1")][Optional]
		BuildingMatcher m_matcher1;
		[Optional][SerializableField("matcher2")]
		BuildingMatcher m_matcher2;
		[Optional][SerializableField("matcher3")]
		BuildingMatcher m_matcher3;
		[Optional][SerializableField("matcher4")]
		BuildingMatcher m_matcher4;
		[SerializableField("dontMoveCamera")][Optional]
		bool m_dontMoveCamera;

		public override UnityEngine.Vector2 GetDefaultOffset()
		{
			return new Vector2(0, 20);
		}

		public override UnityEngine.Vector2 GetDefaultSize()
		{
			return new Vector2(200, 200);
		}

		/// <summary>
		/// On the first match it runs base.Execute, zooms to 240 over 0.5 and moves to the building
		/// over 0.3, then stops. If nothing matches, neither the spotlight setup nor any camera
		/// change happens.
		/// </summary>
		public override void Execute(TutorialController controller)
		{
			var matchers = new BuildingMatcher[] {m_matcher1, m_matcher2, m_matcher3, m_matcher4};
			foreach (var building in GridFacade.Instance.buildings)
			{
				// Any stops at the first matcher whose Match returns true for this building's
				// model.
				var selected = matchers.Any(x => x.Match(building.buildingModel));
				
				if(selected)
				{
					base.Execute(controller);

					GridCamera.Instance.ZoomTo(240, 0.5f);
					GridCamera.Instance.MoveTo(building, 0.3f, Methods.easeOutQuad);
					break;
				}
			}
		}

		/// <summary>
		/// Converts the matched building's grid position through world and screen to a UI-camera
		/// world point. When nothing matches it returns Vector3.zero, narrowed to Vector2.
		/// </summary>
		public override Vector2 GetPosition()
		{
			var matchers = new BuildingMatcher[] {m_matcher1, m_matcher2, m_matcher3, m_matcher4};
			foreach (var building in GridFacade.Instance.buildings)
			{
				var selected = matchers.Any(x => x.Match(building.buildingModel));
				
				if(selected){			
					var screenPos = GridCamera.Instance.WorldToScreen(GridFacade.GridToWorld(building.pos));
					return  UICamera.Instance.mainCamera.camera.ScreenToWorldPoint (screenPos);
				}
			}
			return Vector3.zero;
		}
    }
}
