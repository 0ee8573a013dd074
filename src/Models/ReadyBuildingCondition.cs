/*
 * Mission condition whose progress is the number of the user's buildings of the configured
 * definition that are available.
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
    /// 準備が終わった建設物の数で達成度を取得する条件
    /// </summary>
    [StaticSerializable, SubClass(ConditionType.READY_BUILDING)]
    public class ReadyBuildingCondition : BuildingCondition
    {
        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Counts buildings whose available flag is set; for example, two available out of five
            // gives 2.
            return user.buildings.Gets(m_building.Value).Count(x => x.available);
        }
    }
}
