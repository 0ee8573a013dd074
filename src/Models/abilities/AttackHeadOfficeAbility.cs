using President.Grid;

namespace President.Models.abilities
{
    using President.Models.Defs;

    /// <summary>
    /// 本社攻撃アビリティ
    /// </summary>
    [SubClassAttribute(AbilityType.ATTACK_HEAD_OFFICE)]
    public class AttackHeadOfficeAbility : AttackerAbility
    {
        /// <summary>
        /// パラメーター
        /// </summary>
        [SerializableField("param", "パラメーター"), TemporaryOptional]
        protected AbilityParam m_param = new AbilityParam();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public AttackHeadOfficeAbility()
        {
        }

        /// <summary>
        /// パラメーター
        /// </summary>
        public AbilityParam param { get { return m_param; } }

        /// <summary>
        /// 本社攻撃アビリティはPresidentAction発行はしない
        /// </summary>
        /// <param name="user">ユーザー情報</param>
        /// <param name="attacker">アタッカー情報</param>
        /// <param name="building">建物情報</param>
        /// <param name="damage">ダメージ</param>
        /// <returns>アクション</returns>
        public override PresidentAction Invoke(UserModel user, AttackerModel attacker, BuildingModel building, int damage)
        {
            // This ability never produces an action, so callers of Invoke must accept null here.
            return null;
        }

        /// <summary>
        /// アビリティ発動時のエフェクトを表示する
        /// </summary>
        /// <param name="building">エフェクトを表示する対象</param>
        public override void ShowAttackEffect(BuildingModel building)
        {
            // Only the tap effect is shown. Targeting is limited to the head office by
            // IsInvokableBuilding.
            var b = GridFacade.Instance.Retrieve(building);
            b.StartTapEffect();
        }

        /// <summary>
        /// 指定した建物をこのアビリティの対象とすることができるか
        /// </summary>
        /// <param name="building">建物情報</param>
        /// <returns>条件を満たしているかどうか</returns>
        public override bool IsInvokableBuilding(BuildingModel building)
        {
            // 本社判定
            return building.IsHead();
        }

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
