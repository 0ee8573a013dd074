using UnityEngine;

/// <summary>
/// A button that switches between on and off with each click (while canToggle). ButtonOn and
/// ButtonOff are the objects shown in each state; OnAnimation/OffAnimation play on Base (the
/// button itself when not set) when the state changes. The click is handed on as by Button,
/// after the state has changed.
/// </summary>
public class ButtonToggle : Button
{
	public GameObject ButtonOn;
	public GameObject ButtonOff;
	public UIAnimationParameter OnAnimation;
	public UIAnimationParameter OffAnimation;
	public GameObject Base;

	/// <summary>
	/// Whether a click switches the state; when false the click is still handed on.
	/// </summary>
	public bool canToggle = true;

	[SerializeField]
	private bool m_toggle;

	public bool Toggle
	{
		get { return m_toggle; }
		set
		{
			m_toggle = value;
			StateChange();
		}
	}

	protected virtual void Start()
	{
		StateChange();
	}

	public override void OnClick(GameObject sender)
	{
		if (canToggle)
		{
			m_toggle = !m_toggle;
			StateChange(sender);
		}
		base.OnClick(sender);
	}

	protected virtual void StateChange(GameObject sender = null)
	{
		if (ButtonOn != null) ButtonOn.SetActive(m_toggle);
		if (ButtonOff != null) ButtonOff.SetActive(!m_toggle);
		var target = Base != null ? Base : gameObject;
		if (OnAnimation != null && m_toggle) OnAnimation.Play(target);
		if (OffAnimation != null && !m_toggle) OffAnimation.Play(target);
	}
}
