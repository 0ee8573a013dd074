/*
 * Tracks rail buildings through the ConnectedBuildings base and keeps station and depot node lists
 * in step with each Add and Remove. Queries find a building's node, then match other nodes with an
 * equal group value.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    public class Rails : ConnectedBuildings
    {
        protected LinkedList<BuildingNode> m_stations = new LinkedList<BuildingNode>();
        protected LinkedList<BuildingNode> m_depots = new LinkedList<BuildingNode>();

        /// <summary>
        /// Only buildings with hasRail join this network.
        /// </summary>
        protected override bool IsTarget(BuildingModel building)
        {
            return building.hasRail;
        }

        public override BuildingNode Add(BuildingModel model, RectArea area)
        {
            var node = base.Add(model, area);
            // A null node means the base added nothing. A building that is both a station and a
            // depot goes into both lists.
            if (node != null && node.building.def.isStation)
            {
                m_stations.AddLast(node);
            }
            if (node != null && node.building.def.isRailwayDepot)
            {
                m_depots.AddLast(node);
            }
            return node;
        }

        public override BuildingNode Remove(BuildingModel model, RectArea area)
        {
            var node = base.Remove(model, area);
            if (node != null && node.building.def.isStation)
            {
                // LinkedList.Remove finds the node by linear search and does nothing if it is
                // absent.
                m_stations.Remove(node);
            }
            if (node != null && node.building.def.isRailwayDepot)
            {
                m_depots.Remove(node);
            }
            return node;
        }

        public IEnumerable<BuildingModel> GetConnectedStations(BuildingModel model)
        {
            // An unknown building yields an empty sequence. The queried building is itself
            // returned if it is a station.
            var node = m_collection.FirstOrDefault(s => s.building == model);
            if (node == null)
            {
                yield break;
            }
            foreach (var station in m_stations)
            {
                if (station.group == node.group)
                {
                    yield return station.building;
                }
            }
        }

        public bool IsConnectedRailwayDepot(BuildingModel model)
        {
            var node = m_collection.FirstOrDefault(s => s.building == model);
            if (node == null)
            {
                return false;
            }
            return m_depots.Any(d => d.group == node.group);
        }

        protected override IEnumerable<Direction> GetDirections(BuildingModel building)
        {
            // Keeps a base direction only when the parent reports a rail link from this position
            // to the neighbouring one.
            return base.GetDirections(building).Where(dir => building.parent.IsConnectedRail(building.pos, building.pos + dir.GetVector()));
        }

    }
}
