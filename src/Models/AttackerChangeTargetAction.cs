/*
 * Points an attacker at a new target building. The attacker is locked in PrepareImpl, while the
 * target is only looked up in ExecuteImpl. The action fails if either no longer resolves in the
 * session. Otherwise it sets the target inside the attacker collection's Modify scope, emits
 * CHANGE_TARGET and marks the session dirty.
 */
using President.Models;
using GridFacade = President.Grid.GridFacade;

namespace President.Models {
    /// <summary>
    ///     アタッカー目標再設定
    /// </summary>
    [PresidentAction(ActionType.Attacker_changeTarget, "アタッカーの目標を変更")]
    [MultiPlayAction(false)]
    public class AttackerChangeTargetAction : SingleTargetAction<AttackerModel> {
        /// <summary>
        ///     次の目標
        /// </summary>
        [SerializableField("target", "目標建物"), TemporaryOptional] protected CollectionManager<BuildingModel>.Ref m_target;

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerChangeTargetAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerChangeTargetAction(AttackerModel attacker, BuildingModel target) : base(attacker) {
            // The building becomes a collection reference by assignment, so the target is looked
            // up again when the action runs rather than held directly.
            m_target = target;
        }

        /// <summary>
        ///     実行
        /// </summary>
        public override bool PrepareImpl(UserModel user) {
            Lock(GetValue(currentSession.attackers));
            return true;
        }

        /// <summary>
        ///     実行
        /// </summary>
        public override bool ExecuteImpl(UserModel user) {
            var attacker = GetValue(currentSession.attackers);
            var target = m_target.GetValue(currentSession.buildings);

            // A target that no longer resolves makes the action return false, and the attacker's
            // current target is kept.
            if (attacker == null || target == null) {
                return false;
            }

            using (currentSession.attackers.Modify(attacker)) {
                attacker.SetTargetBuilding(target);
            }

            attacker.Emit(AttackerModel.EventType.CHANGE_TARGET);

            currentSession.SetDirty();
            return true;
        }
    }

    public static class AttackerChangeTargetActionExtensions {
        public static AttackerChangeTargetAction ChangeTarget(this UserModel user, AttackerModel model, BuildingModel building) {
            return user.Execute(new AttackerChangeTargetAction(model, building));
        }
    }
}
