/*
 * Lets one building report to a defense building. The reporting building is the action's target,
 * and m_building is the defense building that receives the report. ExecuteImpl makes sure the
 * receiver has a defense ability, creating it if missing, and stamps its time and reported flag.
 * It then emits ATTACKER_REPORT on the reporting building. Unless the action is remote, it issues
 * a separate BreakdownBuilding action on the reporting building.
 */
using System;
using System.Linq;
using UnityEngine;

namespace President.Models {
    /// <summary>
    /// 防衛施設に通報
    /// </summary>
    [PresidentAction(ActionType.Attacker_reportDefenseBuilding, "防衛施設に通報")]
    [MultiPlayAction(false)]
    public class AttackerReportDefenseBuildingAction : SingleTargetAction<BuildingModel> {
        [TemporaryOptional]
        [SerializableField("building", "通報先の建物")]
        protected CollectionManager<BuildingModel>.Ref m_building;

        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        /// <summary>
        /// シリアライズ時に利用するコンストラクタ
        /// </summary>
        public AttackerReportDefenseBuildingAction() {}

        /// <summary>
        /// building is the reporting building and becomes the action's target. target is the
        /// defense building that receives the report. The ability hash comes from target's
        /// defense ability if it has one, or is freshly generated.
        /// </summary>
        public AttackerReportDefenseBuildingAction(BuildingModel building, BuildingModel target) : base(building) {
            m_building = new CollectionManager<BuildingModel>.Ref( target );

            var ability = target.abilities.OfType<DefenseBuildingAbilityModel>().FirstOrDefault();
            if (ability == null) {
                m_abilityHash = HashGenerator.defaultGenerator.Generate();
            } else {
                m_abilityHash = ability.hash;
            }
        }

        public override bool PrepareImpl(UserModel context) {
            var building = m_building.GetValue(currentSession.buildings);
            Lock(building);
            // Locks both buildings, the receiving building first and then the reporting one.
            Lock(GetValue(currentSession.buildings));
            return true;
        }

        /// <summary>
        /// 具体的なアクション内容
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteImpl(UserModel user) {
            // Despite the variable name, this holds the reporting building, not an AttackerModel.
            var attacker = target.GetValue(currentSession.buildings);
            var building = m_building.GetValue(currentSession.buildings);
            using ( currentSession.buildings.Modify(building, false) ) {
                var ability = building.defenseBuildingAbility;
                // Unlike the put-defender action, creating the ability here does not call
                // StartDefense. The ability exists with its time window but defense is not
                // started.
                if ( ability == null ) {
                    var interval = building.defenseParam.effectTime;
                    ability = new DefenseBuildingAbilityModel( time, time + interval, m_abilityHash );
                    building.abilities.Add( ability );
                }

                ability.lastDefenseActionAt = TimeProvider.time;
                // The reported flag is set on the receiver's ability, whether the ability already
                // existed or was just created.
                ability.reported = true;
            }

            attacker.Emit( BuildingModel.EventType.ATTACKER_REPORT );
            // Remote executions skip this step. Only a locally originated report issues the
            // breakdown, which runs as its own action with its own hash.
            if ( !isRemoteAction ) {
                user.BreakdownBuilding( attacker );
            }

            currentSession.SetDirty();

            return true;
        }
    }

    internal static class AttackerReportDefenseBuildingActionExtensions {
        public static AttackerReportDefenseBuildingAction ReportDefenseBuilding( this IHasUserExecutor user, BuildingModel building, BuildingModel target ) {
            var a = new AttackerReportDefenseBuildingAction(building, target);
            return user.Execute( a );
        }
    }
}
