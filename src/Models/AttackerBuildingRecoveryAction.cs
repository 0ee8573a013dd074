/*
 * Restores broken-down buildings through two actions. The plain action calls Recovery inside a
 * Modify scope. When the session is the player's own city and not multiplayer, it also overrides
 * version handling and completes sync locally with SuccessSync. The gold variant first runs the
 * plain recovery and then finishes the broken ability it captured at construction. Two extension
 * methods create each action and run it through the executor.
 */
using System.Linq;

namespace President.Models {
    /// <summary>
    /// 機能停止した建物をリカバリする
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Attacker_buildingRecovery, "機能停止した建物がリカバリする(HPを回復する)")]
    public class AttackerBuildingRecoveryAction : BuildingAction {
        /// <summary>
        /// シリアライズ時に利用するコンストラクタ
        /// </summary>
        public AttackerBuildingRecoveryAction() {
        }

        public AttackerBuildingRecoveryAction(BuildingModel building) : base( building ) {
        }

        /// <summary>
        /// Returns true only in a single-player session in the player's own city, which is the same
        /// condition SyncImpl checks.
        /// </summary>
        protected override bool DontManipulateVersion() {
            return Session.current.isMyCity && !Session.current.isMulti;
        }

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
            if (building == null) {
                return false;
            }
            using ( user.buildings.Modify(building, true) ) {
                building.Recovery();
            }

            currentSession.SetDirty();

            return true;
        }

        public override void SyncImpl(UserModel user) {
            // In that case sync is settled on the spot with SuccessSync. In every other case the
            // base class sync path runs.
            if (Session.current.isMyCity && !Session.current.isMulti) {
                SuccessSync();
            } else {
                base.SyncImpl(user);
            }
        }
    }

    /// <summary>
    /// 機能停止した建物をゴールドで即時リカバリする
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Attacker_buildingRecoveryWithGold, "機能停止した建物を即時リカバリする(HPを回復する)")]
    public class AttackerBuildingRecoveryWithGoldAction : AttackerBuildingRecoveryAction {
        [SerializableField("gold")]
        protected int m_gold;

        [SerializableField("ability")]
        protected CollectionManager<BuildingAbilityModel>.Ref m_ability;

        public AttackerBuildingRecoveryWithGoldAction() {

        }

        public AttackerBuildingRecoveryWithGoldAction(BuildingModel building, int gold) : base( building ) {
            m_gold = gold;
            // Picks the first BrokenBuildingAbilityModel on the building. If there is none,
            // FirstOrDefault yields null and that null is passed to the Ref constructor as it is.
            var ability = building.abilities.OfType<BrokenBuildingAbilityModel>().FirstOrDefault();
            m_ability = new CollectionManager<BuildingAbilityModel>.Ref(ability);
        }

        public override bool ExecuteImpl(UserModel user) {
            // The base result is discarded, so this override returns true even when the base found
            // no building.
            base.ExecuteImpl(user);

            var building = target.GetValue(user.buildings);
            if (building != null && m_ability != null) {
                // The ability is resolved by the reference captured at construction. If it is no
                // longer in the building's abilities, the lookup returns null and nothing is
                // finished.
                var ability = m_ability.GetValue(building.abilities);
                if (ability != null) {
                    user.buildings.FinishAbility(building, ability, user);
                }
            }

            return true;

        }
    }


    internal static class AttackerBuildingRecoveryActionActionExtensions {
        public static AttackerBuildingRecoveryAction RecoveryBuilding( this IHasUserExecutor user, BuildingModel model ) {
            var a = new AttackerBuildingRecoveryAction( model );
            return user.Execute( a );
        }

        /// <summary>
        /// Gold is stored on the action as given. The value is not checked here.
        /// </summary>
        public static AttackerBuildingRecoveryWithGoldAction RecoveryBuildingWithGold( this IHasUserExecutor user, BuildingModel model, int gold ) {
            var a = new AttackerBuildingRecoveryWithGoldAction( model, gold );
            return user.Execute( a );
        }
    }
}
