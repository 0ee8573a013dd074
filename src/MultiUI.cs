/*
 * Hosts the multiplayer overlay. Initialize binds the PvP rank list to the current session and the
 * log window to a fresh view model from the log manager. OnDestroy cleans up the rank list and
 * destroys both camera-anchor objects.
 */
using UnityEngine;
using President.Networking;
using President.Models;


public class MultiUI :  MonoBehaviour
{
	[SerializeField]
	private tk2dCameraAnchor anchorLeftTop;

	[SerializeField]
	private tk2dCameraAnchor anchorTop;

	[SerializeField]
	PvPRankListView    pvpRankList;

	[SerializeField]
    MultiPlayLogWindow logWindow;

	public MultiPlayLogWindow LogWindow {
		get { return logWindow; }
	}

	public PvPRankListView PvPRankList {
		get { return pvpRankList; }
	}

	public void Initialize()
	{
		pvpRankList.Initialize(Session.current);
		logWindow.Initialize(MultiPlayLogManager.Instance.CreateViewModel());
	}

	void OnDestroy()
	{
		// Unity's bool conversion also skips a rank list whose object is already destroyed.
		if( pvpRankList ) {
			pvpRankList.Cleanup();
		}
		if (anchorLeftTop != null) {
			// The whole anchor GameObject is destroyed, children included.
			Destroy (anchorLeftTop.gameObject);
			anchorLeftTop = null;
		}
		if (anchorTop != null) {
			Destroy (anchorTop.gameObject);
			anchorTop = null;
		}
	}
}
