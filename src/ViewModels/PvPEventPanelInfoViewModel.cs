/*
 * Drives the slot-machine style info panel that plays during an event panel effect in PvP. It
 * offers three reels of strings: user names, building names and event descriptions. Each reel has
 * an index to stop on and a flag telling the view whether it still spins. The constructor
 * subscribes to the effect controller, whose events stop the reels in order and then hide the
 * panel. Each reel list is rebuilt lazily whenever it is enumerated, and its stop index is written
 * during that enumeration, so read an index only after enumerating its reel. Owner and viewer
 * flags compare the controller's spinned user with the session's own user.
 */
#define ERROR_LOG_ENABLED

using System.Collections.Generic;
using UnityEngine;
using President.Grid;
using President.Models;
using System.Linq;

namespace President.ViewModels
{
    public class PvPEventPanelInfoViewModel : ViewModel
    {
        public event Command OnPressStop;

        private Session m_session;
        private EventPanelEffectController m_effectController;
        /// <summary>
        /// May be null, which sends every reel getter down its dummy-only branch with no hit entry.
        /// </summary>
        private EventPanelEventParam m_param;

        /// <summary>
        /// Leaves the session null, so every reel yields nothing and Dispose returns without
        /// touching the controller.
        /// </summary>
        public PvPEventPanelInfoViewModel()
        {
        }

        /// <summary>
        /// The controller must be non-null because its event is hooked at once. The panel starts
        /// visible with all three reels spinning.
        /// </summary>
        public PvPEventPanelInfoViewModel(Session session, EventPanelEffectController controller, EventPanelEventParam param = null)
        {
            m_session = session;
            m_effectController = controller;
            m_effectController.OnEvent += OnEffectEvent;
            m_param = param;

            shouldShow = true;
            spinNames = true;
            spinBuildings = true;
            spinEvent = true;
        }

        private UserModel spinnedUser
        {
            get { return m_effectController != null ? m_effectController.spinnedUser : null; }
        }

        public override void Dispose()
        {
            // The guard checks the session, not the controller, so only instances built by the
            // parameterless constructor skip the unsubscribe.
            if (m_session == null)
            {
                return;
            }

            m_effectController.OnEvent -= OnEffectEvent;
            m_effectController = null;
        }

        /// <summary>
        /// The reels stop in the order user, building, event, and POST_EMIT_EFFECT then hides the
        /// panel. The view model is marked dirty after every event, including types not handled
        /// here.
        /// </summary>
        private void OnEffectEvent(EventPanelEffectController.EventType eventType)
        {
            switch (eventType)
            {
                case EventPanelEffectController.EventType.PRE_FOCUS_USER:
                    spinNames = false;
                    break;

                case EventPanelEffectController.EventType.PRE_FOCUS_BUILDING:
                    spinBuildings = false;
                    break;

                case EventPanelEffectController.EventType.PRE_EMIT_EFFECT:
                    spinEvent = false;
                    break;

                case EventPanelEffectController.EventType.POST_EMIT_EFFECT:
                    shouldShow = false;
                    break;
            }
            SetDirty();
        }

        private void OnBuildingsEvent(Buildings.Event e)
        {
            if (e.type == Buildings.EventType.EVENT_PANEL)
            {
                shouldShow = true;
                spinNames = true;
                SetDirty();
            }
        }

        public bool shouldShow { get; private set; }

        /// <summary>
        /// With no session, both isOwner and isViewer are false. With a session, exactly one of
        /// them is true.
        /// </summary>
        public bool isOwner { get { return m_session != null && spinnedUser == m_session.user; } }

        public bool shouldShowTimeRemaining
        {
            // The countdown appears only in the last 5 seconds of the effect.
            get { return m_effectController != null && m_effectController.timeRemaining < 5f; }
        }

        public int timeRemaining
        {
            // Rounds up, so 4.2 seconds remaining shows as 5 and 0.1 shows as 1.
            get { return m_effectController != null ? Mathf.CeilToInt(m_effectController.timeRemaining) : 0; }
        }

        public bool isViewer { get { return m_session != null && spinnedUser != m_session.user; } }

        public string ownerName
        {
            get { return spinnedUser == null ? string.Empty : spinnedUser.name; }
        }

        public Color nameColor
        {
            get { return spinnedUser == null ? Color.white : spinnedUser.nameColor.color; }
        }

        public bool spinNames { get; private set; }

        /// <summary>
        /// Yields one name per session user, in session order. nameIndex is set to the position of
        /// the parameter's user, and is left at its previous value when no user matches.
        /// </summary>
        public IEnumerable<ViewModel> userNames
        {
            get
            {
                if (m_session == null)
                {
                    yield break;
                }

                var index = 0;

                foreach (var user in m_session.allUsers)
                {
                    if (m_param != null && user.IsSameUser(m_param.user))
                    {
                        nameIndex = index;
                    }

                    yield return new PvPEventPanelInfoStringViewModel(user.name);
                    ++index;
                }

                // A lone user would make a one-entry reel, so the session user's name is added
                // again. For example, one user gives two strings.
                if (index == 1)
                {
                    yield return new PvPEventPanelInfoStringViewModel(m_session.user.name);
                }
            }
        }

        public int nameIndex { get; private set; }

        public bool spinBuildings { get; private set; }

        public IEnumerable<ViewModel> buildingNames
        {
            get
            {
                if (m_session == null)
                {
                    yield break;
                }

                // Always 0, because when a parameter exists its target (coin or building) is
                // yielded first.
                buildingIndex = 0;

                if(m_param != null)
                {
                    if (m_param.eventPanel.targetObject == EventPanel.TargetObject.COIN)
                    {
                        yield return new PvPEventPanelInfoStringViewModel(GameString.GetString(Message.Common_msg.COIN));
                    }
                    else
                    {
                        yield return new PvPEventPanelInfoStringViewModel(m_param.building.name);
                    }
                }

                // Excludes roads, bridges, waterways, head buildings and the target building, so
                // the hit entry appears only once. The list is shuffled and at most 9 are taken,
                // so with a parameter the reel holds at most 10 entries.
                var buildings = m_session.buildings.Where(x => !x.isRoad && !x.isBridge && !x.isWaterway && !x.IsHead() && !(m_param != null && x == m_param.building)).ToList();
                buildings.Shuffle();

                foreach (var building in buildings.Take(9))
                {
                    yield return new PvPEventPanelInfoStringViewModel(building.name);
                }

                // マップに何もない場合はお金が設定されてないので代わりにお金にしておく
                if (buildings.Count == 0 || m_param == null)
                {
                    // With a parameter but no other buildings, one coin string follows the target,
                    // giving two entries. With no parameter, two coin strings follow the random
                    // buildings.
                    yield return new PvPEventPanelInfoStringViewModel(GameString.GetString(Message.Common_msg.COIN));

                    if (m_param == null)
                    {
                        yield return new PvPEventPanelInfoStringViewModel(GameString.GetString(Message.Common_msg.COIN));
                    }
                }
            }
        }

        public int buildingIndex { get; private set; }

        public bool spinEvent { get; private set; }

        public IEnumerable<ViewModel> eventNames
        {
            get
            {
                if (m_session == null)
                {
                    yield break;
                }

                if (m_param != null)
                {
                    var dummyCount = 0;

                    // For multi-string panels, the dummy reel strings come first and eventIndex is
                    // the hit position inside them. Otherwise the description sits at index 0.
                    if (m_param.eventPanel.HasManyStrings())
                    {
                        eventIndex = m_param.eventPanel.GetHitPosition(m_param);

                        foreach (var s in m_param.eventPanel.GetDummyReelStrings(m_param))
                        {
                            yield return new PvPEventPanelInfoStringViewModel(s);
                            dummyCount++;
                        }
                    }
                    else
                    {
                        yield return new PvPEventPanelInfoStringViewModel(m_param.eventPanel.GetDescription(m_param));
                        eventIndex = 0;
                    }

                    foreach (var eventPanel in m_session.GetTypeUniqueEventPanels())
                    {
                        // 建物が表示対象でない場合と、パネルの対象が違う場合は表示しない
                        if (spinBuildings ||
                            eventPanel.targetObject == m_param.eventPanel.targetObject)
                        {
                            foreach (var s in eventPanel.GetDummyReelStrings(m_param))
                            {
                                yield return new PvPEventPanelInfoStringViewModel(s);
                                dummyCount++;
                            }
                        }
                    }

                    // If no dummy string came back, the description is appended. In the
                    // single-string branch this yields it twice.
                    if (dummyCount == 0)
                    {
                        yield return new PvPEventPanelInfoStringViewModel(m_param.eventPanel.GetDescription(m_param));
                    }
                }
                else
                {
                    var dummyCount = 0;

                    foreach (var eventPanel in m_session.GetTypeUniqueEventPanels())
                    {
                        foreach (var s in eventPanel.GetDummyReelStrings(null))
                        {
                            yield return new PvPEventPanelInfoStringViewModel(s);
                            dummyCount++;
                        }
                    }

                    // 装置が一種類しかない場合
                    if (dummyCount == 1)
                    {
                        // When the type-unique panels gave exactly one string, the dummies of all
                        // session event panels are added so the reel has more than one entry.
                        foreach (var eventPanel in m_session.eventPanels)
                        {
                            foreach (var s in eventPanel.GetDummyReelStrings(null))
                            {
                                yield return new PvPEventPanelInfoStringViewModel(s);
                            }
                        }
                    }
                }
            }
        }

        public int eventIndex { get; private set; }
    }

    /// <summary>
    /// Wraps a single string as one cell of a reel.
    /// </summary>
    public class PvPEventPanelInfoStringViewModel : ViewModel
    {
        public PvPEventPanelInfoStringViewModel(string str)
        {
            text = str;
        }

        public string text { get; private set; }
    }
}
