/*
 * Credits the user with items a building produces, in proportion to the hp an attacker's hit
 * removes. PrepareImpl reads the building's generated item and computes the count. ExecuteImpl
 * adds that count to the user's items and emits an ATTACK event on the attacker.
 */
using System;
using President.Models.Defs;

namespace President.Models {
    /// <summary>
    /// 
    /// </summary>
    [PresidentAction(ActionType.Attacker_collectItem, "自動生産アイテムを回収")]
    public class AttackerCollectItemAction : AttackerAction {
        /// <summary>
        /// 精製アイテム
        /// </summary>
        [SerializableField("itemId")] protected Def<ItemDef>.Ref m_item;

        /// <summary>
        /// 精製個数
        /// </summary>
        [SerializableField("count")] protected int m_count;

        /// <summary>
        /// 回収時間
        /// </summary>
        [SerializableField("collectedAt")] protected DateTime m_collectedAt;

        /// <summary>
        /// ダメージ
        /// </summary>
        int m_damage;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerCollectItemAction() {}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerCollectItemAction(AttackerModel attacker, BuildingModel building, DateTime collectedAt, int damage) : base(attacker, building) {
            
            m_collectedAt = collectedAt;
            // The damage has no SerializableField attribute and only feeds the count in
            // PrepareImpl.
            m_damage = damage;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool PrepareImpl(UserModel user) {
            var building = GetValue(user.buildings);

            if (building != null) {
                // 生産物情報
                var produce = building.GetGenerateItem();
                m_item = produce.item.Reference;
                var maxCount = produce.count;
                
                // アイテムの数の回収倍率
                var hp2Collectables = (int)(maxCount * (double)building.hp / building.buildingParam.hp);
                
                var damageHp = Math.Max(building.hp - (double) m_damage, 0d);
                var hp1Collectables = (int) (maxCount * damageHp / building.buildingParam.hp);
                // The result is clamped at zero, and a zero count makes ExecuteImpl do nothing.
                m_count      = Mathi.Max(hp2Collectables - hp1Collectables, 0);
            }

            return true;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool ExecuteImpl(UserModel user) {
            if (m_count > 0) {
                var attacker = m_attacker.GetValue(user.session.attackers);
                var building = GetValue(user.buildings);

                if (attacker == null || building == null) {
                    return false;
                }

                // Unlike the coin action, the gain reaches the user here in ExecuteImpl, after
                // both the attacker and the building are confirmed to exist.
                user.items.TryAdd(m_item.Value, (uint) m_count);
                user.SetDirty(false, false);

                // The attack event is emitted only when items were collected.
                attacker.Emit(new AttackerModel.Event(AttackerModel.EventType.ATTACK, attacker, building));
            }

            return true;
        }
    }

    internal static class AttackerCollectItemActionExtensions {
        public static AttackerCollectItemAction AttackerCollectItem(this IHasUserExecutor user, AttackerModel attacker,
            BuildingModel building, DateTime collectedAt, int damage) {
            var executer = new AttackerCollectItemAction(attacker, building, collectedAt, damage);
            return user.Execute(executer);
        }
    }
}
