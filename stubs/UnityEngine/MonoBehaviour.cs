// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// A script component. The engine calls its Awake/OnEnable/Start/Update/LateUpdate/OnDisable/
	/// OnDestroy methods by name, runs its coroutines and its Invoke calls.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Messages.Call(this, methodName, value, value != null) as IEnumerator;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.Stop(this, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.Stop(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.Stop(routine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Scheduler.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
