using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace President
{
	/// <summary>
	/// Game time. The single instance (Instance, also authorizedProvider) is the clock set from
	/// the server's time: after SetAuthorizedTime it runs on from that time at timeScale, and it
	/// is valid from then on. Until then it runs from the device's UTC time and is not valid.
	/// defaultProvider is the provider that `time` reads: the last one pushed with
	/// SetDefaultProvider and not yet removed with UnsetDefaultProvider, else the authorized one.
	/// </summary>
	public class TimeProvider : ITimeProvider
	{
		static readonly TimeProvider s_instance = new TimeProvider();
		static readonly List<ITimeProvider> s_defaultProviders = new List<ITimeProvider>();

		public static TimeProvider Instance
		{
			get { return s_instance; }
		}

		public static ITimeProvider authorizedProvider
		{
			get { return s_instance; }
		}

		public static ITimeProvider defaultProvider
		{
			get
			{
				lock (s_defaultProviders)
				{
					return s_defaultProviders.Count > 0 ? s_defaultProviders[s_defaultProviders.Count - 1] : s_instance;
				}
			}
		}

		public static DateTime time
		{
			get { return defaultProvider.GetTime(); }
		}

		public static void SetDefaultProvider(ITimeProvider provider)
		{
			lock (s_defaultProviders)
			{
				s_defaultProviders.Add(provider);
			}
		}

		/// <summary>
		/// Removes the provider pushed last; with none pushed it does nothing.
		/// </summary>
		public static void UnsetDefaultProvider()
		{
			lock (s_defaultProviders)
			{
				if (s_defaultProviders.Count > 0)
				{
					s_defaultProviders.RemoveAt(s_defaultProviders.Count - 1);
				}
			}
		}

		readonly Stopwatch m_stopwatch = Stopwatch.StartNew();
		readonly object m_lock = new object();
		DateTime m_baseTime = DateTime.UtcNow;
		double m_baseSeconds;
		float m_timeScale = 1f;
		bool m_isValid;

		TimeProvider()
		{
		}

		public bool isValid
		{
			get { return m_isValid; }
		}

		/// <summary>
		/// How fast game time runs against real time; a change takes effect from now on.
		/// </summary>
		public float timeScale
		{
			get { return m_timeScale; }
			set
			{
				lock (m_lock)
				{
					Rebase(GetTime());
					m_timeScale = value;
				}
			}
		}

		/// <summary>
		/// Game seconds of the last frame.
		/// </summary>
		public float m_delta
		{
			get { return UnityEngine.Time.deltaTime * m_timeScale; }
		}

		public DateTime GetTime()
		{
			lock (m_lock)
			{
				var elapsed = FrameSeconds() - m_baseSeconds;
				return m_baseTime.AddSeconds(elapsed * m_timeScale);
			}
		}

		/// <summary>
		/// Takes the server's time when none was taken yet or when it is ahead of this clock, so
		/// game time never runs backwards.
		/// </summary>
		public void SetAuthorizedTime(DateTime time)
		{
			lock (m_lock)
			{
				if (!m_isValid || time > GetTime())
				{
					ForceSetAuthorizedTime(time);
				}
			}
		}

		public void ForceSetAuthorizedTime(DateTime time)
		{
			lock (m_lock)
			{
				Rebase(time);
				m_isValid = true;
			}
		}

		void Rebase(DateTime time)
		{
			m_baseTime = time;
			m_baseSeconds = FrameSeconds();
		}

		int m_frame;
		double m_frameSeconds;

		/// <summary>
		/// The stopwatch as the frame began, as Unity's time stands through a frame: a calculator
		/// takes the time twice in one tick and matches the two (AttackerChangePathCalculator).
		/// Read live before the first frame, and again when a frame has lasted over a second.
		/// </summary>
		double FrameSeconds()
		{
			var now = m_stopwatch.Elapsed.TotalSeconds;
			var frame = UnityEngine.Time.frameCount;
			if (frame == 0 || frame != m_frame || now - m_frameSeconds > 1)
			{
				m_frame = frame;
				m_frameSeconds = now;
			}
			return m_frameSeconds;
		}
	}
}
