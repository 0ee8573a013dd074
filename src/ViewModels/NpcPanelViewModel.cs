/*
 * View models for a panel that lists NPC opponents. NpcPanelViewModel fetches a list by id and
 * wraps each entry in an NpcQuestViewModel. It also tracks the selected entry, whether the detail
 * view or the tab strip shows, and which of two tabs is current. Selecting an entry builds an
 * NpcConditionViewModel from its stage, which exposes sub-mission star flags, descriptions,
 * completion states and rewards. Each state change ends with SetDirty, and Start forwards to the
 * selected entry, so it expects OnSelectedList to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Apis.Tournament;

namespace President.ViewModels
{
    public class NpcConditionViewModel : ViewModel
    {
        NpcStageModel m_stageModel = null;
        public NpcConditionViewModel(NpcStageModel stageModel)
        {
            m_stageModel = stageModel;
        }
        //--------------------------------------------
        public bool enableStar1 { get { return m_stageModel.subMissions.Count() > 0; } }
        /// <summary>
        /// With Star1 above, each flag is true when the sub-mission count exceeds its position
        /// minus one: with three sub-missions Star1 to Star3 are true and Star4 and Star5 false.
        /// </summary>
        public bool enableStar2 { get { return m_stageModel.subMissions.Count() > 1; } }
        public bool enableStar3 { get { return m_stageModel.subMissions.Count() > 2; } }
        public bool enableStar4 { get { return m_stageModel.subMissions.Count() > 3; } }
        public bool enableStar5 { get { return m_stageModel.subMissions.Count() > 4; } }
        /// <summary>
        /// Both lists are rebuilt on every read and stay index-aligned with subMissions, so
        /// description[i] and completed[i] describe the same sub-mission.
        /// </summary>
        public List<string> description { get { return m_stageModel.subMissions.Select(x => x.description).ToList(); } }
        public List<bool> completed { get { return m_stageModel.subMissions.Select(x => x.completed).ToList(); } }

        /// <summary>
        /// A new NpcRewardViewModel is created per sub-mission on every read, in subMissions order.
        /// </summary>
        public List<NpcRewardViewModel> subRewards { get { return m_stageModel.subMissions.Select(x => new NpcRewardViewModel(x)).ToList(); } }

        /// <summary>
        /// Wraps one sub-mission so its rewards can be listed as MissionRewardViewModels.
        /// </summary>
        public class NpcRewardViewModel : ViewModel
        {
            NpcSubMissionModel m_model;
            public NpcRewardViewModel(NpcSubMissionModel model)
            {
                m_model = model;
            }
            public List<MissionRewardViewModel> rewards { get { return m_model.rewards.Select(x => new MissionRewardViewModel(x)).ToList(); } }
        }
    }

    public class NpcPanelViewModel : BasicViewModel
    {
        public enum ViewCategory
        {
            CONDITION,
            REWARD,
        }
        //----------------------------------------------
        public NpcPanelViewModel() : this(null, true) { }
        //----------------------------------------------

        public Action<TournamentModel> StartNpcQuest;

        public Action OnFetchComplete;
        public Action OnFetchStart;

        /// <summary>
        /// Each command starts as an empty lambda so it can be invoked without a null check; the
        /// constructor appends the tab and start handlers to three of them.
        /// </summary>
        public Command OnConditionTab = () => { };
        public Command OnRewardTab = () => { };
        public Command OnRequestClose = () => { };
        public Command OnStart = () => { };

        UserModel m_user = null;
        List<NpcQuestViewModel> m_missions = new List<NpcQuestViewModel>();

        SpriteRepresentation m_faceIcon = null;
        bool m_isHideAnime = false;
        bool m_isShowDetail = false;
        NpcConditionViewModel m_npcCondition = null;
        SpriteRepresentation m_titleImage = null;
        protected NpcQuestViewModel m_selected = null;



        /// <summary>
        /// showTab is kept in m_isHideAnime, and the detail view starts hidden, so isShowTab starts
        /// true; the parameterless constructor passes a null user and true.
        /// </summary>
        public NpcPanelViewModel(UserModel user, bool showTab, ViewCategory category = ViewCategory.CONDITION)
        {
            m_user = user;
            m_isShowDetail = false;
            m_isHideAnime = showTab;
            currentViewCategory = category;

            OnConditionTab += ConditionTab;
            OnRewardTab += RewardTab;
            OnStart += Start;
        }
        //-----------------------------------------------
        public NpcConditionViewModel npcCondition
        {
            get { return m_npcCondition; }
            set { m_npcCondition = value; }
        }
        public SpriteRepresentation icon
        {
            get
            {
                // With no selection, icon, name and level all read as null.
                return m_selected == null ? null : m_selected.icon;
            }
        }
        public string name
        {
            get
            {
                return m_selected == null ? null : m_selected.name;
            }
        }
        public string level
        {
            get
            {
                return m_selected == null ? null : m_selected.level;
            }
        }

        public SpriteRepresentation npcRoomFaceIcon { get { return m_faceIcon; } }
        public SpriteRepresentation titleImage { get { return m_titleImage; } }
        public List<NpcQuestViewModel> missions { get { return m_missions; } }

        public ViewCategory currentViewCategory { get; private set; }

        public bool isShowDetail
        {
            get { return m_isShowDetail; }
            set { m_isShowDetail = value; }
        }
        public bool isShowTab
        {
            // Derived from isShowDetail, so the tab strip and the detail view are never shown
            // together.
            get { return !isShowDetail; }
        }
        public bool isCondetionTab { get { return currentViewCategory == ViewCategory.CONDITION; } }
        public bool isRewardTab { get { return currentViewCategory == ViewCategory.REWARD; } }
        //-----------------------------------------------
        public void FetchNpcs(int multiId)
        {
            if (OnFetchStart != null) OnFetchStart();
            var request = new NpcList(multiId);
            // When no npclist arrives the missions are left as they are and the fetch is still
            // reported complete.
            request.Request((error, npclist) =>
            {
                if (npclist == null)
                {
                    Debug.Log("Failed to retrieve npc list." + error);
                    if (OnFetchComplete != null) OnFetchComplete();
                    return;
                }
                Debug.Log("Retrieved npc list with success." + npclist.npcs.Count());
                // Clearing before replacing also empties any list a caller obtained earlier from
                // missions.
                m_missions.Clear();
                m_missions = npclist.npcs.Select(x => new NpcQuestViewModel(this, x)).ToList();
                // The title image comes from the same response, so it changes only on a successful
                // fetch.
                m_titleImage = npclist.titleImage;
                SetDirty();
                if (OnFetchComplete != null) OnFetchComplete();
            });
        }

        public void OnSelectedList(NpcQuestViewModel selected)
        {
            // The condition view model is built from the chosen stage before the selection is
            // stored, and the final SetDirty lets bound views pick up both together.
            npcCondition = new NpcConditionViewModel(selected.stage);
            npcCondition.SetDirty();
            isShowDetail = true;
            m_selected = selected;
            SetDirty();
        }

        public void ConditionTab()
        {
            // Switching tabs only changes the category; isCondetionTab and isRewardTab follow from
            // it.
            currentViewCategory = ViewCategory.CONDITION;
            SetDirty();
        }

        public void RewardTab()
        {
            currentViewCategory = ViewCategory.REWARD;
            SetDirty();
        }

        public void OnBack()
        {
            // Clearing the selection returns icon, name and level to null and makes isShowTab true
            // again.
            isShowDetail = false;
            m_selected = null;
            SetDirty();
        }

        private void Start()
        {
            // Fails if no entry is selected, since m_selected is null until OnSelectedList runs
            // and again after OnBack.
            m_selected.StartNpcQuest();
        }


    }
}
