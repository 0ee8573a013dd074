/*
 * Lets a user pay gold to finish a building's item generation at once. At construction it takes
 * the generated item's production time minus the time already elapsed, prices that remainder, and
 * keeps both the full price for payment and a backdated collection time. Preparation pays the
 * stored price when the user is manageable. Execution hands the backdated time to the building's
 * item boost, only for the user matching self.
 */
using UnityEngine;
using System;
using President.Models.Defs;
using President;

namespace President.Models {
    [PresidentAction(ActionType.Building_boostCollectItemWithGold)]
    [MultiPlayAction(true)]
    public class BoostCollectItemAction : BuildingAction {
        
        /// <summary>ゴールド</summary>
        [SerializableField("gold")]
        protected int gold;

        /// <summary>支払い金</summary>
        [SerializableField("payPrice")]
        public PriceModel payPrice;

        /// <summary>更新前の収集日時</summary>
        [SerializableField("collectedAt")]
        protected DateTime collectedAt;

        public BoostCollectItemAction() {
        }


        /// <summary>ブースト実行</summary>
        public BoostCollectItemAction(BuildingModel building)
            : base(building) {
            var elapsed = building.timeElapsedForProduce;
            var left = building.GetGenerateItem().time - elapsed;
            payPrice = PriceModel.TimeBoostGold(left);
            gold = (int)payPrice.gold;
            // Moves the collection time back by the remaining time plus one extra second. For
            // example, 30 s left moves it 31 s earlier, leaving one second beyond the remainder.
            collectedAt = building.collectedAt.Add(-left.Add(TimeSpan.FromSeconds(1)));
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
                building.BoostItem(user, collectedAt);
                self.SetDirty(false);
            }
            return true;
        }

    }

    static class BoostCollectItemActionExtensions {

        /// <summary>建物をブーストする</summary>
        public static BoostCollectItemAction BoostCollectItem(this IHasUserExecutor user, BuildingModel model) {
            var action = new BoostCollectItemAction(model);
            return user.Execute(action);
        }
    }
}
