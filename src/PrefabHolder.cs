using UnityEngine;

namespace President
{
	/// <summary>
	/// Something shown on demand from a prefab (a balloon, a bar, a button). The untyped view
	/// lets a BalloonController keep holders of any kind.
	/// </summary>
	public abstract class PrefabHolder
	{
		/// <summary>
		/// Shows (making the instance on first need) or hides the instance.
		/// </summary>
		public abstract void SetActive(bool active);

		/// <summary>
		/// As SetActive, but does nothing once the instance has been destroyed with its parent
		/// or when there is nothing to show.
		/// </summary>
		public abstract void SafeSetActive(bool active);

		public abstract bool isActive { get; }
	}
}
