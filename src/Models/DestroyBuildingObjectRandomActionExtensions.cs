/*
 * Extension that builds a DestroyBuildingObjectRandomAction for the two buildings, passes it to
 * UserActionExecutions.Execute for the given user and returns that result.
 */
using UnityEngine;

namespace President.Models
{
    internal static class DestroyBuildingObjectRandomActionExtensions
    {
        public static DestroyBuildingObjectRandomAction
          GetDestroyBuildingObjectRandomActiveSkill(this IHasUserExecutor user, BuildingModel building, BuildingModel destroyBuilding)
        {
            return UserActionExecutions
                .Execute<DestroyBuildingObjectRandomAction>(user, new DestroyBuildingObjectRandomAction(building, destroyBuilding));
        }
    }
}
