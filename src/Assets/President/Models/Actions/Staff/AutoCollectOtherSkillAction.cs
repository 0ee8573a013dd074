/*
 * Starts the auto-collect-other ability on a staff building.
 * StartAbilitySkillAction<AutoCollectOtherBuildingAbilityModel> does the starting, and this class
 * only supplies how long the ability lasts.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
	/// <summary>
	/// 他建物を回収支配人スキル
	/// </summary>
	[PresidentAction(ActionType.BuildingSkill_autoCollectOther)]
	[MultiPlayAction(false)]	// マルチでは発生しない。複数端末間ではユーザの回収タイミングが一致せず同じ量のコインが得られない可能性があるのでマルチ対象外
	public class AutoCollectOtherSkillAction : StartAbilitySkillAction<AutoCollectOtherBuildingAbilityModel>
	{
		public AutoCollectOtherSkillAction()
			: base()
		{
		
		}
		
		//無人支配人効果時間取得 支配人のスキルを取得するだけ
		public AutoCollectOtherSkillAction(BuildingModel building)
			:base(building)
		{
		}
		
		//それぞれの時間設定を呼び出す
		protected override ScalableTimeSpan GetTimeLimit(BuildingActiveSkill ss)
		{
			// If the building's active skill is of any other type, this cast throws
			// InvalidCastException.
			var timeSkill = (AutoCollectOtherActiveSkill)ss;
			return timeSkill.skillParam.time;
		}		
	}
}
