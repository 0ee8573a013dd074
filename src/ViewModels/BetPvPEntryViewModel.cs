/*
 * Feeds the pre-match entry screen of a betting PvP game with the passport, rating name, player
 * name and rank of the session's other users in six fixed slots, plus a fixed character name and
 * position and a countdown message. The list reference is stored once, and slot N reads
 * m_users[N-1] each time it is accessed.
 */
using System.Collections.Generic;
using System.Text;
using President.Models;
using UnityEngine;
using Message;

namespace President.ViewModels
{
    public class BetPvPEntryViewModel : ViewModel
    {
        private List<UserModel> m_users;

        public BetPvPEntryViewModel(Session session)
        {
            m_users = session.otherUsers;
        }

        /// <summary>
        /// Indexes 0 to 5 assume at least six other users; reading a slot beyond the list's count
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public PassportModel player1Visitor => m_users[0].passport;
        public PassportModel player2Visitor => m_users[1].passport;
        public PassportModel player3Visitor => m_users[2].passport;
        public PassportModel player4Visitor => m_users[3].passport;
        public PassportModel player5Visitor => m_users[4].passport;
        public PassportModel player6Visitor => m_users[5].passport;

        string GetRatingName(int index)
        {
            return m_users[index].rating.def.name + m_users[index].rating.def.className;
        }
        public string player1RateName => GetRatingName(0);
        public string player2RateName => GetRatingName(1);
        public string player3RateName => GetRatingName(2);
        public string player4RateName => GetRatingName(3);
        public string player5RateName => GetRatingName(4);
        public string player6RateName => GetRatingName(5);

        string GetPlayerName(int index)
        {
            return m_users[index].name;
        }
        public string player1Name => GetPlayerName(0);
        public string player2Name => GetPlayerName(1);
        public string player3Name => GetPlayerName(2);
        public string player4Name => GetPlayerName(3);
        public string player5Name => GetPlayerName(4);
        public string player6Name => GetPlayerName(5);

        string GetPlayerRank(int index)
        {
            // Inserts the user's rank into the localized room-rank format string.
            return string.Format(GameString.GetString(Common_msg.PVP_ROOM_RANK), m_users[index].rank);
        }
        public string player1Rank => GetPlayerRank(0);
        public string player2Rank => GetPlayerRank(1);
        public string player3Rank => GetPlayerRank(2);
        public string player4Rank => GetPlayerRank(3);
        public string player5Rank => GetPlayerRank(4);
        public string player6Rank => GetPlayerRank(5);

        public string characterName => "Talkman";
        public Vector2 characterPosition => new Vector2(-1.5f, -0.5f);

        // 残り時間設定用
        public int remainingTimeInt = 30;
        /// <summary>
        /// Rebuilt from remainingTimeInt on every read, so the view shows the new count after the
        /// field is changed.
        /// </summary>
        public string remainingTime => $"開始まであと{remainingTimeInt}秒\nしばらくお待ちください";
    }
}
