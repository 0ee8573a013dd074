/*
 * Flushes the session's insufficient-resource record whenever it is marked dirty and is not
 * locked. Take runs the subclass's Action and then clears the dirty flag. One subclass writes the
 * record to player prefs under the user's area id and saves it. The other sends an
 * UpdateInsufficientResourcesAction through the user.
 */
namespace President.Models.Future
{
    public abstract class InsufficientsCalculator : Takable<Session>
    {
        protected Session m_session = null;

        public InsufficientsCalculator(Session session)
        {
            m_session = session;
        }

        protected override void Take(Session session)
        {
            Action(session.buildings.insufficients);
            // Clearing the flag after Action keeps GetNextEvent quiet until the record is dirtied
            // again.
            session.buildings.insufficients.isDirty = false;
        }

        protected override Event GetNextEvent()
        {
            if (!m_session.buildings.insufficients.IsLocked())
            {
                if (m_session.buildings.insufficients.isDirty)
                {
                    // An event at the current time makes the flush happen immediately.
                    return new Event(TimeProvider.time, m_session);
                }
            }

            return Never;
        }

        protected abstract void Action(InsufficientResources insufficients);
    }

    public class SingleInsufficientsCalculator : InsufficientsCalculator
    {
        public SingleInsufficientsCalculator(Session session) : base(session)
        {
        }

        protected override void Action(InsufficientResources insufficients)
        {
            SingletonBehaviour<App.Main>.Instance.playerPrefsModel.SetInsufficients(m_session.user.areaId, insufficients);
            SingletonBehaviour<App.Main>.Instance.playerPrefsModel.Save();
        }
    }

    public class MultiInsufficientsCalculator : InsufficientsCalculator
    {
        public MultiInsufficientsCalculator(Session session) : base(session)
        {
        }

        protected override void Action(InsufficientResources insufficients)
        {
            m_session.user.Execute(new UpdateInsufficientResourcesAction(insufficients));
        }
    }
}
