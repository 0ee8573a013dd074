/*
 * Creates an attacker spawned by a building that has a generateAttacker ability. PrepareImpl
 * checks that the building and ability exist, counts the generation, stamps its time and locks the
 * building. ExecuteImpl builds the AttackerModel from the action's hash, definition, level,
 * position and target, plus a reference to the spawning building. It then adds the model to the
 * session's attackers and emits CREATE.
 */
using UnityEngine;
using Model = President.Models.Defs.AttackerDef;

namespace President.Models {
    /// <summary>
    ///     アタッカー生成アクション
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Attacker_generate, "アタッカーを生成")]
    public class AttackerGenerateAction : ModelGeneratingWithTargetAction<AttackerModel, BuildingModel> {
        /// <summary>
        ///     アタッカーid
        /// </summary>
        [SerializableField("attackerId", "配置するアタッカー")] public Def<Model>.Ref m_attacker;

        /// <summary>
        ///     アタッカーレベル
        /// </summary>
        [SerializableField("level", "配置するアタッカーのレベル")] public XorInt m_level;

        /// <summary>
        ///     生成場所 X
        /// </summary>
        [SerializableField("x"), TemporaryOptional] protected XorFloat m_x;

        /// <summary>
        ///     生成場所 Y
        /// </summary>
        [SerializableField("y"), TemporaryOptional] protected XorFloat m_y;

        /// <summary>
        ///     攻撃ターゲットビルディング
        /// </summary>
        [SerializableField("target", "ターゲット建物"), TemporaryOptional] protected CollectionManager<BuildingModel>.Ref m_target;

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerGenerateAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerGenerateAction(BuildingModel building, Model attacker, int level, Vector2 pos, BuildingModel target) : base(building) {
            // The definition, level and position are converted to their stored field types by
            // assignment, and the target building becomes a collection reference.
            m_attacker = attacker.Reference;
            m_level    = level;

            m_target = target;
            m_x      = pos.x;
            m_y      = pos.y;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool PrepareImpl(UserModel context) {
            var building = GetValue(Session.current.buildings);

            if (building == null || building.generateAttackerAbility == null) {
                return false;
            }

            // The counter and timestamp change during preparation, before ExecuteImpl checks the
            // target.
            building.generateAttackerAbility.generateAttackerCount++;
            building.generateAttackerAbility.lastGenerateAt = TimeProvider.time;

            Lock(building);
            return true;
        }

        public override bool ExecuteImpl(UserModel user) {
            var building = GetValue(Session.current.buildings);
            var target   = m_target.GetValue(currentSession.buildings);

            // Both the spawning building and the target must still resolve, or no attacker is
            // created.
            if (building == null || target == null) {
                return false;
            }

            // The building's own reference is passed as the last argument, where AttackerPutAction
            // passes null.
            var attacker = new AttackerModel(m_hash, m_attacker.Value, m_level, user, m_x, m_y, m_target, building.Reference<BuildingModel>());
            
            currentSession.attackers.Add(attacker);
            // CREATE is emitted after Add, carrying the new attacker and the user.
            currentSession.attackers.Emit(Attackers.EventType.CREATE, attacker, user);
            currentSession.SetDirty();
            return true;
        }
    }

    internal static class AttackerGenerateActionExtensions {
        public static AttackerGenerateAction generateAttacker(this IHasUserExecutor                         user, BuildingModel building,
                                                              President.Models.Defs.AttackerDef attacker, int                 level,
                                                              Vector2                           pos,      BuildingModel       target) {
            var executer = new AttackerGenerateAction(building, attacker, level, pos, target);
            return user.Execute(executer);
        }
    }
}
