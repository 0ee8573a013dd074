using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The view mode that fades out the buildings standing in front of a point, so that the
	/// buildings behind them can be seen. The visible buildings' BackBuildingViewControllers
	/// register here; turning the mode (isActive) or the road-only display (hideWithoutRoad) on or
	/// off applies the change to all of them. The point is the grid cell at the camera centre when
	/// the mode is turned on.
	/// </summary>
	public class BackBuildingViewManager : SingletonBehaviour<BackBuildingViewManager>
	{
		private HashSet<BackBuildingViewController> m_controllers = new HashSet<BackBuildingViewController>();
		private bool m_isActive;
		private bool m_hideWithoutRoad;

		public Vector2 centerGridPos { get; private set; }

		public bool isActive
		{
			get { return m_isActive; }
			set
			{
				if (value && SingletonBehaviour<GridCamera>.Instance != null)
				{
					centerGridPos = SingletonBehaviour<GridCamera>.Instance.centerPos;
				}
				if (m_isActive != value)
				{
					m_isActive = value;
					ApplyAll();
				}
			}
		}

		public bool hideWithoutRoad
		{
			get { return m_hideWithoutRoad; }
			set
			{
				if (m_hideWithoutRoad != value)
				{
					m_hideWithoutRoad = value;
					ApplyAll();
				}
			}
		}

		public void Manage(BackBuildingViewController controller)
		{
			if (m_controllers.Add(controller))
			{
				controller.Apply();
			}
		}

		public void Unmanage(BackBuildingViewController controller)
		{
			m_controllers.Remove(controller);
		}

		public void ApplyAll()
		{
			m_controllers.RemoveWhere(c => c == null);
			foreach (var controller in m_controllers.ToList())
			{
				controller.Apply();
			}
		}
	}
}
