/*
 * Mission condition whose progress is the number of completed buildings of the configured
 * definition, read from the user's completed-building counter.
 */
using System.Linq;
using Message;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// 完成した建設物の数で達成度を取得する条件
    /// </summary>
    [SubClass(ConditionType.COMPLETE_BUILDING), StaticSerializable]
    public class CompleteBuildingCondition : BuildingCondition
    {
        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Looks up m_building.Value in the counter instead of scanning individual building
            // models.
            return user.buildings.completedBuildingsCounter.Count(m_building.Value);
        }
    }
}
