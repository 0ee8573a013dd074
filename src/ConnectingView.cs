using President;
using UnityEngine;

/// <summary>
/// The "connecting" indicator. It is shown while anyone holds it (Acquire/Release count) and
/// the alpha given by Apply is above zero; the fade screen sets the alpha to 0 while it shows
/// its own loading indicator.
/// </summary>
public class ConnectingView : SingletonBehaviour<ConnectingView>
{
	[SerializeField]
	private GameObject m_indicator;

	private int m_count;
	private float m_alpha = 1f;

	public bool isVisible { get { return m_count > 0 && m_alpha > 0f; } }

	public void Acquire()
	{
		m_count++;
		UpdateView();
	}

	/// <summary>
	/// Extra Release calls are ignored.
	/// </summary>
	public void Release()
	{
		if (m_count > 0)
		{
			m_count--;
		}
		UpdateView();
	}

	public void Apply(float alpha)
	{
		m_alpha = Mathf.Clamp01(alpha);
		UpdateView();
	}

	private void UpdateView()
	{
		if (m_indicator != null)
		{
			m_indicator.SetActive(isVisible);
		}
	}
}
