/*
 * Watches application pause. When the app pauses with a valid authorized time provider, it records
 * that time and hides the game UI through a visibility lock. On resume it restarts the Adjust
 * coroutine, and Reboot restarts the app.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using President.Grid;
using President.Models;

namespace President.App
{
public partial class RebootManager : MonoBehaviour
{
	private bool m_waitingForResume;
	private DateTime m_lastTime;
	private List<LockerController> m_locks = new List<LockerController>();

	private void OnApplicationPause(bool paused)
	{
		Debug.Log ("pause: " + paused);
		if (TimeProvider.authorizedProvider.isValid && paused)
		{
			// ポーズ中に進行した時間をキャッシュしておく
			m_waitingForResume = true;
			m_lastTime = TimeProvider.authorizedProvider.GetTime ();

			// Locks from an earlier pause are released first, so repeated pauses hold only one
			// lock.
			m_locks.UnlockAll ();
			m_locks.Lock (GameUI.Instance.visibilityLocker);
		}
		else if (!paused && m_waitingForResume)
		{
			m_waitingForResume = false;
			// Any Adjust run left from an earlier resume is stopped before a new one starts.
			StopAllCoroutines ();
			StartCoroutine (Adjust());
		}
	}
	
	private void Reboot()
	{
		Main.RebootImmediate ();
	}
}
}
