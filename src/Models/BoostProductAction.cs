/*
 * Boosts a building's running product with gold. The constructor measures the time elapsed since
 * the product started, scaled by the building's production speed, and subtracts it from the first
 * item's time to get what remains. It prices that remainder and computes a start time moved back
 * by it. Payment happens in preparation for manageable users, and execution passes the new time to
 * the building's product boost for the user matching self.
 */
using UnityEngine;
using System;
using President.Models.Defs;

namespace President.Models {
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.Product_boostWithGold)]
    public class BoostProductAction : BuildingAction {
        
        /// <summary>ゴールド</summary>
        [SerializableField("gold")]
        protected int gold;

        /// <summary>支払い金</summary>
        [SerializableField("payPrice")]
        public PriceModel payPrice;

        /// <summary>更新前の収集日時</summary>
        [SerializableField("collectedAt")]
        protected DateTime collectedAt;

        public BoostProductAction() {
        }

        /// <summary>ブースト実行</summary>
        public BoostProductAction(BuildingModel building)
            : base(building) {
            // 終了時から遡って引く
            var time = building.productItem.GetStartedAt(building);  // 生産開始時刻
            // Example: a start 10 min ago at a speed of 1.5 counts as 15 min elapsed. With a 20
            // min item, 5 min remain, and 5 min of boost is charged.
            var elapsed = (TimeProvider.time - time).Mul(building.speedForProduce); // 効果時間を加味した経過時間
            var left = building.productItem.GetItem(0).time - elapsed;    // スキル効果時間を加味した残り時間
            payPrice = PriceModel.TimeBoostGold(left);
            gold = (int)payPrice.gold;
            // Unlike the coin and item boosts, this backdates from the product's start time, not
            // from the building's collectedAt.
            collectedAt = time.Add(-left);  // 生産開始時刻更新
        }

        protected override bool DontManipulateVersionInTeam() {
            return true; // チームプレイ（救助）時に自分の生産物の情報を更新して「ブーストしちゃうかもだけど大丈夫？」ってやめたほうがいい…
        }

        /// <summary>実行処理</summary>
        public override bool PrepareImpl(UserModel context) {
            // 代理管理対象なら支払い可能判定
            if (IsManageable(context)) {
                context.Pay(payPrice);
            }
            return base.PrepareImpl(context);
        }

        /// <summary>実行処理</summary>
        public override bool ExecuteImpl(UserModel user) {
            if (user.id == self.id) {
                BuildingModel building = GetValue(user.buildings);
                building.BoostProduct(user, collectedAt);
                self.SetDirty(false);
            }
            return true;
        }

    }

    static class BoostProductActionExtensions {

        /// <summary>建物をブーストする</summary>
        public static BoostProductAction BoostProduct(this IHasUserExecutor user, BuildingModel model) {
            var action = new BoostProductAction(model);
            return user.Execute(action);
        }
    }
}
