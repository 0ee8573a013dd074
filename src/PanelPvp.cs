/*
 * Mode selection panel: Single and Multi invoke the handlers subscribed to OnSingle and OnMulti.
 */
using System;
using President.App.MainStates;
using President.Grid;
using President.Models;
using President.ViewModels;
using President.Binders;
using President.Views;

/// <summary>
/// PanelPvpのクラス定義
/// </summary>
[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelPvp : President.BasicPanel {
    public Button singleButton;
    public Button multiButton;

    /// <summary>
    /// Starts as an empty lambda, so Single can invoke it with no subscribers.
    /// </summary>
    private Action onForequest1 = () => { };
	
	/// <summary>
	/// Single
	/// </summary>
    public event Action OnSingle
    {
        add { this.onForequest1 += value; }
        remove { this.onForequest1 -= value; }
    }
	
	private Action onForequest2 = () => { };
	
	/// <summary>
	/// Pvp
	/// </summary>
    public event Action OnMulti
    {
        add { this.onForequest2 += value; }
        remove { this.onForequest2 -= value; }
    }
    
	public void Single()
	{
        onForequest1();
    }

	public void Multi()
	{
        onForequest2();

    }
}
