using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills {
	/// <summary>
	/// カジノのパッシブスキル
	/// </summary>
	public abstract class CasinoPassiveSkill : BuildingPassiveSkill {

		/// <summary>
		/// 発動
		/// </summary>
		/// <param name="building"></param>
		public abstract void Invoke(BuildingModel building);

		/// <summary>
		/// 参加選択肢のテキストを取得
		/// </summary>
		/// <returns></returns>
		public abstract string GetParticipateText();

		/// <summary>
		/// パッシブスキルは特に使わないのでダミーの値を渡す
		/// </summary>
		public override SkillParam skillParam { get { return new SkillParam(); } }
	}
}
