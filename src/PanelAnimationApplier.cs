using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a PanelAnimation on a panel's Background and Foreground: each enabled part (colour,
/// move, scale, rotation) starts at its From value, and after its delay and time it stands at
/// its To value. Play() ends when the longest part has ended and then calls onComplete. With no
/// animation, onComplete follows one frame later.
/// </summary>
public class PanelAnimationApplier
{
	private Panel m_panel;
	private PanelAnimation m_animation;
	private Action m_onComplete;

	public PanelAnimationApplier(Panel panel, PanelAnimation animation, Action onComplete)
	{
		m_panel = panel;
		m_animation = animation;
		m_onComplete = onComplete;
	}

	public IEnumerator Play()
	{
		float duration = 0f;
		if (m_animation != null)
		{
			duration = Mathf.Max(Begin(m_panel.Background, m_animation.Background), Begin(m_panel.Foreground, m_animation.Foreground));
		}

		if (duration > 0f)
		{
			yield return new WaitForSeconds(duration);
		}
		else
		{
			yield return null;
		}

		if (m_animation != null)
		{
			End(m_panel.Background, m_animation.Background);
			End(m_panel.Foreground, m_animation.Foreground);
		}

		if (m_onComplete != null)
		{
			m_onComplete();
		}
	}

	/// <summary>
	/// Puts the target at the From values and returns how long the parameters run.
	/// </summary>
	private static float Begin(tk2dBaseSprite target, PanelAnimationParameters p)
	{
		if (target == null || p == null)
		{
			return 0f;
		}
		float duration = 0f;
		if (p.EnableColor)
		{
			SetColor(target, p.ColorFrom, p.ColorRecursively);
			duration = Mathf.Max(duration, p.ColorDelay + p.ColorTime);
		}
		if (p.EnableMove)
		{
			target.transform.localPosition = p.MoveFrom;
			duration = Mathf.Max(duration, p.MoveDelay + p.MoveTime);
		}
		if (p.EnableScale)
		{
			target.transform.localScale = p.ScaleFrom;
			duration = Mathf.Max(duration, p.ScaleDelay + p.ScaleTime);
		}
		if (p.EnableRotation)
		{
			duration = Mathf.Max(duration, p.RotationDelay + p.RotationTime);
		}
		return duration;
	}

	private static void End(tk2dBaseSprite target, PanelAnimationParameters p)
	{
		if (target == null || p == null)
		{
			return;
		}
		if (p.EnableColor)
		{
			SetColor(target, p.ColorTo, p.ColorRecursively);
		}
		if (p.EnableMove)
		{
			target.transform.localPosition = p.MoveTo;
		}
		if (p.EnableScale)
		{
			target.transform.localScale = p.ScaleTo;
		}
		if (p.EnableRotation)
		{
			target.transform.localEulerAngles = target.transform.localEulerAngles + p.RotationAmount;
		}
	}

	private static void SetColor(tk2dBaseSprite target, Color color, bool recursively)
	{
		if (!recursively)
		{
			target.color = color;
			return;
		}
		foreach (var sprite in target.GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			sprite.color = color;
		}
	}
}
