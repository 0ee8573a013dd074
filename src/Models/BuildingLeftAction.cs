/*
 * Leaves a building in place for the user. Preparation locks the target building before the base
 * preparation runs. Execution then hands the building to the collection's Left method and marks
 * the session dirty. This is not a multiplay action.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models {
    /// <summary>建物残留アクション</summary>
    [PresidentAction(ActionType.Building_left)]
    [MultiPlayAction(false)]
    public class BuildingLeftAction : BuildingAction {
     
        public BuildingLeftAction() {
        }

        /// <summary>建物残留</summary>
        public BuildingLeftAction(BuildingModel building)
            : base(building) {
        }

        /// <summary>実行処理</summary>
        public override bool PrepareImpl(UserModel user) {
            // ロック
            BuildingModel building = GetValue(user.buildings);
            // The lock is taken during preparation, so the building is already held before
            // execution looks it up again.
            Lock(building);
            return base.PrepareImpl(user);
        }

        /// <summary>実行処理</summary>
        public override bool ExecuteImpl(UserModel user) {
            BuildingModel building = GetValue(user.buildings);
            user.buildings.Left(building);
            currentSession.SetDirty();
            return true;
        }

    }

    static class BuildingLeftActionExtensions {
        /// <summary>建物残留</summary>
        public static BuildingLeftAction LeftBuilding(this IHasUserExecutor user, BuildingModel model) {
            var action = new BuildingLeftAction(model);
            return user.Execute(action);
        }
    }
}
