/*
 * Base class that turns a single touch, or the left mouse button, into slide start, move and
 * finish callbacks for subclasses. Update reads the input each frame unless it is disabled through
 * SetEnable. It records the press position and passes it, together with the current position, to
 * OnSliding and OnSlideFinish. Mouse input is checked after touch, so in the same frame it
 * overrides the touch.
 */
using UnityEngine;

/// <summary>
/// スライド動作しているタッチパネルクラスオブジェクトの基底クラス
/// </summary>
public abstract class SlideControl : MonoBehaviour
{
    //スライドが可能かどうかのフラグ
    bool __enable = true;

    public virtual void SetEnable( bool value )
    {
        this.__enable = value;
    }

    public virtual bool IsEnable( )
    {
        return this.__enable;
    }

    //スライドの開始
    public abstract void OnSlideStart( Vector2 beginPosition );
    //スライドによって新しい座標に移動
    public abstract void OnSliding( Vector2 beginPosition, Vector2 position );
    //スライド終了
    public abstract void OnSlideFinish( Vector2 beginPosition, Vector2 position );

    /// <summary>
    /// True from slide start until finish. PressedPosition holds the start position for the later
    /// callbacks.
    /// </summary>
    bool IsPressed;
    Vector2 PressedPosition;

    protected virtual void Update( )
    {
        if ( !this.IsEnable( ) ) return;

        //デバイスの状態
        TouchPhase phase = TouchPhase.Stationary;

        //座標を取得できない場合のためVectorにゼロベクトルを代入しておく
        Vector2 currentPosition = Vector2.zero;

        // Only exactly one touch counts. With two or more fingers the phase stays Stationary and
        // no callback runs, unless the mouse is also in use.
        if ( Input.touchCount == 1 )
        {
            Touch touch = Input.GetTouch( 0 );
            phase = touch.phase;
            currentPosition = Input.GetTouch( 0 ).position;
        }

        //マウスの場合
        if ( Input.GetMouseButtonDown( 0 ) )
        {
            phase = TouchPhase.Began;
            currentPosition = Input.mousePosition;
        }
        else if ( Input.GetMouseButtonUp( 0 ) )
        {
            phase = TouchPhase.Ended;
            currentPosition = Input.mousePosition;
        }
        else if ( Input.GetMouseButton( 0 ) )
        {
            phase = TouchPhase.Moved;
            currentPosition = Input.mousePosition;
        }

        //開始位置が取得できたらOnSlidStartを実行
        if ( phase == TouchPhase.Began || ( !this.IsPressed && phase == TouchPhase.Moved ) )
        {
            this.PressedPosition = currentPosition;
            this.IsPressed = true;
            this.OnSlideStart( currentPosition );
        }
        else if ( phase == TouchPhase.Ended )
        {
            // Ended is handled even when no start was seen. In that case PressedPosition still
            // holds the previous press, or zero if there has been none.
            this.IsPressed = false;
            this.OnSlideFinish( this.PressedPosition, currentPosition );
        }
        else if ( phase == TouchPhase.Moved )
        {
            this.OnSliding( this.PressedPosition, currentPosition );
        }
    }
}
