/*
 * Base for states shown while a building is being promoted. It configures the building's area
 * effect as a cover pattern sized by the promotion's wall height, scrolls its white texture and
 * enables it. On leave it turns the effect off.
 */
using UnityEngine;
using President.Models;

namespace President.Grid.PromotionControllerStates
{
	public abstract class EffectState : Base
	{
        protected EffectState() : base(){}

		private Building building { get { return controller.building; } }

		private Building tempBuilding { get; set; }

		// ステート毎にAnimation再生が違う
		protected void Animate1()
		{
			building.GetComponent<BuildingAnimationPlayer>().Play("Promotion1");
		}

		protected void PlaceAreaEffect(BuildingPromotionModel promotion)
		{
			var wallHeight = promotion.GetWallHeight(model);
			// Wall heights map to four cover levels: 1 or less uses L1/R1, 2 uses L2/R2, 3 uses
			// L3/R3, and anything higher, say 5, uses L4/R4.
			if (wallHeight <= 1)
			{
				building.areaEffect.leftType = GridEffects.Type.COVER_L1;
				building.areaEffect.rightType = GridEffects.Type.COVER_R1;
			}
			else if (wallHeight <= 2)
			{
				building.areaEffect.leftType = GridEffects.Type.COVER_L2;
				building.areaEffect.rightType = GridEffects.Type.COVER_R2;
			}
			else if (wallHeight <= 3)
			{
				building.areaEffect.leftType = GridEffects.Type.COVER_L3;
				building.areaEffect.rightType = GridEffects.Type.COVER_R3;
			}
			else
			{
				building.areaEffect.leftType = GridEffects.Type.COVER_L4;
				building.areaEffect.rightType = GridEffects.Type.COVER_R4;
			}
    		building.areaEffect.color = Color.white;
			building.areaEffect.texScroll = new Vector2(0.0f, -0.5f);
			building.areaEffect.texOffset = Vector3.zero;
			building.areaEffect.enableEffect = true;
		}

		public override void Leave()
		{
			// The effect is disabled before base.Leave runs.
			controller.building.areaEffect.enableEffect = false;
			base.Leave();
		}
	}
}
