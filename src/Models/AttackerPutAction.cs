/*
 * Places an attacker from a specialist item the user holds. PrepareImpl locks the target building.
 * ExecuteImpl creates the AttackerModel from the item's attacker definition, level, position and
 * target. It then adds the model to the session, emits CREATE and takes one of the item from the
 * user's items.
 */
using UnityEngine;
using Model = President.Models.Defs.SpecialistItemDef;

namespace President.Models {
    /// <summary>
    ///     アタッカー配置アクション
    /// </summary>
    [PresidentAction(ActionType.Attacker_put, "アタッカーを配置")]
    [MultiPlayAction(false)]
    public class AttackerPutAction : ModelGeneratingAction<AttackerModel> {
        /// <summary>
        ///     アタッカーid
        /// </summary>
        [SerializableField("itemId", "配置するアタッカー")] public Def<President.Models.Defs.ItemDef>.Ref<Model> m_item;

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
        public AttackerPutAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerPutAction(Model item, int level, Vector2 pos, BuildingModel target) {
            // The item is stored as a typed reference, so m_item.Value yields the specialist item
            // whose attacker definition ExecuteImpl reads.
            m_item = item.Reference;
            m_level = level;

            m_target = target;
            m_x = pos.x;
            m_y = pos.y;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override bool PrepareImpl(UserModel context) {
            // Only the target building is locked, since no spawning building is involved.
            Lock(
                 m_target.GetValue(currentSession.buildings)
                );
            return true;
        }

        public override bool ExecuteImpl(UserModel user) {
            // The last argument is null here, where AttackerGenerateAction passes the spawning
            // building's reference.
            var attacker = new AttackerModel(m_hash, m_item.Value.attacker, m_level, user, m_x, m_y, m_target, null);

            currentSession.attackers.Add(attacker);
            currentSession.attackers.Emit(Attackers.EventType.CREATE, attacker, user);

            // デッキから外すとか
            user.items.Sub(m_item.Value, 1);

            currentSession.SetDirty();
            return true;
        }
    }

    internal static class AttackerPutActionExtensions {
        public static AttackerPutAction PutAttacker(this IHasUserExecutor user, Model item, int level, Vector2 pos, BuildingModel target) {
            var executer = new AttackerPutAction(item, level, pos, target);
            return user.Execute(executer);
        }
    }
}
