/*
 * Shares the entry endpoint and response type with AttackEntry, but posts only the target user id
 * and no retry count.
 */
using UnityEngine;


using President.Networking;
using President.Models;

namespace President.Models.Apis
{
    [EntryPoint("/attack/entry")]
    public class AttackRevengeEntry : Api<UserRelationshipModel>
    {
        [PostParam("targetUserId", "飛ぶ先のユーザーID")]
        protected int m_userId;

        public AttackRevengeEntry(int userId)
        {
            m_userId = userId;
        }

    }
}
