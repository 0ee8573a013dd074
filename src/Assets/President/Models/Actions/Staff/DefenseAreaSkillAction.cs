/*
 * Starts the defense-area ability on a staff building through
 * StartAbilitySkillAction<DefenceAreaAbilityModel>, taking its duration from the building's
 * DefenseAreaActiveSkill parameters.
 */
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
	/// <summary>
	/// 建築範囲減少警備スキル
	/// </summary>
	[MultiPlayAction(false)]	// マルチでは発生しない。建設範囲はマスの色分けにて表示しているが端末により遅延があり拡大般の表示がずれる。よって警備のマルチ対応は行わない
	[PresidentAction(ActionType.BuildingSkill_defenseArea)]
	public class DefenseAreaSkillAction : StartAbilitySkillAction<DefenceAreaAbilityModel>
	{
		public DefenseAreaSkillAction()
			: base()
		{
			
		}
		
		//建築範囲減少効果時間取得 警備のスキルを取得するだけ
		public DefenseAreaSkillAction(BuildingModel building)
			:base(building)
		{
		}
		
		protected override ScalableTimeSpan GetTimeLimit(BuildingActiveSkill ss)
		{
			// If the building's active skill is of any other type, this cast throws
			// InvalidCastException.
			var timeSkill = (DefenseAreaActiveSkill)ss;
			return timeSkill.skillParam.time;
		}
	}
}
