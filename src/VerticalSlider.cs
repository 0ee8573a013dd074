/*
 * Vertical slider whose knob moves between local y 0 and height; its value is knob y divided by
 * height, in 0 to 1. A drag moves the knob only after the finger has travelled m_threshold
 * vertically, and a release before that counts as a tap. While pressed, it sets the parent panel's
 * hold range and hold frame to Int32.MaxValue, then restores the values saved in Awake on release.
 * Listeners get OnSlide with the new value, plus press, release and tap events.
 */
using UnityEngine;
using System;

public class VerticalSlider : Control
{
    [SerializeField]
    float m_height = 100;

    [SerializeField]
    Transform m_knob;

    [SerializeField]
    float m_threshold = 1f;

    [SerializeField]
    ButtonStyle m_knobStyle;

    public float height { get { return this.m_height; } }

    public Transform knob { get { return this.m_knob; } }
    /// <summary>
    /// The events start with empty handlers, so raising them needs no null check.
    /// </summary>
    public event Action< float > OnSlide = ( v ) => { };
    public event Action OnPressButton = ( ) => { };
    public event Action OnReleaseButton = ( ) => { };
    public event Action OnTap = ( ) => { };

    PanelBase m_panel;
    int originalHoldRangeSqr;
    int originalHoldFrame;

    void Awake( )
    {
        // The knob starts at value 0.
        this.m_knob.SetLocalY( 0 );

        this.m_panel = this.GetComponentInParent<PanelBase>( );

        if ( this.m_panel )
        {
            this.originalHoldRangeSqr = this.m_panel.HoldRangeSqr;
            this.originalHoldFrame = this.m_panel.HoldFrame;
        }
    }

    /// <summary>
    /// 現在の値を取得する
    /// </summary>
    public float GetValue( )
    {
        // Reads the raw position without clamping.
        return this.m_knob.localPosition.y / this.m_height;
    }

    /// <summary>
    /// ノブを直接移動するために使う
    /// </summary>
    public void SetValue( float value )
    {
        // For example, SetValue(1.5) puts the knob at height. No OnSlide is raised.
        value = Mathf.Clamp01( value );

        Vector3 pos = this.m_knob.localPosition;
        pos.y = value * this.m_height;
        this.m_knob.localPosition = pos;
    }

    bool m_overThreshold;

    public override void OnMove( Vector2 beginPosition, Vector2 position )
    {
        if ( !this.m_overThreshold )
        {
            if ( Mathf.Abs( position.y - beginPosition.y ) >= this.m_threshold )
                this.m_overThreshold = true;
            else
                return;
        }

        Camera camera = DisplayManager.Instance.UICamera;
        Vector3 worldPosition = camera.ScreenToWorldPoint( position );

        // This is the offset from the slider origin in world units, divided by world scale to give
        // local units. For example, 50 world units above the origin with lossyScale.y 0.5 gives
        // 100, which is then clamped to 0..height.
        float y = worldPosition.y - base.transform.position.y;
        y /= base.transform.lossyScale.y;
        y = Mathf.Clamp( y, 0, this.m_height );

        this.m_knob.SetLocalY( y );
        this.OnSlide( y / this.m_height );
    }

    public override void OnPressed( Vector2 pos )
    {
        // The threshold is checked again on every press.
        this.m_overThreshold = false;

        if ( this.m_panel )
        {
            this.m_panel.HoldRangeSqr = Int32.MaxValue;
            this.m_panel.HoldFrame = Int32.MaxValue;
        }

        if ( this.m_knobStyle != null )
        {
            this.m_knobStyle.SetButtonState( this.m_knob.gameObject, true, true );
        }

        this.OnPressButton( );
    }

    public override void OnRelease( Vector2 pos )
    {
        if ( this.m_panel )
        {
            this.m_panel.HoldRangeSqr = this.originalHoldRangeSqr;
            this.m_panel.HoldFrame = this.originalHoldFrame;
        }

        if ( this.m_knobStyle != null )
        {
            this.m_knobStyle.SetButtonState( this.m_knob.gameObject, true, false );
        }

        // A press that never passed the threshold is reported as a tap before the release event.
        if ( !this.m_overThreshold )
        {
            this.OnTap( );
        }

        this.OnReleaseButton( );
    }
}
