/*
 * Shared base for the main game states. It tracks the panels and locks a state owns, wraps network
 * and API coroutines in locked waits with callbacks, and sends failures to alert panels or a ban
 * web view. ProcessApi runs a request through WithNetwork, which holds the global and connecting
 * locks until the request yields, then passes the result to the callback or to ProcessError.
 * Back-button handling, the quit dialog, friend-event mobs and the switch to single play also live
 * here. Leave hides the managed panels and releases every lock still listed in lockerControllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using President.Models;
using President.Models.Defs;
using President.Models.WebPage;
using President.ViewModels;
using President.Networking;
using President.Views;
using President.Grid;
using President.Tutorial;

namespace President.App.MainStates
{
    [DestroyableState]
    public class Base : State<Main>, IHasPanels
    {
        /// <summary>
        /// Locks currently held by this state. Lock and Unlock go through this list so that Leave
        /// can release whatever a coroutine left locked.
        /// </summary>
        public List<LockerController> lockerControllers = new List<LockerController>();
        public AgeVerification ageVerfication = new AgeVerification();
        protected static Logger logger = new Logger("president.app.main_states.base");

        /// <summary>
        /// Set while an error alert is shown, so a second error arriving in the meantime is dropped
        /// instead of stacking panels. The alert's OK clears it.
        /// </summary>
        protected bool errorProcessing;
        /// <summary>
        /// Quit confirmation opened by OnBack. While it is set, Back hides it instead of opening
        /// another one.
        /// </summary>
        protected Panel m_quitPanel;
        /// <summary>
        /// Panel treated as the state's root. ViewPanelsHide hands it to PanelManager instead of
        /// hiding it through panels.
        /// </summary>
        protected Panel m_basePanel;
        Panels m_panels = new Panels();

        public Panels panels { get { return m_panels; } }

        protected MultiPlayManager multi { get { return MultiPlayManager.Instance; } }
        protected GameUI gameUI { get { return GameUI.Instance; } }
        protected GameViewModel gameViewModel { get { return gameUI.viewModel; } }
        public UserModel currentUser { get { return GridFacade.Instance.currentUser; } }
        public UserModel loginUser { get { return GridFacade.Instance.loginUser; } }
        protected GridFacade facade { get { return GridFacade.Instance; } }

        /// <summary>
        /// Panels are hidden before the locks are released, so nothing becomes usable on a panel
        /// that is about to go.
        /// </summary>
        public override void Leave()
        {
            panels.Hide();
            LockerControllerExtensions.UnlockAll(lockerControllers);
            base.Leave();
        }

        /// <summary>
        /// BANNED errors open the Banned web view, and the custom handler runs from its callback.
        /// Other errors show a general alert on panelLayer. On OK the handlers fire in the order
        /// they were added: HandleError (only when there is no custom handler), then clearing
        /// errorProcessing, then the store page if an update is requested. A custom handler runs
        /// when the panel hides.
        /// </summary>
        public void ProcessError(Error error, Action<Error> customErrorHandler = null, Panel.Layer panelLayer = Panel.Layer.FRONTMOST)
        {
            if (errorProcessing) {
                return;
            }
            logger.Error("error: {0}", error);

            errorProcessing = true;

            if (error.type == ErrorType.BANNED) {
                Enter<SetUpStates.WebViewState>(s => {
                    s.Initialize(
                        new Banned(),
                        () => { if (customErrorHandler != null) customErrorHandler(error); }
                    );
                });
            } else {
                var panel = panels.Show<PanelGeneralAlert>("GeneralAlertPanel", layer: panelLayer);
                if (customErrorHandler == null) {
                    panel.OnOk += () => { HandleError(error); };
                }
                panel.OnOk += () => { errorProcessing = false; };
                if (error.hasUpdateRequest) {
                    panel.OnOk += () => { Application.OpenURL(Env.StoreUrl); };
                }
                if (customErrorHandler != null) {
                    panel.PanelHided += () => customErrorHandler(error);
                }
                // When the error asks for its code to be shown, the code is appended directly
                // after the message text.
                if (error.isDispErrorCode()) {
                    panel.message = error.message + error.code;
                } else {
                    panel.message = error.message;
                }
            }
        }

        /// <summary>
        /// Default reaction once the alert is dismissed: a critical error reboots the app.
        /// Subclasses can override this.
        /// </summary>
        protected virtual void HandleError(Error error)
        {
            if (error.hasCriticalError) {
                Main.Instance.Reboot();
            }
        }

        /// <summary>
        /// Shows an alert without the errorProcessing guard, so several can be open at once. OK
        /// calls HandleAlert, which does nothing unless overridden.
        /// </summary>
        public void ProcessAlert(Error error)
        {
            var panel = panels.Show<PanelGeneralAlert>("GeneralAlertPanel");
            panel.OnOk += () => { HandleAlert(); };
            panel.message = error.message;
        }

        protected virtual void HandleAlert()
        {
        }

        /// <summary>
        /// Runs action as a coroutine under the network locks and returns that coroutine so callers
        /// can yield on it. dontLock skips only the global panel lock; the connecting lock is
        /// always taken.
        /// </summary>
        public YieldInstruction WithNetwork(YieldInstruction action, Action callback = null, bool dontLock = false)
        {
            return StartCoroutine(_WithNetwork(action, callback, dontLock));
        }

        IEnumerator _WithNetwork(YieldInstruction action, Action callback, bool dontLock = false)
        {
            if (!dontLock) {
                lockerControllers.Lock(PanelBase.GlobalLock);
            }
            lockerControllers.Lock(Fade.Instance.VisibleConnectingLock);
            yield return action;
            // Unlocks in the reverse order of locking, then runs the callback once both locks are
            // released.
            lockerControllers.Unlock(Fade.Instance.VisibleConnectingLock);
            if (!dontLock) {
                lockerControllers.Unlock(PanelBase.GlobalLock);
            }
            callback.SafeInvoke();
        }

        protected GridLoadingContext GenerateLoadingContext()
        {
            return new GridLoadingContext();
        }

        public void ProcessApi<T>(Api<T> api, Action<T> callback, bool dontLock = false, Action onFail = null)
        {
            ProcessApi<T>(api, (r, www) => callback(r), dontLock, onFail);
        }

        /// <summary>
        /// The request callback only stores error, model and headers in captured locals.
        /// WithNetwork waits for the request to finish, and its completion callback then reads
        /// them. Results are dropped if this state is no longer active, so a late response cannot
        /// act on a state that has been left. On failure, onFail runs before the error alert is
        /// shown.
        /// </summary>
        public void ProcessApi<T>(Api<T> api, Action<T, Dictionary<String, String>> callback, bool dontLock = false, Action onFail = null)
        {
            Error _error = null;
            T _model = default(T);
            System.Collections.Generic.Dictionary<string,string> headers = null;
            WithNetwork(
                api.Request((error, model, w) => {
                    _error = error;
                    _model = model;
                    headers = w;
                }),
                () => {
                    if (!isActiveState) {
                        return;
                    }
                    if (_error.hasError) {
                        onFail.SafeInvoke();
                        ProcessError(_error);
                    } else {
                        callback(_model, headers);
                    }
                },
                dontLock
            );
        }

        /// <summary>
        /// Like WithNetwork, but locks a single panel for the duration of action.
        /// </summary>
        public YieldInstruction WithPanelLock(PanelBase panel, YieldInstruction action, Action callback = null)
        {
            return StartCoroutine(_WithPanelLock(panel, action, callback));
        }

        IEnumerator _WithPanelLock(PanelBase panel, YieldInstruction action, Action callback)
        {
            panel.Lock();
            yield return action;
            panel.Unlock();
            callback.SafeInvoke();
        }

        protected void WaitForInstructionsComplete(Action callback)
        {
            StartCoroutine(_WaitForInstructionsComplete(callback));
        }

        /// <summary>
        /// Waits one frame first so an instruction started this frame can set processing, then
        /// polls until the tutorial is idle.
        /// </summary>
        IEnumerator _WaitForInstructionsComplete(Action callback)
        {
            yield return 0;
            while (TutorialController.Instance.processing) {
                yield return 0;
            }
            callback.SafeInvoke();
        }

        /// <summary>
        /// Handles the Back button, and the first match wins: a subclass's playing command, then an
        /// open quit panel, then the topmost managed panel. Only when nothing was closed does it
        /// show the quit confirmation.
        /// </summary>
        public virtual void OnBack()
        {
            if (BackPlayingCommand() == true) {
                return;
            }
            if (m_quitPanel != null) {
                panels.Hide(m_quitPanel);
                return;
            }
            if (ViewPanelsHide() == true) {
                return;
            }
            m_quitPanel = ShowApplicationQuitPanel();
        }

        protected virtual bool BackPlayingCommand()
        {
            return false;
        }

        /// <summary>
        /// Returns true when something was closed. A managed panel above the base panel is hidden
        /// through panels. If the top panel is the base panel, or no panel is managed, the result
        /// comes from PanelManager.HideShowingPanel with the base panel.
        /// </summary>
        protected bool ViewPanelsHide()
        {
            var currentPanel = panels.Peek();
            if (currentPanel != null) {
                if (currentPanel == m_basePanel) {
                    return PanelManager.Instance.HideShowingPanel(m_basePanel);
                }
                panels.Hide(currentPanel);
                return true;
            }
            return PanelManager.Instance.HideShowingPanel(m_basePanel);
        }

        /// <summary>
        /// Preferences are saved before the dialog because confirming kills the process at once,
        /// with no normal shutdown to save them. quitPanel is declared first so the cancel lambda
        /// can capture it. The panel is managed so that Leave hides it.
        /// </summary>
        protected Panel ShowApplicationQuitPanel()
        {
            manager.playerPrefsModel.Save();
            PlayerPrefs.Save();
            Panel quitPanel = null;
            quitPanel = gameUI.ShowConfirmPanel(GameString.GetString(Message.Common_msg.APPLICATION_QUIT_MESSAGE),
                                                 () => { System.Diagnostics.Process.GetCurrentProcess().Kill(); },
                                                 () => { quitPanel.Hide(); });
            panels.Manage(quitPanel);
            return quitPanel;
        }

        public virtual bool isReadyForNotify { get { return false; } }

        /// <summary>
        /// Keeps the mobs that carry dummy missions in step with the given friend events. This only
        /// runs in the player's own city during single play.
        /// </summary>
        protected void FriendEvent(List<FriendEventModel> models)
        {
            if (!Session.current.isMyCityAndSinglePlay) {
                return;
            }

            // Maps each dummy mission key to the first mob carrying it. Keys still left after the
            // next loop belong to events that are no longer present.
            var hash = new Dictionary<string, Mob>();
            foreach (var mob in Singleton<MobController>.I.mobs) {
                if (mob.mission != null) {
                    var model = mob.mission.missionMessage.mission;
                    if (model is DummyMissionModel dummy) {
                        if (!hash.ContainsKey(dummy.key)) {
                            hash.Add(dummy.key, mob);
                        }
                    }
                }
            }

            // Example: mobs exist for keys a and b, and events arrive for b and c. c gets a new
            // mob, b is kept, and the mob for a is removed below.
            foreach (var missionModel in models) {
                if (!hash.ContainsKey(missionModel.key)) {
                    var user = Session.current.user;
                    var buildingMobs = Singleton<MobController>.Instance.mobs.Where(x => x.building != null && x.mission != null).ToArray();
                    // Candidates are the user's own non-road buildings that do not already host a
                    // mob with a mission. If none is found, no mob is added for this event.
                    var building = Session.current.buildings.Own(user).Where(x => !x.isRoad && buildingMobs.FindIndex(m => m.building.Equals(x)) < 0).Choose();
                    var mission = new DummyMissionModel(missionModel.mission, missionModel.key, missionModel.compatibleVersion);
                    mission.parent = new Missions();
                    if (building != null) {
                        Singleton<MobController>.I.AddMob(new List<MobDef>() { missionModel.mission.mob }, building, mission);
                    }
                }
                hash.Remove(missionModel.key);
            }
            foreach (var mob in hash.Values) {
                Singleton<MobController>.I.RemoveMob(mob);
            }
        }

        public void ShowUpdateRequiredPanel(Action onCancel)
        {
            gameUI.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CAN_NOT_VISIT_FRIEND_VERSION),
                () => { Application.OpenURL(Env.StoreUrl); },
                () => { onCancel();}
            );
        }

        /// <summary>
        /// Tears down multiplayer or friend-visit mode, whichever is active, before starting single
        /// play.
        /// </summary>
        public void GoToSingle()
        {
            if (Session.current.isMulti ) {
                MultiPlayManager.Instance.Release();
                AttackerController.Instance.CleanUp();
            } else if (Session.current.isExistFriend) {
                Session.current.DisconnectFriendSocialMode();
            }
            manager.SinglePlayStart();
        }

        protected YieldInstruction ShowAlert(string msg)
        {
            return StartCoroutine(_ShowAlert(msg));
        }

        /// <summary>
        /// Completes only after the dialog's callback sets finished. The panel is managed, so
        /// leaving the state also hides it.
        /// </summary>
        IEnumerator _ShowAlert(string msg)
        {
            bool finished = false;
            var panel = gameUI.ShowAlertDialog(msg, () => finished = true);
            panels.Manage(panel);
            while (!finished) {
                yield return 0;
            }
        }
    }
}
