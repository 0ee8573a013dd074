using UnityEngine;

namespace President.Tweening
{
	/// <summary>
	/// Easing functions in the TweeningContext.Method form: the value between start and end at
	/// value (0 to 1) of the way. Each EaseType value names one of them (EaseType.ToMethod looks
	/// them up by name). These are the usual Penner easing equations.
	/// </summary>
	public static class Methods
	{
		public static float linear(float start, float end, float value)
		{
			return start + (end - start) * value;
		}

		public static float easeInQuad(float start, float end, float value)
		{
			end -= start;
			return end * value * value + start;
		}

		public static float easeOutQuad(float start, float end, float value)
		{
			end -= start;
			return -end * value * (value - 2f) + start;
		}

		public static float easeInOutQuad(float start, float end, float value)
		{
			end -= start;
			value *= 2f;
			if (value < 1f)
			{
				return end * 0.5f * value * value + start;
			}
			value--;
			return -end * 0.5f * (value * (value - 2f) - 1f) + start;
		}

		public static float easeInCubic(float start, float end, float value)
		{
			end -= start;
			return end * value * value * value + start;
		}

		public static float easeOutCubic(float start, float end, float value)
		{
			end -= start;
			value--;
			return end * (value * value * value + 1f) + start;
		}

		public static float easeOutQuart(float start, float end, float value)
		{
			end -= start;
			value--;
			return -end * (value * value * value * value - 1f) + start;
		}

		public static float easeOutSine(float start, float end, float value)
		{
			end -= start;
			return end * Mathf.Sin(value * (Mathf.PI * 0.5f)) + start;
		}

		public static float easeOutExpo(float start, float end, float value)
		{
			end -= start;
			return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
		}

		public static float easeInCirc(float start, float end, float value)
		{
			end -= start;
			return -end * (Mathf.Sqrt(1f - value * value) - 1f) + start;
		}

		/// <summary>
		/// Pulls back a little below start before going to end.
		/// </summary>
		public static float easeInBack(float start, float end, float value)
		{
			end -= start;
			const float s = 1.70158f;
			return end * value * value * ((s + 1f) * value - s) + start;
		}

		/// <summary>
		/// Overshoots end a little and settles back on it.
		/// </summary>
		public static float easeOutBack(float start, float end, float value)
		{
			end -= start;
			const float s = 1.70158f;
			value--;
			return end * (value * value * ((s + 1f) * value + s) + 1f) + start;
		}

		public static float easeInOutBack(float start, float end, float value)
		{
			end -= start;
			const float s = 1.70158f * 1.525f;
			value *= 2f;
			if (value < 1f)
			{
				return end * 0.5f * (value * value * ((s + 1f) * value - s)) + start;
			}
			value -= 2f;
			return end * 0.5f * (value * value * ((s + 1f) * value + s) + 2f) + start;
		}
	}
}
