/*
 * Represents another user as seen from the current player: id, name, area, comment, follow flags,
 * level, online state, happening, compatible version, passport, region and rating. It is the
 * element type of the friend and search lists. Follow flags change through UpdateFollow, which
 * raises OnEvent. SetFollow sends the follow or unfollow request and, after a follow, checks
 * follow missions.
 */
using System;
using UnityEngine;
using President.Models.Apis;
using Action = System.Action;

namespace President.Models
{
    public class UserRelationshipModel : IHasCompatibleVersion, IMinimumUserModel, IUserRelationshipModel
    {
        [SerializableField("id", "ユーザーのID")]
        protected XorInt m_id;
        [SerializableField("name", "ユーザーの名前")]
        protected string m_name;
        [SerializableField("areaId", "areaId")]
        [Optional]
        private XorInt m_areaId;
        [SerializableField("comment", "コメント")]
        [Optional]
        protected CommentModel m_comment;
        [Optional]
        [SerializableField("follow", "フォローしているか")]
        protected bool m_follow;
        [Optional]
        [SerializableField("follower", "フォローされているか")]
        protected bool m_follower;
        [SerializableField("levelId", "")]
        [Optional]
        protected XorInt m_level;
        [SerializableField("isOnline", "オンラインかどうか")]
        [TemporaryOptional]
        protected bool m_isOnline;

        [TemporaryOptional]
        [SerializableField("happening", "発生しているハプニング")]
        protected string m_happening;

        [TemporaryOptional]
        [SerializableField("acv", "訪問に必要なアプリ内部バージョン")]
        protected XorInt m_compatibleVersion = new XorInt(1);

        [TemporaryOptional]
        [SerializableField("passport", "モデル設定")]
        protected PassportModel m_passport = new PassportModel();

        [SerializableField("region", "ユーザーのリージョン")]
        protected string m_region;
        [SerializableField("rating", "レーティング")]
        protected RatingModel m_rating;


        /// <summary>
        /// Initialized to an empty lambda so Emit can fire it with no subscribers.
        /// </summary>
        public event Action OnEvent = () => { };

        public UserRelationshipModel(){}
        /// <summary>
        /// Sets only id, region and area. Name, rating and the rest stay at their defaults, so
        /// rating is null and rateImage throws until rating is filled.
        /// </summary>
        public UserRelationshipModel(int userId, string region, int areaId = 1)
        {
            id = userId;
            m_region = region;
            m_areaId = areaId;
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
        public int areaId { get { return m_areaId; } }
        public string comment { get { return m_comment; } }

        public bool follow { get { return m_follow; } }
        public bool follower { get { return m_follower; } }
        public int level { get { return m_level; } }
        public bool isOnline { get { return m_isOnline; } }
        public string happening { get { return m_happening; } }
        public int compatibleVersion { get { return m_compatibleVersion; } }
        public PassportModel passport { get { return m_passport; } }
        public string region
        {
            get { return m_region; }
        }

        public RatingModel rating
        {
            get {  return m_rating; }
        }

        public static void SetFollow(
            int userId,
            bool follow,
            Action<FriendUserModel> callback)
        {
            // The callback may be null. Only the follow branch runs the FollowCondition mission
            // check, and it does so after the callback has handled the new FriendUserModel.
            if( follow )
            {
                HttpManager.I.Follow(
                    userId,
                    (FriendUserModel m) => {
                        if(callback != null) callback(m);
                        Session.current.user.missions.CheckCondition<FollowCondition>(null);
                    });
            }else{
                HttpManager.I.Unfollow(
                    userId,
                    (FriendUserModel m) => {
                        if(callback != null) callback(m);
                    }
                );
            }
        }

        /// <summary>
        /// Overwrites both flags, then raises OnEvent so subscribers see the new state.
        /// UserMinListModel.UpdateFollow reaches entries through this method.
        /// </summary>
        public void UpdateFollow(bool follow, bool follower)
        {
            m_follow = follow;
            m_follower = follower;
            Emit();
        }

        public void Emit()
        {
            OnEvent();
        }

        // idからspriteでやりたいのでこっち
        public SpriteRepresentation rateImage { get { return SpriteRepresentation.Rate(rating.def.fileNameBig); } }

        /// <summary>
        /// Builds a placeholder user named "dummy" at level 99 with a dummy rating. Its id stays 0
        /// and its region stays null.
        /// </summary>
        public static UserRelationshipModel CreateDummy()
        {
            var user = new UserRelationshipModel();
            user.m_rating = new RatingModel();
            user.m_rating.SetDummy();
            user.m_name = "dummy";
            user.m_level = 99;
            return user;
        }


    }
}
