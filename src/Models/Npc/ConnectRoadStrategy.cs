/*
 * Road-building strategy for an NPC. GetWeight scores it by how far the user's road rate falls
 * short of 1. The score is kept only while a road sits in storage, or while some buyable store
 * building is not a road and the coinRoad price is payable. TakeImpl picks a placement for the
 * coinRoad building with the place selectors. It then puts down a stored road if one exists, or
 * otherwise starts building coinRoad with an empty price.
 */
using UnityEngine;
using System.Linq;

namespace President.Models.Npc
{
    using Defs;

    [SubClass(StrategyType.CONNECT_ROAD)]
    public class ConnectRoadStrategy : Strategy
    {
        [SerializableField("placeSelectors")]
        protected Selectors<BuildingPlacing> m_placeSelectors;

        public ConnectRoadStrategy()
        {}

        public ConnectRoadStrategy(Selectors<BuildingPlacing> placeSelectors)
        {
            m_placeSelectors = placeSelectors;
        }

        public override float GetWeight()
        {
            // Clamp01 keeps the weight in 0..1: a road rate of 0.3 gives 0.7, and any rate of 1 or
            // more gives 0.
            var roadRate = 1f - Mathf.Clamp01(buildings.overview[user].roadRate);
            // A stored road costs nothing to place, so it skips the price check below.
            if (context.user.storageBuildings.Any((x) => x.def.IsRoad()))
            {
                return roadRate;
            }

            var anyAreNotRoad = 
                Def<StoreBuildingDef>.GetAll()
                .Buyables(context.user)
                .Any(x => x.building.isRoad == false);
            // Both conditions must hold; if either fails the strategy scores 0 and is not chosen
            // on weight.
            if (anyAreNotRoad && user.IsPayable(coinRoad.GetPrice(user)))
            {
                return roadRate;
            }
            else
            {
                return 0;
            }
        }

        public override NpcAction TakeImpl()
        {
            var building = coinRoad.building;
            // Positions come from the coinRoad building even when a stored road is placed, so the
            // stored road uses that footprint.
            var placablePositions = GetPlacablePositions(building);
            var loc = m_placeSelectors.Select(placablePositions);

            if (loc == null)
            {
                return Nothing;
            }

            var storage = context.user.storageBuildings.FirstOrDefault(x => x.def.IsRoad());
            if (storage != null)
            {
                return new NpcAction("connect road", () =>
                {
                    // Position components are truncated to int by the cast before the action is
                    // built.
                    user.Execute(new StorageBuildingRemoveAction(storage.def.Reference, (int)loc.pos.x, (int)loc.pos.y, loc.rotation));
                });
            }
            else
            {
                return new NpcAction("connect road", () =>
                {
                    user.Execute(new StartBuildingAction(PriceModel.Empty, coinRoad, (int) loc.pos.x, (int) loc.pos.y,
                        loc.rotation, false));
                });
            }
        }
    }
}
