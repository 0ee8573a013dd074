/*
 * Moves one of the user's buildings to a spot connected to a road, free of charge. It prefers a
 * resource building with no road connection, picked with Choose. Otherwise it takes the protected
 * non-road building with the fewest connected roads.
 */
using System.Linq;

namespace President.Models.Npc
{
    using Actions;

	[SubClass(StrategyType.MOVE_UNSUPPLIED_BUILDING)]
    public class MoveUnsuppliedBuildingStrategy : Strategy
    {
        public MoveUnsuppliedBuildingStrategy()
        {}

        public override float GetWeight()
        {
            // The weight stays 0.1 when everything is connected, so moving the least-connected
            // building remains possible.
            return GetResources().Any(x => x.isConnectedToRoad == false) ? 1f : 0.1f;
        }

        public override NpcAction TakeImpl()
        {
            var source = GetResources().Where(x => x.isConnectedToRoad == false).Choose();
            if(source == null)
            {
                source = ProtectFromNpc(buildings.notRoads[user]).MinOrDefault(x => x.roadsConnected);
            }

            if (source == null)
            {
                return Nothing;
            }

            var placables = GetPlacablePositions(source, source);
            // Candidate positions are narrowed to road-connected ones before ChoosePlacable picks
            // one.
            var loc = ChoosePlacable(this.ConnectedToRoad(placables));

            if (loc == null)
            {
                return Nothing;
            }

            return new NpcAction("move unsupplied", () =>
            {
                user.Modify(source, loc.pos, loc.rotation, PriceModel.Empty);
            });
        }
    }
}
