/*
 * Partial version of the cooldown boost skill. When targets exist, PriceCheck wraps
 * user.GetBoostActiveSkillCoolTimePartialActiveSkill for the building. When none exist, the first
 * not-invokable message is shown and the building is re-prepared.
 */
using System;
using UnityEngine;
using System.Linq;
using President.Models.Defs;
using consts = President.Models.Defs.SkillInvokeSceneType;

namespace President.Models.Skills
{
    /// <summary>
    /// 【建物指定】が準備完了状態から時間を部分的に進めるスキル
    /// </summary>
    [StaticSerializable, SubClass(SkillType.BOOST_ACTIVE_SKILL_COOL_TIME_PARTIAL)]
    public partial class BoostActiveSkillCoolTimePartial : BoostActiveSkillCoolTime
    {
        public class BuildingsSkillParam
        {
            [SerializableField("time", "時短割合")]
            protected TimeSpan m_time;
            public TimeSpan time { get { return this.m_time; } }
        }
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        public BuildingsSkillParam skillParam { get { return this.m_skillParam; } }

        // 発動
        public override void Invoke(UserModel user, BuildingModel building)
        {
            var targets = this.GetTargetBuildingList(user, building);
            if (targets.Any())
            {
                this.PriceCheck(user, building, () =>
                {
                    user.GetBoostActiveSkillCoolTimePartialActiveSkill(building);
                },
                building.PrepareActiveSkill);
            }
            else
            {
                // Index 0 means the staff definition must hold at least one not-invokable message.
                var message = this.descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
            }
        }
    }
}
