/*
 * UserInfoModel is the reply model of the UserInfo request. It is read-only, because every value
 * comes from serialized fields and no member sets them. XorInt fields are unwrapped through value,
 * and the rating is resolved from its definition reference on each read. Region and areaId are
 * temporarily optional, so they may be missing from a reply. The follow flags come from the
 * separate "isFollow" and "isFollower" keys.
 */
using President.Models.Defs;

namespace President.Models
{
    public class UserInfoModel : IMinimumUserModel, IUserRelationshipModel
    {
        [SerializableField("userId")]
        protected XorInt m_userId;

        public int id
        {
            get
            {
                // Unwraps the XorInt on every read.
                return m_userId.value;
            }
        }

        [SerializableField("name")]
        protected string m_name;

        public string name
        {
            get
            {
                return m_name;
            }
        }

        [SerializableField("region")]
        [TemporaryOptional]
        protected string m_region;

        public string region
        {
            get
            {
                // Read from the "region" key, which may be absent.
                return m_region;
            }
        }

        [SerializableField("comment")]
        protected string m_comment;

        public string comment
        {
            get
            {
                return m_comment;
            }
        }

        [SerializableField("ratingId")]
        protected Def<RatingDef>.Ref m_ratingId;

        public RatingDef rate
        {
            get
            {
                // Resolves the rating definition reference on every read.
                return m_ratingId.Value;
            }
        }

        [SerializableField("areaId")]
        [TemporaryOptional]
        protected XorInt m_areaId;

        public int areaId
        {
            get
            {
                // Read from "areaId", which may be absent.
                return m_areaId.value;
            }
        }

        [SerializableField("passport")]
        protected PassportModel m_passport;

        public PassportModel passport
        {
            get
            {
                // Returned as the deserialized PassportModel instance itself, not a copy.
                return m_passport;
            }
        }

        [SerializableField("rank")]
        protected XorInt m_rank;

        public int rank
        {
            get
            {
                return m_rank.value;
            }
        }

        [SerializableField("isFollow")]
        protected bool m_follow;

        public bool follow
        {
            get
            {
                // Comes from the "isFollow" key.
                return m_follow;
            }
        }

        [SerializableField("isFollower")]
        protected bool m_follower;

        public bool follower
        {
            get
            {
                // Comes from the "isFollower" key, separate from follow.
                return m_follower;
            }
        }
    }
}
