/*
 * Shows the travel-choose panel on entry. Its OK event returns to InGameState, and so does the
 * back key when ViewPanelsHide returns false. The choose-sex request is wired to an empty handler.
 */
using Message;
using President.Models;
using President.Views;
using UnityEngine;
using President.ViewModels;
using Assets;

namespace President.App.MainStates
{
	public class SocialState : PlayingState
	{
		private TravelChooseViewModel m_viewModel;
		
		public SocialState():base()
		{
		}
		
		protected override void EnterImpl()
		{
			m_viewModel = new TravelChooseViewModel();
			m_viewModel.OnOk += Close;
			m_viewModel.OnChooseSex += ShowChooseSexPanel;
			m_basePanel = panels.Show<PanelChoose>("TravelChoosePanel", m_viewModel);
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide()) {
				Close();
			}
		}

		private void ShowChooseSexPanel()
		{
		}

		private void Close()
		{
			Enter<InGameState>();
		}
	}
}
