/*
 * Sells stored buildings for coins. PrepareImpl works for manageable users: it removes the count
 * from storage and credits GetCoin times the count. ExecuteImpl tells every tracker to delete the
 * same count from storage. FinishImpl undoes the prepare step when the action failed. On success
 * it raises the sell event and trims the first-time skill boost list so it does not hold more
 * entries for this parameter than storage still has.
 */
using System.Linq;
using President;
using President.Models;
using President.Models.Actions;
using President.Models.Defs;

namespace President.Models
{
  [PresidentAction(ActionType.StorageBuilding_sell)]
  [MultiPlayAction(false)]
  public class StorageBuildingSellAction : PresidentAction
  {
    [SerializableField("buildingId")]
    private int m_buildingId;
    [SerializableField("level")]
    private int m_buildingLevel;
    [SerializableField("count")]
    private int m_sellCount;

    public StorageBuildingSellAction()
    {

    }

    public StorageBuildingSellAction(StorageBuildingModel model, int num)
    {
      m_buildingId = model.building.building.id;
      m_buildingLevel = model.building.level;
      m_sellCount = num;
    }

    public override bool PrepareImpl(UserModel user)
    {
      if (!this.IsManageable(user))
        return true;
      var param = BuildingParameterDef.Get(Def<BuildingDef>.Get(m_buildingId), m_buildingLevel);
      user.storageBuildings.Remove(param, m_sellCount);
      // For example, GetCoin of 200 with a count of 3 credits 600 coins; a failure takes the same
      // 600 back.
      user.coin += param.GetCoin() * m_sellCount;
      currentSession.SetDirty();
      return true;
    }

    public override bool ExecuteImpl(UserModel context)
    {
      var def = Def<BuildingDef>.Get(m_buildingId);
      var param = BuildingParameterDef.Get(def, m_buildingLevel);
      ManipulateDeck(() =>
      {
        foreach (var tracker in currentSession.trackers)
        {
          tracker.DeleteFromStorage(param, m_sellCount);
        }
      });
      return true;
    }

    public override bool FinishImpl(UserModel user)
    {
      if (!this.IsManageable(user))
        return true;

      var def = Def<BuildingDef>.Get(m_buildingId);
      var param = BuildingParameterDef.Get(def, m_buildingLevel);
      if (this.failed)
      {
        // The buildings go back to storage and the credited coins are taken back.
        user.storageBuildings.Add(param, m_sellCount);
        user.coin -= param.GetCoin() * m_sellCount;
        currentSession.SetDirty();
      }
      else
      {
        user.session.events.StorageBuildingSell(def);
        {
          // Entries for this parameter are dropped until their count no longer exceeds the stored
          // count. For example, 3 entries with 1 left in storage removes two.
          var count = user.firstTimeSkillBoostBuildingParams.Count(p => p == param.id);
          while (user.storageBuildings.Count(param) < count)
          {
            user.firstTimeSkillBoostBuildingParams.Remove(param.id);
            count--;
          }
        }
      }
      return true;
    }


  }

  static class StorageBuildingSellActionExtensions
  {
    public static StorageBuildingSellAction Sell(this IHasUserExecutor user, StorageBuildingModel model, int num)
    {
      var action = new StorageBuildingSellAction(model, num);
      return user.Execute(action);
    }
  }
}
