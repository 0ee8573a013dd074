// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using President.Models;
using President.Models.Defs;
using President.Networking;

namespace President.Server
{
	/// <summary>
	/// PvP: the tournaments of the settings that run today, match-making among the players who
	/// enter (a private room by its number, or the open match of a tournament, which the
	/// computer's mayors of the settings fill when its standby time passes without other players),
	/// the MatchingCompleteMsg on the players' matchmaking channel, the battle's login (each
	/// player's area and head office from their city, side by side, with the tournament's coin)
	/// and its finish, ranked by the people of the areas the players report; the winner's rating
	/// goes up and the others' down, by the master data's rating steps.
	/// </summary>
	public class Battles
	{
		private class Match
		{
			public int id;
			public Dictionary<string, object> tournament;
			public readonly List<UserRecord> players = new List<UserRecord>();
			public string partyNumber;
			public bool complete;
			/// <summary>
			/// The computer's mayor an NPC stage is fought against (index in the settings), or -1.
			/// </summary>
			public int npcStage = -1;
			public DateTime startAt;
			public readonly Dictionary<int, Dictionary<string, object>> areas = new Dictionary<int, Dictionary<string, object>>();
			public readonly List<object> buildings = new List<object>();
			public readonly HashSet<int> finished = new HashSet<int>();
			/// <summary>
			/// The people of each player's areas as the players reported them at the finish.
			/// </summary>
			public readonly Dictionary<int, long> people = new Dictionary<int, long>();
		}

		/// <summary>
		/// NPC stages' tournament ids: the practice tournament's id times this, plus the stage.
		/// </summary>
		private const int STAGE = 100;
		private const int NPC_ID = 1000000;

		private readonly UserStore m_users;
		private readonly Channel m_channel;
		private readonly Cities m_cities;
		private readonly List<Match> m_matches = new List<Match>();
		/// <summary>
		/// The battles that have ended, which are bet on in the casino (bet PvP).
		/// </summary>
		private readonly List<Match> m_played = new List<Match>();
		private int m_lastMatchId;

		public Battles(UserStore users, Channel channel, Cities cities)
		{
			m_users = users;
			m_channel = channel;
			m_cities = cities;
		}

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			var current = m_matches.LastOrDefault(x => x.players.Contains(user) && !x.finished.Contains(user.id));
			switch (path)
			{
				case "/multis/index":
					answer.data = Settings.List("tournaments").Where(x => Running(x)).Select(x => (object)Tournament(x, 0)).ToList();
					return true;

				case "/multis/npc-list":
				{
					var practice = Settings.List("tournaments").FirstOrDefault(x => Id(x) == Convert.ToInt32(GameServer.Param(parameters, "id", 0)));
					if (practice == null)
					{
						answer.Fail(1, "no such tournament");
						return true;
					}
					var npcs = Settings.List("npcs");
					answer.data = new Dictionary<string, object>
					{
						{ "titleFileName", string.Empty },
						{ "npcs", npcs.Select((npc, i) => (object)new Dictionary<string, object>
							{
								{ "name", npc["name"] },
								{ "level", npc["level"] },
								{ "fileName", string.Empty },
								{ "winRewards", new List<object>() },
								{ "subMissions", new List<object>() },
								{ "tournament", Tournament(practice, i + 1) },
								{ "cleared", user.npcsBeaten.Contains(i) },
								{ "new", !user.npcsBeaten.Contains(i) },
								// A stage opens once the one before it is beaten.
								{ "unlocked", i == 0 || user.npcsBeaten.Contains(i - 1) },
								{ "unlockConditionText", i == 0 ? string.Empty : "Beat " + npcs[i - 1]["name"] },
							}).ToList() },
					};
					return true;
				}

				case "/user-matchings/entry":
				case "/user-matchings/create-team":
				case "/user-matchings/input-team":
				{
					var id = Convert.ToInt32(GameServer.Param(parameters, "multiId", 0));
					var setting = Settings.List("tournaments").FirstOrDefault(x => Id(x) == id / STAGE || Id(x) == id);
					// A battle left before its end holds its player until its time is over; then the
					// next entry ends it for them, as force-end does.
					if (current != null && current.complete && DateTime.UtcNow >= current.startAt.AddSeconds(Convert.ToDouble(current.tournament["time"])))
					{
						ForceEnd(current, user);
						current = null;
					}
					if (setting == null || !Running(setting) || current != null && current.complete)
					{
						answer.Fail(1, "the tournament is not held now");
						return true;
					}
					Leave(user);
					var stage = Id(setting) == id ? 0 : id % STAGE;
					var match = path == "/user-matchings/create-team" ? Open(Tournament(setting, stage), Guid.NewGuid().GetHashCode().ToString("D").Substring(1, 5).PadLeft(5, '1'))
						: path == "/user-matchings/input-team" ? m_matches.FirstOrDefault(x => !x.complete && x.partyNumber == GameServer.Param(parameters, "partyNumber", null))
						: m_matches.FirstOrDefault(x => !x.complete && x.partyNumber == null && x.npcStage < 0 && stage == 0 && Id(x.tournament) == id) ?? Open(Tournament(setting, stage), null);
					if (match == null || match.players.Count >= Capacity(match))
					{
						answer.Fail(1, "no room has that number");
						return true;
					}
					match.npcStage = stage - 1;
					match.players.Add(user);
					Refresh(match, user);
					answer.data = MatchMaking(match);
					if (match.players.Count >= Capacity(match) && match.partyNumber == null || match.npcStage >= 0)
					{
						Complete(match);
					}
					else if (match.players.Count == 1 && match.partyNumber == null)
					{
						// When the standby time passes without enough players, the computer's
						// mayors fill the match.
						Task.Delay(TimeSpan.FromSeconds(Convert.ToDouble(match.tournament["standbyTime"]))).ContinueWith(_ =>
						{
							lock (m_users)
							{
								Complete(match);
							}
						});
					}
					return true;
				}

				case "/user-matchings/ai":
				case "/user-matchings/entry-team":
				case "/user-matchings/start-now":
					if (current == null)
					{
						answer.Fail(1, "not in a match");
						return true;
					}
					Complete(current);
					answer.data = path == "/user-matchings/ai" ? MatchMaking(current) : path == "/user-matchings/start-now" ? new Dictionary<string, object>() : null;
					return true;

				case "/user-matchings/cancel":
					Leave(user);
					answer.data = new Dictionary<string, object> { { "time", Trees.Time(DateTime.UtcNow) } };
					return true;

				case "/user-matchings/finish":
					// The player ends the matchmaking: the match goes ahead with whoever is in it,
					// the computer's mayors filling the rest.
					if (current != null)
					{
						Complete(current);
					}
					answer.data = null;
					return true;

				case "/user-multi-areas/show":
					if (current == null || !current.complete)
					{
						answer.Fail(1, "not in a battle");
						return true;
					}
					answer.data = new Dictionary<string, object> { { "id", current.id }, { "users", current.players.Select(x => (object)BattleUser(current, x)).ToList() } };
					return true;

				case "/multi-plays/start":
					if (current == null || !current.complete || current.id != Convert.ToInt32(GameServer.Param(parameters, "multiAreaId", 0)))
					{
						answer.Fail(1, "not in this battle");
						return true;
					}
					answer.data = Login(current, user);
					return true;

				case "/multi-plays/force-end":
					// The player leaves the battle before its end.
					if (current != null && current.complete)
					{
						ForceEnd(current, user);
					}
					answer.data = null;
					return true;

				case "/multi-plays/finish":
					if (current == null || !current.complete)
					{
						answer.Fail(1, "not in a battle");
						return true;
					}
					answer.data = Finish(current, user, parameters.ContainsKey("results") ? parameters["results"] as List<object> : null);
					return true;

				case "/user-multi-areas/bet-list":
					answer.data = new Dictionary<string, object> { { "ids", m_played.Select(x => (object)x.id).ToList() } };
					return true;

				case "/user-multi-areas/bet-info":
				{
					// A battle that has ended (the last one when none is named), seen from its first
					// player's side, with each side's odds and its result, to replay and bet on.
					var id = Convert.ToInt32(GameServer.Param(parameters, "multiAreaId", 0));
					var played = m_played.LastOrDefault(x => id == 0 || x.id == id);
					if (played == null)
					{
						answer.Fail(1, "no battle to bet on");
						return true;
					}
					var login = Login(played, played.players[0]);
					var result = TeamResult(played, played.players[0]);
					var teams = (List<object>)result["teams"];
					login["betInfo"] = new Dictionary<string, object>
					{
						{ "actions", new List<object>() },
						{ "team1Odds", (float)played.players.Count / ((List<object>)((Dictionary<string, object>)teams[0])["players"]).Count },
						{ "team2Odds", (float)played.players.Count / ((List<object>)((Dictionary<string, object>)teams[1])["players"]).Count },
						{ "result", result },
					};
					answer.data = login;
					return true;
				}

				case "/user-multi-areas/bet":
				{
					// A bet of the player's own coin on a side of a battle that has ended (1: its first player's,
					// 2: the others'): the coin goes, and comes back times the side's odds if the side won.
					var played = m_played.FirstOrDefault(x => x.id == Convert.ToInt32(GameServer.Param(parameters, "multiAreaId", 0)));
					var team = Convert.ToInt32(GameServer.Param(parameters, "teamId", 0));
					var coin = Convert.ToInt64(GameServer.Param(parameters, "coin", 0));
					var held = Convert.ToInt64(Trees.User(user)["coin"]);
					if (played == null || team < 1 || team > 2 || coin < 0 || coin > held)
					{
						answer.Fail(1, "no such bet");
						return true;
					}
					var teams = ((List<object>)TeamResult(played, played.players[0])["teams"]).Cast<Dictionary<string, object>>().ToList();
					var won = Convert.ToInt64(teams[team - 1]["population"]) > Convert.ToInt64(teams[2 - team]["population"]);
					Trees.User(user)["coin"] = held - coin + (won ? coin * played.players.Count / ((List<object>)teams[team - 1]["players"]).Count : 0);
					answer.data = null;
					return true;
				}

				case "/multi-plays/finish-team":
					if (current == null || !current.complete)
					{
						answer.Fail(1, "not in a battle");
						return true;
					}
					answer.data = FinishTeam(current, user, parameters.ContainsKey("results") ? parameters["results"] as List<object> : null);
					return true;

				case "/multi-plays/progress-team":
				{
					// The standing of the battle so far: its sides as its finish ranks them, with the
					// people reported yet (none before a finish), and no rating, which only the finish changes.
					if (current == null || !current.complete)
					{
						answer.Fail(1, "not in a battle");
						return true;
					}
					var progress = TeamResult(current, user);
					progress["showRating"] = false;
					answer.data = progress;
					return true;
				}
			}
			return false;
		}

		private static int Id(Dictionary<string, object> tournament)
		{
			return Convert.ToInt32(tournament["id"]);
		}

		private static int Capacity(Match match)
		{
			// A practice game is one player against the computer's mayors: its stages are one on one.
			return match.npcStage >= 0 ? 2 : Convert.ToInt32(match.tournament["capacity"]);
		}

		/// <summary>
		/// A tournament runs for its days from the start of the current day (UTC).
		/// </summary>
		private static bool Running(Dictionary<string, object> setting)
		{
			return Convert.ToInt32(setting["days"]) > 0;
		}

		/// <summary>
		/// The TournamentModel of a tournament of the settings; for stage n &gt; 0 of a practice
		/// tournament, the one-on-one game against the n-th computer's mayor.
		/// </summary>
		private static Dictionary<string, object> Tournament(Dictionary<string, object> setting, int stage)
		{
			var start = DateTime.UtcNow.Date;
			object value;
			return new Dictionary<string, object>
			{
				{ "acv", 1 },
				{ "id", Id(setting) * (stage > 0 ? STAGE : 1) + stage },
				{ "name", stage > 0 ? Settings.List("npcs")[stage - 1]["name"] : setting["name"] },
				{ "capacity", stage > 0 ? 2 : setting["capacity"] },
				{ "isTeam", setting.TryGetValue("isTeam", out value) && (bool)value },
				{ "description", setting["description"] },
				{ "coin", setting["coin"] },
				{ "standbyTime", setting["standbyTime"] },
				{ "time", setting["time"] },
				{ "timeScale", setting["timeScale"] },
				{ "saftySize", setting["saftySize"] },
				{ "fileName", string.Empty },
				{ "startAt", Trees.Time(start) },
				{ "endAt", Trees.Time(start.AddDays(Convert.ToInt32(setting["days"]))) },
				{ "rewards", new List<object>() },
				{ "isNpcBattle", true },
				{ "isAI", stage == 0 && setting.TryGetValue("isAI", out value) && (bool)value },
				{ "AIType", 0 },
			};
		}

		private Match Open(Dictionary<string, object> tournament, string partyNumber)
		{
			var match = new Match { id = ++m_lastMatchId, tournament = tournament, partyNumber = partyNumber };
			if (partyNumber != null)
			{
				tournament["partyNumber"] = partyNumber;
			}
			m_matches.Add(match);
			return match;
		}

		/// <summary>
		/// The player leaves the match being made that they are in.
		/// </summary>
		private void Leave(UserRecord user)
		{
			foreach (var match in m_matches.Where(x => !x.complete && x.players.Contains(user)).ToList())
			{
				match.players.Remove(user);
				if (match.players.All(x => x.id >= NPC_ID))
				{
					m_matches.Remove(match);
				}
				else
				{
					Refresh(match, user);
				}
			}
		}

		/// <summary>
		/// Tells the other players of the match that its room changed.
		/// </summary>
		private void Refresh(Match match, UserRecord changed)
		{
			foreach (var player in match.players.Where(x => x != changed))
			{
				m_channel.SendTo("matchmake", player.id, new Dictionary<string, object> { { "c", (int)MsgType.REFRESH } });
			}
		}

		private Dictionary<string, object> MatchMaking(Match match)
		{
			return new Dictionary<string, object>
			{
				{ "multi", match.tournament },
				{ "users", match.players.Select(x => MatchingUser(x)).ToList() },
				{ "interval", Convert.ToInt32(match.tournament["standbyTime"]) },
			};
		}

		private object MatchingUser(UserRecord record)
		{
			var user = Trees.User(record);
			return new Dictionary<string, object>
			{
				{ "id", record.id },
				{ "name", user["name"] },
				{ "passport", user["passport"] },
				{ "rating", user["rating"] },
				{ "rank", record.id >= NPC_ID ? 0 : Trees.PeopleRank(m_users, record) },
				{ "comment", record.comment },
			};
		}

		/// <summary>
		/// Fills the rest of the match with the computer's mayors (the stage's one for an NPC
		/// stage), lays out the battle area and tells the players the match is made.
		/// </summary>
		private void Complete(Match match)
		{
			if (match.complete || !m_matches.Contains(match) || match.players.Count == 0)
			{
				return;
			}
			var npcs = Settings.List("npcs");
			for (var i = 0; match.players.Count < Capacity(match); i++)
			{
				var index = match.npcStage >= 0 ? match.npcStage : i % npcs.Count;
				var npc = new UserRecord { id = NPC_ID + match.id * 10 + match.players.Count };
				npc.city = m_cities.NewCity(npc);
				var tree = Trees.User(npc);
				tree["name"] = npcs[index]["name"];
				tree["isNpc"] = true;
				tree["levelId"] = Math.Max(1, Convert.ToInt32(npcs[index]["level"]));
				match.players.Add(npc);
			}
			match.complete = true;
			match.startAt = DateTime.UtcNow;

			// Each player's area of their city, side by side from the left, with its head office.
			var x = 0;
			foreach (var player in match.players)
			{
				var area = new Dictionary<string, object>((Dictionary<string, object>)Trees.List(player.city, "areas")[0]);
				var width = Convert.ToInt32(area["toX"]) - Convert.ToInt32(area["fromX"]) + 1;
				var shift = x - Convert.ToInt32(area["fromX"]);
				area["hash"] = Guid.NewGuid().ToString("N");
				area["fromX"] = Convert.ToInt32(area["fromX"]) + shift;
				area["toX"] = Convert.ToInt32(area["toX"]) + shift;
				area["people"] = 0;
				area["operatedAt"] = Trees.Time(match.startAt);
				match.areas[player.id] = area;
				foreach (Dictionary<string, object> building in Trees.List(player.city, "buildings"))
				{
					if (Def<BuildingDef>.Get(Convert.ToInt32(building["buildingId"])).type.isHead)
					{
						var head = new Dictionary<string, object>(building);
						head["hash"] = Guid.NewGuid().ToString("N");
						head["x"] = Convert.ToInt32(head["x"]) + shift;
						match.buildings.Add(head);
					}
				}
				x += width + Convert.ToInt32(match.tournament["saftySize"]);
			}

			// Sent a second after, so that the entry's answer is there before it.
			var players = match.players.Where(p => p.id < NPC_ID).Select(p => p.id).ToList();
			Task.Delay(1000).ContinueWith(_ =>
			{
				foreach (var id in players)
				{
					m_channel.SendTo("matchmake", id, new Dictionary<string, object> { { "c", (int)MsgType.COMPLETE_MATCHING } });
				}
			});
		}

		/// <summary>
		/// The player's user in the battle: in their battle area, with the tournament's coin.
		/// </summary>
		private Dictionary<string, object> BattleUser(Match match, UserRecord record)
		{
			var user = new Dictionary<string, object>(Trees.User(record));
			user["coin"] = match.tournament["coin"];
			user["currentArea"] = match.areas[record.id]["hash"];
			return user;
		}

		/// <summary>
		/// The battle's MultiLoginModel for user.
		/// </summary>
		private Dictionary<string, object> Login(Match match, UserRecord user)
		{
			var login = (Dictionary<string, object>)BlankAnswers.For(typeof(MultiLoginModel));
			foreach (var key in new[] { "notice", "setting", "abilities", "storeLimit", "hasExchangeRequest", "scenes" })
			{
				login[key] = user.city[key];
			}
			login["multiAreaId"] = match.id;
			login["user"] = BattleUser(match, user);
			login["others"] = match.players.Where(x => x != user).Select(x => (object)BattleUser(match, x)).ToList();
			login["areas"] = match.players.Select(x => (object)match.areas[x.id]).ToList();
			login["buildings"] = match.buildings.ToList();
			// The event panels of the settings, which a building's completion draws from.
			login["eventPanel"] = new Dictionary<string, object> { { "eventPanels", Settings.List("eventPanels").Cast<object>().ToList() } };
			login["inviolableAreas"] = match.players.Select(x => (object)new Dictionary<string, object>
			{
				{ "userId", x.id },
				{ "x", match.areas[x.id]["fromX"] },
				{ "y", match.areas[x.id]["fromY"] },
				{ "width", Convert.ToInt32(match.areas[x.id]["toX"]) - Convert.ToInt32(match.areas[x.id]["fromX"]) + 1 },
				{ "height", Convert.ToInt32(match.areas[x.id]["toY"]) - Convert.ToInt32(match.areas[x.id]["fromY"]) + 1 },
			}).ToList();
			login["areaSetting"] = new Dictionary<string, object>
			{
				{ "startAt", Trees.Time(match.startAt) },
				{ "endAt", Trees.Time(match.startAt.AddSeconds(Convert.ToDouble(match.tournament["time"]))) },
				{ "timeScale", Convert.ToSingle(match.tournament["timeScale"]) },
				{ "teamBattle", match.tournament["isTeam"] },
				{ "npcBattle", match.players.Any(x => x.id >= NPC_ID) },
				{ "acv", 1 },
			};
			return login;
		}

		/// <summary>
		/// The result of the battle for user: the players ranked by the people of the areas
		/// reported (players not reported have none), and user's rating before and after.
		/// </summary>
		private Dictionary<string, object> Finish(Match match, UserRecord user, List<object> results)
		{
			Report(match, results);
			var people = match.people;
			var ranked = match.players.OrderByDescending(x => people.ContainsKey(x.id) ? people[x.id] : 0).ThenBy(x => x.id).ToList();
			var rank = ranked.IndexOf(user) + 1;

			var before = Rate(match, user, rank == 1 ? 1 : rank == ranked.Count ? -1 : 0);
			var after = (Dictionary<string, object>)Trees.User(user)["rating"];
			End(match);
			return new Dictionary<string, object>
			{
				{ "ranks", ranked.Select((x, i) => (object)new Dictionary<string, object>
					{
						{ "id", x.id },
						{ "name", Trees.User(x)["name"] },
						{ "passport", Trees.User(x)["passport"] },
						{ "people", people.ContainsKey(x.id) ? people[x.id] : 0 },
						{ "rank", i + 1 },
					}).ToList() },
				{ "rank", rank },
				{ "rewards", new List<object>() },
				{ "beforeRate", before["point"] },
				{ "afterRate", after["point"] },
			};
		}

		/// <summary>
		/// The player's rating after the battle (once): the winner (won 1) gains, the loser (won
		/// -1) loses, a tenth of the rating's step; at the rating's up point the next rating is
		/// reached, below its down point the one before. Returns the rating before.
		/// </summary>
		private Dictionary<string, object> Rate(Match match, UserRecord user, int won)
		{
			var tree = Trees.User(user);
			var before = new Dictionary<string, object>((Dictionary<string, object>)tree["rating"]);
			var after = new Dictionary<string, object>(before);
			if (!match.finished.Contains(user.id))
			{
				var ratings = Def<RatingDef>.GetAll().OrderBy(x => x.id).ToList();
				var at = Math.Max(0, ratings.FindIndex(x => x.id == Convert.ToInt32(before["id"] ?? 0)));
				var step = Math.Max(1, ratings[at].upPoint / 10);
				var point = Math.Max(0, Convert.ToInt32(before["point"]) + step * won);
				at = point >= ratings[at].upPoint ? Math.Min(at + 1, ratings.Count - 1) : point < ratings[at].downPoint ? Math.Max(at - 1, 0) : at;
				after["point"] = point;
				after["id"] = ratings[at].id;
				tree["rating"] = after;
				if (won > 0 && match.npcStage >= 0)
				{
					user.npcsBeaten.Add(match.npcStage);
				}
				match.finished.Add(user.id);
			}
			return before;
		}

		/// <summary>
		/// The result of a battle against the computer's mayors (or of teams) for user: the
		/// player's side (their team, or themselves) on the left, the others on the right, each
		/// with the people of the areas reported as its points; the side with more people wins.
		/// </summary>
		private Dictionary<string, object> FinishTeam(Match match, UserRecord user, List<object> results)
		{
			Report(match, results);
			var result = TeamResult(match, user);
			var teams = (List<object>)result["teams"];
			var points = teams.Select(x => Convert.ToInt64(((Dictionary<string, object>)x)["populationPoint"])).ToList();
			var before = Rate(match, user, Math.Sign(points[0] - points[1]));
			result["beforeRate"] = before["point"];
			result["afterRate"] = ((Dictionary<string, object>)Trees.User(user)["rating"])["point"];
			End(match);
			return result;
		}

		/// <summary>
		/// The result of a battle for user, by sides: user's side (their team, or themselves) on
		/// the left, the others on the right, each with the people of its players' areas as its
		/// points.
		/// </summary>
		private Dictionary<string, object> TeamResult(Match match, UserRecord user)
		{
			var people = match.people;
			var sides = match.players.GroupBy(x => x == user).OrderBy(x => x.Key ? 0 : 1).Select(side => side.ToList()).ToList();
			var points = sides.Select(side => side.Sum(x => people.ContainsKey(x.id) ? people[x.id] : 0)).ToList();
			return new Dictionary<string, object>
			{
				{ "teams", sides.Select((side, i) => (object)new Dictionary<string, object>
					{
						{ "players", side.Select(x => (object)new Dictionary<string, object>
							{
								{ "id", x.id },
								{ "name", Trees.User(x)["name"] },
								{ "passport", Trees.User(x)["passport"] },
								{ "people", people.ContainsKey(x.id) ? people[x.id] : 0 },
							}).ToList() },
						{ "population", points[i] },
						{ "coin", 0 },
						{ "flag", 0 },
						{ "buyUpHeadOffice", false },
						{ "area", 0 },
						{ "populationPoint", points[i] },
						{ "coinPoint", 0 },
						{ "flagPoint", 0 },
						{ "buyUpHeadOfficePoint", 0 },
						{ "areaPoint", 0 },
					}).ToList() },
				{ "rewards", new List<object>() },
				{ "showRating", true },
			};
		}

		/// <summary>
		/// Keeps the people of each player's areas in the results reported (the most of them).
		/// </summary>
		private static void Report(Match match, List<object> results)
		{
			foreach (var area in (results ?? new List<object>()).OfType<Dictionary<string, object>>())
			{
				var id = Convert.ToInt32(area["userId"]);
				match.people[id] = Math.Max(match.people.ContainsKey(id) ? match.people[id] : 0, Convert.ToInt64(area["people"]));
			}
		}

		/// <summary>
		/// The player leaves the battle before its end; it goes once no player (not the computer's
		/// mayors) is left in it.
		/// </summary>
		private void ForceEnd(Match match, UserRecord user)
		{
			match.finished.Add(user.id);
			if (match.players.Where(x => x.id < NPC_ID).All(x => match.finished.Contains(x.id)))
			{
				m_matches.Remove(match);
			}
		}

		/// <summary>
		/// The battle ends once every player (not the computer's mayors) has had their result;
		/// it is kept among those played.
		/// </summary>
		private void End(Match match)
		{
			if (match.players.Where(x => x.id < NPC_ID).All(x => match.finished.Contains(x.id)) && m_matches.Remove(match))
			{
				m_played.Add(match);
			}
		}
	}
}
