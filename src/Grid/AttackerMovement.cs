/*
 * Moves an attacker along a grid path by distance. SetPosition takes the distance travelled and
 * returns the world position, which is the path point converted to world plus a fixed offset. It
 * also returns a heading angle taken from the path's direction around that point, and isFinished
 * turns true once the distance reaches the path length.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models;
using President.Models.Defs;
using President.Attackers;

namespace President.Grid
{
	/// <summary>
	/// 進行方向への移動を管理
	/// </summary>
	public class AttackerMovement
	{
		private readonly BuildingModel m_targetBuilding;
		private Vector3 m_offset;
		private readonly float m_lastOffset;
		private float m_current;
		private float m_length;
		private int m_currentPathNum;

		/// <summary>
		/// 移動したいパスを徹底する
		/// </summary>
		private Path m_path;

		public AttackerMovement(Vector3 offset, bool isHuman, List<Vector2> path)
		{
			m_offset = offset;
			m_lastOffset = isHuman ? 0.3f : 0;
			m_currentPathNum = 0;
			m_path = new Path(path);
			m_length = m_path.length;
		}

		private Vector3 gridPosition
		{
			get
			{
				return m_path.GetByDistance(m_current);
			}
		}

		public bool isFinished
		{
			get { return m_current >= m_length; }
		}

		public void SetPosition(float value, out Vector3 position, out float angle)
		{
			m_current = value;
			position = GridFacade.GridToWorld(gridPosition) + m_offset;

			// Direction runs from 0.25 behind to 0.25 ahead. Atan2 gives degrees counter-clockwise
			// from +x, so a path heading along +y yields 90.
			var diff = m_path.GetDiffByDistance(m_current, 0.5f);
			angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		}

		public Vector3 GetCurrentGrid()
		{
			return gridPosition;
		}
	}
}
