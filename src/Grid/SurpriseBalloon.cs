using UnityEngine;
using President.Models;
using System;

namespace President.Grid
{
	/// <summary>
	/// Balloon surprise. Everything it does (taps, rewards, the treasure box, expiry) is the
	/// common surprise behaviour of SurpriseBase; only its prefab differs from the gold mine's.
	/// </summary>
	public class SurpriseBalloon : SurpriseBase
	{
		public static void Create(SurpriseModel surprise, Action<SurpriseBase> onComplete)
		{
			SurpriseBalloon surpriseBalloon = UnityUtils.Instantiate<SurpriseBalloon>(Resources.Load("Etc/SurpriseBalloon"));
			surpriseBalloon.transform.parent = GridFacade.Instance.transform;
			// As with the gold mine, Setup runs before onComplete and before Start.
			surpriseBalloon.Setup(surprise);
			onComplete(surpriseBalloon);
		}
	}
}
