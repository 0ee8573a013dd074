/*
 * Offers one event at the area setting's end time; handling it finishes the session passed with
 * it.
 */
namespace President.Models.Future
{
    public class FinishSessionCalculator : Takable<Session>
    {
        private Session m_session = null;

        public FinishSessionCalculator(Session session)
        {
            m_session = session;
        }

        protected override void Take(Session context)
        {
            context.Finish(false);
        }

        protected override Event GetNextEvent()
        {
            // After the session is finished, Never stops the end time from being offered again.
            if (m_session.isFinished)
            {
                return Never;
            }
            return new Event(m_session.areaSetting.endAt, m_session);
        }
    }
}
