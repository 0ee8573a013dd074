/*
 * Buys and starts building a store item for the NPC. m_selectors picks it from the buyable,
 * affordable non-road buildings, and m_placeSelectors picks where it goes; the price is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Npc
{
    using Defs;
    using Actions;

    [SubClass(StrategyType.BUY_FROM_STORE)]
    public class RandomPlotStrategy : Strategy
    {
        [SerializableField("selectors")]
        private Selectors<IHasBuildingParameter> m_selectors;

        [SerializableField("placeSelectors")]
        private Selectors<BuildingPlacing> m_placeSelectors;

        [SerializableField("dontBuyEventBuilding")]
        [Optional]
        private bool m_dontBuyEventBuilding;

        public RandomPlotStrategy()
        {}

        public RandomPlotStrategy(Selectors<IHasBuildingParameter> selectors, Selectors<BuildingPlacing> placeSelectors)
        {
            m_selectors = selectors;
            m_placeSelectors = placeSelectors;
        }

        public override float GetWeight()
        {
            // Each factor is 0 or 1, so the weight is 1 only if the user has a roads counter entry
            // and the blocksOpened values sum to at least 4. For example, 1 and 2 sum to 3 and
            // give 0, while 2 and 2 give 1.
            return 1f * (buildings.roadsCounter[user].Count <= 0 ? 0 : 1) * (buildings.roadsCounter[user].Select(x => x.blocksOpened).Sum() < 4 ? 0 : 1);
        }

        public override NpcAction TakeImpl()
        {
            // Only defs that pass both Buyables and IsBuyable for this user are considered.
            var buildables = Def<StoreBuildingDef>.GetAll().Buyables(context.user).Where(x => context.user.IsBuyable(x));
            IEnumerable<StoreBuildingDef> others;
            IEnumerable<StoreBuildingDef> buildablesNoRoad = buildables.Where(x => x.building.isRoad == false);
            // With the flag set, only buildings whose category group type is STORE remain; when it
            // is false, every non-road buildable is eligible.
            if (m_dontBuyEventBuilding)
            {
                others = buildablesNoRoad.Where(x => x.category.group.type == CategoryType.STORE);
            }
            else
            {
                others = buildablesNoRoad;
            }

            var storeBuilding = m_selectors.Select(others);
            if (storeBuilding == null)
            {
                return Nothing;
            }

            var building = storeBuilding.building;
            var placablePositions = GetPlacablePositions(building);
            // Placement is computed for the chosen def's building, and a null result aborts with
            // Nothing.
            var loc = m_placeSelectors.Select(placablePositions);

            if (loc == null)
            {
                return Nothing;
            }

            return new NpcAction("build", () =>
            {
                // The build runs only when the returned action's delegate is invoked, using the
                // position truncated to int.
                user.Execute(new StartBuildingAction(PriceModel.Empty, storeBuilding, (int) loc.pos.x, (int) loc.pos.y,
                    loc.rotation, false));
            });
        }
    }
}
