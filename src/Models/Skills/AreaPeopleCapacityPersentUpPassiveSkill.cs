
namespace President.Models.Skills
{
    /// <summary>
    /// エリアに対して割合で施設制限数上昇をかける
    /// </summary>
	[SubClass(PassiveSkillType.AREA_PEOPLE_CAPACITY_PERCENT_UP)]
    public class AreaPeopleCapacityPersentUpPassiveSkill : AreaPeopleCapacityPassiveSkill<PercentUp>
    {

    }
}
