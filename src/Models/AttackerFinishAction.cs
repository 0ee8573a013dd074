/*
 * Removes an attacker from the session. When a living attacker that a building created is removed,
 * that building's defense ability counter of created defenders drops by one. The attacker is then
 * removed from the collection, given the display delay, and deleted. The Finish extension defaults
 * the delay to zero.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models {
    /// <summary>
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Attacker_finish, "アタッカーをフィールドから削除")]
    public class AttackerFinishAction : SingleTargetAction<AttackerModel> {
        [SerializableField("delay", "実際に画面から消えるまでのディレイ"), TemporaryOptional]
        protected float m_delay;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerFinishAction() {}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerFinishAction(AttackerModel attacker, float delay) : base(attacker) {
            m_delay = delay;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool PrepareImpl(UserModel user) {
            Lock(GetValue(currentSession.attackers));

            return true;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool ExecuteImpl(UserModel user) {
            var attacker = GetValue(currentSession.attackers);
            if (attacker == null) return false;

            // An attacker at zero or lower hp skips the decrement, so one killed by damage leaves
            // the counter unchanged.
            if (attacker.hp > 0 && attacker.createBy != null) {
                var building = attacker.createBy.GetValue(currentSession.buildings);

                if (building != null) {
                    var ability = building.defenseBuildingAbility;
                    if (ability != null) {
                        ability.createDefenderCount -= 1;
                    }
                }
            }

            currentSession.attackers.Remove(attacker);
            // The delay is set before Delete so that it is already on the model when deletion
            // happens.
            attacker.delay = m_delay;
            attacker.Delete();

            currentSession.SetDirty();
            return true;
        }
    }

    public static class AttackerFinishActionExtensions {
        public static AttackerFinishAction Finish(this UserModel user, AttackerModel model, float delay = 0f) {
            return user.Execute(new AttackerFinishAction(model, delay));
        }
    }
}
