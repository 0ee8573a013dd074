using System;
using President.Models;

namespace President.Networking
{
    /// <summary>
    /// Runs an action locally at once (StartAction, Prepare, Execute) and syncs it to the server.
    /// Finish waits for the server's answer, so a refused action reaches FinishImpl as failed and
    /// can undo what Prepare spent. Actions that arrived from the server (they carry a sequence
    /// id) are applied as remote actions and are not sent back.
    /// </summary>
    public class SinglePlayExecutor : PresidentExecutor
    {
        public SinglePlayExecutor(Session session) : base(session)
        {
        }

        protected override void ExecuteImpl(UserModel context, ActionBase<UserModel> action)
        {
            ExecuteLocally(context, action);
        }

        /// <summary>
        /// The single play run. Subclasses that route only some actions elsewhere use it for the
        /// others.
        /// </summary>
        protected void ExecuteLocally(UserModel context, ActionBase<UserModel> action)
        {
            action.self = Session.current.user;
            action.executingContext = context;

            var presidentAction = action as PresidentAction;
            if (presidentAction != null && presidentAction.sequenceId > 0)
            {
                action.isRemoteAction = true;
            }

            StartAction(action, context);

            var error = Do(() => action.Prepare(context));
            if (error != null)
            {
                TryHandleError("error in Prepare: {0}", error);
                action.FailSync();
                FinishAction(context, action);
                return;
            }

            ExecuteAction(action, context, false, !action.isRemoteAction);
            error = Do(() => action.Execute(context));
            if (error != null)
            {
                TryHandleError("error in Execute: {0}", error);
                action.FailSync();
                FinishAction(context, action);
                return;
            }

            if (action.isRemoteAction)
            {
                // Already known to the server: nothing to send.
                action.Success();
                FinishAction(context, action);
                return;
            }

            action.OnCompleteSync += x => FinishAction(context, action);

            error = Do(() => { action.Sync(context); return true; });
            if (error != null)
            {
                TryHandleError("error in Sync: {0}", error);
                action.FailSync();
            }
        }

        void FinishAction(UserModel context, ActionBase<UserModel> action)
        {
            if (action.finished)
            {
                return;
            }

            var error = Do(() => action.Finish(context));
            if (error != null)
            {
                TryHandleError("error in Finish: {0}", error);
            }
        }

        /// <summary>
        /// A phase that only returned false is an expected outcome. Anything that threw is logged
        /// and reported as a critical client error.
        /// </summary>
        void TryHandleError(string format, Exception ex)
        {
            if (ex is ActionFailedException)
            {
                return;
            }

            string message = string.Format(format, ex);
            logger.Error("{0}", message);
            DetectError(new ClientError(message, ErrorType.CRITICAL));
        }
    }
}
