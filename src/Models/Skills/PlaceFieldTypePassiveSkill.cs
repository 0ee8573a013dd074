/*
 * Base for passive skills whose effect depends on the field types a target building sits on.
 * IsEffected checks each configured field type against the session's per-field-type building
 * lists. The description formats the field type names followed by the rounded value through the
 * description def. Subclasses such as the coin variant narrow IsEffected further.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	public abstract class PlaceFieldTypePassiveSkill : BuildingPassiveSkill, IHasDescriptionAttribute
	{
		/// <summary>
		/// パッシブスキルのパラメータ。
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected AddSkillParam m_skillParam;

		/// <summary>
		/// パッシブスキルパラメータのアクセサ。
		/// </summary>
		public override SkillParam skillParam { get { return m_skillParam; } }

		/// <summary>
		/// スキルが効果対象か判定する。
		/// </summary>
		/// <param name="self">自分自身</param>
		/// <param name="target">対象者</param>
		/// <returns></returns>
		public override bool IsEffected(BuildingModel self, BuildingModel target)
		{
			// Buildings without a parent are never affected, whatever their field type.
			if (target.parent == null)
				return false;

			// いずれかのフィールドタイプに配置されているか
			foreach (var type in m_skillParam.fieldTypes)
			{
				// A field type with no registered list yields null and is skipped; the first match
				// returns true, and an empty fieldTypes list gives false.
				var buildings = Session.current.buildings.placeFieldTypeBuildings.Get(type);
				if ((buildings != null) && buildings.Contains(target))
				{
					return true;
				}
			}
			return false;
		}

		public virtual string description {
            get {
                var args = new List<object>();

                foreach (var type in m_skillParam.fieldTypes)
                {
                    args.Add(type.name);
                }

                // The value comes after the names, so two field types give arguments name, name,
                // value; RoundToInt turns 2.5 into 2.
                args.Add(Mathf.RoundToInt(skillParam.value));

                return descDef.GetDescription(args.ToArray(), false, true);
            }
        }

		/// <summary>
		/// 加算効果用のパラメータクラス。
		/// </summary>
		public class AddSkillParam : BuildingPassiveSkill.SkillParam
		{
			/// <summary>
			/// 有効なフィールドタイプの参照リスト。
			/// </summary>
			[SerializableField("fieldTypes")]
			protected List<Def<FieldTypeDef>.Ref> m_fieldTypes = new List<Def<FieldTypeDef>.Ref>();

			/// <summary>
			/// 有効なフィールドタイプのリスト。
			/// </summary>
			public List<FieldTypeDef> fieldTypes
			{
				// Resolves each reference on every read into a new list, so changing that list
				// leaves the parameter unchanged.
				get { return m_fieldTypes.Select(x => x.Value).ToList(); }
			}
		}
	}
}
