/*
 * Abstract bases over BuildingActiveSkill that differ in the parameter block each one deserializes
 * under the key skillParam. The blocks hold a duration, a building id, or a happening type with
 * area damage, while the ability variant has no block and instead declares an abstract list of
 * effect strings. Concrete skills pick one base and read skillParam through its typed getter.
 */
using System.Collections.Generic;

using President.Models.Defs;

namespace President.Models.Skills
{
	using Actions;

	public abstract class TimeBuildingActiveSkill : BuildingActiveSkill
	{
		public class TimeSkillParam : SkillParam
		{
			[SerializableField("time", "効果時間"), Optional]
			protected System.TimeSpan m_time;

			public System.TimeSpan time
			{
				get
				{
					return m_time;
				}
			}
		}

		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected TimeSkillParam m_skillParam;

		public TimeSkillParam skillParam
		{
			get
			{
				return m_skillParam;
			}
		}

	}

	public abstract class TargetBuildingActiveSkill : BuildingActiveSkill
	{
		public class BuildingSkillParam : SkillParam
		{
			[SerializableField("buildingId", "建物ID"), Optional]
			protected XorInt m_buildingId;

			public int buildingId
			{
				get
				{
					return m_buildingId;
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
	}

	public abstract class BuildingAbilityBuildingActiveSkill : BuildingActiveSkill
	{
		public abstract List<string> GetEffects();
	}

	public abstract class HappeningBuildingActiveSkill : BuildingActiveSkill
	{
		public class HappeningSkillParam : SkillParam
		{
			[SerializableField("happeningType", "ハプニングタイプ")]
			protected HappeningType m_happeningType;
			
			[SerializableField("areaAttackValue", "範囲内全体へのダメージ量"), Optional]
			protected XorInt m_areaAttackValue;
			
			public HappeningType happeningType
			{
				get
				{
					return m_happeningType;
				}
			}
			
			public int areaAttackValue
			{
				get
				{
					return m_areaAttackValue;
				}
			}
		}
		
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected HappeningSkillParam m_skillParam;
		
		public HappeningSkillParam skillParam
		{
			get
			{
				return m_skillParam;
			}
		}
	}
}
