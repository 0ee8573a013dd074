/*
 * Casino passive skill that, when invoked on a building, makes the Main singleton's current state
 * enter BetMultiSelectState, passing the building to Setup.
 */
using President.App;
using President.App.MainStates;

namespace President.Models.Skills {
	/// <summary>
	/// カジノPVPに参加できるようにする
	/// </summary>
	[SubClass(PassiveSkillType.CASINO_BET_PVP)]
	[StaticSerializable]
	public class CasinoBetPvpPassiveSkill : CasinoPassiveSkill {
		/// <summary>
		/// 発動
		/// </summary>
		/// <param name="building"></param>
		public override void Invoke(BuildingModel building) {
			//ステートを遷移させる
			SingletonBehaviour<Main>.Instance.GetCurrentState<Main>().Enter<BetMultiSelectState>(s => s.Setup(building));
		}

		/// <summary>
		/// Supplies the label shown for this skill's participate choice.
		/// </summary>
		public override string GetParticipateText() {
			return "参加する";
		}
	}
}
