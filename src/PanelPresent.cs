/*
 * Present panel whose GoShopRewardTab event handler only closes the panel through Hide.
 */
using President.Binders;
using President.Models;
using President.Models.Defs;
using President.ViewModels;
using President.App;
using President.Tweening;
using President.Views;

[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelPresent : Panel {
	
	/// <summary>
	/// GoShopRewardTabのイベント
	/// </summary>
	public void GoShopRewardTab() {
        Close();
    }

    private void Close()
    {
		Hide();
    }
}
