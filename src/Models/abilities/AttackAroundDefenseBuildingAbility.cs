namespace President.Models.abilities
{
    using President.Grid;
    using President.Models.Defs;

    /// <summary>
    /// 攻撃範囲内にあるディフェンダーを攻撃するアビリティ
    /// </summary>
    [SubClassAttribute(AbilityType.ATTACK_AROUND_DEFENSE_BUILDING)]
    public class AttackAroundDefenseBuildingAbility : AttackerAbility
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public AttackAroundDefenseBuildingAbility()
        {
        }
    }
}
