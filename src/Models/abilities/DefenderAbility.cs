using President.Models.Skills;
using UnityEngine;

namespace President.Models.abilities
{
    using President.Grid;
    using President.Models.Defs;

    /// <summary>
    /// 防衛アビリティ
    /// </summary>
    [SubClassAttribute(AbilityType.DEFENCE)]
    public class DefenderAbility : AttackerAbility
    {
        /// <summary>
        /// パラメーター
        /// </summary>
        [SerializableField("param", "パラメーター"), TemporaryOptional]
        protected AbilityParam m_param = new AbilityParam();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public DefenderAbility()
        {
        }

        /// <summary>
        /// パラメーター
        /// </summary>
        public AbilityParam param { get { return m_param; } }

        /// <summary>
        /// パラメーター
        /// </summary>
        public class AbilityParam
        {
            /// <summary>
            /// コンストラクター
            /// </summary>
            public AbilityParam()
            { }
        }
    }
}
