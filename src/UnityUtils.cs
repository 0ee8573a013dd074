using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Small helpers over the Unity API: typed Instantiate, random choice, delayed calls and waits
/// run as coroutines on a host behaviour, and a launch solver for thrown objects.
/// </summary>
public static class UnityUtils
{
	public static T Instantiate<T>(this T original) where T : Object
	{
		return (T)Object.Instantiate(original);
	}

	/// <summary>
	/// The copy as T; when T is a component type and the original a GameObject, the copy's T
	/// component. Null when the copy has no T.
	/// </summary>
	public static T Instantiate<T>(Object original) where T : Object
	{
		var copy = Object.Instantiate(original);
		var result = copy as T;
		if (result == null && copy is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
		{
			result = ((GameObject)copy).GetComponent(typeof(T)) as T;
		}
		return result;
	}

	/// <summary>
	/// One element picked at random (from random when given, else from UnityEngine.Random);
	/// default(T) when there is none.
	/// </summary>
	public static T Choose<T>(this IEnumerable<T> source, System.Random random = null)
	{
		var list = source as IList<T> ?? source.ToList();
		if (list.Count == 0)
		{
			return default(T);
		}
		var index = random != null ? random.Next(list.Count) : UnityEngine.Random.Range(0, list.Count);
		return list[index];
	}

	public static Coroutine InvokeAfterSeconds(this MonoBehaviour host, float seconds, Action action)
	{
		return host.StartCoroutine(_InvokeAfterSeconds(seconds, action));
	}

	static IEnumerator _InvokeAfterSeconds(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	/// <summary>
	/// Calls the action on the next frame.
	/// </summary>
	public static Coroutine InvokeAfterFrame(this MonoBehaviour host, Action action)
	{
		return host.StartCoroutine(_InvokeAfterFrame(action));
	}

	static IEnumerator _InvokeAfterFrame(Action action)
	{
		yield return null;
		action();
	}

	/// <summary>
	/// Calls the action once the given instruction (usually a running coroutine) has finished.
	/// </summary>
	public static Coroutine InvokeAfterCoroutine(this MonoBehaviour host, YieldInstruction instruction, Action action)
	{
		return host.StartCoroutine(_InvokeAfterCoroutine(instruction, action));
	}

	static IEnumerator _InvokeAfterCoroutine(YieldInstruction instruction, Action action)
	{
		yield return instruction;
		action();
	}

	/// <summary>
	/// Checks the condition once a frame, the first time at once; ends when it holds.
	/// </summary>
	public static IEnumerator WaitUntil(Func<bool> condition)
	{
		while (!condition())
		{
			yield return null;
		}
	}

	public static Coroutine WaitUntil(this MonoBehaviour host, Func<bool> condition)
	{
		return host.StartCoroutine(WaitUntil(condition));
	}

	public static Coroutine WaitWhile(this MonoBehaviour host, Func<bool> condition)
	{
		return host.StartCoroutine(WaitUntil(() => !condition()));
	}

	/// <summary>
	/// As WaitUntil, but ends anyway once `timeout` seconds have passed.
	/// </summary>
	public static Coroutine WaitUntilOrTimeout(this MonoBehaviour host, Func<bool> condition, float timeout)
	{
		return host.StartCoroutine(_WaitUntilOrTimeout(condition, timeout));
	}

	static IEnumerator _WaitUntilOrTimeout(Func<bool> condition, float timeout)
	{
		var elapsed = 0f;
		while (!condition() && elapsed < timeout)
		{
			yield return null;
			elapsed += Time.deltaTime;
		}
	}

	public static void UnloadUnusedAssets()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// The first T on the object or below it, inactive objects included when asked.
	/// </summary>
	public static T GetComponentInChildren<T>(GameObject gameObject, bool includeInactive) where T : Component
	{
		foreach (var component in gameObject.GetComponentsInChildren<T>(includeInactive))
		{
			return component;
		}
		return null;
	}

	/// <summary>
	/// A throw from start to end under `gravity` (downwards, > 0) whose top is `remain` above the
	/// higher of the two points. Gives the flight time, the launch direction (unit length) and
	/// the launch speed; false when no such throw exists (no gravity or no flight).
	/// </summary>
	public static bool GetParabola2D(Vector2 start, Vector2 end, float remain, float gravity, out float time, out Vector2 direction, out float speed)
	{
		time = 0f;
		direction = Vector2.zero;
		speed = 0f;
		if (gravity <= 0f)
		{
			return false;
		}

		var top = Mathf.Max(start.y, end.y) + remain;
		var up = Mathf.Sqrt(2f * Mathf.Max(0f, top - start.y) / gravity);
		var down = Mathf.Sqrt(2f * Mathf.Max(0f, top - end.y) / gravity);
		time = up + down;
		if (time <= 0f)
		{
			return false;
		}

		var vx = (end.x - start.x) / time;
		var vy = gravity * up;
		speed = Mathf.Sqrt(vx * vx + vy * vy);
		if (speed > 0f)
		{
			direction = new Vector2(vx / speed, vy / speed);
		}
		return true;
	}
}
