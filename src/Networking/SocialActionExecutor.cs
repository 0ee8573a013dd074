using System;
using President.Models;

namespace President.Networking
{
    /// <summary>
    /// Executor while friends visit a city. Friend-social actions (FriendSocialActionAttibute) go
    /// to the other visitors through the server: those marked local for me run here at once, the
    /// others stay pending until their copy comes back through ExecuteOnOthers. Every other action
    /// plays as in single play.
    /// </summary>
    public class SocialActionExecutor : MultiPlayExecutor
    {
        public SocialActionExecutor(Session session) : base(session)
        {
        }

        protected override void ExecuteImpl(UserModel context, ActionBase<UserModel> action)
        {
            var attr = action.GetType().GetAttribute<FriendSocialActionAttibute>();
            if (attr == null)
            {
                ExecuteLocally(context, action);
                return;
            }

            action.self = Session.current.user;
            action.executingContext = context;

            StartAction(action, context);

            var error = Do(() => action.Prepare(context));
            if (error != null)
            {
                action.FailSync();
                action.Finish(context);
                return;
            }

            if (attr.isLocalActionForMe)
            {
                // Runs to the end here; the copy sent to the others is not waited for.
                ExecuteAction(action, context, false, true);
                error = Do(() => action.Execute(context));
                if (error != null)
                {
                    logger.Error("error in Execute: {0}", error);
                    action.FailSync();
                    action.Finish(context);
                    return;
                }

                action.Finish(context);
                Do(() => { action.Sync(context); return true; });
                return;
            }

            if ((error = Do(() => { action.Sync(context); return true; })) == null)
            {
                m_pendingActions[action.hash] = action;
            }
            else
            {
                action.FailSync();
                action.Finish(context);
            }
        }
    }
}
