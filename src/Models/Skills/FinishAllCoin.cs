/*
 * Coin-finishing skill over the user's own team buildings. GetTargets keeps the unlocked,
 * available coin suppliers whose type is listed in skillParam. HasEffect only asks whether any
 * such building exists. Invoke snapshots that list once; if it is empty, Invoke alerts and
 * re-prepares the building, otherwise it charges through PriceCheck and hands the snapshot to the
 * user model.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models.Skills
{
    /// <summary>
    /// 【生成物対象】が準備完了状態から時間を完了するスキル
    /// </summary>
    [StaticSerializable, SubClass(SkillType.FINISH_ALL_COIN)]
    public partial class FinishAllCoin : BuildingActiveSkill
    {
        public class BuildingsSkillParam
        {
            [Optional, SerializableField("buildingTypes", "建物Types")]
            protected List<Def<BuildingTypeDef>.Ref> m_buildingTypes;
            /// <summary>
            /// Builds a new list on every read, and GetTargets reads it once per candidate
            /// building.
            /// </summary>
            public List<BuildingTypeDef> buildingTypes { get { return this.m_buildingTypes.Select(x => x.Value).ToList(); } }
        }
        [SerializableField("skillParam", "アクティブスキルパラメーター")]
        protected BuildingsSkillParam m_skillParam;
        public BuildingsSkillParam skillParam { get { return this.m_skillParam; } }

        IEnumerable<BuildingModel> GetTargets(UserModel user)
        {
            // ToList copies the team's buildings before filtering, but the returned query stays
            // lazy and re-filters on each enumeration.
            var buildings = user.buildings.teamBuildings[user].ToList();
            return buildings
                .Where(b => !b.IsLocked() && b.available)
                .Where(b => b.IsCoinSupplier())
                .Where(b => skillParam.buildingTypes.Contains(b.def.type));
        }

        // 発動可能か
        public override bool HasEffect(UserModel user, BuildingModel building)
        {
            var buildings = GetTargets(user);
            return buildings.Any();
        }

        // 発動
        public override void Invoke(UserModel user, BuildingModel building)
        {
            // Materialized once, so the emptiness check and the buildings passed on are the same
            // set.
            var boostBuildings = GetTargets(user).ToList();
            if (!boostBuildings.Any())
            {
                var message = this.descDef.staff.notInvokableMessages[0];
                GameUI.Instance.ShowAlertDialog(message, () => { });
                building.PrepareActiveSkill();
                return;
            }

            this.PriceCheck(user, building, () =>
            {
                user.GetFinishAllCoinSkill(building, boostBuildings);
            },
            building.PrepareActiveSkill);
        }
    }
}
