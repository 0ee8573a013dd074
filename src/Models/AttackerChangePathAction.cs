/*
 * Replaces an attacker's movement path. PrepareImpl locks the attacker. ExecuteImpl sets the
 * stored path together with the current time, emits CHANGE_PATH and marks the session dirty.
 */
using System.Collections.Generic;
using President.Models;
using UnityEngine;

namespace President.Models {
    /// <summary>
    /// </summary>
    [PresidentAction(ActionType.Attacker_changePath, "アタッカーの移動経路を更新")]
    [MultiPlayAction(false)]
    public class AttackerChangePathAction : SingleTargetAction<AttackerModel> {
        /// <summary>
        /// パス
        /// </summary>
        [SerializableField("path", "パス")] protected List<Vector2> m_path;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerChangePathAction() {}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AttackerChangePathAction(AttackerModel attacker, List<Vector2> path) : base(attacker) {
            // Only the reference is stored, so later changes the caller makes to this list are
            // seen when the action runs.
            m_path = path;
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

            // A missing attacker fails the action, and no path is set or event emitted.
            if (attacker == null) return false;

            attacker.SetPath(m_path, TimeProvider.time);

            attacker.Emit(AttackerModel.EventType.CHANGE_PATH);

            currentSession.SetDirty();
            return true;
        }
    }

    public static class AttackerChangePathActionExtensions {
        public static AttackerChangePathAction ChangePath(this UserModel user, AttackerModel model, List<Vector2> path) {
            return user.Execute(new AttackerChangePathAction(model, path));
        }
    }
}
