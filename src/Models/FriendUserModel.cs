/*
 * Holds the follow and follower lists with their totals and grows the lists page by page. Load
 * fetches a whole FriendUserModel through HttpManager. AddLoadFollows and AddLoadFollowers then
 * request the next ten entries starting at the current list length, append what arrives and call
 * Emit so OnEvent subscribers can refresh. The two counts come from the payload and paging never
 * changes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Apis;
using UnityEngine;
using Action = System.Action;

namespace President.Models
{
    /// <summary>
    /// フレンド一覧、フォロー／フォロワー一覧に使用
    /// </summary>
    public class FriendUserModel
    {
        //フォロー／フレンド きめ細かく使いわけて
        [SerializableField("follows")]
        private List<UserRelationshipModel> m_follows;

        //フォロワー
        [SerializableField("followers")]
        private List<UserRelationshipModel> m_followers;

        //フォロー数
        [SerializableField("followCount")]
        private XorInt m_followCount;

        //フォロワー数
        [SerializableField("followerCount")]
        private XorInt m_followerCount;


        /// <summary>
        /// Starts as an empty delegate so Emit can invoke it with no subscribers and no null check.
        /// </summary>
        private Action _eventHandler = () => {};
        public event Action OnEvent
        {
            add { _eventHandler += value; }
            remove { _eventHandler -= value; }
        }

        public FriendUserModel() { }


        public List<UserRelationshipModel> follows { get { return m_follows; } }
        public List<UserRelationshipModel> followers { get { return m_followers; } }
        public int followCount { get { return m_followCount; } }
        public int followerCount { get { return m_followerCount; } }

        /// <summary>
        /// フレンド情報Load
        /// </summary>
        public static YieldInstruction Load(
            System.Action<FriendUserModel> callback)
        {
            return HttpManager.I.FriendUserList(callback);
        }

        /// <summary>
        /// Fetches user summaries for the given ids as a separate UserMinListModel and does not
        /// touch any FriendUserModel instance.
        /// </summary>
        public static YieldInstruction LoadVisitors(
            List<int> userIds,
            System.Action<UserMinListModel> callback)
        {
            return HttpManager.I.GetUserInfo(userIds, callback);
        }

        ///<summary>
        ///json上に帰って来たフォローリストに追加する
        ///</summary>
        public YieldInstruction AddLoadFollows()
        {
            // The offset is the number of entries already held, so with 20 follows loaded the
            // request starts at 20 and asks for 10 more. m_follows must be non-null before
            // calling, or reading Count throws.
            return HttpManager.I.FollowUserList(
                _offset: m_follows.Count,
                _length: 10,
                callback: (UserMinListModel m) => {
                    m_follows.AddRange(m.users);
                    Emit();
                }
            );
        }

        ///<summary>
        ///json上に帰って来たフォロワーリストに追加する
        ///</summary>
        public YieldInstruction AddLoadFollowers()
        {
            return HttpManager.I.FollowerUserList(
                _offset: m_followers.Count,
                _length: 10,
                callback: (UserMinListModel m) => {
                    m_followers.AddRange(m.users);
                    Emit();
                }
            );
        }

        /// <summary>
        /// Invokes every OnEvent subscriber synchronously. Both paging callbacks call it right
        /// after appending.
        /// </summary>
        public void Emit()
        {
            _eventHandler();
        }
    }
}
