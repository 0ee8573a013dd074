/*
 * Applies server actions strictly in sequence order. Dispatch passes unsequenced and error actions
 * straight to the callback, drops those at or below the session's current sequence id, and queues
 * the rest. DispatchImpl runs DispatchOnce repeatedly; each pass executes the single pending
 * action whose id is version + 1, advances the version and discards stale entries. When nothing
 * can run, a stall timestamp is set. OnTick then raises OnRequest after one configured duration
 * and reports an inconsistent-action error after another. Hashes of recently executed actions
 * suppress duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Networking
{
	public class ActionDispatcher
	{
		protected static Logger logger = new Logger("networking");

		private bool m_requested = false;
		private bool m_errorProcessed = false;

		protected Session m_session;
		protected int m_version = 0;

		public System.Action OnRequest;

		public ActionDispatcher(Session session, int version)
		{
			m_session = session;
			m_version = version;
		}

		private DateTime? m_inconsistentActionAt = null;
		private LinkedList<PresidentAction> m_pendingActions = new LinkedList<PresidentAction>();

		/// <summary>
		/// Holds up to 50 recent action hashes, newest first; the 51st insert drops the oldest.
		/// </summary>
		private LinkedList<string> m_executedActions = new LinkedList<string>();

		public int version
		{
			get { return m_version; }
		}

		public virtual int estimatedVersion
		{
			get { return m_version; }
		}

		public virtual void Executed(ActionBase<UserModel> action, UserModel context, bool combined, bool speculative)
		{
			AddAndClean(action as PresidentAction);
		}

		public virtual void SyncStarted(ActionBase<UserModel> action)
		{}

		protected void AddAndClean(PresidentAction action)
		{
			m_executedActions.AddFirst(action.hash);
			if (m_executedActions.Count > 50)
				m_executedActions.RemoveLast();
		}

		public virtual void Dispatch(PresidentAction action, Action<PresidentAction> callback)
		{
			if (action == null)
				return;

			// A sequence id of zero or less means the action is unsequenced, so it bypasses the
			// queue and does not move the version.
			if (action.sequenceId <= 0 || action is ErrorAction)
			{
				callback(action);
				return;
			}

			// Already-applied actions are compared against the session's sequence id, not this
			// dispatcher's version.
			if (action.sequenceId <= m_session.currentSequenceId)
				return;

			DispatchImpl(action, callback);
		}

		protected virtual void DispatchImpl(PresidentAction action, Action<PresidentAction> callback)
		{
			m_pendingActions.AddLast(action);

			int dispatchedCount = 0;
			
			while (DispatchOnce(callback))
			{
				//loop内で無限ループする可能性もあるが、正直管理しきれないのでそのままにしておく。これを理由に問題の発見が遅れるとイヤだし
				dispatchedCount++;
			}
			if (dispatchedCount == 0)
			{
				// The timer starts only if it is not already running and the action is ahead. For
				// example, with version 10, action 12 arriving without 11 starts it.
				if (m_inconsistentActionAt == null && action.sequenceId > m_version)
					m_inconsistentActionAt = DateTime.Now;
			}
			else
			{
				// Progress restarts the stall timer, or clears it when nothing is left waiting, and
				// allows a new resync request on the next stall.
				m_requested = false;
				m_inconsistentActionAt = m_pendingActions.Count > 0 ? DateTime.Now : null;
			}
		}

		protected virtual void OnUpdateVersion()
		{}

		private bool DispatchOnce(Action<PresidentAction> callback)
		{
			bool findSequence = false;
			var current = m_pendingActions.First;
			while (current != null)
			{
				// With version 10, only action 11 runs in this pass; 12 waits for the next loop
				// iteration, after the version becomes 11.
				if (current.Value.sequenceId == m_version + 1)
				{
					findSequence = true;
					try
					{
						//アクションが多方面から送られて来て、二重で処理される場合がある
						//ひとまずこういう精算回避を入れておくけど、抜本的な対策は考えた方がいいかもしれない
						if (!m_executedActions.Any(x => x == current.Value.hash))
						{
							callback(current.Value);
						}
					}
					catch (Exception e)
					{
						ExceptionDebugger.DetectUnsupportedException(e);
						logger.Error("{0}", e);
					}
					finally
					{
						// The version advances and the entry is removed even when the callback
						// throws or is skipped as a duplicate, so one bad action cannot block the
						// queue.
						m_version++;
						OnUpdateVersion();

						m_pendingActions.Remove(current);
					}
					break;
				}
				current = current.Next;
			}
			// 自分の持ってるアクションが反映済みだったら消す
			current = m_pendingActions.First;
			while (current != null)
			{
				var next = current.Next;
				// Removes everything at or below the new version, including other entries with the
				// same sequence id.
				if (current.Value.sequenceId <= m_version)
				{
					m_pendingActions.Remove(current);
				}
				current = next;
			}

			// Returns true when an action was consumed, so DispatchImpl keeps looping until it
			// reaches a gap.
			return findSequence;
		}

		public void OnTick()
		{
			if (m_inconsistentActionAt != null)
			{
				var elapsed = DateTime.Now - (DateTime)m_inconsistentActionAt;
				// The request fires at most once per stall, because m_requested resets only on
				// progress. Through the else branch, the error check runs only on ticks where the
				// request branch is not taken, and m_errorProcessed is never reset.
				if (elapsed > ConstantsDef.Instance.inconsistentActionDuration && !m_requested)
				{
					m_requested = true;
					OnRequest.SafeInvoke();
				}
				else if (elapsed > ConstantsDef.Instance.inconsistentErrorDuration && !m_errorProcessed)
				{
					m_errorProcessed = true;
					MultiPlayManager.Instance.DetectError(Error.CreateUnknown("inconsistent action").AssignCode(ClientErrorCode.INCONSISTENT_ACTION));
				}
			}
		}

		public virtual void OnPushExecutor(PresidentExecutor executor)
		{ }
	}
}
