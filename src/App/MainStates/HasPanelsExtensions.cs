/*
 * Walks the player through spending gold on a list of items. ShowBuyItemPanel turns away lists
 * holding any item that cannot be bought with gold. Otherwise it shows a gold-for-items panel
 * backed by UseGoldForItemViewModel, and on OK asks for a second confirmation before checking the
 * user's gold and handing the price to the caller. Every panel opened is handed to the caller's
 * panels collection, and ShowInsufficient is the shared exit for both failure paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using President.Models;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates
{
	internal static class HasPanelsExtensions
	{
        public static void ShowBuyItemPanel(this IHasPanels self,List<ItemModel> items,Action<PriceModel> callback, Action onCancel = null)
        {
            // One item that gold cannot pay for blocks the whole purchase, and neither callback
            // nor onCancel runs.
            if(items.Any(x => !x.item.canFillByGold)){
                ShowInsufficient(self, President.Models.PayableResult.CannotFillItemByGold);
                return;
            }

            // The price is computed once here, and this same value is checked and passed to
            // callback after confirmation.
            var totalPrice = items.GetGoldPrice();
            var vm = new UseGoldForItemViewModel(items);

            var panel = GameUI.Instance.ShowUsedGoldForItemConfirm(vm);
            // Keeps the panel up after OK so it stays behind the second confirmation; it goes away
            // only through the explicit Hide calls below.
            panel.dontHideAutomatically = true;
            self.panels.Manage(panel);

            Action ok = () => {
                // Cancelling this second confirmation does nothing, so the item panel stays open
                // for another try.
                var subPanel = GameUI.Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON),
                    delegate {
                        panel.Hide();

                        // Affordability is checked at confirm time; on failure the result goes to
                        // ShowInsufficient as the reason and callback never runs.
                        var payable = SingletonBehaviour<Grid.GridFacade>.Instance.currentUser.IsPayable(totalPrice);
                        if(!payable){
                            self.ShowInsufficient(payable);
                            return;
                        }

                        callback(totalPrice);
                    },
                    () => {

                    }
                );

                self.panels.Manage(subPanel);
            };

            panel.OnOk += ok;
            panel.OnCancel += () => { panel.Hide(); };
            // A null onCancel adds nothing; when one is given it runs after the panel hides.
            panel.OnCancel += onCancel;
        }

		public static void ShowInsufficient(this IHasPanels self, PayableResult result){
			var panel = GameUI.Instance.ShowInsufficient (result);
			self.panels.Manage (panel);
		}
	}


    public class UseGoldForItemViewModel : ViewModel
    {
        private List<ItemModel> m_items;

        public UseGoldForItemViewModel(List<ItemModel> items)
        {
            // Stores the caller's list itself, so later changes to it show up in the properties
            // below.
            m_items = items;
        }

        public string userGold
        {
            get
            {
                return SingletonBehaviour<Grid.GridFacade>.Instance.currentUser.gold.FormatNumericSeparatorForGameUI();
            }
        }

        public string reqGold
        {
            get
            {
                return m_items.GetGoldPrice().gold.ToString();
            }
        }

        public string reqGoldMessage
        {
            get
            {
                var original = GameString.GetString(Message.Common_msg.CONFIRM_BUILD_BOOST_REQ_GOLD);
                return string.Format(original, reqGold);
            }
        }

        public IEnumerable<ViewModel> reqItems
        {
            get
            {
                // Items with a count of zero or less are left out of the displayed list.
                return m_items
                    .Where(x => x.count > 0)
                    .Select(x => new ItemModelViewModel(x))
                    .Cast<ViewModel>()
                ;
            }
        }
    }
}
