namespace President.Models.abilities
{
    using President.Models.Defs;

    /// <summary>
    /// 生産物から建物のお金を獲得するアビリティ
    /// </summary>
    [SubClassAttribute(AbilityType.COLLECT_COIN)]
    public class CollectCoinAbility : AttackerAbility
    {
        /// <summary>
        /// パラメーター
        /// </summary>
        [SerializableField("param", "パラメーター"), TemporaryOptional]
        protected AbilityParam m_param = new AbilityParam();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public CollectCoinAbility()
        {
        }

        /// <summary>
        /// パラメーター
        /// </summary>
        public AbilityParam param { get { return this.m_param; } }

        /// <summary>
        /// パラメーター
        /// </summary>
        public class AbilityParam
        {
            /// <summary>
            /// コンストラクター
            /// </summary>
            public AbilityParam()
            {
            }
        }
    }
}
