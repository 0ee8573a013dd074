/*
 * Sells or cancels a building by removing it from the user's buildings, first crediting its coin
 * value when the user is manageable. The action is marked obsolete and is not a multiplay action.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models {
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Building_delete)]
    [System.Obsolete]
    public class BuildingDeleteAction : BuildingAction {
     
        public BuildingDeleteAction() {
        }

        /// <summary>売却</summary>
        public BuildingDeleteAction(BuildingModel building)
            : base(building) {
        }

        public override bool PrepareImpl(UserModel context) {
            // Preparation returns false in every case and never calls the base preparation, unlike
            // the other building actions.
            return false;
        }


        public override bool ExecuteImpl(UserModel user) {
            BuildingModel building = GetValue(user.buildings);

            // 代理管理対象ならコイン増加
            if (IsManageable(user)) {
                // The coin value is read before Delete runs, while the building is still intact.
                user.coin += building.GetCoin();
            }

            building.Delete();
            user.buildings.Remove(building);
            currentSession.SetDirty();
            return true;
        }

    }

    static class BuildingDeleteActionExtensions {
        /// <summary>売却</summary>
        public static BuildingDeleteAction Sale(this IHasUserExecutor user, BuildingModel model) {
            var action = new BuildingDeleteAction(model);
            return user.Execute(action);
        }

        /// <summary>購入取り消し</summary>
        public static BuildingDeleteAction Cancel(this IHasUserExecutor user, BuildingModel model) {
            var action = new BuildingDeleteAction(model);
            return user.Execute(action);
        }

    }
}
