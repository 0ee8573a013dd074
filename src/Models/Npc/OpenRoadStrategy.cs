/*
 * Relocates one of the user's non-road buildings at no cost, with a constant weight of 1. The
 * building is chosen by m_selectors from what ProtectFromNpc leaves. The new placement is chosen
 * by m_placeSelectors. Either selector returning null makes TakeImpl return Nothing.
 */
namespace President.Models.Npc
{
    using Defs;

    [SubClass(StrategyType.OPEN_ROAD)]
    public class OpenRoadStrategy : Strategy
    {
        [SerializableField("selectors")]
        protected Selectors<BuildingModel> m_selectors;

        [SerializableField("placeSelectors")]
        protected Selectors<BuildingPlacing> m_placeSelectors;

        public OpenRoadStrategy()
        {}

        public OpenRoadStrategy(Selectors<BuildingModel> selectors, Selectors<BuildingPlacing> placeSelectors)
        {
            m_selectors = selectors;
            m_placeSelectors = placeSelectors;
        }

        public override float GetWeight()
        {
            // A fixed weight means selection among strategies does not depend on game state here.
            return 1f;
        }

        public override NpcAction TakeImpl()
        {
            var source = m_selectors.Select(ProtectFromNpc(user.buildings.notRoads[user]));

            if (source == null)
            {
                return Nothing;
            }

            // The source building is passed twice, both as the building being placed and as the
            // second argument.
            var pos = GetPlacablePositions(source, source);
            var placing = m_placeSelectors.Select(pos);

            if (placing == null)
            {
                return Nothing;
            }

            return new NpcAction("open road", () =>
            {
                user.Modify(source, placing.pos, placing.rotation, PriceModel.Empty);
            });
        }
    }
}
