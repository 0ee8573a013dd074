using System;
using System.Collections.Generic;
using President.Models;

namespace President.Networking
{
    /// <summary>
    /// Dispatcher for sessions that are not multiplay. Actions are applied as they arrive, without
    /// waiting for gaps in the sequence to fill: an action at or below the version reached, or
    /// one already executed here (its relayed copy too), is dropped, and the version follows the highest id applied.
    /// </summary>
    public class WeakActionDispatcher : ActionDispatcher
    {
        /// <summary>
        /// Hashes of the latest executed actions, newest first.
        /// </summary>
        LinkedList<string> m_executedHashes = new LinkedList<string>();

        public WeakActionDispatcher(Session session, int version)
            : base(session, version)
        {
        }

        public override void Executed(ActionBase<UserModel> action, UserModel context, bool combined, bool speculative)
        {
            base.Executed(action, context, combined, speculative);

            m_executedHashes.AddFirst(action.hash);
            if (m_executedHashes.Count > 50)
                m_executedHashes.RemoveLast();
        }

        public override void Dispatch(PresidentAction action, Action<PresidentAction> callback)
        {
            // A copy outside the sequence (a room's relay) of an action executed here runs no second time.
            if (action != null && action.sequenceId <= 0 && m_executedHashes.Contains(action.hash))
                return;

            base.Dispatch(action, callback);
        }

        protected override void DispatchImpl(PresidentAction action, Action<PresidentAction> callback)
        {
            if (action.sequenceId <= m_version)
                return;

            m_version = action.sequenceId;
            OnUpdateVersion();

            if (m_executedHashes.Contains(action.hash))
                return;

            try
            {
                callback(action);
            }
            catch (Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                logger.Error("{0}", e);
            }
        }
    }
}
