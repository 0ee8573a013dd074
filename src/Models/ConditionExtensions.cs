/*
 * Concrete building-related mission conditions are collected here, each tied to a ConditionType
 * through the SubClass attribute. Most of them override GetCurrentValue only. Some take the value
 * from counters kept on user.missions, such as start-plot, move, obstacle-removal, promotion and
 * store-category-group counts. Others recount the user's current buildings under their own
 * filters. A few also override the description, the progress text, the target lookup or the
 * progress check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using Message;

namespace President.Models
{
    [SubClass(ConditionType.START_PLOT_BUILDING)]
    [StaticSerializable]
    public class StartPlotBuildingCondition : BuildingCondition
    {
        /// <summary>
        /// Uses only the def reference, so a condition configured with a building parameter alone
        /// is not handled here.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            return user.missions.GetStartPlotCount(m_building.Value);
        }
    }

    [StaticSerializable][SubClass(ConditionType.MOVE_BUILDING)]
    public class MoveBuildingCondition : TargetUserCondtion, IPlacementCondition
    {
        [DontSerializeNull][Optional][SerializableField("buildingId")]
        protected Def<BuildingDef>.Ref m_buildingId;

        [DontSerializeNull][Optional][SerializableField("buildingType")]
        protected Def<BuildingTypeDef>.Ref m_buildingType;

        /// <summary>
        /// A new matcher is built on each access from the optional id and type, and it accepts
        /// buildings in any state.
        /// </summary>
        protected BuildingMatcher matcher { get { return new BuildingMatcher(m_buildingId, m_buildingType, BuildingMatcherState.ANY); } }

        public override string GetDescription()
        {
            string buildingDesc = GameString.GetString(Common_msg.MISSION_TRIGGER_MOVE_BUILDING);
            return string.Format(buildingDesc, matcher.GetMatchName());
        }

        public override long GetCurrentValue(UserModel user)
        {
            return user.missions.GetMoveCount(matcher);
        }

        /// <summary>
        /// Narrows the matcher's candidates to buildings the user owns, then takes the first one
        /// that matches.
        /// </summary>
        public BuildingModel GetTarget(UserModel user)
        {
            return matcher.FirstOrDefault(matcher.GetCandidates(user).Own(user));
        }
    }

	[SubClass(ConditionType.RELEASE_OBSTACLE)]
    [StaticSerializable]
	public class ReleaseObstacleCondition : BuildingCondition
	{
        public override string GetDescription()
        {
            string desc = GameString.GetString(Common_msg.MISSION_TRIGGER_RELEASE_OBSTACLE);
            return string.Format(desc, m_building.Value.name);
        }

        /// <summary>
        /// Returns no progress text, so nothing is shown for this condition's progress.
        /// </summary>
        public override string GetProgressDescription(MissionModel mission)
        {
            return string.Empty;
        }

        public override long GetCurrentValue(UserModel user)
        {
            return user.missions.GetRemoveObstacleCount(m_building.Value);
        }

        /// <summary>
        /// Searches the current session's buildings rather than the user's own. It keeps the last
        /// one whose area lies inside the user's buildable area.
        /// </summary>
        public override BuildingModel GetTarget(UserModel user)
        {
            // 소유한 건물이어야 함
            return Session.current.buildings.Gets(m_building.Value).LastOrDefault(x => { return user.buildings.buildableArea.Contains(x.GetArea()); });
        }

		/// <summary>
		/// A BuildingDef event counts only when its id equals the configured def's id, and it skips
		/// the time-bound checks. Any other parameter falls through to
		/// BuildingCondition.CanProgress.
		/// </summary>
		public override bool CanProgress(object param)
		{
			BuildingDef other = param as BuildingDef;

			if(other == null)
				return base.CanProgress(param);

			return m_building.Value.id == other.id;
		}
	}

    [SubClass(ConditionType.COMPLETE_BUILDING_CATEGORY_GROUP)]
    [StaticSerializable]
	public class CompleteBuildingCategoryGroupCondition : TargetUserCondtion
    {
        [SerializableField("categoryGroupId")]
		protected Def<StoreCategoryGroupDef>.Ref m_group;

        public override string GetDescription()
        {
            return String.Empty;
        }

        public override SpriteRepresentation GetIcon()
        {
            return null;
        }

        /// <summary>
        /// Counts completed buildings whose store category belongs to the configured group, taken
        /// from the user's mission counters.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            return user.missions.GetCompleteBuildingStoreCategoryCount(m_group.Value);
        }
    }

    [SubClass(ConditionType.PROMOTE_BUILDING)]
    [StaticSerializable]
    public class PromoteBuildingCondition : BuildingCondition
    {
        public override string GetDescription()
        {
            string desc = GameString.GetString(Common_msg.MISSION_TRIGGER_PROMOTE_BUILDING);
            return string.Format(desc, m_building.Value.name);
        }

        /// <summary>
        /// Returns no progress text, as ReleaseObstacleCondition does.
        /// </summary>
        public override string GetProgressDescription(MissionModel mission)
        {
            return string.Empty;
        }

        public override long GetCurrentValue(UserModel user)
        {
            return user.missions.GetPromoteBuildingCount(m_building.Value);
        }
    }

	[SubClass(ConditionType.BUILDING)]
    [StaticSerializable]
	public class FindBuildingCondition : BuildingCondition
	{
        /// <summary>
        /// Counts buildings of the def that are completed, available and not waiting for promotion.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            List<BuildingModel> buildings = user.buildings.Gets(m_building.Value);
            return buildings.Count(x => { return x.completed && !x.toBePromoted && x.available; });
        }
    }

    [StaticSerializable][SubClass(ConditionType.BUILDING_PARAM)]
    public class FindBuildingParamCondition : BuildingCondition
    {
        /// <summary>
        /// Same filter as FindBuildingCondition but keyed by parameter, and it requires enough
        /// resources instead of availability.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            return user.buildings.Gets(m_buildingParameter.Value.building).Count(x => { return x.buildingParam == m_buildingParameter.Value && x.completed && !x.toBePromoted && x.hasEnoughResource; });
        }
    }

    [StaticSerializable]
    [SubClass(ConditionType.CONNECTED_TO_ROAD_BUILDING)]
    public class IsConnectToRoadBuildingCondition : BuildingCondition
    {
        /// <summary>
        /// Counts completed buildings that are connected to a road, and it does not exclude those
        /// waiting for promotion.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            var buildings = user.buildings.Gets(m_building.Value);
            return buildings.Count(x => { return x.completed && x.isConnectedToRoad; });
        }
    }
}
