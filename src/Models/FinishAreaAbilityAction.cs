/*
 * Ends an area ability: the action finds its target ability in the current session, locks it
 * during prepare, and on execute removes it from the session's ability collection. The extension
 * method builds the action for a given ability and hands it to the shared executor.
 */
namespace President.Models
{
  using System.Collections.Generic;

  /// <summary>
	/// エリア能力終了
	/// </summary>
  [MultiPlayAction(false)]
  [DontBuffer]
  [PresidentAction(ActionType.Ability_areaComplete)]
  public class FinishAreaAbilityAction : SingleTargetAction<AreaAbilityModel>
  {
    #region constructor //////////////////////////////////

    public FinishAreaAbilityAction()
    {
    }

    public FinishAreaAbilityAction(AreaAbilityModel ability)
      : base(ability)
    {
    }

    #endregion //////////////////////////////////

    #region implement override methods ////////////////

    public override bool PrepareImpl(UserModel context)
    {
      var ability = this.GetValue(this.currentSession.abilities);

      // A missing or already locked ability makes prepare fail before the base check runs, so a
      // second finish of a locked ability is refused.
      if (ability == null)
      {
        return false;
      }
      else if (this.IsLocked(ability))
      {
        return false;
      }

      this.Lock(ability);

      return base.PrepareImpl(context);
    }

    public override bool ExecuteImpl(UserModel context)
    {
      var ability = this.GetValue(this.currentSession.abilities);

      if (ability != null)
      {
        this.currentSession.abilities.Remove(ability);
      }
      else
      {
        // If the ability is gone by execute time, execution reports failure and leaves the session
        // unchanged.
        return false;
      }

      return true;
    }

    #endregion
  }

  internal static class FinishAreaAbilityActionExtensions
  {
    public static FinishAreaAbilityAction AreaAbilityFinish(this UserModel user, AreaAbilityModel ability)
    {
      return UserActionExecutions.Execute<FinishAreaAbilityAction>(user, new FinishAreaAbilityAction(ability));
    }
  }
}
