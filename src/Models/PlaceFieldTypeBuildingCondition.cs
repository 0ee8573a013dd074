/*
 * Checks whether any tile a building occupies has a configured field type, giving 1 or 0 against a
 * target of 1. GetCurrentValue rounds each of the building's area coordinates to integers and
 * looks up each tile's field type in the map of the session user's area. It then tests whether the
 * configured type is among them. Both description methods fill the same message template with the
 * field's name.
 */
using System;
using System.Linq;
using System.Text;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// 指定フィールドタイプに配置しているかの条件
	/// </summary>
	[SubClass(ConditionType.PLACE_FIELD_TYPE_BUILDING)]
	public class PlaceFieldTypeBuildingCondition : TargetBuildingCondtion
	{
		[SerializableField("fieldId", "指定フィールドタイプ")]
		protected Def<Defs.FieldTypeDef>.Ref m_field;

		/// <summary>
		/// 指定フィールドタイプ
		/// </summary>
		public Defs.FieldTypeDef field {
			get {	return m_field.Value;	}
		}

		/// <summary>
		/// 説明文章を取得
		/// </summary>
		/// <returns>コンディションを説明した文章</returns>
		public override string GetDescription()
		{
			return string.Format(GameString.GetString(Message.Common_msg.FIELD_PLACE_CONDITION_SKILL_DESCRIPTION), field.name);
		}

		public override string GetSkillDescription()
		{
			return string.Format(GameString.GetString(Message.Common_msg.FIELD_PLACE_CONDITION_SKILL_DESCRIPTION), field.name);
		}

		/// <summary>
		/// 目標値を取得
		/// </summary>
		/// <returns>目標数値</returns>
		public override long GetTargetValue()
		{
			return 1;
		}

		/// <summary>
		/// 現在値を取得
		/// </summary>
		/// <param name="model">判定対象</param>
		/// <returns>現在数値</returns>
		public override long GetCurrentValue(BuildingModel model)
		{
			UserModel userModel = model.user.GetValue(Session.current);
			// The field map comes from the user's current area def, so the same building position
			// can give different results in different areas.
			AreaFieldTypeDef areaField = AreaFieldTypeDef.GetArea(userModel.area.def);

			// For field id 12 a second check runs, so a building touching a tile of def 13 also
			// scores 1 even when no tile matches the configured field.
			if (m_field.id == 12)
			{
				// 海判定の場合は、浅瀬も含まれます
				if (model.GetArea().Select(x => areaField.GetFieldType(Round.ToInt(x.x), Round.ToInt(x.y))).Contains(field))
				{
					return 1;
				}
				var shallowWater = Def<FieldTypeDef>.SafeGet(13);
				if (model.GetArea().Select(x => areaField.GetFieldType(Round.ToInt(x.x), Round.ToInt(x.y))).Contains(shallowWater))
				{
					return 1;
				}

				return 0;
			}
			return model.GetArea().Select(x => areaField.GetFieldType(Round.ToInt(x.x), Round.ToInt(x.y))).Contains(field) ? 1 : 0;
		}

	}
}
