/*
 * Building-targeted active skill. When GetTargetBuildingList yields targets, Invoke charges
 * through PriceCheck and applies the user's cooldown boost to the building. Otherwise it shows the
 * staff's first not-invokable message and re-prepares the building.
 */
using UnityEngine;
using System.Linq;
using President.Models.Defs;
using consts = President.Models.Defs.SkillInvokeSceneType;

namespace President.Models.Skills
{
    /// <summary>
    /// 【建物指定】が準備完了状態から時間を完了するスキル
    /// </summary>
    [StaticSerializable, SubClass(SkillType.BOOST_ACTIVE_SKILL_COOL_TIME)]
    public partial class BoostActiveSkillCoolTimeFull : BoostActiveSkillCoolTime
    {
        public class BuildingsSkillParam
        {

        }
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        public BuildingsSkillParam skillParam { get { return this.m_skillParam; } }

        protected override string GetDescription()
        {
            // With no format arguments, only doubled braces are unescaped, so a {0} placeholder in
            // the description would throw.
            return string.Format(this.descDef.description);
        }

        // 発動可能か
        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            // Targets are checked first, so the base check runs only when at least one target
            // exists.
            return this.GetTargetBuildingList(user, building).Any() && base.HasEffect(user, building);
        }

        // 発動
        public override void Invoke(UserModel user, BuildingModel building)
        {
            var targets = this.GetTargetBuildingList(user, building);
            if (targets.Any())
            {
                // The boost lambda runs inside PriceCheck, and PrepareActiveSkill is handed to it
                // as the other callback.
                this.PriceCheck(user, building, () =>
                {
                    user.GetBoostActiveSkillCoolTimeActiveSkill(building);
                },
                building.PrepareActiveSkill);
            }
            else
            {
                var message = this.descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
            }
        }
    }
}
