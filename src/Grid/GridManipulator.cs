/*
 * Base for the grid interaction states that GridFacade manages. It offers shortcuts to the grid
 * camera, input, overlook controller and current user. Awake applies SetupInputMode, which
 * subclasses override to enable their own input; the default turns all five mode flags off. The
 * show and hide helpers set whether back buildings without roads are hidden.
 */
using UnityEngine;

namespace President.Grid
{
	[DestroyableState]
	public abstract class GridManipulator : State<GridFacade>
	{
		protected Logger logger { get { return _logger; } }
		protected GridCamera gridCamera { get { return SingletonBehaviour<GridCamera>.Instance; } }
		protected GridInput gridInput { get { return SingletonBehaviour<GridInput>.Instance; } }
		protected GridFacade facade { get { return manager; } }
		protected Models.UserModel currentUser { get { return facade.currentUser; } }
		protected OverlookController overlook { get { return SingletonBehaviour<OverlookController>.Instance; } }


		protected GridManipulator ()
		{
		}

		public static readonly Color semitransparentColor = new Color (1, 1, 1, 0.5f);
		public static readonly Color vLineSemiColor = new Color (1f, 1f, 1f, 0.25f);
		static Logger _logger = new Logger ("ingame.grid.manipulator");

		/// <summary>
		/// Subclasses use this level when adding and removing their GUIEventQueue filter, as
		/// BuildingBuyEffect does.
		/// </summary>
		protected static FilterLevel movingPermissionLevel = FilterLevel.LEVEL_1;
		protected virtual void SetupInputMode ()
		{
			gridInput.SetMode (false, false, false, false, false);
		}

		void Awake ()
		{
			SetupInputMode ();
		}

		protected void ShowAllBuildings()
		{
			SingletonBehaviour<BackBuildingViewManager>.Instance.hideWithoutRoad = false;
		}
		protected void HideAllBuildings ()
		{
			SingletonBehaviour<BackBuildingViewManager>.Instance.hideWithoutRoad = true;
		}
	}
}
