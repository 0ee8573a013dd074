namespace President.Models
{
    /// <summary>
    /// Login for watching a multiplayer match to bet on it: the match as a multi login, plus the
    /// odds, the recorded actions to replay and the result.
    /// </summary>
    public class BetMultiLoginModel : MultiLoginModel
    {
        [SerializableField("betInfo", "賭けの情報")]
        protected BetInfo m_betInfo;

        public BetMultiLoginModel()
        {
        }

        public BetInfo betInfo { get { return m_betInfo; } }
    }
}
