/*
 * Shows a buyout outcome message each time the panel is shown, choosing success or failure text
 * from isBuyout. OnHide simply hides it.
 */
using UnityEngine;
using Message;

namespace President.Views
{
    [UnselectGrid]
    [IgnoreWhenNotReady]
    public class PanelBuyoutResult : BasicPanel
    {
        public TextMesh buyoutText;
        public bool isBuyout = true;

        protected override void OnPanelShowing()
        {
            // isBuyout must be set before showing, because the text is chosen only here. It
            // defaults to the success message.
            if (isBuyout)
            {
                buyoutText.SetText("買収に成功しました！！");
            }
            else
            {
                buyoutText.SetText("買収に失敗しました…");
            }
        }

        public void BuyoutResult()
        {
        }

        public void OnHide()
        {
            Hide();
        }
    }
}
