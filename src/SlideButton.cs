/*
 * Extends DragButton so that the Base object follows a drag within DragRange of its default
 * position and glides back once the drag ends. OnMove clamps the offset and may end the drag when
 * the move passes OverDragLimit. It fires the forward or reverse command when the offset sits on a
 * corner of the range. Whenever m_isDrag is false, LateUpdate moves the object toward
 * DefaultLocalPosition at a speed that covers DragRange in ReturnDuration seconds.
 */
using System;
using UnityEngine;
using President.Binders;

/// <summary>
/// ドラッグ動作しているタッチパネル
/// 指を離したらデフォルトの位置に戻る
/// </summary>
public class SlideButton : DragButton
{
    /// <summary>
    /// Command name sent to the parent BindingContext when the drag reaches the negative corner of
    /// the range.
    /// </summary>
    [SerializeField]
    protected string DragReverseCommand;

    //ドラッグしている時の座標
    public override void OnMove( Vector2 beginPosition, Vector2 position )
    {
        base.OnMove( beginPosition, position );

        if ( !this.m_isDrag ) return;

        this.m_moveSqr = ( position - beginPosition ).sqrMagnitude;

        // pos starts as the current offset from the default position. When DisableDragRange is set
        // it is left unchanged, so the object does not follow the drag in that case.
        var pos = Base.transform.localPosition - this.DefaultLocalPosition;
        var move = ( Vector3 )( position - beginPosition );

        //ドラッグの移動範囲制限を無視するかどうか
        if ( !this.DisableDragRange )
        {
            // Each axis is clamped on its own. For example, with DragRange (0, 50), a move of (30,
            // 80) gives pos (0, 50).
            pos.y = Mathf.Clamp( move.y, -DragRange.y, DragRange.y );
            pos.x = Mathf.Clamp( move.x, -DragRange.x, DragRange.x );
        }

        //ドラッグ中断するからどうかの判定
        //移動が一定量を超えた場合
        if ( this.EnableDragLimit )
        {
            // Passing the limit on either axis ends the drag and sets the parent panel's
            // HoldRangeSqr to 0. The object is still placed at this frame's clamped offset, and
            // LateUpdate then starts returning it.
            if ( Mathf.Abs( move.y ) > this.OverDragLimit.y || Mathf.Abs( move.x ) > this.OverDragLimit.x )
            {
                this.m_isDrag = false;

                PanelBase panel = this.GetComponentInParent<PanelBase>();
                panel.HoldRangeSqr = 0;
            }
        }

        // The offset is applied before the corner checks below. Those checks compare exact floats,
        // so a command fires only when the clamp pinned both axes to a bound. With DragRange (0,
        // 50), reaching y = 50 is enough because x is always 0.
        Base.transform.localPosition = pos + this.DefaultLocalPosition;

        //移動先の座標とドラッグ移動範囲が等しければドラッグ移動範囲先のコマンドを実行する
        if ( pos.x.Equals( DragRange.x ) && pos.y.Equals( DragRange.y ) )
        {
            this._DragCommand( position );
        }
        if ( pos.x.Equals( -DragRange.x ) && pos.y.Equals( -DragRange.y ) )
        {
            this._DragRevCommand( position );
        }
    }

    protected void LateUpdate( )
    {
        // While a drag is active, OnMove alone sets the position.
        if ( this.m_isDrag ) return;

        Vector3 currentPos = Base.transform.localPosition;
        float diffAbsX = Math.Abs( currentPos.x - this.DefaultLocalPosition.x );
        float diffAbsY = Math.Abs( currentPos.y - this.DefaultLocalPosition.y );

        //デフォルトの座標に戻っていたので何もしない
        if ( diffAbsX < Single.Epsilon && diffAbsY < Single.Epsilon ) return;

        //デフォルト座標に戻るのであれば、最後に一律で代入しているのでとりあえずBaseオブジェクトから位置を代入しておく
        Vector3 pos = Base.transform.localPosition;

        //Defaultの位置に戻す動きを行う
        Vector2 move = this.DragRange * Time.deltaTime / this.ReturnDuration;
        // The sign of each axis offset gives the direction, so the step always points toward the
        // default position. For example, with DragRange.y 50, ReturnDuration 0.25 and a 1/60 s
        // frame, the step is about 3.33.
        int signX = Math.Sign( Base.transform.localPosition.x - this.DefaultLocalPosition.x );
        int signY = Math.Sign( Base.transform.localPosition.y - this.DefaultLocalPosition.y );

        //移動方向が逆方向になった際に移動量を足すと初期値を大きく離れる
        //本来はここで場合分けしない方量に対して加算する
        pos.x = ( diffAbsX < Math.Abs( move.x ) ) ? this.DefaultLocalPosition.x : pos.x + move.x * -1 * signX;
        pos.y = ( diffAbsY < Math.Abs( move.y ) ) ? this.DefaultLocalPosition.y : pos.y + move.y * -1 * signY;

        Base.transform.localPosition = pos;
    }

    /// <summary>
    /// Finds the nearest BindingContext from this object upward and invokes DragReverseCommand with
    /// this object. It then calls OnRelease with the drag position.
    /// </summary>
    protected void _DragRevCommand( Vector2 pos )
    {
        GameObject _canvasObject = base.gameObject;
        BindingContext bindingContext = _canvasObject.GetComponentInParents<BindingContext>( );
        bindingContext.Invoke( this.DragReverseCommand, gameObject );

        this.OnRelease( pos );
    }
}
