using UnityEngine;

/// <summary>
/// The GameUI's menu button: a tap opens or closes the menu (Menu, the object holding the menu's
/// buttons); opened tells and sets whether it is open.
/// </summary>
public class MenuControl : Control
{
	public GameObject Menu;

	private bool m_opened;

	public bool opened
	{
		get { return m_opened; }
		set
		{
			m_opened = value;
			if (Menu != null)
			{
				Menu.SetActive(value);
			}
		}
	}

	public override void OnRelease(Vector2 position)
	{
		if (!IsEnable())
		{
			return;
		}
		opened = !opened;
	}
}
