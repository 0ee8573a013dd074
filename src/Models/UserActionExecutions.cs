/*
 * Runs an action through the user's executor against the proxy user, then returns that action for
 * chaining.
 */
using UnityEngine;

namespace President.Models
{
	public static class UserActionExecutions
	{
		public static T Execute<T>(this IHasUserExecutor user, T action) where T : PresidentAction
		{
			user.executor.Execute(user.GetProxyUser(), action);
			return action;
		}
	}
}
