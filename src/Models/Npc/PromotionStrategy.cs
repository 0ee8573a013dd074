/*
 * Spends coins on building growth, returning at most one action per call. It first looks for a
 * building with an existing, executable and affordable promotion and starts it. Failing that, it
 * starts a level-up for the first rank-up-able building whose next level is affordable. Buildings
 * already promoting and protected ones are skipped. The weight is always 1.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Npc
{
    [SubClass(StrategyType.PROMOTION)]
    public class PromotionStrategy : Strategy
    {
        public PromotionStrategy()
        {
        }

        public override float GetWeight()
        {
            return 1;
        }

        public override Strategy.NpcAction TakeImpl()
        {
            // 進化する
            foreach (var building in ProtectFromNpc(buildings.promotableBuildings[context.user])) {
                if (building.isPromoting) continue;

                if (building.promotionContext != null && building.promotionContext.executable && context.user.IsPayable(building.promotionContext.promotion)) {
                    var ctx = building.promotionContext;
                    return new Strategy.NpcAction("Promote", () => 
                        user.PromoteStart(ctx.promotion.price, ctx),
                        1f
                    );
                }
            }

            // ランクアップ
            foreach (var building in ProtectFromNpc(buildings.rankUpableBuildings[context.user])) {
                // Head buildings are never ranked up by this strategy.
                if (building.IsHead() || building.isPromoting) continue;
                var next = building.buildingParam.GetNext();
                if (next != null && context.user.IsPayable(next.levelUpPrice)) {
                    // The building and its price are captured into locals so the deferred action
                    // uses the values found in this iteration.
                    var bld = building;
                    var price = next.levelUpPrice;
                    return new Strategy.NpcAction("rankup", () => 
                        user.LevelUpStart(price, bld),
                        1f
                    );
                }
            }

            return Strategy.Nothing;
        }
    }
}
