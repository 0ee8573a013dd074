/*
 * Retries an API call on transport errors with growing delays. The constructor starts the first
 * attempt. Each attempt that fails with a WWW error schedules another through HTTP's delayed
 * invoke until the retry count runs out; any other error, or a success, finishes at once.
 * isRunning stays true until the callback fires, and WaitForFinish's coroutine yields until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Apis;

namespace President.Networking
{
	public class ApiRequestRetryer<T>
	{
		private int m_delayMax;

		public ApiRequestRetryer(Api<T> api, Action<Error, T, Dictionary<string, string>> callback, int retry, int delay, int delayMax)
		{
			isRunning = true;
			m_delayMax = delayMax;
			Send(retry, delay, api, callback);
		}

		public bool isRunning { get; private set; }

		private bool Send(int retry, int delay, Api<T> api, Action<Error, T, Dictionary<string, string>> callback)
		{
			// Returning false tells the failed attempt that no retries remain, so it reports the
			// failure itself.
			if(retry == 0)
			{
				return false;
			}

			UnityUtils.InvokeAfterSeconds(HTTP.Instance, delay, () =>
			{
				api.Request((error, ret, www) =>
				{
					if (error.hasError)
					{
						var isRetried = false;

						if (error.isWWWError)
						{
							// The delay grows as twice the old value plus 4, capped at m_delayMax.
							// With the defaults, attempts wait 0, 4 and 12 seconds, and the fourth
							// Send returns false.
							isRetried = Send(retry - 1, Mathf.Min(delay + delay + 4, m_delayMax), api, callback);

							if (!isRetried)
							{
								isRunning = false;
								// After the retries are used up, the caller receives the generic
								// network error rather than the last attempt's error.
								callback(Error.NetworkError, default(T), www);
							}
						}
						else
						{
							isRunning = false;
							callback(error, default(T), www);
						}
					}
					else
					{
						isRunning = false;
						callback(Error.None, ret, www);
					}
				});
			});

			return true;
		}

		public YieldInstruction WaitForFinish()
		{
			return HTTP.Instance.StartCoroutine(_WaitForFinish());
		}

		private IEnumerator _WaitForFinish()
		{
			while (isRunning)
			{
				yield return null;
			}
		}
	}
	
	public static class ApiRequestRetryerExtensions
	{
		public static YieldInstruction RequestWithRetry<T>(this Api<T> api, Action<Error, T, Dictionary<string, string>> callback, int retry = 3, int delay = 0, int delayMax = 30)
		{
			var retryer = new ApiRequestRetryer<T>(api, callback, retry, delay, delayMax);

			return retryer.WaitForFinish();
		}

		/// <summary>
		/// Wraps the callback and drops the header dictionary.
		/// </summary>
		public static YieldInstruction RequestWithRetry<T>(this Api<T> api, Action<Error, T> callback, int retry = 3, int delay = 0, int delayMax = 30)
		{
			return api.RequestWithRetry((e, t, w) => callback(e, t), retry, delay, delayMax);
		}
	}
}
