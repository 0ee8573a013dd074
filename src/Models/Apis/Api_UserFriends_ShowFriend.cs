
/*
 * Two requests post to the same "/user-friends/show" endpoint with the same userId and visitAreaId
 * parameters. ShowFriend parses the reply as FriendLoginModel and ShowOfficialCity parses it as
 * OfficialCityLoginModel. ShowFriend starts both values at 0, and callers set them through the
 * properties. ShowOfficialCity takes its default visitAreaId from the game UI when the object is
 * created.
 */
using UnityEngine;

using President.Networking;


namespace President.Models.Apis
{
    /// <summary>
    /// 友達訪問時の情報取得API.
    /// </summary>
    [EntryPoint("/user-friends/show")]
    public class ShowFriend : Api<FriendLoginModel>
    {
        /// <summary>
        /// Sent as "userId"; it stays 0 unless the property is assigned before the request is sent.
        /// </summary>
        [PostParam("userId")]
        protected int m_userId;

        public int userId
        {
            get { return m_userId; }
            set { m_userId = value; }
        }

        /// <summary>
        /// Sent as "visitAreaId"; like userId, it defaults to 0 in this class.
        /// </summary>
        [PostParam("visitAreaId")]
        protected int m_visitAreaId;

        public int visitAreaId
        {
            get { return m_visitAreaId; }
            set { m_visitAreaId = value; }
        }

        public ShowFriend()
        {
        }

    }

    /// <summary>
    /// 友達訪問時の情報取得API.
    /// </summary>
    [EntryPoint("/user-friends/show")]
    public class ShowOfficialCity : Api<OfficialCityLoginModel>
    {
        [PostParam("userId")]
        protected int m_userId;

        public int userId
        {
            get { return m_userId; }
            set { m_userId = value; }
        }

        [PostParam("visitAreaId")]
        protected int m_visitAreaId = GameUI.Instance.AreaDirectionArrowButton.visitAreaId;

        public int visitAreaId
        {
            get { return m_visitAreaId; }
            set { m_visitAreaId = value; }
        }
    }
}
