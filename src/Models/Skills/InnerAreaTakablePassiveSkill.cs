/*
 * Decides whether an inner-area move may go to a given area, using the parameter value as the only
 * allowed area id, with zero meaning no restriction.
 */
using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// エリア内移動で移動できるかどうかを制御する。
	/// </summary>
	[SubClass(PassiveSkillType.INNER_AREA_TAKABLE)]
	[StaticSerializable]
	public class InnerAreaTakablePassiveSkill : BuildingPassiveSkill
	{
		/// <summary>
		/// パッシブスキルのパラメータ。
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected BuildingPassiveSkill.SkillParam m_skillParam = null;

		/// <summary>
		/// パッシブスキルパラメータのアクセサ。
		/// </summary>
		public override SkillParam skillParam
		{
			get { return m_skillParam; }
		}

		/// <summary>
		/// 移動できるかどうかを返す。
		/// </summary>
		/// <param name="area"></param>
		/// <returns></returns>
		public bool Takable(AreaModel area)
		{
			// Example: value 0 allows every area; value 3 allows only the area whose def id is 3,
			// and 3.9 also means 3 after the truncating cast.
			if ((int)skillParam.value == 0) return true;

			return (area.def.id == (int)skillParam.value);
		}
	}
}
