/*
 * Forwards move, press and release input on the knob unchanged to the assigned VerticalSlider, so
 * dragging the knob drives the slider as if the slider itself were touched.
 */
using UnityEngine;

/// <summary>
/// VerticalSliderの用途に特化した調整を行うクラス
/// VerticalSlider.csのダミークラスから移動したもの
/// 調整箇所がそこまで需要がないのでほとんどデフォルトのまま
/// </summary>
public class SliderKnob : Control
{
    [SerializeField]
    VerticalSlider	m_verticalSlider;

    public override void OnMove( Vector2 beginPosition, Vector2 position )
    {
        this.m_verticalSlider.OnMove( beginPosition, position );
    }

    public override void OnPressed( Vector2 pos )
    {
        this.m_verticalSlider.OnPressed( pos );
    }

    public override void OnRelease( Vector2 pos )
    {
        this.m_verticalSlider.OnRelease( pos );
    }
}
