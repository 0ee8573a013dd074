/*
 * Stands for an unset passive skill: skillParam is always null, so callers reading it get null,
 * and description returns a fixed message looked up through GameString.
 */
using President.Models.Defs;

namespace President.Models.Skills
{
	// <summary>
	// パッシブスキル
	// 未設定のスキル
	// </summary>
	[SubClass (PassiveSkillType.NONE)]
	public class NonePassiveSkill : BuildingPassiveSkill,IHasDescriptionAttribute
	{
		public override BuildingPassiveSkill.SkillParam	skillParam{ get { return null; } }
		#region IHasDescription implementation
		public string description {
			get {
				return GameString.GetString (Message.Common_msg.VERSION_ERROR_ACTIVE_SKILL);
			}
		}
		#endregion

	}
}
