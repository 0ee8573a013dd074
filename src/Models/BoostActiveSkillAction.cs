/*
 * Builds a gold-paid action that shortens a building's active skill cooldown. The gold is priced
 * once, from the cooldown still remaining, when the action is created. It is charged in
 * preparation, and the boost itself is applied to the user's copy of the building at execution.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models {
    
    [PresidentAction(ActionType.Building_boostSkillCoolTimeWithGold)]
    [MultiPlayAction(true)]
    public class BoostActiveSkillAction : BuildingAction {

        /// <summary>ゴールド</summary>
        [SerializableField("gold")]
        protected int gold;

        public BoostActiveSkillAction() {
        }

        /// <summary>ブースト実行</summary>
        public BoostActiveSkillAction(BuildingModel building)
            : base(building) {
            // The price comes from the cooldown time remaining at construction, so the charge is
            // fixed and serialized rather than recomputed when the action executes.
            var price = PriceModel.TimeBoostGold(building.activeSkillRemainings);
            gold = (int)price.gold;
        }

        /// <summary>実行処理</summary>
        public override bool PrepareImpl(UserModel context) {
            // 代理管理対象なら支払い可能判定
            if (IsManageable(context)) {
                // Only the gold part of the price is set, with coin left at zero.
                var price = new PriceModel(0, gold);
                context.Pay(price);
            }
            return base.PrepareImpl(context);
        }

        /// <summary>実行処理</summary>
        public override bool ExecuteImpl(UserModel user) {
            BuildingModel building = GetValue(user.buildings);
            building.BoostActiveSkill();
            self.SetDirty(false);
            return true;
        }
    }

    static class BoostActiveSkillActionExtensions {

        /// <summary>建物をブーストする</summary>
        public static BoostActiveSkillAction BoostActiveSkill(this IHasUserExecutor user, BuildingModel model) {
            var action = new BoostActiveSkillAction(model);
            return user.Execute(action);
        }
    }
}
