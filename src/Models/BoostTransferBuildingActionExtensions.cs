/*
 * Builds a transfer-boost action for the building, runs it through UserActionExecutions.Execute,
 * and returns that instance.
 */
using UnityEngine;
using President.Grid;

namespace President.Models
{
    static class BoostTransferBuildingActionExtensions
    {
        public static BoostTransferBuildingAction BoostTransferBuilding(this IHasUserExecutor user, BuildingModel building)
        {
            var action = new BoostTransferBuildingAction(building);

            UserActionExecutions.Execute(user, action);

            return action;
        }
    }
}
