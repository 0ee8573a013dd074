/*
 * Obsolete skill whose Invoke runs the high-speed coin collection action, gated by a nearby
 * building of one configured kind. Its nested BuildingSkillParam is separate from
 * TargetBuildingActiveSkill's and holds a building definition reference and a duration, neither
 * marked Optional.
 */
using System;
using President.Models.Actions;
using President.Models.Defs;
using System.Linq;

namespace President.Models.Skills
{
	using President.Models;

	[SubClass(SkillType.HIGH_SPEED_COLLECT_COIN), StaticSerializable]
	[Obsolete]
	public class HighSpeedCollectCoinSkill : BuildingActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public class BuildingSkillParam : SkillParam
		{
			[SerializableField("buildingId", "建物ID")]
			protected Def<BuildingDef>.Ref m_building;
			
			[SerializableField("time", "効果時間")]
			protected System.TimeSpan m_time;
			
			public BuildingDef buildingDef
			{
				get
				{
					return m_building.Value;
				}
			}
			
			public System.TimeSpan time
			{
				get
				{
					return m_time;
				}
			}
		}

		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingSkillParam m_skillParam;

		public BuildingSkillParam skillParam
		{
			get
			{
				return m_skillParam;
			}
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
			HighSpeedCollectCoinActionExtensions.HighSpeedCollectCoin(user, building);
		}
		
		public override bool IsInvocable(UserModel invoker, BuildingModel building)
		{
			// Invocable only if the invoker owns at least one building whose def equals the
			// configured one and whose area collides with the casting building's effect area. Any
			// stops at the first match, and because exists is tested first, the base check is
			// skipped when no such building is found.
			var exists = invoker.buildings.userBuildings[invoker]
				.Where(x => x.def == skillParam.buildingDef)
					.Where(x => x.GetArea().IsCollided(building.GetEffectArea()))
						.Any();

			return exists && base.IsInvocable(invoker, building);
		}
	}
}
