// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// Friends among the players the stand-in keeps: the recommended users (those the player does
	/// not follow yet), a search by invite code, follows and their lists, a player's public data
	/// and passport, and a visit to another player's city (its login as a FriendLoginModel, with the
	/// players in the city's room as visitors).
	/// </summary>
	public class Friends
	{
		private readonly UserStore m_users;
		private readonly Channel m_channel;
		private readonly LoginExtras m_extras;

		public Friends(UserStore users, Channel channel, LoginExtras extras)
		{
			m_users = users;
			m_channel = channel;
			m_extras = extras;
		}

		/// <summary>
		/// The code a player gives to be found: nine digits made from the player's id.
		/// </summary>
		public static string InviteCode(UserRecord record)
		{
			return (100000000 + record.id * 7919 % 900000000).ToString();
		}

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			switch (path)
			{
				case "/user-friends/recommend":
					// Users of the newest first, who are not the player and whom the player does not
					// follow.
					answer.data = UserList(user, m_users.all.Where(x => x != user && !user.follows.Contains(x.id) && x.city != null).OrderByDescending(x => x.id).Take(10));
					return true;

				case "/user-friends/search":
				{
					var code = new string(GameServer.Param(parameters, "code", string.Empty).Where(char.IsDigit).ToArray());
					var found = m_users.all.Where(x => x != user && x.city != null && InviteCode(x) == code).ToList();
					if (found.Count == 0)
					{
						answer.Fail(1, "no user has the code " + code);
						return true;
					}
					answer.data = UserList(user, found);
					return true;
				}

				case "/user-friends/users":
				{
					var ids = ((parameters.ContainsKey("userIds") ? parameters["userIds"] : null) as List<object> ?? new List<object>()).Select(Convert.ToInt32).ToList();
					answer.data = UserList(user, ids.Select(m_users.ById).Where(x => x != null && x.city != null));
					return true;
				}

				case "/user-friends/follow":
				case "/user-friends/unfollow":
				{
					var target = m_users.ById(Convert.ToInt32(GameServer.Param(parameters, "userId", 0)));
					if (target == null || target == user)
					{
						answer.Fail(1, "no such user to follow");
						return true;
					}
					if (path == "/user-friends/follow")
					{
						user.follows.Add(target.id);
					}
					else
					{
						user.follows.Remove(target.id);
					}
					answer.data = FriendUser(user, int.MaxValue);
					return true;
				}

				case "/user-friends/index":
					answer.data = FriendUser(user, 10);
					return true;

				case "/user-friends/follows":
					answer.data = UserList(user, Page(Follows(user), parameters));
					return true;

				case "/user-friends/followers":
					answer.data = UserList(user, Page(Followers(user), parameters));
					return true;

				case "/user-friends/status":
				{
					var target = m_users.ById(Convert.ToInt32(GameServer.Param(parameters, "userId", 0)));
					if (target == null || target.city == null)
					{
						answer.Fail(1, "no such user");
						return true;
					}
					answer.data = Status(user, target);
					return true;
				}

				case "/users/passport":
				{
					var passport = (Dictionary<string, object>)Trees.User(user)["passport"];
					var id = Convert.ToInt32(GameServer.Param(parameters, "passportId", 1));
					if (Def<VisitorDef>.SafeGet(id) == null)
					{
						answer.Fail(1, "no such passport");
						return true;
					}
					passport["passportId"] = id;
					passport["variationNum"] = Convert.ToInt32(GameServer.Param(parameters, "variationNum", 0));
					passport["isSetPassport"] = true;
					answer.data = null;
					return true;
				}

				case "/user-friends/good":
					user.goods++;
					answer.data = new Dictionary<string, object> { { "time", Trees.Time(DateTime.UtcNow) } };
					return true;

				case "/user-friends/show":
				{
					var target = m_users.ById(Convert.ToInt32(GameServer.Param(parameters, "userId", 0)));
					if (target == null || target.city == null)
					{
						answer.Fail(1, "no such user");
						return true;
					}
					answer.data = Visit(user, target);
					return true;
				}
			}
			return false;
		}

		private IEnumerable<UserRecord> Follows(UserRecord user)
		{
			return user.follows.Select(m_users.ById).Where(x => x != null && x.city != null);
		}

		private IEnumerable<UserRecord> Followers(UserRecord user)
		{
			return m_users.all.Where(x => x.follows.Contains(user.id) && x.city != null).OrderBy(x => x.id);
		}

		private static IEnumerable<UserRecord> Page(IEnumerable<UserRecord> users, Dictionary<string, object> parameters)
		{
			return users.Skip(Convert.ToInt32(GameServer.Param(parameters, "offset", 0))).Take(Convert.ToInt32(GameServer.Param(parameters, "length", 10)));
		}

		/// <summary>
		/// A FriendUserModel: the first count follows and followers, and their numbers.
		/// </summary>
		private Dictionary<string, object> FriendUser(UserRecord user, int count)
		{
			var follows = Follows(user).ToList();
			var followers = Followers(user).ToList();
			return new Dictionary<string, object>
			{
				{ "follows", follows.Take(count).Select(x => Relation(user, x)).ToList<object>() },
				{ "followers", followers.Take(count).Select(x => Relation(user, x)).ToList<object>() },
				{ "followCount", follows.Count },
				{ "followerCount", followers.Count },
			};
		}

		private Dictionary<string, object> UserList(UserRecord viewer, IEnumerable<UserRecord> users)
		{
			return new Dictionary<string, object> { { "users", users.Select(x => Relation(viewer, x)).ToList<object>() } };
		}

		/// <summary>
		/// other as viewer sees it (a UserRelationshipModel).
		/// </summary>
		public Dictionary<string, object> Relation(UserRecord viewer, UserRecord other)
		{
			var user = Trees.User(other);
			return new Dictionary<string, object>
			{
				{ "id", other.id },
				{ "name", user["name"] },
				{ "areaId", user["areaId"] },
				{ "comment", other.comment },
				{ "follow", viewer.follows.Contains(other.id) },
				{ "follower", other.follows.Contains(viewer.id) },
				{ "levelId", user["levelId"] },
				{ "isOnline", m_channel.IsOnline(other.id) },
				{ "happening", null },
				{ "acv", user["acv"] },
				{ "passport", user["passport"] },
				{ "region", other.region },
				{ "rating", user["rating"] },
			};
		}

		/// <summary>
		/// other's public data as viewer sees it (a UserInfoModel).
		/// </summary>
		private Dictionary<string, object> Status(UserRecord viewer, UserRecord other)
		{
			var user = Trees.User(other);
			return new Dictionary<string, object>
			{
				{ "userId", other.id },
				{ "name", user["name"] },
				{ "region", other.region },
				{ "comment", other.comment },
				{ "ratingId", ((Dictionary<string, object>)user["rating"])["id"] },
				{ "areaId", user["areaId"] },
				{ "passport", user["passport"] },
				{ "rank", Trees.PeopleRank(m_users, other) },
				{ "isFollow", viewer.follows.Contains(other.id) },
				{ "isFollower", other.follows.Contains(viewer.id) },
			};
		}

		/// <summary>
		/// A visitor's model of the player (VisitorModel).
		/// </summary>
		public static Dictionary<string, object> Visitor(UserRecord record)
		{
			var user = Trees.User(record);
			var passport = (Dictionary<string, object>)user["passport"];
			return new Dictionary<string, object>
			{
				{ "name", user["name"] },
				{ "id", record.id },
				{ "passportId", passport["passportId"] },
				{ "variationNum", passport["variationNum"] },
				{ "isNpc", false },
				{ "rating", user["rating"] },
				{ "levelId", user["levelId"] },
				{ "comment", record.comment },
			};
		}

		/// <summary>
		/// The players in the room of target's city, other than viewer.
		/// </summary>
		public List<object> Visitors(UserRecord viewer, int targetId)
		{
			return m_channel.Members(SocialRoom(targetId)).Where(x => x != viewer.id).Distinct().Select(m_users.ById).Where(x => x != null && x.city != null).Select(x => (object)Visitor(x)).ToList();
		}

		public static string SocialRoom(int userId)
		{
			return "social:" + userId;
		}

		/// <summary>
		/// The login into target's city: its LoginModel members as target's own login carries them,
		/// its owner, the visitors in its room and its gold mine when target asked the viewer's help.
		/// </summary>
		private Dictionary<string, object> Visit(UserRecord viewer, UserRecord target)
		{
			var visit = new Dictionary<string, object>();
			foreach (var field in BlankAnswers.SerializedFields(typeof(President.Models.LoginModel)))
			{
				var name = ((SerializableFieldAttribute)field.GetCustomAttributes(typeof(SerializableFieldAttribute), true)[0]).fieldName;
				if (target.city.ContainsKey(name))
				{
					visit[name] = target.city[name];
				}
			}
			visit["self"] = Trees.User(target);
			visit["visitors"] = Visitors(viewer, target.id);
			visit["isFollowed"] = viewer.follows.Contains(target.id);
			m_extras.ShowGoldMine(viewer, target, visit);
			return visit;
		}
	}
}
