/*
 * Places one building from storage onto the grid at a given position and rotation. In a
 * multiplayer session, PrepareImpl sets one unit aside with RemoveTemporary, and FinishImpl calls
 * Restore for it. ExecuteImpl builds a completed BuildingModel and fails if its area is not
 * placeable. Otherwise it adds the building, and for manageable users removes one unit from
 * storage and applies a pending first-time skill boost. Every tracker is told of the move.
 * Visualize shows a virtual building until prepare and execute complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.Grid;
using President.Models.Defs;

namespace President.Models {
  [global::President.Models.MultiPlayAction(false)]
  [PresidentAction(ActionType.StorageBuilding_remove)]
  public class StorageBuildingRemoveAction : ModelGeneratingAction<BuildingModel>
  {
    [SerializableField("buildingId")]
    private Def<BuildingDef>.Ref m_building;
    [SerializableField("level")]
    private int m_level;
    [SerializableField("x")]
    private int x;
    [SerializableField("y")]
    private int y;
    [SerializableField("rotation")]
    private bool rotate = false;

    public StorageBuildingRemoveAction() : base()
    {
    }

    public StorageBuildingRemoveAction(Def<BuildingParameterDef>.Ref building, int x, int y, bool rotate)
      : base()
    {
      // The building def reference and level are kept apart; the building property combines them
      // back into the parameter def.
      m_building = building.Value.building.Reference;
      m_level = building.Value.level;
      this.x = x;
      this.y = y;
      this.rotate = rotate;
    }

    private BuildingParameterDef building
    {
      get { return BuildingParameterDef.Get(m_building.Value, m_level); }
    }
    public override bool PrepareImpl(UserModel user)
    {
      if (Session.current.isMulti && this.IsManageable(user))
        user.storageBuildings.RemoveTemporary(building, 1);
      return true;
    }

    public override bool ExecuteImpl(UserModel user)
    {
      // This local building is the new model and hides the property of the same name, so
      // this.building below means the parameter def.
      var building = new BuildingModel(this.building, x, y, rotate, this.hash, user);
      if (!user.buildings.IsPlacable(building.GetArea(new Vector2(x, y), rotate), building, null))
        return false;
      building.completed = true;
      // Both the collect time and the active-skill time start at the moment of placement.
      building.activeSkillInvokeAt = building.collectedAt = TimeProvider.time;
      user.buildings.Add(building);
      if (IsManageable(user))
      {
        user.storageBuildings.Remove(this.building, 1);
        // The boost applies only when the version context is compatible and the parameter id is
        // listed. activeSkillInvokeAt is moved back by activeSkillRemainings; for example, time
        // 1000 and remainings 300 give 700. The id is then removed from the list.
        if (VersionContext.IsCompatibleWith(App.VersionNumber.FirstTimeSkillBoost) && user.firstTimeSkillBoostBuildingParams.Contains(building.buildingParam.id))
        {
          building.activeSkillInvokeAt = time - building.activeSkillRemainings;
          user.firstTimeSkillBoostBuildingParams.Remove(building.buildingParam.id);
        }
      }

      ManipulateDeck(() =>
      {
        foreach (var tracker in currentSession.trackers)
        {
          tracker.RemoveFromStorage(this.building, building);
        }
      });
      return true;
    }
    public override bool FinishImpl(UserModel user)
    {
      if (Session.current.isMulti && this.IsManageable(user))
        user.storageBuildings.Restore(building, 1);

      currentSession.SetDirty();
      return base.FinishImpl(user);
    }

    public override IEnumerable<ActionBase.Event> Visualize(UserModel user)
    {
      // The virtual building stays acquired across both waits and is released only after execute
      // completes.
      var b = SingletonBehaviour<GridFacade>.Instance.virtualBuildings.AcquireForVisualization(user, this.building.building, new Vector2(x, y), rotate, true);
      yield return ActionBase.Event.WaitForCompletePrepare;
      yield return ActionBase.Event.WaitForCompleteExecute;
      SingletonBehaviour<GridFacade>.Instance.virtualBuildings.Release(b);
    }
  }

  internal static class StorageBuildingRemoveActionExtensions
  {
    public static StorageBuildingRemoveAction Restore(this IHasUserExecutor user, BuildingParameterDef building, int x, int y, bool rotate)
    {
      var action = new StorageBuildingRemoveAction(building.Reference, x, y, rotate);
      return user.Execute(action);
    }
  }
}
