/*
 * Defines weak actions that place or clear a user's building marker on the grid.
 * PlotMarkerWeakAction records a source building, a building definition, an integer grid position
 * and a rotation flag. When executed in a team multiplayer session, it registers a marker in the
 * user's name colour at half the alpha, sized by the rotated building shape.
 * RemoveMarkerWeakAction drops that user's marker. Both do nothing outside team multiplayer.
 */
using UnityEngine;
using President.Grid;
using President.Models.Defs;

namespace President.Models
{
	public class VisitorEvent
	{
	}

	public abstract class MarkerWeakAction : UserRelatedWeakAction
	{
		//## Constructor / Destructor section
		public MarkerWeakAction()
		{
		}

		public MarkerWeakAction(UserModel user)
			: base(user)
		{
		}
	}

	[SubClass(WeakActionType.PLOT_MARKER)]
	public class PlotMarkerWeakAction : MarkerWeakAction
	{
		//## Public serialized properties
		[SerializableField("sourceBuilding")]
		protected CollectionManager<BuildingModel>.Ref m_sourceBuilding;
		
		[SerializableField("buildingId")]
		protected Def<BuildingDef>.Ref m_building;
		[SerializableField("x")]
		protected int m_x;
		[SerializableField("y")]
		protected int m_y;
		[SerializableField("rot")]
		protected bool m_rot;

		//## Constructor / Destructor section
		public PlotMarkerWeakAction()
		{
		}

		public PlotMarkerWeakAction(UserModel user, BuildingModel source, BuildingDef building, Vector2 pos, bool rot)
			: base(user)
		{
			m_sourceBuilding = new CollectionManager<BuildingModel>.Ref(source);
			m_building = building.Reference;
			// The casts truncate toward zero, so a position of (3.7, -1.2) is stored as (3, -1).
			m_x        = (int)pos.x;
			m_y        = (int)pos.y;
			m_rot      = rot;
		}

		protected override void ExecuteImpl()
		{
			if (!Session.current.isTeamMulti)
				return;
			var color = user.nameColor.color;
			// Halves only the alpha channel, for example from 1.0 to 0.5, and leaves the hue
			// unchanged.
			color.a *= 0.5f;
			Vector2 pos = new Vector2(m_x, m_y);
			Vector2 shape = IBuildingModelExtensions.GetRotatedShape(m_building.Value, m_rot);

			BuildingModel modelSource = m_sourceBuilding.GetValue(Session.current.buildings);
			// If the source building is not found in the session's collection, the marker is
			// registered with a null source.
			Building buildingSource = (modelSource != null) ? GridFacade.Instance.Retrieve(modelSource) : null;

			GridFacade.Instance.markerController.RegisterMarker(user, pos, shape, color, buildingSource);
		}
	}

	[SubClass(WeakActionType.REMOVE_MARKER)]
	public class RemoveMarkerWeakAction : MarkerWeakAction
	{
		//## Constructor / Destructor section
		public RemoveMarkerWeakAction()
		{
		}
		
		public RemoveMarkerWeakAction(UserModel user)
			: base(user)
		{
		}

		protected override void ExecuteImpl()
		{
			if (!Session.current.isTeamMulti)
				return;
			GridFacade.Instance.markerController.UnregisterMarker(user);
		}
	}
}
