/*
 * Player level-up action. CanLevelUp returns the next level only when that level exists, its id is
 * not 9999, and the current population meets its people requirement. TryLevelUp executes a
 * LevelUpAction for that level, or returns null. Prepare locks the user, and execute unlocks the
 * user after setting the level and emitting LEVEL_UP.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
  [PresidentAction(ActionType.User_levelup)]
  [MultiPlayAction(false)]
  public class LevelUpAction : PresidentAction
  {
    [SerializableField("levelId")]
    Def<LevelDef>.Ref m_level;

    public LevelUpAction()
      : base()
    {
    }

    public LevelUpAction(LevelDef level)
      : base()
    {
      m_level = level.Reference;
    }

    public override bool PrepareImpl(UserModel user)
    {
      Lock(user);
      return true;
    }

    // 成功したときに呼ばれる
    public override bool ExecuteImpl(UserModel user)
    {
      user.level = m_level.Value;
      if(Session.current.isMulti)
      {
        // In multiplay the effective level is also updated.
        user.UpdateEffectiveLevel();
      }
      else if(Session.current.isMyCityAndSinglePlay && m_level.Value.id == 7)
      {
        // In single play on the player's own city, reaching level id 7 sends a native tracking
        // event with the user id as JSON.
        President.Native.TrackAdjustRegistrationEvent("{\"userid\":" + user.id + "}");
      }
      user.Emit(UserModel.EventType.LEVEL_UP, user.level);
      Unlock(user);
      return true;
    }
  }

  static class LevelUpActionExtensions
  {
    static Logger logger = new Logger("president.models.level_up_action_extensions");

    public static LevelDef CanLevelUp(this UserModel user)
    {
      var next = user.level.GetNextLevel();
      if(next != null && next.id != 9999 && user.population.currentPeople >= next.people)
      {
        return next;
      }
      return null;
    }

    public static LevelUpAction TryLevelUp(this UserModel user)
    {
      var next = CanLevelUp(user);
      if(next != null)
      {
        return user.Execute(new LevelUpAction(next));
      }

      return null;
    }
  }
}
