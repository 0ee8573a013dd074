using UnityEngine;

/// <summary>
/// A touchable part of a panel. PanelBase finds it on the collider it hit nearest and calls
/// OnPressed at touch down, OnMove while the touch moves and OnRelease at touch up (or when the
/// touch is held too long or drifts too far), the presses and releases only while IsEnable.
/// Positions are screen pixels; beginPosition is the touch-down point.
/// </summary>
public class Control : MonoBehaviour
{
	private bool m_enable = true;

	public virtual void OnPressed(Vector2 position)
	{
	}

	public virtual void OnMove(Vector2 beginPosition, Vector2 position)
	{
	}

	public virtual void OnRelease(Vector2 position)
	{
	}

	public virtual void SetEnable(bool value)
	{
		m_enable = value;
	}

	public virtual bool IsEnable()
	{
		return m_enable;
	}
}
