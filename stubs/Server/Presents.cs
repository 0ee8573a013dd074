// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// What the server gives a player: the present box (presents it put there itself: the login
	/// bonus, items other players sent) with accepting one or all, the login bonus due on the
	/// player's first login of each day after the day they started, once the first tutorial scene is
	/// played (the n-th bonus is
	/// one of the n-th item of the master data, a round being one of each; it goes to the present box), and
	/// the missions of the master data the player has not cleared.
	/// </summary>
	public class Presents
	{
		private readonly UserStore m_users;
		private int m_lastPresentId;

		public Presents(UserStore users)
		{
			m_users = users;
		}

		/// <summary>
		/// Puts a present (PresentType name and value as the client reads them: "id,count" for an
		/// item or building, the amount for coin) in the player's box.
		/// </summary>
		public void Give(UserRecord record, string type, string value, string description)
		{
			record.presents.Add(new Dictionary<string, object>
			{
				{ "hash", Guid.NewGuid().ToString("N") },
				{ "version", 0 },
				{ "id", ++m_lastPresentId },
				{ "description", description },
				{ "item", new Dictionary<string, object> { { "type", type }, { "value", value } } },
				{ "createdAt", Trees.Time(DateTime.UtcNow) },
			});
		}

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			switch (path)
			{
				case "/user-present/count":
					answer.data = new Dictionary<string, object> { { "notice", user.presents.Count } };
					return true;

				case "/user-present/index":
					answer.data = Enumerable.Reverse(user.presents)
						.Skip(Convert.ToInt32(GameServer.Param(parameters, "offset", 0)))
						.Take(Convert.ToInt32(GameServer.Param(parameters, "limit", 10)))
						.ToList<object>();
					return true;

				case "/user-present/accept":
				{
					var id = Convert.ToInt32(GameServer.Param(parameters, "userPresentId", 0));
					answer.data = Accept(user, user.presents.Where(x => Convert.ToInt32(x["id"]) == id).ToList());
					return true;
				}

				case "/user-present/accept-all":
					answer.data = Accept(user, user.presents.ToList());
					return true;

				case "/login-bonus/index":
					answer.data = LoginBonus(user);
					return true;

				case "/missions/index":
					answer.data = user.city["missions"];
					return true;

				case "/user-friends/present-item":
				{
					// One of the sender's items goes to the other player's box.
					var target = m_users.ById(Convert.ToInt32(GameServer.Param(parameters, "userId", 0)));
					var itemId = Convert.ToInt32(GameServer.Param(parameters, "itemId", 0));
					var owned = Trees.List(Trees.User(user), "items").OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == itemId && Convert.ToInt32(x["count"]) > 0);
					if (target == null || target == user || owned == null)
					{
						answer.Fail(1, "no such item or user");
						return true;
					}
					owned["count"] = Convert.ToInt32(owned["count"]) - 1;
					Give(target, "ITEM", itemId + ",1", "From " + Trees.User(user)["name"]);
					answer.data = null;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The serial code page for the player: a form, and for a code posted, whether it is one of
		/// the settings' codes (each gives its item to the present box, once a player) or refused.
		/// </summary>
		public string SerialPage(UserRecord record, string code)
		{
			var message = string.Empty;
			if (code.Length > 0)
			{
				var known = Settings.List("serialCodes").FirstOrDefault(x => (string)x["code"] == code.Trim());
				if (record == null || known == null || !record.serialCodes.Add(code.Trim()))
				{
					message = "<p>The code is not valid.</p>";
				}
				else
				{
					Give(record, "ITEM", known["itemId"] + "," + known["count"], "Serial code");
					message = "<p>The present is in your present box.</p>";
				}
			}
			return "<html><body>" + message + "<form method=\"post\" action=\"serial\"><input name=\"code\"><input type=\"submit\"></form></body></html>";
		}

		/// <summary>
		/// Takes the presents out of the box into the player's city; the AcceptModel.
		/// </summary>
		private Dictionary<string, object> Accept(UserRecord record, List<Dictionary<string, object>> presents)
		{
			var user = Trees.User(record);
			var accepted = 0;
			foreach (var present in presents)
			{
				var item = (Dictionary<string, object>)present["item"];
				var value = ((string)item["value"]).Split(',');
				switch ((string)item["type"])
				{
					case "ITEM":
						AddCount(Trees.List(user, "items"), "itemId", Convert.ToInt32(value[0]), Convert.ToInt32(value[1]), null);
						break;
					case "BUILDING":
					{
						var param = Def<BuildingParameterDef>.Get(Convert.ToInt32(value[0]));
						AddCount(Trees.List(user, "storages"), "buildingId", param.building.id, Convert.ToInt32(value[1]), param.level);
						break;
					}
					case "COIN":
						user["coin"] = Convert.ToInt64(user["coin"]) + Convert.ToInt64(value[0]);
						break;
					case "POINT":
						user["point"] = Convert.ToInt64(user["point"]) + Convert.ToInt64(value[0]);
						break;
					default:
						// Gold and the rest are not given by this server.
						continue;
				}
				record.presents.Remove(present);
				accepted++;
			}
			return new Dictionary<string, object>
			{
				{ "acceptNum", accepted },
				{ "notice", record.presents.Count },
				{ "user", user },
				{ "storages", user["storages"] },
			};
		}

		private static void AddCount(List<object> list, string key, int id, int count, int? level)
		{
			var entry = list.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x[key]) == id && (level == null || Convert.ToInt32(x["level"]) == level));
			if (entry == null)
			{
				entry = new Dictionary<string, object> { { key, id }, { "count", 0 } };
				if (level != null)
				{
					entry["level"] = level.Value;
				}
				list.Add(entry);
			}
			entry["count"] = Convert.ToInt32(entry["count"]) + count;
		}

		/// <summary>
		/// The LoginBonusModel of this login, or null when none is due: the player started today, has
		/// had today's, or still plays the first tutorial scene.
		/// </summary>
		private Dictionary<string, object> LoginBonus(UserRecord record)
		{
			var today = DateTime.UtcNow.Date;
			var first = Def<SceneDef>.GetAll().OrderBy(x => x.id).FirstOrDefault();
			var items = Def<ItemDef>.GetAll().OrderBy(x => x.id).ToList();
			if (record.lastBonusDay == today || today <= record.firstDay || items.Count == 0
				|| first != null && Trees.List(record.city, "scenes").Any(x => Convert.ToInt32(x) == first.id))
			{
				return null;
			}
			record.lastBonusDay = today;
			record.bonusDays++;
			// A round has a bonus a day, one of each item; today's is the i-th (from 0).
			var day = (record.bonusDays - 1) % items.Count;
			var bonuses = items.Select(x => (object)new Dictionary<string, object>
			{
				{ "reward", new Dictionary<string, object> { { "type", "ITEM" }, { "id", x.id }, { "value", 1 } } },
				{ "rare", 0 },
			}).ToList();
			Give(record, "ITEM", items[day].id + ",1", "Login bonus, day " + record.bonusDays);
			var answer = new Dictionary<string, object>
			{
				{ "round", (record.bonusDays - 1) / items.Count + 1 },
				{ "i", day },
				{ "bonus", bonuses[day] },
				{ "bonusList", bonuses },
			};
			// The slot turns among the buildings with an active skill, when the master data has any.
			var skilled = Def<BuildingDef>.GetAll().Where(x => x.activeSkill != null).Select(x => (object)x.id).ToList();
			if (skilled.Count > 0)
			{
				var message = new Dictionary<string, object> { { "message", string.Empty }, { "body", string.Empty }, { "face", string.Empty }, { "voice", string.Empty }, { "wait", 1f } };
				answer["slot"] = new Dictionary<string, object> { { "skills", skilled }, { "msg1", message }, { "msg2", message } };
			}
			return answer;
		}

		/// <summary>
		/// The missions of the login: a MissionModel for each mission of the master data not
		/// cleared.
		/// </summary>
		public static List<object> Missions(UserRecord record)
		{
			return Def<MissionDef>.GetAll().Where(x => !record.missionsCleared.Contains(x.id)).OrderBy(x => x.id).Select(x => (object)new Dictionary<string, object>
			{
				{ "hash", Guid.NewGuid().ToString("N") },
				{ "version", 0 },
				{ "missionId", x.id },
				{ "progresses", new List<object>() },
				{ "applyItems", new List<object>() },
			}).ToList();
		}
	}
}
