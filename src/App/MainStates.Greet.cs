/*
 * Connects to a city's multiplayer session for friend use and then hands the outcome to a
 * subclass. On entry the target user and area ids come from abstract getters and FRIEND usage is
 * requested. On failure the session is released and Forward gets false; on success the visitor
 * list from the social setting is stored and Forward gets true. GreetFriendConnectionState targets
 * the player's own city and, on success, updates visitor status and pushes a SocialActionExecutor
 * before returning to InGameState.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using President.Models;
using President.Networking;

namespace President.App
{
	namespace MainStates
	{
		public abstract class FriendConnectingState : PlayingState
		{
			bool m_isConnected = false;
			bool m_isWebSocketConnected = false;
			bool m_isJoined = false;

			/// <summary>
			/// Set before Forward(true) is called; it is an empty list when the setting has no
			/// visitors.
			/// </summary>
			protected List<VisitorModel> m_visitors;

			protected abstract int GetVisitCittyUserId();
			protected abstract int GetVisitCittyAreaId();

			protected FriendConnectingState()
			{
				
			}

			protected override void EnterImpl()
			{
				AcquireWebSocketConnection();
			}
			protected override void LeaveImpl()
			{
				base.LeaveImpl();
			}

			void AcquireWebSocketConnection()
			{
				UseMultiPlay((ready, e) => {
					if(!ready)
					{
						Forward(false, e);
					}
					else
					{
						var setting = multi.setting as MsgSocialSettingModel;
						// A setting that is not MsgSocialSettingModel gives null visitors, which
						// later becomes an empty list.
						HandleJoin(Error.None, setting == null ? null : setting.visitors);
					}
				});
			}

			void HandleJoin(Error e, List<VisitorModel> visitors)
			{
				if(e.hasError)
				{
					multi.Release();
					Forward(false, e);
				}
				else
				{
					if(visitors != null)
					{
						m_visitors = visitors;
					}
					else
					{
						m_visitors = new List<VisitorModel>();
					}
					
					Forward(true, e);
				}
			}

			/// <summary>
			/// The default does nothing; subclasses decide which state follows.
			/// </summary>
			protected virtual void Forward(bool ready, Error error)
			{
			}

			public override void OnBack(){}

			void UseMultiPlay(Action<bool, Error> callback)
			{
				// The target ids must be set before Use, since the request is made for them.
				multi.targetUserId     = GetVisitCittyUserId();
				multi.targetUserAreaId = GetVisitCittyAreaId();
				multi.Use(MultiPlayManager.Usage.FRIEND, error => {
					// A failed Use releases the session here, so callbacks do not need to.
					if(error.hasError)
					{
						multi.Release();
						callback(false, error);
					}
					else
					{
						callback(true, error);
					}
				});
			}
		}

		public class GreetFriendConnectionState : FriendConnectingState
		{
			public GreetFriendConnectionState()
			{
			}
			
			protected override int GetVisitCittyUserId()
			{
				// Greeting uses the player's own user and area as the target.
				return Session.current.self.id;
			}

			protected override int GetVisitCittyAreaId()
			{
				return Session.current.self.areaId;
			}
			
			protected override void Forward(bool ready, Error error)
			{
				if(!ready)
				{
					// On failure, friend social mode is disconnected before returning to the game.
					Session.current.DisconnectFriendSocialMode();
					manager.State<Main>().Enter<InGameState>();
					return;
				}

				Session.current.UpdateVisitorStatus(m_visitors);
				Session.current.Push(new SocialActionExecutor(Session.current));
				
				manager.State<Main>().Enter<InGameState>();
			}
		}
	}
}
