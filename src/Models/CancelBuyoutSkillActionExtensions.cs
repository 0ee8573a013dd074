/*
 * Wraps construction of a buyout-cancel skill action and its execution through
 * UserActionExecutions.Execute into one extension call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace President.Models
{
    internal static class CancelBuyoutSkillActionExtensions
    {
        public static CancelBuyoutSkillAction forceCancelBuyoutBySkill(this IHasUserExecutor user, BuildingModel building, List<string> hashList, List<int> secondaryVersionList)
        {
            return UserActionExecutions.Execute(user, new CancelBuyoutSkillAction(building, hashList, secondaryVersionList));
        }
    }
}
