using System;
using UnityEngine;
using President.Models;
using President.Models.Apis;
using President.Networking;

namespace President.WebAPI
{
	/// <summary>
	/// The gacha list, for the tutorial step that waits on it.
	/// </summary>
	[EntryPoint("/gacha/index")]
	public class ApiGachaList : Api<GachaListModel>
	{
		/// <summary>
		/// Sends the request, retried on network failures, and calls back with the list.
		/// </summary>
		public YieldInstruction WaitResponse(Action<Error, GachaListModel> callback)
		{
			return this.RequestWithRetry(callback);
		}
	}
}
