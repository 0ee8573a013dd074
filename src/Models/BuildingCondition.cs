/*
 * Mission conditions about the player's buildings are defined here. Each condition names a target
 * either by building def or by building parameter, and may limit build durations with a lower and
 * an upper bound. CanProgress decides whether a reported building event counts toward the mission,
 * while GetCurrentValue and GetTarget read the user's city directly. Whenever both references are
 * set, the def reference takes precedence over the parameter reference.
 */
using System;
using President.Models.Defs;
using President.Models;
using System.Linq;
using Message;

namespace President.Models
{
    public class BuildingCondition : TargetUserCondtion, IPlacementCondition
    {
        /// <summary> 건물 아이디 </summary>
        [SerializableField("buildingId")][DontSerializeNull][Optional]
        protected Def<BuildingDef>.Ref m_building;
        [SerializableField("buildingParamId")][DontSerializeNull][Optional]
        protected Def<BuildingParameterDef>.Ref m_buildingParameter;
        /// <summary> 이보다 더 오래걸리는 건물 </summary>
        [SerializableField("overTime")][Optional]
        protected TimeSpan m_overTime = TimeSpan.Zero;
        /// <summary> 이보다 덜 오래걸리는 건물</summary>
        [SerializableField("underTime")][Optional]
        protected TimeSpan m_underTime = TimeSpan.Zero;

        public BuildingDef building
        {
            get
            {
                return m_building == null ? null : m_building.Value;
            }
        }

        public BuildingParameterDef buildingParameter
        {
            get
            {
                return m_buildingParameter == null ? null : m_buildingParameter.Value;
            }
        }

        public TimeSpan overTime { get { return m_overTime; } }
        public TimeSpan underTime { get { return m_underTime; } }

        /// <summary>
        /// The chosen template receives the building name, or an empty string when no def is set,
        /// followed by the target value.
        /// </summary>
        public override string GetDescription()
        {
            string desc = incrementable ?
                GameString.GetString(Common_msg.MISSION_TRIGGER_INCREMENTABLE_BUILDING) :
                GameString.GetString(Common_msg.MISSION_TRIGGER_BUILDING);

            return string.Format(desc, building == null ? string.Empty : building.name, GetTargetValue());
        }

        /// <summary>
        /// In incrementable mode, the mission's stored progress is shown against the required
        /// value, for example "3 / 5".
        /// </summary>
        public override string GetProgressDescription(MissionModel mission)
        {
            if (incrementable)
            {
                string desc = GameString.GetString(Common_msg.MISSION_INCREMENTABLE_COUNT);
                long progress = mission.GetProgress(this).value;
                return string.Format(desc, progress, value);
            }
            else
            {
                string desc = GameString.GetString(Common_msg.MISSION_AREA_USER_BUILDING_COUNT);
                // This is not the mission's own progress: it is the current number of completed
                // buildings of this def or parameter in the owner's city.
                int totalCount = CountCompleted(mission.parent.user);
                return string.Format(desc, building == null ? string.Empty : building.name, totalCount);
            }
        }

        public override SpriteRepresentation GetIcon()
        {
            return building == null ? null : building.icon;
        }

        public override long GetCurrentValue(UserModel user)
        {
            return CountCompleted(user);
        }

        /// <summary>
        /// Returns 0 when neither reference is set. The parameter path first fetches every building
        /// of the parameter's def, then keeps the completed ones whose parameter matches.
        /// </summary>
        private int CountCompleted(UserModel user)
        {
            if (m_building != null)
                return user.buildings.completedBuildingsCounter.Count(m_building.Value);
            if (m_buildingParameter != null)
                return user.buildings.Gets(m_buildingParameter.Value == null ? null : m_buildingParameter.Value.building).Count(x => x.buildingParam == m_buildingParameter.Value && x.completed);
            return 0;
        }

        /// <summary>
        /// Events that are not buildings go straight to the base check. For a building event, the
        /// def must match when one is set. The active time bounds are inclusive: with overTime 10
        /// min and underTime 30 min, a 5 min build is rejected, while 10, 20 and 30 min builds pass
        /// to the base check.
        /// </summary>
        public override bool CanProgress(object param)
        {
            BuildingModel other = param as BuildingModel;
            if (other == null)
                return base.CanProgress(param);

            if (building != null && building != other.def)
                return false;

            if (overTime > TimeSpan.Zero && underTime > TimeSpan.Zero)
            {
                if (other.GetNeedTime() < overTime || other.GetNeedTime() > underTime)
                    return false;
            }
            else if (overTime > TimeSpan.Zero)
            {
                if (other.GetNeedTime() < overTime)
                    return false;
            }
            else if (underTime > TimeSpan.Zero)
            {
                if (other.GetNeedTime() > underTime)
                    return false;
            }

            return base.CanProgress(param);
        }

        /// <summary>
        /// Picks the last completed building that matches, with the same def-before-parameter order
        /// as CountCompleted, and returns null when nothing matches.
        /// </summary>
        public virtual BuildingModel GetTarget(UserModel user)
        {
            if (m_building != null)
            {
                return user.buildings.Gets(m_building.Value).LastOrDefault(x => x.completed);
            }
            else if (m_buildingParameter != null)
            {
                return user.buildings.Gets(m_buildingParameter.Value == null ? null : m_buildingParameter.Value.building).LastOrDefault(x => x.buildingParam == m_buildingParameter.Value && x.completed);
            }

            return null;
        }

        public override void Validate()
        {
        }
    }
}
