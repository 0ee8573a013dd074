/*
 * Multiplayer contract: Use takes a MultiPlayManager.Usage and an onConnected callback that
 * receives an Error, Send passes a Msg, and Release ends the use, while the OnReceiveMsg and
 * OnError events deliver messages and errors.
 */
using UnityEngine;
using System;
using President.Models;

namespace President.Networking
{
	public interface IMultiPlayManager
	{
		event Action<Msg> OnReceiveMsg;
		event Action<Error> OnError;
		bool isReady{ get; }
		MsgSettingModel setting{get;}

		void Use (MultiPlayManager.Usage usage ,Action<Error> onConnected);
		void Release();
		void Send(Msg msg);
	}
}
