/*
 * Runs the results screen that follows a team multiplayer match against NPCs. On entry it drops
 * pending actions, locks the UI and grid input, hooks the view model's finish and view events, and
 * requests the team result through the FinishTeam API. When the result arrives while this state is
 * still active, it plays the result panel in stages with sound and sends a leave message for each
 * offline user. Finishing sends the player's own leave message, waits for it, then releases
 * multiplayer and starts single play.
 */
using UnityEngine;
using System.Collections;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Networking;
using President.Models.Apis.MultiPlay;
using President.ViewModels;

namespace President.App.MainStates
{
	public class ResultNpcMultiState : PlayingState, IResultMultiState
	{
		FinishTeamMultiModel m_finishModel;
        PanelResultNpcMulti m_rewardPanel;
        PresidentAction m_leaveMsg;

        public ResultNpcMultiState() : base() {}

		protected override void EnterImpl()
		{
			InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.DiscardAll();
			Singleton<AttackerController>.I.CleanUp();

			gameUI.Lock();
			gameUI.viewModel.OnFinishResult += this.OnFinishResult;
			gameUI.viewModel.OnView += this.OnView;
			facade.StartNormal();

			SingletonBehaviour<GridInput>.Instance.Lock();

			// The request is built from the session's result users, and OnGetResult receives the
			// returned model.
			var api = new FinishTeam(Session.current.resultUsers);
			ProcessApi(api, this.OnGetResult);
		}

		protected override void LeaveImpl( )
		{
			// Unhooking the handlers keeps a later state from getting this state's events; the
			// null guard skips this when gameUI is gone.
			if (gameUI != null)
			{
				gameUI.Unlock();
				gameUI.viewModel.OnFinishResult -= this.OnFinishResult;
				gameUI.viewModel.OnView -= this.OnView;
			}
			// Runs on every leave, so the next login opens the PvP list.
			SingletonBehaviour<Main>.Instance.ReserveNextLogin(new UserModel.Event(UserModel.EventType.SHOW_PVP_LIST, null));
		}

        public override void OnBack()
        {
        }

        protected void OnGetResult(FinishTeamMultiModel finish)
		{
			// Input is unlocked even when this state is no longer active, so the lock taken in
			// EnterImpl is always released.
			SingletonBehaviour<GridInput>.Instance.Unlock();
			if (isActiveState)
			{
				m_finishModel = finish;
				StartCoroutine(ShowResult());
                SendLeaveMessage(finish);
            }
        }

        private void SendLeaveMessage(FinishTeamMultiModel finish)
        {
            foreach (var user in finish.offlineUsers)
            {
                // Offline users that do not resolve to a model in the current session are skipped.
                var userModel = user.GetValue(Session.current);
                if (userModel != null)
                {
                    Session.current.user.SendMessageToFriend(string.Format(ConstantsDef.Instance.teamMultiLeaveMessage, userModel.name), true);
                }
            }
        }

        IEnumerator ShowResult()
        {
			var viewModel = new ResultTeamMultiViewModel(m_finishModel, gameUI.viewModel.is1On1, gameUI.viewModel.userName1on1s);
            viewModel.OnOk = this.OnOk;
			m_rewardPanel = panels.Show<PanelResultNpcMulti>("PvPResultNpcMultiPanel", viewModel);
            m_rewardPanel.SetModels(m_finishModel);

            // Paired with the Pop in OnFinishResult.
            Singleton<SoundManager>.I.Push();
            Singleton<SoundManager>.I.PlaySE("011_jingle_pvpresult");

            yield return StartCoroutine(m_rewardPanel.AppearResult());
            Singleton<SoundManager>.I.PlayBGM("03_cty_bgm_PvPresult");
            yield return StartCoroutine(m_rewardPanel.AppearModels());

            // Buttons appear before the reward animation finishes, so OnOk can run while it is
            // still playing.
            m_rewardPanel.AppearButtons();
            yield return StartCoroutine(m_rewardPanel.AppearReward());
        }

        void OnFinishResult()
        {
            gameUI.Lock();
            Singleton<SoundManager>.I.Pop();
            var model = Session.current.user;
            m_leaveMsg = model.SendMessageToFriend(string.Format(ConstantsDef.Instance.teamMultiLeaveMessage, model.name), true);
            StartCoroutine(WaitForFinish());
        }

        void OnView()
        {
            var to = true;
            // XOR with true flips the flag on each call.
            SingletonBehaviour<BackBuildingViewManager>.Instance.isActive ^= to;
            gameUI.viewModel.SetDirty();
            gameUI.viewModel.CloseMinorUI();
        }

        IEnumerator WaitForFinish()
        {
            // With no leave action, this finishes at once; otherwise it waits until the action
            // leaves INITIALIZED or 30 seconds pass, then finishes either way.
            if (m_leaveMsg != null)
            {
                yield return UnityUtils.WaitUntilOrTimeout(this, () => {
                    return m_leaveMsg.state != ActionBase.Status.INITIALIZED;
                }, 30f);
            }
            FinishAll();
        }


        void FinishAll()
        {
            SingletonBehaviour<MultiPlayManager>.Instance.Release();
            manager.SinglePlayStart();
        }

		protected void OnOk()
        {
            m_rewardPanel.Cleanup();
            panels.Hide(m_rewardPanel);
			gameUI.Unlock();
			facade.StartResult();
		}

		protected override void HandleError(Error error)
		{
			// Any API error reboots the app.
			SingletonBehaviour<Main>.Instance.Reboot();
		}
	}
}
