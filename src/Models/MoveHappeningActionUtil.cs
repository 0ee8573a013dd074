namespace President.Models
{
    /// <summary>
    /// Lookup shared by the monster happening actions.
    /// </summary>
    static class MoveHappeningActionUtil
    {
        /// <summary>
        /// The monster with this id in the session, or null when it is gone.
        /// </summary>
        public static MoveHappeningModel Get(Session session, int userHappeningId)
        {
            MoveHappeningModel happening;
            return session.happenings.moveHappenings.TryGetValue(userHappeningId, out happening) ? happening : null;
        }
    }
}
