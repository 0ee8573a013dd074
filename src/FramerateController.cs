/*
 * Sets Unity's target frame rate once per frame from the highest State among registered
 * requesters, capped by a maximum rate. An explicit FrameRate value bypasses requesters and cap. A
 * higher or equal request takes effect at once and restarts the idle timer, while a lower one
 * steps the state down gradually through timed idle thresholds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using President;

namespace President
{
	public class FramerateController : SingletonBehaviour<FramerateController> {
		public enum State {
			SLEEP = 0,
			NOT_ACTIVE = 1,
			KEEP_ACTIVE = 2,
			ACTIVE = 3,
			HANDLING_USER_INPUT = 4,
		}

		float m_lastKeepOrUpgrade;
		State m_lastRate = State.ACTIVE;

		List<IFramerateRequester> m_requesters = new List<IFramerateRequester>();
		/// <summary>
		/// Upper bound in frames per second; with the default of 30 no state's rate is reduced.
		/// </summary>
		float m_maxRate = 30f;

		public int FrameRate {
			set {
				m_framerate = value;
			}
		}

		public State state {
			get {
				return m_lastRate;
			}
		}

		protected void Awake() {
			m_lastKeepOrUpgrade = Time.realtimeSinceStartup;
		}

		int? m_framerate;

		public void Register(IFramerateRequester requester) {
			m_requesters.Add(requester);
		}

		public void Unregister(IFramerateRequester requester) {
			m_requesters.Remove(requester);
		}

		public void SetMaxRate(float maxRate) {
			m_maxRate = maxRate;
		}

		protected void LateUpdate() {
			// Once FrameRate is set, the state and timer are no longer updated here.
			if (m_framerate != null) {
				Application.targetFrameRate = m_framerate.Value;
				return;
			}

			var now = Time.realtimeSinceStartup;

			var curRate = (State)m_requesters.Select(x => (int)x.GetRate()).MaxOrDefault(x => x);

			if (m_lastRate <= curRate) {
				m_lastRate = curRate;
				m_lastKeepOrUpgrade = now;
			}else { // active -> idle
				// dt counts from the last equal or higher request, not from the last step down.
				// For example, leaving ACTIVE with no requests: next frame KEEP_ACTIVE at 30 fps,
				// NOT_ACTIVE at 15 fps once 3 s have passed, and SLEEP at 10 fps once 20 s have
				// passed since that same last request. ACTIVE steps down with no time check.
				var dt = now - m_lastKeepOrUpgrade;

				if (m_lastRate == State.HANDLING_USER_INPUT && dt > 0.5f) {
					m_lastRate = State.ACTIVE;
				}else if (m_lastRate == State.ACTIVE) {
					m_lastRate = State.KEEP_ACTIVE;
				}else if (m_lastRate == State.KEEP_ACTIVE && dt > 3) {
					m_lastRate = State.NOT_ACTIVE;
				}else if (m_lastRate == State.NOT_ACTIVE && dt > 20) {
					m_lastRate = State.SLEEP;
				}
			}

			Application.targetFrameRate = (int)(Mathf.Min(GetRateValue(m_lastRate), m_maxRate));
		}

		protected float GetRateValue(State state) {
			switch (state) {
			case State.HANDLING_USER_INPUT:
				return 30f;
			case State.KEEP_ACTIVE:
			case State.ACTIVE:
				return 30f;
			case State.NOT_ACTIVE:
				return 15f;
			case State.SLEEP:
				return 10f;
			default:
				throw new InvalidOperationException();
			}
		}
	}
}
