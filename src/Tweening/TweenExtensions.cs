using System;
using UnityEngine;
using Method = President.Tweening.TweeningContext.Method;

namespace President.Tweening
{
	/// <summary>
	/// Tweens run as coroutines of the behaviour they are called on.
	/// </summary>
	public static class TweenExtensions
	{
		/// <summary>
		/// A tween from 0 to 1, not yet started: chain its settings and Invoke it.
		/// </summary>
		public static TweeningContext<float> Tween01(this MonoBehaviour owner)
		{
			return owner.Tween<float>().Value(0f, 1f);
		}

		/// <summary>
		/// Starts a tween that calls action with 0 to 1 over duration seconds, eased by method
		/// (linear when none is given).
		/// </summary>
		public static TweeningContext<float> Tween01(this MonoBehaviour owner, float duration, Action<float> action, Method method = null)
		{
			return owner.Tween01()
				.Duration(duration)
				.Curve(method ?? Methods.linear)
				.OnUpdate(action)
				.Invoke();
		}

		public static TweeningContext<float> Tween01(this MonoBehaviour owner, float duration, Action<float> action, Method method, Action<TweeningContext<float>> onComplete)
		{
			return owner.Tween01(duration, action, method).OnComplete(onComplete);
		}

		/// <summary>
		/// Like Tween01(duration, action, method), but repeating as loop says until stopped.
		/// </summary>
		public static TweeningContext<float> Tween01(this MonoBehaviour owner, float duration, Action<float> action, Method method, LoopMode loop)
		{
			return owner.Tween01(duration, action, method).Loop(loop);
		}

		/// <summary>
		/// A tween of a T value, not yet started: chain Value and its settings and Invoke it.
		/// </summary>
		public static TweeningContext<T> Tween<T>(this MonoBehaviour owner)
		{
			return new TweeningContext<T>(owner);
		}

		/// <summary>
		/// Starts a tween that calls action with values from from to to over interval seconds.
		/// </summary>
		public static TweeningContext<T> Tween<T>(this MonoBehaviour owner, T from, T to, float interval, Action<T> action, Method method)
		{
			return owner.Tween<T>()
				.Value(from, to)
				.Duration(interval)
				.Curve(method)
				.OnUpdate(action)
				.Invoke();
		}

		/// <summary>
		/// Plays every active Tweener of the given group (see Groups) on the object and under it.
		/// </summary>
		public static void PlayTween(this Component component, int group)
		{
			foreach (var tweener in component.GetComponentsInChildren<Tweener>())
			{
				if (tweener.group == group)
				{
					tweener.Play();
				}
			}
		}
	}
}
