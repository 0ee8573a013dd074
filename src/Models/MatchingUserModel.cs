/*
 * Serializable player summary used in matchmaking, holding id, name, passport, rating, rank and
 * comment. The id and rank are stored as XorInt and converted to and from int through their
 * properties.
 */
namespace President.Models
{
    public class MatchingUserModel : IHasRank
    {
        [SerializableField("id", "ユーザーID")]
        [Optional]
        protected XorInt m_id;
        [SerializableField("name", "ユーザーの名前")]
        protected string m_name;
        [SerializableField("passport", "パスポート")]
        protected PassportModel m_passport;
        [SerializableField("rating", "称号")]
        protected RatingModel m_rating;
        [SerializableField("rank", "ランク")]
        protected XorInt m_rank;
        [SerializableField("comment", "コメント")]
        [Optional]
        protected CommentModel m_comment;

        public MatchingUserModel()
        {
        }

        /// <summary>
        /// Copies only name, passport and rating from the UserModel. The id, rank and comment keep
        /// their defaults until they are set through their properties.
        /// </summary>
        public MatchingUserModel(UserModel user)
        {
            m_name = user.name;
            m_passport = user.passport;
            m_rating = user.rating;
        }

        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public PassportModel passport
        {
            get { return m_passport; }
            set { m_passport = value; }
        }

        public RatingModel rating
        {
            get { return m_rating; }
        }

        public int rank
        {
            get { return m_rank; }
            // The int is cast back to XorInt, so the field keeps its wrapped form.
            set { m_rank = (XorInt)value; }
        }

        public string comment
        {
            get { return m_comment; }
            // Setting comment wraps the string in a new CommentModel, and the getter converts that
            // model back to a string.
            set { m_comment = new CommentModel(value); }
        }
    }
}
