/*
 * Tests whether the session user's current area is an inner area and, if an area def is
 * configured, whether it is that exact area. The building passed to GetCurrentValue is not
 * consulted.
 */
using System.Text;
using Message;

namespace President.Models
{
	/// <summary>
	/// 基地エリアに配置しているかの判定
	/// </summary>
	[SubClass(ConditionType.PLACE_INNER_AREA_BUILDING)]
	public class PlaceInnerAreaBuilding : TargetBuildingCondtion
	{
		[SerializableField("areaId", "エリアID")]
		[Optional]
		protected Def<Defs.AreaDef>.Ref m_area;

		public override string GetSkillDescription()
		{
			// With no area configured, the generic inner-area message is used instead of one
			// naming an area.
			if (m_area == null)
			{
				return GameString.GetString(Common_msg.PASSIVESKILL_TRIGGER_INNERAREA);
			}
			else
			{
				return string.Format(GameString.GetString(Common_msg.PASSIVESKILL_TRIGGER_INNERAREA_AREA), m_area.Value.name);
			}
		}

		/// <summary>
		/// 現在値を取得
		/// </summary>
		/// <param name="model">判定対象</param>
		/// <returns>現在数値</returns>
		public override long GetCurrentValue(BuildingModel model)
		{
			var userModel = Session.current.user;
			var areaModel = userModel.area;
			if (!areaModel.isInnerArea)
			{
				return 0;
			}
			// An unset optional area accepts any inner area.
			if (m_area == null)
			{
				return 1;
			}
			return m_area.id == areaModel.def.id ? 1 : 0;
		}

		/// <summary>
		/// 目標値を取得
		/// </summary>
		/// <returns>目標数値</returns>
		public override long GetTargetValue()
		{
			return 1;
		}
	}
}
