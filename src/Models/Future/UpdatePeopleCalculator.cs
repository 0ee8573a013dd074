/*
 * Decides when one user's people list is refreshed. While the user is locked it re-checks ten
 * seconds later with no context. When ShouldUpdatePeople reports true it fires at once with the
 * user. Otherwise it never fires.
 */
using System;
using President.Models.Defs;

namespace President.Models.Future
{
    public class UpdatePeopleCalculator : Takable<UserModel>
    {
        private UserModel m_user;

        public UpdatePeopleCalculator(UserModel user)
        {
            m_user = user;
        }

        protected override void Take(UserModel context)
        {
            // The locked branch of GetNextEvent schedules an event with a null context, so a null
            // context must be skipped here rather than dereferenced.
            if (context != null)
            {
                context.TryUpdatePeople();
            }
        }

        protected override Event GetNextEvent()
        {
            if (m_user.IsLocked())
            {
                return new Event(TimeProvider.time + TimeSpan.FromSeconds(10), null);
            }
            else if (m_user.ShouldUpdatePeople())
            {
                return new Event(TimeProvider.time, m_user);
            }
            else
            {
                return Never;
            }
        }
    }
}
