/*
 * Shows the star coin ranking and switches it between the current and last periods. It reacts to
 * view model events for player details, visiting a player, the reward banner and closing. Each
 * ranking request answers through SetRankingData: the first response opens the panel, and later
 * ones only update the view model.
 */
#define LOG_ENABLED
#define ERROR_LOG_ENABLED
using President.Models;
using President.ViewModels;
using UnityEngine;

namespace President.App.MainStates
{
	public class StarCoinRankingState : PlayingState {

		private StarCoinRankingViewModel m_viewModel;
		private StarCoinRankingPanel m_panel;

		private bool m_current;
		private bool m_requesting;

		public StarCoinRankingState()
		{
		}

		protected override void EnterImpl()
		{
			m_viewModel = new StarCoinRankingViewModel();
			m_viewModel.OnPlayer += OnPlayer;
			m_viewModel.OnCurrent += OnCurrent;
			m_viewModel.OnLast += OnLast;
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnRewardBanner += OnRewardBanner;

			// Entering always starts with the current ranking.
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
			global::Singleton<HttpManager>.I.GetStarCoinRanking(x => {
				m_current = true;
				// Only the current ranking updates the session user's own rank.
				Session.current.user.starCoinRank = x.rank;
				SetRankingData(x);
			});
		}

		private void OnLast()
		{
			m_requesting = true;
			global::Singleton<HttpManager>.I.GetStarCoinLastRanking(x => {
				m_current = false;
				SetRankingData(x);
			});
		}

		void SetRankingData(StarCoinRankingResponseModel ranking)
		{
			m_requesting = false;

			// A response that arrives after LeaveImpl finds the view model null and is ignored.
			if (m_viewModel == null)
			{
				return;
			}

			m_viewModel.SetRankingData(ranking, m_current);

            // The panel is created once, on the first response; switching periods reuses it.
            if (m_basePanel == null)
            {
				m_basePanel = m_panel = panels.Show<StarCoinRankingPanel>("StarCoinRankingPanel", m_viewModel);
            }
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide())
			{
				Close();
			}
		}

		private void OnPlayer(StarCoinRankingItemResponseModel playerData, object obj)
		{
			// Player details are fetched, and the travel action on the resulting visitor view
			// model leads to that player's town.
			global::Singleton<HttpManager>.I.GetUserInfo(playerData.userId, playerData.region, x => {
				var viewModel = new StarCoinRankingVisitorViewModel(x);
				viewModel.OnTravel += () => OnTravel(x);
				this.m_panel.SetPlayerInfo(viewModel, obj);
			});
		}

		private void OnRewardBanner()
		{
				// The banner works only while the current period is shown; after the web view
				// closes, this state is entered again.
				if (!this.m_current)
				{
					return;
				}

				this.Enter<President.App.MainStates.SetUpStates.WebViewState>(
					s => s.Initialize
						(default(President.Models.WebPage.Ranking)
						, () => { this.Enter<StarCoinRankingState>(); })
				);
		}

		private void OnTravel(UserInfoModel player)
		{
			Enter<VisitFriendConnectionState>(x => {
				x.SetUserModel(player, false);
			});
		}

		private void Close()
		{
			Enter<InGameState>();
		}
	}
}
