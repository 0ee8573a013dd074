using UnityEngine;

using President.Grid;
using President.Models;
using President.ViewModels;

namespace President.App.MainStates
{
	/// <summary>
	/// The mission screen: the mission list, or straight the detail of the mission given to Setup.
	/// A condition's button leads to the store, the city to visit, the hint or the building it is
	/// about; claiming a cleared mission's reward finishes the mission. The GUI layer is pushed
	/// while the screen is open.
	/// </summary>
	public class MissionState : PlayingState
	{
		protected MissionListViewModel m_viewModel;
		protected MissionModel m_mission;
		protected PanelMission m_panel;

		public MissionState()
		{
		}

		/// <summary>
		/// Optional; with a mission the screen opens on its detail page.
		/// </summary>
		public void Setup(MissionModel mission)
		{
			m_mission = mission;
		}

		protected override void EnterImpl()
		{
			SingletonBehaviour<Grid.LayerManager>.Instance.Push<Grid.LayerManager.GUI>();

			// The panel opens a frame later, as in the other mission states.
			UnityUtils.InvokeAfterSeconds(this, 0f, OpenPanel);
		}

		void OpenPanel()
		{
			m_viewModel = new MissionListViewModel(currentUser, false);
			m_viewModel.OnRequestBack += Close;
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnSelectMission += OnSelectMission;
			m_viewModel.OnSelectCondition += OnSelectCondition;
			m_viewModel.OnSelectIsBought += OnSelectConditionIsBounght;
			m_viewModel.OnMissionClear = OnMissionClear;
			if (m_mission != null)
			{
				m_viewModel.FirstViewDetailPage(currentUser, m_mission);
			}
			m_basePanel = m_panel = panels.Show<PanelMission>("MissionPanel", m_viewModel);
		}

		/// <summary>
		/// Pop does nothing when nothing is pushed, so a subclass that pops its own push first
		/// leaves the layers as they were.
		/// </summary>
		protected override void LeaveImpl()
		{
			SingletonBehaviour<Grid.LayerManager>.Instance.Pop();
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide())
			{
				Close();
			}
		}

		protected void Close()
		{
			Enter<InGameState>();
		}

		/// <summary>
		/// The list view model opens the detail itself; the screen only redraws.
		/// </summary>
		protected void OnSelectMission()
		{
			m_viewModel.SetDirty();
		}

		/// <summary>
		/// A cleared mission stays cleared until its reward is claimed here; finishing it pays the
		/// rewards.
		/// </summary>
		protected void OnMissionClear(MissionModel mission)
		{
			currentUser.FinishMission(mission);
		}

		protected void OnSelectCondition()
		{
			var condition = m_viewModel.selectedCondition;
			if (condition == null)
			{
				return;
			}

			if (condition.isShop)
			{
				GoToStore(condition);
			}
			else if (condition.isVisit)
			{
				var user = condition.GetVisitUser();
				if (user == null)
				{
					return;
				}
				// A mission made for a newer version can't send the player to that city.
				if (condition.compatibleVersion > Env.compatibilityVersion)
				{
					ShowUpdateRequiredPanel(() => { });
					return;
				}
				Enter<VisitFriendConnectionState>(s => s.SetUserModel(user));
			}
			else if (condition.isHint)
			{
				panels.Show<BasicPanel>(condition.GetHintPanelName());
			}
			else if (condition.isBuilding)
			{
				FocusBuilding(condition.GetTargetBuilding());
			}
		}

		/// <summary>
		/// The building is already bought or on its way: the store is offered again where there is
		/// one, otherwise the building is shown.
		/// </summary>
		protected void OnSelectConditionIsBounght()
		{
			var condition = m_viewModel.selectedCondition;
			if (condition == null)
			{
				return;
			}

			if (condition.GetRelatedStore() != null)
			{
				GoToStore(condition);
			}
			else
			{
				FocusBuilding(condition.GetTargetBuilding());
			}
		}

		void GoToStore(MissionConditionViewModel condition)
		{
			var store = condition.GetRelatedStore();
			if (store == null)
			{
				Enter<ShopState>();
			}
			else
			{
				Enter<ShopState>(s => s.Setup(store));
			}
		}

		/// <summary>
		/// Back to the city with the camera on the building and the building selected.
		/// </summary>
		void FocusBuilding(BuildingModel model)
		{
			if (model == null)
			{
				return;
			}
			var building = facade.Retrieve(model);
			Close();
			if (building != null)
			{
				SingletonBehaviour<GridCamera>.Instance.MoveTo(building);
				SingletonBehaviour<GridInput>.Instance.SelectBuilding(building);
			}
		}
	}
}
