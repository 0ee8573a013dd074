/*
 * Yes-or-no mission condition like EntryBuildingCondition, but it reads buildings from
 * Session.current rather than the passed user and also requires each building's def to equal the
 * configured definition.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using President.Models.Defs;
using UnityEngine;
using Message;

namespace President.Models
{
    /// <summary>
    /// 指定したビルが拡張予定地にあるかどうか
    /// </summary>
    [StaticSerializable, SubClass(ConditionType.ENTRY_OBJECT)]
    public class EntryObjectCondition : BuildingCondition
    {
        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Only the area check uses the passed user's buildableArea; any match gives 1,
            // otherwise 0.
            return Session.current.buildings.Gets(building).Any(x => x.def == building && user.buildings.buildableArea.Contains(x.GetArea())) ? 1 : 0;
        }
    }
}
