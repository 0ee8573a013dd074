/*
 * Removes an obstacle building that is not the user's own by spending the first item it needs. The
 * building is always deleted and removed. When the user is manageable, the item is also deducted,
 * missions are told the obstacle was removed and the delete rewards are applied. If the need names
 * a next building, a new one is created at the same position, rotation and hash and completed at
 * once.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models {
	[MultiPlayAction(true),
		PresidentAction(ActionType.BuildingObject_releaseObject)
	]
	public class ReleaseObjectAction : BasicAction<BuildingModel>
	{
		[SerializableField("areaBuildingObjectId")]
		protected int id;

		public ReleaseObjectAction () { }

		public ReleaseObjectAction (BuildingModel building) : base (building)
		{
			// The building must be a BlankBuildingModel; its id is what gets serialized.
			id = ((BlankBuildingModel)building).id;
		}

		public override bool ExecuteImpl (UserModel user)
		{
			var building = GetValue (user.buildings);
			// Only the first entry of needItems decides the item cost and the replacement
			// building.
			var need = building.def.needItems.FirstOrDefault ();
			building.Delete ();
			if (IsManageable (user)) {
				user.items.Sub (need.item, (uint)need.count);
				user.missions.RemoveObstacle(building.def);
				BuildingDeleteRewardDefExtension.Apply(building, user);
			}
			// Runs regardless of manageability, before removal from the collection.
			building.PurgeInsufficients();
			user.buildings.Remove (building);

			if (need.nextBuilding != null) {
				// The replacement reuses x, y, rotation and hash, so it takes the removed
				// building's place.
				var nb = new BuildingModel (need.nextBuilding.defaultParam, building.x, building.y, building.rotation, building.hash, user, 0);
				nb.CompleteNow (user);
				user.buildings.Add (nb);
			}
			self.SetDirty (false, false);
			return true;
		}
	}

}
