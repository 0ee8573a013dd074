/*
 * Shows the star coin ranking reward panel for a response passed in through Initalize, which has
 * to be called before entering. The panel appears only after the main web view closes. The state
 * returns to InGameState when the view model asks to close, or when back is pressed and there is
 * no view panel to hide.
 */
#define LOG_ENABLED
#define ERROR_LOG_ENABLED
using System.Collections;

using UnityEngine;

using President.Grid;
using President.Models;
using President.ViewModels;
using President.Models.Defs;

namespace President.App.MainStates
{
	public class StarCoinRankingRewardState : PlayingState {

		private StarCoinRankingRewardViewModel m_viewModel;
		private StarCoinRankingRewardResponseModel m_ranking;

		public StarCoinRankingRewardState()
		{
		}

		public void Initalize(StarCoinRankingRewardResponseModel ranking)
		{
			m_ranking = ranking;
		}

		protected override void EnterImpl()
		{
			m_viewModel = new StarCoinRankingRewardViewModel(m_ranking);
			m_viewModel.OnRequestClose += Close;

			StartCoroutine(ShowStarCoinRanking());
		}

		IEnumerator ShowStarCoinRanking()
		{
			// Polls each frame until the web view is gone, so the panel does not open underneath
			// it.
			while(SingletonBehaviour<Main>.Instance.isShowWebView)
			{
				yield return 0;
			}

			m_basePanel = panels.Show<Panel>("StarCoinRankingRewardPanel", m_viewModel);
			m_basePanel.transform.localPosition = Vector3.zero;
		}

		protected override void LeaveImpl()
		{
			m_viewModel.Dispose();
			m_viewModel = null;
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide())
			{
				Close();
			}
		}

		void Close()
		{
			// Closing adds one to the user's notice count before switching state.
			Session.current.user.notice += 1;
			Enter<InGameState>();
		}
	}
}
