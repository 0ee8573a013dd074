namespace President.Models.Skills
{
    using President.Models.Defs;


    /// <summary>
    /// 自動集金機数上昇パッシブスキルモデル
    /// </summary>
    [SubClass(PassiveSkillType.AREA_COLLECT_COIN_CAPACITY_UP), StaticSerializable]
    public class AreaCollectCoinCapacityUpPassiveSkill : CoinCapacityAreaPassiveSkill<ValueUp>
    {
    };
};
