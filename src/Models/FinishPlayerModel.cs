namespace President.Models
{
    /// <summary>
    /// A player as the result of a finished match shows them.
    /// </summary>
    public class FinishPlayerModel : IMinimumUserModel, IHasUserId
    {
        [SerializableField("id", "ユーザID")]
        protected XorInt m_id;

        [SerializableField("name", "ユーザ名")]
        protected string m_name;

        [SerializableField("passport", "パスポート"), Optional]
        protected PassportModel m_passport;

        [SerializableField("people", "人口"), Optional]
        protected XorLong m_people = new XorLong();

        public FinishPlayerModel()
        {
        }

        /// <summary>
        /// Takes the user's id, name, passport and current population.
        /// </summary>
        public FinishPlayerModel(UserModel user)
        {
            m_id = user.id;
            m_name = user.name;
            m_passport = user.passport;
            m_people = user.population.currentPeople;
        }

        public int id { get { return m_id; } }

        public string name { get { return m_name; } }

        public PassportModel passport { get { return m_passport; } }

        public long people { get { return m_people; } }
    }
}
