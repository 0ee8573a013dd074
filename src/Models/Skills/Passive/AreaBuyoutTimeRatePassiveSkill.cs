/*
 * Abstract base for passive skills that change a buyout-time rate for buildings picked by optional
 * ID and type filters. IsEffect tests a building against the serialized filters, GetChangeRate
 * gives the percent, and description fills text arguments from the filter names and the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills.Passive {
	/// <summary>
	/// 範囲バイアウト時間倍率パッシブスキル
	/// 自分の建物のリストの数値を変更する
	/// </summary>
	public abstract class AreaBuyoutTimeRatePassiveSkill : BuildingPassiveSkill, IHasDescriptionAttribute, IHasEffectBuildingModel {

		/// <summary>
		/// 加算パラメーター
		/// </summary>
		public class AddSkillParam : SkillParam {
			[Optional]
			[SerializableField("buildingIds")]
			protected List<Def<BuildingDef>.Ref> m_buildingIds = new List<Def<BuildingDef>.Ref>();
			/// <summary>
			/// Resolves each stored reference on every read and returns a new list each time.
			/// </summary>
			public List<BuildingDef> buildingIds { get { return m_buildingIds.Select(x => x.Value).ToList(); } }

			[Optional]
			[SerializableField("buildingTypes")]
			protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes = new List<Def<BuildingTypeDef>.Ref>();
			public List<BuildingTypeDef> buildingTypes { get { return m_buildingTypes.Select(x => x.Value).ToList(); } }
		}

		/// <summary>
		/// スキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected AddSkillParam m_skillParam;
		public override SkillParam skillParam { get { return m_skillParam; } }

		/// <summary>
		/// スキル効果があるか？
		/// </summary>
		/// <param name="target">対象の施設</param>
		/// <returns></returns>
		public virtual bool IsEffect(BuildingModel target) {
			// An empty list matches every building, and both filters must pass; e.g. empty IDs
			// with types [X] matches any building of type X.
			return 
				(m_skillParam.buildingIds.IsNullOrEmpty() || m_skillParam.buildingIds.Contains(target.def)) && 
				(m_skillParam.buildingTypes.IsNullOrEmpty() || m_skillParam.buildingTypes.Contains(target.def.type));
		}

		/// <summary>
		/// スキルの効果値を取得
		/// </summary>
		/// <returns>増加量％</returns>
		public virtual int GetChangeRate() {
			return (int)skillParam.value;
		}

		/// <summary>
		/// 説明文を取得
		/// </summary>
		public virtual string description {
			get {
				// Arguments go building names first, then type names, then the value last, so the
				// description's placeholders must follow that order.
				var args = new List<object>();
				foreach (var buildingDef in m_skillParam.buildingIds) {
					args.Add(buildingDef.name);
				}
				foreach (var typeDef in m_skillParam.buildingTypes) {
					args.Add(typeDef.name);
				}
				args.Add((int)skillParam.value);
				return descDef.GetDescription(args.ToArray(), false, true);
			}
		}
	}
}
