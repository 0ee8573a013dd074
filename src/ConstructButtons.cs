using UnityEngine;

/// <summary>
/// The buttons shown while placing a building: confirm (Attept), cancel, and, as the mode
/// allows, rotate, store, stop building and complete now. ctrl hides the rotate and store
/// buttons (roads are placed without them). tempHide/restore hide the row while the GameUI is
/// hidden and bring back what was shown.
/// </summary>
public class ConstructButtons : MonoBehaviour
{
	public Button Attept;
	public Button Cancel;
	public Button Rotation;
	public Button Storage;
	public Button Stop;
	public Button CompleteNow;

	private bool m_shown;
	private bool m_tempHidden;

	public bool isShown { get { return m_shown; } }

	/// <summary>
	/// order: how far in front the row is drawn.
	/// </summary>
	public void Show(bool rotation = true, bool storage = true, bool stop = true, bool completeNow = true, int order = 0, bool ctrl = true)
	{
		m_shown = true;
		SetActive(Attept, true);
		SetActive(Cancel, true);
		SetActive(Rotation, rotation && ctrl);
		SetActive(Storage, storage && ctrl);
		SetActive(Stop, stop);
		SetActive(CompleteNow, completeNow);
		if (!m_tempHidden)
		{
			gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		m_shown = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the buttons again as they are (after the state they stand for changed).
	/// </summary>
	public void Refresh()
	{
		if (m_shown && !m_tempHidden)
		{
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Brings the row into view.
	/// </summary>
	public void FrameIn()
	{
		Refresh();
	}

	/// <summary>
	/// Brings the row into view on the next frame.
	/// </summary>
	public void RequestFrameIn()
	{
		StartCoroutine(FrameInNextFrame());
	}

	private System.Collections.IEnumerator FrameInNextFrame()
	{
		yield return null;
		FrameIn();
	}

	public void tempHide()
	{
		m_tempHidden = true;
		gameObject.SetActive(false);
	}

	public void restore()
	{
		m_tempHidden = false;
		if (m_shown)
		{
			gameObject.SetActive(true);
		}
	}

	private static void SetActive(Button button, bool active)
	{
		if (button != null)
		{
			button.gameObject.SetActive(active);
		}
	}
}
