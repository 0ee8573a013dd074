using System;
using UnityEngine;

using President.Models;
using President.Networking;
using President.ViewModels;

namespace President.App.MainStates
{
	/// <summary>
	/// The battle screen: tournament list, selection, room-number input, preview and the waiting
	/// room, one child panel of PanelBattle at a time. Its steps are states of their own
	/// (MatchingStates); this state holds what they share: the panel, the chosen tournament, the
	/// match being made and the real-time messages of the matchmaking. When the match is complete
	/// the battle starts from here.
	/// </summary>
	public class MatchingState : PlayingState
	{
		/// <summary>
		/// The child panels of PanelBattle.
		/// </summary>
		public enum ChildPanel
		{
			List,
			Preview,
			Select,
			Input,
			Room,
		}

		PanelBattle m_panel;
		BattleViewModel m_viewModel;
		ChildPanel m_currentChildPanel = ChildPanel.List;

		EventBalloonViewModel m_balloonViewModel;
		Panel m_balloonPanel;

		bool m_msgHandlerRegistered;

		/// <summary>
		/// Raised when the room changed (a matchmaking refresh message).
		/// </summary>
		public event Action onRefreshRoom;

		/// <summary>
		/// Raised when the matchmaking is complete; invoking the command starts the battle.
		/// </summary>
		public event Action<Command> onMatchingComplete;

		/// <summary>
		/// The room number typed in to join a private room.
		/// </summary>
		public string partyNumber;

		public PanelBattle panel
		{
			get { return m_panel; }
		}

		public ChildPanel currentChildPanel
		{
			get { return m_currentChildPanel; }
		}

		public TournamentModel tournament { get; private set; }

		public MatchMakingModel match { get; private set; }

		protected override void EnterImpl()
		{
			m_viewModel = new BattleViewModel(loginUser);
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnRequestBack += OnBack;
			m_panel = panels.Show<PanelBattle>("BattlePanel", m_viewModel);
			m_basePanel = m_panel;

			this.State().Enter<MatchingStates.TournamentSelectState>();
		}

		protected override void LeaveImpl()
		{
			// The current step leaves with this screen (the waiting room releases the connection).
			var step = this.GetCurrentState();
			if (step != null)
			{
				step.Leave();
				step.enabled = false;
				Destroy(step);
			}
			UnregisterMsgHandler();
			CloseEventBalloon();
		}

		/// <summary>
		/// The current step handles back first; when it passes it on, the screen closes.
		/// </summary>
		public override void OnBack()
		{
			var step = this.GetCurrentState() as MatchingStates.Base;
			if (step != null && !step.OnBack())
			{
				return;
			}
			Close();
		}

		public void Close()
		{
			Enter<InGameState>();
		}

		public void ChangePanel(ChildPanel childPanel)
		{
			m_currentChildPanel = childPanel;
			switch (childPanel)
			{
				case ChildPanel.List: m_viewModel.state = BattleViewModel.BattleViewState.List; break;
				case ChildPanel.Preview: m_viewModel.state = BattleViewModel.BattleViewState.Preview; break;
				case ChildPanel.Select: m_viewModel.state = BattleViewModel.BattleViewState.Select; break;
				case ChildPanel.Input: m_viewModel.state = BattleViewModel.BattleViewState.Input; break;
				case ChildPanel.Room: m_viewModel.state = BattleViewModel.BattleViewState.Room; break;
			}
			m_viewModel.SetDirty();
		}

		public void SetTournament(TournamentModel model)
		{
			tournament = model;
			m_viewModel.selectedTournament = model;
			m_viewModel.SetDirty();
		}

		public void SetMatch(MatchMakingModel model)
		{
			match = model;
		}

		/// <summary>
		/// Blocks the screen's input without showing anything over it.
		/// </summary>
		public void BlockerSetActive(bool active)
		{
			m_viewModel.isBlockerActive = active;
			m_viewModel.SetDirty();
			if (active)
			{
				m_panel.Lock();
			}
			else
			{
				m_panel.Unlock();
			}
		}

		#region Character

		/// <summary>
		/// The character's line in the event balloon; null shows none.
		/// </summary>
		public void SetMsg(string msg)
		{
			EventBalloon().msg = msg;
		}

		public void ShowEventBalloon()
		{
			if (m_balloonPanel == null || !m_balloonPanel.isAvailable)
			{
				m_balloonPanel = panels.Show<BasicPanel>("EventBalloonPanel", EventBalloon());
			}
		}

		public void CloseEventBalloon()
		{
			if (m_balloonPanel != null)
			{
				panels.Hide(m_balloonPanel);
				m_balloonPanel = null;
			}
		}

		/// <summary>
		/// Plays one of the character's voice lines.
		/// </summary>
		public void Say(string voice)
		{
			SoundManager.Instance.PlaySE(voice);
		}

		EventBalloonViewModel EventBalloon()
		{
			if (m_balloonViewModel == null)
			{
				m_balloonViewModel = new EventBalloonViewModel();
			}
			return m_balloonViewModel;
		}

		#endregion

		/// <summary>
		/// The request's own callback handles its errors; no network warning is added here.
		/// </summary>
		public YieldInstruction WithNetwork(YieldInstruction action, bool showWarningWhenNetworkError)
		{
			return WithNetwork(action, null, false);
		}

		#region Messages

		public void RegisterMsgHandler()
		{
			if (!m_msgHandlerRegistered)
			{
				multi.OnReceiveMsg += HandleMsg;
				m_msgHandlerRegistered = true;
			}
		}

		public void UnregisterMsgHandler()
		{
			if (m_msgHandlerRegistered)
			{
				var multiManager = MultiPlayManager.Instance;
				if (multiManager != null)
				{
					multiManager.OnReceiveMsg -= HandleMsg;
				}
				m_msgHandlerRegistered = false;
			}
		}

		/// <summary>
		/// Messages count only while the current step accepts them.
		/// </summary>
		void HandleMsg(Msg msg)
		{
			var step = this.GetCurrentState() as MatchingStates.Base;
			if (step == null || !step.CanProcessMsg())
			{
				return;
			}
			msg.Dispatch<MatchingRefreshMsg>(m =>
			{
				if (onRefreshRoom != null) onRefreshRoom();
			});
			msg.Dispatch<MatchingCompleteMsg>(m =>
			{
				if (onMatchingComplete != null) onMatchingComplete(StartBattle);
			});
		}

		/// <summary>
		/// Ends the matchmaking, asks for the battle area it made and starts the battle there.
		/// </summary>
		void StartBattle()
		{
			ProcessApi<None>(new President.Models.Apis.MatchMaking.Finish(), n =>
			{
				ProcessApi<MultiAreaModel>(new President.Models.Apis.MultiPlay.GetMultiArea(), area =>
				{
					manager.MultiPlayStart(area.multiAreaId, m_panel);
				});
			});
		}

		#endregion
	}
}
