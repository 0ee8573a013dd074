/*
 * Mission condition whose progress is the count for the configured definition in the user's
 * uncompleted-building counter.
 */
using System.Linq;
using President.Models;

namespace President.Models
{
    /// <summary>
    /// 指定したビルを建設した数による条件
    /// 指定しなかった場合は全建造物で使用される
    /// </summary>
    [StaticSerializable, SubClass(ConditionType.CREATE_BUILDING)]
    public class CreateBuildingCondition : BuildingCondition
    {

        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Mirrors CompleteBuildingCondition but reads uncompletedBuildingsCounter, so the two
            // conditions count from separate counters.
            return user.buildings.uncompletedBuildingsCounter.Count(m_building.Value);
        }
    }
}
