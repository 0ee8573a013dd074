/*
 * Runs actions locally with no reply to wait for: each one goes through Prepare, Execute, Success
 * and Finish in a single call. When syncComplete is set, a CompleteSceneAction is instead
 * retargeted to the original user from the pseudo login model and synced, and it finishes only
 * when OnCompleteSync fires.
 */
using UnityEngine;
using President.Models;

namespace President.Networking
{
    public class PseudoExecutor : PresidentExecutor
    {
        private bool m_syncComplete;

        public PseudoExecutor(Session session, bool syncComplete) : base(session)
        {
            m_syncComplete = syncComplete;
        }

        /// <summary>
        /// Uses the action's own executingContext, so that must already be set.
        /// </summary>
        public void Dispatch(ActionBase<UserModel> action)
        {
            action.self = Session.current.user;
            Dispatch(action.executingContext, action);
        }

        private void Dispatch(UserModel context, ActionBase<UserModel> action)
        {
            StartAction(action, context);

            action.Prepare(context);
            action.Execute(context);
            action.Success();
            action.Finish(context);
        }

        protected override void ExecuteImpl(UserModel context, ActionBase<UserModel> action)
        {
            action.self = Session.current.user;
            action.executingContext = context;

            if (m_syncComplete && action is CompleteSceneAction)
            {
                var originalUser = (Session.current.sourceLoginModel as PseudoLoginModel).originalUser;
                (action as CompleteSceneAction).userId = originalUser.id;
                action.self = originalUser;
                action.executingContext = originalUser;
                // Subscribed before Sync so the finish handler is in place whenever completion is
                // reported.
                action.OnCompleteSync += (x) => 
                {
                    action.Finish(originalUser);
                };
                action.Sync(originalUser);
            }
            else
            {
                Dispatch(action);
            }
        }
    }
}
