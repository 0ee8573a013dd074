/*
 * Lazily builds the info view for a building and wires each view-model button event to a handler
 * or a GameUI screen. It then parents the view under the GameUI transform. SelectBuilding shows or
 * hides the view, and OnDestroy and OnReleaseImpl hide it if it is active. Each release handler
 * uses only the first entry of the definition's needItems or needCoins, and returns without doing
 * anything when that list is empty. The item path falls back to a gold purchase flow when the user
 * holds too few items.
 */
using UnityEngine;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.ViewModels;
using President.Models.Skills;
using President.App.MainStates;
using System.Collections.Generic;
using System;

namespace President.Grid
{
	/// <summary>
	/// Info panel shown on selection; routes its buttons to the depot, the produce panel, the
	/// gold, item and coin removal flows, and the screens of its sections (shipping, station,
	/// exchange, casino, remodel, the recycle and development labos).
	/// </summary>
	public class BuildingInfoController : BuildingHandler {
		[Serializable]
		public class Params {
			[SerializeField]
			public BuildingInfo buildingInfo;
		}
		
		PrefabHolder<BuildingInfo> m_buildingInfoInstance;

		void Awake() {
			m_buildingInfoInstance = new PrefabHolder<BuildingInfo>(
				prefab: parameters.buildingInfoController.buildingInfo,
				create: InitBuildingInfoView
			);
		}

		private void InitBuildingInfoView(BuildingInfo buildingInfoView) {
			// The view model gets the building's owner, resolved against the current session.
			BuildingInfoViewModel viewModel = new BuildingInfoViewModel(building, building.buildingModel.user.GetValue(Session.current));
			viewModel.OnAsset += OnAssetButton;
			viewModel.OnProduce += OnProduceButton;
			viewModel.OnRelease += OnReleaseButton;
			viewModel.OnReleaseUseItem += OnReleaseUseItemButton;
			viewModel.OnReleaseUseCoin += OnReleaseUseCoinButton;
			viewModel.OnFriendRelease += OnFriendReleaseButton;
			viewModel.OnShipping += () => GameUI.Instance.ShowShipping(building.buildingModel);
			viewModel.OnStation += () => GameUI.Instance.ShowStation(building.buildingModel);
			viewModel.OnExchange += () => GameUI.Instance.ShowExchange();
			viewModel.OnCasino += () => building.buildingModel.availablePassiveSkills.GetCasinoSkill().Invoke(building.buildingModel);
			viewModel.OnRemodel += () => GameUI.Instance.ShowRemodel(building.buildingModel);
			// Both state entries pass a setup callback so the entered state receives this
			// building's model.
			viewModel.OnExpansionConvert += () => SingletonBehaviour<App.Main>.Instance.State().Enter<ExpansionConvertState>(s => s.Setup(building.buildingModel));
			viewModel.OnBuildingDevelopment += () => SingletonBehaviour<App.Main>.Instance.State().Enter<BuildingDevelopmentState>(s => s.Setup(building.buildingModel));
			buildingInfoView.SetBuildingInfo(building, viewModel);
			// Assigning transform.parent keeps the view's world position while moving it into the
			// UI hierarchy.
			buildingInfoView.transform.parent = GameUI.Instance.transform;
		}

		/// <summary>
		/// Returns false at the first failing check, including a missing building or model, so all
		/// checks must pass for true.
		/// </summary>
		bool isReadyForProduceOrCollect {
			get {
				if ( building == null ) return false;
				var model = building.buildingModel;
				if ( model == null ) return false;
				if ( !model.completed ) return false;
				if ( !model.hasEnoughResource ) return false;
				if ( model.hasHappeningEffect ) return false;
				if ( model.IsBrokenRestore() ) return false;
				return true;
			}
		}

		public void SelectBuilding(bool actived) {
			if (actived) {
				m_buildingInfoInstance.SetActive(true);
			} else {
				m_buildingInfoInstance.SetActive(false);
			}
		}

		void OnAssetButton() {
			SingletonBehaviour<App.Main>.Instance.State().Enter<App.MainStates.ProductDepotState>();
		}

		void OnProduceButton() {
			GameUI.Instance.ShowProducePanel();
		}

		void OnReleaseButton() {
			BuildingDeleteItemDef needItemDef = building.model.def.needItems.FirstOrDefault();
			if ( needItemDef == null ) return;

			// The price passed is the item's own price, taken from the first required item.
			GameUI.Instance.ShowReleaseBuildingWithGold(building, needItemDef.item.price);
		}

		void OnReleaseUseItemButton() {
			BuildingDeleteItemDef needItemDef = building.model.def.needItems.FirstOrDefault();
			if ( needItemDef == null ) return;

			// Example: 3 items required and 1 held opens the gold flow. The list is priced for the
			// full required count of 3.
			if ( facade.currentUser.items.GetCount(needItemDef.item) < needItemDef.count ) {
				List<ItemModel> itemList = new List<ItemModel>();
				itemList.Add(new ItemModel(needItemDef.item.Reference, needItemDef.count));
				UseGoldForItemViewModel viewModel = new UseGoldForItemViewModel(itemList);
				var panel = GameUI.Instance.ShowUsedGoldForItemConfirm(viewModel);
				// The user confirms twice. OK opens a gold-consumption confirmation, and only its
				// accept path hides the panel and checks whether the gold price is payable.
				// Declining does nothing.
				panel.OnOk += () => {
					GameUI.Instance.ShowConfirmPanel(
						GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON),
						() => {
							panel.Hide();
							if ( (bool)facade.currentUser.IsPayable(itemList.GetGoldPrice()) ) {
								building.ReleaseWithGold();
							} else {
								GameUI.Instance.ShowInsufficient(PayableResult.InsufficientGold);
							}
						},
						() => {}
					);
				};
				panel.OnCancel += () => panel.Hide();
				// The panel hides itself only through the explicit Hide calls in the handlers
				// above.
				panel.dontHideAutomatically = true;
			} else {
				// Enough items are held, so the release goes ahead without gold.
				building.Release();
			}
		}

		void OnReleaseUseCoinButton() {
			BuildingDeleteCoinDef needCoinDef = building.model.def.needCoins.FirstOrDefault();
			if ( needCoinDef == null ) return;

			if ( facade.currentUser.coin < needCoinDef.coin ) {
				GameUI.Instance.ShowInsufficient(PayableResult.InsufficientCoin);
			} else {
				// The coin effect component is added on demand if the building lacks one.
				var eff = building.GetComponent<CoinEffectController>();
				if (eff == null)
				{
					eff = building.gameObject.AddComponent<CoinEffectController>();
				}

				// The cost is negated so the effect shows a deduction; for example, 500 coins
				// displays as -500.
				eff.PriceTextEffect(new PriceModel(needCoinDef.coin, 0, 0).Mul (-1));
				building.ReleaseWithCoin();
			}
		}

		void OnFriendReleaseButton() {
			logger.Error("TODO フレンドに頼む機能", 0);
		}

		void OnDestroy() {
			if ( m_buildingInfoInstance.isActive ) m_buildingInfoInstance.SetActive(false);
		}

		/// <summary>
		/// Release reuses the destroy path, so the view is hidden either way.
		/// </summary>
		protected override void OnReleaseImpl() {
			OnDestroy();
		}
	}
}
