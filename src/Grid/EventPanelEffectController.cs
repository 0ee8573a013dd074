using System;
using System.Collections;
using President.Models;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Plays an event panel of the session: when the session starts one, the reels spin for
	/// SPIN_TIME seconds around the user it fell on; when its effect is applied, the effect is
	/// played in steps (focus the user, focus the building, emit the effect, done), each step
	/// announced through OnEvent so the info panel can stop its reels in turn.
	/// </summary>
	public class EventPanelEffectController : SingletonBehaviour<EventPanelEffectController>
	{
		public enum EventType
		{
			PRE_FOCUS_USER,
			PRE_FOCUS_BUILDING,
			PRE_EMIT_EFFECT,
			POST_EMIT_EFFECT,
		}

		private const float SPIN_TIME = 10f;
		private const float STEP_TIME = 1f;

		private Session m_session;
		private Coroutine m_effect;

		public event Action<EventType> OnEvent = (e) => { };

		public bool isPlaying { get; private set; }

		/// <summary>
		/// The user the running event panel fell on.
		/// </summary>
		public UserModel spinnedUser { get; private set; }

		/// <summary>
		/// Seconds left until the reels stop.
		/// </summary>
		public float timeRemaining { get; private set; }

		public void Initialize(Session session)
		{
			Dispose();
			m_session = session;
			if (m_session != null)
			{
				m_session.OnEvent += HandleSessionEvent;
			}
		}

		/// <summary>
		/// Stops what is playing and stops listening to the session.
		/// </summary>
		public void Dispose()
		{
			if (m_session != null)
			{
				m_session.OnEvent -= HandleSessionEvent;
				m_session = null;
			}
			if (m_effect != null)
			{
				StopCoroutine(m_effect);
				m_effect = null;
			}
			isPlaying = false;
			spinnedUser = null;
			timeRemaining = 0f;
		}

		private void HandleSessionEvent(Session.Event evt)
		{
			if (evt.type == Session.EventType.START_EVENT_PANEL)
			{
				isPlaying = true;
				spinnedUser = evt.param as UserModel;
				timeRemaining = SPIN_TIME;
			}
			else if (evt.type == Session.EventType.EFFECT_EVENT_PANEL)
			{
				var param = evt.param as EventPanelEventParam;
				if (param != null && param.user != null)
				{
					spinnedUser = param.user;
				}
				if (m_effect != null)
				{
					StopCoroutine(m_effect);
				}
				m_effect = StartCoroutine(PlayEffect());
			}
		}

		private IEnumerator PlayEffect()
		{
			isPlaying = true;
			while (timeRemaining > 0f)
			{
				yield return null;
			}
			OnEvent(EventType.PRE_FOCUS_USER);
			yield return new WaitForSeconds(STEP_TIME);
			OnEvent(EventType.PRE_FOCUS_BUILDING);
			yield return new WaitForSeconds(STEP_TIME);
			OnEvent(EventType.PRE_EMIT_EFFECT);
			yield return new WaitForSeconds(STEP_TIME);
			OnEvent(EventType.POST_EMIT_EFFECT);
			isPlaying = false;
			m_effect = null;
		}

		/// <summary>
		/// When the reels stop, the game that runs the user they fell on (its own player or the
		/// computer) draws the panel (Session.ChooseEventPanel) and applies it for all.
		/// </summary>
		private void Update()
		{
			if (timeRemaining > 0f)
			{
				timeRemaining = Mathf.Max(0f, timeRemaining - Time.deltaTime);
				if (timeRemaining == 0f && m_effect == null && spinnedUser != null && (spinnedUser.isNpc || spinnedUser.IsSameUser(m_session.self)))
				{
					var action = m_session.ChooseEventPanel();
					if (action != null)
					{
						spinnedUser.Execute(action);
					}
					isPlaying = m_effect != null;
				}
			}
		}
	}
}
