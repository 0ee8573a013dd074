/*
 * Presents a matchmaking room of up to six player slots, plus flags for friend matches. Every slot
 * property goes through GetUser, which reads the match's user list live and, in 1-on-1, 2-on-2 or
 * 3-on-3 friend matches where the current user is not in the first team, rotates the list by half
 * the tournament's player count. The Start Now button, empty-slot text, back button and top team
 * color all depend on whether the match is a friend match and whether its teams are complete.
 */
using System.Linq;
using System.Collections.Generic;
using President.Models;

namespace President.ViewModels
{
	public class BattleRoomViewModel : BasicViewModel
	{
		public BattleRoomViewModel(MatchMakingModel match)
		{
			// matchMaking is publicly settable and all getters read it on each access, so
			// replacing it changes every slot value.
			matchMaking = match;
		}

		public MatchMakingModel matchMaking { get; set; }
		
		// フレンド対戦のチーム指定時に使用するパーティ番号（対戦URLに含まれる番号）
		public string partyNumber { get { return matchMaking.tournament.partyNumber; } }

		/// <summary>
		/// Shown only in a friend match whose team is not yet complete and that has at least two
		/// non-null users; e.g. 3 joined out of 6 slots gives true.
		/// </summary>
		public bool showStartNowButton { get {
			if (!matchMaking.IsFriendMatch ()) {
				return false;
			}
			if (matchMaking.IsCompleteFriendTeam ()) {	// チームメンバーが揃っている場合
				return false;
			}
			return matchMaking.users.NotNull().Count () >= 2;	// チームメンバーが不足しているが最低２人いる場合のみ「対戦スタート可能」
		}}
		/// <summary>
		/// Picks the private empty-slot message when isPrivate holds and the team is incomplete,
		/// otherwise the tournament one.
		/// </summary>
		public string emptyText { get { return isPrivate && !matchMaking.IsCompleteFriendTeam () ? GameString.GetString (Message.Common_msg.PVP_ROOM_EMPTY_SLOT) : GameString.GetString (Message.Common_msg.PVP_ROOM_TOURNAMENT_EMPTY_SLOT); } }


		// チーム指定あり対戦時はtrue
		public bool isPrivate { get { return ! string.IsNullOrEmpty (partyNumber) && ! matchMaking.IsCompleteFriendTeam (); } }
		public string tournamentText { get { return GameString.GetString (Message.Common_msg.PVP_ROOM_TOURNAMENT); } }

		/// <summary>
		/// フレンド対戦時のチーム計2組が揃っているか
		/// </summary>
		public bool IsCompleteBothTeam {
			get {
				return matchMaking.IsCompleteBothTeam ();
			}
		}

		/// <summary>
		/// 戻るボタンを表示できるかどうか。フレンド対戦時にチームメンバーが2組とも揃っている場合は不可
		/// </summary>
		public bool canBack {
			get {
				// Back is hidden only when the match is a friend match and its friend team is
				// complete.
				return ! (matchMaking.IsFriendMatch () && matchMaking.IsCompleteFriendTeam ());
			}
		}

		#region Player1

		/// <summary>
		/// Slot 1 reads index 0 of the possibly rotated list from GetUser; each getter calls
		/// GetUser again, so values follow the match as it changes.
		/// </summary>
		public bool isPlayer1Joined { get { return this.GetUser(0) != null; } }
		public string player1Name { get { return GetUser(0) != null ? GetUser(0).name : string.Empty; } }
		public string player1EmptyName { get { return string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_EMPTY_SLOT_NAME), 1); } }
		public string player1Rank { get { return GetUser(0) != null ? string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_RANK), GetUser(0).rank) : string.Empty; } }
		/// <summary>
		/// The rate name joins the rating definition's name and class name with no separator.
		/// </summary>
		public string player1RateName { get { return GetUser(0) != null ? GetUser(0).rating.def.name + GetUser(0).rating.def.className : string.Empty; } }
		public string player1Comment { get { return GetUser(0) != null ? GetUser(0).comment : string.Empty; } }
		public PassportModel player1Visitor { get { return GetUser(0) != null ? GetUser(0).passport : null; } }

		#endregion

		#region Player2

		public bool isPlayer2Joined { get { return this.GetUser(1) != null; } }
		public string player2Name { get { return GetUser(1) != null ? GetUser(1).name : string.Empty; } }
		public string player2EmptyName { get { return string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_EMPTY_SLOT_NAME), 2); } }
		public string player2Rank { get { return GetUser(1) != null ? string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_RANK), GetUser(1).rank) : string.Empty; } }
		public string player2RateName { get { return GetUser(1) != null ? GetUser(1).rating.def.name + GetUser(1).rating.def.className : string.Empty; } }
		public string player2Comment { get { return GetUser(1) != null ? GetUser(1).comment : string.Empty; } }
		public PassportModel player2Visitor { get { return GetUser(1) != null ? GetUser(1).passport : null; } }

		#endregion

		#region Player3

		public bool isPlayer3Joined { get { return this.GetUser(2) != null; } }
		public string player3Name { get { return GetUser(2) != null ? GetUser(2).name : string.Empty; } }
		public string player3EmptyName { get { return string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_EMPTY_SLOT_NAME), 3); } }
		public string player3Rank { get { return GetUser(2) != null ? string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_RANK), GetUser(2).rank) : string.Empty; } }
		public string player3RateName { get { return GetUser(2) != null ? GetUser(2).rating.def.name + GetUser(2).rating.def.className : string.Empty; } }
		public string player3Comment { get { return GetUser(2) != null ? GetUser(2).comment : string.Empty; } }
		public PassportModel player3Visitor { get { return GetUser(2) != null ? GetUser(2).passport : null; } }

		#endregion

		#region Player4

		public bool isPlayer4Joined { get { return this.GetUser(3) != null; } }
		public string player4Name { get { return GetUser(3) != null ? GetUser(3).name : string.Empty; } }
		public string player4EmptyName { get { return string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_EMPTY_SLOT_NAME), 4); } }
		public string player4Rank { get { return GetUser(3) != null ? string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_RANK), GetUser(3).rank) : string.Empty; } }
		public string player4RateName { get { return GetUser(3) != null ? GetUser(3).rating.def.name + GetUser(3).rating.def.className : string.Empty; } }
		public string player4Comment { get { return GetUser(3) != null ? GetUser(3).comment : string.Empty; } }
		public PassportModel player4Visitor { get { return GetUser(3) != null ? GetUser(3).passport : null; } }

		#endregion

		#region Player5

		public bool isPlayer5Joined { get { return this.GetUser(4) != null; } }
		public string player5Name { get { return GetUser(4) != null ? GetUser(4).name : string.Empty; } }
		public string player5EmptyName { get { return string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_EMPTY_SLOT_NAME), 5); } }
		public string player5Rank { get { return GetUser(4) != null ? string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_RANK), GetUser(4).rank) : string.Empty; } }
		public string player5RateName { get { return GetUser(4) != null ? GetUser(4).rating.def.name + GetUser(4).rating.def.className : string.Empty; } }
		public string player5Comment { get { return GetUser(4) != null ? GetUser(4).comment : string.Empty; } }
		public PassportModel player5Visitor { get { return GetUser(4) != null ? GetUser(4).passport : null; } }

		#endregion

		#region Player6

		public bool isPlayer6Joined { get { return this.GetUser(5) != null; } }
		public string player6Name { get { return GetUser(5) != null ? GetUser(5).name : string.Empty; } }
		public string player6EmptyName { get { return string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_EMPTY_SLOT_NAME), 6); } }
		public string player6Rank { get { return GetUser(5) != null ? string.Format(GameString.GetString(Message.Common_msg.PVP_ROOM_RANK), GetUser(5).rank) : string.Empty; } }
		public string player6RateName { get { return GetUser(5) != null ? GetUser(5).rating.def.name + GetUser(5).rating.def.className : string.Empty; } }
		public string player6Comment { get { return GetUser(5) != null ? GetUser(5).comment : string.Empty; } }
		public PassportModel player6Visitor { get { return GetUser(5) != null ? GetUser(5).passport : null; } }

		#endregion

		/// <summary>
		/// Unlike the inherited commands, these get no default and stay null until assigned.
		/// </summary>
		public Command OnStartNow;
		public Command OnBackHome;

		// 上から何チーム目か
		public bool IsTopTeamColorBlue { 
			get { 
				if (!matchMaking.IsFriendMatch ()) {
					return false;
				}
				// In a friend match the top team is blue when the current user is not in the first
				// team; outside friend matches it is never blue.
				return ! matchMaking.IsCurrentUserInFirstTeam ();
			}
		}

		MatchingUserModel GetUser(int i) {
			// Returns null for a missing match, a missing list or an index at or past the list's
			// count, which the slot getters show as an empty slot.
			if (matchMaking == null || matchMaking.users == null || matchMaking.users.Count <= i) {
				return null;
			}
			IEnumerable<MatchingUserModel> users = matchMaking.users;
			// Only 1-on-1, 2-on-2 and 3-on-3 formats are rotated; other formats keep list order.
			if (matchMaking.Is1on1 () || matchMaking.Is2on2 () || matchMaking.Is3on3 ()) {
				if (matchMaking.IsFriendMatch () && ! matchMaking.IsCurrentUserInFirstTeam ()) {
					// With maxPlayers 6, n is 3, so users A B C D E F become D E F A B C, moving
					// the second half to the top.
					var n = this.matchMaking.tournament.maxPlayers / 2;
					users = users.Skip (n).Concat (users.Take (n));
				}
			}
			// A null entry in the list is returned as is and also reads as an empty slot.
			return users.ElementAt(i);
		}
	}
}
