/*
 * Yes-or-no mission condition met when the user owns any building of a promotion target of the
 * configured definition that is not pending promotion. The description chooses its message by
 * whether that definition is a starter.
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
    /// 昇格ビルが作られた時の条件
    /// </summary>
    [StaticSerializable, SubClass(ConditionType.UPGRADE_BUILDING)]
    public class RankUpBuildingCondition : BuildingCondition
    {
        public override string GetDescription()
        {
            //スターター以外が選択されていたときは、昇格時用のmsgを出す
            var msgId = building.IsStarter() ? Common_msg.MISSION_TRIGGER_BUILDING : Common_msg.MISSION_TRIGGER_RANKUP_BUILDING;
            var msg = GameString.GetString(msgId);
            return string.Format(msg, building.name);
        }

        /// <summary>
        /// The target is fixed at 1 because progress is only ever 0 or 1.
        /// </summary>
        public override long GetTargetValue() { return 1; }

        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // A missing definition raises an exception naming the condition id rather than
            // reporting 0.
            if(building == null)
            {
                throw new System.InvalidOperationException("Upgrade mission target not Found. condtion id " + id);
            }

            // Each promotion target's buildings are filtered by Own(user), must match that def
            // exactly, and must not be flagged toBePromoted.
            if(BuildingPromotionDef.GetAllPromoteBuilding(building).Any(pb => user.buildings.Gets(pb).Own(user).Any(x => x.def == pb && !x.toBePromoted)))
            {
                return 1;
            }
            return 0;
        }
    }
}
