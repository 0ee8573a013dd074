/*
 * Moves one of the user's unlocked, non-protected buildings. One selector picks the building and a
 * second picks among the positions where that building can be placed. The move is then applied at
 * an empty price. The weight is always 1.
 */
using System.Linq;
using UnityEngine;

namespace President.Models.Npc
{
    [SubClass(StrategyType.OPTIMIZE_PLACE)]
    public class OptimizePlaceStrategy : Strategy
    {
        [SerializableField("selectors")]
        protected Selectors<BuildingModel> m_selectors = null;

        [SerializableField("placeSelectors")]
        protected Selectors<BuildingPlacing> m_placeSelectors = null;

        public OptimizePlaceStrategy() { }
        /// <summary>
        /// Both selectors must be set here or by deserialization before TakeImpl runs, because it
        /// calls them without null checks.
        /// </summary>
        public OptimizePlaceStrategy(Selectors<BuildingModel> selectors, Selectors<BuildingPlacing> placeSelectors) {
            this.m_selectors = selectors;
            this.m_placeSelectors = placeSelectors;
        }

        public override float GetWeight()
        {
            return 1;
        }

        public override Strategy.NpcAction TakeImpl()
        {
            var building = m_selectors.Select((ProtectFromNpc(buildings.userBuildings[user])).Unlocked());

            if (building == null) return Strategy.Nothing;
                
            var bldPlaceIter = GetPlacablePositions(building, building);
            // 候補を任意の選択方法で決定
            var loc = m_placeSelectors.Select(bldPlaceIter);

            if (loc == null) return Strategy.Nothing;

            return new Strategy.NpcAction("move unsupplied", () => user.Modify(building, loc.pos, loc.rotation, PriceModel.Empty), 1f);
        }
    }
}
