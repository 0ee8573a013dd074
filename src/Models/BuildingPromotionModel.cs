/*
 * Defines the base of a building's pending promotion: it stores when the promotion started and
 * derives elapsed time from TimeProvider.time. Subclasses are picked by the serialized "type"
 * string through the Type enum. They compute people, wall height, timing, shape, next definition,
 * water, electricity and materials from an IHasBuildingParameter. NoneBuildingPromotionModel
 * answers every such query with zero, an empty sequence or null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


namespace President.Models
{
	// 施設の昇格に関するイベントの捕捉を行うクラス
	[SuperClass(typeof(BuildingPromotionModel.Type), "type", SuperClassAttribute.Type.STRING)]
	public abstract class BuildingPromotionModel
	{
		// 昇格開始時刻
		[SerializableField("startedAt", "昇格開始時刻")]
		protected DateTime m_startedAt;

		public abstract int PromoteBuildingsPeopleSum(IHasBuildingParameter param);
		public abstract int GetPeopleSupply(IHasBuildingParameter param);
		public abstract int GetWallHeight(IHasBuildingParameter param);
		public abstract TimeSpan GetNeedTime(IHasBuildingParameter param);
		public abstract TimeSpan GetRemainingTime(IHasBuildingParameter param);
		public abstract Vector2 GetCombinedShape(IHasBuildingParameter param);
		public abstract Defs.BuildingParameterDef GetNextBuilding(IHasBuildingParameter param);
		public abstract int GetNeedWater(IHasBuildingParameter param);
		public abstract int GetNeedElectricity(IHasBuildingParameter param);
		public abstract IEnumerable<BuildingModel> GetMaterials(CollectionManager<BuildingModel> buildings);
		public abstract IEnumerable<CollectionManager<BuildingModel>.Ref> materials { get; }

		public BuildingPromotionModel() {}

		public BuildingPromotionModel(DateTime startedAt)
		{
			m_startedAt = startedAt;
		}

		public DateTime startedAt
		{
			get { return m_startedAt; }
			set { m_startedAt = value; }
		}

		// 昇格開始からの経過時間
		public TimeSpan elapsedTime
		{
			// Example: started at 10:00 with TimeProvider.time at 10:30 gives 30 minutes; a start
			// later than the current time gives a negative span.
			get { return TimeProvider.time - startedAt; }
		}

		/// <summary>
		/// None of the subclasses shown overrides this, so each of them reports PROMOTION.
		/// </summary>
		public virtual Defs.BuildingPromotionType GetPromotionType()
		{
			return Defs.BuildingPromotionType.PROMOTION;
		}

		/// <summary>
		/// NONE is 0, so PROMOTION and LEVEL_UP follow as 1 and 2.
		/// </summary>
		public enum Type
		{
			NONE = 0,
			PROMOTION,
			LEVEL_UP
		}
	}

	/// <summary>
	/// Every query returns zero, TimeSpan.Zero, Vector2.zero, an empty sequence or null, so callers
	/// of GetNextBuilding get null from this kind.
	/// </summary>
	[SubClass(BuildingPromotionModel.Type.NONE)]
	public class NoneBuildingPromotionModel : BuildingPromotionModel 
	{
		public override int PromoteBuildingsPeopleSum(President.Models.IHasBuildingParameter param)
		{
			return 0;
		}

		public override int GetPeopleSupply(IHasBuildingParameter param)
		{
			return 0;
		}

		public override int GetWallHeight(IHasBuildingParameter param)
		{
			return 0;
		}

		public override TimeSpan GetNeedTime(IHasBuildingParameter param)
		{
			return TimeSpan.Zero;
		}

		public override TimeSpan GetRemainingTime(IHasBuildingParameter param)
		{
			return TimeSpan.Zero;
		}

		public override Vector2 GetCombinedShape(IHasBuildingParameter param)
		{
			return Vector2.zero;
		}

		public override Defs.BuildingParameterDef GetNextBuilding(IHasBuildingParameter param)
		{
			return null;
		}

		public override int GetNeedWater(IHasBuildingParameter param)
		{
			return 0;
		}

		public override int GetNeedElectricity(IHasBuildingParameter param)
		{
			return 0;
		}

		public override IEnumerable<BuildingModel> GetMaterials(CollectionManager<BuildingModel> buildings)
		{
			// yield break makes this an iterator that produces no buildings and never reads the
			// buildings argument.
			yield break;
		}

		public override IEnumerable<CollectionManager<BuildingModel> .Ref> materials { get { return Enumerable.Empty<CollectionManager<BuildingModel> .Ref>(); } }
	}
}
