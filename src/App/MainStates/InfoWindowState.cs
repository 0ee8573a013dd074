/*
 * Shows the info panel for one user's building and returns to InGameState when it closes. Setup
 * must run before the state is entered, because EnterImpl builds the view model from the stored
 * user and building. The PanelHided handler added on enter is removed on leave.
 */
using UnityEngine;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates
{
	public class InfoWindowState : PlayingState
	{
		UserModel m_user;
		Building m_building;

		public InfoWindowState()
		{
		}

		public void Setup(UserModel user, Building build)
		{
			this.m_user = user;
			this.m_building = build;
		}

		/// <summary>
		/// State の 開始処理
		/// </summary>
		protected override void EnterImpl()
		{
			var viewModel = new InfoWindowViewModel(this.m_user, this.m_building);
			this.m_basePanel = this.panels.Show<BasicPanel>("InfoWindowPanel", viewModel);
			// Closing the panel by any means goes through OnBack, the same as pressing the back
			// button.
			this.m_basePanel.PanelHided += OnBack;
		}

		/// <summary>
		/// 状態が変わる直前の処理
		/// </summary>
		protected override void LeaveImpl()
		{
			this.m_basePanel.PanelHided -= OnBack;
			base.LeaveImpl();
		}

		/// <summary>
		/// Back ボタンを押した時の処理
		/// </summary>
		public override void OnBack()
		{
			if (!ViewPanelsHide())
			{
				this.Enter<InGameState>();
			}
		}
	}
}
