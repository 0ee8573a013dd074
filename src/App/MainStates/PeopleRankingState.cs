/*
 * Shows the people ranking. Entering builds a view model and requests the ranking, and the panel
 * is shown once the reply arrives. Picking a player fetches their user info for a visitor panel
 * that can travel to them. The reward banner opens a ranking web page that comes back to this
 * state.
 */
using President.Models;
using President.Networking;
using President.ViewModels;
using UnityEngine;

namespace President.App.MainStates
{
	public class PeopleRankingState : PlayingState
	{
		private ViewModels.PeopleRankingViewModel m_viewModel;
		private PeopleRankingPanel m_panel;
		private bool m_current = false;
		private bool m_requesting = false;

		public PeopleRankingState()
		{
		}

		protected override void EnterImpl()
		{
			m_viewModel = new ViewModels.PeopleRankingViewModel();
			m_viewModel.OnPlayer += OnPlayer;
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnRewardBanner += OnRewardBanner;

			OnCurrent();
		}

		protected override void LeaveImpl()
		{
			m_viewModel.Dispose();
			m_viewModel = null;
			m_panel = null;
			m_basePanel = null;
		}

		private void OnCurrent()
		{
			m_requesting = true;

			YieldInstruction request = HttpManager.I.GetPeopleRanking(
				x =>
				{
					// Marks the current ranking as loaded, which enables the reward banner.
					m_current = true;
					Session.current.user.peopleRank = x.rank;
					SetRankingData(x);
				}
			);
		}

		private void SetRankingData(President.Models.PeopleRankingResponseModel ranking)
		{
			m_requesting = false;
			// Drops a reply that arrives after LeaveImpl has cleared the view model.
			if (m_viewModel == null) return;

			m_viewModel.SetRankingData(ranking, m_current);

			// Only the first reply shows the panel; later calls reuse it.
			if(m_basePanel == null)
				m_basePanel = m_panel = panels.Show<PeopleRankingPanel>(
					"PeopleRankingPanel", m_viewModel);
		}

		public override void OnBack()
		{
			// Back first tries to hide the open view panels, and the state closes only when
			// ViewPanelsHide returns false.
			if( !ViewPanelsHide())
			{
				Close();
			}
		}

		private void OnPlayer(PeopleRankingItemResponseModel playerData, object obj)
		{
			HttpManager.I.GetUserInfo(
				playerData.userId,
				playerData.region,
				x => {
					var vm = new ViewModels.StarCoinRankingVisitorViewModel(x);
					vm.OnTravel += () => OnTravel(x);
					m_panel.SetPlayerInfo(vm, obj);
				});
		}

		//報酬画面を開く
		private void OnRewardBanner()
		{
			if (m_current)
				Enter<SetUpStates.WebViewState>(s => s.Initialize(
					new Models.WebPage.Ranking(),
					() => Enter<PeopleRankingState>()));
		}


		//訪問状態へ遷移
		private void OnTravel(UserInfoModel player)
		{
			Enter<VisitFriendConnectionState>( x => x.SetUserModel(player, false) );
		}

		private void Close()
		{
			Enter<InGameState>();
		}
	}
}
