/*
 * Tracks road, bridge and rail buildings as a connected node collection and finds which bridges
 * link to a road through other bridges. BuildingNodeGroupComparer treats two nodes as equal when
 * they share a group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
	internal class BuildingNodeGroupComparer : IEqualityComparer<BuildingNode> {
		public static BuildingNodeGroupComparer Default = new BuildingNodeGroupComparer();

		public bool Equals(BuildingNode a, BuildingNode b) {
			return a.group == b.group;
		}
		public int GetHashCode(BuildingNode a) {
			return a.group.GetHashCode();
		}
	}


	public class Roads : ConnectedBuildings
	{
		public Roads() {} 

		protected override bool IsTarget(BuildingModel building)
		{
			return building.IsRoad () || building.IsBridge () || building.IsRail();
		}

		public IEnumerable<BuildingModel> GetAllRoads() {
			return m_collection.Select (x => x.building);
		}
			
		public IEnumerable<BuildingNode> GetRoads(BuildingModel building) {
			return GetNeighboringNodes (building);
		}


		/// <summary>
		/// Each bridge next to a road is passed to MarkNode with a bridge-only predicate and one
		/// fresh context. A bridge counts as connected when its node carries that context
		/// afterwards, and it then emits a NONE event so listeners see the new flag.
		/// </summary>
		public void UpdateBridge() {
			var context = BuildingNode.GenerateContext ();

			foreach (var node in m_collection) {
				if (! node.building.isRoad) {
					continue;
				}

				foreach( var neighbor in node.others ) {
					if (!neighbor.building.isBridge) {
						continue;
					}

					MarkNode( neighbor , x => x.building.isBridge , context );
				}
			}
			foreach (var node in m_collection) {
				if (!node.building.isBridge) {
					continue;
				}

				node.building.isConnectedToRoadViaBridge = node.context == context;
				node.building.Emit (BuildingModel.EventType.NONE, null);
			}
		}
	}
}
