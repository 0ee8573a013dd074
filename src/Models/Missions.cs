/*
 * Tracks the user's missions in three places: missionsAll keyed by definition id, plus in-progress
 * and cleared sets that compare missions by defId. Gameplay hooks record building definitions in
 * per-kind sets and then call TryFinish or CheckCondition. These advance conditions and move
 * missions from in progress to cleared, or finish them outright. New missions arrive through
 * CallNewMission's server request, after which SyncNewMissions adds the unseen ones and raises NEW
 * events. Initialize must be called before anything that uses user, since it sets the user and
 * subscribes to events that rerun TryFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.App.MainStates;
using President.Grid;
using President.Models.Defs;
using President.Tutorial;

namespace President.Models
{
    public class Missions : CollectionManager<MissionModel>, ISessionCreationHandler
    {
        /// <summary>
        /// These counters are sets, so they record only whether a definition was seen, not how
        /// often. Each matching Get...Count method therefore returns just 0 or 1.
        /// </summary>
        public HashSet<BuildingDef> m_startPlotCounter = new HashSet<BuildingDef>();
        public HashSet<BuildingDef> m_removeCounter = new HashSet<BuildingDef>();
        public HashSet<BuildingDef> m_moveCounter = new HashSet<BuildingDef>();
        public HashSet<StoreCategoryGroupDef> m_completeCategoryGroupCounter = new HashSet<StoreCategoryGroupDef>();
        public HashSet<BuildingDef> m_promotionCounter = new HashSet<BuildingDef>();

        public int detectPromotionCount { get; private set; }

        private void HandlePromotion()
        {
            // Counts detected promotions, then rechecks whether any mission can now finish.
            ++detectPromotionCount;
            TryFinish();
        }

        public void StartPlot(BuildingDef building)
        {
            m_startPlotCounter.Add(building);
            TryFinish();
        }

        public int GetStartPlotCount(BuildingDef building)
        {
            return m_startPlotCounter.Contains(building) ? 1 : 0;
        }

        public void PromoteBuilding(BuildingDef building)
        {
            m_promotionCounter.Add(building);
            TryFinish();
        }

        public int GetPromoteBuildingCount(BuildingDef building)
        {
            return m_promotionCounter.Contains(building) ? 1 : 0;
        }

        public void CompleteBuilding(BuildingDef building)
        {
            // Only the first store entry for the building is used. A building with no store entry
            // adds no group but still triggers TryFinish.
            var storeCat = StoreBuildingDef.Get(building).FirstOrDefault();

            if (storeCat != null)
            {
                m_completeCategoryGroupCounter.Add(storeCat.category.group);
            }
            TryFinish();
        }

        public int GetCompleteBuildingStoreCategoryCount(StoreCategoryGroupDef group)
        {
            return m_completeCategoryGroupCounter.Contains(group) ? 1 : 0;
        }

        public int GetSelectedObstacleCount()
        {
            // Reads the live grid selection instead of a recorded counter: the result is 1 when
            // the selected building's def is both releasable and an object, and 0 otherwise,
            // including when nothing is selected.
            Building building = GridInput.Instance.selectedBuilding;
            
            if (building == null)
                return 0;

            BuildingDef def = building.model.def;

            return def.isReleasable && def.isObject ? 1 : 0;
        }

        public void RemoveObstacle(BuildingDef def)
        {
            m_removeCounter.Add(def);
            // Unlike the other hooks, this one advances ReleaseObstacleCondition on the current
            // session's missions by 1. That CheckCondition call runs TryFinish at its end.
            Session.current.missions.CheckCondition<ReleaseObstacleCondition>(def, 1);
        }

        public int GetRemoveObstacleCount(BuildingDef def)
        {
            return m_removeCounter.Contains(def) ? 1 : 0;
        }

        public void MoveBuilding(BuildingDef def)
        {
            m_moveCounter.Add(def);
            TryFinish();
        }

        public int GetMoveCount(BuildingMatcher match)
        {
            // Returns 1 when at least one moved definition satisfies the matcher.
            return m_moveCounter.Any(x => match.Match(x))? 1 : 0;
        }

        static Logger logger = new Logger("ingame.mission");

        public enum EventType
        {
            NEW,
            CREATE,
            OPEN,
            ACCEPT,
            CANCEL,
            COMPLETE,
            FINISH,
            INSTRUCTION,
        }

        /// <summary>
        /// Carries an event type together with the mission and/or the tutorial instructions it
        /// concerns; the instructions-only constructor sets model to null.
        /// </summary>
        public struct Event
        {
            public Event(EventType type, MissionModel mission)
            {
                this.type = type;
                model = mission;
            }
            public Event(EventType type, Tutorial.Instructions inst)
            {
                this.type = type;
                instructions = inst;
                model = null;
            }
            public Event(EventType type, MissionModel mission, Tutorial.Instructions inst)
            {
                this.type = type;
                model = mission;
                instructions = inst;
            }

            public EventType type { get; private set; }
            public MissionModel model { get; private set; }
            public Tutorial.Instructions instructions { get; private set; }
        }

        public UserModel user { get; private set; }

        /// <summary>
        /// A single shared comparer makes both status sets treat missions with the same defId as
        /// one entry.
        /// </summary>
        static MissionModelEqualityComparer statusComparer = new MissionModelEqualityComparer();

        HashSet<MissionModel> missionsInProgress = new HashSet<MissionModel>(statusComparer);
        HashSet<MissionModel> missionsCleared = new HashSet<MissionModel>(statusComparer);
        public Dictionary<int, MissionModel> missionsAll = new Dictionary<int, MissionModel>();

        /// <summary>
        /// Starting with an empty handler lets the code raise OnEvent without checking for null.
        /// </summary>
        public event Action<Event> OnEvent = (x) => { };

        public IEnumerable<MissionModel> GetInProgress()
        {
            return missionsInProgress;
        }

        /// <summary>
        /// Collects the definitions of missions that SyncNewMissions added, until
        /// ClearNewMissionList empties the set.
        /// </summary>
        HashSet<MissionDef> m_newMissonsList = new HashSet<MissionDef>();
        public HashSet<MissionDef> newMissionsList
        {
            get
            {
                return m_newMissonsList;
            }
            private set
            {
                m_newMissonsList = value;
            }
        }

        public Missions()
        {
        }

        bool m_dontUnlock;
        public Missions(bool dontUnlock)
        {
            // When dontUnlock is true, CallNewMission returns at once, so no new missions are ever
            // fetched.
            m_dontUnlock = dontUnlock;
        }

        public void Initialize(UserModel user)
        {
            this.user = user;
            user.OnEvent += OnUserPropertyChanged;
        }

        bool m_requestNewMission = false;
        public void CallNewMission()
        {
            if (m_dontUnlock)
                return;

            // The flag allows only one MissionList request at a time. SyncNewMissions clears it on
            // both success and error.
            if (!m_requestNewMission)
            {
                m_requestNewMission = true;
                HttpManager.Instance.MissionList(SyncNewMissions);
            }
        }

        void ISessionCreationHandler.OnSessionCreate()
        {
        }


        void SyncNewMissions(Error error, List<MissionModel> missions)
        {
            // On error, the failure is handed to the current app state's ProcessError at the
            // frontmost panel layer. On success, each returned mission whose hash matches no held
            // mission is recorded as new, added and announced with a NEW event.
            if (error.hasError)
            {
                var state = SingletonBehaviour<App.Main>.Instance.GetCurrentState() as PopupProcessableState;
                state.ProcessError(error, null, Panel.Layer.FRONTMOST);
            }
            else
            {
                foreach (var mission in missions)
                {
                    if (!this.Any(x => x.hash == mission.hash))
                    {
                        newMissionsList.Add(mission.def);
                        Add(mission);
                        OnEvent(new Event(EventType.NEW, mission));
                    }
                }
            }
            // The flag is cleared and TryFinish runs whether or not the request failed.
            m_requestNewMission = false;
            TryFinish();
        }

        protected override void OnAddElement(MissionModel mission)
        {
            mission.parent = this;


            missionsAll[mission.defId] = mission;

            // An in-progress mission enters missionsInProgress here only if it has started or has
            // no deadline. An unstarted mission with a deadline waits for Accept.
            if (mission.state == MissionModel.Status.IN_PROGRESS)
            {
                if (mission.started || !mission.hasDeadLine)
                {
                    missionsInProgress.Add(mission);
                }
            }
        }

        protected override void OnRemoveElement(MissionModel mission)
        {
            missionsAll.Remove(mission.def.id);
            if (missionsInProgress.Contains(mission))
                missionsInProgress.Remove(mission);
        }

        public void CheckCondition<T>(object param, int addParam = 1) where T : Condition
        {
            // Each in-progress mission whose ProgressCondition<T> returns true is sent to
            // user.UpdateMission. Afterwards TryFinish checks for completion.
            foreach (var mission in missionsInProgress)
            {
                if (mission.ProgressCondition<T>(param, addParam))
                {
                    user.UpdateMission(mission);
                }
            }

            TryFinish();
        }

        public void Accept(MissionModel mission, System.DateTime time)
        {
            // The mission joins the in-progress set before Start, so the TryFinish that follows
            // can already clear it.
            missionsInProgress.Add(mission);
            mission.Start(user, time);

            TryFinish();
        }

        public void UpdateCondition(MissionModel mission, List<MissionConditionProgressModel> progress)
        {
            mission.UpdateProgress(progress);
        }

        public void Cancel(MissionModel mission)
        {
            // Cancelling raises CANCEL but does not run TryFinish.
            missionsInProgress.Remove(mission);
            mission.Cancel();

            OnEvent(new Event(EventType.CANCEL, mission));
        }

        // 조건 처리에 사용.
        public bool IsValid(TargetUserCondtion trigger, MissionModel mission)
        {
            return trigger.IsValid(user, mission.GetProgress(trigger));
        }

        public bool IsCleared(MissionModel mission)
        {
            return missionsCleared.Contains(mission);
        }

        public bool IsAccepted(MissionDef master)
        {
            return IsAccepted(master.id);
        }

        public bool IsAccepted(int id)
        {
            // Accepted here only means the mission is held in missionsAll, whatever its state.
            return missionsAll.ContainsKey(id);
        }

        public bool IsInProgress(MissionDef master)
        {
            // IsAccepted is checked first, so the dictionary indexer is never reached for an
            // absent id.
            return IsAccepted(master) && missionsAll[master.id].state == MissionModel.Status.IN_PROGRESS;
        }

        public bool IsFinished(MissionDef master)
        {
            return IsFinished(master.id);
        }

        public bool IsFinished(int id)
        {
            return IsAccepted(id) && missionsAll[id].state == MissionModel.Status.COMPLETED;
        }

        public MissionModel GetUserMission(MissionDef master)
        {
            // Throws KeyNotFoundException for a definition that is not held, unlike Get, which
            // returns null.
            return missionsAll[master.id];
        }

        public void Finish(MissionModel mission)
        {
            mission.Finish();
            // Drops the mission from the cleared set, then raises FINISH on this collection and
            // FINISH_MISSION on the user, in that order.
            missionsCleared.Remove(mission);

            OnEvent(new Event(EventType.FINISH, mission));
            user.Emit(UserModel.EventType.FINISH_MISSION, mission);
        }

        public void TryFinish()
        {
            // Loops over a copy; the Contains check skips any mission that calls made earlier in
            // this pass have already removed from the set.
            var missions = missionsInProgress.ToArray();
            foreach (var mission in missions)
            {
				if (!missionsInProgress.Contains (mission))
					continue;

                // Missions whose first complete condition is a PeopleCondition are finished
                // straight through the user once ready, and a new-mission request follows. All
                // other missions only move to missionsCleared.
                var cond = mission.def.completeConditions.FirstOrDefault();
                if (cond is PeopleCondition && mission.isReadyForFinish)
                {
                    missionsInProgress.Remove(mission);
					user.FinishMission (mission);
                    CallNewMission();
                }
                else
                {
                    // An unstarted mission is checked for completion only when it is ready to be
                    // accepted; otherwise it is skipped for this pass.
                    if (!mission.started)
                    {
                        if (!mission.IsReadyForAccept(user))
                        {
                            continue;
                        }
                    }

                    // 완료되는지 검사.
                    if (mission.IsReadyForFinish(user))
                    {
                        // 완료윈도우 띄우기 전까지 유지됨.
                        missionsInProgress.Remove(mission);
                        missionsCleared.Add(mission);
                    }
                }
            }
        }

        public void GetReward(MissionModel status)
        {
            // Marks the mission collected, removes it from the in-progress set, and grants its
            // definition's rewards through the user with the false flag.
            status.Collect();
            missionsInProgress.Remove(status);
            user.GetRewards(status.def.rewards, false);
        }

        public void Delivery(MissionModel model, DeliveryItemModel itemModel)
        {
            user.delivery(model, itemModel);
        }
        public void DeliveryComplete(MissionModel model, int id)
        {
            // Records the delivered item id on the mission, then pays for the definition item with
            // that id. FirstOrDefault yields null if there is none.
            IdModel field = new IdModel(id);
            model.deliveries.Add(field);
            DeliveryItemModel findItemModel = model.def.items.Where(x => x.item.id == id).FirstOrDefault();
            user.Pay(findItemModel);
            TryFinish();
        }

        private void OnUserPropertyChanged(UserModel.Event evt)
        {
            // Every user event except INITIALIZE reruns TryFinish before the event-specific
            // handling below.
            switch (evt.type)
            {
                case UserModel.EventType.INITIALIZE:
                    break;
                default:
                    TryFinish();
                    break;
            }

            switch (evt.type)
            {
                case UserModel.EventType.TROUBLE_END:
                    {
                        var building = evt.param as BuildingModel;
                        var happening = building.happening;
                        // Only a happening that is being supported advances
                        // CompleteHappeningCondition by 1 for its happening type.
                        if (happening.supported)
                        {
                            // 전문가를 투입해서 이벤트를 진행중이다.
                            // 조건 하나를 체크한다.
                            CheckCondition<CompleteHappeningCondition>(happening.type, 1);
                        }
                        break;
                    }
                // A change in people or a level-up may unlock missions, so a new mission list is
                // requested.
                case UserModel.EventType.UPDATE_PEOPLE:
                    CallNewMission();
                    break;
                case UserModel.EventType.LEVEL_UP:
                    CallNewMission();
                    break;
            }

        }

        public void HandleMobEvent(MobController.MobEvent evt)
        {
            this.CheckCondition<MobCondition>(evt);
        }

        public MissionModel Get(MissionDef mission)
        {
            MissionModel ret = null;
            missionsAll.TryGetValue(mission.id, out ret);
            return ret;
        }

        public void MarkMission(MissionDef master)
        {
            // Marks the definition as read under the "MissionDef" key that IsNewMission checks,
            // then flags the user as dirty.
            AlreadyReadsController.Instance.Add("MissionDef", master.id);
            user.SetDirty(false, false);
        }

        public bool IsNewMission(MissionDef master)
        {
            return !AlreadyReadsController.Instance.Contains("MissionDef", master.id);
        }

        public IEnumerable<MissionModel> GetVisibleMissions()
        {
            // Completed and expired missions are excluded. A remaining mission is kept if it has
            // started or is ready to finish. Otherwise it is kept only when it is not a mob
            // mission and its building is not sold out, because && groups before ||.
            return this
                .Where(x => !x.completed && !x.expired)
                .Where(x => x.started || x.IsReadyForFinish(user) || !x.def.IsMobMission && !x.IsSoldOutBuilding(user));
        }

        public int GetVisibleMissionCount()
        {
            return GetVisibleMissions().Count();
        }

        public IEnumerable<MissionModel> GetNewMobMissions()
        {
            return this.Where(x => x.def.IsMobMission && !x.started && !x.completed && x.isReadyForAccept);
        }

        public IEnumerable<MissionModel> GetClearedMobMission()
        {
            // Returns the whole cleared set without filtering it to mob missions.
            return missionsCleared;
        }

        int newMissionCheckedCount = 0;
        public int GetNewMissionCheckedCount()
        {
            return newMissionCheckedCount;
        }
        public void NewMissionCheck()
        {
            newMissionCheckedCount++;
            user.SetDirty(false, false);
        }

        public void ClearNewMissionList()
        {
            newMissionsList.Clear();
        }

        public string NewMissionListText()
        {
            // Names are joined with no separator, and an empty set gives an empty string.
            string text = string.Empty;
            foreach (var mission in newMissionsList)
            {
                text += mission.name;
            }
            return text;
        }
    }
}
