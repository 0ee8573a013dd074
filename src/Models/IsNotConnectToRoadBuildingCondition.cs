/*
 * Mission condition counting the user's buildings of the configured definition that are not
 * connected to a road, with its own description text and an empty progress text.
 */
using System.Linq;
using Message;

namespace President.Models
{
    /// <summary>
    /// 道が隣接されていないBuilding数による条件
    /// </summary>
    [StaticSerializable, SubClass(ConditionType.NOT_CONNECTED_TO_ROAD_BUILDING)]
    public class IsNotConnectToRoadBuildingCondition : BuildingCondition
    {
        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            // Each building whose isConnectedToRoad is false adds one; for example, three
            // buildings of which one is connected gives 2.
            return user.buildings.Gets(m_building.Value).Count(x => !x.isConnectedToRoad);
        }

        /// <summary>
        /// 現在の説明文を取得します.
        /// </summary>
        public override string GetDescription()
        {
            var msg = GameString.GetString(Common_msg.MISSION_TRIGGER_NOT_CONNECTED_TO_ROAD_BUILDING);
            // The localized message is used as a format string with the building name as its
            // single argument.
            return string.Format(msg, building.name);
        }

        /// <summary>
        /// 現在の進捗文を取得します.
        /// </summary>
        public override string GetProgressDescription(MissionModel mission)
        {
            // An empty string means this condition produces no progress text.
            return string.Empty;
        }
    }
}
