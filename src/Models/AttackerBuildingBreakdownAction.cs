/*
 * Puts a user's building into a broken-down state, and provides an extension method that builds
 * this action and runs it through the user's executor. The building-taking constructor stores a
 * freshly generated ability hash. PrepareImpl locks the building. ExecuteImpl looks the building
 * up again, calls Breakdown inside a Modify scope and marks the session dirty.
 */
namespace President.Models {
    /// <summary>
    /// 建物を機能停止にする
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Attacker_buildingBreakdown, "建物が機能停止になる")]
    public class AttackerBuildingBreakdownAction : BuildingAction {
        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        /// <summary>
        /// シリアライズ時に利用するコンストラクタ
        /// </summary>
        public AttackerBuildingBreakdownAction() {
        }

        public AttackerBuildingBreakdownAction(BuildingModel building) : base( building ) {
            // The hash is created once and kept in a serialized field, so a deserialized copy of
            // this action passes the same hash to Breakdown.
            m_abilityHash = HashGenerator.defaultGenerator.Generate();
        }

        /// <summary>
        /// Locks whatever GetValue returns and reports success without checking whether the
        /// building was found.
        /// </summary>
        public override bool PrepareImpl(UserModel user) {
            var building = GetValue(user.buildings);
            Lock( building );
            return true;
        }

        /// <summary>
        /// 実際の処理を行います
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteImpl(UserModel user) {
            var building = GetValue(user.buildings);
            // If the building has left the user's collection, the action fails and the session is
            // not marked dirty.
            if (building == null) {
                return false;
            }
            using ( user.buildings.Modify(building, true) ) {
                building.Breakdown(time, m_abilityHash);
            }
            currentSession.SetDirty();
            return true;
        }
    }

    internal static class BuildingBreakdownActionActionExtensions {
        /// <summary>
        /// Returns the action that Execute hands back, not a success flag.
        /// </summary>
        public static AttackerBuildingBreakdownAction BreakdownBuilding( this IHasUserExecutor user, BuildingModel model ) {
            var a = new AttackerBuildingBreakdownAction( model );
            return user.Execute( a );
        }
    }
}
