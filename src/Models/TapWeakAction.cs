/*
 * Replays a user's tap in team multiplayer. If a building was recorded, it starts that building's
 * tap effect. It then always spawns the "Effects/Tap" prefab at the tap's grid position, converted
 * to world space.
 */
using President.Grid;
using UnityEngine;

namespace President.Models
{
	[SubClass(WeakActionType.TAP)]
	public class TapWeakAction : UserRelatedWeakAction
	{
		//## Public serialized properties
		[SerializableField("x")]
		protected float m_x;

		[SerializableField("y")]
		protected float m_y;

		[SerializableField("building"), Optional]
		protected CollectionManager<BuildingModel>.Ref m_building;

		//## Constructor / Destructor section
		public TapWeakAction()
		{
		}

		public TapWeakAction(Vector2 gridPos, BuildingModel building, UserModel user)
			: base(user)
		{
			m_x = gridPos.x;
			m_y = gridPos.y;
			// The building is optional; it stays null when none is given, and ExecuteImpl then
			// skips the building effect.
			m_building = (building != null) ? new CollectionManager<BuildingModel>.Ref(building) : null;
		}

		//## Functions
		protected override void ExecuteImpl()
		{
			if(!Session.current.isTeamMulti) return;

			if(m_building != null)
			{
				var model = m_building.GetValue(Session.current.buildings);
				var building = GridFacade.Instance.Retrieve(model);
				building.StartTapEffect();
			}

			var obj = Object.Instantiate(Resources.Load("Effects/Tap", typeof(GameObject))) as GameObject;
			// The effect is placed 1000 units along Vector3.forward from the converted grid point.
			obj.transform.position = GridFacade.GridToWorld(new Vector3(m_x, m_y, 0)) + Vector3.forward * 1000;
		}
	}
}
