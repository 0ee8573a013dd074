// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Server
{
	/// <summary>
	/// Rankings of the players it keeps: by people (all players), and the weekly star-coin ranking
	/// (a player's stars, the battle points, and coin) among the player and those they follow. When
	/// a week has ended, its ranking is kept as the last one, and a player ranked in it is due a
	/// reward once: coin into the present box, more the higher the rank.
	/// </summary>
	public class Rankings
	{
		private readonly UserStore m_users;
		private readonly Presents m_presents;
		private DateTime m_week;
		private Dictionary<int, long> m_lastWeek = new Dictionary<int, long>();
		private readonly HashSet<int> m_rewarded = new HashSet<int>();

		public Rankings(UserStore users, Presents presents)
		{
			m_users = users;
			m_presents = presents;
			m_week = WeekStart(DateTime.UtcNow);
		}

		private static DateTime WeekStart(DateTime time)
		{
			return time.Date.AddDays(-(((int)time.DayOfWeek + 6) % 7));
		}

		private static long Point(UserRecord record)
		{
			var user = Trees.User(record);
			return Convert.ToInt64(user["point"]) + Convert.ToInt64(user["coin"]);
		}

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			// A week that ended leaves its points as the last week's.
			var week = WeekStart(DateTime.UtcNow);
			if (week != m_week)
			{
				m_lastWeek = m_users.all.Where(x => x.city != null).ToDictionary(x => x.id, Point);
				m_rewarded.Clear();
				m_week = week;
			}

			switch (path)
			{
				case "/user-rankings/people":
				{
					var ranked = m_users.all.Where(x => x.city != null).OrderByDescending(Trees.People).ThenBy(x => x.id).ToList();
					answer.data = new Dictionary<string, object>
					{
						{ "rank", ranked.IndexOf(user) + 1 },
						{ "people", Trees.People(user) },
						{ "ranking", ranked.Select((x, i) => (object)Entry(x, i + 1, "people", Trees.People(x))).ToList() },
					};
					return true;
				}

				case "/user-rankings/point":
					answer.data = StarCoin(user, x => Point(x), week.AddDays(7));
					return true;

				case "/user-rankings/last-point":
					answer.data = StarCoin(user, x => m_lastWeek.ContainsKey(x.id) ? m_lastWeek[x.id] : 0, week);
					return true;

				case "/user-ranking-rewards/point":
				{
					var ranked = Friends(user).OrderByDescending(x => m_lastWeek.ContainsKey(x.id) ? m_lastWeek[x.id] : 0).ThenBy(x => x.id).ToList();
					var rank = ranked.IndexOf(user) + 1;
					var rewards = new List<object>();
					if (m_lastWeek.ContainsKey(user.id) && m_rewarded.Add(user.id))
					{
						var coin = (ranked.Count - rank + 1) * 100;
						rewards.Add(new Dictionary<string, object> { { "type", "COIN" }, { "value", coin } });
						m_presents.Give(user, "COIN", coin.ToString(), "Star-coin ranking, rank " + rank);
					}
					answer.data = new Dictionary<string, object>
					{
						{ "rank", rank },
						{ "point", m_lastWeek.ContainsKey(user.id) ? m_lastWeek[user.id] : 0 },
						{ "rewards", rewards },
					};
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The player and those they follow.
		/// </summary>
		private IEnumerable<UserRecord> Friends(UserRecord user)
		{
			return m_users.all.Where(x => x.city != null && (x == user || user.follows.Contains(x.id)));
		}

		private Dictionary<string, object> StarCoin(UserRecord user, Func<UserRecord, long> point, DateTime endAt)
		{
			var ranked = Friends(user).OrderByDescending(point).ThenBy(x => x.id).ToList();
			return new Dictionary<string, object>
			{
				{ "endAt", Trees.Time(endAt) },
				{ "rank", ranked.IndexOf(user) + 1 },
				{ "point", point(user) },
				{ "ranking", ranked.Select((x, i) => (object)Entry(x, i + 1, "point", point(x))).ToList() },
			};
		}

		private static Dictionary<string, object> Entry(UserRecord record, int rank, string key, long value)
		{
			var user = Trees.User(record);
			return new Dictionary<string, object>
			{
				{ "rank", rank },
				{ "region", record.region },
				{ "userId", record.id },
				{ "name", user["name"] },
				{ "levelId", user["levelId"] },
				{ "ratingId", ((Dictionary<string, object>)user["rating"])["id"] },
				{ key, value },
			};
		}
	}
}
