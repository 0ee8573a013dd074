/*
 * Builds a buyout-area action for the given building and area and runs it through
 * UserActionExecutions.Execute.
 */
namespace President.Models
{
    using UnityEngine;


    static class ChangeBuyoutCoinActionExtensions
    {
        public static ChangeBuyoutCoinAction SetChangeBuyoutArea(this IHasUserExecutor user, BuildingModel building, RectArea area)
        {
            return UserActionExecutions.Execute(user, new ChangeBuyoutCoinAction(building, area));
        }
    }
}
