/*
 * On execute, increments the notice count of the current session's user and ignores the user that
 * is passed in; prepare just succeeds.
 */
using UnityEngine;

namespace President.Models
{
  [MultiPlayAction(false)]
  [PresidentAction(ActionType.User_updatePresent)]
  public class UpdatePresentAction : PresidentAction
  {
    public UpdatePresentAction()
      : base()
    {
    }

    public override bool PrepareImpl(UserModel user)
    {
      return true;
    }

    public override bool ExecuteImpl(UserModel user)
    {
      Session.current.user.notice++;
      return true;
    }
  }
}
