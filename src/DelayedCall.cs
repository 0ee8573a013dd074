using System;
using System.Collections.Generic;
using UnityEngine;

namespace President
{
	/// <summary>
	/// Runs actions once, at the end of the frame they were scheduled in (LateUpdate of a
	/// runner object made on first use); an action scheduled while they run waits for the next
	/// frame.
	/// </summary>
	public class DelayedCall : MonoBehaviour
	{
		private static DelayedCall s_runner;

		private List<Action> m_actions = new List<Action>();

		public static void Schedule(Action action)
		{
			if (s_runner == null)
			{
				var go = new GameObject("DelayedCall");
				DontDestroyOnLoad(go);
				s_runner = go.AddComponent<DelayedCall>();
			}
			s_runner.m_actions.Add(action);
		}

		private void LateUpdate()
		{
			if (m_actions.Count == 0)
			{
				return;
			}
			var actions = m_actions;
			m_actions = new List<Action>();
			foreach (var action in actions)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					ExceptionDebugger.DetectUnsupportedException(e);
					Debug.LogException(e);
				}
			}
		}
	}
}
