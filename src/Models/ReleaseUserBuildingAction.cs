/*
 * Deletes a building the user owns and spends the first item its def needs. It first detaches any
 * minings tied to the building and deletes it. When the user is manageable, it deducts the item,
 * updates missions and applies delete rewards. It then purges and removes the building and adds a
 * completed replacement if the need names one. Release picks this action or ReleaseObjectAction by
 * comparing the building's owner id with the user's id.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models {
	[MultiPlayAction(true),
		PresidentAction(ActionType.Building_delete)]
	public class ReleaseUserBuildingAction : BuildingAction
	{
		public ReleaseUserBuildingAction () { }

		public ReleaseUserBuildingAction (BuildingModel building):base(building) { }

		public override bool ExecuteImpl (UserModel user)
		{
			var building = GetValue (user.buildings);
			var need = building.def.needItems.FirstOrDefault ();

			// The building's minings are dropped before the building is deleted.
			Session.current.minings.RemoveFromBuildingModel (building);
			building.Delete ();
			if (IsManageable (user)) {
				// The count is cast to uint for Sub.
				user.items.Sub (need.item, (uint)need.count);
				user.missions.RemoveObstacle(building.def);
				BuildingDeleteRewardDefExtension.Apply(building, user);
			}
			building.PurgeInsufficients();
			user.buildings.Remove (building);

			if (need.nextBuilding != null) {
				var nb = new BuildingModel (need.nextBuilding.defaultParam, building.x, building.y, building.rotation, building.hash, user, 0);
				nb.CompleteNow (user);
				user.buildings.Add (nb);
			}
			self.SetDirty (false, false);
			return true;
		}
	}

	static class ReleaseObjectActionExtensions
	{
		public static void Release(this UserModel user, BuildingModel building)
		{
			// The owner's id decides which action runs: it picks the user-building path when the
			// ids match and the obstacle path otherwise.
			if (building.user.id == user.id) {
				user.Execute (new ReleaseUserBuildingAction (building));
			} else {
				user.Execute (new ReleaseObjectAction (building));
			}
		}
	}
}
