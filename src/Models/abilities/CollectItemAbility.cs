/*
 * Attacker ability that collects a building's generated item. It applies only to buildings that
 * generate items, hands the collection and the damage dealt to the user model, and plays the item
 * and tap effects on the building's grid object.
 */
namespace President.Models.abilities
{
    using System;
    using President.Grid;
    using President.Models.Defs;
    using UnityEngine;

    /// <summary>
    /// アイテム回収アビリティ（ダメージ値を決める応じて獲得アイテムの数が変わる）
    /// </summary>
    [SubClassAttribute(AbilityType.COLLECT_ITEM)]
    public class CollectItemAbility : AttackerAbility
    {
        /// <summary>
        /// パラメーター
        /// </summary>
        [SerializableField("param", "パラメーター"), TemporaryOptional]
        protected AbilityParam m_param = new AbilityParam();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public CollectItemAbility()
        {
        }

        /// <summary>
        /// パラメーター
        /// </summary>
        public AbilityParam param { get { return m_param; } }

        /// <summary>
        /// 何かの理由でアビリティ発動のタイミングで判定が取りたい時に使用する
        /// </summary>
        /// <param name="user">ユーザー情報</param>
        /// <param name="attacker">アタッカー情報</param>
        /// <param name="building">建物情報</param>
        /// <param name="damage">ダメージ</param>
        /// <returns>アクション</returns>
        public override PresidentAction Invoke(UserModel user, AttackerModel attacker, BuildingModel building, int damage)
        {
            // The attacker, building, damage and the current time from TimeProvider are passed on,
            // and the action the user model builds is returned to the caller.
            return user.AttackerCollectItem(attacker, building, TimeProvider.time, damage);
        }

        /// <summary>
        /// アビリティ発動時のエフェクトを表示する
        /// </summary>
        /// <param name="building">エフェクトを表示する対象</param>
        public override void ShowAttackEffect(BuildingModel building)
        {
            var b = GridFacade.Instance.Retrieve(building);
            var rewardEffectCon = b.GetComponent<RewardEffectController>();
            var generateItem = building.GetGenerateItem();
            // The item effect needs both the controller on the grid object and a generated item;
            // if either is missing, only the tap effect plays.
            if (rewardEffectCon != null && generateItem != null)
            {
                rewardEffectCon.ShotItemEffect(generateItem.item, 0, false);
            }
            // The tap effect plays in every case, whether or not the item effect ran.
            b.StartTapEffect();
        }

        /// <summary>
        /// 指定した建物をこのアビリティの対象とすることができるか
        /// </summary>
        /// <param name="building">建物情報</param>
        /// <returns>条件を満たしているかどうか</returns>
        public override bool IsInvokableBuilding(BuildingModel building)
        {
            // Any building that generates items qualifies; all others are refused.
            if (building.isGenerateItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// コレクション系スキルのアビリティ判別用
        /// </summary>
        /// <returns>true:コレクション系スキルのアビリティ</returns>
        public override bool IsCollectAbility()
        {
            // Callers that check IsCollectAbility treat this ability as a collection ability.
            return true;
        }

        /// <summary>
        /// パラメーター
        /// </summary>
        public class AbilityParam
        {
            /// <summary>
            /// コンストラクター
            /// </summary>
            public AbilityParam()
            {
            }
        }
    }
}
