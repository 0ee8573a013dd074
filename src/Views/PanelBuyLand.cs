/*
 * Confirmation panel for buying a land tile. It shows a price prompt, and on Buy it purchases the
 * grid field currently selected in GridInput at that field's X and Y for the current user, then
 * hides.
 */
using UnityEngine;
using President.Models;
using President.Grid;

namespace President.Views
{
    public class PanelBuyLand : Panel
    {
        public GameObject BtnBack;
        public GameObject BtnOK;
        public TextMesh PriceMessage;

        // 保険
        protected override void OnPanelShowing()
        {
            // Resets the prompt to 0 on each showing so no price from an earlier showing remains.
            // The real price only appears once SetPrice is called after this point.
            SetPrice(0);
        }

        protected override void Update()
        {
            base.Update();
        }

        private void Close()
        {
            Debug.Log("Close");
            Hide();
        }

        public void Buy()
        {
            var grid = SingletonBehaviour<GridInput>.Instance.selectedField;
            // The field's grid coordinates are packed into a Vector2 for BuyField.
            this.GetCurrentUser().BuyField(new Vector2(grid.X, grid.Y));
            Hide();
        }

        public void SetPrice(int price)
        {
            // The price is inserted as a plain integer into the fixed prompt text.
            PriceMessage.SetText(string.Format("{0}コインで購入します。\nよろしいですか？", price));
        }
    }
}
