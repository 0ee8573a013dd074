using UnityEngine;
using President.Models.Defs;
using President;
using President.Models;

namespace President.Models.Skills
{
	/// <summary>
	/// エリアのエネルギーパッシブを表現するスキルクラス。
	/// </summary>
	[SubClass(PassiveSkillType.INNER_AREA_ENERGY)]
	[StaticSerializable]
	public class InnerAreaEnergyPassiveSkill : BuildingPassiveSkill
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
		/// 現在の水量を取得する。
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public int GetWater(BuildingModel model)
		{
			// Both getters ignore model and read the current user's area. Every building with this
			// skill reports the same water and electricity values.
			return Session.current.user.area.water;
		}

		/// <summary>
		/// 現在の電力値を取得する。
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public int GetElectricity(BuildingModel model)
		{
			return Session.current.user.area.electricity;
		}
	}
}
