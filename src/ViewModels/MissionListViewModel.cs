/*
 * Backs the mission list screen. It builds MissionViewModel rows from the user's visible missions,
 * sorts them, filters them by the selected tab and wires each row's callbacks back to list-level
 * commands. Row objects are rebuilt at most once per Unity frame through visibleMissions, so state
 * that must last across frames is kept on this class, such as selectedMission and
 * selectedCondition. Selecting a row opens the detail page. OnBack, any tab change and receiving a
 * reward return to the list or close the screen, and most state changes end with SetDirty so the
 * view refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.App;
using President.Models;
using UnityEngine;
namespace President.ViewModels
{
    public class MissionListViewModel : BasicViewModel
    {
        /// <summary>
        /// Each tab maps to one filter in ViewMissions.
        /// </summary>
        public enum ViewCategory
        {
            ALL,
            NORMAL,
            DELIVERY,
            EVENT
        }

        public Command OnSelectMission;

        public Command OnSelectCondition;

        public Command OnSelectIsBought;

        public System.Action<MissionModel> OnMissionClear;

        /// <summary>
        /// Taken from the tapped row just before OnSelectCondition or OnSelectIsBought fires, so
        /// their handlers can read it.
        /// </summary>
        public MissionConditionViewModel selectedCondition;

        private UserModel m_user;

        private bool m_isShowTab;

        /// <summary>
        /// Rewards of the last received mission, handed out once through rewardEffect.
        /// </summary>
        public System.Collections.Generic.List<President.Models.Reward> m_rewardEffect;

        /// <summary>
        /// Captured in the constructor from the per-frame cache. Once a later frame rebuilds the
        /// cache, this is a separate, older list, and FirstViewDetailPage appends to it.
        /// </summary>
        private readonly System.Collections.Generic.List<MissionViewModel> m_allMissions;

        private System.Collections.Generic.List<MissionViewModel> m_visibleMissions = new System.Collections.Generic.List<MissionViewModel>();

        private bool m_isHideAnime;

        /// <summary>
        /// The frame number in which the cache was last built, compared against Time.frameCount.
        /// </summary>
        private int m_visibleMissionsFrame;

        public Command OnReceiveReward;

        public Command OnAllTab;

        public Command OnNormalTab;

        public Command OnDeliveryTab;

        public Command OnEventTab;

        public bool isHideAnim
        {
            get
            {
                return this.m_isHideAnime;
            }
        }

        public bool isShowTab
        {
            get
            {
                return this.m_isShowTab;
            }
        }

        public bool isAllTab
        {
            get
            {
                return this.currentViewCategory == MissionListViewModel.ViewCategory.ALL;
            }
        }

        public bool isNormalTab
        {
            get
            {
                return this.currentViewCategory == MissionListViewModel.ViewCategory.NORMAL;
            }
        }

        public bool isDeliveryTab
        {
            get
            {
                return this.currentViewCategory == MissionListViewModel.ViewCategory.DELIVERY;
            }
        }

        public bool isEventTab
        {
            get
            {
                return this.currentViewCategory == MissionListViewModel.ViewCategory.EVENT;
            }
        }

        public MissionListViewModel.ViewCategory currentViewCategory
        {
            get;
            private set;
        }

        private System.Collections.Generic.List<MissionViewModel> visibleMissions
        {
            get
            {
                // The first read in a frame builds new row objects, and the rest of that frame
                // gets the same list back. Anything held only on a row object, such as its
                // callbacks, lasts until the next rebuild.
                if (this.m_visibleMissionsFrame != Time.frameCount)
                {
                    this.m_visibleMissionsFrame = Time.frameCount;
                    this.m_visibleMissions = (from x in this.m_user.missions.GetVisibleMissions()
                                              select new MissionViewModel(this.m_user, x, this)).ToList<MissionViewModel>();
                }
                return this.m_visibleMissions;
            }
        }

        /// <summary>
        /// Counts over all visible missions whatever tab is selected: rows with no deadline here,
        /// and unexpired rows that have a deadline in the property below.
        /// </summary>
        public int currentNormalMissionCount
        {
            get
            {
                return (from x in visibleMissions
                        where !x.hasDeadLine
                        select x).Count<MissionViewModel>();
            }
        }

        public int currentLimitedMissionCount
        {
            get
            {
                return (from x in visibleMissions
                        where x.hasDeadLine && !x.model.expired
                        select x).Count<MissionViewModel>();
            }
        }

        public bool isShowDetailAnimation
        {
            get;
            private set;
        }

        public bool isShowListAnimation
        {
            get;
            private set;
        }

        public bool isFirstViewDetail
        {
            get;
            private set;
        }

        public bool canReceiveReward
        {
            get
            {
                return this.selectedMission != null && this.selectedMission.isReadyForFinish;
            }
        }

        public Vector3 viewPosition
        {
            get
            {
                // x is -700 while isFirstViewDetail is set, and 0 otherwise.
                return new Vector3((!this.isFirstViewDetail) ? 0 : -700, 0f, 0f);
            }
        }

        public System.Collections.Generic.List<MissionViewModel> missions
        {
            get
            {
                // Every read re-sorts, re-filters into a new list and re-attaches the row
                // callbacks.
                return this.ViewMissions();
            }
        }

        public MissionViewModel selectedMission
        {
            get;
            private set;
        }

        public bool isShowDetail
        {
            get;
            private set;
        }

        public string headerName
        {
            get
            {
                return GameString.GetString(Message.Common_msg.MISSION_HEADER);
            }
        }

        public int missionCount
        {
            get
            {
                // Summing a 1 for each incomplete row counts them, so an empty tab gives 0. Like
                // acceptMissionCount, it goes through missions, so each read re-sorts and filters
                // the current tab.
                return (from x in this.missions
                        where !x.isCompleted
                        select 1).Sum();
            }
        }

        public int acceptMissionCount
        {
            get
            {
                return (from x in this.missions
                        where x.isAccepted && !x.isCompleted
                        select 1).Sum();
            }
        }

        /// <summary>
        /// The showTab argument sets isHideAnim. isShowTab starts true, and only
        /// FirstViewDetailPage clears it.
        /// </summary>
        public MissionListViewModel(UserModel user, bool showTab, MissionListViewModel.ViewCategory category = MissionListViewModel.ViewCategory.NORMAL)
        {
            this.m_user = user;
            this.m_isShowTab = true;
            this.m_isHideAnime = showTab;
            this.currentViewCategory = category;
            this.OnReceiveReward = new Command(this.OnReceive);
            // This reads the per-frame cache, so within this frame m_allMissions and the cache are
            // one list, and sorting either one sorts both.
            m_allMissions = visibleMissions;
            this.SortMission(this.m_allMissions);
            // The tab commands start as null, so += leaves each one calling only its own handler.
            this.OnAllTab += new Command(this.AllTab);
            this.OnNormalTab += new Command(this.NormalTab);
            this.OnDeliveryTab += new Command(this.DeliveryTab);
            this.OnEventTab += new Command(this.EventTab);
            // Attaches row callbacks to the rows of the initial tab.
            this.SetMissionList();
        }

        /// <summary>
        /// Opens straight into one mission's detail with the tabs hidden, so receiving its reward
        /// closes the screen instead of returning to the list. The row is built here rather than
        /// taken from the cache. It is opened and announced through OnSelectMission, then added to
        /// m_allMissions, wired like any other row, and sorted into place.
        /// </summary>
        public void FirstViewDetailPage(UserModel user, MissionModel model)
        {
            this.isFirstViewDetail = true;
            this.isShowDetail = true;
            this.m_isShowTab = false;
            MissionViewModel missionViewModel = new MissionViewModel(user, model, this);
            missionViewModel.isPush = false;
            missionViewModel.isSpeeching = true;
            this.selectedMission = missionViewModel;
            this.selectedMission.Open();
            this.OnSelectMission.SafeInvoke();
            this.m_allMissions.Add(this.selectedMission);
            this.SetMission(this.selectedMission);
            this.SortMission(this.m_allMissions);
            this.SetDirty();
        }

        /// <summary>
        /// Returns from the detail page to the list and marks the mission that was open as no
        /// longer new and pushed again. It works with nothing selected, which is how each tab
        /// handler calls it.
        /// </summary>
        public void OnBack()
        {
            this.isShowDetailAnimation = false;
            this.isShowListAnimation = true;
            this.isShowDetail = false;
            if (this.selectedMission != null)
            {
                this.selectedMission.isPush = true;
                this.selectedMission.isNew = false;
            }
            this.isFirstViewDetail = false;
            this.selectedMission = null;
            this.SetDirty();
        }

        /// <summary>
        /// Needs a selected mission. Its def.rewards are stored for rewardEffect before listeners
        /// hear of the clear. With tabs shown it goes back to the list; otherwise it asks the
        /// screen to close.
        /// </summary>
        public void OnReceive()
        {
            m_rewardEffect = selectedMission.def.rewards;
            this.SetDirty();
            this.OnMissionClear.SafeInvoke(this.selectedMission.model);
            if (this.isShowTab)
            {
                this.OnBack();
            }
            else
            {
                OnRequestClose();
            }
        }

        public List<Reward> rewardEffect
        {
            get
            {
                // Read once: the stored rewards are returned and cleared, so a second read, or a
                // read before any reward, gives null.
                List<Reward> result = this.m_rewardEffect;
                this.m_rewardEffect = null;
                return result;
            }
        }

        public void AllTab()
        {
            // Every tab handler leaves the detail page before switching the filter.
            this.OnBack();
            this.currentViewCategory = MissionListViewModel.ViewCategory.ALL;
            this.SetDirty();
        }

        public void NormalTab()
        {
            this.OnBack();
            this.currentViewCategory = MissionListViewModel.ViewCategory.NORMAL;
            this.SetDirty();
        }

        public void DeliveryTab()
        {
            this.OnBack();
            this.currentViewCategory = MissionListViewModel.ViewCategory.DELIVERY;
            this.SetDirty();
        }

        public void EventTab()
        {
            this.OnBack();
            this.currentViewCategory = MissionListViewModel.ViewCategory.EVENT;
            this.SetDirty();
        }

        /// <summary>
        /// Sorts the frame's cached list in place, then filters by tab. ALL keeps every unexpired
        /// mission; DELIVERY those of them that ask for items; NORMAL keeps missions without a
        /// deadline; EVENT keeps unexpired missions with one.
        /// </summary>
        private
            List<MissionViewModel> ViewMissions()
        {
            // Because the sort rewrites the cached list, any other read of visibleMissions in the
            // same frame sees this order too.
            System.Collections.Generic.List<MissionViewModel> list = visibleMissions;
            this.SortMission(list);
            switch (this.currentViewCategory)
            {
                case MissionListViewModel.ViewCategory.ALL:
                    // SetMission always returns true. It sits in the filter only to attach
                    // callbacks to each row that passes the other tests, and in every case it is
                    // checked last.
                    return (from x in list
                            where !x.model.expired && this.SetMission(x)
                            select x).ToList<MissionViewModel>();

                case MissionListViewModel.ViewCategory.DELIVERY:
                    return (from x in list
                            where x.def.items.Count > 0 && !x.model.expired && this.SetMission(x)
                            select x).ToList<MissionViewModel>();

                case MissionListViewModel.ViewCategory.NORMAL:
                    return (from x in list
                            where !x.hasDeadLine && this.SetMission(x)
                            select x).ToList<MissionViewModel>();

                case MissionListViewModel.ViewCategory.EVENT:
                    return (from x in list
                            where x.hasDeadLine && !x.model.expired && this.SetMission(x)
                            select x).ToList<MissionViewModel>();
            }
            // Reached only for a category outside the four defined values, which gives an empty
            // list.
            return new System.Collections.Generic.List<MissionViewModel>();
        }

        private
            void SetMissionList()
        {
            foreach (MissionViewModel model in this.missions)
            {
                this.SetMission(model);
            }
        }

        /// <summary>
        /// Assigns the row's callbacks with plain assignment, so calling this again on the same row
        /// replaces the earlier bindings instead of adding to them.
        /// </summary>
        private
            bool SetMission(MissionViewModel vm)
        {
            // Selecting a row makes it the detail mission and switches to the detail animation.
            vm.OnSelect = delegate
            {
                this.selectedMission = vm;
                vm.isPush = false;
                vm.isSpeeching = true;
                this.isShowDetail = true;
                this.isShowDetailAnimation = true;
                this.isShowListAnimation = false;
                this.OnSelectMission.SafeInvoke();
                this.SetDirty();
            };
            vm.OnSelectCondition = delegate
            {
                this.selectedCondition = vm.selectedCondition;
                this.OnSelectCondition.SafeInvoke();
            };
            vm.OnSelectIsBought = delegate
            {
                this.selectedCondition = vm.selectedCondition;
                this.OnSelectIsBought.SafeInvoke();
            };
            // After a clear, isFirstViewDetail is set, which moves viewPosition to -700, and both
            // animations are turned off.
            vm.OnMissionClear = delegate (MissionModel x)
            {
                this.OnMissionClear.SafeInvoke(x);
                this.isFirstViewDetail = true;
                this.isShowDetailAnimation = false;
                this.isShowListAnimation = false;
                this.SetDirty();
            };
            return true;
        }

        /// <summary>
        /// Copies each row's sort keys into a SortEntry first, so every key is read once per row
        /// instead of on each comparison. The given list is then rewritten in place in the new
        /// order.
        /// </summary>
        private
            void SortMission(System.Collections.Generic.List<MissionViewModel> views)
        {
            System.Collections.Generic.List<SortEntry> list = (from x in views
                                                               select new SortEntry(x)).ToList<SortEntry>();
            list.Sort(delegate (SortEntry x, SortEntry y)
            {
                // Ready-to-finish rows come first, then new rows, then rows not yet accepted, then
                // rows not in progress, then less remaining time, then the higher def id. Example:
                // two accepted, not-new rows with 60 s and 300 s left put 60 s first; with equal
                // times, id 12 comes before id 5.
                if (x.isReadyForFinish != y.isReadyForFinish)
                {
                    return (!x.isReadyForFinish) ? 1 : -1;
                }
                if (x.isNew != y.isNew)
                {
                    return (!x.isNew) ? 1 : -1;
                }
                if (x.isAccepted != y.isAccepted)
                {
                    return (x.isAccepted) ? 1 : -1;
                }
                if (x.isInProgress != y.isInProgress)
                {
                    return (x.isInProgress) ? 1 : -1;
                }
                if (x.remainingSeconds != y.remainingSeconds)
                {
                    return x.remainingSeconds - y.remainingSeconds;
                }
                return y.id - x.id;
            });
            views.Clear();
            views.AddRange(from x in list
                           select x.source);
        }

        private
            class SortEntry
        {
            public bool isReadyForFinish;

            public bool isNew;

            public bool isAccepted;

            public bool isInProgress;

            public int remainingSeconds;

            public int id;

            public MissionViewModel source;

            public SortEntry(MissionViewModel model)
            {
                this.isReadyForFinish = model.isReadyForFinish;
                this.isNew = model.isNew;
                this.isAccepted = model.isAccepted;
                this.isInProgress = model.isInProgress;
                // Remaining time is truncated to whole seconds for the comparison.
                this.remainingSeconds = (int)model.remainingTime.TotalSeconds;
                this.id = model.def.id;
                this.source = model;
            }
        }
    }
}
