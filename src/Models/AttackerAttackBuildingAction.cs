/*
 * Builds and applies one attacker hit on a list of buildings. The constructor fixes the damage
 * once and records references to the targets. PrepareImpl locks the targets and the attacker.
 * ExecuteImpl resolves them again from the current session and damages each building in turn. Coin
 * collection, ability invocation and building breakdown run only for local actions, while events
 * are emitted on both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.Models {
    /// <summary>
    ///     アタッカーが建物をダメージアクション
    /// </summary>
    [PresidentAction(ActionType.Attacker_attack, "アタッカーが建物にダメージを与える")]
    [MultiPlayAction(false)]
    public class AttackerAttackBuildingAction : SingleTargetAction<AttackerModel> {
        /// <summary>
        ///     ダメージ
        /// </summary>
        [SerializableField("damage", "ダメージ")] protected int m_damage;

        /// <summary>
        ///     クリティカルかどうか
        /// </summary>
        [SerializableField("critical", "クリティカル")] protected bool m_isCritical;

        /// <summary>
        ///     攻撃対象建物
        /// </summary>
        [SerializableField("buildingIds", "ダメージを与える建物一覧")] protected List<CollectionManager<BuildingModel>.Ref> m_buildings;

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerAttackBuildingAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerAttackBuildingAction(AttackerModel attacker, IEnumerable<BuildingModel> buildings) : base(attacker) {
            // Only the first building decides the bonus and receives the broken-building
            // extension; any others take the same damage.
            var buildingModel = buildings.FirstOrDefault();

            // Bonuses add to a base ratio of 1. For example, a low-power bonus of 0.5 plus a
            // low-water bonus of 0.25 gives a ratio of 1.75.
            var damageRatio = 1.0f;
            if (buildingModel != null) {
                if (buildingModel.RequireElectricity() && !buildingModel.powerSupplied) {
                    damageRatio += ConstantsDef.Instance.additionalDamageForLowPowerBuilding;
                    m_isCritical = true;
                }
                if (buildingModel.RequireWater() && !buildingModel.waterSupplied) {
                    damageRatio += ConstantsDef.Instance.additionalDamageForLowWaterBuilding;
                    m_isCritical = true;
                }
                // 破壊アクションの拡張子を認識 => サーバー渡し
                buildingModel.lastAttackerExt = attacker.def.buildingBrokenExt;
                Debug.Log("Building ext for " + buildingModel.defId + " set to " + attacker.def.buildingBrokenExt);
            }

            // The cast truncates, so attackDamage 33 at ratio 1.5 gives 49.5, stored as 49.
            m_damage = (int) (attacker.levelDef.attackDamage * damageRatio);
            m_buildings = buildings.References().ToList();
        }

        /// <summary>
        ///     実行
        /// </summary>
        public override bool PrepareImpl(UserModel context) {
            // The attacker is locked as well as the targets, because ExecuteImpl changes it too.
            Lock(m_buildings.Values(currentSession.buildings));
            Lock(GetValue(currentSession.attackers));
            return true;
        }

        /// <summary>
        ///     実行
        /// </summary>
        public override bool ExecuteImpl(UserModel context) {
            var finishFlag = false;

            var attacker = GetValue(currentSession.attackers);
            var buildings = m_buildings.Values(currentSession.buildings).ToList();

            if (attacker == null) return false;

            attacker.lastAttackAt = TimeProvider.time;

            foreach (var building in buildings) {
                // Buildings already at zero hp are skipped, so a target broken earlier takes no
                // further damage or events.
                if (building.hp <= 0) continue;

                // Collect abilities fire on every hit of a matching building, with the building
                // collection's dispatch held back. Other hits emit the attack event instead,
                // marked critical when the constructor found a supply shortage.
                if (attacker.levelDef.ability.IsCollectAbility() && attacker.levelDef.ability.IsInvokableBuilding(building)) {
                    using (currentSession.buildings.DontDispatch()) {
                        if (!isRemoteAction) {
                            attacker.levelDef.ability.Invoke(context, attacker, building, m_damage);
                        }
                    }
                }
                else {
                    // スキル以外のアタック時に限り、アタック状態の変更
                    attacker.Emit(new AttackerModel.Event(m_isCritical ? AttackerModel.EventType.ATTACK_CRITICAL : AttackerModel.EventType.ATTACK, attacker, building));
                }

                //コイン生産施設へのアタックの際にコインを集める演出
                if (building.CanProduceCoinByAttack() && !isRemoteAction) {
                    // This is called before AddDamage and is passed the same damage, which
                    // AttackerCollectCoinAction measures against the building's hp.
                    context.AttackerCollectCoin(attacker, building, m_damage);
                }


                using (currentSession.buildings.Modify(building)) {
                    building.AddDamage(m_damage);
                }
                building.Emit(BuildingModel.EventType.ATTACKER_DAMAGE, null);
                // The UI view model is marked dirty only outside multiplayer sessions.
                if (!Session.current.isMulti) {
                    GameUI.Instance.viewModel.SetDirty();
                }

                //建物を破壊
                if (building.hp <= 0) {
                    // Only the local side invokes non-collect abilities and breaks the building
                    // down, and finishFlag records that this happened. The break events below are
                    // emitted on both sides.
                    if (!isRemoteAction) {
                        finishFlag = true;
                        using (currentSession.buildings.DontDispatch()) {
                            if (!attacker.levelDef.ability.IsCollectAbility() && attacker.levelDef.ability.IsInvokableBuilding(building)) {
                                attacker.levelDef.ability.Invoke(context, attacker, building, m_damage);
                            }
                            context.BreakdownBuilding(building);
                        }
                    }
                    building.Emit(BuildingModel.EventType.ATTACKER_BREAK, null);
                    currentSession.attackers.Emit(Attackers.EventType.BREAK_BUILDING, null);
                }
            }

            // Resources and passive skills are recalculated once after the loop, and only when
            // this client broke a building.
            if (finishFlag) {
                context.buildings.UpdateResources(BuildingModel.EventType.ATTACKER_BREAK);
                context.buildings.UpdateAvailablePassiveSkill();
            }

            currentSession.SetDirty();
            return true;
        }
    }

    public static class AttackerAttackBuildingActionExtensions {
        public static AttackerAttackBuildingAction AttackBuilding(this UserModel user, AttackerModel attacker, IEnumerable<BuildingModel> buildings) {
            return user.Execute(new AttackerAttackBuildingAction(attacker, buildings));
        }
    }
}
