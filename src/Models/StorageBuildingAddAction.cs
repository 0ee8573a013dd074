/*
 * Moves one placed building into storage. The building is resolved from the action's reference. If
 * it can be removed, it is purged of insufficients, deleted and taken out of the user's building
 * list. Manageable users get its parameter added to storage. Every tracker is told of the move,
 * and the building's areas are removed.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
  [President.Models.MultiPlayAction(false)]
  [PresidentAction(ActionType.StorageBuilding_add)]
  public class StorageBuildingAddAction : BuildingAction
  {
    public StorageBuildingAddAction() : base()
    {
    }

    public StorageBuildingAddAction(BuildingModel building) : base(building)
    {
    }

    public override bool ExecuteImpl(UserModel user)
    {
      BuildingModel target = GetValue(user.buildings);
      // Returning false before any change leaves the building list untouched when the building
      // cannot be removed.
      if (!user.buildings.IsRemovable(target))
        return false;
      target.PurgeInsufficients();
      target.Delete();
      user.buildings.Remove(target);
      if (this.IsManageable(user))
      {
        user.storageBuildings.Add(target.buildingParam);
      }
      ManipulateDeck(() =>
      {
        foreach (var tracker in currentSession.trackers)
        {
          tracker.MoveToStorage(target);
        }
      });
      currentSession.areas.RemoveByBuilding(target);
      currentSession.SetDirty();
      return true;
    }
  }
}
