/*
 * Shows the normal mission list when this state is entered and returns the layer stack on leave.
 * It pushes the GUI layer, then opens the panel through InvokeAfterSeconds with a zero delay. The
 * MissionListViewModel it builds sends back, close and selection events to handlers inherited from
 * MissionState, and opens on the detail page of m_mission. LeaveImpl pops the layer before the
 * base cleanup, matching the Push in EnterImpl.
 */
using UnityEngine;
using President.Models.Apis;
using President.Models;
using President.Networking;
using President.ViewModels;

namespace President.App.MainStates
{
    /// <summary>
    /// クエスト受注状態
    /// </summary>
    public class MissionAcceptState : MissionState
    {
        #region Method

        public MissionAcceptState() {}

        protected override void EnterImpl()
        {
            SingletonBehaviour<Grid.LayerManager>.Instance.Push<Grid.LayerManager.GUI>();

            UnityUtils.InvokeAfterSeconds(this, 0f, OpenPanel);
        }

        private void OpenPanel()
        {
            m_viewModel = new MissionListViewModel(Grid.GridFacade.Instance.currentUser, false,MissionListViewModel.ViewCategory.NORMAL);
            m_viewModel.OnRequestBack += Close;
            m_viewModel.OnRequestClose += Close;
            m_viewModel.OnSelectMission += OnSelectMission;
            m_viewModel.OnSelectCondition += OnSelectCondition;
            m_viewModel.OnSelectIsBought += OnSelectConditionIsBounght;
            // This handler is assigned with =, so it replaces any handler already set, unlike the
            // += subscriptions above.
            m_viewModel.OnMissionClear = OnMissionClear;
            m_viewModel.FirstViewDetailPage(currentUser, m_mission);
            m_panel = panels.Show<PanelMission>("MissionPanel", m_viewModel);
        }

        protected override void LeaveImpl()
        {
            SingletonBehaviour<Grid.LayerManager>.Instance.Pop();
            base.LeaveImpl();
        }

        #endregion
    }
}
