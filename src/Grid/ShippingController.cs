/*
 * Attaches one truck mob to a building that has the shipping skill and parks it beside the
 * building's road. The truck is created on the first building update and destroyed on release, and
 * a later update would create it again.
 */
using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.Grid {
	public class ShippingController : BuildingHandler {
		//-------------------------------------------------
		Mob m_truck;
		//-------------------------------------------------
		bool m_invalidated;
		public override bool invalidated { get { return m_invalidated; } }
		//-------------------------------------------------
		public override void Initialize(IBuildingModel model)
		{
			BuildingModel buildingModel = model as BuildingModel;
			// True when the building lacks the shipping skill, and for a temporary model, which
			// ships nothing.
			m_invalidated = buildingModel == null || !buildingModel.HasShippingSkill();
		}
		//-------------------------------------------------
		public override void OnUpdateBuilding (BuildingModel.Event evt) {
			if (m_truck == null) {
				Mob shippingTruckPrefab = Singleton<MobController>.I.MobPrefab;
				m_truck = shippingTruckPrefab.Instantiate ();
				m_truck.transform.SetParent (building.transform);
				// The callback places the truck at the midpoint of two roadway points of the
				// building's cell, moves it 100 units down z, turns it to 270 and adds the
				// building layer offset.
				m_truck.Initialize (Def<Models.Defs.MobDef>.Get(57), null, null, 0, (_) => {
					RoadDrivePath left = new RoadDrivePath(building.pos, RoadDrivePath.RoadwayPoint.BOTTOMRIGHT);
					RoadDrivePath right = new RoadDrivePath(building.pos, RoadDrivePath.RoadwayPoint.BOTTOMLEFT);

					Vector3 middle = (left.GetPosition () + right.GetPosition ()) /2f;
					middle.z -= 100;
					m_truck.Roate(270);
					m_truck.transform.position = middle + GridLayer.BUILDING.ToVector ();
				});
			}
		}
		//-------------------------------------------------
		protected override void OnReleaseImpl() {
			// Unity's overloaded bool check is also false for a truck already destroyed elsewhere.
			if (m_truck) {
				Destroy(m_truck.gameObject);
				m_truck = null;
			}
		}
		//-------------------------------------------------
	}
}
