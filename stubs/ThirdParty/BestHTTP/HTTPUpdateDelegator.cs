// Part of the BestHTTP stand-in: hands finished requests back to the main thread. Worker threads
// post the callbacks here; a hidden MonoBehaviour kept across scene loads runs them from its Update,
// so they happen in the frame loop as Unity's main thread would see them.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
	internal sealed class HTTPUpdateDelegator : MonoBehaviour
	{
		static readonly ConcurrentQueue<Action> s_pending = new ConcurrentQueue<Action>();
		static HTTPUpdateDelegator s_instance;

		/// <summary>Called on the main thread (HTTPRequest.Send) so the delegator exists.</summary>
		internal static void EnsureRunning()
		{
			if (s_instance == null)
			{
				var go = new GameObject("HTTP Update Delegator");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<HTTPUpdateDelegator>();
			}
		}

		/// <summary>Queues an action for the next frame; safe from any thread.</summary>
		internal static void Post(Action action)
		{
			s_pending.Enqueue(action);
		}

		void Update()
		{
			Action action;
			while (s_pending.TryDequeue(out action))
			{
				action();
			}
		}
	}
}
