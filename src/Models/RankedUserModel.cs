/*
 * Adds a rank, kept as XorInt, to FinishPlayerModel. The UserModel constructor copies the user's
 * rank after base(user) runs.
 */
namespace President.Models
{
    public class RankedUserModel : FinishPlayerModel
    {
        [SerializableField("rank", "ランク")]
        protected XorInt m_rank;

        public RankedUserModel()
        {
        }

        public RankedUserModel(UserModel user) : base(user)
        {
            m_rank = user.rank;
        }

        public int rank
        {
            get { return m_rank; }
            set { m_rank = (XorInt)value; }
        }
    }
}
