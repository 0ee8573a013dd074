/*
 * Serves as a water-cell node for ship pathfinding. Each instance holds one grid cell and converts
 * it to a world position. It offers the four orthogonal neighbours that the grid facade reports as
 * placeable in water, gives the heading of a move from another node into this one, and compares
 * nodes by cell.
 */
using System.Collections.Generic;
using UnityEngine;
namespace President.Grid
{
	public class WaterShipPath : IMobPath
	{
		private Vector3 m_g;

		public WaterShipPath()
			: base()
		{
		}

		public WaterShipPath(Vector2 pos)
		{
			// The Vector2 widens to Vector3 with z set to 0.
			m_g = pos;
		}

		protected bool IsRoad(Vector2 pos)
		{
			return SingletonBehaviour<GridFacade>.Instance.IsPlacableForAnimal(pos, inWater: true);
		}

		public void Initialize(Vector3 grid)
		{
			m_g = grid;
		}

		public Vector3 GetPosition()
		{
			return GridFacade.GridToWorld(m_g);
		}

		public float GetAngle(IMobPath pp)
		{
			WaterShipPath waterShipPath = pp as WaterShipPath;
			if (waterShipPath == null)
			{
				return 0f;
			}
			float dx = m_g.x - waterShipPath.m_g.x;
			float dy = m_g.y - waterShipPath.m_g.y;
			// x is tested before y, so a diagonal step such as dx=1, dy=1 returns 0, and an
			// identical cell falls through to 270.
			if (dx > 0f)
			{
				return 0f;
			}
			if (dy > 0f)
			{
				return 90f;
			}
			if (dx < 0f)
			{
				return 180f;
			}
			return 270f;
		}

		/// <summary>
		/// Neighbours come in the order up, down, right, left, and the lazy iterator re-tests each
		/// one on every enumeration.
		/// </summary>
		public IEnumerable<IMobPath> NearPath()
		{
			if (IsRoad((Vector2)(m_g + Vector3.up)))
			{
				yield return new WaterShipPath((Vector2)(m_g + Vector3.up));
			}
			if (IsRoad((Vector2)(m_g - Vector3.up)))
			{
				yield return new WaterShipPath((Vector2)(m_g - Vector3.up));
			}
			if (IsRoad((Vector2)(m_g + Vector3.right)))
			{
				yield return new WaterShipPath((Vector2)(m_g + Vector3.right));
			}
			if (IsRoad((Vector2)(m_g - Vector3.right)))
			{
				yield return new WaterShipPath((Vector2)(m_g - Vector3.right));
			}
		}

		public IEnumerable<IMobPath> GetAllPath(Vector3 grid)
		{
			// The grid argument is ignored, and this yields only a copy of this node.
			yield return new WaterShipPath((Vector2)m_g);
		}

		public void SetOffset(Vector3 offset)
		{
		}

		public bool Equals(IMobPath p)
		{
			WaterShipPath waterShipPath = p as WaterShipPath;
			if (waterShipPath == null)
			{
				return false;
			}
			return m_g == waterShipPath.m_g;
		}
	}
}
