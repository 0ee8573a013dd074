/*
 * Represents a mob's path node as one grid cell: the position is held as a grid coordinate,
 * converted to world space on request, compared for equality and turned into a heading toward
 * another node.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace President.Grid
{
	public class BasePath : IMobPath
	{
		Vector3 m_g;
		public BasePath()
		{
		}

		public BasePath(Vector2 pos)
		{
			m_g = pos;
		}

		protected bool IsRoad(Vector2 pos)
		{
			return SingletonBehaviour<GridFacade>.Instance.IsPlacableForAnimal(pos, true);
		}

		public void Initialize(Vector3 grid)
		{
			m_g = grid;
		}

		public Vector3 GetPosition()
		{

			return GridFacade.GridToWorld(m_g);
		}

		public Vector2 GetGrid()
		{
			return m_g;
		}

		public float GetAngle(IMobPath pp)
		{
			// Only another BasePath has a comparable cell, so any other node type gives a heading
			// of 0.
			BasePath p = pp as BasePath;
			if (p == null)
			{
				return 0;
			}
			var dx = m_g.x - p.m_g.x;
			var dy = m_g.y - p.m_g.y;


			// Example: this cell (1,0) and the other at (0,0) give dx=1, dy=0, so Atan2 is 90
			// degrees and the result is 0.
			var f = Mathf.Atan2(dx, dy) * Mathf.Rad2Deg;

			return -f + 90;
		}


		/// <summary>
		/// Yields the four edge-adjacent cells (up, down, right, left) as WaterShipPath nodes,
		/// without checking whether they are passable.
		/// </summary>
		public IEnumerable<IMobPath> NearPath()
		{
			yield return new WaterShipPath((Vector2)(m_g + Vector3.up));
			yield return new WaterShipPath((Vector2)(m_g - Vector3.up));
			yield return new WaterShipPath((Vector2)(m_g + Vector3.right));
			yield return new WaterShipPath((Vector2)(m_g - Vector3.right));
		}

		public IEnumerable<IMobPath> GetAllPath(Vector3 grid)
		{
			yield return new WaterShipPath((Vector2)m_g);
		}

		public void SetOffset(Vector3 offset)
		{
		}

		public bool Equals(IMobPath p)
		{
			BasePath bp = p as BasePath;
			if (bp == null)
			{
				return false;
			}
			return m_g == bp.m_g;
		}
	}
}
