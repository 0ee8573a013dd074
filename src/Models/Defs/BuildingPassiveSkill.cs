/*
 * Provides the base for passive skills attached to buildings and helpers that decide whether a
 * skill applies. Each skill carries a required level, a PassiveSkillDef for its kind, a Condition
 * and an effected-building type. Subclasses supply skillParam and may override IsEffected and the
 * two Manipulate hooks. GetSkillDescription and GetParams turn this data into UI text through the
 * def. The extension class gates skills by level and condition, and under older version
 * compatibility also by a user with a nonzero id; it also searches a building's available skills
 * by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using President.Models.Defs;
using President.Models.Skills;
using President.Models.Skills.Passive;

namespace President.Models.Defs
{
	[SuperClass(type: typeof(PassiveSkillType), superClassMemberName: "type", passType: SuperClassAttribute.Type.STRING)]
	public abstract class BuildingPassiveSkill : IValidatable
	{
		/// <summary>
		/// Per-skill arguments: value is the number appended last by GetParams, and increaseTime is
		/// an optional interval; subclasses can extend this class and read it back with
		/// GetCustomSkillParam.
		/// </summary>
		public class SkillParam
		{
			[SerializableField("value", "渡す引数")]
			[Optional]
			protected XorFloat m_value;
			[Optional]
			[SerializableField("increaseTime", "回収にかかるインターバル")]
			protected ScalableTimeSpan m_increaseTime;


			public float value => this.m_value;
			public ScalableTimeSpan increaseTime => this.m_increaseTime;
		}

		/// <summary>
		/// IsUnlocked and IsAvailable compare the building's level against this value.
		/// </summary>
		[Optional]
		[SerializableField("level")]
		protected XorInt m_level;

		// (* override)
		public abstract SkillParam skillParam { get; }

		[SerializableField("skillId", "スキル種類")]
		protected PassiveSkillDef.Ref m_DescDef;
		[SerializableField("condition", "発動条件")]
		protected Condition m_condition;
		[Optional]
		[SerializableField("effectedBuildingType", "効果対象のタイプ")]
		protected EffectedBuildingType m_effectedBuildingType;
		[SerializableField("description", "パッシブスキルの説明")]
		[Optional]
		protected TranslateModel m_description;

		#region IValidatable
		void IValidatable.Validate()
		{
		}
		#endregion

		public int level => this.m_level;
		public PassiveSkillDef descDef => this.m_DescDef.Value;
		public Condition condition => m_condition;
		public EffectedBuildingType effectedBuildingType => this.m_effectedBuildingType;
		public string description => this.m_description;

		#region Method

		/// <summary>
		/// UI用の説明を返す。
		/// （未実装なら未実装メッセージを返す）
		/// </summary>
		public string GetSkillDescription()
		{
			// Checks run in priority order: an unimplemented condition yields the version error
			// text, then comes a NonePassiveSkill's own text, then a non-empty data description,
			// then a description attribute, and only then the def's template filled from
			// GetParams.
			if (this.condition is NotImplementedCondition)
			{
				return GameString.GetString(Message.Common_msg.VERSION_ERROR_ACTIVE_SKILL);
			}
			if (this is NonePassiveSkill)
			{
				return (this as NonePassiveSkill).description;
			}
			if (!string.IsNullOrEmpty(this.description))
			{
				return this.description;
			}
			if (this is IHasDescriptionAttribute)
			{
				return (this as IHasDescriptionAttribute).description;
			}
			return this.descDef.GetDescription(GetParams(), HasCondition(), IsSelf());
		}

        /// <summary>
		/// スキル条件があるか
		/// </summary>
		public bool HasCondition()
		{
			return !(this.condition is NoneCondition);
		}
		/// <summary>
		/// 効果対象が自分自身か
		/// </summary>
		public bool IsSelf()
		{
			return this.effectedBuildingType == EffectedBuildingType.SELF
				|| this.effectedBuildingType == EffectedBuildingType.RAILROAD_SELF;
		}

		/// <summary>
		/// 効果対象が鉄道か
		/// </summary>
		public bool IsRailroad()
		{
			return this.effectedBuildingType == EffectedBuildingType.RAILROAD_SELF
				|| this.effectedBuildingType == EffectedBuildingType.RAILROAD_OTHER;
		}

		/// <summary>
		/// スキルが当てはまる建物かどうか
		/// </summary>
		public virtual bool IsEffected(BuildingModel self, BuildingModel target)
		{
			// An unavailable source building affects nothing, including itself.
			if (!self.available)
			{
				return false;
			}

			if (this.effectedBuildingType == EffectedBuildingType.SELF)
			{
                return self == target;
			}

			if (this.effectedBuildingType == EffectedBuildingType.OTHER)
			{
                return self != target && this.condition.IsEffected(self, target);
			}

			if (this.effectedBuildingType == EffectedBuildingType.RAILROAD_SELF)
			{
				return self != target && this.condition.IsEffected(self, target);
			}

			// RAILROAD_OTHER matches every other building without consulting the condition, while
			// OTHER and RAILROAD_SELF also require condition.IsEffected; a type not listed here
			// matches nothing.
			if (this.effectedBuildingType == EffectedBuildingType.RAILROAD_OTHER)
			{
				return self != target;
			}

			return false;

		}
		/// <summary>
		/// UI向けのパラメータを返す。
		/// </summary>
		public object[] GetParams()
		{
			// For the four building-list conditions, each referenced building or type name is
			// added in order; for example, two building types and a value of 1.5 give [name1,
			// name2, 1.5]. Any other real condition contributes its own description and logs an
			// error naming its type.
			var list = new List<object>();
			if (this.condition is BuildingHasEffectiveBuildingId)
			{
				var tar = this.condition as BuildingHasEffectiveBuildingId;
				foreach (var building in tar.buildingIds)
				{
					list.Add(building.Value.name);
				}
			}
			else if (this.condition is BuildingHasEffectiveBuildingType)
			{
				var tar = this.condition as BuildingHasEffectiveBuildingType;
				foreach (var building in tar.buildingTypes)
				{
					list.Add(building.Value.name);
				}
			}
			else if (this.condition is BuildingHasSupportBuildingId)
			{
				var tar = this.condition as BuildingHasSupportBuildingId;
				foreach (var building in tar.buildingIds)
				{
					list.Add(building.Value.name);
				}
			}
			else if (this.condition is BuildingHasSupportBuildingType)
			{
				var tar = this.condition as BuildingHasSupportBuildingType;
				foreach (var building in tar.buildingTypes)
				{
					list.Add(building.Value.name);
				}
			}
			else if (this.HasCondition())
			{
				var cond = this.condition.GetSkillDescription();
				Debug.LogError(cond + "is" + this.condition.GetType());
				list.Add(cond);
			}

			// The skill value always comes last, after any names.
			list.Add(this.skillParam.value);

			return list.ToArray();
		}

		/// <summary>
		/// 保持人口供給の増減量を操作する
		/// </summary>
		public virtual void ManipulatePeopleSupply(ref long changedValue, ref float changedValueRate)
		{
		}

		/// <summary>
		/// 建物の効果範囲を操作することができるかどうか
		/// </summary>
		public virtual void ManipulateEffectRange(ref int range)
		{
		}

		#endregion

		#region ユーティリティ機能

		/// <summary>
		/// The as cast returns null when skillParam is not a T, so callers must check the result.
		/// </summary>
		public T GetCustomSkillParam<T>() where T : SkillParam { return this.skillParam as T; }
		#endregion
	}


	public static class BuildingPassiveSkillExtensions
	{

		public static bool IsUnlocked(this BuildingPassiveSkill skill, UserModel user, BuildingModel model)
		{
			// Applies only the level gate; unlike IsAvailable, it ignores the user and the
			// condition.
			return model.level >= skill.level;
		}

		/// <summary>
		/// 有効かどうか
		/// </summary>
		public static bool IsAvailable(this BuildingPassiveSkill skill, UserModel user, BuildingModel model)
		{
			// When the context is not compatible with 107, a missing user or one with id 0
			// disables every skill.
			if(!VersionContext.IsCompatibleWith(107))
			{
				if(user == null || user.id == 0) { return false; }
			}
			if (skill is NonePassiveSkill)
			{
				return false;
			}
			if (model.level < skill.level)
			{
				return false;
			}
			if (skill.condition is NotImplementedCondition)
			{
				return false;
			}
			// User-targeted conditions are judged against the user and building-targeted ones
			// against the building, both without progress; any other condition type passes.
			var userCondition = skill.condition as TargetUserCondtion;
			if (userCondition != null)
			{
				return userCondition.IsValidWithoutProgress(user);
			}
			var buildingCondition = skill.condition as TargetBuildingCondtion;
			if (buildingCondition != null)
			{
				return buildingCondition.IsValidWithoutProgress(model);
			}
			//nullはtrue。
			return true;
		}

		public static IEnumerable<BuildingPassiveSkill> GetAvailableSkills(this IEnumerable<BuildingPassiveSkill> skills, UserModel user, BuildingModel building)
		{
			if(!VersionContext.IsCompatibleWith(107))
			{
				if(user == null || user.id == 0) { return Enumerable.Empty<BuildingPassiveSkill>(); }
			}
			// Where is deferred, so each skill's availability is evaluated when the result is
			// enumerated, not at this call.
			return skills.Where(x => x.IsAvailable(user, building));
		}
		/// <summary>
		/// 輸送スキルを所有しているか
		/// </summary>
		public static bool HasShippingSkill(this BuildingModel model)
		{
			return model.HasAnySkill(PassiveSkillType.SHIPPING);
		}

		/// <summary>
		/// 市場スキルを所有しているか
		/// </summary>
		public static bool HasMarketSkill(this BuildingModel model)
		{
			return model.HasAnySkill(PassiveSkillType.MARKET);
		}

		public static bool HasPlantSkill(this BuildingModel model)
		{
			return model.HasAnySkill(PassiveSkillType.PLANT_ITEM);
		}

		public static bool HasAnySkill(this BuildingModel model, PassiveSkillType skill)
		{
			// Matches descDef.identifier against the requested type, and returns false for an
			// unavailable building or a null skill list.
			return model.available
				&& model.availablePassiveSkills != null
				&& model.availablePassiveSkills.Any(x => x.descDef.identifier == skill);
		}

		/// <summary>
		/// 攻撃力防御力スキルを持っているか
		/// </summary>
		public static bool HasDefenseSkill(this BuildingModel model)
		{
			if(model.def.passiveSkills == null)
				return false;
			// Unlike HasAnySkill, this re-filters the def's skill list against the session's user
			// instead of reading availablePassiveSkills, then looks for an
			// AttackDefensePassiveSkill instance.
			var availableSkills = model.def.passiveSkills.GetAvailableSkills(model.user.GetValue(Session.current), model);
			return model.available
				&& availableSkills != null
				&& availableSkills.Any(x => x is AttackDefensePassiveSkill);
		}



	}

}
