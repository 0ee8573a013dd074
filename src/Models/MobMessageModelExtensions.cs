/*
 * Checks a mob message against a user. It passes only when every condition's
 * IsValidWithoutProgress check holds, and a null or empty condition list counts as valid.
 */
using System.Collections.Generic;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
  public static class MobMessageModelExtensions
  {
    public static bool IsValid(this MobMessageModel model, UserModel user)
    {
      List<TargetUserCondtion> conditions = model.conditions;
      if (conditions != null)
      {
        foreach (TargetUserCondtion condition in conditions)
        {
          if (!condition.IsValidWithoutProgress(user))
          {
            return false;
          }
        }
      }
      return true;
    }
  }
}
