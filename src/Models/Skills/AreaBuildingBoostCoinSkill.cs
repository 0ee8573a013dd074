/*
 * Obsolete time-based area skill that targets no single building and leaves Invoke empty.
 * InvokeArea passes the chosen rectangle on to the area boost-coin action.
 */
using System;
using System.Linq;
using UnityEngine;
using President.Models.Actions;
using President.Models.Defs;

namespace President.Models.Skills
{
	using President.Models;

	[StaticSerializable]
	[SubClass(SkillType.BOOST_COIN_COMMERCIAL)]
	[Obsolete]
	public class AreaBuildingBoostCoinSkill : TimeBuildingActiveSkill, IStaticSerializable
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
			AreaBuildingBoostCoinActionExtensions.AreaBuildingBoostCoin(self, building, area);
		}

		public override bool IsSetArea(RectArea area)
		{
			// Reads the session's current user rather than a parameter. The area passes only if
			// the base check holds and at least one of that user's buildings lies wholly inside it
			// and is a coin supplier.
			var user = Session.current.user;
			return base.IsSetArea(area) &&
				user.buildings.userBuildings[user].Any(x => area.IsSuperSetOf(x.GetArea()) && x.IsCoinSupplier());
		}
	}
}
