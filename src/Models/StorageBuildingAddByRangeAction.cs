/*
 * Stores several buildings at once. The constructor records a versioned reference for each
 * building plus the rectangle's corners, and ExecuteImpl repeats the single-building store steps
 * for each target. Every target is checked for removability before any is touched, so one blocked
 * building cancels the whole batch with nothing changed. The session is marked dirty once, after
 * the loop. The extension methods Store and RectStore build the single and range actions and run
 * them through Execute.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
  [President.Models.MultiPlayAction(false)]
  [PresidentAction(ActionType.StorageBuilding_addByRange)]
  public class StorageBuildingAddByRangeAction : PresidentAction
  {
    /// <summary>
    /// One building to store: a reference into the user's building collection plus the version the
    /// building had when the action was built.
    /// </summary>
    public class Entry
    {
      [SerializableField("hash")]
      public CollectionManager<BuildingModel>.Ref building;
      [SerializableField("version")]
      public XorInt version;

      public Entry()
      {
      }

      public Entry(BuildingModel b)
      {
        // The version is read before UpdateVersion is called on the building, so the entry keeps
        // the value from before this action.
        version = b.version;
        b.UpdateVersion();
        building = b.Reference();
      }
    }

    [SerializableField("updates", "更新する建物")]
    protected List<Entry> m_updates;
    [SerializableField("fromX")]
    protected int m_fromX;
    [SerializableField("fromY")]
    protected int m_fromY;
    [SerializableField("toX")]
    protected int m_toX;
    [SerializableField("toY")]
    protected int m_toY;

    public StorageBuildingAddByRangeAction()
    {
    }

    public StorageBuildingAddByRangeAction(IEnumerable<BuildingModel> bs, RectArea area)
    {
      // Builds one Entry per building, so each building in the input gets its version updated
      // here.
      m_updates = bs.Select(b => new Entry(b)).ToList();
      m_fromX = area.x;
      m_fromY = area.y;
      m_toX = area.maxX;
      m_toY = area.maxY;
    }

    public override bool ExecuteImpl(UserModel user)
    {
      // Each entry is resolved back to the live building in the user's collection, in the order of
      // m_updates.
      List<BuildingModel> targetBuildings = m_updates.Select(u => u.building.GetValue(user.buildings)).ToList();
      // All-or-nothing check: Any stops at the first building that cannot be removed and the
      // action fails before the loop runs.
      if (targetBuildings.Any(b => !user.buildings.IsRemovable(b)))
        return false;
      foreach (var target in targetBuildings)
      {
        target.PurgeInsufficients();
        user.buildings.Remove(target);
        target.Delete();
        if (this.IsManageable(user))
        {
          // Only manageable users receive the building parameter in storage; for others the
          // building is still removed from the grid.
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
      }
      currentSession.SetDirty();
      return true;
    }
  }

  internal static class StorageBuildingAddActionExtensions
  {
    public static StorageBuildingAddAction Store(this IHasUserExecutor user, BuildingModel model)
    {
      var action = new StorageBuildingAddAction(model);
      return user.Execute(action);
    }

    public static StorageBuildingAddByRangeAction RectStore(this IHasUserExecutor user, IEnumerable<BuildingModel> models, RectArea rect)
    {
      return user.Execute(new StorageBuildingAddByRangeAction(models, rect));
    }
  }
}
