/*
 * Tracks a hunt for the UI by listening to three event sources: the session, the hunt effect
 * handler and the session's current hunt. Session SET_HUNT events swap which hunt is watched and
 * reset the queued messages. Hunt events add text messages in batches, and effect events raise a
 * one-shot info flag. Reading slideInMessages or shouldShowInfo consumes what it returns, so each
 * batch or flag is delivered once. Dispose detaches all three handlers and must run before the
 * view model is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using President.Models;
using President.Grid;

namespace President.ViewModels
{
	public class HuntingViewModel : ViewModel
	{
		bool m_shouldShowInfo;
		Session m_session;
		HuntingModel m_hunt;
		/// <summary>
		/// Queue of message batches, oldest first; AddMessage appends to the newest batch or opens
		/// a new one.
		/// </summary>
		List<List<string>> m_messages = new List<List<string>>();
		HuntEventHandler m_huntEffect;
		/// <summary>
		/// Count recorded from the latest touch or building-change event; -1 right after a hunt
		/// change.
		/// </summary>
		int m_lastCount;

		public HuntingViewModel() { }

		public HuntingViewModel( Session session, HuntEventHandler huntEffect )
		{
			m_session = session;
			m_session.OnEvent += HandleSessionEvent;

			m_huntEffect = huntEffect;
			m_huntEffect.OnEvent += HandleEffectEvent;

			if( session.hunt != null )
			{
				m_hunt = session.hunt;
				m_hunt.OnEvent += HandleHuntEvent;
			}
		}

		public event Command OnHint;

		public bool enabled { get { return m_hunt != null && m_hunt.isActive; } }

		public string message { get { return "ネコちゃん捜索中"; } }

		public string iconName { get { return m_hunt == null ? null : m_hunt.iconName; } }

		public IEnumerable<string> slideInMessages
		{
			get
			{
				if( m_messages.Count == 0 ) yield break;

				foreach( string m in m_messages.First() ) yield return m;

				// The first batch is removed only when the caller enumerates past its last
				// message; stopping early leaves it queued for the next read.
				m_messages.RemoveAt( 0 );
			}
		}

		public bool shouldShowInfo
		{
			get
			{
				// Reading clears the flag, so a true result is returned once for each event that
				// set it.
				bool ret = m_shouldShowInfo;
				m_shouldShowInfo = false;
				return ret;
			}
		}

		void HandleEffectEvent( HuntEventHandler.Event evt )
		{
			// DISAPPEAR always raises the info flag; APPEAR raises it only once the hunt is
			// finished.
			if( evt.type == HuntEventHandler.EventType.DISAPPEAR )
			{
				m_shouldShowInfo = true;
				SetDirty();
			}
			else if( m_hunt.isFinished && evt.type == HuntEventHandler.EventType.APPEAR )
			{
				m_shouldShowInfo = true;
				SetDirty();
			}
		}

		void HandleSessionEvent( Session.Event evt )
		{
			if( evt.type == Session.EventType.SET_HUNT )
			{
				m_messages.Clear();
				m_lastCount = -1;

				// Detach from the old hunt before replacing it, so its events stop reaching this
				// view model.
				if( m_hunt != null ) m_hunt.OnEvent -= HandleHuntEvent;

				m_hunt = evt.param as HuntingModel;

				if( m_hunt != null )
				{
					m_hunt.OnEvent += HandleHuntEvent;
					AddMessage( GameString.GetString( Message.Common_msg.HUNT_CAT_START ) );
					m_lastCount = m_hunt.currentCount;
					// In a friend's view, a newly set hunt also raises the info flag; clearing the
					// hunt lowers it.
					if( m_session.isFriendView ) m_shouldShowInfo = true;

				}
				else m_shouldShowInfo = false;

				SetDirty();
			}
		}

		void HandleHuntEvent( HuntingModel.Event evt )
		{
			if( evt.type == HuntingModel.EventType.TOUCH_TARGET )
			{
				m_lastCount = evt.source.currentCount;
				var param = evt.param as UserModel;
				AddMessage( string.Format( GameString.GetString( Message.Common_msg.HUNT_CAT_TOUCH_USER ), param.name ) );
			}

			if( evt.type == HuntingModel.EventType.CHANGE_BUILDING )
			{
				m_lastCount = evt.source.currentCount;
				var param = evt.param as HuntingModel.MoveParam;


				// A destination other than nullPosition means the target moved to another
				// building; with no destination, the no-catch message is added only while the hunt
				// is unfinished.
				if( param.toX != HuntingModel.MoveParam.nullPosition )
				{
					AddMessage( GameString.GetString( Message.Common_msg.HUNT_CAT_TOUCH ) );
				}
				else if( !evt.source.isFinished )
				{
					AddMessage( GameString.GetString( Message.Common_msg.HUNT_CAT_NO_CATCH_FINISH ) );
				}
			}

			if( evt.type == HuntingModel.EventType.CAPTURE_TARGET )
			{
				var param = evt.param as UserModel;
				AddMessage( string.Format( GameString.GetString( Message.Common_msg.HUNT_CAT_CATCH_USER ), param.name ) );
			}

			// Every hunt event marks the view dirty, including types that add no message.
			SetDirty();
		}

		void AddMessage( string message )
		{
			// A new batch starts when the queue is empty or when the recorded count differs from
			// the hunt's current count; otherwise the message joins the newest batch.
			if( m_lastCount != m_hunt.currentCount || m_messages.Count == 0 )
			{
				m_messages.Add( new List<string>() );
			}

			m_messages.Last().Add( message );
		}

		public override void Dispose()
		{
			if( m_session != null ) m_session.OnEvent -= HandleSessionEvent;
			if( m_hunt != null ) m_hunt.OnEvent -= HandleHuntEvent;
			if( m_huntEffect != null )
			{
				m_huntEffect.OnEvent -= HandleEffectEvent;
			}
		}
	}
}
