namespace President.Models.Skills
{
    using President.Models.Defs;


    /// <summary>
    /// 自動集金機数減少パッシブスキルモデル
    /// </summary>
    [SubClass(PassiveSkillType.AREA_COLLECT_COIN_CAPACITY_DOWN), StaticSerializable]
    public class AreaCollectCoinCapacityDownPassiveSkill : CoinCapacityAreaPassiveSkill<ValueDown>
    {
    };
};
