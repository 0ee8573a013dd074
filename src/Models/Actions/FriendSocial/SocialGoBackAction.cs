/*
 * When the player is in a city that is not their own, schedules a switch of the game state back to
 * single play one frame later; in their own city it only returns true.
 */
namespace President.Models.Actions.FriendSocial
{
    using President.App;
    using System;
    using UnityEngine;

    [PresidentAction(ActionType.Social_goBack)]
    [NotNeedSenderObject]
    [FriendSocialActionAttibute(isLocalActionForMe: false)]
    [Version(107)]
    public class SocialGoBackAction : PresidentAction
    {
        public SocialGoBackAction()
            : base()
        {
        }

        public override bool ExecuteImpl(UserModel context)
        {
            if (!currentSession.isMyCity)
            {
                UnityUtils.InvokeAfterFrame(Main.Instance, () =>
                {
                    Main.Instance.GetState().GoToSingle();
                });
            }
            return true;
        }
    }
}
