/*
 * Turns one mission condition into what a mission-detail row needs: its text, whether it is met, a
 * progress string, and which action button to show. GetButtonType picks the button from three
 * things: the condition's runtime type, the mission's hint file and, for building conditions,
 * whether enough purchases or promotions are already under way. Each of the is* properties reruns
 * it on every read. AlreadyBought and AlreadyLevelUp count work still in progress toward the
 * target. The Get* methods give the store, user or building that the chosen button leads to.
 * Validity, progress and the user are all read through the mission.
 */
namespace President.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using President.App;
    using President.Grid;
    using President.Models;
    using President.Models.Defs;
    using UnityEngine;

    public class MissionConditionViewModel : ViewModel
    {
        /// <summary>
        /// Both commands start as no-op delegates, so invoking them before the view assigns a
        /// handler does nothing instead of throwing.
        /// </summary>
        public Command OnSelect = () => { };
                public Command OnSelectIsBought = () => { };

                /// <summary>
                /// Keeps the mission as well as the condition, because the user and the stored
                /// progress are reached through the mission. Nothing is computed here, so every
                /// property reflects live state when it is read.
                /// </summary>
                public MissionConditionViewModel(MissionModel mission, TargetUserCondtion model, ViewModel parent) : base(parent)
                {
                    this.m_mission = mission;
                    this.m_condition = model;
                }

                /// <summary>
                /// The order of the checks decides the result. Travel, land range, not-broken and
                /// random level-up conditions get their button before the hint test. Every other
                /// condition shows HINT whenever the mission definition names a hint file, ahead of
                /// the level-up and store checks. Example: a CompleteBuildingCondition in a mission
                /// with a hint file gives HINT even if it could lead to the store.
                /// </summary>
                private MissionConditionViewModel.Type GetButtonType()
                {
                    if (this.m_condition is TravelCondition)
                    {
                        return Type.VISIT;
                    }
                    if (this.m_condition is LandRangeCondition)
                    {
                        return Type.SHOP;
                    }
                    if (this.m_condition is HasNotBrokenCondition)
                    {
                        return Type.BUILDING;
                    }
                    if (this.m_condition is RandomLevelUpCondition)
                    {
                        return Type.BUILDING;
                    }
                    if (!string.IsNullOrEmpty(this.m_mission.def.hintFileName))
                    {
                        return Type.HINT;
                    }
                    if (this.m_condition is LevelUpBuildingCondition)
                    {
                        // A level-up already covered by promotions in progress shows BOUGHT
                        // instead of the building button.
                        return !AlreadyLevelUp() ? Type.BUILDING : Type.BOUGHT;
                    }
                    if (this.CanForwardToStore())
                    {
                        return !this.AlreadyBought() ? Type.SHOP : Type.BOUGHT;
                    }
                    return Type.NONE;
                }

                /// <summary>
                /// True only for create or complete building conditions that are not yet met with
                /// the mission's recorded progress. A met condition, or any other condition type,
                /// gets no store button.
                /// </summary>
                private bool CanForwardToStore()
                {
                    BuildingCondition condition = this.m_condition as BuildingCondition;
                    if ((condition != null) && ((this.m_condition is CreateBuildingCondition) || (this.m_condition is CompleteBuildingCondition)))
                    {
                        if (!this.m_condition.IsValid(this.m_mission.parent.user, m_mission.GetProgress(this.m_condition)))
                        {
                            return true;
                        }
                    }
                    return false;
                }

                /// <summary>
                /// Reports whether purchases already under way will reach the target, so the row
                /// can show BOUGHT instead of sending the player to the store again. It gives false
                /// for non-building conditions, for broken-state conditions, and for any building
                /// condition that is neither level-up nor complete.
                /// </summary>
                public bool AlreadyBought()
                {
                    BuildingCondition condition = this.m_condition as BuildingCondition;
                    if (condition == null)
                    {
                        return false;
                    }
                    if ((this.m_condition is HasBrokenCondition) || (this.m_condition is HasNotBrokenCondition))
                    {
                        return false;
                    }
                    UserModel user = this.m_mission.parent.user;
                    LevelUpBuildingCondition levelup = this.m_condition as LevelUpBuildingCondition;
                    if (levelup != null)
                    {
                        // Buildings with this id that sit one level below the goal and are being
                        // promoted will count once promotion finishes. Example: target 3, current
                        // value 1 and two such promotions give 1 + 2 = 3, so true.
                        int promotingCount = user.buildings.promotingBuildings.GetAll().Count<BuildingModel>(x => ((x.buildingId == condition.building.id) && (x.level == (levelup.buildingLevel - 1))));
                        return ((condition.GetCurrentValue(user) + promotingCount) >= condition.GetTargetValue());
                    }
                    CompleteBuildingCondition completeCondition = this.m_condition as CompleteBuildingCondition;
                    if (completeCondition != null)
                    {
                        // Buildings bought but not yet finished are added to what already counts.
                        int uncompletedCount = user.buildings.uncompletedBuildingsCounter.Count(condition.building);
                        if (!condition.incrementable)
                        {
                            return ((condition.GetCurrentValue(user) + uncompletedCount) >= condition.GetTargetValue());
                        }
                        // Incrementable conditions count from the mission's stored progress entry
                        // for this condition id, not from the user's current value. With no entry
                        // yet, only unfinished buildings count. Example: stored 2 plus one
                        // unfinished against target 3 gives true.
                        MissionConditionProgressModel model = m_mission.progresses.FirstOrDefault<MissionConditionProgressModel>(x => (x.id == condition.id));
                        if (model == null)
                        {
                            return (condition.GetTargetValue() <= uncompletedCount);
                        }
                        return ((model.value + uncompletedCount) >= condition.GetTargetValue());
                    }
                    return false;
                }

                /// <summary>
                /// Counts only buildings of the condition's definition that are being promoted
                /// right now from the level just below the goal; buildings already at that level
                /// are not counted. Example: goal level 3 with target 2 needs two level-2 buildings
                /// under promotion.
                /// </summary>
                public bool AlreadyLevelUp()
                {
                    LevelUpBuildingCondition condition = this.m_condition as LevelUpBuildingCondition;
                    if (condition == null)
                    {
                        return false;
                    }
                    int needLevel = condition.buildingLevel;
                    UserModel user = this.m_mission.parent.user;
                    int promotingCount = user.buildings.Count(x => ((x.def == condition.building) && x.isPromoting && (x.GetLevel() + 1) == needLevel));
                    return promotingCount >= condition.GetTargetValue();
                }

                /// <summary>
                /// Each of these flags recomputes the button type on every read. They therefore
                /// follow user state as it changes, but each read repeats all the checks and
                /// counting.
                /// </summary>
                public bool isVisit
                {
                    get
                    {
                        return (this.GetButtonType() == Type.VISIT);
                    }
                }

                public bool isShop
                {
                    get
                    {
                        return (this.GetButtonType() == Type.SHOP);
                    }
                }

                public bool isBought
                {
                    get
                    {
                        return (this.GetButtonType() == Type.BOUGHT);
                    }
                }

                public bool isHint
                {
                    get
                    {
                        return (this.GetButtonType() == Type.HINT);
                    }
                }

                public bool isBuilding
                {
                    get
                    {
                        return (this.GetButtonType() == Type.BUILDING);
                    }
                }

                public string description
                {
                    get
                    {
                        return this.m_condition.GetDesc();
                    }
                }

                /// <summary>
                /// Tested against the mission's parent user and its stored progress for this
                /// condition, the same test that CanForwardToStore uses.
                /// </summary>
                public bool achieved
                {
                    get
                    {
                        return this.m_condition.IsValid(this.m_mission.parent.user, m_mission.GetProgress(this.m_condition));
                    }
                }

                public string progress
                {
                    get
                    {
                        return this.m_condition.GetProgressDesc(this.m_mission);
                    }
                }

                private MissionModel m_mission;
                private TargetUserCondtion m_condition;

                public string GetHintPanelName()
                {
                    return this.m_mission.def.hintFileName;
                }

                /// <summary>
                /// Building conditions lead to the first store definition of their building. Land
                /// range conditions lead to the first land store for the current session user,
                /// which is not the mission's user. Any other condition yields null.
                /// </summary>
                public IStoreDef GetRelatedStore()
                {
                    BuildingCondition condition = this.m_condition as BuildingCondition;
                    if (condition != null)
                    {
                        return condition.building.GetStores().FirstOrDefault<StoreBuildingDef>();
                    }
                    if (this.m_condition is LandRangeCondition)
                    {
                        return StoreLandDef.GetAll(Session.current.user).FirstOrDefault<StoreLandDef>();
                    }
                    return null;
                }

                /// <summary>
                /// Only travel conditions carry a user to visit; every other type gives null.
                /// </summary>
                public IUserRelationshipModel GetVisitUser()
                {
                    TravelCondition condition = this.m_condition as TravelCondition;
                    if (condition != null)
                    {
                        return condition.user;
                    }
                    return null;
                }

                /// <summary>
                /// Finds the building that the BUILDING button should focus on, according to the
                /// kind of condition.
                /// </summary>
                public BuildingModel GetTargetBuilding()
                {
                    if (this.m_condition is LevelUpBuildingCondition)
                    {
                        LevelUpBuildingCondition cond = this.m_condition as LevelUpBuildingCondition;
                        var user = this.m_mission.parent.user;
                        // Takes the user's highest-level building of the target definition using
                        // BuildingLevelComparer, so ties go to the building with more current
                        // people.
                        var building = user.buildings.Where<BuildingModel>(x => x.def == cond.building).MaxOrDefault<BuildingModel>(new BuildingLevelComparer());
                        if (building == null)
                        {
                            // When the user has no building of that definition, the first
                            // promotion that produces it is found. The best of the user's
                            // buildings with that promotion's mainBuilding parameter is then used
                            // instead.
                            var beforeBuilding = Def<BuildingPromotionDef>.GetAll().Where<BuildingPromotionDef>(x => x.to == cond.building).Select<BuildingPromotionDef, BuildingParameterDef>(x => x.mainBuilding).FirstOrDefault();
                            if (beforeBuilding != null)
                                building = user.buildings.Where<BuildingModel>(x => x.buildingParam == beforeBuilding).MaxOrDefault<BuildingModel>(new BuildingLevelComparer());
                        }
                        return building;
                    }
                    else if (this.m_condition is RandomLevelUpCondition)
                    {
                        var cond = this.m_condition as RandomLevelUpCondition;
                        // The random level-up target is stored in the mission's progress as a
                        // building parameter id. Without that progress entry, or without a user
                        // building that matches it, there is no target.
                        var prog = m_mission.GetProgress(cond) as MissionRandomLevelupConditionProgressModel;
                        if (prog == null)
                            return null;
                        var user = this.m_mission.parent.user;
                        var building = user.buildings.FirstOrDefault<BuildingModel>(x => x.buildingParam.id == prog.buildingParamId);
                        if (building == null)
                            return null;
                        return building;
                    }
                    else if (this.m_condition is HasNotBrokenCondition || this.m_condition is HasBrokenCondition)
                    {
                        var cond = this.m_condition as HasNotBrokenCondition;
                        if (cond == null)
                            return null;
                        return cond.GetTarget(this.m_mission.parent.user);
                    }
                    return null;
                }
        /// <summary>
        /// Dummy missions report their own compatibility version; every other mission reports the
        /// app-wide Env value.
        /// </summary>
        public int compatibleVersion
        {
            get
            {
                var dummy = m_mission as DummyMissionModel;
                return dummy == null ? Env.compatibilityVersion : dummy.missionCompatibleVersion;
            }
        }
        
        /// <summary>
        /// The button kinds a condition row can show. GetButtonType returns exactly one of them,
        /// and NONE means no action.
        /// </summary>
        private enum Type
        {
            NONE,
            SHOP,
            BOUGHT,
            HINT,
            VISIT,
            BUILDING,
        }

        /// <summary>
        /// Orders buildings by level and, when levels tie, by current people. The maximum is
        /// therefore the highest-level building and, among equals, the one with the most people.
        /// </summary>
        public class BuildingLevelComparer : IComparer<BuildingModel>
        {
            public BuildingLevelComparer()
            {
            }

            public int Compare(BuildingModel max, BuildingModel next)
            {
                var c = max.level.CompareTo(next.level);
                return (c == 0) ? max.GetCurrentPeople().CompareTo(next.GetCurrentPeople()) : c;
            }
        }
    }
}
