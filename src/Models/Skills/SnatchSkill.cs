/*
 * Defines a passive skill whose parameter lists building types, plus extensions that gather those
 * types and the largest parameter value across a building's available passive skills. Both
 * building-level helpers first check for any such skill and return an empty list or zero when
 * there is none. Otherwise they filter the skills by type and read each one's parameter through
 * GetCustomSkillParam.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.SET_SNATCH_TARGET)]
	public class SnatchSkillParameterPassiveSkill : Models.Defs.BuildingPassiveSkill
	{
		/// <summary>
		/// スキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SnatchSkillParam m_skillParam;

		/// <summary>
		/// スキルパラメーター. (管理画面用)
		/// </summary>
		public override Models.Defs.BuildingPassiveSkill.SkillParam skillParam { get { return m_skillParam; } }

		/// <summary>
		/// 略奪のスキル設定.
		/// SubClassではないので、SnatchSkillParameterPassiveSkillExtensionsを経由させてください
		/// </summary>
		public class SnatchSkillParam : Models.Defs.BuildingPassiveSkill.SkillParam
		{
			[SerializableField("buildingTypes")]
			protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes = new List<Def<BuildingTypeDef>.Ref>();

			/// <summary>
			/// 略奪スキル回数が上がる.
			/// </summary>
			public List<BuildingTypeDef> buildingTypes
			{
				// Resolves each reference on every read, so each call builds a new list.
				get { return m_buildingTypes.Select(x => x.Value).ToList(); }
			}
		}
	}

	public static class SnatchSkillParameterPassiveSkillExtensions
	{
		public static bool HasSnatchSkills(this IEnumerable<BuildingPassiveSkill> model)
		{
			return model.Any(x => x is SnatchSkillParameterPassiveSkill);
		}

		public static IEnumerable<SnatchSkillParameterPassiveSkill> GasSnatchSkills(this IEnumerable<BuildingPassiveSkill> model)
		{
			return model.OfType<SnatchSkillParameterPassiveSkill>();
		}

		public static List<BuildingTypeDef> GasSnatchSkillBuildingTypes(this BuildingModel model)
		{
			if (!model.availablePassiveSkills.HasSnatchSkills()) return Enumerable.Empty<BuildingTypeDef>().ToList();

			var skills = model.availablePassiveSkills.GasSnatchSkills();

			var results = new List<BuildingTypeDef>();
			// Merges the types from every snatch skill in order of first appearance, and Contains
			// keeps duplicates out: skills listing [A, B] and [B, C] give [A, B, C].
			foreach (var skill in skills)
				foreach (var x in skill.GetCustomSkillParam<SnatchSkillParameterPassiveSkill.SnatchSkillParam>().buildingTypes)
					if (!results.Contains(x))
						results.Add(x);

			return results;
		}

		public static int GasSnatchSkillMaxValue(this BuildingModel model)
		{
			// The early return also keeps Max from throwing on an empty sequence.
			if (!model.availablePassiveSkills.HasSnatchSkills()) return 0;

			var skills = model.availablePassiveSkills.GasSnatchSkills();

			return skills.Max(x => Round.ToInt(x.GetCustomSkillParam<SnatchSkillParameterPassiveSkill.SnatchSkillParam>().value));
		}
	}
}
