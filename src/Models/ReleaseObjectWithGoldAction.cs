/*
 * Removes an obstacle by paying gold in place of the item it needs. The constructor converts the
 * first needed item and its count to a gold price and keeps only the gold, truncated to int.
 * PrepareImpl charges that gold on every call, with no IsManageable check. ExecuteImpl is the same
 * as ReleaseObjectAction except that no item is deducted. If the first need has a next building, a
 * completed replacement is added at the same position.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models {
	[MultiPlayAction(true),
		PresidentAction(ActionType.BuildingObject_releaseObjectWithGold)
	]
	public class ReleaseObjectWithGoldAction : BasicAction<BuildingModel>
	{

		[SerializableField("areaBuildingObjectId")]
		protected int id;

		[SerializableField("gold")]
		protected int gold;

		/// <summary>
		/// Not a serialized field, so it is set only on the instance built by the constructor;
		/// PrepareImpl uses the serialized gold.
		/// </summary>
		PriceModel m_price;

		public ReleaseObjectWithGoldAction () { }

		public ReleaseObjectWithGoldAction (BuildingModel building) : base (building)
		{
			id = ((BlankBuildingModel)building).id;

			var need = building.def.needItems.FirstOrDefault ();
			// The gold cost comes from GetGoldPrice on a single-entry item list made from the
			// need.
			m_price = new List<ItemModel> (){ new ItemModel(need.item, need.count) }.GetGoldPrice ();

			gold = (int)m_price.gold;
		}

		public override bool PrepareImpl (UserModel user)
		{
			// Gold sits in the second PriceModel slot, with coin and point at zero.
			PriceModel price = new PriceModel(0, gold, 0);
			user.Pay (price);

			return true;
		}

		public override bool ExecuteImpl (UserModel user)
		{
			var building = GetValue (user.buildings);
			building.Delete ();
			if (IsManageable (user)) {
				user.missions.RemoveObstacle(building.def);
				BuildingDeleteRewardDefExtension.Apply(building, user);
			}
			building.PurgeInsufficients();
			user.buildings.Remove (building);

			// The need is read again from the def after removal; this works because the def stays
			// reachable from the deleted building.
			var need = building.def.needItems.FirstOrDefault ();
			if (need.nextBuilding != null) {
				var nb = new BuildingModel(need.nextBuilding.defaultParam, building.x, building.y, building.rotation, building.hash, user, 0);
				nb.CompleteNow (user);
				user.buildings.Add (nb);
			}
			self.SetDirty (false, false);
			return true;
		}
	}
}
