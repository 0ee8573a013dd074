/*
 * Removes a building, found by its stored id, from the user's buildings for a coin price. The
 * price is the first needCoins entry of the building's definition. Only a manageable user pays,
 * clears the obstacle mission and gets Apply. If that entry names a nextBuilding, it is created
 * finished in the same spot.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using President.Models.Defs;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingObject_releaseObjectWithCoin)]
	[MultiPlayAction(true)]
	public class ReleaseObjectWithCoinAction : BasicAction<BuildingModel>
	{
		[SerializableField("areaBuildingObjectId")]
		protected int id;

		public ReleaseObjectWithCoinAction() { }
		public ReleaseObjectWithCoinAction(BuildingModel building) : base(building)
		{
			// The id is read through a BlankBuildingModel view of the building.
			id = (building as BlankBuildingModel).id;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var target = GetValue(user.buildings);
			var price = target.def.needCoins.FirstOrDefault();

			target.Delete();
			if (IsManageable(user))
			{
				user.coin -= price.coin;
				user.missions.RemoveObstacle(target.def);
				target.Apply(user);
			}
			target.PurgeInsufficients();
			user.buildings.Remove(target);
			if (price.nextBuilding != null)
			{
				// Reusing x, y, rotation and hash puts the replacement where the removed building
				// stood.
				BuildingModel nextbuilding = new BuildingModel(price.nextBuilding.defaultParam, target.x, target.y, target.rotation, target.hash, user, 0);
				nextbuilding.CompleteNow(user);
				user.buildings.Add(nextbuilding);
			}

			self.SetDirty();
			return true;
		}
	}
}
