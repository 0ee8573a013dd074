namespace President.Models
{
    using System.Collections.Generic;
    using President.Models.Defs;
    using President.Networking;

    /// <summary>
    /// モブ報酬の通知
    /// Tells the others in the room that the player got these rewards from a mob. The rewards are
    /// already in the player's wallet, so nothing changes here.
    /// </summary>
    [PresidentAction(ActionType.Social_mobRewardNotify)]
    [NotSequencial]
    [FriendSocialActionAttibute(isLocalActionForMe: true)]
    public class SocialMobRewardNotifyAction : PresidentAction
    {
        [SerializableField("mobId", "報酬をくれたモブ")]
        Def<MobDef>.Ref m_mob;

        [SerializableField("rewards", "受け取った報酬")]
        List<Reward> m_rewards = new List<Reward>();

        public SocialMobRewardNotifyAction()
        {
        }

        public SocialMobRewardNotifyAction(MobDef mob, List<Reward> rewards)
        {
            m_mob = mob.Reference;
            m_rewards = rewards;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            return true;
        }
    }

    static class SocialMobRewardNotifyActionExtensions
    {
        /// <summary>
        /// Executes only under a SocialActionExecutor. Otherwise nothing runs and null is returned.
        /// </summary>
        public static SocialMobRewardNotifyAction SocialMobTapNotify(this IHasUserExecutor user, MobDef mob, List<Reward> rewards)
        {
            var action = new SocialMobRewardNotifyAction(mob, rewards);
            if (user.executor is SocialActionExecutor)
                return user.Execute(action);
            return null;
        }
    }
}
