
namespace President.Models.Skills
{
    /// <summary>
    /// エリアに対して割合で施設制限数減少をかける
    /// </summary>
	[SubClass(PassiveSkillType.AREA_PEOPLE_CAPACITY_PERCENT_DOWN)]
    public class AreaPeopleCapacityPersentDownPassiveSkill : AreaPeopleCapacityPassiveSkill<PercentDown>
    {

    }
}
