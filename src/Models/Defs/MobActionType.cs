using UnityEngine;

namespace President.Models.Defs
{
	/// <summary>
	/// Implicit values: WALK is 0, RUN is 1 and STOP is 2.
	/// </summary>
	public enum MobActionType {
		WALK,
		RUN,
		STOP,
	}
}
