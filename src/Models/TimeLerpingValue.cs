/*
 * Models a float that moves linearly from a start value toward a target at a fixed speed per
 * second, measured from a last-updated time. CalculateValue derives the current value from the
 * elapsed seconds and clamps it at the target, and GetFloat and GetInt read it through the default
 * time provider. Set and Initialize define the motion, while GetUpTo, GetDownTo and GetFitAt
 * predict when a value is reached. Until a time is recorded, or while the provider is invalid, the
 * value stays at the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Packet = System.Collections.Generic.Dictionary<string, object>;

namespace  President.Models
{
	public class TimeLerpingValue
	{
		public float incrementPerSec {get{ return m_speed * direction; }}
		/// <summary>
		/// Differences under 0.001 count as zero; for example, a target of 10 and a current value
		/// of 9.9995 give a direction of 0.
		/// </summary>
		public float direction { get {
			var diff = m_target - GetFloat();
			if(Mathf.Abs(diff) < 0.001f)
			{
				diff = 0;
			}
			return Math.Sign(diff);
		}}

		/// <summary>
		/// Returns MaxValue for a NaN target, downward motion, zero speed, or a motion whose target
		/// is below the requested value. For example, current 4, motion target 20, speed 2 and
		/// request 10 give now plus 3 seconds.
		/// </summary>
		public DateTime GetUpTo(float target)
		{
			if (float.IsNaN(target) || incrementPerSec < 0 || m_speed == 0)
			{
				return DateTime.MaxValue;
			}

			float current = GetFloat();
			if (m_target < target)
			{
				return DateTime.MaxValue;
			}

			return TimeProvider.time.AddSeconds( (double)((target - current) / m_speed) );
		}

		/// <summary>
		/// The mirror of GetUpTo. For example, current 10, motion target 0, speed 2 and request 4
		/// give now plus 3 seconds.
		/// </summary>
		public DateTime GetDownTo(float target)
		{
			if (float.IsNaN(target) || incrementPerSec > 0 || m_speed == 0)
			{
				return DateTime.MaxValue;
			}

			float current = GetFloat();
			if (m_target > target)
			{
				return DateTime.MaxValue;
			}

			return TimeProvider.time.AddSeconds( (double)((current - target) / m_speed) );
		}

		public bool isFitted { get {
				// Using float.Epsilon works because CalculateValue returns the target itself once
				// clamped, so the value matches it exactly when reached.
				return Mathf.Abs(GetFloat() - m_target) < float.Epsilon;
			} }
		/// <summary>
		/// Measures the full start-to-target distance from lastUpdatedAt, so the result does not
		/// depend on now. For example, start 0, target 10 and speed 2 give lastUpdatedAt plus 5
		/// seconds. Now only decides whether any movement time has passed; if none has, or the
		/// speed is zero, it returns DateTimeUtil.Never.
		/// </summary>
		public DateTime GetFitAt()
		{
			var Now = TimeProvider.time;
			double SecFrom = (Now - m_lastUpdatedAt).TotalMilliseconds / 1000d;
			float TargetDistance = Mathf.Abs(m_target - m_start);
			double MovedDistance = Math.Abs(SecFrom * m_speed);

			if(MovedDistance > double.Epsilon)
			{
				return m_lastUpdatedAt.AddSeconds((double)TargetDistance / Math.Abs(m_speed));
			}
			else
			{
				return DateTimeUtil.Never;
			}
		}

		public float GetTargetValue()
		{
			return m_target;
		}

		protected static Logger logger = new Logger("default");
		private float m_start;
		private float m_target;
		private float m_speed;
		private DateTime m_lastUpdatedAt = DateTime.MinValue;

		public float GetFloat()
		{
			return (float)CalculateValue(TimeProvider.defaultProvider);
		}

		public int GetInt()
		{
			// The cast truncates toward zero, so 6.9 reads as 6.
			return (int)CalculateValue(TimeProvider.defaultProvider);
		}

		/// <summary>
		/// Changes only the start and leaves the time as it was, so the current value jumps as if
		/// the motion had begun from the new start at the old time.
		/// </summary>
		public void SetStartValue(float value)
		{
			m_start = value;
		}

		public void Initialize(float start, float target, DateTime lastUpdatedAt, float speed)
		{
			this.m_start = start;
			this.m_target = target;
			this.m_lastUpdatedAt = lastUpdatedAt;
			this.m_speed = speed;
		}

		/// <summary>
		/// For example, start 0, target 10 and speed 2 give 6 after 3 seconds, then stay clamped at
		/// 10 from 5 seconds on. A falling motion is clamped the same way with Math.Max.
		/// </summary>
		private double CalculateValue(ITimeProvider provider)
		{
			if (!provider.isValid)
			{
				return m_start;
			}
			else if(m_lastUpdatedAt == DateTime.MinValue)
			{
				return m_start;
			}
			else
			{
				DateTime currentTime = provider.GetTime();
				double diff = (currentTime - m_lastUpdatedAt).TotalMilliseconds / 1000.0;
				if (m_start > m_target)
				{
					return Math.Max(m_start - (diff * m_speed), m_target);
				}
				else
				{
					return Math.Min(m_start + (diff * m_speed), m_target);
				}
			}
		}

		public void Set(float start, float target, float speed)
		{
			m_start = start;
			m_target = target;
			// The time is refreshed only while the provider is valid; otherwise the old time is
			// kept, and if that is still MinValue the value stays at start.
			if (TimeProvider.defaultProvider.isValid)
			{
				m_lastUpdatedAt = TimeProvider.time;
			}
			m_speed = speed;
		}
	}
}
