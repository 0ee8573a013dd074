using System;

namespace President.Models
{
    /// <summary>
    /// 基準人口の更新
    /// The area's population passed the base population that missions are unlocked by
    /// (AreaModel.lastPeople), which then moves up to it.
    /// </summary>
    [PresidentAction(ActionType.User_updateLastPeople)]
    [MultiPlayAction(false)]
    public class UpdateLastPeopleAction : PresidentAction
    {
        [SerializableField("people", "新しい基準人口")]
        protected XorInt m_people;

        public UpdateLastPeopleAction()
        {
        }

        public UpdateLastPeopleAction(int people)
        {
            m_people = people;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            // The base only ever rises.
            if (user.area.lastPeople < m_people)
            {
                user.area.lastPeople = m_people;
            }
            user.SetDirty(false, false);
            return true;
        }
    }

    static class UpdateLastPeopleActionExtensions
    {
        /// <summary>
        /// True when the user's population is above the base population.
        /// </summary>
        public static bool ShouldUpdatePeople(this UserModel user)
        {
            return user.area != null && user.population.currentPeople > user.area.lastPeople;
        }

        /// <summary>
        /// Raises the base population to the current population when it is behind.
        /// </summary>
        public static UpdateLastPeopleAction TryUpdatePeople(this UserModel user)
        {
            if (!user.ShouldUpdatePeople())
            {
                return null;
            }
            var people = (int)Math.Min(user.population.currentPeople, int.MaxValue);
            return user.Execute(new UpdateLastPeopleAction(people));
        }
    }
}
