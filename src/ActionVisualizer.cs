/*
 * Plays back an action's visual steps for multiplayer sessions: SetSession hooks Handle to the
 * session executor's OnStart, and Handle starts a coroutine that walks the action's Visualize
 * sequence, pausing at wait events until the action catches up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Networking;
using President.Models;

namespace President {
	namespace Grid {
		/// <summary>
		/// マルチ戦闘のアニメーションを視覚化するクラス
		/// </summary>
		public class ActionVisualizer : MonoBehaviour {
			PresidentExecutor m_currentExecutor;
			public void SetSession(Session session) {
				// Unhooks the previous executor so switching sessions doesn't leave Handle firing
				// for both.
				if(m_currentExecutor != null) {
					m_currentExecutor.OnStart -= Handle;
				}
				m_currentExecutor = session.executor;
				m_currentExecutor.OnStart += Handle;
			}

			void Handle(ActionBase<UserModel> action, UserModel user) {
				if(m_currentExecutor is MultiPlayExecutor) {
					StartCoroutine(Visualize(action, user));
				}
			}

			IEnumerator Visualize(ActionBase<UserModel> action, UserModel user) {
				foreach(var e in action.Visualize(user)) {
					switch(e) {
						case ActionBase.Event.WaitForCompletePrepare:
							// Finished also releases the wait, so an action that ends without
							// preparing doesn't stall the sequence.
							yield return StartCoroutine(WaitForCondition(() => (action.prepared || action.finished)));
							break;
						case ActionBase.Event.WaitForCompleteExecute:
							yield return StartCoroutine(WaitForCondition(() => (action.executed || action.finished)));
							break;
					}
				}
			}

			IEnumerator WaitForCondition(System.Func<bool> cond) {
				// yield return 0 resumes on the next frame, so the condition is polled once per
				// frame.
				while(!cond()) {
					yield return 0;
				}
			}
		}
	}
}
