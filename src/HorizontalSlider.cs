using System;
using UnityEngine;
using President.Views;

/// <summary>
/// A slider: a knob dragged along a horizontal track from MinX to MaxX (local x in the knob's
/// parent). Its value goes from 0 to the max value in proportion. Pressing raises
/// OnPressButton, dragging raises OnSlide with the new value, releasing raises
/// OnReleaseButton. SetValue/SetMaxValue move the knob without raising OnSlide.
/// </summary>
public class HorizontalSlider : Control
{
	public Transform Knob;
	public float MinX = -100f;
	public float MaxX = 100f;

	private float m_value;
	private float m_maxValue = 1f;

	public event Action<float> OnSlide = _ => { };
	public event Action OnPressButton = () => { };
	public event Action OnReleaseButton = () => { };

	public float value { get { return m_value; } }

	public float maxValue { get { return m_maxValue; } }

	void Awake()
	{
		if (Knob == null)
		{
			Knob = transform;
		}
	}

	public void SetValue(float value)
	{
		m_value = Mathf.Clamp(value, 0f, m_maxValue);
		UpdateKnob();
	}

	public void SetMaxValue(float maxValue)
	{
		m_maxValue = Mathf.Max(0f, maxValue);
		m_value = Mathf.Clamp(m_value, 0f, m_maxValue);
		UpdateKnob();
	}

	public override void OnPressed(Vector2 position)
	{
		if (!IsEnable())
		{
			return;
		}
		OnPressButton();
	}

	public override void OnMove(Vector2 beginPosition, Vector2 position)
	{
		if (!IsEnable() || Knob == null || Knob.parent == null)
		{
			return;
		}
		var uiCamera = UICamera.Instance != null ? UICamera.Instance.mainCamera : null;
		if (uiCamera == null)
		{
			return;
		}
		Vector3 world = uiCamera.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
		float x = Knob.parent.InverseTransformPoint(world).x;
		float rate = MaxX > MinX ? Mathf.Clamp01((x - MinX) / (MaxX - MinX)) : 0f;
		float newValue = rate * m_maxValue;
		if (newValue != m_value)
		{
			m_value = newValue;
			UpdateKnob();
			OnSlide(m_value);
		}
	}

	public override void OnRelease(Vector2 position)
	{
		OnReleaseButton();
	}

	private void UpdateKnob()
	{
		if (Knob == null)
		{
			return;
		}
		float rate = m_maxValue > 0f ? m_value / m_maxValue : 0f;
		var p = Knob.localPosition;
		p.x = Mathf.Lerp(MinX, MaxX, rate);
		Knob.localPosition = p;
	}
}
