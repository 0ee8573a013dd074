/*
 * Implements a promotion that raises a building one level. The target definition, wall height and
 * need time come from the next parameter definition via GetNext, while the people figures come
 * from the previous one via GetPrev. Water, electricity and shape are delegated to the building
 * itself, and a level-up consumes no material buildings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


using President.Models.Skills;
using President.Models.Defs;

namespace President.Models
{
	[SubClass(BuildingPromotionModel.Type.LEVEL_UP)]
	public class LevelUpPromotionModel : BuildingPromotionModel 
	{
		public LevelUpPromotionModel() : base() {}

		public LevelUpPromotionModel(DateTime startedAt) : base(startedAt) {}

		public override int GetWallHeight(IHasBuildingParameter param)
		{
			return param.buildingParam.GetNext().height;
		}

		public override TimeSpan GetNeedTime(IHasBuildingParameter param)
		{
			// Throws NullReferenceException when the next level has no need time.
			return param.buildingParam.GetNext().GetNeedTime().timeSpan;
		}

		public override TimeSpan GetRemainingTime(IHasBuildingParameter param)
		{
			// The next level's need time minus the time since startedAt. For example, 2 hours
			// needed and 30 minutes elapsed leaves 1 hour 30 minutes; the result turns negative
			// once the time has passed, with no clamping.
			return param.buildingParam.GetNext().GetNeedTime().timeSpan - (TimeProvider.time - startedAt);
		}

		public override int GetNeedWater(IHasBuildingParameter param)
		{
			return param.GetNeedWater();
		}

		public override int GetNeedElectricity(IHasBuildingParameter param)
		{
			return param.GetNeedElectricity();
		}

		public override int PromoteBuildingsPeopleSum(IHasBuildingParameter param)
		{
			return  param.buildingParam.GetPrev().GetPeopleCapacity();
		}

		public override int GetPeopleSupply(IHasBuildingParameter param)
		{
			return param.buildingParam.GetPrev().GetPeople();
		}

		public override Vector2 GetCombinedShape(IHasBuildingParameter param)
		{
			return param.GetRawShape();
		}

		public override IEnumerable<BuildingModel> GetMaterials(CollectionManager<BuildingModel> buildings)
		{
			// An empty sequence: no other building is consumed by a level-up.
			return Enumerable.Empty<BuildingModel>();
		}

		public override IEnumerable<CollectionManager<BuildingModel>.Ref> materials { get { return Enumerable.Empty<CollectionManager<BuildingModel>.Ref>(); } }

		public override BuildingParameterDef GetNextBuilding(IHasBuildingParameter param)
		{
			// レベルアップなので
			return param.buildingParam.GetNext();
		}
	}
}
