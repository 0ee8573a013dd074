/*
 * Turns a number of stored buildings into their convert rewards, with an undo path. PrepareImpl
 * runs for manageable users. It removes the buildings from storage, grants the parameter's convert
 * items scaled by the count, charges the items and buildings listed for the present box, and tells
 * every tracker of the deletion. ExecuteImpl does nothing. FinishImpl either reverses all of this
 * through RemoveItems when the action failed, or raises the sell event and adds the present-box
 * size to notice. AddItems and RemoveItems mirror each other type by type and must stay in step.
 */
using President;
using President.Models;
using President.Models.Actions;
using President.Models.Defs;
using President.Models.Defs.Internals;
using System.Collections.Generic;

namespace President.Models
{
  [PresidentAction(ActionType.StorageBuilding_convert)]
  [MultiPlayAction(false)]
  public class StorageBuildingConvertAction : PresidentAction
  {
    [SerializableField("buildingId")]
    private int m_buildingId;
    [SerializableField("level")]
    private int m_buildingLevel;
    [SerializableField("count")]
    private int m_convertCount;
    [SerializableField("toPresentBox"), Optional]
    private List<Reward> m_toPresentBox;

    public StorageBuildingConvertAction()
    {
    }

    public StorageBuildingConvertAction(StorageBuildingModel model, int num, List<Reward> toPresentReward)
    {
      // Only the building id and level are stored; the def property rebuilds the parameter from
      // them.
      m_buildingId = model.building.building.id;
      m_buildingLevel = model.building.level;
      m_toPresentBox = toPresentReward;
      m_convertCount = num;
    }

    /// <summary>
    /// Looked up again on every access from m_buildingId and m_buildingLevel.
    /// </summary>
    private BuildingParameterDef def
    {
      get { return BuildingParameterDef.Get(Def<BuildingDef>.Get(m_buildingId), m_buildingLevel); }
    }

    public override bool PrepareImpl(UserModel user)
    {
      if (!this.IsManageable(user))
        return true;
      // Storage is reduced by the whole count before the rewards are granted; FinishImpl adds the
      // same count back if the action fails.
      user.storageBuildings.Remove(def, m_convertCount);
      AddItems(user);
      ManipulateDeck(() =>
      {
        foreach (var tracker in currentSession.trackers)
        {
          tracker.DeleteFromStorage(def, m_convertCount);
        }
      });
      currentSession.SetDirty();
      return true;
    }

    public override bool ExecuteImpl(UserModel context)
    {
      return true;
    }

    public override bool FinishImpl(UserModel user)
    {
      if (!this.IsManageable(user))
        return true;
      // On failure, the storage removal and every reward granted in PrepareImpl are reversed.
      if (this.failed)
      {
        user.storageBuildings.Add(def, m_convertCount);
        RemoveItems(user);
        currentSession.SetDirty();
      }
      else
      {
        user.session.events.StorageBuildingSell(def.building);
        // On success, the present-box entries are counted into notice, one per entry regardless of
        // amount.
        user.notice += m_toPresentBox.Count;
        user.SetDirty();
      }
      return true;
    }

    /// <summary>
    /// Grants each convert item times m_convertCount. For example, a coin reward of 50 with a count
    /// of 3 adds 150 coins. Each reward type is handled by the first matching cast, followed by
    /// continue.
    /// </summary>
    private void AddItems(UserModel user)
    {
      List<Reward> items = (def as IBuildingParameter).convertItems;

      foreach (var item in items)
      {
        CoinReward crewardsItem = item as CoinReward;
        if (crewardsItem != null)
        {
          user.coin += crewardsItem.GetAmount(user) * m_convertCount;
          continue;
        }
        ItemReward ireward = item as ItemReward;
        if (ireward != null)
        {
          // In a multiplayer session, metal-bar item rewards are not added here and fall through
          // to the remaining type checks.
          if (!Session.current.isMulti || !item.IsMetalBar())
          {
            user.items.Add(ireward.item, (uint)(ireward.GetAmount(user) * m_convertCount));
            continue;
          }
        }
        BattlePointReward battleReward = item as BattlePointReward;
        // Battle points are granted only outside multiplayer sessions.
        if (battleReward != null && !Session.current.isMulti)
        {
          user.battlePoint += battleReward.GetAmount(user) * m_convertCount;
          continue;
        }
        BuildingReward breward = item as BuildingReward;
        if (breward != null)
        {
          user.storageBuildings.Add(breward.building, breward.GetAmount(user) * m_convertCount, true, true);
          continue;
        }
      }

      // Present-box entries are charged at their amount, without the count multiplier: items are
      // paid and buildings are removed from storage.
      foreach (Reward item in m_toPresentBox)
      {
        ItemReward ireward = item as ItemReward;
        if (ireward != null)
        {
          if (!Session.current.isMulti || !item.IsMetalBar())
          {
            user.items.Pay(new List<ItemModel>(){
              new ItemModel(ireward.item, ireward.GetAmount(user))
            });
            continue;
          }
        }
        BuildingReward breward = item as BuildingReward;
        if (breward != null)
          user.storageBuildings.Remove(breward.building, breward.GetAmount(user));
      }

      currentSession.SetDirty();
    }

    /// <summary>
    /// Exact inverse of AddItems with the same multipliers and session checks. For example, the
    /// coin reward of 50 with a count of 3 takes back 150 coins; present-box items and buildings
    /// are given back.
    /// </summary>
    private void RemoveItems(UserModel user)
    {
      List<Reward> items = (def as IBuildingParameter).convertItems;

      foreach (var item in items)
      {
        CoinReward crewardsItem = item as CoinReward;
        if (crewardsItem != null)
        {
          user.coin -= crewardsItem.GetAmount(user) * m_convertCount;
          continue;
        }
        ItemReward ireward = item as ItemReward;
        if (ireward != null)
        {
          if (!Session.current.isMulti || !item.IsMetalBar())
          {
            user.items.Pay(new List<ItemModel>(){
              new ItemModel(ireward.item, ireward.GetAmount(user) * m_convertCount)
            });
            continue;
          }
        }
        BattlePointReward battleReward = item as BattlePointReward;
        if (battleReward != null && !Session.current.isMulti)
        {
          user.battlePoint -= battleReward.GetAmount(user) * m_convertCount;
          continue;
        }
        BuildingReward breward = item as BuildingReward;
        if (breward != null)
        {
          user.storageBuildings.Remove(breward.building, breward.GetAmount(user) * m_convertCount);
          continue;
        }
      }

      foreach (Reward item in m_toPresentBox)
      {
        ItemReward ireward = item as ItemReward;
        if (ireward != null)
        {
          if (!Session.current.isMulti || !item.IsMetalBar())
          {
            user.items.Add(ireward.item, (uint)ireward.GetAmount(user));
            continue;
          }
        }
        BuildingReward breward = item as BuildingReward;
        if (breward != null)
          user.storageBuildings.Add(breward.building, breward.GetAmount(user), true, true);
      }

      currentSession.SetDirty();
    }
  }

  internal static class StorageBuildingConvertActionExtensions
  {
    public static StorageBuildingConvertAction Convert(this IHasUserExecutor user, StorageBuildingModel model, int num, List<Reward> toPresentReward)
    {
      return user.Execute(new StorageBuildingConvertAction(model, num, toPresentReward));
    }
  }
}
