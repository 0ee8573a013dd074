/*
 * Explodes a mine building against a set of attackers. PrepareImpl locks only the attackers.
 * ExecuteImpl subtracts a fixed damage from each living target and finishes those brought to zero
 * hp. It then emits ATTACKER_MINE on the building and breaks the building down. Finishing and
 * breakdown run only for local actions, while hp changes and events happen on both sides.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;

namespace President.Models {
    /// <summary>
    ///     地雷防御アクション
    /// </summary>
    [PresidentAction(ActionType.Attacker_explodeMine, "地雷建物")]
    [MultiPlayAction(false)]
    public class AttackerMineDefenseAction : SingleTargetAction<BuildingModel> {
        /// <summary>
        ///     ダメージを受けるアタッカー
        /// </summary>
        [SerializableField("targetAttackers", "ダメージを受けるアタッカー")] protected List<CollectionManager<AttackerModel>.Ref> m_attackers;

        /// <summary>
        ///     ダメージ
        /// </summary>
        [SerializableField("damage")] protected int m_damage;

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerMineDefenseAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerMineDefenseAction(BuildingModel building, IEnumerable<AttackerModel> targets, int damage) : base(building) {
            m_attackers = targets.References().ToList();
            // The damage comes from the caller rather than from any definition read here.
            m_damage = damage;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool PrepareImpl(UserModel context) {
            Lock(m_attackers.Values(currentSession.attackers));
            return true;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool ExecuteImpl(UserModel user) {
            var building = GetValue(currentSession.buildings);
            var _attackers = m_attackers.Values(currentSession.attackers).ToList();

            foreach (var target in _attackers) {
                if (target == null || target.hp <= 0) continue;

                // Example: hp 40 with damage 50 gives -10, so the target is finished, while hp 60
                // keeps the target alive at 10.
                target.hp -= m_damage;
                target.Emit(new AttackerModel.Event(AttackerModel.EventType.DAMAGE, target, _attackers));

                if (target.hp <= 0) {
                    if (!isRemoteAction) {
                        user.Finish(target);
                    }
                }
            }

            // If the building no longer resolves, no event is emitted and no breakdown runs, but
            // the attackers have already been damaged.
            building?.Emit(BuildingModel.EventType.ATTACKER_MINE, building);

            if (!isRemoteAction && building != null) {
                user.BreakdownBuilding(building);
            }

            currentSession.SetDirty();
            return true;
        }
    }

    internal static class AttackerMineDefenseActionExtensions {
        public static AttackerMineDefenseAction ExplodeMine(this IHasUserExecutor user, BuildingModel building, IEnumerable<AttackerModel> targets, int damage) {
            var executer = new AttackerMineDefenseAction(building, targets, damage);
            return user.Execute(executer);
        }
    }
}
