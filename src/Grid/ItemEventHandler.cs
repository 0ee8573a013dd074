/*
 * Base for components that react to item model events. Subclasses implement HandleEvent and share
 * a logger, the GridFacade on the same GameObject, and the grid camera singleton.
 */
using UnityEngine;
using President;
using President.Models.Defs;

namespace President.Grid
{
	public abstract class ItemEventHandler : MonoBehaviour
	{
		protected static Logger logger = new Logger("ingame.grid");
		
		protected GridFacade facade {
			// Looked up with GetComponent on each access; it is null when no GridFacade sits on
			// this GameObject.
			get { return GetComponent<GridFacade>(); }
		}
		
		protected GridCamera gridCamera {
			get { return SingletonBehaviour<GridCamera>.Instance; }
		}
		
		public abstract void HandleEvent(President.Models.Items.Event evt);
	}
	
}
