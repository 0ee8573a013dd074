/*
 * Obsolete time-based area skill that targets no building and leaves Invoke empty. InvokeArea
 * passes the chosen rectangle on to the buyout-change action.
 */
namespace President.Models.Skills
{
	using System;
	using System.Linq;
	using President.Models.Defs;
	using President.Models.Actions;
	
	using UnityEngine;

	[SubClass(SkillType.INCREASE_BUYOUT_COIN)]
	[Obsolete]
	[StaticSerializable]
	public class ChangeBuyoutcoinRangeSkill : TimeBuildingActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public override SkillTargetType skillTargetType
		{
			get
			{
				return SkillTargetType.NONE;
			}
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
		}
		
		public override void InvokeArea(UserModel self, BuildingModel building, RectArea area)
		{
			ChangeBuyoutCoinActionExtensions.SetChangeBuyoutArea(self, building, area);
		}

		public override bool IsSetArea(RectArea area)
		{
			// Accepts an area only when the base check passes and no inviolable area's rect
			// collides with it. If the base check fails, the inviolable areas are not scanned.
			return base.IsSetArea(area) &&
				!Session.current.inviolableAreas.Any(x => x.rect.IsCollided(area));
		}
	}
}
