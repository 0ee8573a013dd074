// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Runs coroutines and Invoke calls for the frame loop.</summary>
	internal static class Scheduler
	{
		static readonly List<Coroutine> s_running = new List<Coroutine>();

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
			public bool cancelled;
		}
		static readonly List<Invocation> s_invokes = new List<Invocation>();

		internal static void Reset()
		{
			s_running.Clear();
			s_invokes.Clear();
		}

		/// <summary>Starts a coroutine and runs it to its first yield.</summary>
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			co.m_methodName = methodName;
			s_running.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			if (co.m_done) return;
			bool more;
			try {
				more = co.m_routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e, co.m_owner);
				more = false;
			}
			if (co.m_done) return;
			if (!more) {
				Finish(co);
				return;
			}
			object y = co.m_routine.Current;
			co.m_wait = y;
			co.m_waitFrame = Time.frameCount;
			co.m_endOfFrame = y is WaitForEndOfFrame;
			var wfs = y as WaitForSeconds;
			if (wfs != null) co.m_resumeTime = Time.time + wfs.m_Seconds;
			var nested = y as IEnumerator;
			if (nested != null) {
				var child = Start(co.m_owner, nested, null);
				co.m_wait = child;
				if (child != null) {
					if (child.m_done) co.m_wait = null;
					else child.m_waitingParent = co;
				}
			}
			var waitCo = y as Coroutine;
			if (waitCo != null && !waitCo.m_done) waitCo.m_waitingParent = co;
		}

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			s_running.Remove(co);
			var parent = co.m_waitingParent;
			co.m_waitingParent = null;
			if (parent != null && !parent.m_done && ReferenceEquals(parent.m_wait, co)) Advance(parent);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.m_endOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			object y = co.m_wait;
			if (y == null) return Time.frameCount > co.m_waitFrame;
			if (y is WaitForSeconds) return Time.frameCount > co.m_waitFrame && Time.time >= co.m_resumeTime;
			var c = y as Coroutine;
			if (c != null) return c.m_done;
			var op = y as AsyncOperation;
			if (op != null) return op.isDone;
			var www = y as WWW;
			if (www != null) return www.isDone;
			return Time.frameCount > co.m_waitFrame;
		}

		/// <summary>Resumes the coroutines whose wait is over (after Update, or at the end of the frame).</summary>
		internal static void Resume(bool endOfFrame)
		{
			// Before resuming, this stub checks only the owner's Object.IsAlive, so a coroutine
			// keeps running after its game object is deactivated, unlike Unity, which stops a
			// behaviour's coroutines when its game object is deactivated.
			foreach (var co in s_running.ToArray()) {
				if (co.m_done) continue;
				if (!Object.IsAlive(co.m_owner)) {
					Stop(co);
					continue;
				}
				if (Ready(co, endOfFrame)) Advance(co);
			}
		}

		internal static void Stop(Coroutine co)
		{
			if (co == null || co.m_done) return;
			co.m_done = true;
			co.m_waitingParent = null;
			s_running.Remove(co);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (var co in s_running.ToArray()) {
				if (co.m_owner == owner && co.m_methodName == methodName) Stop(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in s_running.ToArray()) {
				if (co.m_owner == owner && ReferenceEquals(co.m_routine, routine)) Stop(co);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in s_running.ToArray()) {
				if (ReferenceEquals(co.m_owner, owner)) Stop(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (var inv in s_invokes) {
				if (ReferenceEquals(inv.owner, owner) && (method == null || inv.method == method)) inv.cancelled = true;
			}
			s_invokes.RemoveAll(i => i.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (var inv in s_invokes) {
				if (!inv.cancelled && ReferenceEquals(inv.owner, owner) && inv.method == method) return true;
			}
			return false;
		}

		/// <summary>Calls the Invoke/InvokeRepeating methods that are due.</summary>
		internal static void RunInvokes()
		{
			foreach (var inv in s_invokes.ToArray()) {
				if (inv.cancelled) continue;
				if (!Object.IsAlive(inv.owner)) {
					inv.cancelled = true;
					continue;
				}
				if (Time.time < inv.due) continue;
				if (inv.repeat > 0f) inv.due += inv.repeat;
				else inv.cancelled = true;
				if (!Messages.Invoke(inv.owner, inv.method, null, false)) {
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				}
			}
			s_invokes.RemoveAll(i => i.cancelled);
		}
	}
}
