
namespace President.Models.Skills
{
    /// <summary>
    /// エリアに対して施設制限数増加をかける
    /// </summary>
	[SubClass(PassiveSkillType.AREA_PEOPLE_CAPACITY_UP)]
    public class AreaPeopleCapacityUpPassiveSkill : AreaPeopleCapacityPassiveSkill<ValueUp>
    {

    }
}
