/*
 * Actions that end or advance a team session. The session constructor takes a snapshot of the
 * outcome: buyout info, plus one result per user that lists buildings short of resources, blocked
 * buildings and current population. FinishInTeamAction finishes the session on execute, or in
 * FinishImpl if the action failed, passing whether a buyout team was recorded.
 * ProgressInTeamAction reuses the same snapshot but only advances the session.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
  [MultiPlayAction(false)]
  [PresidentAction(ActionType.Team_finish)]
  public class FinishInTeamAction : PresidentAction
  {
    [SerializableField("userResults")]
    protected List<UserResult> m_userResults;
    [SerializableField("buyout")]
    protected BuyoutInfo m_buyout;

    public class BuyoutInfo
    {
      [SerializableField("teamId")]
      public int teamId;
      [SerializableField("hashes")]
      public List<CollectionManager<BuildingModel>.Ref> buildings;
    }

    public class UserResult
    {
      [SerializableField("userId")]
      public int userId;
      [SerializableField("insufficient")]
      public List<CollectionManager<BuildingModel>.Ref> insufficients;
      [SerializableField("block")]
      public List<CollectionManager<BuildingModel>.Ref> blocks;
      [SerializableField("people")]
      public long people;
    }

    public FinishInTeamAction()
      : base()
    {
    }

    public FinishInTeamAction(Session session)
    {
      m_buyout = CreateBuyoutInfo(session);
      m_userResults = session.allUsers.Select(x => CreateUserResult(session, x)).ToList();
    }

    public static BuyoutInfo CreateBuyoutInfo(Session session)
    {
      // Distinct team ids of all head buildings; exactly one id means a single team holds every
      // head building.
      var teamIds = new HashSet<int>(session.buildings.heads.GetAll().Select(x => x.user.GetTeamId()));
      var buildings = session.buildings.heads.GetAll();

      if (teamIds.Count == 1)
      {
        return new BuyoutInfo()
        {
          teamId = buildings.First().user.GetTeamId(),
          buildings = buildings.References().ToList()
        };
      }
      else
      {
        // With zero or several teams, teamId stays 0, which ExecuteImpl treats as no buyout.
        return new BuyoutInfo()
        {
          buildings = new List<CollectionManager<BuildingModel>.Ref>()
        };
      }
    }

    public static UserResult CreateUserResult(Session session, UserModel user)
    {
      var buildings = session.buildings.userBuildings[user];
      var opposites = new HashSet<TeamModel>(session.GetOppositeTeams(user));
      // Recalculated before currentPeople is copied into the result.
      user.RecalculatePopulation();

      // A blocked building has negative people supply and at least one supporting building that
      // receives people and belongs to a user on an opposing team.
      return new UserResult()
      {
        userId = user.id,
        insufficients = buildings.Where(x => !x.hasEnoughResource).References().ToList(),
        blocks = buildings.Where(x => x.GetPeopleSupply() < 0).Where( x => x.supportings.Any(y => y.ReceivePeople() && opposites.Contains(y.user.GetTeam()))).References().ToList(),
        people = user.population.currentPeople
      };
    }

    public override bool PrepareImpl(UserModel user)
    {
      Lock(user);
      return true;
    }

    public override bool ExecuteImpl(UserModel user)
    {
      currentSession.Finish(m_buyout.teamId != 0);
      return true;
    }

    public override bool FinishImpl(UserModel user)
    {
      if(failed)
      {
        // A failed action still finishes the session here, with the same buyout flag.
        currentSession.Finish(m_buyout.teamId != 0);
      }

      return true;
    }
  }

  [MultiPlayAction(false)]
  [PresidentAction(ActionType.Team_progress)]
  public class ProgressInTeamAction : FinishInTeamAction
  {
    public ProgressInTeamAction()
      : base()
    {
    }

    public ProgressInTeamAction(Session session)
      : base(session)
    {
    }

    public override bool ExecuteImpl(UserModel user)
    {
      currentSession.Progress();
      return true;
    }

    public override bool FinishImpl(UserModel user)
    {
      // Overridden so that a failed progress action does not finish the session.
      return true;
    }
  }

  static class FinishInTeamActionExtensions
  {
    public static FinishInTeamAction FinishInTeam(this UserModel user, Session session)
    {
      return user.Execute(new FinishInTeamAction(session));
    }

    public static ProgressInTeamAction ProgressInTeam(this UserModel user, Session session)
    {
      return user.Execute(new ProgressInTeamAction(session));
    }
  }
}
