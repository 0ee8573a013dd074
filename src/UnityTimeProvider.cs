using System;
using UnityEngine;

namespace President
{
	/// <summary>
	/// Clock driven by Unity's game time (Time.time): it starts at the given time and runs on
	/// with the frames, except while paused. It is always valid; authorised times go to the
	/// parent, as with ManualTimeProvider.
	/// </summary>
	public class UnityTimeProvider : ITimeProvider
	{
		DateTime m_start;
		ITimeProvider m_parent;
		float m_startedAt;
		float m_pausedSeconds;
		float m_pausedAt;
		bool m_paused;

		public UnityTimeProvider(DateTime start, ITimeProvider parent)
		{
			m_start = start;
			m_parent = parent;
			m_startedAt = Time.time;
		}

		public bool isValid { get { return true; } }

		public DateTime GetTime()
		{
			var now = m_paused ? m_pausedAt : Time.time;
			return m_start.AddSeconds(now - m_startedAt - m_pausedSeconds);
		}

		public void Pause()
		{
			if (!m_paused)
			{
				m_paused = true;
				m_pausedAt = Time.time;
			}
		}

		public void Resume()
		{
			if (m_paused)
			{
				m_paused = false;
				m_pausedSeconds += Time.time - m_pausedAt;
			}
		}

		public void ForceSetAuthorizedTime(DateTime time)
		{
			SetAuthorizedTime(time);
		}

		public void SetAuthorizedTime(DateTime time)
		{
			if (m_parent != null)
			{
				m_parent.SetAuthorizedTime(time);
			}
		}
	}
}
