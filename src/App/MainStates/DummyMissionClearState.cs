/*
 * Shows the mission list panel over a pushed GUI layer. When m_mission is set, it opens that
 * mission's detail page directly. Back and close requests both go to Close.
 */
using President.Grid;
using President.Models;
using President.Networking;
using President.ViewModels;


#pragma warning disable 0219

using UnityEngine;

namespace President.App.MainStates {
	public class DummyMissionClearState : MissionState {

		public DummyMissionClearState () : base() {
		}

		protected override void EnterImpl ()
		{
			SingletonBehaviour<Grid.LayerManager>.Instance.Push<Grid.LayerManager.GUI>();

			// 多段if対策
			UnityUtils.InvokeAfterSeconds (this, 0, OpenPanel);
		}



		/// <summary>
		/// Runs from the zero-second delay set in EnterImpl, so the panel opens after EnterImpl has
		/// returned.
		/// </summary>
		void OpenPanel(){

			// ミッションに達成しているという状態を非表示で取る
			// 仕様上リストに表示されていないのが理由
			m_viewModel = new MissionListViewModel (SingletonBehaviour<GridFacade>.Instance.currentUser, true);
			m_viewModel.OnRequestBack += Close;
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnSelectMission += OnSelectMission;
			m_viewModel.OnSelectCondition += OnSelectCondition;
			m_viewModel.OnSelectIsBought += OnSelectConditionIsBounght;

			if (m_mission != null) {
				m_viewModel.FirstViewDetailPage (currentUser, m_mission);
			}

			m_panel = panels.Show<PanelMission> ("MissionPanel", m_viewModel);

		}
	}
}
