/*
 * Requester contract with an isWorking flag and a generic Request that hands an Error and a typed
 * result to its callback and returns a YieldInstruction that a coroutine can yield on.
 */
using System;
using UnityEngine;
using President.Models;

namespace President.Networking
{
	/// <summary>
	/// APIリクエストを行う際必要なインターフェイス
	/// </summary>
	public interface IApiRequester
    {
        bool isWorking { get; }
        YieldInstruction Request<T>(Api api, Action<Error, T> callback);
    }
}
