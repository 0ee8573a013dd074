/*
 * Runs the end-of-match result screens for two multiplayer modes. On entry, both states discard
 * queued actions, lock the game UI and grid input, and request the final result. When the reply
 * arrives, grid input is unlocked, and the reply is dropped if the state has already been left.
 * ResultState loads one visitor per ranked user, plays a podium sequence, then shows a ranking
 * panel; its OK returns to single play and its Info hands control to the facade result view.
 * ResultTeamMultiState steps a single panel through title, models, result, reward and rating, and
 * sends a leave message before releasing multiplayer. Sound state is pushed before the result
 * jingle and popped on the way out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Message;
using President.Grid;
using President.Models;
using President.Models.Actions;
using President.Models.Defs;
using President.Models.Apis.MultiPlay;
using President.Networking;
using President.ViewModels;

namespace President.App.MainStates
{
	/// <summary>
	/// Individual PvP result flow; m_finish holds the server result that every later panel is built
	/// from.
	/// </summary>
	public class ResultState : PlayingState
	{
		FinishModel m_finish;
		PanelResultPodium m_podiumPanel;
		PanelPvPResultRanking m_rankingPanel;
		/// <summary>
		/// Set by the podium OK button; it only shortens the two-second hold after the podium
		/// appears.
		/// </summary>
		bool isSkip;
		/// <summary>
		/// Visitors in the order of m_finish.ranks, shared by the podium and ranking panels and
		/// destroyed in LeaveImpl.
		/// </summary>
		List<Visitor> visitorList = new List<Visitor>();

		public ResultState()
		{
		}

		protected override void EnterImpl()
		{
			InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.DiscardAll();

			gameUI.Lock();
			// The game UI raises OnFinishResult to reopen the ranking panel; LeaveImpl removes
			// this subscription.
			gameUI.viewModel.OnFinishResult += OnFinishResult;
			facade.StartNormal();

			// Grid input stays locked until OnCompleteFinish receives the reply.
			SingletonBehaviour<GridInput>.Instance.Lock();

			RequestResult();
		}

		protected virtual void RequestResult()
		{
			// The reply from Finish goes to OnCompleteFinish; API errors go to HandleError.
			this.ProcessApi(
			    new Finish(Session.current.resultUsers),
			    OnCompleteFinish
			);
		}

		protected override void LeaveImpl()
		{
			foreach (var visitor in this.visitorList)
			{
				// A destroyed Unity object compares equal to null, so entries already destroyed
				// are skipped.
				if (visitor != null)
				{
					Destroy(visitor.gameObject);
				}
			}
			this.visitorList.Clear();

			// Null after OnInfo has hidden the panel, or when the ranking panel was never shown.
			if (m_rankingPanel != null)
			{
				m_rankingPanel.Cleanup();
			}

			if (gameUI != null)
			{
				gameUI.Unlock();
				gameUI.viewModel.OnFinishResult -= OnFinishResult;
			}
		}

		/// <summary>
		/// Back is ignored for the whole result sequence.
		/// </summary>
		public override void OnBack()
		{
		}

		protected void OnCompleteFinish(FinishModel finish)
		{
			// Unlocked before the active check, so grid input is released even if the state was
			// left while waiting.
			SingletonBehaviour<GridInput>.Instance.Unlock();

			if (!isActiveState)
			{
				return;
			}

			m_finish = finish;

			ShowPodium();
		}

		void ShowPodium()
		{
			// OK only sets isSkip; the coroutine still decides when the podium closes.
			ResultPodiumViewModel viewModel = new ResultPodiumViewModel(m_finish);
			viewModel.OnOk += () => {
				isSkip = true;
			};
			m_podiumPanel = panels.Show<PanelResultPodium>("PvPResultPodiumPanel", viewModel);
			// The panel exists but stays hidden until every visitor is loaded and passed to
			// SetModels.
			m_podiumPanel.window.SetActive(false);

			StartCoroutine(_LoadVisitors());
		}

		/// <summary>
		/// Visitors are created one at a time: each Visitor.Create callback must run before the
		/// next rank starts, so visitorList matches the order of m_finish.ranks.
		/// </summary>
		IEnumerator _LoadVisitors()
		{
			foreach (RankedUserModel rank in m_finish.ranks)
			{
				var passport = rank.passport;
				// A rank without a passport is logged and gets an empty PassportModel, so it still
				// gets a visitor and the list keeps one entry per rank.
				if (passport == null)
				{
					Base.logger.Error(rank.name + " hasn't passport!");
					passport = new PassportModel();
				}

				bool isFinished = false;

				Visitor.Create(passport, (visitor, holder, _) => {
					visitor.stateManager.Enter<VisitorIdle>();
					this.visitorList.Add(visitor);
					isFinished = true;
				});

				while (!isFinished)
				{
					yield return null;
				}
			}
			yield return new WaitForEndOfFrame();

			m_podiumPanel.SetModels(m_finish, this.visitorList.ToArray());

			m_podiumPanel.window.SetActive(true);

			// Pushed here and popped in OnOk.
			Singleton<SoundManager>.I.Push (); 
			Singleton<SoundManager>.Instance.PlaySE("011_jingle_pvpresult", -1.0f, 0, false);

			bool isNext = false;
			// The logo animation finishes before the result BGM starts; then Appear animates the
			// podium itself.
			m_podiumPanel.AppearLogo(() => {
				isNext = true;
			});
			
			while (!isNext)
			{
				yield return new WaitForEndOfFrame ();
			}
			
			Singleton<SoundManager>.I.PlayBGM("03_cty_bgm_PvPresult", 1.0f);

			isNext = false;
			m_podiumPanel.Appear(() => {
				isNext = true;
			});
			
			while (!isNext)
			{
				yield return new WaitForEndOfFrame ();
			}

			// Cleared so that an OK tapped during the earlier animations does not cut the hold
			// short.
			isSkip = false;
			
			{
				var time = 0f;

				// The hold lasts up to 2 seconds of frame time, about 120 frames at 60 fps, or
				// ends at the first podium OK.
				while (time < 2f && !isSkip)
				{
					time += Time.deltaTime;
					yield return null;
				}
			}

			Singleton<SoundManager>.Instance.PlaySE("056_e_build_ex", -1.0f, 0, false);

			// Reward and rating appear only when rewards exist, so no rewards means no rating
			// either; in the tutorial the rating is also skipped.
			if(m_finish.rewards != null && m_finish.rewards.Count > 0 )
			{
				yield return StartCoroutine(this._ResultReward());
				if(!m_finish.isTutorial)
				{
					yield return StartCoroutine(this._ResultRate());
				}
			}
			this.OnPodiumFinish();
		}

		private IEnumerator _ResultReward()
		{
			bool isFinished = false;
			m_podiumPanel.AppearReward (() => {
				isFinished = true;
			});

			while (!isFinished)
			{
				yield return null;
			}

			var time2 = 0f;
			// The reward stays up for up to 2 seconds, or until the first mouse or touch press.
			while (time2 < 2f && !Input.GetMouseButtonDown (0)) 
			{
				time2 += Time.deltaTime;
				yield return null;
			}
		}

		private IEnumerator _ResultRate()
		{
			bool isFinished = false;
			m_podiumPanel.RemoveRewardAndAppearRate (() => {
				isFinished = true;
			});

			while (!isFinished)
			{
				yield return null;
			}
			// The rating waits for a press, with no timeout.
			while (!Input.GetMouseButtonDown (0)) 
			{
				yield return null;
			}
		}

		/// <summary>
		/// Info from the ranking panel: visitors are unparented before the panel is cleaned up and
		/// hidden, then the facade result view takes over until OnFinishResult.
		/// </summary>
		void OnInfo()
		{
			gameUI.Unlock();

			foreach (var visitor in this.visitorList)
			{
				visitor.transform.parent = null;
			}

			m_rankingPanel.Cleanup();
			panels.Hide(m_rankingPanel);
			m_rankingPanel = null;

			facade.StartResult();
		}

		/// <summary>
		/// Rebuilds the ranking panel from the same m_finish and visitors, with the game UI locked
		/// again.
		/// </summary>
		void OnFinishResult()
		{
			gameUI.Lock();

			ResultViewModel r_viewModel = new ResultViewModel(m_finish);
			r_viewModel.OnOk += OnOk;
			r_viewModel.OnInfo += OnInfo;

			m_rankingPanel = panels.Show<PanelPvPResultRanking>("PvPResultRankingPanel", r_viewModel);
			m_rankingPanel.Setup(this.m_finish, this.visitorList.ToArray());
		}

		/// <summary>
		/// Pops the sound state pushed in _LoadVisitors, releases multiplayer and starts single
		/// play.
		/// </summary>
		void OnOk()
		{
			Singleton<SoundManager>.I.Pop ();

			SingletonBehaviour<MultiPlayManager>.Instance.Release();

			manager.SinglePlayStart();
		}

		/// <summary>
		/// Visitors are taken off the podium and deactivated, not destroyed, so the ranking panel
		/// can reuse them. In the tutorial the ranking is skipped and OnOk runs at once.
		/// </summary>
		void OnPodiumFinish()
		{
			m_podiumPanel.RemoveVisitors();
			foreach (var visitor in this.visitorList)
			{
				visitor.gameObject.SetActive(false);
			}

			m_podiumPanel.Cleanup();
			panels.Hide(m_podiumPanel);
			m_podiumPanel = null;

			if(m_finish.isTutorial)
			{
				OnOk ();
				return;
			}
			ResultViewModel viewModel = new ResultViewModel(m_finish);
			viewModel.OnOk += OnOk;
			viewModel.OnInfo += OnInfo;

			m_rankingPanel = panels.Show<PanelPvPResultRanking>("PvPResultRankingPanel", viewModel);
			m_rankingPanel.Setup(this.m_finish, this.visitorList.ToArray());
		}

		protected override void HandleError(Error error)
		{
			// Any API error in this state reboots the app.
			SingletonBehaviour<Main>.Instance.Reboot();
		}
	}

	public class ResultTeamMultiState : PlayingState, IResultMultiState
	{
		
		/// <summary>
		/// When set, RequestResult builds the result locally instead of calling FinishTeam.
		/// </summary>
		bool m_debug;
		public void SetDebug(bool debug)
		{
			this.m_debug = debug;
		}

		FinishTeamMultiModel m_finishModel;
		PanelResultTeamMulti m_rewardPanel;

		/// <summary>
		/// The action for this player's own leave message; WaitForFinish polls its state.
		/// </summary>
		PresidentAction m_leaveMsg;

		public ResultTeamMultiState()
		{
		}

		protected override void EnterImpl()
		{
			InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.DiscardAll();

			Singleton<AttackerController>.I.CleanUp ();
			gameUI.Lock();
			gameUI.viewModel.OnFinishResult += OnFinishResult;
			facade.StartNormal();


			SingletonBehaviour<GridInput>.Instance.Lock();


			RequestResult();
		}

		protected override void LeaveImpl()
		{
			if(gameUI != null)
			{
				gameUI.Unlock();
				gameUI.viewModel.OnFinishResult -= OnFinishResult;
			}
		}

		public override void OnBack()
		{
			
		}

		protected void RequestResult()
		{
			if(m_debug)
			{
				OnGetResultDebug(null);
			}
			else
			{
			this.ProcessApi(
				new FinishTeam(Session.current.resultUsers),
				OnGetResult
				);
			}
		}

		/// <summary>
		/// Builds the result with CreateDummy from six entries of the current session user. No
		/// leave messages are sent on this path.
		/// </summary>
		protected void OnGetResultDebug(FinishModel dummy)
		{
			SingletonBehaviour<GridInput>.Instance.Unlock();

			if (!isActiveState)
			{
				return;
			}

			List<UserModel> ss = new List<UserModel>();
			for(int i = 0 ; i < 6; i++)
			{
				ss.Add(Session.current.user);
			}
			m_finishModel = FinishTeamMultiModel.CreateDummy(ss, 1);
			StartCoroutine (ShowResult());
		}

		/// <summary>
		/// Starts the panel coroutine, which runs over later frames, and sends leave messages for
		/// offline users in this frame.
		/// </summary>
		protected void OnGetResult(FinishTeamMultiModel finish)
		{
			SingletonBehaviour<GridInput>.Instance.Unlock();

			if (!isActiveState)
			{
				return;
			}

			m_finishModel = finish;

			StartCoroutine (ShowResult());

			SendLeaveMessage(finish);
		}

		/// <summary>
		/// Each offline user is resolved against the current session; users that do not resolve are
		/// skipped, and the rest get the team leave message formatted with their name.
		/// </summary>
		private void SendLeaveMessage(FinishTeamMultiModel finish)
		{
			foreach(var offlineUser in finish.offlineUsers)
			{
				var offlineUserModel = offlineUser.GetValue(Session.current);
				if (offlineUserModel == null)
				{
					continue;;
				}

				Session.current.user.SendMessageToFriend(
					string.Format(ConstantsDef.Instance.teamMultiLeaveMessage, offlineUserModel.name),
					true);
			}
		}
		/// <summary>
		/// Order: title, models, result (waits for a press), hide result, then the reward if
		/// showReward, then the rating if showRating, otherwise OnOk straight away.
		/// </summary>
		private IEnumerator ShowResult()
		{	
			ResultTeamMultiViewModel viewModel 
				= new ResultTeamMultiViewModel(m_finishModel, gameUI.viewModel.is1On1, gameUI.viewModel.userName1on1s);

			// Assigned with =, so this is the view model's only OnOk handler.
			viewModel.OnOk = OnOk;

			m_rewardPanel = panels.Show<PanelResultTeamMulti>("PvPResultTeamMultiPanel", viewModel);
			m_rewardPanel.SetModels(m_finishModel);
			yield return StartCoroutine (ShowLogo());
			yield return StartCoroutine (ShowVisitor());
			yield return StartCoroutine (ShowResultAnim());
			yield return StartCoroutine (m_rewardPanel.HideResult());
			if (m_finishModel.showReward) {
				yield return StartCoroutine (ResultReward ());
				yield return StartCoroutine (m_rewardPanel.HideReward());
			}
			if (m_finishModel.showRating) {
				yield return StartCoroutine (ResultRate ());
			} else {
				OnOk ();
			}
		}
		
		private IEnumerator ShowLogo()
		{	
			// Pushed here and popped in OnFinishResult.
			Singleton<SoundManager>.I.Push ();
			Singleton<SoundManager>.I.PlaySE ("011_jingle_pvpresult", -1.0f, 0, false);
			yield return StartCoroutine (m_rewardPanel.AppearTitle());
			Singleton<SoundManager>.I.PlayBGM ("03_cty_bgm_PvPresult", 1.0f);
		}

		private IEnumerator ShowVisitor()
		{
			yield return StartCoroutine (m_rewardPanel.AppearModels());
		}

		private IEnumerator ShowResultAnim()
		{
			yield return StartCoroutine (m_rewardPanel.AppearResult());
			// The result stays until a press, with no timeout.
			while (!Input.GetMouseButtonDown (0)) 
			{
				yield return null;
			}
		}

		protected IEnumerator ResultReward()
		{
			yield return StartCoroutine (m_rewardPanel.AppearReward ());
			while (!Input.GetMouseButtonDown (0)) 
			{
				yield return null;
			}
		}

		protected IEnumerator ResultRate()
		{
			bool isFinished = false;
			m_rewardPanel.RemoveRewardAndAppearRate (() => {
				isFinished = true;
			});
			while (!isFinished)
			{
				yield return null;
			}
			// After the rating animation, the panel's buttons are shown and the coroutine ends.
			m_rewardPanel.AppearButtons ();
		}

		/// <summary>
		/// Runs after StartResult: pops sound, sends this player's own leave message, then waits
		/// before releasing.
		/// </summary>
		void OnFinishResult()
		{
			gameUI.Lock();
			Singleton<SoundManager>.I.Pop ();

			var myself = Session.current.user;

			m_leaveMsg = myself.SendMessageToFriend(
				string.Format(ConstantsDef.Instance.teamMultiLeaveMessage, myself.name),
				true);

			StartCoroutine(WaitForFinish());
		}

		IEnumerator WaitForFinish()
		{
			if (m_leaveMsg != null)
			{
				// Waits until the leave action leaves INITIALIZED, for at most 30 seconds, so
				// FinishAll still runs without an answer.
				yield return UnityUtils.WaitUntilOrTimeout(this, () => {
					return m_leaveMsg.state != ActionBase.Status.INITIALIZED;
				}, 30f);
			}

			FinishAll();
		}

		private void FinishAll()
		{
			SingletonBehaviour<MultiPlayManager>.Instance.Release();

			manager.SinglePlayStart();
		}

		/// <summary>
		/// Hides the result panel and hands control to the facade result view; OnFinishResult later
		/// finishes the match.
		/// </summary>
		protected void OnOk()
		{
			m_rewardPanel.Cleanup();
			panels.Hide(m_rewardPanel);

			gameUI.Unlock();

			facade.StartResult();
		}

		protected override void HandleError(Error error)
		{
			SingletonBehaviour<Main>.Instance.Reboot();
		}
	}
}
