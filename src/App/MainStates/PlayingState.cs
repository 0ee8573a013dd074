using UnityEngine;

namespace President.App.MainStates
{
	/// <summary>
	/// Main states that run while the player is in a city. SoftSleepDetector counts idle time
	/// only in these states. A playing state is ready for in-app notifications and tracked unless
	/// a subclass says otherwise.
	/// </summary>
	public class PlayingState : Base
	{
		public override bool isReadyForNotify { get { return true; } }

		public virtual bool trackable { get { return true; } }

		protected virtual void Update()
		{
		}
	}
}
