namespace President.Models
{
    using System.Collections.Generic;
    using President.Models.Defs;
    using President.Networking;

    /// <summary>
    /// モブの報酬
    /// A mob's message hands its rewards to the user.
    /// </summary>
    [PresidentAction(ActionType.MobMessage_reward)]
    [MultiPlayAction(false)]
    public class CollectMobAction : PresidentAction
    {
        [SerializableField("mobId", "報酬をくれたモブ")]
        Def<MobDef>.Ref m_mob;

        [SerializableField("rewards", "報酬"), OverwriteField]
        List<Reward> m_rewards = new List<Reward>();

        public CollectMobAction()
        {
        }

        public CollectMobAction(MobDef mob, List<Reward> rewards)
        {
            m_mob = mob.Reference;
            m_rewards = rewards;
        }

        public override bool IsCollectingAction()
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel context)
        {
            // Only a user this client manages gets the rewards here.
            if (IsManageable(context) && m_rewards != null)
            {
                context.GetRewards(m_rewards, false);
            }
            return true;
        }
    }
}
