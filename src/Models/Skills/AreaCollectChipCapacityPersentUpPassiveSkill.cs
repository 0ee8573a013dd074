namespace President.Models.Skills
{
    using President.Models.Defs;


    /// <summary>
    /// 自動集金機数割合増加パッシブスキルモデル
    /// </summary>
    [StaticSerializable]
    [SubClass(PassiveSkillType.AREA_COLLECT_CHIP_CAPACITY_PERCENT_UP)]
    public class AreaCollectChipCapacityPersentUpPassiveSkill : ChipCapacityAreaPassiveSkill<PercentUp>
    {
    }
}
