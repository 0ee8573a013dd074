/*
 * Prices and performs a gold boost that finishes a building's coin timer early. The constructor
 * works out how much of the increase time remains, prices that remainder in gold, and shifts the
 * collection timestamp back by it. Execution applies that timestamp only for the user whose id
 * matches self.
 */
using President.Models.Defs;
using System;
using UnityEngine;

namespace President.Models {
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.Building_boostCoinWithGold)]
    public class BoostCoinAction : BuildingAction {
        [SerializableField("gold")]
        protected int gold;
        [SerializableField("collectedAt")]
        protected DateTime collectedAt;

        public BoostCoinAction() {
        }

        public BoostCoinAction(BuildingModel building) : base(building) {
            // Example: with an increaseTime of 10 min and a collection 4 min ago, 6 min are left,
            // so the price covers 6 min and collectedAt moves 6 min earlier.
            var passed = TimeProvider.time - building.collectedAt;
            var left = building.increaseTime - passed;
            var price = PriceModel.TimeBoostGold(left);
            gold = (int)price.gold;
            collectedAt = building.collectedAt.Add(-left);
        }

        protected override bool DontManipulateVersionInTeam() {
            return true; // チームプレイ（救助）時に自分のコイン情報を更新して「ブーストしちゃうかもだけど大丈夫？」ってやめたほうがいい…
        }

        public override bool PrepareImpl(UserModel context) {
            if (IsManageable(context)) {
                var price = new PriceModel(0, gold);
                context.Pay(price);
            }
            return base.PrepareImpl(context);
        }
        public override bool ExecuteImpl(UserModel user) {
            if (user.id == self.id) {
                BuildingModel building = GetValue(user.buildings);
                building.BoostCoin(collectedAt);
                self.SetDirty(false);
            }
            return true;
        }
    }

    static class BoostCoinActionExtensions {

        public static BoostCoinAction BoostCoin(this IHasUserExecutor user, BuildingModel model) {
            var action = new BoostCoinAction(model);
            return user.Execute(action);
        }
    }
}
