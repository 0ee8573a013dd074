/*
 * Performs the same coin-priced removal as ReleaseObjectWithCoinAction, but for the acting user's
 * own building, which is first detached from the current session's minings. The extension picks
 * between the two actions by comparing the building owner's id with the acting user's id.
 */
using System.Linq;
using System.Collections.Generic;

using President.Models.Defs;

namespace President.Models
{
	[MultiPlayAction(true)]
	[PresidentAction(ActionType.Building_deleteWithCoin)]
	public class ReleaseUserBuildingWithCoinAction : BuildingAction
	{
		public ReleaseUserBuildingWithCoinAction() : base() { }
		public ReleaseUserBuildingWithCoinAction(BuildingModel building) : base(building) { }

		override public bool ExecuteImpl(UserModel user)
		{
			var target = GetValue(user.buildings);
			var price = target.def.needCoins.FirstOrDefault();

			// The building's mining records are removed before it is deleted and taken out of the
			// list.
			Session.current.minings.RemoveFromBuildingModel(target);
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
				BuildingModel nextbuilding = new BuildingModel(price.nextBuilding.defaultParam, target.x, target.y, target.rotation, target.hash, user, 0);
				nextbuilding.CompleteNow(user);
				user.buildings.Add(nextbuilding);
			}

			self.SetDirty();
			return true;
		}
	}
	internal static class ReleaseObjectWithCoinActionExtensions
	{
		public static void ReleaseWithCoin(this UserModel user, BuildingModel building)
		{
			// Equal ids mean the user owns the building. Any other owner goes through
			// ReleaseObjectWithCoinAction, whose constructor needs a BlankBuildingModel.
			if (building.user.id == user.id)
			{
				user.Execute<ReleaseUserBuildingWithCoinAction>(new ReleaseUserBuildingWithCoinAction(building));
			}
			else
			{
				user.Execute<ReleaseObjectWithCoinAction>(new ReleaseObjectWithCoinAction(building));
			}
		}
	}
}
