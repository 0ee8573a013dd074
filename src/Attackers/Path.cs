/*
 * Turns an ordered list of 2D points into a polyline that can be sampled by distance travelled.
 * The constructor stores the running length up to each point. Lookups find the segment that holds
 * a distance and interpolate within it.
 */
using UnityEngine;
using President.Models;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace President.Attackers
{
	public class Path
	{
		public List<Vector2> points { get; private set; }
		/// <summary>
		/// Running distance from the first point to each point. Index 0 stays 0, so the last entry
		/// is the total length.
		/// </summary>
		private float[] m_distances;

		public Path(IEnumerable<Vector2> list)
		{
			points = list.ToList();
			m_distances = new float[points.Count];
			var p = 0f;
			for(int i = 1; i < points.Count; i++)
			{
				p += Vector2.Distance(points[i], points[i - 1]);
				m_distances[i] = p;
			}
		}
		public float length { get { return m_distances.Last(); } }
		public Vector2 GetByDistance(float distance)
		{
			if(points.Count <= 1)
				return points.Last();
			if(distance >= m_distances.Last())
				return points.Last();
			if(distance <= 0)
				return points.First();

			for(int i = 1; i < points.Count; i++)
			{
				// The first running length above the distance marks the segment. For example, with
				// lengths [0, 3, 7] and distance 5, this picks points 1→2 at fraction (5-3)/4 =
				// 0.5.
				if(distance < m_distances[i])
				{
					var length = Mathf.Abs(m_distances[i] - m_distances[i - 1]);
					var current = Mathf.Abs(distance - m_distances[i - 1]);
					return Vector2.Lerp(points[i - 1], points[i], current / length);
				}
			}
			throw new InvalidOperationException();
		}

		public Vector2 GetByRate(float rate)
		{
			return GetByDistance(m_distances.Last() * rate);
		}
		public Vector2 GetDiffByDistance(float distance, float width)
		{
			return GetByDistance(distance + width/2) - GetByDistance(distance - width/2);
		}
	}
}
