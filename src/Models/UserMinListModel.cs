/*
 * Holds a list of user summaries together with a change event. Static helpers fetch recommended
 * users, or users matching a code, through HttpManager. UpdateFollow copies follow flags from a
 * single-user response into the matching entry, and Emit notifies OnEvent subscribers.
 */
using System;
using System.Collections.Generic;
using President.Models.Apis;
using UnityEngine;
using Action = System.Action;

namespace President.Models
{
    public class UserMinListModel
    {
        [SerializableField("users")]
        protected List<UserRelationshipModel> m_users;


        private Action _eventHandler = () => {};
        public event Action OnEvent
        {
            add { _eventHandler += value; }
            remove { _eventHandler -= value; }
        }

        public List<UserRelationshipModel> users { get { return m_users; } }

        /// <summary>
        /// おすすめ取得
        /// </summary>
        public static YieldInstruction SearchRecomend(Action<UserMinListModel> callback)
        {
            return HttpManager.I.RecomendUserList(callback);
        }

        public static YieldInstruction SearchFromCode(string code, Action<Error, UserMinListModel> callback)
        {
            return HttpManager.I.SearchUserListFromCode(code, callback);
        }

        public void UpdateFollow(TargetUserMinListModel model)
        {
            var user = model.user;
            // Matches by id and stops at the first hit. An id that is not in the list changes
            // nothing, and a null list throws. The entry raises its own OnEvent, not this list's.
            for (int i = 0; i < m_users.Count; i++)
            {
                if( m_users[i].id == user.id)
                {
                    m_users[i].UpdateFollow(user.follow, user.follower);
                    break;
                }
            }
        }

        public void Emit()
        {
            _eventHandler();
        }
    }
}
