using President;
using UnityEngine;

/// <summary>
/// Marks one element of the GameUI (a button, a window, a counter) with the behaviour it stands
/// for. GameUI shows and hides all elements of one behaviour together through one
/// VisibilityController.
/// </summary>
public class GameUIElement : MonoBehaviour
{
	/// <summary>
	/// The GameUI elements. The values are what master data (OpenUITriggerDef) stores, 0 to 45.
	/// </summary>
	public enum Behaviour
	{
		COIN = 0,
		GOLD = 1,
		BCOIN = 2,
		PEOPLE = 3,
		STORAGE = 4,
		EXTEND = 5,
		AREA_INFO = 6,
		THANK_YOU = 7,
		BUYOUT_WINDOW = 8,
		ACTIVESKILL_WINDOW = 9,
		CHAT_WINDOW = 10,
		MODE_MOVE = 11,
		MODE_EDIT = 12,
		PVP_LOG = 13,
		PVP_INFO = 14,
		PVP_TIME = 15,
		BTN_BUILD = 16,
		BTN_MISSION = 17,
		BTN_CONFIG = 18,
		BTN_CAMERA = 19,
		BTN_PRESENT = 20,
		BTN_PICTURE = 21,
		BTN_ITEM = 22,
		BTN_RANKING = 23,
		BTN_MAP = 24,
		BTN_EDIT = 25,
		BTN_SLIDE = 26,
		BTN_HOME = 27,
		BTN_BUYOUT_VIEW = 28,
		BTN_AREA_SELECT = 29,
		BTN_PVP = 30,
		BTN_VIEW = 31,
		BTN_VIEW_PVP = 32,
		BTN_HELP_PVP = 33,
		BTN_RESULT_BACK = 34,
	}

	/// <summary>
	/// Held for a moment after a panel closes; GameUI elements do not change visibility while it
	/// is held, so they do not pop in under a closing panel.
	/// </summary>
	public static readonly Locker AnimatingLock = new Locker().SetLabel("GameUIElement.AnimatingLock");

	public Behaviour behaviour;

	/// <summary>
	/// Shows or hides this element: with a UIObject on it, through its open and close animation.
	/// </summary>
	public void Process(bool show)
	{
		var uiObject = GetComponent<UIObject>();
		if (uiObject == null)
		{
			gameObject.SetActive(show);
			return;
		}
		if (show)
		{
			gameObject.SetActive(true);
			uiObject.Open();
		}
		else
		{
			uiObject.Close();
		}
	}
}
