/*
 * Replays a recorded bet match and takes the player's bet partway through. ActionRunner walks the
 * session's queued actions in time order, dispatching each due action to the session's
 * PseudoExecutor while advancing a simulated clock from the area's start toward a target time.
 * BetMultiState installs a ManualTimeProvider as the default time source and copies the runner's
 * clock into it every frame, so time-based game code follows the replay. Proc runs the sequence:
 * entry countdown, start logo, first half of playback, the bet, second half, results, then single
 * play. LeaveImpl removes the provider and the result subscription.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using President.Models;
using President.Models.Apis;
using President.Models.Apis.MultiPlay;
using President.ViewModels;
using President.Networking;
using President.Tutorial;
using President.Tweening;
using President.Views;

namespace President.App.MainStates
{
    class ActionRunner
    {
        public DateTime startAt { get; private set; }
        public DateTime endAt { get; private set; }
        public DateTime current { get; private set; }
        /// <summary>
        /// Multiplier on real time: at 2, each second of frame time advances playback progress by
        /// two seconds.
        /// </summary>
        public float speed { get; set; }

        Queue<PresidentAction> m_actions;

        public ActionRunner(Session session)
        {
            speed = 1.0f;
            startAt = session.areaSetting.startAt;
            endAt = session.areaSetting.endAt;
            current = startAt;
            m_actions = new Queue<PresidentAction>(session.betInfo.actions);
        }

        static Logger logger = new Logger("action_runner");

        /// <summary>
        /// Plays up to the point that is rate of the way from startAt to endAt, over duration
        /// seconds of scaled time. Example: in a 30-minute area, rate 0.5 targets 15 minutes in;
        /// with duration 900 that takes 900 real seconds at speed 1, or about 90 at speed 10. The
        /// segment stops early once the queue is empty, even if current has not reached target.
        /// </summary>
        public IEnumerator Forward(double rate, double duration)
        {
            var _start = current;
            var target = startAt + (endAt - startAt).Mul(rate);
            var dur = target - current;
            double t = 0;
            yield return 0;
            while (m_actions.Count > 0 && t < duration) {
                // Dispatches every action whose time has been reached, so several can fire in one
                // frame. An exception from one action is logged and playback continues.
                while (m_actions.Count > 0 && m_actions.Peek().time <= current) {
                    var act = m_actions.Dequeue();
                    try {
                        (President.Models.Session.current.executor as PseudoExecutor).Dispatch(act);
                    } catch (Exception e) {
                        logger.Error("{0}", e);
                    }
                }
                t += Time.deltaTime * speed;
                // The offset from _start is computed by linear from 0 to the segment's length in
                // milliseconds, at the fraction t/duration.
                var val = Tweening.Methods.linear(0.0f, (float)dur.TotalMilliseconds, (float)(t / duration));
                current = _start + TimeSpan.FromMilliseconds(val);
                yield return 0;
            }
        }
    }

    public class BetMultiState : PlayingState
    {
        /// <summary>
        /// Playback speeds cycled by the speed button, wrapping from 10 back to 1.
        /// </summary>
        static int[] s_speeds = new int[] {1, 2, 10};

        ActionRunner m_runner;
        ManualTimeProvider m_timeProvider;

        BetViewModel m_betViewModel;
        int m_speedIndex;
        
        PanelResultTeamMulti m_rewardPanel;

        public BetMultiState()
        {
        }
        
        protected override void EnterImpl()
        {
            m_runner = new ActionRunner(Session.current);
            
            // The simulated clock starts at the replay's start time and stays the default provider
            // until LeaveImpl unsets it.
            m_timeProvider = new ManualTimeProvider(
                m_runner.startAt,
                TimeProvider.authorizedProvider
            );
            TimeProvider.SetDefaultProvider(m_timeProvider);
            
            GameUI.Instance.BetView();
            gameUI.viewModel.OnFinishResult += OnFinishResult;
            
            StartCoroutine(Proc());
        }

        /// <summary>
        /// Reached either from the view model's finish event or at the end of Proc. Stopping all
        /// coroutines first keeps playback from running on after single play starts.
        /// </summary>
        void OnFinishResult()
        {
            StopAllCoroutines();
            manager.SinglePlayStart();
        }
        
        void ChangeSpeed()
        {
            m_speedIndex = (m_speedIndex + 1) % s_speeds.Length;
            
            m_betViewModel.SetSpeed(s_speeds[m_speedIndex]);
            m_runner.speed = s_speeds[m_speedIndex];
        }

        void SetupUI()
        {
            m_betViewModel = new BetViewModel(Session.current.betInfo, Main.Instance.loginUserModel);

            m_betViewModel.OnChangeSpeed += ChangeSpeed;
            gameViewModel.bet = m_betViewModel;
            m_betViewModel.SetDirty();
        }

        /// <summary>
        /// The bet UI is set up only after the intro effects. The first half plays to the midpoint
        /// and the bet is taken. The PvP info and time visibility controllers are then locked, and
        /// those locks stay in lockerControllers until Leave, while playback runs to the end.
        /// </summary>
        IEnumerator Proc()
        {
            yield return StartCoroutine(EntryEffect());
            yield return StartCoroutine(StartEffect());
            SetupUI();
            yield return StartCoroutine(ForwardActions(0.5, 900));
            yield return StartCoroutine(WaitForBet());
            lockerControllers.Lock(gameUI.GetVisibilityController(GameUIElement.Behaviour.PVP_INFO));
            lockerControllers.Lock(gameUI.GetVisibilityController(GameUIElement.Behaviour.PVP_TIME));
            yield return StartCoroutine(ForwardActions(1.0, 900));
            gameViewModel.bet = null;
            yield return StartCoroutine(FinishEffect());

            OnFinishResult();
        }

        /// <summary>
        /// Waits for the plane fade, then runs the BET_PVP tutorial with the bet messages. After
        /// the tutorial finishes, the entry panel counts from 30 down to 4, one step per second for
        /// 27 seconds, and is then hidden.
        /// </summary>
        IEnumerator EntryEffect()
        {
            while (!Fade.Instance.IsPlaneComplete) {
                yield return new WaitForEndOfFrame();
            }
            
            TutorialController.Instance.storedMessages = Session.current.betInfo.messages;
            TutorialController.Instance.ExecuteInstruction(SerializableAsset<Tutorial.Instructions>.Get("BET_PVP"));
            
            var vm = new BetPvPEntryViewModel(Session.current);
            var panel = panels.Show<Panel>("BetPvPStartEffectPanel", vm);
            while (TutorialController.Instance.processing) {
                yield return 0;
            }
            panel.PlayTween(1);
            for (int i = 0; i < 27; i++) {
                vm.remainingTimeInt = 30 - i;
                yield return new WaitForSeconds(1.0f);
            }
            panels.Hide(panel);
        }        

        /// <summary>
        /// The logo is parented to the front-most camera and destroyed after six seconds, the same
        /// time this coroutine waits. The four-second countdown sound runs alongside it.
        /// </summary>
        IEnumerator StartEffect()
        {
            GameObject logo = (GameObject)Instantiate(Resources.Load("Logo/logo_pvp_start"));
            logo.transform.parent = UICamera.Instance.frontMostCamera.transform;
            logo.transform.localPosition = new Vector3(0,0,500f);
            logo.transform.localScale = Vector3.one;
            logo.SetActive(false);                
            logo.SetActive(true);
            
            Destroy(logo, 6.0f);
            StartCoroutine(this.UpdateSEAndTimer(null));
            yield return new WaitForSeconds(6.0f);
        }

        IEnumerator FinishEffect()
        {
            var finishModel = Session.current.betInfo.result;
            var viewModel = new ResultTeamMultiViewModel(finishModel, gameUI.viewModel.is1On1, gameUI.viewModel.userName1on1s);
            // The panel appears first; then the title, models and result are revealed one after
            // another.
            m_rewardPanel = panels.Show<PanelResultTeamMulti>("PvPResultTeamMultiPanel",viewModel);
            m_rewardPanel.SetModels(finishModel);
            yield return StartCoroutine(ShowLogo());
            yield return StartCoroutine(ShowVisitor());
            yield return StartCoroutine(ShowResultAnim());
        }

        /// <summary>
        /// The result jingle plays during the title animation, and the result BGM starts only after
        /// the animation finishes.
        /// </summary>
        IEnumerator ShowLogo()
        {
            SoundManager.I.Push();
            SoundManager.I.PlaySE("011_jingle_pvpresult");
            yield return StartCoroutine(m_rewardPanel.AppearTitle());
            SoundManager.I.PlayBGM("03_cty_bgm_PvPresult", 1.0f);
        }

        IEnumerator ShowVisitor()
        {
            yield return StartCoroutine(m_rewardPanel.AppearModels());
        }
        

        IEnumerator ShowResultAnim()
        {
            yield return StartCoroutine(m_rewardPanel.AppearResult());
            // Waits for a press of mouse button 0 before the result sequence counts as finished.
            while (!Input.GetMouseButtonDown(0)) {
                yield return null;
            }
        }
        
        /// <summary>
        /// Shows the bet-time banner for two seconds, opens the bet UI and waits for the OnBet
        /// event. It then sends the chosen team and coin amount; finishBet is set only by the Bet
        /// request's success callback.
        /// </summary>
        IEnumerator WaitForBet()
        {
            var panel = panels.Show<Panel>("BetTimePanel");
            yield return new WaitForSeconds(2.0f);
            panels.Hide(panel);
            
            var session = Session.current;
            bool bet = false;
            m_betViewModel.isReadyForBet = true;

            m_betViewModel.isOpened = true;
            m_betViewModel.OnBet += () => bet = true;
            yield return UnityUtils.WaitUntil(this, () => bet);
            m_betViewModel.isReadyForBet = false;
            
            bool finishBet = false;
            Action<None> onFinishApi = _ => finishBet = true; 
            ProcessApi(
                new Bet(session.multiAreaId,
                    m_betViewModel.selectedTeam,
                    m_betViewModel.coinsBetInt),
                onFinishApi
            );
            yield return UnityUtils.WaitUntil(this, () => finishBet);
        }

        /// <summary>
        /// Steps the runner by hand instead of handing it to Unity, so that after each step the
        /// runner's clock is copied into the time provider.
        /// </summary>
        IEnumerator ForwardActions(double rate, double time)
        {
            var e = m_runner.Forward(rate, time);
            while (e.MoveNext()) {
                yield return e.Current;
                m_timeProvider.SetTime(m_runner.current);
            }
        }

        protected override void LeaveImpl()
        {
            TimeProvider.UnsetDefaultProvider();
            gameUI.viewModel.OnFinishResult -= OnFinishResult;
        }
    }
}
