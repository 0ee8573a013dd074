/*
 * Reports loading progress from elapsed time alone, rising linearly from 0 to 1 over five seconds
 * after construction.
 */
using UnityEngine;

namespace President.Grid
{
	public class GridLoadingContext : IProgressable
	{
		public GridLoadingContext ()
		{
			m_startedAt = Time.time;
		}
		float IProgressable.value {
			get {
				return Mathf.Clamp01 ((Time.time - m_startedAt) / 5.0f);
			}
		}
		float m_startedAt;
	}
}
