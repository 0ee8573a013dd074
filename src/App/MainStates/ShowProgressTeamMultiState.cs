/*
 * On entry, requests team multiplayer progress for the session's multi area. OnGetResult wraps the
 * result in a view model and shows its panel. The panel's back request and the view model's close
 * request both lead to OnBack, which returns to InGameState.
 */
using President.ViewModels;
using President.Models.Defs;
using Assets.President.ViewModels;
using President.Models;
using President.Models.Actions;
using President.Models.Apis.MultiPlay;

namespace President.App.MainStates
{
	public class ShowProgressTeamMultiState : PlayingState
	{
		private ProgressTeamMultiViewModel m_viewModel;
		
		public ShowProgressTeamMultiState()
		{
		}
		
		protected override void EnterImpl()
		{
			RequestResult();
		}
		
		protected override void LeaveImpl()
		{
		}
		
		//////////////////////////////////////
		// Panel
		//////////////////////////////////////
		
		public override void OnBack()
		{
			Enter<InGameState>();
		}
		
		//////////////////////////////////////
		// Internal
		//////////////////////////////////////
		
		protected void RequestResult()
		{
			this.ProcessApi(new ProgressTeam(Session.current.multiAreaId), OnGetResult);
		}
		
		protected void OnGetResult(FinishTeamMultiModel progress)
		{
			m_viewModel = new ProgressTeamMultiViewModel(progress);
			var panel = panels.Show<BasicPanel>("PvPProgressTeamMultiPanel",m_viewModel);
			panel.OnRequestBack += OnBack;
			m_viewModel.OnRequestClose += OnBack;
			// The base panel is only set once the API result arrives.
			m_basePanel = panel;
		}
	}
}
