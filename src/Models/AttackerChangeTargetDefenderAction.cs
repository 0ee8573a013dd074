/*
 * Sets another attacker as an attacker's target. Both are resolved from the session's attacker
 * collection in ExecuteImpl, but only the acting attacker is locked in PrepareImpl. A missing
 * attacker or target makes the action fail. Otherwise the target is set inside Modify,
 * CHANGE_TARGET is emitted and the session is marked dirty.
 */
using President.Models;

namespace President.Models {
    /// <summary>
    ///     アタッカー目標再設定
    /// </summary>
    [PresidentAction(ActionType.Attacker_changeTargetDefender, "ディフェンダーの目標を変更")]
    [MultiPlayAction(false)]
    public class AttackerChangeTargetDefenderAction : SingleTargetAction<AttackerModel> {
        /// <summary>
        ///     次の目標
        /// </summary>
        [SerializableField("target", "目標アタッカー"), TemporaryOptional] protected CollectionManager<AttackerModel>.Ref m_target;
        
        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerChangeTargetDefenderAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerChangeTargetDefenderAction(AttackerModel attacker, AttackerModel target) : base(attacker) {
            // The target attacker is stored as a reference into the attacker collection, so it is
            // resolved again when the action runs.
            m_target = target;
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
            // The target is looked up in the same attackers collection as the acting attacker, not
            // among the buildings.
            var target = m_target.GetValue(currentSession.attackers);

            if (attacker == null || target == null) {
                return false;
            }

            using (currentSession.attackers.Modify(attacker)) {
                attacker.SetTargetAttacker(target);
            }

            attacker.Emit(AttackerModel.EventType.CHANGE_TARGET);

            currentSession.SetDirty();
            return true;
        }
    }

    public static class AttackerChangeTargetDefenderActionExtensions {
        public static AttackerChangeTargetDefenderAction ChangeTargetDefender(this UserModel user, AttackerModel model, AttackerModel target) {
            return user.Execute(new AttackerChangeTargetDefenderAction(model, target));
        }
    }
}
