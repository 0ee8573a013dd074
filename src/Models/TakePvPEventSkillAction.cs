/*
 * Runs a building's active skill that starts a random PvP event: bomb a target building, take it
 * over, or gain coins. The coin value is read from the skill when the action is built. PrepareImpl
 * picks the event and, for the building events, a target building, and credits coins for the coin
 * event. ExecuteImpl builds a SkillInvokeContext whose callback applies the effect and passes it
 * to the session's PvpEventStart. The chosen event and target are kept on the action, so
 * ExecuteImpl works from what PrepareImpl chose.
 */
using President;
using President.Grid;
using President.Models;
using President.Models.Actions;
using President.Models.Skills;
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
  [PresidentAction(ActionType.BuildingSkill_takePvpRandomEvent)]
  [MultiPlayAction(true)]
  public class TakePvPEventSkillAction : DoubleTargetActiveSkillAction<BuildingModel>
  {

    [SerializableField("coin")]
    protected XorInt m_coin;
    [SerializableField("eventType")]
    private PvPSkillEvent m_eventType;

    public TakePvPEventSkillAction() : base()
    {

    }

    public TakePvPEventSkillAction(BuildingModel building) : base(building, null)
    {
      var param = building.activeSkill as TakeRandomPvpEventSkill;
      m_coin = param.skillParam.value;
    }

    public override bool PrepareImpl(UserModel user)
    {
      // Choosing runs only while m_eventType equals LOSING, so an event already set on the action
      // is not chosen again.
      if (m_eventType == PvPSkillEvent.LOSING)
      {
        BuildingModel building = GetPrimaryValue(user.buildings);
        var param = (building.activeSkill as TakeRandomPvpEventSkill);
        // Without configured rates, ChooseEvent picks among all events except LOSING.
        if (param.skillParam.rates.IsNullOrEmpty())
        {
          m_eventType = TakePvPEventSkillActionExtensions.ChooseEvent();
        }
        else
        {
          var p = param.skillParam.rates.ChooseByRates(true);
          // If ChooseByRates returns nothing, the event stays LOSING, so neither the target step
          // nor the coin step runs.
          if (p != null)
          {
            m_eventType = p.eventType;
          }
        }
        if (m_eventType.IsTargetBuilding())
        {
          var targetBuilding = user.ChoosePvpEventBuilding();
          if (targetBuilding != null)
          {
            // The target's version is recorded before UpdateVersion is called on it. This path
            // returns at once, so no coins are credited.
            secondaryTarget = targetBuilding.Reference();
            this.m_secondaryVersion = secondaryTarget.GetValue(user.buildings).version;
            secondaryTarget.GetValue(user.buildings).UpdateVersion();
            return secondaryTarget.isValid;
          }
          else
          {
            // With no building to target, the event falls back to COIN.
            m_eventType = PvPSkillEvent.COIN;
          }
        }

        if (m_eventType == PvPSkillEvent.COIN)
        {
          // Coins are credited in PrepareImpl; ExecuteImpl only attaches the same amount as a
          // CoinReward to the context.
          user.coin += m_coin;
        }
      }
      return true;
    }

    public override bool ExecuteImpl(UserModel user)
    {
      BuildingModel sourceBulding = GetPrimaryValue(user.buildings);
      if (sourceBulding != null)
      {
        Action onAfterWithoutTrigger = null;
        BuildingModel targetBuilding = GetSecondaryValue(user.buildings);
        List<BuildingModel> source = new List<BuildingModel>();
        CoinReward reward = null;

        PvPSkillEvent pvpEvent = m_eventType;
        switch (pvpEvent)
        {
          case PvPSkillEvent.BOMB:
            // Building events need the target chosen in PrepareImpl; if it no longer resolves, the
            // action fails.
            if (targetBuilding == null)
              return false;
            source.Add(targetBuilding);
            onAfterWithoutTrigger = () =>
            {
              Singleton<EffectController>.I.Show(Effects.BuildingExplosion, GridFacade.GridToWorld(targetBuilding.pos));
              user.buildings.Bomb(targetBuilding, string.Empty);
              currentSession.SetDirty();
            };
            break;
          case PvPSkillEvent.CHANGE_OWNER:
            if (targetBuilding == null)
              return false;
            source.Add(targetBuilding);
            onAfterWithoutTrigger = () =>
            {
              Singleton<EffectController>.I.Show(Effects.BuildComplete, GridFacade.GridToWorld(targetBuilding.pos));
              user.buildings.ChangeOwner(targetBuilding, user.Reference);
              currentSession.SetDirty();
            };
            break;
          case PvPSkillEvent.COIN:
            source.Add(sourceBulding);
            reward = new CoinReward() { value = m_coin };
            onAfterWithoutTrigger = () =>
            {
              user.SetDirty();
            };
            break;
          default:
            break;
        }
        // The effect callback goes into the context together with the source building and the list
        // of affected buildings, and the session runs it from there.
        SkillInvokeContext invokeContext = new SkillInvokeContext(sourceBulding, source, onAfterWithoutTrigger);
        invokeContext.coinReward = reward;
        currentSession.PvpEventStart(new PvpEventContext(m_eventType, invokeContext));
      }
      else
      {
        return false;
      }

      return true;
    }
  }

  internal static class TakePvPEventSkillActionExtensions
  {
    public static TakePvPEventSkillAction PvPEvent(this IHasUserExecutor user, BuildingModel building)
    {
      return user.Execute(new TakePvPEventSkillAction(building));
    }

    /// <summary>
    /// Uniform choice over every enum value except LOSING, so any value added to the enum becomes a
    /// possible event.
    /// </summary>
    public static PvPSkillEvent ChooseEvent()
    {
      var values = new List<PvPSkillEvent>();
      foreach (PvPSkillEvent e in Enum.GetValues(typeof(PvPSkillEvent)))
      {
        if (e != PvPSkillEvent.LOSING)
        {
          values.Add(e);
        }
      }
      return values.Choose();
    }

    public static BuildingModel ChoosePvpEventBuilding(this UserModel invokeUser)
    {
      IEnumerable<BuildingModel> targetBuildings;
      // With a valid team, the candidates are buildings whose user is on another team; otherwise,
      // buildings not owned by the invoking user.
      if (invokeUser.HasValidTeam())
      {
        targetBuildings = invokeUser.buildings.Where(x => !x.user.IsSameTeam(invokeUser.GetTeam()));
      }
      else
      {
        targetBuildings = invokeUser.buildings.Where(x => !x.IsOwned(invokeUser));
      }
      // 自分が所有する建物のイベント対象選択を削除 #5946
      return targetBuildings.Where(x => !(x is BlankBuildingModel) && CanTargetTo(x)).Choose();
    }

    /// <summary>
    /// A building can be targeted only if it is none of road, waterway, bridge, head, flag,
    /// promoting or already targeting, and is movable and not defended.
    /// </summary>
    public static bool CanTargetTo(BuildingModel building)
    {
      return !building.isRoad
        && !building.isWaterway
        && !building.isBridge
        && !building.IsHead()
        && !building.isPromoting
        && !building.IsTargeting()
        && !building.def.isFlag
        && building.def.isMoveable
        && !building.isDefended;
    }

    /// <summary>
    /// Only BOMB and CHANGE_OWNER need a target building.
    /// </summary>
    public static bool IsTargetBuilding(this PvPSkillEvent skillEvent)
    {
      return skillEvent == PvPSkillEvent.BOMB || skillEvent == PvPSkillEvent.CHANGE_OWNER;
    }
  }
}
