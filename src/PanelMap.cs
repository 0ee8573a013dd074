/*
 * Map panel that forwards three button actions to subscribers. Multi, Friend and Invite each
 * invoke the handler list behind OnShowPvp, OnShowFriendList and OnShowFriendInvite respectively,
 * and OnClose asks the panel to close.
 */
using System;
using President.Views;

[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelMap : President.BasicPanel {

    /// <summary>
    /// Starts as an empty lambda, so Multi can invoke it without a null check even when nobody has
    /// subscribed.
    /// </summary>
    private Action onForequest1 = () => { };

    /// <summary>
    /// マルチプレイボタンが押されたらこれ
    /// </summary>
    public event Action OnShowPvp
    {
        add { this.onForequest1 += value; }
        remove { this.onForequest1 -= value; }
    }

    private Action onForequest2 = () => { };

    /// <summary>
    /// フレンドボタンが押されたらこれ
    /// </summary>
    public event Action OnShowFriendList
    {
        add { this.onForequest2 += value; }
        remove { this.onForequest2 -= value; }
    }

    private Action onForequest3 = () => { };

    /// <summary>
    /// 招待ボタンが押されたらこれ
    /// </summary>
    public event Action OnShowFriendInvite
    {
        add { this.onForequest3 += value; }
        remove { this.onForequest3 -= value; }
    }

    void OnClose()
    {
        RequestClose();
    }

	public void Multi()
	{
        this.onForequest1();
    }

	public void Friend()
	{
        this.onForequest2();
    }

	public void Invite()
	{
        this.onForequest3();
    }
}
