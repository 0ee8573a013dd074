/*
 * Opens the shipping list for the building passed to Setup and connects view-model events to the
 * ship, cancel and boost actions on that building's shippings. EnterImpl looks for the building's
 * SHIPPING passive skill. Without it, the state returns straight to InGameState; with it, the
 * skill's panel name chooses the panel to show. A shipment is paid for directly when affordable,
 * or after the buy-item panel otherwise. Boosting opens a panel that offers gold or tickets.
 */
using System;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.ViewModels;
using System.Collections.Generic;
using President.Views;

namespace President.App.MainStates
{
	public class ShippingState : PlayingState
	{
		private BuildingModel m_build;
		private ShippingListViewModel m_viewModel;
		private BasicPanel m_panel;

		public ShippingState ()
		{
		}

		public void Setup(BuildingModel build)
		{
			m_build = build;
		}

		protected override void EnterImpl ()
		{
			m_viewModel = new ShippingListViewModel (facade.currentUser, m_build);
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnRequestBack += Close;
			m_viewModel.OnShip += Ship;
			m_viewModel.OnCancel += Cancel;
			m_viewModel.OnBoost += Boost;

			// The cast yields null when the matching skill is not a ShippingPassiveSkill, which
			// also leads to Close.
			var skill = m_build.availablePassiveSkills.FirstOrDefault(x => x.descDef.identifier == PassiveSkillType.SHIPPING) as Models.Skills.ShippingPassiveSkill;

			if (skill == null) {
				Close ();
				return;
			}

			m_basePanel = m_panel = panels.Show<BasicPanel> (skill.shippingParam.panelName, m_viewModel);
		}

		protected void Close()
		{
			this.Enter<InGameState> ();
		}

		public override void OnBack ()
		{
			if (!ViewPanelsHide ()) {
				this.Enter<InGameState>();
			}
		}

		void Ship(ShippingModel s)
		{
			// Locked entries are ignored.
			if (s.IsLocked ()) {
				return; //Xボタンはグレーになっているからないはずだが
			}
            
			var user = facade.currentUser;
			// When the price is not payable, the buy-item panel runs first, and the shipment then
			// uses ShipWithGold with the chosen price p.
			if ((bool)user.IsPayable (s)) {
				// In both branches the view is marked as shipped before the shippings call.
				m_viewModel.Shiped (s);
				m_build.shippings.Ship (user, s);
			} else {
				var items = s.price.items;
				this.ShowBuyItemPanel (items, (p) => {
					m_viewModel.Shiped (s);
                    m_build.shippings.ShipWithGold(user, s, p);
				}, null);
            }
		}

		void Cancel(ShippingModel s)
		{
			m_build.shippings.Cancel (s);
		}

		void Boost(ShippingModel s)
		{
			var user = facade.currentUser;
			PanelConfirmBoostBuilding panel = null;
			Panel confirmPanel = null;

			//ブーストしようとすると、このパネルを見せて
			panel = SingletonBehaviour<Views.PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", p => {
				p.SetDateTime (s.startedAt);
				p.OnOk += () => {

					confirmPanel = GameUI.Instance.ShowConfirmPanel (GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON),
						//OK
						() => {
							panel.Hide ();
							// The gold price comes from the time left until startedAt; a price of
							// zero gold boosts nothing, but the panel stays hidden.
							TimeSpan t = s.startedAt - TimeProvider.Instance.GetTime();
							PriceModel p1 = PriceModel.TimeBoostGold(t);
							if ((int)p1.gold > 0)
							{
								var r = facade.currentUser.IsPayable(p1);
								if ((bool)r) {
									m_build.shippings.BoostWaitTime(user, s, p1);
								} else {
									// The payability result is passed on so the dialog can show
									// what is lacking.
									GameUI.Instance.ShowInsufficient(r);
								}
							}
						}, 
						//CANCEL
						() => {
						});

					// Registers the confirm panel with the current state's panels.
					SingletonBehaviour<Main>.Instance.GetState ().panels.Manage(confirmPanel);
				};
				// Cancel also closes the gold confirm panel if it is still open.
				p.OnCancel += () => {
					panel.Hide ();
					if (null != confirmPanel && confirmPanel.isAvailable) {
						confirmPanel.Hide ();
					}
				};
				// The ticket button is active only when the user holds TICKET-type tickets and no
				// tutorial is running.
				bool useTicket = facade.currentUser.items.tickets [ItemDef.TYPE.TICKET].Any();
				p.SetActibeTicketButton(useTicket && !Tutorial.TutorialController.Instance.processing);
				p.OnUseTicket += () => {
					panel.Hide();
					Action<List<ItemModel>> onAction = (List<ItemModel> itms)=>{
						// A ticket boost price carries only the chosen items, with zero for the
						// three numeric amounts.
						PriceModel price = new PriceModel(0,0,0,itms);
						m_build.shippings.BoostWaitTimeTickets (user, s, price);
					};
					GameUI.Instance.ShowUseTicket (s.startedAt, onAction, () => {
					});
				};
			});
			// Each handler hides this panel itself, so automatic hiding is turned off.
			panel.dontHideAutomatically = true;
			SingletonBehaviour<Main>.Instance.GetState ().panels.Manage (panel);
		}

	}
}
