/*
 * Turns the blank building object with the stored id into a building owned by the user. The Belong
 * extension creates this action from an id and executes it.
 */
using UnityEngine;
using System.Linq;

namespace President.Models {
	[MultiPlayAction(false),
	PresidentAction(ActionType.BuildingObject_releaseBuilding)
	]
	public class ReleaseBuildingAction : ModelGeneratingAction<BuildingModel>
	{
		[SerializableField("areaBuildingObjectId")]
		int id;

		public ReleaseBuildingAction () { }

		public ReleaseBuildingAction (int releaseid)
		{
			id = releaseid;
		}

		public override bool ExecuteImpl (UserModel user)
		{
			// Picks the first BlankBuildingModel in the user's buildings whose id equals the
			// stored areaBuildingObjectId.
			var bo = user.buildings.Where(x => x is BlankBuildingModel).Select(x => x as BlankBuildingModel).Where(x => x.id == id).
				FirstOrDefault();
			var building = bo.BelongsToUser (hash, user);
			// The new building from BelongsToUser is registered with the buildings collection in
			// place of the blank object.
			user.buildings.BelongUserBuilding(bo, building);
			self.SetDirty (true, true);
			return true;
		}
	}

	static class ReleaseBuildingActionExtensions
	{
		/// <summary>
		/// Only the release id is serialized; the blank object is looked up again when the action
		/// executes.
		/// </summary>
		public static ReleaseBuildingAction Belong(this IHasUserExecutor user, int releaseId)
		{
			return user.Execute(new ReleaseBuildingAction(releaseId));
		}
	}
}
