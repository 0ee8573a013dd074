
namespace President.Models.Skills
{
    /// <summary>
    /// エリアに対して施設制限数減少をかける
    /// </summary>
	[SubClass(PassiveSkillType.AREA_PEOPLE_CAPACITY_DOWN)]
    public class AreaPeopleCapacityDownPassiveSkill : AreaPeopleCapacityPassiveSkill<ValueDown>
    {

    }
}
