/*
 * Drives two game states. StorageState shows the storage panel, binds it to a
 * PanelStorageViewModel and turns the model's events into actions: selling, converting, placing or
 * using stored items, opening expansion dialogs and entering sort or filter sub-states. Placing
 * and using first close the panel and return to InGameState. TeamFinishEffectState ends a team
 * match: after a buyout it plays a logo animation before moving to a result state, and otherwise
 * moves to a result state at once. In both cases ResultNpcMultiState is chosen for NPC battles and
 * ResultTeamMultiState for the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using President.ViewModels;
using President.ViewModels.PanelStorage;
using President.Models;
using President.Views;
using President.Grid;

namespace President.App.MainStates
{
	using Message = Message.Common_msg;
	public class StorageState : PlayingState, IHasStateHolder
	{
		private BasicPanel m_panel;

		private PanelStorageViewModel m_model;

		private BasicPanel m_buildingConvertPanel;

		/// <summary>
		/// Set by Setup before entry and passed to the view model in EnterImpl.
		/// </summary>
		private bool m_OpenBuildingStorage;

		/// <summary>
		/// Last sort type seen in the session; it starts at the enum's default value, so a first
		/// callback that still carries that value triggers no reset.
		/// </summary>
		private President.ViewModels.OrderSelectViewModel.OrderSelectType lastOrderSelectType;

		private President.ViewModels.FillterSelectViewModel.FillterSelectType lastFillterType;

		private StateHolder m_stateHolder = new StateHolder();

		IStateHolder IHasStateHolder.GetStateHolder()
		{
			return m_stateHolder;
		}

		/// <summary>
		/// Must be called before the state is entered, because EnterImpl reads the flag only once,
		/// when it builds the view model.
		/// </summary>
		public void Setup(bool openBuildingStorage = false)
		{
			m_OpenBuildingStorage = openBuildingStorage;
		}

		protected override void EnterImpl()
		{
			m_model = new PanelStorageViewModel(facade.loginUser , m_OpenBuildingStorage);
			// The same panel is stored as m_basePanel and as m_panel; panels.Manage at the end of
			// this method registers it with the state's panel set.
			m_basePanel = m_panel = GameUI.Instance.ShowStorage();
			m_panel.GetComponent<President.Binders.BindingContext>().SetViewModel(m_model);

			m_model.OnRequestClose += Close;
			m_model.OnStoragePlot += Plot;
			m_model.OnItemUse += Use;

			m_model.OnSellBuilding += SellBuilding;
			m_model.OnSellItem += SellItem;
			m_model.OnConvertBuilding += ShowBuildingConvertPanel;
			m_model.OnExpandBuildingStorage += ()=>
			{
				GameUI.Instance.ShowExpandBuildingStorage();
			};
			m_model.OnExpandItemStorage += ()=>
			{
				GameUI.Instance.ShowExpandItemStorage();
			};
			m_model.OnRectStore += () =>
			{
				Enter <RectStoreSelectState>();
			};
			m_model.OnOrderSelect += OrderSelect;
			m_model.OnFillterSelect += FillterSelect;

			panels.Manage(m_basePanel);
		}

		public override void OnBack()
		{
			// Back first closes any open sub-panel; the state is closed only when ViewPanelsHide
			// reports that nothing was hidden.
			if (!ViewPanelsHide())
			{
				Close();
			}
		}

		private void SellItem(ItemModel obj , int num)
		{
			facade.loginUser.SellItem(obj , num);
		}

		private void SellBuilding(StorageBuildingModel obj , int num)
		{
			// Only disposable buildings can be sold; the others get an alert and nothing is sold.
			if (obj.building.building.disposable)
			{
				facade.loginUser.Sell(obj , num);
			}
			else
			{
				gameUI.ShowAlertDialog("うれません" , ()=>{});
			}
		}

		private void ShowBuildingConvertPanel(StorageBuildingModel obj)
		{
			if (obj.building.building.disposable)
			{
				var buildingConvertViewModel = new BuildingConvertViewModel(obj , facade.loginUser);
				m_buildingConvertPanel = SingletonBehaviour<PanelManager>.Instance.Show<PanelBuildingConvert> ("BuildingConvertPanel" , buildingConvertViewModel);
				// After a conversion the selection is cleared and the convert panel hidden, so the
				// storage panel no longer shows the converted building as selected.
				buildingConvertViewModel.OnConvert += (m , c , l) =>
				{
					facade.loginUser.Convert(m , c , l );
					m_model.selectedItem = null;
					m_buildingConvertPanel.Hide();
				};
			}
			else
			{
				gameUI.ShowAlertDialog(GameString.GetString(Message.NOT_CONVERTABLE_BUILDING_ALERT) , ()=>{});
			}
		}

		protected void Plot(StorageBuildingModel model)
		{
			// The storage panel is closed before placement starts, which moves the game back to
			// InGameState.
			Close();
			facade.StartMoveFromStorage(model.def , ()=>{}, false, Vector2.zero);
		}

		protected void Use(ItemModel model)
		{
			Close();
			facade.loginUser.SelectCapsule(model.item.id);
		}

		protected void Close()
		{
			m_panel.Hide();
			Enter<InGameState>();
		}

		private void OrderSelect()
		{
			var state = this.LState<StorageState>().Enter<President.App.MainStates.StorageStates.InternalStates.OrderSelectState>();
			state.OnResetItems += OnOrderResetItems;
		}

		private void FillterSelect()
		{
			var state = this.LState<StorageState>().Enter<President.App.MainStates.StorageStates.InternalStates.FillterSelectState>();
			state.OnResetItems += OnFillterResetItems;
		}

		private void OnOrderResetItems()
		{
			// Items are rebuilt only when the session's sort type differs from the one seen last,
			// so closing the selector without a change skips the rebuild.
			if(lastOrderSelectType != Session.current.orderSelectType)
			{
				m_model.ResetItems();
			}
			lastOrderSelectType = Session.current.orderSelectType;
		}

		private void OnFillterResetItems()
		{
			if(lastFillterType != Session.current.fillterType)
			{
				m_model.ResetItems();
			}
			lastFillterType = Session.current.fillterType;
		}
	}

	public class TeamFinishEffectState : PlayingState
	{
		private GameObject m_logo;

		protected override void EnterImpl()
		{
			// A buyout finish plays the logo effect, then routes to the same result states as a
			// normal finish.
			if (Session.current.finishByBuyout)
			{
				StartCoroutine(ShowBuyoutEffect());
			}
			else
			{
				if (Session.current.areaSetting.npcBattle) {
                    Enter<ResultNpcMultiState>();
                } else {
                    Enter<ResultTeamMultiState>();
                }
			}
		}

		/// <summary>
		/// Destroys the logo if the coroutine created it, so it does not remain under the UI anchor
		/// after the state is left.
		/// </summary>
		protected override void LeaveImpl()
		{
			if (m_logo != null)
			{
				Destroy(m_logo);
			}
		}

		public override void OnBack()
		{
		}

		IEnumerator ShowBuyoutEffect()
		{
			yield return new WaitForSeconds(1.5f);
			// The effect is attached to the center anchor and its local transform is reset, so it
			// sits at the anchor's origin with no added rotation or scale.
			m_logo = (GameObject)Instantiate(Resources.Load("Effects/BuyoutHeadOffice"));
			m_logo.transform.parent = GameUI.Instance.Anchors.Center.transform;
			m_logo.transform.localPosition = new Vector3(0, 0, 0);
			m_logo.transform.localRotation = Quaternion.identity;
			m_logo.transform.localScale = new Vector3(1, 1, 1);
			SoundManager.Instance.PlaySE("021_e_pvp_finish");
			var anim = m_logo.GetComponent<Animation>();
			anim.Play();
			// Polls once per frame until the animation stops, then waits another half second
			// before moving on.
			while (anim.isPlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
            if (Session.current.areaSetting.npcBattle) {
                Enter<ResultNpcMultiState>();
            } else {
                Enter<ResultTeamMultiState>();
            }
		}
	}
}
