using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// A component of a building's view that the layout editor wakes (Activated) and then disables
	/// once it has moved buildings in and out of storage. No prefab of this version carries one.
	/// </summary>
	public class Facility : MonoBehaviour
	{
		public virtual void Activated() { }
	}
}
