/*
 * Gives the user coins for a hit on a building, in proportion to the hp the hit removes. The
 * amount is computed and added to the user's coin in PrepareImpl. ExecuteImpl only checks that the
 * attacker and building still exist, then plays the coin and tap effects on the building's grid
 * controller.
 */
using System;
using President.Grid;
using President.Models.Defs;
using UnityEngine;

namespace President.Models {
    /// <summary>
    /// </summary>
    [PresidentAction(ActionType.Attacker_collectCoin, "コインを回収")]
    [MultiPlayAction(false)]
    public class AttackerCollectCoinAction : AttackerAction {
        /// <summary>
        /// 回収額
        /// </summary>
        [SerializableField("collectedCoin")] protected int m_collectedCoin;

        /// <summary>
        /// ダメージ
        /// </summary>
        int m_damage;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerCollectCoinAction() {}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerCollectCoinAction(AttackerModel attacker, BuildingModel building, int damage) : base(attacker, building) {
            
            // The damage has no SerializableField attribute, unlike the collected amount, and only
            // PrepareImpl reads it.
            m_damage = damage;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool PrepareImpl(UserModel user) {
            var building = GetValue(user.buildings);

            if (building != null) {
                var max = building.GetCollectableCoinsByAttack();
                // The coins still collectable are the share of max that matches the remaining hp
                // fraction; the gain is that share before the hit minus the share after it.
                // Example: max 100, hp 80 of 100 and damage 30 give 80 minus 50, so 30 coins. Hp
                // after the hit is clamped at zero, so hp 10 with damage 30 gives 10 coins.
                var hp2Collectables = (int)(max * (double)building.hp / building.buildingParam.hp);

                var damagedHp  = Math.Max(building.hp - (double) m_damage ,0d);
                var hp1Collectables =
                    (int) (max * damagedHp /
                           building.buildingParam.hp);
                
                // コイン回収
                m_collectedCoin = Mathi.Max(hp2Collectables - hp1Collectables, 0);
                user.coin += m_collectedCoin;
            }

            return true;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool ExecuteImpl(UserModel user) {
            // When the hit yielded no coins, no effect plays and nothing else happens.
            if (m_collectedCoin > 0) {
                var attacker = m_attacker.GetValue(user.session.attackers);
                var building = GetValue(user.buildings);

                if (attacker == null || building == null) {
                    return false;
                }

                user.SetDirty(false, false);

                var controller = SingletonBehaviour<GridFacade>.Instance.Retrieve(building);
                var rewardCtr  = controller.GetComponent<RewardEffectController>();

                // 自分のマスではないなら
                if (rewardCtr && !controller.buildingModel.user.IsSameTeam(Session.current.user)) {
                    // The coin effect plays only when the building's owner is not on the current
                    // session user's team.
                    rewardCtr.ShotCoinEffect(true, 1, true);
                }
                controller.StartTapEffect();
            }

            return true;
        }
    }

    internal static class AttackerCollectActionExtensions {
        public static AttackerCollectCoinAction AttackerCollectCoin(this IHasUserExecutor user, AttackerModel attacker,
            BuildingModel model, int damage) {
            var executer = new AttackerCollectCoinAction(attacker, model, damage);
            return user.Execute(executer);
        }
    }
}
