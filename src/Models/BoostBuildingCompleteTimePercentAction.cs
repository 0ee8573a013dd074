/*
 * Rate-based version of the completion-time boost, which cuts a percentage of each target's
 * remaining time instead of a fixed span. The base constructor runs first and fills the lists only
 * for the fixed-time skill types. This constructor then overwrites them for the percentage skill
 * types. For any other skill it returns and keeps whatever the base produced. ExecuteImpl is
 * inherited unchanged, so only the way the stored start times are computed differs.
 */
namespace President.Models
{
    using System;
    using UnityEngine;

    using MessagePack;

    using Grid;
    using President.Models.Skills;

    using System.Linq;

    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_boostBuildingCompleteTimeByRate)]
    public class BoostBuildingCompleteTimePercentAction : BoostBuildingCompleteTimeAction
    {
        public BoostBuildingCompleteTimePercentAction() : base()
        {
        }

        public BoostBuildingCompleteTimePercentAction(BuildingModel building, BoostBuildingCompleteTimeAction.TargetType type) : base(building, type)
        {
            var user = this.currentSession.user;

            // Rate is a whole-number percentage. The scaling below divides by 100.
            int rate = 0;
            if (building.activeSkill is BoostBuildingCompleteTimeSKillPercent)
            {
                rate = (building.activeSkill as BoostBuildingCompleteTimeSKillPercent).skillParam.rate;
            }
            else if (building.activeSkill is BoostAllBuildingCompleteTimeSKillPercent)
            {
                rate = (building.activeSkill as BoostAllBuildingCompleteTimeSKillPercent).skillParam.rate;
            }
            else
            {
                return;
            }

            // Replaces the lists the base constructor left empty, using the same target filters
            // but times scaled by rate.
            m_completeBuildingHashes = GetCompleteBuildings(user, building, type)
                .Select(x => new SetBuildingData(new CollectionManager<BuildingModel>.Ref(x), GetBuildingStartAt(x, rate))).ToList();

            m_promotionBuildingHashes = GetPromotionBuildings(user, building, type)
                .Select(x => new SetBuildingData(new CollectionManager<BuildingModel>.Ref(x), GetBuildingPromotionStartAt(x, rate))).ToList();
        }

        /// <summary>
        /// Example: a remaining time of 2 hours at a rate of 25 is scaled to 7200 s × 25 / 100 =
        /// 1800 s, so the start moves 30 minutes earlier. Scaling by the rate before dividing by
        /// 100 keeps small remainders from being rounded away first.
        /// </summary>
        public DateTime GetBuildingStartAt(BuildingModel model, int rate)
        {
            TimeSpan setBoostTime =
                model.buildingTimeRemainings
                    .Mul(rate)
                    .Div(100);

            return model.buildStartedAt.Subtract(setBoostTime);
        }

        public DateTime GetBuildingPromotionStartAt(BuildingModel model, int rate)
        {
            // Same calculation as GetBuildingStartAt, but it uses the promotion's remaining time,
            // derived from buildingParam, and its own startedAt.
            TimeSpan setBoostTime =
                model.promotion.GetRemainingTime(model.buildingParam)
                    .Mul(rate)
                    .Div(100);

            return model.promotion.startedAt.Subtract(setBoostTime);
        }
    }
}
