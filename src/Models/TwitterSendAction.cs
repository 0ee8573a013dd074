/*
 * Defines the Twitter send action and an extension that runs it through the user's executor.
 * Executing it changes nothing on the user model and reports success.
 */
using UnityEngine;

using President.Models;
using President.Models.Apis;

namespace President.Models
{
    [PresidentActionAttribute(ActionType.Twitter_send, "Twitter送信")]
    public class TwitterSendAction : PresidentAction
    {
        public TwitterSendAction()
        {

        }

        public override bool ExecuteImpl(UserModel user)
        {
            return true;
        }
    }

    static class TwitterSendActionExteions
    {
        public static TwitterSendAction TwitterSend(this IHasUserExecutor user)
        {
            return user.Execute<TwitterSendAction>(new TwitterSendAction());
        }
    }

}
