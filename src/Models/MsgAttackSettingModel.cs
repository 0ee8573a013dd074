/*
 * Attack-specific settings type that adds nothing to MsgSettingModel beyond its own constructor.
 */
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
  public class MsgAttackSettingModel : MsgSettingModel
  {
    #region Method

    public MsgAttackSettingModel()
      : base()
    {
    }

    #endregion
  }
}
