/*
 * Applies one attacker's attack to a list of other attackers. The constructor fixes the damage at
 * the attacker's level attackDamage and stores references to the targets. PrepareImpl locks the
 * targets and the attacker. ExecuteImpl subtracts the damage from each living target, finishes any
 * that drop to zero, and then emits a single attack event on the attacker.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;

namespace President.Models {
    /// <summary>
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Attacker_attackDefender, "アタッカーがディフェンダーにダメージを与える")]
    public class AttackerAttackDefenderAction : SingleTargetAction<AttackerModel> {
        /// <summary>
        ///     ダメージ
        /// </summary>
        [SerializableField("damage", "ダメージ")] protected int m_damage;

        /// <summary>
        ///     攻撃対象アタッカー
        /// </summary>
        [SerializableField("targetAttackers", "ダメージを受けるアタッカー")] protected List<CollectionManager<AttackerModel>.Ref> m_attackers;

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerAttackDefenderAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerAttackDefenderAction(AttackerModel attacker, IEnumerable<AttackerModel> targets) : base(attacker) {
            // Unlike attacks on buildings, no power or water bonus changes the damage here.
            m_damage = attacker.levelDef.attackDamage;
            m_attackers = targets.References().ToList();
        }

        /// <summary>
        ///     実行
        /// </summary>
        public override bool PrepareImpl(UserModel context) {
            Lock(m_attackers.Values(currentSession.attackers));
            Lock(GetValue(currentSession.attackers));
            return true;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool ExecuteImpl(UserModel context) {
            var attacker = GetValue(currentSession.attackers);
            var _attackers = m_attackers.Values(currentSession.attackers).ToList();

            if (attacker == null) {
                return false;
            }

            attacker.lastAttackAt = TimeProvider.time;

            foreach (var target in _attackers) {
                // Null or dead targets are skipped, so one action never finishes the same target
                // twice.
                if (target == null || target.hp <= 0) continue;
                target.hp -= m_damage;

                // ダメージを受ける
                target.Emit(new AttackerModel.Event(AttackerModel.EventType.DAMAGE, target, _attackers));

                // For example, hp 30 with damage 20 leaves 10, while hp 15 drops to -5 and is
                // finished. Finish runs here whether or not the action is remote, unlike the mine
                // action.
                if (target.hp <= 0) {
                    context.Finish(target);
                }
            }

            // 攻撃する
            attacker.Emit(new AttackerModel.Event(AttackerModel.EventType.ATTACK_DEFENDER, attacker, _attackers.ToList()));

            currentSession.SetDirty();
            return true;
        }
    }

    public static class AttackerAttackDefenderActionExtensions {
        public static AttackerAttackDefenderAction AttackDefender(this UserModel user, AttackerModel attacker,
            IEnumerable<AttackerModel> targets) {
            return user.Execute(new AttackerAttackDefenderAction(attacker, targets));
        }
    }
}
