/*
 * Abstract base for actions in which an attacker acts on a building. The building goes to the
 * BuildingAction base as the target. The attacker is kept twice: as a reference into the attacker
 * collection and as a reference to its definition.
 */
using President.Models;
using President.Models.Defs;

namespace President.Models {
    /// <summary>
    ///     建物行動
    /// </summary>
    public abstract class AttackerAction : BuildingAction {
        /// <summary>
        ///     アタッカーのid
        /// </summary>
        [SerializableField("attackerId")] protected Def<AttackerDef>.Ref m_attackerId;

        /// <summary>
        ///     アタッカーキー
        /// </summary>
        [SerializableField("attackerHash")]
        protected CollectionManager<AttackerModel>.Ref m_attacker;

        protected AttackerAction() {}

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public AttackerAction(AttackerModel attacker, BuildingModel target) : base(target) {
            m_attacker = attacker;
            m_attackerId = attacker.def.Reference;
        }
    }
}
