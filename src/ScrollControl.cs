/*
 * Abstract base for controls that PanelBase drives by dragging. OnScrollStart is called when a
 * held touch finds the control, OnScrolling on each held frame with the press position and the
 * current one, and OnScrollFinish on release. IsEnable, true until SetEnable(false), gates all
 * three calls; ScrollTo sets a position by index.
 */
using UnityEngine;

public abstract class ScrollControl : MonoBehaviour
{
	#region Variables

	private bool __enable = true;					// コントロールの有効無効（イベント関数を実行するかどうか）

	#endregion

	#region Method

	//============================================================================
	// イベント関数
	//============================================================================
	// スクロール開始
	public abstract void OnScrollStart( Vector2 beginPosition );

	// スクロール中
	public abstract void OnScrolling( Vector2 beginPosition , Vector2 position );

	// スクロール終了
	public abstract void OnScrollFinish( Vector2 beginPosition , Vector2 position );

	//============================================================================
	// 設定
	//============================================================================
	// スクロール位置設定
	public abstract void ScrollTo( int index , bool immediate );

	// コントロールの有効無効
	public virtual void SetEnable( bool value ) { __enable = value; }

	//============================================================================
	// 参照
	//============================================================================
	// スクロールの有効無効
	public virtual bool IsEnable() { return __enable; }

	#endregion
}
