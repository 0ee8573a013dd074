namespace President.Models.Skills
{
    using President.Models.Defs;


    /// <summary>
    /// 自動集金機数割合減少パッシブスキルモデル
    /// </summary>
    [SubClass(PassiveSkillType.AREA_COLLECT_CHIP_CAPACITY_PERCENT_DOWN), StaticSerializable]
    public class AreaCollectChipCapacityPersentDownPassiveSkill : ChipCapacityAreaPassiveSkill<PercentDown>
    {
    }
}
