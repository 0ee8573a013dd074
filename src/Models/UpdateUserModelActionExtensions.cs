/*
 * Adds a shortcut that creates a fresh UpdateUserModelAction with no arguments. It returns
 * whatever the user's executor gives back for that action.
 */
using UnityEngine;
using President.Models.Apis;

using ItemIdItemAmountPair=System.Collections.Generic.KeyValuePair<int,int> ;
using SystemUserId=System.Int32;
using System.Collections.Generic;
using President.Networking;

namespace President.Models 
{
	static class UpdateUserModelActionExtensions
	{
		public static UpdateUserModelAction UpdateUserModel(this IHasUserExecutor user)
		{
			var action=new UpdateUserModelAction();
			
			return user.Execute(action);
		}
	}
}
