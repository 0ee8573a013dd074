/*
 * Team level-up action. CanLevelUp walks forward from the team's level one GetNextLevel step at a
 * time, for as long as the team's current people meet the next level's requirement, so one action
 * can skip several levels. It returns null when no step is reached. Prepare locks the team found
 * in the session, and execute sets that team's level.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
  [PresidentAction(ActionType.Team_levelup)]
  [MultiPlayAction(false)]
  public class TeamLevelUpAction : PresidentAction
  {
    [SerializableField("teamId")]
    CollectionManager<TeamModel>.Ref m_team;

    [SerializableField("levelId")]
    Def<TeamLevelDef>.Ref m_level;

    public TeamLevelUpAction()
      : base()
    {
    }

    public TeamLevelUpAction(TeamModel team, TeamLevelDef level)
      : base()
    {
      m_team = new CollectionManager<TeamModel>.Ref(team);
      m_level = level.Reference;
    }

    public override bool PrepareImpl(UserModel user)
    {
      Lock(m_team.GetValue(currentSession.teams));
      return true;
    }

    // 成功したときに呼ばれる
    public override bool ExecuteImpl(UserModel user)
    {
      m_team.GetValue(currentSession.teams).level = m_level.Value;
      Unlock(user.GetTeam());
      return true;
    }
  }

  static class TeamLevelUpActionExtensions
  {
    static Logger logger = new Logger("president.models.level_up_action_extensions");

    public static TeamLevelDef CanLevelUp(this TeamModel team)
    {
      var base_level = team.level;
      for(; ; )
      {
        var next = base_level.GetNextLevel();
        if(next == null)
        {
          break;
        }

        if(TeamModel.GetCurrentPeople(team) < next.people)
        {
          break;
        }

        base_level = next;
      }

      // Example: a team at level 2 whose people meet levels 3 and 4 but not 5 gets level 4; if
      // they meet none of these, the result is null.
      return team.level == base_level ? null : base_level;
    }

    public static TeamLevelUpAction TryLevelUp(this UserModel user, TeamModel team)
    {
      var next = CanLevelUp(team);
      if(next != null)
      {
        return user.Execute(new TeamLevelUpAction(team, next));
      }

      return null;
    }
  }
}
