/*
 * Obsolete skill that passes a random 2 by 2 spot of the user's buildable area to the meteorite
 * action. It can only be invoked while the session holds no meteorite ability.
 */
namespace President.Models.Skills
{
	using System;
	using System.Linq;


	using UnityEngine;

	using President.Models;
	using President.Models.Actions;
	using President.Models.Defs;

	[System.Obsolete]
	[StaticSerializable, SubClass(SkillType.CREATE_METEORITE)]
	public class RandomMeteoriteSkill : TimeBuildingActiveSkill, IStaticSerializable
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
			var meteoriteArea = new Vector2(2f, 2f);
			var area = user.buildings.buildableArea;
			var inviolableArea = Session.current.inviolableAreas.Select(x=>x.rect);
			// The spot is computed from the buildable area and the inviolable rects before
			// PriceCheck runs, so it is picked even when the second callback ends up calling
			// PrepareActiveSkill.
			var randomTop = RectArea.GetRandomArea(meteoriteArea, area, inviolableArea);

			PriceCheck(user, building,
				() =>
                {
					RandomMeteoriteActionExtensions.RandomMeteorite(user, building, randomTop);
				},
				()=>
				{
					building.PrepareActiveSkill();
				});
		}

		public override bool IsInvocable(UserModel user, BuildingModel building)
		{
			// Any MeteoriteAbilityModel among the session abilities blocks the skill, and the base
			// check is then skipped.
			var meteores = Session.current.abilities.OfType<MeteoriteAbilityModel>();
			var hasMeteorite = meteores.Any();
			return !hasMeteorite && base.IsInvocable(user, building);
		}
	}
}
