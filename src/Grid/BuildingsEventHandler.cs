using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// Base for grid components on the GridFacade's object that react to the events of the
	/// session's buildings; the GridFacade hands each event to all of them.
	/// </summary>
	public abstract class BuildingsEventHandler : MonoBehaviour
	{
		public abstract void HandleEvent(Buildings.Event evt);
	}
}
