/*
 * Convenience entry points that build a time-boost action and run it through
 * UserActionExecutions.Execute. The two plain variants use EFFECT_AREA and the two All variants
 * use ALL_AREA. The rate-based and All subclasses are returned as the
 * BoostBuildingCompleteTimeAction base type.
 */
using UnityEngine;

namespace President.Models
{
    using Grid;

    static class BoostBuildingCompleteTimeActionExtensions
    {
        public static BoostBuildingCompleteTimeAction BoostCompleteBuildings(this IHasUserExecutor user, BuildingModel building)
        {
            // Targets only buildings inside this building's effect area.
            return UserActionExecutions.Execute(user, new BoostBuildingCompleteTimeAction(building, BoostBuildingCompleteTimeAction.TargetType.EFFECT_AREA));
        }

        public static BoostBuildingCompleteTimeAction BoostCompletePercentBuildings(this IHasUserExecutor user, BuildingModel building)
        {
            return UserActionExecutions.Execute(user, new BoostBuildingCompleteTimePercentAction(building, BoostBuildingCompleteTimeAction.TargetType.EFFECT_AREA));
        }

        public static BoostBuildingCompleteTimeAction BoostCompleteAllBuildings(this IHasUserExecutor user, BuildingModel building)
        {
            // The All subclass is paired with ALL_AREA, so its targets are not filtered by area.
            return UserActionExecutions.Execute(user, new BoostAllBuildingCompleteTimeAction(building, BoostBuildingCompleteTimeAction.TargetType.ALL_AREA));
        }

        public static BoostBuildingCompleteTimeAction BoostCompletePercentAllBuildings(this IHasUserExecutor user, BuildingModel building)
        {
            return UserActionExecutions.Execute(user, new BoostAllBuildingCompleteTimePercentAction(building, BoostBuildingCompleteTimeAction.TargetType.ALL_AREA));
        }
    }
}
