using System;
using System.Collections;
using UnityEngine;

namespace President
{
	public static class MonoBehaviourExtensions
	{
		/// <summary>
		/// Runs routine as a coroutine of behaviour and calls finalizer once it is over: with null
		/// when it finished, or with the exception that stopped it. An exception thrown by the
		/// routine goes to the finalizer only, not to the engine. A routine cut short by
		/// StopCoroutine or by destroying the behaviour never reaches the finalizer.
		/// </summary>
		public static Coroutine StartCoroutineWithFinalizer(this MonoBehaviour behaviour, IEnumerator routine, Action<Exception> finalizer)
		{
			return behaviour.StartCoroutine(WithFinalizer(routine, finalizer));
		}

		static IEnumerator WithFinalizer(IEnumerator routine, Action<Exception> finalizer)
		{
			while (true)
			{
				object current;
				try
				{
					if (!routine.MoveNext())
					{
						break;
					}
					current = routine.Current;
				}
				catch (Exception e)
				{
					finalizer(e);
					yield break;
				}
				yield return current;
			}
			finalizer(null);
		}
	}
}
