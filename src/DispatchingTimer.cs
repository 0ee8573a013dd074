using System.Diagnostics;

namespace President
{
	/// <summary>
	/// The time one frame may spend stepping queued work: IsValid stays true while less than the
	/// duration (in seconds) has passed since the timer was made. The first minimumCount checks
	/// pass whatever the time, so at least that many steps run each frame.
	/// </summary>
	public class DispatchingTimer
	{
		private readonly Stopwatch m_stopwatch = Stopwatch.StartNew();
		private readonly float m_duration;
		private int m_minimumCount;

		public DispatchingTimer(float duration, int minimumCount = 0)
		{
			m_duration = duration;
			m_minimumCount = minimumCount;
		}

		public bool IsValid
		{
			get
			{
				if (m_minimumCount > 0)
				{
					--m_minimumCount;
					return true;
				}
				return GetElapsedTime() < m_duration;
			}
		}

		/// <summary>
		/// Seconds since the timer was made.
		/// </summary>
		public float GetElapsedTime()
		{
			return (float)m_stopwatch.Elapsed.TotalSeconds;
		}
	}
}
