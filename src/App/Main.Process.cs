using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace President.App
{
	public partial class Main
	{
		/// <summary>
		/// Only read in the editor: with Unity Remote on, the warning-send simulation is left off.
		/// </summary>
		[SerializeField]
		private bool m_isUnityRemoteEnabled;

		public bool isUnityRemoteEnabled
		{
			get { return m_isUnityRemoteEnabled; }
		}

		/// <summary>
		/// Runs a long setup divided over frames: each frame it is stepped until secondsPerFrame
		/// of real time have gone. A ForceYield ends the frame's share at once; an IEnumerator it
		/// yields is stepped in the same way before it goes on; any other yield instruction
		/// (WaitForSeconds, a Coroutine, an AsyncOperation...) is waited for as a coroutine would.
		/// Plain yields (null, 0) only let the time be checked.
		/// </summary>
		public Coroutine ProcessDevided(IEnumerator process, float secondsPerFrame)
		{
			return StartCoroutine(_ProcessDevided(process, secondsPerFrame));
		}

		private IEnumerator _ProcessDevided(IEnumerator process, float secondsPerFrame)
		{
			var stack = new Stack<IEnumerator>();
			stack.Push(process);
			var timer = Stopwatch.StartNew();
			while (stack.Count > 0)
			{
				var current = stack.Peek();
				if (!current.MoveNext())
				{
					stack.Pop();
					continue;
				}

				var yielded = current.Current;
				if (yielded is IEnumerator)
				{
					stack.Push((IEnumerator)yielded);
				}
				else if (yielded is ForceYield)
				{
					yield return null;
					timer = Stopwatch.StartNew();
				}
				else if (yielded != null && !(yielded is int))
				{
					yield return yielded;
					timer = Stopwatch.StartNew();
				}
				else if (timer.Elapsed.TotalSeconds >= secondsPerFrame)
				{
					yield return null;
					timer = Stopwatch.StartNew();
				}
			}
		}
	}
}
