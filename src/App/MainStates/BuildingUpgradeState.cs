/*
 * Runs the rank-up screen for one building, taken from SetUp or, failing that, from the grid's
 * selected building. Its promotion context drives a RankUp panel whose view-model events trigger
 * upgrade, info and close. An upgrade does one of three things: it starts the promotion at the
 * actual price, it shows an insufficient-currency notice, or it first goes through an item
 * purchase panel. Each exit returns to InGameState.
 */
using President.Models;
using President.Models.Apis;
using President.Grid;
using System.Linq;
using President.Networking;
using President.ViewModels;

namespace President.App.MainStates
{
	public class BuildingUpgradeState : PlayingState
	{
		BuildingModel m_building;
		RankUpViewModel m_viewModel;
		PromotionContext m_context;

		public BuildingUpgradeState() : base() {
		}

		public void SetUp(BuildingModel model) {
			m_building = model;
		}

		protected override void EnterImpl () {
			//通常時は固定部分に建物作成途中の表示はないため、Grid.Buildingで紐づけ
			if(m_building == null) {
				Grid.Building building = GridInput.Instance.selectedBuilding;

				if(building == null || building.buildingModel == null) {
					Enter<InGameState>();
					return;
				}

				m_building = building.buildingModel;
			}

			m_context = m_building.promotionContext;
			// Without a promotion context there is nothing to price or promote, so the state
			// leaves at once.
			if(m_context == null) {
				Enter<InGameState>();
				return;
			}

			m_viewModel = new RankUpViewModel(m_building, facade.currentUser);
			m_viewModel.OnClickUpgrade += Upgrade;
			m_viewModel.OnClickBuildingInfo += ShowBuildingInfo;
			m_viewModel.OnClose += Close;

			m_basePanel = panels.Show<PanelRankUp>("RankUp", m_viewModel);
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide ())
			{
				Close ();
			}
		}
			
		void ShowBuildingInfo(Models.Defs.BuildingDef def, BuildingModel model) {
			// An existing model gets the user-specific info window. Otherwise a temporary instance
			// built from the definition is shown.
			var viewModel = (model != null) ?
				new InfoWindowViewModel(facade.currentUser, model) :
				new InfoWindowViewModel(def.GetTemporary());
			SingletonBehaviour<President.Views.PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel", viewModel);
		}

		void Upgrade() {
			var payable = facade.currentUser.IsPayable(m_context.promotion);
			var price = facade.currentUser.GetActualPrice(m_context.promotion);
			if (payable)
			{
				Promote (price);
			}
			else
			{
				// 金銭不足
				if (payable == PayableResult.InsufficientCoin  ||
					payable == PayableResult.InsufficientGold ||
					payable == PayableResult.InsufficientBattlePoint) {

					gameUI.ShowInsufficient (payable);

				}else {
					// Any other failure is handled as missing items. The item-only price, with
					// zero for its three other amounts, is subtracted from the total. The gold
					// cost reported by the buy panel is added back before promoting.
					var def = m_context.promotion;
					var itemList = def.price.items.ToList ();
					var itemPrice = new PriceModel (0, 0, 0, itemList);
					var finalPrice = price.Sub (itemPrice);
					this.ShowBuyItemPanel (itemList, (goldPrice) =>
						{
							Promote(finalPrice.Add(goldPrice));
						}
					);
				}
			}
		}


		void Promote(PriceModel price) {
			UserModel result = this.facade.currentUser;

			result.PromoteStart(price, m_context);
			Close ();
		}

		void Close() {
			Enter<InGameState>();
		}
	}
}
