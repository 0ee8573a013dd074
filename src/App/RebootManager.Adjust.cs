using System;
using System.Collections;
using UnityEngine;

using President.Models.Defs;

namespace President.App
{
public partial class RebootManager
{
	/// <summary>
	/// Runs once on resume, a frame after it. A pause longer than maximumPauseDuration, or a clock
	/// set back by more than reversePauseDuration, reboots the game; otherwise the visibility
	/// locks taken at the pause are released.
	/// </summary>
	private IEnumerator Adjust()
	{
		yield return null;

		var constants = ConstantsDef.Instance;
		TimeSpan paused = TimeProvider.authorizedProvider.GetTime () - m_lastTime;
		if (paused > constants.maximumPauseDuration || -paused > constants.reversePauseDuration)
		{
			Reboot ();
		}
		else
		{
			m_locks.UnlockAll ();
		}
	}
}
}
