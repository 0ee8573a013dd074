using System;
using System.Threading;

namespace President
{
	/// <summary>
	/// Runs work on the thread pool. An exception the work lets out is logged instead of ending
	/// the process.
	/// </summary>
	public static class ThreadPoolWrapper
	{
		public static void QueueUserWorkItem(WaitCallback callback, object state = null)
		{
			ThreadPool.QueueUserWorkItem(x =>
			{
				try
				{
					callback(x);
				}
				catch (Exception e)
				{
					ExceptionDebugger.DetectUnsupportedException(e);
					UnityEngine.Debug.LogError(e.ToString());
				}
			}, state);
		}
	}
}
