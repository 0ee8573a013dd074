using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace President.Tweening
{
	/// <summary>
	/// One running (or not yet started) tween. It runs as a coroutine of the MonoBehaviour that
	/// made it, so it stops with that behaviour.
	/// </summary>
	public abstract class TweeningContext
	{
		/// <summary>
		/// An easing function: the value between start and end at value (0 to 1) of the way.
		/// </summary>
		public delegate float Method(float start, float end, float value);

		protected readonly MonoBehaviour m_owner;
		protected bool m_stopped;

		protected TweeningContext(MonoBehaviour owner)
		{
			m_owner = owner;
		}

		/// <summary>
		/// Yield this from a coroutine to wait until the tween has ended (finished or stopped).
		/// Null until the tween is invoked.
		/// </summary>
		public Coroutine instruction { get; protected set; }

		/// <summary>
		/// Ends the tween where it is: no more updates, and its OnComplete callbacks do not run.
		/// </summary>
		public void Stop()
		{
			m_stopped = true;
		}
	}

	/// <summary>
	/// A tween of a T value (float or Vector2) from one value to another. Set it up with the
	/// chained calls and start it with Invoke; the calls that change timing still take effect
	/// when chained right after Invoke, since the tween starts on the next frame.
	/// Each update gets the value at the eased fraction of the time. The first update comes with
	/// exactly the start value and the last with exactly the end value (for an easing Method;
	/// an AnimationCurve is followed as it is).
	/// </summary>
	public class TweeningContext<T> : TweeningContext
	{
		private static Func<T, T, float, T> s_lerp;

		private T m_from;
		private T m_to;
		private float m_duration = 1f;
		private float m_delay;
		private int m_frameSkip = 1;
		private LoopMode m_loop = LoopMode.NONE;
		private Func<float, float> m_curve = Ease(Methods.linear);
		private Action<T> m_onUpdate;
		private Action<TweeningContext<T>> m_onComplete;

		public TweeningContext(MonoBehaviour owner) : base(owner)
		{
		}

		public TweeningContext<T> Value(T from, T to)
		{
			m_from = from;
			m_to = to;
			return this;
		}

		/// <summary>
		/// Seconds from start to end (one way, for a looping tween).
		/// </summary>
		public TweeningContext<T> Duration(float duration)
		{
			m_duration = duration;
			return this;
		}

		/// <summary>
		/// Seconds to wait before the first update.
		/// </summary>
		public TweeningContext<T> Delay(float delay)
		{
			m_delay = delay;
			return this;
		}

		/// <summary>
		/// Updates only every frames-th frame (the last update is always sent).
		/// </summary>
		public TweeningContext<T> FrameSkip(int frames)
		{
			m_frameSkip = Math.Max(1, frames);
			return this;
		}

		public TweeningContext<T> Curve(Method method)
		{
			m_curve = Ease(method);
			return this;
		}

		/// <summary>
		/// Eases by the curve: the fraction of time goes in, the fraction of the way comes out.
		/// </summary>
		public TweeningContext<T> Curve(AnimationCurve curve)
		{
			m_curve = curve.Evaluate;
			return this;
		}

		public TweeningContext<T> Loop(LoopMode loop)
		{
			m_loop = loop;
			return this;
		}

		public TweeningContext<T> OnUpdate(Action<T> onUpdate)
		{
			m_onUpdate += onUpdate;
			return this;
		}

		/// <summary>
		/// Called with this context after the last update. A looping tween never completes.
		/// </summary>
		public TweeningContext<T> OnComplete(Action<TweeningContext<T>> onComplete)
		{
			m_onComplete += onComplete;
			return this;
		}

		public TweeningContext<T> Invoke()
		{
			instruction = m_owner.StartCoroutine(Run());
			return this;
		}

		private IEnumerator Run()
		{
			yield return null;

			for (float waited = 0f; waited < m_delay; waited += Time.deltaTime)
			{
				if (m_stopped)
				{
					yield break;
				}
				yield return null;
			}

			float elapsed = 0f;
			for (int frame = 0; !m_stopped; frame++)
			{
				float t = Progress(elapsed);
				bool last = m_loop == LoopMode.NONE && t >= 1f;
				if (last || frame % m_frameSkip == 0)
				{
					if (m_onUpdate != null)
					{
						m_onUpdate(ValueAt(m_curve(t)));
					}
				}
				if (last)
				{
					if (!m_stopped && m_onComplete != null)
					{
						m_onComplete(this);
					}
					yield break;
				}
				yield return null;
				elapsed += Time.deltaTime;
			}
		}

		/// <summary>
		/// The fraction of the way in time, 0 to 1: once for NONE, repeated from 0 for LOOP, and
		/// back and forth for PINGPONG.
		/// </summary>
		private float Progress(float elapsed)
		{
			if (m_duration <= 0f)
			{
				return 1f;
			}
			float cycles = elapsed / m_duration;
			switch (m_loop)
			{
				case LoopMode.LOOP:
					return cycles - Mathf.Floor(cycles);
				case LoopMode.PINGPONG:
					float phase = cycles - 2f * Mathf.Floor(cycles / 2f);
					return phase <= 1f ? phase : 2f - phase;
				default:
					return Mathf.Clamp01(cycles);
			}
		}

		private T ValueAt(float eased)
		{
			if (eased == 0f)
			{
				return m_from;
			}
			if (eased == 1f)
			{
				return m_to;
			}
			if (s_lerp == null)
			{
				s_lerp = CreateLerp();
			}
			return s_lerp(m_from, m_to, eased);
		}

		private static Func<float, float> Ease(Method method)
		{
			return t => t <= 0f ? 0f : (t >= 1f ? 1f : method(0f, 1f, t));
		}

		/// <summary>
		/// Unclamped, so an easing that overshoots (easeOutBack) goes past the end value.
		/// </summary>
		private static Func<T, T, float, T> CreateLerp()
		{
			object lerp = null;
			if (typeof(T) == typeof(float))
			{
				lerp = new Func<float, float, float, float>((a, b, f) => a + (b - a) * f);
			}
			else if (typeof(T) == typeof(Vector2))
			{
				lerp = new Func<Vector2, Vector2, float, Vector2>((a, b, f) => a + (b - a) * f);
			}
			if (lerp == null)
			{
				throw new NotSupportedException("no tween interpolation for " + typeof(T));
			}
			return (Func<T, T, float, T>)lerp;
		}
	}
}
