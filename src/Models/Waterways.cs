/*
 * Keeps waterway buildings as connected nodes and recomputes which ones reach a river each time
 * the collection changes state. The work is skipped until SetGroundInfo has supplied the buildings
 * and ground map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
	
	public class Waterways : ConnectedBuildings
	{
		Buildings m_buildings;

		public Waterways() {}

		public void SetGroundInfo( Buildings buildings ) {
			m_buildings = buildings;
		}

		protected override bool IsTarget(BuildingModel building)
		{
			return building.IsWaterway ();
		}

		public LinkedList<BuildingNode> GetAll() {
			return m_collection;
		}

		protected override void OnChangeState()
		{
			if (m_buildings == null) {
				return;
			}
			var context = BuildingNode.GenerateContext ();
			// Seeds are waterways whose area borders a river ground cell. Every node reached from
			// them through neighbors gets the fresh context and connectedToRiver set to true.
			var open = new Queue<BuildingNode> (m_collection.Where (x => x.building.GetArea ().GetNeighboringPositions ().Any (p => m_buildings.groundInfo.GetAt (p) == GroundType.RIVER)));

			while (open.Count > 0) {
				Debug.Log ("MARK");
				var top = open.Dequeue ();
				if (top.context == context) {
					continue;
				}

				top.context = context;
				top.building.connectedToRiver = true;
				foreach (var neighbor in top.others) {
					open.Enqueue (neighbor);
				}
			}
			// Waterways the search never reached lose their river connection.
			foreach (var node in m_collection) {
				if (node.context != context) {
					node.building.connectedToRiver = false;
				}
			}
		}
		
	}
}
