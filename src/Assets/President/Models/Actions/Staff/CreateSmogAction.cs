/*
 * Starts the smog ability through StartAbilitySkillAction, reading its duration from the smog
 * skill's parameters, and then notifies the buildings the source building supports.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
	/// <summary>
	/// スモッグアクションクラス
	/// </summary>
	[PresidentAction(ActionType.BuildingSkill_createSmog)]
	[MultiPlayAction(false)]		// マルチでは発生しない。複数端末は遅延があるのでマス目が一致しない可能性がある為対象外とする
	public class CreateSmogAction : StartAbilitySkillAction<SmogAbilityModel>
	{
		public CreateSmogAction()
		: base()
		{

		}

		//スモッグ効果時間取得 スモッグのスキルを取得するだけ
		public CreateSmogAction(BuildingModel building)
		:base(building)
		{
		}
		
		protected override ScalableTimeSpan GetTimeLimit(BuildingActiveSkill ss)
		{
			return ((CreateSmogActiveSkill)ss).skillParam.time;
		}
		
		// アクション実行処理
		public override bool ExecuteImpl(UserModel user)
		{
			//アクション実行
			if (!base.ExecuteImpl(user)) {
				return false;
			}
			var owner = GetValue(user.buildings);
			if (owner != null)
			{
				// Each supporting building gets a NONE event once the ability has started. A
				// missing owner skips this step but the method still returns true.
				foreach (var child in owner.supportings)
				{
				    child.Emit(BuildingModel.EventType.NONE);
				}
			}
			return true;
		}
	}
}
