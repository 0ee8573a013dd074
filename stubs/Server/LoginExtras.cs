// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// What a login carries besides the city: a trouble reserved when the player has reached the
	/// master data's trouble level and has a building one of its troubles strikes (the client picks
	/// the building; the trouble cap as the constants give it), the troubles struck that still burn
	/// on the buildings of the area the player is in, the laboratories (the parameter rows of the
	/// buildings the settings name as develop and recycle laboratories), whether another player asks
	/// for an item, a gold mine on every third login once the first tutorial scene is played (the same one
	/// while it lasts, shown to the player's followers on their visits once the player asked for help;
	/// dug out, its treasure box waits for its owner to open it), and the day's share reward.
	/// </summary>
	public class LoginExtras
	{
		/// <summary>
		/// A gold mine comes on every this many logins.
		/// </summary>
		private const int SURPRISE_EVERY = 3;

		/// <summary>The building the client's gold mine stands as (SurpriseGoldMine); without its master-data row no gold mine is sent.</summary>
		private const int GOLD_MINE_BUILDING = 378;

		private readonly UserStore m_users;
		private int m_lastHappeningId;
		private int m_lastSurpriseId;

		/// <summary>
		/// The gold mine a login last gave each player (by id): its tree, with the digs counted,
		/// when it ends (dug out: when its treasure box expires), and whether the player asked their
		/// friends to dig it (Surprise_send).
		/// </summary>
		private class GoldMineKept
		{
			public Dictionary<string, object> tree;
			public DateTime end;
			public bool asked;
		}

		private readonly Dictionary<int, GoldMineKept> m_goldMines = new Dictionary<int, GoldMineKept>();

		public LoginExtras(UserStore users)
		{
			m_users = users;
		}

		public void Fill(UserRecord record, Dictionary<string, object> login)
		{
			var constants = Def<ConstantsDef>.GetAll().FirstOrDefault();
			var user = Trees.User(record);
			var level = Convert.ToInt32(user["levelId"]);
			ReserveTrouble(record, constants, level);
			login["reservedHappenings"] = record.city["reservedHappenings"];
			// The troubles struck that burn on the buildings of the area the player is in.
			var hashes = Trees.List(record.city, "buildings").OfType<Dictionary<string, object>>().Select(x => x["hash"] as string).ToList();
			login["happenings"] = Trees.List(record.city, "happenings").Where(x => hashes.Contains(((Dictionary<string, object>)((Dictionary<string, object>)x)["happeningStatus"])["buildingHash"] as string)).ToList();
			if (constants != null)
			{
				login["happeningMaxNum"] = constants.diseaseMaxCount;
				// As the trouble calculator's own example: one trouble a ten cells of buildings.
				login["happeningCoefficient"] = 0.1f;
			}
			login["developLaboParamIds"] = Labos("develop");
			login["recycleLaboParamIds"] = Labos("recycle");
			login["hasExchangeRequest"] = m_users.all.Any(x => x != record && Exchanges.Open(x.exchangeRequest) && !x.exchangeRequest.donors.Contains(record.id));
			var first = Def<SceneDef>.GetAll().OrderBy(x => x.id).FirstOrDefault();
			var running = Running(record.id);
			if (running != null)
			{
				// The gold mine still there, as far as it has been dug.
				login["surprise"] = running.tree;
			}
			else if (record.loginCount % SURPRISE_EVERY == 0 && Def<BuildingDef>.GetAll().Any(x => x.id == GOLD_MINE_BUILDING) && (first == null || !Trees.List(record.city, "scenes").Any(x => Convert.ToInt32(x) == first.id)))
			{
				var mine = GoldMine(level, 60);
				m_goldMines[record.id] = new GoldMineKept { tree = mine, end = DateTime.UtcNow.AddSeconds(60) };
				login["surprise"] = mine;
			}
			login["shareReward"] = ShareReward(record);
		}

		/// <summary>
		/// The day's share reward (ShareScreenShotModel): coin by the player's level, which the
		/// player has not received if they have not shared today.
		/// </summary>
		public Dictionary<string, object> ShareReward(UserRecord record)
		{
			var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
			return new Dictionary<string, object>
			{
				{ "reward", new List<object> { Coin(Convert.ToInt32(Trees.User(record)["levelId"])) } },
				{ "canReceive", record.lastShareDate != today },
				{ "lastSwitchDate", today },
			};
		}

		private static Dictionary<string, object> Coin(int level)
		{
			return new Dictionary<string, object> { { "type", "COIN" }, { "value", 10 * level } };
		}

		/// <summary>
		/// A gold mine (SurpriseModel) that pays coin by the player's level, for duration seconds.
		/// </summary>
		public Dictionary<string, object> GoldMine(int level, int duration)
		{
			return new Dictionary<string, object>
			{
				{ "hash", Guid.NewGuid().ToString("N") },
				{ "version", 0 },
				{ "id", ++m_lastSurpriseId },
				{ "position", 0 },
				{ "type", "COIN" },
				{ "maxCount", 30 },
				{ "totalCount", 0 },
				{ "startAt", Trees.Time(DateTime.UtcNow) },
				{ "duration", duration },
				{ "defaultReward", Coin(level) },
				{ "bonusRewards", new List<object>() },
				{ "mission", null },
				{ "fileName", string.Empty },
			};
		}

		private GoldMineKept Running(int userId)
		{
			GoldMineKept mine;
			return m_goldMines.TryGetValue(userId, out mine) && mine.end > DateTime.UtcNow ? mine : null;
		}

		/// <summary>
		/// The gold mine's actions in a sent list: the owner's call for help (Surprise_send) goes to
		/// those who follow them, a visitor's digs (Surprise_tap) count on the city's mine, its
		/// completion (Surprise_complete, once dug out) makes it a treasure box holding the mine's
		/// coin for its duration (the box's expiry and rewards, sent on with the relayed action), and
		/// its owner's opening of the box (Surprise_open) ends it.
		/// </summary>
		public void Apply(UserRecord user, object data)
		{
			var list = data as Dictionary<string, object>;
			object actions, status;
			if (list == null || !list.TryGetValue("actions", out actions) || !(actions is List<object>) || !list.TryGetValue("status", out status) || !(status is Dictionary<string, object>))
			{
				return;
			}
			var owner = Convert.ToInt32(((Dictionary<string, object>)status)["ownerUserId"]);
			var mine = Running(owner);
			var completes = new List<Dictionary<string, object>>();
			foreach (var action in Cities.Flatten((List<object>)actions).OfType<Dictionary<string, object>>())
			{
				if (mine == null || !action.ContainsKey("surpriseId") || Convert.ToInt32(action["surpriseId"]) != Convert.ToInt32(mine.tree["id"]))
				{
					continue;
				}
				switch (action["action"] as string)
				{
					case "Surprise_send":
						mine.asked |= owner == user.id;
						break;
					case "Surprise_tap":
						mine.tree["totalCount"] = Convert.ToInt32(mine.tree["totalCount"]) + Math.Max(0, Convert.ToInt32(action["count"]));
						break;
					case "Surprise_complete":
						completes.Add(action);
						break;
					case "Surprise_open":
						if (owner == user.id && mine.tree.ContainsKey("expire"))
						{
							m_goldMines.Remove(owner);
						}
						break;
				}
			}
			// The completion may come before the last digs of its list: it is judged on the whole list.
			if (completes.Count == 0 || Convert.ToInt32(mine.tree["totalCount"]) < Convert.ToInt32(mine.tree["maxCount"]))
			{
				return;
			}
			if (!mine.tree.ContainsKey("expire"))
			{
				mine.end = DateTime.UtcNow.AddSeconds(Convert.ToInt32(mine.tree["duration"]));
				mine.tree["expire"] = Trees.Time(mine.end);
				mine.tree["rewards"] = new List<object> { mine.tree["defaultReward"] };
			}
			foreach (var action in completes)
			{
				action["expire"] = mine.tree["expire"];
				action["rewards"] = mine.tree["rewards"];
			}
		}

		/// <summary>
		/// A visit to target's city shows its gold mine to a viewer who follows target, once
		/// target has asked for help.
		/// </summary>
		public void ShowGoldMine(UserRecord viewer, UserRecord target, Dictionary<string, object> visit)
		{
			var mine = Running(target.id);
			if (mine != null && mine.asked && viewer.follows.Contains(target.id))
			{
				visit["surprise"] = mine.tree;
			}
		}

		/// <summary>
		/// Reserves a trouble, when none is reserved, the player's level has reached the trouble
		/// level and one of the master data's troubles strikes a kind of building the city has.
		/// </summary>
		private void ReserveTrouble(UserRecord record, ConstantsDef constants, int level)
		{
			var reserved = Trees.List(record.city, "reservedHappenings");
			if (reserved.Count > 0 || constants == null || constants.happeningTriggerLevel == null || level < constants.happeningTriggerLevel.id)
			{
				return;
			}
			var types = Trees.List(record.city, "buildings").OfType<Dictionary<string, object>>()
				.Select(x => Def<BuildingDef>.SafeGet(Convert.ToInt32(x["buildingId"]))).Where(x => x != null).Select(x => x.type.id).ToList();
			var target = Def<HappeningTargetDef>.GetAll().OrderBy(x => x.id).FirstOrDefault(x => types.Contains(x.buildingType.id));
			var param = target == null ? null : Def<HappeningParamDef>.GetAll().OrderBy(x => x.id).FirstOrDefault(x => x.happeningDef == target.happening);
			if (param == null)
			{
				return;
			}
			var id = ++m_lastHappeningId;
			reserved.Add(new Dictionary<string, object>
			{
				{ "userHappeningId", id },
				{ "happeningParamId", param.id },
				{ "startedAt", Trees.Time(DateTime.UtcNow) },
				{ "rewards", new List<object> { Coin(level) } },
				{ "preventionRewards", new List<object>() },
				{ "friendReward", new Dictionary<string, object> { { "visitorRewards", new List<object>() } } },
				{ "randSeed", id },
			});
		}

		/// <summary>
		/// The parameter rows of the buildings that the settings' "laboratories" name under kind:
		/// a laboratory is one as soon as the city holds it (BuildingModel.isLabo reads them).
		/// </summary>
		private static List<object> Labos(string kind)
		{
			var buildingIds = President.Server.Labos.Ids(kind);
			return Def<BuildingParameterDef>.GetAll().Where(x => x.building != null && buildingIds.Contains(x.building.id)).Select(x => (object)x.id).ToList();
		}
	}
}
