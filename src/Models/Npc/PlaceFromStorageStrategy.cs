/*
 * Takes a non-road building out of the user's storage and places it. One selector picks the stored
 * entry and another picks a placement among the positions available for it. The action then
 * executes a storage removal at that position and rotation.
 */
using System.Linq;
using UnityEngine;

namespace President.Models.Npc
{
    [SubClass(StrategyType.PLACE_FROM_STORAGE)]
    public class PlaceFromStorageStrategy : Strategy
    {
        [SerializableField("selectors")]
        private Selectors<IHasBuildingParameter> m_selectors = null;

        [SerializableField("placeSelectors")]
        private Selectors<BuildingPlacing> m_placeSelectors = null;

        public PlaceFromStorageStrategy() { }
        public PlaceFromStorageStrategy(Selectors<IHasBuildingParameter> selectors, Selectors<BuildingPlacing> placeSelectors) {
            this.m_selectors = selectors;
            this.m_placeSelectors = placeSelectors;
        }

        public override float GetWeight()
        {
            // Stored roads also count here. So the weight can be 1 while TakeImpl, which filters
            // roads out, finds nothing.
            if (!context.user.storageBuildings.Any()) return 0;
            return 1;
        }

        public override Strategy.NpcAction TakeImpl()
        {
            var storageBldIter = context.user.storageBuildings.Where(x => !x.building.IsRoad());

            // 候補を任意の選択方法で決定
            var storage = m_selectors.Select(storageBldIter);

            if (storage == null) return Strategy.Nothing;

            var bldPlaceIter = GetPlacablePositions(storage.building);
            // 候補を任意の選択方法で決定
            var loc = m_placeSelectors.Select(bldPlaceIter);

            if (loc == null) return Strategy.Nothing;

            var bldDef = storage.building;
            // The float position is truncated to integer grid coordinates for the removal action.
            return new Strategy.NpcAction("place", () => user.Execute(new StorageBuildingRemoveAction(bldDef.Reference, (int)loc.pos.x, (int)loc.pos.y, loc.rotation)), 1f);
        }
    }
}
